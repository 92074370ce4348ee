/*
 * Gives format-string tokens a common base for matching and applying themselves to values.
 * Subclasses implement TryParse, typically through IsMatch. IsMatch accepts a regex match only
 * when it begins exactly at the given index. On success it stores the matched text through SetText
 * and returns the index just past it, so an unchanged return value means no match. SetText calls
 * the OnConstruct hook only when the text actually changes. Clone is shallow, so a clone shares
 * every reference-type field with the original.
 */
using MellaRio.Core.FormatParser.FormatTokens;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal abstract class FormatTokenizer : ICloneable
{
    protected const RegexOptions CompiledOptions = RegexOptions.Compiled;
    /// <summary>
    /// Null until SetText or a successful IsMatch assigns it.
    /// </summary>
    protected string CurrentText;

    public abstract int TryParse(string strFormat, int iIndex);

    public abstract string ApplyFormat(string sValue, bool bShowHiddenSymbols);

    public abstract string ApplyFormat(ref double dValue, bool bShowHiddenSymbols, CultureInfo culture, FormatOptions options);

    internal abstract TokenType TokenType { get; }

    public FormatTokenizer()
    {
    }

    protected int IsMatch(Regex regEx, string strInput, int iStartIndex)
    {
        return this.IsMatch(regEx, strInput, iStartIndex, out Match match);
    }

    /// <summary>
    /// Regex.Match searches forward from iStartIndex, so a later match is ignored. With input
    /// "0.00" and a match of "." at index 1, the result is 2. Empty input and indexes outside
    /// 0..Length-1 throw.
    /// </summary>
    protected int IsMatch(Regex regEx, string strInput, int iStartIndex, out Match match)
    {
        if (regEx == null)
        {
            throw new ArgumentNullException("regEx");
        }
        if (strInput == null)
        {
            throw new ArgumentNullException("strInput");
        }
        int num2 = strInput.Length;
        if (num2 == 0)
        {
            throw new ArgumentException();
        }
        if (iStartIndex < 0)
        {
            throw new ArgumentOutOfRangeException("iStartIndex");
        }
        if (iStartIndex > (num2 - 1))
        {
            throw new ArgumentOutOfRangeException("iStartIndex");
        }
        match = regEx.Match(strInput, iStartIndex);
        if (match.Success && match.Index == iStartIndex)
        {
            this.SetText(match.Value);
            iStartIndex += this.CurrentText.Length;
        }
        return iStartIndex;
    }

    /// <summary>
    /// Formats without hidden symbols and with null culture and options, leaving their handling to
    /// the ApplyFormat override.
    /// </summary>
    public virtual string FormatNumberValue(ref double dValue)
    {
        return this.ApplyFormat(ref dValue, false, null, null);
    }

    public virtual string FormatTextValue(string sValue)
    {
        return this.ApplyFormat(sValue, false);
    }

    public object Clone()
    {
        return base.MemberwiseClone();
    }

    public string Text
    {
        get
        {
            return this.CurrentText;
        }
    }

    /// <summary>
    /// Setting the same text again does not call OnConstruct.
    /// </summary>
    public void SetText(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (value.Length == 0)
        {
            throw new ArgumentException();
        }
        if (this.CurrentText != value)
        {
            this.CurrentText = value;
            this.OnConstruct();
        }
    }

    /// <summary>
    /// Returns the array position of the first entry that matches strInput at iStartIndex, or -1.
    /// The first entry in array order wins, so with {"A","AM"} and input "AM", the result is 0.
    /// </summary>
    public int IndexOf(string[] arrsIndexStrings, string strInput, int iStartIndex, bool bIgnoreCase)
    {
        int num = 0;
        if (strInput == null)
        {
            throw new ArgumentNullException("strInput");
        }
        int length = strInput.Length;
        if (length == 0)
        {
            throw new ArgumentException();
        }
        if (iStartIndex < 0)
        {
            throw new ArgumentOutOfRangeException("iStartIndex");
        }
        if (iStartIndex > (length - 1))
        {
            throw new ArgumentOutOfRangeException("iStartIndex");
        }
        string str = null;
        for (num = 0; num < arrsIndexStrings.Length; num++)
        {
            str = arrsIndexStrings[num];
            StringComparison comparisonType = bIgnoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            if (string.Compare(strInput, iStartIndex, str, 0, str.Length, comparisonType) == 0)
            {
                return num;
            }
        }
        return -1;
    }

    protected virtual void OnConstruct()
    {
    }
}
