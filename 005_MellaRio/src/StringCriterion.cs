/*
 * Holds a string constant used in formulas and as a comparison criterion. It reports a string
 * kind, always counts as constant, and hands back the same object when asked for its value.
 * Resolve asks the storage for a matcher, which can be a Regex or a plain string, and
 * EqualsCriterion uses that matcher when one side has it, so Resolve must run first for pattern
 * matching to apply. Without a matcher on either side, comparison falls back to a case-insensitive
 * string compare.
 */
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StringCriterion : Criterion
{
	/// <summary>
	/// Shared instance whose text is empty, so Resolve never gives it a matcher.
	/// </summary>
	public static readonly StringCriterion Empty = new StringCriterion("");

	public StringCriterion(string value)
	{
		this.text = value;
	}

	public string GetText()
	{
		return this.text;
	}

	public void SetText(string value)
	{
		this.text = value;
	}

	public override ValueKind GetKind()
	{
		return ValueKind.String;
	}

	public override object GetValue()
	{
		return this.text;
	}

	public override byte GetPtgId()
	{
		return 23;
	}

	public override bool Matches(ChartAxisSet axes)
	{
		// A string criterion never matches a chart axis set.
		return false;
	}

	public override bool IsConstant()
	{
		return true;
	}

	public override EvalResult Evaluate(ArrayStorage storage, EvalContext context)
	{
		// The text is parsed into a value only when the context allows it; otherwise Evaluate
		// returns null.
		if (ElementReader.CanParse(context))
		{
			return ElementReader.ParseValue(this.text, storage);
		}
		return null;
	}

	public override StringCriterion ToValue(ArrayStorage storage)
	{
		return this;
	}

	public override BoolResult ToBoolean(ArrayStorage storage)
	{
		// The text is upper-cased before the literal comparisons, and text that equals neither
		// literal gives null rather than a boolean.
		string upper = this.text.ToUpper();
		if (upper.Equals(RecordTableEnumerator.b("", 17)))
		{
			return new BoolResult(true);
		}
		if (upper.Equals(RecordTableEnumerator.b("", 17)))
		{
			return new BoolResult(false);
		}
		return null;
	}

	public override void AppendFormula(StringBuilder builder, ArrayStorage storage)
	{
		builder.Append('"');
		// The text is passed through a replacement before it is wrapped in double quotes.
		builder.Append(this.text.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0)));
		builder.Append('"');
	}

	public void Resolve(ArrayStorage storage)
	{
		// Null or empty text leaves any earlier matcher in place.
		if (this.text != null && this.text != "")
		{
			this.matcher = storage.CreateMatcher(this.text);
		}
	}

	public bool EqualsCriterion(StringCriterion other)
	{
		// The caller's own matcher takes precedence; otherwise the other criterion's matcher is
		// tested against this text.
		if (this.matcher != null)
		{
			return StringCriterion.MatchesText(this.matcher, other.text);
		}
		if (other.matcher == null)
		{
			return string.Compare(this.text, other.text, true) == 0;
		}
		return StringCriterion.MatchesText(other.matcher, this.text);
	}

	private static bool MatchesText(object matcher, string value)
	{
		// Any matcher that is not a Regex is cast to string, so the matcher must be one or the
		// other, or the cast throws.
		if (!(matcher is Regex))
		{
			return string.Compare((string)matcher, value, true) == 0;
		}
		return ((Regex)matcher).IsMatch(value);
	}
}
