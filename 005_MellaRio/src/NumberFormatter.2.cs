using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

class NumberFormatter : BaseNumberFormatter
{
    private const char EN_SYMBOL = '.';
    #region Public Methods
    public override string GetStringRepresentation(ref double operand, bool allowNegativeSign, CultureInfo culture, FormatContext helper)
    {
        return NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
    }
    /// <summary>
    /// Gets a string representation of the placeholder with the specified operand.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="allowNegativeSign"><b>true</b> if negative sing is allowed.</param>
    public override string GetStringRepresentation(string operand, bool allowNegativeSign)
    {
        return string.Empty;
    }
    #endregion
    #region Decimal Point
    public override char GetDecimalPointChar()
    {
        return EN_SYMBOL;
    }
    #endregion
    internal override TokenType TokenType
    {
        get { return TokenType.DecimalPoint; }
    }
}
