/*
 * Evaluator methods each take a function-call node and the current cell, read arguments from the
 * node's children (mostly by calling xgw on them) and return a number, a boolean, a jagged boolean
 * matrix, another value or an ErrorValue. Conversions of elements to numbers use ValueConverter,
 * DateConverter or ValueOperations, passing Context.afok().zqz(). ConvertArgument fills the shared
 * LookupTables.bchl dictionary the first time it finds it null and dispatches on the node's name.
 * Several methods compare ErrorValue codes against fixed case lists, and these lists are not the
 * same in every method.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator4
{
	private object AggregateArguments(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object result = this.xgw(argument, cell);
		// A scalar first argument never reaches the aggregation. Its own error is returned, code 8
		// is returned for a non-number, code 5 is returned when there is no second argument, and
		// otherwise the result depends on the second argument.
		if (!(result is Array))
		{
			if (result is ErrorValue)
			{
				return result;
			}
			if (!(result is double))
			{
				return (ErrorValue)8;
			}
			if (node.Children.Count <= 1)
			{
				return (ErrorValue)5;
			}
			argument = (RecordNode)node.Children[1];
			result = this.xgw(argument, cell);
			if (result is double)
			{
				// This holds for -1 or less. For example, -1 + 1.0 = 0 gives code 8, while 0 + 1.0
				// = 1 gives code 5.
				if ((double)result + 1.0 <= double.Epsilon)
				{
					return (ErrorValue)8;
				}
				return (ErrorValue)5;
			}
			if (result is ErrorValue)
			{
				return result;
			}
			return (ErrorValue)8;
		}
		Array rows = (Array)result;
		object value = rows.GetValue(0);
		if (!(value is Array))
		{
			return (ErrorValue)5;
		}
		// The first element of the first row, once converted, is the target. A conversion result
		// that is not a double is returned unchanged.
		object first = ValueConverter.amjs(((Array)value).GetValue(0), this.Context.afok().zqz());
		if (!(first is double))
		{
			return first;
		}
		double target = (double)first;
		ArrayList values = new ArrayList();
		// With a single row, the values are the rest of that row. Nulls are skipped, and the first
		// element that does not convert to a double ends the call with that converted value.
		if (rows.Length <= 1)
		{
			Array row = (Array)rows.GetValue(0);
			for (int i = 1; i < row.Length; i++)
			{
				value = row.GetValue(i);
				if (value == null)
				{
					continue;
				}
				value = ValueConverter.amjs(value, this.Context.afok().zqz());
				if (!(value is double))
				{
					return value;
				}
				values.Add(value);
			}
		}
		else
		{
			// With several rows, only the first column of each later row is used. Non-array rows
			// and nulls are skipped, DateTime items are converted to numbers, and items of other
			// types are dropped without an error.
			for (int i = 1; i < rows.Length; i++)
			{
				value = rows.GetValue(i);
				if (!(value is Array))
				{
					continue;
				}
				object item = ((Array)value).GetValue(0);
				if (item == null)
				{
					continue;
				}
				if (item is ErrorValue)
				{
					return item;
				}
				switch (Type.GetTypeCode(item.GetType()))
				{
				case TypeCode.Double:
					values.Add(item);
					break;
				case TypeCode.DateTime:
					values.Add(DateConverter.avgo((DateTime)item, this.Context.afok().zqz()));
					break;
				}
			}
		}
		// Code 5 is returned when nothing numeric was collected, for example when every later row
		// is blank.
		if (values.Count < 1)
		{
			return (ErrorValue)5;
		}
		double[] data = (double[])values.ToArray(typeof(double));
		// The default of 0.1 is replaced only when the second argument evaluates to a double. Any
		// other result keeps the default.
		double significance = 0.1;
		if (node.Children.Count > 1)
		{
			argument = (RecordNode)node.Children[1];
			result = this.xgw(argument, cell);
			if (result is double)
			{
				significance = (double)result;
			}
		}
		SeriesEvaluator evaluator = new SeriesEvaluator();
		return evaluator.__n5feceb66ffc86f38d952786c(target, data, significance);
	}

	/// <summary>
	/// A scalar error gives true for codes 0 and 2 to 8 and false for other codes. A non-array
	/// result gives false.
	/// </summary>
	private object BuildBooleanMatrix(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object result = this.xgw(argument, cell);
		if (result is ErrorValue)
		{
			switch ((ErrorValue)result)
			{
			case (ErrorValue)0:
			case (ErrorValue)2:
			case (ErrorValue)3:
			case (ErrorValue)4:
			case (ErrorValue)5:
			case (ErrorValue)6:
			case (ErrorValue)7:
			case (ErrorValue)8:
				return true;
			default:
				return false;
			}
		}
		if (!(result is Array))
		{
			return false;
		}
		Array rows = (Array)result;
		object value = rows.GetValue(0);
		object[][] matrix = new object[rows.Length][];
		// Every row gets the width of the first row. A null row is filled with false, and entries
		// beyond the length of a shorter row stay null.
		if (value is Array)
		{
			int width = ((Array)value).Length;
			for (int i = 0; i < rows.Length; i++)
			{
				matrix[i] = new object[width];
				value = rows.GetValue(i);
				if (value == null)
				{
					for (int j = 0; j < width; j++)
					{
						matrix[i][j] = false;
					}
					continue;
				}
				Array row = (Array)value;
				for (int j = 0; j < row.Length; j++)
				{
					object item = row.GetValue(j);
					bool flag = false;
					if (item is ErrorValue)
					{
						switch ((ErrorValue)item)
						{
						case (ErrorValue)0:
						case (ErrorValue)2:
						case (ErrorValue)3:
						case (ErrorValue)4:
						case (ErrorValue)5:
						case (ErrorValue)6:
						// Unlike the scalar check above, code 7 is not in this list, so it maps to
						// false.
						case (ErrorValue)8:
							flag = true;
							break;
						}
					}
					matrix[i][j] = flag;
				}
			}
		}
		else
		{
			// A flat array becomes a one-column matrix with one flag per element.
			for (int i = 0; i < rows.Length; i++)
			{
				matrix[i] = new object[1];
				value = rows.GetValue(i);
				bool flag = false;
				if (value is ErrorValue)
				{
					switch ((ErrorValue)value)
					{
					case (ErrorValue)0:
					case (ErrorValue)2:
					case (ErrorValue)3:
					case (ErrorValue)4:
					case (ErrorValue)5:
					case (ErrorValue)6:
					case (ErrorValue)8:
						flag = true;
						break;
					}
				}
				matrix[i][0] = flag;
			}
		}
		return matrix;
	}

	/// <summary>
	/// The first argument is returned unless it is an error with code 0, 2 to 6 or 8. In that case
	/// the second argument is evaluated and its result returned, so a second child must exist.
	/// </summary>
	private object EvaluateSingleArgument(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object result = this.xgw(argument, cell);
		if (!(result is ErrorValue))
		{
			return result;
		}
		switch ((ErrorValue)result)
		{
		case (ErrorValue)0:
		case (ErrorValue)2:
		case (ErrorValue)3:
		case (ErrorValue)4:
		case (ErrorValue)5:
		case (ErrorValue)6:
		case (ErrorValue)8:
			argument = (RecordNode)node.Children[1];
			return this.xgw(argument, cell);
		}
		return result;
	}

	/// <summary>
	/// Any array result counts as true. Error codes 0, 3 to 6 and 8 give true, and everything else
	/// gives false.
	/// </summary>
	private object IsLogicalTrue(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object result = this.xgw(argument, cell);
		if (result is Array)
		{
			return true;
		}
		if (result is ErrorValue)
		{
			switch ((ErrorValue)result)
			{
			case (ErrorValue)0:
			case (ErrorValue)3:
			case (ErrorValue)4:
			case (ErrorValue)5:
			case (ErrorValue)6:
			case (ErrorValue)8:
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true only for error code 2. Non-error values give false.
	/// </summary>
	private object IsValueTwo(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object result = this.xgw(argument, cell);
		if (result is ErrorValue)
		{
			bool flag = (ErrorValue)result == (ErrorValue)2;
			return flag;
		}
		return false;
	}

	/// <summary>
	/// Null gives false, and arrays are passed to MarkNonNumericNested. A scalar is true only when
	/// its runtime type is double or DateTime, so a numeric-looking string gives false.
	/// </summary>
	private object IsNumericOrDate(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object result = this.xgw(argument, cell);
		if (result == null)
		{
			return false;
		}
		if (result is Array)
		{
			return NestedArrayZalnenor.MarkNonNumericNested(result);
		}
		switch (Type.GetTypeCode(result.GetType()))
		{
		case TypeCode.Double:
		case TypeCode.DateTime:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Data[0] of 17 returns the evaluated argument. Any code other than 21 returns 1.0, and 21
	/// returns the child count as a boxed int rather than a double.
	/// </summary>
	private object GetArgumentCount(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		if (argument.Data[0] == 17)
		{
			return this.xgw(argument, cell);
		}
		if (argument.Data[0] != 21)
		{
			return 1.0;
		}
		return argument.Children.Count;
	}

	private object ConvertArgument(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object value = this.xgw(argument, cell);
		string name;
		int index;
		if ((name = node.Name) != null)
		{
			// The eight-entry table is built once and then reused. A null name, or a name missing
			// from the table, makes the method return null.
			if (LookupTables.bchl == null)
			{
				LookupTables.bchl = new Dictionary<string, int>(8)
				{
					{
						"TYPE",
						0
					},
					{
						"ERROR.TYPE",
						1
					},
					{
						"ISNUMBER",
						2
					},
					{
						"ISTEXT",
						3
					},
					{
						"ISNONTEXT",
						4
					},
					{
						"ISLOGICAL",
						5
					},
					{
						"ISBLANK",
						6
					},
					{
						"ISREF",
						7
					}
				};
			}
			if (LookupTables.bchl.TryGetValue(name, out index))
			{
				switch (index)
				{
				case 0:
					// Errors pass through unchanged. Otherwise the result is whether the value is
					// a bool.
					if (value is ErrorValue)
					{
						return value;
					}
					return value is bool;
				case 1:
					return ValueOperations.HasNestedNullElement(value);
				case 2:
					return ValueOperations.IsNestedNonNull(value);
				case 3:
					return ValueOperations.IsEvenValue(value, this.Context.afok().zqz());
				case 4:
					return ValueOperations.IsEven(value, this.Context.afok().zqz());
				case 5:
					return ValueOperations.GetKindCode(value);
				case 6:
					return ValueOperations.ToDoubleValue(value, this.Context.afok().zqz());
				case 7:
					return ValueOperations.GetBitWidth(value);
				}
			}
		}
		return null;
	}

	private object IsValidReference(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		// Without token data, the argument is evaluated. A string result counts only when the
		// argument is named "ADDRESS", and a CellBounds result always counts.
		if (argument.Data == null || argument.Data.Length == 0)
		{
			object value = this.xgw(argument, cell);
			if (value == null)
			{
				return false;
			}
			if (value is string)
			{
				return argument.Name == "ADDRESS";
			}
			if (value is CellBounds)
			{
				return true;
			}
			return argument.Name == "ADDRESS";
		}
		switch (argument.Data[0])
		{
		case 22:
		case 23:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 64:
		case 96:
			return false;
		case 36:
		case 37:
		case 44:
		case 45:
		case 58:
		case 59:
		case 68:
		case 69:
		case 76:
		case 77:
		case 90:
		case 91:
		case 100:
		case 101:
		case 108:
		case 109:
		case 122:
		case 123:
			return true;
		case 35:
		case 67:
		case 99:
		{
			// BitConverter reads the index from bytes 1 and 2 in machine byte order and treats it
			// as 1-based. For example, a stored 3 selects entry 2. The result is true when aaev
			// returns bounds, and an empty collection gives false.
			if (this.Context.afos().tcs().Count == 0)
			{
				return false;
			}
			ushort nameIndex = BitConverter.ToUInt16(argument.Data, 1);
			CellReference4 reference = this.Context.afos().tcs().qqj(nameIndex - 1);
			int[] bounds = reference.aaev(0, 0, false);
			return bounds != null;
		}
		default:
		{
			// For other codes, the argument is evaluated and counts only as a CellBounds result.
			object result = this.xgw(argument, cell);
			return result is CellBounds;
		}
		}
	}

	private object IsBlankArgument(RecordNode node, Cell4 cell)
	{
		// True only when xgw returns null for the argument.
		RecordNode argument = (RecordNode)node.Children[0];
		return this.xgw(argument, cell) == null;
	}
}
