/// <summary>
/// Evaluates cell formulas through one of two evaluators, picked in the constructor by
/// context.afpr(), and each member re-checks that flag to forward to it. Formulas reach evaluation
/// from text (LoadPage compiles and builds a node) or from a node already held for a cell (Find,
/// Populate), and both paths end in ReadRecord's evaluator call.
/// </summary>
internal class ArrayFormulaBuilder
{
	private WorkbookContext3 context;

	private FormulaEvaluator3 evaluator3;

	private FormulaEvaluator4 evaluator4;

	internal VisibilityKind State
	{
		get
		{
			if (context.afpr())
			{
				return evaluator4.pendingState;
			}
			return evaluator3.aare;
		}
		set
		{
			if (context.afpr())
			{
				evaluator4.pendingState = value;
			}
			else
			{
				evaluator3.aare = value;
			}
		}
	}

	internal ArrayFormulaBuilder(WorkbookContext3 workbookContext)
	{
		context = workbookContext;
		if (context.afpr())
		{
			evaluator4 = new FormulaEvaluator4(context);
		}
		else
		{
			evaluator3 = new FormulaEvaluator3(context);
		}
	}

	internal object LoadPage(Cell4 cell, string formula)
	{
		// Formula text is compiled into a token byte array against the cell's two position values,
		// and a node is then built from those tokens starting at offset 0.
		byte[] tokens = context.afos().ten().mdl(formula, cell.uax(), cell.ube(), CalcOption.None, TextAlignment2.Left, true, false);
		RecordNode node = context.afos().ten().mdl(cell, tokens, 0);
		return ReadRecord(node, cell);
	}

	internal object Find(Cell4 cell)
	{
		RecordNode node = context.afos().ten().mdl(cell);
		// A cell with no stored node yields null instead of an evaluated value.
		if (node != null)
		{
			return ReadRecord(node, cell);
		}
		return null;
	}

	internal void Flush()
	{
		if (context.afpr())
		{
			evaluator4.xgv();
		}
		else
		{
			evaluator3.ClearCache();
		}
	}

	internal void SetSyncMode(bool enabled)
	{
		if (context.afpr())
		{
			evaluator4.isLoaded = enabled;
		}
	}

	internal object ReadRecord(RecordNode node, Cell4 cell)
	{
		if (context.afpr())
		{
			return evaluator4.xgw(node, cell);
		}
		return evaluator3.EvaluateOperand(node, cell);
	}

	internal object ReadPage(Cell4 cell)
	{
		if (context.afpr())
		{
			return evaluator4.ResolveCellValue(cell);
		}
		return evaluator3.ReadCell(cell);
	}

	internal void Clear()
	{
		// Only the evaluator3 path has pending work to process; under evaluator4 this returns
		// without doing anything.
		if (context.afpr())
		{
			return;
		}
		evaluator3.ProcessPending();
	}

	internal void Populate(Cell4 source)
	{
		CellBounds bounds = source.Binding.aefb();
		int i = bounds.Left;
		for (; i <= bounds.aeer; i++)
		{
			CellRow row = source.OwnerSheet.agqj().wdf(i);
			if (row == null)
			{
				continue;
			}
			for (int j = bounds.aees; j <= bounds.Bottom; j++)
			{
				Cell4 cell = row.akdo(j);
				if (cell == null)
				{
					continue;
				}
				// Category 0 marks a cell not yet handled, so cells already set to 1 or 2 by an
				// earlier pass are skipped and not evaluated again.
				if (!cell.HasCellValue() || cell.Category != 0)
				{
					continue;
				}
				RecordNode node = context.afos().ten().mdl(cell);
				if (node == null)
				{
					// A valued cell with no node is marked 2, so later passes skip it too.
					cell.Category = (byte)2;
					continue;
				}
				cell.Category = (byte)1;
				if (context.afpr())
				{
					cell.ApplyValue(evaluator4.xgw(node, cell), (byte)2);
				}
				else
				{
					cell.ApplyValue(evaluator3.EvaluateOperand(node, cell), (byte)2);
				}
			}
		}
	}

	internal void Write(bool flag, IExpressionEvaluator expressionEvaluator)
	{
		if (context.afpr())
		{
			evaluator4.xgu(flag, expressionEvaluator);
		}
		else
		{
			evaluator3.ApplySort(flag, expressionEvaluator);
		}
	}
}
