/*
 * Holds a text literal used in formulas, which can be compiled into a matcher for pattern
 * comparison. Compile asks the context's gwo for a matcher. MatchesPattern then uses this object's
 * matcher first, then the other's, and falls back to a case-insensitive string comparison. IsMatch
 * accepts either a Regex or a string as the matcher.
 */
using System.Text;
using System.Text.RegularExpressions;

internal class WildcardExpression : ElementBase
{
	internal static readonly WildcardExpression Empty;

	internal string pattern;

	internal object matcher;

	public WildcardExpression(string pattern)
	{
		this.pattern = pattern;
	}

	public string Pattern
	{
		get
		{
			return pattern;
		}
		set
		{
			pattern = value;
		}
	}

	public override ValueKind ValueKind
	{
		get
		{
			return ValueKind.Text;
		}
	}

	public override object Content
	{
		get
		{
			return pattern;
		}
	}

	public override byte Precedence
	{
		get
		{
			return 23;
		}
	}

	public override bool CanMatch(Context context)
	{
		return false;
	}

	public override bool IsSimple
	{
		get
		{
			return true;
		}
	}

	public override NumericValue Evaluate(EvalContext context, EvalContext2 arguments)
	{
		// Only when astj accepts the arguments does this produce a value from the pattern;
		// otherwise it returns null.
		if (ArrayHelper.astj(arguments))
		{
			return ArrayHelper.asth(pattern, context);
		}
		return null;
	}

	public override WildcardExpression Resolve(EvalContext context)
	{
		return this;
	}

	/// <summary>
	/// Upper-casing first makes "true", "True" and "TRUE" all give true; any text other than the
	/// two words gives null rather than false.
	/// </summary>
	public override BoolResult IsTrue(EvalContext context)
	{
		string text = pattern.ToUpper();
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

	public override void WriteQuoted(StringBuilder builder, EvalContext context)
	{
		builder.Append('"');
		// Embedded quotes are doubled, so the text a"b is written as "a""b".
		builder.Append(pattern.Replace("\"", "\"\""));
		builder.Append('"');
	}

	public void Compile(EvalContext context)
	{
		// A null or empty pattern leaves matcher as it was, so MatchesPattern may use plain
		// comparison for it.
		if (pattern == null)
		{
			return;
		}
		if (pattern != "")
		{
			matcher = context.gwo(pattern);
		}
	}

	public bool MatchesPattern(WildcardExpression other)
	{
		if (matcher != null)
		{
			return IsMatch(matcher, other.pattern);
		}
		if (other.matcher != null)
		{
			return IsMatch(other.matcher, pattern);
		}
		// With no matcher on either side, "abc" and "ABC" compare equal.
		return string.Compare(pattern, other.pattern, true) == 0;
	}

	private static bool IsMatch(object matcher, string text)
	{
		if (matcher is Regex)
		{
			return ((Regex)matcher).IsMatch(text);
		}
		return string.Compare((string)matcher, text, true) == 0;
	}

	static WildcardExpression()
	{
		Empty = new WildcardExpression("");
	}
}
