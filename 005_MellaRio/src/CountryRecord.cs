[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Country)]
internal partial class CountryRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    /// <summary>
    /// The record data is two 16-bit fields, 4 bytes in every version.
    /// </summary>
    private const int RecordSize = 4;

    /// <summary>
    /// The field takes data bytes 0–1, the same offset ParseStructure reads and InfillInternalData
    /// writes; new records start at 1.
    /// </summary>
    [RecordFieldAttribute(0, 2)]
    private ushort m_defaultCountry = 1;

    /// <summary>
    /// The field takes data bytes 2–3, matching the offset of 2 used when parsing and writing.
    /// </summary>
    [RecordFieldAttribute(2, 2)]
    private ushort m_currentCountry = 1;

    public ushort DefaultCountry
    {
        get
        {
            return m_defaultCountry;
        }
        set
        {
            m_defaultCountry = value;
        }
    }

    public ushort CurrentCountry
    {
        get
        {
            return m_currentCountry;
        }
        set
        {
            m_currentCountry = value;
        }
    }

    public override int RecordLength
    {
        get
        {
            return 4;
        }
    }

    public override int DataLength
    {
        get
        {
            return 4;
        }
    }

    public CountryRecord()
    {
    }

    public CountryRecord(System.IO.Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public CountryRecord(int iReserve)
        : base(iReserve)
    {
    }

    /// <summary>
    /// iLength and version are not used; the provider must hold at least 4 bytes from iOffset.
    /// </summary>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, int iLength, MellaRio.ExcelVersion version)
    {
        m_defaultCountry = provider.ReadUInt16(iOffset);
        m_currentCountry = provider.ReadUInt16(iOffset + 2);
    }

    /// <summary>
    /// Writes the same layout as ParseStructure and sets m_iLength to 4 so the stored length
    /// matches the written data.
    /// </summary>
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(iOffset, m_defaultCountry);
        provider.WriteUInt16(iOffset + 2, m_currentCountry);
        m_iLength = 4;
    }

    public override int GetRecordSize(MellaRio.ExcelVersion version)
    {
        return 4;
    }
}
