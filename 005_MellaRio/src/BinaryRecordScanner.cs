/*
 * Encodes single constant values as small tagged byte records, checks and decodes those records,
 * and walks a stream of tagged tokens to copy the values of the cells they reference.
 * SerializeValue and DeserializeValue share one layout: a tag byte followed by its payload,
 * preceded by a 16-bit length when the caller passes -1 as the start offset. ParseRecords uses the
 * same tag sizes to step through a stream. For cell and area reference tokens, it looks the cells
 * up in arrays and hands their values to the writer that formulas returns for that sheet. The
 * methods here keep no shared state.
 */
using System;
using System.Text;

internal partial class BinaryRecordScanner
{
    #region static
    /// <summary>
    /// Returns null for any type without a case, including UInt16 and Boolean, whose cases leave
    /// the buffer unset.
    /// </summary>
    static internal byte[] SerializeValue(object obj)
    {
        byte[] buffer = null;
        switch (Type.GetTypeCode(obj.GetType()))
        {
            // Int16, Int32 and Double each become an 11-byte record whose first two bytes give a
            // length of 9 and whose tag byte is 0x1f, so DeserializeValue(buffer, -1) reads them
            // back as a double. The value is widened to double and its 8 bytes go at offset 3.
            case TypeCode.Int16:
                buffer = new byte[] {9, 0, 31, 0, 0, 0, 0, 0, 0, 0, 0};
                Array.Copy(BitConverter.GetBytes((double)((Int16)obj)), 0, buffer, 3, 8);
                break;

            case TypeCode.UInt16:
                break;

            case TypeCode.Int32:
                buffer = new byte[] {9, 0, 31, 0, 0, 0, 0, 0, 0, 0, 0};
                Array.Copy(BitConverter.GetBytes((double)((int)obj)), 0, buffer, 3, 8);
                break;

            case TypeCode.Double:
                buffer = new byte[] {9, 0, 31, 0, 0, 0, 0, 0, 0, 0, 0};
                Array.Copy(BitConverter.GetBytes((double)obj), 0, buffer, 3, 8);
                break;

            case TypeCode.Boolean:
                break;

            case TypeCode.String:
                {
                    string value = (string)obj;
                    // Text record layout is a 2-byte length, tag 0x17, a one-byte character count,
                    // a nonzero flag meaning two bytes per character, then UTF-16 data. For "ab"
                    // the buffer is 9 bytes and the length field holds 7, which matches the b*2+3
                    // check in DeserializeValue.
                    buffer = new byte[5 + value.Length * 2];
                    Array.Copy(BitConverter.GetBytes((UInt16)(buffer.Length - 2)), 0, buffer, 0, 2);
                    buffer[2] = 0x17;
                    buffer[3] = (byte)value.Length;
                    buffer[4] = (byte)1;
                    Array.Copy(Encoding.Unicode.GetBytes(value), 0, buffer, 5, value.Length * 2);
                }
                break;

            case TypeCode.DateTime:
                // Uses the same header as the numeric cases, with the first 8 bytes of the
                // DateConverter.auab result placed at offset 3.
                buffer = new byte[11];
                buffer[0] = 9; buffer[2] = 31;
                Array.Copy(BitConverter.GetBytes(DateConverter.auab((DateTime)obj, false)), 0, buffer, 3, 8);
                break;

            default:
                break;
        }
        return buffer;
    }

    /// <summary>
    /// With iStart of -1 the record starts with a 16-bit length and its tag sits at offset 2.
    /// Otherwise iLen stays the full array length, which the size checks below compare against.
    /// Returns null for a zero length, an unknown tag or a size mismatch.
    /// </summary>
    static internal object DeserializeValue(byte[] s, int iStart)
    {
        int iLen = s.Length;
        if (iStart == -1)
        {
            iLen = BitConverter.ToUInt16(s, 0);
            iStart = 2;
        }
        if (iLen == 0) return null;
        byte type = s[iStart];
        if (type == 0x17)
        {
            int b = s[iStart + 1];
            // A zero flag byte means one byte per character, decoded with code page 28591
            // (ISO-8859-1). Any other value means UTF-16 at two bytes per character. The +3 covers
            // the tag, count and flag bytes.
            bool bCompressed = s[iStart + 2] == 0;
            if (bCompressed)
            {
                if (b + 3 != iLen) return null;
                return Encoding.GetEncoding(28591).GetString(s, iStart + 3, b);
            }
            if (b * 2 + 3 != iLen) return null;
            return Encoding.Unicode.GetString(s, iStart + 3, b * 2);
        }
        if (type == 0x1e)
        {
            if (iLen != 3) return null;
            // Tag 0x1e holds an unsigned 16-bit value, returned boxed as int.
            return (int)BitConverter.ToUInt16(s, iStart + 1);
        }
        if (type == 0x1f)
        {
            if (iLen != 9) return null;
            return BitConverter.ToDouble(s, iStart + 1);
        }

        return null;
    }

    /// <summary>
    /// Applies the same tag and size rules as DeserializeValue without decoding; bExcludeText makes
    /// any text record invalid. Unlike DeserializeValue, there is no zero-length check before the
    /// tag is read.
    /// </summary>
    static internal bool IsValidEntry(byte[] s, int iStart, bool bExcludeText)
    {
        int iLen = s.Length;
        if (iStart == -1)
        {
            iLen = BitConverter.ToUInt16(s, 0);
            iStart = 2;
        }
        byte b = s[iStart];
        switch (b)
        {
            case 0x1e: return iLen == 3;
            case 0x1f: return iLen == 9;
            case 0x17:
                {
                    if (bExcludeText) return false;
                    int ts = s[iStart + 1];
                    bool bUnicode = s[iStart + 2] != 0;
                    {
                        if (bUnicode) return ts * 2 + 3 == iLen;
                        else return ts + 3 == iLen;
                    }
                }
            default:
                break;
        }
        return false;
    }
    #region ComputedFormula
    /// <summary>
    /// Walks tokens from i up to cell_len, advancing by each tag's size, and stops at the first
    /// unrecognised tag. Only reference tokens do work; every other case just skips bytes.
    /// bTake2Check selects the wider reference layout: a 16-bit sheet number with row at +5 and
    /// column at +7, instead of a 16-bit reference index with row at +3 and column at +5.
    /// </summary>
    static internal void ParseRecords(byte[] buf, int iStart, int cell_len,
        WorkbookContext2 cells, WorkbookContext2 arrays,
        int sheetIndex, FormulaContext formulas, bool bTake2Check)
    {
        int i = iStart;
        if (i == -1)
        {
            i = 2;
            // cell_len is an end offset, so with a length prefix of 20 the loop runs from 2 up to
            // 22.
            cell_len = i + BitConverter.ToUInt16(buf, 0);
        }
        while (i < cell_len)
        {
            byte b_ptg = buf[i];
            switch (b_ptg)
            {
                case 0x01:
                case 0x02:
                    i += 5;
                    break;

                // Single-byte tokens.
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0a: case 0x0b: case 0x0c:
                case 0x0d: case 0x0e: case 0x0f: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    i++;
                    break;

                // Uses the same text layout as DeserializeValue: count byte, flag byte, then one
                // or two bytes per character.
                case 0x17:
                    {
                        int len = buf[i + 1];
                        if (buf[i + 2] != 0) i += (ushort)(len * 2 + 3);
                        else i += (ushort)(len + 3);
                    }
                    break;

                case 0x18:
                    if (buf[i + 1] == 0x19) i += 14;
                    else if (buf[i + 1] == 0x1d) i += 6;
                    else i++;
                    break;

                case 0x19:
                    // For a 0x04 subtype, the 16-bit count at i+2 adds a table of count+1
                    // two-byte offsets after a 4-byte header.
                    if (buf[i + 1] == 0x04) i += 2 * BitConverter.ToUInt16(buf, i + 2) + 6;
                    else i += 4;
                    break;

                case 0x1c:
                case 0x1d:
                    i += 2;
                    break;

                case 0x1e:
                // Cases are grouped by base code in three forms that differ only in bits 0x20 and
                // 0x40. Each group has a fixed total size that includes the tag byte.
                case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    i += 3;
                    break;

                case 0x1f:
                case 0x25: case 0x45: case 0x65:
                case 0x2b: case 0x4b: case 0x6b:
                case 0x2d: case 0x4d: case 0x6d:
                    i += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    i += 8;
                    break;

                case 0x22: case 0x42: case 0x62:
                    i += 4;
                    break;

                case 0x23: case 0x43: case 0x63:
                case 0x24: case 0x44: case 0x64:
                case 0x2a: case 0x4a: case 0x6a:
                case 0x2c: case 0x4c: case 0x6c:
                    i += 5;
                    break;

                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                case 0x39: case 0x59: case 0x79:
                    i += 7;
                    break;

                case 0x3a: case 0x5a: case 0x7a:
                    {
                        int sheet, row, col;
                        if (!bTake2Check)
                        {
                            int refIndex = BitConverter.ToUInt16(buf, i + 1);
                            // A reference index is mapped through cells.suf(). Entries whose lyl
                            // value is not sheetIndex are skipped, and lyk gives the sheet to look
                            // in, which must index into arrays.
                            if (cells.suf().lyl(refIndex) != sheetIndex) { i += 7; break; }
                            sheet = cells.suf().lyk(refIndex);
                            if (sheet < 0 || sheet >= arrays.Count) { i += 7; break; }
                            row = BitConverter.ToUInt16(buf, i + 3);
                            col = buf[i + 5];
                        }
                        else
                        {
                            sheet = BitConverter.ToUInt16(buf, i + 1);
                            // The sheet is read as an unsigned 16-bit value, so only the upper
                            // bound needs checking.
                            if (sheet >= arrays.Count) { i += 9; break; }
                            row = BitConverter.ToUInt16(buf, i + 5);
                            col = buf[i + 7];
                        }
                        BlockTable table = arrays.stx(sheet).lhr();
                        Cell2 cell = table.afqo(row, col);
                        // Empty cells are not passed on. A found cell's ttv() value goes to the
                        // writer for its sheet at the same row and column.
                        if (cell != null)
                        {
                            CellWriter2 writer = formulas.anfg(sheet);
                            writer.acvn(row, col, cell.ttv());
                        }
                        // The skip must match the layout read above, or the next tag would be read
                        // from inside this token.
                        i += bTake2Check ? 9 : 7;
                    }
                    break;

                case 0x3b: case 0x5b: case 0x7b:
                    {
                        int sheet, firstRow, lastRow, firstCol, lastCol;
                        if (!bTake2Check)
                        {
                            int refIndex = BitConverter.ToUInt16(buf, i + 1);
                            if (cells.suf().lyl(refIndex) != sheetIndex) { i += 11; break; }
                            sheet = cells.suf().lyk(refIndex);
                            if (sheet < 0 || sheet >= arrays.Count) { i += 11; break; }
                            firstRow = BitConverter.ToUInt16(buf, i + 3);
                            lastRow = BitConverter.ToUInt16(buf, i + 5);
                            firstCol = buf[i + 7];
                            lastCol = buf[i + 9];
                        }
                        else
                        {
                            sheet = BitConverter.ToUInt16(buf, i + 1);
                            if (sheet >= arrays.Count) { i += 13; break; }
                            firstRow = BitConverter.ToUInt16(buf, i + 5);
                            lastRow = BitConverter.ToUInt16(buf, i + 7);
                            firstCol = buf[i + 9];
                            lastCol = buf[i + 11];
                        }
                        BlockTable table = arrays.stx(sheet).lhr();
                        // Rows and columns are inclusive bounds, and missing rows and cells are
                        // skipped. For example, an area of rows 2 to 3 and columns 0 to 1 passes
                        // at most 4 cells.
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            Row2 rowData = table.afrd(row);
                            if (rowData == null) continue;
                            for (int col = firstCol; col <= lastCol; col++)
                            {
                                Cell2 cell = rowData.ajbw(col);
                                if (cell == null) continue;
                                CellWriter2 writer = formulas.anfg(sheet);
                                writer.acvn(row, col, cell.ttv());
                            }
                        }
                        i += bTake2Check ? 13 : 11;
                    }
                    break;

                // These have the same sizes as the cell and area reference tokens but are skipped
                // without reading any cells.
                case 0x3c: case 0x5c: case 0x7c:
                    i += bTake2Check ? 9 : 7;
                    break;

                case 0x3d: case 0x5d: case 0x7d:
                    i += bTake2Check ? 13 : 11;
                    break;

                // An unknown tag ends the walk, because its size is unknown and i could not
                // advance past it.
                default:
                    return;
            }
        }
    }
    #endregion ComputedFormula
    #endregion static
}
