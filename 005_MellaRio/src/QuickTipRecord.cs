/*
 * Reads and writes a record that holds a cell-range address and tooltip text. SyncLength parses
 * RecordBytes as a 2-byte id that must equal 0x0800, then an 8-byte address, then UTF-16 text that
 * ends in a single null character, which it strips. WriteData rebuilds the buffer in the same
 * layout. GetDataSize gives the 10-byte header plus the UTF-16 byte count of the stored text.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.QuickTip)]
internal class QuickTipRecord : RawDataRecord
{
    #region const

    /// <summary>
    /// Id (2 bytes) plus address (8 bytes) = 10, the offset where the text starts.
    /// </summary>
    private const Int16 DEF_LENGTH = 10;
    private const UInt16 DEF_FRT_RECORD_ID = 0x0800;
    private const string DEF_WRONG_FORMAT = "Wrong quick tip record format.";

    #endregion

    #region Fields

    private TAddr m_rangeRef;
    private string m_quickTip;
    private UInt16 m_startPoint;

    #endregion

    #region Properties

    public TAddr Location
    {
        get { return m_rangeRef; }
        set { m_rangeRef = value; }
    }
    
    public string Text
    {
        get { return m_quickTip; }
        set 
        {
            const string needSymbol = ")>";
            // When the last character of the value is not a null character, the two-character
            // suffix is appended. The value must be non-empty, because its last character is read.
            if (value[value.Length - 1] != 0)
            {
                value += needSymbol;
            }
            m_quickTip = value; 
        }
    } 

    #endregion

    #region BiffRecordRaw Members

    public override int GetHeaderSize
    {
        get { return DEF_LENGTH; }
    }

    public QuickTipRecord()
    {
        m_startPoint = DEF_FRT_RECORD_ID;
        m_quickTip = string.Empty;
    }

    public QuickTipRecord(int iOffset)
        :base(iOffset)
    {
        m_startPoint = DEF_FRT_RECORD_ID;
        m_quickTip = string.Empty;
    }

    /// <summary>
    /// Parse record data.
    /// </summary>
    public override void SyncLength()
    {
        m_startPoint = ReadUInt16(0);
        if (m_startPoint != DEF_FRT_RECORD_ID)
        {
            throw new RecordFormatException(DEF_WRONG_FORMAT);
        }
        // An odd length cannot hold whole 2-byte UTF-16 characters after the 10-byte header.
        if (m_iLength % 2 != 0)
        {
            throw new RecordFormatException();
        }
        m_rangeRef = ReadAddress(2);
        m_quickTip = Encoding.Unicode.GetString(RecordBytes, DEF_LENGTH, m_iLength - DEF_LENGTH);
        // The first null character must be the last one. For example, 10 + 2*4 bytes decode to
        // four characters with the null last, which leaves three after the removal.
        int beginIndex = m_quickTip.IndexOf('\0');
        if (beginIndex != m_quickTip.Length - 1)
        {
            throw new RecordFormatException(DEF_WRONG_FORMAT);
        }
        m_quickTip = m_quickTip.Remove(beginIndex, 1);
    }

    /// <summary>
    /// Write record's data from <b>Properties</b> to the record buffer.
    /// </summary>
    public override void WriteData(ExcelVersion version)
    {
        // The buffer size comes from GetStoreSize for the 97-2003 format, whatever the version
        // argument is.
        RecordBytes = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
        SetNumber(0, m_startPoint);
        m_iLength = 2;
        SetAddr(m_iLength, m_rangeRef);
        m_iLength += 8;
        // m_iLength ends at 10 plus the text's byte count, the same sum GetDataSize returns.
        byte[] byteStr = Encoding.Unicode.GetBytes(m_quickTip);
        int strLenght = byteStr.Length;
        WriteByteArray(m_iLength, byteStr);
        m_iLength += strLenght;
    }

    public override int GetDataSize(ExcelVersion version)
    {
        return DEF_LENGTH + Encoding.Unicode.GetByteCount(m_quickTip);
    }
    #endregion
    
}
