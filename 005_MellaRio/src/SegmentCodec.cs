/*
 * Rewrites a byte-coded token stream into a wider layout. Most tokens are copied, but many are
 * padded with extra bytes, and nested size fields are recomputed. ConvertRecord picks the input
 * framing and sets up one BitWriter for tokens and, when trailing data is present, a second for
 * arrays. ConvertTokens walks the tokens recursively and returns two cursors: one in the token
 * stream and one in the trailing array data. Array tokens consume that array data in the order
 * they appear. Reference tokens go through ConvertRelativeReference or ConvertRelativeArea, which
 * choose per field between a plain copy and a marked form, based on flag bits and the row/column
 * offsets.
 */
using System;
using System.Text;

internal partial class SegmentCodec
{
    /// <summary>
    /// Reads the bytes from axud(), inserts two bytes after the first two, and stores the result
    /// back with axuc. For example, five bytes [a b c d e] become [a b 0 0 c d e].
    /// </summary>
    internal static void PadHeader(DefinedName name)
    {
        byte[] data = name.axud();
        // Null or one-byte input is left untouched.
        if (data == null || data.Length < 2)
        {
            return;
        }
        // A two-byte input is replaced by four zero bytes, so its original two bytes are not kept.
        if (data.Length == 2)
        {
            name.axuc(new byte[4]);
            return;
        }
        byte[] padded = new byte[data.Length + 2];
        Array.Copy(data, 0, padded, 0, 2);
        Array.Copy(data, 2, padded, 4, data.Length - 2);
        name.axuc(padded);
    }

    /// <summary>
    /// With offset -1, data starts with a 16-bit token length, followed by the tokens and then any
    /// trailing array data. The result is a 4-byte token length, the converted tokens, a 4-byte
    /// array length and the converted arrays. With any other offset, tokens run from offset to the
    /// end of data and only the converted token bytes are returned.
    /// </summary>
    public static byte[] ConvertRecord(byte[] data, int offset, int rowOffset, int columnOffset, bool relativeReferences)
    {
        int length = data.Length;
        int end = length;
        int arrayPos = end;
        bool prefixed = false;
        BitWriter tokens = null;
        BitWriter arrays = null;
        // Example: 10 bytes whose first ushort is 6 gives tokens at positions 2..7, end = arrayPos
        // = 8, and two bytes of array data.
        if (offset == -1)
        {
            offset = 2;
            length = BitConverter.ToUInt16(data, 0);
            arrayPos = end = length + offset;
            // Capacity is twice the input length because converted tokens grow.
            tokens = new BitWriter(length * 2);
            if (arrayPos != data.Length)
            {
                arrays = new BitWriter(data.Length - arrayPos);
            }
            prefixed = true;
        }
        else
        {
            // Here end and arrayPos both equal data.Length, so no array data follows the tokens.
            tokens = new BitWriter(length * 2);
        }
        ConvertTokens(data, offset, arrayPos, end, tokens, arrays, rowOffset, columnOffset, relativeReferences);
        if (!prefixed)
        {
            byte[] result = new byte[tokens.aueb()];
            tokens.aueb(result, 0);
            return result;
        }
        // Eight bytes are reserved for the two length fields even when arrays is null. The buffer
        // then ends with four zero bytes where the array length would go.
        int headerSize = 4 + tokens.aueb() + 4;
        int arraySize = (arrays != null) ? arrays.aueb() : 0;
        byte[] buffer = new byte[headerSize + arraySize];
        Array.Copy(BitConverter.GetBytes(tokens.aueb()), 0, buffer, 0, 4);
        tokens.aueb(buffer, 4);
        int arrayStart = 4 + tokens.aueb();
        if (arrays != null)
        {
            Array.Copy(BitConverter.GetBytes(arrays.aueb()), 0, buffer, arrayStart, 4);
            arrays.aueb(buffer, arrayStart + 4);
        }
        return buffer;
    }

    /// <summary>
    /// Converts tokens from pos up to end, writing to writer. It returns {position reached, array
    /// cursor}, so a caller that recurses into a nested block can resume both cursors. Each case
    /// lists one token value together with the same value plus 32 and plus 64, and these are
    /// handled identically.
    /// </summary>
    private static int[] ConvertTokens(byte[] data, int pos, int arrayPos, int end, BitWriter writer, BitWriter arrayWriter, int rowOffset, int columnOffset, bool relativeReferences)
    {
        // Stops only when pos reaches or passes end. A nested block's size therefore has to land
        // on a token boundary.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                // Five input bytes become seven output bytes: two padding bytes go between the
                // first three bytes and the last two.
                case 1:
                case 2:
                case 36:
                case 42:
                case 68:
                case 74:
                case 100:
                case 106:
                    writer.aueb(data, pos, 3);
                    writer.auec(2);
                    writer.aueb(data, pos + 3, 2);
                    pos += 5;
                    break;
                case 23:
                    {
                        byte length = data[pos + 1];
                        // An empty string keeps its three bytes. The third byte is written as 0
                        // instead of being copied.
                        if (length == 0)
                        {
                            writer.aueb(data, pos, 2);
                            writer.aueb((byte)0);
                            pos += 3;
                        }
                        else if (data[pos + 2] != 0)
                        {
                            writer.aueb(data, pos, 2);
                            writer.aueb((byte)0);
                            writer.aueb(data, pos + 3, length * 2);
                            pos += length * 2 + 3;
                        }
                        else
                        {
                            // Flag byte 0 means one byte per character. Each byte is widened to
                            // two with a zero high byte, so length 3 reads 6 input bytes and
                            // writes 9.
                            writer.aueb(data, pos, 3);
                            byte[] chars = new byte[length * 2];
                            for (int i = 0; i < length; i++)
                            {
                                chars[i * 2] = data[pos + 3 + i];
                            }
                            writer.aueb(chars, 0, chars.Length);
                            pos += length + 3;
                        }
                        break;
                    }
                case 24:
                    // The second byte decides the width: 25 copies 14 bytes, 29 copies 6, and
                    // anything else copies only the first byte and resumes at the next one.
                    if (data[pos + 1] == 25)
                    {
                        writer.aueb(data, pos, 14);
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        writer.aueb(data, pos, 6);
                        pos += 6;
                    }
                    else
                    {
                        writer.aueb(data[pos]);
                        pos++;
                    }
                    break;
                case 25:
                    {
                        // Only attribute types 1 and 16 are copied, as 4 bytes. Type 4 skips 4
                        // bytes plus the ushort count stored at pos+4, and every other type skips
                        // 4 bytes. Skipped tokens are dropped from the output.
                        int skip = 4;
                        byte attributeType = data[pos + 1];
                        if (attributeType == 1 || attributeType == 16)
                        {
                            writer.aueb(data, pos, skip);
                        }
                        else if (attributeType == 4)
                        {
                            skip = BitConverter.ToUInt16(data, pos + 4) + 4;
                        }
                        pos += skip;
                        break;
                    }
                case 28:
                case 29:
                    writer.aueb(data, pos, 2);
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    writer.aueb(data, pos, 3);
                    pos += 3;
                    break;
                case 31:
                    writer.aueb(data, pos, 9);
                    pos += 9;
                    break;
                // Eight input bytes become the token byte plus 14 padding bytes. The element data
                // comes from the separate array cursor, which ConvertArray advances.
                case 32:
                case 64:
                case 96:
                    writer.aueb(data[pos]);
                    writer.auec(14);
                    arrayPos = ConvertArray(data, arrayPos, arrayWriter);
                    pos += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    writer.aueb(data, pos, 4);
                    pos += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    writer.aueb(data, pos, 5);
                    pos += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    writer.aueb(data, pos, 3);
                    writer.auec(2);
                    writer.aueb(data, pos + 3, 2);
                    // When bytes 1..4 are 0, 0, 255, 255, a 15 plus one padding byte goes in place
                    // of two padding bytes.
                    if (data[pos + 1] == 0 && data[pos + 2] == 0 && data[pos + 3] == 255 && data[pos + 4] == 255)
                    {
                        writer.aueb((byte)15);
                        writer.auec(1);
                    }
                    else
                    {
                        writer.auec(2);
                    }
                    // When byte 5 is 0 and byte 7 is 255, the low six bits of byte 8 are set in
                    // the output. Either branch writes 4 bytes, so 9 input bytes always become 13
                    // output bytes.
                    if (data[pos + 5] == 0 && data[pos + 7] == 255)
                    {
                        writer.aueb(data, pos + 5, 3);
                        writer.aueb((byte)(data[pos + 8] | 63));
                    }
                    else
                    {
                        writer.aueb(data, pos + 5, 4);
                    }
                    pos += 9;
                    break;
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                    {
                        // The 2-byte size field at pos+5 gets a fresh placeholder. It is patched
                        // afterwards because the nested tokens may grow.
                        writer.aueb(data, pos, 5);
                        int size = BitConverter.ToUInt16(data, pos + 5);
                        int sizePos = writer.aueb();
                        writer.auec(2);
                        pos += 7;
                        // Recurses over exactly the size input bytes that follow, sharing the same
                        // writers and array cursor.
                        int[] inner = ConvertTokens(data, pos, arrayPos, pos + size, writer, arrayWriter, rowOffset, columnOffset, relativeReferences);
                        pos = inner[0];
                        arrayPos = inner[1];
                        // Writes the converted length of the nested tokens into the placeholder.
                        // For example, 5 input bytes that become 7 store 7. The ushort cast keeps
                        // only the low 16 bits.
                        writer.aueb(sizePos, BitConverter.GetBytes((ushort)(writer.aueb() - sizePos - 2)), 0, 2);
                        break;
                    }
                case 41:
                case 73:
                case 105:
                    {
                        // Same size patching as above, but the header is only the token byte
                        // followed by a 2-byte size.
                        writer.aueb(data[pos]);
                        int size = BitConverter.ToUInt16(data, pos + 1);
                        int sizePos = writer.aueb();
                        writer.auec(2);
                        pos += 3;
                        int[] inner = ConvertTokens(data, pos, arrayPos, pos + size, writer, arrayWriter, rowOffset, columnOffset, relativeReferences);
                        pos = inner[0];
                        arrayPos = inner[1];
                        writer.aueb(sizePos, BitConverter.GetBytes((ushort)(writer.aueb() - sizePos - 2)), 0, 2);
                        break;
                    }
                // Nine input bytes become 13: two padding bytes after byte 3 and two more after
                // byte 5.
                case 43:
                case 75:
                case 107:
                    writer.aueb(data, pos, 3);
                    writer.auec(2);
                    writer.aueb(data, pos + 3, 2);
                    writer.auec(2);
                    writer.aueb(data, pos + 5, 4);
                    pos += 9;
                    break;
                // The token byte is copied, then its 4 reference bytes become 6 in
                // ConvertRelativeReference, so 5 bytes become 7.
                case 44:
                case 76:
                case 108:
                    writer.aueb(data[pos]);
                    pos++;
                    ConvertRelativeReference(data, pos, writer, rowOffset, columnOffset);
                    pos += 4;
                    break;
                // ConvertRelativeArea copies the token byte itself and turns the 8 area bytes into
                // 12, so 9 bytes become 13.
                case 45:
                case 77:
                case 109:
                    ConvertRelativeArea(data, pos, writer, rowOffset, columnOffset);
                    pos += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    writer.aueb(data, pos, 7);
                    pos += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // In relative mode the last 4 bytes are treated as a reference. Otherwise two
                    // padding bytes are inserted after byte 5. Both paths turn 7 input bytes into
                    // 9.
                    if (relativeReferences)
                    {
                        writer.aueb(data, pos, 3);
                        pos += 3;
                        ConvertRelativeReference(data, pos, writer, rowOffset, columnOffset);
                        pos += 4;
                    }
                    else
                    {
                        writer.aueb(data, pos, 5);
                        writer.auec(2);
                        writer.aueb(data, pos + 5, 2);
                        pos += 7;
                    }
                    break;
                // Same marking rules as the 37/69/101 group, shifted two bytes later; 11 input
                // bytes become 15.
                case 59:
                case 91:
                case 123:
                    writer.aueb(data, pos, 5);
                    writer.auec(2);
                    writer.aueb(data, pos + 5, 2);
                    if (data[pos + 3] == 0 && data[pos + 4] == 0 && data[pos + 5] == 255 && data[pos + 6] == 255)
                    {
                        writer.aueb((byte)15);
                        writer.auec(1);
                    }
                    else
                    {
                        writer.auec(2);
                    }
                    if (data[pos + 7] == 0 && data[pos + 9] == 255)
                    {
                        writer.aueb(data, pos + 7, 3);
                        writer.aueb((byte)(data[pos + 10] | 63));
                    }
                    else
                    {
                        writer.aueb(data, pos + 7, 4);
                    }
                    pos += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    writer.aueb(data, pos, 5);
                    writer.auec(2);
                    writer.aueb(data, pos + 5, 2);
                    pos += 7;
                    break;
                // Eleven input bytes become 15, with padding after bytes 5 and 7.
                case 61:
                case 93:
                case 125:
                    writer.aueb(data, pos, 5);
                    writer.auec(2);
                    writer.aueb(data, pos + 5, 2);
                    writer.auec(2);
                    writer.aueb(data, pos + 7, 4);
                    pos += 11;
                    break;
                // Unknown token values are copied one byte at a time.
                default:
                    writer.aueb(data[pos]);
                    pos++;
                    break;
            }
        }
        return new int[] { pos, arrayPos };
    }

    /// <summary>
    /// Handles a 4-byte reference: a 2-byte row, then a column byte and a flag byte. Clear bit 128
    /// in the flag byte marks the row as fixed, and clear bit 64 marks the column as fixed. The
    /// offsets only decide which output form is written; the row and column values are copied
    /// unchanged.
    /// </summary>
    private static void ConvertRelativeReference(byte[] data, int pos, BitWriter writer, int rowOffset, int columnOffset)
    {
        bool rowFixed = (data[pos + 3] & 128) == 0;
        bool columnFixed = (data[pos + 3] & 64) == 0;
        int row = BitConverter.ToUInt16(data, pos);
        // Example: row 65000 with rowOffset 1000 and bit 128 set gives 66000 > 65535, so 15 is
        // written in place of the first padding byte.
        if (rowFixed || row + rowOffset <= 65535)
        {
            writer.aueb(data, pos, 2);
            writer.auec(2);
        }
        else
        {
            writer.aueb(data, pos, 2);
            writer.aueb((byte)15);
            writer.auec(1);
        }
        pos += 2;
        // A relative column whose value plus columnOffset exceeds 255 keeps its low byte and gets
        // the low six bits of the flag byte set.
        if (columnFixed || data[pos] + columnOffset <= 255)
        {
            writer.aueb(data, pos, 2);
        }
        else
        {
            writer.aueb(data[pos]);
            writer.aueb((byte)(data[pos + 1] | 63));
        }
    }

    /// <summary>
    /// Area layout after the token byte: first row, last row, first column, last column, 2 bytes
    /// each. The flags for each column sit in its second byte (pos+5 and pos+7 once pos has moved
    /// past the token). Each row grows to 4 bytes, so 8 area bytes become 12.
    /// </summary>
    private static void ConvertRelativeArea(byte[] data, int pos, BitWriter writer, int rowOffset, int columnOffset)
    {
        writer.aueb(data[pos]);
        pos++;
        bool firstRowFixed = (data[pos + 5] & 128) == 0;
        bool firstColumnFixed = (data[pos + 5] & 64) == 0;
        bool lastRowFixed = (data[pos + 7] & 128) == 0;
        bool lastColumnFixed = (data[pos + 7] & 64) == 0;
        int row = BitConverter.ToUInt16(data, pos);
        if (firstRowFixed || rowOffset + row <= 65535)
        {
            writer.aueb(data, pos, 2);
            writer.auec(2);
        }
        else
        {
            writer.aueb(data, pos, 2);
            writer.aueb((byte)15);
            writer.auec(1);
        }
        pos += 2;
        // The last row is checked against its own flag, independent of the first row.
        row = BitConverter.ToUInt16(data, pos);
        if (lastRowFixed || rowOffset + row <= 65535)
        {
            writer.aueb(data, pos, 2);
            writer.auec(2);
        }
        else
        {
            writer.aueb(data, pos, 2);
            writer.aueb((byte)15);
            writer.auec(1);
        }
        pos += 2;
        // Each column follows the same over-255 rule as in ConvertRelativeReference.
        if (firstColumnFixed || data[pos] + columnOffset <= 255)
        {
            writer.aueb(data, pos, 2);
        }
        else
        {
            writer.aueb(data[pos]);
            writer.aueb((byte)(data[pos + 1] | 63));
        }
        pos += 2;
        if (lastColumnFixed || data[pos] + columnOffset <= 255)
        {
            writer.aueb(data, pos, 2);
        }
        else
        {
            writer.aueb(data[pos]);
            writer.aueb((byte)(data[pos + 1] | 63));
        }
    }

    /// <summary>
    /// Converts one array and returns the position just after it. The dimensions are stored one
    /// less than their values: column byte 2 and row ushort 1 give 3 columns and 2 rows, so 6
    /// elements are read row by row.
    /// </summary>
    private static int ConvertArray(byte[] data, int pos, BitWriter writer)
    {
        int columns = data[pos] + 1;
        int rows = BitConverter.ToUInt16(data, pos + 1) + 1;
        pos += 3;
        // Both dimensions are written back as full 4-byte counts.
        writer.aueb(BitConverter.GetBytes(columns), 0, 4);
        writer.aueb(BitConverter.GetBytes(rows), 0, 4);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                byte type = data[pos];
                switch (type)
                {
                    // Type 0 consumes 9 input bytes and writes a 1 followed by two padding bytes.
                    case 0:
                        writer.aueb((byte)1);
                        writer.auec(2);
                        pos += 9;
                        break;
                    // Type 1 copies its 8 value bytes after a 0.
                    case 1:
                        pos++;
                        writer.aueb((byte)0);
                        writer.aueb(data, pos, 8);
                        pos += 8;
                        break;
                    case 2:
                        {
                            pos++;
                            // pos now points at the 2-byte length, so the skip of 3 covers the
                            // length and the flag byte.
                            int length = BitConverter.ToUInt16(data, pos);
                            if (length == 0)
                            {
                                writer.aueb((byte)1);
                                writer.auec(2);
                                pos += 3;
                                break;
                            }
                            writer.aueb((byte)1);
                            string text;
                            // A nonzero flag means two bytes per character. Otherwise the text is
                            // decoded with code page 28591 at one byte per character.
                            if (data[pos + 2] != 0)
                            {
                                text = Encoding.Unicode.GetString(data, pos + 3, length * 2);
                                pos += 3 + length * 2;
                            }
                            else
                            {
                                text = Encoding.GetEncoding(28591).GetString(data, pos + 3, length);
                                pos += 3 + length;
                            }
                            // Strings are always written as a 1, a 2-byte length and UTF-16 text
                            // of length*2 bytes, whatever the input width.
                            writer.aueb(BitConverter.GetBytes(length), 0, 2);
                            writer.aueb(Encoding.Unicode.GetBytes(text), 0, length * 2);
                            break;
                        }
                    case 3:
                        break;
                    // Type 4 keeps only its second byte and skips the rest of its 9 input bytes.
                    case 4:
                        writer.aueb((byte)2);
                        writer.aueb(data[pos + 1]);
                        pos += 9;
                        break;
                    // Type 16 keeps its second byte, followed by three padding bytes.
                    case 16:
                        writer.aueb((byte)4);
                        writer.aueb(data[pos + 1]);
                        writer.auec(3);
                        pos += 9;
                        break;
                }
            }
        }
        return pos;
    }
}
