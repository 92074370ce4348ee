/*
 * Evaluates parsed spreadsheet function calls on a shared partial class: two regression routines,
 * two array-and-number routines, a character-code lookup, matrix operations and a transpose. Each
 * method gets its arguments by passing each argument expression and the same context through ឫ,
 * then converts the result with bbc helpers. A bfh result met along the way is returned at once,
 * so later arguments are not evaluated. The numeric work is done by ata, sprᲡ and sprᴻ, and the
 * methods here check shapes and reshape the results.
 */
using System;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮧ
{
	private object EvaluateExponentialRegression(wn expression, abl context)
	{
		double[][] knownX = null;
		wn argument = (wn)expression.ᜃ()[0];
		object value = ឫ(argument, context);
		if (value == null)
		{
			return null;
		}
		if (!(value is Array))
		{
			return null;
		}
		// Every row is copied into knownY using the length of rows[0], so every row must be at
		// least that long. For a 2x3 input, row 1 column 2 lands at index 1*3+2 = 5.
		double[][] rows = bbc.ᜅ(value, mpu.ᜧ().mdd());
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			row = rows[rowIndex];
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
			}
		}
		// Any value at or below zero stops with bfh.ᜅ because Math.Log needs positive input. The
		// remaining values are replaced in place by their logarithms.
		for (int index = 0; index < knownY.Length; index++)
		{
			if (knownY[index] <= 0d)
			{
				return bfh.ᜅ;
			}
			knownY[index] = Math.Log(knownY[index]);
		}
		if (expression.ᜃ().Count > 1)
		{
			argument = (wn)expression.ᜃ()[1];
			knownX = bbc.ᜅ(ឫ(argument, context), mpu.ᜧ().mdd());
		}
		// With no usable second argument, x defaults to 1..n, one value per row. For four y values
		// that is {1},{2},{3},{4}.
		if (knownX == null || knownX.Length == 0)
		{
			knownX = new double[knownY.Length][];
			for (int index = 0; index < knownY.Length; index++)
			{
				knownX[index] = new double[1];
				knownX[index][0] = index + 1;
			}
		}
		else if (knownX.Length == 1 && knownX[0].Length == knownY.Length)
		{
			knownX = ata.ᜂ(knownX);
		}
		object[][] result = ata.ᜁ(knownY, knownX);
		// knownY holds logarithms, so row 0 of the result is passed back through Math.Exp.
		for (int index = 0; index < result[0].Length; index++)
		{
			result[0][index] = Math.Exp((double)result[0][index]);
		}
		// Rows 2 to 4 keep only their first two columns. Every later cell is overwritten with a
		// fixed string.
		for (int rowIndex = 2; rowIndex < 5; rowIndex++)
		{
			object[] resultRow = result[rowIndex];
			for (int columnIndex = 2; columnIndex < resultRow.Length; columnIndex++)
			{
				resultRow[columnIndex] = RecordTableEnumerator.b("", 14);
			}
		}
		return result;
	}

	private object EvaluateArraysWithNumbers(wn expression, abl context)
	{
		object value = ឫ((wn)expression.ᜃ()[0], context);
		if (value == null)
		{
			return null;
		}
		// The last argument, true, is passed to bbc.ᜀ for both array arguments.
		object firstValue = bbc.ᜀ(value, context, mpu.ᜧ().mdd(), true);
		if (firstValue is bfh)
		{
			return firstValue;
		}
		double[] first = (double[])firstValue;
		value = ឫ((wn)expression.ᜃ()[1], context);
		if (value == null)
		{
			return null;
		}
		object secondValue = bbc.ᜀ(value, context, mpu.ᜧ().mdd(), true);
		if (secondValue is bfh)
		{
			return secondValue;
		}
		double[] second = (double[])secondValue;
		object thirdValue = bbc.ᜁ(ឫ((wn)expression.ᜃ()[2], context), mpu.ᜧ().mdd());
		if (thirdValue is bfh)
		{
			return thirdValue;
		}
		double third = (double)thirdValue;
		// With three arguments the three-parameter sprᲡ.ᜀ overload is used. A fourth argument is
		// converted the same way as the third and passed on.
		if (expression.ᜃ().Count <= 3)
		{
			return sprᲡ.ᜀ(first, second, third);
		}
		object fourthValue = bbc.ᜁ(ឫ((wn)expression.ᜃ()[3], context), mpu.ᜧ().mdd());
		if (fourthValue is bfh)
		{
			return fourthValue;
		}
		double fourth = (double)fourthValue;
		return sprᲡ.ᜀ(first, second, third, fourth);
	}

	private object ApplyFirstUnaryFunction(wn expression, abl context)
	{
		// There is no null or bfh check here, so the evaluated value goes to bnu.ᜀ as it is.
		object value = ឫ((wn)expression.ᜃ()[0], context);
		return bnu.ᜀ(value);
	}

	private object EvaluateCharacterCode(wn expression, abl context)
	{
		object value = ឫ((wn)expression.ᜃ()[0], context);
		if (value == null)
		{
			return bfh.ᜈ;
		}
		if (value is bfh)
		{
			return value;
		}
		// Returns the UTF-16 code of the first character as a double, so "A" gives 65. A null
		// value or an empty string gives bfh.ᜈ.
		string text = value.ToString();
		if (text.Length == 0)
		{
			return bfh.ᜈ;
		}
		return (double)text[0];
	}

	private object ApplySecondUnaryFunction(wn expression, abl context)
	{
		object value = ឫ((wn)expression.ᜃ()[0], context);
		return bwi.ᜀ(value);
	}

	private object EvaluateTTest(wn expression, abl context)
	{
		object value = ឫ((wn)expression.ᜃ()[0], context);
		if (value == null)
		{
			return null;
		}
		value = bbc.ᜀ(value, context, mpu.ᜧ().mdd(), true);
		if (value is bfh)
		{
			return value;
		}
		double[] first = (double[])value;
		value = ឫ((wn)expression.ᜃ()[1], context);
		if (value == null)
		{
			return null;
		}
		value = bbc.ᜀ(value, context, mpu.ᜧ().mdd(), true);
		if (value is bfh)
		{
			return value;
		}
		double[] second = (double[])value;
		object tailsValue = bbc.ᜁ(ឫ((wn)expression.ᜃ()[2], context), mpu.ᜧ().mdd());
		if (tailsValue is bfh)
		{
			return tailsValue;
		}
		int tails = (int)hp.ᜃ(tailsValue);
		// Only 1 or 2 tails and types 1 to 3 are passed to sprᴻ.ᜀ. Any other value gives bfh.ᜅ.
		if (tails != 1 && tails != 2)
		{
			return bfh.ᜅ;
		}
		object typeValue = bbc.ᜁ(ឫ((wn)expression.ᜃ()[3], context), mpu.ᜧ().mdd());
		if (typeValue is bfh)
		{
			return typeValue;
		}
		int type = (int)hp.ᜃ(typeValue);
		switch (type)
		{
			case 1:
			case 2:
			case 3:
				return sprᴻ.ᜀ(first, second, tails, type);
			default:
				return bfh.ᜅ;
		}
	}

	private object EvaluateMatrixFunction(wn expression, abl context, int argumentCount)
	{
		object[] arguments = new object[argumentCount];
		// Arguments are evaluated in order, and evaluation stops at the first one that converts to
		// bfh.
		for (int index = 0; index < argumentCount; index++)
		{
			wn argument = (wn)expression.ᜃ()[index];
			object value = ឫ(argument, context);
			value = bbc.ᜄ(value, mpu.ᜧ().mdd());
			if (value is bfh)
			{
				return value;
			}
			arguments[index] = value;
		}
		double[][] first = (double[][])arguments[0];
		double[][] second = null;
		// second stays null for a one-argument call.
		if (argumentCount > 1)
		{
			second = (double[][])arguments[1];
		}
		string name = expression.ᜀ();
		if (name == null)
		{
			return null;
		}
		if (name == RecordTableEnumerator.b("", 9))
		{
			return sprᲡ.ᜀ(first, second);
		}
		if (name == RecordTableEnumerator.b("", 9))
		{
			if (first == null)
			{
				return null;
			}
			// Only a square matrix goes on to ata.ᜀ, and any other shape gives bfh.ᜈ.
			if (first.Length == first[0].Length)
			{
				return ata.ᜀ(first);
			}
			return bfh.ᜈ;
		}
		if (name == RecordTableEnumerator.b("", 9))
		{
			return bbc.ᜀ(ata.ᜃ(first));
		}
		if (name == RecordTableEnumerator.b("", 9))
		{
			// The column count of first must equal the row count of second. For example, 2x3 with
			// 3x4 passes, and 2x3 with 2x3 gives bfh.ᜈ.
			if (first[0].Length == second.Length)
			{
				return bbc.ᜀ(ata.ᜀ(first, second));
			}
			return bfh.ᜈ;
		}
		return null;
	}

	private object EvaluateLinearRegression(wn expression, abl context)
	{
		double[][] knownX = null;
		wn argument = (wn)expression.ᜃ()[0];
		object value = ឫ(argument, context);
		if (value == null)
		{
			return null;
		}
		if (value is bfh)
		{
			return value;
		}
		if (!(value is Array))
		{
			return null;
		}
		double[][] rows = bbc.ᜅ(value, mpu.ᜧ().mdd());
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			row = rows[rowIndex];
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
			}
		}
		object knownXValue = null;
		if (expression.ᜃ().Count > 1)
		{
			argument = (wn)expression.ᜃ()[1];
			knownXValue = ឫ(argument, context);
			if (knownXValue is bfh)
			{
				return knownXValue;
			}
		}
		bool statistics = false;
		// The fourth argument sets statistics only when it evaluates to a bool. Anything else
		// leaves it false.
		if (expression.ᜃ().Count > 3)
		{
			argument = (wn)expression.ᜃ()[3];
			object statisticsValue = ឫ(argument, context);
			if (statisticsValue is bool)
			{
				statistics = (bool)statisticsValue;
			}
		}
		if (knownXValue != null)
		{
			knownX = bbc.ᜅ(knownXValue, mpu.ᜧ().mdd());
		}
		if (knownX == null || knownX.Length == 0)
		{
			knownX = new double[knownY.Length][];
			for (int index = 0; index < knownY.Length; index++)
			{
				knownX[index] = new double[1];
				knownX[index][0] = index + 1;
			}
		}
		else if (knownX.Length != knownY.Length)
		{
			if (knownX[0].Length != knownY.Length)
			{
				return bfh.ᜆ;
			}
			knownX = ata.ᜂ(knownX);
		}
		object[][] result = ata.ᜁ(knownY, knownX);
		// The full table is returned when there is no context, when context.kdi() is true or when
		// statistics is set. In that case rows 2 to 4 from column 2 onward are overwritten with a
		// fixed string.
		if (context == null || context.kdi() || statistics)
		{
			for (int rowIndex = 2; rowIndex < 5; rowIndex++)
			{
				object[] resultRow = result[rowIndex];
				for (int columnIndex = 2; columnIndex < resultRow.Length; columnIndex++)
				{
					resultRow[columnIndex] = RecordTableEnumerator.b("", 16);
				}
			}
			return result;
		}
		// Otherwise only row 0 is returned, turned into a column. Coefficients [a, b, c] become
		// {{a},{b},{c}}.
		object[] coefficients = result[0];
		result = new object[coefficients.Length][];
		for (int index = 0; index < coefficients.Length; index++)
		{
			result[index] = new object[] { coefficients[index] };
		}
		return result;
	}

	private object EvaluateTranspose(wn expression, abl context)
	{
		wn argument = (wn)expression.ᜃ()[0];
		object value = ឫ(argument, context);
		// A non-array value, including null, is returned unchanged. A double[][] goes to ata.ᜂ,
		// and any other array is cast to object[][] for ata.ᜀ.
		if (!(value is Array))
		{
			return value;
		}
		if (!(value is double[][]))
		{
			return ata.ᜀ((object[][])value);
		}
		return ata.ᜂ((double[][])value);
	}
}
