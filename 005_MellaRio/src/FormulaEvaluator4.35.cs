/*
 * Evaluates the spreadsheet HLOOKUP function, which finds a value in the first row of a table and
 * returns the value in the same column of a chosen row. Evaluate checks the arguments, turns the
 * table argument into an array or a sheet range, and reads the match mode. It then calls the
 * object Match overload to get a zero-based column. That overload hands numbers and dates to the
 * double overload. Range tables are read back from the sheet cell, and literal arrays are indexed
 * directly.
 */
using System;

/// <summary>
/// Summary description for FormulaEvaluator4.
/// </summary>
internal partial class FormulaEvaluator4
{
	/// <summary>
	/// 评估HLOOKUP函数：在首行中查找值，并返回指定行中对应列的值
	/// </summary>
	internal static object Evaluate(EvaluationContext context, ByteWriter3 node, Cell3 cell)
	{
		if ((node.qqs() == null) || (node.qqs().Count != 3 && node.qqs().Count != 4))
			throw new FormulaException(ErrorCode3.InvalidArgumentCount, "" + cell.tpj().afoo().lft() + "" + cell.GetCellName());

		object obj_1 = (context.zuw((ByteWriter3)node.qqs()[0], cell));
		if (obj_1 == null)
		{
			return ErrorValue.NotAvailable;
		}

		object obj_2 = (null);
		bool isRange = false;
		int rowIndex = -1;
		// The row argument is one-based, so a value of 1 gives rowIndex 0, the lookup row itself.
		object rowArgument = CellValueHelper.ParseCurrencyOrDate(context.zuw((ByteWriter3)node.qqs()[2], cell), context.zup.aemp().yuc());
		if (!(rowArgument is double))
		{
			return ErrorValue.Value;
		}

		rowIndex = (int)NumberConverter.jtu(rowArgument) - 1;
		if (rowIndex < 0)
		{
			return ErrorValue.Value;
		}

		obj_2 = (context.zuw((ByteWriter3)node.qqs()[1], cell));
		if (obj_2 == null)
		{
			return null;
		}

		if (obj_2 is ErrorValue)
		{
			return obj_2;
		}

		RangeReference range = default(RangeReference);
		if (obj_2 is RangeReference)
		{
			range = ((RangeReference)(obj_2));
			// Only the first row of the range, from its first to last column, is materialised for
			// matching; the result row is read from the sheet later.
			obj_2 = context.zuv(node, context.zup.aemy().sru(range.azvd), cell, range.azvf.adcy, range.azvf.adcy, range.azvf.adda, range.azvf.addb);
			isRange = true;
			// For a range covering rows 5 to 9, rowIndex may be 0 to 4; a row argument of 6 gives
			// rowIndex 5 and a reference error.
			if (rowIndex > (range.azvf.adcz - range.azvf.adcy))
			{
				return ErrorValue.Reference;
			}
		}

		if (!(obj_2 is Array))
		{
			return ErrorValue.Reference;
		}

		bool sorted = true;
		if (node.qqs().Count == 4)
		{
			object obj_3 = context.zuw((ByteWriter3)node.qqs()[3], cell);
			if (obj_3 is ErrorValue)
			{
				return obj_3;
			}

			// A false boolean, a numeric zero or a date whose serial number is zero selects exact
			// matching; any other value of those types keeps approximate matching.
			switch (Type.GetTypeCode(obj_3.GetType()))
			{
				case TypeCode.Boolean:
					{
						sorted = (bool)obj_3;
						break;
					}

				case TypeCode.Double:
					{
						if ((double)obj_3 == 0d)
						{
							sorted = false;
						}
						break;
					}

				case TypeCode.DateTime:
					{
						double double_43 = (DateConverter3.atxt(((DateTime)(obj_3)), context.zup.aemp().yuc()));
						if (double_43 == 0d)
						{
							sorted = false;
						}
						break;
					}

				case TypeCode.String:
					{
						return ErrorValue.Value;
					}
			}
		}

		int columnIndex = 0;
		object matched = Match(context, obj_1, obj_2, sorted);
		if (!(matched is double))
		{
			return matched;
		}

		columnIndex = (int)NumberConverter.jtu(matched);
		// The target cell is offset from the range's top-left corner by the row and column
		// indices. An empty cell yields null rather than an error.
		if (isRange)
		{
			Cell3 target = context.zup.aemy().sru(range.azvd).lfm().afoi(range.azvf.adcy + rowIndex, range.azvf.adda + columnIndex);
			if (target != null)
			{
				return context.zuu(target);
			}

			return null;
		}

		// Literal arrays are treated as an array of row arrays, so the row index selects the outer
		// element.
		Array array_rep = (Array)(obj_2);
		if (rowIndex < array_rep.Length)
		{
			Array row = (Array)(array_rep.GetValue(rowIndex));
			return row.GetValue(columnIndex);
		}

		return ErrorValue.Reference;
	}

	/// <summary>
	/// 在首行中查找值，返回从0开始的列序号
	/// </summary>
	private static object Match(EvaluationContext context, object lookupValue, object table, bool sorted)
	{
		int approximateIndex = -1;
		// Error values passed as the lookup value propagate unchanged.
		if (lookupValue is ErrorValue)
		{
			return lookupValue;
		}

		switch (Type.GetTypeCode(lookupValue.GetType()))
		{
			// Booleans match only boolean cells exactly, whatever the sort flag.
			case TypeCode.Boolean:
				{
					bool boolValue = (bool)lookupValue;
					Array array_rep_1 = (Array)(((Array)table).GetValue(0));
					int int_45 = 0;
					while (int_45 < array_rep_1.Length)
					{
						object obj_1 = (array_rep_1.GetValue(int_45));
						if (obj_1 is bool && boolValue == (bool)obj_1)
						{
							return (double)int_45;
						}
						int_45++;
					}
					return ErrorValue.NotAvailable;
				}

			case TypeCode.Double:
				{
					return Match(context, (double)lookupValue, (Array)(table), sorted);
				}

			case TypeCode.DateTime:
				{
					double double_43 = (DateConverter3.atxt(((DateTime)(lookupValue)), context.zup.aemp().yuc()));
					// Dates are converted to serial numbers so they compare against numeric header
					// cells.
					return Match(context, double_43, (Array)(table), sorted);
				}

			case TypeCode.String:
				{
					// Text comparison ignores case by upper-casing both sides; the first exact
					// match wins.
					string string_0 = (string)(lookupValue);
					string_0 = string_0.ToUpper();
					Array array_rep_1 = (Array)(((Array)table).GetValue(0));
					int int_45 = 0;
					while (int_45 < array_rep_1.Length)
					{
						object obj_1 = (array_rep_1.GetValue(int_45));
						if (obj_1 != null)
						{
							string string_1 = (obj_1.ToString().ToUpper());
							if (string_1 == string_0)
							{
								return (double)int_45;
							}

							// In approximate mode, the last column whose header text occurs inside
							// the lookup text is kept. For example, a lookup of "APPLES" against
							// headers "APP" and "X" gives column 0.
							if (sorted && string_0.IndexOf(string_1) != -1)
							{
								approximateIndex = int_45;
							}
						}
						int_45++;
					}

					if (!sorted || approximateIndex == -1)
					{
						return ErrorValue.NotAvailable;
					}
					return (double)approximateIndex;
				}

			default:
				{
					return ErrorValue.Value;
				}
		}
	}

	/// <summary>
	/// 在首行中查找数值，返回从0开始的列序号
	/// </summary>
	private static object Match(EvaluationContext context, double lookupValue, Array table, bool sorted)
	{
		if (!sorted)
		{
			Array array_rep_7 = (Array)(table.GetValue(0));
			for (int int_45 = 0; int_45 < array_rep_7.Length; int_45++)
			{
				object obj_1 = array_rep_7.GetValue(int_45);
				if (obj_1 == null)
				{
					continue;
				}

				obj_1 = CellValueHelper.ParseCurrencyOrDate(obj_1, context.zup.aemp().yuc());
				if (obj_1 is double && Math.Abs(lookupValue - (double)(obj_1)) < double.Epsilon)
				{
					return (double)int_45;
				}
			}
			return ErrorValue.NotAvailable;
		}

		// int_41 holds the last column whose number is below the lookup value. The scan does not
		// stop at larger values, so it reads the whole row.
		int int_41 = -1;
		Array values = (Array)(table.GetValue(0));
		int int_44 = values.Length;
		int position = 0;
		while (position < int_44)
		{
			object obj_2 = values.GetValue(position);
			if (obj_2 != null)
			{
				obj_2 = CellValueHelper.ParseCurrencyOrDate(obj_2, context.zup.aemp().yuc());
				if (obj_2 is double)
				{
					double number = (double)obj_2;
					if (Math.Abs(lookupValue - number) < double.Epsilon)
					{
						// With an exact match, the scan moves over the run of equal values that
						// follow and returns the last of them. For the row 1, 3, 3, 5 and a lookup
						// of 3, the result is column 2.
						if (position == int_44 - 1)
						{
							return (double)position;
						}

						int_41 = position;
						position++;
						while (position != int_44)
						{
							object next = values.GetValue(position);
							if (next == null && int_41 >= int_44 / 2)
							{
								return (double)int_41;
							}

							next = CellValueHelper.ParseCurrencyOrDate(next, context.zup.aemp().yuc());
							if (!(next is double) || !(Math.Abs(lookupValue - (double)next) < double.Epsilon))
							{
								return (double)int_41;
							}

							int_41 = position;
							position++;
						}
						return (double)int_41;
					}

					if (number < lookupValue)
					{
						int_41 = position;
					}
				}
			}
			position++;
		}

		// No exact or smaller value gives not-available. For the row 1, 3, 5 and a lookup of 4,
		// the result is column 1.
		if (int_41 == -1)
		{
			return ErrorValue.NotAvailable;
		}
		return (double)int_41;
	}
}
