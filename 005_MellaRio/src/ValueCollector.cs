/*
 * Classifies formula nodes by token kind and collects numbers from table rows for aggregation. The
 * three predicates check a node's kind and how many children and arguments it has. AppendValue
 * adds one evaluated value to a list and advances a shared counter. ReadColumnValues walks the
 * rows for one column, reading values either straight from each row or through a per-column cache
 * of positions. It returns the converted numbers and reports, through out parameters, how many
 * values it counted and whether any could not be converted.
 */
using System;
using System.Collections;

internal class ValueCollector
{
	/// <summary>
	/// Returns true for kinds Kind2 through Kind11 and false for every other kind.
	/// </summary>
	internal static bool IsScalarTokenKind(FormulaNode node)
	{
		TokenKind2 kind = node.GetKind();
		switch (kind)
		{
			case TokenKind2.Kind2:
			case TokenKind2.Kind3:
			case TokenKind2.Kind4:
			case TokenKind2.Kind5:
			case TokenKind2.Kind6:
			case TokenKind2.Kind7:
			case TokenKind2.Kind8:
			case TokenKind2.Kind9:
			case TokenKind2.Kind10:
			case TokenKind2.Kind11:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// A scalar-kind node with no children passes only with at most one argument. With exactly one
	/// child, it needs two or more arguments, and that child must be the very same object as the
	/// operand, since the comparison is by reference. More than one child always fails.
	/// </summary>
	internal static bool IsEmptyGroup(FormulaNode node)
	{
		if (!IsScalarTokenKind(node))
		{
			return false;
		}
		if (node.GetChildren().GetCount() > 1)
		{
			return false;
		}
		if (node.GetChildren().GetCount() != 1)
		{
			return node.GetArguments().GetCount() <= 1;
		}
		if (node.GetArguments().GetCount() <= 1)
		{
			return false;
		}
		return (object)node.GetChildren().GetItem(0) == (object)node.GetOperand();
	}

	/// <summary>
	/// Exactly one argument is required. A childless node counts only when it is Kind1, while a
	/// node with children may be any of the twelve listed kinds.
	/// </summary>
	internal static bool IsTerminalToken(FormulaNode node)
	{
		if (node.GetArguments().GetCount() != 1)
		{
			return false;
		}
		if (node.GetChildren().GetCount() == 0)
		{
			return node.GetKind() == TokenKind2.Kind1;
		}
		switch (node.GetKind())
		{
			case TokenKind2.Kind0:
			case TokenKind2.Kind1:
			case TokenKind2.Kind12:
			case TokenKind2.Kind13:
			case TokenKind2.Kind14:
			case TokenKind2.Kind15:
			case TokenKind2.Kind16:
			case TokenKind2.Kind17:
			case TokenKind2.Kind18:
			case TokenKind2.Kind19:
			case TokenKind2.Kind20:
			case TokenKind2.Kind21:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Returns false only for Formula2. Errors and unknown types add nothing and leave count
	/// unchanged, yet still return true. Booleans are stored as 1.0 or 0.0.
	/// </summary>
	internal static bool AppendValue(ArrayList values, EvaluationContext context, ref int count)
	{
		switch (context.GetValueType())
		{
			case Alignment.None2:
				values.Add(context.GetBoolean() ? 1.0 : 0.0);
				count++;
				return true;
			case Alignment.Text2:
			case Alignment.Blank:
				values.Add(context.GetValue());
				count++;
				return true;
			case Alignment.Formula2:
				return false;
			case Alignment.Error:
				return true;
			case Alignment.Number:
				values.Add(context.GetValue());
				count++;
				return true;
			default:
				return true;
		}
	}

	/// <summary>
	/// In CountAll and CountNumbers modes only count moves and the returned list stays empty. A
	/// column index outside the cache flags gives an empty list with count zero.
	/// </summary>
	internal static ArrayList ReadColumnValues(ArrayList rows, bool skipHidden, ColumnInfo column, bool[] cachedColumns, NullMode mode, CellAddress address, int offset, ReadOptions options, out int count, out bool hasInvalid)
	{
		count = 0;
		hasInvalid = false;
		int columnIndex = column.GetIndex();
		ArrayList result = new ArrayList();
		if (columnIndex < 0)
		{
			return result;
		}
		if (columnIndex >= cachedColumns.Length)
		{
			return result;
		}
		// Each row here stores an int position into the cache's Items. A position past the end is
		// skipped, so a position of 3 with a three-item cache adds nothing.
		if (cachedColumns[columnIndex])
		{
			ColumnCache cache = (ColumnCache)address.Columns[columnIndex];
			ArrayList cached = cache.Items;
			if (cached == null || cached.Count == 0)
			{
				count = 0;
				return result;
			}
			for (int e = 0; e < rows.Count; e++)
			{
				ValueRow row = (ValueRow)rows[e];
				if (skipHidden && row.IsHidden)
				{
					continue;
				}
				if (row.Values[columnIndex] == null)
				{
					continue;
				}
				int position = (int)row.Values[columnIndex];
				if (position >= cached.Count)
				{
					continue;
				}
				object value = ((BoxedValue)cached[position]).Value;
				if (value == null)
				{
					continue;
				}
				if (mode == NullMode.CountAll)
				{
					count++;
				}
				else if (mode == NullMode.CountNumbers)
				{
					if (value is int || value is double)
					{
						count++;
					}
				}
				else if (value is int)
				{
					// A boxed int must be unboxed as int before widening, because casting the
					// object straight to double throws.
					result.Add((double)(int)value);
					count++;
				}
				else if (value is double)
				{
					result.Add(value);
					count++;
				}
				else if (value is DateTime)
				{
					result.Add(DateConverter.ToSerial((DateTime)value, false));
					count++;
				}
				else
				{
					hasInvalid = true;
				}
			}
			return result;
		}
		// Without a cache, the row holds the value directly.
		for (int n = 0; n < rows.Count; n++)
		{
			ValueRow row = (ValueRow)rows[n];
			if (skipHidden && row.IsHidden)
			{
				continue;
			}
			object value = row.Values[columnIndex];
			if (value == null)
			{
				continue;
			}
			if (mode == NullMode.CountAll)
			{
				count++;
			}
			else if (mode == NullMode.CountNumbers)
			{
				if (value is int || value is double)
				{
					count++;
				}
			}
			else if (value is int)
			{
				result.Add((double)(int)value);
				count++;
			}
			else if (value is double)
			{
				result.Add(value);
				count++;
			}
			else if (value is DateTime)
			{
				result.Add(DateConverter.ToSerial((DateTime)value, false));
				count++;
			}
			else
			{
				hasInvalid = true;
			}
		}
		return result;
	}

	public ValueCollector()
	{
	}
}
