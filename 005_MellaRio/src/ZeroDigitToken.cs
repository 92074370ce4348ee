using MellaRio.Core.FormatParser.FormatTokens;

/// <summary>
/// Represents a significant digit pattern format token
/// </summary>
internal class ZeroDigitToken : FormatTokenBase
{
    /// <summary>
    /// Unused digit positions are filled with this character, so a zero placeholder with no
    /// matching value digit still displays as zero.
    /// </summary>
    private const char placeHolderChar = '0';

    #region internal Methods

    /// <summary>
    /// Returns a character which should be used to fill the digit pattern. 
    /// For example, zero 
    /// </summary>
    /// <returns>char value</returns>
    public override char GetDigitPlaceholder()
    {
        return placeHolderChar;
    }

    /// <summary>
    /// Returns an already supported token type
    /// </summary>
    /// <returns></returns>
    internal override TokenType GetTokenType()
    {
        return TokenType.SignificantDigit; 
    }
    #endregion
}
