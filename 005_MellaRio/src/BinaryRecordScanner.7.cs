/*
 * Rewrites row numbers in place inside an encoded token stream when rows at or after startRow move
 * by rowDelta. PatchCode walks the bytes from position to end. At each step it reads a one-byte
 * type and skips a fixed or computed number of bytes for it, editing only the types that carry
 * rows. For some types, a true result from StepInRange, ClipRangeWithStep or AdvanceBounds changes
 * the type byte itself instead of the row fields. The walk relies on every size being exact, since
 * a wrong step would read later operand bytes as types.
 */
using System;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// A position of -1 means the whole stream, whose length is its two-byte prefix; otherwise the
    /// caller gives the span from position up to end. isSameSheet gates the plain row types, while
    /// the types that carry a sheet index decide through sheet instead. oldBaseRow and newBaseRow
    /// are used only to decode and re-encode relative rows.
    /// </summary>
    internal static void PatchCode(SheetModel sheet, bool isSameSheet, int startRow, int rowDelta, int oldBaseRow, int newBaseRow, int position, int end, ref byte[] tokens)
    {
        // Rows are held as int so that row + rowDelta can pass 65535 and be clamped before being
        // written back as a ushort.
        int row;
        int lastRow;
        int sheetIndex;
        byte strLength;
        bool rowRelative;
        bool firstRelative;
        bool lastRelative;
        byte tokenType;
        byte attrType;
        ushort choiceCount;

        if (position == -1)
        {
            // With -1 the walk starts after the two-byte length prefix; a prefix of 20 gives end
            // 22, so bytes 2 to 21 are walked.
            position = 2;
            end = position + BitConverter.ToUInt16(tokens, 0);
        }

        // Every case must move position forward, and the loop stops once position reaches or
        // passes end.
        while (position < end)
        {
            tokenType = tokens[position];
            switch (tokenType)
            {
                case 1:
                    // The row at position+1 is shifted only when it is at or past startRow. With
                    // startRow 50 and rowDelta 3, row 100 becomes 103 and row 49 is left alone,
                    // while 65534 plus 5 is held at 65535. The token is 5 bytes either way.
                    if (isSameSheet)
                    {
                        row = BitConverter.ToUInt16(tokens, position + 1);
                        if (row >= startRow)
                        {
                            row += rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, position + 1, 2);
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
                    // These types are a single byte with no operands.
                    position++;
                    break;
                case 23:
                    // The length byte counts characters, and the next byte picks one or two bytes
                    // per character. Length 4 with that byte set gives a step of 4*2+3 = 11; with
                    // it clear the step is 7.
                    strLength = tokens[position + 1];
                    if (tokens[position + 2] != 0)
                    {
                        position += (ushort)(strLength * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(strLength + 3);
                    }
                    break;
                case 25:
                    attrType = tokens[position + 1];
                    if (attrType == 4)
                    {
                        // Attribute type 4 carries a count followed by count + 1 two-byte offsets,
                        // so the step is 2 * count + 6; with 3 it is 12 bytes.
                        choiceCount = BitConverter.ToUInt16(tokens, position + 2);
                        position += 2 * choiceCount + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                // The types from here through 61/93/125 carry no row that is moved here and are
                // only stepped over by their fixed sizes.
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 31:
                case 43:
                case 75:
                case 107:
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
                case 42:
                case 67:
                case 74:
                case 99:
                case 106:
                    position += 5;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 60:
                case 72:
                case 89:
                case 92:
                case 104:
                case 121:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                case 36:
                case 68:
                case 100:
                    // The row is touched only when TestBit7 is true for the byte at position+4. If
                    // StepInRange returns true, the row bytes stay as they are and the type is
                    // raised by 6, so 36 becomes 42. The walk also steps over that type by 5
                    // bytes, so the stream stays aligned. Otherwise the updated row is written
                    // back.
                    if (isSameSheet && TestBit7(tokens[position + 4]))
                    {
                        row = BitConverter.ToUInt16(tokens, position + 1);
                        if (StepInRange(startRow, rowDelta, ref row, 65535))
                        {
                            tokens[position] = (byte)(tokens[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    if (isSameSheet)
                    {
                        row = BitConverter.ToUInt16(tokens, position + 1);
                        lastRow = BitConverter.ToUInt16(tokens, position + 3);
                        // Both rows are passed along with their flag bytes at position+6 and
                        // position+8. On true the type gets the +6 form, so 37 becomes 43, which
                        // has the same 9-byte size. On false both rows are written back.
                        if (ClipRangeWithStep(startRow, rowDelta, ref row, tokens[position + 6], ref lastRow, tokens[position + 8], 65535))
                        {
                            tokens[position] = (byte)(tokens[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, position + 1, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, position + 3, 2);
                        }
                    }
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    if (isSameSheet)
                    {
                        // When TestBit7 holds for position+4, the stored value is a signed offset
                        // from oldBaseRow, so an offset of -2 with oldBaseRow 10 gives row 8.
                        rowRelative = TestBit7(tokens[position + 4]);
                        if (rowRelative)
                        {
                            row = BitConverter.ToInt16(tokens, position + 1) + oldBaseRow;
                        }
                        else
                        {
                            row = BitConverter.ToUInt16(tokens, position + 1);
                        }
                        if (StepInRange(startRow, rowDelta, ref row, 65535))
                        {
                            // Lowering the type by 2, so 44 becomes 42, keeps the 5-byte size and
                            // the walk stays aligned.
                            tokens[position] = (byte)(tokens[position] - 2);
                        }
                        else if (rowRelative)
                        {
                            // The shifted row is re-encoded against the new base, so row 11 with
                            // newBaseRow 12 is stored as -1.
                            Array.Copy(BitConverter.GetBytes((short)(row - newBaseRow)), 0, tokens, position + 1, 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    if (isSameSheet)
                    {
                        // Each end of the pair has its own flag, so one end can be relative and
                        // the other absolute, and each end is decoded and re-encoded separately.
                        firstRelative = TestBit7(tokens[position + 6]);
                        lastRelative = TestBit7(tokens[position + 8]);
                        if (firstRelative)
                        {
                            row = BitConverter.ToInt16(tokens, position + 1) + oldBaseRow;
                        }
                        else
                        {
                            row = BitConverter.ToUInt16(tokens, position + 1);
                        }
                        if (lastRelative)
                        {
                            lastRow = BitConverter.ToInt16(tokens, position + 3) + oldBaseRow;
                        }
                        else
                        {
                            lastRow = BitConverter.ToUInt16(tokens, position + 3);
                        }
                        if (AdvanceBounds(startRow, rowDelta, ref row, ref lastRow, 65535))
                        {
                            // 45 becomes 43, which has the same 9-byte size.
                            tokens[position] = (byte)(tokens[position] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(row - newBaseRow)), 0, tokens, position + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, position + 1, 2);
                            }
                            if (lastRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(lastRow - newBaseRow)), 0, tokens, position + 3, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, position + 3, 2);
                            }
                        }
                    }
                    position += 9;
                    break;
                case 58:
                case 90:
                case 122:
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    // isSameSheet is not consulted here. The row is patched only when lyk of the
                    // index at position+1 equals sheet.ljz() and TestBit7 holds for position+6.
                    // The row sits at position+3, after the index. Raising the type by 2, so 58
                    // becomes 60, keeps the 7-byte size.
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz() && TestBit7(tokens[position + 6]))
                    {
                        row = BitConverter.ToUInt16(tokens, position + 3);
                        if (StepInRange(startRow, rowDelta, ref row, 65535))
                        {
                            tokens[position] = (byte)(tokens[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, position + 3, 2);
                        }
                    }
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    // The same sheet test applies but without a flag check. The rows at position+3
                    // and position+5 use flag bytes at position+8 and position+10. 59 becomes 61,
                    // which is still 11 bytes.
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
                    {
                        row = BitConverter.ToUInt16(tokens, position + 3);
                        lastRow = BitConverter.ToUInt16(tokens, position + 5);
                        if (ClipRangeWithStep(startRow, rowDelta, ref row, tokens[position + 8], ref lastRow, tokens[position + 10], 65535))
                        {
                            tokens[position] = (byte)(tokens[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, position + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, position + 5, 2);
                        }
                    }
                    position += 11;
                    break;
                default:
                    // An unknown type ends the walk at once and leaves every later byte unchanged,
                    // since no size is known for it here.
                    return;
            }
        }
    }
}
