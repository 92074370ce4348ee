/*
 * Holds the text of a Label record, reads and writes it as a 16-bit string through a data
 * provider, and reports the record's size. The generic value-holder members pass through to the
 * same text, and SetValue casts its argument to string.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecordAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Label)]
[CLSCompliant(false)]
internal class LabelRecord : BaseRecord, IValueHolder, IRecordFlags
{
    private string text;

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public override int GetRecordId()
    {
        return 8;
    }

    public LabelRecord()
    {
        text = string.Empty;
    }

    protected override void ReadPayload(DataProvider data, int p, MellaRio.ExcelVersion ver)
    {
        int _len;
        text = data.ReadString16Bit(p, out _len);
    }

    protected override void WritePayload(DataProvider data, int p, MellaRio.ExcelVersion ver)
    {
        // m_iLength serves as the running write offset, starting at p; subtracting p afterwards
        // leaves the number of payload bytes written.
        this.m_iLength = p;
        data.WriteString16BitUpdateOffset(ref m_iLength, text);
        m_iLength -= p;
    }

    public override int GetSize(MellaRio.ExcelVersion ver)
    {
        int len = 0;

        if (text == null)
            text = string.Empty;

        // For "AB" this is 9 + 4 = 13 bytes, and 17 for any version other than 97–2003.
        len = 9 + System.Text.Encoding.Unicode.GetByteCount(this.text);

        if (ver != MellaRio.ExcelVersion.Version97to2003)
            len += 4;

        return len;
    }

    string IValueHolder.GetValue()
    {
        return GetText();
    }

    public object GetValue()
    {
        return GetText();
    }

    public void SetValue(object value)
    {
        SetText((string)value);
    }
}
