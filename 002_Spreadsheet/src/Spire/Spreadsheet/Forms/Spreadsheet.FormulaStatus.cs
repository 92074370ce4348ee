/*
 * These methods recalculate the array formulas affected when a whole row or column of a sheet
 * changes. Each one checks that exactly one index is given, clears the processing stack, opens a
 * new calculation queue and marks every formula cell in every worksheet as not processed. It then
 * collects the cell lists of the CellFormats entries that cover the changed row or column, and for
 * each cell it unregisters the dependency and recalculates the cell and its dependents. The second
 * method also refreshes the dependents of a cell list that the caller passes in.
 */
using System.Collections;
using System.Windows.Forms;

using Spire.Spreadsheet.Forms.Collections;
using Spire.Spreadsheet.Forms.Formula;
namespace Spire.Spreadsheet.Forms
{
	/// <summary>
	/// The spreadsheet control.
	/// </summary>
	public partial class Spreadsheet : UserControl
	{
		#region method
		internal void ResetFormulaStatus(Worksheet2 sheet, int nRow, int nCol)
		{
            // Exactly one of nRow and nCol must be non-negative, and the negative one marks the
            // axis that is not changing. For example, (-1, 3) means column 3, while (2, 3) or (-1,
            // -1) returns without doing any work.
            if ((nRow >= 0) == (nCol >= 0))
            {
                return;
            }

            this.ProcessingStack.Clear();
            this.CalculationQueue = new ArrayList();
            foreach (Worksheet2 worksheet in this.Worksheets.sheets)
            {
                foreach (SheetCell current in worksheet.GetCells())
                {
                    if (current.IsFormula())
                    {
                        // Status left over from an earlier pass is cleared, so every formula cell
                        // on every sheet starts this pass as Not.
                        current.SetFormulaStatus(FormulaProcessStatus.Not);
                    }
                }
            }

            ArrayList rangebook = new ArrayList();
            // A negative nRow means a column changed. An entry matches if it is a ROWS array on
            // this sheet, or if its column span on this sheet includes nCol, so a span of 2..5
            // matches nCol 4.
            if (nRow < 0)
            {
                foreach (RangeArea key in this.CellFormats.Keys)
                {
                    if ((key.ArrayKind == FormulaArrayType.ROWS && key.RowStart.GetWorksheet() == sheet)
                        || (key.ColumnStart.GetSheet() == sheet && nCol >= key.ColumnStart.GetColumn() && nCol <= key.ColumnEnd.GetColumn()))
                    {
                        rangebook.AddRange((ArrayList)this.CellFormats[key]);
                    }
                }
            }
            else
            {
                // A row changed: this mirrors the column case, using COLUMNS arrays and the
                // entry's row span.
                foreach (RangeArea key in this.CellFormats.Keys)
                {
                    if ((key.ArrayKind == FormulaArrayType.COLUMNS && key.ColumnStart.GetSheet() == sheet)
                        || (key.RowStart.GetWorksheet() == sheet && nRow >= key.RowStart.GetRow() && nRow <= key.RowEnd.GetRow()))
                    {
                        rangebook.AddRange((ArrayList)this.CellFormats[key]);
                    }
                }
            }

            foreach (SheetCell cell in rangebook)
            {
                this.UnregisterDependency(cell);
                // If a formula or its dependents fail to calculate, the method returns at once and
                // CalculationQueue keeps its value instead of being set to null.
                if (!this.CalculateFormula(cell) || !this.CalculateDependents(cell))
                {
                    return;
                }
            }
            this.CalculationQueue.Clear();
            // The queue exists only during a pass and is dropped once every collected cell has
            // been recalculated.
            this.CalculationQueue = null;
		}

	/// <summary>
	/// Runs the same pass as ResetFormulaStatus, then also handles the caller's range list.
	/// </summary>
	internal void CollectArrayFormulas(Worksheet2 sheet, int nRow, int nCol, ArrayList range)
	{
            if ((nRow >= 0) == (nCol >= 0))
            {
                return;
            }

            this.ProcessingStack.Clear();
            this.CalculationQueue = new ArrayList();
            foreach (Worksheet2 worksheet in this.Worksheets.sheets)
            {
                foreach (SheetCell current in worksheet.GetCells())
                {
                    if (current.IsFormula())
                    {
                        current.SetFormulaStatus(FormulaProcessStatus.Not);
                    }
                }
            }

            ArrayList rangebook = new ArrayList();
            if (nRow < 0)
            {
                foreach (RangeArea key in this.CellFormats.Keys)
                {
                    if ((key.ArrayKind == FormulaArrayType.ROWS && key.RowStart.GetWorksheet() == sheet)
                        || (key.ColumnStart.GetSheet() == sheet && nCol >= key.ColumnStart.GetColumn() && nCol <= key.ColumnEnd.GetColumn()))
                    {
                        rangebook.AddRange((ArrayList)this.CellFormats[key]);
                    }
                }
            }
            else
            {
                foreach (RangeArea key in this.CellFormats.Keys)
                {
                    if ((key.ArrayKind == FormulaArrayType.COLUMNS && key.ColumnStart.GetSheet() == sheet)
                        || (key.RowStart.GetWorksheet() == sheet && nRow >= key.RowStart.GetRow() && nRow <= key.RowEnd.GetRow()))
                    {
                        rangebook.AddRange((ArrayList)this.CellFormats[key]);
                    }
                }
            }

            foreach (SheetCell cell in rangebook)
            {
                this.UnregisterDependency(cell);
                if (!this.CalculateFormula(cell) || !this.CalculateDependents(cell))
                {
                    return;
                }
            }

            // The cells in range have only their dependents recalculated, not themselves. A
            // failure here also returns early and leaves the queue in place.
            foreach (SheetCell cell in range)
            {
                this.UnregisterDependency(cell);
                if (!this.CalculateDependents(cell))
                {
                    return;
                }
            }
            this.CalculationQueue.Clear();
            this.CalculationQueue = null;
		}

		#endregion
    }
}
