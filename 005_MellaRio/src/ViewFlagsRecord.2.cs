/// <summary>
/// Holds the eight-byte DCON record as four signed 16-bit values at offsets 0, 2, 4 and 6.
/// ParseStructure reads them in that order, and InfillInternalData writes them back in the same
/// layout. Format is exposed as its raw value, while the other three values are exposed as
/// booleans.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DCON)]
internal class ViewFlagsRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw {
    private const int RecordSize = 8;

    [Field(0, 2, true)]
    private short format;

    [Field(2, 2, true)]
    private short visible;

    [Field(4, 2, true)]
    private short enabled;

    [Field(6, 2, true)]
    private short locked;

    public ViewFlagsRecord()
        : base() { }

    public ViewFlagsRecord(System.IO.Stream stream, out int length)
        : base(stream, out length) { }

    public ViewFlagsRecord(int recordLength)
        : base(recordLength) { }

    /// <summary>
    /// The raw value is passed through in both directions with no range check.
    /// </summary>
    public short Format {
        get {
            return this.format;
        }
        set {
            this.format = value;
        }
    }

    /// <summary>
    /// Reads true only when the stored value is exactly 1, so a parsed 2 reads as false. The setter
    /// only ever stores 0 or 1, which means assigning the property rewrites any other value that
    /// was read from the stream.
    /// </summary>
    public bool Visible {
        get {
            return this.visible == 1;
        }
        set {
            this.visible = (short)(value ? 1 : 0);
        }
    }

    public bool Enabled {
        get {
            return this.enabled == 1;
        }
        set {
            this.enabled = (short)(value ? 1 : 0);
        }
    }

    public bool Locked {
        get {
            return this.locked == 1;
        }
        set {
            this.locked = (short)(value ? 1 : 0);
        }
    }

    /// <summary>
    /// Both lengths are fixed at 8, one 16-bit value for each of the four fields.
    /// </summary>
    public override int MinimumDataLength {
        get {
            return 8;
        }
    }

    public override int DataLength {
        get {
            return 8;
        }
    }

    /// <summary>
    /// The length and version arguments are ignored, and all four fields are always read.
    /// </summary>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version) {
        this.format = provider.ReadInt16(offset);
        this.visible = provider.ReadInt16(offset + 2);
        this.enabled = provider.ReadInt16(offset + 4);
        this.locked = provider.ReadInt16(offset + 6);
    }

    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) {
        // The stored length comes from GetStoreSize for the given version rather than from the
        // RecordSize constant.
        this.m_iLength = this.GetStoreSize(version);
        provider.WriteInt16(offset, this.format);
        provider.WriteInt16(offset + 2, this.visible);
        provider.WriteInt16(offset + 4, this.enabled);
        provider.WriteInt16(offset + 6, this.locked);
    }

}
