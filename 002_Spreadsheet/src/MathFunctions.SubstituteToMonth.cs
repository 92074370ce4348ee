/*
 * Implements spreadsheet text and date functions as private handlers. Each takes the evaluated
 * argument list and returns either a result value or a FormulaException rather than throwing.
 * Every handler checks the argument count first, then the argument types; a null argument is
 * either treated as empty text or passed through as a null result. Numeric arguments go through
 * FormulaValueConverter.ConvertToNumberOrError, and any error it yields is returned unchanged, so
 * errors propagate up the formula. The notTopNode flag is accepted by every handler but never read
 * here.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
internal partial class MathFunctions
{
	/// <summary>
	/// Replaces occurrences of the second argument inside the first with the third; an optional
	/// fourth argument picks which single occurrence, counted from 1, is replaced.
	/// </summary>
	private object Substitute2(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count != 3 && args.Count != 4)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 17));
		}
		object textArg = args[0];
		// A null cell counts as empty text, while any non-string value, such as a number, is
		// rejected with a value error.
		string text = textArg == null ? string.Empty : textArg as string;
		if (text == null)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 17));
		}
		object oldArg = args[1];
		string text2 = oldArg == null ? string.Empty : oldArg as string;
		if (text2 == null)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 17));
		}
		object newArg = args[2];
		string text3 = newArg == null ? string.Empty : newArg as string;
		if (text3 == null)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 17));
		}
		int num;
		if (args.Count == 4)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(args[3]);
			if (value is FormulaException)
			{
				return value;
			}
			// Convert.ToInt32 rounds a fractional count to the nearest integer, with halves going
			// to the even neighbour, so 2.5 selects occurrence 2.
			num = Convert.ToInt32(value);
		}
		else
		{
			num = 0;
		}
		// Without a fourth argument the count is 0, so only an explicit negative number reaches
		// this error.
		if (num < 0)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 17));
		}
		// Empty source text or an empty search string returns the text unchanged; this also keeps
		// string.Replace and IndexOf from being handed an empty search value.
		if (text.Length == 0 || text2.Length == 0)
		{
			return text;
		}
		if (num == 0)
		{
			// Occurrence 0 means replace every match, using ordinal matching with no overlaps.
			return text.Replace(text2, text3);
		}
		int start = 0;
		int index = 0;
		int found = 0;
		// Walks forward to the requested occurrence; if the text runs out first, the original text
		// is returned unchanged.
		while (found < num)
		{
			if (start >= text.Length)
			{
				return text;
			}
			index = text.IndexOf(text2, start);
			if (index == -1)
			{
				return text;
			}
			// Restarting one character past the previous match lets matches overlap: in "aaa",
			// searching "aa" finds occurrence 2 at index 1, so the result is "a" + new.
			start = index + 1;
			found++;
		}
		// Here index holds the position of the chosen occurrence, and only that span of the search
		// string's length is swapped.
		return text.Substring(0, index) + text3 + text.Substring(index + text2.Length);
	}
	/// <summary>
	/// Passes a string argument through; any other value, including numbers and dates, yields null
	/// instead of an error.
	/// </summary>
	private object AsText(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 4));
		}
		object obj = args[0];
		if (obj is string)
		{
			return obj;
		}
		return null;
	}
	/// <summary>
	/// Formats the first argument with the format string in the second, using the current culture.
	/// </summary>
	private object FormatValue(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count == 2)
		{
			string format = args[1] as string;
			if (format == null)
			{
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6));
			}
			object obj = args[0];
			if (obj == null)
			{
				return null;
			}
			// Only IFormattable values such as numbers and DateTime can be formatted; anything
			// else, a string for example, yields null.
			if (obj is System.IFormattable)
			{
				object result;
				try
				{
					result = ((System.IFormattable)obj).ToString(format, System.Globalization.CultureInfo.CurrentCulture);
				}
				catch (System.Exception e)
				{
					// A bad format string surfaces as a value error whose message ends with the
					// exception text, and the exception is kept as the inner cause.
					result = new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6) + e.Message, e);
				}
				return result;
			}
			return null;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6));
	}
	private object TrimText(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 15));
		}
		object obj = args[0];
		if (obj == null)
		{
			return null;
		}
		string text = obj as string;
		if (text == null)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 15));
		}
		// string.Trim removes only leading and trailing whitespace; runs of spaces inside the text
		// are kept as they are.
		return text.Trim();
	}
	private object UpperText(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 13));
		}
		object obj = args[0];
		if (obj == null)
		{
			return null;
		}
		string text = obj as string;
		if (text == null)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 13));
		}
		// ToUpper follows the current culture's casing rules.
		return text.ToUpper();
	}
	private object ParseValue(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count == 1)
		{
			object obj = args[0];
			if (obj == null)
			{
				return null;
			}
			string text = obj as string;
			if (text == null)
			{
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6));
			}
			// Empty text converts to the number 0 rather than an error.
			if (text.Length == 0)
			{
				return 0;
			}
			object value = FormulaValueConverter.ParseScalarValue(text);
			// A string result means the text could not be read as a scalar value, which is
			// reported as a value error.
			if (value is string)
			{
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6));
			}
			return value;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6));
	}
	private object TranslateCharacters(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count == 1)
		{
			object obj = args[0];
			if (obj == null)
			{
				return null;
			}
			string text = obj as string;
			if (text == null)
			{
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 4));
			}
			// Maps each character found in sourceChars to the character at the same index in
			// targetChars; characters not in sourceChars are copied unchanged.
			string sourceChars = Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("|\"hzY\u0010'Z[P~X'om>t<=1y", 4);
			string targetChars = Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("|\"hzY\u0010'Z[P~X'om>t<=1y", 4);
			StringBuilder stringBuilder = new StringBuilder();
			int num = 0;
			while (num < text.Length)
			{
				char c = text[num];
				int num2 = sourceChars.IndexOf(c);
				if (num2 == -1)
				{
					stringBuilder.Append(c);
				}
				else
				{
					stringBuilder.Append(targetChars, num2, 1);
				}
				num++;
			}
			return stringBuilder.ToString();
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 4));
	}
	/// <summary>
	/// Capitalises the first ASCII letter of each run of ASCII letters and lowercases the rest of
	/// that run.
	/// </summary>
	private object ProperCase(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count == 1)
		{
			object obj = args[0];
			if (obj is FormulaException)
			{
				return obj;
			}
			if (obj is Array)
			{
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6));
			}
			// Non-string values are turned into text with ToString before casing.
			string text = args[0].ToString();
			StringBuilder stringBuilder = new StringBuilder();
			// The flag is true while inside a run of ASCII letters. Any other character, including
			// digits and accented letters, ends the run, so "abc1def" becomes "Abc1Def".
			bool flag = false;
			int num = 0;
			while (num < text.Length)
			{
				char c = text[num];
				if (c >= 'A' && c <= 'Z')
				{
					if (!flag)
					{
						stringBuilder.Append(c);
						flag = true;
					}
					else
					{
						stringBuilder.Append((char)(c + 32));
					}
				}
				else if (c >= 'a' && c <= 'z')
				{
					if (flag)
					{
						stringBuilder.Append(c);
					}
					else
					{
						stringBuilder.Append((char)(c - 32));
						flag = true;
					}
				}
				else
				{
					stringBuilder.Append(c);
					flag = false;
				}
				num++;
			}
			return stringBuilder.ToString();
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 6));
	}
	/// <summary>
	/// Builds a DateTime from numeric year, month and day arguments, checking each for an error in
	/// that order.
	/// </summary>
	private object MakeDate(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count == 3)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
			object value2 = FormulaValueConverter.ConvertToNumberOrError(args[1]);
			object value3 = FormulaValueConverter.ConvertToNumberOrError(args[2]);
			if (value is FormulaException)
			{
				return value;
			}
			if (value2 is FormulaException)
			{
				return value2;
			}
			if (value3 is FormulaException)
			{
				return value3;
			}
			// Each part is rounded to an integer, so 2024.6 becomes 2025.
			int year = Convert.ToInt32(value);
			int month = Convert.ToInt32(value2);
			int day = Convert.ToInt32(value3);
			object result;
			try
			{
				// The DateTime constructor does not roll values over: month 13 or day 31 in April
				// throws, and the catch reports that as a number error rather than a value error.
				result = new DateTime(year, month, day);
			}
			catch
			{
				result = new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 1));
			}
			return result;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 1));
	}
	private object GetDay(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count == 1)
		{
			object obj = args[0];
			// Only a DateTime is accepted; a serial date number or date text gives a value error.
			if (!(obj is System.DateTime))
			{
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 8));
			}
			System.DateTime dateTime = (System.DateTime)obj;
			return dateTime.Day;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 8));
	}
	private object GetMonth(System.Collections.ArrayList args, bool notTopNode)
	{
		if (args.Count == 1)
		{
			object obj = args[0];
			// Any argument count other than one, or a non-DateTime argument, falls through to the
			// value error below.
			if (obj is System.DateTime)
			{
				System.DateTime dateTime = (System.DateTime)obj;
				return dateTime.Month;
			}
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("vxso|", 0));
	}
}
