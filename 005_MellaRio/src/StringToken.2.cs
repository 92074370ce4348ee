/*
 * Holds a string constant operand of a formula, reporting the String token kind with code 23 and
 * exposing its text as the value. Evaluate yields a result only when ArrayComparer.asfv accepts
 * the scope, and returns null otherwise. Bind can store a pattern obtained from the context, which
 * IsSameText then prefers over a plain case-insensitive comparison of the two texts.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using MellaRio.Core.Spreadsheet.Collections;

internal class StringToken : ReferenceBase
{
    #region Fields

    /// <summary>
    /// Shared instance whose text is the empty string.
    /// </summary>
    internal static readonly StringToken Empty = new StringToken("");

    private string _text;
    /// <summary>
    /// Set only by Bind; holds either a Regex or a string, as MatchesPattern expects.
    /// </summary>
    private object _pattern;

    #endregion

    #region Ctor

    public StringToken(string text)
    {
        _text = text;
    }

    #endregion

    #region Properties

    public string Text
    {
        get { return _text; }
    }

    public override TokenKind TokenType
    {
        get { return TokenKind.String; }
    }

    public override object Value
    {
        get { return _text; }
    }

    public override byte TokenCode
    {
        get { return 23; }
    }

    public override bool IsConstant
    {
        get { return true; }
    }

    #endregion

    #region Methods

    public void SetText(string value)
    {
        _text = value;
    }

    public override bool MatchesOperand(Cell2 cell)
    {
        return false;
    }

    public override EvaluationResult Evaluate(ParseContext context, EvaluationScope scope)
    {
        if (ArrayComparer.asfv(scope))
        {
            return ArrayComparer.asft(_text, context);
        }
        return null;
    }

    public override StringToken ToStringToken(ParseContext context)
    {
        return this;
    }

    public override BooleanOperand Matches(ParseContext context)
    {
        // The text is upper-cased first so the comparison ignores case.
        string upper = _text.ToUpper();
        if (upper.Equals(RecordTableEnumerator.b("", 1)))
        {
            return new BooleanOperand(true);
        }
        if (upper.Equals(RecordTableEnumerator.b("", 1)))
        {
            return new BooleanOperand(false);
        }
        return null;
    }

    public override void AppendQuoted(StringBuilder builder, ParseContext context)
    {
        builder.Append('"');
        // The replacement runs on the text before it is placed between the two double quotes.
        builder.Append(_text.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0)));
        builder.Append('"');
    }

    public void Bind(ParseContext context)
    {
        // Null or empty text leaves any pattern from an earlier Bind in place.
        if (_text == null || _text == "")
        {
            return;
        }
        _pattern = context.gov(_text);
    }

    public bool IsSameText(StringToken other)
    {
        // This token's pattern wins; the other token's pattern is used only when this one has
        // none, and with neither the texts are compared case-insensitively.
        if (_pattern != null)
        {
            return MatchesPattern(_pattern, other._text);
        }
        if (other._pattern != null)
        {
            return MatchesPattern(other._pattern, _text);
        }
        return string.Compare(_text, other._text, true) == 0;
    }

    private static bool MatchesPattern(object pattern, string text)
    {
        // A Regex matches anywhere in the text through IsMatch, so pattern "a" matches "cat"; any
        // other pattern is cast to string and compared ignoring case.
        if (pattern is Regex)
        {
            return ((Regex)pattern).IsMatch(text);
        }
        return string.Compare((string)pattern, text, true) == 0;
    }

    #endregion
}
