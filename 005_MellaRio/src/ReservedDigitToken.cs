/*
 * Format token for the '?' digit placeholder.
 */
using MellaRio.Core.FormatParser.FormatTokens;

internal class ReservedDigitToken : NumberFormatBase
{
	private const char DefaultFormatChar = '?';

	private const string DefaultSpace = " ";

	public ReservedDigitToken()
	{
	}

	/// <summary>
	/// When A_1 is 0, A_2 is false and the value is below 1, it yields a single space instead of
	/// digits.
	/// </summary>
	protected internal override string FormatNumber(double A_0, int A_1, bool A_2)
	{
		if (A_1 == 0 && !A_2 && A_0 < 1)
		{
			return " ";
		}
		return base.FormatNumber(A_0, A_1, A_2);
	}

	internal override TokenType TokenKind()
	{
		return TokenType.PlaceReservedDigit;
	}

	public override char PlaceholderChar()
	{
		return '?';
	}
}
