/*
 * Walks a length-prefixed byte buffer one token at a time, moving the index by a step fixed for
 * each token value or computed from a length inside the token. For some token values it looks up a
 * referenced cell and calls trl with bookData on it, or walks a referenced name's own buffer.
 * ParseName runs that nested walk through ParseRecords and uses a per-thread set so a name already
 * being walked higher on the same stack is skipped, which makes cyclic references end. A token
 * value with no case stops the walk.
 */
using System;
using System.Collections.Generic;

internal partial class RecordScanner {
    /// <summary>
    /// ThreadStatic gives each thread its own set, which starts as null on every thread, so it is
    /// created lazily below.
    /// </summary>
    [ThreadStatic]
    private static HashSet<CellRecord2> activeNames;

    private static void ParseName(CellRecord2 name, Cell2 bookData) {
        if (activeNames == null)
        {
            activeNames = new HashSet<CellRecord2>();
        }
        // Add returns false when the name is already in the set, which means it is being walked
        // further up this thread's stack; returning here stops a chain such as A to B to A from
        // recursing forever.
        if (!activeNames.Add(name))
        {
            return;
        }
        try
        {
            // Passing -1 as start makes ParseRecords take the range from the name buffer's own
            // 4-byte length prefix.
            ParseRecords(name.zkf(), -1, -1, bookData);
        }
        finally
        {
            // Removing in finally lets the same name be walked again later in a sibling branch,
            // and keeps it from staying in the set if the walk throws.
            activeNames.Remove(name);
        }
    }

    internal static void ParseRecords(byte[] buffer, int start, int end, Cell2 bookData) {
        int index = start;
        // With start -1 the first four bytes hold the body length; for a prefix of 10, index
        // becomes 4 and end becomes 14, so bytes 4 to 13 are walked.
        if (index == -1)
        {
            index = 4;
            end = index + BitConverter.ToInt32(buffer, 0);
        }

        BlockTable table = bookData.trq();
        WorkbookContext2 context = table.Settings();
        int item;
        int row;
        int column;
        Cell2 cell;
        while (index < end)
        {
            byte token = buffer[index];
            switch (token)
            {
                case 1:
                case 2:
                    index += 7;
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
                    index++;
                    break;
                case 23:
                {
                    // The step is the token byte, two length bytes and two bytes per unit of
                    // length; a length of 5 gives 1 + 2 + 10 = 13.
                    int length = BitConverter.ToUInt16(buffer, index + 1);
                    index += length * 2 + 3;
                    break;
                }
                case 25:
                {
                    byte kind = buffer[index + 1];
                    // Kind 4 carries a size; size 3 gives 2 * 3 + 6 = 12 bytes, while any other
                    // kind takes a fixed 4 bytes.
                    if (kind == 4)
                    {
                        ushort size = BitConverter.ToUInt16(buffer, index + 2);
                        index += 2 * size + 6;
                    }
                    else
                    {
                        index += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    index += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    index += 3;
                    break;
                case 31:
                    index += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    index += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    index += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    // The stored value is one-based, so 0 becomes -1 and fails the range check,
                    // and the name is not followed.
                    item = BitConverter.ToUInt16(buffer, index + 1) - 1;
                    if (item < context.sth().Count && item >= 0)
                    {
                        CellRecord2 name = context.sth().qhr(item);
                        if (name.zkf() != null)
                        {
                            ParseName(name, bookData);
                        }
                    }
                    index += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    // A 4-byte row at offset 1 and a column decoded at offset 5 fill the 7-byte
                    // step taken below.
                    row = BitConverter.ToInt32(buffer, index + 1);
                    column = ValueCodec.anue(buffer, index + 5);
                    cell = table.afqo(row, column);
                    if (cell != null)
                    {
                        cell.trl(bookData);
                    }
                    index += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    index += 13;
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
                    index += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    index += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    index += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    index += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    index += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    index += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    item = BitConverter.ToUInt16(buffer, index + 1);
                    // The second number is followed only when lyl of the first equals suj();
                    // either way the token is 7 bytes long.
                    if (context.suf().lyl(item) == context.suj())
                    {
                        item = BitConverter.ToUInt16(buffer, index + 3) - 1;
                        if (item < context.sth().Count && item >= 0)
                        {
                            CellRecord2 name = context.sth().qhr(item);
                            if (name.zkf() != null)
                            {
                                ParseName(name, bookData);
                            }
                        }
                    }
                    index += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    item = BitConverter.ToUInt16(buffer, index + 1);
                    // lyk maps the stored number to an index, and that index is checked against
                    // context.Count before stx is called.
                    item = context.suf().lyk(item);
                    if (item >= 0 && item < context.Count)
                    {
                        row = BitConverter.ToInt32(buffer, index + 3);
                        column = ValueCodec.anue(buffer, index + 7);
                        cell = context.stx(item).lhr().afqo(row, column);
                        if (cell != null)
                        {
                            cell.trl(bookData);
                        }
                    }
                    index += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    index += 15;
                    break;
                case 60:
                case 92:
                case 124:
                    index += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    index += 15;
                    break;
                // A token value with no case ends the whole walk at once, leaving the rest of the
                // range unread.
                default:
                    return;
            }
        }
    }
}
