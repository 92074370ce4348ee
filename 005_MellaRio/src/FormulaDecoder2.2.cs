using System;
using System.Collections;
using System.Text;

internal partial class FormulaDecoder2
{
    /// <summary>
    /// Writes an inline array constant, row by row, into the formula text.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offsets">The start offsets of the operands written so far.</param>
    private void WriteArrayRecord(byte[] data, ArrayList offsets)
    {
        offsets.Add(this.formulaBuilder.Length);
        this.formulaBuilder.Append('{');
        var columnCount = BitConverter.ToInt32(data, this.position);
        this.position += 4;
        var rowCount = BitConverter.ToInt32(data, this.position);
        this.position += 4;

        for (var row = 0; row < rowCount; row++)
        {
            for (var column = 0; column < columnCount; column++)
            {
                var isLast = column == columnCount - 1;
                switch (data[this.position])
                {
                    case 0:
                    {
                        this.position++;
                        this.formulaBuilder.Append(BitConverter.ToDouble(data, this.position).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        this.position += 8;
                        if (!isLast)
                            this.formulaBuilder.Append(',');
                        break;
                    }
                    case 1:
                    {
                        this.position++;
                        int length = BitConverter.ToUInt16(data, this.position);
                        if (length == 0)
                        {
                            this.position += 2;
                        }
                        else
                        {
                            this.formulaBuilder.Append("");
                            var text = Encoding.Unicode.GetString(data, this.position + 2, length * 2);
                            this.position += 2 + length * 2;
                            this.formulaBuilder.Append(text);
                            this.formulaBuilder.Append("");
                        }
                        if (!isLast)
                            this.formulaBuilder.Append(',');
                        break;
                    }
                    case 2:
                    {
                        this.formulaBuilder.Append(data[this.position + 1] == 1);
                        if (!isLast)
                            this.formulaBuilder.Append(',');
                        this.position += 2;
                        break;
                    }
                    case 4:
                    {
                        this.formulaBuilder.Append(CodeConverter.FormatByteKind(data[this.position + 1]));
                        if (!isLast)
                            this.formulaBuilder.Append(',');
                        this.position += 5;
                        break;
                    }
                }
            }

            if (row != rowCount - 1)
                this.formulaBuilder.Append(';');
        }

        this.formulaBuilder.Append('}');
    }

    /// <summary>
    /// Skips a token segment, wrapping the last operand where the token requires it.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offset">The current offset, advanced past the segment.</param>
    /// <param name="offsets">The start offsets of the operands written so far.</param>
    private void SkipTokenSegment(byte[] data, ref int offset, ArrayList offsets)
    {
        var tokenKind = data[offset];
        if (tokenKind == 4)
        {
            offset = offset + 3;
            int length = BitConverter.ToUInt16(data, offset);
            offset = offset + length;
            return;
        }

        if (tokenKind == 16)
        {
            var start = (int)offsets[offsets.Count - 1];
            this.formulaBuilder.Insert(start, "");
            this.formulaBuilder.Append("");
            offset = offset + 3;
            return;
        }

        offset = offset + 3;
    }

    /// <summary>
    /// Appends the letters of a zero-based column index.
    /// </summary>
    /// <param name="column">The column index.</param>
    /// <param name="builder">The target builder.</param>
    private void AppendColumnName(byte column, StringBuilder builder)
    {
        var high = (byte)(column / 26);
        var low = (byte)(column % 26);
        if (high > 0)
        {
            var first = (char)(high + 64);
            var second = (char)(low + 65);
            builder.Append(first);
            builder.Append(second);
            return;
        }
        builder.Append((char)(low + 65));
    }

    /// <summary>
    /// Resolves the sheet part of a reference from its external sheet index.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offset">The offset of the external sheet index.</param>
    /// <param name="isInvalid">Set to true when the sheet cannot be resolved.</param>
    /// <returns>The sheet reference text.</returns>
    private string ResolveSheetReference(byte[] data, int offset, out bool isInvalid)
    {
        isInvalid = false;
        int externIndex = BitConverter.ToUInt16(data, offset);
        var sheetIndex = this.sheetTable.GetExternSheetTable().GetSheetIndex(externIndex);
        if (sheetIndex < 0 || sheetIndex >= this.sheetTable.Count)
        {
            isInvalid = true;
            return "";
        }
        return ValueCodec.BuildReference(externIndex, this.sheetTable, 0, null);
    }

    /// <summary>
    /// Formats an area reference, shifting its relative parts by the given offsets.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offset">The offset of the area.</param>
    /// <param name="rowOffset">The row shift for relative rows.</param>
    /// <param name="columnOffset">The column shift for relative columns.</param>
    /// <returns>The area reference text.</returns>
    private string FormatAreaReference(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        var firstRow = BitConverter.ToInt32(data, offset);
        var firstColumn = ValueCodec.ReadShortRef(data, offset + 8);
        var lastRow = BitConverter.ToInt32(data, offset + 4);
        var lastColumn = ValueCodec.ReadShortRef(data, offset + 10);
        var builder = new StringBuilder();
        var firstRowAbsolute = (data[offset + 9] & 128) == 0;
        var firstColumnAbsolute = (data[offset + 9] & 64) == 0;
        var lastRowAbsolute = (data[offset + 11] & 128) == 0;
        var lastColumnAbsolute = (data[offset + 11] & 64) == 0;

        if (firstRow == 0 && lastRow == 1048575)
        {
            if (firstColumnAbsolute)
                builder.Append("");
            builder.Append(DateConverter.GetColumnName(firstColumn));
            builder.Append(':');
            builder.Append('.');
            if (lastColumnAbsolute)
                builder.Append("");
            builder.Append(DateConverter.GetColumnName(lastColumn));
            return builder.ToString();
        }

        if (firstColumn == 0 && lastColumn == 16383)
        {
            if (firstRowAbsolute)
                builder.Append("");
            builder.Append(firstRow + 1);
            builder.Append(':');
            builder.Append('.');
            if (lastRowAbsolute)
                builder.Append("");
            builder.Append(lastRow + 1);
            return builder.ToString();
        }

        if (firstColumnAbsolute)
            builder.Append('$');
        else
            firstColumn = ShiftWrapped(firstColumn, columnOffset, 16383);
        builder.Append(DateConverter.GetColumnName(firstColumn));

        if (firstRowAbsolute)
            builder.Append('$');
        else
            firstRow = ShiftWrapped(firstRow, rowOffset, 1048575);
        builder.Append(firstRow + 1);
        builder.Append(':');
        builder.Append('.');

        if (lastColumnAbsolute)
            builder.Append('$');
        else
            lastColumn = ShiftWrapped(lastColumn, columnOffset, 16383);
        builder.Append(DateConverter.GetColumnName(lastColumn));

        if (lastRowAbsolute)
            builder.Append('$');
        else
            lastRow = ShiftWrapped(lastRow, rowOffset, 1048575);
        builder.Append(lastRow + 1);
        return builder.ToString();
    }

    /// <summary>
    /// Formats an area reference as stored, without shifting it.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offset">The offset of the area.</param>
    /// <param name="rowOffset">The row shift; not applied.</param>
    /// <param name="columnOffset">The column shift; not applied.</param>
    /// <returns>The area reference text.</returns>
    private string FormatRelativeAreaReference(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        var firstRow = BitConverter.ToInt32(data, offset);
        var lastRow = BitConverter.ToInt32(data, offset + 4);
        var firstColumn = ValueCodec.ReadShortRef(data, offset + 8);
        var lastColumn = ValueCodec.ReadShortRef(data, offset + 10);
        var builder = new StringBuilder();
        var firstRowAbsolute = (data[offset + 9] & 128) == 0;
        var firstColumnAbsolute = (data[offset + 9] & 64) == 0;
        var lastRowAbsolute = (data[offset + 11] & 128) == 0;
        var lastColumnAbsolute = (data[offset + 11] & 64) == 0;

        if (firstRow == 0 && lastRow == 1048575)
        {
            if (firstColumnAbsolute)
                builder.Append("");
            builder.Append(DateConverter.GetColumnName(firstColumn));
            builder.Append(':');
            builder.Append('.');
            if (lastColumnAbsolute)
                builder.Append("");
            builder.Append(DateConverter.GetColumnName(lastColumn));
            return builder.ToString();
        }

        if (firstColumn == 0 && lastColumn == 16383)
        {
            if (firstRowAbsolute)
                builder.Append("");
            builder.Append(firstRow + 1);
            builder.Append(':');
            builder.Append('.');
            if (lastRowAbsolute)
                builder.Append("");
            builder.Append(lastRow + 1);
            return builder.ToString();
        }

        if (firstColumnAbsolute)
            builder.Append('$');
        builder.Append(DateConverter.GetColumnName(firstColumn));
        if (firstRowAbsolute)
            builder.Append('$');
        builder.Append(firstRow + 1);
        builder.Append(':');
        builder.Append('.');
        if (lastColumnAbsolute)
            builder.Append('$');
        builder.Append(DateConverter.GetColumnName(lastColumn));
        if (lastRowAbsolute)
            builder.Append('$');
        builder.Append(lastRow + 1);
        return builder.ToString();
    }

    /// <summary>
    /// Formats a single cell reference whose relative parts depend on the shared formula position.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offset">The offset of the cell.</param>
    /// <param name="rowOffset">The row of the shared formula.</param>
    /// <param name="columnOffset">The column of the shared formula.</param>
    /// <returns>The cell reference text.</returns>
    private string FormatCellRange(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        var row = ValueCodec.ResolveSharedRow(data, offset, rowOffset, data[offset + 5]);
        var column = ValueCodec.ResolveSharedColumn(data, offset + 4, columnOffset, data[offset + 5]);
        var flags = data[offset + 5];
        var builder = new StringBuilder();
        if ((flags & 64) == 0)
            builder.Append('$');
        builder.Append(DateConverter.GetColumnName(column));
        if ((flags & 128) == 0)
            builder.Append('$');
        builder.Append(DateConverter.GetRowName(row));
        return builder.ToString();
    }

    /// <summary>
    /// Formats a cell reference with absolute markers on its fixed parts.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offset">The offset of the cell.</param>
    /// <returns>The cell reference text, or null when no row number is found.</returns>
    private string FormatNameReference(byte[] data, int offset)
    {
        var row = BitConverter.ToInt32(data, offset);
        var column = ValueCodec.ReadShortRef(data, offset + 4);
        var flags = data[offset + 5];
        var rowAbsolute = (flags & 128) == 0;
        var columnAbsolute = (flags & 64) == 0;
        var cellName = DateConverter.GetCellName(row, column);

        if (!rowAbsolute && !columnAbsolute)
            return cellName;

        var builder = new StringBuilder(cellName);
        if (columnAbsolute)
            builder.Insert(0, '$');
        if (!rowAbsolute)
            return builder.ToString();

        for (var i = 1; i < builder.Length; i++)
        {
            if (char.IsDigit(builder[i]))
            {
                builder.Insert(i, '$');
                return builder.ToString();
            }
        }
        return null;
    }

    /// <summary>
    /// Joins the last operands into one list and encloses it.
    /// </summary>
    /// <param name="data">The token data.</param>
    /// <param name="offset">The offset of the operand count.</param>
    /// <param name="offsets">The start offsets of the operands written so far.</param>
    private void ApplyRangeOperators(byte[] data, int offset, ArrayList offsets)
    {
        var separatorCount = data[offset] - 1;
        for (var i = 1; i < separatorCount; i++)
        {
            var insertAt = (int)offsets[offsets.Count - i];
            this.formulaBuilder.Insert(insertAt, ',');
        }

        int start;
        var firstIndex = offsets.Count - separatorCount;
        if (firstIndex >= offsets.Count)
        {
            start = this.formulaBuilder.Length;
            offsets.Add(start);
        }
        else
        {
            start = (int)offsets[firstIndex];
        }

        this.formulaBuilder.Insert(start, "");
        if (data[offset] - 1 > 0)
            offsets.RemoveRange(offsets.Count - data[offset] + 1, data[offset] - 1);
        this.formulaBuilder.Append("");
    }

    /// <summary>
    /// Adds a shift to a value, wrapping past the maximum back to the start.
    /// </summary>
    private static int ShiftWrapped(int value, int delta, int maximum)
    {
        return value + delta <= maximum ? value + delta : value + delta - maximum - 1;
    }
}
