/*
 * Evaluates formula tree nodes for a spreadsheet cell: addition or sign negation, multiplication,
 * division, a three-part time value, and a digit-cutting round. Each method reads its child
 * operands through ReadFormulaValue, ReadReferenceValue or ReadFunctionValue, chosen by the
 * child's Kind, or through ReadOperandValue. The values read may be null, ErrorValue, bool,
 * double, DateTime, string or jagged arrays. Null operands mostly count as zero, and an ErrorValue
 * operand is returned as the result. Dates become serial numbers using the workbook's 1904 flag
 * from Context, and array operands go to the NestedArrayZalnenor helpers or are negated element by
 * element.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Node data byte 4 selects a two-operand sum; any other value negates the first child alone.
	/// Negation maps true to -1 and false to 0, and multiplies numbers and date serials by -1. It
	/// returns null when the operand kind is unrecognised.
	/// </summary>
	private object EvaluateExpression(RecordNode node, Cell4 cell)
	{
		if (node.Data[0] == 4)
		{
			RecordNode left = (RecordNode)node.Children[0];
			RecordNode right = (RecordNode)node.Children[1];
			object leftValue;
			switch (left.Kind)
			{
			case OperandKind2.Value:
				leftValue = ReadFormulaValue(left, cell);
				break;
			case OperandKind2.Reference:
				leftValue = ReadReferenceValue(left, cell);
				break;
			case OperandKind2.Function:
				leftValue = ReadFunctionValue(left, cell);
				break;
			default:
				leftValue = null;
				break;
			}
			object rightValue;
			switch (right.Kind)
			{
			case OperandKind2.Value:
				rightValue = ReadFormulaValue(right, cell);
				break;
			case OperandKind2.Reference:
				rightValue = ReadReferenceValue(right, cell);
				break;
			case OperandKind2.Function:
				rightValue = ReadFunctionValue(right, cell);
				break;
			default:
				rightValue = null;
				break;
			}
			// Both operands are read before adding, so null or error values pass straight to
			// WorksheetMath.Add to handle.
			return WorksheetMath.Add(Context, leftValue, rightValue, false);
		}

		RecordNode operand = (RecordNode)node.Children[0];
		object value;
		switch (operand.Kind)
		{
		case OperandKind2.Value:
			value = ReadFormulaValue(operand, cell);
			if (value == null)
			{
				// An empty operand negates to zero rather than null.
				return 0d;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				return (bool)value ? -1d : 0d;
			case TypeCode.Double:
				return -1d * (double)value;
			case TypeCode.DateTime:
				return -1d * DateConverter.ToSerialNumber((DateTime)value, Context.GetWorkbook().IsDate1904());
			case TypeCode.String:
				// A literal string is negated only if NameValidator accepts it as a number; e.g.
				// "2.5" gives -2.5.
				if (!NameValidator.IsNumber((string)value))
				{
					return ErrorValue.Value;
				}
				return -1d * double.Parse((string)value);
			default:
				if (!(value is object[][]))
				{
					return ErrorValue.Value;
				}
				// Negation writes into the array CopyJaggedArray returns. Null elements stay null,
				// and strings or other types become ErrorValue.Value.
				object[][] rows = ArrayHelper2.CopyJaggedArray((object[][])value);
				for (int row = 0; row < rows.Length; row++)
				{
					object[] items = rows[row];
					for (int column = 0; column < items.Length; column++)
					{
						object item = items[column];
						if (item == null)
						{
							continue;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
						case TypeCode.Boolean:
							items[column] = (bool)item ? -1d : 0d;
							break;
						case TypeCode.Double:
							items[column] = -1d * (double)item;
							break;
						case TypeCode.DateTime:
							items[column] = -1d * DateConverter.ToSerialNumber((DateTime)item, Context.GetWorkbook().IsDate1904());
							break;
						default:
							items[column] = ErrorValue.Value;
							break;
						}
					}
				}
				return rows;
			}
		case OperandKind2.Reference:
			value = ReadReferenceValue(operand, cell);
			if (value == null)
			{
				return 0d;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return -1d;
				}
				return 0d;
			case TypeCode.Double:
				return -1d * (double)value;
			case TypeCode.DateTime:
				return -1d * DateConverter.ToSerialNumber((DateTime)value, Context.GetWorkbook().IsDate1904());
			case TypeCode.String:
				// Unlike a literal, a string read from a reference is never parsed and yields
				// ErrorValue.Value.
				return ErrorValue.Value;
			default:
				if (!(value is object[][]))
				{
					return ErrorValue.Value;
				}
				// An array from a reference is negated only when IsNamedReference accepts the
				// operand; otherwise the result is ErrorValue.Value.
				if (!IsNamedReference(operand))
				{
					return ErrorValue.Value;
				}
				object[][] table = ArrayHelper2.CopyJaggedArray((object[][])value);
				for (int row = 0; row < table.Length; row++)
				{
					object[] items = table[row];
					for (int column = 0; column < items.Length; column++)
					{
						object item = items[column];
						if (item == null)
						{
							continue;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
						case TypeCode.Boolean:
							items[column] = (bool)item ? -1d : 0d;
							break;
						case TypeCode.Double:
							items[column] = -1d * (double)item;
							break;
						case TypeCode.DateTime:
							items[column] = -1d * DateConverter.ToSerialNumber((DateTime)item, Context.GetWorkbook().IsDate1904());
							break;
						default:
							items[column] = ErrorValue.Value;
							break;
						}
					}
				}
				return table;
			}
		case OperandKind2.Function:
			value = ReadFunctionValue(operand, cell);
			if (value == null)
			{
				return 0d;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return -1d;
				}
				return 0d;
			case TypeCode.Double:
				return -1d * (double)value;
			case TypeCode.String:
				// A function's string result is parsed only when the upper-cased function name
				// matches the string from RecordTableEnumerator.b. Any other string, or a parse
				// failure, gives ErrorValue.Value, as do dates and arrays from functions.
				if (!MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17).Equals(operand.Name.ToUpper()))
				{
					return ErrorValue.Value;
				}
				double parsed = 0d;
				if (!double.TryParse(value.ToString(), out parsed))
				{
					return ErrorValue.Value;
				}
				return -1d * parsed;
			default:
				return ErrorValue.Value;
			}
		default:
			return null;
		}
	}

	/// <summary>
	/// Multiplies two operands after reading both. An array on the left, or on the right once the
	/// left is numeric, is passed to NestedArrayZalnenor.ZipNestedArrays instead.
	/// </summary>
	private object EvaluateProduct(RecordNode node, Cell4 cell)
	{
		RecordNode left = (RecordNode)node.Children[0];
		RecordNode right = (RecordNode)node.Children[1];
		object leftValue;
		switch (left.Kind)
		{
		case OperandKind2.Value:
			leftValue = ReadFormulaValue(left, cell);
			break;
		case OperandKind2.Reference:
			leftValue = ReadReferenceValue(left, cell);
			break;
		case OperandKind2.Function:
			leftValue = ReadFunctionValue(left, cell);
			break;
		default:
			leftValue = null;
			break;
		}
		object rightValue;
		switch (right.Kind)
		{
		case OperandKind2.Value:
			rightValue = ReadFormulaValue(right, cell);
			break;
		case OperandKind2.Reference:
			rightValue = ReadReferenceValue(right, cell);
			break;
		case OperandKind2.Function:
			rightValue = ReadFunctionValue(right, cell);
			break;
		default:
			rightValue = null;
			break;
		}

		// A null left counts as zero. A null right returns 0 only after the left has been checked
		// for errors.
		if (leftValue == null)
		{
			leftValue = 0d;
		}
		else
		{
			if (leftValue is Array)
			{
				// The raw right value is passed along here unconverted, even if null.
				return NestedArrayZalnenor.ZipNestedArrays(Context, leftValue, rightValue);
			}
			leftValue = ValueConverter.ToNumber(leftValue, Context.GetWorkbook().IsDate1904());
		}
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
			return NestedArrayZalnenor.ZipNestedArrays(Context, leftValue, rightValue);
		}
		rightValue = ValueConverter.ToNumber(rightValue, Context.GetWorkbook().IsDate1904());
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		double product = (double)leftValue * (double)rightValue;
		// Products within decimal range are round-tripped through decimal, and Convert.ToDecimal
		// rounds to 15 significant digits; e.g. 0.1 * 3 = 0.30000000000000004 comes back as 0.3.
		// Larger magnitudes skip this step because the conversion would overflow.
		if (Math.Abs(product) < 7.922816251426434e+28)
		{
			return (double)Convert.ToDecimal(product);
		}
		return product;
	}

	/// <summary>
	/// Divides the left operand by the right. A left error returns before the right child is read,
	/// and a null left counts as 0, while a null right gives ErrorValue.DivisionByZero. Arrays on
	/// either side go to UpdateNestedArrays, and everything else goes to WorksheetMath.Divide.
	/// </summary>
	private object EvaluateAggregate(RecordNode node, Cell4 cell)
	{
		RecordNode left = (RecordNode)node.Children[0];
		RecordNode right = (RecordNode)node.Children[1];
		object leftValue;
		switch (left.Kind)
		{
		case OperandKind2.Value:
			leftValue = ReadFormulaValue(left, cell);
			break;
		case OperandKind2.Reference:
			leftValue = ReadReferenceValue(left, cell);
			break;
		case OperandKind2.Function:
			leftValue = ReadFunctionValue(left, cell);
			break;
		default:
			leftValue = null;
			break;
		}
		if (leftValue == null)
		{
			leftValue = 0d;
		}
		else if (leftValue is ErrorValue)
		{
			return leftValue;
		}

		object rightValue;
		switch (right.Kind)
		{
		case OperandKind2.Value:
			rightValue = ReadFormulaValue(right, cell);
			break;
		case OperandKind2.Reference:
			rightValue = ReadReferenceValue(right, cell);
			break;
		case OperandKind2.Function:
			rightValue = ReadFunctionValue(right, cell);
			break;
		default:
			rightValue = null;
			break;
		}
		if (rightValue == null)
		{
			return ErrorValue.DivisionByZero;
		}
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		if (leftValue is Array || rightValue is Array)
		{
			return NestedArrayZalnenor.UpdateNestedArrays(Context, leftValue, rightValue);
		}
		return WorksheetMath.Divide(Context, leftValue, rightValue);
	}

	/// <summary>
	/// Builds a fraction of a day from the hour, minute and second children, in that order.
	/// </summary>
	private object EvaluateTime(RecordNode node, Cell4 cell)
	{
		object[] parts = new object[3];
		for (int index = 0; index < 3; index++)
		{
			RecordNode argument = (RecordNode)node.Children[index];
			parts[index] = ReadOperandValue(argument, cell);
			parts[index] = ValueConverter.ToNumber(parts[index], Context.GetWorkbook().IsDate1904());
			if (parts[index] is ErrorValue)
			{
				return parts[index];
			}
			// Numbers are truncated toward zero by the int cast. A DateTime contributes only the
			// component matching its position, e.g. the minute of a date given as the second
			// argument. Any other type left after conversion gives ErrorValue.Value.
			switch (Type.GetTypeCode(parts[index].GetType()))
			{
			case TypeCode.Double:
				parts[index] = (int)ValueConverter3.ToDouble(parts[index]);
				break;
			case TypeCode.DateTime:
				DateTime date = (DateTime)parts[index];
				switch (index)
				{
				case 0:
					parts[0] = date.Hour;
					break;
				case 1:
					parts[1] = date.Minute;
					break;
				case 2:
					parts[2] = date.Second;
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
		// Overflow carries upward and hours wrap at 24; e.g. (25, 70, 130) becomes 2:12:10, which
		// is 7930 / 86400 ≈ 0.0918. Integer division and remainder truncate toward zero, so
		// negative parts stay negative, and only a negative total gives ErrorValue.Num.
		minutes += seconds / 60;
		seconds %= 60;
		hours += minutes / 60;
		minutes %= 60;
		hours %= 24;
		double time = (hours * 3600 + minutes * 60 + seconds) / 86400d;
		if (time < 0d)
		{
			return ErrorValue.Num;
		}
		return time;
	}

	/// <summary>
	/// Cuts the first child toward zero at the optional second child's digit count, which defaults
	/// to 0. A zero value is returned before the digits are converted to int.
	/// </summary>
	private object EvaluateRound(RecordNode node, Cell4 cell)
	{
		int digits = 0;
		RecordNode first = (RecordNode)node.Children[0];
		object value = ReadOperandValue(first, cell);
		value = ValueConverter.ToNumber(value, Context.GetWorkbook().IsDate1904());
		if (value is ErrorValue)
		{
			return value;
		}
		object digitsValue = null;
		if (node.Children.Count == 2)
		{
			digitsValue = ReadOperandValue((RecordNode)node.Children[1], cell);
			digitsValue = ValueConverter.ToNumber(digitsValue, Context.GetWorkbook().IsDate1904());
			if (digitsValue is ErrorValue)
			{
				return digitsValue;
			}
		}

		double number = (double)value;
		if (number == 0d)
		{
			return number;
		}
		if (digitsValue != null)
		{
			digits = (int)ValueConverter3.ToDouble(digitsValue);
		}
		// With no digits, Floor for positives and Ceiling for negatives both drop the fraction,
		// e.g. -2.7 gives -2.
		if (digits == 0)
		{
			if (number > 0d)
			{
				return Math.Floor(number);
			}
			return Math.Ceiling(number);
		}

		if (digits > 0)
		{
			double magnitude = Math.Abs(number);
			// For positive digits, the invariant-culture text of the magnitude is cut directly;
			// e.g. 3.14159 with 2 digits has its point at 1, giving 3 + 1/10 + 4/100 = 3.14. A
			// value with no point, or with no more fractional digits than requested, is returned
			// as is.
			string text = magnitude.ToString(CultureInfo.InvariantCulture);
			if (text.IndexOf('E') == -1)
			{
				int point = text.IndexOf('.');
				if (point == -1)
				{
					return number;
				}
				if (point + digits >= text.Length)
				{
					return number;
				}
				double truncated = Math.Floor(magnitude);
				double divisor = 10d;
				for (int position = 1; position <= digits; position++)
				{
					// Subtracting 48, the code of '0', turns each digit character into its value.
					truncated += (text[position + point] - 48) / divisor;
					divisor *= 10d;
				}
				if (number > 0d)
				{
					return truncated;
				}
				return -truncated;
			}
		}

		// Text in exponent form and negative digits reach this path. The scale is taken before
		// negative digits are clamped to 0 for Math.Round; e.g. 1234.5 with -2 digits gives
		// floor(12.345) / 0.01 = 1200.
		double scale = Math.Pow(10d, (double)digits);
		if (digits < 0)
		{
			digits = 0;
		}
		if (number > 0d)
		{
			return Math.Round(Math.Floor(number * scale) / scale, digits);
		}
		return Math.Round(Math.Ceiling(number * scale) / scale, digits);
	}
}
