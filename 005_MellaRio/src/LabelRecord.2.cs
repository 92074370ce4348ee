/*
 * Holds the text of a label cell record. The string is read and written as a 16-bit string through
 * DataProvider and exposed as Text, as IValueContainer.Value and as an object Value.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Label Record
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Label)]
internal class LabelRecord : BiffRecordBase, IValueContainer, IFormulaItem
{
    #region Fields

    // string value
    private string m_strValue;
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
            m_strValue = value;
        }
    }

    public override int FixedSize
    {
        get
        {
            return 8;
        }
    }

    string IValueContainer.Value
    {
        get
        {
            return Text;
        }
    }

    public object Value
    {
        get
        {
            return Text;
        }

        set
        {
            // Direct cast: any non-string value throws InvalidCastException.
            Text = (string)value;
        }
    }
    #endregion

    #region Constructors
    public LabelRecord()
        : base()
    {
        m_strValue = string.Empty;
    }
    #endregion

    #region Override
    protected override void ReadValue(DataProvider provider, int pos, ExcelVersion iVersion)
    {
        int iLen;
        m_strValue = provider.ReadString16Bit(pos, out iLen);
    }

    protected override void WriteValue(DataProvider provider, int pos, ExcelVersion iVersion)
    {
        // m_iLength serves as the running write offset and is then turned into the count of bytes
        // written.
        m_iLength = pos;
        provider.WriteString16BitUpdateOffset(ref m_iLength, m_strValue);
        m_iLength -= pos;
    }

    public override int GetByteSize(ExcelVersion iVersion)
    {
        // Nine fixed bytes plus the UTF-16 byte count, so "AB" gives 13, or 17 outside
        // Version97to2003; a null text is replaced by an empty string here.
        int iSize = 9;
        if (m_strValue != null)
            iSize += Encoding.Unicode.GetByteCount(m_strValue);
        else
            m_strValue = string.Empty;

        if (iVersion != ExcelVersion.Version97to2003)
            iSize += 4;

        return iSize;
    }
    #endregion

}
