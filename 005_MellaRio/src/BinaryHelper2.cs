global using ByteWriter = BinaryHelper2;
global using BinaryIo = BinaryHelper2;
global using BinaryHelper = BinaryHelper2;
using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads and writes the little-endian numbers and strings of the binary workbook records and of the
/// encryption streams. The files call it also ByteWriter and BinaryIo (other versions of the same
/// helper, with other member names), and BinaryHelper (the encryption header's): all are this class.
/// Record strings are wide strings (a 4-byte character count, then UTF-16 characters); stream strings
/// are length-prefixed (a 4-byte byte count, then UTF-16, padded to a multiple of 4 bytes), or, for
/// the provider name of an encryption header, UTF-16 ended by a zero character.
/// </summary>
internal static class BinaryHelper2
{
    // Numbers on a stream.
    internal static int smethod_0(Stream stream, byte[] buffer)
    {
        if (stream.Read(buffer, 0, 4) != 4)
        {
            throw new EndOfStreamException();
        }
        return BitConverter.ToInt32(buffer, 0);
    }

    internal static int ReadInt32(Stream stream, byte[] buffer) { return smethod_0(stream, buffer); }
    internal static int awmm(Stream stream, byte[] buffer) { return smethod_0(stream, buffer); }
    internal static int axkm(Stream stream, byte[] buffer) { return smethod_0(stream, buffer); }

    internal static void smethod_3(Stream stream, int value)
    {
        stream.Write(BitConverter.GetBytes(value), 0, 4);
    }

    internal static void WriteInt32(Stream stream, int value) { smethod_3(stream, value); }
    internal static void awmm(Stream stream, int value) { smethod_3(stream, value); }
    internal static void axkm(Stream stream, int value) { smethod_3(stream, value); }

    // Length-prefixed strings on a stream.
    internal static string smethod_1(Stream stream)
    {
        byte[] buffer = new byte[4];
        int length = smethod_0(stream, buffer);
        if (length < 0 || length > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }
        byte[] bytes = new byte[length];
        stream.Read(bytes, 0, length);
        int padding = (4 - length % 4) % 4;
        stream.Position += padding;
        return Encoding.Unicode.GetString(bytes);
    }

    internal static string ReadString(Stream stream) { return smethod_1(stream); }
    internal static string awmn(Stream stream) { return smethod_1(stream); }

    internal static void smethod_4(Stream stream, string value)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(value ?? string.Empty);
        smethod_3(stream, bytes.Length);
        stream.Write(bytes, 0, bytes.Length);
        int padding = (4 - bytes.Length % 4) % 4;
        stream.Write(new byte[padding], 0, padding);
    }

    internal static void WriteString(Stream stream, string value) { smethod_4(stream, value); }
    internal static void awmn(Stream stream, string value) { smethod_4(stream, value); }

    // A string ended by a zero character, on a stream.
    internal static string smethod_2(Stream stream)
    {
        StringBuilder builder = new StringBuilder();
        byte[] pair = new byte[2];
        while (stream.Read(pair, 0, 2) == 2)
        {
            char c = (char)BitConverter.ToUInt16(pair, 0);
            if (c == '\0')
            {
                break;
            }
            builder.Append(c);
        }
        return builder.ToString();
    }

    internal static void smethod_5(Stream stream, string value)
    {
        byte[] bytes = Encoding.Unicode.GetBytes((value ?? string.Empty) + "\0");
        stream.Write(bytes, 0, bytes.Length);
    }

    // Wide strings in a record's data.
    internal static string avfz(byte[] data, ref int offset)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += 4;
        if (count < 0 || count > (data.Length - offset) / 2)
        {
            throw new InvalidDataException();
        }
        string text = Encoding.Unicode.GetString(data, offset, count * 2);
        offset += count * 2;
        return text;
    }

    internal static string ReadString(byte[] data, ref int offset) { return avfz(data, ref offset); }

    internal static string ReadText(byte[] data, int offset) { return avfz(data, ref offset); }
    internal static string atyr(byte[] data, int offset) { return avfz(data, ref offset); }

    internal static void avfw(byte[] data, ref int offset, string text)
    {
        text = text ?? string.Empty;
        Array.Copy(BitConverter.GetBytes(text.Length), 0, data, offset, 4);
        offset += 4;
        Encoding.Unicode.GetBytes(text, 0, text.Length, data, offset);
        offset += text.Length * 2;
    }

    internal static void Write(byte[] data, ref int offset, string text) { avfw(data, ref offset, text); }
    internal static void WriteUnicodeString(byte[] data, ref int offset, string text) { avfw(data, ref offset, text); }
    internal static void WriteString(byte[] data, ref int offset, string text) { avfw(data, ref offset, text); }
    internal static void atyn(byte[] data, ref int offset, string text) { avfw(data, ref offset, text); }

    // Two byte arrays one after the other.
    internal static byte[] ConcatArrays(byte[] first, byte[] second)
    {
        byte[] result = new byte[first.Length + second.Length];
        Array.Copy(first, 0, result, 0, first.Length);
        Array.Copy(second, 0, result, first.Length, second.Length);
        return result;
    }

    internal static byte[] awmm(byte[] first, byte[] second) { return ConcatArrays(first, second); }
}
