/// <summary>
/// Reads and writes strings in two forms. Compressed text keeps only the low byte of each UTF-16
/// code unit, and uncompressed text is plain little-endian UTF-16. The readers widen compressed
/// bytes back by adding zero high bytes. The writers put a flag byte before the characters: 0 for
/// compressed and 1 for uncompressed.
/// </summary>
internal class UnicodeText
{
	internal static string ReadUnicodeString(byte[] data, int offset, bool compressed, int length)
	{
		if (compressed)
		{
			// Each source byte becomes the low byte of a code unit and its high byte stays zero,
			// so 0x41 reads as "A".
			byte[] buffer = new byte[2 * length];
			for (int i = 0; i < length; i++)
			{
				buffer[2 * i] = data[offset + i];
			}
			return System.Text.Encoding.Unicode.GetString(buffer, 0, buffer.Length);
		}
		return System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
	}

	internal static string ReadPrefixedUnicode(byte[] data, int offset)
	{
		// The layout is a two-byte character count, then a flag byte that is 1 for uncompressed
		// text, then the characters starting three bytes in.
		int length = System.BitConverter.ToUInt16(data, offset);
		if (data[offset + 2] == 1)
		{
			return System.Text.Encoding.Unicode.GetString(data, offset + 3, length * 2);
		}
		byte[] buffer = new byte[2 * length];
		for (int i = 0; i < length; i++)
		{
			buffer[2 * i] = data[offset + 3 + i];
		}
		return System.Text.Encoding.Unicode.GetString(buffer, 0, buffer.Length);
	}

	internal static byte[] GetUnicodeBytes(string text)
	{
		byte[] wide = System.Text.Encoding.Unicode.GetBytes(text);
		int count = wide.Length / 2;
		// Any nonzero high byte keeps the two-byte form. "Ab" has none and shrinks to {0x41,
		// 0x62}, while U+03A9 has the high byte 0x03 and stays wide.
		for (int i = 0; i < count; i++)
		{
			if (wide[2 * i + 1] != 0)
			{
				return wide;
			}
		}
		byte[] narrow = new byte[count];
		for (int i = 0; i < count; i++)
		{
			narrow[i] = wide[2 * i];
		}
		return narrow;
	}

	internal static string ReadFixedUnicode(byte[] data, int offset, int length)
	{
		byte[] buffer = new byte[2 * length];
		for (int i = 0; i < length; i++)
		{
			buffer[2 * i] = data[offset + i];
		}
		return System.Text.Encoding.Unicode.GetString(buffer);
	}

	internal static int WriteUnicodeChars(byte[] buffer, int offset, string text)
	{
		byte[] bytes = TextHelper.ᜌ(text);
		// Compression is inferred by comparing the byte count with the character count.
		bool compressed = bytes.Length == text.Length;
		buffer[offset++] = (byte)(compressed ? 0 : 1);
		System.Array.Copy(bytes, 0, buffer, offset, bytes.Length);
		return 1 + bytes.Length;
	}

	internal static int WriteStringWithLength(byte[] buffer, ref int offset, string text)
	{
		if (text == null)
		{
			// A null string is written as the length 0xFFFF, with no flag byte and no characters.
			buffer[offset++] = byte.MaxValue;
			buffer[offset++] = byte.MaxValue;
			return 2;
		}
		System.Array.Copy(System.BitConverter.GetBytes((short)text.Length), 0, buffer, offset, 2);
		offset += 2;
		int written = WriteUnicodeChars(buffer, offset, text);
		offset += written;
		return 2 + written;
	}

	internal static int WriteFlaggedString(byte[] buffer, int offset, string text, int lengthSize, byte flag)
	{
		int position = offset;
		// The count includes a terminator. For a compressed two-character text with lengthSize 1,
		// the bytes are 3, 0, flag, the two characters, then 0, and 6 is returned.
		int count = text.Length + 1;
		if (lengthSize == 1)
		{
			buffer[position] = (byte)count;
		}
		else if (lengthSize == 2)
		{
			System.Array.Copy(System.BitConverter.GetBytes((short)count), 0, buffer, position, 2);
		}
		else
		{
			throw new System.ArgumentException();
		}
		position += lengthSize;
		byte[] bytes = TextHelper.ᜌ(text);
		bool compressed = bytes.Length == text.Length;
		buffer[position++] = (byte)(compressed ? 0 : 1);
		buffer[position++] = flag;
		System.Array.Copy(bytes, 0, buffer, position, bytes.Length);
		position += bytes.Length;
		if (compressed)
		{
			buffer[position++] = 0;
		}
		else if (lengthSize == 2)
		{
			System.Array.Copy(System.BitConverter.GetBytes((short)0), 0, buffer, position, 2);
			position += 2;
		}
		return position - offset;
	}
}
