using System;

internal partial class SheetExporter
{
    private void WriteRowBlock(CellStyle5 target, bool flag)
    {
        int lastRow = workbook.CaretRow - 1 - workbook.StartRow;
        int firstColumn = workbook.BottomOffset - workbook.EndRow;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            string label = (string)columnLabels[column - firstColumn];
            string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            if (label == null || !label.StartsWith(prefix))
                continue;
            for (int row = 1; row <= lastRow; row++)
            {
                BorderStyle5 border = new BorderStyle5();
                SetFlagsForRange(border, row, 1, lastRow);
                border.tlk = true;
                border.tll = true;
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, ChunkSize, CellFlagTables[row, column]);
            }
        }
    }

    private void WriteColumnBlock(CellStyle5 target, bool flag)
    {
        int lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
        int firstRow = workbook.CaretRow - workbook.StartRow;
        for (int row = firstRow; row < columnCount; row++)
        {
            string key = (string)rowKeys[row - firstRow];
            string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            if (key == null || !key.StartsWith(prefix))
                continue;
            for (int column = 0; column <= lastColumn; column++)
            {
                BorderStyle5 border = new BorderStyle5();
                SetFlagsForMerge(border, column, 0, lastColumn);
                border.tli = true;
                border.tlj = true;
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, 19, CellFlagTables[row, column]);
            }
        }
    }

    private void WriteRowsWithPrefix(CellStyle5 target)
    {
        int lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
        int firstRow = workbook.CaretRow - workbook.StartRow;
        for (int row = firstRow; row < columnCount; row++)
        {
            string key = (string)rowKeys[row - firstRow];
            if (key == null || !key.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                continue;
            for (int column = 0; column <= lastColumn; column++)
            {
                BorderStyle5 border = new BorderStyle5();
                SetFlagsForMerge(border, column, 0, lastColumn);
                border.tli = true;
                border.tlj = true;
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, 19, CellFlagTables[row, column]);
            }
        }
    }

    private void WriteSpanAlongRows(CellStyle5 target)
    {
        if (workbook.Headers().aqsv() <= 0)
            return;
        int firstColumn = workbook.BottomOffset - workbook.EndRow;
        int row = 0;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            BorderStyle5 border = new BorderStyle5();
            SetFlagsForMerge(border, column, firstColumn, columnCount2 - 1);
            border.tli = true;
            border.tlj = true;
            CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, 22, CellFlagTables[row, column]);
        }
    }

    private void WriteSpanAlongColumns(CellStyle5 target)
    {
        if (workbook.Footers().aqsv() <= 0)
            return;
        int lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
        int row = workbook.CaretRow - 1 - workbook.StartRow;
        for (int column = 0; column <= lastColumn; column++)
        {
            BorderStyle5 border = new BorderStyle5();
            SetFlagsForMerge(border, column, 0, lastColumn);
            border.tli = true;
            border.tlj = true;
            CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, 22, CellFlagTables[row, column]);
        }
    }

    private void WritePrefixedCells(CellStyle5 target)
    {
        if (workbook.Footers().aqsv() <= 1)
            return;
        int firstRow = workbook.CaretRow - workbook.StartRow;
        int lastRow = columnCount - 1;
        if (workbook.gch())
        {
            if (mode != LayoutMode.Compact)
                lastRow--;
            else if (workbook.Footers().aqsv() > 1)
                lastRow -= workbook.DataRecords().aqsv();
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            string key = (string)rowKeys[row - firstRow];
            if (key == null)
                continue;
            string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            if (!key.StartsWith(prefix))
                continue;
            int[] parts = ParseIntegers(key.Substring(prefix.Length).Split('+'));
            if (parts == null || parts.Length == 0 || parts[0] != 1)
                continue;
            BorderStyle5 border = new BorderStyle5();
            border.tlj = true;
            border.tlk = true;
            border.tll = true;
            border.tli = true;
            int lastColumn = 0;
            if (parts.Length == 1 && !pendingItems.Contains(row - firstRow))
                lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
            for (int column = 0; column <= lastColumn; column++)
            {
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, ChunkSize, CellFlagTables[row, column]);
            }
        }
    }

    private void WriteTaggedCells(CellStyle5 target)
    {
        int firstColumn = workbook.BottomOffset - workbook.EndRow;
        int row = 0;
        if (workbook.Headers().aqsv() > 0)
            row = workbook.Headers().aqsv();
        for (int column = firstColumn; column < columnCount2; column++)
        {
            string label = (string)columnLabels[column - firstColumn];
            if (label != null && label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
                continue;
            BorderStyle5 border = new BorderStyle5();
            CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, 24, CellFlagTables[row, column]);
        }
    }

    private void WriteGridBlocks(CellStyle5 target)
    {
        if (HasRows)
        {
            for (int row = 0; row < workbook.Margins().aqsv(); row++)
            {
                for (int column = 0; column < 2; column++)
                {
                    BorderStyle5 border = new BorderStyle5();
                    SetFlagsForRange(border, row, 0, workbook.Margins().aqsv() - 1);
                    SetFlagsForMerge(border, column, 0, 1);
                    CellWriter4.CopyRecordToTableByIndex(workbook.CellsCopy[row, column], target, border, 0, MergeFlagTables[row, column]);
                }
            }
        }
        for (int row = 0; row < columnCount; row++)
        {
            for (int column = 0; column < columnCount2; column++)
            {
                BorderStyle5 border = new BorderStyle5();
                SetFlagsForRange(border, row, 0, columnCount - 1);
                SetFlagsForMerge(border, column, 0, columnCount2 - 1);
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, 0, CellFlagTables[row, column]);
            }
        }
    }

    private void WriteFooterRows(CellStyle5 target)
    {
        if (!HasRows)
            return;
        for (int row = 0; row < workbook.Margins().aqsv(); row++)
        {
            BorderStyle5 border = new BorderStyle5();
            border.tlk = true;
            border.tll = true;
            SetFlagsForRange(border, row, 0, workbook.Margins().aqsv() - 1);
            CellWriter4.CopyRecordToTableByIndex(workbook.CellsCopy[row, 0], target, border, 1, MergeFlagTables[row, 0]);
        }
    }

    private void WriteFooterColumns(CellStyle5 target)
    {
        if (!HasRows)
            return;
        for (int row = 0; row < workbook.Margins().aqsv(); row++)
        {
            BorderStyle5 border = new BorderStyle5();
            border.tlk = true;
            border.tll = true;
            SetFlagsForRange(border, row, 0, workbook.Margins().aqsv() - 1);
            CellWriter4.CopyRecordToTableByIndex(workbook.CellsCopy[row, 1], target, border, 2, MergeFlagTables[row, 1]);
        }
    }

    private void WriteRowBlock(CellStyle5 primary, CellStyle5 secondary, int primarySpan, int secondarySpan)
    {
        if (!workbook.GetFlagBit8())
            return;
        int period = primarySpan + secondarySpan;
        int firstColumn = workbook.BottomOffset - workbook.EndRow;
        int firstRow = workbook.CaretRow - workbook.StartRow;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            int offset = (column - firstColumn) % period;
            if (offset >= 0 && offset < primarySpan && primary != null)
            {
                BorderStyle5 border = new BorderStyle5();
                SetFlagsForMerge(border, offset, 0, primarySpan - 1);
                for (int row = firstRow; row < columnCount; row++)
                {
                    SetFlagsForRange(border, row, firstRow, columnCount - 1);
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], primary, border, 3, CellFlagTables[row, column]);
                }
            }
            int secondaryOffset = offset - primarySpan;
            if (secondaryOffset < 0 || secondaryOffset >= secondarySpan || secondary == null)
                continue;
            BorderStyle5 secondaryBorder = new BorderStyle5();
            SetFlagsForMerge(secondaryBorder, secondaryOffset, 0, secondarySpan - 1);
            for (int row = firstRow; row < columnCount; row++)
            {
                SetFlagsForRange(secondaryBorder, row, firstRow, columnCount - 1);
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], secondary, secondaryBorder, 4, CellFlagTables[row, column]);
            }
        }
    }

    private void WriteColumnBlock(CellStyle5 primary, CellStyle5 secondary, int primarySpan, int secondarySpan)
    {
        if (!workbook.GetFlagBit4())
            return;
        int period = primarySpan + secondarySpan;
        int firstColumn = 0;
        int firstRow = workbook.CaretRow - workbook.StartRow;
        for (int row = firstRow; row < columnCount; row++)
        {
            int offset = (row - firstRow) % period;
            if (offset >= 0 && offset < primarySpan && primary != null)
            {
                BorderStyle5 border = new BorderStyle5();
                SetFlagsForRange(border, offset, 0, primarySpan - 1);
                for (int column = firstColumn; column < columnCount2; column++)
                {
                    SetFlagsForMerge(border, column, firstColumn, columnCount2 - 1);
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], primary, border, 5, CellFlagTables[row, column]);
                }
            }
            int secondaryOffset = offset - primarySpan;
            if (secondaryOffset < 0 || secondaryOffset >= secondarySpan || secondary == null)
                continue;
            BorderStyle5 secondaryBorder = new BorderStyle5();
            SetFlagsForRange(secondaryBorder, secondaryOffset, 0, secondarySpan - 1);
            for (int column = firstColumn; column < columnCount2; column++)
            {
                SetFlagsForMerge(secondaryBorder, column, firstColumn, columnCount2 - 1);
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], secondary, secondaryBorder, 6, CellFlagTables[row, column]);
            }
        }
    }

    private void WriteBandCells(CellStyle5 target)
    {
        if (!workbook.GetFlagBit1())
            return;
        if (workbook.Footers().aqsv() <= 0 && workbook.Headers().aqsv() <= 0)
            return;
        int lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
        for (int row = 0; row < columnCount; row++)
        {
            for (int column = 0; column <= lastColumn; column++)
            {
                BorderStyle5 border = new BorderStyle5();
                SetFlagsForRange(border, row, 0, columnCount - 1);
                SetFlagsForMerge(border, column, 0, lastColumn);
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], target, border, 8, CellFlagTables[row, column]);
            }
        }
    }
}
