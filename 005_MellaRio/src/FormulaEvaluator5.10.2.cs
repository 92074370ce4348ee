/*
 * Spreadsheet formula functions that each take raw argument text, split or expand it into
 * arguments, resolve them through ParseToken or ParseArgumentValues, and return a result string or
 * an ErrorMessages entry. ExpandNestedFunctions repeatedly evaluates the call text starting at
 * FindLastSeparatorIndex and splices the result back in, tracking depth in ahas. ResolveSheetName
 * and ExpandNestedFunctions catch exceptions and return the message, or throw LastError2 when
 * rethrowErrors is set.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5
	: IDisposable
{
	public string ComputeCombinationRatio(string A_0)
	{
		string[] args = SplitArguments(A_0);
		int count = args.GetLength(0);
		// Exactly four arguments are required; any other count returns the ErrorMessages entry at
		// ahet.
		if (count != 4)
		{
			return ErrorMessages[ahet];
		}
		double c = 0;
		double d = 0;
		double e = 0;
		double g = 0;
		double i = 0;
		for (int l = 0; l < count; l++)
		{
			// Arguments are resolved in place before numeric parsing, so references and
			// expressions become numbers.
			args[l] = ParseToken(args[l]);
		}
		// NumberStyles.Integer rejects decimal points, so an argument such as 2.5 fails here and
		// i, still 0, is returned as text.
		if (!double.TryParse(args[0], NumberStyles.Integer, null, out c)
			|| !double.TryParse(args[1], NumberStyles.Integer, null, out d)
			|| !double.TryParse(args[2], NumberStyles.Integer, null, out e)
			|| !double.TryParse(args[3], NumberStyles.Integer, null, out g))
		{
			return i.ToString();
		}
		int n = (int)c;
		int o = (int)d;
		int r = (int)e;
		int s = (int)g;
		// Requires n ≤ o, n ≤ r, o ≤ s and r ≤ s with n and r non-negative; for example n=1, o=2,
		// r=3, s=5 passes.
		if (n < 0 || o < n || r < 0 || s < r || n > r || o > s)
		{
			return ErrorMessages[NotFoundIndex];
		}
		// With n=1, o=2, r=3, s=5 this is ProductRange(1,3) * ProductRange(1,2) /
		// ProductRange(2,5).
		i = this.ProductRange(n, r) * this.ProductRange(o - n, s - r) / this.ProductRange(o, s);
		return i.ToString();
	}

	public string ResolveSheetName(string A_0)
	{
		// Non-empty text with neither the list separator nor a colon cannot hold two arguments, so
		// it is rejected before expansion.
		if (A_0.Length > 0 && A_0.IndexOfAny(new char[] { ListSeparator(), ':' }) == -1)
		{
			return ErrorMessages[ArgCountErrorIndex];
		}
		string[] args = ExpandRange(A_0);
		if (args.GetLength(0) < 2)
		{
			return ErrorMessages[ArgCountErrorIndex];
		}
		try
		{
			string condition = ParseToken(args[0]);
			double value = 0;
			// The condition is true when it equals trueText or parses as a nonzero number such as
			// 2 or -0.5; the second argument is then resolved and returned.
			if (condition == trueText || (double.TryParse(condition, NumberStyles.Any, null, out value) && value != 0))
			{
				return ParseToken(args[1]);
			}
			// False covers falseText, an empty result or zero; the third argument is returned when
			// present, otherwise falseText itself.
			if (condition == falseText || condition.Length == 0 || (double.TryParse(condition, NumberStyles.Any, null, out value) && value == 0))
			{
				if (args.GetLength(0) == 3)
				{
					return ParseToken(args[2]);
				}
				return falseText;
			}
			// A condition that is neither true nor false is searched for text between the first
			// and last ahed, and a match with an ErrorMessages entry passes that error through.
			if (args[0].Contains(ahed))
			{
				int start = args[0].IndexOf(ahed) + 1;
				int end = args[0].LastIndexOf(ahed) - 1;
				string quoted = args[0].Substring(start, end - start + 1);
				string[] messages = ErrorMessages;
				for (int index = 0; index < messages.Length; index++)
				{
					if (quoted.Equals(messages[index]))
					{
						return messages[index];
					}
				}
			}
			return RecordTableEnumerator.b("", 4);
		}
		catch (Exception exception)
		{
			if (rethrowErrors && LastError2() != null)
			{
				throw LastError2();
			}
			return exception.Message;
		}
	}

	public string ParseCellRange(string A_0)
	{
		string[] args = SplitArguments(A_0);
		int count = args.GetLength(0);
		if (count > 3 || count == 0)
		{
			return ErrorMessages[ahet];
		}
		string range = args[0];
		range = range.Replace(ahed, "");
		int separator = range.IndexOf(RecordTableEnumerator.b("", 12));
		if (separator == -1)
		{
			return ErrorMessages[DefaultIndex];
		}
		if (A_0.IndexOf(RecordTableEnumerator.b("", 12)) > -1 || A_0.IndexOf(RecordTableEnumerator.b("", 12)) > -1)
		{
			return RecordTableEnumerator.b("", 12);
		}
		string sheet = NormalizeSheetReference(range);
		double parsed;
		int row;
		// A missing row or column defaults to 1, the range's first cell; unparsable values become
		// -1 and return early.
		if (count == 1)
		{
			row = 1;
		}
		else if (double.TryParse(ParseToken(args[1]), NumberStyles.Integer, null, out parsed))
		{
			row = (int)parsed;
		}
		else
		{
			row = -1;
		}
		int column;
		if (count <= 2)
		{
			column = 1;
		}
		else if (double.TryParse(ParseToken(args[2]), NumberStyles.Integer, null, out parsed))
		{
			column = (int)parsed;
		}
		else
		{
			column = -1;
		}
		if (row == -1 || column == -1)
		{
			return RecordTableEnumerator.b("", 12);
		}
		int firstRow = ParseTokenIndex(range.Substring(0, separator));
		int lastRow = ParseTokenIndex(range.Substring(separator + 1));
		int firstColumn = ParseColumnIndex(range.Substring(0, separator));
		int lastColumn = ParseColumnIndex(range.Substring(separator + 1));
		// Offsets are 1-based and bounded by the range size: for rows 3 to 5, row may be at most
		// 3.
		if (row > lastRow - firstRow + 1 || column > lastColumn - firstColumn + 1)
		{
			return RecordTableEnumerator.b("", 12);
		}
		// With the range starting at row 3, column 2 and offsets 2 and 1, the target becomes row
		// 4, column 2.
		row = ParseTokenIndex(range.Substring(0, separator)) + row - 1;
		column = ParseColumnIndex(range.Substring(0, separator)) + column - 1;
		return ParseToken(string.Format(RecordTableEnumerator.b("", 12), CellLabel.agxr(column), row, sheet));
	}

	public string NormalizeReference(string A_0)
	{
		if (A_0[A_0.Length - 1] == '\u0092')
		{
			A_0 = ParseToken(A_0);
		}
		string[] tok = SplitArguments(A_0);
		// Only one or two arguments are accepted; otherwise an exception is thrown instead of
		// returning an error string.
		if (tok.Length == 0 || tok.Length > 2)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 3));
		}
		tok[0] = tok[0].ToUpper();
		UpperCaseSheetNames(ref tok[0]);
		// A leading sheet token is stripped from tok[0] here and prefixed again when the reference
		// is rebuilt.
		string sheet = this.ExtractLeadingToken(tok[0].Replace(ahed, ""));
		if (!string.IsNullOrEmpty(sheet))
		{
			tok[0] = tok[0].Replace(sheet, "");
		}
		// When the second argument equals falseText, tok[0] is R/C notation: R5C3 splits into 5
		// and 3 and becomes agxr(3) followed by 5.
		if (tok.Length == 2 && tok[1] == falseText)
		{
			bool quoted = tok[0].StartsWith(ahed) && tok[0].EndsWith(ahed);
			string[] arr_col = tok[0].ToUpper().Replace(ahed, "").Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			string[] arr_row = arr_col[0].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
			if (arr_col.Length > 2)
			{
				return RecordTableEnumerator.b("", 3);
			}
			tok[0] = CellLabel.agxr(Convert.ToInt32(arr_row[1])) + arr_row[0];
			if (arr_col.Length == 2)
			{
				string secondSheet = this.ExtractLeadingToken(arr_col[1]);
				if (!string.IsNullOrEmpty(secondSheet))
				{
					arr_col[1] = arr_col[1].Replace(secondSheet, "");
				}
				arr_row = arr_col[1].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
				tok[0] = tok[0] + RecordTableEnumerator.b("", 3) + CellLabel.agxr(Convert.ToInt32(arr_row[1])) + arr_row[0];
			}
			if (quoted)
			{
				tok[0] = ahed + tok[0] + ahed;
			}
		}
		string cref = string.Empty;
		// Text starting with ahed becomes a literal reference, invalid references pass through,
		// and valid ones are looked up in Names() and then GetSheetRecords.
		if (tok[0].StartsWith(ahed))
		{
			cref = sheet + tok[0].Replace(ahed, "");
		}
		else if (!IsValidReference(tok[0]))
		{
			cref = tok[0];
		}
		else
		{
			string found = "";
			cref = ParseToken(sheet + tok[0]);
			if (Names().Contains(cref.ToUpper()))
			{
				cref = Convert.ToString(Names()[cref.ToUpper()]);
				cref = cref.ToUpper();
				cref = cref.Replace(RecordTableEnumerator.b("", 3), "");
				UpperCaseSheetNames(ref cref);
			}
			else if (this.GetSheetRecords(cref.ToUpper(), out found))
			{
				cref = Convert.ToString(found);
				cref = cref.ToUpper();
				cref = cref.Replace(RecordTableEnumerator.b("", 3), "");
				UpperCaseSheetNames(ref cref);
			}
			else
			{
				if (IsValidReference(cref))
				{
					return ParseToken(cref);
				}
				return cref;
			}
			if (!cref.StartsWith("!"))
			{
				cref = sheet + cref;
			}
		}
		// A still-invalid reference gets one more name or record lookup; if both fail, a fixed
		// string is returned.
		if (!IsValidReference(cref))
		{
			string value = "";
			if (Names().Contains(cref.ToUpper()))
			{
				cref = Convert.ToString(Names()[cref.ToUpper()]);
			}
			else if (this.GetSheetRecords(cref.ToUpper(), out value))
			{
				cref = Convert.ToString(value);
			}
			else
			{
				return RecordTableEnumerator.b("", 3);
			}
			if (!cref.StartsWith("!"))
			{
				cref = sheet + cref;
			}
		}
		if (!cref.Contains(RecordTableEnumerator.b("", 3)))
		{
			return ParseToken(cref);
		}
		return cref;
	}

	public string FormatScaledNumber(string A_0)
	{
		A_0 = ParseToken(A_0);
		double r;
		if (!double.TryParse(A_0, NumberStyles.Any, null, out r))
		{
			return RecordTableEnumerator.b("", 16);
		}
		// Negative values add 1 to the magnitude before flooring: 2.7 gives 2, while -2.3 gives
		// -floor(3.3) = -3.
		double sign = r < 0 ? -1 : 1;
		double offset = r < 0 ? 1 : 0;
		double output = sign * Math.Floor(offset + Math.Abs(r));
		return output.ToString(RecordTableEnumerator.b("", 16));
	}

	public string ComputeIntercept(string A_0)
	{
		string[] a = SplitArguments(A_0);
		int b = a.GetLength(0);
		if (b != 2)
		{
			return ErrorMessages[ahet];
		}
		double[] c = ParseArgumentValues(a[0]);
		double[] d = ParseArgumentValues(a[1]);
		int e = d.GetLength(0);
		if (e <= 0)
		{
			return ErrorMessages[ahet];
		}
		// Both arrays must be non-empty and equal in length; a[0] supplies the y values c and a[1]
		// the x values d.
		if (e != c.GetLength(0))
		{
			return ErrorMessages[ahet];
		}
		double g = 0;
		double i = 0;
		int l = 0;
		while (l < e)
		{
			g += (double)d[l];
			i += (double)c[l];
			l++;
		}
		g /= e;
		i /= e;
		double n = 0;
		double o = 0;
		int s = 0;
		while (s < e)
		{
			double r = (double)d[s] - g;
			n += r * (c[s] - i);
			o += r * r;
			s++;
		}
		// The slope is n / o; for x 1,2,3 and y 2,4,6 the slope is 2 and the intercept 4 - 2*2 =
		// 0.
		double t = i - n / o * g;
		return t.ToString();
	}

	internal string ExpandNestedFunctions(string A_0)
	{
		try
		{
			if (IsNullOrEmptyName(A_0))
			{
				return A_0;
			}
			// The finally block lowers ahas again on every exit, including early returns and
			// exceptions.
			ahas++;
			int start = FindLastSeparatorIndex(A_0);
			while (start > 0)
			{
				// The call text runs from start to the first CloseParenReplacement after it;
				// without one the ErrorMessages entry at ErrorIndex is returned.
				int length = A_0.Substring(start).IndexOf(CloseParenReplacement);
				if (length == -1)
				{
					return ErrorMessages[ErrorIndex];
				}
				string value = A_0.Substring(start, length + 1);
				value = Evaluate(value);
				this.NormalizeArgument(ref value);
				// The result replaces the call text and the search repeats until
				// FindLastSeparatorIndex returns 0 or less.
				A_0 = A_0.Substring(0, start) + value + A_0.Substring(start + length + 1);
				start = FindLastSeparatorIndex(A_0);
			}
		}
		catch (Exception exception)
		{
			if (rethrowErrors && LastError2() != null)
			{
				throw LastError2();
			}
			return exception.Message;
		}
		finally
		{
			ahas--;
		}
		return A_0;
	}
}
