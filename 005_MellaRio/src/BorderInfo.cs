using System;

internal class BorderInfo
	{
		private PaletteIndex paletteIndex;

		private int index;

		internal BorderInfo(PaletteIndex A_0, int A_1)
		{
			paletteIndex = A_0;
			index = A_1;
		}

		internal BorderInfo()
		{
		}

		internal void CopyFrom(BorderInfo A_0)
		{
			paletteIndex = A_0.paletteIndex;
			index = A_0.index;
		}

		public PaletteIndex Value
		{
			get
			{
				return paletteIndex;
			}
			set
			{
				paletteIndex = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}
	}
