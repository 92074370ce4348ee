/*
 * Walks a byte buffer of variable-length tokens, each starting with an opcode byte, either
 * rewriting column bytes in place (PatchRecord) or returning the first embedded string
 * (ReadString). Both methods share one length table: each recognised opcode moves the cursor by a
 * fixed or self-described number of bytes, and an unrecognised opcode ends the walk. Passing
 * position -1 makes either method read a UInt16 length from bytes 0–1 and scan only the bytes
 * after them. When AdvanceWithinRange or ClampUpperBound returns true, PatchRecord swaps the
 * opcode for one whose case advances by the same length, so the walk stays aligned.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Patches data in place between position and end; adjustColumns gates the column cases, while
    /// the 58 and 59 groups are gated by a sheet comparison instead. baseColumn turns relative
    /// column offsets into absolute ones and wrapColumn turns them back before storing. Returns
    /// early, leaving the rest of the buffer untouched, on the first opcode it does not list.
    /// </summary>
    internal static void PatchRecord(Worksheet2 sheet, bool adjustColumns, int startColumn, int columnDelta,
        int baseColumn, int wrapColumn, int position, int end, byte[] data)
    {
        int first;
        int last = 0;
        int sheetIndex;
        bool firstRelative, lastRelative;
        byte opcode, attrType, length;

        // With -1 the caller's end is ignored: bytes 0–1 give the body length, so a stored 10
        // scans bytes 2 to 11.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        // Each case must advance position by its token's full length; a wrong length misreads
        // every later opcode.
        while (position < end)
        {
            opcode = data[position];
            switch (opcode)
            {
                case 1:
                    if (adjustColumns)
                    {
                        // The column sits in the fourth byte of this five-byte token and moves
                        // only when at or past startColumn.
                        first = data[position + 3];
                        if (first >= startColumn)
                        {
                            first += columnDelta;
                            // Caps instead of wrapping, e.g. 254 shifted by 2 gives 256 and is
                            // stored as 255.
                            if (first > 255)
                            {
                                first = 255;
                            }
                            data[position + 3] = (byte)first;
                        }
                    }
                    position += 5;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    // These opcodes are one byte long with no operand.
                    position++;
                    break;
                case 23:
                    length = data[position + 1];
                    // A nonzero flag byte means two bytes per character: length 5 with flag 1
                    // skips 3 + 10 = 13 bytes, with flag 0 skips 3 + 5 = 8.
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                case 25:
                    attrType = data[position + 1];
                    if (attrType == 4)
                    {
                        // Subtype 4 carries a UInt16 count at offset 4 that sets its length: a
                        // count of 6 advances 10 bytes; any other subtype is a fixed 4 bytes.
                        position += BitConverter.ToUInt16(data, position + 4) + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    // The opcodes in each group below differ by 32 and share one layout, so they
                    // share one length.
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    if (adjustColumns)
                    {
                        first = data[position + 3];
                        // The column byte is at offset 3; on success the shifted value is written
                        // back.
                        if (!AdvanceWithinRange(startColumn, columnDelta, ref first, 255))
                        {
                            data[position + 3] = (byte)first;
                        }
                        else
                        {
                            // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which also advance
                            // 5, so the bytes after the token are still read correctly.
                            data[position] += 6;
                        }
                    }
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    if (adjustColumns)
                    {
                        // First and last columns are bytes 5 and 7 of this nine-byte token.
                        first = data[position + 5];
                        last = data[position + 7];
                        // A span of exactly 0 to 255 is left as is; for example first 0 with last
                        // 200 is still passed on.
                        if (first != 0 || last != 255)
                        {
                            if (!ClampUpperBound(startColumn, columnDelta, ref first, ref last, 255))
                            {
                                data[position + 5] = (byte)first;
                                data[position + 7] = (byte)last;
                            }
                            else
                            {
                                // Adding 6 maps this group onto 43, 75 or 107, which also advance
                                // 9.
                                data[position] += 6;
                            }
                        }
                    }
                    position += 9;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    if (adjustColumns)
                    {
                        // IsBit6Set on the byte after the column decides whether the column is
                        // stored as an offset from baseColumn.
                        firstRelative = IsBit6Set(data[position + 4]);
                        first = data[position + 3];
                        if (firstRelative)
                        {
                            // Stored bytes of 127 and above count as negative: 254 with baseColumn
                            // 10 gives 254 - 256 + 10 = 8, while a stored 3 gives 13.
                            if (first >= 127)
                            {
                                first = first - 255 - 1 + baseColumn;
                            }
                            else
                            {
                                first += baseColumn;
                            }
                        }
                        // The absolute column is checked and shifted, so a relative column
                        // compares against startColumn in the same terms as an absolute one.
                        if (!AdvanceWithinRange(startColumn, columnDelta, ref first, 255))
                        {
                            if (!firstRelative)
                            {
                                // Absolute columns are stored unchanged in form.
                                data[position + 3] = (byte)first;
                            }
                            else if (first <= wrapColumn)
                            {
                                // Converts back to an offset from wrapColumn: with wrapColumn 10,
                                // column 8 becomes 256 - 10 + 8 = 254, the byte it came from.
                                data[position + 3] = (byte)(255 - wrapColumn + first + 1);
                            }
                            else
                            {
                                // Column 13 with wrapColumn 10 is stored as offset 3, matching the
                                // decode above when wrapColumn equals baseColumn.
                                data[position + 3] = (byte)(first - wrapColumn);
                            }
                        }
                        else
                        {
                            // Subtracting 2 gives 42, 74 or 106, another five-byte case, keeping
                            // the walk aligned.
                            data[position] -= 2;
                        }
                    }
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    if (adjustColumns)
                    {
                        // Each end of the range has its own relative flag in the byte after it, so
                        // one end may be absolute while the other is relative.
                        firstRelative = IsBit6Set(data[position + 6]);
                        lastRelative = IsBit6Set(data[position + 8]);
                        first = data[position + 5];
                        if (firstRelative)
                        {
                            if (first >= 127)
                            {
                                first = first - 255 - 1 + baseColumn;
                            }
                            else
                            {
                                first += baseColumn;
                            }
                        }
                        last = data[position + 7];
                        if (lastRelative)
                        {
                            if (last >= 127)
                            {
                                last = last - 255 - 1 + baseColumn;
                            }
                            else
                            {
                                last += baseColumn;
                            }
                        }
                        // Unlike the 37 group, no full-span check is made here before calling
                        // ClampUpperBound.
                        if (!ClampUpperBound(startColumn, columnDelta, ref first, ref last, 255))
                        {
                            if (!firstRelative)
                            {
                                data[position + 5] = (byte)first;
                            }
                            else if (first <= wrapColumn)
                            {
                                data[position + 5] = (byte)(255 - wrapColumn + first + 1);
                            }
                            else
                            {
                                data[position + 5] = (byte)(first - wrapColumn);
                            }

                            // The last column is encoded back the same way as the first, each
                            // according to its own flag.
                            if (!lastRelative)
                            {
                                data[position + 7] = (byte)last;
                            }
                            else if (last <= wrapColumn)
                            {
                                data[position + 7] = (byte)(255 - wrapColumn + last + 1);
                            }
                            else
                            {
                                data[position + 7] = (byte)(last - wrapColumn);
                            }
                        }
                        else
                        {
                            // Subtracting 2 gives 43, 75 or 107, which also advance 9.
                            data[position] -= 2;
                        }
                    }
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // A UInt16 at offset 1 selects the sheet; the column follows at offset 5.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // Only tokens whose index resolves to the same value as sheet.lqs() are
                    // patched, whatever adjustColumns holds.
                    if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
                    {
                        first = data[position + 5];
                        if (!AdvanceWithinRange(startColumn, columnDelta, ref first, 255))
                        {
                            data[position + 5] = (byte)first;
                        }
                        else
                        {
                            // Adding 2 gives 60, 92 or 124, which also advance 7.
                            data[position] += 2;
                        }
                    }
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
                    {
                        first = data[position + 7];
                        last = data[position + 9];
                        // As in the 37 group, an exact 0 to 255 span is left untouched.
                        if (first != 0 || last != 255)
                        {
                            if (!ClampUpperBound(startColumn, columnDelta, ref first, ref last, 255))
                            {
                                data[position + 7] = (byte)first;
                                data[position + 9] = (byte)last;
                            }
                            else
                            {
                                // Adding 2 gives 61, 93 or 125, which also advance 11.
                                data[position] += 2;
                            }
                        }
                    }
                    position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    // An opcode absent from the table has no known length, so scanning stops
                    // rather than guess where the next token begins.
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the text of the first opcode-23 token via StringDecoder.algp, or null when there is
    /// none or an unlisted opcode stops the walk first; data is only read.
    /// </summary>
    internal static string ReadString(byte[] data, int position)
    {
        // Without the -1 marker the walk runs to the end of the array rather than to a
        // caller-given end.
        int end = data.Length;
        byte opcode, attrType;
        int length;
        bool compressed;

        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        while (position < end)
        {
            // The skip lengths here must stay in step with PatchRecord's; they differ only in that
            // no bytes are changed.
            opcode = data[position];
            switch (opcode)
            {
                case 1:
                    position += 5;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    position++;
                    break;
                case 23:
                    length = data[position + 1];
                    // A zero flag byte means one byte per character, the same reading PatchRecord
                    // uses when skipping this token.
                    compressed = data[position + 2] == 0;
                    // Text starts after the opcode, length and flag bytes; the length byte counts
                    // characters, not bytes.
                    return StringDecoder.algp(data, position + 3, compressed, length);
                case 25:
                    attrType = data[position + 1];
                    if (attrType == 4)
                    {
                        position += BitConverter.ToUInt16(data, position + 4) + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    // Patchable cases in PatchRecord are plain skips here, with the same lengths.
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    position += 9;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    // An unknown opcode ends the search with no string, like PatchRecord's early
                    // return.
                    return null;
            }
        }
        // Reached when the range holds no opcode-23 token, including an empty range where position
        // already equals end.
        return null;
    }
}
