internal partial struct PointPair
	{
		public System.Drawing.Point Start;

		public System.Drawing.Point End;

		/// <summary>
		/// End is Start shifted by the offsets, so a start of (10,5) with offsetX 3 and offsetY -2
		/// gives an End of (13,3).
		/// </summary>
		public PointPair(System.Drawing.Point start, int offsetX, int offsetY)
		{
			this.Start = start;
			this.End = new System.Drawing.Point(start.X + offsetX, start.Y + offsetY);
		}

		public PointPair(System.Drawing.Point start, System.Drawing.Point end)
		{
			this.Start = start;
			this.End = end;
		}

		public PointPair(int startX, int startY, int endX, int endY)
		{
			this.Start = new System.Drawing.Point(startX, startY);
			this.End = new System.Drawing.Point(endX, endY);
		}
	}
