/*
 * Converts between strings and byte records that hold text either as one byte per character or as
 * two-byte UTF-16LE. Reading widens one-byte text by placing each byte in the low half of a UTF-16
 * unit. Writing stores a flag byte chosen by comparing WorkbookHelper.ExtractLowBytes' byte count
 * with the text length.
 */
using System;
using System.Text;
internal partial class StringCodec {
 
    /// <summary>
    /// length counts characters: compressed input reads length bytes, otherwise 2 * length bytes.
    /// For example, the three compressed bytes 'a', 'b', 'c' give "abc".
    /// </summary>
    internal static String ReadWideStringBlock(byte[] data, int offset, bool compressed, int length) {
        String result;
        if(compressed) {
            byte[] temp = new byte[2*length];
            for(int i = 0; i < length; i++) {
                temp[2*i] = data[offset + i];
            }
            result = Encoding.Unicode.GetString(temp, 0, temp.Length);
        } else {
            result = Encoding.Unicode.GetString(data, offset, 2*length);
        }
        return result;
    }



    /// <summary>
    /// Layout: a 2-byte length read with BitConverter, a flag byte, then the characters from offset
    /// + 3. Flag 1 means two bytes per character; any other value means one byte each.
    /// </summary>
    internal static String ReadPrefixedString(byte[] data, int offset) {
        String result;
        int length = System.BitConverter.ToUInt16(data, offset);
        if(data[offset + 2] != 1) {
            byte[] temp = new byte[2* length];
            for(int i = 0; i < length; i++) {
                temp[2* i] = data[offset + 3 + i];
            }
            result = Encoding.Unicode.GetString(temp, 0, temp.Length);
        } else {
            result = Encoding.Unicode.GetString(data, offset + 3, length * 2);
        }
        return result;
    }

    /// <summary>
    /// The UTF-16LE bytes come back unchanged if any character's high byte is non-zero; otherwise
    /// only the low bytes are returned, so "AB" becomes 0x41, 0x42.
    /// </summary>
    internal static byte[] ToInterleavedBytes(string text) {

        byte[] bytes = Encoding.Unicode.GetBytes(text);
        int count = bytes.Length / 2;
        for(int i=0;i< count;i++) {
            if(bytes[2 * i + 1] != 0) {
                return bytes;
            }
        }
        byte[] lowBytes = new byte[count];
        for(int j=0;j< count;j++) {
            lowBytes[j] = bytes[2 * j];
        }
        return lowBytes;
    }

    internal static String ReadFixedWideString(byte[] data, int offset, int length) {
        byte[] bytes = new byte[2*length];
        for(int index = 0; index< length; index++) {
            bytes[2*index] = data[offset + index];
        }
        string text = Encoding.Unicode.GetString(bytes);
        return text;
    }

    /// <summary>
    /// Flag 0 is written when the extracted bytes number one per character, 1 otherwise. The
    /// caller's offset is not advanced; the byte count is returned instead.
    /// </summary>
    internal static int WriteMarkedString(byte[] data, int offset, string text) {
        byte[] b = WorkbookHelper.ExtractLowBytes(text);
        bool c = b.Length == text.Length;
        data[offset++] = (byte)(c ? 0 : 1);
        Array.Copy(b, 0, data, offset, b.Length);
        return 1 + b.Length;
    }

    /// <summary>
    /// Null is written as length 0xFFFF with no flag or text. The caller's offset advances past
    /// everything written.
    /// </summary>
    internal static int WritePrefixedString(byte[] data, ref int offset, string text) {
        int written = 0;
        if(text == null) {
            data[offset++] = 0xFF;
            data[offset++] = 0xFF;
            written = 2;
        } else {
            Array.Copy(BitConverter.GetBytes((Int16)text.Length), 0, data, offset, 2);
            offset += 2;
            int length = WriteMarkedString(data, offset, text);
            offset += length;
            written = 2 + length;
        }
        return written;
    }

    /// <summary>
    /// lengthSize must be 1 or 2, and the stored length is text.Length + 1. Narrow text gets one
    /// trailing zero byte; wide text gets two only when lengthSize is 2. For example, narrow "ab"
    /// with lengthSize 1 takes 1 + 1 + 1 + 2 + 1 = 6 bytes.
    /// </summary>
    internal static int WriteTaggedString(byte[] data, int offset, string text, int lengthSize, byte tag) {
        int position = offset;
        int lengthValue = text.Length + 1;
        if(lengthSize == 1) {
            data[position] = (byte)lengthValue;
        } else if(lengthSize == 2) {
            Array.Copy(BitConverter.GetBytes((Int16)(lengthValue)), 0, data, position, 2);
        } else {
            throw new ArgumentException();
        }
        position += lengthSize;
        byte[] b = WorkbookHelper.ExtractLowBytes(text);
        bool narrow = b.Length == text.Length;
        data[position++] = (byte)(narrow ? 0x00 : 0x01);
        data[position++] = tag;
        Array.Copy(b, 0, data, position, b.Length);
        position += b.Length;
        if(narrow) {
            data[position++] = 0x00;
        } else if(lengthSize == 2) {
            Array.Copy(BitConverter.GetBytes((Int16)0), 0, data, position, 2);
            position += 2;
        }
        return position - offset;
    }
}
