/*
 * Holds two 16-bit values and writes them as a fixed 12-byte record, with the two values first and
 * eight zero bytes after them.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal class ValuePairRecord
{
    [RecordFieldAttribute(0, 2)]
    private ushort firstValue;

    [RecordFieldAttribute(2, 2)]
    private ushort secondValue;

    public ushort GetFirstValue()
    {
        return this.firstValue;
    }

    public void SetFirstValue(ushort value)
    {
        this.firstValue = value;
    }

    public ushort GetSecondValue()
    {
        return this.secondValue;
    }

    public void SetSecondValue(ushort value)
    {
        this.secondValue = value;
    }

    public void WriteRecord(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, GetFirstValue());
        offset += 2;
        provider.WriteUInt16(offset, GetSecondValue());
        offset += 2;
        // Eight zero bytes pad the record after the two values, so 2 + 2 + 8 matches the 12 bytes
        // that GetRecordSize reports.
        provider.WriteInt64(offset, 0L);
    }

    public int GetRecordSize()
    {
        return 12;
    }
}
