/*
 * These methods parse formula arguments and return their results as strings. Each one splits its
 * argument text with SplitArguments or SplitArgumentList and resolves operands through
 * ParseOperand. Most failures come back as entries of ErrorMessages or RecordTableEnumerator.b
 * strings rather than as exceptions. ResolveSheetReference and ExpandNestedGroups catch
 * exceptions: they rethrow the pending exception when ThrowOnError is set and one exists, and
 * otherwise return the exception message. ExpandNestedGroups changes the shared nestingDepth
 * counter around its evaluation loop.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// Needs exactly four arguments, each evaluated and then truncated to int. The result is the
	/// product of two Combination results divided by a third, built from the first and second
	/// values and from the third and fourth.
	/// </summary>
	public string CalculateRegionFraction(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (length != 4)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double num3 = 0.0;
		double num4 = 0.0;
		double num5 = 0.0;
		double d = 0.0;
		double value = 0.0;
		for (int index = 0; index < length; index++)
		{
			array[index] = ParseOperand(array[index]);
		}
		// NumberStyles.Integer rejects text such as "2.5". When any argument fails to parse, the
		// method returns value, still 0.0, as text rather than an error.
		if (!double.TryParse(array[0], NumberStyles.Integer, null, out num3)
			|| !double.TryParse(array[1], NumberStyles.Integer, null, out num4)
			|| !double.TryParse(array[2], NumberStyles.Integer, null, out num5)
			|| !double.TryParse(array[3], NumberStyles.Integer, null, out d))
		{
			return value.ToString();
		}
		int num6 = (int)num3;
		int num7 = (int)num4;
		int num8 = (int)num5;
		int num9 = (int)d;
		// Requires 0 <= first <= second, 0 <= third <= fourth, first <= third and second <=
		// fourth. For example, 3,2,1,5 fails because the second value is below the first.
		if (num6 < 0 || num7 < num6 || num8 < 0 || num9 < num8 || num6 > num8 || num7 > num9)
		{
			return ErrorMessages[NumberErrorIndex2];
		}
		value = Combination(num6, num8) * Combination(num7 - num6, num9 - num8) / Combination(num7, num9);
		return value.ToString();
	}

	public string ResolveSheetReference(string A_0)
	{
		string text = "";
		// Non-empty input that has neither the argument separator nor ':' is rejected before any
		// splitting.
		if (A_0.Length > 0 && A_0.IndexOfAny(new char[2] { GetArgumentSeparator(), ':' }) == -1)
		{
			return ErrorMessages[ErrorIndex3];
		}
		string[] array = SplitArgumentList(A_0);
		if (array.GetLength(0) < 2)
		{
			return ErrorMessages[ErrorIndex3];
		}
		try
		{
			text = ParseOperand(array[0]);
			double num2 = 0.0;
			// A condition equal to trueText, or any non-zero number, selects the second argument.
			// Only the chosen branch is passed to ParseOperand.
			if (text == trueText || (double.TryParse(text, NumberStyles.Any, null, out num2) && num2 != 0.0))
			{
				return ParseOperand(array[1]);
			}
			// A condition equal to falseText, an empty condition or a zero selects the third
			// argument if there is one, and falseText otherwise.
			if (text == falseText || text.Length == 0 || (double.TryParse(text, NumberStyles.Any, null, out num2) && num2 == 0.0))
			{
				if (array.GetLength(0) == 3)
				{
					return ParseOperand(array[2]);
				}
				return falseText;
			}
			// For any other condition, the text between the first and last quote marks of the raw
			// argument is compared with each ErrorMessages entry, so a quoted error value is
			// passed on as that error.
			if (array[0].Contains(quoteMark))
			{
				int num4 = array[0].IndexOf(quoteMark) + 1;
				int num5 = array[0].LastIndexOf(quoteMark) - 1;
				string text2 = array[0].Substring(num4, num5 - num4 + 1);
				string[] errorMessages = ErrorMessages;
				for (int num = 0; num < errorMessages.Length; num++)
				{
					if (text2.Equals(errorMessages[num]))
					{
						return errorMessages[num];
					}
				}
			}
			return RecordTableEnumerator.b("", 9);
		}
		catch (Exception ex)
		{
			// When ThrowOnError is set and a pending exception exists, the pending exception is
			// rethrown instead of the caught one.
			if (ThrowOnError && GetPendingException() != null)
			{
				throw GetPendingException();
			}
			return ex.Message;
		}
	}

	/// <summary>
	/// Takes one to three arguments: a range such as "B2:D6", with quote marks removed, then an
	/// optional row offset and an optional column offset. Both offsets are 1-based and default to
	/// 1.
	/// </summary>
	public string ResolveCellRange(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (length > 3 || length == 0)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		string item = array[0];
		item = item.Replace(quoteMark, "");
		int num = item.IndexOf(":");
		if (num == -1)
		{
			return ErrorMessages[RangeErrorIndex];
		}
		if (A_0.IndexOf(RecordTableEnumerator.b("", 3)) > -1 || A_0.IndexOf(RecordTableEnumerator.b("", 3)) > -1)
		{
			return RecordTableEnumerator.b("", 3);
		}
		string text = ResolveRangeEnd(item);
		double num3;
		int num4;
		if (length == 1)
		{
			num4 = 1;
		}
		else if (double.TryParse(ParseOperand(array[1]), NumberStyles.Integer, null, out num3))
		{
			num4 = (int)num3;
		}
		else
		{
			// -1 marks a failed parse, so a literal -1 argument is treated the same as unparsable
			// text.
			num4 = -1;
		}
		int num5;
		if (length <= 2)
		{
			num5 = 1;
		}
		else if (double.TryParse(ParseOperand(array[2]), NumberStyles.Integer, null, out num3))
		{
			num5 = (int)num3;
		}
		else
		{
			num5 = -1;
		}
		if (num4 == -1 || num5 == -1)
		{
			return RecordTableEnumerator.b("", 3);
		}
		int num6 = ParseTrailingNumber(item.Substring(0, num));
		int num7 = ParseTrailingNumber(item.Substring(num + 1));
		int num2 = ParseColumnIndex(item.Substring(0, num));
		int num8 = ParseColumnIndex(item.Substring(num + 1));
		// Offsets larger than the range height or width are rejected. For B2:D6 the height is 6 -
		// 2 + 1 = 5, so a row offset of 6 fails.
		if (num4 > num7 - num6 + 1 || num5 > num8 - num2 + 1)
		{
			return RecordTableEnumerator.b("", 3);
		}
		// The offsets are converted to absolute positions. For B2:D6 with a row offset of 2, the
		// row becomes 2 + 2 - 1 = 3.
		num6 = num6 + num4 - 1;
		num2 = num2 + num5 - 1;
		// The reference uses the same column on both sides of the colon, the computed row before
		// it and the ResolveRangeEnd result after it. It is then evaluated.
		return ParseOperand(string.Format("{0}{1}:{0}{2}", CellAddressFormatter2.GetColumnName(num2), num6, text));
	}

	public string NormalizeCellAddress(string A_0)
	{
		// Input that ends in character 146 is evaluated first.
		if (A_0[A_0.Length - 1] == 146)
		{
			A_0 = ParseOperand(A_0);
		}
		string[] array = SplitArguments(A_0);
		if (array.Length == 0 || array.Length > 2)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 0));
		}
		array[0] = array[0].ToUpper();
		ReplaceSheetNames(ref array[0]);
		string text = ExtractFirstToken(array[0].Replace(quoteMark, ""));
		if (!string.IsNullOrEmpty(text))
		{
			array[0] = array[0].Replace(text, "");
		}
		// When the second argument is falseText, the address is read as R1C1 style. Splitting on
		// 'R' and 'C' yields the row and then the column, so "R3C2" becomes GetColumnName(2)
		// followed by "3".
		if (array.Length == 2 && array[1] == falseText)
		{
			bool flag = array[0].StartsWith(quoteMark) && array[0].EndsWith(quoteMark);
			string text5 = array[0].ToUpper().Replace(quoteMark, "");
			string[] array2 = text5.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			string[] array3 = array2[0].Split(new char[2] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
			if (array2.Length > 2)
			{
				return RecordTableEnumerator.b("", 0);
			}
			array[0] = CellAddressFormatter2.GetColumnName(Convert.ToInt32(array3[1])) + array3[0];
			if (array2.Length == 2)
			{
				string text6 = ExtractFirstToken(array2[1]);
				if (!string.IsNullOrEmpty(text6))
				{
					array2[1] = array2[1].Replace(text6, "");
				}
				array3 = array2[1].Split(new char[2] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
				array[0] = array[0] + RecordTableEnumerator.b("", 0) + CellAddressFormatter2.GetColumnName(Convert.ToInt32(array3[1])) + array3[0];
			}
			// A quoted original keeps its quotes after conversion.
			if (flag)
			{
				array[0] = quoteMark + array[0] + quoteMark;
			}
		}
		string text2 = string.Empty;
		// Quoted text is used as-is after the prefix token. Text that is not a valid range is kept
		// unchanged. A valid range is evaluated and then looked up, uppercased, first in the named
		// ranges and then in the cached names.
		if (array[0].StartsWith(quoteMark))
		{
			text2 = text + array[0].Replace(quoteMark, "");
		}
		else if (!IsValidCellRange(array[0]))
		{
			text2 = array[0];
		}
		else
		{
			string text3 = "";
			text2 = ParseOperand(text + array[0]);
			if (GetNamedRanges().Contains(text2.ToUpper()))
			{
				text2 = Convert.ToString(GetNamedRanges()[text2.ToUpper()]);
			}
			else if (TryGetCachedName(text2.ToUpper(), out text3))
			{
				text2 = text3;
			}
			else
			{
				if (IsValidCellRange(text2))
				{
					return ParseOperand(text2);
				}
				return text2;
			}
			text2 = text2.ToUpper();
			text2 = text2.Replace(RecordTableEnumerator.b("", 0), "");
			ReplaceSheetNames(ref text2);
			if (!text2.StartsWith("!"))
			{
				text2 = text + text2;
			}
		}
		// A result that is still not a valid range gets one more lookup. If neither source knows
		// it, the RecordTableEnumerator.b string is returned.
		if (!IsValidCellRange(text2))
		{
			string text4 = "";
			if (GetNamedRanges().Contains(text2.ToUpper()))
			{
				text2 = Convert.ToString(GetNamedRanges()[text2.ToUpper()]);
			}
			else if (TryGetCachedName(text2.ToUpper(), out text4))
			{
				text2 = text4;
			}
			else
			{
				return RecordTableEnumerator.b("", 0);
			}
			if (!text2.StartsWith("!"))
			{
				text2 = text + text2;
			}
		}
		if (!text2.Contains(RecordTableEnumerator.b("", 0)))
		{
			return ParseOperand(text2);
		}
		return text2;
	}

	public string FormatScaledNumber(string A_0)
	{
		A_0 = ParseOperand(A_0);
		if (!double.TryParse(A_0, NumberStyles.Any, null, out var result))
		{
			return RecordTableEnumerator.b("", 2);
		}
		double num2;
		double num3;
		// Negative values become -floor(1 + |x|) and others floor(x). So -2.3 gives -3 and 2.7
		// gives 2, formatted in exponential "e" notation.
		if (result < 0.0)
		{
			num2 = -1.0;
			num3 = 1.0;
		}
		else
		{
			num2 = 1.0;
			num3 = 0.0;
		}
		return (num2 * Math.Floor(num3 + Math.Abs(result))).ToString("e");
	}

	/// <summary>
	/// The first argument holds the y values and the second the x values. The intercept is mean(y)
	/// - slope * mean(x), where slope is Sxy / Sxx. For x = 1,2,3 and y = 2,4,6: means 2 and 4, Sxy
	/// = 4, Sxx = 2, slope 2, intercept 0.
	/// </summary>
	public string ComputeRegressionIntercept(string A_0)
	{
		string[] array = SplitArguments(A_0);
		if (array.GetLength(0) != 2)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double[] array2 = ParseNumberArray(array[0]);
		double[] array4 = ParseNumberArray(array[1]);
		int length = array4.GetLength(0);
		if (length <= 0 || length != array2.GetLength(0))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double num = 0.0;
		double num3 = 0.0;
		for (int num6 = 0; num6 < length; num6++)
		{
			num3 += array4[num6];
			num += array2[num6];
		}
		num3 /= length;
		num /= length;
		double num5 = 0.0;
		double num2 = 0.0;
		for (int num8 = 0; num8 < length; num8++)
		{
			double num10 = array4[num8] - num3;
			num5 += num10 * (array2[num8] - num);
			num2 += num10 * num10;
		}
		// If every x is equal, num2 is zero and the division yields infinity or NaN rather than an
		// error string.
		double num9 = num - num5 / num2 * num3;
		return num9.ToString();
	}

	internal string ExpandNestedGroups(string A_0)
	{
		try
		{
			if (IsBlank(A_0))
			{
				return A_0;
			}
			nestingDepth++;
			int num = FindGroupStart(A_0);
			// Only starts found at positions greater than zero are expanded. Each pass evaluates
			// the text from the start through the next OpenBracket, splices the result back in and
			// searches again.
			while (num > 0)
			{
				int num2 = A_0.Substring(num).IndexOf(OpenBracket);
				if (num2 == -1)
				{
					// A start with no later OpenBracket returns the CurrentIndex error.
					return ErrorMessages[CurrentIndex];
				}
				string text = A_0.Substring(num, num2 + 1);
				text = EvaluateExpression(text);
				NormalizeOperand(ref text);
				A_0 = A_0.Substring(0, num) + text + A_0.Substring(num + num2 + 1);
				num = FindGroupStart(A_0);
			}
		}
		catch (Exception ex)
		{
			if (ThrowOnError && GetPendingException() != null)
			{
				throw GetPendingException();
			}
			return ex.Message;
		}
		finally
		{
			// Runs on every exit from the try block, including the early return for blank input.
			nestingDepth--;
		}
		return A_0;
	}
}
