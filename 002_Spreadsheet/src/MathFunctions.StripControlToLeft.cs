/*
 * Text worksheet functions, each taking its arguments as an ArrayList and returning either a
 * result or a FormulaException object rather than throwing. Numeric arguments go through
 * FormulaValueConverter.ConvertToNumberOrError, and any error it yields is passed back unchanged.
 * Wrong argument counts and non-string text arguments become CellValue errors, with messages
 * looked up from ResourceServer by key.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

using System;
using System.Text;
using System.Collections;
using System.Globalization;

/*
 * This class implements basic functions for Text and String, such as CONCATENATE, FIXED
 */
internal partial class MathFunctions
{
	// CLEAN
	private object StripControlCharacters(System.Collections.ArrayList args, bool flag)
	{
		object value;
		if (args.Count == 1)
		{
			// Exactly one argument is required; any other count is an error, not an ignored extra.
			value = args[0];
		}
		else
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("ius"));
		}
		if (value == null)
		{
			// A missing value gives null back, not an error or an empty string.
			return null;
		}

		string text = value as string;
		if (text == null)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("ius"));
		}
		StringBuilder builder = new StringBuilder();
		int index = 0;
		for (; index < text.Length; index++)
		{
			char ch = text[index];
			// Every character for which char.IsControl is true is dropped, so "a\tb\n" becomes
			// "ab"; all other characters keep their order.
			if (char.IsControl(ch)) continue;
			builder.Append(ch);
		}
		return builder.ToString();
	}

	// CODE
	private object FirstCharCode(System.Collections.ArrayList args, bool flag)
	{
		string text;
		if (args.Count == 1)
		{
			// Unlike CLEAN, a null argument is not passed through: the `as` cast yields null and
			// falls into the error below, as does any non-string such as a number.
			text = args[0] as string;
		}
		else
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("ius"));
		}
		if (text == null)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("ius"));
		}
		if (text.Length != 0)
		{
			// Returns the UTF-16 code unit of the first character, so "A" gives 65 and "Abc" also
			// gives 65.
			return (int)text[0];
		}
		else
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("ius"));
		}
	}

	// CONCATENATE
	private object JoinValues(System.Collections.ArrayList args, bool flag)
	{
		if (args.Count == 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("ius"));
		}

		StringBuilder builder = new StringBuilder();

		foreach (object item in (System.Collections.IEnumerable)args)
		{
			// Null arguments add nothing, so ("a", null, "b") gives "ab".
			if (item == null) continue;

			if (item is string)
			{
				builder.Append((string)item);
			}
			else if (item is System.Array)//ARRAY
			{
				// An array anywhere aborts the whole call, discarding text already appended.
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("ius"));
			}
			else
			{
				// Non-string values use ToString, which for doubles follows the current culture,
				// so ("x", 2.5) gives "x2.5" only where the decimal separator is a period.
				builder.Append(item.ToString());
			}
		}

		return builder.ToString();
	}

	// DOLLAR
	private object FormatCurrency(System.Collections.ArrayList args, bool flag)
	{
		if (args.Count == 0 || args.Count > 2)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("uiw"));
		}

		object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (value is FormulaException)
		{
			return value;
		}

		// Convert.ToInt32 below rounds halves to even, so a decimals argument of 2.5 becomes 2.
		double number = Convert.ToDouble(value);
		int decimals = 2;

		if (args.Count == 2)
		{
			object decimalsValue = FormulaValueConverter.ConvertToNumberOrError(args[1]);
			if (decimalsValue is FormulaException)
			{
				return decimalsValue;
			}

			decimals = Convert.ToInt32(decimalsValue);
			if (decimals > 127 || decimals < -127)
			{
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("uiw"));
			}
		}

		// The sign is recorded before Abs so that negative amounts can take a different output
		// form at the end.
		bool isPositive = number >= 0;
		number = Math.Abs(number);

		if (decimals < 0)
		{
			double factor = System.Math.Pow(10, -decimals);
			// Negative decimals round to tens, hundreds and so on: for 1234.5 with -2, factor is
			// 100, 12.345 is rounded to 12 if the helper rounds to the nearest whole number,
			// giving 1200 with no decimal places.
			number = RoundHalfAwayFromZero(number / factor) * factor;
			decimals = 0;
		}

		if (double.IsNaN(number))
		{
			return new FormulaException(FormulaErrorType.ErrNum, ResourceServer.GetString("cyj"));
		}
		if (double.IsInfinity(number))
		{
			return new FormulaException(FormulaErrorType.ErrNum, ResourceServer.GetString("cyj"));
		}

		StringBuilder format = new StringBuilder();
		format.Append(ResourceServer.GetString("cys"));
		format.Append(ResourceServer.GetString("cyt"));
		// One '0' is appended per decimal place, so decimals 0 adds nothing.
		format.Append('0', decimals);
		if (isPositive)
		{
			return System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol + number.ToString(format.ToString());
		}
		else
		{
			// Negative amounts are formatted from their absolute value, with the same resource
			// string placed before and after the symbol and number.
			return ResourceServer.GetString("cys") + System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol + number.ToString(format.ToString()) + ResourceServer.GetString("cys");
		}
	}

	// EXACT
	private object ExactMatch(System.Collections.ArrayList args, bool flag)
	{
		String left, right;
		object first, second;
		if (args.Count == 2)
		{
			first = args[0];
			second = args[1];
		}
		else
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyu"));
		}

		if (first == null)
		{
			// Null is treated as empty text, so EXACT(null, "") is true.
			left = string.Empty;
		}
		else
		{
			left = first as string;
			if (left == null)
			{
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyu"));
			}
		}

		if (second == null)
		{
			right = string.Empty;
		}
		else
		{
			right = second as string;
			if (right == null)
			{
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyu"));
			}
		}

		// String == is an ordinal, case-sensitive comparison, so "a" and "A" differ.
		return left == right;
	}

	// FIND
	private object FindText(System.Collections.ArrayList args, bool flag)
	{
		string findText, withinText;
		int start;

		if (args.Count != 2 && args.Count != 3)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyw"));
		}

		object findValue = args[0];
		if (findValue == null)
		{
			findText = string.Empty;
		}
		else
		{
			findText = findValue as string;
			if (findText == null)
			{
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyw"));
			}
		}

		object withinValue = args[1];
		if (withinValue == null)
		{
			withinText = string.Empty;
		}
		else
		{
			withinText = withinValue as string;
			if (withinText == null)
			{
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyw"));
			}
		}

		if (args.Count == 3)
		{
			object startValue = FormulaValueConverter.ConvertToNumberOrError(args[2]);
			if (startValue is FormulaException)
			{
				return startValue;
			}
			// The start argument is one-based; it is converted to a zero-based index here.
			start = Convert.ToInt32(startValue) - 1;
		}
		else
		{
			start = 0;
		}

		if (start < 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyv"));
		}
		// A start past the last character is an error, which also makes any search within empty
		// text fail.
		if (start > withinText.Length - 1)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyw"));
		}

		// IndexOf(string, int) compares using the current culture; an empty findText matches at
		// start itself.
		int position = withinText.IndexOf(findText, start);
		if (position < 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyw"));
		}
		// Converts back to one-based: FIND("b", "abc") finds index 1 and returns 2.
		return position + 1;
	}

	// FIXED
	private object FormatFixedNumber(System.Collections.ArrayList args, bool flag)
	{
		int decimals = 2;
		bool noCommas;

		if (args.Count == 0 || args.Count > 3)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("vti"));
		}

		object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (value is FormulaException)
		{
			return value;
		}

		double number = Convert.ToDouble(value);

		if (args.Count > 1)
		{
			object decimalsValue = FormulaValueConverter.ConvertToNumberOrError(args[1]);
			if (decimalsValue is FormulaException)
			{
				return decimalsValue;
			}
			decimals = Convert.ToInt32(decimalsValue);
			if (decimals > 127 || decimals < -127)
			{
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("uiw"));
			}
		}

		try
		{
			if (args.Count == 3)
			{
				// A third argument that is not a boxed bool makes this cast throw, and the catch
				// turns that into a CellValue error.
				noCommas = (bool)args[2];
			}
			else
			{
				noCommas = false;
			}
		}
		catch
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("vti"));
		}

		if (decimals < 0)
		{
			double factor = System.Math.Pow(10, -decimals);
			// Same negative-decimals rounding as DOLLAR, but the sign is kept, so the number is
			// not made absolute first.
			number = RoundHalfAwayFromZero(number / factor) * factor;
			decimals = 0;
		}

		if (double.IsNaN(number))
		{
			return new FormulaException(FormulaErrorType.ErrNum, ResourceServer.GetString("cyh"));
		}
		if (double.IsInfinity(number))
		{
			return new FormulaException(FormulaErrorType.ErrNum, ResourceServer.GetString("cyh"));
		}

		StringBuilder format = new StringBuilder();
		// The first resource format piece is added only when separators are wanted, then the same
		// piece is appended again unconditionally.
		if (!noCommas)
		{
			format.Append(ResourceServer.GetString("cyi"));
		}
		format.Append(ResourceServer.GetString("cyi"));
		format.Append('0', decimals);
		return number.ToString(format.ToString());
	}

	// LEFT
	private object TakeLeft(System.Collections.ArrayList args, bool flag)
	{
		string text;
		int length;

		if (args.Count == 0 || args.Count > 2)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyj"));
		}

		if (args.Count == 2)
		{
			// The length is read and checked before the text, so a negative length is an error
			// even when the text is null.
			object lengthValue = FormulaValueConverter.ConvertToNumberOrError(args[1]);
			if (lengthValue is FormulaException)
			{
				return lengthValue;
			}
			length = Convert.ToInt32(lengthValue);
		}
		else
		{
			// With one argument, LEFT returns a single character.
			length = 1;
		}

		if (length < 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("uiw"));
		}

		object value = args[0];
		if (value == null)
		{
			return null;
		}

		text = value as string;
		if (text == null)
		{
			return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("cyj"));
		}
		if (length > text.Length)
		{
			// A length longer than the text is clamped, so LEFT("ab", 5) gives "ab"; length 0
			// gives an empty string.
			length = text.Length;
		}
		return text.Substring(0, length);
	}
}
