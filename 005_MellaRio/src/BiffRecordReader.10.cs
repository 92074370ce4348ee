/*
 * Reads and writes tokenized reference records held in byte arrays. A record is either read at a
 * given offset or, when offset is -1, preceded by a four-byte length with its token at byte 4.
 * Each reader switches on the token byte, and groups of three token values share one layout. A
 * single cell takes 9 bytes: token, two-byte reference index, four-byte row and two-byte column.
 * An area takes 15: token, index, two four-byte rows and two two-byte columns. BuildRefRecordBytes
 * and BuildStringRecordBytes produce the length-prefixed form that the readers accept with offset
 * -1.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;

internal partial class BiffRecordReader
{
    /// <summary>
    /// Checks only the token byte and the total length, not the contents. With offset -1 the length
    /// comes from the four-byte prefix and the token is read at byte 4. Otherwise the whole array
    /// length is compared, so a single-cell record passes only if the array itself is 9 bytes long.
    /// Null data or any other token gives false.
    /// </summary>
    internal static bool IsValidRecordHeader(byte[] data, int offset)
    {
        if (data == null)
        {
            return false;
        }
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        switch (data[offset])
        {
            case 58:
            case 90:
            case 122:
                return length == 9;
            case 59:
            case 91:
            case 123:
                return length == 15;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns five values in the order reference index, first row, first column, last row, last
    /// column. It returns null when data is null, shorter than three bytes, the wrong length for
    /// its token, or an unknown token. Single-cell tokens copy row and column into the last pair,
    /// so callers can treat every result as a range.
    /// </summary>
    internal static int[] ReadRecordValues(WorkbookContext context, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
    {
        if (data == null)
        {
            return null;
        }
        if (data.Length <= 2)
        {
            return null;
        }
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        byte token = data[offset];
        switch (token)
        {
            // Token 24 is accepted only when followed by 25 and the length is 14; decoding is then
            // left to RecordDecryptor.wva with the base row and column.
            case 24:
                if (data[offset + 1] != 25)
                {
                    return null;
                }
                if (length != 14)
                {
                    return null;
                }
                return RecordDecryptor.wva(context, data, offset, baseRow, baseColumn);
            case 58:
            case 90:
            case 122:
            {
                if (length != 9)
                {
                    return null;
                }
                int[] values = new int[5];
                values[0] = BitConverter.ToUInt16(data, offset + 1);
                // In relative mode the ByteReader helpers compute row and column from the stored
                // bytes, the base position and the byte at offset+8, which is the second byte of
                // the two-byte column field.
                if (relative)
                {
                    values[1] = ByteReader.aclq(data, offset + 3, baseRow, data[offset + 8]);
                    values[2] = ByteReader.aclp(data, offset + 7, baseColumn, data[offset + 8]);
                }
                else
                {
                    values[1] = BitConverter.ToInt32(data, offset + 3);
                    values[2] = ByteReader.aclq(data, offset + 7);
                }
                values[3] = values[1];
                values[4] = values[2];
                return values;
            }
            case 59:
            case 91:
            case 123:
            {
                if (length != 15)
                {
                    return null;
                }
                int[] area = new int[5];
                // With offset 4 the index sits at 5..6, first row at 7, last row at 11, first
                // column at 15 and last column at 17, so 1+2+4+4+2+2 gives the required 15 bytes.
                area[0] = BitConverter.ToUInt16(data, offset + 1);
                area[1] = BitConverter.ToInt32(data, offset + 3);
                area[3] = BitConverter.ToInt32(data, offset + 7);
                area[2] = ByteReader.aclq(data, offset + 11);
                area[4] = ByteReader.aclq(data, offset + 13);
                return area;
            }
            default:
                return null;
        }
    }

    /// <summary>
    /// Maps a reference index to a book index, returned through bookIndex, and a sheet index. For a
    /// book other than the one hsx() reports, names[0] holds that book's name and names[1] its
    /// sheet. For hsx() itself, names[0] stays null and the sheet name comes from the context. An
    /// out-of-range sheet, or a book with no sheet array, yields the FilePassRecord.b("", 14) value
    /// instead of throwing.
    /// </summary>
    internal static string[] LookupSheetNames(WorkbookContext context, int referenceIndex, out int bookIndex)
    {
        bookIndex = context.hss().ailt(referenceIndex);
        int sheetIndex = context.hss().ailv(referenceIndex);
        string[] names = new string[2];
        if (bookIndex != context.hsx())
        {
            CellBlock book = context.htm().abod(bookIndex);
            names[0] = book.axvg(context.hsj());
            if (book.axvi() == null || sheetIndex < 0 || sheetIndex >= book.axvi().Length)
            {
                names[1] = FilePassRecord.b("", 14);
            }
            else
            {
                names[1] = book.axvi()[sheetIndex];
            }
            return names;
        }
        if (sheetIndex < 0 || sheetIndex >= context.Count)
        {
            names[1] = FilePassRecord.b("", 14);
        }
        else
        {
            names[1] = context.hsk(sheetIndex).fff();
        }
        return names;
    }

    /// <summary>
    /// Fills target from one reference record and reports success. It returns false on null or
    /// short data, a wrong length or an unknown token. Name tokens recurse into the referenced
    /// name's own bytes with offset -1, so the fields end up describing whatever reference the name
    /// resolves to.
    /// </summary>
    internal static bool ReadRecordFields(WorkbookContext context, FilePassData target, byte[] data, int offset)
    {
        if (data == null)
        {
            return false;
        }
        if (data.Length <= 2)
        {
            return false;
        }
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        int referenceIndex;
        string[] names;
        int bookIndex;
        byte token = data[offset];
        switch (token)
        {
            case 35:
            case 67:
            case 99:
            {
                if (length != 5)
                {
                    return false;
                }
                // The stored name number is one-based, so a stored 1 selects entry 0 of
                // hrt().ayjg.
                CellFormatter name = context.hrt().ayjg(BitConverter.ToUInt16(data, offset + 1) - 1);
                return ReadRecordFields(context, target, name.apbj(), -1);
            }
            case 57:
            case 89:
            case 121:
            {
                if (length != 7)
                {
                    return false;
                }
                referenceIndex = BitConverter.ToUInt16(data, offset + 1);
                names = LookupSheetNames(context, referenceIndex, out bookIndex);
                target.aowc = names[0];
                target.aowd = names[1];
                // Here a sheet name equal to the FilePassRecord.b("", 1) value stops the lookup.
                // Only names in the book hsx() reports are followed; any other book gives false.
                if (names[1] == FilePassRecord.b("", 1))
                {
                    return false;
                }
                int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                if (bookIndex != context.hsx())
                {
                    return false;
                }
                CellFormatter externalName = context.hrt().ayjg(nameIndex);
                return ReadRecordFields(context, target, externalName.apbj(), -1);
            }
            case 58:
            case 90:
            case 122:
            {
                if (length != 9)
                {
                    return false;
                }
                referenceIndex = BitConverter.ToUInt16(data, offset + 1);
                names = LookupSheetNames(context, referenceIndex, out bookIndex);
                target.aowc = names[0];
                target.aowd = names[1];
                target.aowe = BitConverter.ToInt32(data, offset + 3);
                target.aowf = ByteReader.aclq(data, offset + 7);
                target.aowg = target.aowe;
                target.aowh = target.aowf;
                // Bits 128 and 64 of the byte at offset+8, the column's second byte, set the two
                // flag pairs, and a clear bit gives true. For a single cell each pair gets one
                // shared value.
                target.aowi = target.aowj = (data[offset + 8] & 128) == 0;
                target.aowk = target.aowl = (data[offset + 8] & 64) == 0;
                // Success here means the sheet name equals the FilePassRecord.b("", 1) value; the
                // fields are filled either way.
                return names[1] == FilePassRecord.b("", 1);
            }
            case 59:
            case 91:
            case 123:
            {
                if (length != 15)
                {
                    return false;
                }
                referenceIndex = BitConverter.ToUInt16(data, offset + 1);
                names = LookupSheetNames(context, referenceIndex, out bookIndex);
                target.aowc = names[0];
                target.aowd = names[1];
                target.aowe = BitConverter.ToInt32(data, offset + 3);
                target.aowg = BitConverter.ToInt32(data, offset + 7);
                target.aowf = ByteReader.aclq(data, offset + 11);
                target.aowh = ByteReader.aclq(data, offset + 13);
                // Each end of the area takes its flags from the second byte of its own column
                // field: offset+12 for the first end and offset+14 for the last.
                target.aowi = (data[offset + 12] & 128) == 0;
                target.aowk = (data[offset + 12] & 64) == 0;
                target.aowj = (data[offset + 14] & 128) == 0;
                target.aowl = (data[offset + 14] & 64) == 0;
                return names[1] == FilePassRecord.b("", 1);
            }
            default:
                return false;
        }
    }

    /// <summary>
    /// Reads a row and column range without any null or length check, so data must hold the full
    /// record. Tokens 36/68/100 and 37/69/101 carry no reference index, so their first row starts
    /// at offset+1. The tokens that carry a two-byte index start the row at offset+3. For any other
    /// token found is false and the range stays all zero.
    /// </summary>
    internal static ArrowTheme ReadCellReference(WorkbookContext context, byte[] data, int offset, int baseRow, int baseColumn, out bool found)
    {
        ArrowTheme range = default(ArrowTheme);
        switch (data[offset])
        {
            case 36:
            case 68:
            case 100:
                range.pjc = range.pjd = BitConverter.ToInt32(data, offset + 1);
                range.pje = range.pjf = ByteReader.aclq(data, offset + 5);
                found = true;
                return range;
            case 37:
            case 69:
            case 101:
                range.pjc = BitConverter.ToInt32(data, offset + 1);
                range.pjd = BitConverter.ToInt32(data, offset + 5);
                range.pje = ByteReader.aclq(data, offset + 9);
                range.pjf = ByteReader.aclq(data, offset + 11);
                found = true;
                return range;
            case 58:
            case 90:
            case 122:
                range.pjc = range.pjd = BitConverter.ToInt32(data, offset + 3);
                range.pje = range.pjf = ByteReader.aclq(data, offset + 7);
                found = true;
                return range;
            case 59:
            case 91:
            case 123:
                range.pjc = BitConverter.ToInt32(data, offset + 3);
                range.pjd = BitConverter.ToInt32(data, offset + 7);
                range.pje = ByteReader.aclq(data, offset + 11);
                range.pjf = ByteReader.aclq(data, offset + 13);
                found = true;
                return range;
            default:
                found = false;
                return range;
        }
    }

    /// <summary>
    /// Converts the reference at position into address text and moves position past it, by 9 bytes
    /// for a cell or 15 for an area. For any other token, position is unchanged, null is returned
    /// and both flags stay false.
    /// </summary>
    internal static string ReadReferenceText(byte[] data, ref int position, out bool wholeRows, out bool wholeColumns)
    {
        string text = null;
        wholeRows = false;
        wholeColumns = false;
        switch (data[position])
        {
            case 58:
            case 90:
            case 122:
            {
                int row = BitConverter.ToInt32(data, position + 3);
                int column = ByteReader.aclq(data, position + 7);
                text = AddressParser.pwr(row, column);
                position = position + 9;
                break;
            }
            case 59:
            case 91:
            case 123:
            {
                int firstRow = BitConverter.ToInt32(data, position + 3);
                int lastRow = BitConverter.ToInt32(data, position + 7);
                int firstColumn = ByteReader.aclq(data, position + 11);
                int lastColumn = ByteReader.aclq(data, position + 13);
                // The whole-row test runs first, so an area spanning columns 0..16383 and rows
                // 0..1048575 is reported as whole rows. Rows are written one-based: stored rows
                // 4..9 become 5 and 10, each preceded by the FilePassRecord.b("", 12) value.
                if (firstColumn == 0 && lastColumn == 16383)
                {
                    text = FilePassRecord.b("", 12) + (firstRow + 1) + FilePassRecord.b("", 12) + (lastRow + 1);
                    wholeRows = true;
                }
                else if (firstRow == 0 && lastRow == 1048575)
                {
                    text = FilePassRecord.b("", 12) + AddressParser.pws(firstColumn) + FilePassRecord.b("", 12) + AddressParser.pws(lastColumn);
                    wholeColumns = true;
                }
                else
                {
                    string first = AddressParser.pwr(firstRow, firstColumn);
                    string last = AddressParser.pwr(lastRow, lastColumn);
                    text = first + FilePassRecord.b("", 12) + last;
                }
                position = position + 15;
                break;
            }
        }
        return text;
    }

    /// <summary>
    /// Walks a name's length-prefixed token bytes and collects the address text of each cell or
    /// area reference, comma-separated. An output that collected nothing is returned as null. With
    /// combine, every reference goes to rows. Without it, whole-column areas go to columns,
    /// whole-row areas go to rows, and all others are dropped.
    /// </summary>
    internal static void BuildNameStrings(CellFormatter name, bool combine, out string rows, out string columns)
    {
        rows = null;
        columns = null;
        byte[] data = name.apbj();
        if (data == null)
        {
            return;
        }
        StringBuilder rowBuilder = new StringBuilder();
        StringBuilder columnBuilder = new StringBuilder();
        int position = 4;
        int end = BitConverter.ToInt32(data, 0);
        bool wholeRows = false;
        bool wholeColumns = false;
        // Every token branch advances position, which lets the loop end. Unknown tokens move by
        // one byte, and tokens 61/93/125 are skipped as 15-byte records.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 16:
                    position++;
                    break;
                case 41:
                    position += 3;
                    break;
                case 58:
                case 59:
                case 90:
                case 91:
                case 122:
                case 123:
                {
                    string text = ReadReferenceText(data, ref position, out wholeRows, out wholeColumns);
                    StringBuilder target = rowBuilder;
                    bool append = true;
                    if (!combine)
                    {
                        if (wholeColumns)
                        {
                            target = columnBuilder;
                        }
                        else if (!wholeRows)
                        {
                            append = false;
                        }
                    }
                    if (append)
                    {
                        if (target.Length > 0)
                        {
                            target.Append(',');
                        }
                        target.Append(text);
                    }
                    break;
                }
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;
                default:
                    position++;
                    break;
            }
        }
        rows = rowBuilder.Length == 0 ? null : rowBuilder.ToString();
        columns = columnBuilder.Length == 0 ? null : columnBuilder.ToString();
    }

    /// <summary>
    /// Encodes a range as a length-prefixed record for a sheet of the current book, in the layout
    /// ReadRecordValues decodes with offset -1. A range whose first and last rows and columns match
    /// is written as a 9-byte cell in a 17-byte array. Anything else becomes a 15-byte area in 23
    /// bytes. For example, a single cell gives 9 in byte 0, token 58 at byte 4, the row at byte 7
    /// and the column at byte 11.
    /// </summary>
    internal static byte[] BuildRefRecordBytes(WorkbookContext context, int sheetIndex, ArrowTheme range)
    {
        byte[] record;
        // The two-argument ailt maps the book and sheet to a reference index, which is stored at
        // bytes 5..6 once the body is written.
        int referenceIndex = context.hss().ailt(context.hsx(), sheetIndex);
        if (range.pjc != range.pjd || range.pje != range.pjf)
        {
            record = new byte[23];
            record[0] = 15;
            record[4] = 59;
            ByteReader.aclr(record, 7, range.pjc, 0, true, false);
            ByteReader.aclr(record, 11, range.pjd, 0, true, false);
            ByteReader.aclp(record, 15, range.pje, 0, true, false);
            ByteReader.aclp(record, 17, range.pjf, 0, true, false);
        }
        else
        {
            record = new byte[17];
            record[0] = 9;
            record[4] = 58;
            ByteReader.aclr(record, 7, range.pjc, 0, true, false);
            ByteReader.aclp(record, 11, range.pje, 0, true, false);
        }
        // The cast keeps only the low 16 bits, matching the two-byte index field that the readers
        // parse with ToUInt16.
        Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, record, 5, 2);
        return record;
    }

    /// <summary>
    /// Compiles text for the given sheet through StringRecordWriter.avfl and wraps the bytes with a
    /// four-byte length prefix. It returns null when the writer reports failure or yields nothing.
    /// text must not be null, since IndexOf is called on it first.
    /// </summary>
    internal static byte[] BuildStringRecordBytes(WorkbookContext context, int sheetIndex, string text)
    {
        byte[] data = null;
        bool success = false;
        // Text without a comma goes through the six-argument avfl overload; comma-separated text
        // goes through the five-argument one.
        if (text.IndexOf(',') == -1)
        {
            data = StringRecordWriter.avfl(context, sheetIndex, text, true, true, true, out success);
        }
        else
        {
            data = StringRecordWriter.avfl(context, sheetIndex, text, false, true, out success);
        }
        if (!success)
        {
            return null;
        }
        if (data == null)
        {
            return null;
        }
        // The result holds the data length, the data, and four zero bytes after it. For example, 9
        // bytes of data give a 17-byte array with 9 in its prefix.
        byte[] result = new byte[data.Length + 8];
        Array.Copy(BitConverter.GetBytes(data.Length), 0, result, 0, 4);
        Array.Copy(data, 0, result, 4, data.Length);
        return result;
    }
}
