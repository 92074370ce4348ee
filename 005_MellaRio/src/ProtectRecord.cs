/*
 * Stores one 16-bit protection value as a fixed two-byte record, read from and written to a
 * DataProvider at the given offset.
 */
using System;
using System.IO;
using System.CodeDom;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Protect)]
internal class ProtectRecord : BiffRecordRaw
{
    #region Fields
    [RecordField(0, 2)]
    private UInt16 _reserved;

    #endregion //Fields

    #region Properties

    public bool GetProtected()
    {
        // Only the exact value 1 counts as protected; 0 and every other stored value read as
        // false.
        return _reserved == 0x01;
    }

    public void SetProtected(bool value)
    {
        _reserved = value ? (UInt16)1 : (UInt16)0;
    }

    /// <summary>
    /// Returns size of structure in bytes
    /// </summary>
    public override int GetDataLength()
    {
        return 2;
    }

    public override int GetRecordLength()
    {
        return 2;
    }

    #endregion //Properties

    #region Constructors

    public ProtectRecord()
    {
    }

    public ProtectRecord(Stream stream, out int iLength) : base(stream, out iLength)
    {
    }

    public ProtectRecord(int iLength)

        : base(iLength)
    {
    }

    #endregion //Constructors

    public override void ParseStructure(DataProvider provider, int iOffset,  int iStreamIndex, ExcelVersion version)
    {
        // The raw word is kept as read, so a value such as 2 comes through a parse and write
        // unchanged unless SetProtected is called.
        this._reserved = (UInt16)provider.ReadUInt16(iOffset);
    }

    /// <summary>
    /// Attempts to serialize record into byte[] array
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="iOffset"></param>
    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteUInt16(iOffset, (UInt16)this._reserved);
        // The length is fixed at two bytes, the same as GetDataLength and GetRecordLength.
        this.m_iLength = 2;
    }
}
