/// <summary>
/// Holds a fixed 8-byte record registered for TBIFFRecord.PivotName as four 16-bit words, which
/// ParseStructure reads and InfillInternalData writes back in the same layout. The first word,
/// options, also carries a flag at bit 1 of its first byte, exposed on its own as IsEnabled. Both
/// methods work from a caller-supplied offset and touch bytes offset through offset + 7. Options
/// has no setter, so the word written back is the one last parsed, with bit 1 then replaced by
/// IsEnabled.
/// </summary>
[System.CLSCompliant(false), RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotName)]
internal class PivotNameRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    private const int RecordSize = 8;

    [FieldLayout(0, 2)]
    private ushort options;

    /// <summary>
    /// Shares storage with options: bit 1 of the byte at offset 0, so the two only agree after
    /// ParseStructure or InfillInternalData.
    /// </summary>
    [FieldLayout(0, 1, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    private bool isEnabled;

    [FieldLayout(2, 2)]
    private ushort firstRow;

    [FieldLayout(4, 2)]
    private ushort firstColumn;

    [FieldLayout(6, 2)]
    private ushort lastIndex;

    public PivotNameRecord()
    {
    }
    
    public PivotNameRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }
    
    public PivotNameRecord(int size) : base(size)
    {
    }

    public ushort Options
    {
        get
        {
            return options;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    public ushort FirstRow
    {
        get
        {
            return firstRow;
        }
        set
        {
            firstRow = value;
        }
    }

    public ushort FirstColumn
    {
        get
        {
            return firstColumn;
        }
        set
        {
            firstColumn = value;
        }
    }

    public ushort LastIndex
    {
        get
        {
            return lastIndex;
        }
        set
        {
            lastIndex = value;
        }
    }

    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {
        // Options keeps the whole word, enabled bit included; IsEnabled is read from that same
        // word.
        options = provider.ReadUInt16(offset);
        isEnabled = provider.ReadBit(offset, 1);
        firstRow = provider.ReadUInt16(offset + 2);
        firstColumn = provider.ReadUInt16(offset + 4);
        lastIndex = provider.ReadUInt16(offset + 6);
    }

    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset, options);
        // Must come after the options write: it patches bit 1 into the word just written, so a
        // changed IsEnabled overrides the old bit in options.
        provider.WriteBit(offset, isEnabled, 1);
        provider.WriteUInt16(offset + 2, firstRow);
        provider.WriteUInt16(offset + 4, firstColumn);
        provider.WriteUInt16(offset + 6, lastIndex);
        // Records the fixed payload length, the same 8 that GetLength reports.
        m_iLength = 8;
    }

    public override int GetLength(MellaRio.ExcelVersion version)
    {
        // The size does not depend on the Excel version.
        return 8;
    }
}
