/*
 * A number format token for the '0' digit placeholder that reports its kind as
 * TokenType.SignificantDigit to the format parser.
 */
using MellaRio.Core.FormatParser.FormatTokens;

internal class SignificantDigitToken : NumberFormatBase
{
    private const char DigitSymbol = '0';

    public SignificantDigitToken()
    {
    }

    internal override TokenType TokenKind
    {
        get
        {
            return TokenType.SignificantDigit;
        }
    }

    public override char Symbol
    {
        get
        {
            return '0';
        }
    }
}
