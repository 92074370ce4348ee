/*
 * Formula cells are recalculated through a per-cell status that moves from Not to Processing to
 * Passed, so each formula is evaluated at most once per pass. CalculateAllValue and
 * CalculateFormulaList reset every formula cell to Not and then drive CalculateFormula, which
 * evaluates through calcEngine via EvaluateExpression. CalculateDependents follows the cells
 * stored in CellValues and CellFormats to recalculate dependents. A non-empty lastText after an
 * evaluation stops the whole pass.
 */
namespace Spire.Spreadsheet.Forms {
	
	public partial class Spreadsheet : System.Windows.Forms.UserControl {
		
		private object EvaluateExpression(string expression, Worksheet2 sheet) {
			object result;
			int stringKey = 15;
			
			// Text longer than one character must start with '=' to be evaluated; empty or
			// one-character text still goes to the engine.
			if (expression.Length > 1 && expression[0] != '=') {
				return "";
			}
			if (expression.Length == 9 && expression.Substring(0, 9).ToUpper() == HeaderClickEventHandler.b("", stringKey)) {
				return HeaderClickEventHandler.b("", stringKey);
			}
			result = "";
			try {
				result = calcEngine.EvaluateFormula(expression, sheet);
			} catch(System.Exception ex) {
				// Engine failures are not rethrown: the message is appended to the value from
				// HeaderClickEventHandler.b and stored as the result.
				result = HeaderClickEventHandler.b("", stringKey) + ex.Message;
			}
			return result;
		}
		
		private bool CalculateFormula(SheetCell cell) {
			object value;
			
			if (cell == null) {
				return true;
			}
			if (!cell.IsFormula()) {
				return true;
			}
			if (cell.GetFormulaStatus() == Spire.Spreadsheet.Forms.Formula.FormulaProcessStatus.Passed) {
				return true;
			}
			// Any status other than Not is skipped, including Processing, so a cell reached again
			// while it is being evaluated returns true without re-evaluating.
			if (cell.GetFormulaStatus() != Spire.Spreadsheet.Forms.Formula.FormulaProcessStatus.Not) {
				return true;
			}
			ProcessingStack.Push(cell);
			cell.SetFormulaStatus(Spire.Spreadsheet.Forms.Formula.FormulaProcessStatus.Processing);
			value = EvaluateExpression(cell.GetFormulaText(), cell.GetWorksheet() as Worksheet2);
			cell.SetFormulaValue(value);
			cell.SetFormulaStatus(Spire.Spreadsheet.Forms.Formula.FormulaProcessStatus.Passed);
			ProcessingStack.Pop();
			// A non-empty lastText replaces the computed value and is cleared, and false makes
			// every caller abort.
			if (lastText.Length > 0) {
				cell.SetFormulaValue(lastText);
				lastText = "";
				return false;
			}
			return true;
		}
		
		private bool CalculateDependents(SheetCell cell) {
			System.Collections.ArrayList deps;
			
			if (cell == null) {
				return true;
			}
			// CellValues maps a cell to an ArrayList of cells; each one is recalculated before its
			// own dependents.
			deps = (System.Collections.ArrayList) CellValues[cell];
			if (deps != null) {
				foreach (SheetCell item in deps) {
					if (!CalculateFormula(item)) {
						return false;
					}
					if (!CalculateDependents(item)) {
						return false;
					}
				}
			}
			deps = new System.Collections.ArrayList();
			// Dependents are also collected from every CellFormats range that contains the cell.
			foreach (RangeArea area in CellFormats.Keys) {
				if (area.Contains(cell)) {
					deps.AddRange((System.Collections.ArrayList) CellFormats[area]);
				}
			}
			foreach (SheetCell item in deps) {
				if (!CalculateFormula(item)) {
					return false;
				}
				if (!CalculateDependents(item)) {
					return false;
				}
			}
			return true;
		}
		
		public void CalculateAllValue() {
			System.Collections.ArrayList unresolved;
			
			// All four maps are emptied, so dependency data is rebuilt by this pass.
			enableAutoCalculate = true;
			CellValues.Clear();
			CellFormats.Clear();
			CellComments.Clear();
			ProcessingStack.Clear();
			CalculationQueue = new System.Collections.ArrayList();
			unresolved = new System.Collections.ArrayList();
			foreach (Worksheet2 worksheet in Worksheets.sheets) {
				foreach (SheetCell item in worksheet.GetCells()) {
					if (item.IsFormula()) {
						item.SetFormulaStatus(Spire.Spreadsheet.Forms.Formula.FormulaProcessStatus.Not);
						CellComments.Add(item, new System.Collections.ArrayList());
						unresolved.Add(item);
					}
				}
			}
			foreach (SheetCell item in unresolved) {
				if (!CalculateFormula(item)) {
					// An early return skips the cleanup below and leaves CalculationQueue
					// non-null.
					return;
				}
			}
			CalculationQueue.Clear();
			CalculationQueue = null;
		}
		
		internal void CalculateFormulaList(System.Collections.ArrayList cells) {
			// A null or empty list returns before any status is reset.
			if (cells == null) {
				return;
			}
			if (cells.Count == 0) {
				return;
			}
			ProcessingStack.Clear();
			CalculationQueue = new System.Collections.ArrayList();
			foreach (Worksheet2 worksheet in Worksheets.sheets) {
				foreach (SheetCell item in worksheet.GetCells()) {
					if (item.IsFormula()) {
						item.SetFormulaStatus(Spire.Spreadsheet.Forms.Formula.FormulaProcessStatus.Not);
					}
				}
			}
			foreach (SheetCell item in cells) {
				// The cell's stored dependency is removed before it is re-evaluated.
				UnregisterDependency(item);
				if (!CalculateFormula(item)) {
					return;
				}
				if (!CalculateDependents(item)) {
					return;
				}
			}
			CalculationQueue.Clear();
			CalculationQueue = null;
		}
	}
}
