/*
 * Copies formulas and field values into the cells of a rendered sheet's data area, steered by the
 * label arrays that tag each row (columnLabels) or column (atra). WriteFormulaCells copies the
 * arFieldData formula across every column of each row that is followed by a data-bearing label.
 * ExpandSharedFormulas builds one label per tagged row with LabelFactory and copies it into the
 * footer's mapped column. ApplyRangeFormulas appends footer values by row, header values by
 * column, and group values to every cell. All three methods read the shared context, the atrh/atri
 * bounds and the cellTags grid.
 */
using System;

internal partial class SheetRenderer
{
    /// <summary>
    /// Each qualifying row gets the formula in every column from DataFieldStarCol to
    /// DataFieldEndCol inclusive, passing atrb as the index argument.
    /// </summary>
    private void WriteFormulaCells(CellStyle2 arFieldData)
    {
        // With zero or one footer nothing is written, so at least two footers are needed.
        if (context.Footers().Count() <= 1)
        {
            return;
        }

        // This start column is one less than the DataFieldStarCol that ApplyRangeFormulas
        // computes.
        int DataFieldStarCol = context.ColumnOffset - 1 - context.EndRow;
        int DataFieldEndCol = atri - 1;
        int DataFieldStarRow = context.BaseIndex - context.BaseRow;
        bool bHasData = false;
        // The check below accepts footer numbers up to Count - 1; with 4 footers, iColumnCount is
        // 2, so 1 to 3 qualify and 4 does not.
        int iColumnCount = context.Footers().Count() - 2;

        // columnLabels is indexed relative to the first data row, so label 0 belongs to
        // DataFieldStarRow.
        for (int row = DataFieldStarRow; row < atrh; row++)
        {
            bHasData = false;
            string strHeaderText = (string)columnLabels[row - DataFieldStarRow];
            if (strHeaderText != null)
            {
                // Header-row and left-field labels mark a row that never receives the formula,
                // whatever the next label says.
                if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDDATA_HEADROW))
                {
                    continue;
                }
                if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDDATA_LEFT))
                {
                    continue;
                }
            }

            // The decision looks ahead at the next row's label; the last row (atrh - 1) has no
            // successor and is always skipped.
            if (row < atrh - 1)
            {
                strHeaderText = (string)columnLabels[row + 1 - DataFieldStarRow];
                if (strHeaderText != null)
                {
                    if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDNAME))
                    {
                        bHasData = true;
                    }
                    else if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDFORMULA))
                    {
                        bHasData = true;
                    }
                    else if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDFUNCTION))
                    {
                        // A function label lists footer numbers joined by '+'; for "2+5" with 4
                        // footers, 2 passes the limit and the row qualifies.
                        int[] columns = ParseInts(strHeaderText.Substring(SyntaxFlag.FLAG_FIELDFUNCTION.Length).Split('+'));
                        if (columns != null)
                        {
                            for (int k = 0; k < columns.Length; k++)
                            {
                                if (columns[k] <= iColumnCount + 1)
                                {
                                    bHasData = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Rows whose following label is empty or carries another flag get no formula.
            if (!bHasData)
            {
                continue;
            }

            // One record is created per row and reused for every column of that row.
            CellRecord4 rgDst = new CellRecord4();
            rgDst.IsFullRow = true;
            for (int col = DataFieldStarCol; col <= DataFieldEndCol; col++)
            {
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], arFieldData, rgDst, atrb, cellTags[row, col]);
            }
        }
    }

    /// <summary>
    /// Column and emptyCount are derived from the 1-based footer number in the label, then the
    /// label from LabelFactory is copied with index 25.
    /// </summary>
    private void ExpandSharedFormulas()
    {
        Workbook2 tableField = context.Book.Application.GetActiveBook().GetWorkbook();
        int DataFieldStarRow = context.BaseIndex - context.BaseRow;
        int DataFieldEndRow = atrh - 1;
        CellStyle2 sprRange = null;
        int col = 0;
        int emptyCount = 0;
        // Computed once from the footers; when it holds, a field is copied only if it has empty
        // cells.
        bool bAllCells = HasAllCells(context.Footers());

        for (int row = DataFieldStarRow; row <= DataFieldEndRow; row++)
        {
            string strHeaderText = (string)columnLabels[row - DataFieldStarRow];
            if (strHeaderText == null)
            {
                continue;
            }

            if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDFUNCTION))
            {
                int[] columns = ParseInts(strHeaderText.Substring(SyntaxFlag.FLAG_FIELDFUNCTION.Length).Split('+'));
                for (int k = 0; k < columns.Length; k++)
                {
                    // Footer number n maps to the grid column CountColumnsUpTo(n - 1); each listed
                    // number is handled on its own, so a label may write several columns.
                    col = CountColumnsUpTo(columns[k] - 1);
                    emptyCount = CountEmptyCells(columns[k] - 1);
                    // The copy runs unless every cell is present and the field has no empty cells.
                    if (!bAllCells || emptyCount != 0)
                    {
                        sprRange = LabelFactory.CreateTypedWithIndex(tableField, emptyCount);
                        CellRecord4 RealRange = new CellRecord4();
                        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], sprRange, RealRange, 25, cellTags[row, col]);
                    }
                }
            }
            else if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDNAME))
            {
                // Field-name labels carry a single number after the flag, parsed with int.Parse.
                int iColumn = int.Parse(strHeaderText.Substring(SyntaxFlag.FLAG_FIELDNAME.Length));
                col = CountColumnsUpTo(iColumn - 1);
                emptyCount = CountEmptyCells(iColumn - 1);
                if (!bAllCells || emptyCount != 0)
                {
                    sprRange = LabelFactory.CreateTypedWithIndex(tableField, emptyCount);
                    CellRecord4 RealRange = new CellRecord4();
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], sprRange, RealRange, 25, cellTags[row, col]);
                }
            }
            else if (strHeaderText == SyntaxFlag.FLAG_FIELDCOLUMN)
            {
                // A plain column label always targets grid column 0, with a count of 0 and index
                // 29 rather than 25.
                col = 0;
                if (!bAllCells)
                {
                    sprRange = LabelFactory.CreateTypedWithIndex(tableField, 0);
                    CellRecord4 RealRange = new CellRecord4();
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], sprRange, RealRange, 29, cellTags[row, col]);
                }
            }
        }
    }

    /// <summary>
    /// Works in three passes: footer values along rows, header values down columns, then group
    /// values into every data cell.
    /// </summary>
    private void ApplyRangeFormulas()
    {
        context.Book.Application.GetActiveBook().GetWorkbook();
        int DataFieldStarRow = context.BaseIndex - context.BaseRow;
        int DataFieldEndRow = atrh - 1;
        int col = 0;

        for (int row = DataFieldStarRow; row <= DataFieldEndRow; row++)
        {
            string strHeaderText = (string)columnLabels[row - DataFieldStarRow];
            if (strHeaderText == null)
            {
                continue;
            }

            if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDFUNCTION))
            {
                int[] columns = ParseInts(strHeaderText.Substring(SyntaxFlag.FLAG_FIELDFUNCTION.Length).Split('+'));
                for (int k = 0; k < columns.Length; k++)
                {
                    // Footer number n reads item n - 1; an empty footer is skipped and writes
                    // nothing.
                    CellEntry3 dataField = context.Footers().GetItem(columns[k] - 1);
                    if (dataField.IsEmpty())
                    {
                        continue;
                    }
                    col = CountColumnsUpTo(columns[k] - 1);
                    // Text is appended before the number, so each cell gets two appends per field.
                    context.CellGrid[row, col].Append(dataField.GetText());
                    context.CellGrid[row, col].Append(dataField.GetNumber());
                }
            }
            else if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDNAME))
            {
                int iColumn = int.Parse(strHeaderText.Substring(SyntaxFlag.FLAG_FIELDNAME.Length));
                CellEntry3 dataField = context.Footers().GetItem(iColumn - 1);
                if (!dataField.IsEmpty())
                {
                    col = CountColumnsUpTo(iColumn - 1);
                    context.CellGrid[row, col].Append(dataField.GetText());
                    context.CellGrid[row, col].Append(dataField.GetNumber());
                }
            }
            else if (strHeaderText == SyntaxFlag.FLAG_FIELDCOLUMN)
            {
                // Guarded because item 0 is read directly and there may be no footers.
                if (context.Footers().Count() > 0)
                {
                    CellEntry3 dataField = context.Footers().GetItem(0);
                    col = 0;
                    context.CellGrid[row, col].Append(dataField.GetText());
                    context.CellGrid[row, col].Append(dataField.GetNumber());
                }
            }
        }

        // Header numbers pick the grid row directly while the header item is one lower: "2+3"
        // writes Headers items 1 and 2 into rows 2 and 3.
        int DataFieldStarCol = context.ColumnOffset - context.EndRow;
        int DataFieldEndCol = atri - 1;
        int iRow = 0;

        for (int column = DataFieldStarCol; column <= DataFieldEndCol; column++)
        {
            string strHeaderText = (string)atra[column - DataFieldStarCol];
            if (strHeaderText == null)
            {
                continue;
            }

            if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDFUNCTION))
            {
                int[] rows = ParseInts(strHeaderText.Substring(SyntaxFlag.FLAG_FIELDFUNCTION.Length).Split('+'));
                for (int k = 0; k < rows.Length; k++)
                {
                    CellEntry3 range = context.Headers().GetItem(rows[k] - 1);
                    if (range.IsEmpty())
                    {
                        continue;
                    }
                    iRow = rows[k];
                    context.CellGrid[iRow, column].Append(range.GetText());
                    context.CellGrid[iRow, column].Append(range.GetNumber());
                }
            }
            else if (strHeaderText.StartsWith(SyntaxFlag.FLAG_FIELDNAME))
            {
                int iField = int.Parse(strHeaderText.Substring(SyntaxFlag.FLAG_FIELDNAME.Length));
                CellEntry3 range = context.Headers().GetItem(iField - 1);
                if (!range.IsEmpty())
                {
                    iRow = iField;
                    context.CellGrid[iRow, column].Append(range.GetText());
                    context.CellGrid[iRow, column].Append(range.GetNumber());
                }
            }
            else if (strHeaderText == SyntaxFlag.FLAG_FIELDROW)
            {
                if (context.Headers().Count() > 0)
                {
                    CellEntry3 range = context.Headers().GetItem(0);
                    // A row label without a number writes the first header into grid row 1.
                    iRow = 1;
                    context.CellGrid[iRow, column].Append(range.GetText());
                    context.CellGrid[iRow, column].Append(range.GetNumber());
                }
            }
        }

        // Without groups, the earlier passes are the only writes.
        if (context.Groups().Count() <= 0)
        {
            return;
        }

        int iGroupCount = context.Groups().Count();
        for (int column = DataFieldStarCol; column <= DataFieldEndCol; column++)
        {
            // Groups repeat across columns: with 3 groups and a start column of 5, columns 5, 6, 7
            // and 8 use groups 0, 1, 2 and 0.
            CellEntry3 group = context.Groups().GetItem((column - DataFieldStarCol) % iGroupCount);
            for (int row = DataFieldStarRow; row <= DataFieldEndRow; row++)
            {
                // Text and number are checked separately, so an empty text or zero number is not
                // appended, while the other can still be.
                if (group.GetText() != "")
                {
                    context.CellGrid[row, column].Append(group.GetText());
                }
                if (group.GetNumber() != 0)
                {
                    context.CellGrid[row, column].Append(group.GetNumber());
                }
            }
        }
    }
}
