/// <summary>
/// Holds one unsigned 16-bit count as a ChartUnits record. ParseStructure reads the count from the
/// first two bytes of the record data, and InfillInternalData writes it back to the same place. The
/// constructors pass straight through to the base record.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartUnits)]
internal class UnitCountRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw {
    public const int DataSize = 2;

    /// <summary>
    /// Offset 0 and size 2 match the single ReadUInt16 and WriteUInt16 calls below.
    /// </summary>
    [Field(0, 2)]
    private ushort count;

    public ushort Count {
        get {
            return this.count;
        }
    }

    /// <summary>
    /// Both the minimum length and the data length are fixed at 2, equal to DataSize.
    /// </summary>
    public override int MinimumDataLength {
        get {
            return 2;
        }
    }

    public override int DataLength {
        get {
            return 2;
        }
    }

    public UnitCountRecord()
        : base() { }

    public UnitCountRecord(System.IO.Stream stream, out int length)
        : base(stream, out length) { }

    public UnitCountRecord(int recordLength)
        : base(recordLength) { }

    /// <summary>
    /// The length and version arguments are ignored, and exactly two bytes are read at offset.
    /// </summary>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version) {
        this.count = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) {
        provider.WriteUInt16(offset, this.count);
        // Setting the length to 2 after writing makes the stored length match the two bytes
        // written.
        this.m_iLength = 2;
    }

}
