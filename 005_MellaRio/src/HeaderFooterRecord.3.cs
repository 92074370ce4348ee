/*
 * Reads and writes a record holding a flags byte and four optional texts: left header, left
 * footer, right header and right footer. ParseStructure copies the record bytes and may skip a
 * 16-byte block at position 12, which must be all zero. It then reads the flags and four length
 * fields, and decodes each present text from its own count and encoding byte, stopping quietly
 * when bytes run short. GetStoreSize7 and InfillInternalData write the same layout back: a 38-byte
 * fixed part, then each non-empty text as UTF-16 through WriteXlsString. The properties are the
 * state shared between parsing and writing.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.HeaderFooter)]
internal partial class HeaderFooterRecord : BiffRecordRaw, IRecordStorage
{
	#region Variables
    private byte m_bFlags;
    /// <summary>
    /// The texts start empty rather than null, so the size and write checks skip them until they
    /// are parsed or set.
    /// </summary>
    private string m_strLeftHeader = string.Empty, m_strLeftFooter = string.Empty;
    private string m_strRightHeader = string.Empty, m_strRightFooter = string.Empty;
	#endregion

    #region Properties

    public byte Flags
    {
        get { return m_bFlags; }
        set { m_bFlags = value; }
    }

    public string LeftHeader
    {
        get { return m_strLeftHeader; }
        set { m_strLeftHeader = value; }
    }

    public string LeftFooter
    {
        get { return m_strLeftFooter; }
        set { m_strLeftFooter = value; }
    }

    public string RightHeader
    {
        get { return m_strRightHeader; }
        set { m_strRightHeader = value; }
    }

    public string RightFooter
    {
        get { return m_strRightFooter; }
        set { m_strRightFooter = value; }
    }

    public override int GetDefaultSize()
    {
        return 38;
    }

    #endregion


	#region .ctor
	public HeaderFooterRecord()
	{
	}

	public HeaderFooterRecord(Stream iStream, out int iCount)
		: base(iStream, out iCount)
	{
	}

	public HeaderFooterRecord(int iRow)
		: base(iRow)
	{}
	#endregion

    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        // This tests the base length m_iLength, while the buffer below is sized from the iLength
        // argument.
        if (m_iLength <= 0)
            return;

        byte[] data = new byte[iLength];
        provider.ReadArray(iOffset, data);

        int iPos = 12;

        // The 16-byte block is handled only when the record extends past it. For a 38-byte record,
        // 12 + 16 = 28 < 38, so the block is skipped without its bytes being checked.
        if (iPos + 16 < m_iLength)
        {
            bool bEmptyGuid = true;

            if (iLength != 38 && HasBytes(data, iPos, 16))
            {
                for (int i = 0; i < 16; i++)
                {
                    if (data[iPos + i] != 0)
                    {
                        bEmptyGuid = false;
                        break;
                    }
                }
            }

            // A non-zero byte in the block ends parsing, leaving Flags and all texts unchanged.
            if (!bEmptyGuid)
                return;

            iPos += 16;
        }

        if (!HasBytes(data, iPos, 10))
            return;

        Flags = data[iPos];
        // This advances past the flags byte and one more byte that is not read; the writer leaves
        // that byte zero.
        iPos += 2;

        // These fixed-part lengths only mark whether a text is present. The count actually used is
        // read again from the text's own prefix.
        int iLenLeftHeader = BitConverter.ToUInt16(data, iPos);
        int iLenLeftFooter = BitConverter.ToUInt16(data, iPos + 2);
        int iLenRightHeader = BitConverter.ToUInt16(data, iPos + 4);
        int iLenRightFooter = BitConverter.ToUInt16(data, iPos + 6);

        iPos = iPos + 8;

        // Single-byte text is decoded as Latin-1, so each byte maps to the character with the same code.
        Encoding enc = Encoding.GetEncoding(28591);

        // Each text is a 2-byte character count, then an encoding byte: non-zero means UTF-16 with
        // 2 bytes per character, zero means one byte per character. The texts are read in the
        // fixed order left header, left footer, right header, right footer. A truncated text
        // returns early, keeping the Flags and any texts already read.
        if (iLenLeftHeader != 0)
        {
            if (!HasBytes(data, iPos, 3))
                return;
            iLenLeftHeader = BitConverter.ToUInt16(data, iPos);
            iPos += 2;
            if (data[iPos] != 0)
            {
                if (!HasBytes(data, iPos + 1, iLenLeftHeader * 2))
                    return;
                LeftHeader = System.Text.Encoding.Unicode.GetString(data, iPos + 1, iLenLeftHeader * 2);
                iPos += 1 + iLenLeftHeader * 2;
            }
            else
            {
                if (!HasBytes(data, iPos + 1, iLenLeftHeader))
                    return;
                LeftHeader = enc.GetString(data, iPos + 1, iLenLeftHeader);
                iPos += 1 + iLenLeftHeader;
            }
        }

        if (iLenLeftFooter != 0)
        {
            if (!HasBytes(data, iPos, 3))
                return;
            iLenLeftFooter = BitConverter.ToUInt16(data, iPos);
            iPos += 2;
            if (data[iPos] != 0)
            {
                if (!HasBytes(data, iPos + 1, iLenLeftFooter * 2))
                    return;
                LeftFooter = System.Text.Encoding.Unicode.GetString(data, iPos + 1, iLenLeftFooter * 2);
                iPos += 1 + iLenLeftFooter * 2;
            }
            else
            {
                if (!HasBytes(data, iPos + 1, iLenLeftFooter))
                    return;
                LeftFooter = enc.GetString(data, iPos + 1, iLenLeftFooter);
                iPos += 1 + iLenLeftFooter;
            }
        }

        if (iLenRightHeader != 0)
        {
            if (!HasBytes(data, iPos, 3))
                return;
            iLenRightHeader = BitConverter.ToUInt16(data, iPos);
            iPos += 2;
            if (data[iPos] != 0)
            {
                if (!HasBytes(data, iPos + 1, iLenRightHeader * 2))
                    return;
                RightHeader = System.Text.Encoding.Unicode.GetString(data, iPos + 1, iLenRightHeader * 2);
                iPos += 1 + iLenRightHeader * 2;
            }
            else
            {
                if (!HasBytes(data, iPos + 1, iLenRightHeader))
                    return;
                RightHeader = enc.GetString(data, iPos + 1, iLenRightHeader);
                iPos += 1 + iLenRightHeader;
            }
        }

        if (iLenRightFooter != 0)
        {
            if (!HasBytes(data, iPos, 3))
                return;
            iLenRightFooter = BitConverter.ToUInt16(data, iPos);
            iPos += 2;
            if (data[iPos] != 0)
            {
                if (!HasBytes(data, iPos + 1, iLenRightFooter * 2))
                    return;
                RightFooter = System.Text.Encoding.Unicode.GetString(data, iPos + 1, iLenRightFooter * 2);
                iPos += 1 + iLenRightFooter * 2;
            }
            else
            {
                if (!HasBytes(data, iPos + 1, iLenRightFooter))
                    return;
                RightFooter = enc.GetString(data, iPos + 1, iLenRightFooter);
                iPos += 1 + iLenRightFooter;
            }
        }
    }

    /// <summary>
    /// The bound is tested as iPos &lt;= Length - iCount so the sum cannot overflow. For example,
    /// with Length 40, position 38 and count 3, the test 38 &lt;= 37 fails.
    /// </summary>
    private static bool HasBytes(byte[] data, int iPos, int iCount)
    {
        return iPos >= 0 && iCount >= 0 && iPos <= data.Length - iCount;
    }

    /// <summary>
    /// Each non-empty text adds its 2-byte count, 1 encoding byte and 2 bytes per character. For
    /// example, a LeftHeader of "Page" gives 38 + 3 + 8 = 49.
    /// </summary>
    public override int GetStoreSize7(ExcelVersion version)
    {
        int iRes = 38;

        if (!string.IsNullOrEmpty(LeftHeader))
        {
            iRes += 3 + 2 * LeftHeader.Length;
        }
        if (!string.IsNullOrEmpty(LeftFooter))
        {
            iRes += 3 + 2 * LeftFooter.Length;
        }
        if (!string.IsNullOrEmpty(RightHeader))
        {
            iRes += 3 + 2 * RightHeader.Length;
        }
        if (!string.IsNullOrEmpty(RightFooter))
        {
            iRes += 3 + 2 * RightFooter.Length;
        }

        return iRes;
    }


    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        // The offsets written below add up to the sum from GetStoreSize7. A smaller buffer would
        // make the copies throw.
        int iSize = GetStoreSize(version);

        byte[] data = new byte[iSize];
        // Bytes 2 through 27 stay zero, so the block ParseStructure checks at positions 12 to 27
        // reads back as empty.
        data[0] = 0x9C;
        data[1] = 0x08;

        int iPos = 28;

        data[iPos] = Flags;
        iPos += 2;

        // An empty text leaves its length field zero, which makes ParseStructure skip that text.
        if (!string.IsNullOrEmpty(LeftHeader))
            Array.Copy(BitConverter.GetBytes((UInt16)LeftHeader.Length), 0, data, iPos, 2);
        iPos += 2;

        if (!string.IsNullOrEmpty(LeftFooter))
            Array.Copy(BitConverter.GetBytes((UInt16)LeftFooter.Length), 0, data, iPos, 2);
        iPos += 2;

        if (!string.IsNullOrEmpty(RightHeader))
            Array.Copy(BitConverter.GetBytes((UInt16)RightHeader.Length), 0, data, iPos, 2);
        iPos += 2;

        if (!string.IsNullOrEmpty(RightFooter))
            Array.Copy(BitConverter.GetBytes((UInt16)RightFooter.Length), 0, data, iPos, 2);
        iPos += 2;

        // The texts are written in the same order ParseStructure reads them, so that parsing sees
        // them back in the right slots.
        if (!string.IsNullOrEmpty(LeftHeader))
            WriteXlsString(ref iPos, LeftHeader, data);

        if (!string.IsNullOrEmpty(LeftFooter))
            WriteXlsString(ref iPos, LeftFooter, data);

        if (!string.IsNullOrEmpty(RightHeader))
            WriteXlsString(ref iPos, RightHeader, data);

        if (!string.IsNullOrEmpty(RightFooter))
            WriteXlsString(ref iPos, RightFooter, data);

        provider.WriteBytes(iOffset, data);
    }

    /// <summary>
    /// This writes the count, an encoding byte of 1 and the UTF-16 bytes, and moves iOffset past
    /// them. "Page" takes 2 + 1 + 8 = 11 bytes. Because the encoding byte is 1, ParseStructure
    /// reads the text back as UTF-16.
    /// </summary>
    internal void WriteXlsString(ref int iOffset, String str, byte[] data)
    {
        Array.Copy(BitConverter.GetBytes((UInt16)str.Length), 0, data, iOffset, 2);
        iOffset = iOffset + 2;                    
        data[iOffset++] = (byte)1;
        Array.Copy(System.Text.Encoding.Unicode.GetBytes(str), 0, data, iOffset, str.Length * 2);
        iOffset = iOffset + (str.Length * 2);            
    }

}
