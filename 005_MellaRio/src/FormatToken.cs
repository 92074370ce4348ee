/*
 * Abstract base for format tokens that recognise a piece of format text at a position in a string
 * and render values through abstract Parse overloads. Subclasses test a regex or a list of keys at
 * a start index with Match and Find. A regex hit stores the matched text through SetFormatText,
 * which calls ValueChanged only when the text differs.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core.FormatParser.FormatTokens;

internal abstract class FormatToken : ICloneable
{
    protected const RegexOptions CompiledRegexOptions = RegexOptions.Compiled;

    protected string formatText;

    public FormatToken()
    {
    }

    public string FormatText()
    {
        return formatText;
    }

    public void SetFormatText(string value)
    {
        if ((value == null)) throw new System.ArgumentNullException("value");
        if (value.Length == 0) throw new ArgumentException("Value cannot be empty.", "value");
        // Assigning the same text again skips ValueChanged, so subclasses are told only of real
        // changes.
        if (formatText != value) {
            formatText = value;
            ValueChanged();
        }
    }

    public abstract int Parse(string valueStr, int start);
    public abstract string Parse(string valueStr, bool cached);

    internal abstract TokenType GetTokenType();

    protected virtual void ValueChanged() { }

    public virtual string FormatNumber(ref double value)
    {
        return Parse(ref value, false, null, null);
    }

    public abstract string Parse(ref double value, bool cached, System.Globalization.CultureInfo culture, FormatContext2 sectionFormat);

    public virtual string FormatValue(string value)
    {
        return Parse(value, false);
    }

    protected int Match(Regex regex, string valueStr, int start)
    {
        Match match;
        return Match(regex, valueStr, start, out match);
    }
    
    protected int Match(Regex regex, string valueStr, int start, out Match match)
    {
        if ((regex == null)) throw new ArgumentNullException("regex");
        if (valueStr == null) throw new System.ArgumentNullException("valueStr");
        var length = valueStr.Length;
        if (length == 0) throw new ArgumentException("valueStr cannot be empty.", "valueStr");
        // Start must be a valid index, so a position at the end of the string throws instead of
        // reporting no match.
        if ((start < 0) | (start > length - 1)) throw new ArgumentOutOfRangeException("start", "Start index is out of range.");

        match = regex.Match(valueStr, start);
        // A hit later in the string is ignored. For example, with start 3 and a match at index 5,
        // 3 is returned unchanged.
        if (match.Success && match.Index == start)
        {
            SetFormatText(match.Value);
            // Returns the index just past the token, so start 2 with matched "yyyy" gives 6.
            // Callers detect a failed match when start comes back unchanged.
            start = start + formatText.Length;
        }

        return start;
    }

    public int Find(string[] array, string valueStr, int start, bool ignoreCase)
    {
        if (valueStr == null) throw new System.ArgumentNullException("valueStr");
        var valueLength = valueStr.Length;
        if (valueLength == 0) throw new ArgumentException("valueStr cannot be empty.", "valueStr");
        if ((start < 0) | (start > valueLength - 1)) throw new ArgumentOutOfRangeException("start", "Start index is out of range.");

        var length = array.Length;

        for (int i = 0; i <= length - 1; i++)
        {
            var key = array[i];
            var keyLength = key.Length;

            // Compares keyLength characters from start, so each key is a prefix test. The first
            // matching key in array order wins, so a shorter key listed earlier shadows a longer
            // key that starts with it.
            var c = string.Compare(valueStr,
                start,
                key,
                0,
                keyLength,
                ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);

            if (c == 0)
                return i;
        }

        return -1;
    }

    public object Clone()
    {
        // A shallow copy, so reference fields are shared with the clone.
        return MemberwiseClone();
    }
}
