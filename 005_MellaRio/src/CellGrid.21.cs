/*
 * Holds a jagged array of items as a single array-valued token. Callers read it as a whole through
 * Value or ToArea, take single entries through GetItem or FirstItem, render it with AppendTo, and
 * compare it with IsEqual. GetItem falls back to EmptyCells.Empty when a position lies outside the
 * stored rows.
 */
using System.Text;

internal class CellGrid : BaseToken
{
	public ArrayItem[][] Cells
	{
		get
		{
			return this.cells;
		}
	}

	public CellGrid(ArrayItem[][] cells)
	{
		this.cells = cells;
	}

	public override TokenKind Kind
	{
		get
		{
			return TokenKind.array;
		}
	}

	public override CalcOptions KindOf(EvalContext context)
	{
		return CalcOptions.Array;
	}

	public override object Value
	{
		get
		{
			return this.cells;
		}
	}

	public override byte TypeCode
	{
		get
		{
			return 32;
		}
	}

	public override ArrayItem FirstItem(EvalContext context)
	{
		return this.cells[0][0];
	}

	public override AreaSubset ToArea(EvalContext context, CalcOptions options)
	{
		return new ArrayView(this.cells);
	}

	public override ArrayItem GetItem(int row, int column, EvalContext context)
	{
		// A missing row, a null row or a column past that row's length all yield EmptyCells.Empty,
		// so ragged rows read as padded.
		if (row < this.cells.Length)
		{
			ArrayItem[] array = this.cells[row];
			if (array != null && column < array.Length)
			{
				return array[column];
			}
		}
		return EmptyCells.Empty;
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		builder.Append('{');
		if (this.cells != null)
		{
			// By default items are split by ',' and rows by ';'; an xls context uses ';' and '|'.
			// For rows {1,2} and {3}, the default gives "{1,2;3}".
			char startchar = ';';
			char stopchar = ',';
			if (context != null && context.CellType == CellType.xls)
			{
				startchar = '|';
				stopchar = ';';
			}
			for (int i = 0; i < this.cells.Length; i++)
			{
				ArrayItem[] row = this.cells[i];
				if (row != null)
				{
					for (int j = 0; j < row.Length; j++)
					{
						ArrayItem item = row[j];
						if (item != null)
						{
							item.WriteTo(builder, context);
						}
						builder.Append(stopchar);
					}
					// Drops the separator written after the row's last item.
					builder.Length--;
				}
				builder.Append(startchar);
			}
			// Drops the row separator written after the last row.
			builder.Length--;
		}
		builder.Append('}');
	}

	public override bool IsEqual(ArrayItem item)
	{
		if (item.ItemKind != TokenKind.array)
		{
			return false;
		}
		CellGrid other = (CellGrid)item;
		// A null array counts as zero rows, so a null grid equals an empty one.
		int thisLength = this.cells == null ? 0 : this.cells.Length;
		int otherLength = other.cells == null ? 0 : other.cells.Length;
		if (thisLength != otherLength)
		{
			return false;
		}
		for (int i = 0; i < thisLength; i++)
		{
			// Rows are compared one pair at a time by ArrayComparer.ItemsEqual, and the first
			// unequal pair ends the check.
			if (!ArrayComparer.ItemsEqual(this.cells[i], other.cells[i]))
			{
				return false;
			}
		}
		return true;
	}

	private ArrayItem[][] cells;
}
