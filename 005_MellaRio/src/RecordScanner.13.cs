/*
 * Walks a packed token stream byte by byte, where the first byte of each token selects how many
 * bytes it spans. CollectReferencedRanges turns cell and area tokens into a list of Observer
 * ranges. RemapNameIndexes rewrites the name indexes held in name tokens, in place, using a map
 * from old to new indexes. Both take either an explicit window from position up to end, or a
 * position of -1, which means the buffer begins with a 32-bit length and the tokens follow it.
 * Both stop at the first type byte they do not recognize, so their per-token sizes must stay in
 * step with each other and with whatever writes the stream.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns an ArrayList of Observer objects, one per recognized cell or area token, in stream
    /// order. Tokens that carry an extern index are resolved to a sheet through context, while
    /// plain ones use the sheet argument.
    /// </summary>
    internal static ArrayList CollectReferencedRanges(byte[] data, int position, int end, WorkbookContext2 context, BlockTable sheet)
    {
        // A position of -1 takes the window from the buffer itself: a leading Int32 of 20 puts the
        // tokens at bytes 4 through 23, so end becomes 24.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }
        ArrayList ranges = new ArrayList();
        // Holds the result of the latest extern lookup; each extern token overwrites it before
        // using it.
        int sheetIndex = 0;
        // Each case must advance by the full size of its token, type byte included, or every later
        // token would be read from the wrong offset.
        while (position < end)
        {
            switch (data[position])
            {
                // Types 1 and 2 span 7 bytes and add nothing to the list.
                case 1:
                case 2:
                    position += 7;
                    break;
                // Types 3 through 22 consist of the type byte alone.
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
                    {
                        // A 16-bit count of two-byte units follows the type byte, so a length of 5
                        // gives 1 + 2 + 10 = 13 bytes.
                        int length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 25:
                    {
                        byte attribute = data[position + 1];
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        if (attribute == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, position + 2);
                            position += count * 2 + 6;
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
                    position += 15;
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
                    {
                        // Single cell: a 4-byte row at +1 and a 2-byte column at +5, recorded as a
                        // 1 by 1 range on the given sheet.
                        int row = BitConverter.ToInt32(data, position + 1);
                        int column = ValueCodec.anue(data, position + 5);
                        ranges.Add(new Observer(row, column, 1, 1, sheet));
                        position += 7;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                    {
                        // Area: rows at +1 and +5, columns at +9 and +11. Sizes are inclusive, so
                        // rows 2 to 5 with columns 0 to 0 give a range 4 rows high and 1 column
                        // wide.
                        int firstRow = BitConverter.ToInt32(data, position + 1);
                        int lastRow = BitConverter.ToInt32(data, position + 5);
                        int firstColumn = ValueCodec.anue(data, position + 9);
                        int lastColumn = ValueCodec.anue(data, position + 11);
                        ranges.Add(new Observer(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, sheet));
                        position += 13;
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
                    position += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        // Same cell layout, shifted by a 2-byte extern index at +1. When lyj
                        // returns -1 for that index, no entry is added, but all 9 bytes are still
                        // skipped.
                        int externIndex = BitConverter.ToUInt16(data, position + 1);
                        sheetIndex = context.suf().lyj(context, externIndex);
                        if (sheetIndex != -1)
                        {
                            int row = BitConverter.ToInt32(data, position + 3);
                            int column = ValueCodec.anue(data, position + 7);
                            // The sheet comes from context.stx(sheetIndex).lhr() rather than from
                            // the sheet argument.
                            ranges.Add(new Observer(row, column, 1, 1, context.stx(sheetIndex).lhr()));
                        }
                        position += 9;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        // Area with an extern index: rows at +3 and +7 and columns at +11 and +13,
                        // 15 bytes in all. It is skipped without an entry when the lookup gives
                        // -1.
                        int externIndex = BitConverter.ToUInt16(data, position + 1);
                        sheetIndex = context.suf().lyj(context, externIndex);
                        if (sheetIndex != -1)
                        {
                            int firstRow = BitConverter.ToInt32(data, position + 3);
                            int lastRow = BitConverter.ToInt32(data, position + 7);
                            int firstColumn = ValueCodec.anue(data, position + 11);
                            int lastColumn = ValueCodec.anue(data, position + 13);
                            ranges.Add(new Observer(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, context.stx(sheetIndex).lhr()));
                        }
                        position += 15;
                        break;
                    }
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;
                // An unknown type byte has no known size, so scanning stops and the ranges found
                // so far are returned.
                default:
                    return ranges;
            }
        }
        return ranges;
    }

    /// <summary>
    /// Rewrites, inside data itself, each name index in the window that nameMap maps from its
    /// zero-based value to a different non-negative index. Map keys must be boxed ints for the
    /// lookup to match, and values must be boxed ints for the cast to succeed.
    /// </summary>
    internal static void RemapNameIndexes(byte[] data, int position, int end, Hashtable nameMap, WorkbookContext2 context)
    {
        // With nothing to remap, the stream is not walked at all, and the length prefix is never
        // read.
        if (nameMap == null || nameMap.Count == 0)
        {
            return;
        }
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }
        // Token sizes here match CollectReferencedRanges; cases with equal sizes are merged.
        while (position < end)
        {
            switch (data[position])
            {
                case 1:
                case 2:
                    position += 7;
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
                    {
                        int length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 25:
                    {
                        byte attribute = data[position + 1];
                        // Attribute tokens use the same two layouts as in CollectReferencedRanges.
                        if (attribute == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, position + 2);
                            position += count * 2 + 6;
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
                    position += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    {
                        // Stored indexes are one-based: a stored 3 looks up key 2, and a mapping
                        // from 2 to 5 writes 6 back over the same two bytes.
                        int oldIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        if (nameMap[oldIndex] != null)
                        {
                            int newIndex = (int)nameMap[oldIndex];
                            // An unchanged or negative target leaves the bytes as they are.
                            if (newIndex != oldIndex && newIndex >= 0)
                            {
                                // BitConverter writes in the same byte order that ToUInt16 reads,
                                // and exactly two bytes are overwritten, so the token keeps its
                                // 5-byte size.
                                Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, position + 1, 2);
                            }
                        }
                        position += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                    position += 7;
                    break;
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 13;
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
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    position += 7;
                    break;
                case 57:
                case 89:
                case 121:
                    {
                        // Here the extern index sits at +1 and the one-based name index at +3, in
                        // a 7-byte token.
                        int oldIndex = BitConverter.ToUInt16(data, position + 3) - 1;
                        int externIndex = BitConverter.ToUInt16(data, position + 1);
                        // The index is remapped only when lyl for the extern index equals
                        // context.suj(); any other extern reference keeps its name index.
                        if (nameMap[oldIndex] != null && context.suf().lyl(externIndex) == context.suj())
                        {
                            int newIndex = (int)nameMap[oldIndex];
                            if (newIndex != oldIndex && newIndex >= 0)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, position + 3, 2);
                            }
                        }
                        position += 7;
                        break;
                    }
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    position += 9;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 15;
                    break;
                // An unknown type ends the walk and leaves every later byte unchanged.
                default:
                    return;
            }
        }
    }
}
