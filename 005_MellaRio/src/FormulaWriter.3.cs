/*
 * Turns binary formula tokens back into formula text. Some operand readers return reference text
 * built in a fresh StringBuilder, while others write into the shared formulaText builder. A marks
 * list records where each operand's text begins in formulaText. The grouping and function handlers
 * insert commas and wrapping text at those recorded positions, working from the last operand
 * backward, and then drop the marks they consumed, so the marks list must match the operands
 * already written. AppendArrayConstant reads from the shared position field, while the other
 * readers take an explicit offset.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaWriter
{
    #region Analyse formula

    /// <summary>
    /// Reads an operand token that refers to an array formula or a defined name.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="baseRow"></param>
    /// <param name="baseColumn"></param>
    /// <returns></returns>
    private string ReadOperand(byte[] data, ref int offset, int baseRow, int baseColumn)
    {
        // The kind byte sits one past offset. A kind of 25 hands the whole token to
        // ArrayFormulaParser.baqv and then skips 14 bytes, and any kind other than 25 or 29 skips
        // just one byte.
        byte kind = data[offset + 1];
        if (kind == 25)
        {
            string arrayText = ArrayFormulaParser.baqv(tokenStack, currentFormula, data, offset, baseRow, baseColumn);
            offset = offset + 14;
            return arrayText;
        }
        if (kind != 29)
        {
            offset = offset + 1;
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }

        // For kind 29 a 32-bit index follows at offset + 2, so the token is 6 bytes long. Offset
        // moves past it before the stack is consulted, so the caller keeps reading after the token
        // even when no name text can be produced.
        int nameIndex = BitConverter.ToInt32(data, offset + 2);
        offset = offset + 6;

        // The result depends on the runtime type of what tokenStack.tcm() returns. Null or an
        // unhandled type yields the RecordTableEnumerator.b text, a DefinedName formats the index
        // against the current rowIndex, and a BindingContext resolves the index on its own.
        if (tokenStack.tcm() == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        if (tokenStack.tcm() is DefinedName)
        {
            DefinedName definedName = (DefinedName)tokenStack.tcm();
            return definedName.FormatReference(nameIndex, rowIndex);
        }
        if (tokenStack.tcm() is BindingContext)
        {
            BindingContext context = (BindingContext)tokenStack.tcm();
            return context.amfg(nameIndex);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
    }

    /// <summary>
    /// Appends an array constant ({...}) read at the current position.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="marks"></param>
    private void AppendArrayConstant(byte[] data, ArrayList marks)
    {
        // The constant's start in formulaText is recorded before the opening brace, so a later
        // grouping or function handler can insert text in front of the whole constant.
        marks.Add(formulaText.Length);
        formulaText.Append('{');

        // A column count and then a row count, each a 32-bit integer, precede the elements. The
        // elements are read through the shared position field, which is left just past the last
        // element.
        int columnCount = BitConverter.ToInt32(data, position);
        position += 4;
        int rowCount = BitConverter.ToInt32(data, position);
        position += 4;

        // Negative counts, or more elements than there are remaining bytes, are rejected before
        // any element is read. The product is taken as long so that, for example, 65536 columns by
        // 65536 rows cannot wrap around to a small int.
        if (columnCount < 0 || rowCount < 0 || (long)columnCount * rowCount > data.Length - position)
        {
            throw new ArgumentOutOfRangeException("data");
        }

        // Elements are stored row by row, with commas between columns and semicolons between rows,
        // so 2 columns by 2 rows of the numbers 1, 2, 3, 4 give {1,2;3,4}.
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                bool isLast = column == columnCount - 1;
                byte kind = data[position];
                switch (kind)
                {
                    case 0:
                        {
                            // A number element is the kind byte plus an 8-byte double, 9 bytes in
                            // all. Append(double) formats it with the current culture's rules.
                            position++;
                            formulaText.Append(BitConverter.ToDouble(data, position));
                            position += 8;
                            if (!isLast)
                            {
                                formulaText.Append(',');
                            }
                            break;
                        }
                    case 1:
                        {
                            // A text element is the kind byte, a 16-bit character count and that
                            // many UTF-16 code units, so a count of 3 takes 1 + 2 + 6 bytes. Its
                            // text is wrapped on both sides by the RecordTableEnumerator.b text.
                            position++;
                            int length = BitConverter.ToUInt16(data, position);
                            formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            // An empty text still occupies its 2 count bytes, so only those are
                            // skipped.
                            if (length == 0)
                            {
                                position += 2;
                            }
                            else
                            {
                                string text = Encoding.Unicode.GetString(data, position + 2, length * 2);
                                position += 2 + length * 2;
                                if (text != null && text != "")
                                {
                                    text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                                }
                                formulaText.Append(text);
                            }
                            formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            if (!isLast)
                            {
                                formulaText.Append(',');
                            }
                            break;
                        }
                    case 2:
                        {
                            StringBuilder target = formulaText;
                            string value;
                            // The byte after the kind byte selects which text is written, and the
                            // element takes 2 bytes. Position is advanced only after the comma is
                            // appended.
                            if (data[position + 1] == 1)
                            {
                                value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                            }
                            else
                            {
                                value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                            }
                            target.Append(value);
                            if (!isLast)
                            {
                                formulaText.Append(',');
                            }
                            position += 2;
                            break;
                        }
                    case 3:
                        break;
                    case 4:
                        {
                            // This element takes 5 bytes in all, of which only the byte after the
                            // kind byte is used, passed to CodeConverter.FormatByteKind.
                            formulaText.Append(CodeConverter.FormatByteKind(data[position + 1]));
                            if (!isLast)
                            {
                                formulaText.Append(',');
                            }
                            position += 5;
                            break;
                        }
                }
            }

            if (row != rowCount - 1)
            {
                formulaText.Append(';');
            }
        }

        formulaText.Append('}');
    }

    /// <summary>
    /// Skips an extended token and returns the offset behind it.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="marks"></param>
    /// <returns></returns>
    private int SkipExtendedToken(byte[] data, int offset, ArrayList marks)
    {
        // The kind byte is at offset itself. For kind 4 a 16-bit length sits 3 bytes in and the
        // result is offset + 3 + length, so a length of 10 at offset 100 returns 113.
        byte kind = data[offset];
        if (kind == 4)
        {
            offset += 3;
            int length = BitConverter.ToUInt16(data, offset);
            offset += length;
            return offset;
        }
        if (kind == 16)
        {
            // Kind 16 wraps the text of the most recent operand, found through the last mark, with
            // the RecordTableEnumerator.b text on both sides, so marks must not be empty here.
            // That mark still points at the start of the now-wrapped text.
            int start = (int)marks[marks.Count - 1];
            formulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        // Every kind other than 4 is taken as 3 bytes long.
        offset += 3;
        return offset;
    }

    /// <summary>
    /// Reads an area reference (whole columns, whole rows or a cell range).
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    private string ReadAreaText(byte[] data, int offset)
    {
        // The area is 12 bytes: 32-bit first and last rows at offset and offset + 4, then the
        // first and last columns read by ValueCodec.ReadShortRef at offset + 8 and offset + 10.
        // The flag bytes at offset + 9 and offset + 11 steer the first and the last end point.
        int firstRow = BitConverter.ToInt32(data, offset);
        int lastRow = BitConverter.ToInt32(data, offset + 4);
        int firstColumn = ValueCodec.ReadShortRef(data, offset + 8);
        int lastColumn = ValueCodec.ReadShortRef(data, offset + 10);
        byte flags;
        StringBuilder text = new StringBuilder();

        // Rows 0 through 1048575 mean the area covers every row, so only the two columns are
        // written, through DateConverter.avgp. A cleared 64 bit puts the prefix text before a
        // column.
        if (firstRow == 0 && lastRow == 1048575)
        {
            flags = data[offset + 9];
            if ((flags & 64) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            }
            text.Append(DateConverter.avgp(firstColumn));
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            flags = data[offset + 11];
            if ((flags & 64) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            }
            text.Append(DateConverter.avgp(lastColumn));
            return text.ToString();
        }

        // Columns 0 through 16383 likewise mean every column, so only rows are written, and bit
        // 128 steers the row prefix. Rows are stored zero-based, so a stored row of 4 is written
        // as 5.
        if (firstColumn == 0 && lastColumn == 16383)
        {
            flags = data[offset + 9];
            if ((flags & 128) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            }
            text.Append(firstRow + 1);
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            flags = data[offset + 11];
            if ((flags & 128) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            }
            text.Append(lastRow + 1);
            return text.ToString();
        }

        // Otherwise each end point is written as column then row. Bit 64 of its flag byte steers
        // the column prefix and bit 128 the row prefix, so with neither bit set all four parts get
        // the prefix text.
        flags = data[offset + 9];
        if ((flags & 64) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        text.Append(DateConverter.avgp(firstColumn));
        if ((flags & 128) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        text.Append(firstRow + 1);
        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        flags = data[offset + 11];
        if ((flags & 64) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        text.Append(DateConverter.avgp(lastColumn));
        if ((flags & 128) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        text.Append(lastRow + 1);
        return text.ToString();
    }

    /// <summary>
    /// Reads an area reference whose rows and columns are relative to a base cell.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="baseRow"></param>
    /// <param name="baseColumn"></param>
    /// <returns></returns>
    private string ReadRelativeAreaText(byte[] data, int offset, int baseRow, int baseColumn)
    {
        // The flags are read first because ValueCodec.ResolveSharedRow and ResolveSharedColumn
        // take them to turn the stored row and column into values against baseRow and baseColumn.
        // The byte layout matches ReadAreaText.
        byte firstFlags = data[offset + 9];
        byte lastFlags = data[offset + 11];
        int firstRow = ValueCodec.ResolveSharedRow(data, offset, baseRow, firstFlags);
        int lastRow = ValueCodec.ResolveSharedRow(data, offset + 4, baseRow, lastFlags);
        int firstColumn = ValueCodec.ResolveSharedColumn(data, offset + 8, baseColumn, firstFlags);
        int lastColumn = ValueCodec.ResolveSharedColumn(data, offset + 10, baseColumn, lastFlags);
        byte flags;
        StringBuilder text = new StringBuilder();

        // The same whole-column, whole-row and general cases as in ReadAreaText follow, tested on
        // the resolved values. Here the RecordTableEnumerator.b text for argument 7 serves as both
        // prefix and separator.
        if (firstRow == 0 && lastRow == 1048575)
        {
            flags = data[offset + 9];
            if ((flags & 64) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            text.Append(DateConverter.avgp(firstColumn));
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            flags = data[offset + 11];
            if ((flags & 64) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            text.Append(DateConverter.avgp(lastColumn));
            return text.ToString();
        }

        if (firstColumn == 0 && lastColumn == 16383)
        {
            flags = data[offset + 9];
            if ((flags & 128) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            text.Append(firstRow + 1);
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            flags = data[offset + 11];
            if ((flags & 128) == 0)
            {
                text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            text.Append(lastRow + 1);
            return text.ToString();
        }

        flags = data[offset + 9];
        if ((flags & 64) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        text.Append(DateConverter.avgp(firstColumn));
        if ((flags & 128) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        text.Append(firstRow + 1);
        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        flags = data[offset + 11];
        if ((flags & 64) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        text.Append(DateConverter.avgp(lastColumn));
        if ((flags & 128) == 0)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        text.Append(lastRow + 1);
        return text.ToString();
    }

    /// <summary>
    /// Reads a single cell reference relative to a base cell.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="baseRow"></param>
    /// <param name="baseColumn"></param>
    /// <returns></returns>
    private string ReadAbsoluteCellText(byte[] data, int offset, int baseRow, int baseColumn)
    {
        // The cell is 6 bytes: a 32-bit row at offset, a column at offset + 4, and a flag byte at
        // offset + 5 that both resolving calls receive. A cleared 64 bit writes $ before the
        // column, and a cleared 128 bit writes it before the row.
        byte flags = data[offset + 5];
        int row = ValueCodec.ResolveSharedRow(data, offset, baseRow, flags);
        int column = ValueCodec.ResolveSharedColumn(data, offset + 4, baseColumn, flags);
        StringBuilder text = new StringBuilder();

        if ((flags & 64) == 0)
        {
            text.Append('$');
        }
        text.Append(DateConverter.avgp(column));
        if ((flags & 128) == 0)
        {
            text.Append('$');
        }
        // A resolved row of 0 is written as 1.
        text.Append(row + 1);
        return text.ToString();
    }

    /// <summary>
    /// Reads a single cell reference.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    private string ReadNameText(byte[] data, int offset)
    {
        // This uses the same 6-byte layout as ReadAbsoluteCellText but takes the stored row and
        // column as they are, with no base cell. A set 64 or 128 bit turns off the prefix for the
        // column or the row.
        int row = BitConverter.ToInt32(data, offset);
        int column = ValueCodec.ReadShortRef(data, offset + 4);
        bool absoluteRow = true;
        bool absoluteColumn = true;
        byte flags = data[offset + 5];

        if ((flags & 64) != 0)
        {
            absoluteColumn = false;
        }
        if ((flags & 128) != 0)
        {
            absoluteRow = false;
        }

        StringBuilder text = new StringBuilder();
        if (absoluteColumn)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        text.Append(DateConverter.avgp(column));
        if (absoluteRow)
        {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        text.Append(row + 1);
        return text.ToString();
    }

    /// <summary>
    /// Joins the last operands with separators and wraps them.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="marks"></param>
    private void CollapseSeparatedOperands(byte[] data, int offset, ArrayList marks)
    {
        // The byte at offset holds one more than the number of operands to join, so a byte of 4
        // joins the last 3 operands.
        int count = data[offset] - 1;
        // Commas go in at the marks of every operand but the first, starting from the newest.
        // Inserting at later positions first keeps the earlier marks pointing at the right
        // characters. With marks [5, 10, 15, 20] and 3 operands, commas go in at 20 and then at
        // 15.
        for (int index = 1; index < count; index++)
        {
            int mark = (int)marks[marks.Count - index];
            formulaText.Insert(mark, ',');
        }

        int first = marks.Count - count;
        int start;
        // With a byte of 0 or 1 there is no operand to wrap, so the opening text is inserted at
        // the end and the result is an empty pair.
        if (first >= marks.Count)
        {
            start = formulaText.Length;
        }
        else
        {
            start = (int)marks[first];
        }
        // In the example the opening text goes in at 10, before the first operand.
        formulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));

        // All marks of the joined operands are then dropped, the first included, so in the example
        // [5, 10, 15, 20] becomes [5].
        if (data[offset] - 1 > 0)
        {
            marks.RemoveRange(marks.Count - data[offset] + 1, data[offset] - 1);
        }
        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    }

    /// <summary>
    /// Joins the last arguments with commas and puts the function name before them.
    /// </summary>
    /// <param name="functionName"></param>
    /// <param name="argumentCount"></param>
    /// <param name="marks"></param>
    private void AppendConcatenatedText(string functionName, int argumentCount, ArrayList marks)
    {
        int start;
        // Commas are placed as in CollapseSeparatedOperands, from the newest argument's mark
        // backward.
        for (int index = 1; index < argumentCount; index++)
        {
            start = (int)marks[marks.Count - index];
            formulaText.Insert(start, ',');
        }

        // With no arguments, a new mark is pushed at the end of the text so that the bare function
        // name still counts as one operand.
        int first = marks.Count - argumentCount;
        if (first >= marks.Count)
        {
            start = formulaText.Length;
            marks.Add(start);
        }
        else
        {
            start = (int)marks[first];
        }
        // The name and the RecordTableEnumerator.b text go in front of the first argument, so that
        // argument's mark now points at the start of the call.
        formulaText.Insert(start, functionName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

        // Only the marks after the first argument are removed, which leaves the call as a single
        // operand. Three arguments with marks [5, 10, 15, 20] leave [5, 10].
        if (argumentCount - 1 > 0)
        {
            marks.RemoveRange(marks.Count - argumentCount + 1, argumentCount - 1);
        }
    }

    #endregion
}
