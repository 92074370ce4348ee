/// <summary>
/// Holds layout data for one item: two rectangles, a depth, an order and a level, and three
/// strings. Each property reads and writes its own backing field directly, with no checks or side
/// effects.
/// </summary>
internal class BoundsRecord
	{
		#region Var
		private System.Drawing.RectangleF    bounds;
		private System.Drawing.RectangleF	displayBounds;
		private int                  depth;
		
        private int order;
		
        private string               title;
		private string               caption;
        
        private int level;

        private string label;


		#endregion
		#region Properties


		public System.Drawing.RectangleF Bounds
		{
			get
            {
                return bounds;
            }
			set
            {
                bounds = value;
            }
		}
		

		public System.Drawing.RectangleF DisplayBounds2
		{
			get
            {
                return displayBounds;
            }
			set
            {
                displayBounds = value;
            }
		}


		public int Depth
		{
			get
            {
                return depth;
            }
			set
            {
                depth = value;
            }
		}
		

		public int Order2
		{
			get
            {
                return order;
            }
			set
            {
                order = value;
            }
		}
        
  
		public string Title
		{
			get
            {
                return title;
            }
			set
            {
                title = value;
            }
		}
		
        
		public string Caption
		{
			get
            {
                return caption;
            }
			set
            {
                caption = value;
            }
		}
		

		#endregion
		#region owner
		/// <summary>
		/// Sets Title and Caption to empty strings so callers can use them without null checks;
		/// Label is not set here and stays null until assigned.
		/// </summary>
		public BoundsRecord()
		{
			Bounds = new System.Drawing.RectangleF();
			DisplayBounds2 = new System.Drawing.RectangleF();
			Depth = 0;
			Order2 = 0;
			Title = string.Empty;
			Caption = string.Empty;
		}


		/// <summary>
		/// Level2 and Label have no initializer and the constructor does not set them, so they
		/// start at 0 and null.
		/// </summary>
		public int Level2
		{
			get
            {
                return level;
            }
			set
            {
                level = value;
            }
		}
        

        public string Label
		{
			get
            {
                return label;
            }
			set
            {
                label = value;
            }
		}
		#endregion
	}
