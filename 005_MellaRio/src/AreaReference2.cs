/// <summary>
/// Holds a row span for a cell range as two bytes and reports each one as an int: FirstRow returns
/// the first row and the other override returns the last. The three constructors differ only in
/// which kind arguments they pass to the base, and IsMerged always reports false.
/// </summary>
internal class AreaReference2 : CellRangeBase
{
    private byte firstRow;
    private byte lastRow;

    public AreaReference2(DataKind kind, byte firstRow, byte lastRow)
        : base(kind)
    {
        this.firstRow = firstRow;
        this.lastRow = lastRow;
    }

    public AreaReference2(DataKind kind, DataKind first, DataKind second, byte firstRow, byte lastRow)
        : base(kind, first, second)
    {
        this.firstRow = firstRow;
        this.lastRow = lastRow;
    }

    public AreaReference2(DataKind kind, DataKind[] first, DataKind[] second, byte firstRow, byte lastRow)
        : base(kind, first, second)
    {
        this.firstRow = firstRow;
        this.lastRow = lastRow;
    }

    public override int __n5feceb66ffc86f38d952786c()
    {
        return lastRow & 0xFF;
    }

    public override int FirstRow()
    {
        return firstRow & 0xFF;
    }

    public override bool IsMerged()
    {
        return false;
    }
}
