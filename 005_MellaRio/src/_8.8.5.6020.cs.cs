/*
 * Spreadsheet-style formula functions for FormulaEvaluator4, each taking raw argument text and
 * returning its result as a string. Arguments are split with SplitTokens, resolved through
 * EvaluateOperand, ExpandRangeCells or ExpandFormula, and parsed as doubles; list functions get
 * arrays from ParseNumericValues or ParseNumericArguments. Most failed argument checks return an
 * entry of aidp instead of throwing. Evaluation exceptions are rethrown as the pending exception
 * when aift is set, or else their message becomes the result. The statistical functions share
 * ComputeStandardDeviation, which also returns the mean.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;

internal partial class FormulaEvaluator4 : IDisposable
{
	public string SecondOfDateTime(string expression)
	{
		DateTime dt = DateTime.Now;
		expression = EvaluateOperand(expression);
		// If the operand contains aigl, it is removed and the rest is parsed with no catch, so a
		// bad date throws here. Otherwise a failed date parse falls back to an OLE Automation day
		// number. If both parses fail, dt is still DateTime.Now and the current second is
		// returned.
		if (expression.IndexOf(aigl) > -1)
		{
			expression = expression.Replace(aigl, "");
			dt = DateTime.Parse(expression);
		}
		else
		{
			try
			{
				dt = DateTime.Parse(expression);
			}
			catch
			{
				double db;
				if (double.TryParse(expression, 
					NumberStyles.Any,
					null,
					out db))
				{
					dt = DateTime.FromOADate(db);
				}
			}
		}
		return dt.Second.ToString();
	}

	public string NumericSign(string expression)
	{
		double op1;
		string s1;
		int sign = 0;
		// Path one is a plain literal: it does not start with a letter and has no list separator
		// or colon, so it is parsed directly. For example, "-3.5" gives "-1".
		if (expression.Length > 0
			&& !char.IsLetter(expression[0])
			&& expression.IndexOfAny(new char[2]{GetListSeparator(),':'}) == -1)
		{
			if (!double.TryParse(expression,
				NumberStyles.AllowLeadingWhite |
				NumberStyles.AllowTrailingWhite |
				NumberStyles.AllowLeadingSign |
				NumberStyles.AllowTrailingSign |
				NumberStyles.AllowDecimalPoint |
				NumberStyles.AllowThousands |
				NumberStyles.AllowExponent,
				null,
				out op1))
			{
				return aidp[aieh];
			}
			return Math.Sign(op1).ToString();
		}
		if (expression.Length > 0
			&& (expression[0] == '\u0092'
			|| expression[0] == 'u'
			|| expression[0] == 'n'
			|| expression.IndexOfAny(aign) > -1))
		{
			expression = expression.Replace('{', '(');
			expression = expression.Replace('}', ')');
			try
			{
				s1 = ExpandFormula(expression);
			}
			catch (Exception e)
			{
				// When aift is set and an exception is pending, that exception is thrown in place
				// of the caught one. Otherwise the caught exception's message is returned as the
				// function result.
				if (aift && GetPendingException() != null)
				{
					throw GetPendingException();
				}
				else
				{
					return e.Message;
				}
			}
			if (!double.TryParse(s1,
				NumberStyles.AllowLeadingWhite |
				NumberStyles.AllowTrailingWhite |
				NumberStyles.AllowLeadingSign |
				NumberStyles.AllowTrailingSign |
				NumberStyles.AllowDecimalPoint |
				NumberStyles.AllowThousands |
				NumberStyles.AllowExponent,
				null,
				out op1))
			{
				return aidp[aieh];
			}
			return Math.Sign(op1).ToString();
		}
		// Path three treats the text as a range and returns the sign of the first cell that
		// evaluates to a number. Empty or non-numeric cells are skipped, and if no cell qualifies
		// the result is "0".
		string[] zalnenor = ExpandRangeCells(expression);

		for (int i = 0; i < zalnenor.Length; i++)
		{
			string s = zalnenor[i];
			try
			{
				s1 = EvaluateOperand(s);
			}
			catch (Exception e)
			{
				if (aift && GetPendingException() != null)
				{
					throw GetPendingException();
				}
				else
				{
					return e.Message;
				}
			}
			if (s1.Length > 0 && double.TryParse(s1,
				NumberStyles.AllowLeadingWhite |
				NumberStyles.AllowTrailingWhite |
				NumberStyles.AllowLeadingSign |
				NumberStyles.AllowTrailingSign |
				NumberStyles.AllowDecimalPoint |
				NumberStyles.AllowThousands |
				NumberStyles.AllowExponent,
				null,
				out op1))
			{
				return Math.Sign(op1).ToString();
			}
		}
		return sign.ToString();
	}

	public string SineValue(string expression)
	{
		return EvaluateWithFunction(expression, new DoubleFunction(Math.Sin)).ToString();
	}

	public string HyperbolicSineValue(string expression)
	{
		return this.EvaluateWithFunction(expression, new DoubleFunction(Math.Sinh)).ToString();
	}

	public string Skewness(string expression)
	{
		double[] vals = ParseNumericValues(expression);
		int nVals = vals.GetLength(0);
		// At least three values are needed because the scale factor divides by nVals - 2.
		if(nVals < 3)
		{
			return aidp[aiec];
		}
		else
		{
			double mean = 0.0;
			double sd = ComputeStandardDeviation(vals, out mean);
			double skew = 0.0;
			// Sums the cubed standardized deviations, then scales by n / ((n-1)(n-2)).
			for(int i = 0; i < nVals; i++)
			{
				skew += Math.Pow((vals[i] - mean) / sd, 3.0);
			}
			double rv = (double)nVals * skew / (double)(nVals - 1) 
				/ (double)(nVals - 2);
			return rv.ToString();
		}
	}

	public string RatioOfDifferences(string expression)
	{
		string[] zalnenor;
		double fMinVal, fMaxVal, fRange;
		int i;

		zalnenor = SplitTokens(expression);
		// Needs exactly three operands. The result is (first - second) / third; for example, 10,
		// 4, 3 gives 2.
		if (zalnenor.GetLength(0) != 3)
		{
			return aidp[aifi];
		}

		for(i = 0; i < zalnenor.Length; i++)
		{
			zalnenor[i] = EvaluateOperand(zalnenor[i]);
		}

		if(!double.TryParse(zalnenor[0], 
			NumberStyles.Any, 
			null,
			out fMinVal)
			|| !double.TryParse(zalnenor[1],
			NumberStyles.Any,
			null,
			out fMaxVal)
			|| !double.TryParse(zalnenor[2],
			NumberStyles.Any,
			null,
			out fRange))
		{
			return aidp[aiec];
		}
		
		double rv = (double)(fMinVal - fMaxVal) / fRange;
		return rv.ToString();
	}

	public string RegressionSlope(string expression)
	{
		string[] zalnenor;
		zalnenor = SplitTokens(expression);
		// The first token holds the y values and the second holds the x values.
		if (zalnenor.Length != 2)
		{
			return aidp[ResultIndex];
		}

		double[] yvals = ParseNumericValues(zalnenor[0]);
		double[] xvals = ParseNumericValues(zalnenor[1]);
		int nVals = xvals.GetLength(0);
		// More than two pairs are required, and the two lists must have the same length.
		if(nVals <= 2)
		{
			return aidp[ResultIndex];
		}
		if(nVals != yvals.GetLength(0))
		{
			return aidp[ResultIndex];
		}

		double fmy, fmx, sxy, sxx, vxi;
		fmx = fmy = 0.0;
		for(int j = 0; j < nVals; j++)
		{
			fmx += xvals[j];
			fmy += yvals[j];
		}
		
		fmx /= (double)(nVals);
		fmy /= (double)nVals;

		sxy = sxx = 0.0;
		// The slope is Sxy / Sxx. With x = 1,2,3 and y = 2,4,6, the means are 2 and 4, so sxy = 4,
		// sxx = 2 and the slope is 2. If all x values are equal, sxx is 0, and double division
		// gives Infinity or NaN instead of throwing.
		for(int i = 0; i < nVals; i++)
		{
			vxi = xvals[i] - fmx;
			sxy += vxi * (yvals[i] - fmy);
			sxx += vxi * vxi;
		}

        double b = sxy/sxx;
        return b.ToString();
    
    }

	public string Quantile(string expression)
	{
		string k;
		int nOp;
		double[] data;
		string[] zalnenor;
		double n;

		zalnenor = SplitTokens(expression);
		if (zalnenor.Length != 2)
		{
			return aidp[ResultIndex];
		}

		k = EvaluateOperand(zalnenor[1]);
		// NumberStyles.Integer rejects decimals, so "2.5" fails here.
		if (!double.TryParse(k, NumberStyles.Integer, null, out n))
		{
			return aidp[aiec];
		}
		nOp = (int)n;

		data = ParseNumericValues(zalnenor[0]);
		// The rank k is 1-based. Array.Sort reorders the parsed array in place, so data[k-1] is
		// the k-th smallest value. For example, data 5,1,3 with k = 2 gives "3".
		if(nOp < 1 || nOp > data.GetLength(0))
		{
			return aidp[aiec];
		}

		Array.Sort(data);
		return data[nOp - 1].ToString();
	}

	public string SquareRootValue(string expression)
	{
		return this.EvaluateWithFunction(expression, new DoubleFunction(Math.Sqrt)).ToString();
	}

	public string NormalizedDifference(string expression)
	{
		string[] zalnenor;
		double x, mean, sd;
		int i;
		zalnenor = SplitTokens(expression);
		if (zalnenor.Length != 3)
		{
			return aidp[ResultIndex];
		}

		double z = 0.0;
		for(i = 0; i < zalnenor.Length; i++)
		{
			zalnenor[i] = EvaluateOperand(zalnenor[i]);
		}

		// If any operand is not numeric, this returns "0" rather than an aidp entry. An sd of 0
		// gives Infinity or NaN.
		if(!double.TryParse(zalnenor[0], 
			NumberStyles.Any, 
			null,
			out x)
			|| !double.TryParse(zalnenor[1], 
			NumberStyles.Any, 
			null,
			out mean)
			|| !double.TryParse(zalnenor[2], 
			NumberStyles.Any, 
			null,
			out sd))
		{
			return z.ToString();
		}
		z = (x - mean) / sd;

		return z.ToString();
	}

	public string StandardDeviation(string expression)
	{
		double[] vals = ParseNumericValues(expression);
		int nVals = vals.GetLength(0);
		if(nVals < 2)
		{
			return aidp[aiec];
		}

		double mean = 0.0;
		// The mean returned through the out parameter is not used here.
		return this.ComputeStandardDeviation(vals, out mean).ToString();
	}

	public string StandardDeviationFromList(string expression)
	{
		double[] vals = ParseNumericArguments(expression);
		int nVals = vals.GetLength(0);
		if(nVals < 2)
		{
			return aidp[aiec];
		}

		double mean = 0.0;
		return this.ComputeStandardDeviation(vals, out mean).ToString();
	}

    public string PopulationStandardDeviation(string expression)
    {
		double[] vals = ParseNumericValues(expression);
		int nVals = vals.GetLength(0);
		if(nVals < 2)
		{
			return aidp[aiec];
		}
		double mean = 0.0;
		double sd = this.ComputeStandardDeviation(vals, out mean);
		// Rescales the shared deviation by sqrt((n-1)/n); for n = 4 the factor is about 0.866.
		return (sd * Math.Sqrt((double)(nVals - 1)) / Math.Sqrt((double)nVals)).ToString();
    }

	public string PopulationStandardDeviationFromList(string expression)
	{
		double[] vals = ParseNumericArguments(expression);
		int nVals = vals.GetLength(0);
		if(nVals < 2)
		{
			return aidp[aiec];
		}
		double mean = 0.0;
		double sd = this.ComputeStandardDeviation(vals, out mean);
		return (sd * Math.Sqrt((double)(nVals - 1)) / Math.Sqrt((double)nVals)).ToString();
	}

	public string Correlation(string expression)
	{
		double[] tvals, yvals;
		int nVals=0, j;
		double fmt = 0.0, fmy = 0.0;
		double vt, vy;

		string[] zalnenor;
		zalnenor = SplitTokens(expression);
		if (zalnenor.Length != 2)
		{
			return aidp[ResultIndex];
		}

		// tvals comes from the first token and yvals from the second. Note that vt holds y
		// deviations and vy holds t deviations, so sxx sums squared y deviations and syy sums
		// squared t deviations.
		tvals = ParseNumericValues(zalnenor[0]);
		yvals = ParseNumericValues(zalnenor[1]);
		nVals = yvals.GetLength(0);

		if(nVals <= 2)
		{
			return aidp[ResultIndex];
		}
		if(nVals != tvals.GetLength(0))
		{
			return aidp[ResultIndex];
		}

		for(j = 0; j < nVals; j++)
		{
			fmt += tvals[j];
			fmy += yvals[j];
		}
		
		fmt /= (double)(nVals);
		fmy /= (double)nVals;

		double sxy, syy, sxx;
		sxy = syy = sxx = 0.0;
		for(int i = 0; i < nVals; i++)
		{
			vt = yvals[i] - fmy;
			vy = tvals[i] - fmt;
			sxy += vt * vy;
			sxx += vt * vt;
			syy += vy * vy;
		}

		// Computes sqrt((syy - sxy² / sxx) / (n - 2)), which is why more than two pairs are
		// required.
		double rv = Math.Sqrt((syy - sxy * sxy / sxx) / (double)(nVals - 2));

		return rv.ToString(); 
	}

	public string ReplaceOccurrence(string expression)
	{
		string format, sFrom, sTo;
		double n;
		int iN;
		string[] zalnenor;

		zalnenor = SplitTokens(expression);
		if (zalnenor.Length != 3 && zalnenor.Length != 4)
		{
			return aidp[ResultIndex];
		}
		else
		{
			format = RemoveQuotes(EvaluateOperand(zalnenor[0]));
			sFrom = RemoveQuotes(EvaluateOperand(zalnenor[1]));
			sTo = RemoveQuotes(EvaluateOperand(zalnenor[2]));
		}

		// With three operands, every occurrence is replaced. With four, only the N-th occurrence
		// is replaced.
		if (zalnenor.Length == 3)
		{
			format = format.Replace(sFrom, sTo);
			return aigl + format + aigl;
		}

		string sN = EvaluateOperand(zalnenor[3]);
		if (!double.TryParse(sN,
			NumberStyles.Integer,
			null,
			out n))
		{
			// A non-integer N returns the text unchanged, still wrapped in aigl.
			return aigl + format + aigl;
		}
		iN = (int)n;
		int j = -1;
		// Each search starts one character after the previous match, so overlapping matches are
		// counted. For "aaa" with "aa" and N = 2, matches are found at 0 and then 1, giving "a"
		// followed by sTo. If N is 0 or less, j stays -1 and nothing is replaced.
		while (iN > 0)
		{
			j = format.IndexOf(sFrom, j + 1);
			if (j <= -1)
			{
				break;
			}
			iN--;
		}
		if (iN == 0 && j > -1)
		{
			format = format.Substring(0, j) + sTo 
				+ format.Substring(j + sFrom.Length);
		}
		return aigl + format + aigl;
	}
	
	public string Sum(string expression)
	{
		string v;
		double d;
		string sAvg;
		string[] zalnenor;
		double sum = 0.0;
		// PrepareArguments may rewrite expression through ref, so it has to run before the split.
		PrepareArguments(ref expression);
		zalnenor = SplitTokens(expression);
		int i6;

		for (i6 = 0; i6 < zalnenor.Length; i6++)
		{
			v = zalnenor[i6];
			// A token containing a colon is expanded into its cells, and every numeric cell is
			// added. Cells that are empty or non-numeric add nothing.
			if (v.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(v);
				for (int k = 0; k < cells.Length; k++)
				{
					try
					{
						sAvg = EvaluateOperand(cells[k]);
					}
					catch (Exception e)
					{
						if (aift && GetPendingException() != null)
						{
							throw GetPendingException();
						}
						else
						{
							// A single failing cell abandons the whole sum and returns the error
							// message.
							return e.Message;
						}
					}
					if (sAvg.Length > 0 && double.TryParse(sAvg,
						NumberStyles.AllowLeadingWhite |
						NumberStyles.AllowTrailingWhite |
						NumberStyles.AllowLeadingSign |
						NumberStyles.AllowTrailingSign |
						NumberStyles.AllowDecimalPoint |
						NumberStyles.AllowThousands |
						NumberStyles.AllowExponent,
						null,
						out d))
					{
						sum += d;
					}
				}
				continue;
			}
			try
			{
				sAvg = EvaluateOperand(v);
			}
			catch (Exception e)
			{
				if (aift && GetPendingException() != null)
				{
					throw GetPendingException();
				}
				else
				{
					return e.Message;
				}
			}
			// A plain operand is added only if it evaluates to a non-empty numeric string. A text
			// value contributes 0 instead of causing an error.
			if (sAvg.Length > 0 && double.TryParse(sAvg,
				NumberStyles.AllowLeadingWhite |
				NumberStyles.AllowTrailingWhite |
				NumberStyles.AllowLeadingSign |
				NumberStyles.AllowTrailingSign |
				NumberStyles.AllowDecimalPoint |
				NumberStyles.AllowThousands |
				NumberStyles.AllowExponent,
				null,
				out d))
			{
				sum += d;
			}
		}
		return sum.ToString();
	}
}
