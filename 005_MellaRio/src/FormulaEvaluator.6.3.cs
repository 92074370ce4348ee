internal partial class FormulaEvaluator
{
	internal object BuildValueMatrix(FormulaNode3 node, Workbook workbook, EvalContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		string referenceToken;
		// When the node's reference token is "#NULL!", the context's tqp() is false and the range
		// spans several rows, only a single-column range gives a value: the cell in the context's
		// current row (tpc()), or ErrorValue.Value if that row falls outside the range.
		if (node.qqc() != null && context != null && !context.tqp() && (referenceToken = node.qqc().qqa()) != null && referenceToken == "#NULL!" && firstRow != lastRow)
		{
			if (firstColumn != lastColumn)
			{
				return ErrorValue.Value;
			}
			int currentRow = context.tpc();
			if (currentRow < firstRow || currentRow > lastRow)
			{
				return ErrorValue.Value;
			}
			return ResolveReference(node, workbook, context, currentRow, firstColumn);
		}
		// Each slot starts null, and slots with no stored cell stay null.
		object[][] array = new object[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new object[lastColumn - firstColumn + 1];
		}
		RangeList rangeList = workbook.lez().afnw();
		// vgg returns -1 when no stored row applies, and the all-null matrix is returned.
		int index = rangeList.vgg(firstRow, lastRow);
		if (index == -1)
		{
			return array;
		}
		// Returning once a row passes lastRow relies on the entries being in ascending row order.
		for (; index < rangeList.Count; index++)
		{
			ColumnData columnData = rangeList.vgf(index);
			int row = columnData.aiyf;
			if (row > lastRow)
			{
				return array;
			}
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				EvalContext cell = columnData.aiyy(i);
				if (cell != null)
				{
					// Indexes are offsets from the range's corner, so with firstRow 3 a cell in
					// row 5 lands in array[2].
					array[row - firstRow][i - firstColumn] = ReadCell(cell);
				}
			}
		}
		return array;
	}

	private object FillValueMatrix(FormulaNode3 node, Workbook workbook, EvalContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		int rowCount = workbook.lez().afol();
		// A count of -1 collapses the range to the single row lastRow.
		if (rowCount == -1)
		{
			firstRow = lastRow;
		}
		else if (lastRow > rowCount)
		{
			lastRow = rowCount;
			// The clamp never drops lastRow below firstRow, so at least one row is built: with
			// firstRow 10, lastRow 20 and a count of 5, lastRow becomes 10.
			if (firstRow > lastRow)
			{
				lastRow = firstRow;
			}
		}
		object[][] array = new object[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new object[lastColumn - firstColumn + 1];
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			// Each row is looked up on its own, and rows without data stay all-null.
			ColumnData columnData = workbook.lez().afnw().vge(row);
			if (columnData == null)
			{
				continue;
			}
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				EvalContext cell = columnData.aiyy(i);
				if (cell != null)
				{
					array[row - firstRow][i - firstColumn] = ReadCell(cell);
				}
			}
		}
		return array;
	}

	private object InvokeFunction(FormulaNode3 node, EvalContext context)
	{
		// Child 0 gives the name, child 1 must evaluate to a CellReference, and every further
		// child is an argument.
		object functionName = zuf((FormulaNode3)node.qqd()[0], context);
		if (functionName == null)
		{
			return ErrorValue.Value;
		}
		object target = zuf((FormulaNode3)node.qqd()[1], context);
		if (!(target is CellReference))
		{
			return ErrorValue.Value;
		}
		object[] array = new object[node.qqd().Count - 2];
		for (int i = 2; i < node.qqd().Count; i++)
		{
			object obj = zuf((FormulaNode3)node.qqd()[i], context);
			if (obj == null)
			{
				return ErrorValue.Value;
			}
			if (obj is ErrorValue)
			{
				// The first argument that is an ErrorValue is returned as is, and the remaining
				// arguments are not evaluated.
				return obj;
			}
			array[i - 2] = obj;
		}
		CellReference cellReference = (CellReference)target;
		return cellReference.azuh.lfb().syy(cellReference.azui.adch, cellReference.azui.adcj, functionName.ToString(), array);
	}

	private object FillValueMatrix(FormulaNode3 node, Workbook workbook, EvalContext context, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag)
	{
		// This overload forwards to EvaluateNode, adding false as the last argument.
		return EvaluateNode(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn, flag, false);
	}
}
