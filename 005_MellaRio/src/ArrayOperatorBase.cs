/*
 * Applies an element-wise operation to operands that may be array literals, broadcasting where
 * shapes allow. Evaluate2 resolves both operands with GetAbove and then picks one of four paths:
 * array with array, array with scalar, scalar with array, or scalar with scalar. Each path ends in
 * the subclass's vmethod_4 on single items, and array results are built as new ArrayLiteral grids.
 */
using System;

internal abstract partial class ArrayOperatorBase : OperatorBase
{
	protected override IGridRange Evaluate2(EvaluationContext context)
	{
		IGridRange left = Left();
		if (left != null)
		{
			left = left.GetAbove(context);
		}
		IGridRange right = Right();
		if (right != null)
		{
			right = right.GetAbove(context);
		}
		if (left != null && left.GetCellStyleKind() == CellKind3.const_6)
		{
			IGridRange[][] leftRows = ((ArrayLiteral)left).method_0();
			if (right != null && right.GetCellStyleKind() == CellKind3.const_6)
			{
				IGridRange[][] rightRows = ((ArrayLiteral)right).method_0();
				// Column counts come from the first row only, and an empty array counts as having
				// zero columns.
				int leftRowCount = leftRows.Length;
				int leftColumnCount = 0;
				if (leftRowCount > 0)
				{
					leftColumnCount = leftRows[0].Length;
				}
				int rightRowCount = rightRows.Length;
				int rightColumnCount = 0;
				if (rightRowCount > 0)
				{
					rightColumnCount = rightRows[0].Length;
				}
				// A 1x1 array on either side is treated as a scalar and spread over the other
				// array.
				if (leftRowCount == 1 && leftColumnCount == 1)
				{
					return ApplyScalarToArray(leftRows[0][0], rightRows, context);
				}
				if (rightRowCount == 1 && rightColumnCount == 1)
				{
					return ApplyArrayToScalar(leftRows, rightRows[0][0], context);
				}
				IGridRange[][] results = new IGridRange[Math.Max(leftRowCount, rightRowCount)][];
				int columnCount = Math.Max(leftColumnCount, rightColumnCount);
				ErrorNode filler = null;
				// Any mismatch in shape switches on filler, class1931_1, for cells that cannot be
				// paired. With equal shapes it stays null, but then no break happens and no cell
				// receives it.
				if (rightRowCount != leftRowCount || rightColumnCount != leftColumnCount)
				{
					filler = ErrorNode.class1931_1;
				}
				int row = 0;
				for (; row < results.Length; row++)
				{
					results[row] = new IGridRange[columnCount];
					IGridRange[] leftRow;
					if (row < leftRowCount)
					{
						leftRow = leftRows[row];
					}
					else
					{
						// A row index past one side's rows is allowed only when that side has a
						// single row, which then repeats; otherwise the row loop stops. For
						// example, 2x2 against 3x2 stops at row 2, which the loop below then fills
						// with filler.
						if (leftRowCount != 1)
						{
							break;
						}
						leftRow = leftRows[0];
					}
					IGridRange[] rightRow;
					if (row < rightRowCount)
					{
						rightRow = rightRows[row];
					}
					else
					{
						if (rightRowCount != 1)
						{
							break;
						}
						rightRow = rightRows[0];
					}
					int column;
					for (column = 0; column < columnCount; column++)
					{
						IGridRange leftItem;
						if (column < leftColumnCount)
						{
							leftItem = leftRow[column];
						}
						else
						{
							// Columns follow the same rule. For example, 2x2 against 2x3 stops at
							// column 2, and the while loop writes filler into that cell.
							if (leftColumnCount != 1)
							{
								break;
							}
							leftItem = leftRow[0];
						}
						IGridRange rightItem;
						if (column < rightColumnCount)
						{
							rightItem = rightRow[column];
						}
						else
						{
							if (rightColumnCount != 1)
							{
								break;
							}
							rightItem = rightRow[0];
						}
						results[row][column] = vmethod_4(leftItem, rightItem, context);
					}
					while (column < columnCount)
					{
						results[row][column] = filler;
						column++;
					}
				}
				for (; row < results.Length; row++)
				{
					// A row where the loop stopped was already allocated, while rows never reached
					// are still null, hence the check.
					if (results[row] == null)
					{
						results[row] = new IGridRange[columnCount];
					}
					for (int column = 0; column < columnCount; column++)
					{
						results[row][column] = filler;
					}
				}
				return new ArrayLiteral(results);
			}
			return ApplyArrayToScalar(leftRows, right, context);
		}
		if (right != null && right.GetCellStyleKind() == CellKind3.const_6)
		{
			IGridRange[][] rightRows = ((ArrayLiteral)right).method_0();
			return ApplyScalarToArray(left, rightRows, context);
		}
		return vmethod_4(left, right, context);
	}

	private IGridRange ApplyArrayToScalar(IGridRange[][] items, IGridRange scalar, EvaluationContext context)
	{
		if (items.Length == 1 && items[0].Length == 1)
		{
			return vmethod_4(items[0][0], scalar, context);
		}
		// In the 1x1 case above, the scalar is passed unresolved. Otherwise it is resolved once
		// with GetBelow, and that same value is paired with every item.
		if (scalar != null)
		{
			scalar = scalar.GetBelow(context);
		}
		IGridRange[][] results = new IGridRange[items.Length][];
		for (int i = 0; i < results.Length; i++)
		{
			results[i] = new IGridRange[items[i].Length];
			for (int j = 0; j < results[i].Length; j++)
			{
				results[i][j] = vmethod_4(items[i][j], scalar, context);
			}
		}
		return new ArrayLiteral(results);
	}

	private IGridRange ApplyScalarToArray(IGridRange scalar, IGridRange[][] items, EvaluationContext context)
	{
		if (items.Length == 1 && items[0].Length == 1)
		{
			return vmethod_4(scalar, items[0][0], context);
		}
		if (scalar != null)
		{
			scalar = scalar.GetBelow(context);
		}
		IGridRange[][] results = new IGridRange[items.Length][];
		for (int i = 0; i < results.Length; i++)
		{
			results[i] = new IGridRange[items[i].Length];
			for (int j = 0; j < results[i].Length; j++)
			{
				results[i][j] = vmethod_4(scalar, items[i][j], context);
			}
		}
		return new ArrayLiteral(results);
	}
}
