/*
 * Holds a formula text value and gives it quoting, boolean conversion and case-insensitive or
 * pattern matching. BuildMatcher stores a matcher object from the context. MatchesOther then
 * prefers that matcher over a plain text comparison.
 */
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextValue : Element3
{
	public TextValue(string text)
	{
		textValue = text;
	}

	public string Text
	{
		get
		{
			return textValue;
		}
		set
		{
			textValue = value;
		}
	}

	public override NodeKind3 GetKind
	{
		get
		{
			return NodeKind3.Text;
		}
	}

	public override object GetObjectValue
	{
		get
		{
			return textValue;
		}
	}

	public override byte GetTypeId
	{
		get
		{
			return 23;
		}
	}

	public override bool CanCompareWith(Cell3 cell)
	{
		return false;
	}

	public override bool IsCompatible
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Produces a numeric cell only when ArrayHelper2.asva accepts the options; otherwise it
	/// returns null.
	/// </summary>
	public override DoubleCell Evaluate(EvalContext context, EvaluationOptions options)
	{
		if (ArrayHelper2.asva(options))
		{
			return ArrayHelper2.asuy(textValue, context);
		}
		return null;
	}

	public override TextValue Resolve(EvalContext context)
	{
		return this;
	}

	/// <summary>
	/// Case-insensitive: "true" and "False" both convert, while any other text, including "1",
	/// gives null.
	/// </summary>
	public override BoolResult EvaluateFlag(EvalContext context)
	{
		string text = textValue.ToUpper();
		if (text.Equals("TRUE"))
		{
			return new BoolResult(true);
		}
		if (text.Equals("FALSE"))
		{
			return new BoolResult(false);
		}
		return null;
	}

	public override void AppendQuoted(StringBuilder builder, EvalContext context)
	{
		builder.Append('"');
		// Embedded quotes are doubled, so He said "hi" becomes "He said ""hi""".
		builder.Append(textValue.Replace("\"", "\"\""));
		builder.Append('"');
	}

	public void BuildMatcher(EvalContext context)
	{
		// Null or empty text leaves matcher unchanged.
		if (textValue != null && !(textValue == ""))
		{
			matcher = context.gwm(textValue);
		}
	}

	/// <summary>
	/// This value's matcher is tried first, then the other's, and plain case-insensitive equality
	/// is used when neither has one.
	/// </summary>
	public bool MatchesOther(TextValue other)
	{
		if (matcher != null)
		{
			return Matches(matcher, other.textValue);
		}
		if (other.matcher != null)
		{
			return Matches(other.matcher, textValue);
		}
		return string.Compare(textValue, other.textValue, ignoreCase: true) == 0;
	}

	private static bool Matches(object pattern, string text)
	{
		if (pattern is Regex)
		{
			return ((Regex)pattern).IsMatch(text);
		}
		// Any non-Regex pattern is cast to string and compared ignoring case.
		return string.Compare((string)pattern, text, ignoreCase: true) == 0;
	}

	static TextValue()
	{
		empty = new TextValue("");
	}
}
