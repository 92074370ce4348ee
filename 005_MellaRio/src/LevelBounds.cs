/// <summary>
/// Holds a rectangular range on one worksheet as first row, first column, last row and last column.
/// Covers checks whether a cell lies inside the range, with inclusive bounds and the sheet compared
/// by reference.
/// </summary>
internal class LevelBounds
{
	public Worksheet4 Owner;

	public int[] Bounds = new int[4] { -1, -1, -1, -1 };

	public LevelBounds(Worksheet4 owner, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Bounds[0] = firstRow;
		Bounds[1] = firstColumn;
		Bounds[2] = lastRow;
		Bounds[3] = lastColumn;
		Owner = owner;
	}

    public bool Covers(Worksheet4 sheet, int column, int row)
    {
        if ((object)Owner == (object)sheet && row >= Bounds[0] && row <= Bounds[2] && column >= Bounds[1] && column <= Bounds[3])
        {
            return true;
        }
        return false;
    }
}
