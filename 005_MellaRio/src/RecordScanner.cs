/*
 * Converts single values to and from small tagged byte records, and scans a token stream for cell
 * references. SerializeValue writes a record behind a four-byte little-endian size prefix.
 * DeserializeValue and IsValidStringRecord read or check such a record, either from that prefixed
 * form (offset -1) or from a raw offset. Both agree on three tags: 30 for a two-byte integer, 31
 * for an eight-byte double and 23 for a counted UTF-16 string. ParseTable steps through a token
 * stream by each token's size. For single-cell and area references that resolve to a sheet of the
 * target book, it copies the referenced cells' values into the writer the context returns for that
 * sheet.
 */
using System;
using System.Text;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns a size-prefixed record: bytes 0-3 hold the record size, byte 4 the tag, then the
    /// payload, then four zero bytes. Only the five type codes below are handled; any other type
    /// leaves the buffer null, and a null value throws when GetType is called.
    /// </summary>
    internal static byte[] SerializeValue(object value)
    {
        byte[] buffer = null;
        switch (Type.GetTypeCode(value.GetType()))
        {
            // Numbers share one 17-byte layout: size 9 (tag plus eight bytes), tag 31, the double
            // at bytes 5-12, and four trailing zeros.
            case TypeCode.Double:
                buffer = new byte[17];
                buffer[0] = 9;
                buffer[4] = 31;
                Array.Copy(BitConverter.GetBytes((double)value), 0, buffer, 5, 8);
                break;
            // The Int32 is widened to double, so DeserializeValue reads it back as a double, not
            // an int.
            case TypeCode.Int32:
                buffer = new byte[17];
                buffer[0] = 9;
                buffer[4] = 31;
                Array.Copy(BitConverter.GetBytes((double)((int)value)), 0, buffer, 5, 8);
                break;
            case TypeCode.String:
                {
                    string text = (string)value;
                    // For "hi": 7 + 4 + 4 = 15 bytes, with size prefix 3 + 4 = 7, tag 23 at byte
                    // 4, count 2 at bytes 5-6, the UTF-16 code units at 7-10 and four trailing
                    // zeros.
                    buffer = new byte[7 + 2 * text.Length + 4];
                    Array.Copy(BitConverter.GetBytes(3 + 2 * text.Length), 0, buffer, 0, 4);
                    buffer[4] = 23;
                    // The count is of UTF-16 code units (string Length), matching the 2 * Length
                    // bytes copied next.
                    Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, buffer, 5, 2);
                    Array.Copy(Encoding.Unicode.GetBytes(text), 0, buffer, 7, text.Length * 2);
                }
                break;
            case TypeCode.DateTime:
                buffer = new byte[17];
                buffer[0] = 9;
                buffer[4] = 31;
                // The result of DateConverter.auab goes into the same eight-byte slot as the other
                // numbers, under tag 31.
                Array.Copy(BitConverter.GetBytes(DateConverter.auab((DateTime)value, false)), 0, buffer, 5, 8);
                break;
            // Int16 is widened to double in the same way as Int32.
            case TypeCode.Int16:
                buffer = new byte[17];
                buffer[0] = 9;
                buffer[4] = 31;
                Array.Copy(BitConverter.GetBytes((double)((short)value)), 0, buffer, 5, 8);
                break;
        }
        return buffer;
    }

    /// <summary>
    /// With offset -1, the record size comes from the four-byte prefix and the tag is read at byte
    /// 4, which matches SerializeValue output. With any other offset, the whole array length stands
    /// as the size the tag must match. Returns null for a zero size, a size that disagrees with the
    /// tag, or an unknown tag.
    /// </summary>
    internal static object DeserializeValue(byte[] data, int offset)
    {
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        if (length == 0)
        {
            return null;
        }
        switch (data[offset])
        {
            // Tag 30 is one tag byte plus an unsigned 16-bit value, returned boxed as int.
            case 30:
                if (3 != length)
                {
                    return null;
                }
                return (int)BitConverter.ToUInt16(data, offset + 1);
            case 31:
                // Nine is the tag byte plus an eight-byte double; a 17-byte SerializeValue buffer
                // read with offset -1 gives size 9 and passes.
                if (9 != length)
                {
                    return null;
                }
                return BitConverter.ToDouble(data, offset + 1);
            case 23:
                {
                    // A string's size is tag + two-byte count + two bytes per char, so a count of
                    // 2 needs size 7.
                    ushort charCount = BitConverter.ToUInt16(data, offset + 1);
                    if (charCount * 2 + 3 != length)
                    {
                        return null;
                    }
                    return Encoding.Unicode.GetString(data, offset + 3, 2 * (int)charCount);
                }
        }
        return null;
    }

    /// <summary>
    /// Applies the same tag and size checks as DeserializeValue without decoding. It also accepts
    /// tag 30 and 31 records, and rejectStrings makes every tag 23 record return false. Unlike
    /// DeserializeValue, there is no zero-size shortcut, so the tag byte is always read.
    /// </summary>
    internal static bool IsValidStringRecord(byte[] data, int offset, bool rejectStrings)
    {
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        switch (data[offset])
        {
            case 30:
                return 3 == length;
            case 31:
                return 9 == length;
            case 23:
                if (rejectStrings)
                {
                    return false;
                }
                ushort charCount = BitConverter.ToUInt16(data, offset + 1);
                return charCount * 2 + 3 == length;
        }
        return false;
    }

    /// <summary>
    /// Walks tokens from offset to end (or, with offset -1, from byte 4 through the size in the
    /// prefix), advancing past each token by its size. compact selects the layout of reference
    /// tokens. Compact tokens give the sheet index directly and are used as read. The other form
    /// gives an index that sourceBook maps to a book and sheet, and it is followed only when the
    /// book equals bookIndex and the sheet lies below targetBook.Count. The scan stops at end or at
    /// the first tag with no case.
    /// </summary>
    internal static void ParseTable(byte[] tokens, int offset, int end, WorkbookContext2 sourceBook, WorkbookContext2 targetBook, int bookIndex, FormulaContext context, bool compact)
    {
        int position = offset;
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(tokens, 0);
        }
        // These hold the last decoded reference and carry over between tokens; they are only used
        // after a reference resolves within the same token.
        int row = 0;
        int column = 0;
        int lastRow = 0;
        int lastColumn = 0;
        int sheetIndex = 0;
        while (position < end)
        {
            switch (tokens[position])
            {
                // Tags 1 and 2 occupy seven bytes; tags 3-22 are a single byte.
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
                        // Strings use SerializeValue's tag 23 layout without the prefix (tag,
                        // count, two bytes per char), so "ab" advances 7.
                        int charCount = BitConverter.ToUInt16(tokens, position + 1);
                        position += (ushort)(charCount * 2 + 3);
                        break;
                    }
                case 24:
                    // Tag 24 is sized by its following byte: 14 bytes when it is 25, 6 when it is
                    // 29, and otherwise only the tag byte.
                    if (tokens[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (tokens[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    // With sub-byte 4 the token has variable length; a count of 3 advances 2*3 + 6
                    // = 12 bytes. Any other sub-byte gives a fixed four-byte token.
                    if (tokens[position + 1] == 4)
                    {
                        ushort size = BitConverter.ToUInt16(tokens, position + 2);
                        // This token carries its own 2-byte count after the two leading bytes, then
                        // count + 1 two-byte offsets.
                        position += 2 * size + 6;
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
                // The fixed sizes below include the tag byte; the 3 and 9 for tags 30 and 31 match
                // the record sizes DeserializeValue checks.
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
                case 60:
                case 92:
                case 124:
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
                case 38:
                case 39:
                case 40:
                case 42:
                case 44:
                case 57:
                case 68:
                case 70:
                case 71:
                case 72:
                case 74:
                case 76:
                case 89:
                case 100:
                case 102:
                case 103:
                case 104:
                case 106:
                case 108:
                case 121:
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
                // Single-cell reference, nine bytes long in both layouts.
                case 58:
                case 90:
                case 122:
                    {
                        bool resolved = false;
                        if (compact)
                        {
                            // Compact layout: sheet at +1, row as 16 bits at +5, column as one
                            // byte at +7; bytes +3, +4 and +8 are not read.
                            sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                            row = BitConverter.ToUInt16(tokens, position + 5);
                            column = tokens[position + 7];
                            resolved = true;
                        }
                        else
                        {
                            // Full layout: the index at +1 is resolved through sourceBook.suf().
                            // lyl gives the book, and only when it equals bookIndex does lyk give
                            // the sheet, which must lie in 0 to targetBook.Count - 1.
                            int externIndex = BitConverter.ToUInt16(tokens, position + 1);
                            int externBook = sourceBook.suf().lyl(externIndex);
                            if (externBook == bookIndex)
                            {
                                sheetIndex = sourceBook.suf().lyk(externIndex);
                                if (sheetIndex >= 0 && sheetIndex < targetBook.Count)
                                {
                                    // The row is a 32-bit value at +3, and the column is decoded
                                    // from +7 by ValueCodec.anue, filling the token through +8.
                                    row = BitConverter.ToInt32(tokens, position + 3);
                                    column = ValueCodec.anue(tokens, position + 7);
                                    resolved = true;
                                }
                            }
                        }
                        if (resolved)
                        {
                            // Only an existing cell is copied; if afqo returns null, nothing is
                            // written for that address.
                            BlockTable table = targetBook.stx(sheetIndex).lhr();
                            Cell2 cell = table.afqo(row, column);
                            if (cell != null)
                            {
                                CellWriter2 writer = context.anfg(sheetIndex);
                                writer.acvn(row, column, cell.ttv());
                            }
                        }
                        position += 9;
                        break;
                    }
                // Area reference; its first and last rows and columns bound the block of cells to
                // copy.
                case 59:
                case 91:
                case 123:
                    {
                        bool resolved = false;
                        if (compact)
                        {
                            // Compact area: sheet at +1, first and last row as 16 bits at +5 and
                            // +7, first and last column as one byte each at +9 and +11, 13 bytes
                            // in all.
                            sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                            row = BitConverter.ToUInt16(tokens, position + 5);
                            lastRow = BitConverter.ToUInt16(tokens, position + 7);
                            column = tokens[position + 9];
                            lastColumn = tokens[position + 11];
                            resolved = true;
                        }
                        else
                        {
                            int externIndex = BitConverter.ToUInt16(tokens, position + 1);
                            int externBook = sourceBook.suf().lyl(externIndex);
                            if (externBook == bookIndex)
                            {
                                sheetIndex = sourceBook.suf().lyk(externIndex);
                                if (sheetIndex >= 0 && sheetIndex < targetBook.Count)
                                {
                                    // Full area: rows as 32-bit values at +3 and +7, columns
                                    // decoded by anue at +11 and +13, 15 bytes in all.
                                    row = BitConverter.ToInt32(tokens, position + 3);
                                    lastRow = BitConverter.ToInt32(tokens, position + 7);
                                    column = ValueCodec.anue(tokens, position + 11);
                                    lastColumn = ValueCodec.anue(tokens, position + 13);
                                    resolved = true;
                                }
                            }
                        }
                        if (resolved)
                        {
                            BlockTable table = targetBook.stx(sheetIndex).lhr();
                            // Both ranges are inclusive, and a first row or column above the last
                            // yields no writes. Rows absent from the table are skipped whole and
                            // absent cells one by one, so only populated cells reach the writer.
                            for (int currentRow = row; currentRow <= lastRow; currentRow++)
                            {
                                Row2 line = table.afrd(currentRow);
                                if (line == null)
                                {
                                    continue;
                                }
                                for (int currentColumn = column; currentColumn <= lastColumn; currentColumn++)
                                {
                                    Cell2 cell = line.ajbw(currentColumn);
                                    if (cell != null)
                                    {
                                        // The writer is fetched for each copied cell and receives
                                        // the source coordinates unchanged.
                                        CellWriter2 writer = context.anfg(sheetIndex);
                                        writer.acvn(currentRow, currentColumn, cell.ttv());
                                    }
                                }
                            }
                        }
                        position += compact ? 13 : 15;
                        break;
                    }
                // Tags 61, 93 and 125 have the same sizes as area references but are skipped
                // without copying anything.
                case 61:
                case 93:
                case 125:
                    position += compact ? 13 : 15;
                    break;
                // An unlisted tag ends the scan at once, leaving the rest of the stream unread.
                default:
                    return;
            }
        }
    }
}
