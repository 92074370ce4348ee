/*
 * Rewrites formula token streams whose references store rows as 32-bit integers into a narrower
 * layout that keeps only two row bytes. Each reference token gets shorter, and stored jump
 * distances are patched so they still reach the same tokens. Encode drives the work: it can parse
 * a length-prefixed input holding a token block and an optional array-constant block, runs
 * EncodeTokens and EncodeArrayConstants, and joins the results. EncodeTokens recurses into tokens
 * that wrap a nested token run and records jump fields in a shared list; AdjustJumps updates that
 * list whenever a token shrinks, and Encode writes the final distances after the walk.
 */
using System;
using System.Collections;

internal partial class RecordEncoder
{
    /// <summary>
    /// Removes bytes 2 and 3 of the name's formula data and keeps everything else in order. For
    /// example, 10 input bytes become 8: bytes 0–1 followed by bytes 4–9. Data that is null or
    /// shorter than 4 bytes is left untouched.
    /// </summary>
    internal static void StripLeadingBlock(ExternalName name)
    {
        byte[] data = name.GetFormulaData();
        if (data == null || data.Length < 4)
            return;
        // With exactly 4 bytes nothing follows the removed pair, so the data becomes a fresh
        // 2-byte array rather than a copy of bytes 0–1.
        if (data.Length == 4)
        {
            name.SetFormulaData(new byte[2]);
            return;
        }
        byte[] result = new byte[data.Length - 2];
        Array.Copy(data, 0, result, 0, 2);
        Array.Copy(data, 4, result, 2, data.Length - 4);
        name.SetFormulaData(result);
    }

    /// <summary>
    /// Passing offset -1 selects the length-prefixed layout: an Int32 token length, the tokens,
    /// then optionally an Int32 array-constant length and the constants. In that mode the result is
    /// a ushort token length, the converted tokens, and then the converted constants. Any other
    /// offset treats data[offset..] as bare tokens, and only the converted tokens are returned.
    /// </summary>
    public static byte[] Encode(byte[] data, int offset)
    {
        int formulaLength = data.Length;
        int end = formulaLength;
        // Starting extraOffset at data.Length means no array-constant block unless the
        // length-prefixed branch finds one.
        int extraOffset = end;
        bool withLength = false;
        int extraLength = 0;
        ByteBuffer output;
        if (offset == -1)
        {
            offset = 4;
            formulaLength = BitConverter.ToInt32(data, 0);
            // Rejects a negative length or one that would run past the array. For example, 20
            // bytes of data allow a formulaLength of at most 16.
            if (formulaLength < 0 || formulaLength > data.Length - offset)
                throw new ArgumentException("Formula length exceeds the available data.", "data");
            end = offset + formulaLength;
            // Bytes left after the token block are read as an Int32 constant length, and the
            // constants start right after it.
            if (end < data.Length)
            {
                extraLength = BitConverter.ToInt32(data, end);
                extraOffset = end + 4;
            }
            withLength = true;
            output = new ByteBuffer(formulaLength + 4);
        }
        else
        {
            output = new ByteBuffer(data.Length);
        }
        // Sets the constant length to zero when no constant bytes follow, whatever the header
        // said, and rejects a length that overruns the array.
        if (extraOffset >= data.Length)
            extraLength = 0;
        else if (extraLength < 0 || extraLength > data.Length - extraOffset)
            throw new ArgumentException("Array constant length exceeds the available data.", "data");

        ByteBuffer extra = null;
        if (extraLength != 0)
        {
            extra = new ByteBuffer(extraLength);
            EncodeArrayConstants(data, extraOffset, extraLength, extra);
        }

        // Each entry is an int[4]: the input position that distances count from, the input target
        // position, the output position of the 2-byte distance field, and the bytes removed so far
        // between start and target.
        ArrayList jumps = new ArrayList();
        EncodeTokens(data, offset, end, output, jumps);
        // Jumps that AdjustJumps has not already settled get their final distance here: the input
        // distance minus the accumulated shrink. For example, 20 - 6 = 14.
        for (int i = 0; i < jumps.Count; i++)
        {
            int[] jump = (int[])jumps[i];
            output.CopyFrom(jump[2], BitConverter.GetBytes(jump[1] - jump[0] - jump[3]), 0, 2);
        }

        int length = output.Count();
        // A token run too long for a 16-bit length is replaced by this fixed 4-byte array in both
        // modes.
        if (length > 0xFFFF)
            return new byte[] { 2, 0, 0x1C, 0x2A };

        if (!withLength)
        {
            byte[] tokens = new byte[length];
            output.CopyTo(tokens, 0);
            return tokens;
        }

        // Reads extra only when extraLength is nonzero, because extra stays null otherwise.
        int total = length + (extraLength == 0 ? 0 : extra.Count());
        byte[] result = new byte[total + 2];
        Array.Copy(BitConverter.GetBytes((ushort)output.Count()), 0, result, 0, 2);
        output.CopyTo(result, 2);
        if (extraLength != 0)
            extra.CopyTo(result, output.Count() + 2);
        return result;
    }

    /// <summary>
    /// Takes its arguments in the order firstRow, firstColumn, lastRow, lastColumn, which differs
    /// from CanWriteArea. For ranges that are neither full-height nor full-width, it requires rows
    /// up to 65535 and columns up to 255.
    /// </summary>
    private static bool FitsLegacyArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (firstRow == 0 && lastRow == 1048575)
            return firstColumn > 255 || lastColumn > 255;
        if (firstColumn == 0 && lastColumn == 16383)
            return firstRow > 65535 || lastRow > 65535;
        return firstRow <= 65535 && lastRow <= 65535 && firstColumn <= 255 && lastColumn <= 255;
    }

    /// <summary>
    /// A span from row 0 to 1048575 counts as whole columns, and a span from column 0 to 16383
    /// counts as whole rows. A whole-column span keeps its rows because only the low two row bytes
    /// are written: 1048575 is 0xFFFFF, and its low 16 bits are 0xFFFF. The out flag tells
    /// WriteArea to trim the last column.
    /// </summary>
    private static bool CanWriteArea(int firstRow, int lastRow, int firstColumn, int lastColumn, out bool wholeRows)
    {
        bool wholeColumns = firstRow == 0 && lastRow == 1048575;
        wholeRows = firstColumn == 0 && lastColumn == 16383;
        // Whole rows fit if the row span is also whole or both rows are at most 65535.
        if (wholeRows)
            return wholeColumns || (firstRow <= 65535 && lastRow <= 65535);
        if (wholeColumns)
            return firstColumn <= 255 && lastColumn <= 255;
        return FitsLegacyArea(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// headerLength is the number of bytes before the first row: 1 for plain area tokens, 3 for
    /// tokens with two extra bytes after the token id. Input after the header holds four bytes of
    /// first row, four of last row, and two bytes per column. Output keeps only the low two bytes
    /// of each row, so the token drops from headerLength+12 to headerLength+8 bytes.
    /// </summary>
    private static void WriteArea(byte[] data, int offset, int headerLength, ByteBuffer output, bool wholeRows)
    {
        output.WriteBytes(data, offset, headerLength + 2);
        output.WriteBytes(data, offset + headerLength + 4, 2);
        // For whole rows the high byte of the last column keeps only its top two bits (mask 0xC0),
        // and the column bits are cleared.
        if (wholeRows)
        {
            output.WriteBytes(data, offset + headerLength + 8, 3);
            output.WriteByte((byte)(data[offset + headerLength + 11] & 0xC0));
        }
        else
        {
            output.WriteBytes(data, offset + headerLength + 8, 4);
        }
    }

    /// <summary>
    /// Call this before writing a token that will shrink by `shrink` bytes, with `position` at that
    /// token's input offset. Jumps starting after the token are unaffected. Jumps whose span
    /// contains the token accumulate the shrink. Jumps whose target has already been reached get
    /// their distance written now and are dropped, so later shrinks cannot change them.
    /// </summary>
    private static void AdjustJumps(ArrayList jumps, int position, int shrink, ByteBuffer output)
    {
        for (int i = 0; i < jumps.Count; i++)
        {
            int[] jump = (int[])jumps[i];
            if (position < jump[0])
                continue;
            if (position < jump[1])
            {
                jump[3] += shrink;
                continue;
            }
            if (jump[3] != 0)
                output.CopyFrom(jump[2], BitConverter.GetBytes(jump[1] - jump[0] - jump[3]), 0, 2);
            // The index steps back so the element that slides into slot i is not skipped.
            jumps.RemoveAt(i--);
        }
    }

    /// <summary>
    /// Converts tokens from input offset up to end, appending them to output, and returns the input
    /// offset where it stopped. A final token can read past end, so the return value can exceed it.
    /// Unknown token ids are copied one byte at a time.
    /// </summary>
    private static int EncodeTokens(byte[] data, int offset, int end, ByteBuffer output, ArrayList jumps)
    {
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 0x01:
                case 0x02:
                {
                    int row = BitConverter.ToInt32(data, offset + 1);
                    int column = ValueCodec.ReadShortRef(data, offset + 5);
                    // Rows beyond 65535 or columns beyond 255 cannot be narrowed, so token 0x2A is
                    // written followed by four bytes skipped by the buffer. Either way the output
                    // is 5 bytes for 7 input bytes.
                    if (row > 65535 || column > 255)
                    {
                        output.WriteByte(0x2A);
                        output.Skip(4);
                    }
                    else
                    {
                        output.WriteBytes(data, offset, 3);
                        output.WriteBytes(data, offset + 5, 2);
                    }
                    offset += 7;
                    break;
                }
                // Input is the token, a 2-byte character count and count*2 bytes. Output keeps the
                // token, only the low count byte, then a flag byte of 1 and the same characters,
                // so the total size is unchanged.
                case 0x17:
                {
                    int count = BitConverter.ToUInt16(data, offset + 1);
                    output.WriteByte(data[offset]);
                    output.WriteByte(data[offset + 1]);
                    output.WriteByte(1);
                    output.WriteBytes(data, offset + 3, count * 2);
                    offset += (ushort)(count * 2 + 3);
                    break;
                }
                case 0x18:
                    // The second byte picks the size: 14 bytes for 0x19, 6 bytes for 0x1D. For any
                    // other value only the 0x18 byte is copied, and the next loop pass treats the
                    // following byte as a token.
                    if (data[offset + 1] == 0x19)
                    {
                        output.WriteBytes(data, offset, 14);
                        offset += 14;
                    }
                    else if (data[offset + 1] == 0x1D)
                    {
                        output.WriteBytes(data, offset, 6);
                        offset += 6;
                    }
                    else
                    {
                        output.WriteByte(data[offset]);
                        offset++;
                    }
                    break;
                case 0x19:
                {
                    byte attribute = data[offset + 1];
                    int size = 4;
                    // Attribute 0x04 carries a table of 2-byte distances starting at offset+6. The
                    // block size is the ushort at offset+4 plus 4, and the entry count is at
                    // offset+2. Each distance counts from the byte after its own entry. Its output
                    // position is found by counting back from the end of the copied block: entry i
                    // lies (count - i) * 2 bytes before it.
                    if (attribute == 0x04)
                    {
                        size = BitConverter.ToUInt16(data, offset + 4) + 4;
                        output.WriteBytes(data, offset, size);
                        int count = BitConverter.ToUInt16(data, offset + 2);
                        for (int i = 0; i < count; i++)
                        {
                            int position = offset + 6 + i * 2;
                            int[] jump = new int[4];
                            jump[0] = position + 2;
                            jump[1] = position + 2 + BitConverter.ToUInt16(data, position);
                            jump[2] = output.Count() - (count - i) * 2;
                            jumps.Add(jump);
                        }
                        offset += size;
                    }
                    else if (attribute == 0x02 || attribute == 0x08)
                    {
                        output.WriteBytes(data, offset, size);
                        int distance = BitConverter.ToUInt16(data, offset + 2);
                        offset += 4;
                        int[] jump = new int[4];
                        jump[0] = offset;
                        jump[1] = offset + distance;
                        jump[2] = output.Count() - 2;
                        jumps.Add(jump);
                    }
                    else
                    {
                        output.WriteBytes(data, offset, size);
                        offset += size;
                    }
                    break;
                }
                case 0x1C:
                case 0x1D:
                    output.WriteBytes(data, offset, 2);
                    offset += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    output.WriteBytes(data, offset, 3);
                    offset += 3;
                    break;
                case 0x1F:
                    output.WriteBytes(data, offset, 9);
                    offset += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    // The token loses 7 of its 15 bytes: the first 8 are copied and the rest are
                    // dropped.
                    AdjustJumps(jumps, offset, 7, output);
                    output.WriteBytes(data, offset, 8);
                    offset += 15;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    output.WriteBytes(data, offset, 4);
                    offset += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    output.WriteBytes(data, offset, 5);
                    offset += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                {
                    AdjustJumps(jumps, offset, 2, output);
                    int row = BitConverter.ToInt32(data, offset + 1);
                    int column = ValueCodec.ReadShortRef(data, offset + 5);
                    if (row > 65535 || column > 255)
                    {
                        // Adding 6 turns 0x24/0x44/0x64 into 0x2A/0x4A/0x6A, the ids the 0x2A case
                        // handles, and the row and column bytes are skipped. Both paths output 5
                        // bytes, which matches the shrink of 2.
                        output.WriteByte((byte)(data[offset] + 6));
                        output.Skip(4);
                    }
                    else
                    {
                        output.WriteBytes(data, offset, 3);
                        output.WriteBytes(data, offset + 5, 2);
                    }
                    offset += 7;
                    break;
                }
                case 0x25:
                case 0x45:
                case 0x65:
                {
                    AdjustJumps(jumps, offset, 4, output);
                    int firstRow = BitConverter.ToInt32(data, offset + 1);
                    int lastRow = BitConverter.ToInt32(data, offset + 5);
                    int firstColumn = ValueCodec.ReadShortRef(data, offset + 9);
                    int lastColumn = ValueCodec.ReadShortRef(data, offset + 11);
                    bool wholeRows;
                    // An area outside the narrow limits becomes id+6 (for example 0x25 becomes
                    // 0x2B) with eight skipped bytes, the same 9-byte size as WriteArea produces.
                    if (CanWriteArea(firstRow, lastRow, firstColumn, lastColumn, out wholeRows))
                    {
                        WriteArea(data, offset, 1, output, wholeRows);
                    }
                    else
                    {
                        output.WriteByte((byte)(data[offset] + 6));
                        output.Skip(8);
                    }
                    offset += 13;
                    break;
                }
                case 0x26:
                case 0x27:
                case 0x28:
                case 0x46:
                case 0x47:
                case 0x48:
                case 0x66:
                case 0x67:
                case 0x68:
                {
                    // The token and four following bytes are copied, then a 2-byte length for the
                    // nested run. The nested tokens are converted recursively into the same output
                    // and jump list. Afterwards the placeholder length is overwritten with the
                    // converted run's size, since it shrinks along with its tokens.
                    output.WriteBytes(data, offset, 5);
                    int length = BitConverter.ToUInt16(data, offset + 5);
                    int lengthPosition = output.Count();
                    output.Skip(2);
                    offset += 7;
                    offset = EncodeTokens(data, offset, offset + length, output, jumps);
                    output.CopyFrom(lengthPosition, BitConverter.GetBytes((ushort)(output.Count() - lengthPosition - 2)), 0, 2);
                    break;
                }
                case 0x29:
                case 0x49:
                case 0x69:
                {
                    output.WriteByte(data[offset]);
                    // Same nesting as the previous case, but the 2-byte length sits directly after
                    // the token id.
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    int lengthPosition = output.Count();
                    output.Skip(2);
                    offset += 3;
                    offset = EncodeTokens(data, offset, offset + length, output, jumps);
                    output.CopyFrom(lengthPosition, BitConverter.GetBytes((ushort)(output.Count() - lengthPosition - 2)), 0, 2);
                    break;
                }
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    // Copied without a range check: token and low two row bytes plus the 2-byte
                    // column field. Seven bytes become 5.
                    AdjustJumps(jumps, offset, 2, output);
                    output.WriteBytes(data, offset, 3);
                    output.WriteBytes(data, offset + 5, 2);
                    offset += 7;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    AdjustJumps(jumps, offset, 4, output);
                    WriteArea(data, offset, 1, output, false);
                    offset += 13;
                    break;
                // The column's high byte keeps only its top two bits, and the low row bytes are
                // kept, so 7 bytes become 5.
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    AdjustJumps(jumps, offset, 2, output);
                    output.WriteBytes(data, offset, 3);
                    output.WriteByte(data[offset + 5]);
                    output.WriteByte((byte)(data[offset + 6] & 0xC0));
                    offset += 7;
                    break;
                // Keeps the low two bytes of each row and both column bytes, masking the column
                // high bytes to their top two bits. Thirteen bytes become 9.
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    AdjustJumps(jumps, offset, 4, output);
                    output.WriteBytes(data, offset, 3);
                    output.WriteBytes(data, offset + 5, 2);
                    output.WriteByte(data[offset + 9]);
                    output.WriteByte((byte)(data[offset + 10] & 0xC0));
                    output.WriteByte(data[offset + 11]);
                    output.WriteByte((byte)(data[offset + 12] & 0xC0));
                    offset += 13;
                    break;
                // Copied whole, with no change in size.
                case 0x39:
                case 0x59:
                case 0x79:
                    output.WriteBytes(data, offset, 7);
                    offset += 7;
                    break;
                case 0x3A:
                case 0x5A:
                case 0x7A:
                {
                    AdjustJumps(jumps, offset, 2, output);
                    // This token has two extra bytes after the id, so the row starts at offset+3.
                    // An out-of-range reference becomes id+2 (for example 0x3A becomes 0x3C),
                    // keeping those two bytes and skipping four. Nine bytes become 7 either way.
                    int row = BitConverter.ToInt32(data, offset + 3);
                    int column = ValueCodec.ReadShortRef(data, offset + 7);
                    if (row > 65535 || column > 255)
                    {
                        output.WriteByte((byte)(data[offset] + 2));
                        output.WriteBytes(data, offset + 1, 2);
                        output.Skip(4);
                    }
                    else
                    {
                        output.WriteBytes(data, offset, 5);
                        output.WriteBytes(data, offset + 7, 2);
                    }
                    offset += 9;
                    break;
                }
                // Area form with two extra header bytes. An out-of-range area becomes id+2 (0x3B
                // becomes 0x3D). Fifteen bytes become 11 on both paths.
                case 0x3B:
                case 0x5B:
                case 0x7B:
                {
                    AdjustJumps(jumps, offset, 4, output);
                    int firstRow = BitConverter.ToInt32(data, offset + 3);
                    int lastRow = BitConverter.ToInt32(data, offset + 7);
                    int firstColumn = ValueCodec.ReadShortRef(data, offset + 11);
                    int lastColumn = ValueCodec.ReadShortRef(data, offset + 13);
                    bool wholeRows;
                    if (CanWriteArea(firstRow, lastRow, firstColumn, lastColumn, out wholeRows))
                    {
                        WriteArea(data, offset, 3, output, wholeRows);
                    }
                    else
                    {
                        output.WriteByte((byte)(data[offset] + 2));
                        output.WriteBytes(data, offset + 1, 2);
                        output.Skip(8);
                    }
                    offset += 15;
                    break;
                }
                // Copied without a range check. Nine bytes become 7 by dropping the high two bytes
                // of the row.
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    AdjustJumps(jumps, offset, 2, output);
                    output.WriteBytes(data, offset, 5);
                    output.WriteBytes(data, offset + 7, 2);
                    offset += 9;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    AdjustJumps(jumps, offset, 4, output);
                    WriteArea(data, offset, 3, output, false);
                    offset += 15;
                    break;
                default:
                    output.WriteByte(data[offset++]);
                    break;
            }
        }
        // Nested callers continue from this offset rather than from the nominal end of the run.
        return offset;
    }

    /// <summary>
    /// Each block starts with Int32 rows and Int32 columns, written as a byte rows-1 and a ushort
    /// columns-1. For example, 2 rows and 3 columns become 1 and 2, and a row count of 0 becomes
    /// (byte)(-1) = 255. Values are read in loop order, columns outer and rows inner. Each value is
    /// rewritten with a new type code.
    /// </summary>
    private static void EncodeArrayConstants(byte[] data, int offset, int length, ByteBuffer output)
    {
        int end = offset + length;
        while (offset < end)
        {
            int rows = BitConverter.ToInt32(data, offset);
            int columns = BitConverter.ToInt32(data, offset + 4);
            offset += 8;
            output.WriteByte((byte)(rows - 1));
            output.WriteBytes(BitConverter.GetBytes((ushort)(columns - 1)), 0, 2);
            for (int column = 0; column < columns; column++)
            {
                for (int row = 0; row < rows; row++)
                {
                    switch (data[offset])
                    {
                        // Type 0x00 becomes code 1 with the same 8 data bytes.
                        case 0x00:
                            output.WriteByte(1);
                            output.WriteBytes(data, offset + 1, 8);
                            offset += 9;
                            break;
                        case 0x01:
                        {
                            // Type 0x01 becomes code 2. A nonempty string keeps its count, gets a
                            // flag byte of 1 and keeps its characters. An empty one writes two
                            // skipped bytes instead.
                            int count = BitConverter.ToUInt16(data, offset + 1);
                            output.WriteByte(2);
                            if (count != 0)
                            {
                                output.WriteBytes(data, offset + 1, 2);
                                output.WriteByte(1);
                                output.WriteBytes(data, offset + 3, count * 2);
                            }
                            else
                            {
                                output.Skip(2);
                            }
                            offset += 3 + count * 2;
                            break;
                        }
                        // Types 0x02 and 0x04 become codes 4 and 16 respectively, with their
                        // single value byte padded to 8 by skipping 7 bytes. Their input sizes
                        // differ: 0x02 uses 2 bytes and 0x04 uses 5.
                        case 0x02:
                            output.WriteByte(4);
                            output.WriteByte(data[offset + 1]);
                            output.Skip(7);
                            offset += 2;
                            break;
                        case 0x04:
                            output.WriteByte(16);
                            output.WriteByte(data[offset + 1]);
                            output.Skip(7);
                            offset += 5;
                            break;
                        // Any other type code stops the conversion with an ArgumentException.
                        default:
                            throw new ArgumentException("Unsupported array constant value type.", "data");
                    }
                }
            }
        }
    }
}
