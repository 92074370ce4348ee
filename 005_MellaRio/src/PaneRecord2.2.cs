/*
 * Holds a fixed 10-byte pane record with five 16-bit fields (two split values, the top row, the
 * left column and the active pane) at offsets 0, 2, 4, 6 and 8. ParseStructure and
 * InfillInternalData read and write them in the same order. Both size properties and GetDataLength
 * report 10 whatever the field values are.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Pane)]
internal class PaneRecord2 : BiffRecordRaw, IRecordStorage
{
    private const int DefaultRecordSize = 10;

    [FieldLayout(0, 2)]
    private int xSplit;

    [FieldLayout(2, 2)]
    private int ySplit;

    [FieldLayout(4, 2)]
    private int topRow;

    [FieldLayout(6, 2)]
    private int leftColumn;

    [FieldLayout(8, 2)]
    private ushort activePane;

    public int XSplit
    {
        get { return xSplit; }
        set { xSplit = value; }
    }

    public int YSplit
    {
        get { return ySplit; }
        set { ySplit = value; }
    }

    public int TopRow
    {
        get { return topRow; }
        set { topRow = value; }
    }

    public int LeftColumn
    {
        get { return leftColumn; }
        set { leftColumn = value; }
    }

    public ushort ActivePane
    {
        get { return activePane; }
        set { activePane = value; }
    }

    public override int GetRecordSize
    {
        get { return DefaultRecordSize; }
    }

    public override int GetStreamSize
    {
        get { return DefaultRecordSize; }
    }

    public PaneRecord2()
    {
    }

    public PaneRecord2(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PaneRecord2(int iReserve)
        : base(iReserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Values are read as unsigned, so each int field holds 0–65535 after parsing.
        xSplit = provider.ReadUInt16(offset);
        ySplit = provider.ReadUInt16(offset + 2);
        topRow = provider.ReadUInt16(offset + 4);
        leftColumn = provider.ReadUInt16(offset + 6);
        activePane = provider.ReadUInt16(offset + 8);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The int fields are cast to ushort, so a value above 65535 or below 0 keeps only its low
        // 16 bits.
        provider.WriteUInt16(offset, (ushort)xSplit);
        provider.WriteUInt16(offset + 2, (ushort)ySplit);
        provider.WriteUInt16(offset + 4, (ushort)topRow);
        provider.WriteUInt16(offset + 6, (ushort)leftColumn);
        provider.WriteUInt16(offset + 8, activePane);
        // The length is set here because the data length is fixed and does not depend on what was
        // written.
        m_iLength = DefaultRecordSize;
    }

    public override int GetDataLength(ExcelVersion version)
    {
        return DefaultRecordSize;
    }
}
