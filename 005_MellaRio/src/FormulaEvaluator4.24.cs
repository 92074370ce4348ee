#nullable disable

using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// The first child is a separate leading argument and each following pair is a value and its
	/// criterion, e.g. 5 children give (5-1)/2 = 2 pairs, taken from children 1,2 and 3,4; with an
	/// even child count the last child falls outside every pair and is never evaluated.
	/// </summary>
	private object EvaluateNamedPairs(RecordNode A_0, Cell4 A_1)
	{
		object first = EvaluateNode((RecordNode)A_0.Children[0], A_1);
		if (first is ErrorValue)
		{
			return first;
		}
		int offset = 1;
		int pairCount = (A_0.Children.Count - 1) / 2;
		object[] values = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int i = 0; i < pairCount; i++)
		{
			values[i] = EvaluateNode((RecordNode)A_0.Children[i * 2 + offset], A_1);
			object criterion = EvaluateNode((RecordNode)A_0.Children[i * 2 + offset + 1], A_1);
			// Only null or array criteria are reduced to a scalar, so number and boolean criteria
			// pass through unchanged and take the else branch below.
			if (criterion == null || criterion is Array)
			{
				criterion = ValueConverter.ToScalar(criterion);
			}
			if (criterion is ErrorValue)
			{
				return criterion;
			}
			if (criterion is string text)
			{
				object[] parsed = CellValueComparer.ParseCriteria(text);
				operators[i] = (string)parsed[0];
				criteria[i] = parsed[1];
			}
			else
			{
				// A non-text criterion has no operator of its own, so it gets a fixed default
				// operator and is compared as the raw value.
				operators[i] = RecordTableEnumerator.b("", 17);
				criteria[i] = criterion;
			}
		}
		return GridHelper.EvaluateFormula(this, Context.GetWorkbook(), A_1, first, values, operators, criteria, 0, true);
	}

	private object EvaluateTwoArguments(RecordNode A_0, Cell4 A_1)
	{
		// Exactly two arguments are required; any other count throws a FormulaException whose
		// message carries the sheet name and the cell position.
		if (A_0.Children == null || A_0.Children.Count != 2)
		{
			throw new FormulaException(ErrorCode3.Exception_VALUE_OF_EXPRESSION, RecordTableEnumerator.b("", 14) + A_1.GetSheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 14) + A_1.FormatPosition());
		}
		object value = EvaluateNode((RecordNode)A_0.Children[0], A_1);
		object criterion = EvaluateNode((RecordNode)A_0.Children[1], A_1);
		// An empty criterion is treated as the number 0, so it goes through the non-string branch
		// with the default operator.
		if (criterion == null)
		{
			criterion = 0;
		}
		string[] operators = new string[1];
		object[] criteria = new object[1];
		if (criterion is string text)
		{
			object[] parsed = CellValueComparer.ParseCriteria(text);
			operators[0] = (string)parsed[0];
			criteria[0] = parsed[1];
		}
		else
		{
			operators[0] = RecordTableEnumerator.b("", 14);
			criteria[0] = criterion;
		}
		// The single value serves both as the leading argument and as the only entry of the values
		// array, giving one pair. Errors in either argument are not checked here and go on to
		// GridHelper.
		return GridHelper.EvaluateFormula(this, Context.GetWorkbook(), A_1, value, new object[] { value }, operators, criteria, 2, false);
	}

	private object EvaluatePairsAfterFirst(RecordNode A_0, Cell4 A_1)
	{
		int offset = 0;
		// There is no leading argument: pairs start at child 0, e.g. 4 children give pairs 0,1 and
		// 2,3, and a fifth child would be ignored.
		int pairCount = A_0.Children.Count / 2;
		object[] values = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int i = 0; i < pairCount; i++)
		{
			values[i] = EvaluateNode((RecordNode)A_0.Children[i * 2 + offset], A_1);
			object criterion = EvaluateNode((RecordNode)A_0.Children[i * 2 + offset + 1], A_1);
			// Every criterion is reduced to a scalar and then cast to string, so this path expects
			// each criterion to be text.
			criterion = ValueConverter.ToScalar(criterion);
			if (criterion is ErrorValue)
			{
				return criterion;
			}
			string text = (string)criterion;
			object[] parsed = CellValueComparer.ParseCriteria(text);
			operators[i] = (string)parsed[0];
			criteria[i] = parsed[1];
		}
		// The first pair's value is also passed as the leading argument.
		return GridHelper.EvaluateFormula(this, Context.GetWorkbook(), A_1, values[0], values, operators, criteria, 2, true);
	}

	/// <summary>
	/// Same layout as EvaluateNamedPairs (leading argument, then pairs from child 1), but every
	/// criterion is scalarised and read as text, and GridHelper gets 1 instead of 0 as its integer
	/// argument.
	/// </summary>
	private object EvaluateFirstAndPairs(RecordNode A_0, Cell4 A_1)
	{
		object first = EvaluateNode((RecordNode)A_0.Children[0], A_1);
		if (first is ErrorValue)
		{
			return first;
		}
		int offset = 1;
		int pairCount = (A_0.Children.Count - 1) / 2;
		object[] values = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int i = 0; i < pairCount; i++)
		{
			values[i] = EvaluateNode((RecordNode)A_0.Children[i * 2 + offset], A_1);
			object criterion = EvaluateNode((RecordNode)A_0.Children[i * 2 + offset + 1], A_1);
			criterion = ValueConverter.ToScalar(criterion);
			if (criterion is ErrorValue)
			{
				return criterion;
			}
			string text = (string)criterion;
			object[] parsed = CellValueComparer.ParseCriteria(text);
			operators[i] = (string)parsed[0];
			criteria[i] = parsed[1];
		}
		return GridHelper.EvaluateFormula(this, Context.GetWorkbook(), A_1, first, values, operators, criteria, 1, true);
	}

	private object EvaluateSingleOrPairs(RecordNode A_0, Cell4 A_1)
	{
		// Requires exactly one argument, otherwise throws a FormulaException with the sheet name
		// and the cell position.
		if (A_0.Children == null || A_0.Children.Count != 1)
		{
			throw new FormulaException(ErrorCode3.Exception_VALUE_OF_EXPRESSION, RecordTableEnumerator.b("", 16) + A_1.GetSheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 16) + A_1.FormatPosition());
		}
		object value = EvaluateNode((RecordNode)A_0.Children[0], A_1);
		// An empty argument yields true without calling WorksheetMath.Not.
		if (value == null)
		{
			return true;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		if (value is Array)
		{
			// Array results are handled element-wise by BuildNestedMask instead of
			// WorksheetMath.Not.
			return NestedArrayZalnenor.BuildNestedMask(Context, value);
		}
		return WorksheetMath.Not(Context, value);
	}

	private object EvaluateThreeNumbers2(RecordNode A_0, Cell4 A_1)
	{
		object value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[0], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double probability = (double)value;
		// The first argument must lie in the closed range 0 to 1, e.g. 1.0 is accepted and 1.01
		// gives #NUM.
		if (probability < 0.0 || probability > 1.0)
		{
			return ErrorValue.Num;
		}
		value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[1], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[2], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double deviation = (double)value;
		// A deviation of exactly 0 passes this check; only negative values are rejected.
		if (deviation < 0.0)
		{
			return ErrorValue.Num;
		}
		return StatisticalFunctions2.ScaledInverseNormal(probability, mean, deviation);
	}

	private object EvaluateRateAndFlag(RecordNode A_0, Cell4 A_1)
	{
		object value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[0], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double count = (double)value;
		if (count < 0.0)
		{
			return ErrorValue.Num;
		}
		value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[1], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		// The second argument must be strictly positive, while the first may be zero.
		if (mean <= 0.0)
		{
			return ErrorValue.Num;
		}
		value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[2], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		// Any nonzero third argument counts as true, e.g. 2 or -1.
		bool cumulative = (double)value != 0.0;
		// The count is truncated toward zero by the int cast, e.g. 2.7 becomes 2.
		return StatisticalFunctions.ExpSeriesSum((int)count, mean, cumulative);
	}

	private object EvaluateFourNumbersWithFlag(RecordNode A_0, Cell4 A_1)
	{
		object value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[0], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double x = (double)value;
		value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[1], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[2], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double deviation = (double)value;
		if (deviation < 0.0)
		{
			return ErrorValue.Num;
		}
		value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[3], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		// As in EvaluateRateAndFlag, any nonzero fourth argument selects the cumulative form.
		bool cumulative = (double)value != 0.0;
		return StatisticalFunctions2.NormalDensityOrCdf(x, mean, deviation, cumulative);
	}

	private object EvaluateSingleNumberA(RecordNode A_0, Cell4 A_1)
	{
		object value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[0], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return StatisticalFunctions2.StandardNormalCdf(number);
	}

	private object EvaluateSingleNumberB(RecordNode A_0, Cell4 A_1)
	{
		object value = ValueConverter.ToDouble(EvaluateNode((RecordNode)A_0.Children[0], A_1), Context.GetSettings().GetCulture());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return StatisticalFunctions2.InverseNormalCdf(number);
	}

	/// <summary>
	/// Discounts each cash flow by (1+rate)^period, where period counts only the values actually
	/// used, starting at 1. For example, rate 0.1 with flows 100 and 200 gives 100/1.1 + 200/1.21,
	/// about 256.198.
	/// </summary>
	private object EvaluateNetPresentValue(RecordNode A_0, Cell4 A_1)
	{
		double total = 0.0;
		object value = EvaluateNode((RecordNode)A_0.Children[0], A_1);
		value = ValueConverter.ToDouble(value, Context.GetSettings().GetCulture());
		if (value is ErrorValue)
		{
			return value;
		}
		double rate = (double)value;
		// Rejects a rate whose 1+rate is below double.Epsilon, i.e. zero or negative, because the
		// divisor Math.Pow(1+rate, period) would then be zero or change sign.
		if (rate + 1.0 < double.Epsilon)
		{
			return ErrorValue.DivisionByZero;
		}
		int period = 1;
		for (int i = 1; i < A_0.Children.Count; i++)
		{
			RecordNode node = (RecordNode)A_0.Children[i];
			value = EvaluateNode(node, A_1);
			// Empty arguments are skipped and do not advance the period.
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			double amount;
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Object:
				if (value is Array rows)
				{
					for (int n = 0; n < rows.Length; n++)
					{
						// Array results are walked as an array of rows, each row itself an array.
						// Only doubles and dates inside them count; text and booleans in a range
						// are skipped without using a period.
						Array row = (Array)rows.GetValue(n);
						for (int r = 0; r < row.Length; r++)
						{
							object item = row.GetValue(r);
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
								amount = (double)item;
								total += amount / Math.Pow(1.0 + rate, period);
								period++;
								break;
							case TypeCode.DateTime:
								// Dates are turned into serial numbers before discounting.
								amount = DateConverter.ToSerial((DateTime)item, Context.GetSettings().GetCulture());
								total += amount / Math.Pow(1.0 + rate, period);
								period++;
								break;
							}
						}
					}
				}
				break;
			case TypeCode.DBNull:
				break;
			case TypeCode.Boolean:
				// A boolean typed directly as an argument counts as 1 or 0, unlike booleans inside
				// an array.
				amount = (bool)value ? 1.0 : 0.0;
				total += amount / Math.Pow(1.0 + rate, period);
				period++;
				break;
			case TypeCode.Double:
				amount = (double)value;
				total += amount / Math.Pow(1.0 + rate, period);
				period++;
				break;
			case TypeCode.DateTime:
				amount = DateConverter.ToSerial((DateTime)value, Context.GetSettings().GetCulture());
				total += amount / Math.Pow(1.0 + rate, period);
				period++;
				break;
			case TypeCode.String:
				// Text must pass NameValidator.IsNumber first. double.Parse can still throw, and
				// that is also mapped to #VALUE.
				if (!NameValidator.IsNumber((string)value))
				{
					return ErrorValue.Value;
				}
				try
				{
					amount = double.Parse((string)value);
					total += amount / Math.Pow(1.0 + rate, period);
					period++;
				}
				catch
				{
					return ErrorValue.Value;
				}
				break;
			}
		}
		return total;
	}

	private object EvaluateFiveNumbers2(RecordNode A_0, Cell4 A_1)
	{
		double[] arguments = new double[5];
		for (int i = 0; i < A_0.Children.Count; i++)
		{
			RecordNode node = (RecordNode)A_0.Children[i];
			object value = EvaluateNode(node, A_1);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				arguments[i] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				// Any text argument gives #VALUE, even text that looks like a number.
				return ErrorValue.Value;
			}
		}
		return FinancialFunctions.ComputeAnnuityPayment(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
	}

	private object EvaluateFiveNumbersRatio(RecordNode A_0, Cell4 A_1)
	{
		// Filled the same way as in EvaluateFiveNumbers2: missing or non-double, non-string
		// arguments stay 0.
		double[] arguments = new double[5];
		for (int i = 0; i < A_0.Children.Count; i++)
		{
			RecordNode node = (RecordNode)A_0.Children[i];
			object value = EvaluateNode(node, A_1);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				arguments[i] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				return ErrorValue.Value;
			}
		}
		// When the first two arguments are both zero, the result is #DIV/0 before
		// ComputeSinkingFundRate is called; a zero in only one of them passes through.
		if (arguments[0] == 0.0 && arguments[1] == 0.0)
		{
			return ErrorValue.DivisionByZero;
		}
		return FinancialFunctions.ComputeSinkingFundRate(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
	}
}
