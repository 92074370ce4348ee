/*
 * Rewrites a formula string into an internal encoded form, and supplies the normal-distribution
 * helpers behind statistical functions. PrepareFormula drops a leading prefix, swaps a
 * whole-formula name for its definition, and pulls out tokens with ExtractTokens. It then
 * normalises separators and case and rewrites the innermost parenthesised group with
 * RewriteFormulaOperators until none remain, then puts the tokens back. ResolveNames splices
 * definitions into a formula at each operator or separator boundary. InverseNormal searches over
 * NormalCumulative, which integrates NormalDensity by Simpson's rule.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable
{
	private void ResolveNames(ref string formula)
	{
		// Characters that end a name candidate; slot 1 is overwritten from ListSeparator() so the
		// argument separator follows the current setting.
		char[] delimiters = new char[]
		{
			')',
			'\0',
			'}',
			'+',
			'-',
			'*',
			'/',
			'<',
			'>',
			'=',
			'&'
		};
		delimiters[1] = this.ListSeparator();
		// Skips a leading '(' so the first candidate starts at the name itself.
		int start = (formula.Length > 0 && formula[0] == '(') ? 1 : 0;
		string value = null;
		string resolved;
		// Length is relative to start; -1 means no delimiter follows, and the tail is then handled
		// as the last name after the splice step.
		int length = formula.Substring(start).IndexOfAny(delimiters);
		while (length > -1 && start + length < formula.Length)
		{
			resolved = "";
			// Names() is looked up with the exact substring; only on a miss is GetSheetRecords
			// tried.
			value = (string)this.Names()[formula.Substring(start, length)];
			if (value == null && this.GetSheetRecords(formula.Substring(start, length), out resolved))
			{
				value = resolved;
			}
			if (value != null)
			{
				// A found definition is uppercased and has its own sheet names and function calls
				// resolved before it is spliced in.
				value = value.ToUpper();
				this.UpperCaseSheetNames(ref value);
				this.ResolveFunctionCalls(ref value);
			}
			if (value == null)
			{
				// On a miss, steps over the delimiter and then to the next uppercase character,
				// e.g. "X+1*Y": "X" misses, start goes to 2, then past '1' and '*' to 4 at "Y".
				start += length + 1;
				while (start < formula.Length && !char.IsUpper(formula[start]))
				{
					start++;
				}
			}
			else
			{
				// Splices the definition over the name; start then moves past the definition and
				// the delimiter after it.
				formula = formula.Substring(0, start) + value + formula.Substring(start + length);
				start += value.Length + 1;
			}
			length = formula.Substring(start).IndexOfAny(delimiters);
			// A further delimiter keeps the loop going; otherwise the rest of the string, from
			// start to the end, is tried as the final name.
			if (length != -1 || start >= formula.Length)
			{
				continue;
			}
			if (this.Names().Count > 0)
			{
				value = (string)this.Names()[formula.Substring(start)];
			}
			if (value == null && this.GetSheetRecords(formula.Substring(start), out resolved))
			{
				value = resolved;
			}
			if (value != null)
			{
				value = value.ToUpper();
				this.UpperCaseSheetNames(ref value);
				this.ResolveFunctionCalls(ref value);
			}
			if (value != null)
			{
				formula = formula.Substring(0, start) + value;
				start += value.Length + 1;
			}
			// Guards start at or beyond the end, since Substring throws when start exceeds the
			// length.
			length = (start < formula.Length) ? formula.Substring(start).IndexOfAny(delimiters) : -1;
		}
	}

	private void EncodeOperators(ref string formula)
	{
		// The lowercase copy is used for case-insensitive matching, and ReplaceAllOccurrences
		// edits it in step with the original.
		string lower = formula.ToLower();
		if (lower.TrimStart().StartsWith(this.ErrorTexts()[this.LeadingOperatorIndex]))
		{
			this.ReplaceTokens(ref lower, ref formula);
		}
		// Each operator text from ErrorTexts() is replaced by a single control character, so later
		// passes see one character per operator.
		this.ReplaceAllOccurrences(ref lower, ref formula, this.ErrorTexts()[this.RangeOperatorIndex], '\u0091', true);
		this.ReplaceAllOccurrences(ref lower, ref formula, this.ErrorTexts()[this.UnaryOperatorIndex], '\u008B', false);
		this.ReplaceAllOccurrences(ref lower, ref formula, this.ErrorTexts()[this.PercentIndex], '\u008C', false);
		this.ReplaceAllOccurrences(ref lower, ref formula, this.ErrorTexts()[this.ConcatIndex], '\u008D', false);
	}

	private int CompareValues(object x, object y)
	{
		// Both sides are compared as numbers when both parse, so "10" sorts after "9"; otherwise
		// string CompareTo is used.
		string a = x.ToString();
		string b = y.ToString();
		double num2;
		double num3;
		if (double.TryParse(a, NumberStyles.Any, null, out num2) && double.TryParse(b, NumberStyles.Any, null, out num3))
		{
			return num2.CompareTo(num3);
		}
		return a.CompareTo(b);
	}

	private int FindClosingMarker(string formula)
	{
		// Returns the index of the matching CloseParenReplacement, or -1 when none is found.
		int result = -1;
		int depth = 0;
		string token = this.ExtractLeadingToken(formula);
		for (int i = 1; result == -1 && i < formula.Length; i++)
		{
			if (formula[i] == this.CloseParenReplacement)
			{
				if (depth == 0)
				{
					result = i;
				}
				else
				{
					depth--;
					if (depth == 0 && i == formula.Length - 1)
					{
						result = i;
					}
				}
			}
			else if (formula[i] == 'q')
			{
				int next = i + 1;
				if (next < formula.Length)
				{
					string name = this.ParseToken(ref formula, ref next, ref token);
					if (name != string.Empty && this.Bindings().ContainsKey(name))
					{
						depth++;
					}
				}
			}
		}
		return result;
	}

	private double NegativeBinomialProbability(int failures, int successes, double probability)
	{
		// Product of ProductRange(successes-1, failures+successes-1) with p^successes and
		// (1-p)^failures.
		return this.ProductRange(successes - 1, failures + successes - 1) * Math.Pow(probability, (double)successes) * Math.Pow(1.0 - probability, (double)failures);
	}

	private double NormalDensity(double x, double mean, double stdDev)
	{
		// 6.283185307179586 is 2π, giving the density 1/(√(2π)σ)·exp(-(x-μ)²/(2σ²)).
		return 1.0 / (Math.Sqrt(6.283185307179586) * stdDev) * Math.Exp(-(x - mean) * (x - mean) / (2.0 * stdDev * stdDev));
	}

	private double NormalCumulative(double x, double mean, double stdDev)
	{
		int intervals = 32;
		double lower;
		double upper;
		// Integrates over an interval symmetric about the mean, from mean-|x-mean| to
		// mean+|x-mean|, to get the central area.
		if (x > mean)
		{
			lower = mean - (x - mean);
			upper = x;
		}
		else
		{
			lower = x;
			upper = mean + (mean - x);
		}
		double step = (upper - lower) / intervals;
		double third = step / 3.0;
		double ends = this.NormalDensity(lower, mean, stdDev) + this.NormalDensity(upper, mean, stdDev);
		double odd = 0.0;
		for (int k = 1; k < intervals; k += 2)
		{
			odd += 4.0 * this.NormalDensity(lower + k * step, mean, stdDev);
		}
		double even = 0.0;
		for (int k = 2; k < intervals; k += 2)
		{
			even += 2.0 * this.NormalDensity(lower + k * step, mean, stdDev);
		}
		double area = third * (ends + even + odd);
		double previous = area;
		double tolerance = 1E-07;
		for (int round = 0; round < 10; round++)
		{
			intervals *= 2;
			// Doubling the intervals turns the old odd points into even points: halving their
			// weight-4 sum gives weight 2, so only the new odd points are evaluated.
			even += odd / 2.0;
			odd = 0.0;
			step = (upper - lower) / intervals;
			for (int k = 0; k < intervals; k++)
			{
				if (k % 2 == 1)
				{
					odd += this.NormalDensity(lower + step * k, mean, stdDev);
				}
			}
			odd = 4.0 * odd;
			third = step / 3.0;
			area = third * (ends + even + odd);
			// Stops once the relative change is under 1e-7, after at most ten doublings.
			if (Math.Abs((area - previous) / previous) < tolerance)
			{
				break;
			}
			previous = area;
		}
		// Converts the central area to a lower-tail probability. At x = μ+σ the area ≈ 0.6827,
		// giving 0.6827 + 0.1587 = 0.8413; when x equals the mean the area is 0 and the result is
		// 0.5.
		if (x > mean)
		{
			area += (1.0 - area) / 2.0;
		}
		else
		{
			area = (1.0 - area) / 2.0;
		}
		return area;
	}

	private double InverseStandardNormal(double probability)
	{
		double[] array = new double[]
		{
			-39.69683028665376,
			220.9460984245205,
			-275.9285104469687,
			138.357751867269,
			-30.66479806614716,
			2.506628277459239
		};
		double[] array2 = new double[]
		{
			-54.47609879822406,
			161.5858368580409,
			-155.6989798598866,
			66.80131188771972,
			-13.28068155288572
		};
		double[] array3 = new double[]
		{
			-0.007784894002430293,
			-0.3223964580411365,
			-2.400758277161838,
			-2.549732539343734,
			4.374664141464968,
			2.938163982698783
		};
		double[] array4 = new double[]
		{
			0.007784695709041462,
			0.3224671290700398,
			2.445134137142996,
			3.754408661907416
		};
		// Below 0.02425 and above 1-0.02425, the tail formula in √(-2 ln p) is used; the upper
		// tail mirrors it through 1-p with the sign flipped.
		double num = 0.02425;
		double high = 1.0 - num;
		double num3;
		if (probability < num)
		{
			num3 = Math.Sqrt(-2.0 * Math.Log(probability));
			return (((((array3[0] * num3 + array3[1]) * num3 + array3[2]) * num3 + array3[3]) * num3 + array3[4]) * num3 + array3[5]) / ((((array4[0] * num3 + array4[1]) * num3 + array4[2]) * num3 + array4[3]) * num3 + 1.0);
		}
		if (high < probability)
		{
			num3 = Math.Sqrt(-2.0 * Math.Log(1.0 - probability));
			return -(((((array3[0] * num3 + array3[1]) * num3 + array3[2]) * num3 + array3[3]) * num3 + array3[4]) * num3 + array3[5]) / ((((array4[0] * num3 + array4[1]) * num3 + array4[2]) * num3 + array4[3]) * num3 + 1.0);
		}
		// The central region is a rational function of q = p-0.5 and r = q².
		double num2 = probability - 0.5;
		num3 = num2 * num2;
		return (((((array[0] * num3 + array[1]) * num3 + array[2]) * num3 + array[3]) * num3 + array[4]) * num3 + array[5]) * num2 / (((((array2[0] * num3 + array2[1]) * num3 + array2[2]) * num3 + array2[3]) * num3 + array2[4]) * num3 + 1.0);
	}

	private double InverseNormal(double probability, double mean, double stdDev)
	{
		double guess;
		// The starting guess depends on the probability band, e.g. p = 0.7, mean 10, sd 2 gives
		// 14, which the first attempt halves to 7 with step 3.5.
		if (probability < 0.05)
		{
			guess = mean - 2.0 * stdDev;
		}
		else if (probability < 0.5)
		{
			guess = mean;
		}
		else if (probability < 0.95)
		{
			guess = mean + 2.0 * stdDev;
		}
		else
		{
			guess = mean + 5.0 * stdDev;
		}
		double step = guess / 2.0;
		double value = 0.0;
		double tolerance = 1E-07;
		int iterations = 100;
		int attempts = 3;
		while (true)
		{
			// Iterations start at 100 so the first attempt runs; a count below 100 means the inner
			// search broke on convergence.
			if (iterations != 100)
			{
				return guess;
			}
			if (attempts <= 0)
			{
				// After three attempts without convergence, -1.0 is returned.
				return -1.0;
			}
			attempts--;
			guess /= 2.0;
			step = guess / 2.0;
			iterations = 0;
			while (iterations < 100)
			{
				value = this.NormalCumulative(guess, mean, stdDev);
				if (Math.Abs((value - probability) / probability) < tolerance)
				{
					break;
				}
				// Below the target the guess moves up by step; otherwise the step is halved,
				// capped so the guess stays non-negative, and the guess moves down.
				if (value < probability)
				{
					guess += step;
				}
				else
				{
					step /= 2.0;
					if (guess - step < 0.0)
					{
						step = guess / 2.0;
					}
					guess -= step;
				}
				iterations++;
			}
		}
	}

	private bool IsOutsideMarkers(string text, int position)
	{
		int num = text.IndexOf('\u0092');
		bool flag2 = false;
		while (num > -1 && num < position)
		{
			flag2 = !flag2;
			num = text.IndexOf('\u0092', num + 1);
		}
		return !flag2;
	}

	internal string PrepareFormula(string formula)
	{
		// Null or empty input comes back unchanged.
		if (this.IsNullOrEmptyName(formula))
		{
			return formula;
		}
		this.RaiseTextFormatting(ref formula);
		if (this.IsDirty())
		{
			this.EncodeOperators(ref formula);
		}
		// A FormulaPrefix of 0 means there is no prefix to strip.
		if (this.FormulaPrefix() != 0 && this.FormulaPrefix() == formula[0])
		{
			formula = formula.Substring(1);
		}
		if (this.Names().Count > 0)
		{
			if (this.Names().ContainsKey(formula.ToUpper()))
			{
				formula = ((string)this.Names()[formula.ToUpper()]).ToUpper();
			}
			else
			{
				string resolved = "";
				if (this.GetSheetRecords(formula.ToUpper(), out resolved))
				{
					formula = resolved.ToUpper();
				}
			}
		}
		// Tokens are pulled out before uppercasing and bracket rewriting and put back at the end,
		// so they pass through those steps unchanged.
		Hashtable tokens = this.ExtractTokens(ref formula);
		formula = formula.Replace(this.FirstSeparator, this.SeparatorReplacement);
		formula = formula.Replace(this.SecondSeparator, this.SeparatorReplacement);
		formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		formula = formula.ToUpper(CultureInfo.InvariantCulture);
		// Sheet names are uppercased only when the formula has '!' and the thread's registry has
		// entries.
		if (formula.IndexOf('!') > -1)
		{
			EngineRegistry registry = this.GetThreadContext(this.formulaEngine);
			if (registry.Entries != null && registry.Entries.Count > 0)
			{
				try
				{
					this.UpperCaseSheetNames(ref formula);
				}
				catch (Exception ex)
				{
					// With isLocked set the error is rethrown; otherwise its message is returned
					// as the result.
					if (this.isLocked)
					{
						throw;
					}
					return ex.Message;
				}
			}
		}
		if (this.HasQuotedPrefix)
		{
			// The flag is cleared once used, so later calls take the normal path.
			this.HasQuotedPrefix = false;
			return this.FormatAdjacentRange(this.RewriteFormulaOperators(formula));
		}
		formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), "");
		formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		try
		{
			this.ResolveFunctionCalls(ref formula);
		}
		catch (Exception ex2)
		{
			if (this.isLocked)
			{
				throw;
			}
			return ex2.Message;
		}
		int close;
		// Rewrites innermost groups first. In "(A+(B*C))" the first ')' is at 7 and the nearest
		// '(' before it is at 3, so "B*C" is rewritten before the outer group.
		while ((close = formula.IndexOf(')')) > -1)
		{
			int open = formula.Substring(0, close).LastIndexOf('(');
			if (open == -1)
			{
				throw new ArgumentException(this.ErrorMessages[this.MessageIndex2]);
			}
			// Empty brackets "()" throw, as do a ')' with no '(' before it and any '(' left over
			// afterwards.
			if (open == close - 1)
			{
				throw new ArgumentException(this.ErrorMessages[this.ArgumentIndex]);
			}
			string inner = formula.Substring(open + 1, close - open - 1);
			formula = formula.Substring(0, open) + this.RewriteFormulaOperators(inner) + formula.Substring(close + 1);
		}
		if (formula.IndexOf('(') > -1)
		{
			throw new ArgumentException(this.ErrorMessages[this.MessageIndex2]);
		}
		string result = this.RewriteFormulaOperators(formula);
		if (tokens != null && tokens.Count > 0)
		{
			this.ReplaceTokens(ref result, tokens);
		}
		return result;
	}
}
