/*
 * String constant token with code 23, whose Value is its text. Bind can attach a pattern from
 * context.aijz. SameTextAs then matches against that pattern, as a Regex when it is one and
 * otherwise as a case-insensitive string.
 */
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Parser.Biff_Records;

internal class StringToken : ArrayValueBase
{
	/// <summary>
	/// One shared instance with empty text, built in the static constructor.
	/// </summary>
	public static StringToken Empty2;
	internal string text;
	/// <summary>
	/// Stays null until Bind is called with non-empty text.
	/// </summary>
	private object pattern;

	static StringToken()
	{
		Empty2 = new StringToken("");
	}

	public StringToken(string text)
	{
		this.text = text;
	}

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public override DataType Kind
	{
		get { return DataType.String; }
	}

	public override object Value
	{
		get { return text; }
	}

	public override byte TokenCode
	{
		get { return 23; }
	}

	public override bool IsConstant
	{
		get { return true; }
	}

	public override bool IsEqualTo(Cell3 cell)
	{
		return false;
	}

	/// <summary>
	/// Converts the text through Evaluator.zts only when Evaluator.ztu allows it for this
	/// evalContext, and returns null otherwise.
	/// </summary>
	public override NumberValue2 Evaluate(FormulaContext context, EvalContext evalContext)
	{
		if (Evaluator.ztu(evalContext))
			return Evaluator.zts(text, context);
		return null;
	}

	public override StringToken ToStringToken(FormulaContext context)
	{
		return this;
	}

	public override BoolResult ToBool(FormulaContext context)
	{
		// Upper-cases with the current culture and returns null when the text matches neither
		// fixed string.
		string upper = text.ToUpper();
		if (upper.Equals(FilePassRecord.b("", 2)))
			return new BoolResult(true);
		if (upper.Equals(FilePassRecord.b("", 2)))
			return new BoolResult(false);
		return null;
	}

	public override void AppendTo(StringBuilder builder, FormulaContext context)
	{
		builder.Append('"');
		builder.Append(text.Replace(FilePassRecord.b("", 13), FilePassRecord.b("", 13)));
		builder.Append('"');
	}

	public void Bind(FormulaContext context)
	{
		// Null or empty text leaves any earlier pattern in place.
		if (!string.IsNullOrEmpty(text))
			pattern = context.aijz(text);
	}

	public bool SameTextAs(StringToken other)
	{
		// The receiver's pattern wins. The other token's pattern is used only when the receiver
		// has none, and with no pattern on either side the texts are compared ignoring case.
		if (pattern != null)
			return MatchesPattern(pattern, other.text);
		if (other.pattern != null)
			return MatchesPattern(other.pattern, text);
		return string.Compare(text, other.text, true) == 0;
	}

	private static bool MatchesPattern(object pattern, string value)
	{
		Regex regex = pattern as Regex;
		if (regex != null)
			return regex.IsMatch(value);
		return string.Compare((string)pattern, value, true) == 0;
	}
}
