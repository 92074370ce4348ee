/*
 * Wraps a jagged array of cells as a constant expression node. It reports its tag and token, hands
 * out the top-left cell as its single value and looks cells up by position. It writes itself back
 * as brace-delimited formula text and compares equal to another node with the same tag row by row.
 */
using System.Text;

internal class SpanMatrix : ExpressionNode
{
	private Cell[][] cells;

	public SpanMatrix(Cell[][] cells)
	{
		this.cells = cells;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Cell[][] Cells()
	{
		return cells;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind2 TypeTag()
	{
		return ValueKind2.load3DArrayConstantValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Data()
	{
		return cells;
	}

	public override BindingOptions GetDescriptor(FormulaContext context)
	{
		return BindingOptions.value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte TokenId()
	{
		return 32;
	}

	public override Cell GetSingleValue(FormulaContext context)
	{
		return cells[0][0];
	}

	public override Expression CreateExpression(FormulaContext context, BindingOptions options)
	{
		return new MatrixView(cells);
	}

	public override Cell GetCell(int row, int column, FormulaContext context)
	{
		// A row past the end, a null row or a column past that row's length yields the
		// not-available error instead of throwing, so a row of two cells asked for column 3 gives
		// the error.
		if (row >= cells.Length || cells[row] == null || column >= cells[row].Length)
		{
			return ErrorConstant.NotAvailable;
		}
		return cells[row][column];
	}

	public override void AppendFormula(StringBuilder builder, FormulaContext context)
	{
		builder.Append('{');
		if (cells != null)
		{
			char rowSeparator = ';';
			char columnSeparator = ',';
			// With the alternate separators a row of 1 and 2 followed by a row of 3 is written as
			// {1;2|3}.
			if (context != null && context.GetElementKind() == ElementKind.AlternateSeparators)
			{
				rowSeparator = '|';
				columnSeparator = ';';
			}
			Cell[][] rows = cells;
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				Cell[] row = rows[rowIndex];
				if (row != null)
				{
					Cell[] rowCells = row;
					for (int columnIndex = 0; columnIndex < rowCells.Length; columnIndex++)
					{
						Cell cell = rowCells[columnIndex];
						if (cell != null)
						{
							cell.WriteTo(builder, context);
						}
						builder.Append(columnSeparator);
					}
					// Removes the column separator written after the row's last cell.
					builder.Length--;
				}
				builder.Append(rowSeparator);
			}
			// Removes the row separator written after the last row, so two rows of two cells give
			// {1,2;3,4}.
			builder.Length--;
		}
		builder.Append('}');
	}

	public override bool IsSameValue(Cell other)
	{
		if (other.GetValueKind() != ValueKind2.load3DArrayConstantValue)
		{
			return false;
		}
		SpanMatrix matrix = (SpanMatrix)other;
		if (cells == null || cells.Length < 1)
		{
			// A null or empty array equals only another null or empty one.
			return matrix.cells == null || matrix.cells.Length <= 0;
		}
		if (matrix.cells == null || matrix.cells.Length < 1)
		{
			return false;
		}
		if (cells.Length != matrix.cells.Length)
		{
			return false;
		}
		for (int index = 0; index < cells.Length; index++)
		{
			if (!FormulaEvaluator2.RowsEqual(cells[index], matrix.cells[index]))
			{
				return false;
			}
		}
		return true;
	}
}
