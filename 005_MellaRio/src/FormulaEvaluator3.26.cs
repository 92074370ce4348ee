/*
 * Evaluates spreadsheet function nodes whose operands are arrays, matrices or single values, as
 * part of the partial FormulaEvaluator3 class. Each method evaluates the node's children through
 * EvaluateOperand in the context of the given cell. It then converts the results with
 * ValueConverter helpers and hands the numbers to StatisticsToolkit, ArrayFunctions or
 * ArrayStatistics. A null operand usually yields null, and an ErrorValue is usually passed
 * straight back, so errors travel up through nested formulas unchanged.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Fits the natural log of the y values against x, then exponentiates the first row of the fit
	/// table. Non-array y input yields null.
	/// </summary>
	private object EvaluateMatrixFormula(RecordNode node, Cell4 cell)
	{
		double[][] knownX = null;
		RecordNode child = (RecordNode)node.Children[0];
		object knownYValue = EvaluateOperand(child, cell);
		if (knownYValue == null)
		{
			return null;
		}
		if (!(knownYValue is Array))
		{
			return null;
		}
		// Flattens the y matrix in row-major order using the width of the first row; for example
		// [[2,4],[8,16]] becomes [2,4,8,16].
		double[][] rows = ValueConverter.amjv(knownYValue, ApplicationContext.afok().zqz());
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			row = rows[i];
			for (int j = 0; j < columnCount; j++)
			{
				knownY[i * columnCount + j] = row[j];
			}
		}
		for (int i = 0; i < knownY.Length; i++)
		{
			// Log is undefined at or below zero, so any such y value turns the whole result into a
			// Num error before any fitting is done.
			if (knownY[i] <= 0.0)
			{
				return ErrorValue.Num;
			}
			knownY[i] = Math.Log(knownY[i]);
		}
		if (node.Children.Count > 1)
		{
			child = (RecordNode)node.Children[1];
			knownX = ValueConverter.amjv(EvaluateOperand(child, cell), ApplicationContext.afok().zqz());
		}
		// Without usable x values, x defaults to 1..n, one single-column row per y value; four y
		// values give {1},{2},{3},{4}.
		if (knownX == null || knownX.Length == 0)
		{
			knownX = new double[knownY.Length][];
			for (int i = 0; i < knownY.Length; i++)
			{
				knownX[i] = new double[1];
				knownX[i][0] = i + 1;
			}
		}
		else if (knownX.Length == 1 && knownX[0].Length == knownY.Length)
		{
			knownX = StatisticsToolkit.TransposeMatrix(knownX);
		}
		object[][] table = StatisticsToolkit.BuildStatisticsTable(knownY, knownX);
		// Row 0 holds coefficients fitted in log space, so Math.Exp maps them back to the original
		// scale.
		for (int i = 0; i < table[0].Length; i++)
		{
			table[0][i] = Math.Exp((double)table[0][i]);
		}
		// In rows 2 to 4, the cells from column 2 onward are overwritten with the value from
		// RecordTableEnumerator.b for index 0.
		for (int i = 2; i < 5; i++)
		{
			object[] tableRow = table[i];
			for (int j = 2; j < tableRow.Length; j++)
			{
				tableRow[j] = RecordTableEnumerator.b("", 0);
			}
		}
		return table;
	}

	/// <summary>
	/// The third argument is required. The fourth is optional and picks the four-argument
	/// ArrayFunctions.apan overload.
	/// </summary>
	private object EvaluateNumericArguments3(RecordNode node, Cell4 cell)
	{
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (value == null)
		{
			return null;
		}
		object first = ValueConverter.amju(value, cell, ApplicationContext.afok().zqz(), true);
		if (first is ErrorValue)
		{
			return first;
		}
		double[] firstArray = (double[])first;
		value = EvaluateOperand((RecordNode)node.Children[1], cell);
		if (value == null)
		{
			return null;
		}
		object second = ValueConverter.amju(value, cell, ApplicationContext.afok().zqz(), true);
		if (second is ErrorValue)
		{
			return second;
		}
		double[] secondArray = (double[])second;
		object third = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
		if (third is ErrorValue)
		{
			return third;
		}
		double thirdValue = (double)third;
		if (node.Children.Count <= 3)
		{
			return ArrayFunctions.apan(firstArray, secondArray, thirdValue);
		}
		object fourth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
		if (fourth is ErrorValue)
		{
			return fourth;
		}
		double fourthValue = (double)fourth;
		return ArrayFunctions.apan(firstArray, secondArray, thirdValue, fourthValue);
	}

	private object EvaluateValueArgument(RecordNode node, Cell4 cell)
	{
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		return ValueCoercer.aueq(value);
	}

	/// <summary>
	/// Returns the UTF-16 code of the first character of the operand's text, so "A" gives 65. Null
	/// or empty text gives a Value error.
	/// </summary>
	private object EvaluateCharCode(RecordNode node, Cell4 cell)
	{
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (value == null)
		{
			return ErrorValue.Value;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		string text = value.ToString();
		if (text.Length == 0)
		{
			return ErrorValue.Value;
		}
		return (double)text[0];
	}

	private object EvaluateScalarArgument(RecordNode node, Cell4 cell)
	{
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		return TypeConverter.bbay(value);
	}

	/// <summary>
	/// Two samples are followed by a tails count and a type code. Casting to int truncates, so 2.9
	/// counts as 2. Tails must be 1 or 2 and type 1 to 3, otherwise the result is a Num error.
	/// </summary>
	private object EvaluateStatisticsFormula(RecordNode node, Cell4 cell)
	{
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (value == null)
		{
			return null;
		}
		value = ValueConverter.amju(value, cell, ApplicationContext.afok().zqz(), true);
		if (value is ErrorValue)
		{
			return value;
		}
		double[] firstSample = (double[])value;
		value = EvaluateOperand((RecordNode)node.Children[1], cell);
		if (value == null)
		{
			return null;
		}
		value = ValueConverter.amju(value, cell, ApplicationContext.afok().zqz(), true);
		if (value is ErrorValue)
		{
			return value;
		}
		double[] secondSample = (double[])value;
		object tailsValue = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
		if (tailsValue is ErrorValue)
		{
			return tailsValue;
		}
		int tails = (int)ValueConverter3.ToDouble(tailsValue);
		if (tails != 1 && tails != 2)
		{
			return ErrorValue.Num;
		}
		object typeValue = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
		if (typeValue is ErrorValue)
		{
			return typeValue;
		}
		int type = (int)ValueConverter3.ToDouble(typeValue);
		switch (type)
		{
		case 1:
		case 2:
		case 3:
			return ArrayStatistics.bbax(firstSample, secondSample, tails, type);
		default:
			return ErrorValue.Num;
		}
	}

	/// <summary>
	/// Converts the first argumentCount children to double matrices, stopping at the first error.
	/// It then picks an operation by comparing node.Name with strings from RecordTableEnumerator.b.
	/// </summary>
	private object EvaluateArgumentList(RecordNode node, Cell4 cell, int argumentCount)
	{
		object[] arguments = new object[argumentCount];
		for (int i = 0; i < argumentCount; i++)
		{
			RecordNode child = (RecordNode)node.Children[i];
			object value = EvaluateOperand(child, cell);
			value = ValueConverter.amjw(value, ApplicationContext.afok().zqz());
			if (value is ErrorValue)
			{
				return value;
			}
			arguments[i] = value;
		}
		double[][] first = (double[][])arguments[0];
		double[][] second = null;
		if (argumentCount > 1)
		{
			second = (double[][])arguments[1];
		}
		string name = node.Name;
		if (name == null)
		{
			return null;
		}
		if (name == RecordTableEnumerator.b("", 2))
		{
			return ArrayFunctions.apan(first, second);
		}
		if (name == RecordTableEnumerator.b("", 2))
		{
			if (first == null)
			{
				return null;
			}
			// Only a square matrix gets a determinant; any other shape returns a Value error.
			if (first.Length == first[0].Length)
			{
				return StatisticsToolkit.ComputeDeterminant(first);
			}
			return ErrorValue.Value;
		}
		if (name == RecordTableEnumerator.b("", 2))
		{
			return ValueConverter.amju(StatisticsToolkit.InvertMatrix(first));
		}
		if (name == RecordTableEnumerator.b("", 2))
		{
			// Multiplication needs the first matrix's column count to equal the second's row
			// count, so a 2x3 times 3x1 goes ahead.
			if (first[0].Length == second.Length)
			{
				return ValueConverter.amju(StatisticsToolkit.MultiplyMatrices(first, second));
			}
			return ErrorValue.Value;
		}
		return null;
	}

	/// <summary>
	/// Fits y against x and returns either the full statistics table or just its first row laid out
	/// as a column.
	/// </summary>
	private object EvaluateTableFormula(RecordNode node, Cell4 cell)
	{
		double[][] knownX = null;
		RecordNode child = (RecordNode)node.Children[0];
		object knownYValue = EvaluateOperand(child, cell);
		if (knownYValue == null)
		{
			return null;
		}
		if (knownYValue is ErrorValue)
		{
			return knownYValue;
		}
		if (!(knownYValue is Array))
		{
			return null;
		}
		double[][] rows = ValueConverter.amjv(knownYValue, ApplicationContext.afok().zqz());
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			row = rows[i];
			for (int j = 0; j < columnCount; j++)
			{
				knownY[i * columnCount + j] = row[j];
			}
		}
		object knownXValue = null;
		if (node.Children.Count > 1)
		{
			child = (RecordNode)node.Children[1];
			knownXValue = EvaluateOperand(child, cell);
			if (knownXValue is ErrorValue)
			{
				return knownXValue;
			}
		}
		bool statistics = false;
		// The fourth child, when present, asks for the full statistics. Only a real bool is
		// honoured; any other value leaves it false.
		if (node.Children.Count > 3)
		{
			child = (RecordNode)node.Children[3];
			object statisticsValue = EvaluateOperand(child, cell);
			if (statisticsValue is bool)
			{
				statistics = (bool)statisticsValue;
			}
		}
		if (knownXValue != null)
		{
			knownX = ValueConverter.amjv(knownXValue, ApplicationContext.afok().zqz());
		}
		if (knownX == null || knownX.Length == 0)
		{
			knownX = new double[knownY.Length][];
			for (int i = 0; i < knownY.Length; i++)
			{
				knownX[i] = new double[1];
				knownX[i][0] = i + 1;
			}
		}
		else if (knownX.Length != knownY.Length)
		{
			if (knownX[0].Length != knownY.Length)
			{
				return ErrorValue.Ref;
			}
			knownX = StatisticsToolkit.TransposeMatrix(knownX);
		}
		object[][] table = StatisticsToolkit.BuildStatisticsTable(knownY, knownX);
		// The full table is returned for a null cell, a cell with the style flag, or when
		// statistics were requested. Otherwise only the first row is kept, each entry becoming a
		// one-element row.
		if (cell == null || cell.HasStyleFlag() || statistics)
		{
			for (int i = 2; i < 5; i++)
			{
				object[] tableRow = table[i];
				for (int j = 2; j < tableRow.Length; j++)
				{
					tableRow[j] = RecordTableEnumerator.b("", 0);
				}
			}
			return table;
		}
		object[] firstRow = table[0];
		table = new object[firstRow.Length][];
		for (int i = 0; i < firstRow.Length; i++)
		{
			object[] column = new object[1];
			column[0] = firstRow[i];
			table[i] = column;
		}
		return table;
	}

	/// <summary>
	/// Non-array values pass through unchanged. A double matrix is transposed numerically, and any
	/// other array is treated as an object table.
	/// </summary>
	private object EvaluateArrayArgument(RecordNode node, Cell4 cell)
	{
		RecordNode child = (RecordNode)node.Children[0];
		object value = EvaluateOperand(child, cell);
		if (!(value is Array))
		{
			return value;
		}
		if (value is double[][])
		{
			return StatisticsToolkit.TransposeMatrix((double[][])value);
		}
		return StatisticsToolkit.TransposeObjectTable((object[][])value);
	}
}
