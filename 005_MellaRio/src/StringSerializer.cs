/*
 * Converts strings to and from a byte layout that stores each character as either one byte or two
 * UTF-16 bytes. Readers widen single bytes by placing each in the low byte of a UTF-16 code unit.
 * Writers emit a flag byte before the characters, sometimes preceded by a length.
 */
using System;
using System.Text;

internal class StringSerializer
{
    internal static string ReadUnicodeChars(byte[] data, int offset, bool compressed, int count)
    {
        string result = null;
        if (compressed)
        {
            // Each of the count input bytes becomes the low byte of a UTF-16 unit with a zero high
            // byte, so byte 0x41 decodes to 'A'.
            byte[] array = new byte[2 * count];
            for (int i = 0; i < count; i++)
            {
                array[2 * i] = data[offset + i];
            }
            result = Encoding.Unicode.GetString(array, 0, array.Length);
        }
        else
        {
            result = Encoding.Unicode.GetString(data, offset, count * 2);
        }
        return result;
    }

    internal static string ReadPrefixedString(byte[] data, int offset)
    {
        // Layout: a 2-byte character count, a flag byte at offset+2 where 1 means two bytes per
        // character, then the characters.
        int num = BitConverter.ToUInt16(data, offset);
        string result = null;
        if (data[offset + 2] != 1)
        {
            byte[] array = new byte[2 * num];
            for (int i = 0; i < num; i++)
            {
                array[2 * i] = data[offset + 3 + i];
            }
            result = Encoding.Unicode.GetString(array, 0, array.Length);
            offset += 3 + num;
        }
        else
        {
            result = Encoding.Unicode.GetString(data, offset + 3, num * 2);
            offset += 3 + num * 2;
        }
        return result;
    }

    internal static byte[] PackAsciiBytes(string text)
    {
        // Returns the UTF-16 bytes unchanged if any character has a nonzero high byte; otherwise
        // keeps only the low bytes, so "AB" yields 2 bytes instead of 4.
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

    internal static string ReadUnicodeString(byte[] data, int offset, int count)
    {
        byte[] array = new byte[2 * count];
        for (int i = 0; i < count; i++)
        {
            array[2 * i] = data[offset + i];
        }
        return Encoding.Unicode.GetString(array);
    }

    internal static int WritePrefixedString(byte[] data, int offset, string text)
    {
        byte[] array = AreaFormatter.ayhe(text);
        // The flag is 1 when the encoded length differs from the character count and 0 when it
        // matches; the returned size includes this byte.
        data[offset++] = (byte)((array.Length != text.Length) ? 1u : 0u);
        Array.Copy(array, 0, data, offset, array.Length);
        return 1 + array.Length;
    }

    internal static int WriteNullableString(byte[] data, ref int offset, string text)
    {
        if (text == null)
        {
            // Null is written as two 0xFF bytes, with no flag or characters.
            data[offset++] = byte.MaxValue;
            data[offset++] = byte.MaxValue;
            return 2;
        }
        // Non-null layout: a 2-byte character count, then the flag and character bytes from
        // WritePrefixedString.
        Array.Copy(BitConverter.GetBytes((short)text.Length), 0, data, offset, 2);
        offset += 2;
        int num = WritePrefixedString(data, offset, text);
        offset += num;
        return 2 + num;
    }

    internal static int WriteStringField(byte[] data, int offset, string text, int lengthSize, byte options)
    {
        int num = offset;
        // The stored length is one more than the character count, so "abc" stores 4.
        int num2 = text.Length + 1;
        int num3 = offset;
        if (lengthSize == 1)
        {
            data[num3] = (byte)num2;
        }
        else if (lengthSize == 2)
        {
            Array.Copy(BitConverter.GetBytes((short)num2), 0, data, num3, 2);
        }
        else
        {
            throw new ArgumentException();
        }
        num3 += lengthSize;
        byte[] array = AreaFormatter.ayhe(text);
        bool compressed = array.Length == text.Length;
        data[num3++] = (byte)(compressed ? 0 : 1);
        data[num3++] = options;
        Array.Copy(array, 0, data, num3, array.Length);
        num3 += array.Length;
        // Single-byte text gets one zero terminator byte. Two-byte text gets a 2-byte zero only
        // when lengthSize is 2.
        if (compressed)
        {
            data[num3++] = 0;
        }
        else if (lengthSize == 2)
        {
            Array.Copy(BitConverter.GetBytes((short)0), 0, data, num3, 2);
            num3 += 2;
        }
        return num3 - num;
    }
}
