/*
 * Builds the binary payload of record code 440, which attaches a hyperlink to a cell range. The
 * constructor calls Build, which sorts the address into one of four layouts and writes that
 * layout's bytes. Each layout first grows the inherited length through FixSize calls, then
 * allocates data at that size and fills it at running offsets. Strings are stored as a count of
 * characters plus one, then UTF-16 text, with terminators and skipped bytes left as the zeros of
 * the new array. The buffer field serves only as scratch space while a layout is written.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;

internal class HyperlinkRecord : PacketBase
{
	/// <summary>
	/// Set only by BuildAbsoluteFileLink, from the block's range; the other layouts use their range
	/// argument.
	/// </summary>
	private CellRange4 cellRange;

	/// <summary>
	/// Scratch array for constant byte runs; BuildAbsoluteFileLink clears it after each copy.
	/// </summary>
	private byte[] buffer;

	/// <summary>
	/// Sixteen constant bytes that Build writes only for non-file addresses.
	/// </summary>
	private byte[] classId;

	/// <summary>
	/// displayText and address go to Build; block is read only when the address has ':' as its
	/// second character.
	/// </summary>
	internal HyperlinkRecord(CellRange4 range, string displayText, string address, CellBlock block)
	{
		SetCode((short)440);
		Build(range, displayText, address, block);
	}

	/// <summary>
	/// Reads its address, description and range from the block, not from Build's arguments.
	/// </summary>
	private void BuildAbsoluteFileLink(CellBlock block)
	{
		string location = null;
		// Uses the first '#', so in "C:\a.txt#S!A1" the location is "S!A1" and the path is
		// "C:\a.txt".
		int hashIndex = block.GetAddress().IndexOf('#');
		string path = block.GetAddress();
		string description = block.GetDescription();
		bool hasDescription = description != null && description != "";
		if (hashIndex != -1)
		{
			location = path.Substring(hashIndex + 1);
			path = path.Substring(0, hashIndex);
		}
		// Counts the nonzero UTF-16 bytes. For "C:\a" each character has one zero byte, so the
		// count is 4 = 8/2 and isUnicode is false. A character with two nonzero bytes makes the
		// count differ.
		byte[] unicodePath = Encoding.Unicode.GetBytes(path);
		int count = 0;
		for (int i = 0; i < unicodePath.Length; i++)
		{
			if (unicodePath[i] != 0)
			{
				count++;
			}
		}
		bool isUnicode = count != unicodePath.Length / 2;
		// Keeps only the nonzero bytes; for a narrow path these are the characters' low bytes.
		byte[] ansiPath = new byte[count];
		count = 0;
		for (int j = 0; j < unicodePath.Length; j++)
		{
			if (unicodePath[j] != 0)
			{
				ansiPath[count] = unicodePath[j];
				count++;
			}
		}
		SetCode((short)440);
		// Size is the sum of fixed parts plus optional ones. For "C:\a.txt#S!A1" with no
		// description: 32 + 18 + (8+5) + 28 + (4+8+2) = 105.
		FixSize(32);
		if (hasDescription)
		{
			FixSize((short)(length + (short)(6 + description.Length * 2)));
		}
		FixSize((short)(length + 18));
		FixSize((short)(length + (short)(ansiPath.Length + 1 + 4)));
		FixSize((short)(length + 28));
		if (isUnicode)
		{
			FixSize((short)(length + (short)(6 + path.Length * 2 + 2)));
		}
		if (location != null)
		{
			FixSize((short)(length + (short)(4 + location.Length * 2 + 2)));
		}
		// The new array is zero-filled, which supplies every terminator and every skipped byte
		// written below.
		data = new byte[(int)length];
		cellRange = block.GetRange();
		// The first eight bytes are the same in all layouts: first and last row as 16-bit values,
		// then first and last column as single bytes at 4 and 6.
		Array.Copy(BitConverter.GetBytes((ushort)cellRange.FirstRow), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cellRange.LastRow), 0, data, 2, 2);
		data[4] = (byte)cellRange.FirstColumn;
		data[6] = (byte)cellRange.LastColumn;
		buffer = new byte[20]
		{
			208,
			201,
			234,
			121,
			249,
			186,
			206,
			17,
			140,
			130,
			0,
			170,
			0,
			75,
			169,
			11,
			2,
			0,
			0,
			0
		};
		// This 20-byte constant fills bytes 8–27 in every layout.
		Array.Copy(buffer, 0, data, 8, 20);
		buffer = null;
		// Flag bits accumulate in byte 28: base 3, OR 8 for a location, OR 20 for a description.
		data[28] = 3;
		if (location != null)
		{
			data[28] |= 8;
		}
		int offset = 32;
		if (hasDescription)
		{
			data[28] |= 20;
			Array.Copy(BitConverter.GetBytes(description.Length + 1), 0, data, offset, 4);
			offset += 4;
			Array.Copy(Encoding.Unicode.GetBytes(description), 0, data, offset, description.Length * 2);
			// The extra 2 skips the zero terminator after the description text.
			offset += description.Length * 2 + 2;
		}
		buffer = new byte[16]
		{
			3,
			3,
			0,
			0,
			0,
			0,
			0,
			0,
			192,
			0,
			0,
			0,
			0,
			0,
			0,
			70
		};
		Array.Copy(buffer, 0, data, offset, 16);
		buffer = null;
		// Moves past the 16-byte block and two more zero bytes.
		offset += 18;
		Array.Copy(BitConverter.GetBytes(ansiPath.Length + 1), 0, data, offset, 4);
		offset += 4;
		Array.Copy(ansiPath, 0, data, offset, ansiPath.Length);
		// The +1 leaves a zero terminator after the narrow path.
		offset += ansiPath.Length + 1;
		// Only the first four of these 24 bytes are nonzero.
		buffer = new byte[24];
		buffer[0] = byte.MaxValue;
		buffer[1] = byte.MaxValue;
		buffer[2] = 173;
		buffer[3] = 222;
		Array.Copy(buffer, 0, data, offset, 24);
		offset += 24;
		// The wide block holds the total size, the byte count, a 2-byte marker and the raw UTF-16
		// path.
		if (isUnicode)
		{
			int size = unicodePath.Length + 6;
			Array.Copy(BitConverter.GetBytes(size), 0, data, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(unicodePath.Length), 0, data, offset, 4);
			offset += 4;
			data[offset] = 3;
			offset += 2;
			Array.Copy(unicodePath, 0, data, offset, unicodePath.Length);
			offset += unicodePath.Length;
		}
		else
		{
			// A narrow path leaves a 4-byte zero in place of the wide block.
			offset += 4;
		}
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, data, offset, 4);
			offset += 4;
			Array.Copy(Encoding.Unicode.GetBytes(location), 0, data, offset, location.Length * 2);
		}
	}

	/// <summary>
	/// Chosen by Build when the address starts with the checked prefix. Display text and address
	/// are both stored as length-prefixed UTF-16.
	/// </summary>
	private void BuildStringMonikerLink(CellRange4 range, string displayText, string address)
	{
		string location = null;
		// Splits at the last '#', unlike the first-'#' split in BuildAbsoluteFileLink.
		int index = address.LastIndexOf('#');
		if (index != -1)
		{
			location = address.Substring(index + 1);
			address = address.Substring(0, index);
		}
		// 32 header + (4+2d+2) + (4+2a+2) = 44+2(d+a). For "Go" and "x#y": 44+2·3 = 50, plus 8 for
		// location "y", giving 58.
		FixSize((short)(44 + 2 * (displayText.Length + address.Length)));
		if (location != null)
		{
			FixSize((short)(length + (short)(4 + location.Length * 2 + 2)));
		}
		data = new byte[(int)length];
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, data, 2, 2);
		data[4] = (byte)range.FirstColumn;
		data[6] = (byte)range.LastColumn;
		buffer = new byte[20]
		{
			208,
			201,
			234,
			121,
			249,
			186,
			206,
			17,
			140,
			130,
			0,
			170,
			0,
			75,
			169,
			11,
			2,
			0,
			0,
			0
		};
		Array.Copy(buffer, 0, data, 8, 20);
		// The flags here are 23, and byte 29 is also set.
		data[28] = 23;
		data[29] = 1;
		if (location != null)
		{
			data[28] |= 8;
		}
		Array.Copy(BitConverter.GetBytes(displayText.Length + 1), 0, data, 32, 4);
		Array.Copy(Encoding.Unicode.GetBytes(displayText), 0, data, 36, 2 * displayText.Length);
		// 36 + 2d for the text, plus 2 for its terminator.
		int offset = 38 + 2 * displayText.Length;
		Array.Copy(BitConverter.GetBytes(address.Length + 1), 0, data, offset, 4);
		offset += 4;
		Array.Copy(Encoding.Unicode.GetBytes(address), 0, data, offset, 2 * address.Length);
		offset += 2 + 2 * address.Length;
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, data, offset, 4);
			offset += 4;
			Array.Copy(Encoding.Unicode.GetBytes(location), 0, data, offset, location.Length * 2);
		}
	}

	/// <summary>
	/// Writes the up-level count, a narrow path and an optional wide path. The wide path appears
	/// only when the path is not plain ASCII.
	/// </summary>
	private void BuildRelativeFileLink(CellRange4 range, string displayText, string address)
	{
		int upLevelCount = 0;
		string path;
		int index = address.LastIndexOf('#');
		if (index != -1)
		{
			// For a '#' at index 5, this gives upLevelCount = 5/3+1 = 2 and starts the path three
			// characters later.
			upLevelCount = index / 3 + 1;
			path = address.Substring(index + 3);
		}
		else
		{
			path = address;
		}
		string[] parts = path.Split('#');
		path = parts[0];
		string location = null;
		if (parts.Length > 1)
		{
			location = parts[1];
		}
		// ASCII encoding turns a non-ASCII character into '?'. For "é" the loop sees 0xE9 against
		// 0x3F, and isAscii becomes false.
		byte[] ansiPath = Encoding.ASCII.GetBytes(path);
		byte[] unicodePath = Encoding.Unicode.GetBytes(path);
		bool isAscii = true;
		int position = 0;
		while (position < unicodePath.Length)
		{
			if (unicodePath[position + 1] != 0 || unicodePath[position] != ansiPath[position / 2])
			{
				isAscii = false;
				break;
			}
			position += 2;
		}
		// 38+2d text + 16 + 2 up-level + (4+n+1) narrow path + 24 + 4 = 89+2d+n; a wide path adds
		// 6 plus its byte count.
		FixSize((short)(89 + 2 * displayText.Length + ansiPath.Length));
		if (!isAscii)
		{
			FixSize((short)(length + (short)(6 + unicodePath.Length)));
		}
		if (location != null)
		{
			FixSize((short)(length + (short)(4 + location.Length * 2 + 2)));
		}
		data = new byte[(int)length];
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, data, 2, 2);
		data[4] = (byte)range.FirstColumn;
		data[6] = (byte)range.LastColumn;
		buffer = new byte[20]
		{
			208,
			201,
			234,
			121,
			249,
			186,
			206,
			17,
			140,
			130,
			0,
			170,
			0,
			75,
			169,
			11,
			2,
			0,
			0,
			0
		};
		Array.Copy(buffer, 0, data, 8, 20);
		data[28] = 21;
		if (location != null)
		{
			data[28] |= 8;
		}
		Array.Copy(BitConverter.GetBytes(displayText.Length + 1), 0, data, 32, 4);
		Array.Copy(Encoding.Unicode.GetBytes(displayText), 0, data, 36, 2 * displayText.Length);
		int offset = 38 + 2 * displayText.Length;
		// Writes the same 16-byte pattern that BuildAbsoluteFileLink copies from buffer, one byte
		// at a time.
		data[offset] = 3;
		offset++;
		data[offset] = 3;
		offset += 7;
		data[offset] = 192;
		offset += 7;
		data[offset] = 70;
		offset++;
		Array.Copy(BitConverter.GetBytes((short)upLevelCount), 0, data, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes(ansiPath.Length + 1), 0, data, offset, 4);
		offset += 4;
		Array.Copy(ansiPath, 0, data, offset, ansiPath.Length);
		offset += ansiPath.Length + 1;
		data[offset] = byte.MaxValue;
		offset++;
		data[offset] = byte.MaxValue;
		offset++;
		data[offset] = 173;
		offset++;
		data[offset] = 222;
		offset++;
		// Skips the 20 zero bytes that follow the four marker bytes.
		offset += 20;
		if (isAscii)
		{
			offset += 4;
		}
		else
		{
			// The 4-byte slot already counted in the 89 holds this size, so only 6 plus the byte
			// count was added.
			Array.Copy(BitConverter.GetBytes(6 + unicodePath.Length), 0, data, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(unicodePath.Length), 0, data, offset, 4);
			offset += 4;
			data[offset++] = 3;
			data[offset++] = 0;
			Array.Copy(unicodePath, 0, data, offset, unicodePath.Length);
			offset += unicodePath.Length;
		}
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, data, offset, 4);
			Array.Copy(Encoding.Unicode.GetBytes(location), 0, data, offset + 4, location.Length * 2);
		}
	}

	/// <summary>
	/// Order matters: the prefix check runs first, then the drive-letter check, then the
	/// relative-path test, and the generic layout last.
	/// </summary>
	private void Build(CellRange4 range, string displayText, string address, CellBlock block)
	{
		// An empty display text falls back to the address itself.
		if (displayText == null || displayText == "")
		{
			displayText = address;
		}
		if (address.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
		{
			BuildStringMonikerLink(range, displayText, address);
			return;
		}
		// Treats a second character of ':' as a drive letter, as in "C:\x".
		if (address.Length > 1 && address[1] == ':')
		{
			BuildAbsoluteFileLink(block);
			return;
		}
		if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) != -1)
		{
			bool relative = true;
			string lowerAddress = address.ToLower();
			// Each listed scheme or prefix rules out the relative layout.
			if (lowerAddress.StartsWith("http://") || lowerAddress.StartsWith("ftp://") || lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) || lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
			{
				relative = false;
			}
			else if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) != -1)
			{
				int hashIndex = address.LastIndexOf('#');
				if (hashIndex == -1)
				{
					// With no '#', text after the first '!' that passes NameValidator2.IsValid
					// also rules out the relative layout.
					string[] parts = address.Split('!');
					if (parts[1] != null && parts[1] != "" && NameValidator2.IsValid(parts[1]))
					{
						relative = false;
					}
				}
			}
			if (relative)
			{
				BuildRelativeFileLink(range, displayText, address);
				return;
			}
		}
		bool isFile = false;
		string text = address.ToLower();
		Match match = Regex.Match(text, "^\\w+://", RegexOptions.IgnoreCase);
		if (!match.Success && !text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
		{
			isFile = true;
		}
		// The sizes differ only by the 16 classId bytes: 32 + (4+2d+2) + 4 + 2a + 2 = 44, or 60
		// with them. For d = a = 8, that is 60+32 = 92.
		if (isFile)
		{
			FixSize((short)(44 + 2 * (displayText.Length + address.Length)));
		}
		else
		{
			FixSize((short)(60 + 2 * (displayText.Length + address.Length)));
		}
		data = new byte[(int)length];
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, data, 2, 2);
		data[4] = (byte)range.FirstColumn;
		data[6] = (byte)range.LastColumn;
		buffer = new byte[20]
		{
			208,
			201,
			234,
			121,
			249,
			186,
			206,
			17,
			140,
			130,
			0,
			170,
			0,
			75,
			169,
			11,
			2,
			0,
			0,
			0
		};
		Array.Copy(buffer, 0, data, 8, 20);
		if (isFile)
		{
			data[28] = 28;
		}
		else
		{
			data[28] = 23;
		}
		Array.Copy(BitConverter.GetBytes(displayText.Length + 1), 0, data, 32, 4);
		Array.Copy(Encoding.Unicode.GetBytes(displayText), 0, data, 36, 2 * displayText.Length);
		int offset = 38 + 2 * displayText.Length;
		classId = new byte[16]
		{
			224,
			201,
			234,
			121,
			249,
			186,
			206,
			17,
			140,
			130,
			0,
			170,
			0,
			75,
			169,
			11
		};
		// The non-file form stores the byte count including the terminator (2a+2). The file form
		// stores the character count plus one.
		if (!isFile)
		{
			Array.Copy(classId, 0, data, offset, 16);
			offset += 16;
			Array.Copy(BitConverter.GetBytes(2 * address.Length + 2), 0, data, offset, 4);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(address.Length + 1), 0, data, offset, 4);
		}
		offset += 4;
		Array.Copy(Encoding.Unicode.GetBytes(address), 0, data, offset, 2 * address.Length);
	}

	/// <summary>
	/// Sets only the record code; no payload is built.
	/// </summary>
	internal HyperlinkRecord()
	{
		SetCode((short)440);
	}
}
