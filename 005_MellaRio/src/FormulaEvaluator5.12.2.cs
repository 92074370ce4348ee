/*
 * Evaluates spreadsheet functions for logarithms, lognormal values, text length, lowercase text,
 * position lookup and maximum. Each public method receives the raw argument text and splits it
 * with SplitArguments. It resolves each argument with ParseToken, which may also be a cell
 * reference, and returns the result as a string or as an ErrorMessages entry. The single-value
 * math functions pass a MathFunction delegate to ApplyFunction. ApplyFunction decides whether the
 * argument is a literal number, a nested expression for Evaluate, or a range from ExpandRange.
 * Parsing and ToString both use the current culture.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
	public string CountTrimmedLength(string A_0)
	{
		// Exactly one argument is required; any other count returns the ErrorMessages[ahet] entry.
		string[] array = SplitArguments(A_0);
		if (array.GetLength(0) != 1)
		{
			return ErrorMessages[ahet];
		}
		string text2 = array[0];
		text2 = ParseToken(text2);
		// When the resolved text both starts and ends with ahed, two is subtracted so that those
		// characters are not counted.
		bool flag = text2.StartsWith(ahed) && text2.EndsWith(ahed);
		int num = flag ? (text2.Length - 2) : text2.Length;
		return num.ToString();
	}

	public string EvaluateLog(string A_0)
	{
		return ApplyFunction(A_0, new MathFunction(Math.Log)).ToString();
	}

	public string EvaluateLogBase(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		// With more than two arguments the result is ErrorMessages[DefaultIndex].
		if (num > 2)
		{
			return ErrorMessages[DefaultIndex];
		}
		double num3;
		double num2;
		// Uses the change-of-base rule: with 8 and 2 this gives log10(8)/log10(2) = 3. If either
		// argument fails to parse, the base is ignored and the code falls through to base 10.
		if (num == 2 && double.TryParse(ParseToken(array[0]), NumberStyles.Any, null, out num2) && double.TryParse(ParseToken(array[1]), NumberStyles.Any, null, out num3))
		{
			double num4 = Math.Log10(num2) / Math.Log10(num3);
			return num4.ToString();
		}
		return ApplyFunction(A_0, new MathFunction(Math.Log10)).ToString();
	}

	public string EvaluateLog10(string A_0)
	{
		return ApplyFunction(A_0, new MathFunction(Math.Log10)).ToString();
	}

	public string EvaluateExp(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		// Needs exactly three arguments. If any of them is not numeric, the result stays 0 and "0"
		// is returned.
		if (num != 3)
		{
			return ErrorMessages[ahet];
		}
		double num6 = 0.0;
		for (int i = 0; i < num; i++)
		{
			array[i] = ParseToken(array[i]);
		}
		double num3;
		double num4;
		double num5;
		if (double.TryParse(array[0], NumberStyles.Any, null, out num3) && double.TryParse(array[1], NumberStyles.Any, null, out num4) && double.TryParse(array[2], NumberStyles.Any, null, out num5))
		{
			// The three values go to InverseNormal, and the exponential of its result is returned.
			num6 = Math.Exp(InverseNormal(num3, num4, num5));
		}
		return num6.ToString();
	}

	public string EvaluateLogTransform(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		if (num != 3)
		{
			return ErrorMessages[ahet];
		}
		double num6 = 0.0;
		for (int i = 0; i < num; i++)
		{
			array[i] = ParseToken(array[i]);
		}
		double num2;
		double num4;
		double num5;
		if (double.TryParse(array[0], NumberStyles.Any, null, out num2) && double.TryParse(array[1], NumberStyles.Any, null, out num4) && double.TryParse(array[2], NumberStyles.Any, null, out num5))
		{
			// The natural log of the first value goes to NormalDistribution with the other two
			// values, giving its lognormal counterpart.
			num6 = NormalDistribution(Math.Log(num2), num4, num5);
		}
		return num6.ToString();
	}

	public string LowercaseInput(string A_0)
	{
		// Resolves the whole argument text without splitting it, so commas are not treated as
		// separators here.
		return ParseToken(A_0).ToLower();
	}

	public string LookupPosition2(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		if (num != 3 && num != 2)
		{
			return ErrorMessages[ahet];
		}
		string text = array[1];
		// The range argument must contain this marker; otherwise the result is
		// ErrorMessages[DefaultIndex].
		int num2 = text.IndexOf(RecordTableEnumerator.b("", 15));
		if (num2 == -1)
		{
			return ErrorMessages[DefaultIndex];
		}
		int num4 = 1;
		if (num == 3)
		{
			double num3;
			// A mode that cannot be parsed falls back to 1. Modes other than -1, 0 and 1 never
			// break the loop and end with the last position.
			if (double.TryParse(ParseToken(array[2]), NumberStyles.Integer, null, out num3))
			{
				num4 = (int)num3;
			}
			else
			{
				num4 = 1;
			}
		}
		string text2 = ParseToken(array[0]).Replace(ahed, "").ToUpper();
		string[] array2 = ExpandRange(text);
		int num5 = 1;
		string text5 = "";
		foreach (string text3 in array2)
		{
			// num5 is the 1-based position of the current cell. text5 holds the previous cell so
			// the code can check that the order suits the mode.
			string text4 = ParseToken(text3).Replace(ahed, "").ToUpper();
			if (text5 != "")
			{
				if (num4 == 1 && CompareValues(text4, text5) < 0)
				{
					num5 = -1;
					break;
				}
				if (num4 == -1 && CompareValues(text4, text5) > 0)
				{
					num5 = -1;
					break;
				}
			}
			if (num4 == 0 && text4 == text2)
			{
				break;
			}
			// Ascending mode stops at the first cell greater than the lookup value and steps back
			// one. For lookup C over A,B,D, num5 becomes 3 at D and the result is "2".
			if (num4 == 1 && CompareValues(text2, text4) < 0)
			{
				num5--;
				break;
			}
			if (num4 == -1 && CompareValues(text2, text4) > 0)
			{
				num5--;
				break;
			}
			num5++;
			text5 = text4;
		}
		// In a non-exact mode, passing every cell means the last cell is the answer.
		if (num4 != 0 && num5 == array2.Length + 1)
		{
			num5 = array2.Length;
		}
		// Covers order violations (-1), a lookup value before the first cell (0), and an exact
		// match that was not found (Length+1).
		if (num5 <= 0 || num5 > array2.Length)
		{
			return RecordTableEnumerator.b("", 15);
		}
		return num5.ToString();
	}

	private string ApplyFunction(string A_0, MathFunction A_1)
	{
		double num = 0.0;
		double num3;
		if (A_0.Length > 0)
		{
			// Only the first argument is used; any others are dropped.
			A_0 = SplitArguments(A_0)[0];
		}
		if (A_0.Length > 0)
		{
			bool flag = char.IsLetter(A_0[0]) || A_0[0] == '!' || A_0[0] == '\u0092';
			if (!flag || (A_0[0] == 'u' && char.IsDigit(A_0[1])))
			{
				char[] separators = new char[] { ListSeparator(), ':' };
				if (A_0.IndexOfAny(separators) == -1)
				{
					// 'u' is treated as a minus sign here.
					A_0 = A_0.Replace('u', '-').Replace(RecordTableEnumerator.b("", 6), "");
					if (double.TryParse(A_0, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num3))
					{
						num = A_1(num3);
						return num.ToString();
					}
					return ErrorMessages[NotFoundIndex];
				}
			}
		}
		if (A_0.Length > 0 && (A_0[0] == '\u0092' || A_0[0] == 'u' || A_0[0] == 'n' || A_0.IndexOfAny(ahef) > -1))
		{
			A_0 = A_0.Replace('{', '(');
			A_0 = A_0.Replace('}', ')');
			string text2;
			try
			{
				text2 = Evaluate(A_0);
			}
			catch (Exception ex)
			{
				// When rethrowErrors is set and LastError2 holds an error, that error is thrown.
				// Otherwise the exception message becomes the result.
				if (rethrowErrors && LastError2() != null)
				{
					throw LastError2();
				}
				return ex.Message;
			}
			if (double.TryParse(text2, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num3))
			{
				num = A_1(num3);
				return num.ToString();
			}
			return ErrorMessages[NotFoundIndex];
		}
		// Otherwise the text is read as a reference, and only the first expanded cell is used. An
		// empty or non-numeric cell leaves num at 0, so "0" is returned without calling the
		// delegate.
		A_0 = A_0.Replace('u', '-');
		string[] array = ExpandRange(A_0);
		if (array.Length > 0)
		{
			string text3;
			try
			{
				text3 = ParseToken(array[0]);
			}
			catch (Exception ex3)
			{
				if (rethrowErrors && LastError2() != null)
				{
					throw LastError2();
				}
				return ex3.Message;
			}
			if (text3.Length > 0 && double.TryParse(text3, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num3))
			{
				num = A_1(num3);
			}
		}
		return num.ToString();
	}

	public string EvaluateMaximum(string A_0)
	{
		// double.MinValue acts as the "nothing found" marker. If no argument or cell parses as a
		// number, an empty string is returned.
		double num = double.MinValue;
		NormalizeName(ref A_0);
		string[] array = SplitArguments(A_0);
		for (int num3 = 0; num3 < array.Length; num3++)
		{
			string text = array[num3];
			double num4;
			// Range arguments are expanded and their non-numeric cells are skipped. Any exception
			// while resolving a cell ends the evaluation.
			if (text.IndexOf(':') > -1)
			{
				string[] array2 = ExpandRange(text);
				for (int num2 = 0; num2 < array2.Length; num2++)
				{
					string text4;
					try
					{
						text4 = ParseToken(array2[num2]);
					}
					catch (Exception ex)
					{
						if (rethrowErrors && LastError2() != null)
						{
							throw LastError2();
						}
						return ex.Message;
					}
					if (text4.Length > 0 && double.TryParse(text4, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num4))
					{
						num = Math.Max(num, num4);
					}
				}
			}
			else
			{
				string text2;
				try
				{
					if (text == "")
					{
						// An empty argument is replaced by this fixed text instead of being
						// resolved.
						text2 = RecordTableEnumerator.b("", 5);
					}
					else
					{
						text2 = ParseToken(text);
					}
				}
				catch (Exception ex2)
				{
					if (rethrowErrors && LastError2() != null)
					{
						throw LastError2();
					}
					return ex2.Message;
				}
				if (text2.Length > 0 && double.TryParse(text2, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num4))
				{
					num = Math.Max(num, num4);
				}
			}
		}
		if (num == double.MinValue)
		{
			return "";
		}
		return num.ToString();
	}
}
