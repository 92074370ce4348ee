/*
 * Part of RecordTable3 that edits cell ranges and writes DataView contents into the sheet.
 * InsertRange, RemoveCells, CopyCells and WriteTable each start with Book().tdi().afoo() and a
 * NameValidator bounds check, and only then touch agqj or agpr rows. RemoveCells clears cell
 * values and then drops page and lpu entries lying inside the bounds. CopyCells stamps position 15
 * onto cells in the range. The WriteTable overloads all reach one implementation that clamps
 * counts, can carry row formats forward through agqi, writes captions and then writes values.
 */
using System;
using System.Collections;
using System.Data;

internal partial class RecordTable3 : IEnumerable
{
    // Methods
    private void InheritRowFormats(int row, int count, int firstColumn, int lastColumn)
    {
        // Row 0 has no row above it to inherit from, so nothing is done.
        if (row <= 0)
            return;
        // One slot per column, indexed by column minus firstColumn; for example columns 3 to 5
        // give three slots and column 4 lands in slot 1. Columns with no source cell keep a null
        // slot.
        var sourceCells = new Cell4[lastColumn - firstColumn + 1];
        CellRow sourceRow = agqj().wdc(row - 1, true, false);
        var sourceFlag = false;
        if (sourceRow != null)
        {
            // When the source row's akds flag is set, columns without a usable cell of their own
            // fall back to the row's akdr value below.
            sourceFlag = sourceRow.akds();
            for (var index = 0; index < sourceRow.akdf(); index++)
            {
                var cell = sourceRow.akdj(index);
                if ((cell.ube() >= firstColumn) && (cell.ube() <= lastColumn))
                {
                    sourceCells[cell.ube() - firstColumn] = cell;
                }
            }
        }
        // Every one of the count rows starting at row receives the same pattern taken from row -
        // 1.
        for (var offset = 0; offset < count; offset++)
        {
            CellRow targetRow = agqj().wdc(row + offset, true, false);
            var targetFlag = false;
            if (targetRow != null)
                targetFlag = targetRow.akds();
            for (var index = 0; index < sourceCells.Length; index++)
            {
                var column = firstColumn + index;
                var sourceCell = sourceCells[index];
                Cell4 newCell = null;
                // A source cell's stored position is copied only when it is neither -1 nor 15;
                // otherwise the row flags decide.
                if ((sourceCell != null) && (sourceCell.GetStoredPosition() != -1) && (sourceCell.GetStoredPosition() != 15))
                {
                    newCell = agqz(row + offset, column, false);
                    newCell.SetPosition(sourceCell.GetStoredPosition());
                }
                else if (sourceFlag || targetFlag)
                {
                    // The source row flag takes precedence, giving akdr, over the target row flag,
                    // which gives 15. If neither flag is set, no cell is created for the column.
                    newCell = agqz(row + offset, column, false);
                    if (sourceFlag)
                        newCell.SetPosition(sourceRow.akdr());
                    else
                        newCell.SetPosition(15);
                }
            }
        }
    }

    internal ObserverSet Owner() => observers;

    /// <summary>
    /// CellBounds fields are passed as Left, aees, aeer, Bottom; DeleteRange and CopyRange use the
    /// same mapping.
    /// </summary>
    public void ApplyRange(CellBounds A_0) => InsertRange(A_0.Left, A_0.aees, A_0.aeer, A_0.Bottom);

    public void InsertRange(int A_0, int A_1, int A_2, int A_3)
    {
        Book().tdi().afoo();
        NameValidator.bbka(A_0, A_1, A_2, A_3);
        agqj().wdc(A_0, A_1, A_2, A_3);
    }

    public void DeleteRange(CellBounds A_0) => RemoveCells(A_0.Left, A_0.aees, A_0.aeer, A_0.Bottom);

    public void RemoveCells(int rowStart, int colStart, int rowEnd, int colEnd)
    {
        Book().tdi().afoo();
        NameValidator.bbka(rowStart, colStart, rowEnd, colEnd);

        // wdc fills indexFindEnd with the row index where the forward walk begins.
        var indexFindEnd = -1;
        agqj().wdc(rowStart, out indexFindEnd);
        for (var i = indexFindEnd; i < agqj().Count; i++)
        {
            var cellCol = agqj().wdd(i);
            // The walk stops at the first row past rowEnd, so later rows are never visited; rows
            // before rowStart are skipped.
            if (cellCol.akcz > rowEnd)
                break;
            if (cellCol.akcz < rowStart)
                continue;
            for (var y = 0; y < cellCol.akdf(); y++)
            {
                var cell = cellCol.akdj(y);
                if (cell.ube() < colStart)
                    continue;
                if (cell.ube() > colEnd)
                    continue;

                // Only the value is cleared, by passing a null string; the cell objects stay in
                // their rows.
                cell.uaw((string)null);
            }
        }

        var page = agps.lpk();
        if (page.Count != 0)
        {
            for (var i = 0; i < page.Count; i++)
            {
                var p = page.tmb(i);
                // Only page entries lying wholly inside the range are removed: qsi and qsj are
                // checked against the rows, qsk and qsm against the columns.
                if ((p.qsi() < rowStart) || (p.qsj() > rowEnd))
                    continue;
                if ((p.qsk() < colStart) || (p.qsm() > colEnd))
                    continue;
                // Decrementing i makes the entry that shifts into slot i get checked next.
                page.RemoveAt(i--);
            }
        }

        // A null lpu list means there is nothing more to remove.
        if (agps.lpu() == null)
            return;
        for (var i = 0; i < agps.lpu().Count; i++)
        {
            var endCell = agps.lpu().atup(i);
            // The axbv fields are compared in the same order the range is given: Left to rowStart,
            // aees to colStart, aeer to rowEnd, Bottom to colEnd. Entries inside all four limits
            // are removed, with i stepped back after each removal.
            if (endCell.axbv().Left < rowStart)
                continue;
            if (endCell.axbv().aees < colStart)
                continue;
            if (endCell.axbv().aeer > rowEnd)
                continue;
            if (endCell.axbv().Bottom <= colEnd)
            {
                agps.lpu().atuo(i--);
            }
        }
    }

    public void CopyRange(CellBounds A_0) => CopyCells(A_0.Left, A_0.aees, A_0.aeer, A_0.Bottom);

    public void CopyCells(int rowStart, int colStart, int rowEnd, int colEnd)
    {
        Book().tdi().afoo();
        NameValidator.bbka(rowStart, colStart, rowEnd, colEnd);

        var indexFindRow = agpr.wdi(rowStart, rowEnd);
        // A result of -1 from wdi means no row falls in the span, so nothing is touched.
        if (indexFindRow == -1)
            return;
        agpr.wde();

        while (indexFindRow < agpr.Count)
        {
            var cellCol = agpr.wdd(indexFindRow);
            // Reaching a row past rowEnd ends the copy.
            if (cellCol.akcz > rowEnd)
                return;
            for (var col = colStart; col <= colEnd; col++)
            {
                // An existing cell gets 15 directly. If there is no cell, a flagged row gets one
                // created by akdi. Otherwise a cell is created only when the column's keyLookup
                // entry exists and its xvv is neither 15 nor -1.
                var cell = cellCol.akdo(col);
                if (cell != null)
                {
                    cell.SetPosition(15);
                    continue;
                }
                if (cellCol.akds())
                {
                    cellCol.akdi(col).SetPosition(15);
                    continue;
                }
                var entryIndex = keyLookup.ardv(col);
                if (entryIndex == -1)
                    continue;
                var entry = keyLookup.ardr(entryIndex);
                if ((entry.xvv() == 15) || (entry.xvv() == -1))
                    continue;
                cellCol.akdi(col).SetPosition(15);
            }
            indexFindRow++;
        }
    }

    // Properties
    #region Object Model

    public Cell4 LastCell() => FindLastCell();

    /// <summary>
    /// Scans agpr from the last row backwards and each row's cells from the end, skipping cells
    /// tagged bdxc. It returns the first other cell, or null when no such cell exists.
    /// </summary>
    public Cell4 FindLastCell()
    {
        for (var a = agpr.Count - 1; a >= 0; a--)
        {
            var newCellCol = agpr.wdd(a);
            var c = newCellCol.akdf() - 1;
            while (c >= 0)
            {
                var endCell = newCellCol.akdj(c);
                if (endCell.GetTypeTag() == CellKind5.bdxc)
                {
                    c--;
                    continue;
                }
                return endCell;
            }
        }
        return null;
    }

    public CellRange3 GetUsedRange()
    {
        // Starts from LastColumnIndex and DefaultFormat, then raises each to the largest
        // aeer/Bottom among cursor ranges and GetSpanX/GetLeftPixels among lqp entries.
        var num3 = LastColumnIndex();
        var num4 = DefaultFormat();
        var c = 0;
        while (c < cursor.Count)
        {
            var range = cursor.lwy(c);
            if (range.aeer > num3)
            {
                num3 = range.aeer;
            }
            if (range.Bottom > num4)
            {
                num4 = range.Bottom;
            }
            c++;
        }
        var num6 = 0;
        while (num6 < agps.lqp().Count)
        {
            var page = agps.lqp().vza(num6);
            var num = page.GetSpanX();
            var num2 = page.GetLeftPixels();
            if (num > num3)
            {
                num3 = num;
            }
            if (num2 > num4)
            {
                num4 = num2;
            }
            num6++;
        }
        // A negative maximum yields a 1 by 1 range. Otherwise +1 turns the largest index into a
        // count; for example 4 and 2 give agqc(0, 0, 5, 3).
        if ((num3 < 0) || (num4 < 0))
        {
            return agqc(0, 0, 1, 1);
        }
        return agqc(0, 0, num3 + 1, num4 + 1);
    }

    public Cell4 FirstCell() => FindFirstCell();

    /// <summary>
    /// Mirror of FindLastCell that scans forwards from the first row and cell.
    /// </summary>
    public Cell4 FindFirstCell()
    {
        for (var a = 0; a < agpr.Count; a++)
        {
            var newCellCol = agpr.wdd(a);
            var c = 0;
            while (c < newCellCol.akdf())
            {
                var endCell = newCellCol.akdj(c);
                if (endCell.GetTypeTag() == CellKind5.bdxc)
                {
                    c++;
                    continue;
                }
                return endCell;
            }
        }

        return null;
    }
    #endregion

    #region Methods

    /// <summary>
    /// The default row count 0xfffff is the same as the one used by the bool overload below.
    /// </summary>
    public int WriteTable(DataView A_0, int A_1, int A_2) => WriteTable(A_0, A_1, A_2, 0xfffff, 0xff);

    public int WriteTable(DataView A_0, int A_1, int A_2, bool A_3) => WriteTable(A_0, A_1, A_2, 0xfffff, 0xff, A_3);

    /// <summary>
    /// Defaults inheritStyle to true.
    /// </summary>
    public int WriteTable(DataView A_0, int A_1, int A_2, int A_3, int A_4) => WriteTable(A_0, A_1, A_2, A_3, A_4, true);

    /// <summary>
    /// Defaults exportColumnNames to false.
    /// </summary>
    public int WriteTable(DataView A_0, int A_1, int A_2, int A_3, int A_4, bool A_5) => WriteTable(A_0, false, A_1, A_2, A_3, A_4, A_5);

    /// <summary>
    /// No heading style is applied by default.
    /// </summary>
    public int WriteTable(DataView A_0, bool A_1, int A_2, int A_3, int A_4, int A_5, bool A_6) => WriteTable(A_0, A_1, A_2, A_3, A_4, A_5, A_6, null);

    public int WriteTable
    (
        DataView dataView,
        bool exportColumnNames,
        int firstRow,
        int firstColumn,
        int numRows,
        int numColumns,
        bool inheritStyle,
        string columnHeadingNameStyle
    )
    {
        Book().tdi().afoo();
        NameValidator.bbjy(firstRow, firstColumn);

        // An empty table or a zero column count writes nothing and returns 0.
        if (dataView.Table.Columns.Count == 0)
        {
            return 0;
        }
        if (numColumns == 0)
        {
            return 0;
        }
        // Example: a 10-row view with numRows 0xfffff gives 10, or 11 once the header row is
        // added.
        if (dataView.Count < numRows)
        {
            numRows = dataView.Count;
        }
        if (exportColumnNames)
        {
            numRows++;
        }
        if (dataView.Table.Columns.Count < numColumns)
        {
            numColumns = dataView.Table.Columns.Count;
        }
        // Keeps the block from passing row 0xfffff; for example firstRow 0xffffe with numRows 5
        // becomes 2. Columns are clamped the same way at 0x3fff.
        if ((firstRow + numRows) > 0xfffff)
        {
            numRows = 0xfffff - firstRow + 1;
        }
        if ((firstColumn + numColumns) > 0x3fff)
        {
            numColumns = 0x3fff - firstColumn + 1;
        }

        // After agqi(firstRow + 1, numRows), each cell in firstRow hands its GetDisplayValue to
        // the cell in the same column of row firstRow + numRows.
        if (inheritStyle && (firstRow < 0xfffff))
        {
            agqi(firstRow + 1, numRows);
            var spreadsheetCol = agqj().wdc(firstRow, true, false);
            var firstRow2 = firstRow + numRows;
            if (spreadsheetCol != null)
            {
                var x = 0;
                while (x < spreadsheetCol.akdf())
                {
                    var newCell = spreadsheetCol.akdj(x);
                    agqz(firstRow2, newCell.ube(), false).SetPosition(newCell.GetDisplayValue());
                    x++;
                }
            }
        }

        if (exportColumnNames)
        {
            // The captions take firstRow, so the data starts one row lower and numRows drops by
            // one; this keeps the header from being counted as data.
            FillHeaderCaptions(dataView.Table, firstRow, firstColumn, numColumns);
            firstRow++;
            numRows--;
        }

        for (var j = 0; j < numRows; j++)
        {
            // View rows and columns are read from index 0; firstRow and firstColumn offset only
            // the target cells.
            var dvRow = dataView[j];
            for (var k = 0; k < numColumns; k++)
            {
                var cell = agqz(firstRow + j, firstColumn + k, false);
                cell.uba(dvRow[k]);
                // The style goes on every data cell, but not on the header captions, and only when
                // it is a non-empty string.
                if ((columnHeadingNameStyle != "") && (columnHeadingNameStyle != null))
                {
                    var style = cell.NewEmptyNode();
                    style.apcb(columnHeadingNameStyle);
                    cell.Attach(style);
                }
            }
        }

        // Adds the header row back into the returned count.
        if (exportColumnNames)
        {
            numRows++;
        }
        return numRows;
    }

    /// <summary>
    /// Passes the full view and column counts, which are clamped later in the main overload.
    /// </summary>
    public int WriteTable(DataView A_0, bool A_1, int A_2, int A_3, bool A_4) => WriteTable(A_0, A_1, A_2, A_3, A_0.Count, A_0.Table.Columns.Count, A_4);
    #endregion
}
