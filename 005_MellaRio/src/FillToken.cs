using System;
using System.Linq;
using System.Globalization;

/// <summary>
/// Represents ScientificFormat token.
/// </summary>
internal class FillToken : FormatToken
{
    #region Constants

    private const string Label = "E";

    #endregion

    #region Static fields

    private static readonly string[] _sFormatList =
        new string[] { Label, "e" };

    #endregion

    #region Fields

    private int _nIndex = -1;

    #endregion

    #region Methods

    /// <summary>
    /// Matches string against toke and returns index
    /// of character right after matched string.
    /// </summary>
    /// <param name="format">Format string to match against.</param>
    /// <param name="startIndex">Start index from which to match.</param>
    /// <returns>Index after matched string.</returns>
    public override int MatchString(string format, int startIndex)
    {
        if (format == null)
            throw new System.ArgumentNullException("format");
        int length = format.Length;
        if (length == 0)
            throw new ArgumentException();
        if (startIndex < 0 || startIndex > length - 1)
            throw new ArgumentOutOfRangeException("startIndex");

        _nIndex = MatchSubstring(_sFormatList, format, startIndex, false);
        if (_nIndex >= 0)
            return startIndex + _sFormatList[_nIndex].Length;
        return startIndex;
    }


    /// <summary>
    /// Formats string representation of a value.
    /// </summary>
    /// <param name="value">Value to format.</param>
    /// <param name="isNumber">Determines if value passed is number of not.</param>
    /// <param name="CurrentCulture">Culture in which format string.</param>
    /// <param name="color">Color of token.</param>
    /// <returns></returns>
    public override string Format(ref double value, bool isNumber,
        System.Globalization.CultureInfo CurrentCulture, FormatContext color)
    {
        if (value >= 0 && _nIndex == 0)
            return _sFormatList[0];
        return String.Empty;
    }


    /// <summary>
    /// Formats string representation of a value.
    /// </summary>
    /// <param name="value">Value to format.</param>
    /// <param name="isNumber">Determines if value passed is number of not.</param>
    /// <returns></returns>
    public override string Format(string value, bool isNumber)
    {
        return String.Empty;
    }


    #endregion

    #region Properties

    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType Type
    {
        get { return MellaRio.Core.FormatParser.FormatTokens.TokenType.Scientific; }
    }

    #endregion
}
