/*
 * Provides small text helpers: an unsigned right shift on int, a copy from a TextReader into
 * bytes, and UTF-8 conversions.
 */
using System.Text;
using System.IO;
internal class Utf8Converter {
    public static int ShiftRightUnsigned(int value, int shift) {
        // For example, -8 shifted by 1 gives 2147483644.
        return (int)((uint)value >> shift);
    }
    public static int ReadIntoBytes(TextReader reader, byte[] target, int start, int count) {
        if (target.Length == 0) {
            return 0;
        }
        char[] chars = new char[target.Length];
        int read = reader.Read(chars, start, count);
        if (read == 0) {
            // Returns -1 when the reader yields nothing, which differs from the 0 returned for an
            // empty target.
            return -1;
        }
        int index = start;
        while (index < start + read) {
            // Each char keeps only its low 8 bits.
            target[index] = (byte)chars[index];
            index++;
        }
        return read;
    }
    internal static byte[] GetUtf8Bytes(string text) {
        return Encoding.UTF8.GetBytes(text);
    }
    internal static char[] GetUtf8Chars(byte[] bytes) {
        return Encoding.UTF8.GetChars(bytes);
    }
}
