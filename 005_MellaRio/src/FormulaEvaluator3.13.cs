/*
 * Evaluates several formula functions whose arguments are child nodes of a RecordNode, each
 * operand being evaluated against the current Cell4 through EvaluateOperand. CollectArrayResults
 * fills three parallel lists, with one value, one formula text and one rule per child.
 * ConvertOperand renders a value through a number or date format string. ComputeMatrixResult and
 * EvaluateArrayArguments flatten value and date arrays into numbers and pass them to XirrSolver or
 * StatisticalFunctions2. Arrays are handled as arrays of row arrays, and the 1904 date setting
 * from ApplicationContext governs every date-to-number conversion.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Each child adds exactly one entry to values, texts and rules, so the three lists stay
	/// index-aligned; a child without Data, or whose Data parses to anything other than one rule,
	/// gets a null rule.
	/// </summary>
	private void CollectArrayResults(RecordNode node, Cell4 cell, ArrayList values, ArrayList texts, RuleCollection rules)
	{
		checked
		{
			if (node.Children != null)
			{
				int count = node.Children.Count - 1;
				for (int i = 0; i <= count; i++)
				{
					RecordNode child = (RecordNode)node.Children[i];
					object obj = EvaluateOperand(child, cell);
					// Error values found at the top level or one level of nesting are replaced in
					// the evaluated array itself, so the array added to values holds FormatKind
					// results instead of ErrorValue objects.
					if (obj is Array)
					{
						Array array = (Array)obj;
						int length = array.Length - 1;
						for (int j = 0; j <= length; j++)
						{
							object item = array.GetValue(j);
							if (item is ErrorValue)
							{
								array.SetValue(CodeConverter.FormatKind((ErrorValue)item), j);
							}
							else if (item is Array)
							{
								Array inner = (Array)item;
								int innerLength = inner.Length - 1;
								for (int k = 0; k <= innerLength; k++)
								{
									object innerItem = inner.GetValue(k);
									if (innerItem is ErrorValue)
									{
										inner.SetValue(CodeConverter.FormatKind((ErrorValue)innerItem), k);
									}
								}
							}
						}
						values.Add(obj);
						StringBuilder stringBuilder3 = new StringBuilder();
						// The text is the child's formula rendered relative to this cell's row and
						// column, not its evaluated value.
						ApplicationContext.GetFormulaParser().GetFormatter().AppendFormula(stringBuilder3, child, cell.GetRow(), cell.GetColumn(), false);
						texts.Add(stringBuilder3.ToString());
					}
					else if (!(obj is ErrorValue))
					{
						values.Add(obj);
						StringBuilder stringBuilder = new StringBuilder();
						ApplicationContext.GetFormulaParser().GetFormatter().AppendFormula(stringBuilder, child, cell.GetRow(), cell.GetColumn(), false);
						texts.Add(stringBuilder.ToString());
					}
					else
					{
						obj = CodeConverter.FormatKind((ErrorValue)obj);
						values.Add(obj);
						StringBuilder stringBuilder2 = new StringBuilder();
						ApplicationContext.GetFormulaParser().GetFormatter().AppendFormula(stringBuilder2, child, cell.GetRow(), cell.GetColumn(), false);
						texts.Add(stringBuilder2.ToString());
					}
					if (child.Data != null)
					{
						RuleCollection parsed = new RuleCollection();
						// Data is parsed from offset 0 to its last byte in the context of this
						// cell's sheet and worksheet name, into a fresh collection so only this
						// child's result is counted.
						BinaryCodecHelper.ReadHeaderOptions(child.Data, 0, child.Data.Length - 1, cell.GetRow(), cell.GetColumn(), ApplicationContext.GetFormulaParser(), cell.GetSheet(), parsed, false, null, cell.GetSheet().GetWorksheet().GetName());
						if (parsed.Count == 1)
						{
							rules.Add(parsed.GetAt(0));
						}
						else
						{
							rules.Add(null);
						}
					}
					else
					{
						rules.Add(null);
					}
				}
			}
		}
	}

	/// <summary>
	/// The first child is the value and the second the format; any other count throws with the
	/// worksheet name and cell position in the message.
	/// </summary>
	private object ConvertOperand(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count != 2)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.Decode("", 5) + cell.GetSheet().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 5) + cell.FormatPosition());
		}
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (value == null)
		{
			// A null value is treated as the number zero, so an empty operand still goes through
			// numeric formatting.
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
				return RecordTableEnumerator.Decode("", 5);
			}
			return RecordTableEnumerator.Decode("", 5);
		case TypeCode.Double:
			break;
		case TypeCode.DateTime:
			isNumber = false;
			break;
		case TypeCode.String:
		{
			string text = (string)value;
			// Strings are formatted only if they read as numbers or dates; other strings, and
			// strings that fail to parse, come back unchanged.
			if (NameValidator.IsNumber(text))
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
			else if (NameValidator.IsDate(text))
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
		}
		// Types other than boolean, double, date and string skip formatting and return their
		// ToString text.
		default:
			return value.ToString();
		}
		object format = EvaluateOperand((RecordNode)node.Children[1], cell);
		if (format == null)
		{
			return "";
		}
		if (format is ErrorValue)
		{
			return format;
		}
		string formatText;
		switch (Type.GetTypeCode(format.GetType()))
		{
		// A boolean format is rejected with a value error; a numeric format is used as its
		// ToString text.
		case TypeCode.Boolean:
			return ErrorValue.Value;
		case TypeCode.Double:
			formatText = format.ToString();
			break;
		case TypeCode.String:
			formatText = (string)format;
			break;
		default:
			return format.ToString();
		}
		// A time-like format applied to a number either returns whole hours for two specific
		// format texts, e.g. 1.75 gives 1.75 * 24 = 42, or turns the serial number into a DateTime
		// so the date branch below formats it.
		if (Regex.IsMatch(formatText, FormulaPatterns.TimePattern, RegexOptions.IgnoreCase) && isNumber)
		{
			if (formatText == RecordTableEnumerator.Decode("", 5) || formatText == RecordTableEnumerator.Decode("", 5))
			{
				return (double)(int)((double)value * 24d);
			}
			// Negative serial numbers have no date equivalent and give a value error.
			if ((double)value < 0d)
			{
				return ErrorValue.Value;
			}
			value = DateConverter.Convert((double)value, ApplicationContext.GetSettings().GetDate1904());
			isNumber = false;
		}
		if (isNumber)
		{
			return FormulaPatterns.Format(formatText, (double)value, ApplicationContext.GetSettings().GetDate1904(), false);
		}
		DateTime date = (DateTime)value;
		// Only the first part returned by SplitFormat is used as the date format.
		object[] parts = FormulaPatterns.SplitFormat(formatText, ApplicationContext.GetSettings().GetCulture(), false);
		formatText = (string)parts[0];
		return FormulaPatterns.Format(formatText, date, ApplicationContext.GetSettings().GetCulture(), ApplicationContext.GetSettings().GetDate1904());
	}

	/// <summary>
	/// The optional third child overrides the 0.1 guess only when it evaluates to a double; other
	/// types silently keep 0.1.
	/// </summary>
	private object ComputeMatrixResult(RecordNode node, Cell4 cell)
	{
		object values = EvaluateOperand((RecordNode)node.Children[0], cell);
		object dates = EvaluateOperand((RecordNode)node.Children[1], cell);
		double guess = 0.1;
		if (node.Children.Count == 3)
		{
			object guessValue = EvaluateOperand((RecordNode)node.Children[2], cell);
			if (guessValue != null && Type.GetTypeCode(guessValue.GetType()) == TypeCode.Double)
			{
				guess = (double)guessValue;
			}
		}
		if (values == null || dates == null)
		{
			return ErrorValue.NotAvailable;
		}
		// Scalar inputs are rejected: an error value passes through, two scalars give
		// not-available, and a scalar value with an array of dates gives a number error.
		if (!(values is Array))
		{
			if (values is ErrorValue)
			{
				return values;
			}
			if (!(dates is Array))
			{
				return ErrorValue.NotAvailable;
			}
			return ErrorValue.Number;
		}
		if (!(dates is Array))
		{
			if (dates is ErrorValue)
			{
				return dates;
			}
			return ErrorValue.Number;
		}
		Array valueRows = (Array)values;
		int rowCount = valueRows.Length;
		// The column count comes from the first row, and amounts are stored row-major, e.g. in a
		// 2x3 range cell (1,2) lands at index 1 * 3 + 2 = 5.
		int columnCount = ((Array)valueRows.GetValue(0)).Length;
		double[] amounts = new double[rowCount * columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			Array row = (Array)valueRows.GetValue(i);
			for (int j = 0; j < columnCount; j++)
			{
				object item = row.GetValue(j);
				// Null cells leave the default 0 in the flattened array, while any cell that is
				// not a number or date returns a value error at once.
				if (item != null)
				{
					switch (Type.GetTypeCode(item.GetType()))
					{
					case TypeCode.Double:
						amounts[i * columnCount + j] = (double)item;
						break;
					case TypeCode.DateTime:
						amounts[i * columnCount + j] = DateConverter.Convert((DateTime)item, ApplicationContext.GetSettings().GetDate1904());
						break;
					default:
						return ErrorValue.Value;
					}
				}
			}
		}
		Array dateRows = (Array)dates;
		// The dates are checked against the shape of the values only after every value is
		// converted, so a bad value is reported before a size mismatch.
		if (dateRows.Length != rowCount)
		{
			return ErrorValue.Number;
		}
		if (((Array)dateRows.GetValue(0)).Length != columnCount)
		{
			return ErrorValue.Number;
		}
		double[] days = new double[amounts.Length];
		for (int i = 0; i < rowCount; i++)
		{
			Array row = (Array)dateRows.GetValue(i);
			for (int j = 0; j < columnCount; j++)
			{
				object item = row.GetValue(j);
				if (item != null)
				{
					switch (Type.GetTypeCode(item.GetType()))
					{
					case TypeCode.Double:
						days[i * columnCount + j] = (double)item;
						break;
					case TypeCode.DateTime:
						days[i * columnCount + j] = DateConverter.Convert((DateTime)item, ApplicationContext.GetSettings().GetDate1904());
						break;
					default:
						return ErrorValue.Value;
					}
				}
			}
		}
		return new XirrSolver().Xirr(amounts, days, guess);
	}

	/// <summary>
	/// Takes a rate, a range of values and a range or single date, and returns whatever
	/// StatisticalFunctions2.DiscountedCashFlowsList gives for the collected lists.
	/// </summary>
	private object EvaluateArrayArguments(RecordNode node, Cell4 cell)
	{
		object rateValue = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.GetSettings().GetDate1904());
		// A rate that does not convert to a double is returned as is, so an error result is passed
		// on unchanged.
		if (!(rateValue is double))
		{
			return rateValue;
		}
		double rate = (double)rateValue;
		object values = EvaluateOperand((RecordNode)node.Children[1], cell);
		object dates = EvaluateOperand((RecordNode)node.Children[2], cell);
		ArrayList amounts = new ArrayList();
		ArrayList days = new ArrayList();
		if (!(values is Array))
		{
			return ErrorValue.Number;
		}
		Array valueRows = (Array)values;
		if (dates is Array)
		{
			Array dateRows = (Array)dates;
			if (valueRows.Length != dateRows.Length)
			{
				return ErrorValue.Number;
			}
			// Only the first rows are compared for width; a different width gives a value error,
			// while a different row count gives a number error.
			if (((Array)valueRows.GetValue(0)).Length != ((Array)dateRows.GetValue(0)).Length)
			{
				return ErrorValue.Value;
			}
			for (int i = 0; i < valueRows.Length; i++)
			{
				Array valueRow = (Array)valueRows.GetValue(i);
				Array dateRow = (Array)dateRows.GetValue(i);
				for (int j = 0; j < valueRow.Length; j++)
				{
					object amount = valueRow.GetValue(j);
					if (amount == null)
					{
						return ErrorValue.Value;
					}
					amount = ValueConverter.ToNumber(amount, ApplicationContext.GetSettings().GetDate1904());
					if (!(amount is double))
					{
						return amount;
					}
					amounts.Add(amount);
					object date = dateRow.GetValue(j);
					if (date == null)
					{
						return ErrorValue.Value;
					}
					date = ValueConverter.ToNumber(date, ApplicationContext.GetSettings().GetDate1904());
					if (!(date is double))
					{
						return date;
					}
					// Range dates are floored to whole days, e.g. 45000.7 becomes 45000, but a
					// single scalar date below is added without flooring.
					days.Add(Math.Floor((double)date));
				}
			}
		}
		else
		{
			object date = ValueConverter.ToNumber(dates, ApplicationContext.GetSettings().GetDate1904());
			if (!(date is double))
			{
				return date;
			}
			days.Add(date);
			// With a scalar date the values must form one row; an amount is added only when that
			// row has exactly one cell, so a wider row leaves amounts empty while days holds one
			// entry.
			if (valueRows.Length != 1)
			{
				return ErrorValue.Number;
			}
			Array valueRow = (Array)valueRows.GetValue(0);
			if (valueRow.Length == 1)
			{
				object amount = ValueConverter.ToNumber(valueRow.GetValue(0), ApplicationContext.GetSettings().GetDate1904());
				if (!(amount is double))
				{
					return amount;
				}
				amounts.Add(amount);
			}
		}
		return StatisticalFunctions2.DiscountedCashFlowsList(rate, amounts, days);
	}
}
