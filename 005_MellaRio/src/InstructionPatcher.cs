/*
 * Converts short, int, double, DateTime and string values to and from small token-tagged byte
 * records, and walks a sequence of such tokens to gather cell values. Serialize writes a two-byte
 * length prefix followed by the record. Deserialize and IsRecordAt read that prefixed form when
 * given offset -1; with any other offset they compare against data.Length instead. ParseRecords
 * steps through a token sequence by each token's size. For cell and range reference tokens, it
 * looks the cells up in targetBook and stores their display values in valueCache under the sheet
 * number.
 */
using System;
using System.Text;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Any type other than short, int, double, DateTime or string falls through the switch and
    /// yields null. Every numeric type is widened to double, so a round trip through Deserialize
    /// gives back a double, not the original integer type.
    /// </summary>
    internal static byte[] Serialize(object value)
    {
        byte[] array = null;
        // value.GetType() is called straight away, so value must not be null.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case TypeCode.Int16:
                // The numeric layout is 11 bytes: bytes 0–1 hold the record length 9 (byte 1 stays
                // 0), byte 2 is token 31 and bytes 3–10 hold the double. Example: Serialize(5)
                // gives 9, 0, 31 and then the eight bytes of 5.0.
                array = new byte[11];
                array[0] = 9;
                array[2] = 31;
                Array.Copy(BitConverter.GetBytes((double)(short)value), 0, array, 3, 8);
                break;
            case TypeCode.Int32:
                array = new byte[11];
                array[0] = 9;
                array[2] = 31;
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, array, 3, 8);
                break;
            case TypeCode.Double:
                array = new byte[11];
                array[0] = 9;
                array[2] = 31;
                Array.Copy(BitConverter.GetBytes((double)value), 0, array, 3, 8);
                break;
            case TypeCode.DateTime:
                array = new byte[11];
                array[0] = 9;
                array[2] = 31;
                // The date is turned into a number by DateConverter.avgo, and eight bytes of its
                // BitConverter form fill the same slot, so it reads back as a token-31 double.
                Array.Copy(BitConverter.GetBytes(DateConverter.avgo((DateTime)value, false)), 0, array, 3, 8);
                break;
            case TypeCode.String:
                string @string = (string)value;
                // The string layout is a 2-byte prefix, token 23, a character-count byte, flag 1
                // for two bytes per character, then the UTF-16 text. Example: "ab" gives 9 bytes:
                // prefix 7 (3 + 2 × 2), count 2, flag 1, then four text bytes.
                array = new byte[5 + @string.Length * 2];
                Array.Copy(BitConverter.GetBytes((ushort)(array.Length - 2)), 0, array, 0, 2);
                array[2] = 23;
                array[3] = (byte)@string.Length;
                array[4] = 1;
                Array.Copy(Encoding.Unicode.GetBytes(@string), 0, array, 5, @string.Length * 2);
                break;
        }
        return array;
    }

    /// <summary>
    /// Returns null when the token is unknown or when the record's declared size doesn't match the
    /// length. Offset -1 means the array starts with Serialize's two-byte length, and the record
    /// begins at index 2.
    /// </summary>
    internal static object Deserialize(byte[] data, int offset)
    {
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToUInt16(data, 0);
            offset = 2;
        }
        // A zero length, from an empty array or a zero prefix, returns null before any token byte
        // is read.
        if (length == 0)
        {
            return null;
        }
        byte token = data[offset];
        if (token == 23)
        {
            int count = data[offset + 1];
            // A flag byte of 0 marks one byte per character; any other value means two bytes per
            // character. The length checks require that token, count, flag and text exactly fill
            // the length.
            bool compressed = data[offset + 2] == 0;
            if (compressed)
            {
                if (count + 3 != length)
                {
                    return null;
                }
                // Example: a record 23, 3, 0 followed by three bytes needs length 6, and the three
                // bytes are decoded one per character with code page 28591.
                return Encoding.GetEncoding(28591).GetString(data, offset + 3, count);
            }
            if (count * 2 + 3 != length)
            {
                return null;
            }
            return Encoding.Unicode.GetString(data, offset + 3, count * 2);
        }
        switch (token)
        {
            // Token 30 is a 3-byte record whose unsigned 16-bit payload is returned boxed as int.
            case 30:
                if (length != 3)
                {
                    return null;
                }
                return (int)BitConverter.ToUInt16(data, offset + 1);
            // Token 31 is the 9-byte double record that Serialize writes for every numeric and
            // date value.
            case 31:
                if (length != 9)
                {
                    return null;
                }
                return BitConverter.ToDouble(data, offset + 1);
        }
        return null;
    }

    /// <summary>
    /// Runs the same token and length checks as Deserialize without decoding anything, so it
    /// accepts the same shapes of record.
    /// </summary>
    internal static bool IsRecordAt(byte[] data, int offset, bool rejectStrings)
    {
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToUInt16(data, 0);
            offset = 2;
        }
        byte token = data[offset];
        if (token == 23)
        {
            // With rejectStrings set, only the numeric tokens 30 and 31 can pass.
            if (rejectStrings)
            {
                return false;
            }
            int count = data[offset + 1];
            bool compressed = data[offset + 2] == 0;
            if (compressed)
            {
                return count + 3 == length;
            }
            return count * 2 + 3 == length;
        }
        switch (token)
        {
            case 30:
                return length == 3;
            case 31:
                return length == 9;
        }
        return false;
    }

    /// <summary>
    /// Advances by each token's size from start up to end, and stops at the first token it has no
    /// size for. When start is -1, the walk begins at index 2 and end is recomputed from the
    /// two-byte prefix, overriding the end argument. Only cell and range reference tokens have
    /// effects beyond moving the position.
    /// </summary>
    internal static void ParseRecords(byte[] data, int start, int end, Workbook2 sourceBook, Workbook2 targetBook, int sheetIndex, FilePath valueCache, bool extended)
    {
        int position = start;
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    // Tokens 1 and 2 take 5 bytes; tokens 3 to 22 take one byte each.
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
                    position++;
                    break;
                case 23:
                {
                    // Uses the same string layout as Deserialize, where a nonzero flag means two
                    // bytes per character. Example: count 5 skips 13 bytes with flag 1, or 8 with
                    // flag 0.
                    byte count = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(count * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(count + 3);
                    }
                    break;
                }
                case 24:
                    // Token 24 is sized by the byte after it: 14 bytes when followed by 25, 6 when
                    // followed by 29, otherwise one byte.
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                {
                    byte attribute = data[position + 1];
                    if (attribute == 4)
                    {
                        // Example: a stored count of 3 makes the token 12 bytes long, the 4-byte
                        // fixed part plus four offsets.
                        ushort size = BitConverter.ToUInt16(data, position + 2);
                        // Attribute 4 carries its own 16-bit count, then count + 1 two-byte offsets
                        // after the 4-byte fixed part. Every other attribute is 4 bytes in total.
                        position += 2 * size + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }
                // Tokens listed together share one size; most groups are three values 32 apart.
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
                    position += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    position += 9;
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
                case 74:
                case 106:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 9;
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
                    // This is a single-cell reference. Extended form: bytes 1–2 are the sheet
                    // number, 5–6 the row and 7 the column, 9 bytes in all. Short form: bytes 1–2
                    // are a reference index, 3–4 the row and 5 the column, 7 bytes in all.
                    int sheet;
                    int row;
                    int column;
                    if (extended)
                    {
                        sheet = BitConverter.ToUInt16(data, position + 1);
                        // A sheet number outside targetBook is skipped by the full token size, so
                        // the walk keeps its place in the sequence.
                        if (sheet < 0 || sheet >= targetBook.Count)
                        {
                            position += 9;
                            break;
                        }
                        row = BitConverter.ToUInt16(data, position + 5);
                        column = data[position + 7];
                    }
                    else
                    {
                        int referenceIndex = BitConverter.ToUInt16(data, position + 1);
                        // The reference index is looked up in sourceBook. References whose mfa
                        // value differs from sheetIndex are passed over, and mfc of the same index
                        // supplies the sheet number.
                        if (sourceBook.tds().mfa(referenceIndex) != sheetIndex)
                        {
                            position += 7;
                            break;
                        }
                        sheet = sourceBook.tds().mfc(referenceIndex);
                        if (sheet < 0 || sheet >= targetBook.Count)
                        {
                            position += 7;
                            break;
                        }
                        row = BitConverter.ToUInt16(data, position + 3);
                        column = data[position + 5];
                    }
                    RecordTable3 table = targetBook.tdj(sheet).loi();
                    Cell4 cell = table.agqt(row, column);
                    // Empty cells add nothing; a found cell's display value is stored in
                    // valueCache under its sheet, row and column.
                    if (cell != null)
                    {
                        OrderedEntryList entries = valueCache.GetOrCreateNode(sheet);
                        entries.SetValue(row, column, cell.GetDisplayValue());
                    }
                    // The advance matches the layout read above: 9 bytes in extended form, 7
                    // otherwise.
                    position += extended ? 9 : 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    // This is a range reference, 13 bytes in extended form or 11 otherwise.
                    // Extended form: sheet at bytes 1–2, rows at 5 and 7, columns at 9 and 11.
                    // Short form: index at 1–2, rows at 3 and 5, columns at 7 and 9.
                    int sheet;
                    int firstRow;
                    int lastRow;
                    int firstColumn;
                    int lastColumn;
                    if (extended)
                    {
                        sheet = BitConverter.ToUInt16(data, position + 1);
                        if (sheet < 0 || sheet >= targetBook.Count)
                        {
                            position += 13;
                            break;
                        }
                        firstRow = BitConverter.ToUInt16(data, position + 5);
                        lastRow = BitConverter.ToUInt16(data, position + 7);
                        firstColumn = data[position + 9];
                        lastColumn = data[position + 11];
                    }
                    else
                    {
                        int referenceIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sourceBook.tds().mfa(referenceIndex) != sheetIndex)
                        {
                            position += 11;
                            break;
                        }
                        sheet = sourceBook.tds().mfc(referenceIndex);
                        if (sheet < 0 || sheet >= targetBook.Count)
                        {
                            position += 11;
                            break;
                        }
                        firstRow = BitConverter.ToUInt16(data, position + 3);
                        lastRow = BitConverter.ToUInt16(data, position + 5);
                        firstColumn = data[position + 7];
                        lastColumn = data[position + 9];
                    }
                    RecordTable3 table = targetBook.tdj(sheet).loi();
                    // Both bounds are inclusive, and rows missing from the table are skipped
                    // whole. Example: rows 2–3 with columns 0–1 visit up to four cells.
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        CellRow cellRow = table.agqu(row);
                        if (cellRow == null)
                        {
                            continue;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell4 cell = cellRow.akdo(column);
                            if (cell != null)
                            {
                                OrderedEntryList entries = valueCache.GetOrCreateNode(sheet);
                                entries.SetValue(row, column, cell.GetDisplayValue());
                            }
                        }
                    }
                    position += extended ? 13 : 11;
                    break;
                }
                // These tokens have the same sizes as the cell and range references but are only
                // stepped over, with no lookup.
                case 60:
                case 92:
                case 124:
                    position += extended ? 9 : 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += extended ? 13 : 11;
                    break;
                // An unrecognised token ends the walk at once, leaving later bytes unread and
                // valueCache holding only what was gathered so far.
                default:
                    return;
            }
        }
    }
}
