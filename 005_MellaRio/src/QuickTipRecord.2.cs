/*
 * Holds a record made of a 16-bit type value that must be 2048, an 8-byte address and UTF-16 text,
 * and converts between those fields and raw record bytes. ParseRecordData checks and decodes the
 * bytes, WriteRecordData encodes the fields at the same offsets, and GetRecordSize returns the
 * byte count the writer produces.
 */
#region Using Directives

using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

#endregion

[CLSCompliant(false)]
[RecordType(TBIFFRecord.QuickTip)]
internal class QuickTipRecord : BiffRecordBase3
{
    private ushort m_frtRecordType;
    private TAddr m_address;
    private string m_text;

    public TAddr Address
    {
        get
        {
            return m_address;
        }
        set
        {
            m_address = value;
        }
    }

    public string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            // A value already ending in NUL is kept unchanged; any other value, including an empty
            // string, gets the string from RecordTableEnumerator.b appended.
            if (value.Length > 0 && value[value.Length - 1] == 0)
            {
                m_text = value;
            }
            else
            {
                m_text = string.Concat(value, RecordTableEnumerator.b("", 4));
            }
        }
    }

    public override int MinimumRecordSize
    {
        get
        {
            return 10;
        }
    }

    public QuickTipRecord()
    {
        m_frtRecordType = 2048;
        m_text = string.Empty;
    }

    public QuickTipRecord(int A_0) : base(A_0)
    {
        m_frtRecordType = 2048;
        m_text = string.Empty;
    }

    public override void ParseRecordData()
    {
        m_frtRecordType = __n6b51d431df5d7f141cbececc(0);
        if (m_frtRecordType != 2048)
        {
            throw new InvalidRecordException(RecordTableEnumerator.b("", 3));
        }
        // The header is 10 bytes, so an odd total would leave half a UTF-16 character in the text.
        if (m_iLength % 2 != 0)
        {
            throw new InvalidRecordException();
        }
        m_address = fce(2);
        m_text = Encoding.Unicode.GetString(fbq, 10, m_iLength - 10);
        // The first NUL must be the last character, so only one NUL is allowed; e.g. a 20-byte
        // record gives 5 characters, the NUL must sit at index 4, and it is then stripped.
        int index = m_text.IndexOf('\0');
        if (index != m_text.Length - 1)
        {
            throw new InvalidRecordException(RecordTableEnumerator.b("", 3));
        }
        m_text = m_text.Remove(index, 1);
    }

    public override void WriteRecordData(ExcelVersion A_0)
    {
        fbq = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
        __n5feceb66ffc86f38d952786c(0, m_frtRecordType);
        m_iLength = 2;
        // The address fills bytes 2 to 9, so the text starts at byte 10, as the parser expects.
        __n5feceb66ffc86f38d952786c(m_iLength, m_address);
        m_iLength += 8;
        byte[] array = Encoding.Unicode.GetBytes(m_text);
        int num = array.Length;
        __n6b86b273ff34fce19d6b804e(m_iLength, array);
        m_iLength += num;
    }

    public override int GetRecordSize(ExcelVersion A_0)
    {
        return 10 + Encoding.Unicode.GetByteCount(m_text);
    }
}
