/*
 * Models a BIFF record, bound to TBIFFRecord.Begin by its attribute, that carries no data: parsing
 * and resetting do nothing, one __n5feceb66ffc86f38d952786c overload returns 0 and the other sets
 * m_iLength to 0.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.Begin)]
internal class ZeroLengthRecord : BiffRecord
{
    public ZeroLengthRecord()
    {
    }

    /// <summary>
    /// The base constructor does all stream reading and sets itemSize.
    /// </summary>
    public ZeroLengthRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {

    }

    public ZeroLengthRecord(int reserve) : base(reserve)
    {
    }

    public override int __n5feceb66ffc86f38d952786c()
    {
        return 0;
    }

    /// <summary>
    /// The provider, offset and length are ignored because this record has no fields to fill.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
    }

    public override void Reset()
    {
    }

    public override void __n5feceb66ffc86f38d952786c(ExcelVersion version)
    {
        m_iLength = 0;
    }
}
