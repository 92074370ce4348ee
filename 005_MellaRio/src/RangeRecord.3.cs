/*
 * Reports a single stored byte both as the number of values and as the number of rows, and always
 * reports itself as allocated. Each constructor passes its formats to the base record and then
 * keeps the byte.
 */
using MellaRio.Core;

internal class RangeRecord : RecordBase2
{
    private byte styleFlags;
    public RangeRecord(CellFormat8 format, byte value)
        : base(format)
    {
        styleFlags = value;
    }

    public RangeRecord(CellFormat8 format, CellFormat8 values, CellFormat8 cats, byte value)
        : base(format, values, cats)
    {
        styleFlags = value;
    }

    public RangeRecord(CellFormat8 format, CellFormat8[] values, CellFormat8[] cats, byte value)
        : base(format, values, cats)
    {
        styleFlags = value;
    }

    #region Properties

    public override int ValuesCount
    {
        // Masking the byte gives an int from 0 to 255, so a stored byte of 200 reports 200 here
        // and 200 as the row count.
        get { return styleFlags & 0xff; }
    }

    public override int RowCount
    {
        get { return styleFlags & 0xff; }
    }

    public override bool IsAllocated
    {
        get { return true; }
    }

    #endregion
}
