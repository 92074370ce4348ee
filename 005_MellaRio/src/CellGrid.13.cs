/*
 * Handles row-range work on the grid's row blocks. It copies per-cell status from a template row
 * into following rows, resets or clears rectangular ranges, and sets status 15 across a range. It
 * also finds the first or last non-blank cell, computes the used extent including ranges and
 * shapes, and imports a DataView into cells. Most public mutators first call agqu().tcn().afnt(),
 * then pass the coordinates to a NameValidator2 check, and only then touch the row blocks.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;

internal partial class CellGrid : IEnumerable
{
    /// <summary>
    /// Copies status values from the row just above `row` into rows row..row+rowCount-1, limited to
    /// columns firstColumn..lastColumn. Row 0 has no row above it, so nothing happens for row &lt;=
    /// 0.
    /// </summary>
    private void CopyRowFormats(int row, int rowCount, int firstColumn, int lastColumn)
    {
        if (row <= 0)
            return;
        // Template cells are indexed by column minus firstColumn. For example, firstColumn 3 and
        // lastColumn 5 give a 3-slot array, and a cell in column 4 lands in slot 1.
        CellValue8[] templateCells = new CellValue8[(lastColumn - firstColumn) + 1];
        CellInfo4 templateRow = this.GetRow().FindOrInsertBlock(row - 1, true, false);
        bool templateHasFormat = false;
        if (templateRow != null)
        {
            templateHasFormat = templateRow.akcx();
            for (int i = 0; i < templateRow.akck(); i++)
            {
                CellValue8 cell = templateRow.akco(i);
                if ((cell.Column() >= firstColumn) && (cell.Column() <= lastColumn))
                {
                    templateCells[cell.Column() - firstColumn] = cell;
                }
            }
        }
        for (int offset = 0; offset < rowCount; offset++)
        {
            CellInfo4 targetRow = this.GetRow().FindOrInsertBlock(row + offset, true, false);
            bool targetHasFormat = false;
            if (targetRow != null)
            {
                targetHasFormat = targetRow.akcx();
            }
            for (int i = 0; i < templateCells.Length; i++)
            {
                int column = firstColumn + i;
                CellValue8 source = templateCells[i];
                CellValue8 target;
                // A missing template cell, or one with status -1 or 15, is written only if the
                // template or target row reports akcx. It then gets the template row's akcw()
                // status, or 15 when only the target row has that flag.
                if ((source == null) || (source.GetStatus() == -1) || (source.GetStatus() == 15))
                {
                    if (!templateHasFormat && !targetHasFormat)
                        continue;
                    target = this.agqe(row + offset, column, false);
                    if (templateHasFormat)
                        target.SetStatus(templateRow.akcw());
                    else
                        target.SetStatus(15);
                }
                else
                {
                    // A template cell with any other status forces a target cell to exist and
                    // copies the status unchanged.
                    target = this.agqe(row + offset, column, false);
                    target.SetStatus(source.GetStatus());
                }
            }
        }
    }

    [SpecialName]
    internal EntityList Owner()
    {
        return this.entities;
    }

    /// <summary>
    /// CellRange4 fields unpack as aedv=firstRow, aedx=firstColumn, aedw=lastRow, aedy=lastColumn,
    /// matching the four-int overload.
    /// </summary>
    public void ResetRange(CellRange4 range)
    {
        this.ResetRange(range.aedv, range.aedx, range.aedw, range.aedy);
    }

    public void ResetRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.agqu().tcn().afnt();
        NameValidator2.bbjf(firstRow, firstColumn, lastRow, lastColumn);
        this.GetRow().ShiftCellRange(firstRow, firstColumn, lastRow, lastColumn);
    }

    public void RemoveCells(CellRange4 range)
    {
        this.RemoveCells(range.aedv, range.aedx, range.aedw, range.aedy);
    }

    /// <summary>
    /// Calls uab(null) on every existing cell in the rectangle. It then drops spans and blocks that
    /// lie wholly inside it; partly overlapping ones are kept.
    /// </summary>
    public void RemoveCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.agqu().tcn().afnt();
        NameValidator2.bbjf(firstRow, firstColumn, lastRow, lastColumn);
        int index = -1;
        // The scan begins at the index TryFindBlock gives for firstRow. Rows are stored in
        // ascending order, so the loop breaks at the first row past lastRow.
        this.GetRow().TryFindBlock(firstRow, out index);
        for (int rowIndex = index; rowIndex < this.GetRow().Count; rowIndex++)
        {
            CellInfo4 row = this.GetRow().GetBlock(rowIndex);
            if (row.akce > lastRow)
                break;
            if (row.akce < firstRow)
                continue;
            for (int i = 0; i < row.akck(); i++)
            {
                CellValue8 cell = row.akco(i);
                if ((cell.Column() >= firstColumn) && (cell.Column() <= lastColumn))
                {
                    cell.uab((string)null);
                }
            }
        }
        CellSpanList spans = this.agox.lop();
        if (spans.Count != 0)
        {
            for (int i = 0; i < spans.Count; i++)
            {
                CellIterator span = spans.tlg(i);
                // A span is removed only when all four of its edges fall inside the range; any
                // edge outside means it is skipped.
                if ((span.qrn() < firstRow) || (span.qro() > lastRow))
                    continue;
                if ((span.qrp() < firstColumn) || (span.qrr() > lastColumn))
                    continue;
                // Decrementing i makes the next pass re-check the element that shifted into this
                // slot after RemoveAt.
                spans.RemoveAt(i--);
            }
        }
        // A null block list means there are no blocks to remove, so the method ends here.
        if (this.agox.loz() == null)
            return;
        for (int i = 0; i < this.agox.loz().Count; i++)
        {
            CellBlock block = this.agox.loz().attu(i);
            if ((block.axba().aedv < firstRow) || (block.axba().aedx < firstColumn))
                continue;
            if ((block.axba().aedw > lastRow) || (block.axba().aedy > lastColumn))
                continue;
            this.agox.loz().attt(i--);
        }
    }

    public void Refresh(CellRange4 range)
    {
        this.RefreshCells(range.aedv, range.aedx, range.aedw, range.aedy);
    }

    /// <summary>
    /// Sets status 15 on cells in the range that exist or that inherit formatting. Empty positions
    /// with no row or column formatting stay uncreated, so the grid does not fill with blank cells.
    /// </summary>
    public void RefreshCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.agqu().tcn().afnt();
        NameValidator2.bbjf(firstRow, firstColumn, lastRow, lastColumn);
        // Returns -1 when no stored row lies between firstRow and lastRow. The cursor is reset
        // before the indexed walk.
        int index = this.agow.FindFirstAtOrAfter(firstRow, lastRow);
        if (index == -1)
            return;
        this.agow.ResetCursor();
        for (; index < this.agow.Count; index++)
        {
            CellInfo4 row = this.agow.GetBlock(index);
            if (row.akce > lastRow)
                return;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellValue8 cell = row.akct(column);
                if (cell != null)
                {
                    cell.SetStatus(15);
                    continue;
                }
                // With no cell present, a cell is created when the row itself reports akcx.
                if (row.akcx())
                {
                    row.akcn(column).SetStatus(15);
                    continue;
                }
                // Otherwise the column's entry in blockPool decides. A cell is created only when
                // that entry exists and its xva() status is neither 15 nor -1.
                int blockIndex = this.blockPool.arda(column);
                if (blockIndex == -1)
                    continue;
                BlockInfo block = this.blockPool.arcw(blockIndex);
                if ((block.xva() == 15) || (block.xva() == -1))
                    continue;
                row.akcn(column).SetStatus(15);
            }
        }
    }

    /// <summary>
    /// Same as FindLastCell.
    /// </summary>
    [SpecialName]
    public CellValue8 CurrentCell()
    {
        return this.FindLastCell();
    }

    /// <summary>
    /// Walks rows from last to first and each row's cells from last to first. It returns the first
    /// cell whose kind is not Blank, or null when every stored cell is blank.
    /// </summary>
    [SpecialName]
    public CellValue8 FindLastCell()
    {
        for (int rowIndex = this.agow.Count - 1; rowIndex >= 0; rowIndex--)
        {
            CellInfo4 row = this.agow.GetBlock(rowIndex);
            for (int i = row.akck() - 1; i >= 0; i--)
            {
                CellValue8 cell = row.akco(i);
                if (cell.GetValueKind2() != CellKind4.Blank)
                    return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts from LastRowIndex() and SheetIndex() as the highest row and column. It widens them by
    /// each range's end (aedw, aedy) and each shape's ResolveWidth()/ColumnWidth(). The result is
    /// converted to counts: lastRow 9 and lastColumn 2 give agph(0, 0, 10, 3).
    /// </summary>
    [SpecialName]
    public CellRange3 Extent()
    {
        int lastRow = this.LastRowIndex();
        int lastColumn = this.SheetIndex();
        for (int i = 0; i < this.agou.Count; i++)
        {
            CellRange4 range = this.agou.lwd(i);
            if (range.aedw > lastRow)
                lastRow = range.aedw;
            if (range.aedy > lastColumn)
                lastColumn = range.aedy;
        }
        for (int i = 0; i < this.agox.lpu().Count; i++)
        {
            ChartShape shape = this.agox.lpu().vyf(i);
            int shapeRow = shape.ResolveWidth();
            int shapeColumn = shape.ColumnWidth();
            if (shapeRow > lastRow)
                lastRow = shapeRow;
            if (shapeColumn > lastColumn)
                lastColumn = shapeColumn;
        }
        // If either maximum is still negative, a 1×1 extent at the origin is returned.
        if ((lastRow < 0) || (lastColumn < 0))
            return this.agph(0, 0, 1, 1);
        return this.agph(0, 0, lastRow + 1, lastColumn + 1);
    }

    [SpecialName]
    public CellValue8 FirstCell()
    {
        return this.FindFirstCell();
    }

    /// <summary>
    /// Forward counterpart of FindLastCell; returns the first non-Blank cell in row and cell order,
    /// or null.
    /// </summary>
    [SpecialName]
    public CellValue8 FindFirstCell()
    {
        for (int rowIndex = 0; rowIndex < this.agow.Count; rowIndex++)
        {
            CellInfo4 row = this.agow.GetBlock(rowIndex);
            for (int i = 0; i < row.akck(); i++)
            {
                CellValue8 cell = row.akco(i);
                if (cell.GetValueKind2() != CellKind4.Blank)
                    return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// Defaults to at most 0xfffff rows and 0xff columns, which are later clamped to the view's own
    /// size.
    /// </summary>
    public int ImportDataView(DataView dataView, int firstRow, int firstColumn)
    {
        return this.ImportDataView(dataView, firstRow, firstColumn, 0xfffff, 0xff);
    }

    public int ImportDataView(DataView dataView, int firstRow, int firstColumn, bool keepFormat)
    {
        return this.ImportDataView(dataView, firstRow, firstColumn, 0xfffff, 0xff, keepFormat);
    }

    public int ImportDataView(DataView dataView, int firstRow, int firstColumn, int maxRows, int maxColumns)
    {
        // keepFormat defaults to true in this overload chain.
        return this.ImportDataView(dataView, firstRow, firstColumn, maxRows, maxColumns, true);
    }

    public int ImportDataView(DataView dataView, int firstRow, int firstColumn, int maxRows, int maxColumns, bool keepFormat)
    {
        // Headers are left out unless the caller asks for them.
        return this.ImportDataView(dataView, false, firstRow, firstColumn, maxRows, maxColumns, keepFormat);
    }

    public int ImportDataView(DataView dataView, bool includeHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool keepFormat)
    {
        return this.ImportDataView(dataView, includeHeaders, firstRow, firstColumn, maxRows, maxColumns, keepFormat, null);
    }

    /// <summary>
    /// Returns the number of sheet rows written, counting the header row. Returns 0 when the table
    /// has no columns or maxColumns is 0.
    /// </summary>
    public int ImportDataView(DataView dataView, bool includeHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool keepFormat, string numberFormat)
    {
        this.agqu().tcn().afnt();
        NameValidator2.bbjd(firstRow, firstColumn);
        if (dataView.Table.Columns.Count == 0)
        {
            return 0;
        }
        if (maxColumns == 0)
        {
            return 0;
        }
        // maxRows is clamped to the view's row count, then gains one for the header. For example,
        // 10 view rows with headers and the default limit give 11.
        if (dataView.Count < maxRows)
        {
            maxRows = dataView.Count;
        }
        if (includeHeaders)
        {
            maxRows++;
        }
        if (dataView.Table.Columns.Count < maxColumns)
        {
            maxColumns = dataView.Table.Columns.Count;
        }
        // Keeps the last written row at 0xfffff: firstRow 0xffffe with 5 rows becomes maxRows 2.
        // Columns are clamped the same way against 0x3fff.
        if (firstRow + maxRows > 0xfffff)
        {
            maxRows = 0xfffff - firstRow + 1;
        }
        if (firstColumn + maxColumns > 0x3fff)
        {
            maxColumns = 0x3fff - firstColumn + 1;
        }
        // Calls Detach for maxRows rows starting below firstRow. It then copies each value of the
        // row at firstRow, via ReadValue, into the row just after the imported block.
        if (keepFormat && (firstRow < 0xfffff))
        {
            this.Detach(firstRow + 1, maxRows);
            CellInfo4 templateRow = this.GetRow().FindOrInsertBlock(firstRow, true, false);
            int targetRow = firstRow + maxRows;
            if (templateRow != null)
            {
                for (int i = 0; i < templateRow.akck(); i++)
                {
                    CellValue8 templateCell = templateRow.akco(i);
                    this.agqe(targetRow, templateCell.Column(), false).uaf(templateCell.ReadValue());
                }
            }
        }
        // The header is written at firstRow, and data starts one row lower. maxRows drops by one
        // so the loop counts only view rows.
        if (includeHeaders)
        {
            this.agqb(dataView.Table, firstRow, firstColumn, maxColumns);
            firstRow++;
            maxRows--;
        }
        // View rows are read from index 0. maxRows never exceeds dataView.Count at this point,
        // because the header row was subtracted again.
        for (int rowIndex = 0; rowIndex < maxRows; rowIndex++)
        {
            DataRowView rowView = dataView[rowIndex];
            for (int columnIndex = 0; columnIndex < maxColumns; columnIndex++)
            {
                CellValue8 cell = this.agqe(firstRow + rowIndex, firstColumn + columnIndex, false);
                cell.uaf(rowView[columnIndex]);
                // A non-empty numberFormat is applied to every written cell by editing its style
                // and assigning it back.
                if ((numberFormat != null) && (numberFormat != ""))
                {
                    CellStyle5 style = cell.ube();
                    style.apbg(numberFormat);
                    cell.Locate(style);
                }
            }
        }
        // Adds the header row back so the return value matches the rows occupied on the sheet.
        if (includeHeaders)
        {
            maxRows++;
        }
        return maxRows;
    }

    /// <summary>
    /// Requests every row and column of the view; the main overload still clamps them to sheet
    /// limits.
    /// </summary>
    public int ImportDataView(DataView dataView, bool includeHeaders, int firstRow, int firstColumn, bool keepFormat)
    {
        return this.ImportDataView(dataView, includeHeaders, firstRow, firstColumn, dataView.Count, dataView.Table.Columns.Count, keepFormat);
    }
}
