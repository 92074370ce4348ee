/*
 * A number-format section for the '?' placeholder, reported as a reserved-digit token. Its number
 * formatting sends values below 1.0 with zero digits and keepDigits false down a separate path,
 * and all other cases to the base formatter.
 */
using MellaRio.Core.FormatParser;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using System.Runtime.CompilerServices;

internal class NumberSectionFormatter : NumberFormatSection
{
	private const char PlaceholderSymbol = '?';

	private const string SpaceText = " ";

	public NumberSectionFormatter()
	{
	}

	protected internal override string FormatNumber(double value, int digits, bool keepDigits)
	{
		int result = 10;
		// For example, 0.4 with digits 0 and keepDigits false returns early, and so do negative
		// values under the same flags, while 1.5 or any nonzero digits count falls through to the
		// base call.
		if (digits == 0 && !keepDigits && value < 1.0)
		{
			return RecordTableEnumerator.b("", result);
		}
		return base.FormatNumber(value, digits, keepDigits);
	}

	internal override TokenType GetTokenType()
	{
		return TokenType.PlaceReservedDigit;
	}

	public override char GetPlaceholderChar()
	{
		return '?';
	}
}
