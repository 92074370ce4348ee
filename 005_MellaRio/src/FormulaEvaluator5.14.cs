/*
 * Date, statistical and financial spreadsheet functions, plus helpers for scanning formula text
 * and integrating densities. Each Evaluate method splits its argument text with SplitArguments2,
 * cleans tokens with NormalizeToken, and returns a string. Wrong argument counts return
 * aiek[DefaultIndex]. Unparsable values return a zero string, aiek[aiex] or
 * RecordTableEnumerator.b, depending on the method. Serial day numbers convert through
 * ToSerialDate and ToSerialNumber.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
	public string EvaluateWeekday(string content)
	{
		string[] array = SplitArguments2(content);
		int num = array.GetLength(0);
		if (num != 1 && num != 2)
		{
			return aiek[DefaultIndex];
		}
		double num2 = 1.0;
		double value = 0.0;
		if (!double.TryParse(NormalizeToken(array[0]), NumberStyles.Any, null, out var num3))
		{
			return value.ToString();
		}
		if (num != 1 && !double.TryParse(NormalizeToken(array[1]), NumberStyles.Any, null, out num2))
		{
			return value.ToString();
		}
		// The serial is truncated to a whole day before conversion.
		DateTime date = ToSerialDate((int)num3);
		value = (int)date.DayOfWeek;
		// With type 1, Sunday..Saturday become 1..7. Any other type makes Sunday 7, so
		// Monday..Sunday are 1..7. Type 3 then shifts this to 0..6.
		if (num2 == 1.0)
		{
			value += 1.0;
		}
		else
		{
			if (value == 0.0)
			{
				value = 7.0;
			}
			if (num2 == 3.0)
			{
				value -= 1.0;
			}
		}
		return value.ToString();
	}

	public string EvaluateWeibull(string content)
	{
		string[] array = SplitArguments2(content);
		int num = array.GetLength(0);
		if (num != 4 && num != 3)
		{
			return aiek[DefaultIndex];
		}
		double num3 = 0.0;
		double num2 = 0.0;
		for (int num4 = 0; num4 < num; num4++)
		{
			array[num4] = NormalizeToken(array[num4]);
		}
		if (!double.TryParse(array[0], NumberStyles.Any, null, out var num5))
		{
			return num2.ToString();
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out var num6))
		{
			return num2.ToString();
		}
		if (!double.TryParse(array[2], NumberStyles.Any, null, out var num7))
		{
			return num2.ToString();
		}
		// With only three arguments the density branch is used. With four, only an exact match
		// with TrueText selects the cumulative form.
		if (num != 3)
		{
			num3 = (array[3] == TrueText) ? 1.0 : 0.0;
		}
		if (num3 != 0.0)
		{
			// Arguments are x (num5), shape num6 and scale num7. For x=1, shape 2, scale 1 this
			// gives 1 - e^-1 ≈ 0.632.
			num2 = 1.0 - Math.Exp(0.0 - Math.Pow(num5 / num7, num6));
		}
		else
		{
			num2 = num6 / Math.Pow(num7, num6) * Math.Pow(num5, num6 - 1.0) * Math.Exp(0.0 - Math.Pow(num5 / num7, num6));
		}
		return num2.ToString();
	}

	public string EvaluateXirr(string content)
	{
		string[] array = SplitArguments2(content);
		int num = array.GetLength(0);
		if (num != 2 && num != 3)
		{
			return aiek[DefaultIndex];
		}
		double valueB = 0.1;
		string text = array[0];
		if (num == 3)
		{
			double.TryParse(NormalizeToken(array[2]), NumberStyles.Any, null, out valueB);
		}
		string[] values = ExpandCellRange(text);
		num = values.GetLength(0);
		double[] array2 = new double[num];
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		foreach (string text2 in values)
		{
			// A value that fails to parse keeps slot zero and counts as neither sign.
			if (double.TryParse(NormalizeToken(text2), NumberStyles.Any, null, out var num5))
			{
				array2[num2] = num5;
			}
			if (num5 < 0.0)
			{
				num4++;
			}
			else if (num5 > 0.0)
			{
				num3++;
			}
			num2++;
		}
		// At least one positive and one negative flow are needed for a rate to exist.
		if (num3 == 0 || num4 == 0)
		{
			return RecordTableEnumerator.b("", 6);
		}
		string[] dates = ExpandCellRange(array[1]);
		if (dates.GetLength(0) != num)
		{
			return RecordTableEnumerator.b("", 6);
		}
		int[] array3 = new int[num];
		num2 = 0;
		foreach (string text3 in dates)
		{
			string text4 = NormalizeToken(text3);
			if (int.TryParse(text4, out var num6))
			{
				array3[num2] = num6;
			}
			else if (DateTime.TryParse(text4, out var result))
			{
				array3[num2] = (int)ToSerialNumber(result);
			}
			else
			{
				return RecordTableEnumerator.b("", 6);
			}
			// The first date is the baseline; any earlier date rejects the input.
			if (array3[num2] < array3[0])
			{
				return RecordTableEnumerator.b("", 6);
			}
			num2++;
		}
		// Newton's method on the net present value. num8 is the NPV and num9 its derivative with
		// respect to the rate. The loop stops when a step is below 1e-6 and gives up after 100
		// steps.
		int num7 = 0;
		while (num7 < 100)
		{
			double num8 = 0.0;
			double num9 = 0.0;
			double num10 = valueB + 1.0;
			for (int j = 0; j < num; j++)
			{
				// Exponent is minus the years since the first date, so flows are discounted by
				// (1+rate)^(-years).
				double num12 = (array3[0] - array3[j]) / 365.0;
				double num13 = Math.Pow(num10, num12);
				num8 += array2[j] * num13;
				num9 += array2[j] * num12 * num13 / num10;
			}
			double num11 = num8 / num9;
			valueB -= num11;
			if (Math.Abs(num11) < 1E-06)
			{
				break;
			}
			num7++;
		}
		if (num7 < 100)
		{
			return valueB.ToString();
		}
		return RecordTableEnumerator.b("", 6);
	}

	public string EvaluateYear(string content)
	{
		string text = NormalizeToken(content);
		double result = 1.0;
		// Text dates are tried first; only if that fails is the content read as a serial number.
		if (DateTime.TryParse(text.Replace(QuoteText, ""), out var result3))
		{
			result = result3.Year;
		}
		else
		{
			if (!double.TryParse(NormalizeToken(content), NumberStyles.Any, null, out var result2))
			{
				return aiek[aiex];
			}
			// Serials below 1 report 1900.
			if (result2 < 1.0)
			{
				result = 1900.0;
			}
			else
			{
				result = ToSerialDate((int)result2).Year;
			}
		}
		return result.ToString();
	}

	public string EvaluateZTest(string content)
	{
		string[] array = SplitArguments2(content);
		int num = array.GetLength(0);
		if (num != 2 && num != 3)
		{
			return aiek[DefaultIndex];
		}
		string text = NormalizeToken(array[1]);
		if (!double.TryParse(text, NumberStyles.Any, null, out var result2))
		{
			return aiek[aiex];
		}
		double[] array2 = ParseNumericList(array[0]);
		// The sample standard deviation is used unless a third argument overrides it.
		double result = CalculateStdDev(array2, out var avg);
		if (num == 3)
		{
			double.TryParse(NormalizeToken(array[2]), NumberStyles.Any, null, out result);
		}
		double result4 = 1.0 - AdaptiveSimpson((avg - result2) / (result / Math.Sqrt(array2.GetLength(0))), 0.0, 1.0);
		return result4.ToString();
	}

	public static int NextId()
	{
		// Wraps round at int.MaxValue, which is itself never returned; the next value after the
		// wrap is int.MinValue.
		if (aigu == int.MaxValue)
		{
			aigu = int.MinValue;
		}
		return aigu++;
	}

	/// <summary>
	/// Steps an index up or down from A_0, comparing AdaptiveSimpson(A_0, index, A_1) with the
	/// target A_2. The step follows step/2+1: for A_0=10, steps are 6, 4, 3, 2, 2. Returns
	/// int.MaxValue on NaN, or the index once it leaves the range 1..A_0-1.
	/// </summary>
	private int FindIndexByBisection(int A_0, double A_1, double A_2)
	{
		int num = A_0;
		int num2 = A_0;
		double num3 = 1.0;
		double num4 = 1.0;
		while (true)
		{
			num2 = num2 / 2 + 1;
			if (num3 >= A_2)
			{
				num4 = AdaptiveSimpson(A_0, num - 1, A_1);
				if (double.IsNaN(num4))
				{
					return int.MaxValue;
				}
				if (num4 < A_2 && num4 > 0.0)
				{
					return num;
				}
				num -= num2;
			}
			else
			{
				num4 = AdaptiveSimpson(A_0, num + 1, A_1);
				if (num4 >= A_2)
				{
					return num + 1;
				}
				num += num2;
			}
			num3 = AdaptiveSimpson(A_0, num, A_1);
			if (num >= A_0 || num <= 0)
			{
				return num;
			}
		}
	}

	public void Dispose()
	{
		aier.CaculateValueChanged -= OnCalculateValueChanged;
		GetCellCache().Clear();
		handlers = null;
	}

	/// <summary>
	/// Unnormalised F-distribution density at A_0 with A_1 and A_2 degrees of freedom.
	/// </summary>
	private double FDensity(double A_0, int A_1, int A_2)
	{
		return Math.Pow(A_0, ((double)A_1 - 2.0) / 2.0) / Math.Pow(1.0 + (double)A_1 * A_0 / (double)A_2, ((double)A_1 + (double)A_2) / 2.0);
	}

	/// <summary>
	/// Composite Simpson's rule over [0, A_0], starting at 32 intervals. Each pass doubles the
	/// count, up to 32768. The previous odd-point sum, halved, becomes part of the even sum, so
	/// only new odd points are evaluated. Stops at relative change below 1e-7.
	/// </summary>
	private double IntegrateDensity(double A_0, int A_1, int A_2)
	{
		int num = 32;
		double num2 = 0.0;
		double num3 = A_0;
		double num4 = (num3 - num2) / (double)num;
		double num5 = num4 / 3.0;
		double num6 = FDensity(num2, A_1, A_2) + FDensity(num3, A_1, A_2);
		double num7 = 0.0;
		for (int num8 = 1; num8 < num; num8 += 2)
		{
			num7 += 4.0 * FDensity(num2 + (double)num8 * num4, A_1, A_2);
		}
		double num9 = 0.0;
		for (int num8 = 2; num8 < num; num8 += 2)
		{
			num9 += 2.0 * FDensity(num2 + (double)num8 * num4, A_1, A_2);
		}
		double num10 = num5 * (num6 + num9 + num7);
		double num11 = num10;
		for (int iteration = 0; iteration < 10; iteration++)
		{
			num *= 2;
			num9 += num7 / 2.0;
			num7 = 0.0;
			num4 = (num3 - num2) / (double)num;
			for (int num8 = 0; num8 < num; num8++)
			{
				if (num8 % 2 == 1)
				{
					num7 += FDensity(num2 + num4 * (double)num8, A_1, A_2);
				}
			}
			num7 = 4.0 * num7;
			num5 = num4 / 3.0;
			num10 = num5 * (num6 + num9 + num7);
			if (Math.Abs((num10 - num11) / num11) < 1E-07)
			{
				break;
			}
			num11 = num10;
		}
		return num10;
	}

	/// <summary>
	/// A match at position 0, or no match, returns at once. Otherwise the search continues until a
	/// match is preceded by one of GetOperatorChars().
	/// </summary>
	private int FindWildcardIndex(ref string A_0, string A_1, int A_2)
	{
		int num = A_0.IndexOf(A_1, A_2);
		if (num <= 0)
		{
			return num;
		}
		while (num > -1 && GetOperatorChars().IndexOf(A_0[num - 1]) == -1)
		{
			num = A_0.IndexOf(A_1, num + 1);
		}
		return num;
	}

	private int FindLastUnquotedDelimiter(string A_0)
	{
		int num2 = -1;
		if (A_0.IndexOf('\u0092') <= -1)
		{
			return num2;
		}
		int num = 0;
		for (int i = A_0.Length - 1; i >= 0; i--)
		{
			if (A_0[i] == ListSeparator)
			{
				num--;
			}
			else if (A_0[i] == closeChar)
			{
				num++;
			}
			else if (A_0[i] == '\u0092' && num == 0)
			{
				num2 = i;
				break;
			}
		}
		return num2;
	}

	/// <summary>
	/// Returns the rightmost 'q' that lies left of a closeChar with no ListSeparator in between, or
	/// -1.
	/// </summary>
	private int FindLastDelimiter(string A_0)
	{
		int result = -1;
		bool flag = false;
		for (int i = A_0.Length - 1; i > -1; i--)
		{
			if (A_0[i] == 'q' && flag)
			{
				result = i;
				break;
			}
			if (A_0[i] == closeChar)
			{
				flag = true;
			}
			else if (A_0[i] == ListSeparator)
			{
				flag = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Advances A_1 through nested 'q'/ListSeparator pairs. At depth zero, an argument separator
	/// stops the scan with A_1 on it. Returns false when the text ends first, leaving A_1 at the
	/// length.
	/// </summary>
	private bool SkipQuotedSection(string A_0, ref int A_1)
	{
		int num = 0;
		bool result = false;
		while (!result && A_1 < A_0.Length)
		{
			if (A_0[A_1] == 'q')
			{
				num++;
			}
			else if (A_0[A_1] == ListSeparator)
			{
				num--;
			}
			else if (num == 0 && A_0[A_1] == GetArgumentSeparator())
			{
				result = true;
				A_1 = A_1 - 1;
			}
			A_1 = A_1 + 1;
		}
		return result;
	}
}
