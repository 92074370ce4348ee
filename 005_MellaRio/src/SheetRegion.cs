internal partial class SheetRegion
{
    public WorkbookContext Workbook;

    /// <summary>
    /// Holds firstColumn, firstRow, lastColumn and lastRow, in that order; each is -1 until the
    /// constructor sets it.
    /// </summary>
    public int[] Bounds = new int[] {
        -1,
        -1,
        -1,
        -1
    };
    public SheetRegion(WorkbookContext context, int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        Bounds[0] = firstColumn;
        Bounds[1] = firstRow;
        Bounds[2] = lastColumn;
        Bounds[3] = lastRow;
        Workbook = context;
    }

    /// <summary>
    /// Returns true only when context is the same instance as Workbook and the cell lies within the
    /// bounds, edges included. With bounds 1,2,4,5, row 5 column 4 is inside and row 6 is outside.
    /// Note that row comes before column here, while the constructor takes column first.
    /// </summary>
    public bool Contains(WorkbookContext context, int row, int column)
    {
        if (!ReferenceEquals(Workbook, context))
        {
            return false;
        }
        if (column < Bounds[0])
        {
            return false;
        }
        if (column > Bounds[2])
        {
            return false;
        }
        if (row < Bounds[1])
        {
            return false;
        }
        if (row > Bounds[3])
        {
            return false;
        }
        return true;
    }
}
