/*
 * Four evaluator helpers share one pattern: they read argument nodes from node.qqd(), evaluate
 * each through zuf with the shared EvalContext, and then convert or check the results.
 * ProcessArrayArguments fills three caller-owned lists that stay aligned by argument index.
 * CoerceOperand turns its first argument into a number or a DateTime and formats it with its
 * second argument. ComputeNumericArray flattens two matching 2-D arrays into doubles for
 * RegressionCalculator. ApplyElementwiseOperation converts a scalar and two operands to doubles
 * and hands them to ArrayFunctions.tgg.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Adds exactly one entry per argument to each of values, texts and references, so index i in
	/// all three lists describes the same argument. If the node has no argument list, nothing is
	/// added.
	/// </summary>
	private void ProcessArrayArguments(FormulaNode3 node, EvalContext context, ArrayList values, ArrayList texts, ResultList references)
	{
		if (node.qqd() == null)
		{
			return;
		}
		for (int i = 0; i < node.qqd().Count; i++)
		{
			FormulaNode3 argument = (FormulaNode3)node.qqd()[i];
			object value = this.zuf(argument, context);
			if (value != null)
			{
				// Error values are replaced in place with ErrorFromCode.xlm's result, both at the
				// top level and inside arrays. Arrays are walked only two levels deep: their
				// items, and the items of nested arrays.
				if (value is ErrorValue)
				{
					value = ErrorFromCode.xlm((ErrorValue)value);
				}
				else if (value is Array)
				{
					Array array = (Array)value;
					for (int j = 0; j < array.Length; j++)
					{
						object item = array.GetValue(j);
						if (item == null)
						{
							continue;
						}
						if (item is ErrorValue)
						{
							array.SetValue(ErrorFromCode.xlm((ErrorValue)item), j);
						}
						else if (item is Array)
						{
							Array row = (Array)item;
							for (int k = 0; k < row.Length; k++)
							{
								object cell = row.GetValue(k);
								if (cell is ErrorValue)
								{
									row.SetValue(ErrorFromCode.xlm((ErrorValue)cell), k);
								}
							}
						}
					}
				}
			}
			// The value is added even when it is null, so the lists stay aligned.
			values.Add(value);
			StringBuilder stringBuilder = new StringBuilder();
			this.Context.aemh().sqj().anrz(stringBuilder, argument, context.tpc(), context.tpd(), false);
			texts.Add(stringBuilder.ToString());
			// A reference is stored only when qqb() is non-null and resolution yields exactly one
			// result. Otherwise null is stored; for example, two resolved entries store null.
			if (argument.qqb() == null)
			{
				references.syv(null);
				continue;
			}
			ResultList result = new ResultList();
			ReferenceAdjuster.anrr(argument.qqb(), 0, argument.qqb().Length - 1, context.tpc(), context.tpd(), this.Context.aemh(), context.tov(), result, false, null, context.tov().afnx().lfg());
			if (result.Count != 1)
			{
				references.syv(null);
			}
			else
			{
				CellValue cellValue = result.syv(0);
				references.syv(cellValue);
			}
		}
	}

	/// <summary>
	/// Exactly two arguments are required. The first becomes a double or a DateTime, and isNumber
	/// records which; a null first argument counts as 0.
	/// </summary>
	private object CoerceOperand(FormulaNode3 node, EvalContext context)
	{
		if (node.qqd() == null || node.qqd().Count != 2)
		{
			throw new FormulaException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 5) + context.tov().afnx().lfg() + " !" + context.tpl());
		}
		object value = this.zuf((FormulaNode3)node.qqd()[0], context);
		if (value == null)
		{
			value = 0d;
		}
		else if (value is ErrorValue)
		{
			return value;
		}
		bool isNumber = true;
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return RecordTableEnumerator.b("", 5);
				}
				return RecordTableEnumerator.b("", 5);
			case TypeCode.Double:
				break;
			case TypeCode.DateTime:
				isNumber = false;
				break;
			// For strings: a string accepted by azym parses to a double ("12.5" becomes 12.5), and
			// one accepted by azyj parses to a DateTime. A string rejected by both, or one whose
			// parse throws, is returned unchanged.
			case TypeCode.String:
				string text = (string)value;
				if (NameValidator.azym(text))
				{
					try
					{
						value = double.Parse(text);
					}
					catch
					{
						return value;
					}
				}
				else if (NameValidator.azyj(text))
				{
					try
					{
						value = DateTime.Parse(text);
						isNumber = false;
					}
					catch
					{
						return value;
					}
				}
				else
				{
					return value;
				}
				break;
			// Any other type returns its ToString text without evaluating the format argument.
			default:
				return value.ToString();
		}
		// For the format argument: null yields an empty string, errors pass through, booleans give
		// #VALUE, and numbers supply their ToString text as the format.
		object formatValue = this.zuf((FormulaNode3)node.qqd()[1], context);
		if (formatValue == null)
		{
			return "";
		}
		if (formatValue is ErrorValue)
		{
			return formatValue;
		}
		string format;
		switch (Type.GetTypeCode(formatValue.GetType()))
		{
			case TypeCode.Boolean:
				return ErrorValue.Value;
			case TypeCode.Double:
				format = formatValue.ToString();
				break;
			case TypeCode.String:
				format = (string)formatValue;
				break;
			default:
				return formatValue.ToString();
		}
		// A numeric value with a format matching adca is treated as a date serial. These formats
		// truncate hours toward zero: 1.75 * 24 = 42, so 42 is returned. Otherwise a negative
		// value gives #VALUE and a non-negative one is converted to a DateTime.
		if (Regex.IsMatch(format, DateTimeFormatter.adca, RegexOptions.IgnoreCase) && isNumber)
		{
			if (format == RecordTableEnumerator.b("", 5) || format == RecordTableEnumerator.b("", 5))
			{
				return (double)(int)((double)value * 24d);
			}
			if ((double)value < 0d)
			{
				return ErrorValue.Value;
			}
			value = DateConverter2.atwy((double)value, this.Context.aely().ytl());
			isNumber = false;
		}
		if (isNumber)
		{
			double number = (double)value;
			return DateTimeFormatter.adce(format, number, this.Context.aely().ytl(), false);
		}
		// On the DateTime path, the first element that adcc returns replaces the format text
		// before final formatting.
		DateTime date = (DateTime)value;
		object[] parts = DateTimeFormatter.adcc(format, this.Context.aely().yut(), false);
		format = (string)parts[0];
		return DateTimeFormatter.adce(format, date, this.Context.aely().yut(), this.Context.aely().ytl());
	}

	/// <summary>
	/// The factor defaults to 0.1 and is replaced only when a third argument evaluates to a double.
	/// It is evaluated before the null checks below.
	/// </summary>
	private object ComputeNumericArray(FormulaNode3 node, EvalContext context)
	{
		object first = this.zuf((FormulaNode3)node.qqd()[0], context);
		object second = this.zuf((FormulaNode3)node.qqd()[1], context);
		double factor = 0.1;
		if (node.qqd().Count == 3)
		{
			object factorValue = this.zuf((FormulaNode3)node.qqd()[2], context);
			if (factorValue != null && Type.GetTypeCode(factorValue.GetType()) == TypeCode.Double)
			{
				factor = (double)factorValue;
			}
		}
		// Non-array first argument: null gives #NULL, an error passes through, an array second
		// gives #N/A, and anything else gives #NULL.
		if (first == null || second == null)
		{
			return ErrorValue.Null;
		}
		if (!(first is Array))
		{
			if (first is ErrorValue)
			{
				return first;
			}
			if (second is Array)
			{
				return ErrorValue.NotAvailable;
			}
			return ErrorValue.Null;
		}
		// Non-array second argument: an error passes through; anything else gives #N/A.
		if (!(second is Array))
		{
			if (second is ErrorValue)
			{
				return second;
			}
			return ErrorValue.NotAvailable;
		}
		// The column count comes from row 0. Cells are stored row-major at row * columnCount +
		// column, so in a 2x3 array, row 1, column 2 lands at index 5. Null cells stay 0,
		// DateTimes become serials, and any other type gives #VALUE.
		Array firstRows = (Array)first;
		int rowCount = firstRows.Length;
		int columnCount = ((Array)firstRows.GetValue(0)).Length;
		double[] firstValues = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			Array cells = (Array)firstRows.GetValue(row);
			for (int column = 0; column < columnCount; column++)
			{
				object item = cells.GetValue(column);
				if (item == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(item.GetType()))
				{
					case TypeCode.Double:
						firstValues[row * columnCount + column] = (double)item;
						break;
					case TypeCode.DateTime:
						firstValues[row * columnCount + column] = DateConverter2.atwy((DateTime)item, this.Context.aely().ytl());
						break;
					default:
						return ErrorValue.Value;
				}
			}
		}
		Array secondRows = (Array)second;
		// The second array must match the first's row count and row-0 length, or the result is
		// #N/A.
		if (secondRows.Length != rowCount)
		{
			return ErrorValue.NotAvailable;
		}
		if (((Array)secondRows.GetValue(0)).Length != columnCount)
		{
			return ErrorValue.NotAvailable;
		}
		double[] secondValues = new double[firstValues.Length];
		for (int row = 0; row < rowCount; row++)
		{
			Array cells = (Array)secondRows.GetValue(row);
			for (int column = 0; column < columnCount; column++)
			{
				object item = cells.GetValue(column);
				if (item == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(item.GetType()))
				{
					case TypeCode.Double:
						secondValues[row * columnCount + column] = (double)item;
						break;
					case TypeCode.DateTime:
						secondValues[row * columnCount + column] = DateConverter2.atwy((DateTime)item, this.Context.aely().ytl());
						break;
					default:
						return ErrorValue.Value;
				}
			}
		}
		RegressionCalculator calculator = new RegressionCalculator();
		return calculator.ansz(firstValues, secondValues, factor);
	}

	private object ApplyElementwiseOperation(FormulaNode3 node, EvalContext context)
	{
		// The first argument is converted through alen. Any non-double result, such as an error,
		// is returned as-is.
		object value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[0], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		object first = this.zuf((FormulaNode3)node.qqd()[1], context);
		object second = this.zuf((FormulaNode3)node.qqd()[2], context);
		ArrayList firstList = new ArrayList();
		ArrayList secondList = new ArrayList();
		// A non-array first operand gives #N/A before the second operand is inspected.
		if (!(first is Array))
		{
			return ErrorValue.NotAvailable;
		}
		Array firstRows = (Array)first;
		// With two arrays, a row-count mismatch gives #N/A and a row-0 length mismatch gives
		// #VALUE. Every cell pair must be non-null and convert to a double. Second values are
		// floored, so 2.7 becomes 2 and -2.3 becomes -3.
		if (second is Array)
		{
			Array secondRows = (Array)second;
			if (firstRows.Length != secondRows.Length)
			{
				return ErrorValue.NotAvailable;
			}
			if (((Array)firstRows.GetValue(0)).Length != ((Array)secondRows.GetValue(0)).Length)
			{
				return ErrorValue.Value;
			}
			for (int row = 0; row < firstRows.Length; row++)
			{
				Array firstCells = (Array)firstRows.GetValue(row);
				Array secondCells = (Array)secondRows.GetValue(row);
				for (int column = 0; column < firstCells.Length; column++)
				{
					object item = firstCells.GetValue(column);
					if (item == null)
					{
						return ErrorValue.Value;
					}
					item = ValueConverter.alen(item, this.Context.aely().ytl());
					if (!(item is double))
					{
						return item;
					}
					firstList.Add(item);
					object other = secondCells.GetValue(column);
					if (other == null)
					{
						return ErrorValue.Value;
					}
					other = ValueConverter.alen(other, this.Context.aely().ytl());
					if (!(other is double))
					{
						return other;
					}
					secondList.Add(Math.Floor((double)other));
				}
			}
		}
		else
		{
			// A scalar second operand is kept unfloored. The first array must then have one row,
			// and its value is added only if that row has a single cell; otherwise firstList stays
			// empty.
			object other = ValueConverter.alen(second, this.Context.aely().ytl());
			if (!(other is double))
			{
				return other;
			}
			secondList.Add(other);
			if (firstRows.Length != 1)
			{
				return ErrorValue.NotAvailable;
			}
			Array firstCells = (Array)firstRows.GetValue(0);
			if (firstCells.Length == 1)
			{
				object item = ValueConverter.alen(firstCells.GetValue(0), this.Context.aely().ytl());
				if (!(item is double))
				{
					return item;
				}
				firstList.Add(item);
			}
		}
		return ArrayFunctions.tgg(number, firstList, secondList);
	}
}
