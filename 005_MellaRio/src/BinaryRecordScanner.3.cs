/*
 * Walks a byte buffer of tokens, each starting with a one-byte code, and skips each token by that
 * code's fixed or encoded length. Cell-reference tokens look up a cell, either in the scanned
 * cell's own table or in another table reached through the context, and call trl on it with the
 * scanned cell. Name tokens recurse into that name record's own byte data, and a set of names
 * currently being expanded stops endless self-reference. An unknown code or a truncated operand
 * ends the scan of that buffer.
 */
using System;
using System.Collections.Generic;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Entry point that starts with no names open.
    /// </summary>
    internal static void ReadRecords(byte[] data, int position, int end, Cell2 cell)
    {
        ReadRecords(data, position, end, cell, new HashSet<int>());
    }

    /// <summary>
    /// openNames holds the name indexes on the current recursion path. Each index is added before
    /// descending and removed after, so a name reached through itself is skipped, while the same
    /// name used twice in a row is still read twice.
    /// </summary>
    private static void ReadRecords(byte[] data, int position, int end, Cell2 cell, HashSet<int> openNames)
    {
        // A position of -1 marks a length-prefixed buffer, and the passed end is ignored. For
        // example, a 10-byte buffer whose first two bytes read 6 scans from 2 up to 8.
        if (position == -1)
        {
            if (data.Length < 2)
            {
                return;
            }

            position = 2;
            end = position + System.BitConverter.ToUInt16(data, 0);
        }

        // Clamping end keeps the code-byte read in range. Tokens that read multi-byte operands
        // also check data.Length themselves.
        if (end > data.Length)
        {
            end = data.Length;
        }

        int index = 0;
        Cell2 target = null;
        BlockTable table = cell.trq();
        WorkbookContext2 context = table.Settings();
        while (position < end)
        {
            byte code = data[position];
            switch (code)
            {
                // Each case advances past the whole token, code byte included. Codes listed
                // together share one width.
                case 1:
                {
                    position += 5;
                    break;
                }

                // These codes carry no operand.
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
                {
                    position++;
                    break;
                }

                // Byte +1 is a character count and a nonzero byte +2 means two bytes per
                // character. For example, count 4 with the flag set skips 4*2+3 = 11 bytes.
                case 23:
                {
                    if (position + 3 > data.Length)
                    {
                        return;
                    }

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

                case 25:
                {
                    if (position + 4 > data.Length)
                    {
                        return;
                    }

                    byte option = data[position + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (option == 4)
                    {
                        // For example, a count of 2 skips 2*2+6 = 10 bytes.
                        ushort size = System.BitConverter.ToUInt16(data, position + 2);
                        position += size * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }

                    break;
                }

                case 28:
                case 29:
                {
                    position += 2;
                    break;
                }

                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                {
                    position += 3;
                    break;
                }

                case 32:
                case 64:
                case 96:
                {
                    position += 8;
                    break;
                }

                case 34:
                case 66:
                case 98:
                {
                    position += 4;
                    break;
                }

                // The stored name index is one-based, so a stored 0 becomes -1 and fails the range
                // check. The token is 5 bytes wide whether or not the name is followed.
                case 35:
                case 67:
                case 99:
                {
                    if (position + 3 > data.Length)
                    {
                        return;
                    }

                    index = System.BitConverter.ToUInt16(data, position + 1) - 1;
                    if (index < context.sth().Count && index >= 0 && openNames.Add(index))
                    {
                        CellRecord2 record = context.sth().qhr(index);
                        // A record with no byte data is skipped, but its index is still removed
                        // from the open set.
                        if (record.zkf() != null)
                        {
                            ReadRecords(record.zkf(), -1, -1, cell, openNames);
                        }

                        openNames.Remove(index);
                    }

                    position += 5;
                    break;
                }

                // Row is 16 bits at +1 and column one byte at +3, looked up in the scanned cell's
                // own table; a null lookup is skipped.
                case 36:
                case 68:
                case 100:
                {
                    if (position + 4 > data.Length)
                    {
                        return;
                    }

                    int row = System.BitConverter.ToUInt16(data, position + 1);
                    int column = data[position + 3];
                    target = table.afqo(row, column);
                    if (target != null)
                    {
                        target.trl(cell);
                    }

                    position += 5;
                    break;
                }

                // These codes skip 9 bytes without reading operands, as do the 7- and 5-byte
                // groups below.
                case 31:
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                {
                    position += 9;
                    break;
                }

                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                case 60:
                case 92:
                case 124:
                {
                    position += 7;
                    break;
                }

                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                {
                    position += 5;
                    break;
                }

                // The 16-bit value at +1 goes through suf().lyl, and only when that result equals
                // suj() is the value at +3 read as a one-based name index and followed like the
                // plain name token. The token is 7 bytes wide either way.
                case 57:
                case 89:
                case 121:
                {
                    if (position + 5 > data.Length)
                    {
                        return;
                    }

                    index = System.BitConverter.ToUInt16(data, position + 1);
                    if (context.suf().lyl(index) == context.suj())
                    {
                        index = System.BitConverter.ToUInt16(data, position + 3) - 1;
                        if (index < context.sth().Count && index >= 0 && openNames.Add(index))
                        {
                            CellRecord2 record = context.sth().qhr(index);
                            if (record.zkf() != null)
                            {
                                ReadRecords(record.zkf(), -1, -1, cell, openNames);
                            }

                            openNames.Remove(index);
                        }
                    }

                    position += 7;
                    break;
                }

                // The 16-bit value at +1 is mapped by suf().lyk to a table index and range-checked
                // against context.Count. Row at +3 and column at +5 are then looked up in that
                // table rather than the scanned cell's own.
                case 58:
                case 90:
                case 122:
                {
                    if (position + 6 > data.Length)
                    {
                        return;
                    }

                    index = System.BitConverter.ToUInt16(data, position + 1);
                    index = context.suf().lyk(index);
                    if (index >= 0 && index < context.Count)
                    {
                        int row = System.BitConverter.ToUInt16(data, position + 3);
                        int column = data[position + 5];
                        target = context.stx(index).lhr().afqo(row, column);
                        if (target != null)
                        {
                            target.trl(cell);
                        }
                    }

                    position += 7;
                    break;
                }

                // These codes skip 11 bytes.
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                {
                    position += 11;
                    break;
                }

                // An unlisted code has no known width, so the scan of this buffer stops. In a
                // nested call, the enclosing scan continues after its name token.
                default:
                    return;
            }
        }
    }
}
