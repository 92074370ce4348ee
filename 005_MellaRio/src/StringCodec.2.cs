/*
 * Converts between strings and a byte layout where text is either full UTF-16LE or "compressed" to
 * one byte per character (the low byte of each UTF-16 unit), with a flag byte telling which.
 * Readers widen compressed bytes by adding a zero high byte. Writers pick compression when the
 * encoded byte count equals the character count.
 */
using System;
using System.Text;

internal partial class StringCodec
{
	internal static string ReadFlaggedUtf16(byte[] bytes, int offset, bool compressed, int length)
	{
		string @string = null;
		if (compressed)
		{
			// Each source byte becomes the low byte of a UTF-16 unit and the odd bytes stay zero,
			// so only characters up to U+00FF come back.
			byte[] array = new byte[2 * length];
			for (int num = 0; num < length; num++)
			{
				array[2 * num] = bytes[offset + num];
			}
			@string = Encoding.Unicode.GetString(array, 0, array.Length);
		}
		else
		{
			@string = Encoding.Unicode.GetString(bytes, offset, length * 2);
		}
		return @string;
	}

	internal static string ReadLengthPrefixedString(byte[] msgBytes, int msgOffset)
	{
		// Layout is a 2-byte character count, then a flag byte (1 means UTF-16, any other value
		// means one byte per character), then the text; e.g. 03 00 00 61 62 63 reads as "abc".
		int num = BitConverter.ToUInt16(msgBytes, msgOffset);
		string result;
		if (msgBytes[msgOffset + 2] != 1)
		{
			byte[] array = new byte[2 * num];
			for (int i = 0; i < num; i++)
			{
				array[2 * i] = msgBytes[msgOffset + 3 + i];
			}
			result = Encoding.Unicode.GetString(array, 0, array.Length);
		}
		else
		{
			result = Encoding.Unicode.GetString(msgBytes, msgOffset + 3, num * 2);
		}
		return result;
	}

	internal static byte[] ToLatin1Bytes(string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		int num = bytes.Length / 2;
		for (int i = 0; i < num; i++)
		{
			// One non-zero high byte means the text can't be narrowed, so the UTF-16 bytes come
			// back unchanged and callers tell the forms apart by length.
			if (bytes[2 * i + 1] != 0)
			{
				return bytes;
			}
		}
		byte[] array = new byte[num];
		for (int num2 = 0; num2 < num; num2++)
		{
			array[num2] = bytes[2 * num2];
		}
		return array;
	}

	internal static string ReadUtf16Chars(byte[] bytes, int offset, int length)
	{
		byte[] array = new byte[2 * length];
		for (int i = 0; i < length; i++)
		{
			array[2 * i] = bytes[offset + i];
		}
		return Encoding.Unicode.GetString(array);
	}

	internal static int WriteFlaggedString(byte[] source, int offset, string text)
	{
		byte[] bytes = NameValidator.GetStringBytes(text);
		bool compressed = bytes.Length == text.Length;
		source[offset++] = (byte)(compressed ? 0 : 1);
		Array.Copy(bytes, 0, source, offset, bytes.Length);
		return 1 + bytes.Length;
	}

	internal static int WriteShortString(byte[] source, ref int offset, string text)
	{
		int result = 0;
		if (text != null)
		{
			// Null is written as FF FF in place of the count; otherwise offset moves past the
			// count, flag and text.
			Array.Copy(BitConverter.GetBytes((short)text.Length), 0, source, offset, 2);
			offset += 2;
			int num = WriteFlaggedString(source, offset, text);
			offset += num;
			result = 2 + num;
		}
		else
		{
			source[offset++] = byte.MaxValue;
			source[offset++] = byte.MaxValue;
			result = 2;
		}
		return result;
	}

	internal static int WriteEncodedField(byte[] source, int offset, string text, int numberOfLengthBytesRequired, byte encoding)
	{
		int num = offset;
		// The stored length counts one terminator character beyond the text.
		int num2 = text.Length + 1;
		if (numberOfLengthBytesRequired == 1)
		{
			source[num] = (byte)num2;
		}
		else if (numberOfLengthBytesRequired == 2)
		{
			Array.Copy(BitConverter.GetBytes((short)num2), 0, source, num, 2);
		}
		else
		{
			throw new ArgumentException();
		}
		num += numberOfLengthBytesRequired;
		byte[] bytes = NameValidator.GetStringBytes(text);
		bool compressed = bytes.Length == text.Length;
		byte flag = (byte)(compressed ? 0 : 1);
		source[num++] = flag;
		source[num++] = encoding;
		Array.Copy(bytes, 0, source, num, bytes.Length);
		num += bytes.Length;
		// The terminator is one zero byte when compressed and two when uncompressed with a 2-byte
		// prefix; e.g. compressed "ab" with a 1-byte prefix returns 6: 03, flag, encoding, 'a',
		// 'b', 00.
		if (compressed)
		{
			source[num++] = 0;
		}
		else if (numberOfLengthBytesRequired == 2)
		{
			Array.Copy(BitConverter.GetBytes((short)0), 0, source, num, 2);
			num += 2;
		}
		return num - offset;
	}
}
