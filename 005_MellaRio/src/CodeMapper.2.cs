/*
 * Helpers for CodeMapper that move integers into and out of byte buffers, and convert cell values,
 * cell ranges and enum settings to and from text. The byte helpers pair up: WriteInt16 stores the
 * low byte first, and ReadUInt16 reads that layout back as an unsigned value from 0 to 65535. The
 * range formatters turn zero-based CellRange4 rows and columns into one-based text, and ParseRange
 * goes the other way through DateConverter3.ParseCellName. Most enum mappers have a parse partner
 * that compares against decoded strings. Both directions throw FormulaException with
 * InvalidArgument for values they don't handle.
 */
using System;
using System.Collections;
using System.Text;

internal partial class CodeMapper
{
    /// <summary>
    /// Reads two bytes and returns them as an unsigned 16-bit value in an int. Bytes {0xFE, 0xFF}
    /// give 0xFFFE, which is 65534.
    /// </summary>
    internal static int ReadUInt16(byte[] buffer, int offset)
    {
        // The narrowing cast keeps only the low 16 bits, so 0xFFFE becomes the short -2.
        short value = (short)ReadBigEndianValue(buffer, offset, 2);
        if (value >= 0)
        {
            return value;
        }
        // Masking a negative short with 65535 restores the unsigned value: -2 & 65535 gives 65534.
        // Without it, callers would see negative counts or offsets.
        return value & 65535;
    }

    /// <summary>
    /// Combines length bytes into a long, starting at offset. The loop walks from the highest index
    /// down and shifts left before each OR, so the byte at offset ends up least significant. Bytes
    /// {0x34, 0x12} give 0x1234, which is 4660. Lengths above 8 push the earlier bytes out of the
    /// long.
    /// </summary>
    internal static long ReadBigEndianValue(byte[] buffer, int offset, int length)
    {
        long result = 0;
        for (int index = offset + length - 1; index >= offset; index--)
        {
            result <<= 8;
            result |= buffer[index] & 255;
        }
        return result;
    }

    /// <summary>
    /// The short widens to a long with its sign kept, so -2 is written as 0xFE then 0xFF.
    /// ReadUInt16 reads that back as 65534.
    /// </summary>
    internal static void WriteInt16(byte[] buffer, int offset, short value)
    {
        WriteLittleEndianValue(buffer, offset, 2, (long)value);
    }

    /// <summary>
    /// Writes the low byte of value at offset and each next byte one index higher. The shift keeps
    /// the sign, so negative values fill higher bytes with 0xFF. The buffer must hold offset +
    /// length bytes, or an IndexOutOfRangeException is thrown partway through the write.
    /// </summary>
    internal static void WriteLittleEndianValue(byte[] buffer, int offset, int length, long value)
    {
        for (int index = offset; index < length + offset; index++)
        {
            buffer[index] = (byte)(value & 255L);
            value >>= 8;
        }
    }

    /// <summary>
    /// Returns a pair in which index 0 holds the value as text and index 1 holds a decoded tag. The
    /// tag for every handled type comes from the same Decode call.
    /// </summary>
    internal static string[] DescribeValue(Cell3 cell)
    {
        string[] result = new string[2];
        object value = cell.GetValue();
        // A null cell value would throw at GetType before the switch is reached.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case TypeCode.Boolean:
                result[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("era", 16);
                // The text is chosen from the cell's BoolValue, not from the boxed value read
                // above.
                result[0] = cell.BoolValue() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode(" ", 16) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("pvb", 16);
                return result;
            case TypeCode.Int32:
            // Int32, Double and DateTime values are all written from cell.NumericValue() with
            // ToInvariantString. A DateTime is therefore emitted through its numeric form, not
            // through its own formatting.
            case TypeCode.Double:
            case TypeCode.DateTime:
                result[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("era", 16);
                result[0] = ToInvariantString(cell.NumericValue());
                return result;
            case TypeCode.String:
                result[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("era", 16);
                result[0] = (string)value;
                return result;
            // Types such as Decimal or Int64 are not handled, and they reach this throw.
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("prhspq>nro", 16));
        }
    }

    /// <summary>
    /// Joins the formatted text of every selected range, with a decoded separator between entries
    /// but not before the first. A sheet with no selection list returns a fixed decoded string, and
    /// an empty list returns an empty string.
    /// </summary>
    internal static string FormatRangeList(WorksheetRecord sheet)
    {
        RangeList selections = sheet.GetSelections();
        if (selections == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("!", 3);
        }
        StringBuilder builder = new StringBuilder();
        ArrayList ranges = selections.GetRanges();
        for (int index = 0; index < ranges.Count; index++)
        {
            CellRange4 range = (CellRange4)ranges[index];
            if (index > 0)
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 3));
            }
            builder.Append(FormatCellRange(range));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes the column name from DateConverter3 followed by the one-based row; zero-based row 4
    /// becomes 5. The end cell is added only when the range covers more than one cell.
    /// </summary>
    internal static string FormatCellRange(CellRange4 range)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(DateConverter3.GetColumnName(range.FirstColumn)).Append(ToInvariantString(range.FirstRow + 1));
        // A single cell, where both the rows and the columns are equal, is written without the
        // separator or the end cell.
        if (range.FirstColumn != range.LastColumn || range.FirstRow != range.LastRow)
        {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 8)).Append(DateConverter3.GetColumnName(range.LastColumn)).Append(ToInvariantString(range.LastRow + 1));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes a numeric reference in one of three shapes, each part starting with the same decoded
    /// token. Full-height ranges give columns only, full-width ranges give rows only, and any other
    /// range gives row then column. Every number is one-based.
    /// </summary>
    internal static string FormatAreaReference(CellRange4 range)
    {
        StringBuilder builder = new StringBuilder();
        // A range counts as full height when it starts at row 0 and ends at 65535 or 1048575. Full
        // height is tested before full width, so a range from (0,0) to (65535,255) is written as
        // columns 1 to 256.
        bool wholeColumns = range.FirstRow == 0 && (range.LastRow == 65535 || range.LastRow == 1048575);
        if (wholeColumns)
        {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.FirstColumn + 1));
            // The end column is added only when it differs from the start column.
            if (range.FirstColumn != range.LastColumn)
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.LastColumn + 1));
            }
            return builder.ToString();
        }
        // A range counts as full width when it starts at column 0 and ends at column 255 or 16383.
        bool wholeRows = range.FirstColumn == 0 && (range.LastColumn == 255 || range.LastColumn == 16383);
        if (wholeRows)
        {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.FirstRow + 1));
            // In this branch FirstColumn is 0 and LastColumn is 255 or 16383, so the test always
            // holds and the end row is always written.
            if (range.FirstColumn != range.LastColumn || range.FirstRow != range.LastRow)
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.LastRow + 1));
            }
            return builder.ToString();
        }
        // For a general range, FirstRow 2 and FirstColumn 3 are written as 3 and then 4. The end
        // pair follows only when the range covers more than one cell.
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.FirstRow + 1)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.FirstColumn + 1));
        if (range.FirstColumn != range.LastColumn || range.FirstRow != range.LastRow)
        {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.LastRow + 1)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("71", 6)).Append(ToInvariantString(range.LastColumn + 1));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses text made of one cell name, or two cell names joined by ':', into a CellRange4. The
    /// text must not be null, because Replace is called on it first.
    /// </summary>
    internal static CellRange4 ParseRange(string text)
    {
        CellRange4 range = new CellRange4();
        // Every occurrence of the decoded token is removed before the split, so it never reaches
        // ParseCellName.
        string cleaned = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("7", 7), "");
        string[] parts = cleaned.Split(new char[] { ':' });
        int row;
        int column;
        DateConverter3.ParseCellName(parts[0], out row, out column);
        range.FirstRow = row;
        range.FirstColumn = column;
        // Only the first two parts are used, and anything after a second ':' is ignored. The
        // column variable from the first parse is reused for the end cell.
        if (parts.Length != 1)
        {
            int lastRow;
            DateConverter3.ParseCellName(parts[1], out lastRow, out column);
            range.LastRow = lastRow;
            range.LastColumn = column;
        }
        else
        {
            // One cell name gives a range whose start and end are the same cell.
            range.LastRow = range.FirstRow;
            range.LastColumn = range.FirstColumn;
        }
        return range;
    }

    /// <summary>
    /// Maps each listed LabelKind to a decoded string and throws for any other value.
    /// </summary>
    internal static string ToLabel(LabelKind kind)
    {
        switch (kind)
        {
            case LabelKind.Default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 8);
            case LabelKind.Custom:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 8);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 8));
        }
    }

    /// <summary>
    /// Compares text against decoded strings with case-sensitive ordinal equality. The first match
    /// wins, and null or unmatched text throws.
    /// </summary>
    internal static LabelKind ParseLabel(string text)
    {
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12))
            {
                return LabelKind.Default;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12))
            {
                return LabelKind.Custom;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12))
            {
                return LabelKind.Custom;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12));
    }

    /// <summary>
    /// Maps each listed ColorMode3 to a decoded keyword and throws for any other value.
    /// </summary>
    internal static string ToKeyword(ColorMode3 mode)
    {
        switch (mode)
        {
            case ColorMode3.Automatic:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 4);
            case ColorMode3.Indexed:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 4);
            case ColorMode3.Rgb:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 4);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 4));
        }
    }

    /// <summary>
    /// Tests the candidates in order and returns on the first exact match. Null or unmatched text
    /// throws FormulaException.
    /// </summary>
    internal static ColorMode3 ParseKeyword(string text)
    {
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12))
            {
                return ColorMode3.Automatic;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12))
            {
                return ColorMode3.Indexed;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12))
            {
                return ColorMode3.Rgb;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 12));
    }

    /// <summary>
    /// Maps each of the four listed BorderStyle5 values to a decoded code and throws for any other
    /// value.
    /// </summary>
    internal static string ToCode(BorderStyle5 style)
    {
        switch (style)
        {
            case BorderStyle5.None:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 2);
            case BorderStyle5.Thin:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 2);
            case BorderStyle5.Medium:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 2);
            case BorderStyle5.Thick:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 2);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 2));
        }
    }

    /// <summary>
    /// Checks four candidates in order with exact, case-sensitive equality. The first match wins,
    /// and null or unmatched text throws.
    /// </summary>
    internal static BorderStyle5 ParseCode(string text)
    {
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 7))
            {
                return BorderStyle5.None;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 7))
            {
                return BorderStyle5.Thin;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 7))
            {
                return BorderStyle5.Medium;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 7))
            {
                return BorderStyle5.Thick;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("gjc", 7));
    }

    /// <summary>
    /// Maps the two listed AlignmentMode values to decoded strings and throws for any other value.
    /// </summary>
    internal static string ToMode(AlignmentMode mode)
    {
        switch (mode)
        {
            case AlignmentMode.Horizontal:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 19);
            case AlignmentMode.Vertical:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 19);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 19));
        }
    }

    internal static AlignmentMode ParseMode(string text)
    {
        // Lowercasing with the current culture makes the match ignore case. Text must be non-null,
        // because ToLower runs before the null check.
        string lowered = text.ToLower();
        if (lowered != null)
        {
            if (lowered == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 5))
            {
                return AlignmentMode.Horizontal;
            }
            if (lowered == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 5))
            {
                return AlignmentMode.Vertical;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 5));
    }

    /// <summary>
    /// Maps each of the eight listed CategoryKind values to a decoded string and throws for any
    /// other value; no parsing counterpart appears alongside it.
    /// </summary>
    internal static string ToCategory(CategoryKind kind)
    {
        switch (kind)
        {
            case CategoryKind.General:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            case CategoryKind.Number:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            case CategoryKind.Currency:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            case CategoryKind.Date:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            case CategoryKind.Time:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            case CategoryKind.Percentage:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            case CategoryKind.Text:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            case CategoryKind.Custom:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("cbc", 6));
        }
    }
}
