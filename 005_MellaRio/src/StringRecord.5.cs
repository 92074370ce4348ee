/*
 * Holds a record made of six 16-bit words, a 16-bit length and an optional string, and moves them
 * between these fields and the record's bytes. ParseData fills the fields from offsets 0 through
 * 14, and Serialize writes them back in the same layout. The Text setter keeps Length in step with
 * the string. A length of 0xffff marks a missing string throughout: both constructors start with
 * it, and setting Text to null produces it.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.DataItem)]
[CLSCompliant(false)]
internal class StringRecord : BiffRecord2
{
    private ushort m_firstWord;
    private ushort m_secondWord;
    private ushort m_thirdWord;
    private ushort m_fourthWord;
    private ushort m_fifthWord;
    private ushort m_sixthWord;
    private ushort m_length;
    private string m_text;

    public StringRecord()
    {
        // Start with the 0xffff marker so an unset Text and Length agree that there is no string.
        m_length = 0xffff;
    }

    public StringRecord(int A_0)
        : base(A_0)
    {
        m_length = 0xffff;
    }

    public ushort FirstWord
    {
        get
        {
            return m_firstWord;
        }
        set
        {
            m_firstWord = value;
        }
    }

    public ushort SecondWord
    {
        get
        {
            return m_secondWord;
        }
        set
        {
            m_secondWord = value;
        }
    }

    public ushort ThirdWord
    {
        get
        {
            return m_thirdWord;
        }
        set
        {
            m_thirdWord = value;
        }
    }

    public ushort FourthWord
    {
        get
        {
            return m_fourthWord;
        }
        set
        {
            m_fourthWord = value;
        }
    }

    public ushort FifthWord
    {
        get
        {
            return m_fifthWord;
        }
        set
        {
            m_fifthWord = value;
        }
    }

    public ushort SixthWord
    {
        get
        {
            return m_sixthWord;
        }
        set
        {
            m_sixthWord = value;
        }
    }

    public ushort Length
    {
        get
        {
            return m_length;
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
            m_text = value;
            // Length follows Text: null gives 0xffff, otherwise the character count, so "abc"
            // gives 3.
            if (value == null)
            {
                m_length = 0xffff;
                return;
            }
            m_length = (ushort)value.Length;
        }
    }

    public override void ParseData()
    {
        m_firstWord = fcb(0);
        m_secondWord = fcb(2);
        m_thirdWord = fcb(4);
        m_fourthWord = fcb(6);
        m_fifthWord = fcb(8);
        m_sixthWord = fcb(10);
        m_length = fcb(12);
        // 0xffff means no string follows, so fef is skipped and Text becomes null; any other
        // value, such as 5, is passed to fef along with offset 14.
        if (m_length == 0xffff)
        {
            m_text = null;
            return;
        }
        m_text = fef(14, m_length);
    }

    public override void Serialize(ExcelVersion version)
    {
        // The header is always 14 bytes: six words, then the length at offset 12.
        m_iLength = 14;
        fds = new byte[m_iLength];
        fcc(0, m_firstWord);
        fcc(2, m_secondWord);
        fcc(4, m_thirdWord);
        fcc(6, m_fourthWord);
        fcc(8, m_fifthWord);
        fcc(10, m_sixthWord);
        fcc(12, m_length);
        // m_text is null only when the length is 0xffff, so stopping here leaves a 14-byte record
        // whose length field marks no string.
        if (m_text == null)
        {
            return;
        }
        // The buffer was sized for the header alone, so growth is switched on before the string is
        // appended after it.
        AutoGrowData = true;
        m_iLength += fca(m_iLength, m_text, false, true);
    }
}
