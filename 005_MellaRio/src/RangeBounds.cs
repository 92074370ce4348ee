/// <summary>
/// Holds a rectangular cell range as first and last row and column integers, with a getter and
/// setter for each. The copy constructor duplicates all four values, so later setter calls on
/// either instance leave the other unchanged. The setters store any value as given, without
/// comparing first and last values.
/// </summary>
internal class RangeBounds
{
    private int firstRow;

    private int firstColumn;

    private int lastRow;

    private int lastColumn;

    internal RangeBounds(RangeBounds other)
    {
        firstRow = other.firstRow;
        firstColumn = other.firstColumn;
        lastRow = other.lastRow;
        lastColumn = other.lastColumn;
    }

    public RangeBounds(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        this.lastRow = lastRow;
        this.lastColumn = lastColumn;
    }

    public int GetFirstRow()
    {
        return firstRow;
    }

    public void SetFirstRow(int value)
    {
        firstRow = value;
    }

    public int GetFirstColumn()
    {
        return firstColumn;
    }

    public void SetFirstColumn(int value)
    {
        firstColumn = value;
    }

    public int GetLastRow()
    {
        return lastRow;
    }

    public void SetLastRow(int value)
    {
        lastRow = value;
    }

    public int GetLastColumn()
    {
        return lastColumn;
    }

    public void SetLastColumn(int value)
    {
        lastColumn = value;
    }
}
