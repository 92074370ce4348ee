/*
 * Walks a byte array of variable-length records from position up to end. It steps over each record
 * by a size set by its leading code byte, and it stops at the first code it does not recognise.
 * Two groups of codes resolve a cell by row and column, either in the current workbook or in a
 * sheet picked through the row collection, and call UpdateFrom on that cell with the starting
 * cell. Two other groups look up an entry in rows.src() and walk that entry's own bytes
 * recursively with the same cell. A shared set of the entry indexes on the current recursion path
 * keeps a self-referring entry from recursing forever.
 */
using System;
using System.Collections.Generic;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Each top-level walk starts with its own empty set of entries being visited.
    /// </summary>
    internal static void WalkRecords(byte[] data, int position, int end, Cell3 cell)
    {
        WalkRecords(data, position, end, cell, new HashSet<int>());
    }

    /// <summary>
    /// True only when all count bytes from position lie inside data. A negative position or a run
    /// past the end gives false, and callers then return instead of reading out of range.
    /// </summary>
    private static bool HasBytes(byte[] data, int position, int count)
    {
        return position >= 0 && position + count <= data.Length;
    }

    private static void WalkRecords(byte[] data, int position, int end, Cell3 cell, HashSet<int> visiting)
    {
        int index = 0;
        int row;
        int column;
        Cell3 target = null;

        // A position of -1 means data is length-prefixed: the first two bytes hold the body length
        // and the body starts at offset 2, so a prefix of 10 gives the range 2 to 12. In that case
        // the end passed in is ignored, and data shorter than two bytes is not walked at all.
        if (position == -1)
        {
            if (!HasBytes(data, 0, 2))
            {
                return;
            }
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        // Clamping end keeps the loop from reading a code byte past the array when the stated
        // length is larger than the data.
        if (end > data.Length)
        {
            end = data.Length;
        }

        Workbook2 workbook = cell.tpj();
        RowCollection rows = workbook.afpv();

        // Each pass reads one code byte and advances position by that record's size; a size that
        // jumps past end simply ends the loop.
        while (position < end)
        {
            byte code = data[position];
            switch (code)
            {
                case 1:
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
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
                    // These codes are a single byte with no payload.
                    position++;
                    break;

                case 23:
                {
                    if (!HasBytes(data, position, 3))
                    {
                        return;
                    }
                    // Byte 1 is a character count and byte 2 a flag; a nonzero flag means two
                    // bytes per character, so a count of 5 advances 13 bytes with the flag set and
                    // 8 without.
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += length * 2 + 3;
                    }
                    else
                    {
                        position += length + 3;
                    }
                    break;
                }

                case 25:
                {
                    if (!HasBytes(data, position, 2))
                    {
                        return;
                    }
                    byte attribute = data[position + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        if (!HasBytes(data, position, 4))
                        {
                            return;
                        }
                        // For example, a count of 3 advances 12 bytes.
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }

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
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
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
                    if (!HasBytes(data, position, 3))
                    {
                        return;
                    }
                    // The stored value is 1-based, so 1 selects entry 0; a stored 0 gives -1 and
                    // fails the range check, and the record is still skipped by 5 bytes.
                    index = BitConverter.ToUInt16(data, position + 1) - 1;
                    if (index < rows.src().Count && index >= 0)
                    {
                        AreaReference name = rows.src().qfm(index);
                        // Add fails when the entry is already on the current recursion path, which
                        // stops a self-referring entry from looping. The entry's bytes are walked
                        // with position -1, so they carry their own length prefix.
                        if (name.zhz() != null && visiting.Add(index))
                        {
                            WalkRecords(name.zhz(), -1, -1, cell, visiting);
                            // Removing the index after the call limits the guard to the current
                            // path, so the same entry may be walked again from a later record.
                            visiting.Remove(index);
                        }
                    }
                    position += 5;
                    break;

                case 36:
                case 68:
                case 100:
                    if (!HasBytes(data, position, 4))
                    {
                        return;
                    }
                    // Row is a 16-bit value at offset 1 and column a single byte at offset 3; an
                    // address with no cell gives null and is passed over.
                    row = BitConverter.ToUInt16(data, position + 1);
                    column = data[position + 3];
                    target = workbook.afoi(row, column);
                    if (target != null)
                    {
                        target.UpdateFrom(cell);
                    }
                    position += 5;
                    break;

                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 60:
                case 72:
                case 92:
                case 104:
                case 124:
                    position += 7;
                    break;

                case 57:
                case 89:
                case 121:
                    if (!HasBytes(data, position, 5))
                    {
                        return;
                    }
                    index = BitConverter.ToUInt16(data, position + 1);
                    // The 1-based entry index at offset 3 is followed only when the 16-bit value
                    // at offset 1 maps through lwg to rows.ssc(). Otherwise the 7-byte record is
                    // just skipped.
                    if (rows.srz().lwg(index) == rows.ssc())
                    {
                        index = BitConverter.ToUInt16(data, position + 3) - 1;
                        if (index < rows.src().Count && index >= 0)
                        {
                            AreaReference externalName = rows.src().qfm(index);
                            if (externalName.zhz() != null && visiting.Add(index))
                            {
                                WalkRecords(externalName.zhz(), -1, -1, cell, visiting);
                                visiting.Remove(index);
                            }
                        }
                    }
                    position += 7;
                    break;

                case 58:
                case 90:
                case 122:
                    if (!HasBytes(data, position, 6))
                    {
                        return;
                    }
                    index = BitConverter.ToUInt16(data, position + 1);
                    // lwf turns the value at offset 1 into an index into rows, and a result
                    // outside 0 to Count-1 skips the lookup. Row and column sit at offsets 3 and
                    // 5, and the cell is found in that sheet rather than in workbook.
                    index = rows.srz().lwf(index);
                    if (index >= 0 && index < rows.Count)
                    {
                        row = BitConverter.ToUInt16(data, position + 3);
                        column = data[position + 5];
                        target = rows.sru(index).lfm().afoi(row, column);
                        if (target != null)
                        {
                            target.UpdateFrom(cell);
                        }
                    }
                    position += 7;
                    break;

                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 11;
                    break;

                // An unknown code has no known size, so the walk stops rather than misreading the
                // rest of the data.
                default:
                    return;
            }
        }
    }
}
