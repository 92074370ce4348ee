/// <summary>
/// Holds an array value as jagged rows of operands, reporting the Array kind and token code 32.
/// GetCell returns EmptyCell.rtd for a row past the end, a null row or a column past that row's
/// end. AppendText writes the braced text form, and IsSameValue compares row by row with
/// ArrayComparer.arhq.
/// </summary>
internal class RecordGrid : RecordBase2 {
    private Operand[][] rows;

    public RecordGrid(Operand[][] values)
	{
		rows = values;
	}

	public Operand[][] Rows
	{
		get { return rows; }
	}

	public override ValueKind3 GetKind()
	{
		return ValueKind3.Array;
	}

	public override object GetValue()
	{
		return rows;
	}

    public override PrintScope GetKindFor(FormulaContext context)
	{
		return PrintScope.Array;
	}

	public override byte GetTokenCode()
	{
		return 32;
	}

    public override Operand Evaluate(FormulaContext context)
	{
		// Evaluation yields the first element of the first row, not the whole array.
		return rows[0][0];
	}

    public override Expression CreateExpression(FormulaContext context, PrintScope scope)
	{
		return new RecordCursor(rows);
	}

    public override Operand GetCell(int row, int column, FormulaContext context)
	{
		if (row >= rows.Length)
		{
			return EmptyCell.rtd;
		}
		if (rows[row] == null)
		{
			return EmptyCell.rtd;
		}
		if (column >= rows[row].Length)
		{
			return EmptyCell.rtd;
		}
		return rows[row][column];
	}

    public override void AppendText(System.Text.StringBuilder builder, FormulaContext context)
	{
		builder.Append('{');
		if (rows != null)
		{
			char rowSeparator = ';';
			char columnSeparator = ',';
			// Localized text uses | between rows and ; between columns, so {1,2;3,4} becomes
			// {1;2|3;4}.
			if (context != null && context.fou() == TokenKind.Localized)
			{
				rowSeparator = '|';
				columnSeparator = ';';
			}
			foreach (Operand[] row in rows)
			{
				if (row != null)
				{
					foreach (Operand cell in row)
					{
						if (cell != null)
						{
							cell.__ne7f6c011776e8db7cd330b54(builder, context);
						}
						builder.Append(columnSeparator);
					}
					// Drops the column separator appended after the row's last cell.
					builder.Length = builder.Length - 1;
				}
				builder.Append(rowSeparator);
			}
			// Drops the row separator appended after the last row.
			builder.Length = builder.Length - 1;
		}
		builder.Append('}');
	}

    public override bool IsSameValue(Operand value)
	{
		if (value.__n2c624232cdd221771294dfbb() != ValueKind3.Array)
		{
			return false;
		}
		RecordGrid other = (RecordGrid)value;
		// Two grids whose rows are null or empty count as equal; an empty grid never equals a
		// non-empty one.
		if (rows == null || rows.Length < 1)
		{
			return other.rows == null || other.rows.Length <= 0;
		}
		if (other.rows == null || other.rows.Length < 1)
		{
			return false;
		}
		if (rows.Length != other.rows.Length)
		{
			return false;
		}
		for (int index = 0; index < rows.Length; index++)
		{
			if (!ArrayComparer.arhq(rows[index], other.rows[index]))
			{
				return false;
			}
		}
		return true;
	}
}
