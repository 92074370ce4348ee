/*
 * Static helpers that move between text and bytes. They provide a zero-filling right shift on int,
 * a read from a TextReader that keeps each char's low byte, and UTF-8 encoding and decoding.
 */
using System.IO;
using System.Text;

internal class ByteTextConverter
{
    /// <summary>
    /// Casting to uint makes the shift fill with zeros, so -1 shifted by 28 gives 15 rather than
    /// -1.
    /// </summary>
    public static int UnsignedShiftRight(int value, int shift)
    {
        return (int)((uint)value >> shift);
    }

    public static int ReadBytes(TextReader reader, byte[] buffer, int offset, int count)
    {
        if (buffer.Length == 0)
        {
            return 0;
        }
        char[] chars = new char[buffer.Length];
        int read = reader.Read(chars, offset, count);
        // An empty read is reported as -1, which keeps end of input apart from the empty-buffer
        // result of 0.
        if (read == 0)
        {
            return -1;
        }
        for (int i = offset; i < offset + read; i++)
        {
            // The byte cast keeps only the low 8 bits of each char.
            buffer[i] = (byte)chars[i];
        }
        return read;
    }

    internal static byte[] ToUtf8Bytes(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    internal static char[] ToUtf8Chars(byte[] bytes)
    {
        return Encoding.UTF8.GetChars(bytes);
    }
}
