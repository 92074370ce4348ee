internal class RangeBounds
{
    private int firstRow;

    private int firstColumn;

    private int lastRow;

    private int lastColumn;

    internal RangeBounds(RangeBounds A_0)
    {
        firstRow = A_0.firstRow;
        firstColumn = A_0.firstColumn;
        lastRow = A_0.lastRow;
        lastColumn = A_0.lastColumn;
    }

    public RangeBounds(int A_0, int A_1, int A_2, int A_3)
    {
        firstRow = A_0;
        firstColumn = A_1;
        lastRow = A_2;
        lastColumn = A_3;
    }

    public int GetFirstRow()
    {
        return firstRow;
    }

    public void SetFirstRow(int A_0)
    {
        firstRow = A_0;
    }

    public int GetFirstColumn()
    {
        return firstColumn;
    }

    public void SetFirstColumn(int A_0)
    {
        firstColumn = A_0;
    }

    public int GetLastRow()
    {
        return lastRow;
    }

    public void SetLastRow(int A_0)
    {
        lastRow = A_0;
    }

    public int GetLastColumn()
    {
        return lastColumn;
    }

    public void SetLastColumn(int A_0)
    {
        lastColumn = A_0;
    }
}
