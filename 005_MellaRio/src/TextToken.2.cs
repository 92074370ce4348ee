/*
 * Holds a text literal from a formula along with the ways the engine converts it: to a number, to
 * a boolean, to quoted text and to a match pattern. BindPattern has to run before MatchesPattern
 * can use a pattern built by the context. Until then, MatchesPattern falls back to a
 * case-insensitive text comparison.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

internal class TextToken : RecordBase2
{
    // Fields
    public static TextToken Empty = new TextToken("");
    private string text;
    /// <summary>
    /// Set by BindPattern; MatchesText treats it as a Regex when it is one and otherwise as a
    /// string.
    /// </summary>
    public object pattern;

    // Methods
    public TextToken(string text)
    {
        this.text = text;
    }

    [SpecialName]
    public string GetText()
    {
        return this.text;
    }

    [SpecialName]
    public void SetText(string value)
    {
        this.text = value;
    }

    [SpecialName]
    public override ValueKind3 GetKind()
    {
        return ValueKind3.Text;
    }

    [SpecialName]
    public override object GetRawValue()
    {
        return text;
    }

    [SpecialName]
    public override byte GetTypeTag()
    {
        return 0x17;
    }

    public override bool IsEquivalentTo(CellRecord2 record)
    {
        return false;
    }

    [SpecialName]
    public override bool IsConstant()
    {
        return true;
    }

    /// <summary>
    /// Yields a parsed number only when the options allow text conversion, otherwise null.
    /// </summary>
    public override NumberLiteral Evaluate(FormulaContext context, EvalOptions options)
    {
        if (ArrayComparer.AllowsTextConversion(options))
        {
            return ArrayComparer.ParseNumber(this.text, context);
        }
        return null;
    }

    public override TextToken Resolve(FormulaContext context)
    {
        return this;
    }

    /// <summary>
    /// Compares the upper-cased text ordinally with two fixed literals, giving true or false on a
    /// match and null for anything else.
    /// </summary>
    public override BoolResult TryMatchBoolean(FormulaContext context)
    {
        string str = this.text.ToUpper();
        if (str.Equals(@"""""", StringComparison.Ordinal))
        {
            return new BoolResult(true);
        }
        if (str.Equals(@""""""""".""""", StringComparison.Ordinal))
        {
            return new BoolResult(false);
        }
        return null;
    }

    public override void AppendQuoted(StringBuilder builder, FormulaContext context)
    {
        builder.Append('"');
        builder.Append(this.text.Replace(StringTable.Items[3], StringTable.Items[3]));
        builder.Append('"');
    }

    public void BindPattern(FormulaContext context)
    {
        // Null or empty text leaves pattern unset, so such tokens compare by plain text.
        if (this.text != null && this.text != "")
        {
            this.pattern = context.CreatePattern(this.text);
        }
    }

    /// <summary>
    /// This token's pattern takes precedence over the other token's; if neither has one, the texts
    /// are compared ignoring case.
    /// </summary>
    public bool MatchesPattern(TextToken other)
    {
        if (this.pattern != null)
        {
            return MatchesText(this.pattern, other.text);
        }
        if (other.pattern != null)
        {
            return MatchesText(other.pattern, this.text);
        }
        return (string.Compare(this.text, other.text, true) == 0);
    }

    private static bool MatchesText(object pattern, string value)
    {
        if (pattern is Regex)
        {
            return ((Regex) pattern).IsMatch(value);
        }
        return (string.Compare((string) pattern, value, true) == 0);
    }
}
