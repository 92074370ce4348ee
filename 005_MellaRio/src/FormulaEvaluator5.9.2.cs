/*
 * Evaluates spreadsheet functions, each taking the raw argument text and returning the result as a
 * string. Financial, gamma and mean functions split the text with SplitArguments and resolve each
 * token with ParseToken before numeric parsing. EvaluateReference briefly replaces the shared
 * formulaEngine field with the engine registered for a sheet prefix, reads cells through
 * EvaluateOn, and restores the saved engine before returning. Bad arity or unparsable numbers
 * mostly return an ErrorMessages entry rather than throwing.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
	public string EvaluatePayment(string A_0)
	{
		string[] args;
		int count;
		double rate;
		double periods;
		double payment;
		double present;
		double type;
		double result;
		int index;
		double growth;

		args = SplitArguments(A_0);
		count = args.GetLength(0);

		// Three to five arguments are accepted; omitted present value and type stay 0.
		if(count == 5 || count == 4 || count == 3)
		{
			payment = 0;
			present = 0;
			type = 0;
			result = 0;
			index = 0;
			while(index < count)
			{
				args[index] = ParseToken(args[index]);
				index++;
			}
		}
		else
		{
			return ErrorMessages[ahet];
		}

		if(!double.TryParse(args[0], NumberStyles.Any, null, out rate))
		{
			return ErrorMessages[DefaultIndex];
		}
		if(!double.TryParse(args[1], NumberStyles.Any, null, out periods))
		{
			return ErrorMessages[DefaultIndex];
		}
		if(!double.TryParse(args[2], NumberStyles.Any, null, out payment))
		{
			return ErrorMessages[DefaultIndex];
		}
		if(count != 3)
		{
			if(!double.TryParse(args[3], NumberStyles.Any, null, out present))
			{
				return ErrorMessages[DefaultIndex];
			}
		}
		if(count > 4)
		{
			if(!double.TryParse(args[4], NumberStyles.Any, null, out type))
			{
				return ErrorMessages[DefaultIndex];
			}
		}

		// The timing flag is snapped to 0 or 1, so 0.7 and -0.9 both count as 1.
		if(Math.Abs(type) > 0.5)
		{
			type = 1;
		}
		else
		{
			type = 0;
		}

		// With rate 0.1, 2 periods, payment -100, present 0 and type 0: growth is 1.21 and the
		// result is -100*(1-1.21)/0.1 = 210.
		growth = Math.Pow(1 + rate, periods);
		result = payment * (1 + rate * type) * (1 - growth) / rate - present * growth;
		return result.ToString();
	}
	public string EvaluatePeriods(string A_0)
	{
		string[] args;
		int count;
		double x;
		double alpha;
		double beta;
		double cumulative;
		double result;
		int index;

		args = SplitArguments(A_0);
		count = args.GetLength(0);

		if(count == 3 || count == 4)
		{
			cumulative = 0;
			result = 0;
			index = 0;
			while(index < count)
			{
				args[index] = ParseToken(args[index]);
				index++;
			}

			// Unlike the other evaluators, a bad numeric argument here returns "0" rather than an
			// error message.
			if(!double.TryParse(args[0], NumberStyles.Any, null, out x))
			{
				return result.ToString();
			}
			if(!double.TryParse(args[1], NumberStyles.Any, null, out alpha))
			{
				return result.ToString();
			}
			if(!double.TryParse(args[2], NumberStyles.Any, null, out beta))
			{
				return result.ToString();
			}

			// The cumulative form is chosen only when a fourth argument equals trueText exactly;
			// anything else selects the density.
			if(count == 4)
			{
				if(args[3] == trueText)
				{
					cumulative = 1;
				}
				else
				{
					cumulative = 0;
				}
			}

			if(cumulative != 0)
			{
				result = this.IntegrateGammaDensity(alpha, beta, x);
			}
			else
			{
				result = this.GammaDensity(alpha, beta, x);
			}
			return result.ToString();
		}
		else
		{
			return ErrorMessages[ahet];
		}
	}
	public string EvaluateFutureValue(string A_0)
	{
		string[] args;
		int count;
		double probability;
		double alpha;
		double beta;
		double result;
		int index;

		args = SplitArguments(A_0);
		count = args.GetLength(0);

		if(count == 3)
		{
			// result starts at 0 so that failed parsing or an out-of-range probability falls
			// through to the overflow error below.
			result = 0;
			index = 0;
			while(index < count)
			{
				args[index] = ParseToken(args[index]);
				index++;
			}
		}
		else
		{
			return ErrorMessages[ahet];
		}

		// Probability must lie strictly between 0 and 1 before SolveGammaBound is called.
		if(double.TryParse(args[0], NumberStyles.Any, null, out probability) && probability > 0 && probability < 1
			&& double.TryParse(args[1], NumberStyles.Any, null, out alpha)
			&& double.TryParse(args[2], NumberStyles.Any, null, out beta))
		{
			result = SolveGammaBound(probability, alpha, beta);
		}

		// The negated comparison also rejects NaN, not just zero and negatives.
		if(!(result > 0))
		{
			return ErrorMessages[OverflowIndex];
		}
		else
		{
			return result.ToString();
		}
	}
	public string EvaluateLogValue(string A_0)
	{
		double value;

		// !(value > 0) rejects zero, negatives and NaN before LogGamma is called.
		if(!double.TryParse(ParseToken(A_0), NumberStyles.Any, null, out value) || !(value > 0))
		{
			return ErrorMessages[DefaultIndex];
		}

		value = this.LogGamma(value);

		return value.ToString();
	}
	public string EvaluateGeometricMean(string A_0)
	{
		string arg, token;
		double value;
		double product;
		string[] args;
		string[] cells;
		int count;
		int argIndex;
		int cellIndex;

		product = 1;
		count = 0;
		this.NormalizeName(ref A_0);
		args = SplitArguments(A_0);
		argIndex = 0;

		while(argIndex < args.Length)
		{
			arg = args[argIndex];

			// An argument containing ':' is treated as a range and expanded to individual cell
			// tokens; others are evaluated directly.
			if(arg.IndexOf(':') > -1)
			{
				cells = ExpandRange(arg);
				cellIndex = 0;

				while(cellIndex < cells.Length)
				{
					try
					{
						token = ParseToken(cells[cellIndex]);
					}
					catch(Exception ex)
					{
						// With rethrowErrors set, the stored error is rethrown; otherwise the
						// exception message becomes the function result.
						if(rethrowErrors && LastError2() != null)
						{
							throw LastError2();
						}
						return ex.Message;
					}

					// Empty or non-numeric cells are skipped and do not count toward n.
					if(token.Length > 0 && double.TryParse(token, NumberStyles.Any, null, out value))
					{
						count++;
						product *= value;
					}

					cellIndex++;
				}
			}
			else
			{
				try
				{
					token = ParseToken(arg);
				}
				catch(Exception ex)
				{
					if(rethrowErrors && LastError2() != null)
					{
						throw LastError2();
					}
					return ex.Message;
				}

				if(token.Length > 0 && double.TryParse(token, NumberStyles.Any, null, out value))
				{
					count++;
					product *= value;
				}
			}

			argIndex++;
		}

		// Values 2 and 8 give product 16, count 2 and result 4; with no numeric values the product
		// stays 1 and is returned as is.
		if(count > 0)
		{
			product = Math.Pow(product, 1d / count);
		}
		return product.ToString();
	}
	public string EvaluateHarmonicMean(string A_0)
	{
		string arg, token;
		double value;
		double sum;
		string[] args;
		string[] cells;
		int count;
		int argIndex;
		int cellIndex;

		sum = 0;
		count = 0;
		this.NormalizeName(ref A_0);
		args = SplitArguments(A_0);
		argIndex = 0;

		while(argIndex < args.Length)
		{
			arg = args[argIndex];

			if(arg.IndexOf(':') > -1)
			{
				cells = ExpandRange(arg);
				cellIndex = 0;

				while(cellIndex < cells.Length)
				{
					try
					{
						token = ParseToken(cells[cellIndex]);
					}
					catch(Exception ex)
					{
						if(rethrowErrors && LastError2() != null)
						{
							throw LastError2();
						}
						return ex.Message;
					}

					// Zero values are skipped, which keeps 1/value finite and excludes them from
					// the count.
					if(token.Length > 0 && double.TryParse(token, NumberStyles.Any, null, out value) && value != 0)
					{
						count++;
						sum += 1d / value;
					}

					cellIndex++;
				}
			}
			else
			{
				try
				{
					token = ParseToken(arg);
				}
				catch(Exception ex)
				{
					if(rethrowErrors && LastError2() != null)
					{
						throw LastError2();
					}
					return ex.Message;
				}

				if(token.Length > 0 && double.TryParse(token, NumberStyles.Any, null, out value) && value != 0)
				{
					count++;
					sum += 1d / value;
				}
			}

			argIndex++;
		}

		// Values 2 and 6 give sum 0.5 + 0.1667 = 0.6667 and result 2 / 0.6667 = 3; with no usable
		// values 0 is returned.
		if(count > 0)
		{
			sum = count / sum;
		}

		return sum.ToString();
	}
	public string EvaluateReference(string A_0)
	{
		string[] args;
		string lookup, range, rowText, result, cellText;
		int row;
		int separator;
		int sheetEnd;
		int firstRow;
		int firstColumn;
		int lastColumn;
		int column;
		int matchColumn;
		double rowNumber;
		double lookupNumber;
		double cellNumber;
		bool approximate;
		bool numericLookup;
		bool greater;
		IFormulaEngine savedEngine;
		EngineRegistry registry;

		args = SplitArguments(A_0);
		lookup = ParseToken(args[0]);
		lookup = lookup.Replace(ahed, "").ToUpper();
		range = args[1].Replace(RecordTableEnumerator.b("", 11), "");
		rowText = ParseToken(args[2]).Replace(RecordTableEnumerator.b("", 11), "");

		if(!double.TryParse(rowText, NumberStyles.Any, null, out rowNumber))
		{
			return RecordTableEnumerator.b("", 11);
		}

		row = (int)rowNumber;
		approximate = true;
		// Approximate matching is the default; a fourth argument turns it off unless it equals
		// trueText.
		if(args.GetLength(0) == 4)
		{
			approximate = ParseToken(args[3]) == trueText;
		}

		lookupNumber = 0;
		// The lookup is compared numerically only in approximate mode and only if it parses;
		// otherwise string ordering is used.
		if(approximate)
		{
			numericLookup = double.TryParse(lookup, NumberStyles.Any, null, out lookupNumber);
		}
		else
		{
			numericLookup = false;
		}

		separator = range.IndexOf(RecordTableEnumerator.b("", 11));
		// A single reference is duplicated around the separator, so both ends of the range parse
		// to the same cell.
		if(separator == -1)
		{
			range = range + RecordTableEnumerator.b("", 11) + range;
			separator = range.IndexOf(RecordTableEnumerator.b("", 11));
		}

		sheetEnd = range.Substring(0, separator).LastIndexOf('!');
		// The field is saved here because a sheet prefix swaps it below; it is restored just
		// before returning.
		savedEngine = formulaEngine;
		registry = GetThreadContext(formulaEngine);
		if(sheetEnd > -1)
		{
			formulaEngine = (IFormulaEngine)registry.ahnz[range.Substring(0, sheetEnd + 1)];
		}

		firstRow = ParseTokenIndex(range.Substring(0, separator));
		firstColumn = ParseColumnIndex(range.Substring(0, separator));
		// The last row is parsed but discarded; the scan covers only firstRow across the columns.
		ParseTokenIndex(range.Substring(separator + 1));
		lastColumn = ParseColumnIndex(range.Substring(separator + 1));
		result = "";
		matchColumn = firstColumn;
		cellText = "";
		column = firstColumn;

		// An exact match stops the scan; in approximate mode the first cell greater than the
		// lookup also stops it, leaving matchColumn on the last column that was not greater.
		while(column <= lastColumn)
		{
			cellText = this.EvaluateOn(formulaEngine, firstRow, column).ToString().ToUpper().Replace(RecordTableEnumerator.b("", 11), "");
			if(cellText == lookup)
			{
				matchColumn = column;
				break;
			}

			if(approximate)
			{
				if(numericLookup)
				{
					greater = double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(lookupNumber) > 0;
				}
				else
				{
					greater = cellText.CompareTo(lookup) > 0;
				}

				if(greater)
				{
					break;
				}
			}

			matchColumn = column;
			column++;
		}

		if(approximate || cellText == lookup)
		{
			// row counts from the range's first row, so firstRow 3 and row 2 read row 4 of the
			// matched column.
			result = this.EvaluateOn(formulaEngine, row + firstRow - 1, matchColumn).ToString();

			if(result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter)
			{
				result = ParseFormulaText(result);
			}

			// Non-numeric text is wrapped in the quote marker so callers treat it as a string
			// literal.
			if(result.Length > 0 && result[0] != ahed[0] && !double.TryParse(result, NumberStyles.Any, null, out rowNumber))
			{
				result = ahed + result + ahed;
			}
		}
		else
		{
			result = RecordTableEnumerator.b("", 11);
		}

		formulaEngine = savedEngine;
		return result;
	}
	public string ExtractHour(string A_0)
	{
		DateTime date;
		int hour;
		double value;

		date = DateTime.Now;
		A_0 = ParseToken(A_0);

		// Quoted text must parse as a date; DateTime.Parse throws here if it cannot.
		if(A_0.IndexOf(ahed) > -1)
		{
			A_0 = A_0.Replace(ahed, "");
			date = DateTime.Parse(A_0);
		}
		else
		{
			try
			{
				date = DateTime.Parse(A_0);
			}
			catch
			{
				// If date parsing throws, a number is read as an OLE Automation date, so 0.75
				// means 18:00 and gives 18; if both fail, the current hour is returned.
				if(double.TryParse(A_0, NumberStyles.Any, null, out value))
				{
					date = DateTime.FromOADate(value);
				}
			}
		}
		hour = date.Hour;

		return hour.ToString();
	}
}
