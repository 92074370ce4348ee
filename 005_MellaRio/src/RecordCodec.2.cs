/*
 * Rewrites a compact binary formula token stream into a wider layout. Tokens are copied one at a
 * time by their fixed sizes, with two-byte row fields widened to four bytes and column high bytes
 * filled in where a relative reference wraps past its base. BuildBlock is the entry point: it
 * splits the input into a token part and a trailing array-constant region, runs RewriteTokens, and
 * frames the result with lengths. RewriteTokens recurses for tokens that wrap a nested
 * sub-expression and returns both the token cursor and the array-region cursor, so constants are
 * read in token order. NormalizeHeader separately widens a stream's leading two-byte field.
 */
using System;
using System.Text;
using System.Runtime;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

partial class RecordCodec
{
    /// <summary>
    /// Reads the stream's bytes through awju and writes a widened copy back through awjq. The first
    /// two bytes keep their place, two zero bytes follow, and then the rest; for example 05 00 AA
    /// BB becomes 05 00 00 00 AA BB. Null or one-byte input leaves the stream untouched, and input
    /// of exactly two bytes is replaced by four zero bytes.
    /// </summary>
    internal static void NormalizeHeader(IRecordStream stream)
    {
        byte[] data = stream.awju();
        if (data == null || data.Length < 2)
        {
            return;
        }
        if (data.Length == 2)
        {
            stream.awjq(new byte[4]);
            return;
        }
        byte[] widened = new byte[data.Length + 2];
        System.Array.Copy(data, 0, widened, 0, 2);
        // The remainder lands at index 4, so indexes 2 and 3 keep the zeros from allocation.
        System.Array.Copy(data, 2, widened, 4, data.Length - 2);
        stream.awjq(widened);
    }

    /// <summary>
    /// When offset is not -1, tokens run from offset to the end of data, there is no array region,
    /// and the rewritten tokens are returned bare. When offset is -1, data starts with a two-byte
    /// token length and any bytes after the tokens form the array-constant region. The result is
    /// then a four-byte token length, the tokens, a four-byte region length and the region.
    /// </summary>
    public static byte[] BuildBlock(byte[] data, int offset, int baseRow, int baseColumn, bool relativeReferences)
    {
        int length = data.Length;
        int end = length;
        int extraOffset = end;
        bool withHeader = false;
        RecordWriter tokens = null;
        RecordWriter extra = null;
        if (offset != -1)
        {
            tokens = new RecordWriter(length * 2);
        }
        else
        {
            offset = 2;
            length = BitConverter.ToUInt16(data, 0);
            // Example: a prefix of 0A 00 gives length 10, so tokens span bytes 2 to 11, and byte
            // 12 is where array constants begin.
            extraOffset = end = length + offset;
            tokens = new RecordWriter(length * 2);
            if (extraOffset != data.Length)
            {
                // Created only when bytes follow the tokens; otherwise extra stays null.
                extra = new RecordWriter(data.Length - extraOffset);
            }
            withHeader = true;
        }
        RewriteTokens(data, offset, extraOffset, end, tokens, extra, baseRow, baseColumn, relativeReferences);
        if (!withHeader)
        {
            byte[] plain = new byte[tokens.asuu()];
            tokens.asuu(plain, 0);
            return plain;
        }
        int extraLength;
        if (extra != null)
        {
            extraLength = extra.asuu();
        }
        else
        {
            extraLength = 0;
        }
        // The four-byte region length is always reserved, even with no region, and its bytes then
        // stay zero. Example: 20 token bytes and no region give 4 + 20 + 4 + 0 = 28.
        int size = 4 + tokens.asuu() + 4 + extraLength;
        byte[] result = new byte[size];
        System.Array.Copy(BitConverter.GetBytes(tokens.asuu()), 0, result, 0, 4);
        tokens.asuu(result, 4);
        int position = 4 + tokens.asuu();
        if (extra != null)
        {
            System.Array.Copy(BitConverter.GetBytes(extra.asuu()), 0, result, position, 4);
            extra.asuu(result, position + 4);
        }
        return result;
    }

    /// <summary>
    /// Copies the tokens in data from offset up to end into writer and returns {offset,
    /// extraOffset} as reached. Each case advances offset by the token's input size, which differs
    /// from the bytes written when fields are widened. Ids 32 apart share handling, an unlisted id
    /// is copied as a single byte, and nested calls append to the same writer.
    /// </summary>
    static int[] RewriteTokens(byte[] data, int offset, int extraOffset, int end, RecordWriter writer, RecordWriter extraWriter, int baseRow, int baseColumn, bool relativeReferences)
    {
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Copies the id and a two-byte field, adds two bytes from asuv to widen it, then
                // copies two more bytes: 5 bytes in, 7 out.
                case 1:
                case 2:
                    writer.asuu(data, offset, 3);
                    writer.asuv(2);
                    writer.asuu(data, offset + 3, 2);
                    offset += 5;
                    break;
                case 23:
                    {
                        // The byte after the id is the character count and the next one a flag.
                        // Output always carries a flag of 0 followed by two bytes per character;
                        // an empty string consumes 3 bytes.
                        byte charCount = data[offset + 1];
                        if (charCount == 0)
                        {
                            writer.asuu(data, offset, 2);
                            writer.asuu((byte)0);
                            offset += 3;
                        }
                        else if (data[offset + 2] != 0)
                        {
                            // A nonzero flag means the characters are already two bytes each, so
                            // they are copied unchanged.
                            writer.asuu(data, offset, 2);
                            writer.asuu((byte)0);
                            writer.asuu(data, offset + 3, charCount * 2);
                            offset += charCount * 2 + 3;
                        }
                        else
                        {
                            // A zero flag means one byte per character, and each is given a zero
                            // high byte. Example: count 3 with 41 42 43 writes 41 00 42 00 43 00
                            // and advances 6.
                            writer.asuu(data, offset, 3);
                            byte[] chars = new byte[charCount * 2];
                            for (int i = 0; i < charCount; i++)
                            {
                                chars[i * 2] = data[offset + 3 + i];
                            }
                            writer.asuu(chars, 0, chars.Length);
                            offset += (ushort)(charCount + 3);
                        }
                    }
                    break;
                case 24:
                    // The second byte sets the size: 25 means 14 bytes and 29 means 6. Otherwise
                    // only the id is copied, and the next byte is read as a new token.
                    if (data[offset + 1] == 25)
                    {
                        writer.asuu(data, offset, 14);
                        offset += 14;
                    }
                    else if (data[offset + 1] == 29)
                    {
                        writer.asuu(data, offset, 6);
                        offset += 6;
                    }
                    else
                    {
                        writer.asuu(data[offset]);
                        offset++;
                    }
                    break;
                case 25:
                    {
                        // Only kinds 1 and 16 are copied, as 4 bytes; every other kind is dropped
                        // from the output. Kind 4 is skipped by 4 plus the two-byte value at
                        // offset+4, and other kinds by 4.
                        byte attrType = data[offset + 1];
                        int attrLength = 4;
                        if (attrType == 1 || attrType == 16)
                        {
                            writer.asuu(data, offset, attrLength);
                        }
                        else if (attrType == 4)
                        {
                            attrLength = BitConverter.ToUInt16(data, offset + 4) + 4;
                        }
                        offset += attrLength;
                    }
                    break;
                case 28:
                case 29:
                    writer.asuu(data, offset, 2);
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    writer.asuu(data, offset, 3);
                    offset += 3;
                    break;
                case 31:
                    writer.asuu(data, offset, 9);
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    // The id is followed by 14 bytes from asuv in place of the 7 input bytes after
                    // it. The constant's values are read from the array region into extraWriter,
                    // and the returned position is where the next array token will read.
                    writer.asuu(data[offset]);
                    writer.asuv(14);
                    extraOffset = WriteArrayConstant(data, extraOffset, extraWriter);
                    offset += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    writer.asuu(data, offset, 4);
                    offset += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    writer.asuu(data, offset, 5);
                    offset += 5;
                    break;
                // The two-byte row after the id is widened to four bytes; 5 bytes in, 7 out.
                case 36:
                case 42:
                case 68:
                case 74:
                case 100:
                case 106:
                    writer.asuu(data, offset, 3);
                    writer.asuv(2);
                    writer.asuu(data, offset + 3, 2);
                    offset += 5;
                    break;
                // Area token: first row, last row, first column, last column. Both rows are
                // widened to four bytes.
                case 37:
                case 69:
                case 101:
                    writer.asuu(data, offset, 3);
                    writer.asuv(2);
                    writer.asuu(data, offset + 3, 2);
                    // First row 0 with last row FFFF: the last row becomes FF FF 0F 00 instead of
                    // FF FF 00 00.
                    if (data[offset + 1] == 0 && data[offset + 2] == 0 && data[offset + 3] == 255 && data[offset + 4] == 255)
                    {
                        writer.asuu((byte)15);
                        writer.asuv(1);
                    }
                    else
                    {
                        writer.asuv(2);
                    }
                    // When the first column's low byte is 0 and the last column's low byte is 255,
                    // the last column's high byte is ORed with 63. This sets bits 8 to 13 and
                    // keeps the top two bits, so FF 40 becomes FF 7F; otherwise all four column
                    // bytes are copied.
                    if (data[offset + 5] == 0 && data[offset + 7] == 255)
                    {
                        writer.asuu(data, offset + 5, 3);
                        writer.asuu((byte)(data[offset + 8] | 63));
                    }
                    else
                    {
                        writer.asuu(data, offset + 5, 4);
                    }
                    offset += 9;
                    break;
                // Five bytes are copied, and the two-byte value at offset+5 is the length of the
                // sub-expression that follows. Two bytes are reserved at lengthPosition, the
                // sub-expression is rewritten recursively, and those bytes are then patched with
                // the rewritten size, since widening changes it; a 10-byte sub-expression that
                // grows to 14 gets 14.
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
                        writer.asuu(data, offset, 5);
                        int subLength = BitConverter.ToUInt16(data, offset + 5);
                        int lengthPosition = writer.asuu();
                        writer.asuv(2);
                        offset += 7;
                        int[] positions = RewriteTokens(data, offset, extraOffset, offset + subLength, writer, extraWriter, baseRow, baseColumn, relativeReferences);
                        offset = positions[0];
                        // The nested call may consume array constants, so extraOffset is taken
                        // from its result to keep the region in step.
                        extraOffset = positions[1];
                        writer.asuu(lengthPosition, BitConverter.GetBytes((ushort)(writer.asuu() - lengthPosition - 2)), 0, 2);
                    }
                    break;
                // Same nested handling, but only the id precedes the two-byte length, so the
                // sub-expression starts 3 bytes in.
                case 41:
                case 73:
                case 105:
                    {
                        writer.asuu(data[offset]);
                        int subLength = BitConverter.ToUInt16(data, offset + 1);
                        int lengthPosition = writer.asuu();
                        writer.asuv(2);
                        offset += 3;
                        int[] positions = RewriteTokens(data, offset, extraOffset, offset + subLength, writer, extraWriter, baseRow, baseColumn, relativeReferences);
                        offset = positions[0];
                        extraOffset = positions[1];
                        writer.asuu(lengthPosition, BitConverter.GetBytes((ushort)(writer.asuu() - lengthPosition - 2)), 0, 2);
                    }
                    break;
                // Both two-byte rows are widened and the four column bytes are copied: 9 bytes in,
                // 13 out.
                case 43:
                case 75:
                case 107:
                    writer.asuu(data, offset, 3);
                    writer.asuv(2);
                    writer.asuu(data, offset + 3, 2);
                    writer.asuv(2);
                    writer.asuu(data, offset + 5, 4);
                    offset += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    writer.asuu(data[offset]);
                    offset++;
                    // WriteRelativeCell handles the 4 bytes after the id, so 5 bytes are consumed
                    // in total.
                    WriteRelativeCell(data, offset, writer, baseRow, baseColumn);
                    offset += 4;
                    break;
                case 45:
                case 77:
                case 109:
                    // WriteRelativeArea writes the id itself and the 8 area bytes.
                    WriteRelativeArea(data, offset, writer, baseRow, baseColumn);
                    offset += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    writer.asuu(data, offset, 7);
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // When false, the row in bytes 3 and 4 is widened with two padding bytes. When
                    // true, the same 4 bytes go through WriteRelativeCell, so wrapped relative
                    // rows and columns are extended.
                    if (!relativeReferences)
                    {
                        writer.asuu(data, offset, 5);
                        writer.asuv(2);
                        writer.asuu(data, offset + 5, 2);
                        offset += 7;
                    }
                    else
                    {
                        writer.asuu(data, offset, 3);
                        offset += 3;
                        WriteRelativeCell(data, offset, writer, baseRow, baseColumn);
                        offset += 4;
                    }
                    break;
                case 59:
                case 91:
                case 123:
                    writer.asuu(data, offset, 5);
                    writer.asuv(2);
                    writer.asuu(data, offset + 5, 2);
                    // Like the 37 group, with two extra bytes after the id, so the whole-column
                    // and whole-row checks look at offset+3 through offset+10 and 11 bytes are
                    // consumed.
                    if (data[offset + 3] == 0 && data[offset + 4] == 0 && data[offset + 5] == 255 && data[offset + 6] == 255)
                    {
                        writer.asuu((byte)15);
                        writer.asuv(1);
                    }
                    else
                    {
                        writer.asuv(2);
                    }
                    if (data[offset + 7] == 0 && data[offset + 9] == 255)
                    {
                        writer.asuu(data, offset + 7, 3);
                        writer.asuu((byte)(data[offset + 10] | 63));
                    }
                    else
                    {
                        writer.asuu(data, offset + 7, 4);
                    }
                    offset += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    // Same layout as the non-relative path of the 58 group: 7 bytes in, 9 out.
                    writer.asuu(data, offset, 5);
                    writer.asuv(2);
                    writer.asuu(data, offset + 5, 2);
                    offset += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    // Like the 43 group with two extra bytes after the id: 11 bytes in, 15 out.
                    writer.asuu(data, offset, 5);
                    writer.asuv(2);
                    writer.asuu(data, offset + 5, 2);
                    writer.asuv(2);
                    writer.asuu(data, offset + 7, 4);
                    offset += 11;
                    break;
                default:
                    writer.asuu(data[offset]);
                    offset++;
                    break;
            }
        }
        // Returning both cursors lets a caller resume after a nested sub-expression.
        return new int[]
        {
            offset,
            extraOffset
        };
    }

    /// <summary>
    /// Reads a two-byte row and a two-byte column; bits 128 and 64 of the column's high byte mark
    /// the row and column as relative, and a clear bit means absolute. The row is padded to four
    /// bytes, but a relative row with row + baseRow above 65535 gets a high half of 0F 00. Example:
    /// row FFFF with baseRow 3 gives 65538, so FF FF 0F 00 is written.
    /// </summary>
    static void WriteRelativeCell(byte[] data, int offset, RecordWriter writer, int baseRow, int baseColumn)
    {
        bool rowAbsolute = (data[offset + 3] & 128) == 0;
        bool columnAbsolute = (data[offset + 3] & 64) == 0;
        int row = BitConverter.ToUInt16(data, offset);
        if (rowAbsolute || row + baseRow <= 65535)
        {
            writer.asuu(data, offset, 2);
            writer.asuv(2);
        }
        else
        {
            writer.asuu(data, offset, 2);
            writer.asuu((byte)15);
            writer.asuv(1);
        }
        offset += 2;
        // A relative column whose low byte plus baseColumn passes 255 has its high byte ORed with
        // 63. Example: bytes FE C0 with baseColumn 4 give 258, so FE FF is written; otherwise both
        // bytes are copied.
        if (columnAbsolute || data[offset] + baseColumn <= 255)
        {
            writer.asuu(data, offset, 2);
        }
        else
        {
            writer.asuu(data[offset]);
            writer.asuu((byte)(data[offset + 1] | 63));
        }
    }

    /// <summary>
    /// Writes the id, then applies the WriteRelativeCell rules to the first row, last row, first
    /// column and last column, two bytes each. The first corner's flags sit in the first column's
    /// high byte and the last corner's flags in the last column's high byte.
    /// </summary>
    static void WriteRelativeArea(byte[] data, int offset, RecordWriter writer, int baseRow, int baseColumn)
    {
        writer.asuu(data[offset]);
        offset++;
        bool firstRowAbsolute = (data[offset + 5] & 128) == 0;
        bool firstColumnAbsolute = (data[offset + 5] & 64) == 0;
        bool lastRowAbsolute = (data[offset + 7] & 128) == 0;
        bool lastColumnAbsolute = (data[offset + 7] & 64) == 0;
        int row = BitConverter.ToUInt16(data, offset);
        if (firstRowAbsolute || baseRow + row <= 65535)
        {
            writer.asuu(data, offset, 2);
            writer.asuv(2);
        }
        else
        {
            writer.asuu(data, offset, 2);
            writer.asuu((byte)15);
            writer.asuv(1);
        }
        offset += 2;
        row = BitConverter.ToUInt16(data, offset);
        if (lastRowAbsolute || baseRow + row <= 65535)
        {
            writer.asuu(data, offset, 2);
            writer.asuv(2);
        }
        else
        {
            writer.asuu(data, offset, 2);
            writer.asuu((byte)15);
            writer.asuv(1);
        }
        offset += 2;
        if (firstColumnAbsolute || data[offset] + baseColumn <= 255)
        {
            writer.asuu(data, offset, 2);
        }
        else
        {
            writer.asuu(data[offset]);
            writer.asuu((byte)(data[offset + 1] | 63));
        }
        offset += 2;
        if (lastColumnAbsolute || data[offset] + baseColumn <= 255)
        {
            writer.asuu(data, offset, 2);
        }
        else
        {
            writer.asuu(data[offset]);
            writer.asuu((byte)(data[offset + 1] | 63));
        }
    }

    /// <summary>
    /// Reads a one-byte column count and a two-byte row count, each stored minus one: 02 01 00
    /// means 3 columns and 2 rows. Both counts are written as four-byte ints, then values are
    /// converted row by row. Returns the offset after the last value.
    /// </summary>
    static int WriteArrayConstant(byte[] data, int offset, RecordWriter writer)
    {
        int columns = data[offset] + 1;
        int rows = BitConverter.ToUInt16(data, offset + 1) + 1;
        offset += 3;
        writer.asuu(BitConverter.GetBytes(columns), 0, 4);
        writer.asuu(BitConverter.GetBytes(rows), 0, 4);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                byte valueType = data[offset];
                switch (valueType)
                {
                    // Written as an empty string, meaning type byte 1 and two bytes from asuv; 9
                    // input bytes are skipped.
                    case 0:
                        writer.asuu((byte)1);
                        writer.asuv(2);
                        offset += 9;
                        break;
                    // The eight-byte number is copied after a type byte of 0.
                    case 1:
                        offset++;
                        writer.asuu((byte)0);
                        writer.asuu(data, offset, 8);
                        offset += 8;
                        break;
                    case 2:
                        {
                            // Rewritten as type 1, then a two-byte length, then UTF-16 text. Empty
                            // text consumes 4 input bytes: the type, the length and the flag.
                            offset++;
                            int length = BitConverter.ToUInt16(data, offset);
                            if (length == 0)
                            {
                                writer.asuu((byte)1);
                                writer.asuv(2);
                                offset += 3;
                                break;
                            }
                            writer.asuu((byte)1);
                            string text = null;
                            // A nonzero flag means two bytes per character; a zero flag means one
                            // byte each, decoded with code page 28591 (ISO-8859-1). Example:
                            // length 2 with bytes 41 42 consumes 6 bytes and writes 01 02 00 41 00
                            // 42 00.
                            if (data[offset + 2] != 0)
                            {
                                text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
                                offset += 3 + length * 2;
                            }
                            else
                            {
                                text = Encoding.GetEncoding(28591).GetString(data, offset + 3, length);
                                offset += 3 + length;
                            }
                            // GetBytes(int) yields four bytes, and only the low two are written.
                            writer.asuu(BitConverter.GetBytes(length), 0, 2);
                            writer.asuu(Encoding.Unicode.GetBytes(text), 0, length * 2);
                        }
                        break;
                    case 3:
                        break;
                    case 4:
                        // Written as type 2 with the single value byte; the rest of the 9 input
                        // bytes are dropped.
                        writer.asuu((byte)2);
                        writer.asuu(data[offset + 1]);
                        offset += 9;
                        break;
                    case 16:
                        // Written as type 4 with the value byte plus three bytes from asuv; 9
                        // input bytes are consumed.
                        writer.asuu((byte)4);
                        writer.asuu(data[offset + 1]);
                        writer.asuv(3);
                        offset += 9;
                        break;
                }
            }
        }
        return offset;
    }
}
