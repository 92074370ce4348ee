/*
 * Evaluates formula arguments for several worksheet functions, each working from the argument
 * nodes in node.rat() and the value aaqy returns for each one. CollectArguments fills three
 * parallel outputs with one entry per argument: the value, its formula text and a frame or null.
 * EvaluateText applies a format code to a number or a date. EvaluateXirr flattens amount and date
 * ranges row by row into two double arrays for RegressionSolver.Xirr. EvaluateArrayAggregate
 * flattens a value range and a weight range into two lists for ArrayAggregator.tro.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal partial class FormulaEvaluator2
{
	private void CollectArguments(FormulaNode node, CellValue8 cell, ArrayList values, ArrayList texts, RecordSink2 sink)
	{
		// With no argument list, values, texts and sink are all left unchanged.
		if (node.rat() == null)
		{
			return;
		}
		for (int index = 0; index < node.rat().Count; index++)
		{
			FormulaNode argument = (FormulaNode)node.rat()[index];
			object value = aaqy(argument, cell);
			// Error values are swapped for their names from RecordCodeLookup, both at the top
			// level and one nesting level down inside rows. The swap writes into the array that
			// aaqy returned.
			if (value is Array)
			{
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					object row = rows.GetValue(rowIndex);
					if (row is ErrorValue)
					{
						rows.SetValue(RecordCodeLookup.RecordKindToName((ErrorValue)row), rowIndex);
					}
					else if (row is Array)
					{
						Array items = (Array)row;
						for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
						{
							object item = items.GetValue(itemIndex);
							if (item is ErrorValue)
							{
								items.SetValue(RecordCodeLookup.RecordKindToName((ErrorValue)item), itemIndex);
							}
						}
					}
				}
			}
			else if (value is ErrorValue)
			{
				value = RecordCodeLookup.RecordKindToName((ErrorValue)value);
			}
			values.Add(value);
			StringBuilder text = new StringBuilder();
			// Renders the argument back to formula text at the cell's position, so texts[i] lines
			// up with values[i].
			Context.afnx().tbt().aoyo(text, argument, cell.uac(), cell.Column(), false);
			texts.Add(text.ToString());
			// Every path through the loop calls sink.tkc exactly once, which keeps sink aligned
			// with values and texts.
			if (argument.rav() == null)
			{
				sink.tkc(null);
				continue;
			}
			RecordSink2 frames = new RecordSink2();
			MessageRouter.ProcessFrameOptions(argument.rav(), 0, argument.rav().Length - 1, cell.uac(), cell.Column(), Context.afnx(), cell.Sheet(), frames, false, null, cell.Sheet().agpp().lns());
			// A frame is recorded only when processing yields exactly one; zero or several frames
			// both record null.
			if (frames.Count == 1)
			{
				sink.tkc(frames.tkd(0));
			}
			else
			{
				sink.tkc(null);
			}
		}
	}

	private object EvaluateText(FormulaNode node, CellValue8 cell)
	{
		// Needs exactly two arguments, the value and the format; any other count reaches the
		// RecordException below.
		if (node.rat() != null && node.rat().Count == 2)
		{
			bool isNumber = true;
			object value = aaqy((FormulaNode)node.rat()[0], cell);
			// An empty value is formatted as the number 0.
			if (value == null)
			{
				value = 0.0;
			}
			else if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return "";
				}
				return "";
			case TypeCode.Double:
				break;
			case TypeCode.DateTime:
				isNumber = false;
				break;
			// A string is parsed as a number or a date only when the matching NameValidator2 check
			// accepts it. If that check fails, or the parse throws, the original string is
			// returned unformatted.
			case TypeCode.String:
			{
				string text = (string)value;
				if (NameValidator2.bbjl(text))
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
				else if (NameValidator2.bbji(text))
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
			default:
				return value.ToString();
			}
			// The format argument is read only after the value has been classified, so an error in
			// the value wins over an error in the format.
			object formatValue = aaqy((FormulaNode)node.rat()[1], cell);
			if (formatValue == null)
			{
				return "";
			}
			if (formatValue is ErrorValue)
			{
				return formatValue;
			}
			string format = null;
			switch (Type.GetTypeCode(formatValue.GetType()))
			{
			case TypeCode.Boolean:
				return ErrorValue.Value;
			case TypeCode.Double:
				// A numeric format argument is used as its ToString text.
				format = formatValue.ToString();
				break;
			case TypeCode.String:
				format = (string)formatValue;
				break;
			default:
				return formatValue.ToString();
			}
			// A format matching FormatCodeRenderer.aedo makes a numeric value be treated as a date
			// serial.
			if (Regex.IsMatch(format, FormatCodeRenderer.aedo, RegexOptions.IgnoreCase) && isNumber)
			{
				if (format == "" || format == "")
				{
					// Truncates to whole hours. For example, a serial of 1.75 gives (int)42.0,
					// returned as 42.
					return (double)(int)((double)value * 24.0);
				}
				if ((double)value < 0.0)
				{
					return ErrorValue.Value;
				}
				// Negative serials were already rejected above; from here on the value is a
				// DateTime and takes the date branch.
				value = DateConverter.avft((double)value, Context.afnp().zqe());
				isNumber = false;
			}
			if (isNumber)
			{
				double number = (double)value;
				return FormatCodeRenderer.FormatNumberSections(format, number, Context.afnp().zqe(), false);
			}
			DateTime date = (DateTime)value;
			// Only the first element of the parsed section, the format text, is kept for date
			// rendering.
			object[] parts = FormatCodeRenderer.ParseFormatSection(format, Context.afnp().zrl(), false);
			format = (string)parts[0];
			return FormatCodeRenderer.FormatDateSections(format, date, Context.afnp().zrl(), Context.afnp().zqe());
		}
		throw new RecordException(ErrorCode.cmdQ2, "Function is not matched: " + cell.Sheet().agpp().lns() + " row: " + cell.ToAddress());
	}

	private object EvaluateXirr(FormulaNode node, CellValue8 cell)
	{
		object values = aaqy((FormulaNode)node.rat()[0], cell);
		object dates = aaqy((FormulaNode)node.rat()[1], cell);
		double guess = 0.1;
		// A guess is taken only from a third argument that evaluates to a double; otherwise 0.1 is
		// used.
		if (node.rat().Count == 3)
		{
			object guessValue = aaqy((FormulaNode)node.rat()[2], cell);
			if (guessValue != null && Type.GetTypeCode(guessValue.GetType()) == TypeCode.Double)
			{
				guess = (double)guessValue;
			}
		}
		// A missing range gives #NULL. A non-array value passes its own error through; otherwise
		// it gives #NULL or #NUM depending on whether the dates are an array.
		if (values == null || dates == null)
		{
			return ErrorValue.Null;
		}
		if (!(values is Array))
		{
			if (values is ErrorValue)
			{
				return values;
			}
			if (!(dates is Array))
			{
				return ErrorValue.Null;
			}
			return ErrorValue.Num;
		}
		if (!(dates is Array))
		{
			if (dates is ErrorValue)
			{
				return dates;
			}
			return ErrorValue.Num;
		}
		Array valueRows = (Array)values;
		int rowCount = valueRows.Length;
		// Column count comes from the first row. Each cell is stored at i * columnCount + j, so
		// with 3 columns, row 1 column 2 lands at index 5.
		Array row = (Array)valueRows.GetValue(0);
		int columnCount = row.Length;
		double[] amounts = new double[rowCount * columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			row = (Array)valueRows.GetValue(i);
			for (int j = 0; j < columnCount; j++)
			{
				object value = row.GetValue(j);
				// Empty cells are skipped and keep the default 0.0 in the array.
				if (value == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				default:
					return ErrorValue.Value;
				case TypeCode.Double:
					amounts[i * columnCount + j] = (double)value;
					break;
				case TypeCode.DateTime:
					amounts[i * columnCount + j] = DateConverter.avft((DateTime)value, Context.afnp().zqe());
					break;
				}
			}
		}
		Array dateRows = (Array)dates;
		// Dates must match the amounts in row count and first-row width, or the result is #NUM.
		if (dateRows.Length != rowCount)
		{
			return ErrorValue.Num;
		}
		row = (Array)dateRows.GetValue(0);
		if (row.Length != columnCount)
		{
			return ErrorValue.Num;
		}
		double[] serialDates = new double[amounts.Length];
		for (int k = 0; k < rowCount; k++)
		{
			row = (Array)dateRows.GetValue(k);
			for (int l = 0; l < columnCount; l++)
			{
				object value = row.GetValue(l);
				if (value == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				default:
					return ErrorValue.Value;
				case TypeCode.Double:
					serialDates[k * columnCount + l] = (double)value;
					break;
				case TypeCode.DateTime:
					serialDates[k * columnCount + l] = DateConverter.avft((DateTime)value, Context.afnp().zqe());
					break;
				}
			}
		}
		RegressionSolver solver = new RegressionSolver();
		return solver.Xirr(amounts, serialDates, guess);
	}

	private object EvaluateArrayAggregate(FormulaNode node, CellValue8 cell)
	{
		// The first argument must convert to a double; any other conversion result, such as an
		// error, is returned as is.
		object first = ValueConverter.amix(aaqy((FormulaNode)node.rat()[0], cell), Context.afnp().zqe());
		if (!(first is double))
		{
			return first;
		}
		double number = (double)first;
		object values = aaqy((FormulaNode)node.rat()[1], cell);
		object weights = aaqy((FormulaNode)node.rat()[2], cell);
		ArrayList valueList = new ArrayList();
		ArrayList weightList = new ArrayList();
		if (!(values is Array))
		{
			return ErrorValue.Num;
		}
		Array valueRows = (Array)values;
		// With a scalar weight, values must be a single row. One value is added only when that row
		// has exactly one cell; otherwise the value list stays empty when passed to tro.
		if (!(weights is Array))
		{
			object weight = ValueConverter.amix(weights, Context.afnp().zqe());
			if (!(weight is double))
			{
				return weight;
			}
			weightList.Add(weight);
			if (valueRows.Length != 1)
			{
				return ErrorValue.Num;
			}
			Array singleRow = (Array)valueRows.GetValue(0);
			if (singleRow.Length == 1)
			{
				object value = ValueConverter.amix(singleRow.GetValue(0), Context.afnp().zqe());
				if (!(value is double))
				{
					return value;
				}
				valueList.Add(value);
			}
			return ArrayAggregator.tro(number, valueList, weightList);
		}
		Array weightRows = (Array)weights;
		// A row-count mismatch gives #NUM, while a first-row width mismatch gives #VALUE.
		if (valueRows.Length != weightRows.Length)
		{
			return ErrorValue.Num;
		}
		Array valueRow = (Array)valueRows.GetValue(0);
		Array weightRow = (Array)weightRows.GetValue(0);
		if (valueRow.Length != weightRow.Length)
		{
			return ErrorValue.Value;
		}
		for (int i = 0; i < valueRows.Length; i++)
		{
			valueRow = (Array)valueRows.GetValue(i);
			weightRow = (Array)weightRows.GetValue(i);
			for (int j = 0; j < valueRow.Length; j++)
			{
				object value = valueRow.GetValue(j);
				// Unlike XIRR, an empty value or weight cell is not skipped and gives #VALUE.
				if (value == null)
				{
					return ErrorValue.Value;
				}
				value = ValueConverter.amix(value, Context.afnp().zqe());
				if (!(value is double))
				{
					return value;
				}
				valueList.Add(value);
				object weight = weightRow.GetValue(j);
				if (weight == null)
				{
					return ErrorValue.Value;
				}
				weight = ValueConverter.amix(weight, Context.afnp().zqe());
				if (!(weight is double))
				{
					return weight;
				}
				// Weights are floored before use, so 2.7 counts as 2 and -0.5 as -1.
				weightList.Add(Math.Floor((double)weight));
			}
		}
		return ArrayAggregator.tro(number, valueList, weightList);
	}
}
