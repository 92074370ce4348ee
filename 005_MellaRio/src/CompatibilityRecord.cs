/*
 * Reads and writes a 16-byte BIFF record body made of a future-record header, eight zero bytes and
 * a 32-bit object identifier at offset 12. The constructor fixes the header's record type. Parsing
 * reads only the identifier. Writing emits the header attributes, that record type, the zero
 * padding and then the identifier.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;


[BiffRecord (TBIFFRecord.Compatibility)]
internal partial class CompatibilityRecord : BiffRecordRaw, IRecordStorage
{
    private FutureRecordHeader m_header;
    private uint m_objectIdentifier;


    public CompatibilityRecord ()
        : base ()
    {
        this.m_header = new FutureRecordHeader ();
        // New records carry this fixed record type, and InfillInternalData writes it at offset 2.
        this.m_header.RecordType = (ushort) 2188;
    }

    public uint ObjectIdentifier
    {
        get { return this.m_objectIdentifier; }
        set { this.m_objectIdentifier = value; }
    }


    #region IRecordStorage Members

    public override void ParseStructure (DataProvider helper, int iOffset, int iLength, ExcelVersion version)
    {
        // The header bytes at offsets 0 to 11 are skipped, so a parsed record keeps the header
        // built in the constructor.
        this.m_objectIdentifier = helper.ReadUInt32(iOffset + 12);
    }


    public override void InfillInternalData (DataProvider helper, int iOffset, ExcelVersion version)
    {
        helper.WriteUInt16(iOffset, this.m_header.Attributes);
        helper.WriteUInt16(iOffset + 2, this.m_header.RecordType);
        helper.WriteInt64(iOffset + 4, 0);
        helper.WriteUInt32(iOffset + 12, this.m_objectIdentifier);
    }


    public override int GetStoreSize (ExcelVersion version)
    {
        // 2 + 2 + 8 + 4 = 16 bytes, one term for each write in InfillInternalData.
        return 2+2+8+4;
    }
    /// <summary>
    /// Calls made through IRecordStorage return the base class size, not the fixed 16.
    /// </summary>
    int IRecordStorage.GetStoreSize (ExcelVersion version)
    {
        return base.GetStoreSize (version);
    }
    #endregion
}
