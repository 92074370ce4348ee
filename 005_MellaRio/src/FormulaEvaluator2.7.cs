internal partial class FormulaEvaluator2 {
	/// <summary>
	/// Returns either one value or a jagged array of rows by columns relative to startRow and
	/// startColumn; array slots for cells the store does not hold stay null.
	/// </summary>
	internal object ReadRangeValues(FormulaNode node, WorkbookContext context, CellValue8 cell, int startRow, int endRow, int startColumn, int endColumn)
	{
		if (node.GetPrefix() != null && cell != null && !cell.HasSpan())
		{
			string prefix = node.GetPrefix().GetText();
			// With an empty prefix and a multi-row range, only a single-column range yields a
			// value, taken from the cell's own row. For example, rows 2..10 in column 4 with the
			// cell on row 5 reads row 5, column 4; a wider range or a row outside the range gives
			// ErrorValue.
			if (prefix != null && prefix == "" && startRow != endRow)
			{
				if (startColumn != endColumn)
				{
					return ErrorValue.Value;
				}
				if (cell.GetRow() < startRow)
				{
					return ErrorValue.Value;
				}
				if (cell.GetRow() > endRow)
				{
					return ErrorValue.Value;
				}
				return ReadCellValue(node, context, cell, cell.GetRow(), startColumn);
			}
		}

		object[][] ret = new object[endRow - startRow + 1][];
		for (int iRetRow = 0; iRetRow <= endRow - startRow; iRetRow++)
		{
			ret[iRetRow] = new object[endColumn - startColumn + 1];
		}

		CellBlockCollection groupRange = context.GetCellStore().GetBlocks();
		int groupParsedRow = groupRange.FindFirstAtOrAfter(startRow, endRow);
		// No block at or after startRow within the range, so the all-null array is returned.
		if (groupParsedRow == -1)
		{
			return ret;
		}
		for (; groupParsedRow < groupRange.Count; groupParsedRow++)
		{
			CellInfo4 groupResult = groupRange.FetchBlock(groupParsedRow);
			int row = groupResult.Row;
			// Scanning stops at the first block whose row lies past endRow.
			if (row > endRow)
			{
				return ret;
			}
			for (int iretCol = startColumn; iretCol <= endColumn; iretCol++)
			{
				CellValue8 resultGroup = groupResult.GetCell(iretCol);
				if (resultGroup == null)
				{
					continue;
				}
				object result = ResolveValue(resultGroup);
				// Offsets map sheet positions into the array: row 7 with startRow 5 lands in
				// ret[2].
				ret[row - startRow][iretCol - startColumn] = result;
			}
		}
		return ret;
	}

	private object FillRangeValues(FormulaNode node, WorkbookContext context, CellValue8 cell, int startRow, int endRow, int startColumn, int endColumn)
	{
		// endRow is clipped to the last stored row; when lastRow is -1 the range shrinks to the
		// single row endRow.
		int lastRow = context.GetCellStore().GetLastRow();
		if (lastRow == -1)
		{
			startRow = endRow;
		}
		else if (endRow > lastRow)
		{
			endRow = lastRow;
			// If the whole range lies past lastRow, for example start 30 with lastRow 20, endRow
			// becomes 30 and one empty row is returned.
			if (startRow > endRow)
			{
				endRow = startRow;
			}
		}

		object[][] ret = new object[endRow - startRow + 1][];
		for (int iRetRow = 0; iRetRow <= endRow - startRow; iRetRow++)
		{
			ret[iRetRow] = new object[endColumn - startColumn + 1];
		}

		for (int row = startRow; row <= endRow; row++)
		{
			CellInfo4 groupResult = context.GetCellStore().GetBlocks().EnsureBlock(row);
			if (groupResult == null)
			{
				continue;
			}
			for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++)
			{
				CellValue8 valueRangeGroup = groupResult.GetCell(columnIndex);
				if (valueRangeGroup == null)
				{
					continue;
				}
				object result = ResolveValue(valueRangeGroup);
				ret[row - startRow][columnIndex - startColumn] = result;
			}
		}
		return ret;
	}

	private object EvaluateFunction(FormulaNode node, CellValue8 cell)
	{
		// Argument 0 gives the name and argument 1 must be a RangeReference. Later arguments are
		// evaluated in order: the first null result gives ErrorValue and the first ErrorValue is
		// returned as is.
		object name = EvaluateOperand((FormulaNode)node.GetArguments()[0], cell);
		if (name == null)
		{
			return ErrorValue.Value;
		}
		object target = EvaluateOperand((FormulaNode)node.GetArguments()[1], cell);
		if (!(target is RangeReference))
		{
			return ErrorValue.Value;
		}
		object[] p = new object[node.GetArguments().Count - 2];
		for (int j = 2; j < node.GetArguments().Count; j++)
		{
			object res = EvaluateOperand((FormulaNode)node.GetArguments()[j], cell);
			if (res == null)
			{
				return ErrorValue.Value;
			}
			if (res is ErrorValue)
			{
				return res;
			}
			p[j - 2] = res;
		}
		RangeReference range = (RangeReference)target;
		// The macro runs at the range's top-left cell.
		return range.Sheet.GetMacroRunner().Invoke(range.Start.Row, range.Start.Column, name.ToString(), p);
	}

	private object FillRangeValues(FormulaNode node, WorkbookContext context, CellValue8 cell, int startRow, int endRow, int startColumn, int endColumn, bool flag)
	{
		// Forwards to the nine-argument EvaluateFunction, always passing false as its last
		// argument.
		return EvaluateFunction(node, context, cell, startRow, endRow, startColumn, endColumn, flag, false);
	}
}
