/*
 * A formula token that holds a constant piece of text. It reports a string kind, returns the text
 * as its value and writes it back as a double-quoted literal. It maps TRUE or FALSE text, in any
 * case, to a boolean-like result. Compile can turn the text into a pattern object through the
 * formula context. After that, IsSameAs matches by pattern before falling back to case-insensitive
 * string equality.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal partial class StringConstantToken : FormulaToken3 {
    public StringConstantToken(string value) : base() {
        pattern = value;
    }
    public string Pattern {
        get {
            return pattern;
        }
        set {
            pattern = value;
        }
    }
    public override CellKind GetKind {
        get {
            return CellKind.String;
        }
    }
    public override object GetValue {
        get {
            return pattern;
        }
    }
    public override byte GetTypeCode {
        get {
            return (byte)23;
        }
    }
    public override bool Accepts(EvalContext context) {
        return false;
    }
    public override bool IsConstant {
        get {
            return true;
        }
    }
    /// <summary>
    /// A result is produced only when ArrayComparer.asuf accepts the options; otherwise the caller
    /// gets null.
    /// </summary>
    public override spr2241 Evaluate(FormulaContext context, spr5979 options) {
        if (ArrayComparer.asuf(options))
            return ArrayComparer.Attach(pattern, context);
        return null;
    }
    public override StringConstantToken Resolve(FormulaContext context) {
        return this;
    }
    public override spr1623 MatchCase(FormulaContext context) {
        // For example, "True" and "TRUE" give spr1623(true), while "yes" gives null.
        string temp = pattern.ToUpper();
        if (temp.Equals("TRUE"))
            return new spr1623(true);
        else if (temp.Equals("FALSE"))
            return new spr1623(false);
        else
            return null;
    }
    public override void AppendTo(StringBuilder builder, FormulaContext context) {
        builder.Append('\"');
        // Inner quotes are doubled, so say "hi" is written as "say ""hi""" and can be read back as
        // the same text.
        builder.Append(pattern.Replace("\"", "\"\""));
        builder.Append('\"');
    }
    /// <summary>
    /// Null or empty text leaves regex unset, so IsSameAs falls back to plain comparison for this
    /// token.
    /// </summary>
    public void Compile(FormulaContext context) {
        if (pattern == null)
            return;
        if (pattern == "")
            return;
        regex = context.gwb(pattern);
    }
    /// <summary>
    /// This token's compiled pattern takes precedence over the other token's. If neither token was
    /// compiled, the two texts are compared ignoring case.
    /// </summary>
    public bool IsSameAs(StringConstantToken other) {
        if (regex != null)
            return Matches(regex, other.pattern);
        if (other.regex != null)
            return Matches(other.regex, pattern);
        return string.Compare(pattern, other.pattern, true) == 0;
    }
    /// <summary>
    /// The value is held as an object. A Regex is matched against the text, and anything else is
    /// cast to string and compared ignoring case.
    /// </summary>
    private static bool Matches(object value, string text)
    {
        if (value is Regex)
        {
            return ((Regex)value).IsMatch(text);
        }
        return string.Compare((string)value, text, true) == 0;
    }
    /// <summary>
    /// Empty2 is created once, at type initialization, with empty text.
    /// </summary>
    static StringConstantToken() {
        Empty2 = new StringConstantToken("");
    }
}
