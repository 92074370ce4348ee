internal class ShapeEntry
	{
		#region Member Variables
		private int index;
		private Folder2 info;
		#endregion

		public ShapeEntry()
		{
		}

		#region Properties

		/// <summary>
		/// Gets the index of the shape
		/// </summary>
		internal int Index()
		{
			return index;
		}

		/// <summary>
		/// Sets the index of the shape
		/// </summary>
		internal void SetIndex(int value)
		{
			index = value;
		}

		/// <summary>
		/// Gets left position of shape
		/// </summary>
		internal int Left()
		{
			return Info().get_Metadata().Left;
		}

		/// <summary>
		/// Gets top position of shape
		/// </summary>
		internal int Top()
		{
			return Info().get_Metadata().Top;
		}

		/// <summary>
		/// Gets right position of shape
		/// </summary>
		internal int Right()
		{
			return Info().get_Metadata().Right;
		}

		/// <summary>
		/// Gets bottom position of shape
		/// </summary>
		internal int Bottom()
		{
			return Info().get_Metadata().Bottom;
		}

		/// <summary>
		/// Gets the anchor information
		/// </summary>
		internal Folder2 Info()
		{
			return info;
		}

		/// <summary>
		/// Sets the anchor information
		/// </summary>
		internal void SetInfo(Folder2 value)
		{
			info = value;
		}
		#endregion
	}
