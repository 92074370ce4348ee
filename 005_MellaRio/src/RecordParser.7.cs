/*
 * Walks a buffer of formula-style tokens from position to end, reading each token's leading byte
 * to find how far to step and, for tokens that carry row numbers, rewriting those rows in place
 * when adjust is set. Most tokens are skipped by a fixed size; a few take their size from length
 * or count bytes inside the token. Row-bearing tokens pass their rows to helper methods; when a
 * helper returns true, the token byte itself is changed, and otherwise the updated rows are
 * written back into the same bytes. Tokens marked relative are turned into absolute rows with
 * baseRow and stored again relative to newBaseRow. The walk returns at the first token byte it
 * does not recognise.
 */
using System;

internal partial class RecordParser
{
    /// <summary>
    /// firstIndex and shift give the row threshold and offset passed to every row check; context is
    /// used only by the two token groups that carry a reference index, to compare it with the
    /// current sheet.
    /// </summary>
    internal static void RewriteInstructions(Worksheet2 context, bool adjust, int firstIndex, int shift, int baseRow, int newBaseRow, int position, int end, ref byte[] data)
    {
        // A position of -1 means the buffer begins with a 16-bit token length, so tokens start at
        // byte 2 and end at 2 plus that length; otherwise the caller's position and end are used
        // unchanged.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        while (position < end)
        {
            // The whole byte is matched, so each group below lists all the token codes that share
            // one size and one handling.
            byte token = data[position];
            switch (token)
            {
                case 0x01:
                {
                    if (adjust)
                    {
                        // The row is read from the two bytes right after the token byte.
                        int row = BitConverter.ToUInt16(data, position + 1);
                        if (row >= firstIndex)
                        {
                            row += shift;
                            // Rows are clamped instead of wrapped, e.g. row 65534 with shift 5
                            // gives 65539, which is stored as 65535; row 10 with firstIndex 5 and
                            // shift 3 becomes 13.
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                        }
                    }
                    // The token is 5 bytes long even though only bytes 1 and 2 are rewritten.
                    position += 5;
                    break;
                }
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    // One-byte tokens with no payload.
                    position++;
                    break;
                case 0x17:
                {
                    // With length 5, a nonzero flag byte steps 5*2+3 = 13 bytes and a zero flag
                    // steps 5+3 = 8 bytes.
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                }
                case 0x19:
                {
                    byte attrType = data[position + 1];
                    // Attribute type 4 carries a 16-bit count that extends the token by count + 1
                    // two-byte offsets beyond the base 4; every other attribute type is a fixed 4
                    // bytes.
                    if (attrType == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, position + 2);
                        position += 2 * skip + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }
                // From here, most groups list codes 0x20 and 0x40 apart that share the same size.
                case 0x1C: case 0x1D:
                    position += 2;
                    break;
                case 0x1E:
                case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    position += 3;
                    break;
                case 0x1F:
                case 0x2B: case 0x4B: case 0x6B:
                    position += 9;
                    break;
                case 0x20: case 0x40: case 0x60:
                    position += 8;
                    break;
                case 0x22: case 0x42: case 0x62:
                    position += 4;
                    break;
                case 0x23: case 0x43: case 0x63:
                case 0x2A: case 0x4A: case 0x6A:
                    position += 5;
                    break;
                case 0x24: case 0x44: case 0x64:
                {
                    // The non-short-circuit & means IsHighBitSet is evaluated even when adjust is
                    // false; only the bit in byte 4 decides whether this row is touched.
                    if (adjust & IsHighBitSet(data[position + 4]))
                    {
                        int row = BitConverter.ToUInt16(data, position + 1);
                        // On true the row bytes are left as they were and the token code is raised
                        // by 6; on false the row, which the helper may have changed through ref,
                        // is written back.
                        if (AdvanceWithinLimit(firstIndex, shift, ref row, 65535))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;
                }
                case 0x25: case 0x45: case 0x65:
                {
                    if (adjust)
                    {
                        int firstRow = BitConverter.ToUInt16(data, position + 1);
                        int lastRow = BitConverter.ToUInt16(data, position + 3);
                        // Both rows are checked together, with bytes 6 and 8 of the token passed
                        // to the helper beside them; a true result again raises the token code by
                        // 6 instead of writing rows.
                        if (ScanCursorRuns(firstIndex, shift, ref firstRow, data[position + 6], ref lastRow, data[position + 8], 65535))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, position + 1, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
                        }
                    }
                    position += 9;
                    break;
                }
                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                case 0x39: case 0x59: case 0x79:
                case 0x3C: case 0x5C: case 0x7C:
                    position += 7;
                    break;
                case 0x2C: case 0x4C: case 0x6C:
                {
                    if (adjust)
                    {
                        // A relative row is signed and offset from baseRow, e.g. stored -2 with
                        // baseRow 10 gives row 8; written back with newBaseRow 12, it becomes -4.
                        bool relative = IsHighBitSet(data[position + 4]);
                        int row = relative
                            ? BitConverter.ToInt16(data, position + 1) + baseRow
                            : BitConverter.ToUInt16(data, position + 1);
                        if (AdvanceWithinLimit(firstIndex, shift, ref row, 65535))
                        {
                            // Unlike the 0x24 group, a true result here lowers the token code by
                            // 2.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else if (relative)
                        {
                            // Relative rows are re-based on newBaseRow so the stored offset points
                            // to the same absolute row after any update by the helper.
                            Array.Copy(BitConverter.GetBytes((short)(row - newBaseRow)), 0, data, position + 1, 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;
                }
                case 0x2D: case 0x4D: case 0x6D:
                {
                    if (adjust)
                    {
                        // Each end of the range has its own relative bit, so one end may be signed
                        // and the other absolute.
                        bool firstRelative = IsHighBitSet(data[position + 6]);
                        bool lastRelative = IsHighBitSet(data[position + 8]);
                        int firstRow = firstRelative
                            ? BitConverter.ToInt16(data, position + 1) + baseRow
                            : BitConverter.ToUInt16(data, position + 1);
                        int lastRow = lastRelative
                            ? BitConverter.ToInt16(data, position + 3) + baseRow
                            : BitConverter.ToUInt16(data, position + 3);
                        // Both absolute rows go to the helper together; on false each end is
                        // written back in the form it had on input.
                        if (CompareCursorRange(firstIndex, shift, ref firstRow, ref lastRow, 65535))
                        {
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(firstRow - newBaseRow)), 0, data, position + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, position + 1, 2);
                            }
                            if (lastRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(lastRow - newBaseRow)), 0, data, position + 3, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
                            }
                        }
                    }
                    position += 9;
                    break;
                }
                case 0x3A: case 0x5A: case 0x7A:
                {
                    int refIndex = BitConverter.ToUInt16(data, position + 1);
                    // Bytes 1 and 2 hold a reference index, so the row sits at byte 3; it is only
                    // rewritten when the index resolves to the context's sheet and the bit in byte
                    // 6 is set.
                    if (context.GetWorkbook().GetExternSheets().ResolveSheetIndex(refIndex) == context.GetSheetIndex()
                        && IsHighBitSet(data[position + 6]))
                    {
                        int row = BitConverter.ToUInt16(data, position + 3);
                        if (AdvanceWithinLimit(firstIndex, shift, ref row, 65535))
                        {
                            // A true result raises the token code by 2 and leaves the stored row
                            // alone.
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
                        }
                    }
                    position += 7;
                    break;
                }
                case 0x3B: case 0x5B: case 0x7B:
                {
                    int refIndex = BitConverter.ToUInt16(data, position + 1);
                    // This range group checks only the sheet match; bytes 8 and 10 are handed to
                    // the helper with the two rows.
                    if (context.GetWorkbook().GetExternSheets().ResolveSheetIndex(refIndex) == context.GetSheetIndex())
                    {
                        int firstRow = BitConverter.ToUInt16(data, position + 3);
                        int lastRow = BitConverter.ToUInt16(data, position + 5);
                        if (ScanCursorRuns(firstIndex, shift, ref firstRow, data[position + 8], ref lastRow, data[position + 10], 65535))
                        {
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, position + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 5, 2);
                        }
                    }
                    position += 11;
                    break;
                }
                case 0x3D: case 0x5D: case 0x7D:
                    // 11-byte tokens in this group are skipped without any row rewrite.
                    position += 11;
                    break;
                default:
                    // An unknown token code ends the walk at once, leaving any later bytes
                    // untouched.
                    return;
            }
        }
    }
}
