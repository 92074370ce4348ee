/// <summary>
/// Routes each calculation request to one of two back ends: a ModernScanner when the workbook
/// reports automatic calculation at construction, otherwise a FormulaEvaluator. Only that back end
/// is created, but every member asks IsCalcAutomatic again at call time, so the calls assume the
/// answer never changes; otherwise they reach a null field. Formulas are parsed from text or
/// fetched as nodes for a cell, then evaluated by the chosen back end.
/// </summary>
internal class CalcEngine
{
	private Workbook2 workbook;

	private FormulaEvaluator formulaEvaluator;

	private ModernScanner modernScanner;

	internal CalcEngine(Workbook2 book)
	{
		workbook = book;
		if (workbook.IsCalcAutomatic())
		{
			modernScanner = new ModernScanner(workbook);
		}
		else
		{
			formulaEvaluator = new FormulaEvaluator(workbook);
		}
	}

	internal object DecodeValue(Cell cell, string formulaText)
	{
		// Parses the text relative to the cell's row and column into bytes, then builds the node
		// tree starting at offset 0.
		byte[] result = workbook.Sheets().method_92().method_3(formulaText, cell.GetRow(), cell.GetColumn(), AnchorSide.Code0, WrapMode4.Code1, true, false);
		FormulaNode node = workbook.Sheets().method_92().method_11(cell, result, 0);
		return Materialize(node, cell);
	}

	internal object LookupValue(Cell cell)
	{
		FormulaNode node = workbook.Sheets().method_92().method_10(cell);
		if (node != null)
		{
			return Materialize(node, cell);
		}
		// Null means the cell has no stored formula node.
		return null;
	}

	internal ToggleState5 Mode
	{
		get
		{
			if (workbook.IsCalcAutomatic())
			{
				return modernScanner.enum712_0;
			}
			return formulaEvaluator.enum712_0;
		}
		set
		{
			if (workbook.IsCalcAutomatic())
			{
				modernScanner.enum712_0 = value;
			}
			else
			{
				formulaEvaluator.enum712_0 = value;
			}
		}
	}

	internal void Restart()
	{
		if (workbook.IsCalcAutomatic())
		{
			modernScanner.method_1();
		}
		else
		{
			formulaEvaluator.Reset();
		}
	}

	/// <summary>
	/// Only the automatic back end takes this flag; in the other mode the call does nothing.
	/// </summary>
	internal void ApplyFlag(bool flag)
	{
		if (workbook.IsCalcAutomatic())
		{
			modernScanner.bool_0 = flag;
		}
	}

	internal object Materialize(FormulaNode node, Cell cell)
	{
		if (workbook.IsCalcAutomatic())
		{
			return modernScanner.method_8(node, cell);
		}
		return formulaEvaluator.Evaluate(node, cell);
	}

	internal object Evaluate(Cell cell)
	{
		if (workbook.IsCalcAutomatic())
		{
			return modernScanner.method_249(cell);
		}
		return formulaEvaluator.method_214(cell);
	}

	internal bool Tracing
	{
		set
		{
			if (workbook.IsCalcAutomatic())
			{
				// As with ApplyFlag, setting this outside automatic mode has no effect.
				modernScanner.method_7(value);
			}
		}
	}

	internal void Finish()
	{
		if (!workbook.IsCalcAutomatic())
		{
			// Only the non-automatic back end has a finishing step.
			formulaEvaluator.method_216();
		}
	}

	internal void ResolveDependencies(Cell cell)
	{
		// Walks the formula's area with inclusive bounds. It skips missing rows and cells, cells
		// without a formula, and any cell whose state is not 0.
		CellArea2 area = cell.GetFormulaObject().method_1();
		for (int i = area.StartRow; i <= area.EndRow; i++)
		{
			Row2 row = cell.GetWorksheet().method_7().method_6(i);
			if (row == null)
			{
				continue;
			}
			for (int j = area.StartColumn; j <= area.EndColumn; j++)
			{
				Cell target = row.method_18(j);
				if (target == null || !target.HasFormula() || target.GetFormulaState() != 0)
				{
					continue;
				}
				FormulaNode node = workbook.Sheets().method_92().method_10(target);
				if (node != null)
				{
					// The cell is marked 1 before evaluation, so a nested pass reaching it sees a
					// nonzero state and skips it.
					target.SetFormulaState(1);
					object value = null;
					if (workbook.IsCalcAutomatic())
					{
						value = modernScanner.method_8(node, target);
					}
					else
					{
						value = formulaEvaluator.Evaluate(node, target);
					}
					target.AssignValue(value, 2);
				}
				else
				{
					// State 2 records a formula cell without a node; its value is left unchanged.
					target.SetFormulaState(2);
				}
			}
		}
	}

	internal void Process(bool flag, IFormulaEvaluator evaluator)
	{
		if (workbook.IsCalcAutomatic())
		{
			modernScanner.method_0(flag, evaluator);
		}
		else
		{
			formulaEvaluator.Configure(flag, evaluator);
		}
	}
}
