/*
 * A format token that recognises the exponent marker in a format string and remembers which
 * ExponentStrings entry matched in formatIndex. When a number is formatted it renders that marker;
 * when text is formatted it returns an empty string.
 */
using System;
using MellaRio.Core.FormatParser.FormatTokens;
partial class ScientificToken : FormatToken
{
    int formatIndex = -1;
    const string ExponentString = "E";
    static readonly string[] ExponentStrings = { "E", "E" };

    public override int __n5feceb66ffc86f38d952786c(string tokenStr, int startIndex)
    {
        int length;

        if (tokenStr == null)
            throw new ArgumentNullException("tokenStr");

        length = tokenStr.Length;
        if (length == 0)
            throw new ArgumentException("tokenStr", "tokenStr");
        if (startIndex < 0)
            throw new ArgumentOutOfRangeException("tokenStr", "startIndex < 0.");
        // The valid start range is 0 to length - 1.
        if (startIndex > length - 1)
            throw new ArgumentOutOfRangeException("tokenStr", "startIndex is too long.");

        // When nothing matches, formatIndex is negative and startIndex is returned, so no
        // characters are consumed. On a match the position moves past the matched string, so start
        // 3 returns 4.
        formatIndex = __n5feceb66ffc86f38d952786c(ExponentStrings, tokenStr, startIndex, false);
        if (formatIndex < 0)
            return startIndex;
        return startIndex + ExponentStrings[formatIndex].Length;
    }

    public override string __n5feceb66ffc86f38d952786c(ref double value, bool flag, System.Globalization.CultureInfo culture, FormatContext context)
    {
        if (formatIndex == 0)
        {
            if (value >= 0)
                return ExponentStrings[0];
        }

        return ExponentString;
    }

    public override string __n5feceb66ffc86f38d952786c(string value, bool flag)
    {
        return string.Empty;
    }

    internal override TokenType __n5feceb66ffc86f38d952786c()
    {
        return TokenType.Scientific;
    }
}
