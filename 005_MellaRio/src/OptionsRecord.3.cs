/*
 * Stores a single 16-bit options value as a two-byte record. ParseStructure reads it from the
 * provider at the given offset, InfillInternalData writes it back at iOffset, and the get and set
 * methods access the field directly. Its length is fixed at 2 bytes for every Excel version.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;
using System.Runtime.CompilerServices;

[BiffRecord(TBIFFRecord.ProtectionRev4), CLSCompliant(false)]
internal class OptionsRecord : BiffRecordRaw, IRecordStorage
{
    private const int RecordSize = 2;
    [FieldLayout(0, 2)]
    private ushort options;

    public OptionsRecord()
    {
    }

    public OptionsRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public OptionsRecord(int iReserve) : base(iReserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Only two bytes are read; the length and version arguments are not used.
        this.options = provider.ReadUInt16(offset);
    }

    public override int GetRecordLength(ExcelVersion version)
    {
        return 2;
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteUInt16(iOffset, this.options);
        // m_iLength is set to the fixed size after the value is written.
        this.m_iLength = 2;
    }

    [SpecialName]
    public ushort GetOptions()
    {
        return this.options;
    }

    [SpecialName]
    public void SetOptions(ushort value)
    {
        this.options = value;
    }

    [SpecialName]
    public override int GetMaxLength()
    {
        return 2;
    }

    [SpecialName]
    public override int GetRecordLength()
    {
        return 2;
    }
}
