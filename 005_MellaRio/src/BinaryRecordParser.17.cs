/*
 * Walks a length-prefixed byte stream of tokens in place, stepping over each token by its fixed or
 * encoded size. TranslateRecords moves single-cell and area references that lie wholly inside a
 * source rectangle to the same offset from a target corner. It raises the token code of references
 * already inside the target rectangle, turning them into another code of equal size.
 * ValidateRecords uses the same size table and reports whether any token from the
 * 44/45/76/77/108/109 group appears. Both stop at the first code they don't know, so the two size
 * tables must stay in step.
 */
using System;

internal partial class BinaryRecordParser
{
    /// <summary>
    /// Rewrites data in place. Source rows are bounded by aedv..aedw and columns by aedx..aedy,
    /// both inclusive. Tokens sheet-qualified to the sheet context.lpx() returns are adjusted even
    /// when adjustCellReferences is false.
    /// </summary>
    internal static void TranslateRecords(CellRange4 source, int targetRow, int targetColumn, WorkbookContext context, bool adjustCellReferences, byte[] data, int position, int end)
    {
        int row;
        int column;
        int lastRow;
        int lastColumn;
        int sheetIndex;

        // A position of -1 means data starts with a 4-byte Int32 byte count and the tokens follow
        // it; with a count of 20, tokens occupy 4..23 and end is 24.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        // The target rectangle has the same size as the source; source rows 10..14 with targetRow
        // 20 give targetLastRow 20 + 14 - 10 = 24.
        int targetLastRow = targetRow + source.aedw - source.aedv;
        int targetLastColumn = targetColumn + source.aedy - source.aedx;

        // A reference is read at position + 1 onward, so a size that overshoots the array's real
        // contents throws rather than stopping at end.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                // Codes 3 through 22 are bare one-byte tokens with no payload.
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
                    // A ushort character count follows, then two bytes per character, so a count
                    // of 3 spans 1 + 2 + 6 = 9 bytes.
                    int textLength = BitConverter.ToUInt16(data, position + 1);
                    position += textLength * 2 + 3;
                    break;
                case 25:
                    byte attributeType = data[position + 1];
                    // Only attribute type 4 carries a variable payload of the following ushort
                    // plus 1 two-byte offsets after 4 header bytes; every other attribute is a
                    // fixed 4 bytes.
                    if (attributeType == 4)
                    {
                        ushort attributeSize = BitConverter.ToUInt16(data, position + 2);
                        position += 2 * attributeSize + 6;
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
                    // Layout: code, Int32 row at +1, two-byte column at +5, 7 bytes in all.
                    // Without adjustCellReferences the token is only skipped.
                    if (adjustCellReferences)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        column = ExternalReferenceFormatter.ReadUInt14(data, position + 5);
                        // Inclusive test against the source; with source rows 10..14 and targetRow
                        // 20, row 12 becomes 20 + 12 - 10 = 22, and columns shift the same way.
                        if (row >= source.aedv && row <= source.aedw && column >= source.aedx && column <= source.aedy)
                        {
                            row = targetRow + row - source.aedv;
                            column = targetColumn + column - source.aedx;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, position + 5, column, 0, false, false);
                        }
                        else if (row >= targetRow && row <= targetLastRow && column >= targetColumn && column <= targetLastColumn)
                        {
                            // Only a reference that was not moved but already falls inside the
                            // target rectangle gets this. Adding 6 turns 36, 68 or 100 into 42, 74
                            // or 106, which the switch below still skips as 7-byte tokens, so the
                            // stream stays walkable.
                            data[position] = (byte)(data[position] + 6);
                        }
                    }
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    // Layout: code, first row at +1, last row at +5, first column at +9, last
                    // column at +11, 13 bytes in all.
                    if (adjustCellReferences)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        column = ExternalReferenceFormatter.ReadUInt14(data, position + 9);
                        lastRow = BitConverter.ToInt32(data, position + 5);
                        lastColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 11);
                        // An area moves only when it lies wholly inside the source. One that
                        // straddles the source edge is left as is unless it lies wholly inside the
                        // target.
                        if (row >= source.aedv && lastRow <= source.aedw && column >= source.aedx && lastColumn <= source.aedy)
                        {
                            row = targetRow + row - source.aedv;
                            column = targetColumn + column - source.aedx;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, position + 9, column, 0, false, false);
                            lastRow = targetRow + lastRow - source.aedv;
                            lastColumn = targetColumn + lastColumn - source.aedx;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, lastRow, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, position + 11, lastColumn, 0, false, false);
                        }
                        else if (row >= targetRow && lastRow <= targetLastRow && column >= targetColumn && lastColumn <= targetLastColumn)
                        {
                            // Adding 6 gives 43, 75 or 107, which the switch skips as 13-byte
                            // tokens like the original.
                            data[position] = (byte)(data[position] + 6);
                        }
                    }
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
                // Includes the codes the +6 marking produces from 36, 68 and 100, so their size
                // must stay 7.
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    position += 7;
                    break;
                // Marked forms of the 37, 69 and 101 area tokens; their size must match the
                // original 13 bytes.
                case 43:
                case 75:
                case 107:
                    position += 13;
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
                    // Sheet-qualified single cell: a ushort sheet index at +1 pushes the row to +3
                    // and the column to +7, 9 bytes in all. It is adjusted only when meh maps the
                    // index to the same value context.lpx() returns.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        column = ExternalReferenceFormatter.ReadUInt14(data, position + 7);
                        if (row >= source.aedv && row <= source.aedw && column >= source.aedx && column <= source.aedy)
                        {
                            row = targetRow + row - source.aedv;
                            column = targetColumn + column - source.aedx;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, row, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, position + 7, column, 0, false, false);
                        }
                        else if (row >= targetRow && row <= targetLastRow && column >= targetColumn && column <= targetLastColumn)
                        {
                            // Here the mark is +2, giving 60, 92 or 124, which the switch skips as
                            // 9 bytes like the original.
                            data[position] = (byte)(data[position] + 2);
                        }
                    }
                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    // Sheet-qualified area: sheet index at +1, first row at +3, last row at +7,
                    // first column at +11, last column at +13, 15 bytes in all.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        column = ExternalReferenceFormatter.ReadUInt14(data, position + 11);
                        lastRow = BitConverter.ToInt32(data, position + 7);
                        lastColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 13);
                        if (row >= source.aedv && lastRow <= source.aedw && column >= source.aedx && lastColumn <= source.aedy)
                        {
                            row = targetRow + row - source.aedv;
                            column = targetColumn + column - source.aedx;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, row, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, position + 11, column, 0, false, false);
                            lastRow = targetRow + lastRow - source.aedv;
                            lastColumn = targetColumn + lastColumn - source.aedx;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 7, lastRow, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, position + 13, lastColumn, 0, false, false);
                        }
                        else if (row >= targetRow && lastRow <= targetLastRow && column >= targetColumn && lastColumn <= targetLastColumn)
                        {
                            // Adding 2 gives 61, 93 or 125, skipped below as 15-byte tokens.
                            data[position] = (byte)(data[position] + 2);
                        }
                    }
                    position += 15;
                    break;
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
                // An unknown code ends the walk without error, leaving every later token
                // untouched.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Uses the same framing and size table as TranslateRecords. Returns true as soon as a
    /// 44/45/76/77/108/109 token appears, and false if the end is reached first.
    /// </summary>
    internal static bool ValidateRecords(byte[] data, int position, int end)
    {
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        while (position < end)
        {
            byte token = data[position];
            switch (token)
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
                    int textLength = BitConverter.ToUInt16(data, position + 1);
                    position += textLength * 2 + 3;
                    break;
                case 25:
                    byte attributeType = data[position + 1];
                    // The attribute size rule is the same one TranslateRecords uses for code 25.
                    if (attributeType == 4)
                    {
                        ushort attributeSize = BitConverter.ToUInt16(data, position + 2);
                        position += 2 * attributeSize + 6;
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
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                // The 43-group codes share the 13-byte size of the area references and are skipped
                // rather than reported.
                case 43:
                case 75:
                case 107:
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
                // The 42-group codes, which TranslateRecords produces by marking 36-group
                // references, are skipped here and do not make the result true.
                case 42:
                case 74:
                case 106:
                    position += 7;
                    break;
                case 44:
                case 45:
                case 76:
                case 77:
                case 108:
                case 109:
                    // Stops at the first match without walking the rest of the stream.
                    return true;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    position += 15;
                    break;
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
                default:
                    // An unknown code gives the same false as a stream with no matching token, so
                    // a caller cannot tell the two apart.
                    return false;
            }
        }
        return false;
    }
}
