/*
 * Converts between .NET strings and a byte layout in which each string is stored either as UTF-16
 * (two bytes per character) or in a compressed form of one low byte per character, with a flag
 * byte telling which. The readers expand compressed bytes by placing each one at an even position
 * of a zeroed buffer and then decode with Encoding.Unicode. The writers emit the flag (0
 * compressed, 1 full), then the bytes, sometimes behind a 16-bit count or a length field. They
 * return the number of bytes written so callers can advance their offsets.
 */
using System;
using System.Text;

internal partial class StringCodec
{
    /// <summary>
    /// charCount counts characters, not bytes: the compressed form reads charCount bytes and the
    /// full form reads charCount * 2.
    /// </summary>
    internal static string ReadUnicodeChars(byte[] data, int offset, bool compressed, int charCount)
    {
        string result = null;
        if (compressed)
        {
            // Example: bytes 41 42 with charCount 2 become 41 00 42 00, which decodes to "AB".
            byte[] buffer = new byte[2 * charCount];
            for (int i = 0; i < charCount; i++)
            {
                buffer[2 * i] = data[offset + i];
            }
            result = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
        }
        else
        {
            result = Encoding.Unicode.GetString(data, offset, charCount * 2);
        }
        return result;
    }

    internal static string ReadPrefixedString(byte[] data, int offset)
    {
        // Layout: a 2-byte character count at offset, a flag byte at offset + 2, and the
        // characters from offset + 3.
        int charCount = BitConverter.ToUInt16(data, offset);
        string result = null;
        // Only a flag of 1 selects full two-byte characters; any other value is read as
        // compressed.
        if (data[offset + 2] == 1)
        {
            result = Encoding.Unicode.GetString(data, offset + 3, charCount * 2);
        }
        else
        {
            byte[] buffer = new byte[2 * charCount];
            for (int i = 0; i < charCount; i++)
            {
                buffer[2 * i] = data[offset + 3 + i];
            }
            result = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
        }
        return result;
    }

    /// <summary>
    /// Encoding.Unicode is little-endian, so odd indexes hold high bytes. Any nonzero high byte
    /// returns the full array; otherwise only the low bytes are kept. For example, "é" (U+00E9)
    /// becomes the single byte E9, while "€" keeps both bytes.
    /// </summary>
    internal static byte[] EncodeUnicode(string text)
    {
        byte[] array = Encoding.Unicode.GetBytes(text);
        int num = array.Length / 2;
        for (int i = 0; i < num; i++)
        {
            if (array[2 * i + 1] != 0)
            {
                return array;
            }
        }
        byte[] array2 = new byte[num];
        for (int j = 0; j < num; j++)
        {
            array2[j] = array[2 * j];
        }
        return array2;
    }

    /// <summary>
    /// Always treats the input as compressed, the same as the compressed branch of
    /// ReadUnicodeChars.
    /// </summary>
    internal static string DecodeUnicode(byte[] data, int offset, int charCount)
    {
        byte[] array = new byte[2 * charCount];
        for (int i = 0; i < charCount; i++)
        {
            array[2 * i] = data[offset + i];
        }
        return Encoding.Unicode.GetString(array);
    }

    internal static int WriteString(byte[] buffer, int offset, string text)
    {
        byte[] array = BoundsValidator.azjr(text);
        // The compressed form is inferred only from the encoded length matching the character
        // count.
        bool compressed = array.Length == text.Length;
        buffer[offset++] = (byte)(compressed ? 0 : 1);
        Array.Copy(array, 0, buffer, offset, array.Length);
        // The count covers the flag byte and the body, but not any length prefix written by a
        // caller.
        return 1 + array.Length;
    }

    /// <summary>
    /// Writes a 16-bit character count, then the flag and body, and advances offset by reference. A
    /// null string is written as FF FF with no flag or body, and the method returns 2.
    /// </summary>
    internal static int WriteNullableString(byte[] buffer, ref int offset, string text)
    {
        int result = 0;
        if (text != null)
        {
            Array.Copy(BitConverter.GetBytes((short)text.Length), 0, buffer, offset, 2);
            offset += 2;
            int written = WriteString(buffer, offset, text);
            offset += written;
            result = 2 + written;
        }
        else
        {
            buffer[offset++] = byte.MaxValue;
            buffer[offset++] = byte.MaxValue;
            result = 2;
        }
        return result;
    }

    internal static int WriteNamedEntry(byte[] buffer, int offset, string text, int lengthSize, byte flags)
    {
        int num = offset;
        // The stored length is the character count plus one, so "AB" stores 3.
        int num2 = text.Length + 1;
        if (lengthSize == 1)
        {
            buffer[num] = (byte)num2;
        }
        else if (lengthSize == 2)
        {
            Array.Copy(BitConverter.GetBytes((short)num2), 0, buffer, num, 2);
        }
        else
        {
            // Only 1- or 2-byte length fields are accepted.
            throw new ArgumentException();
        }
        num += lengthSize;
        byte[] array = BoundsValidator.azjr(text);
        bool flag = array.Length == text.Length;
        buffer[num++] = (byte)(flag ? 0 : 1);
        // The caller's flags byte sits between the encoding flag and the characters.
        buffer[num++] = flags;
        Array.Copy(array, 0, buffer, num, array.Length);
        num += array.Length;
        // The terminator is one zero byte for compressed text and two zero bytes for full text
        // when lengthSize is 2. For example, if "AB" encodes to two bytes with lengthSize 1, the
        // output is 03 00 flags 41 42 00 and the method returns 6.
        if (flag)
        {
            buffer[num++] = 0;
        }
        else if (lengthSize == 2)
        {
            Array.Copy(BitConverter.GetBytes((short)0), 0, buffer, num, 2);
            num += 2;
        }
        return num - offset;
    }
}
