/*
 * Evaluates spreadsheet-style sum functions as text in, text out: a plain sum, a conditional sum,
 * a sum of element-wise products, a sum of squares and a sum of squared differences. Most methods
 * split the argument text with SplitArguments and expand any colon range into cell tokens with
 * ExpandRange. They resolve each token with ParseToken, parse the result as a double and add it to
 * a running total, which is returned through ToString under the current culture. SumArrayProduct
 * instead reads cells through EvaluateOn against an engine chosen per sheet. Failures come back
 * either as an exception, when rethrowErrors is set and LastError2 has a value, or as a string
 * from ErrorMessages or an exception message.
 */
using System;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Calculation;

internal partial class FormulaEvaluator5 : IDisposable
{
	public string SumValues(string A_0)
	{
		double num = 0.0;
		// NormalizeName rewrites A_0 in place by reference, so splitting sees the normalised text.
		this.NormalizeName(ref A_0);
		string[] array = SplitArguments(A_0);
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string text = array2[i];
			// Any argument containing ':' is treated as a range and expanded; any other argument
			// is resolved as a single token.
			if (text.IndexOf(':') > -1)
			{
				string[] array3 = ExpandRange(text);
				string[] array4 = array3;
				for (int j = 0; j < array4.Length; j++)
				{
					string text2;
					try
					{
						text2 = ParseToken(array4[j]);
					}
					catch (Exception ex)
					{
						// When rethrowErrors is set and LastError2 has a value, that stored error
						// is thrown instead. Otherwise the message is returned as the whole result
						// and any partial total is discarded.
						if (this.rethrowErrors && LastError2() != null)
						{
							throw LastError2();
						}
						string result = ex.Message;
						return result;
					}
					// Empty or non-numeric cells are skipped rather than failing. The null
					// provider means the current culture is used, and AllowTrailingSign makes "5-"
					// parse as -5.
					if (text2.Length > 0 && double.TryParse(text2, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out double num2))
					{
						num += num2;
					}
				}
			}
			else
			{
				string text3;
				try
				{
					text3 = ParseToken(text);
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors && LastError2() != null)
					{
						throw LastError2();
					}
					string result = ex.Message;
					return result;
				}
				if (text3.Length > 0 && double.TryParse(text3, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out double num2))
				{
					num += num2;
				}
			}
		}
		// With no numeric inputs the result is "0".
		return num.ToString();
	}

	public string SumIf(string A_0)
	{
		// Accepts two or three arguments: the criteria range, the criterion and an optional sum
		// range. Any other count returns ErrorMessages[ahet].
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		double num2 = 0.0;
		if (num == 2 || num == 3)
		{
			string text = array[0];
			string text2 = array[1];
			if (text2.Length < 1)
			{
				return "";
			}
			char c = 'e';
			if (text2[0] != this.ahed[0] && "".IndexOf(text2[0]) == -1)
			{
				// A criterion not starting with ahed[0] is resolved first, for example from a cell
				// reference.
				text2 = ParseToken(text2);
			}
			// When the criterion starts with ahed[0], num3 is 1 and the Substring arithmetic below
			// also trims one character from each end.
			int num3 = (text2.Length > 0 && text2[0] == this.ahed[0]) ? 1 : 0;
			double num4 = double.MinValue;
			if (text2.Substring(num3).StartsWith("countif"))
			{
				text2 = text2.Substring(num3 + 2, text2.Length - 2 - 2 * num3);
				c = 'j';
			}
			else if (text2.Substring(num3).StartsWith("gt"))
			{
				// Example: "gt5" with num3 0 gives Substring(2, 1) = "5". "'gt5'" with num3 1
				// gives Substring(3, 1) = "5".
				text2 = text2.Substring(num3 + 2, text2.Length - 2 - 2 * num3);
				c = 'k';
			}
			else if (text2.Substring(num3).StartsWith("gte"))
			{
				text2 = text2.Substring(num3 + 1, text2.Length - 1 - 2 * num3);
				c = 'l';
			}
			else if (text2.Substring(num3).StartsWith("gtless"))
			{
				text2 = text2.Substring(num3 + 1, text2.Length - 1 - 2 * num3);
				c = 'g';
			}
			else if (text2.Substring(num3).StartsWith("averageif"))
			{
				text2 = text2.Substring(num3 + 1, text2.Length - 1 - 2 * num3);
			}
			text2 = text2.Replace(this.ahed, "");
			// If parsing fails, TryParse sets num4 to 0, so the numeric modes then compare against
			// zero.
			double.TryParse(text2, out num4);
			// With two arguments the criteria range is also the range that is summed.
			string text3 = (num == 2) ? text : array[2];
			string[] array2 = ExpandRange(text);
			string[] array3 = ExpandRange(text3);
			int num5 = array2.GetLength(0);
			// A shorter sum range has its end corner pushed out by the difference in cell counts.
			// If the two ParseTokenIndex values differ, that value is extended; otherwise the
			// ParseColumnIndex value is. Example: 5 criteria cells against 3 sum cells moves the
			// end by 2.
			if (num5 > array3.GetLength(0))
			{
				int num6 = text3.IndexOf(':');
				if (num6 > -1)
				{
					int num7 = ParseTokenIndex(text3.Substring(0, num6));
					int num8 = ParseColumnIndex(text3.Substring(0, num6));
					int num9 = ParseTokenIndex(text3.Substring(num6 + 1));
					int num10 = ParseColumnIndex(text3.Substring(num6 + 1));
					if (num7 != num9)
					{
						num9 += num5 - array3.GetLength(0);
					}
					else if (num8 != num10)
					{
						num10 += num5 - array3.GetLength(0);
					}
					// The start text is kept up to and including ':', followed by the rebuilt end
					// reference.
					text3 = text3.Substring(0, num6 + 1) + CellLabel.agxr(num10) + num9.ToString();
					array3 = ExpandRange(text3);
				}
			}
			// Mode 'e' adds a cell when its text, with ahed removed, equals the criterion. The
			// other modes compare numerically with num4: 'g' uses >, 'j' uses >=, 'k' uses <= and
			// 'l' uses <.
			switch (c)
			{
			case 'e':
				for (int i = 0; i < num5; i++)
				{
					string text4 = ParseToken(array2[i]);
					if (text4.Replace(this.ahed, "") == text2)
					{
						text4 = ParseToken(array3[i]);
						if (double.TryParse(text4, NumberStyles.Any, null, out double num11))
						{
							num2 += num11;
						}
					}
				}
				break;
			case 'g':
				for (int i = 0; i < num5; i++)
				{
					string text4 = ParseToken(array2[i]);
					if (double.TryParse(text4, out double num11) && num11 > num4)
					{
						text4 = ParseToken(array3[i]);
						if (double.TryParse(text4, NumberStyles.Any, null, out num11))
						{
							num2 += num11;
						}
					}
				}
				break;
			case 'j':
				for (int i = 0; i < num5; i++)
				{
					string text4 = ParseToken(array2[i]);
					if (double.TryParse(text4, out double num11) && num11 >= num4)
					{
						text4 = ParseToken(array3[i]);
						if (double.TryParse(text4, out num11))
						{
							num2 += num11;
						}
					}
				}
				break;
			case 'k':
				for (int i = 0; i < num5; i++)
				{
					string text4 = ParseToken(array2[i]);
					if (double.TryParse(text4, out double num11) && num11 <= num4)
					{
						text4 = ParseToken(array3[i]);
						if (double.TryParse(text4, NumberStyles.Any, null, out num11))
						{
							num2 += num11;
						}
					}
				}
				break;
			case 'l':
				for (int i = 0; i < num5; i++)
				{
					string text4 = ParseToken(array2[i]);
					if (double.TryParse(text4, out double num11) && num11 < num4)
					{
						text4 = ParseToken(array3[i]);
						if (double.TryParse(text4, NumberStyles.Any, null, out num11))
						{
							num2 += num11;
						}
					}
				}
				break;
			}
			return num2.ToString();
		}
		return this.ErrorMessages[this.ahet];
	}

	public string SumArrayProduct(string A_0)
	{
		double num = 0.0;
		int num2 = 0;
		double[] array = null;
		this.NormalizeName(ref A_0);
		string[] array2 = SplitArguments(A_0);
		for (int i = 0; i < array2.Length; i++)
		{
			string text = array2[i];
			// Processing stops at the first argument without a colon, so later arguments are
			// ignored.
			if (text.IndexOf(':') <= -1)
			{
				break;
			}
			int num3 = text.IndexOf("1");
			int num4 = ParseTokenIndex(text.Substring(0, num3));
			int y = ParseColumnIndex(text.Substring(0, num3));
			int num5 = ParseTokenIndex(text.Substring(num3 + 1));
			int num6 = ParseColumnIndex(text.Substring(num3 + 1));
			// The first range fixes the number of slots. Each slot starts at 1 so the first
			// range's values are copied in. Example: corners spanning 3 by 2 give 6 slots.
			if (array == null)
			{
				num2 = (num5 - num4 + 1) * (num6 - y + 1);
				array = new double[num2];
				for (int j = 0; j < num2; j++)
				{
					array[j] = 1.0;
				}
			}
			EngineRegistry registry = GetThreadContext(this.formulaEngine);
			string text2 = NormalizeSheetReference(text);
			IFormulaEngine formulaEngine = this.formulaEngine;
			// A non-empty sheet name from NormalizeSheetReference selects that sheet's engine from
			// registry.ahnz; otherwise the evaluator's own engine is read.
			if (text2 != null && text2.Length != 0)
			{
				formulaEngine = (IFormulaEngine)registry.ahnz[text2];
			}
			// num7 advances in the same order of k and l for every range, so the nth cell of each
			// range multiplies into the same slot.
			int num7 = 0;
			for (int k = num4; k <= num5; k++)
			{
				for (int l = y; l <= num6; l++)
				{
					string text3 = this.EvaluateOn(formulaEngine, k, l).Replace(this.ahed, "");
					if (double.TryParse(text3, NumberStyles.Any, null, out double num8))
					{
						array[num7] = array[num7] * num8;
					}
					else
					{
						// A non-numeric cell zeroes its slot, so that position adds nothing
						// whatever the other ranges hold.
						array[num7] = 0.0;
					}
					num7++;
				}
			}
		}
		// If the first argument had no colon, num2 stays 0 and the result is "0".
		for (int i = 0; i < num2; i++)
		{
			num += array[i];
		}
		return num.ToString();
	}

	public string SumOfSquares(string A_0)
	{
		// Uses the same parsing and error handling as SumValues, but squares each number before
		// adding it. Example: 3 and -4 give 25.
		double num = 0.0;
		this.NormalizeName(ref A_0);
		string[] array = SplitArguments(A_0);
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string text = array2[i];
			if (text.IndexOf(':') > -1)
			{
				string[] array3 = ExpandRange(text);
				string[] array4 = array3;
				for (int j = 0; j < array4.Length; j++)
				{
					string text2;
					try
					{
						text2 = ParseToken(array4[j]);
					}
					catch (Exception ex)
					{
						if (this.rethrowErrors && LastError2() != null)
						{
							throw LastError2();
						}
						string result = ex.Message;
						return result;
					}
					if (text2.Length > 0 && double.TryParse(text2, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out double num2))
					{
						num += num2 * num2;
					}
				}
			}
			else
			{
				string text3;
				try
				{
					text3 = ParseToken(text);
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors && LastError2() != null)
					{
						throw LastError2();
					}
					string result = ex.Message;
					return result;
				}
				if (text3.Length > 0 && double.TryParse(text3, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out double num2))
				{
					num += num2 * num2;
				}
			}
		}
		return num.ToString();
	}

	public string SumSquareDifferences(string A_0)
	{
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		string[] array = SplitArguments(A_0);
		int num4 = array.GetLength(0);
		// Exactly two ranges are required; any other count returns ErrorMessages[DefaultIndex2].
		if (num4 == 2)
		{
			string text = array[0];
			string text2 = array[1];
			string[] array2 = ExpandRange(text);
			string[] array3 = ExpandRange(text2);
			int num5 = array2.GetLength(0);
			// Ranges of unequal cell count return ErrorMessages[DefaultIndex] rather than pairing
			// a partial list.
			if (num5 != array3.GetLength(0))
			{
				return this.ErrorMessages[this.DefaultIndex];
			}
			for (int i = 0; i < num5; i++)
			{
				// A pair adds to the total only when both cells parse. Each pair adds x² − y², so
				// 3 and 2 add 5.
				if (double.TryParse(ParseToken(array2[i]), NumberStyles.Any, null, out num2) && double.TryParse(ParseToken(array3[i]), NumberStyles.Any, null, out num3))
				{
					num += num2 * num2 - num3 * num3;
				}
			}
			return num.ToString();
		}
		return this.ErrorMessages[this.DefaultIndex2];
	}
}
