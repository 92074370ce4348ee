/*
 * Implements spreadsheet-style formula functions that each take the raw argument text of one call
 * and return the result as a string. Most of them split that text with SplitArguments2, clean each
 * piece with NormalizeToken and parse numbers with double.TryParse under NumberStyles.Any and the
 * current culture. A wrong argument count returns an entry of aiek, and a number that fails to
 * parse usually returns "0". Where an argument is out of range, EmptyAsZero chooses between the
 * aiek entry at aiex and a fixed string.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator5 : IDisposable
{
	/// <summary>
	/// Rounds the first argument away from zero to a multiple of the second. For 7 and 3,
	/// Floor(7/3)*3 = 6, and the loop lifts it to 9; for -7 and -3 it starts at -6 and steps down
	/// to -9. An exact multiple such as 6 and 3 stays 6. Zero returns "0" before the sign check,
	/// and mixed signs are rejected because the loop would otherwise move away from the target and
	/// never stop.
	/// </summary>
	public string RoundToStep(string A_0)
	{
		string[] array = SplitArguments2(A_0);
		int count = array.GetLength(0);
		if (count != 2)
		{
			return aiek[DefaultIndex];
		}
		double result = 0.0;
		double number;
		double step;
		if (!double.TryParse(NormalizeToken(array[0]), NumberStyles.Any, null, out number))
		{
			return result.ToString();
		}
		if (!double.TryParse(NormalizeToken(array[1]), NumberStyles.Any, null, out step))
		{
			return result.ToString();
		}
		if (number == 0.0)
		{
			return result.ToString();
		}
		if (number * step <= 0.0)
		{
			if (!EmptyAsZero)
			{
				return aiek[aiex];
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ロцЫ⎟㪡㦣㔥㦧", 2);
		}
		result = Math.Floor(number / step) * step;
		if (step > 0.0)
		{
			while (result < number)
			{
				result += step;
			}
		}
		else
		{
			while (result > number)
			{
				result += step;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Accepts only codes from 1 to 255 and casts the code straight to a char, so 65 yields "A".
	/// Zero, negatives, 256 and above and non-integers all return the same fixed string.
	/// </summary>
	public string ParseCharCode(string A_0)
	{
		string text = NormalizeToken(A_0);
		int result;
		if (!int.TryParse(text, out result) || result <= 0 || result >= 256)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ロцЫ⎟㪨㤪", 15);
		}
		char value = (char)result;
		return value.ToString();
	}

	/// <summary>
	/// Returns the complement of CumulativeProbability for the given value and second argument. A
	/// second argument below 1 is rejected before the helper is called.
	/// </summary>
	public string ComputeRelativeDifference(string A_0)
	{
		string[] array = SplitArguments2(A_0);
		int count = array.GetLength(0);
		if (count != 2)
		{
			return aiek[DefaultIndex];
		}
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			array[i] = NormalizeToken(array[i]);
		}
		double value;
		double degrees;
		if (!double.TryParse(array[0], NumberStyles.Any, null, out value))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out degrees))
		{
			return result.ToString();
		}
		if (degrees < 1.0)
		{
			if (!EmptyAsZero)
			{
				return aiek[aiex];
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ロцЫ⎟ᮉ㤪", 6);
		}
		result = 1.0 - CumulativeProbability(value, degrees);
		return result.ToString();
	}

	/// <summary>
	/// Parses two numbers and returns whatever ComputeSimilarityScore gives for them. Either one
	/// failing to parse yields "0".
	/// </summary>
	public string ComputeSimilarity(string A_0)
	{
		string[] array = SplitArguments2(A_0);
		int count = array.GetLength(0);
		if (count != 2)
		{
			return aiek[DefaultIndex];
		}
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			array[i] = NormalizeToken(array[i]);
		}
		double first;
		double second;
		if (!double.TryParse(array[0], NumberStyles.Any, null, out first))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out second))
		{
			return result.ToString();
		}
		result = ComputeSimilarityScore(first, second);
		return result.ToString();
	}

	/// <summary>
	/// The first argument must contain ':' when EmptyAsZero is set. The two lists must be non-empty
	/// and equal in length. The sum adds (actual - expected)^2 / expected for each pair, so [3,5]
	/// against [4,4] gives 0.25 + 0.25 = 0.5. An expected value of 0 turns the sum into infinity or
	/// NaN. The constant 0.99555 is passed as the second argument of CumulativeProbability.
	/// </summary>
	public string ComputeChiSquare(string A_0)
	{
		string[] array = SplitArguments2(A_0);
		int count = array.GetLength(0);
		if (count != 2)
		{
			return aiek[DefaultIndex];
		}
		string text = array[0];
		if (text.IndexOf(':') <= -1 && EmptyAsZero)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ロц⎑㮧ज⎑", 6);
		}
		double level = 0.99555;
		double[] actual = ParseNumericList(array[0]);
		double[] expected = ParseNumericList(array[1]);
		int length = expected.GetLength(0);
		if (length <= 0)
		{
			return aiek[DefaultIndex];
		}
		if (length != actual.GetLength(0))
		{
			return aiek[DefaultIndex];
		}
		double sum = 0.0;
		for (int i = 0; i < length; i++)
		{
			double difference = actual[i] - expected[i];
			sum += difference * difference / expected[i];
		}
		double result = 1.0 - CumulativeProbability(sum, level);
		return result.ToString();
	}

	/// <summary>
	/// The first argument is a 1-based index into the arguments that follow it, so "2,a,b,c"
	/// returns the normalized "b". Index 0, or one past the last argument, returns a fixed string.
	/// </summary>
	public string ExtractSegment(string A_0)
	{
		string[] item = SplitArguments2(A_0);
		if (item.Length < 2)
		{
			return aiek[DefaultIndex];
		}
		string text = NormalizeToken(item[0]);
		int index;
		if (!int.TryParse(text, out index) || index > item.Length - 1 || index < 1)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ロⅹ‱ᩕ⎘", 19);
		}
		return NormalizeToken(item[index]);
	}

	/// <summary>
	/// With no text, the column number comes from CurrentKey instead of from the argument.
	/// </summary>
	public string ParseIntegerValue(string A_0)
	{
		if (A_0 == null || A_0.Length == 0)
		{
			int result = ColumnLetterToNumber(CurrentKey);
			return result.ToString();
		}
		int result2 = ColumnLetterToNumber(A_0);
		return result2.ToString();
	}

	/// <summary>
	/// Both numbers are truncated after adding 0.1, so 4.95 becomes 5 but 4.8 becomes 4. The case
	/// where the first is smaller than the second is rejected only when EmptyAsZero is set;
	/// otherwise both are still passed to ComputeProductRatio.
	/// </summary>
	public string ComputeGridCell(string A_0)
	{
		string[] array = SplitArguments2(A_0);
		int count = array.GetLength(0);
		if (count != 2)
		{
			return aiek[MatrixResultIndex];
		}
		double result = 0.0;
		double first;
		double second;
		if (!double.TryParse(NormalizeToken(array[0]), NumberStyles.Any, null, out first))
		{
			return aiek[aiex];
		}
		if (!double.TryParse(NormalizeToken(array[1]), NumberStyles.Any, null, out second))
		{
			return aiek[aiex];
		}
		int chosen = (int)(second + 0.1);
		int total = (int)(first + 0.1);
		if (total < chosen && EmptyAsZero)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ロ❯޲⎘", 9);
		}
		result = ComputeProductRatio(chosen, total);
		return result.ToString();
	}

	/// <summary>
	/// Builds one quoted string. The builder starts with QuoteText, and before each piece is
	/// appended its trailing quote is dropped and the piece's leading quote is skipped. Quoted "ab"
	/// and "cd" therefore merge into "abcd" with one pair of quotes. The builder never drops below
	/// one character, so the final index check is safe as long as QuoteText is not empty.
	/// </summary>
	public string JoinDelimitedValues(string A_0)
	{
		string text = "";
		StringBuilder stringBuilder = new StringBuilder(QuoteText);
		string[] array;
		if (IsMarkerBalanced(A_0))
		{
			array = SplitArguments(A_0);
		}
		else
		{
			array = SplitArguments2(A_0);
		}
		foreach (string item in array)
		{
			string value = item;
			if (item.Length == 0 || item[0] != QuoteText[0])
			{
				value = NormalizeToken(item);
			}
			if (stringBuilder.Length > 1 && stringBuilder[stringBuilder.Length - 1] == QuoteText[0])
			{
				stringBuilder.Length -= 1;
			}
			if (value.Length > 0 && value[0] == QuoteText[0])
			{
				stringBuilder.Append(value.Substring(1));
			}
			else
			{
				stringBuilder.Append(value);
			}
		}
		if (stringBuilder[stringBuilder.Length - 1] != QuoteText[0])
		{
			stringBuilder.Append(QuoteText);
		}
		text = stringBuilder.ToString();
		// Any result that contains this marker string is replaced as a whole by a fixed string.
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㩱", 7)) > -1)
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
		}
		if (!EmptyAsZero)
		{
			return text;
		}
		// The substring starts after the first quote and runs LastIndexOf - 1 characters, which
		// removes both enclosing quotes when the text starts with a quote.
		return text.Substring(text.IndexOf(QuoteText) + 1, text.LastIndexOf(QuoteText) - 1);
	}

	/// <summary>
	/// 1 - alpha + alpha/2 equals 1 - alpha/2, so alpha 0.05 asks for the quantile at 0.975.
	/// UseInverseNormal decides whether InverseNormalCdf or SolveInverseIntegral, called with 0 and
	/// 1, supplies that quantile. The quantile is then scaled by deviation / sqrt(size).
	/// </summary>
	public string ComputeStandardScore(string A_0)
	{
		string[] array = SplitArguments2(A_0);
		int count = array.GetLength(0);
		if (count != 3)
		{
			return aiek[DefaultIndex];
		}
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			array[i] = NormalizeToken(array[i]);
		}
		double alpha;
		double deviation;
		double size;
		if (!double.TryParse(array[0], NumberStyles.Any, null, out alpha))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out deviation))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[2], NumberStyles.Any, null, out size))
		{
			return result.ToString();
		}
		if (UseInverseNormal())
		{
			result = InverseNormalCdf(1.0 - alpha + alpha / 2.0);
		}
		else
		{
			result = SolveInverseIntegral(1.0 - alpha + alpha / 2.0, 0.0, 1.0);
		}
		result = result * deviation / Math.Sqrt(size);
		return result.ToString();
	}

	/// <summary>
	/// Uses two passes: the first finds both means, the second accumulates the covariance and both
	/// sums of squared deviations. A list whose values are all equal makes the denominator zero,
	/// which gives NaN or infinity.
	/// </summary>
	public string ComputePearsonCorrelation(string A_0)
	{
		string[] array = SplitArguments2(A_0);
		int count = array.GetLength(0);
		if (count != 2)
		{
			return aiek[DefaultIndex];
		}
		double[] first = ParseNumericList(array[0]);
		double[] second = ParseNumericList(array[1]);
		int length = second.GetLength(0);
		if (length <= 0)
		{
			return aiek[DefaultIndex];
		}
		if (length != first.GetLength(0))
		{
			return aiek[DefaultIndex];
		}
		double meanSecond = 0.0;
		double meanFirst = 0.0;
		for (int i = 0; i < length; i++)
		{
			meanSecond += second[i];
			meanFirst += first[i];
		}
		meanSecond /= length;
		meanFirst /= length;
		double covariance = 0.0;
		double varianceSecond = 0.0;
		double varianceFirst = 0.0;
		for (int j = 0; j < length; j++)
		{
			double deltaSecond = second[j] - meanSecond;
			double deltaFirst = first[j] - meanFirst;
			covariance += deltaSecond * deltaFirst;
			varianceSecond += deltaSecond * deltaSecond;
			varianceFirst += deltaFirst * deltaFirst;
		}
		double result = covariance / Math.Sqrt(varianceSecond * varianceFirst);
		return result.ToString();
	}

	/// <summary>
	/// ApplyFunction receives Math.Cos as a delegate, and its result is turned into a string.
	/// </summary>
	public string ComputeCosineValues(string A_0)
	{
		return ApplyFunction(A_0, new FormulaEvaluator5.DoubleFunction(Math.Cos)).ToString();
	}

	public string ComputeHyperbolicCosineValues(string A_0)
	{
		return ApplyFunction(A_0, new FormulaEvaluator5.DoubleFunction(Math.Cosh)).ToString();
	}

	/// <summary>
	/// Counts the arguments, and the cells of any range, that normalize to a number; it does not
	/// add them up. PrepareArguments may rewrite the text first, since it takes it by ref.
	/// </summary>
	public string SumParsedValues(string A_0)
	{
		int num = 0;
		PrepareArguments(ref A_0);
		string[] array = SplitArguments2(A_0);
		double result;
		foreach (string argument in array)
		{
			string text;
			if (argument.IndexOf(':') <= -1)
			{
				try
				{
					text = NormalizeToken(argument);
				}
				catch (Exception ex)
				{
					// When aigo is set and an error is pending, that error is rethrown. Otherwise
					// the exception message becomes the function's result.
					if (aigo && GetPendingError() != null)
					{
						throw GetPendingError();
					}
					return ex.Message;
				}
				if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out result))
				{
					num++;
				}
			}
			else
			{
				// An argument containing ':' is treated as a range and expanded into its cell
				// references, each of which is counted separately.
				string[] cells = ExpandCellRange(argument);
				foreach (string cell in cells)
				{
					try
					{
						text = NormalizeToken(cell);
					}
					catch (Exception ex2)
					{
						if (aigo && GetPendingError() != null)
						{
							throw GetPendingError();
						}
						return ex2.Message;
					}
					if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out result))
					{
						num++;
					}
				}
			}
		}
		return num.ToString();
	}
}
