/*
 * Evaluates several worksheet functions from parsed formula nodes. Each method reads its arguments
 * by calling EvaluateOperand on the node's children with the same cell, then filters or converts
 * the results. It either computes the answer itself or hands numeric data to StatisticsToolkit,
 * StatisticalFunctions or FinancialFunctions. Error values met while reading arguments are mostly
 * returned as the result, while a wrong child count in EvaluateStatistic and EvaluateMoments
 * throws FormulaException.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Multiplies every numeric argument, including numbers and dates inside nested arrays, and
	/// returns 0.0 when nothing numeric was found. For example, children 2, 3 and a null give 6,
	/// while 2, 0 and an error value return 0 at the zero, before the error is ever reached.
	/// </summary>
	private object EvaluateValues(RecordNode node, Cell4 cell)
	{
		double product = 1d;
		bool isEmpty = true;
		for (int index = 0; index < node.Children.Count; index++)
		{
			RecordNode child = (RecordNode)node.Children[index];
			object value = EvaluateOperand(child, cell);
			// Arguments that evaluate to null add nothing to the product.
			if (value == null)
			{
				continue;
			}
			// The first error value stops evaluation and becomes the result.
			if (value is ErrorValue)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Object)
			{
				// Objects that are not arrays are ignored; arrays are read as rows that each hold
				// an array of items.
				if (!(value is Array))
				{
					continue;
				}
				Array rows = (Array)value;
				for (int row = 0; row < rows.Length; row++)
				{
					Array items = (Array)rows.GetValue(row);
					for (int column = 0; column < items.Length; column++)
					{
						object item = items.GetValue(column);
						// Inside arrays only Double and DateTime items count, so strings and other
						// types are skipped without error.
						if (item == null)
						{
							continue;
						}
						if (item is ErrorValue)
						{
							return item;
						}
						double number;
						switch (Type.GetTypeCode(item.GetType()))
						{
							case TypeCode.Double:
								number = (double)item;
								// A zero factor makes the whole product zero, so the loop stops
								// early.
								if (number == 0d)
								{
									return 0;
								}
								product *= number;
								isEmpty = false;
								break;
							case TypeCode.DateTime:
								// Dates are turned into numbers by DateConverter.avgo before they
								// are multiplied.
								number = DateConverter.avgo((DateTime)item, ApplicationContext.afok().zqz());
								if (number == 0d)
								{
									return 0;
								}
								product *= number;
								isEmpty = false;
								break;
						}
					}
				}
				continue;
			}
			double operand;
			switch (typeCode)
			{
				case TypeCode.Double:
					operand = (double)value;
					if (operand == 0d)
					{
						return 0;
					}
					product *= operand;
					isEmpty = false;
					break;
				case TypeCode.DateTime:
					operand = DateConverter.avgo((DateTime)value, ApplicationContext.afok().zqz());
					if (operand == 0d)
					{
						return 0;
					}
					product *= operand;
					isEmpty = false;
					break;
				case TypeCode.String:
					// Strings count only when the child node's first data value is 23; any other
					// string argument is skipped.
					if (child.Data[0] != 23)
					{
						break;
					}
					// A string rejected by NameValidator.bbkg gives the Value error, while a parse
					// failure after that is swallowed and leaves the product unchanged.
					if (!NameValidator.bbkg((string)value))
					{
						return ErrorValue.Value;
					}
					try
					{
						product *= double.Parse((string)value);
						isEmpty = false;
					}
					catch
					{
					}
					break;
			}
		}
		// isEmpty stays true when no factor was multiplied, so the initial 1 is never returned
		// alone.
		if (!isEmpty)
		{
			return product;
		}
		return 0d;
	}

	/// <summary>
	/// Squares the value from ComputeNormalizedCovariance for two vectors. A null vector ends the
	/// call with null, and the second child is evaluated only if the first succeeded.
	/// </summary>
	private object EvaluateArrayPair2(RecordNode node, Cell4 cell)
	{
		double[] first = EvaluateVector((RecordNode)node.Children[0], cell);
		if (first == null)
		{
			return null;
		}
		double[] second = EvaluateVector((RecordNode)node.Children[1], cell);
		if (second == null)
		{
			return null;
		}
		// Vectors of unequal length give NotAvailable before any computation.
		if (first.Length != second.Length)
		{
			return ErrorValue.NotAvailable;
		}
		object correlation = StatisticsToolkit.ComputeNormalizedCovariance(first, second);
		if (correlation is ErrorValue)
		{
			return correlation;
		}
		return (double)correlation * (double)correlation;
	}

	/// <summary>
	/// Evaluates both operands without checking them and passes them on with the application
	/// context.
	/// </summary>
	private object EvaluateTwoArguments(RecordNode node, Cell4 cell)
	{
		object first = EvaluateOperand((RecordNode)node.Children[0], cell);
		object second = EvaluateOperand((RecordNode)node.Children[1], cell);
		return StatisticalFunctions.ResolveOperand(first, second, ApplicationContext.afok());
	}

	/// <summary>
	/// Computes a 1-based rank of the first argument among the doubles of a table. The optional
	/// third argument chooses ascending order when nonzero and descending order otherwise.
	/// </summary>
	private object EvaluateStatistic(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || (node.Children.Count != 2 && node.Children.Count != 3))
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 3) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 3) + cell.FormatPosition());
		}
		object number = EvaluateOperand((RecordNode)node.Children[0], cell);
		object reference = EvaluateOperand((RecordNode)node.Children[1], cell);
		// The table check runs first, so a non-table reference gives Number even when the first
		// argument is also invalid.
		if (!(reference is object[][]))
		{
			return ErrorValue.Number;
		}
		object[][] table = (object[][])reference;
		if (!(number is double))
		{
			return ErrorValue.Value;
		}
		object[] firstRow = table[0];
		ArrayList values = new ArrayList();
		// Only double items are collected. Each row is read to the width of the first row.
		for (int row = 0; row < table.Length; row++)
		{
			for (int column = 0; column < firstRow.Length; column++)
			{
				object item = table[row][column];
				if (item is double)
				{
					values.Add(item);
				}
			}
		}
		// Sorting ascending makes equal values adjacent, so position finds the first match.
		values.Sort();
		double target = (double)number;
		int position = 0;
		while (position < values.Count && (double)values[position] != target)
		{
			position++;
		}
		if (position >= values.Count)
		{
			return ErrorValue.NotAvailable;
		}
		if (node.Children.Count == 3)
		{
			object order = EvaluateOperand((RecordNode)node.Children[2], cell);
			if (!(order is double))
			{
				return ErrorValue.Value;
			}
			// For ascending order the rank is the first match's index plus one: values 1, 2, 2, 5
			// and target 2 give 2.
			if ((int)ValueConverter3.ToDouble(order) != 0)
			{
				return (double)(position + 1);
			}
		}
		position++;
		// Skips past the last duplicate so that the descending rank counts the values above the
		// target. For 1, 2, 2, 5, position ends at 3 and 4 - 3 + 1 gives 2.
		while (position < values.Count && (double)values[position] == target)
		{
			position++;
		}
		return (double)(values.Count - position + 1);
	}

	/// <summary>
	/// Reads three to six arguments, each converted by ValueConverter.amjs, and returns the first
	/// one that is not a double. It then checks the ranges and calls ComputeDiscountedCashFlow.
	/// </summary>
	private object EvaluateMoments(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		if (count < 3 || count > 6)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 17) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 17) + cell.FormatPosition());
		}
		object periodsValue = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(periodsValue is double))
		{
			return periodsValue;
		}
		double periods = (double)periodsValue;
		double payment = 0d;
		double futureValue = 0d;
		bool futureValueRead = false;
		object paymentValue = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
		if (!(paymentValue is double))
		{
			return paymentValue;
		}
		payment = (double)paymentValue;
		// When the second argument is not negative, the fourth argument is read before the third.
		// An error in it is then returned first, and the flag prevents reading it twice.
		if (payment >= 0d && count > 3)
		{
			object earlyFutureValue = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
			if (!(earlyFutureValue is double))
			{
				return earlyFutureValue;
			}
			futureValue = (double)earlyFutureValue;
			futureValueRead = true;
		}
		double presentValue = 0d;
		object presentValueObject = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
		if (!(presentValueObject is double))
		{
			return presentValueObject;
		}
		presentValue = (double)presentValueObject;
		if (count > 3 && !futureValueRead)
		{
			object futureValueObject = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
			if (!(futureValueObject is double))
			{
				return futureValueObject;
			}
			futureValue = (double)futureValueObject;
		}
		double type = 0d;
		if (count > 4)
		{
			object typeValue = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[4], cell), ApplicationContext.afok().zqz());
			if (!(typeValue is double))
			{
				return typeValue;
			}
			type = (double)typeValue;
			// Any nonzero type becomes 1, so only 0 or 1 is passed on.
			if (type != 0d)
			{
				type = 1d;
			}
		}
		double guess = 0.1;
		if (count > 5)
		{
			object guessValue = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[5], cell), ApplicationContext.afok().zqz());
			if (!(guessValue is double))
			{
				return guessValue;
			}
			guess = (double)guessValue;
			// A zero guess falls back to the 0.1 default.
			if (guess == 0d)
			{
				guess = 0.1;
			}
		}
		// The range checks come after all arguments are read, so an argument error takes
		// precedence over them.
		if (periods == 0d)
		{
			return ErrorValue.Number;
		}
		if (guess <= -1d)
		{
			return ErrorValue.Value;
		}
		return FinancialFunctions.ComputeDiscountedCashFlow(periods, payment, presentValue, futureValue, type, guess);
	}

	/// <summary>
	/// Returns null unless the second child evaluates to an array.
	/// </summary>
	private object BuildMatrix(RecordNode node, Cell4 cell)
	{
		object operand = EvaluateOperand((RecordNode)node.Children[1], cell);
		if (!(operand is Array))
		{
			return null;
		}
		// The second argument is flattened row by row, using the column count of the first row.
		double[][] rows = ValueConverter.amjv(operand, ApplicationContext.afok().zqz());
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		double[] values = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			row = rows[rowIndex];
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				// For three columns, row 1 column 2 lands at index 1 * 3 + 2 = 5.
				values[rowIndex * columnCount + columnIndex] = row[columnIndex];
			}
		}
		double[][] matrix = ValueConverter.amjv(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		object[][] statistics = StatisticsToolkit.BuildStatisticsTable(values, matrix);
		// Builds a seven-row result as wide as the first row of the first argument. Cells that are
		// not set stay null.
		object[][] result = new object[7][];
		int width = matrix[0].Length;
		for (int index = 0; index < 7; index++)
		{
			result[index] = new object[width];
			switch (index)
			{
				case 0:
					result[0][0] = RecordTableEnumerator.b("", 0) + width.ToString() + RecordTableEnumerator.b("", 0);
					break;
				case 1:
					for (int column = 0; column < width; column++)
					{
						result[1][column] = RecordTableEnumerator.b("", 0) + (column + 1).ToString() + RecordTableEnumerator.b("", 0);
					}
					break;
				case 2:
					for (int column = 0; column < width; column++)
					{
						// Row 2 lists the first width entries of statistics row 0 in reverse
						// order.
						result[2][column] = statistics[0][width - column - 1];
					}
					break;
				case 3:
					result[3][0] = RecordTableEnumerator.b("", 0);
					break;
				case 4:
					// Row 4 takes the entry of statistics row 0 just past those width entries.
					result[4][0] = statistics[0][width];
					break;
				case 5:
					result[5][0] = RecordTableEnumerator.b("", 0);
					break;
				case 6:
					result[6][0] = statistics[2][1];
					break;
			}
		}
		return result;
	}
}
