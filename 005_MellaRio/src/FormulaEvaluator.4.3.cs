/*
 * Evaluates several formula operator nodes to spreadsheet values: one node kind that either
 * compares two children or negates one, multiplication, a second comparison, building a day
 * fraction from three time parts, and truncation to a number of digits. Binary operators resolve
 * each child by its NodeKind. A Reference is read with ReadCellValue, a Formula with zug and an
 * Area with zvk, and any other kind is treated as null. ErrorValue results short-circuit, and
 * array operands are handed to AddressHelper helpers. Scalars go through ValueConverter.alen with
 * the context's ytl() setting, and its non-error result is then cast to double.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// When the first qqb() entry is 4, the node has two children and the result comes from
	/// ComparisonOperators.tfp. Any other value is treated as unary minus on the first child: blank
	/// becomes 0, true becomes -1, false becomes 0, and numbers, dates and accepted strings are
	/// negated.
	/// </summary>
	private object EvaluateNode(FormulaNode3 node, EvalContext evalContext)
	{
		if (node.qqb()[0] == 4)
		{
			FormulaNode3 left = (FormulaNode3)node.qqd()[0];
			FormulaNode3 right = (FormulaNode3)node.qqd()[1];
			object leftValue;
			object rightValue;
			switch (left.qqe())
			{
			case NodeKind.Reference:
				leftValue = this.ReadCellValue(left, evalContext);
				break;
			case NodeKind.Formula:
				leftValue = this.zug(left, evalContext);
				break;
			case NodeKind.Area:
				leftValue = this.zvk(left, evalContext);
				break;
			default:
				leftValue = null;
				break;
			}
			switch (right.qqe())
			{
			case NodeKind.Reference:
				rightValue = this.ReadCellValue(right, evalContext);
				break;
			case NodeKind.Formula:
				rightValue = this.zug(right, evalContext);
				break;
			case NodeKind.Area:
				rightValue = this.zvk(right, evalContext);
				break;
			default:
				rightValue = null;
				break;
			}
			// Both operands reach tfp raw, with the false flag. There is no null-to-zero or error
			// check here, unlike the other binary methods in this class.
			return ComparisonOperators.tfp(this.Context, leftValue, rightValue, false);
		}

		FormulaNode3 operand = (FormulaNode3)node.qqd()[0];
		object value;
		System.TypeCode typeCode;
		switch (operand.qqe())
		{
		case NodeKind.Reference:
		{
			value = this.ReadCellValue(operand, evalContext);
			if (value == null)
			{
				return 0d;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			typeCode = System.Type.GetTypeCode(value.GetType());
			if (typeCode == System.TypeCode.Boolean)
			{
				if ((bool)value)
				{
					return -1d;
				}
				return 0d;
			}
			switch (typeCode)
			{
			case System.TypeCode.Double:
				return -1d * (double)value;
			case System.TypeCode.DateTime:
				// A date is first turned into a number by DateConverter2.atwy using the context's
				// ytl() setting, and that number is then negated.
				return -1d * DateConverter2.atwy((System.DateTime)value, this.Context.aely().ytl());
			case System.TypeCode.String:
				// Text is parsed only when NameValidator.azym accepts it. Anything it rejects
				// yields ErrorValue.Value instead of reaching double.Parse.
				if (!NameValidator.azym((string)value))
				{
					return ErrorValue.Value;
				}
				return -1d * double.Parse((string)value);
			}
			// Any other scalar type that is not a jagged array gives ErrorValue.Value.
			if (!(value is object[][]))
			{
				return ErrorValue.Value;
			}
			// Each cell of the array returned by aeyf is rewritten in place. Null cells stay null,
			// booleans become -1 or 0, and numbers and dates are negated. Text or any other type
			// becomes ErrorValue.Value, so one bad cell does not fail the whole array.
			object[][] rows = ArrayConverter3.aeyf((object[][])value);
			for (int row = 0; row < rows.Length; row++)
			{
				object[] cells = rows[row];
				for (int column = 0; column < cells.Length; column++)
				{
					object cell = cells[column];
					if (cell == null)
					{
						continue;
					}
					switch (System.Type.GetTypeCode(cell.GetType()))
					{
					case System.TypeCode.Boolean:
						if ((bool)cell)
						{
							cells[column] = -1d;
						}
						else
						{
							cells[column] = 0d;
						}
						break;
					case System.TypeCode.Double:
						cells[column] = -1d * (double)cell;
						break;
					case System.TypeCode.DateTime:
						cells[column] = -1d * DateConverter2.atwy((System.DateTime)cell, this.Context.aely().ytl());
						break;
					default:
						cells[column] = ErrorValue.Value;
						break;
					}
				}
			}
			return value;
		}
		case NodeKind.Formula:
		{
			value = this.zug(operand, evalContext);
			if (value == null)
			{
				return 0d;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			typeCode = System.Type.GetTypeCode(value.GetType());
			if (typeCode == System.TypeCode.Boolean)
			{
				if (!(bool)value)
				{
					return 0;
				}
				return -1d;
			}
			switch (typeCode)
			{
			case System.TypeCode.Double:
				return -1d * (double)value;
			case System.TypeCode.DateTime:
				return -1d * DateConverter2.atwy((System.DateTime)value, this.Context.aely().ytl());
			case System.TypeCode.String:
				if (!NameValidator.azym((string)value))
				{
					return ErrorValue.Value;
				}
				return -1d * double.Parse((string)value);
			}
			if (!(value is object[][]))
			{
				return ErrorValue.Value;
			}
			// Unlike the Reference branch, an array from a Formula operand is negated only when
			// IsBlankText accepts the operand node; otherwise the result is ErrorValue.Value.
			if (!this.IsBlankText(operand))
			{
				return ErrorValue.Value;
			}
			object[][] rows = ArrayConverter3.aeyf((object[][])value);
			for (int row = 0; row < rows.Length; row++)
			{
				object[] cells = rows[row];
				for (int column = 0; column < cells.Length; column++)
				{
					object cell = cells[column];
					if (cell == null)
					{
						continue;
					}
					switch (System.Type.GetTypeCode(cell.GetType()))
					{
					case System.TypeCode.Boolean:
						if ((bool)cell)
						{
							cells[column] = -1d;
						}
						else
						{
							cells[column] = 0d;
						}
						break;
					case System.TypeCode.Double:
						cells[column] = -1d * (double)cell;
						break;
					case System.TypeCode.DateTime:
						cells[column] = -1d * DateConverter2.atwy((System.DateTime)cell, this.Context.aely().ytl());
						break;
					default:
						cells[column] = ErrorValue.Value;
						break;
					}
				}
			}
			return value;
		}
		case NodeKind.Area:
		{
			// Area results support only blank, error, boolean and number. Dates, text and arrays
			// all give ErrorValue.Value here.
			value = this.zvk(operand, evalContext);
			if (value == null)
			{
				return 0d;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			typeCode = System.Type.GetTypeCode(value.GetType());
			if (typeCode == System.TypeCode.Boolean)
			{
				if (!(bool)value)
				{
					return 0;
				}
				return -1d;
			}
			if (typeCode == System.TypeCode.Double)
			{
				return -1d * (double)value;
			}
			return ErrorValue.Value;
		}
		default:
			return null;
		}
	}
	/// <summary>
	/// Multiplies the two children. A null left counts as 0, but a null right returns 0 at once. If
	/// either side is an array, the values go to AddressHelper.aeym; the left side is tested first,
	/// before the right has been converted.
	/// </summary>
	private object EvaluateProduct(FormulaNode3 node, EvalContext evalContext)
	{
		FormulaNode3 left = (FormulaNode3)node.qqd()[0];
		FormulaNode3 right = (FormulaNode3)node.qqd()[1];
		object leftValue;
		object rightValue;
		switch (left.qqe())
		{
		case NodeKind.Reference:
			leftValue = this.ReadCellValue(left, evalContext);
			break;
		case NodeKind.Formula:
			leftValue = this.zug(left, evalContext);
			break;
		case NodeKind.Area:
			leftValue = this.zvk(left, evalContext);
			break;
		default:
			leftValue = null;
			break;
		}
		switch (right.qqe())
		{
		case NodeKind.Reference:
			rightValue = this.ReadCellValue(right, evalContext);
			break;
		case NodeKind.Formula:
			rightValue = this.zug(right, evalContext);
			break;
		case NodeKind.Area:
			rightValue = this.zvk(right, evalContext);
			break;
		default:
			rightValue = null;
			break;
		}
		if (leftValue != null)
		{
			if (leftValue is Array)
			{
				return AddressHelper.aeym(this.Context, leftValue, rightValue);
			}
			leftValue = ValueConverter.alen(leftValue, this.Context.aely().ytl());
		}
		else
		{
			leftValue = 0d;
		}
		// A left-side error returns before the right side is inspected, so an error on the left
		// wins over one on the right.
		if (leftValue is ErrorValue)
		{
			return leftValue;
		}
		if (rightValue == null)
		{
			return 0d;
		}
		if (rightValue is Array)
		{
			return AddressHelper.aeym(this.Context, leftValue, rightValue);
		}
		rightValue = ValueConverter.alen(rightValue, this.Context.aely().ytl());
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		double product = (double)leftValue * (double)rightValue;
		// Products smaller in magnitude than about decimal's maximum are round-tripped through
		// decimal, and Convert.ToDecimal keeps at most 15 significant digits. For example, 0.1 * 3
		// gives 0.30000000000000004 and comes back as 0.3. Larger products skip the conversion,
		// which would otherwise throw OverflowException.
		if (Math.Abs(product) < 7.922816251426434E+28)
		{
			return (double)Convert.ToDecimal(product);
		}
		return product;
	}
	/// <summary>
	/// Compares two children through ComparisonOperators.tfr, or through AddressHelper.aeyn when
	/// either side is an array. A null left counts as 0, and a left error returns before the right
	/// child is evaluated at all. A null right yields ErrorValue.Null, so the two sides are handled
	/// differently.
	/// </summary>
	private object EvaluateComparison(FormulaNode3 node, EvalContext evalContext)
	{
		FormulaNode3 left = (FormulaNode3)node.qqd()[0];
		FormulaNode3 right = (FormulaNode3)node.qqd()[1];
		object leftValue;
		object rightValue;
		switch (left.qqe())
		{
		case NodeKind.Reference:
			leftValue = this.ReadCellValue(left, evalContext);
			break;
		case NodeKind.Formula:
			leftValue = this.zug(left, evalContext);
			break;
		case NodeKind.Area:
			leftValue = this.zvk(left, evalContext);
			break;
		default:
			leftValue = null;
			break;
		}
		if (leftValue != null)
		{
			if (leftValue is ErrorValue)
			{
				return leftValue;
			}
		}
		else
		{
			leftValue = 0d;
		}
		switch (right.qqe())
		{
		case NodeKind.Reference:
			rightValue = this.ReadCellValue(right, evalContext);
			break;
		case NodeKind.Formula:
			rightValue = this.zug(right, evalContext);
			break;
		case NodeKind.Area:
			rightValue = this.zvk(right, evalContext);
			break;
		default:
			rightValue = null;
			break;
		}
		if (rightValue == null)
		{
			return ErrorValue.Null;
		}
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		if (leftValue is Array || rightValue is Array)
		{
			return AddressHelper.aeyn(this.Context, leftValue, rightValue);
		}
		return ComparisonOperators.tfr(this.Context, leftValue, rightValue);
	}
	/// <summary>
	/// Turns three children, in the order hours, minutes and seconds, into a fraction of a day.
	/// Each part is evaluated with zuf and converted by alen. Numbers become integers through
	/// NumberConverter.jtg, and a date supplies only its Hour, Minute or Second according to its
	/// position. Any other type is ErrorValue.Value.
	/// </summary>
	private object NormalizeTimeOfDay(FormulaNode3 node, EvalContext evalContext)
	{
		object[] parts = new object[3];
		for (int index = 0; index < 3; index++)
		{
			FormulaNode3 partNode = (FormulaNode3)node.qqd()[index];
			parts[index] = this.zuf(partNode, evalContext);
			parts[index] = ValueConverter.alen(parts[index], this.Context.aely().ytl());
			if (parts[index] is ErrorValue)
			{
				return parts[index];
			}
			switch (System.Type.GetTypeCode(parts[index].GetType()))
			{
			case System.TypeCode.Double:
				parts[index] = (int)NumberConverter.jtg(parts[index]);
				break;
			case System.TypeCode.DateTime:
				switch (index)
				{
				case 0:
					System.DateTime hourSource = (System.DateTime)parts[0];
					parts[0] = hourSource.Hour;
					break;
				case 1:
					System.DateTime minuteSource = (System.DateTime)parts[1];
					parts[1] = minuteSource.Minute;
					break;
				case 2:
					System.DateTime secondSource = (System.DateTime)parts[2];
					parts[2] = secondSource.Second;
					break;
				}
				break;
			default:
				return ErrorValue.Value;
			}
		}
		int hours = (int)parts[0];
		int minutes = (int)parts[1];
		int seconds = (int)parts[2];
		// Overflow carries upward and hours wrap at 24. For inputs 25, 61 and 3661, the minutes
		// become 122 and the seconds 1. The hours then become 27 and the minutes 2, and finally
		// the hours wrap to 3, giving 10921 / 86400.
		minutes += seconds / 60;
		seconds %= 60;
		hours += minutes / 60;
		minutes %= 60;
		hours %= 24;
		double timeratio = (hours * 3600 + minutes * 60 + seconds) / 86400d;
		// C# remainders keep the sign, so negative inputs can leave a negative total. For example,
		// hours of -1 with zero minutes and seconds give a negative ratio, which is reported as
		// ErrorValue.Num.
		if (timeratio < 0d)
		{
			return ErrorValue.Num;
		}
		return timeratio;
	}
	/// <summary>
	/// Truncates the first child toward zero to the digit count given by the optional second child,
	/// which defaults to 0. A zero value returns at once, and zero digits uses Floor for positive
	/// values and Ceiling for negative ones.
	/// </summary>
	private object ApplyRounding(FormulaNode3 node, EvalContext evalContext)
	{
		int digits = 0;
		FormulaNode3 valueNode = (FormulaNode3)node.qqd()[0];
		object value = this.zuf(valueNode, evalContext);
		value = ValueConverter.alen(value, this.Context.aely().ytl());
		if (value is ErrorValue)
		{
			return value;
		}
		object digitsValue = null;
		if (node.qqd().Count == 2)
		{
			digitsValue = this.zuf((FormulaNode3)node.qqd()[1], evalContext);
			digitsValue = ValueConverter.alen(digitsValue, this.Context.aely().ytl());
			if (digitsValue is ErrorValue)
			{
				return digitsValue;
			}
		}
		double num = (double)value;
		if (num == 0d)
		{
			return num;
		}
		if (digitsValue != null)
		{
			digits = (int)NumberConverter.jtg(digitsValue);
		}
		if (digits == 0)
		{
			if (num > 0d)
			{
				return Math.Floor(num);
			}
			return Math.Ceiling(num);
		}
		// Positive digits work on the invariant-culture text of the absolute value. For 2.3456
		// with 2 digits, the point is at index 1, and the integer part 2 plus 3/10 plus 4/100
		// gives 2.34. A value with no point, or with no more fractional digits than requested, is
		// returned unchanged. Exponent notation falls through to the scaling path below.
		if (digits > 0)
		{
			double num2 = Math.Abs(num);
			string text = num2.ToString(CultureInfo.InvariantCulture);
			if (text.IndexOf('E') == -1)
			{
				int pointIndex = text.IndexOf('.');
				if (pointIndex == -1 || pointIndex + digits >= text.Length)
				{
					return num;
				}
				double truncated = Math.Floor(num2);
				double divisor = 10d;
				for (int position = 1; position <= digits; position++)
				{
					truncated += (text[position + pointIndex] - 48) / divisor;
					divisor *= 10d;
				}
				if (num > 0d)
				{
					return truncated;
				}
				return -truncated;
			}
		}
		// Negative digits scale by a power of ten below one. For example, 1234.5 with -1 becomes
		// floor(123.45) = 123, divided by 0.1, giving about 1230. The digit count is then clamped
		// to 0, because Math.Round throws for a negative digit count.
		double scale = Math.Pow(10d, (double)digits);
		if (digits < 0)
		{
			digits = 0;
		}
		if (num > 0d)
		{
			return Math.Round(Math.Floor(num * scale) / scale, digits);
		}
		return Math.Round(Math.Ceiling(num * scale) / scale, digits);
	}
}
