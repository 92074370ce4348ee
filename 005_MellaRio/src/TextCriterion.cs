/*
 * A constant string token, token type 23, that also acts as a text criterion. Compile asks the
 * context for a matcher built from the text. IsSameAs then tests against the first matcher it
 * finds, a Regex or a string, and otherwise compares the two texts ignoring case. Evaluate gives a
 * number only when the binder accepts one, and ToBoolResult knows only TRUE and FALSE. The static
 * constructor creates one shared instance with empty text.
 */
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextCriterion : ParsedToken
{
	public TextCriterion(string A_0)
	{
		this.text = A_0;
	}

	[SpecialName]
	public string GetText()
	{
		return this.text;
	}

	[SpecialName]
	public void SetText(string A_0)
	{
		this.text = A_0;
	}

	[SpecialName]
	public override ValueKind3 GetKind()
	{
		return ValueKind3.String;
	}

    [SpecialName]
    public override object GetValue()
    {
        return this.text;
    }

    [SpecialName]
    public override byte GetTokenType()
    {
        return 23;
    }

    /// <summary>
    /// A cell is never matched directly by this token.
    /// </summary>
    public override bool Matches(Cell A_0)
    {
        return false;
    }

    [SpecialName]
    public override bool IsConstant()
    {
        return true;
    }

    public override DoubleLiteral Evaluate(Context A_0, Binder A_1)
    {
        if (ArrayComparer.AcceptsNumber(A_1))
        {
            return ArrayComparer.ParseNumber(this.text, A_0);
        }
        return null;
    }

    public override TextCriterion Resolve(Context A_0)
	{
		return this;
	}

	public override ActionTarget ToBoolResult(Context A_0)
	{
		// ToUpper with no argument follows the current culture; "true" and "False" are both
		// recognized.
		string upper = this.text.ToUpper();
		if (upper.Equals("FALSE"))
		{
			return new ActionTarget(false);
		}
		if (upper.Equals("TRUE"))
		{
			return new ActionTarget(true);
		}
		// Any other text has no boolean value and returns null.
		return null;
	}

	public override void AppendQuoted(StringBuilder A_0, Context A_1)
	{
		A_0.Append('"');
		A_0.Append(this.text.Replace("#REF!", "#REF!"));
		A_0.Append('"');
	}

	public void Compile(Context A_0)
	{
		// Empty or null text leaves matcher null, so IsSameAs falls back to a plain comparison.
		if (this.text == null || this.text == "")
		{
			return;
		}
		this.matcher = A_0.CreateMatcher(this.text);
	}

	public bool IsSameAs(TextCriterion A_0)
	{
		// This instance's matcher wins; when both sides are compiled, the other side's matcher is
		// ignored.
		if (this.matcher != null)
		{
			return TextCriterion.MatchText(this.matcher, A_0.text);
		}
		if (A_0.matcher != null)
		{
			return TextCriterion.MatchText(A_0.matcher, this.text);
		}
		return string.Compare(this.text, A_0.text, true) == 0;
	}

	private static bool MatchText(object A_0, string A_1)
	{
		if (A_0 is Regex)
		{
			return ((Regex)A_0).IsMatch(A_1);
		}
		// A matcher that is not a Regex is treated as a string and compared ignoring case.
		return string.Compare((string)A_0, A_1, true) == 0;
	}

	static TextCriterion()
	{
		TextCriterion.empty = new TextCriterion("");
	}
}
