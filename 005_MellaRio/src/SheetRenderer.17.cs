/*
 * Builds the list of cells that a format covers, each cell an int pair of row then column, with
 * every coordinate derived from fields of this.context. CollectCells branches on format.aope():
 * codes 6, 5, 4 and 3 each compute a fixed row, rectangle or single cell. Any other code
 * dispatches on format.aopb() and format.aopc() to CollectCellsInto, CollectSegments, BuildRegions
 * or BuildGroupedRegions, which all append into the same list. CollectCellsInto splits the bands
 * through WriteFields into three lists and turns the offsets in each Band's jux list into
 * positions, with this.mode choosing whether offsets run down rows or across columns.
 */
using System.Collections;

internal partial class SheetRenderer
{
    /// <summary>
    /// Returns a fresh list, which is empty when the chosen branch adds nothing; callers must read
    /// each entry as a two-element array in row, column order.
    /// </summary>
    private ArrayList CollectCells(CellFormat2 format)
    {
        ArrayList cells = new ArrayList();
        // Code 6 stays on BaseRow; an aoou of 255 picks the single StartColumn cell, otherwise
        // columns aoou..aoov inclusive are shifted by ColumnOffset plus Headers().aqtq(), so
        // ColumnOffset 2, aqtq 1, aoou 0 and aoov 2 give columns 3, 4 and 5.
        if (format.aope() == 6)
        {
            if (format.aopf())
            {
                if (format.aoou == 255)
                {
                    cells.Add(new int[] { this.context.BaseRow, this.context.StartColumn });
                }
                else
                {
                    for (int index = format.aoou; index <= format.aoov; index++)
                    {
                        cells.Add(new int[] { this.context.BaseRow, this.context.ColumnOffset + this.context.Headers().aqtq() + index });
                    }
                }
            }
            else
            {
                // If the computed start already exceeds StartColumn the loop never runs and the
                // list stays empty.
                for (int column = this.context.ColumnOffset + this.context.Headers().aqtq(); column <= this.context.StartColumn; column++)
                {
                    cells.Add(new int[] { this.context.BaseRow, column });
                }
            }
            return cells;
        }
        // Code 5 adds at most one cell, selected by aopd(); values other than 1, 2 and 4 return an
        // empty list.
        if (format.aope() == 5)
        {
            if (format.aopd() == 1)
            {
                // The cell is kept only while EndRow + aoon stays below ColumnOffset: with EndRow
                // 4 and ColumnOffset 6, aoon 1 adds column 5 on row BaseIndex - 1, but aoon 2
                // gives 6 and adds nothing.
                if (this.context.EndRow + format.aoon < this.context.ColumnOffset)
                {
                    cells.Add(new int[] { this.context.BaseIndex - 1, this.context.EndRow + format.aoon });
                }
            }
            else if (format.aopd() == 2)
            {
                cells.Add(new int[] { this.context.BaseRow, this.context.ColumnOffset + format.aoon });
            }
            else if (format.aopd() == 4)
            {
                // The row steps back from BaseRow - 1 by Summaries().aqtq() and then forward by
                // aoon, so BaseRow 10, aqtq 2 and aoon 0 give row 7.
                cells.Add(new int[] { this.context.BaseRow - 1 - this.context.Summaries().aqtq() + format.aoon, this.context.EndRow });
            }
            return cells;
        }
        if (format.aope() == 4)
        {
            if (format.aopf())
            {
                // Rows and columns are gathered separately and then crossed; 255 in aoou or aoos
                // replaces the range with the single fallback ColumnOffset - 1 or BaseIndex - 2.
                ArrayList columns = new ArrayList();
                ArrayList rows = new ArrayList();
                if (format.aoou == 255)
                {
                    columns.Add(this.context.ColumnOffset - 1);
                }
                else
                {
                    for (int index = format.aoou; index <= format.aoov; index++)
                    {
                        columns.Add(this.context.EndRow + index);
                    }
                }
                if (format.aoos == 255)
                {
                    rows.Add(this.context.BaseIndex - 2);
                }
                else
                {
                    for (int index = format.aoos; index <= format.aoot; index++)
                    {
                        rows.Add(this.context.BaseRow + index);
                    }
                }
                // Row-major order: every column of the first row comes before the next row, and an
                // inverted range such as aoou greater than aoov makes the product empty.
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                    {
                        cells.Add(new int[] { (int)rows[rowIndex], (int)columns[columnIndex] });
                    }
                }
            }
            else
            {
                // Without aopf the rectangle is fixed: rows BaseRow through BaseIndex - 2 by
                // columns EndRow through ColumnOffset - 1.
                for (int row = this.context.BaseRow; row <= this.context.BaseIndex - 2; row++)
                {
                    for (int column = this.context.EndRow; column <= this.context.ColumnOffset - 1; column++)
                    {
                        cells.Add(new int[] { row, column });
                    }
                }
            }
            return cells;
        }
        if (format.aope() == 3)
        {
            // A positive Summaries().aqtq() first adds a two-column strip of rows just above
            // BaseRow - 1; BaseRow 10 with aqtq 2 covers rows 7 and 8 in columns EndRow and EndRow
            // + 1.
            if (this.context.Summaries().aqtq() > 0)
            {
                for (int row = this.context.BaseRow - 1 - this.context.Summaries().aqtq(); row < this.context.BaseRow - 1; row++)
                {
                    for (int column = this.context.EndRow; column <= this.context.EndRow + 1; column++)
                    {
                        cells.Add(new int[] { row, column });
                    }
                }
            }
            // The main rectangle follows the strip, so strip cells always precede it in the list.
            for (int row = this.context.BaseRow; row <= this.context.BottomRow; row++)
            {
                for (int column = this.context.EndRow; column <= this.context.StartColumn; column++)
                {
                    cells.Add(new int[] { row, column });
                }
            }
            return cells;
        }
        // For any other code, aopb and aopc both set pass both flags to CollectCellsInto; with
        // only one set, aoox then aooz pick the helper before falling back to a plain row or
        // column.
        if (format.aopb() && format.aopc())
        {
            this.CollectCellsInto(format.aoor, cells, format, true, true);
        }
        else if (format.aopb())
        {
            if (format.aoox())
            {
                this.CollectCellsInto(format.aoor, cells, format, true, false);
            }
            else if (format.aooz())
            {
                this.CollectSegments(format.aoor, cells, format, true);
            }
            else
            {
                // Fallback for aopb alone: the BottomRow row from EndRow through StartColumn.
                for (int column = this.context.EndRow; column <= this.context.StartColumn; column++)
                {
                    cells.Add(new int[] { this.context.BottomRow, column });
                }
            }
        }
        else if (format.aopc())
        {
            if (format.aoox())
            {
                this.CollectCellsInto(format.aoor, cells, format, false, true);
            }
            else if (format.aooz())
            {
                this.CollectSegments(format.aoor, cells, format, false);
            }
            else
            {
                // Fallback for aopc alone: the StartColumn column from BaseRow through BottomRow.
                for (int row = this.context.BaseRow; row <= this.context.BottomRow; row++)
                {
                    cells.Add(new int[] { row, this.context.StartColumn });
                }
            }
        }
        else if (format.aoox())
        {
            this.BuildGroupedRegions(format.aoor, cells, format.aoow);
        }
        else if (format.aooz())
        {
            this.BuildRegions(format.aoor, cells, format);
        }
        else
        {
            // With no flag set, BuildRegions runs first, so its cells come before those appended
            // by BuildGroupedRegions.
            this.BuildRegions(format.aoor, cells, format);
            this.BuildGroupedRegions(format.aoor, cells, format.aoow);
        }
        return cells;
    }

    /// <summary>
    /// Appends into cells and returns early without adding anything when a context check fails or a
    /// needed band list is empty; useRows and useColumns choose one of three layouts.
    /// </summary>
    private void CollectCellsInto(ArrayList bands, ArrayList cells, CellFormat2 format, bool useRows, bool useColumns)
    {
        if (useRows && useColumns)
        {
            // Both flags require both context checks to pass before any band is read.
            if (!this.context.IsSelected() || !this.context.IsLocked3())
            {
                return;
            }
            ArrayList rowBands = new ArrayList();
            ArrayList columnBands = new ArrayList();
            ArrayList dataBands = new ArrayList();
            this.WriteFields(bands, rowBands, columnBands, dataBands);
            ArrayList offsets = new ArrayList();
            // In Rows mode, offsets from every row band's jux are concatenated and counted from
            // BottomRow - Groups().aqtq() + 1: BottomRow 20 and aqtq 3 put offset 0 on row 18 and
            // offset 2 on row 20.
            if (this.mode == ContentKind2.Rows)
            {
                for (int bandIndex = 0; bandIndex < rowBands.Count; bandIndex++)
                {
                    Band band = (Band)rowBands[bandIndex];
                    for (int index = 0; index < band.jux.Count; index++)
                    {
                        offsets.Add((int)band.jux[index]);
                    }
                }
                for (int index = 0; index < offsets.Count; index++)
                {
                    cells.Add(new int[] { this.context.BottomRow - this.context.Groups().aqtq() + 1 + (int)offsets[index], this.context.StartColumn });
                }
            }
            else if (this.mode == ContentKind2.Columns)
            {
                for (int bandIndex = 0; bandIndex < columnBands.Count; bandIndex++)
                {
                    Band band = (Band)columnBands[bandIndex];
                    for (int index = 0; index < band.jux.Count; index++)
                    {
                        offsets.Add((int)band.jux[index]);
                    }
                }
                for (int index = 0; index < offsets.Count; index++)
                {
                    // Columns mode mirrors this across the columns, counting from StartColumn -
                    // Groups().aqtq() + 1 on BottomRow.
                    cells.Add(new int[] { this.context.BottomRow, this.context.StartColumn - this.context.Groups().aqtq() + 1 + (int)offsets[index] });
                }
            }
            else
            {
                // Any other mode yields just the corner cell at BottomRow, StartColumn.
                cells.Add(new int[] { this.context.BottomRow, this.context.StartColumn });
            }
            return;
        }
        if (useRows)
        {
            if (!this.context.IsSelected())
            {
                return;
            }
            ArrayList rowBands = new ArrayList();
            ArrayList columnBands = new ArrayList();
            ArrayList dataBands = new ArrayList();
            // An empty band list returns the whole block BaseIndex..BottomRow by
            // ColumnOffset..StartColumn without calling WriteFields.
            if (bands.Count == 0)
            {
                for (int row = this.context.BaseIndex; row <= this.context.BottomRow; row++)
                {
                    for (int column = this.context.ColumnOffset; column <= this.context.StartColumn; column++)
                    {
                        cells.Add(new int[] { row, column });
                    }
                }
                return;
            }
            this.WriteFields(bands, rowBands, columnBands, dataBands);
            if (columnBands.Count == 0)
            {
                return;
            }
            // BuildRowGroups yields column offsets that are added to ColumnOffset below.
            ArrayList columns = this.BuildRowGroups(columnBands, ContentKind2.Columns, format.aoow);
            if (this.mode == ContentKind2.Rows)
            {
                if (rowBands.Count <= 0)
                {
                    return;
                }
                ArrayList rows = new ArrayList();
                for (int bandIndex = 0; bandIndex < rowBands.Count; bandIndex++)
                {
                    Band band = (Band)rowBands[bandIndex];
                    for (int index = 0; index < band.jux.Count; index++)
                    {
                        rows.Add((int)band.jux[index]);
                    }
                }
                // Column-major order here: all row offsets for the first column group come first.
                for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                {
                    for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                    {
                        cells.Add(new int[] { this.context.BottomRow - this.context.Groups().aqtq() + 1 + (int)rows[rowIndex], this.context.ColumnOffset + (int)columns[columnIndex] });
                    }
                }
            }
            else
            {
                // Outside Rows mode each column group maps to one cell on BottomRow, and rowBands
                // are not used.
                for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                {
                    cells.Add(new int[] { this.context.BottomRow, this.context.ColumnOffset + (int)columns[columnIndex] });
                }
            }
            return;
        }
        // The column-only layout runs only with useColumns set and IsLocked3() true.
        if (!useColumns || !this.context.IsLocked3())
        {
            return;
        }
        ArrayList firstBands = new ArrayList();
        ArrayList secondBands = new ArrayList();
        ArrayList otherBands = new ArrayList();
        this.WriteFields(bands, firstBands, secondBands, otherBands);
        // Unlike the row branch, WriteFields has already run here, but an empty band list still
        // produces the same full block.
        if (bands.Count == 0)
        {
            for (int row = this.context.BaseIndex; row <= this.context.BottomRow; row++)
            {
                for (int column = this.context.ColumnOffset; column <= this.context.StartColumn; column++)
                {
                    cells.Add(new int[] { row, column });
                }
            }
            return;
        }
        if (firstBands.Count == 0)
        {
            return;
        }
        // Row group offsets are added to BaseIndex to get sheet rows.
        ArrayList rowGroups = this.BuildRowGroups(firstBands, ContentKind2.Rows, format.aoow);
        if (this.mode == ContentKind2.Columns)
        {
            if (secondBands.Count <= 0)
            {
                return;
            }
            ArrayList columnOffsets = new ArrayList();
            for (int bandIndex = 0; bandIndex < secondBands.Count; bandIndex++)
            {
                Band band = (Band)secondBands[bandIndex];
                for (int index = 0; index < band.jux.Count; index++)
                {
                    columnOffsets.Add((int)band.jux[index]);
                }
            }
            // Rows outer, column offsets inner, with each column counted from StartColumn -
            // Groups().aqtq() + 1.
            for (int rowIndex = 0; rowIndex < rowGroups.Count; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < columnOffsets.Count; columnIndex++)
                {
                    cells.Add(new int[] { this.context.BaseIndex + (int)rowGroups[rowIndex], this.context.StartColumn - this.context.Groups().aqtq() + 1 + (int)columnOffsets[columnIndex] });
                }
            }
        }
        else
        {
            // Outside Columns mode each row group maps to one cell in StartColumn.
            for (int rowIndex = 0; rowIndex < rowGroups.Count; rowIndex++)
            {
                cells.Add(new int[] { this.context.BaseIndex + (int)rowGroups[rowIndex], this.context.StartColumn });
            }
        }
    }
}
