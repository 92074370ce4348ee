/*
 * A string constant operand in a formula. It reports the String kind and token code 0x17, and
 * writes itself as a double-quoted literal. Evaluate turns the text into a reference through
 * FormulaEvaluator7 only when the token class has the row flag, and IsTruthy maps TRUE or FALSE in
 * any case to a BoolToken. Resolve stores a matcher from the parser, and EqualsOperand prefers a
 * stored matcher over plain case-insensitive comparison, so Resolve must run first for pattern
 * matching to apply.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal partial class StringOperand : ElementSettings
{
  public StringOperand(string value)
  {
    m_value = value;
  }

  public string GetValue()
  {
    return m_value;
  }

  public void SetValue(string value)
  {
    m_value = value;
  }

  public override TokenKind3 GetKind()
  {
    return TokenKind3.String;
  }

  public override object GetValueObject()
  {
    return m_value;
  }

  public override byte GetTokenCode()
  {
    return 0x17;
  }

  public override bool IsSameAs(Cell4 extended)
  {
    return false;
  }

  public override bool IsValueClass()
  {
    return true;
  }

  public override ConstantExpression Evaluate(ParseContext2 parser, DataLabelPosition tokenClass)
  {
    if (FormulaEvaluator7.HasRowFlag(tokenClass))
    {
      return FormulaEvaluator7.ParseReference(m_value, parser);
    }

    return null;
  }

  public override StringOperand GetRoot(ParseContext2 parser)
  {
    return this;
  }

  public override BoolToken IsTruthy(ParseContext2 parser)
  {
    // Text other than TRUE or FALSE in any case yields null, not false; a null m_value throws
    // here.
    string upper = m_value.ToUpper();

    switch (upper)
    {
      case "TRUE":
        return new BoolToken(true);

      case "FALSE":
        return new BoolToken(false);

      default:
        return null;
    }
  }

  public override void AppendTo(StringBuilder result, ParseContext2 parser)
  {
    result.Append('"');
    // Embedded quotes are doubled; e.g. He said "hi" is written as "He said ""hi""".
    result.Append(m_value.Replace("\"", "\"\""));
    result.Append('"');
  }

  public void Resolve(ParseContext2 parser)
  {
    if (m_value != null && m_value != "")
      m_matcher = parser.CreateMatcher(m_value);
  }

  public bool EqualsOperand(StringOperand other)
  {
    // This operand's matcher is tried first, then the other's; if neither was resolved, the two
    // strings are compared ignoring case.
    if (m_matcher != null)
    {
      return Matches(m_matcher, other.m_value);
    }
    else if (other.m_matcher != null)
    {
      return Matches(other.m_matcher, m_value);
    }

    return String.Compare(m_value, other.m_value, true) == 0;
  }

  private static bool Matches(object pattern, string text)
  {
    // A matcher is either a Regex or a string, and a string matcher compares ignoring case, like
    // the fallback in EqualsOperand.
    if (pattern is Regex)
    {
      return (pattern as Regex).IsMatch(text);
    }

    return string.Compare((string)pattern, text, true) == 0;
  }

  public static StringOperand Empty = new StringOperand(string.Empty);
}
