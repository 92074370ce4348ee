/*
 * Represents a fixed four-byte record: an unsigned 16-bit options field at offset 0 and a signed
 * 16-bit value at offset 2. ParseStructure fills both fields from a DataProvider,
 * InfillInternalData writes them back at the same offsets, and the store size is 4 for every
 * ExcelVersion.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordAttribute(TBIFFRecord.PivotFormula)]
internal class PivotFormulaRecord : BiffRecordRaw, IRecordStorage
{
    private const int DefaultRecordSize = 4;
    [FieldAttribute(0, 2)]
    private ushort m_options;
    [FieldAttribute(2, 2, true)]
    private short m_value;

    public PivotFormulaRecord()
    {
    }

    public PivotFormulaRecord(System.IO.Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PivotFormulaRecord(int size)
        : base(size)
    {
    }

    public ushort Options
    {
        get
        {
            return this.m_options;
        }
    }

    public short Value
    {
        get
        {
            return this.m_value;
        }
        set
        {
            this.m_value = value;
        }
    }

    /// <summary>
    /// Length and version are ignored; the two reads always cover exactly four bytes from offset.
    /// Options has no setter, so parsing is the only way to change it.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.m_options = provider.ReadUInt16(offset);
        this.m_value = provider.ReadInt16(offset + 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, this.m_options);
        provider.WriteInt16(offset + 2, this.m_value);
        // Sets the stored length to the four bytes just written, equal to what GetStoreSize
        // reports.
        this.m_iLength = 4;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 4;
    }

    /// <summary>
    /// The explicit interface member forwards to the override, so both report 4.
    /// </summary>
    int IRecordStorage.GetStoreSize(ExcelVersion version)
    {
        return this.GetStoreSize(version);
    }
}
