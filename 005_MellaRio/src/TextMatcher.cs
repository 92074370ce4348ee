/*
 * Wraps a string constant of a formula, reporting token code 23 and the String kind, and turning
 * it into a boolean, quoted text or a comparison. Bind stores a matcher obtained from the context
 * for non-empty text, and IsEquivalentTo uses it when either side has one, falling back to a
 * case-insensitive compare.
 */
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// String constant in a formula.
/// </summary>
internal class TextMatcher : FormulaNode
{
    /// <summary>
    /// One shared instance for empty text.
    /// </summary>
    internal static readonly TextMatcher Empty = new TextMatcher("");

    private string text;
    private object matcher;

    public TextMatcher(string text)
    {
        this.text = text;
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public override TokenKind GetTokenKind()
    {
        return TokenKind.String;
    }

    public override object GetValueObject()
    {
        return text;
    }

    public override byte GetTokenCode()
    {
        return 23;
    }

    public override bool Accepts(Evaluator evaluator)
    {
        return false;
    }

    public override bool IsConstant()
    {
        return true;
    }

    public override DoubleConstant Evaluate(EvalContext context, Scope scope)
    {
        // When arfw rejects the scope the result is null rather than an error value.
        if (!ErrorFactory.arfw(scope))
            return null;
        return ErrorFactory.arfu(text, context);
    }

    public override TextMatcher Resolve(EvalContext context)
    {
        return this;
    }

    public override BooleanLiteral ParseBoolean(EvalContext context)
    {
        // The text is upper-cased before being compared with two fixed strings; no match returns
        // null rather than false.
        string upper = text.ToUpper();
        if (upper.Equals(RecordTableEnumerator.b("", 5)))
            return new BooleanLiteral(true);
        if (upper.Equals(RecordTableEnumerator.b("", 5)))
            return new BooleanLiteral(false);
        return null;
    }

    public override void AppendQuoted(StringBuilder builder, EvalContext context)
    {
        builder.Append('"');
        builder.Append(text.Replace(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1)));
        builder.Append('"');
    }

    public void Bind(EvalContext context)
    {
        if (text != null && text != "")
            matcher = context.fnq(text);
    }

    public bool IsEquivalentTo(TextMatcher other)
    {
        // This side's matcher is used before the other's; with neither bound, the two texts are
        // compared ignoring case.
        if (matcher != null)
            return Matches(matcher, other.text);
        if (other.matcher != null)
            return Matches(other.matcher, text);
        return string.Compare(text, other.text, true) == 0;
    }

    private static bool Matches(object pattern, string value)
    {
        if (pattern is Regex)
            return ((Regex)pattern).IsMatch(value);
        // A non-Regex pattern is cast to string, so any other type would throw
        // InvalidCastException.
        return string.Compare((string)pattern, value, true) == 0;
    }
}
