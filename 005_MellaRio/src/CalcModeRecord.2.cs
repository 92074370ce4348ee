/*
 * Holds a single 2-byte calculation-mode value. ParseStructure reads it from the provider,
 * InfillInternalData writes it back, and GetSize and GetDataSize both report 2.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.CalcMode), CLSCompliant(false)]
internal partial class CalcModeRecord : BiffRecordRaw
{
    [Field(0, 2)]
    private ushort calcMode = 1;
    public ExcelCalculationMode CalcMode()
    {
        // Casts the raw stored number with no range check, so a parsed value outside the enum
        // comes back unchanged.
        return (ExcelCalculationMode)this.calcMode;
    }
    public void CalcMode(ExcelCalculationMode value)
    {
        this.calcMode = (ushort)value;
    }
    public override int GetSize()
    {
        return 2;
    }
    public override int GetDataSize()
    {
        return 2;
    }
    public CalcModeRecord()
    {
    }
    public CalcModeRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }
    public CalcModeRecord(int recordLength) : base(recordLength)
    {
    }
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.calcMode = provider.ReadUInt16(offset);
    }
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, this.calcMode);
        this.m_iLength = 2;
    }
}
