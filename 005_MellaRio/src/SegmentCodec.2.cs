/*
 * Converts formula token streams whose references hold 32-bit rows and 16-bit columns into a
 * compact form with 16-bit rows and 8-bit column fields. It also trims a two-byte field out of a
 * name's byte data. EncodeBlock splits its input into a token part and an optional trailing
 * array-constant part, then encodes the constants with EncodeArrayValues and the tokens with
 * EncodeTokens before joining them. Because many reference tokens shrink, EncodeTokens records
 * each jump distance it copies in a shared fixup list. AdjustFixups adds to each pending entry's
 * count of removed bytes as smaller tokens are written inside its span, and the stored distances
 * are rewritten once the span is passed or encoding ends.
 */
using System;

internal partial class SegmentCodec {
    /// <summary>
    /// Removes bytes 2 and 3 from the name's data and stores the result back through awky. Null
    /// data, or data shorter than 4 bytes, is left unchanged.
    /// </summary>
    internal static void StripTwoByteField(DefinedName name) {
        byte[] data = name.awlc();

        if (data == null || data.Length < 4) {
            return;
        }

        // Exactly four bytes leaves nothing after the removed field, so a fresh two-byte array is
        // stored instead of copying.
        if (data.Length == 4) {
            name.awky(new byte[2]);
            return;
        }

        // Example: 10 bytes become 8, made of bytes 0-1 followed by bytes 4-9.
        byte[] stripped = new byte[data.Length - 2];
        System.Array.Copy((System.Array)data, 0, (System.Array)stripped, 0, 2);
        System.Array.Copy((System.Array)data, 4, (System.Array)stripped, 2, data.Length - 4);
        name.awky(stripped);
    }

    /// <summary>
    /// An offset of -1 means the data begins with a 4-byte token length, followed by the tokens and
    /// optionally a 4-byte length plus array-constant bytes. Any other offset treats every byte
    /// from that offset to the end as tokens, which are returned without a header.
    /// </summary>
    public static byte[] EncodeBlock(byte[] data, int offset) {
        int tokensLength = data.Length;
        int tokensEnd = tokensLength;
        int extraStart = tokensEnd;
        bool withHeader = false;
        ByteWriter2 writer;
        int extraLength = 0;

        if (offset == -1) {
            offset = 4;
            // Example: a token length of 10 gives tokensEnd 14. If the data is longer, the
            // constants' length is read at 14 and the constants start at 18.
            tokensLength = System.BitConverter.ToInt32(data, 0);
            tokensEnd = offset + tokensLength;

            if (tokensEnd < data.Length) {
                extraLength = System.BitConverter.ToInt32(data, tokensEnd);
                extraStart = tokensEnd + 4;
            }

            withHeader = true;
            writer = new ByteWriter2(tokensLength + 4);
        }
        else {
            writer = new ByteWriter2(data.Length);
        }

        // This clears the constant length when nothing follows its length field, so no constant
        // part is encoded. In the non-header form extraStart already equals data.Length, so this
        // always applies there.
        if (extraStart >= data.Length) {
            extraLength = 0;
        }

        ByteWriter2 extraWriter = null;

        // Constants go into their own writer so they can be appended after the tokens, whose final
        // length is known only later.
        if (extraLength != 0) {
            extraWriter = new ByteWriter2(extraLength);
            EncodeArrayValues(data, extraStart, extraLength, extraWriter);
        }

        // Each fixup is an int[4]: the input position the jump is measured from, the input target
        // position, the output position of the 2-byte distance field, and the bytes removed so far
        // between the first two.
        System.Collections.ArrayList fixups = new System.Collections.ArrayList();
        offset = EncodeTokens(data, offset, tokensEnd, writer, fixups);

        // Fixups still pending here had no shrinking token after their target, so their distance
        // is written now, reduced by the bytes removed inside the span. Example: a jump of 20 over
        // one reference that shrank by 2 is written as 18.
        for (int index = 0; index < fixups.Count; index++) {
            int[] fixup = (int[])fixups[index];
            writer.Write(fixup[2], System.BitConverter.GetBytes(fixup[1] - fixup[0] - fixup[3]), 0, 2);
        }

        int length = writer.Length();

        // Output longer than 65535 bytes cannot be described by a 16-bit length, so a fixed
        // four-byte token sequence is returned instead.
        if (length > 65535) {
            return new byte[] { 2, 0, 28, 42 };
        }

        if (!withHeader) {
            byte[] tokens = new byte[length];
            writer.CopyTo(tokens, 0);
            return tokens;
        }

        int extraWritten = extraLength == 0 ? 0 : extraWriter.Length();
        // Header-form output is a 2-byte token length, then the tokens, then the encoded
        // constants. The 4-byte input token length becomes 2 bytes, and the constants' own length
        // field is not carried over.
        byte[] result = new byte[length + extraWritten + 2];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)writer.Length()), 0, (System.Array)result, 0, 2);
        writer.CopyTo(result, 2);

        if (extraLength != 0) {
            extraWriter.CopyTo(result, writer.Length() + 2);
        }

        return result;
    }

    private static bool FitsBiff8Area(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        if (firstRow == 0 && lastRow == 1048575) {
            return firstColumn > 255 || lastColumn > 255;
        }

        if (firstColumn == 0 && lastColumn == 16383) {
            return firstRow > 65535 || lastRow > 65535;
        }

        // Callers in this file reach this method only after ruling out full-column and full-row
        // ranges, so for them this final test decides the result. Both rows must be at most 65535
        // and both columns at most 255.
        return firstRow <= 65535 && lastRow <= 65535 && firstColumn <= 255 && lastColumn <= 255;
    }

    /// <summary>
    /// Called before writing a token at input position, where removed is how many bytes that token
    /// loses in the output. Each pending jump is updated or retired according to where position
    /// falls relative to its span.
    /// </summary>
    private static void AdjustFixups(System.Collections.ArrayList fixups, int position, int removed, ByteWriter2 writer) {
        for (int index = 0; index < fixups.Count; index++) {
            int[] fixup = (int[])fixups[index];

            // A token before the span start does not change this jump's distance.
            if (position < fixup[0]) {
                continue;
            }

            // Inside the span the distance must shrink by this token's loss. Example: a 7-byte
            // reference that becomes 5 bytes adds 2.
            if (position < fixup[1]) {
                fixup[3] += removed;
                continue;
            }

            // At or past the target the span is complete, so the corrected distance is written
            // once, only if something shrank, and the entry is dropped. The index is stepped back
            // so the entry that shifts into this slot is not skipped.
            if (fixup[3] != 0) {
                writer.Write(fixup[2], System.BitConverter.GetBytes(fixup[1] - fixup[0] - fixup[3]), 0, 2);
            }

            fixups.RemoveAt(index--);
        }
    }

    /// <summary>
    /// Walks tokens from offset up to end, copying each token to writer in its output form, and
    /// returns the input position reached. The first byte of each token selects its layout, and
    /// nested groups recurse with a narrower end while sharing the same fixup list.
    /// </summary>
    private static int EncodeTokens(byte[] data, int offset, int end, ByteWriter2 writer, System.Collections.ArrayList fixups) {
        while (offset < end) {
            switch (data[offset]) {
            case 1:
            case 2:
            {
                // References hold a 4-byte row at +1 and a 2-byte column at +5. The output keeps
                // the row's low two bytes and the column, so 7 bytes become 5.
                int row = System.BitConverter.ToInt32(data, offset + 1);
                int column = ValueCodec2.anrw(data, offset + 5);

                if (row <= 65535 && column <= 255) {
                    writer.Write(data, offset, 3);
                    writer.Write(data, offset + 5, 2);
                }
                else {
                    // An out-of-range row or column writes opcode 42 and leaves 4 bytes after it,
                    // so the token still takes 5 bytes.
                    writer.Write((byte)42);
                    writer.Skip(4);
                }

                offset += 7;
            }
            break;

            case 23:
            {
                // The 2-byte character count keeps only its low byte and is followed by a flag
                // byte of 1, so the token stays 3 + 2 × count bytes. Example: 5 characters take 13
                // bytes in and out.
                int charCount = System.BitConverter.ToUInt16(data, offset + 1);
                writer.Write(data[offset]);
                writer.Write(data[offset + 1]);
                writer.Write((byte)1);
                writer.Write(data, offset + 3, charCount * 2);
                offset += (ushort)(charCount * 2 + 3);
            }
            break;

            case 24:

                // The second byte sets the length: 14 bytes when it is 25, 6 when it is 29.
                // Otherwise only the first byte is copied, and the next byte is read as a new
                // token.
                if (data[offset + 1] == 25) {
                    writer.Write(data, offset, 14);
                    offset += 14;
                }
                else if (data[offset + 1] == 29) {
                    writer.Write(data, offset, 6);
                    offset += 6;
                }
                else {
                    writer.Write(data[offset]);
                    offset++;
                }

                break;

            case 25:
            {
                int attrLength = 4;
                byte attrType = data[offset + 1];

                // Type 4 holds an entry count at +2 and 2-byte entries from +6. Each entry's
                // distance runs from just after that entry, and its output field is located (count
                // - index) × 2 bytes before the writer's current end.
                if (attrType == 4) {
                    ushort tableLength = (ushort)System.BitConverter.ToUInt16(data, offset + 4);
                    attrLength = tableLength + 4;
                    writer.Write(data, offset, attrLength);
                    int count = System.BitConverter.ToUInt16(data, offset + 2);

                    for (int index = 0; index < count; index++) {
                        int entry = offset + 6 + index * 2;
                        int[] fixup = new int[4];
                        fixup[0] = entry + 2;
                        int jump = System.BitConverter.ToUInt16(data, entry);
                        fixup[1] = entry + 2 + jump;
                        fixup[2] = writer.Length() - (count - index) * 2;
                        fixups.Add((object)fixup);
                    }

                    offset += attrLength;
                }
                else if (attrType == 2 || attrType == 8) {
                    writer.Write(data, offset, attrLength);
                    int jump = System.BitConverter.ToUInt16(data, offset + 2);
                    offset += 4;
                    int[] fixup = new int[4];
                    fixup[0] = offset;
                    fixup[1] = offset + jump;
                    fixup[2] = writer.Length() - 2;
                    fixups.Add((object)fixup);
                }
                else {
                    writer.Write(data, offset, attrLength);
                    offset += attrLength;
                }
            }
            break;

            case 28:
            case 29:

                writer.Write(data, offset, 2);
                offset += 2;
                break;

            case 30:
            case 33:
            case 65:
            case 97:

                writer.Write(data, offset, 3);
                offset += 3;
                break;

            case 31:

                writer.Write(data, offset, 9);
                offset += 9;
                break;

            case 32:
            case 64:
            case 96:

                // These tokens shrink from 15 input bytes to 8: the first 8 are copied and the
                // other 7 are dropped, which pending jumps must account for.
                AdjustFixups(fixups, offset, 7, writer);
                writer.Write(data, offset, 8);
                offset += 15;
                break;

            case 34:
            case 66:
            case 98:

                writer.Write(data, offset, 4);
                offset += 4;
                break;

            case 35:
            case 67:
            case 99:

                writer.Write(data, offset, 5);
                offset += 5;
                break;

            case 36:
            case 68:
            case 100:
            {
                AdjustFixups(fixups, offset, 2, writer);
                // This uses the same layout as opcodes 1 and 2, but the error form is the opcode
                // plus 6. For example, 36 becomes 42 and 100 becomes 106, both handled as error
                // references further down.
                int row = System.BitConverter.ToInt32(data, offset + 1);
                int column = ValueCodec2.anrw(data, offset + 5);

                if (row <= 65535 && column <= 255) {
                    writer.Write(data, offset, 3);
                    writer.Write(data, offset + 5, 2);
                }
                else {
                    writer.Write((byte)(data[offset] + 6));
                    writer.Skip(4);
                }

                offset += 7;
            }
            break;

            case 37:
            case 69:
            case 101:
            {
                AdjustFixups(fixups, offset, 4, writer);
                int firstRow = System.BitConverter.ToInt32(data, offset + 1);
                int lastRow = System.BitConverter.ToInt32(data, offset + 5);
                int firstColumn = ValueCodec2.anrw(data, offset + 9);
                int lastColumn = ValueCodec2.anrw(data, offset + 11);

                // Rows 0 to 1048575 span every row and are written as their low 16 bits, so
                // 1048575 becomes 65535.
                if (firstRow == 0 && lastRow == 1048575) {
                    if (firstColumn == 0 && lastColumn == 16383) {
                        writer.Write(data, offset, 3);
                        writer.Write(data, offset + 5, 2);
                        writer.Write(data, offset + 9, 3);
                        // When the columns also span 0 to 16383, the last column's high byte keeps
                        // only its top two bits. So 16383 (low byte 255, high byte 63) is written
                        // as 255.
                        writer.Write((byte)(data[offset + 12] & 192));
                    }
                    else if (firstColumn <= 255 && lastColumn <= 255) {
                        writer.Write(data, offset, 3);
                        writer.Write(data, offset + 5, 2);
                        writer.Write(data, offset + 9, 4);
                    }
                    else {
                        // The error form is the opcode plus 6, with 8 bytes left after it so the
                        // token stays 9 bytes.
                        writer.Write((byte)(data[offset] + 6));
                        writer.Skip(8);
                    }
                }
                else if (firstColumn == 0 && lastColumn == 16383) {
                    if (firstRow <= 65535 && lastRow <= 65535) {
                        writer.Write(data, offset, 3);
                        writer.Write(data, offset + 5, 2);
                        writer.Write(data, offset + 9, 3);
                        writer.Write((byte)(data[offset + 12] & 192));
                    }
                    else {
                        writer.Write((byte)(data[offset] + 6));
                        writer.Skip(8);
                    }
                }
                else if (FitsBiff8Area(firstRow, firstColumn, lastRow, lastColumn)) {
                    writer.Write(data, offset, 3);
                    writer.Write(data, offset + 5, 2);
                    writer.Write(data, offset + 9, 4);
                }
                else {
                    writer.Write((byte)(data[offset] + 6));
                    writer.Skip(8);
                }

                // Input area tokens are 13 bytes: the opcode, two 4-byte rows and two 2-byte
                // columns.
                offset += 13;
            }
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
                // These tokens wrap a nested token group whose byte length sits at +5. The nested
                // tokens are encoded recursively, and the 2-byte length reserved at start is then
                // rewritten with the encoded size, which is smaller when references inside shrank.
                writer.Write(data, offset, 5);
                int length = System.BitConverter.ToUInt16(data, offset + 5);
                int start = writer.Length();
                writer.Skip(2);
                offset += 7;
                offset = EncodeTokens(data, offset, offset + length, writer, fixups);
                writer.Write(start, System.BitConverter.GetBytes((ushort)(writer.Length() - start - 2)), 0, 2);
            }
            break;

            case 41:
            case 73:
            case 105:
            {
                // Same as the previous case, with the group length at +1 directly after the
                // opcode.
                writer.Write(data[offset]);
                int length = System.BitConverter.ToUInt16(data, offset + 1);
                int start = writer.Length();
                writer.Skip(2);
                offset += 3;
                offset = EncodeTokens(data, offset, offset + length, writer, fixups);
                writer.Write(start, System.BitConverter.GetBytes((ushort)(writer.Length() - start - 2)), 0, 2);
            }
            break;

            case 42:
            case 74:
            case 106:

                // Copied without range checks, keeping the row's low two bytes and the column, so
                // 7 bytes become 5.
                AdjustFixups(fixups, offset, 2, writer);
                writer.Write(data, offset, 3);
                writer.Write(data, offset + 5, 2);
                offset += 7;
                break;

            case 43:
            case 75:
            case 107:

                AdjustFixups(fixups, offset, 4, writer);
                writer.Write(data, offset, 3);
                writer.Write(data, offset + 5, 2);
                writer.Write(data, offset + 9, 4);
                offset += 13;
                break;

            case 44:
            case 76:
            case 108:

                // Keeps the column's low byte and only the top two bits of its high byte, so a
                // 7-byte token becomes 5.
                AdjustFixups(fixups, offset, 2, writer);
                writer.Write(data, offset, 3);
                writer.Write(data[offset + 5]);
                writer.Write((byte)(data[offset + 6] & 192));
                offset += 7;
                break;

            case 45:
            case 77:
            case 109:

                // Area form of the previous case: each column is reduced the same way, and 13
                // bytes become 9.
                AdjustFixups(fixups, offset, 4, writer);
                writer.Write(data, offset, 3);
                writer.Write(data, offset + 5, 2);
                writer.Write(data[offset + 9]);
                writer.Write((byte)(data[offset + 10] & 192));
                writer.Write(data[offset + 11]);
                writer.Write((byte)(data[offset + 12] & 192));
                offset += 13;
                break;

            case 57:
            case 89:
            case 121:

                writer.Write(data, offset, 7);
                offset += 7;
                break;

            case 58:
            case 90:
            case 122:
            {
                AdjustFixups(fixups, offset, 2, writer);
                // These references carry a 2-byte sheet index at +1, so the row starts at +3 and
                // the column at +7, and a 9-byte token becomes 7.
                int row = System.BitConverter.ToInt32(data, offset + 3);
                int column = ValueCodec2.anrw(data, offset + 7);

                if (row <= 65535 && column <= 255) {
                    writer.Write(data, offset, 5);
                    writer.Write(data, offset + 7, 2);
                }
                else {
                    // Adding 2 to the opcode selects its error form. The sheet index is kept and
                    // the remaining 4 bytes are skipped.
                    writer.Write((byte)(data[offset] + 2));
                    writer.Write(data, offset + 1, 2);
                    writer.Skip(4);
                }

                offset += 9;
            }
            break;

            case 59:
            case 91:
            case 123:
            {
                AdjustFixups(fixups, offset, 4, writer);
                // Area form with a sheet index: rows at +3 and +7 and columns at +11 and +13, so
                // 15 input bytes become 11. The branches mirror those for opcode 37, with the
                // opcode plus 2 as the error form.
                int firstRow = System.BitConverter.ToInt32(data, offset + 3);
                int lastRow = System.BitConverter.ToInt32(data, offset + 7);
                int firstColumn = ValueCodec2.anrw(data, offset + 11);
                int lastColumn = ValueCodec2.anrw(data, offset + 13);

                if (firstRow == 0 && lastRow == 1048575) {
                    if (firstColumn == 0 && lastColumn == 16383) {
                        writer.Write(data, offset, 5);
                        writer.Write(data, offset + 7, 2);
                        writer.Write(data, offset + 11, 3);
                        writer.Write((byte)(data[offset + 14] & 192));
                    }
                    else if (firstColumn <= 255 && lastColumn <= 255) {
                        writer.Write(data, offset, 5);
                        writer.Write(data, offset + 7, 2);
                        writer.Write(data, offset + 11, 4);
                    }
                    else {
                        writer.Write((byte)(data[offset] + 2));
                        writer.Write(data, offset + 1, 2);
                        writer.Skip(8);
                    }
                }
                else if (firstColumn == 0 && lastColumn == 16383) {
                    if (firstRow <= 65535 && lastRow <= 65535) {
                        writer.Write(data, offset, 5);
                        writer.Write(data, offset + 7, 2);
                        writer.Write(data, offset + 11, 3);
                        writer.Write((byte)(data[offset + 14] & 192));
                    }
                    else {
                        writer.Write((byte)(data[offset] + 2));
                        writer.Write(data, offset + 1, 2);
                        writer.Skip(8);
                    }
                }
                else if (FitsBiff8Area(firstRow, firstColumn, lastRow, lastColumn)) {
                    writer.Write(data, offset, 5);
                    writer.Write(data, offset + 7, 2);
                    writer.Write(data, offset + 11, 4);
                }
                else {
                    writer.Write((byte)(data[offset] + 2));
                    writer.Write(data, offset + 1, 2);
                    writer.Skip(8);
                }

                offset += 15;
            }
            break;

            case 60:
            case 92:
            case 124:

                // Copied without range checks, dropping the row's two high bytes, so 9 bytes
                // become 7.
                AdjustFixups(fixups, offset, 2, writer);
                writer.Write(data, offset, 5);
                writer.Write(data, offset + 7, 2);
                offset += 9;
                break;

            case 61:
            case 93:
            case 125:

                // Same as the previous case for areas: both rows lose their high two bytes, so 15
                // bytes become 11.
                AdjustFixups(fixups, offset, 4, writer);
                writer.Write(data, offset, 5);
                writer.Write(data, offset + 7, 2);
                writer.Write(data, offset + 11, 4);
                offset += 15;
                break;

            default:

                // Any other opcode is copied as a single byte, and the next byte is read as a new
                // token.
                writer.Write(data[offset++]);
                break;
            }
        }

        return offset;
    }

    /// <summary>
    /// Each array starts with 4-byte column and row counts, written out as one byte for columns
    /// minus 1 and two bytes for rows minus 1. Example: 3 columns and 2 rows are written as 2 and
    /// 1. Values then follow row by row, each led by a type byte that maps to a different output
    /// tag.
    /// </summary>
    private static void EncodeArrayValues(byte[] data, int offset, int length, ByteWriter2 writer) {
        int end = offset + length;

        while (offset < end) {
            int columns = System.BitConverter.ToInt32(data, offset);
            int rows = System.BitConverter.ToInt32(data, offset + 4);
            offset += 8;
            writer.Write((byte)(columns - 1));
            writer.Write(System.BitConverter.GetBytes((ushort)(rows - 1)), 0, 2);

            for (int row = 0; row < rows; row++) {
                for (int column = 0; column < columns; column++) {
                    byte valueType = data[offset];

                    switch (valueType) {
                    case 0:

                        // Type 0 becomes tag 1, with its 8 value bytes copied.
                        writer.Write((byte)1);
                        writer.Write(data, offset + 1, 8);
                        offset += 9;
                        break;

                    case 1:
                    {
                        // Type 1 becomes tag 2. A non-empty string gets its 2-byte count, a flag
                        // byte of 1 and the characters, while an empty one gets only 2 skipped
                        // bytes.
                        int charCount = System.BitConverter.ToUInt16(data, offset + 1);
                        writer.Write((byte)2);

                        if (charCount != 0) {
                            writer.Write(data, offset + 1, 2);
                            writer.Write((byte)1);
                            writer.Write(data, offset + 3, charCount * 2);
                        }
                        else {
                            writer.Skip(2);
                        }

                        offset += 3 + charCount * 2;
                    }
                    break;

                    case 2:

                        // Type 2 becomes tag 4 with its one value byte and 7 skipped bytes, so the
                        // value takes 9 output bytes from 2 input bytes.
                        writer.Write((byte)4);
                        writer.Write(data[offset + 1]);
                        writer.Skip(7);
                        offset += 2;
                        break;

                    case 4:

                        // Type 4 becomes tag 16 with the same 9-byte output. It consumes 5 input
                        // bytes, but only the first value byte is copied.
                        writer.Write((byte)16);
                        writer.Write(data[offset + 1]);
                        writer.Skip(7);
                        offset += 5;
                        break;
                    }
                }
            }
        }
    }
}
