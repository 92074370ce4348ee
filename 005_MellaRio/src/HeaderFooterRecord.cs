/*
 * Holds the text of one header or footer and moves it between this object and a DataProvider
 * buffer. ParseStructure fills the text from a 16-bit string read at the record offset, and
 * InfillInternalData writes it back. Both rely on the base length m_iLength matching the encoded
 * size that GetStoreSize computes. A null or empty text is stored as a zero-length record.
 */
using System;
using System.IO;
using System.Text;
using System.CodeDom;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Footer)]
[RecordType(TBIFFRecord.Header)]
internal partial class HeaderFooterRecord : BiffRecordRaw, IRecordStorage
{
    #region Fields

    /// <summary>
    /// Starts empty, so GetStoreSize returns 0 for a new record; SetText can also make it null,
    /// which GetStoreSize treats the same as empty.
    /// </summary>
    private string _header_string = string.Empty;

    #endregion //Fields

    #region Properties

    /// <summary>
    /// Gets header string
    /// </summary>
    public string GetText()
    {
        return this._header_string;
    }

    /// <summary>
    /// Sets header string
    /// </summary>
    public void SetText(string value)
    {
        this._header_string = value;
    }

    #endregion //Properties

    #region Constructors

    public HeaderFooterRecord()
        : base()
    {
    }

    public HeaderFooterRecord(Stream stream, out int iLength) 
        : base(stream, out iLength)
    {
    }

    public HeaderFooterRecord(int iLength)

        : base(iLength)
    {
    }

    #endregion //Constructors

    #region IRecordStorage

    public override int GetBaseLength()
    {
        return 0x00;
    }

    #endregion

    public override void ParseStructure(DataProvider provider, int iOffset,  int iStreamIndex, ExcelVersion version)
    {
        // A zero-length record skips the read and leaves the text as it was, which is empty for a
        // new instance. Otherwise the read must use exactly the record length, and any difference
        // throws RecordFormatException.
        if (base.m_iLength > 0)
        {
            int iBytesRead;
            this._header_string = provider.ReadString16Bit(iOffset, out iBytesRead);
            if (iBytesRead != base.m_iLength)
            {
                throw new RecordFormatException(ErrorMessages.GetString(5));
            }
        }
    }

    /// <summary>
    /// Attempts to serialize record into byte[] array
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="iOffset"></param>
    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        // The length is recomputed before writing so that the base length matches the current
        // text; when the text is empty, nothing is written.
        base.m_iLength = GetStoreSize(version);
        if (base.m_iLength > 0)
        {
            provider.WriteString16BitUpdateOffset(ref iOffset, this._header_string);
        }
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        if (this._header_string == null || this._header_string.Length == 0)
        {
            return 0;
        }
        // Adds three bytes to the UTF-16 byte count of the text, so "Ab" gives 3 + 4 = 7.
        return 3 + Encoding.Unicode.GetByteCount(this._header_string);
    }
}
