/*
 * Reads and writes a header/footer record that holds an options byte and four texts: left, center
 * and right header plus a footer. ParseStructure copies the body into a buffer and checks an
 * optional 16-byte zero block. It then reads four character counts and decodes each present string
 * as UTF-16 or Latin-1 according to its flag byte, stopping silently at the first field that does
 * not fit. GetStoreSize10 and InfillInternalData share one write layout: 28 leading bytes, options
 * at offset 28, the four counts from offset 30, then each non-empty string written by WriteString.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Header and footer record. Each string is stored with its character count
/// and a flag byte; a zero flag means the string is stored as single-byte Latin-1,
/// otherwise it is stored as Unicode.
/// </summary>
[RecordType(TBIFFRecord.HeaderFooter)]
[CLSCompliant(false)]
internal partial class HeaderFooterRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Only the first of its two bytes is kept; the second is skipped on read and left zero on
    /// write.
    /// </summary>
    private byte m_options = 0x00;

    public byte Options { 
        get
        {
        	return m_options;
        }
        set
        {
        	m_options = value;
        }
    }
	
    public string LeftHeader {
        get
        {
            return m_leftHeader;
        }
        set
        {
            m_leftHeader = value;
        }
    }
	
    public string CenterHeader {
        get
        {
            return m_centerHeader;
        }
        set
        {
            m_centerHeader = value;
        }
    }
	
    public string RightHeader {
        get
        {
            return m_rightHeader;
        }
        set
        {
            m_rightHeader = value;
        }
    }
	
    public string FooterText {
        get
        {
            return m_footerText;
        }
        set
        {
            m_footerText = value;
        }
    }

    public override int GetFixedDataSize()
    {
        return 0;
    }

    /// <summary>
    /// These start empty, so a string whose count is zero, or one a parse never reaches, reads back
    /// as empty rather than null.
    /// </summary>
    private string m_leftHeader = string.Empty;
    private string m_centerHeader = string.Empty;
    private string m_rightHeader = string.Empty;
    private string m_footerText = string.Empty;

    public HeaderFooterRecord()
    {
    }

    public HeaderFooterRecord(System.IO.Stream iStream, out int iRest) 
        : base(iStream, out iRest)
    {
    }
	
    public HeaderFooterRecord(int iLen) 
        : base(iLen)
    {
    }

    public override void ParseStructure (DataProvider iDataProvider, int iFilePos, int iLength,
                                         ExcelVersion iVersion)
    {
        // A record with no stored length yields nothing, and all four strings stay empty.
        if (m_iLength <= 0)
        {
            return;
        }

    	byte[] data = new byte[iLength];
        iDataProvider.ReadArray(iFilePos, data);
        // Parsing starts at offset 12 of the copied body; the bytes before it are not examined.
        int data_ptr = 12;

        // The zero block is checked only when the stored length exceeds 28; otherwise parsing
        // continues at offset 12.
        if (16 + data_ptr < m_iLength)
        {
            // a 16-byte block of zeros precedes the header data
            bool isZeroBlock = true;
            // A 38-byte body, which is the size GetStoreSize10 gives when all strings are empty,
            // skips the zero check and is treated as having the block.
            if (iLength != 38)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (data[data_ptr + i] != 0)
                    {
                        isZeroBlock = false;
                        break;
                    }
                }
            }

            if (!isZeroBlock)
            {
                return;
            }

            data_ptr += 16;
        }

        // Ten bytes must remain: two for options and eight for the four counts.
        if (data_ptr + 10 > data.Length)
        {
            return;
        }

        Options = data[data_ptr];
        data_ptr += 2;

        // These counts only decide whether each string is present; the count actually used is
        // re-read in front of the string.
        int leftHeaderLength = BitConverter.ToUInt16(data, data_ptr);
        int centerHeaderLength = BitConverter.ToUInt16(data, data_ptr + 2);
        int rightHeaderLength = BitConverter.ToUInt16(data, data_ptr + 4);
        int footerLength = BitConverter.ToUInt16(data, data_ptr + 6);
        data_ptr += 8;

		// Latin-1 maps each byte to the same code point, so single-byte strings decode byte for
		// byte.
		Encoding ascii = Encoding.GetEncoding("iso-8859-1");

        // Strings follow one another in the order left, center, right, footer. Each one is a
        // 2-byte count, a flag byte, then the characters. A nonzero flag means UTF-16, 2 bytes per
        // character; a zero flag means Latin-1, 1 byte each. Example: "Abc" stored as Unicode takes
        // 2+1+6 = 9 bytes.
        if (leftHeaderLength != 0)
        {
            // Three bytes, the count and the flag, must remain before a string. Any failed check
            // ends parsing and leaves the later strings unchanged.
            if (data_ptr + 3 > data.Length)
            {
                return;
            }
            leftHeaderLength = BitConverter.ToUInt16(data, data_ptr);
            data_ptr += 2;
            if (data[data_ptr] != 0)
            {
                // Two bytes per character must fit after the flag. For example, with data.Length
                // 50, data_ptr 40 and a count of 5: 10 > 50 - 40 - 1 = 9, so parsing stops.
                if (leftHeaderLength * 2 > data.Length - data_ptr - 1)
                {
                    return;
                }
                LeftHeader = Encoding.Unicode.GetString(data, data_ptr + 1, leftHeaderLength * 2);
                data_ptr += 1 + leftHeaderLength * 2;
            }
            else
            {
                // The single-byte branch needs count bytes after the flag.
                if (leftHeaderLength > data.Length - data_ptr - 1)
                {
                    return;
                }
                LeftHeader = ascii.GetString(data, data_ptr + 1, leftHeaderLength);
                data_ptr += 1 + leftHeaderLength;
            }
        }

        // Center, right and footer repeat the same steps, each starting where the previous string
        // ended.
        if (centerHeaderLength != 0)
        {
            if (data_ptr + 3 > data.Length)
            {
                return;
            }
            centerHeaderLength = BitConverter.ToUInt16(data, data_ptr);
            data_ptr += 2;
            if (data[data_ptr] != 0)
            {
                if (centerHeaderLength * 2 > data.Length - data_ptr - 1)
                {
                    return;
                }
                CenterHeader = Encoding.Unicode.GetString(data, data_ptr + 1, centerHeaderLength * 2);
                data_ptr += 1 + centerHeaderLength * 2;
            }
            else
            {
                if (centerHeaderLength > data.Length - data_ptr - 1)
                {
                    return;
                }
                CenterHeader = ascii.GetString(data, data_ptr + 1, centerHeaderLength);
                data_ptr += 1 + centerHeaderLength;
            }
        }

        if (rightHeaderLength != 0)
        {
            if (data_ptr + 3 > data.Length)
            {
                return;
            }
            rightHeaderLength = BitConverter.ToUInt16(data, data_ptr);
            data_ptr += 2;
            if (data[data_ptr] != 0)
            {
                if (rightHeaderLength * 2 > data.Length - data_ptr - 1)
                {
                    return;
                }
                RightHeader = Encoding.Unicode.GetString(data, data_ptr + 1, rightHeaderLength * 2);
                data_ptr += 1 + rightHeaderLength * 2;
            }
            else
            {
                if (rightHeaderLength > data.Length - data_ptr - 1)
                {
                    return;
                }
                RightHeader = ascii.GetString(data, data_ptr + 1, rightHeaderLength);
                data_ptr += 1 + rightHeaderLength;
            }
        }

        if (footerLength != 0)
        {
            if (data_ptr + 3 > data.Length)
            {
                return;
            }
            footerLength = BitConverter.ToUInt16(data, data_ptr);
            data_ptr += 2;
            if (data[data_ptr] != 0)
            {
                if (footerLength * 2 > data.Length - data_ptr - 1)
                {
                    return;
                }
                FooterText = Encoding.Unicode.GetString(data, data_ptr + 1, footerLength * 2);
                data_ptr += 1 + footerLength * 2;
            }
            else
            {
                if (footerLength > data.Length - data_ptr - 1)
                {
                    return;
                }
                FooterText = ascii.GetString(data, data_ptr + 1, footerLength);
                data_ptr += 1 + footerLength;
            }
        }
    }

    public override int GetStoreSize10(ExcelVersion iVersion)
    {
        // 38 fixed bytes: 28 leading bytes, 2 for options and 8 for the four counts. Each
        // non-empty string adds 2 for its count, 1 for its flag and 2 per character; LeftHeader
        // "Abc" alone gives 38 + 9 = 47.
        int size = 38;

        if (!string.IsNullOrEmpty(LeftHeader))
            size += (short)(3 + LeftHeader.Length * 2);
        if (!string.IsNullOrEmpty(CenterHeader))
            size += (short)(3 + CenterHeader.Length * 2);
        if (!string.IsNullOrEmpty(RightHeader))
            size += (short)(3 + RightHeader.Length * 2);
        if (!string.IsNullOrEmpty(FooterText))
            size += (short)(3 + FooterText.Length * 2);

        return size;
    }

    public override void InfillInternalData (DataProvider iDataProvider, int iPos, ExcelVersion iVersion)
    {
        // The new buffer is zero-filled, so bytes not set below, including 2 to 27 and the second
        // options byte, are written as zero. This matches the zero block ParseStructure checks.
        int len = GetStoreSize(iVersion);
        byte[] data = new byte[len];

        data[0] = 0x9C;
        data[1] = 0x08;
        
        int pos = 28;
        data[pos] = Options;
        pos += 2;

        // character counts
        if (!string.IsNullOrEmpty(LeftHeader))
            Array.Copy(BitConverter.GetBytes((ushort)LeftHeader.Length), 0, data, pos, 2);
        // An empty string keeps a zero count, which ParseStructure reads as absent. pos still
        // advances, so each count keeps its fixed slot.
        pos += 2;

        if (!string.IsNullOrEmpty(CenterHeader))
            Array.Copy(BitConverter.GetBytes((ushort)CenterHeader.Length), 0, data, pos, 2);
        pos += 2;

        if (!string.IsNullOrEmpty(RightHeader))
            Array.Copy(BitConverter.GetBytes((ushort)RightHeader.Length), 0, data, pos, 2);
        pos += 2;

        if (!string.IsNullOrEmpty(FooterText))
            Array.Copy(BitConverter.GetBytes((ushort)FooterText.Length), 0, data, pos, 2);
        pos += 2;

        // strings
        if (!string.IsNullOrEmpty(LeftHeader))
        	this.WriteString(ref pos, LeftHeader, data);
        
        // Strings follow one another in the same order as the counts, because ParseStructure reads
        // them back left, center, right, footer.
        if (!string.IsNullOrEmpty(CenterHeader))
        	this.WriteString(ref pos, CenterHeader, data);
        
        if (!string.IsNullOrEmpty(RightHeader))
    		this.WriteString(ref pos, RightHeader, data);
        
        if (!string.IsNullOrEmpty(FooterText))
    		this.WriteString(ref pos, FooterText, data);

        // The whole buffer, including the two leading bytes set above, goes to iPos in one write.
        iDataProvider.WriteBytes(iPos, data);
    }

    internal void WriteString(ref int iPos, string iStr, byte[] data)
    {
        // Writes the count, flag and characters at iPos and advances it by 3 + 2 × length. The
        // caller must size data for this, as GetStoreSize10 does.
        Array.Copy(BitConverter.GetBytes((ushort)iStr.Length), 0, data, iPos, 2);
        iPos += 2;

        // The flag is always 1, so ParseStructure reads these strings back through its UTF-16
        // branch.
        data[iPos++] = (byte)0x01;

        // Encoding.Unicode gives two bytes per char, so Length * 2 covers every byte, surrogate
        // pairs included.
        Array.Copy(System.Text.Encoding.Unicode.GetBytes(iStr), 0, data, iPos, iStr.Length * (int)2);
        iPos += iStr.Length * (int)2;
    }
}
