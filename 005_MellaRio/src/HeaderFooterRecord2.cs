/*
 * Record with an option byte and four optional strings: left, center and right header, then
 * footer. ParseStructure skips a 12-byte prefix and may skip a 16-byte block. It then reads the
 * option byte, four length slots at bytes 30 to 37 and the strings that follow. GetSize counts a
 * 38-byte base plus each string, and InfillInternalData writes the same layout with every string
 * in UTF-16, in the same order.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.HeaderFooter)]
[CLSCompliant(false)]
internal class HeaderFooterRecord2 : BiffRecordRaw, IRecordStorage
{
	private byte m_options;
	/// <summary>
	/// An empty string means absent: the length slot stays zero, the string is not written, and a
	/// parse leaves it empty.
	/// </summary>
	private string m_leftHeader = String.Empty;
	private string m_centerHeader = String.Empty;
	private string m_rightHeader = String.Empty;
	private string m_footerText = String.Empty;

	public byte Options
	{
		get
		{
			return m_options;
		}
		set
		{
			m_options = value;
		}
	}

	public string LeftHeader
	{
		get
		{
			return m_leftHeader;
		}
		set
		{
			m_leftHeader = value;
		}
	}

	public string CenterHeader
	{
		get
		{
			return m_centerHeader;
		}
		set
		{
			m_centerHeader = value;
		}
	}

	public string RightHeader
	{
		get
		{
			return m_rightHeader;
		}
		set
		{
			m_rightHeader = value;
		}
	}

	public string FooterText
	{
		get
		{
			return m_footerText;
		}
		set
		{
			m_footerText = value;
		}
	}

	public override int GetFixedSize()
	{
		return 0;
	}

	public HeaderFooterRecord2()
	{
	}

	public HeaderFooterRecord2(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public HeaderFooterRecord2(int reserve) : base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
	{
		// A non-positive stored length leaves every field unchanged.
		if (m_iLength <= 0)
		{
			return;
		}
		byte[] data = new byte[length];
		provider.ReadArray(offset, data);
		// The first 12 bytes are never read.
		int position = 12;
		// The 16-byte block at bytes 12 to 27 is only examined when the record extends past byte
		// 28. A shorter record has its option byte read at 12 instead.
		if (16 + position < m_iLength)
		{
			bool isEmptyHeader = true;
			// A 38-byte record, the string-free size from GetSize, is taken as empty without
			// scanning.
			if (length != 38)
			{
				for (int index = 0; index < 16; index++)
				{
					if (data[position + index] != 0)
					{
						isEmptyHeader = false;
						break;
					}
				}
			}
			// Any non-zero byte in the block stops parsing, leaving the options and strings as
			// they were.
			if (!isEmptyHeader)
			{
				return;
			}
			position += 16;
		}
		Options = data[position];
		// The option byte fills only the first of two bytes, so the second is skipped.
		position += 2;
		// The slots only show whether a string is present. The character count used is re-read
		// just before each string.
		int leftLength = BitConverter.ToUInt16(data, position);
		int centerLength = BitConverter.ToUInt16(data, position + 2);
		int rightLength = BitConverter.ToUInt16(data, position + 4);
		int footerLength = BitConverter.ToUInt16(data, position + 6);
		position += 8;
		Encoding aSCII = Encoding.GetEncoding(28591);
		if (leftLength != 0)
		{
			// Example: left slot 4 at byte 38 gives count 4, flag 1 at byte 40, eight UTF-16 bytes
			// at 41 to 48, and the next string starts at 49. A zero flag reads four single bytes
			// with code page 28591 instead.
			leftLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				LeftHeader = Encoding.Unicode.GetString(data, position + 1, leftLength * 2);
				position += 1 + (leftLength * 2);
			}
			else
			{
				LeftHeader = aSCII.GetString(data, position + 1, leftLength);
				position += 1 + leftLength;
			}
		}
		if (centerLength != 0)
		{
			centerLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				CenterHeader = Encoding.Unicode.GetString(data, position + 1, centerLength * 2);
				position += 1 + (centerLength * 2);
			}
			else
			{
				CenterHeader = aSCII.GetString(data, position + 1, centerLength);
				position += 1 + centerLength;
			}
		}
		if (rightLength != 0)
		{
			rightLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				RightHeader = Encoding.Unicode.GetString(data, position + 1, rightLength * 2);
				position += 1 + (rightLength * 2);
			}
			else
			{
				RightHeader = aSCII.GetString(data, position + 1, rightLength);
				position += 1 + rightLength;
			}
		}
		if (footerLength != 0)
		{
			footerLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				FooterText = Encoding.Unicode.GetString(data, position + 1, footerLength * 2);
				position += 1 + (footerLength * 2);
			}
			else
			{
				FooterText = aSCII.GetString(data, position + 1, footerLength);
				position += 1 + footerLength;
			}
		}
	}

	public override int GetSize(MellaRio.ExcelVersion version)
	{
		// Each present string adds 2 count bytes, 1 flag byte and 2 bytes per character. "Page"
		// gives 38 + 3 + 8 = 49.
		int size = 38;
		if ((!string.IsNullOrEmpty(LeftHeader)))
		{
			size += 3 + (2 * LeftHeader.Length);
		}
		if ((!string.IsNullOrEmpty(CenterHeader)))
		{
			size += 3 + (2 * CenterHeader.Length);
		}
		if ((!string.IsNullOrEmpty(RightHeader)))
		{
			size += 3 + (2 * RightHeader.Length);
		}
		if ((!string.IsNullOrEmpty(FooterText)))
		{
			size += 3 + (2 * FooterText.Length);
		}
		return size;
	}

	public override void InfillInternalData(DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		// The buffer must hold the 38 bytes plus every string, or Array.Copy throws.
		int arrayLength = GetStoreSize(version);
		byte[] data = new byte[arrayLength];
		data[0] = 0x9c;
		data[1] = 0x08;
		// Bytes 2 to 27 stay zero, so a later parse finds the 16-byte block empty and reads the
		// option byte at 28.
		int position = 28;
		data[position] = Options;
		position += 2;
		if (!string.IsNullOrEmpty(LeftHeader))
		{
			Array.Copy(BitConverter.GetBytes((ushort)LeftHeader.Length), 0, data, position, 2);
		}
		position += 2;
		if (!string.IsNullOrEmpty(CenterHeader))
		{
			Array.Copy(BitConverter.GetBytes((ushort)CenterHeader.Length), 0, data, position, 2);
		}
		position += 2;
		if (!string.IsNullOrEmpty(RightHeader))
		{
			Array.Copy(BitConverter.GetBytes((ushort)RightHeader.Length), 0, data, position, 2);
		}
		position += 2;
		if (!string.IsNullOrEmpty(FooterText))
		{
			Array.Copy(BitConverter.GetBytes((ushort)FooterText.Length), 0, data, position, 2);
		}
		position += 2;
		// Strings follow the slots in slot order, which is the order ParseStructure reads them.
		if (!string.IsNullOrEmpty(LeftHeader))
		{
			WriteUnicodeString(ref position, LeftHeader, data);
		}
		if (!string.IsNullOrEmpty(CenterHeader))
		{
			WriteUnicodeString(ref position, CenterHeader, data);
		}
		if (!string.IsNullOrEmpty(RightHeader))
		{
			WriteUnicodeString(ref position, RightHeader, data);
		}
		if (!string.IsNullOrEmpty(FooterText))
		{
			WriteUnicodeString(ref position, FooterText, data);
		}
		provider.WriteBytes(offset, data);
	}

	internal void WriteUnicodeString(ref int position, string text, byte[] data)
	{
		// text.Length counts UTF-16 code units, which is exactly half the bytes that
		// Encoding.Unicode produces. The flag 0x01 selects the UTF-16 branch when the record is
		// parsed.
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, position, 2);
		position += 2;
		data[position++] = 0x01;
		Array.Copy(Encoding.Unicode.GetBytes(text), 0, data, position, text.Length * 2);
		position += text.Length * 2;
	}
}
