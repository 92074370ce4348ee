/*
 * Holds a palette index paired with an integer index as a mutable pair; CopyFrom overwrites both
 * fields from another instance so one object can be reused in place.
 */
using System;

internal class BorderInfo
	{
		private PaletteIndex paletteIndex;

		private int index;

		internal BorderInfo(PaletteIndex paletteIndex, int index)
		{
			this.paletteIndex = paletteIndex;
			this.index = index;
		}

		internal BorderInfo()
		{
		}

		internal void CopyFrom(BorderInfo other)
		{
			paletteIndex = other.paletteIndex;
			index = other.index;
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
