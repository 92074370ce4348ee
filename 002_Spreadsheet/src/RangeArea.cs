/*
 * Describes a rectangular block of a worksheet through its first and last row and column objects,
 * tagged as whole rows, whole columns or a bounded range. The constructor turns index pairs, where
 * -1 marks an open side, into that form. Contains then tests a cell against the area, and
 * IsSameArea compares the area with another set of indices in the same -1 convention.
 */
using Spire.Spreadsheet.Forms.Formula;

internal class RangeArea
{
    /// <summary>
    /// Decides which fields hold values: ROWS leaves the column fields null, COLUMNS leaves the row
    /// fields null, and RANGE fills all four.
    /// </summary>
    public FormulaArrayType ArrayKind;

    public WorksheetRow RowStart;

    public WorksheetRow RowEnd;

    public SpreadColumn ColumnStart;

    public SpreadColumn ColumnEnd;

    private static int Max(int first, int second)
    {
        return ((first <= second) ? second : first);
    }

    private static int Min(int first, int second)
    {
        return (first < second) ? first : second;
    }

    /// <summary>
    /// Index pairs may come in either order; Min and Max put the lower index in the start field, so
    /// rows 5 and 2 give RowStart at index 2 and RowEnd at index 5.
    /// </summary>
    public RangeArea(Worksheet2 sheet, int row1, int row2, int column1, int column2)
    {
        if (column1 != -1 && column2 != -1)
        {
            // Both columns are given but a row index is -1, so the area spans whole columns.
            if (row2 == -1 || row1 == -1)
            {
                RowStart = null;
                RowEnd = null;
                ColumnStart = sheet.GetColumns()[Min(column1, column2)] as SpreadColumn;
                ColumnEnd = sheet.GetColumns()[Max(column1, column2)] as SpreadColumn;
                ArrayKind = FormulaArrayType.COLUMNS;
            }
            else
            {
                RowStart = sheet.GetRows()[Min(row1, row2)] as WorksheetRow;
                RowEnd = sheet.GetRows()[Max(row1, row2)] as WorksheetRow;
                ColumnStart = sheet.GetColumns()[Min(column1, column2)] as SpreadColumn;
                ColumnEnd = sheet.GetColumns()[Max(column1, column2)] as SpreadColumn;
                ArrayKind = FormulaArrayType.RANGE;
            }
        }
        else
        {
            // Reached when either column index is -1, which makes the area whole rows; both row
            // indices must then be valid for the GetRows lookup.
            RowStart = sheet.GetRows()[Min(row1, row2)] as WorksheetRow;
            RowEnd = sheet.GetRows()[Max(row1, row2)] as WorksheetRow;
            ColumnStart = null;
            ColumnEnd = null;
            ArrayKind = FormulaArrayType.ROWS;
        }
    }

    /// <summary>
    /// Bounds are inclusive at both ends, and the worksheet check compares object references, so a
    /// cell at matching indices on another sheet is rejected.
    /// </summary>
    public bool Contains(SheetCell cell)
    {
        switch (ArrayKind)
        {
            case FormulaArrayType.ROWS:
                if (cell.GetRowIndex() < RowStart.GetIndex())
                {
                    return false;
                }
                if (cell.GetRowIndex() > RowEnd.GetIndex())
                {
                    return false;
                }
                if ((object)RowStart.GetWorksheet() != cell.GetWorksheet())
                {
                    return false;
                }
                return true;
            case FormulaArrayType.COLUMNS:
                if (cell.GetColumnIndex() < ColumnStart.GetIndex())
                {
                    return false;
                }
                if (cell.GetColumnIndex() > ColumnEnd.GetIndex())
                {
                    return false;
                }
                // The COLUMNS case takes the sheet from a column field, since the row fields are
                // null for this kind.
                if ((object)ColumnEnd.GetWorksheet() != cell.GetWorksheet())
                {
                    return false;
                }
                return true;
            case FormulaArrayType.RANGE:
                if (cell.GetRowIndex() > RowEnd.GetIndex())
                {
                    return false;
                }
                if (cell.GetRowIndex() < RowStart.GetIndex())
                {
                    return false;
                }
                if ((object)RowStart.GetWorksheet() != cell.GetWorksheet())
                {
                    return false;
                }
                if (cell.GetColumnIndex() > ColumnEnd.GetIndex())
                {
                    return false;
                }
                if (cell.GetColumnIndex() < ColumnStart.GetIndex())
                {
                    return false;
                }
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Applies the constructor's ordering to the given indices without building a new area: for
    /// example, a RANGE over rows 2 to 5 and columns 1 to 3 matches (5, 2, 3, 1), because each pair
    /// is put in order with Min and Max before comparing.
    /// </summary>
    public static bool IsSameArea(RangeArea area, int row1, int row2, int column1, int column2)
    {
        switch (area.ArrayKind)
        {
            case FormulaArrayType.ROWS:
                // A ROWS area can only match input with a -1 column index, the same test that made
                // the constructor choose ROWS.
                if (column1 != -1 && column2 != -1)
                {
                    return false;
                }
                if (area.RowStart.GetIndex() != Min(row1, row2))
                {
                    return false;
                }
                if (area.RowEnd.GetIndex() != Max(row1, row2))
                {
                    return false;
                }
                return true;
            case FormulaArrayType.COLUMNS:
                if (row1 != -1 && row2 != -1)
                {
                    return false;
                }
                if (area.ColumnStart.GetIndex() != Min(column1, column2))
                {
                    return false;
                }
                if (area.ColumnEnd.GetIndex() != Max(column1, column2))
                {
                    return false;
                }
                return true;
            case FormulaArrayType.RANGE:
                if (area.RowStart.GetIndex() != Min(row1, row2))
                {
                    return false;
                }
                if (area.RowEnd.GetIndex() != Max(row1, row2))
                {
                    return false;
                }
                if (area.ColumnStart.GetIndex() != Min(column1, column2))
                {
                    return false;
                }
                if (area.ColumnEnd.GetIndex() != Max(column1, column2))
                {
                    return false;
                }
                return true;
            default:
                return false;
        }
    }
}
