/*
 * Holds the single string value of a pivot record, exposed as Text and through IValueContainer. A
 * flag chosen when the text is set or parsed selects between two encodings. GetDataSize and
 * InfillInternalData both follow that flag, so the size reported and the bytes written agree.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System.IO;

#pragma warning disable 1591

[RecordType(TBIFFRecord.PivotString)]
internal partial class PivotStringRecord : BiffRecordRaw, IValueContainer, IRecordStorage
{
    #region Fields
    [FieldLayout(0, TFieldType.String16Bit)]
    private string m_strValue;
    private bool m_fIncludeRecordSize;
    #endregion

    #region Properties

    public string Text
    {
        get
        {
            return m_strValue;
        }
        set
        {
            int num = 11;
            if (value == null)
            {
                throw new
                  ArgumentNullException(RecordTableEnumerator.b("", num));
            }
            m_strValue = value;
            // The encoding flag follows the new text, so assigning Text can change the record
            // size.
            m_fIncludeRecordSize = BiffDataRecord.CanBeCompressed(value);
        }
    }

    public override bool IsTextRecord
    {
        get
        {
            return true;
        }
    }

    #endregion

    #region Ctor

    public PivotStringRecord() :
        base()
    {
    }

    public PivotStringRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public PivotStringRecord(int id)
        : base(id)
    {
    }
    #endregion

    #region Overrides
    public override void ParseStructure(DataProvider provider,
        int iOffset, int iLength, ExcelVersion version)
    {
        int bytesRead;
        m_strValue = provider.ReadString16Bit(iOffset, out bytesRead);
        // The flag is only set here, never cleared; for a 4-character string it turns on when 12
        // or more bytes were consumed, since the threshold is 4 * 2 + 3 = 11.
        if (m_strValue.Length * 2 + 3 < bytesRead)
        {
            m_fIncludeRecordSize = true;
        }
    }

    public override void InfillInternalData(DataProvider provider,
        int iOffset, ExcelVersion version)
    {
        if (m_fIncludeRecordSize)
        {
            int start = iOffset;
            provider.WriteString16BitUpdateOffset(ref iOffset, m_strValue, false);
            m_iLength = iOffset - start;
        }
        else
        {
            m_iLength = provider.WriteString16Bit(iOffset, m_strValue);
        }
    }

    /// <summary>
    /// The size is 3 bytes plus one byte per character when flagged, otherwise plus the UTF-16 byte
    /// count; for "abcd" that is 7 or 11.
    /// </summary>
    public override int GetDataSize(ExcelVersion version)
    {
        int length = m_fIncludeRecordSize
            ? m_strValue.Length
            : Encoding.Unicode.GetByteCount(m_strValue);
        return 3 + length;
    }
    #endregion

    #region Implement of IValueContainer
    object IValueContainer.Value
    {
        get
        {
            return Text;
        }
        // Goes through Text, so a null value throws ArgumentNullException and a non-string throws
        // InvalidCastException.
        set
        {
            Text = (string)value;
        }
    }
    #endregion
}
