/*
 * Formats numbers for a general-style token. The first overload checks the format string for a
 * keyword at a position and returns the index just after it. The double overload prefers the exact
 * decimal text of the value and falls back to the double's culture-formatted text. Text values
 * pass through unchanged.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal class GeneralNumberFormatter : FormatterBase
{
	private const string GeneralFormat = "General";

	public GeneralNumberFormatter()
	{
	}

	/// <summary>
	/// When the keyword is not at startIndex, startIndex comes back unchanged, so a caller can tell
	/// a match by comparing the result with the index it passed.
	/// </summary>
	public override int __n5feceb66ffc86f38d952786c(string format, int startIndex)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("Ľ̝ڵ", 19));
		}
		int length = format.Length;
		if (length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("Ľ̝ڵ", 19), RecordTableEnumerator.b("Ľ̝ڵ", 19));
		}
		// startIndex must point inside the string; for a length of 7, only 0 to 6 pass.
		if (startIndex < 0 || startIndex > length - 1)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("Ľ̝ڵ", 19), RecordTableEnumerator.b("Ľ̝ڵ", 19));
		}
		if (string.Compare(format, startIndex, RecordTableEnumerator.b("Ľ̝ڵ", 19), 0, RecordTableEnumerator.b("Ľ̝ڵ", 19).Length, StringComparison.CurrentCultureIgnoreCase) == 0)
		{
			startIndex += RecordTableEnumerator.b("Ľ̝ڵ", 19).Length;
		}
		return startIndex;
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool isNegative, CultureInfo culture, FormatOptions options)
	{
		string text;
		try
		{
			// Converting to decimal gives text without an exponent. Values outside decimal's range
			// throw OverflowException and use the double's default text instead.
			decimal exact = Convert.ToDecimal(value);
			text = exact.ToString();
		}
		catch (OverflowException)
		{
			text = value.ToString();
		}
		// The decimal text is kept only when it contains the marker and is shorter than 12
		// characters; a 12-character result falls back to the culture's double text.
		if (!text.Contains(RecordTableEnumerator.b("ļՇ", 7)) || text.Length >= 12)
		{
			return value.ToString(culture);
		}
		return text;
	}

	public override string __n5feceb66ffc86f38d952786c(string value, bool isNegative)
	{
		return value;
	}

	[SpecialName]
	internal override TokenKind2 __n5feceb66ffc86f38d952786c()
	{
		return TokenKind2.General;
	}
}
