/// <summary>
/// Holds an inclusive rectangle of cells on one sheet and tests whether a given cell lies inside
/// it.
/// </summary>
internal class EntryRecord2
{
	public Worksheet2 owner;

	public int[] bounds = new int[4] { -1, -1, -1, -1 };

	public EntryRecord2(Worksheet2 sheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		bounds[0] = firstColumn;
		bounds[1] = firstRow;
		bounds[2] = lastColumn;
		bounds[3] = lastRow;
		owner = sheet;
	}

	public bool Covers(Worksheet2 sheet, int row, int column)
	{
		if ((object)owner != (object)sheet)
		{
			return false;
		}
		// Bounds are first column, first row, last column, last row; with {2,5,4,9}, row 5 column
		// 4 is covered, column 5 is not.
		if (column < bounds[0] || column > bounds[2])
		{
			return false;
		}
		if (row < bounds[1] || row > bounds[3])
		{
			return false;
		}
		return true;
	}
}
