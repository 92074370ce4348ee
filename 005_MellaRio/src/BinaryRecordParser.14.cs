/*
 * Walks a byte buffer of tokens, each a code byte followed by a payload whose size the code fixes,
 * and rewrites row and column fields in place. PatchReferences re-encodes the row and column
 * fields of two token groups against a base row and column. PatchRangeFixups adds a row shift to
 * references whose row is at least a start row and whose columns lie inside a column band. Both
 * methods either take an explicit position and end or get -1 and read a length prefix at offset 0.
 * They skip untouched tokens with largely the same size table and stop silently at the first code
 * they do not list.
 */
using System;

internal partial class BinaryRecordParser
{
    /// <summary>
    /// Advances token by token from position to end and edits only codes 44/76/108 and 45/77/109.
    /// Every other listed code is skipped by its fixed or length-prefixed size.
    /// </summary>
    internal static void PatchReferences(byte[] data, int position, int end, int baseRow, int baseColumn)
    {
        // With -1 the buffer starts with a 16-bit token length at offset 0 and tokens begin at 4,
        // so a length of 20 walks bytes 4 through 23.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToUInt16(data, 0) + position;
        }
        // End is only checked before each token, so a token's payload is read whole even if it
        // extends past end.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Codes 1 and 2 occupy 7 bytes and are left unchanged here, unlike in
                // PatchRangeFixups.
                case 1:
                case 2:
                    position += 7;
                    break;
                // These codes have no payload and take just their code byte.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        // Code 23 is followed by a 16-bit count of two-byte units, so it spans 3 +
                        // 2 * count bytes; a count of 5 moves position by 13.
                        int length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 25:
                    {
                        byte kind = data[position + 1];
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        if (kind == 4)
                        {
                            ushort size = BitConverter.ToUInt16(data, position + 2);
                            position += size * 2 + 6;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                // Codes 28 and 29 carry one payload byte.
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 31:
                case 58: case 60: case 90: case 92: case 122: case 124:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                case 59: case 61: case 91: case 93: case 123: case 125:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                    position += 13;
                    break;
                case 44: case 76: case 108:
                    {
                        // Masking with 247 clears the bit worth 8 in the code byte itself, so 44,
                        // 76 and 108 become 36, 68 and 100. Those codes are skipped with the same
                        // 7-byte size, which means a second walk over the buffer leaves them
                        // alone.
                        data[position] &= 247;
                        // The flags come from the high byte of the two-byte column field at
                        // position + 5. They are read once, before either write, so the row write
                        // at bytes +1 to +4 cannot change them.
                        byte flags = data[position + 6];
                        if (IsHighBitSet(flags))
                        {
                            // The row at position + 1 is decoded relative to baseRow under flags
                            // and stored back as a 32-bit value biased by baseRow.
                            int row = ExternalReferenceFormatter.ReadPackedInt20(data, position + 1, baseRow, flags);
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, baseRow, false, false);
                        }
                        if (IsBit6Set(flags))
                        {
                            // The column at position + 5 is rewritten the same way against
                            // baseColumn, which also replaces the byte the flags were read from.
                            int column = ExternalReferenceFormatter.ReadPackedUInt14(data, position + 5, baseColumn, flags);
                            ExternalReferenceFormatter.WriteInt16(data, position + 5, column, baseColumn, false, false);
                        }
                        position += 7;
                        break;
                    }
                // This form holds two rows at +1 and +5 and two columns at +9 and +11. Each
                // corner's flags sit in the high byte of its own column field.
                case 45: case 77: case 109:
                    {
                        // The same bit is cleared as for the single-cell form, so 45, 77 and 109
                        // become 37, 69 and 101, which are also skipped as 13-byte tokens.
                        data[position] &= 247;
                        byte flags = data[position + 10];
                        if (IsHighBitSet(flags))
                        {
                            int row = ExternalReferenceFormatter.ReadPackedInt20(data, position + 1, baseRow, flags);
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, baseRow, false, false);
                        }
                        if (IsBit6Set(flags))
                        {
                            int column = ExternalReferenceFormatter.ReadPackedUInt14(data, position + 9, baseColumn, flags);
                            ExternalReferenceFormatter.WriteInt16(data, position + 9, column, baseColumn, false, false);
                        }
                        // The second corner's flags are read from +12, which the first column
                        // write at +9 and +10 does not touch.
                        flags = data[position + 12];
                        if (IsHighBitSet(flags))
                        {
                            int row = ExternalReferenceFormatter.ReadPackedInt20(data, position + 5, baseRow, flags);
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, row, baseRow, false, false);
                        }
                        if (IsBit6Set(flags))
                        {
                            int column = ExternalReferenceFormatter.ReadPackedUInt14(data, position + 11, baseColumn, flags);
                            ExternalReferenceFormatter.WriteInt16(data, position + 11, column, baseColumn, false, false);
                        }
                        position += 13;
                        break;
                    }
                default:
                    // An unlisted code ends the walk without error and leaves the rest of the
                    // buffer unchanged.
                    return;
            }
        }
    }

    /// <summary>
    /// Moves references down by rowShift when they point at or below range.aedv within the columns
    /// range.aedx to range.aedy. includeSingleRefs gates codes 36/68/100 and 37/69/101, and
    /// sheet-qualified codes change only when their sheet resolves to context.lpx().
    /// </summary>
    internal static void PatchRangeFixups(CellRange4 range, int rowShift, WorkbookContext context, bool includeSingleRefs, byte[] data, int position, int end)
    {
        // A zero shift changes no field, so the buffer is not walked at all.
        if (rowShift == 0)
        {
            return;
        }
        if (position == -1)
        {
            position = 4;
            // Unlike PatchReferences, the length prefix here is read as a 32-bit integer, though
            // tokens still begin at offset 4.
            end = BitConverter.ToInt32(data, 0) + position;
        }
        while (position < end)
        {
            byte token = data[position];
            int row;
            int firstColumn;
            int lastColumn;
            int sheetIndex;
            switch (token)
            {
                case 1:
                    row = BitConverter.ToInt32(data, position + 1);
                    firstColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 5);
                    // With range.aedv 10, band 0 to 5 and rowShift 3, a code-1 token at row 12,
                    // column 2 is rewritten to row 15. A row of 9 or a column of 6 leaves it
                    // unchanged.
                    if (row >= range.aedv && firstColumn >= range.aedx && firstColumn <= range.aedy)
                    {
                        row += rowShift;
                        // The bias passed is 0, so the shifted row is stored as is rather than
                        // relative to a base row.
                        ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
                    }
                    position += 7;
                    break;
                case 2:
                    // Code 2 has the same size as code 1 but is never shifted.
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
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
                        byte kind = data[position + 1];
                        if (kind == 4)
                        {
                            ushort size = BitConverter.ToUInt16(data, position + 2);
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
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 31:
                // The 58/90/122 codes that share this size in PatchReferences are handled
                // separately below.
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                    // Without includeSingleRefs these codes are only skipped.
                    if (includeSingleRefs)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        firstColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 5);
                        if (row >= range.aedv && firstColumn >= range.aedx && firstColumn <= range.aedy)
                        {
                            row += rowShift;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 37: case 69: case 101:
                    if (includeSingleRefs)
                    {
                        firstColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 9);
                        lastColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 11);
                        // Rows change only when the token's whole column span lies inside the
                        // band. Each row is then tested on its own, so a span from row 5 to row 12
                        // with range.aedv 10 and rowShift 3 becomes rows 5 to 15.
                        if (range.aedx <= firstColumn && range.aedy >= lastColumn)
                        {
                            row = BitConverter.ToInt32(data, position + 1);
                            if (row >= range.aedv)
                            {
                                row += rowShift;
                                ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
                            }
                            row = BitConverter.ToInt32(data, position + 5);
                            if (row >= range.aedv)
                            {
                                row += rowShift;
                                // Only the second row is capped at 1048575. For example, 1048574
                                // shifted by 3 is written as 1048575.
                                if (row > 1048575)
                                {
                                    row = 1048575;
                                }
                                ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, row, 0, false, false);
                            }
                        }
                    }
                    position += 13;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                // The 44 and 45 families that PatchReferences edits are only skipped here.
                case 42: case 44: case 74: case 76: case 106: case 108:
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 58: case 90: case 122:
                    // The 16-bit sheet index at +1 is resolved through the context. The row at +3
                    // and the column at +7 are shifted only when it matches context.lpx().
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        firstColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 7);
                        if (row >= range.aedv && firstColumn >= range.aedx && firstColumn <= range.aedy)
                        {
                            row += rowShift;
                            ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, row, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59: case 91: case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // This is the sheet-qualified form of the area case above: rows at +3 and +7,
                    // columns at +11 and +13, with the same band test and the same cap on the
                    // second row.
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                    {
                        firstColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 11);
                        lastColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 13);
                        if (range.aedx <= firstColumn && range.aedy >= lastColumn)
                        {
                            row = BitConverter.ToInt32(data, position + 3);
                            if (row >= range.aedv)
                            {
                                row += rowShift;
                                ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, row, 0, false, false);
                            }
                            row = BitConverter.ToInt32(data, position + 7);
                            if (row >= range.aedv)
                            {
                                row += rowShift;
                                if (row > 1048575)
                                {
                                    row = 1048575;
                                }
                                ExternalReferenceFormatter.WriteInt32Biased(data, position + 7, row, 0, false, false);
                            }
                        }
                    }
                    position += 15;
                    break;
                default:
                    // As in PatchReferences, any unlisted code stops the walk and leaves later
                    // tokens unshifted.
                    return;
            }
        }
    }
}
