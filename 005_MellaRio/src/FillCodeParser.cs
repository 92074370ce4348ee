/*
 * Parses a fill (repeat) format code: a '*' followed by one character. Parse checks its arguments
 * and, when the character at iIndex is '*' with another character after it, stores that next
 * character in fkg and returns iIndex + 2. For example, "*-0" at index 0 sets fkg to "-" and
 * returns 2. Otherwise it returns iIndex unchanged, consuming nothing. Both ToString overloads
 * return an empty string.
 */
using System;
using System.Globalization;

internal class FillCodeParser : FormatTokenBase
{
	#region Consts
	private const char RepeatPrefix = '*';
	#endregion

	#region Methods
	public override int Parse(string format, int iIndex)
	{
		if (format == null)
			throw new ArgumentNullException(
				"format");

		int iLength = format.Length;

		if (iLength == 0)
			throw new ArgumentException(
				"iLength == 0", "format");

		if (iIndex < 0)
			throw new ArgumentOutOfRangeException(
				"iIndex", "iIndex < 0");

		if (iIndex > iLength - 1)
			throw new ArgumentOutOfRangeException(
				"iIndex", "iIndex > iLength - 1");

		if (format[iIndex] != RepeatPrefix)
			return iIndex;

		// A '*' as the last character is not consumed, and fkg keeps its previous value.
		if (iLength <= iIndex + 1)
			return iIndex;

		fkg = format[iIndex + 1].ToString();

		return iIndex + 2;
	}

	public override string ToString(ref double value, bool bPositive, CultureInfo culture, FormatContext3 format)
	{
		return string.Empty;
	}

	public override string ToString(string strValue, bool bPositive)
	{
		return string.Empty;
	}
	#endregion

	#region Properties
	internal override TokenKind2 SectionType
	{
		get { return TokenKind2.RepeatChar; }
	}
	#endregion
}
