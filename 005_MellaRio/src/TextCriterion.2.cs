/*
 * Represents a string literal formula token with id 23 that can also act as a text criterion.
 * Compile may turn its text into a pattern through the context, and SameTextAs compares two
 * criteria using whichever side has a pattern, otherwise ignoring case. AppendTo writes the value
 * as quoted formula text.
 */
using System.Text;
using System.Text.RegularExpressions;

internal class TextCriterion : FormulaToken
{
	private string text;

	private object pattern;

	private static TextCriterion empty;

	public TextCriterion(string text)
	{
		this.text = text;
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public override NodeKind GetOperandKind
	{
		get
		{
			return NodeKind.Text;
		}
	}

	public override object GetValue
	{
		get
		{
			return text;
		}
	}

	public override byte TokenId
	{
		get
		{
			return 23;
		}
	}

	/// <summary>
	/// This token matches no comparand.
	/// </summary>
	public override bool Matches(Comparand comparand)
	{
		return false;
	}

	public override bool IsTextValue
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// A number is produced only when the evaluation requires one; otherwise the result is null.
	/// </summary>
	public override DoubleLiteral Evaluate(EvalContext context, EvaluationContext evaluation)
	{
		if (ErrorFactory.RequiresNumber(evaluation))
		{
			return ErrorFactory.ParseNumber(text, context);
		}
		return null;
	}

	/// <summary>
	/// The same instance is returned, so clones share text and compiled pattern.
	/// </summary>
	public override TextCriterion Clone(EvalContext context)
	{
		return this;
	}

	public override BoolValue TestEquality(EvalContext context)
	{
		// Only "true" and "false" in any letter case become booleans; any other text gives null.
		string upper = text.ToUpper();
		if (upper.Equals("TRUE"))
		{
			return new BoolValue(true);
		}
		if (upper.Equals("FALSE"))
		{
			return new BoolValue(false);
		}
		return null;
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		builder.Append('"');
		// Inner quotes are doubled, so the text He said "hi" is written as "He said ""hi""".
		builder.Append(text.Replace("\"", "\"\""));
		builder.Append('"');
	}

	public void Compile(EvalContext context)
	{
		// Null or empty text leaves the pattern unset, and comparisons then fall back to plain
		// text.
		if (text != null && !(text == ""))
		{
			pattern = context.CreatePattern(text);
		}
	}

	public bool SameTextAs(TextCriterion other)
	{
		// This instance's pattern takes precedence over the other's pattern.
		if (pattern != null)
		{
			return Match(pattern, other.text);
		}
		if (other.pattern != null)
		{
			return Match(other.pattern, text);
		}
		return string.Compare(text, other.text, ignoreCase: true) == 0;
	}

	private static bool Match(object expected, string value)
	{
		// The pattern is either a Regex or a string, and a string is compared to the value
		// ignoring case.
		if (!(expected is Regex regex))
		{
			return string.Compare((string)expected, value, ignoreCase: true) == 0;
		}
		return regex.IsMatch(value);
	}

	static TextCriterion()
	{
		empty = new TextCriterion("");
	}
}
