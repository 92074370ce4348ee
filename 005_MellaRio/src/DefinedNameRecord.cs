/*
 * Builds the byte payload of one fixed-type record that ties a cell range to a target string,
 * using one of four layouts. The constructor sets the type code and hands off to Build, which
 * picks a layout from the shape of the target text: a leading quote, a colon at index 1, a '!'
 * form, or a fallback that writes either a character-counted or a byte-counted string. Each
 * builder first adds up the exact size through fyv and fyu, allocates fyr at that size, and then
 * fills it at running offsets, so the size sum and the write sequence must change together. Every
 * layout starts with the same 32-byte header: range coordinates, a fixed 20-byte block and a flag
 * byte at offset 28.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal class DefinedNameRecord : PacketBase
{
	/// <summary>
	/// Range read from the definition in the file-link layout; the other layouts use the range
	/// argument instead.
	/// </summary>
	private CellBounds bounds;
	/// <summary>
	/// Scratch array that holds a constant block only until it is copied into fyr.
	/// </summary>
	private Byte[] buffer;
	private Byte[] urlMonikerId;

	/// <summary>
	/// The type code is set before Build, so every layout is written under it; an empty name makes
	/// Build reuse referFormula as the name.
	/// </summary>
	internal DefinedNameRecord(CellBounds range, String name, String referFormula, CellAddress2 definition)
	{
		fyz((Int16)0x1b8);
		Build(range, name, referFormula, definition);
	}

	/// <summary>
	/// Takes the path and description from definition, not from referFormula; text after the first
	/// '#' becomes the sub-address, so "C:\a.xls#S!A1" gives path "C:\a.xls" and sub-address
	/// "S!A1".
	/// </summary>
	private void BuildFileLink(CellAddress2 definition)
	{
		String subAddress = null;
		Int32 hashIndex = definition.axbw().IndexOf('#');
		String path = definition.axbw();
		String description = definition.axbx();
		Boolean hasDescription = description != null && description != "";
		if (hashIndex != -1)
		{
			subAddress = path.Substring(hashIndex + 1);
			path = path.Substring(0, hashIndex);
		}

		// Counting non-zero UTF-16 bytes detects wider characters: "ab" gives 4 bytes with a count
		// of 2, so isUnicode stays false, while a character with both bytes non-zero pushes the
		// count past half the length.
		Byte[] unicodePath = Encoding.Unicode.GetBytes(path);
		Int32 count = 0;
		foreach (Byte value in unicodePath)
		{
			if (value != 0)
			{
				count++;
			}
		}
		Boolean isUnicode = count != unicodePath.Length / 2;
		// The single-byte path keeps only the non-zero bytes, in order.
		Byte[] ansiPath = new Byte[count];
		count = 0;
		foreach (Byte value in unicodePath)
		{
			if (value != 0)
			{
				ansiPath[count] = value;
				count++;
			}
		}

		fyz((Int16)0x1b8);
		// The size is summed in write order: 32-byte header, optional description (4-byte count,
		// two bytes per character, 2-byte terminator), the 16-byte block plus 2, the counted path
		// with terminator, the 24-byte block plus 4, then the optional Unicode path and
		// sub-address.
		fyv(32);
		if (hasDescription)
		{
			fyv((Int16)(fyu() + (Int16)(6 + description.Length * 2)));
		}
		fyv((Int16)(fyu() + 18));
		fyv((Int16)(fyu() + (Int16)(ansiPath.Length + 1 + 4)));
		fyv((Int16)(fyu() + 28));
		if (isUnicode)
		{
			fyv((Int16)(fyu() + (Int16)(6 + path.Length * 2 + 2)));
		}
		if (subAddress != null)
		{
			fyv((Int16)(fyu() + (Int16)(4 + subAddress.Length * 2 + 2)));
		}

		fyr = new Byte[(Int32)fyu()];
		bounds = definition.axbv();
		System.Array.Copy(BitConverter.GetBytes((ushort)bounds.Left), 0, fyr, 0, 2);
		System.Array.Copy(BitConverter.GetBytes((ushort)bounds.aeer), 0, fyr, 2, 2);
		fyr[4] = (Byte)bounds.aees;
		fyr[6] = (Byte)bounds.Bottom;
		buffer = new Byte[] { 0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0, 0xAA, 0, 0x4B, 0xA9, 0x0B, 2, 0, 0, 0 };
		System.Array.Copy(buffer, 0, fyr, 8, 20);
		buffer = null;
		// The flag byte starts at 3, gains 8 for a sub-address and 20 for a description, and must
		// agree with the optional blocks written below.
		fyr[28] = 3;
		if (subAddress != null)
		{
			fyr[28] |= 8;
		}

		Int32 position = 32;
		if (hasDescription)
		{
			fyr[28] |= 20;
			// The count is characters plus one; the terminator's two bytes stay zero because fyr
			// is freshly allocated.
			System.Array.Copy(BitConverter.GetBytes(description.Length + 1), 0, fyr, position, 4);
			position += 4;
			System.Array.Copy(Encoding.Unicode.GetBytes(description), 0, fyr, position, description.Length * 2);
			position += description.Length * 2 + 2;
		}

		buffer = new Byte[] { 3, 3, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };
		System.Array.Copy(buffer, 0, fyr, position, 16);
		buffer = null;
		// Advances past the 16-byte block and two more zero bytes.
		position += 18;
		System.Array.Copy(BitConverter.GetBytes(ansiPath.Length + 1), 0, fyr, position, 4);
		position += 4;
		System.Array.Copy(ansiPath, 0, fyr, position, ansiPath.Length);
		position += ansiPath.Length + 1;
		buffer = new Byte[24];
		buffer[0] = 0xFF;
		buffer[1] = 0xFF;
		buffer[2] = 0xAD;
		buffer[3] = 0xDE;
		// Four set bytes followed by twenty zeros.
		System.Array.Copy(buffer, 0, fyr, position, 24);
		position += 24;

		if (isUnicode)
		{
			// Unicode block: total size (byte length plus 6), byte length, a 2-byte marker of 3,
			// then the UTF-16 path.
			System.Array.Copy(BitConverter.GetBytes(unicodePath.Length + 6), 0, fyr, position, 4);
			position += 4;
			System.Array.Copy(BitConverter.GetBytes(unicodePath.Length), 0, fyr, position, 4);
			position += 4;
			fyr[position] = 3;
			position += 2;
			System.Array.Copy(unicodePath, 0, fyr, position, unicodePath.Length);
			position += unicodePath.Length;
		}
		else
		{
			// Leaves four zero bytes where the Unicode block would start.
			position += 4;
		}

		if (subAddress != null)
		{
			System.Array.Copy(BitConverter.GetBytes(subAddress.Length + 1), 0, fyr, position, 4);
			position += 4;
			System.Array.Copy(Encoding.Unicode.GetBytes(subAddress), 0, fyr, position, subAddress.Length * 2);
		}
	}

	/// <summary>
	/// Splits on the last '#'. Size check: name "ab" and target "xyz" give 44 + 2*5 = 54, that is
	/// 38 + 2*2 bytes through the name's terminator, then 4 + 2*3 + 2 for the target.
	/// </summary>
	private void BuildNetworkLink(CellBounds range, String name, String referFormula)
	{
		String subAddress = null;
		Int32 hashIndex = referFormula.LastIndexOf('#');
		if (hashIndex != -1)
		{
			subAddress = referFormula.Substring(hashIndex + 1);
			referFormula = referFormula.Substring(0, hashIndex);
		}

		fyv((Int16)(44 + 2 * (name.Length + referFormula.Length)));
		if (subAddress != null)
		{
			fyv((Int16)(fyu() + (Int16)(4 + subAddress.Length * 2 + 2)));
		}

		fyr = new Byte[(Int32)fyu()];
		System.Array.Copy(BitConverter.GetBytes((ushort)range.Left), 0, fyr, 0, 2);
		System.Array.Copy(BitConverter.GetBytes((ushort)range.aeer), 0, fyr, 2, 2);
		fyr[4] = (Byte)range.aees;
		fyr[6] = (Byte)range.Bottom;
		buffer = new Byte[] { 0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0, 0xAA, 0, 0x4B, 0xA9, 0x0B, 2, 0, 0, 0 };
		System.Array.Copy(buffer, 0, fyr, 8, 20);
		// Flag 23 with byte 29 set to 1; 8 is added when a sub-address follows.
		fyr[28] = 23;
		fyr[29] = 1;
		if (subAddress != null)
		{
			fyr[28] |= 8;
		}

		System.Array.Copy(BitConverter.GetBytes(name.Length + 1), 0, fyr, 32, 4);
		System.Array.Copy(Encoding.Unicode.GetBytes(name), 0, fyr, 36, 2 * name.Length);
		Int32 position = 38 + 2 * name.Length;
		System.Array.Copy(BitConverter.GetBytes(referFormula.Length + 1), 0, fyr, position, 4);
		position += 4;
		System.Array.Copy(Encoding.Unicode.GetBytes(referFormula), 0, fyr, position, 2 * referFormula.Length);
		position += 2 + 2 * referFormula.Length;

		if (subAddress != null)
		{
			System.Array.Copy(BitConverter.GetBytes(subAddress.Length + 1), 0, fyr, position, 4);
			position += 4;
			System.Array.Copy(Encoding.Unicode.GetBytes(subAddress), 0, fyr, position, subAddress.Length * 2);
		}
	}

	/// <summary>
	/// upLevels comes from the last '!': index 2 gives 1 and index 5 gives 2, and the path starts
	/// three characters after it; without a '!', upLevels is 0 and the whole text is the path.
	/// </summary>
	private void BuildRelativeLink(CellBounds range, String name, String referFormula)
	{
		Int32 upLevels = 0;
		String path;
		Int32 index = referFormula.LastIndexOf("!");
		if (index == -1)
		{
			path = referFormula;
		}
		else
		{
			upLevels = index / 3 + 1;
			path = referFormula.Substring(index + 3);
		}

		String[] parts = path.Split(new Char[] { '#' });
		path = parts[0];
		String subAddress = null;
		if (parts.Length > 1)
		{
			subAddress = parts[1];
		}

		Byte[] ansiPath = Encoding.ASCII.GetBytes(path);
		Byte[] unicodePath = Encoding.Unicode.GetBytes(path);
		Boolean isAscii = true;
		// isAscii holds only if every UTF-16 pair has a zero high byte and a low byte equal to the
		// ASCII encoding, which substitutes non-ASCII characters, so any character above 0x7F
		// clears it.
		for (Int32 i = 0; i < unicodePath.Length; i += 2)
		{
			if (unicodePath[i + 1] != 0 || unicodePath[i] != ansiPath[i / 2])
			{
				isAscii = false;
				break;
			}
		}

		// 89 = 38 through the name's terminator + 16-byte block + 2 for upLevels + 4 for the count
		// + 1 terminator + 4 set bytes + 20 zeros + 4 trailing bytes.
		fyv((Int16)(89 + 2 * name.Length + ansiPath.Length));
		if (!isAscii)
		{
			fyv((Int16)(fyu() + (Int16)(6 + unicodePath.Length)));
		}
		if (subAddress != null)
		{
			fyv((Int16)(fyu() + (Int16)(4 + subAddress.Length * 2 + 2)));
		}

		fyr = new Byte[(Int32)fyu()];
		System.Array.Copy(BitConverter.GetBytes((ushort)range.Left), 0, fyr, 0, 2);
		System.Array.Copy(BitConverter.GetBytes((ushort)range.aeer), 0, fyr, 2, 2);
		fyr[4] = (Byte)range.aees;
		fyr[6] = (Byte)range.Bottom;
		buffer = new Byte[] { 0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0, 0xAA, 0, 0x4B, 0xA9, 0x0B, 2, 0, 0, 0 };
		System.Array.Copy(buffer, 0, fyr, 8, 20);
		fyr[28] = 21;
		if (subAddress != null)
		{
			fyr[28] |= 8;
		}

		System.Array.Copy(BitConverter.GetBytes(name.Length + 1), 0, fyr, 32, 4);
		System.Array.Copy(Encoding.Unicode.GetBytes(name), 0, fyr, 36, 2 * name.Length);
		Int32 position = 38 + 2 * name.Length;
		// These writes spell out the same 16-byte block that BuildFileLink copies from an array;
		// the zeros in between come from the fresh allocation.
		fyr[position] = 3;
		position++;
		fyr[position] = 3;
		position += 7;
		fyr[position] = 0xC0;
		position += 7;
		fyr[position] = 0x46;
		position++;
		System.Array.Copy(BitConverter.GetBytes((Int16)upLevels), 0, fyr, position, 2);
		position += 2;
		System.Array.Copy(BitConverter.GetBytes(ansiPath.Length + 1), 0, fyr, position, 4);
		position += 4;
		System.Array.Copy(ansiPath, 0, fyr, position, ansiPath.Length);
		position += ansiPath.Length + 1;
		fyr[position] = 0xFF;
		position++;
		fyr[position] = 0xFF;
		position++;
		fyr[position] = 0xAD;
		position++;
		fyr[position] = 0xDE;
		position++;
		position += 20;

		if (isAscii)
		{
			position += 4;
		}
		else
		{
			// Same Unicode block shape as in BuildFileLink: size, byte length, 2-byte marker 3,
			// path.
			System.Array.Copy(BitConverter.GetBytes(6 + unicodePath.Length), 0, fyr, position, 4);
			position += 4;
			System.Array.Copy(BitConverter.GetBytes(unicodePath.Length), 0, fyr, position, 4);
			position += 4;
			fyr[position++] = 3;
			fyr[position++] = 0;
			System.Array.Copy(unicodePath, 0, fyr, position, unicodePath.Length);
			position += unicodePath.Length;
		}

		if (subAddress != null)
		{
			System.Array.Copy(BitConverter.GetBytes(subAddress.Length + 1), 0, fyr, position, 4);
			System.Array.Copy(Encoding.Unicode.GetBytes(subAddress), 0, fyr, position + 4, subAddress.Length * 2);
		}
	}

	/// <summary>
	/// The order of tests matters: a leading quote goes to BuildNetworkLink, then a colon at index
	/// 1 such as "C:\x" goes to BuildFileLink, then a '!' form is checked.
	/// </summary>
	private void Build(CellBounds range, String name, String referFormula, CellAddress2 definition)
	{
		if (name == null || name == "")
		{
			name = referFormula;
		}

		if (referFormula.StartsWith("'"))
		{
			BuildNetworkLink(range, name, referFormula);
			return;
		}

		if (referFormula.Length > 1 && referFormula[1] == ':')
		{
			BuildFileLink(definition);
			return;
		}

		// A '!' form goes to BuildRelativeLink unless it has no '#' and the text after the first
		// '!' passes NameValidator.bbkj, in which case it falls through to the generic layout.
		if (referFormula.IndexOf("!") != -1)
		{
			Boolean isFileLink = true;
			String lower = referFormula.ToLower();
			if (lower.StartsWith("'"))
			{
				isFileLink = false;
			}
			else if (referFormula.IndexOf("!") != -1 && referFormula.LastIndexOf('#') == -1)
			{
				String[] parts = referFormula.Split(new Char[] { '!' });
				if (parts[1] != null && parts[1] != "" && NameValidator.bbkj(parts[1]))
				{
					isFileLink = false;
				}
			}

			if (isFileLink)
			{
				BuildRelativeLink(range, name, referFormula);
				return;
			}
		}

		String lowerFormula = referFormula.ToLower();
		// The pattern accepts optional leading '=' signs and then word!word, such as "=Sheet1!A1";
		// a match selects the byte-counted layout with the 16-byte block, and anything else
		// selects the character-counted one.
		Match match = Regex.Match(lowerFormula, "^=*\\w+!\\w+$", RegexOptions.IgnoreCase);
		Boolean isLocation = !match.Success && !lowerFormula.StartsWith("'");

		if (isLocation)
		{
			// 44 = 38 bytes through the name's terminator + 4-byte count + 2-byte terminator; the
			// other branch adds 16 for the block.
			fyv((Int16)(44 + 2 * (name.Length + referFormula.Length)));
		}
		else
		{
			fyv((Int16)(60 + 2 * (name.Length + referFormula.Length)));
		}

		fyr = new Byte[(Int32)fyu()];
		System.Array.Copy(BitConverter.GetBytes((ushort)range.Left), 0, fyr, 0, 2);
		System.Array.Copy(BitConverter.GetBytes((ushort)range.aeer), 0, fyr, 2, 2);
		fyr[4] = (Byte)range.aees;
		fyr[6] = (Byte)range.Bottom;
		buffer = new Byte[] { 0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0, 0xAA, 0, 0x4B, 0xA9, 0x0B, 2, 0, 0, 0 };
		System.Array.Copy(buffer, 0, fyr, 8, 20);
		if (isLocation)
		{
			fyr[28] = 28;
		}
		else
		{
			fyr[28] = 23;
		}

		System.Array.Copy(BitConverter.GetBytes(name.Length + 1), 0, fyr, 32, 4);
		System.Array.Copy(Encoding.Unicode.GetBytes(name), 0, fyr, 36, 2 * name.Length);
		Int32 position = 38 + 2 * name.Length;
		urlMonikerId = new Byte[] { 0xE0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0, 0xAA, 0, 0x4B, 0xA9, 0x0B };

		// The character-counted branch stores length plus one; the other stores bytes including
		// the terminator, so nine characters give 2*9+2 = 20.
		if (isLocation)
		{
			System.Array.Copy(BitConverter.GetBytes(referFormula.Length + 1), 0, fyr, position, 4);
		}
		else
		{
			System.Array.Copy(urlMonikerId, 0, fyr, position, 16);
			position += 16;
			System.Array.Copy(BitConverter.GetBytes(2 * referFormula.Length + 2), 0, fyr, position, 4);
		}
		position += 4;
		System.Array.Copy(Encoding.Unicode.GetBytes(referFormula), 0, fyr, position, 2 * referFormula.Length);
	}

	/// <summary>
	/// Sets only the type code and builds no payload.
	/// </summary>
	internal DefinedNameRecord()
	{
		fyz((Int16)0x1b8);
	}
}
