/*
 * Rewrites raw formula text into the form the evaluator transforms, and supplies numeric helpers
 * for statistical functions. PrepareFormula is the entry point. It strips a prefix, swaps a
 * whole-formula name for its target, lifts quoted strings out, uppercases the rest and rewrites
 * sheet references. It then collapses parentheses from the innermost group outward through
 * TransformFormula, and finally puts the quoted strings back. NormalDensity feeds
 * AdaptiveSimpson's normal cumulative value, which SolveInverseIntegral inverts by search;
 * InverseNormalCdf inverts it directly by rational approximation.
 */
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using LanvoDex.Widget;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HtmlConverter;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Tools;
using System;
using System.CodeDom;
using System.Collections;
using System.Globalization;
using System.IO.Compression;
using System.Runtime;
using System.Runtime.CompilerServices;
internal partial class FormulaEvaluator5 : IDisposable
{
	/// <summary>
	/// Walks the formula token by token, cutting at operators, closing brackets and the argument
	/// separator. Each token is tried first as a named range and then as a cell reference, and any
	/// match is spliced in place. For example, if RATE maps to A1, "(RATE+1" becomes "(A1+1" and
	/// num moves from 1 to 1+2+1=4, onto the trailing "1".
	/// </summary>
	private void ExpandNamedTokens(ref string A_0)
	{
		char[] separators = new char[] { ')', '\0', '}', '+', '-', '*', '/', '<', '>', '=', '&' };
		// Slot 1 is filled at run time so the culture's argument separator also ends a token.
		separators[1] = GetArgumentSeparator();
		// A leading '(' is skipped so the first token does not include it.
		int num = (A_0.Length > 0 && A_0[0] == '(') ? 1 : 0;
		int num2 = A_0.Substring(num).IndexOfAny(separators);
		string text = null;
		while (num2 > -1 && num2 + num < A_0.Length)
		{
			string resolved = "";
			text = (string)GetNamedRanges()[A_0.Substring(num, num2)];
			if (text == null && this.TryResolveCell(A_0.Substring(num, num2), out resolved))
			{
				text = resolved;
			}
			if (text != null)
			{
				text = text.ToUpper();
				this.NormalizeSheetRefs(ref text);
				this.ParseSheetReferences(ref text);
			}
			// Checked again because ParseSheetReferences takes text by ref and may leave it null.
			if (text != null)
			{
				A_0 = A_0.Substring(0, num) + text + A_0.Substring(num + num2);
				num += text.Length + 1;
			}
			else
			{
				// An unresolved token is stepped over, along with everything up to the next
				// uppercase character, so lowercase text and digits are not looked up as names.
				num += num2 + 1;
				while (num < A_0.Length && !char.IsUpper(A_0[num]))
				{
					num++;
				}
			}
			num2 = A_0.Substring(num).IndexOfAny(separators);
			// No separator remains, so the tail of the string is the last token. It is resolved
			// the same way but is not followed by a separator.
			if (num2 == -1 && num < A_0.Length)
			{
				text = (GetNamedRanges().Count > 0) ? (string)GetNamedRanges()[A_0.Substring(num)] : null;
				if (text == null && this.TryResolveCell(A_0.Substring(num), out resolved))
				{
					text = resolved;
				}
				if (text != null)
				{
					text = text.ToUpper();
					this.NormalizeSheetRefs(ref text);
					this.ParseSheetReferences(ref text);
					if (text != null)
					{
						A_0 = A_0.Substring(0, num) + text;
						num += text.Length + 1;
					}
				}
				num2 = (num < A_0.Length) ? A_0.Substring(num).IndexOfAny(separators) : -1;
			}
		}
	}

	/// <summary>
	/// Keyword lookups run against the lowercased copy a, and both strings go to every
	/// ReplaceInBoth call by ref. ReplaceMarkers is skipped when the trimmed formula starts with
	/// the keyword at index aigh. Four keywords are then swapped for single control characters, and
	/// only the first swap passes true.
	/// </summary>
	private void NormalizeOperators(ref string A_0)
	{
		string a = A_0.ToLower();
		if (!a.TrimStart(new char[0]).StartsWith(this.GetKeywords()[this.aigh]))
		{
			this.ReplaceMarkers(ref a, ref A_0);
		}
		this.ReplaceInBoth(ref a, ref A_0, this.GetKeywords()[this.aigi], '\u0091', true);
		this.ReplaceInBoth(ref a, ref A_0, this.GetKeywords()[this.unionTokenIndex], '\u008b', false);
		this.ReplaceInBoth(ref a, ref A_0, this.GetKeywords()[this.intersectTokenIndex], '\u008c', false);
		this.ReplaceInBoth(ref a, ref A_0, this.GetKeywords()[this.aigl], '\u008d', false);
	}

	/// <summary>
	/// Compares numerically when both values parse as numbers under the current culture, otherwise
	/// by string order. For example, "10" vs "9" gives 1, but "10" vs "9a" compares as strings. A
	/// null argument throws on ToString.
	/// </summary>
	private int CompareValues(object A_0, object A_1)
	{
		string value = A_0.ToString();
		string value2 = A_1.ToString();
		double num;
		double num2;
		if (double.TryParse(value, NumberStyles.Any, null, out num) && double.TryParse(value2, NumberStyles.Any, null, out num2))
		{
			return num.CompareTo(num2);
		}
		return value.CompareTo(value2);
	}

	/// <summary>
	/// Returns the index of the first ListSeparator found at nesting depth zero, or -1 if there is
	/// none. Scanning starts at index 1.
	/// </summary>
	private int FindLastSeparator(string A_0)
	{
		int num = -1;
		int num2 = 1;
		int num3 = 0;
		string text = this.ExtractLeadingToken(A_0);
		while (num == -1 && num2 < A_0.Length)
		{
			if (A_0[num2] == this.ListSeparator)
			{
				if (num3 == 0)
				{
					num = num2;
				}
				else
				{
					// A separator met inside a nested function closes one level. If that leaves
					// depth zero exactly at the final character, that position is returned.
					num3--;
					if (num3 == 0 && num2 == A_0.Length - 1)
					{
						num = num2;
					}
				}
			}
			else if (A_0[num2] == 'q')
			{
				int num4 = num2 + 1;
				if (num4 < A_0.Length)
				{
					// A 'q' followed by a name present in the function table opens a nesting
					// level. ParseToken gets a copy of the position, so the outer scan still
					// advances one character at a time.
					string text2 = this.ParseToken(ref A_0, ref num4, ref text);
					if (text2 != string.Empty && GetFunctionTable().ContainsKey(text2))
					{
						num3++;
					}
				}
			}
			num2++;
		}
		return num;
	}

	private double BinomialProbability(int A_0, int A_1, double A_2)
	{
		// Combines the ratio from ComputeProductRatio with p^A_1 * (1-p)^A_0, taking A_1 as the
		// success count and A_0 as the failure count.
		return this.ComputeProductRatio(A_1 - 1, A_0 + A_1 - 1) * Math.Pow(A_2, A_1) * Math.Pow(1.0 - A_2, A_0);
	}

	/// <summary>
	/// Gaussian density at A_0 with mean A_1 and standard deviation A_2. For example, at x = mean
	/// with sd 1 it gives 1/sqrt(2π) ≈ 0.3989.
	/// </summary>
	private double NormalDensity(double A_0, double A_1, double A_2)
	{
		return 1.0 / (Math.Sqrt(2.0 * Math.PI) * A_2) * Math.Exp(-(A_0 - A_1) * (A_0 - A_1) / (2.0 * (A_2 * A_2)));
	}

	/// <summary>
	/// Returns the normal cumulative value at A_0. It applies Simpson's rule over an interval
	/// symmetric about the mean A_1, with one end at A_0. The panel count starts at 32 and doubles
	/// up to ten times, stopping once the relative change falls below 1e-7.
	/// </summary>
	private double AdaptiveSimpson(double A_0, double A_1, double A_2)
	{
		int num = 32;
		double num2;
		double num3;
		if (A_0 > A_1)
		{
			num3 = A_1 - (A_0 - A_1);
			num2 = A_0;
		}
		else
		{
			num3 = A_0;
			num2 = A_1 + (A_1 - A_0);
		}
		double num4 = (num2 - num3) / (double)num;
		double num5 = num4 / 3.0;
		double num6 = this.NormalDensity(num3, A_1, A_2) + this.NormalDensity(num2, A_1, A_2);
		double num7 = 0.0;
		for (int i = 1; i < num; i += 2)
		{
			num7 += 4.0 * this.NormalDensity(num3 + (double)i * num4, A_1, A_2);
		}
		double num8 = 0.0;
		for (int j = 2; j < num; j += 2)
		{
			num8 += 2.0 * this.NormalDensity(num3 + (double)j * num4, A_1, A_2);
		}
		double num13 = num5 * (num6 + num8 + num7);
		double num14 = num13;
		double num15 = 1E-07;
		for (int k = 0; k < 10; k++)
		{
			num *= 2;
			// On doubling, every old point becomes an even point. Halving the old odd sum, which
			// carried a weight of 4, turns it into a weight of 2, so only the new odd points need
			// evaluating.
			num8 += num7 / 2.0;
			num7 = 0.0;
			num4 = (num2 - num3) / (double)num;
			for (int x = 0; x < num; x++)
			{
				if (x % 2 == 1)
				{
					num7 += this.NormalDensity(num3 + num4 * (double)x, A_1, A_2);
				}
			}
			num7 = 4.0 * num7;
			num5 = num4 / 3.0;
			num13 = num5 * (num6 + num8 + num7);
			if (Math.Abs((num13 - num14) / num14) < num15)
			{
				break;
			}
			num14 = num13;
		}
		// The integral covers the central mass. Above the mean the cumulative value is central +
		// (1 - central)/2, and below it only the left tail (1 - central)/2 remains.
		if (A_0 > A_1)
		{
			num13 += (1.0 - num13) / 2.0;
		}
		else
		{
			num13 = (1.0 - num13) / 2.0;
		}
		return num13;
	}

	/// <summary>
	/// Inverse standard normal cumulative value from three rational approximations. The lower tail
	/// applies for p &lt; 0.02425, the upper tail mirrors it with a negated sign for p &gt;
	/// 0.97575, and a central polynomial in (p - 0.5) covers the rest.
	/// </summary>
	private double InverseNormalCdf(double A_0)
	{
		double[] array = new double[6] { -39.69683028665376, 220.9460984245205, -275.9285104469687, 138.357751867269, -30.66479806614716, 2.506628277459239 };
		double[] array2 = new double[5] { -54.47609879822406, 161.5858368580409, -155.6989798598866, 66.80131188771972, -13.28068155288572 };
		double[] array3 = new double[6] { -0.007784894002430293, -0.3223964580411365, -2.400758277161838, -2.549732539343734, 4.374664141464968, 2.938163982698783 };
		double[] array4 = new double[4] { 0.007784695709041462, 0.3224671290700398, 2.445134137142996, 3.754408661907416 };
		double num = 0.02425;
		double num2 = 1.0 - num;
		double num3 = 0.0;
		double num4 = 0.0;
		if (A_0 < num)
		{
			num3 = Math.Sqrt(-2.0 * Math.Log(A_0));
			return (((((array3[0] * num3 + array3[1]) * num3 + array3[2]) * num3 + array3[3]) * num3 + array3[4]) * num3 + array3[5]) / ((((array4[0] * num3 + array4[1]) * num3 + array4[2]) * num3 + array4[3]) * num3 + 1.0);
		}
		if (num2 < A_0)
		{
			num3 = Math.Sqrt(-2.0 * Math.Log(1.0 - A_0));
			return 0.0 - (((((array3[0] * num3 + array3[1]) * num3 + array3[2]) * num3 + array3[3]) * num3 + array3[4]) * num3 + array3[5]) / ((((array4[0] * num3 + array4[1]) * num3 + array4[2]) * num3 + array4[3]) * num3 + 1.0);
		}
		num3 = A_0 - 0.5;
		num4 = num3 * num3;
		return (((((array[0] * num4 + array[1]) * num4 + array[2]) * num4 + array[3]) * num4 + array[4]) * num4 + array[5]) * num3 / (((((array2[0] * num4 + array2[1]) * num4 + array2[2]) * num4 + array2[3]) * num4 + array2[4]) * num4 + 1.0);
	}

	/// <summary>
	/// Searches for x where AdaptiveSimpson(x, A_1, A_2) equals the probability A_0 to a relative
	/// tolerance of 1e-7. The starting guess is chosen by band, for example mean + 2·sd for 0.5 ≤ p
	/// &lt; 0.95. Each run doubles the step size after undershoots and halves it after overshoots.
	/// </summary>
	private double SolveInverseIntegral(double A_0, double A_1, double A_2)
	{
		double num;
		if (A_0 < 0.05)
		{
			num = A_1 - 2.0 * A_2;
		}
		else if (A_0 < 0.5)
		{
			num = A_1;
		}
		else if (A_0 < 0.95)
		{
			num = A_1 + 2.0 * A_2;
		}
		else
		{
			num = A_1 + 5.0 * A_2;
		}
		double num2 = num / 2.0;
		double num3 = 0.0;
		double num5 = 1E-07;
		int num4 = 100;
		int attempts = 3;
		// A run that uses all 100 iterations restarts from half the current x. After three failed
		// runs the method returns -1.0.
		while (num4 == 100)
		{
			if (attempts <= 0)
			{
				return -1.0;
			}
			attempts--;
			num /= 2.0;
			num2 = num / 2.0;
			num4 = 0;
			while (num4 < 100)
			{
				num3 = this.AdaptiveSimpson(num, A_1, A_2);
				if (Math.Abs((num3 - A_0) / A_0) < num5)
				{
					break;
				}
				if (num3 < A_0)
				{
					num += num2;
				}
				else
				{
					num2 /= 2.0;
					// Shrinks the step so a downward move never takes x below zero.
					if (num - num2 < 0.0)
					{
						num2 = num / 2.0;
					}
					num -= num2;
				}
				num4++;
			}
		}
		return num;
	}

	private bool IsOutsideQuotes(string A_0, int A_1)
	{
		bool flag = false;
		int num;
		for (num = A_0.IndexOf('\u0092'); num > -1 && num < A_1; num = A_0.IndexOf('\u0092', num + 1))
		{
			flag = !flag;
		}
		return !flag;
	}

	internal string PrepareFormula(string A_0)
	{
		int key = 14;
		// Empty input is returned unchanged before any conversion.
		if (this.IsEmpty(A_0))
		{
			return A_0;
		}
		this.ConvertValue(ref A_0);
		if (ShouldNormalizeOperators())
		{
			this.NormalizeOperators(ref A_0);
		}
		if (GetFormulaPrefix() != '\0' && GetFormulaPrefix() == A_0[0])
		{
			A_0 = A_0.Substring(1);
		}
		string a = "";
		if (GetNamedRanges().Count > 0)
		{
			if (GetNamedRanges().ContainsKey(A_0.ToUpper()))
			{
				A_0 = ((string)GetNamedRanges()[A_0.ToUpper()]).ToUpper();
			}
			else if (this.TryResolveCell(A_0.ToUpper(), out a))
			{
				A_0 = a.ToUpper();
			}
		}
		// Quoted strings are lifted out into a table here, so the uppercasing and rewriting below
		// cannot alter them. ReplaceTokens restores them at the end.
		Hashtable hashtable = this.ExtractQuotedStrings(ref A_0);
		A_0 = A_0.Replace(this.aidd, this.QuoteText);
		A_0 = A_0.Replace(this.aide, this.QuoteText);
		A_0 = A_0.Replace("#N/A", "#N/A");
		A_0 = A_0.ToUpper(CultureInfo.InvariantCulture);
		if (A_0.IndexOf('!') > -1)
		{
			WorkbookContext context = GetThreadContext(this.aier);
			if (context.SheetReferences != null && context.SheetReferences.Count > 0)
			{
				try
				{
					this.NormalizeSheetRefs(ref A_0);
				}
				catch (Exception ex)
				{
					// With aign set, errors propagate. Otherwise the exception message itself is
					// returned as the prepared formula.
					if (aign)
					{
						throw ex;
					}
					return ex.Message;
				}
			}
		}
		// aifd is a one-shot flag: it is cleared here, and the whole formula is transformed as a
		// single range reference without any bracket collapsing.
		if (this.aifd)
		{
			this.aifd = false;
			return this.FormatRangeReference(this.TransformFormula(A_0));
		}
		A_0 = A_0.Replace(RecordTableEnumerator.b("", key), "");
		A_0 = A_0.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		A_0 = A_0.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		try
		{
			this.ParseSheetReferences(ref A_0);
		}
		catch (Exception ex2)
		{
			if (aign)
			{
				throw ex2;
			}
			return ex2.Message;
		}
		int num;
		// Collapses innermost groups first. The first ')' pairs with the last '(' before it, and
		// that group is replaced by its transformed contents. For example, in "(1+(2*3))" the
		// group "2*3" is transformed first, then the outer group.
		while ((num = A_0.IndexOf(')')) > -1)
		{
			int num2 = A_0.Substring(0, num).LastIndexOf('(');
			if (num2 == -1)
			{
				// A ')' without a matching '(' and an empty "()" each raise an ArgumentException
				// carrying a message from aiek.
				throw new ArgumentException(this.aiek[this.errorIndex]);
			}
			if (num2 == num - 1)
			{
				throw new ArgumentException(this.aiek[this.aiec]);
			}
			string text2 = A_0.Substring(num2 + 1, num - num2 - 1);
			A_0 = A_0.Substring(0, num2) + this.TransformFormula(text2) + A_0.Substring(num + 1);
		}
		// Any '(' left after collapsing has no closing bracket.
		if (A_0.IndexOf('(') > -1)
		{
			throw new ArgumentException(this.aiek[this.errorIndex]);
		}
		string text = this.TransformFormula(A_0);
		if (hashtable != null && hashtable.Count > 0)
		{
			this.ReplaceTokens(ref text, hashtable);
		}
		return text;
	}
}
