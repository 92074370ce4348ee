namespace MellaRio.Core.Spreadsheet.Collections
{
	// CellBounds' four fields hold, in order, the first row, the last row, the first column and the
	// last column (the readers fill them in that order from BIFF ranges; CompareTo sorts by first row,
	// then first column). Its callers name them also TopRow, BottomRow, LeftColumn, RightColumn, as
	// FirstRow, LastRow, FirstColumn, LastColumn, and by other versions' names aeeq..aeet and addb,
	// addc, addd, adde (first row, last row, first column, last column): each is the same field
	// under another name.
	internal partial struct CellBounds
	{
		internal int TopRow { get => Left; set => Left = value; }
		internal int BottomRow { get => Right; set => Right = value; }
		internal int LeftColumn { get => Top; set => Top = value; }
		internal int RightColumn { get => Bottom; set => Bottom = value; }

		internal int FirstRow { get => Left; set => Left = value; }
		internal int LastRow { get => Right; set => Right = value; }
		internal int FirstColumn { get => Top; set => Top = value; }
		internal int LastColumn { get => Bottom; set => Bottom = value; }

		internal int aeeq { get => Left; set => Left = value; }
		internal int aeer { get => Right; set => Right = value; }
		internal int aees { get => Top; set => Top = value; }
		internal int aeet { get => Bottom; set => Bottom = value; }

		internal int addb { get => Left; set => Left = value; }
		internal int addc { get => Right; set => Right = value; }
		internal int addd { get => Top; set => Top = value; }
		internal int adde { get => Bottom; set => Bottom = value; }
	}
}
