/// <summary>
/// Holds a cell's row, column and format index as a record of type 0x201 whose data size of 6
/// matches its three ushort fields, and writes the type, the size and then the three fields, in
/// that order, to a RecordWriter.
/// </summary>
internal class BlankCellRecord : RecordBase2
{
    private ushort row;
    private ushort column;
    private ushort formatIndex;

    internal BlankCellRecord(ushort row, ushort column, ushort formatIndex)
    {
        base.RecordType(0x201);
        base.DataSize(6);
        this.row = row;
        this.column = column;
        this.formatIndex = formatIndex;
    }

    internal override void __n5feceb66ffc86f38d952786c(RecordWriter writer)
    {
        writer.adkx(base.RecordType());
        writer.adkx(base.DataSize());
        writer.adkx(this.row);
        writer.adkx(this.column);
        writer.adkx(this.formatIndex);
    }
}
