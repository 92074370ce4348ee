/*
 * Scans a length-bounded stream of one-byte tokens and moves past each token by its fixed or
 * length-prefixed size. When a token refers to a cell, on this sheet or on another sheet found
 * through the external sheet table, the referenced cell is looked up and given the originating
 * cell through StorePayload. Named range tokens instead parse that range's own formula bytes,
 * recursing back into ParseStream. A thread-static set of the names currently being followed stops
 * a named range cycle from recursing without end.
 */
using System;
using System.Collections.Generic;

internal partial class BinaryDecoder
{
    // Named ranges whose formulas are being followed on this thread
    [ThreadStatic]
    private static HashSet<int> namedRangesInProgress;

    /// <summary>
    /// If the index is already in the set, this name is being followed further up the current
    /// chain, so the call returns. For example, if A's formula refers to B and B's refers back to
    /// A, the second visit to A stops there.
    /// </summary>
    private static void FollowNamedRange(RowCollection sheets, int index, Cell3 cell)
    {
        // A ThreadStatic field starts out null on each thread, so each thread creates its own set
        // the first time it needs one.
        if (namedRangesInProgress == null)
        {
            namedRangesInProgress = new HashSet<int>();
        }
        if (!namedRangesInProgress.Add(index))
        {
            return;
        }
        try
        {
            AreaReference name = sheets.GetNamedRanges().GetItem(index);
            if (name.GetFormulaBytes() != null)
            {
                // Passing -1 as the offset makes ParseStream read the length prefix at the start
                // of the formula bytes.
                ParseStream(name.GetFormulaBytes(), -1, -1, cell);
            }
        }
        finally
        {
            // Removing the index on exit blocks only the current chain, so two sibling references
            // to the same name are both followed.
            namedRangesInProgress.Remove(index);
        }
    }

    internal static void ParseStream(byte[] data, int offset, int end, Cell3 cell)
    {
        int position = offset;
        // With offset -1, the first four bytes give the token length. A stored length of 10 puts
        // the tokens at bytes 4 to 13 and sets end to 14.
        if (position == -1)
        {
            // The stream starts with its own length
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }

        Workbook2 workbook = cell.GetWorkbook();
        RowCollection sheets = workbook.GetSheets();

        while (position < end)
        {
            // Each step below adds the token's full size to position, including the token byte
            // itself.
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;

                case 23:
                {
                    // The 16-bit count at position+1 is a number of two-byte units, and the 3
                    // covers the token byte and the count. A count of 5 advances position by 13.
                    int length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;
                }

                case 25:
                {
                    byte attribute = data[position + 1];
                    // When the attribute byte is 4, it is followed by a 16-bit count of two-byte
                    // entries, so a count of 3 advances position by 12. Every other attribute is 4
                    // bytes long.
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

                case 30: case 33: case 65: case 97:
                    position += 3;
                    break;

                case 31:
                    position += 9;
                    break;

                // Codes that differ by 32 or 64, such as 32, 64 and 96, share one size.
                case 32: case 64: case 96:
                    position += 15;
                    break;

                case 34: case 66: case 98:
                    position += 4;
                    break;

                case 35: case 67: case 99:
                {
                    // Named range: follow its formula
                    int index = BitConverter.ToUInt16(data, position + 1) - 1;
                    // The stored index is one-based, so a stored zero becomes -1 and fails this
                    // check, as does any index past the named ranges list.
                    if (index < sheets.GetNamedRanges().Count && index >= 0)
                    {
                        FollowNamedRange(sheets, index, cell);
                    }
                    position += 5;
                    break;
                }

                case 36: case 68: case 100:
                {
                    // Cell reference on the same sheet
                    int row = BitConverter.ToInt32(data, position + 1);
                    // The row is a 4-byte integer at position+1 and the column is read at
                    // position+5, which makes the token 7 bytes long.
                    int column = ValueCodec2.ReadColumn(data, position + 5);
                    Cell3 referenced = workbook.GetCell(row, column);
                    // If the referenced cell is not found, nothing is stored and parsing
                    // continues.
                    if (referenced != null)
                    {
                        referenced.StorePayload(cell);
                    }
                    position += 7;
                    break;
                }

                case 37: case 69: case 101:
                    position += 13;
                    break;

                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    position += 7;
                    break;

                case 41: case 73: case 105:
                    position += 3;
                    break;

                case 42: case 74: case 106:
                    position += 7;
                    break;

                case 43: case 75: case 107:
                    position += 13;
                    break;

                case 44: case 76: case 108:
                    position += 7;
                    break;

                case 45: case 77: case 109:
                    position += 13;
                    break;

                case 57: case 89: case 121:
                {
                    // Named range in this workbook, reached through an external sheet entry
                    int book = BitConverter.ToUInt16(data, position + 1);
                    // Only names in the current workbook are followed. Names in other books are
                    // just skipped.
                    if (sheets.GetExternSheets().GetBookIndex(book) == sheets.GetCurrentBookIndex())
                    {
                        int index = BitConverter.ToUInt16(data, position + 3) - 1;
                        if (index < sheets.GetNamedRanges().Count && index >= 0)
                        {
                            FollowNamedRange(sheets, index, cell);
                        }
                    }
                    position += 7;
                    break;
                }

                case 58: case 90: case 122:
                {
                    // Cell reference on another sheet
                    int index = BitConverter.ToUInt16(data, position + 1);
                    // The stored value is an entry in the external sheet table, and that entry is
                    // mapped to a sheet index here. If the result is out of range, the referenced
                    // cell is not looked up, but the token is still skipped.
                    index = sheets.GetExternSheets().GetSheetIndex(index);
                    if (index >= 0 && index < sheets.Count)
                    {
                        int row = BitConverter.ToInt32(data, position + 3);
                        int column = ValueCodec2.ReadColumn(data, position + 7);
                        Cell3 referenced = sheets.GetSheet(index).GetCells().GetCell(row, column);
                        if (referenced != null)
                        {
                            referenced.StorePayload(cell);
                        }
                    }
                    position += 9;
                    break;
                }

                case 59: case 91: case 123:
                    position += 15;
                    break;

                case 60: case 92: case 124:
                    position += 9;
                    break;

                case 61: case 93: case 125:
                    position += 15;
                    break;

                default:
                    // The size of an unknown token cannot be known, so the rest of the stream is
                    // dropped.
                    return;
            }
        }
    }
}
