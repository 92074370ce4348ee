/*
 * Models a string literal inside formula evaluation. It reports the String kind, is constant, and
 * converts to text by returning itself. It is parsed as a number only when a flag asks for it,
 * converts to a boolean only on an uppercase text match, and writes itself to formula text between
 * double quotes. Bind can attach a compiled pattern from the context. Matches then uses that
 * pattern in place of a plain case-insensitive comparison. The static constructor builds a shared
 * instance with empty text.
 */
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TextLiteral : BaseRecord
{
	public TextLiteral(string value)
	{
		text = value;
	}

	[SpecialName]
	public string Text()
	{
		return text;
	}

	[SpecialName]
	public void Text(string value)
	{
		text = value;
	}

	[SpecialName]
	public override ValueKind ValueType()
	{
		return ValueKind.String;
	}

	[SpecialName]
	public override object Value()
	{
		return text;
	}

	[SpecialName]
	public override byte __n4e07408562bedb8b60ce05c1()
	{
		return 23;
	}

	public override bool IsMatch2(Cell5 cell)
	{
		return false;
	}

	[SpecialName]
	public override bool IsConstant()
	{
		return true;
	}

	public override EvaluatedValue Evaluate(EvalContext3 context, ConvertFlags flags)
	{
		// Numeric parsing happens only when HasFlagOne accepts the flags. Otherwise the method
		// returns null and gives no value.
		if (CellValueConverter.HasFlagOne(flags))
		{
			return CellValueConverter.ParseNumberValue(text, context);
		}
		return null;
	}

	public override TextLiteral __n4e07408562bedb8b60ce05c1(EvalContext3 context)
	{
		return this;
	}

	public override BooleanOperand ToBoolean(EvalContext3 context)
	{
		int stringKey = 18;
		// Uppercasing first makes the comparison ignore case. Text that matches neither constant
		// returns null rather than a boolean.
		string upper = text.ToUpper();
		if (upper.Equals(RecordTableEnumerator.b("", stringKey)))
		{
			return new BooleanOperand(true);
		}
		if (upper.Equals(RecordTableEnumerator.b("", stringKey)))
		{
			return new BooleanOperand(false);
		}
		return null;
	}

	public override void AppendTo(StringBuilder builder, EvalContext3 context)
	{
		int stringKey = 13;
		builder.Append('"');
		builder.Append(text.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey)));
		builder.Append('"');
	}

	public void Bind(EvalContext3 context)
	{
		// Null or empty text skips the lookup, so compiledPattern keeps whatever it held before.
		if (text != null && !(text == ""))
		{
			compiledPattern = context.gxt(text);
		}
	}

	public bool Matches(TextLiteral other)
	{
		// This instance's pattern wins when both sides have one. Only when neither side is bound
		// do the raw texts get compared, ignoring case.
		if (compiledPattern != null)
		{
			return MatchesPattern(compiledPattern, other.text);
		}
		if (other.compiledPattern != null)
		{
			return MatchesPattern(other.compiledPattern, text);
		}
		return string.Compare(text, other.text, ignoreCase: true) == 0;
	}

	private static bool MatchesPattern(object pattern, string value)
	{
		// A pattern is either a Regex, which must match somewhere in the value, or a string, which
		// is compared whole and ignoring case.
		if (pattern is Regex)
		{
			return ((Regex)pattern).IsMatch(value);
		}
		return string.Compare((string)pattern, value, ignoreCase: true) == 0;
	}

	static TextLiteral()
	{
		empty = new TextLiteral("");
	}
}
