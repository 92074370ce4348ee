/// <summary>
/// Checks whether a row and column fall inside an inclusive cell rectangle that belongs to one
/// CellRecord target.
/// </summary>
internal class HitRegion
{
	public CellRecord Target;

	public int[] Bounds = new int[4]
	{
		-1,
		-1,
		-1,
		-1
	};

	public HitRegion(CellRecord target, int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		Bounds[0] = firstColumn;
		Bounds[1] = firstRow;
		Bounds[2] = lastColumn;
		Bounds[3] = lastRow;
		Target = target;
	}

	public bool HitTest(CellRecord cell, int row, int column)
	{
		if (Target != cell)
		{
			return false;
		}
		// Both ends are inclusive: with columns 2 to 5, column 5 hits and column 6 misses.
		if (column < Bounds[0] || column > Bounds[2])
		{
			return false;
		}
		if (row < Bounds[1] || row > Bounds[3])
		{
			return false;
		}
		return true;
	}
}
