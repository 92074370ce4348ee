/*
 * Bulk writers copy arrays, lists and 2D grids of values into a worksheet's cells, starting from a
 * given row and column. Each writer first calls PrepareForEdit on the owning workbook, and most
 * then check the start position against the highest row index 0xfffff and the highest column index
 * 0x3fff. Input that would run past those limits is clipped rather than rejected, so only the part
 * that fits is written. Values are stored by SetValue, SetText, WriteValue or SetNumber, depending
 * on the element type and the method.
 */
using System;
using System.Collections;

internal partial class CellGrid : IEnumerable
{
    /// <summary>
    /// Writes a 2D grid of mixed values, with optional per-cell styles, whose top-left corner lands
    /// at (row, column). Cells come from the row collection rather than GetCell, so each sheet row
    /// is looked up once and its cells are taken from it.
    /// </summary>
    public void WriteCellGrid(object[,] values, object[,] styles, int row, int column, bool autoFormat)
    {
        string text;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        if (row < 0 || row > 0xfffff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("慗牼瑴噐⁌牯睓楯数潮", 10));
        }
        if (column < 0 || column > 0x3fff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("慗牼瑴噐⁌牯慣椠湤敭Ⱒ獡畎Щ牉汥愠直浥", 10));
        }
        // The loops run from 0 to these upper bounds, so the arrays are read as zero-based. An
        // empty dimension gives -1, and then nothing is written.
        int upperBound = values.GetUpperBound(0);
        int upperBound_2 = values.GetUpperBound(1);
        // Clips the grid to the sheet. For example, a 5-row grid starting at row 0xffffe has
        // upperBound 4, and 4 + 0xffffe exceeds 0xfffff, so upperBound becomes 1 and only rows
        // 0xffffe and 0xfffff are written.
        if ((upperBound + row) > 0xfffff)
        {
            upperBound = 0xfffff - row;
        }
        if ((upperBound_2 + column) > 0x3fff)
        {
            upperBound_2 = 0x3fff - column;
        }
        for (int i = 0; i <= upperBound; i++)
        {
            CellInfo4 rowInfo = this.GetRows().GetOrCreateRow(i + row, false, false);
            for (int j = 0; j <= upperBound_2; j++)
            {
                CellValue8 cell = rowInfo.GetOrCreateCell(column + j, false, true);
                // Strings are split into two paths. Those starting with the prefix returned by
                // Decode are stored as they are by WriteValue. All other strings go to SetText,
                // which also receives the autoFormat flag. Non-string values go to SetValue.
                if ((values[i, j] is string))
                {
                    text = (string)values[i, j];
                    if (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 10)))
                    {
                        cell.WriteValue(text);
                    }
                    else
                    {
                        cell.SetText(text, autoFormat);
                    }
                }
                else
                {
                    cell.SetValue(values[i, j]);
                }
                // The styles array is indexed with the same i and j as values, so it must cover at
                // least the clipped region. A null array or a null entry leaves that cell's style
                // unchanged.
                if (styles != null && styles[i, j] != null)
                {
                    cell.Seek((CellStyle5)styles[i, j]);
                }
            }
        }
    }

    /// <summary>
    /// Writes a one-dimensional array along a row, or down a column when isVertical is true, using
    /// SetValue for each element.
    /// </summary>
    public void WriteRow(object[] values, int row, int column, bool isVertical)
    {
        int num;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        if (row < 0 || row > 0xfffff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 13));
        }
        if (column < 0 || column > 0x3fff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 13));
        }
        int count = values.Length;
        if (!isVertical)
        {
            // Clips the count so the last cell written is at column 0x3fff at most. For example,
            // column 0x3ffd with 5 values gives 0x3ffd + 5 > 0x3fff, so count = 0x3fff - 0x3ffd +
            // 1 = 3.
            if ((column + count) > 0x3fff)
            {
                count = (0x3fff - column) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row, column + num, false).SetValue(values[num]);
            }
        }
        else
        {
            if ((row + count) > 0xfffff)
            {
                count = (0xfffff - row) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row + num, column, false).SetValue(values[num]);
            }
        }
    }

    /// <summary>
    /// Does the same as WriteRow, but for an ArrayList. Here the start position is checked by
    /// NameValidator2.CheckCellIndex, which runs before PrepareForEdit instead of after it.
    /// </summary>
    public void WriteList(ArrayList values, int row, int column, bool isVertical)
    {
        int num;
        NameValidator2.CheckCellIndex(row, column);
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        int count = values.Count;
        if (!isVertical)
        {
            if ((column + count) > 0x3fff)
            {
                count = (0x3fff - column) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row, column + num, false).SetValue(values[num]);
            }
        }
        else
        {
            if ((row + count) > 0xfffff)
            {
                count = (0xfffff - row) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row + num, column, false).SetValue(values[num]);
            }
        }
    }

    /// <summary>
    /// Writes values at a fixed spacing, leaving step empty cells between consecutive values. A
    /// step of 0 makes the cells adjacent, and a negative row or step throws.
    /// </summary>
    public void WriteStridedRow(object[] values, int row, int column, bool isVertical, int step)
    {
        int num;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        if (row < 0 || step < 0)
        {
            throw new ArgumentException();
        }
        int length = values.Length;
        if (isVertical)
        {
            for (num = 0; num < length; num++)
            {
                // For example, with row 10 and step 2 the values land in rows 10, 13 and 16.
                int targetRow = row + (num * (step + 1));
                if (targetRow > 0xfffff)
                {
                    // The first position past the sheet limit ends the whole method, so every
                    // later value is dropped and any cells already written stay written.
                    return;
                }
                this.GetCell(targetRow, column, false).SetValue(values[num]);
            }
        }
        else
        {
            for (num = 0; num < length; num++)
            {
                int targetColumn = column + (num * (step + 1));
                if (targetColumn > 0x3fff)
                {
                    return;
                }
                this.GetCell(row, targetColumn, false).SetValue(values[num]);
            }
        }
    }

    /// <summary>
    /// Writes a 2D string grid through SetText. It uses the same start checks and the same clipping
    /// as WriteCellGrid, but it takes no styles and no autoFormat flag.
    /// </summary>
    public void WriteStringGrid(string[,] values, int row, int column)
    {
        int num;
        int num3;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        if (row < 0 || row > 0xfffff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 19));
        }
        if (column < 0 || column > 0x3fff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 19));
        }
        int upperBound = values.GetUpperBound(0);
        int upperBound_2 = values.GetUpperBound(1);
        if ((upperBound + row) > 0xfffff)
        {
            upperBound = 0xfffff - row;
        }
        if ((upperBound_2 + column) > 0x3fff)
        {
            upperBound_2 = 0x3fff - column;
        }
        for (num = 0; num <= upperBound; num++)
        {
            for (num3 = 0; num3 <= upperBound_2; num3++)
            {
                this.GetCell(row + num, column + num3, false).SetText(values[num, num3]);
            }
        }
    }

    /// <summary>
    /// Writes strings through WriteValue, not SetText, so no text conversion is applied. Apart from
    /// clipping the count, the start position is not checked in this method.
    /// </summary>
    public void WriteStringRow(string[] values, int row, int column, bool isVertical)
    {
        int num;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        int count = values.Length;
        if (!isVertical)
        {
            if ((column + count) > 0x3fff)
            {
                count = (0x3fff - column) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row, column + num, false).WriteValue(values[num]);
            }
        }
        else
        {
            if ((row + count) > 0xfffff)
            {
                count = (0xfffff - row) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row + num, column, false).WriteValue(values[num]);
            }
        }
    }

    /// <summary>
    /// Writes strings through SetText after checking the start position. It clips the count the
    /// same way WriteRow does.
    /// </summary>
    public void WriteStringCells(string[] values, int row, int column, bool isVertical)
    {
        int num;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        if (row < 0 || row > 0xfffff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 5));
        }
        if (column < 0 || column > 0x3fff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 5));
        }
        int count = values.Length;
        if (!isVertical)
        {
            if ((column + count) > 0x3fff)
            {
                count = (0x3fff - column) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row, column + num, false).SetText(values[num]);
            }
        }
        else
        {
            if ((row + count) > 0xfffff)
            {
                count = (0xfffff - row) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row + num, column, false).SetText(values[num]);
            }
        }
    }

    /// <summary>
    /// Writes a 2D grid of integers through SetNumber. It uses the same start checks and the same
    /// clipping as WriteCellGrid.
    /// </summary>
    public void WriteIntGrid(int[,] values, int row, int column)
    {
        int num;
        int num3;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        if (row < 0 || row > 0xfffff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 13));
        }
        if (column < 0 || column > 0x3fff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 13));
        }
        int upperBound = values.GetUpperBound(0);
        int upperBound_2 = values.GetUpperBound(1);
        if ((upperBound + row) > 0xfffff)
        {
            upperBound = 0xfffff - row;
        }
        if ((upperBound_2 + column) > 0x3fff)
        {
            upperBound_2 = 0x3fff - column;
        }
        for (num = 0; num <= upperBound; num++)
        {
            for (num3 = 0; num3 <= upperBound_2; num3++)
            {
                this.GetCell(row + num, column + num3, false).SetNumber(values[num, num3]);
            }
        }
    }

    /// <summary>
    /// Writes integers through SetNumber along a row, or down a column when isVertical is true. It
    /// uses the same bounds checks and the same count clipping as WriteRow.
    /// </summary>
    public void WriteIntRow(int[] values, int row, int column, bool isVertical)
    {
        int num;
        this.GetWorksheet().GetWorkbook().PrepareForEdit();
        if (row < 0 || row > 0xfffff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 0));
        }
        if (column < 0 || column > 0x3fff)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⽥", 0));
        }
        int count = values.Length;
        if (!isVertical)
        {
            if ((column + count) > 0x3fff)
            {
                count = (0x3fff - column) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row, column + num, false).SetNumber(values[num]);
            }
        }
        else
        {
            // Clips the count so the last row written is 0xfffff at most. For example, row 0xffffd
            // with 5 values writes 3 of them.
            if ((row + count) > 0xfffff)
            {
                count = (0xfffff - row) + 1;
            }
            for (num = 0; num < count; num++)
            {
                this.GetCell(row + num, column, false).SetNumber(values[num]);
            }
        }
    }
}
