/*
 * Gives chart code cell access to the sheets of a PresentationPackage. Each GetCellRange overload
 * first calls EnsureSheet, which appends sheets until the index exists. It then finds the cell by
 * row and column or by name, optionally stores a value, and wraps the cell in a CellRange.
 * GetUsedCellRange keeps a row/column cursor in two cells of a named sheet and returns the next
 * cell on each call.
 */
using System;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class ChartDataCells
{
    private PresentationPackage package;

    internal ChartDataCells(PresentationPackage package)
    {
        this.package = package;
    }

    internal PresentationPackage Workbook
    {
        get
        {
            return this.package;
        }
    }

    public CellRange GetCellRange(int sheetIndex, int row, int column)
    {
        this.EnsureSheet(sheetIndex);
        // Only this overload creates the cell when it is not yet created; the other overloads use
        // the cell as returned.
        CellData cell = this.package.Relationships()[sheetIndex].Cells()[row, column];
        if (!cell.IsCreated)
        {
            cell.Create();
        }
        return new CellRange(cell);
    }

    public CellRange GetCellRange(int sheetIndex, string cellName)
    {
        this.EnsureSheet(sheetIndex);
        return new CellRange(this.package.Relationships()[sheetIndex].Cells().GetCell(cellName));
    }

    public CellRange GetCellRange(int sheetIndex, string cellName, object value)
    {
        this.EnsureSheet(sheetIndex);
        CellData cell = this.package.Relationships()[sheetIndex].Cells().GetCell(cellName);
        cell.SetValue(value);
        return new CellRange(cell);
    }

    public CellRange GetCellRange(int sheetIndex, int row, int column, object value)
    {
        this.EnsureSheet(sheetIndex);
        CellData cell = this.package.Relationships()[sheetIndex].Cells()[row, column];
        cell.SetValue(value);
        return new CellRange(cell);
    }

    public void ClearSheetData(int sheetIndex)
    {
        // An index past the last sheet is ignored, and no sheets are appended as EnsureSheet would
        // do.
        if (sheetIndex < this.package.Relationships().Count())
        {
            this.package.Relationships()[sheetIndex].Cells().Clear();
        }
    }

    internal CellRange GetUsedCellRange()
    {
        string sheetName = TextLineFormatCollection.b("", 12);
        string rowCellName = TextLineFormatCollection.b("", 12);
        string columnCellName = TextLineFormatCollection.b("", 12);
        CellRange2 sheet = this.package.Relationships().FindSheet(sheetName);
        if (sheet == null)
        {
            this.package.Relationships().AddSheet(sheetName);
        }

        CellData rowCell = this.package.Relationships().FindSheet(sheetName).Cells().GetCell(rowCellName);
        CellData columnCell = this.package.Relationships().FindSheet(sheetName).Cells().GetCell(columnCellName);

        // A stored row is advanced by one. With no stored value, the cursor starts at row 0 for
        // the row and column 1 for the column.
        int row;
        if (rowCell.GetValue() != null)
        {
            row = rowCell.ToInt32() + 1;
        }
        else
        {
            row = 0;
        }

        int column;
        if (columnCell.GetValue() != null)
        {
            column = columnCell.ToInt32();
        }
        else
        {
            column = 1;
        }

        // A stored row of 65535 becomes 65536, so row resets to 0 and the column moves on by one;
        // a column above 255 throws InvalidOperationException.
        if (row > 65535)
        {
            row = 0;
            column++;
            if (column > 255)
            {
                throw new InvalidOperationException(TextLineFormatCollection.b("", 12));
            }
        }

        // Both counters are written back before returning, so the next call continues after this
        // cell.
        this.package.Relationships().FindSheet(sheetName).Cells().GetCell(rowCellName).SetValue(row);
        this.package.Relationships().FindSheet(sheetName).Cells().GetCell(columnCellName).SetValue(column);
        return new CellRange(this.package.Relationships().FindSheet(sheetName).Cells()[row, column]);
    }

    private CellRange2 EnsureSheet(int sheetIndex)
    {
        if (sheetIndex > this.package.Relationships().Count() - 1)
        {
            // With Count 1 and sheetIndex 3, missing is 3 - 0 = 3, so three sheets are appended
            // and Count becomes 4, making index 3 valid.
            int missing = sheetIndex - (this.package.Relationships().Count() - 1);
            for (int i = 0; i < missing; i++)
            {
                this.package.Relationships().AddSheet();
            }
        }
        return this.package.Relationships()[sheetIndex];
    }
}
