/*
 * Each public method evaluates one spreadsheet-style function from its raw argument text and
 * returns the answer as a string. Arguments are split with SplitArguments2, cleaned with
 * NormalizeToken and parsed with double.TryParse. Argument-count errors and some bad values return
 * an entry of the aiek table, while several methods return "0" when parsing fails.
 * ResolveNamedValue instead works on shared evaluator state: the aidr key list, the aidu and aife
 * counters and the aijg() dictionary.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable
{
#region Methods
  public string ComputeSignedProduct(string args)
	{
		double val = 0;
		int sign = 0;
		double result = 0;

		if (!double.TryParse(this.NormalizeToken(args), NumberStyles.Any, null, out val))
		{
			return this.aiek[aiex];
		}
		// The sign is saved before the magnitude is rounded up to a whole number, so 0 gives 0.
		// For example, -2.3 rounds up to 3, which is odd, so the result is -4.
		sign = Math.Sign(val);
		val = Math.Abs(val);
		if ((int)val != val)
		{
			val = (int)(val + 1);
		}
		// An odd magnitude is raised by one, which makes every whole-number result even.
		if (val % 2 != 1)
		{
			result = sign * val;
		}
		else
		{
			result = sign * (val + 1);
		}
		return result.ToString();
	}
  public string ComputeFirstPairProduct(string args)
	{
		double val = 0;
    string m;
    string n;
		this.aiiy(ref args);
		string[] varContent = this.SplitArguments2(args);
		if (varContent.GetLength(0) != 2)
		{
			return this.aiek[MatrixResultIndex];
		}
		m = this.NormalizeToken(varContent[0]);
		n = this.NormalizeToken(varContent[1]);
		// Numeric arguments are rewritten through ToString so that equal numbers written
		// differently, such as "1.0" and "1", compare as equal strings.
		if (double.TryParse(m, out val))
		{
			m = val.ToString();
		}
		if (double.TryParse(n, out val))
		{
			n = val.ToString();
		}
		if (m == n)
		{
			return this.TrueText;
		}
		return this.aieh;
	}
  public string ComputeExponential(string args)
	{
		return this.ApplyFunction(args, new DoubleFunction(Math.Exp)).ToString();
	}
  public string ComputeExponentialDistribution(string args)
	{
		string[] varContent = this.SplitArguments2(args);
		int num = varContent.GetLength(0);
		double val = 0;
		double x = 0;
		double result = 0;
		bool cumulative;
		if (num != 3)
		{
			return this.aiek[DefaultIndex];
		}
		for (int i = 0; i < num; i++)
		{
			varContent[i] = this.NormalizeToken(varContent[i]);
		}
		if (!double.TryParse(varContent[0], NumberStyles.Any, null, out x))
		{
			return result.ToString();
		}
		if (!double.TryParse(varContent[1], NumberStyles.Any, null, out val))
		{
			return result.ToString();
		}
		// The cumulative form is used only when the third argument equals TrueText exactly; any
		// other text selects the density form.
		cumulative = varContent[2] == this.TrueText;
		if (cumulative)
		{
			result = 1.0 - Math.Exp(-val * x);
		}
		else
		{
			result = val * Math.Exp(-val * x);
		}
		return result.ToString();
	}
	public string ComputeTableLookup(string args)
	{
    double val = 0;
    double result = 0;
		if (!double.TryParse(this.NormalizeToken(args), NumberStyles.Any, null, out val) || !(val >= 0))
		{
			return this.aiek[aiex];
		}
		// Fractions are truncated. Up to 12 the value comes from the aieg table; above that,
		// aieg[12] is multiplied by 13 through number, so 14 gives aieg[12]*13*14.
		int number = (int)val;
		if (number <= 12)
		{
			result = aieg[number];
		}
		else
		{
			result = aieg[12];
			for (int i = 13; i <= number; i++)
			{
				result *= i;
			}
		}
		return result.ToString();
	}

  public string ReturnDefaultText(string args)
	{
		return this.aieh;
	}
  public string ComputeLogCombination(string args)
	{
		string[] varContent = this.SplitArguments2(args);
		int num = varContent.GetLength(0);
		double x = 0;
		double df1 = 0;
		double df2 = 0;
		double result = 0;
		if (num != 3)
		{
			return this.aiek[DefaultIndex];
		}
		for (int i = 0; i < num; i++)
		{
			varContent[i] = this.NormalizeToken(varContent[i]);
		}
		if (!double.TryParse(varContent[0], NumberStyles.Any, null, out x)
			|| !double.TryParse(varContent[1], NumberStyles.Any, null, out df1)
			|| !double.TryParse(varContent[2], NumberStyles.Any, null, out df2))
		{
			return result.ToString();
		}
		// The log-gamma terms are combined before a single Exp. The degrees of freedom keep their
		// fractional part here but are truncated to int when passed to IntegrateDensity.
		double factor = Math.Exp(this.LogGamma((df1 + df2) / 2) - this.LogGamma(df1 / 2) - this.LogGamma(df2 / 2) + df1 / 2 * Math.Log(df1 / df2));
		result = 1.0 - factor * this.IntegrateDensity(x, (int)df1, (int)df2);
		return result.ToString();
	}
  public string FindSubstringPosition(string args)
	{
		string[] varContent = this.SplitArguments2(args);
		if (varContent.Length != 2 && varContent.Length != 3)
		{
			return this.aiek[DefaultIndex];
		}
		string find = this.UnwrapDelimiters(this.NormalizeToken(varContent[0]));
		string within = this.UnwrapDelimiters(this.NormalizeToken(varContent[1]));
		// Positions are 1-based. For find "b" in "abcb" with start 3, IndexOf searches from 2,
		// finds 3 and returns "4".
		int start = 1;
		if (varContent.Length == 3)
		{
			string text = this.NormalizeToken(varContent[2]);
			if (!int.TryParse(text, out start))
			{
				start = 1;
			}
		}
		if (start <= 0 || start > within.Length)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 12);
		}
		int index = within.IndexOf(find, start - 1);
		if (index < 0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 12);
		}
		return (index + 1).ToString();
	}
  public string ComputeRegressionEstimate(string args)
	{
		string[] varContent = this.SplitArguments2(args);
		int num = varContent.GetLength(0);
		double probability = 0;
		double df1 = 0;
		double df2 = 0;
		double result = 0;
		if (num != 3)
		{
			return this.aiek[DefaultIndex];
		}
		for (int i = 0; i < num; i++)
		{
			varContent[i] = this.NormalizeToken(varContent[i]);
		}
		// The probability must lie strictly between 0 and 1. Otherwise result stays 0 and is
		// reported through aiek[aifg], like any non-positive inverse.
		if (double.TryParse(varContent[0], NumberStyles.Any, null, out probability)
			&& probability > 0 && probability < 1
			&& double.TryParse(varContent[1], NumberStyles.Any, null, out df1)
			&& double.TryParse(varContent[2], NumberStyles.Any, null, out df2))
		{
			result = this.InverseFDistribution(probability, (int)df1, (int)df2);
		}
		if (result <= 0)
		{
			return this.aiek[aifg];
		}
		return result.ToString();
	}
  public string ComputeFisherTransform(string args)
	{
		double val = 0;
		double result = 0;
    string[] content = this.SplitArguments2(args);
		if (content.GetLength(0) != 1)
		{
			return this.aiek[DefaultIndex];
		}
		string text = this.NormalizeToken(content[0]);
		// Inputs outside (-1, 1) leave the result at 0. For 0.5 the result is 0.5*ln(3), about
		// 0.5493.
		if (double.TryParse(text, NumberStyles.Any, null, out val) && val > -1 && val < 1)
		{
			result = 0.5 * Math.Log((1 + val) / (1 - val));
		}
		return result.ToString();
	}
  public string ComputeHyperbolicTangent(string args)
	{
    double val = 0;
    double result = 0;
    string[] constructorList = this.SplitArguments2(args);
    if (constructorList.GetLength(0) != 1)
    {
      return this.aiek[DefaultIndex];
    }
    string text = this.NormalizeToken(constructorList[0]);
    if (double.TryParse(text, NumberStyles.Any, null, out val))
    {
      // tanh is computed from one exponential: (e^2x - 1)/(e^2x + 1). For example, 0 gives 0.
      double exp = Math.Exp(2.0 * val);
      result = (exp - 1.0) / (exp + 1.0);
    }
    return result.ToString();
	}
  public string FormatNumberWithCulture(string args)
	{
    double number = 0;
    double decimals = 0;
    double noCommas = 0;
    bool flag = false;
    NumberFormatInfo numberFormatInfo;

    string[] varContent = this.SplitArguments2(args);
    // The first argument is read before the count is checked, and missing second or third
    // arguments fall back to the same value that is later used as the format string.
    string first = varContent[0];
		string text4 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 10);
		string text5 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 10);
		int count = varContent.GetLength(0);
		if (count > 1)
		{
			text4 = varContent[1];
		}
		if (count > 2)
		{
			text5 = varContent[2];
		}
		first = this.NormalizeToken(first);
		text4 = this.NormalizeToken(text4);
		text5 = this.NormalizeToken(text5);
		double.TryParse(first, NumberStyles.Any, null, out number);
		// Unparsable decimals default to 2, and fractional digit counts are truncated by the int
		// cast.
		if (!double.TryParse(text4, NumberStyles.Any, null, out decimals))
		{
			decimals = 2;
		}
		// A numeric third argument drops group separators when it is non-zero. Otherwise the
		// upper-cased text is matched against aieh and TrueText, and anything else ends formatting
		// early.
		if (double.TryParse(text5, NumberStyles.Any, null, out noCommas))
		{
			flag = noCommas != 0;
		}
		else if (text5.ToUpper() == this.aieh)
		{
			flag = false;
		}
		else if (text5.ToUpper() == this.TrueText)
		{
			flag = true;
		}
		else
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 10);
		}

		// The current culture's format is cloned so that the digit and separator changes stay
		// local to this call.
		numberFormatInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
		numberFormatInfo.NumberDecimalDigits = (int)decimals;
		if (flag)
		{
			numberFormatInfo.NumberGroupSeparator = "";
		}
		return string.Format(numberFormatInfo, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 10), new object[] { number });
	}
  public string ComputeCeilingMultiple(string args)
	{
		string[] varContent = this.SplitArguments2(args);
		double number = 0;
		double significance = 0;
		double result = 0;
		if (varContent.GetLength(0) != 2)
		{
			return this.aiek[DefaultIndex];
		}
		if (!double.TryParse(this.NormalizeToken(varContent[0]), NumberStyles.Any, null, out number)
			|| !double.TryParse(this.NormalizeToken(varContent[1]), NumberStyles.Any, null, out significance)
			|| number == 0)
		{
			return result.ToString();
		}
		// Zero or opposite-signed significance returns aiek[aiex].
		if (number * significance <= 0)
		{
			return this.aiek[aiex];
		}
		// The ceiling multiple is then stepped back toward zero. For 7 and 2, 3.5 rounds up to 4
		// and gives 8, which is stepped down to 6. For -7 and -2 it gives -8, which is stepped up
		// to -6.
		result = Math.Ceiling(number / significance) * significance;
		if (significance > 0)
		{
			while (result > number)
			{
				result -= significance;
			}
		}
		else
		{
			while (result < number)
			{
				result -= significance;
			}
		}
		return result.ToString();
	}
  public string ComputeLinearForecast(string args)
	{
		string[] varContent = this.SplitArguments2(args);
		double x = 0;
		if (varContent.GetLength(0) != 3)
		{
			return this.aiek[DefaultIndex];
		}
		string text = this.NormalizeToken(varContent[0]);
		if (!double.TryParse(text, NumberStyles.Any, null, out x))
		{
			return this.aiek[aiex];
		}
		// The second argument holds the Y values and the third holds the X values, so the two
		// lists must have the same length.
		double[] knownY = this.ParseNumericList(varContent[1]);
		double[] knownX = this.ParseNumericList(varContent[2]);
		int count = knownX.GetLength(0);
		if (count <= 0 || count != knownY.GetLength(0))
		{
			return this.aiek[DefaultIndex];
		}
		double meanX = 0;
		double meanY = 0;
		for (int i = 0; i < count; i++)
		{
			meanX += knownX[i];
			meanY += knownY[i];
		}
		meanX /= count;
		meanY /= count;
		double sumXY = 0;
		double sumXX = 0;
		for (int i = 0; i < count; i++)
		{
			double dx = knownX[i] - meanX;
			sumXY += dx * (knownY[i] - meanY);
			sumXX += dx * dx;
		}
		// This is an ordinary least-squares fit. For X {1,2,3}, Y {2,4,6} and x 4, sumXY is 4 and
		// sumXX is 2, so the slope is 2, the intercept is 0 and the result is 8.
		double slope = sumXY / sumXX;
		double intercept = meanY - slope * meanX;
		double result = intercept + slope * x;
		return result.ToString();
	}
  public string ResolveNamedValue(string args)
	{
		if (this.hasCache)
		{
			if (this.aife > 0)
			{
				// When aidu is 0, the key list is restarted with only the current key.
				if (this.aidu == 0)
				{
					this.aidr.Clear();
					this.aidr.Add(this.CurrentKey);
				}
				else if (this.aidr.IndexOf(this.CurrentKey) > -1)
				{
					if (!this.aijg().ContainsKey(this.CurrentKey))
					{
						this.aijg().Add(this.CurrentKey, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 4));
					}
					return this.aijg()[this.CurrentKey].ToString();
				}
			}
			else if (this.aidu == 0)
			{
				this.aidr.Clear();
				this.aidr.Add(this.CurrentKey);
			}
			else
			{
				// With aife not positive, seeing a key that is already listed resets aidu and the
				// list before the exception is thrown, so the next evaluation starts clean.
				if (this.aidr.IndexOf(this.CurrentKey) > -1)
				{
					this.aidu = 0;
					this.aidr.Clear();
					throw new ArgumentException(this.aiek[this.aids]);
				}
				this.aidr.Add(this.CurrentKey);
			}
		}
		string text = this.ExpandFormulas(args);
		// When aijw() holds, one pair of surrounding QuoteText characters is stripped. The length
		// check keeps a lone quote character unchanged.
		if (this.aijw() && text.Length > 1 && text[0] == this.QuoteText[0] && text[text.Length - 1] == this.QuoteText[0])
		{
			text = text.Substring(1, text.Length - 2);
		}
		return text;
	}
	#endregion
}
