/*
 * Evaluates spreadsheet-style functions given as argument text. Each method splits the text with
 * SplitArguments and resolves arguments either to single text values through ParseOperand or to
 * numeric arrays through GetNumberArray. It then computes a double and returns it formatted as a
 * string. Bad argument counts or unparseable numbers come back as entries of ErrorMessages rather
 * than exceptions. A caught exception is rethrown as GetLastError() only when ThrowOnError is set
 * and a last error exists, and the shared trueText and falseText strings stand for boolean
 * results.
 */
using System;
using System.Globalization;
using MellaRio.Base;
using MellaRio.Base.Resource;
using MellaRio.Base.Model;
using MellaRio.Base.Collections;
using MellaRio.Base.Xlsb;
using MellaRio.Core.ConditionalFormatting;
using System.Security.Cryptography;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.CellCommentImpl;
using MellaRio.Core.Spreadsheet.Collections;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet.QueryTable;
using MellaRio.Core.Spreadsheet.PivotCache;
using MellaRio.Core.Spreadsheet.PivotTable;
using System.Linq;
using LanvoDex.Lists;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// Logical OR across all arguments: an argument containing ':' that passes IsValidCellRange is
	/// expanded into its cells, and each cell is tested separately.
	/// </summary>
	public string EvaluateOr(string expression)
	{
		bool result = false;
		// NormalizeArguments rewrites the expression in place before it is split, so splitting
		// sees the normalized text.
		NormalizeArguments(ref expression);
		string[] arguments = SplitArguments(expression);
		foreach (string argument in arguments)
		{
			string value = argument;
			if (argument.IndexOf(':') > -1 && IsValidCellRange(argument))
			{
				string[] cells = ExpandOperands(argument);
				for (int index = 0; index < cells.Length; index++)
				{
					string cell = cells[index];
					try
					{
						value = ParseOperand(cell);
					}
					catch (Exception exception)
					{
						// With ThrowOnError off, or with no recorded error, the exception message
						// itself becomes the function result.
						if (ThrowOnError && GetLastError() != null)
							throw GetLastError();
						return exception.Message;
					}
					double number;
					// A value counts as true if it equals trueText or parses to a nonzero number,
					// so "2.5" is true, while "0" and "abc" are false.
					result |= value == trueText || (double.TryParse(value, NumberStyles.Any, null, out number) && number != 0.0);
				}
			}
			else
			{
				try
				{
					value = ParseOperand(argument);
				}
				catch (Exception exception)
				{
					if (ThrowOnError)
						if (GetLastError() != null)
							throw GetLastError();
					return exception.Message;
				}
				double number;
				result |= value == trueText || (double.TryParse(value, NumberStyles.Any, null, out number) && number != 0.0);
			}
		}
		return result ? trueText : falseText;
	}
	
	/// <summary>
	/// Requires exactly two arguments resolving to number arrays of equal length, at least 2; the
	/// second array is passed to ComputeCorrelation first.
	/// </summary>
	public string EvaluateSlope(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 2)
			return ErrorMessages[ValueErrorIndex];
		double[] firstValues;
		double[] secondValues;
		firstValues = GetNumberArray(arguments[0]);
		secondValues = GetNumberArray(arguments[1]);
		
		int length = secondValues.GetLength(0);
		int k = firstValues.GetLength(0);
		if (length != k)
			return ErrorMessages[ValueErrorIndex];
		else if (length < 2)
	        return ErrorMessages[ValueErrorIndex];
        double result = ComputeCorrelation(secondValues, firstValues, length);
		return result.ToString();
	}
	
	/// <summary>
	/// Linear-interpolated percentile: the sorted values sit at positions 0, step, 2*step, … 1. For
	/// example, {1,2,3,4,5} with k=0.3 gives step 0.25 and stops at l=1 because 0.5&gt;0.3. The
	/// fraction is (0.3-0.25)/0.25=0.2, giving 2+0.2*1=2.2.
	/// </summary>
	public string EvaluatePercentile(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 2)
			return ErrorMessages[ValueErrorIndex];
		double k = 0.0;
		string text = ParseOperand(arguments[1]);
		if (!double.TryParse(text, NumberStyles.Any, null, out k))
			return ErrorMessages[ahec];
		else if (k < 0.0 || k > 1.0)
			return ErrorMessages[ahec];
		double step = 0.0;
		double[] values = GetNumberArray(arguments[0]);
		int length = values.GetLength(0);
		Array.Sort(values);
		step = 1.0 / (length - 1);
		// When no segment's upper bound exceeds k, as with k=1, the largest value is returned.
		double result = values[length - 1];
		for (int l = 0; l < length - 1; l++)
		{
			if ((l + 1) * step > k)
			{
				k = (k - l * step) / step;
				result = values[l] + k * (values[l + 1] - values[l]);
				break;
			}
		}
		return result.ToString();
	}
	
	public string EvaluatePercentRank(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 2 && count != 3)
			return ErrorMessages[ValueErrorIndex];
		// Significance defaults to 3; a third argument must be an integer of at least 1 and sets
		// how many '#' placeholders the output format gets.
		double significance = 3.0;
		double x;
		string text = ParseOperand(arguments[1]);
		if (!double.TryParse(text, NumberStyles.Any, null, out x))
			return ErrorMessages[ahec];
		if (count == 3)
		{
			text = ParseOperand(arguments[2]);
			if (!double.TryParse(text, NumberStyles.Integer, null, out significance) || significance < 1.0)
				return ErrorMessages[ahec];
		}
		double[] values = GetNumberArray(arguments[0]);
		int length = values.GetLength(0);
		Array.Sort(values);
		// Stays 1.0 when no value is greater than x.
		double rank = 1.0;
		for (int l = 0; l < length; l++)
		{
			if (values[l] > x)
			{
				rank = (l - 1) / (double)(length - 1);
				// Interpolates only when x lies strictly between the previous value and this one.
				if (l > 0 && values[l - 1] < x)
				{
					double upperRank = l / (double)(length - 1);
					rank = upperRank + (rank - upperRank) * (1.0 - (x - values[l - 1]) / (values[l] - values[l - 1]));
				}
				break;
			}
		}
		string format = RecordTableEnumerator.DecodeString("", 5) + new string('#', (int)significance);
		return rank.ToString(format);
	}
	
	/// <summary>
	/// Multiplies the chosenCount consecutive integers ending at total, so total 5 and chosen 2
	/// give start 4 and 4*5=20. Adding 0.1 before the cast lets 4.95 become 5.
	/// </summary>
	public string EvaluateProductRange(string expression)
	{
		double number;
		double chosen;
		double product = 0.0;
		double result;
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		// A wrong argument count here yields the not-available error rather than the value error
		// used elsewhere.
		if (count != 2)
			return ErrorMessages[NotAvailableErrorIndex];
		string text = ParseOperand(arguments[0]);
		if (!double.TryParse(text, NumberStyles.Any, null, out number))
			return ErrorMessages[ahec];
		text = ParseOperand(arguments[1]);
		if (!double.TryParse(text, NumberStyles.Any, null, out chosen))
			return ErrorMessages[ahec];
		int chosenCount = (int)(chosen + 0.1);
		int total = (int)(number + 0.1);
		product = 1.0;
		int start = total - chosenCount + 1;
		// With chosenCount 0, start is total+1, the loop never runs, and the result is 1.
		for (int i = start; i <= total; i++)
		{
			product = product * (i);
		}
		result = product;
		return result.ToString();
		//	10! / (10-5)! = 6 * 7 * 8 * 9 * 10
	}
	
	/// <summary>
	/// The argument text is ignored.
	/// </summary>
	public string EvaluatePi(string expression)
	{
        const double result = Math.PI;
        return result.ToString();
	}
	
	/// <summary>
	/// Takes rate, periods, present value, and optional future value and type; type becomes 1 when
	/// its magnitude exceeds 0.5, otherwise 0.
	/// </summary>
	public string EvaluateBondPrice(string expression)
	{
		double Rate, Nper, Pv, Fv = 0, Type = 0;
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 5 && count != 4 && count != 3)
			return ErrorMessages[ValueErrorIndex];
		for (int index = 0; index < count; index++)
		{
			// Every argument is resolved to its value text before any numeric parsing.
			arguments[index] = ParseOperand(arguments[index]);
		}
		if (!double.TryParse(arguments[0], NumberStyles.Any, null, out Rate))
		    return ErrorMessages[ahec];
		if (!double.TryParse(arguments[1], NumberStyles.Any, null, out Nper))
		    return ErrorMessages[ahec];
		if (!double.TryParse(arguments[2], NumberStyles.Any, null, out Pv))
		    return ErrorMessages[ahec];
		if (count > 3)
		{
			if (!double.TryParse(arguments[3], NumberStyles.Any, null, out Fv))
			    return ErrorMessages[ahec];
			if (count > 4)
			{
				if (!double.TryParse(arguments[4], NumberStyles.Any, null, out Type))
				    return ErrorMessages[ahec];
			}
		}
		if (Math.Abs(Type) > 0.5)
			Type = 1;
		else
			Type = 0;
		double growth = (Math.Pow(1 + Rate, Nper));
		// For example, Rate 0.1, Nper 2, Pv 100, Fv 0, Type 0 give growth 1.21 and
		// 0.1*121/(1*-0.21) ≈ -57.62.
		double payment = Rate * (Fv + Pv * growth) / (((1 + Rate * Type)) * (1 - growth));
		return payment.ToString();
	}
	
	/// <summary>
	/// Poisson probability with x truncated to an integer; cumulative only when the third argument
	/// equals trueText.
	/// </summary>
	public string EvaluatePoisson(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 3)
			return ErrorMessages[ValueErrorIndex];
		double result = 0.0;
		for (int index = 0; index < count; index++)
		{
			arguments[index] = ParseOperand(arguments[index]);
		}
		double x, mean;
		if (!double.TryParse(arguments[0], NumberStyles.Any, null, out x))
			return result.ToString();
		if (!double.TryParse(arguments[1], NumberStyles.Any, null, out mean))
			return result.ToString();
		bool cumulative = arguments[2] == trueText;
		int events = (int)x;
		if (cumulative)
		{
			double factorial = 1.0;
			double power = 1.0;
			for (int k = 0; k <= events; k++)
			{
				// The term is added before power and factorial advance, so step k adds mean^k/k!.
				// With mean 2 and one event, (1+2)*e^-2 ≈ 0.406.
				result += power / factorial;
				factorial *= k + 1;
				power *= mean;
			}
			result = Math.Exp(-mean) * result;
		}
		else
		{
			double factorial = 1.0;
			// For 0 or 1 events the loop is skipped and the factorial stays 1.
			for (int k = 2; k <= events; k++)
			{
				factorial *= k;
			}
			result = Math.Exp(-mean) * Math.Pow(mean, events) / factorial;
		}
		return result.ToString();
	}
	
	/// <summary>
	/// Needs the operand text to expand to exactly two parts: base and exponent.
	/// </summary>
	public string EvaluatePower(string expression)
	{
		double result = 0.0;
		// Non-empty text that starts with a non-letter and contains neither the argument separator
		// nor ':' is rejected before expansion.
		if (expression.Length > 0 && !char.IsLetter(expression[0]) && expression.IndexOfAny(new char[] { GetArgumentSeparator(), ':' }) == -1)
			return ErrorMessages[NotAvailableErrorIndex];
		string[] operands = ExpandOperands(expression);
		if (operands.GetLength(0) != 2)
			return ErrorMessages[NotAvailableErrorIndex];
		string baseText;
		string exponentText;
		try
		{
			baseText = ParseOperand(operands[0]);
			exponentText = ParseOperand(operands[1]);
		}
		catch (Exception exception)
		{
			if (ThrowOnError && GetLastError() != null)
				throw GetLastError();
			return exception.Message;
		}
		// These styles exclude currency symbols and parentheses, which the NumberStyles.Any parses
		// elsewhere accept.
		NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
		double number;
		double exponent;
		if (!double.TryParse(baseText, styles, null, out number) || !double.TryParse(exponentText, styles, null, out exponent))
			return result.ToString();
		result = Math.Pow(number, exponent);
		return result.ToString();
	}
	
	/// <summary>
	/// Takes 4 to 6 arguments and computes the same payment expression as EvaluateBondPrice from
	/// rate, periods, present value, future value and type.
	/// </summary>
	public string EvaluateBondYield(string expression)
	{
		double Rate, Period, Nper, Pv, Fv = 0, Type = 0;
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 6 && count != 5 && count != 4)
			return ErrorMessages[ValueErrorIndex];
		for (int index = 0; index < count; index++)
		{
			arguments[index] = ParseOperand(arguments[index]);
		}
		if (!double.TryParse(arguments[0], NumberStyles.Any, null, out Rate))
		    return ErrorMessages[ahec];
		if (!double.TryParse(arguments[1], NumberStyles.Any, null, out Period))
		    return ErrorMessages[ahec];
		if (!double.TryParse(arguments[2], NumberStyles.Any, null, out Nper))
		    return ErrorMessages[ahec];
		if (!double.TryParse(arguments[3], NumberStyles.Any, null, out Pv))
		    return ErrorMessages[ahec];
		if (count > 4 && !double.TryParse(arguments[4], NumberStyles.Any, null, out Fv))
		    return ErrorMessages[ahec];
		if (count > 5 && !double.TryParse(arguments[5], NumberStyles.Any, null, out Type))
		    return ErrorMessages[ahec];
		if (Math.Abs(Type) > 0.5)
			Type = 1;
		else
			Type = 0;

		double growth = (Math.Pow(1 + Rate, Nper));
		double payment = Rate * (Fv + Pv * growth) / (((1 + Rate * Type)) * (1 - growth));
		double Per = 0;
		// ComputeBondMeasure receives the whole original expression; if its result fails to parse,
		// TryParse sets Per to 0, so the payment is returned unchanged.
		double.TryParse(ComputeBondMeasure(expression), NumberStyles.Any, null, out Per);
		double Interest = payment - Per;
		return Interest.ToString();
	}
	
	/// <summary>
	/// Sums values whose matching criterion lies in the inclusive range given by the third and
	/// optional fourth arguments; without a fourth, only criteria equal to the third count.
	/// </summary>
	public string EvaluateConditionalSum(string expression)
	{
		string valueString;
		double Start_Period, End_Period;
        string[] arguments = SplitArguments(expression);
        int count = arguments.GetLength(0);
		if (count != 3 && count != 4)
			return ErrorMessages[ValueErrorIndex];
		valueString = ParseOperand(arguments[2]);
		if (!double.TryParse(valueString, NumberStyles.Any, null, out Start_Period))
			return ErrorMessages[ahec];
		End_Period = Start_Period;
		if (count == 4)
		{
			valueString = ParseOperand(arguments[3]);
			// A failed parse here sets End_Period to 0, because TryParse writes 0 on failure.
			double.TryParse(valueString, NumberStyles.Any, null, out End_Period);
		}
		double[] valueDouble = GetNumberArray(arguments[1]);
		double[] criteria = GetNumberArray(arguments[1]);
		int j = criteria.GetLength(0);
		// Criteria and values must have the same length, otherwise the value error is returned.
		if (j != valueDouble.GetLength(0))
			return ErrorMessages[ValueErrorIndex];
		double sum = 0;
		for (int i = 0; i < j; i++)
		{
			double criterion = criteria[i];
			if (criterion < Start_Period || criterion > End_Period)
				continue;
			sum = sum + valueDouble[i];
		}
		return sum.ToString();
	}
}
