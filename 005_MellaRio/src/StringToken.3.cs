/*
 * Holds a string constant used in formula evaluation. It yields a number only in a numeric
 * context, becomes a boolean only for the text TRUE or FALSE in any letter case, and matches other
 * string tokens. ResolveReference must run first if MatchesToken should use a compiled pattern;
 * otherwise matching is a case-insensitive comparison.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal class StringToken : ConstantBase
{
   /// <summary>
   /// Shared token with empty text, created once by the static constructor.
   /// </summary>
   internal static readonly StringToken EmptyToken;

   private string text;

   /// <summary>
   /// Holds either a Regex or a string, as IsMatch checks; it is set only by ResolveReference for
   /// non-empty text.
   /// </summary>
   private object pattern;

   public string GetText()
   {
      return this.text;
   }

   public void SetText(string value)
   {
      this.text = value;
   }

   public override TokenKind GetTokenType()
   {
      return TokenKind.String;
   }

   public override object GetValue()
   {
      return this.text;
   }

   public override byte GetTokenId()
   {
      return 23;
   }

   public override bool IsSameKind(ColumnInfo column)
   {
      return false;
   }

   public override bool IsValueToken()
   {
      return true;
   }

   public override NumericConstant Evaluate(EvalContext context, EvaluationContext evaluation)
   {
      // Outside a numeric context, no number is produced and null is returned.
      if (CellFactory.IsNumericContext(evaluation))
      {
         return CellFactory.ParseNumber(this.text, context);
      }
      return null;
   }

   public override StringToken AsReference(EvalContext context)
   {
      return this;
   }

   public override BoolValue ToBoolean(EvalContext context)
   {
      // The upper-cased text is compared, so "true" and "True" both give true, while other text
      // such as "yes" gives null.
      string value = this.text.ToUpper();
      if (value.Equals("TRUE"))
      {
         return new BoolValue(true);
      }
      if (value.Equals("FALSE"))
      {
         return new BoolValue(false);
      }
      return null;
   }

   public override void AppendQuotedText(StringBuilder builder, EvalContext context)
   {
      builder.Append('"');
      builder.Append(this.text.Replace("", "\\"));
      builder.Append('"');
   }

   public void ResolveReference(EvalContext context)
   {
      // Null or empty text leaves the pattern unset, so matching falls back to plain comparison.
      if (this.text == null)
      {
         return;
      }
      if (this.text == "")
      {
         return;
      }
      this.pattern = context.CreatePattern(this.text);
   }

   public bool MatchesToken(StringToken other)
   {
      // This token's pattern takes precedence, then the other token's. Without either, "abc" and
      // "ABC" match.
      if (this.pattern != null)
      {
         return StringToken.IsMatch(this.pattern, other.text);
      }
      if (other.pattern != null)
      {
         return StringToken.IsMatch(other.pattern, this.text);
      }
      return string.Compare(this.text, other.text, true) == 0;
   }

   private static bool IsMatch(object pattern, string value)
   {
      if (pattern is Regex)
      {
         return (pattern as Regex).IsMatch(value);
      }
      // A pattern that is not a Regex is compared as a string, ignoring case.
      return string.Compare((string)pattern, value, true) == 0;
   }

   static StringToken()
   {
      StringToken.EmptyToken = new StringToken("");
   }

   public StringToken(string text)
   {
      this.text = text;
   }
}
