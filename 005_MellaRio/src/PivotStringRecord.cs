using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.PivotString)]
internal partial class PivotStringRecord : BiffRecordRaw, INumericValue, IRecordStorage
{
    #region Fields
    [RecordField(0, TFieldType.String16Bit)]
    private string m_strText;

    bool m_bForceUnicode8bit;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the PivotStringRecord class.
    /// </summary>
    public PivotStringRecord()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the PivotStringRecord class.
    /// </summary>
    /// <param name="stream">Stream to read data from.</param>
    /// <param name="iReadSize">Number of bytes to read.</param>
    public PivotStringRecord(Stream stream, out int iReadSize)
        : base(stream, out iReadSize)
    {
    }


    public PivotStringRecord(int iBiffCode)
        : base(iBiffCode)
    {

    }
    #endregion

    #region Methods

    #region Accessors
    /// <summary>
    /// Gets or sets the string stored in the record.
    /// </summary>
    public string Text
    {
        get { return m_strText; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            m_strText = value;
            m_bForceUnicode8bit = RawDataRecord.CheckForceUnicode16bit(value);
        }
    }

    /// <summary>
    /// Gets a value indicating whether the record has variable length.
    /// </summary>
    public override bool IsVariableLength
    {
        get { return true; }
    }
    #endregion

    #region BiffRecord Method

    /// <summary>
    /// Parses the structure from the specified data provider.
    /// </summary>
    /// <param name="pData">The data provider.</param>
    /// <param name="iOffset">The offset.</param>
    /// <param name="iRecordContinue">Position of first continue record.</param>
    /// <param name="version">Version to parse data.</param>
    public override void ParseStructure(DataProvider pData, int iOffset, int iRecordContinue, ExcelVersion version)
    {
        int iCount;
        m_strText = pData.ReadString16Bit(iOffset, out iCount);
        if (m_strText.Length * 2 + 3 < iCount)
        {
            m_bForceUnicode8bit = true;
        }
    }

    /// <summary>
    /// Infills the internal data.
    /// </summary>
    /// <param name="pData">The data provider.</param>
    /// <param name="iOffset">The iOffset.</param>
    public override void InfillInternalData(DataProvider pData, int iOffset, ExcelVersion version)
    {
        if (m_bForceUnicode8bit)
        {
            int iOldOffset = iOffset;

            pData.WriteString16BitUpdateOffset(ref iOffset, m_strText, false);
            m_iLength = iOffset - iOldOffset;
        }
        else m_iLength = pData.WriteString16Bit(iOffset, m_strText);
    }

    /// <summary>
    /// Gets the size of record in bytes 
    /// without any header.
    /// </summary>
    /// <param name="version">format version.</param>
    /// <returns>Size of record in bytes.</returns>
    public override int GetDataSize(ExcelVersion version)
    {
        const int iUsualSizeConst = 3; //3 bytes - string length + flag

        int iUsualSize;
        if (m_bForceUnicode8bit)
            iUsualSize = m_strText.Length;
        else iUsualSize = System.Text.Encoding.Unicode.GetByteCount(m_strText);

        return iUsualSizeConst + iUsualSize;
    }
    #endregion

    #region INumericValue Members

    object INumericValue.Value
    {
        get { return Text; }
        set { Text = (string)value; }
    }

    #endregion

    #endregion
}
