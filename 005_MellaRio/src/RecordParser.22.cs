/*
 * Encodes single constants into a length-prefixed token format, decodes and checks such tokens,
 * and walks a token stream to copy values of referenced cells into a cache. Serialize writes a
 * 16-bit size of the rest, then a token byte: 31 and an 8-byte double for numbers and dates, or 23
 * with a character count, an encoding flag and the text. Deserialize and Validate read the same
 * layout, prefixed (offset -1) or unprefixed, and require the token's size to match the length
 * exactly. ParseRecords steps through a stream by each token's fixed or computed size, reading
 * cells for the single-cell and range tokens and stopping at the first token byte it does not
 * handle.
 */
using System;
using System.Text;

internal partial class RecordParser
{
    /// <summary>
    /// Requires a non-null value, since its runtime type is read first; types other than Int16,
    /// Int32, Double, DateTime and String fall through the switch and return null.
    /// </summary>
    internal static byte[] Serialize(object value)
    {
        byte[] array = null;
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Int16:
                // Numeric layout: bytes 0-1 hold 9, the size after the prefix, byte 2 the token 31
                // and bytes 3-10 the double; integers are widened, so Serialize(5) decodes back as
                // the double 5.0, not an int.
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
                // Dates go through DateConverter.ᜀ and take the same 11-byte layout as numbers.
                Array.Copy(BitConverter.GetBytes(DateConverter.ᜀ((DateTime)value, false)), 0, array, 3, 8);
                break;
            case TypeCode.String:
            {
                string text = (string)value;
                // Strings take 5 header bytes plus two bytes per character; for "ab" the array is
                // 9 bytes and the prefix is 7.
                array = new byte[5 + text.Length * 2];
                Array.Copy(BitConverter.GetBytes((ushort)(array.Length - 2)), 0, array, 0, 2);
                array[2] = 23;
                // The count is one byte, and the flag 1 marks UTF-16 text, which Deserialize reads
                // with Encoding.Unicode.
                array[3] = (byte)text.Length;
                array[4] = 1;
                Array.Copy(Encoding.Unicode.GetBytes(text), 0, array, 5, text.Length * 2);
                break;
            }
        }
        return array;
    }

    /// <summary>
    /// Returns a string, an int or a double for tokens 23, 30 and 31, and null for a zero length,
    /// an unknown token or a size that does not match.
    /// </summary>
    internal static object Deserialize(byte[] data, int offset)
    {
        // Without a prefix the size checks compare against data.Length regardless of offset.
        int length = data.Length;
        // An offset of -1 means data starts with the 16-bit size written by Serialize; the token
        // then begins at byte 2.
        if (offset == -1)
        {
            length = BitConverter.ToUInt16(data, 0);
            offset = 2;
        }
        if (length == 0)
        {
            return null;
        }
        switch (data[offset])
        {
            case 23:
            {
                byte count = data[offset + 1];
                // A flag byte of 0 means one byte per character, decoded with code page 28591
                // (ISO-8859-1); any other value means two bytes per character.
                if (data[offset + 2] == 0)
                {
                    // The token must be exactly count + 3 bytes (token, count and flag); a
                    // 4-character single-byte string needs a length of 7.
                    return count + 3 == length ? Encoding.GetEncoding(28591).GetString(data, offset + 3, count) : null;
                }
                return count * 2 + 3 == length ? Encoding.Unicode.GetString(data, offset + 3, count * 2) : null;
            }
            case 30:
                // Token 30 carries an unsigned 16-bit value and returns it boxed as an int.
                return length == 3 ? (object)(int)BitConverter.ToUInt16(data, offset + 1) : null;
            case 31:
                // Example: the 11 bytes from Serialize(5) give length 9 here and return the double
                // 5.0.
                return length == 9 ? (object)BitConverter.ToDouble(data, offset + 1) : null;
            default:
                return null;
        }
    }

    /// <summary>
    /// Applies the same size rules as Deserialize without decoding text; when rejectStrings is true
    /// any string token fails.
    /// </summary>
    internal static bool Validate(byte[] data, int offset, bool rejectStrings)
    {
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToUInt16(data, 0);
            offset = 2;
        }
        switch (data[offset])
        {
            case 23:
                if (rejectStrings)
                {
                    return false;
                }
                if (data[offset + 2] == 0)
                {
                    return data[offset + 1] + 3 == length;
                }
                return data[offset + 1] * 2 + 3 == length;
            case 30:
                return length == 3;
            case 31:
                return length == 9;
            default:
                return false;
        }
    }

    /// <summary>
    /// Scans tokens from offset up to end, or, with offset -1, over the prefixed length starting at
    /// byte 2. For each single-cell or range token it reads the referenced cells in target and
    /// stores each non-null value through cells; every other handled token is skipped by its size.
    /// extended selects the wider reference layout with the sheet stored directly.
    /// </summary>
    internal static void ParseRecords(byte[] data, int offset, int end, WorkbookContext4 source, WorkbookContext4 target, int sheetIndex, sprᴛ cells, bool extended)
    {
        int pos = offset;
        if (pos == -1)
        {
            pos = 2;
            // end is exclusive and counts from byte 2, so a prefix of 9 scans bytes 2 to 10.
            end = pos + BitConverter.ToUInt16(data, 0);
        }
        // Each case must advance by the full token size, since a wrong size shifts every later
        // read.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                case 2:
                    pos += 5;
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
                    // Tokens 3 to 22 have no operand and take a single byte.
                    pos++;
                    break;
                case 23:
                {
                    // Same string layout as in Deserialize: a 5-character UTF-16 string advances
                    // 13 bytes, a single-byte one 8.
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(length + 3);
                    }
                    break;
                }
                case 24:
                    // The size of token 24 depends on the next byte: 14 bytes after 25, 6 after
                    // 29, otherwise the token byte alone.
                    if (data[pos + 1] == 25)
                    {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                {
                    byte option = data[pos + 1];
                    if (option == 4)
                    {
                        // With option 4 a 16-bit count at pos+2 adds count + 1 two-byte offsets to a
                        // fixed 4 bytes. For example, a count of 4 advances the position by 14.
                        pos += 2 * BitConverter.ToUInt16(data, pos + 2) + 6;
                    }
                    else
                    {
                        // Other options of token 25 occupy 4 bytes.
                        pos += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    pos += 2;
                    break;
                // The following groups share operand sizes, so each group advances by the same
                // fixed token size.
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    pos += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 35:
                case 36:
                case 42:
                case 44:
                case 67:
                case 68:
                case 74:
                case 76:
                case 99:
                case 100:
                case 106:
                case 108:
                    pos += 5;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 72:
                case 89:
                case 104:
                case 121:
                    pos += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    pos += 8;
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
                    pos += 9;
                    break;
                case 58:
                case 90:
                case 122:
                {
                    int sheet;
                    int row;
                    int column;
                    // Extended layout: 16-bit sheet at pos+1, row at pos+5, column byte at pos+7,
                    // 9 bytes in total; bytes pos+3 and pos+4 are not read.
                    if (extended)
                    {
                        sheet = BitConverter.ToUInt16(data, pos + 1);
                        row = BitConverter.ToUInt16(data, pos + 5);
                        column = data[pos + 7];
                    }
                    else
                    {
                        // The compact layout holds a 16-bit reference passed to source.ᜋ(); the
                        // token is skipped unless ᜃ gives sheetIndex, and the result of ᜂ must be
                        // a valid index into target.
                        int reference = BitConverter.ToUInt16(data, pos + 1);
                        if (source.ᜋ().ᜃ(reference) != sheetIndex)
                        {
                            pos += 7;
                            break;
                        }
                        sheet = source.ᜋ().ᜂ(reference);
                        // Out-of-range sheet values are skipped with the full 7-byte size so the
                        // scan stays aligned.
                        if (sheet < 0 || sheet >= target.Count)
                        {
                            pos += 7;
                            break;
                        }
                        row = BitConverter.ToUInt16(data, pos + 3);
                        column = data[pos + 5];
                    }
                    Workbook3 workbook = target.ᜊ(sheet).gvx();
                    EvaluationContext value = workbook.ᜄ(row, column);
                    // Empty cells add nothing, and the per-sheet cache is fetched only when there
                    // is a value to store.
                    if (value != null)
                    {
                        BlockCache cache = cells.GetOrCreateCell(sheet);
                        cache.ᜀ(row, column, value.kdl());
                    }
                    // Advance past the whole token even after a value was stored: 9 bytes
                    // extended, 7 compact.
                    pos += extended ? 9 : 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int sheet;
                    int firstRow;
                    int lastRow;
                    int firstColumn;
                    int lastColumn;
                    // Extended range: rows at pos+5 and pos+7, columns at pos+9 and pos+11, 13
                    // bytes in total; compact range fields start two bytes earlier and take 11.
                    if (extended)
                    {
                        sheet = BitConverter.ToUInt16(data, pos + 1);
                        firstRow = BitConverter.ToUInt16(data, pos + 5);
                        lastRow = BitConverter.ToUInt16(data, pos + 7);
                        firstColumn = data[pos + 9];
                        lastColumn = data[pos + 11];
                    }
                    else
                    {
                        int reference = BitConverter.ToUInt16(data, pos + 1);
                        if (source.ᜋ().ᜃ(reference) != sheetIndex)
                        {
                            pos += 11;
                            break;
                        }
                        sheet = source.ᜋ().ᜂ(reference);
                        if (sheet < 0 || sheet >= target.Count)
                        {
                            pos += 11;
                            break;
                        }
                        firstRow = BitConverter.ToUInt16(data, pos + 3);
                        lastRow = BitConverter.ToUInt16(data, pos + 5);
                        firstColumn = data[pos + 7];
                        lastColumn = data[pos + 9];
                    }
                    Workbook3 workbook = target.ᜊ(sheet).gvx();
                    // Bounds are inclusive: rows 2 to 3 with columns 0 to 1 visit four cells; rows
                    // for which ovd returns null are skipped whole.
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        sprᴠ rowData = workbook.ovd(row);
                        if (rowData == null)
                        {
                            continue;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            EvaluationContext value = rowData.ᜄ(column);
                            if (value != null)
                            {
                                BlockCache cache = cells.GetOrCreateCell(sheet);
                                cache.ᜀ(row, column, value.kdl());
                            }
                        }
                    }
                    pos += extended ? 13 : 11;
                    break;
                }
                case 60:
                case 92:
                case 124:
                    // Tokens 60, 92 and 124 have the single-cell size but read no cells.
                    pos += extended ? 9 : 7;
                    break;
                case 61:
                case 93:
                case 125:
                    // Tokens 61, 93 and 125 have the range size and are skipped too.
                    pos += extended ? 13 : 11;
                    break;
                default:
                    // Any unhandled token ends the scan at once, leaving later tokens unread.
                    return;
            }
        }
    }
}
