/*
 * Matches exactly one character of the format string at the given position and outputs that
 * character unchanged, ignoring the value, rounding and culture.
 */
using System;
using System.Globalization;

internal class CharToken : FormatterBase
{
    public override int MatchTest(string word, int index)
    {
        if (word == null)
            throw new ArgumentNullException("word");

        if (word.Length == 0)
            throw new ArgumentException("index", "index");

        char ch = word[index];
        this.word = ch.ToString();

        // Always consumes one character, so a caller scanning the string keeps moving forward.
        return ++index;
    }
    public override string DoEnumerate(ref double sum, bool applyRounding, CultureInfo currentCulture, FormatOptions mode)
    {
        return word;
    }

    public override string ToString(string sum, bool applyCustomRounding)
    {
        return word;
    }

    internal override TokenKind2 Type
    {
        get { return TokenKind2.Unknown; }
    }
}
