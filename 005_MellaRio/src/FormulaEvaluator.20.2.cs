/*
 * Provides formula functions for the evaluator. Each one takes a parse node and an evaluation
 * context and returns a boxed result: a double, bool, int, array, error value or null. Arguments
 * are read by position from node.qqd() and mostly evaluated with zuf. Numeric arguments then go
 * through ValueConverter with the setting from Context.aely().ytl(). Error values found in
 * arguments are usually passed back unchanged, while out-of-range or missing data becomes
 * ErrorValue.Number or ErrorValue.Value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
	private object EvaluateFirstArgument(FormulaNode3 node, EvalContext context)
	{
		// Only the first argument is read; any further arguments are ignored.
		FormulaNode3 argNode = (FormulaNode3)node.qqd()[0];
		object value = zuf(argNode, context);
		return ValueConverter.alem(value, Context.aely().ytl());
	}

	private object ComputeFromSixValues(FormulaNode3 node, EvalContext context)
	{
		double first;
		double lower;
		double upper;
		double fourth;
		double fifth;
		double sixth;
		// At least four arguments are required, since indexes 0 to 3 are read without a count
		// check; arguments five and six are optional.
		int count = node.qqd().Count;
		object value = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[0], context), Context.aely().ytl());
		// A non-double result from the conversion, such as an error value, is returned as the
		// function's result and evaluation stops.
		if (!(value is double))
		{
			return value;
		}
		first = (double)value;
		value = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[1], context), Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		lower = (double)value;
		value = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[2], context), Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		upper = (double)value;
		// Range checks come before the fourth argument is evaluated, so a bad range wins over a
		// bad fourth argument. For example, lower 0.5 gives Number, and lower 3 with upper 2 also
		// gives Number.
		if (lower < 1.0)
		{
			return ErrorValue.Number;
		}
		if (lower > upper)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[3], context), Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		fourth = (double)value;
		// Missing optional arguments default to 0, which passes the negative check below.
		fifth = 0.0;
		sixth = 0.0;
		if (count > 4)
		{
			value = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[4], context), Context.aely().ytl());
			if (!(value is double))
			{
				return value;
			}
			fifth = (double)value;
			if (count > 5)
			{
				value = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[5], context), Context.aely().ytl());
				if (!(value is double))
				{
					return value;
				}
				sixth = (double)value;
			}
		}
		// Only the sixth value is checked for sign; the fifth may be negative.
		if (sixth < 0.0)
		{
			return ErrorValue.Number;
		}
		return Calculator.jua(first, lower, upper, fourth, fifth, sixth);
	}

	private object CollectAndCompute(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		System.Array rows;
		object item;
		double target;
		object converted;
		System.Collections.ArrayList values;
		int row;
		object first;
		int column;
		double[] data;
		double significance;
		System.TypeCode typeCode;
		StatisticsCalculator calculator;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		// An array argument is treated as rows of rows. The first cell of the first row is the
		// target, and the remaining data builds the sample.
		if (value is System.Array)
		{
			rows = (System.Array)value;
			item = rows.GetValue(0);
			target = 0.0;
			if (!(item is System.Array))
			{
				return ErrorValue.Number;
			}
			converted = ValueConverter.alen(((System.Array)item).GetValue(0), Context.aely().ytl());
			if (!(converted is double))
			{
				return converted;
			}
			target = (double)converted;
			values = new System.Collections.ArrayList();
			// With a single row, the sample is that row's later columns. Null cells are skipped,
			// and the first cell that does not convert to a double ends evaluation with that
			// result.
			if (rows.Length <= 1)
			{
				rows = (System.Array)rows.GetValue(0);
				for (column = 1; column < rows.Length; column++)
				{
					item = rows.GetValue(column);
					if (item == null)
					{
						continue;
					}
					item = ValueConverter.alen(item, Context.aely().ytl());
					if (!(item is double))
					{
						return item;
					}
					values.Add(item);
				}
			}
			else
			{
				// With several rows, the sample is the first cell of each later row. Non-array
				// rows and null cells are skipped, an error cell is returned at once, DateTime
				// cells are turned into serial numbers, and any other type is silently left out.
				for (row = 1; row < rows.Length; row++)
				{
					item = rows.GetValue(row);
					if (!(item is System.Array))
					{
						continue;
					}
					first = ((System.Array)item).GetValue(0);
					if (first == null)
					{
						continue;
					}
					if (first is ErrorValue)
					{
						return first;
					}
					typeCode = Type.GetTypeCode(first.GetType());
					switch (typeCode)
					{
					case TypeCode.Double:
						values.Add(first);
						break;
					case TypeCode.DateTime:
						values.Add(DateConverter2.atwy((DateTime)first, Context.aely().ytl()));
						break;
					}
				}
			}
			if (values.Count < 1)
			{
				return ErrorValue.Number;
			}
			data = (double[])values.ToArray(typeof(double));
			// The default of 0.1 is replaced only when a second argument evaluates to a double;
			// any other second argument, including an error, keeps 0.1.
			significance = 0.1;
			if (node.qqd().Count > 1)
			{
				argNode = (FormulaNode3)node.qqd()[1];
				value = zuf(argNode, context);
				if (value is double)
				{
					significance = (double)value;
				}
			}
			calculator = new StatisticsCalculator();
			return calculator.__n5feceb66ffc86f38d952786c(target, data, significance);
		}
		if (value is ErrorValue)
		{
			return value;
		}
		if (!(value is double))
		{
			return ErrorValue.Value;
		}
		// A scalar first argument never yields a computed value; only the kind of error returned
		// depends on the second argument.
		if (node.qqd().Count <= 1)
		{
			return ErrorValue.Number;
		}
		argNode = (FormulaNode3)node.qqd()[1];
		value = zuf(argNode, context);
		if (value is double)
		{
			// A second argument of -1 or less gives Value. For example, -1 gives 0, which is at
			// most Epsilon, while 2 gives Number.
			if ((double)value + 1.0 <= double.Epsilon)
			{
				return ErrorValue.Value;
			}
			return ErrorValue.Number;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		return ErrorValue.Value;
	}

	private object ExtractFirstArray(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		// Both an error and a jagged array go to ArrayHelper.aabm overloads. Anything else,
		// including a rectangular array, gives false.
		if (value is ErrorValue)
		{
			return ArrayHelper.aabm((ErrorValue)value);
		}
		if (value is object[][])
		{
			return ArrayHelper.aabm((object[][])value);
		}
		return false;
	}

	private object ChooseValueArgument(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		ErrorValue error;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		if (value is ErrorValue)
		{
			error = (ErrorValue)value;
			// For any of the seven listed errors, the second argument is evaluated and returned in
			// place of the first. None and Unknown, as well as non-errors, come back as they are.
			switch (error)
			{
			case ErrorValue.Null:
			case ErrorValue.NotAvailable:
			case ErrorValue.DivisionByZero:
			case ErrorValue.Reference:
			case ErrorValue.Number:
			case ErrorValue.Name:
			case ErrorValue.Value:
				argNode = (FormulaNode3)node.qqd()[1];
				return zuf(argNode, context);
			case ErrorValue.None:
			case ErrorValue.Unknown:
				return value;
			}
		}
		return value;
	}

	private object IsNotErrorValue(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		ErrorValue error;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		// Any array counts as true without looking at its contents.
		if (value is System.Array)
		{
			return true;
		}
		if (value is ErrorValue)
		{
			error = (ErrorValue)value;
			// NotAvailable is left out of this list on purpose of the switch, so it gives false,
			// as do None and Unknown.
			switch (error)
			{
			case ErrorValue.Null:
			case ErrorValue.DivisionByZero:
			case ErrorValue.Reference:
			case ErrorValue.Number:
			case ErrorValue.Name:
			case ErrorValue.Value:
				return true;
			}
		}
		return false;
	}

	private object IsNaError(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		if (value is ErrorValue)
		{
			return (ErrorValue)value == ErrorValue.NotAvailable;
		}
		return false;
	}

	private object IsNumberLike(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		System.TypeCode typeCode;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		if (value == null)
		{
			return false;
		}
		if (value is System.Array)
		{
			// Arrays are judged by AddressHelper.aeym instead of by type code.
			return AddressHelper.aeym(value);
		}
		typeCode = Type.GetTypeCode(value.GetType());
		// Only doubles and DateTime values count; strings, bools and errors give false.
		switch (typeCode)
		{
		case TypeCode.Double:
		case TypeCode.DateTime:
			return true;
		default:
			return false;
		}
	}

	private object ReturnArgumentCount(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		byte token;
		argNode = (FormulaNode3)node.qqd()[0];
		// The node's first token byte is read without evaluating the node. Token 17 evaluates it,
		// token 21 returns its child count as an int, and any other token returns 1.0.
		token = argNode.qqb()[0];
		if (token == 17)
		{
			return zuf(argNode, context);
		}
		if (token == 21)
		{
			return argNode.qqd().Count;
		}
		return 1.0;
	}

	private object ConvertWithLookup(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		string name;
		int index = default(int);
		int stringKey = 10;
		argNode = (FormulaNode3)node.qqd()[0];
		// The argument is evaluated before the name is checked, so it runs even when null is
		// returned.
		value = zuf(argNode, context);
		if ((name = node.qqa()) == null)
		{
			return null;
		}
		// The name table is built lazily in a static field on the first call and reused
		// afterwards. Each of its eight keys maps to a case number 0 to 7 below.
		if (FunctionTable.baxj == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
			FunctionTable.baxj = dictionary;
		}
		// A function name not in the table gives null rather than an error value.
		if (!FunctionTable.baxj.TryGetValue(name, out index))
		{
			return null;
		}
		switch (index)
		{
		case 0:
			// Case 0 passes errors through, maps null to false, and otherwise tests whether the
			// value is a bool.
			if (value is ErrorValue)
			{
				return value;
			}
			if (value == null)
			{
				return false;
			}
			return value is bool;
		case 1:
			return TextFunctions.aptw(value);
		case 2:
			return TextFunctions.aptx(value);
		case 3:
			// Cases 3, 4 and 6 use the TextFunctions overloads that also take the setting from
			// Context.aely().ytl().
			return TextFunctions.aptw(value, Context.aely().ytl());
		case 4:
			return TextFunctions.aptx(value, Context.aely().ytl());
		case 5:
			return TextFunctions.aptv(value);
		case 6:
			return TextFunctions.aptv(value, Context.aely().ytl());
		case 7:
			return TextFunctions.aptu(value);
		default:
			return null;
		}
	}

	private object IsTokenInRange(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		object result;
		ushort nameIndex;
		BookLink link;
		byte token;
		int stringKey = 9;
		argNode = (FormulaNode3)node.qqd()[0];
		// Without token bytes, the node is evaluated. RangeBounds gives true, null gives false,
		// and otherwise the node's qqa() text is compared with a key from the string table.
		if (argNode.qqb() == null || argNode.qqb().Length == 0)
		{
			value = zuf(argNode, context);
			if (value == null)
			{
				return false;
			}
			if (!(value is string) && value is RangeBounds)
			{
				return true;
			}
			return argNode.qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		}
		token = argNode.qqb()[0];
		// Listed token bytes give a fixed answer with no evaluation. Unlisted tokens fall through
		// to evaluation and a RangeBounds test at the end.
		switch (token)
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
			// With no links, the answer is false before any bytes are read.
			if (Context.aemh().sqn().Count == 0)
			{
				return false;
			}
			// The two bytes after the token form a one-based link index, so 1 selects the first
			// entry of sqn().
			nameIndex = System.BitConverter.ToUInt16(argNode.qqb(), 1);
			link = Context.aemh().sqn().qex(nameIndex - 1);
			if (link.zhh(0, 0, false) == null)
			{
				return false;
			}
			return true;
		}
		result = zuf(argNode, context);
		if (result == null)
		{
			return false;
		}
		return result is RangeBounds;
	}

	private object IsEmptyArgument(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		// Only a null result counts as empty; an empty string or zero gives false.
		if (value == null)
		{
			return true;
		}
		return false;
	}

	private object ParseDateValue(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 argNode;
		object value;
		string text;
		DateTime date;
		double serial;
		object result;
		System.TypeCode typeCode;
		argNode = (FormulaNode3)node.qqd()[0];
		value = zuf(argNode, context);
		if (value == null)
		{
			// A null argument gives serial 0.0 directly, without the positive check applied to
			// parsed text.
			return 0.0;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode != TypeCode.String)
		{
			return ErrorValue.Value;
		}
		text = (string)value;
		try
		{
			// DateTime.Parse follows the current culture. A parse failure is caught below and
			// becomes Value.
			date = DateTime.Parse(text);
			// The serial is floored to drop the time of day, so 45000.75 becomes 45000. A result
			// of 0 or less is rejected as Value.
			serial = Math.Floor(DateConverter2.atwy(date, Context.aely().ytl()));
			if (serial <= 0.0)
			{
				result = ErrorValue.Value;
			}
			else
			{
				result = serial;
			}
		}
		catch
		{
			result = ErrorValue.Value;
		}
		return result;
	}
}
