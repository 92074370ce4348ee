/*
 * Represents a string literal operand in formula evaluation. It holds the text, reports itself as
 * a literal string with value code 23, and converts to a number or boolean on request. Compile can
 * attach a matcher from the formula context, and IsSameAs then uses that matcher instead of a
 * plain case-insensitive comparison.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal class StringToken : BasePtg
{
	public static readonly StringToken Empty;

	private string text;

	/// <summary>
	/// Holds the Regex or string returned by context.GetMatcher, and stays null until Compile runs
	/// on non-empty text.
	/// </summary>
	private object pattern;

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public override TokenKind DataType()
	{
		return TokenKind.String;
	}

	static StringToken()
	{
		Empty = new StringToken("");
	}

	public StringToken(string value)
	{
		text = value;
	}

	public override object Value()
	{
		return text;
	}

	public override byte ValueCode()
	{
		return 23;
	}

	public override bool Accepts(CacheEntry entry)
	{
		return false;
	}

	public override bool IsLiteral()
	{
		return true;
	}

	/// <summary>
	/// Converts only when the evaluation context expects a number; otherwise null signals that
	/// there is no numeric value.
	/// </summary>
	public override NumberToken Evaluate(FormulaContext context, EvalContext evalContext)
	{
		if (ErrorCodeTable.ExpectsNumber(evalContext))
		{
			return ErrorCodeTable.ParseNumber(text, context);
		}
		return null;
	}

	public override StringToken Resolve(FormulaContext context)
	{
		return this;
	}

	public override BoolResult2 ParseBool(FormulaContext context)
	{
		// Upper-casing first makes the comparison case-insensitive.
		string upper = text.ToUpper();
		if (upper.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13)))
		{
			return new BoolResult2(true);
		}
		if (upper.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13)))
		{
			return new BoolResult2(false);
		}
		return null;
	}

	public override void AppendQuoted(StringBuilder builder, FormulaContext context)
	{
		int key = 14;
		builder.Append('"');
		builder.Append(text.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)));
		builder.Append('"');
	}

	public void Compile(FormulaContext context)
	{
		if (text != null && !(text == ""))
		{
			pattern = context.GetMatcher(text);
		}
	}

	/// <summary>
	/// The receiver's pattern is tried first, then the other token's. With no patterns on either
	/// side, "abc" and "ABC" compare equal.
	/// </summary>
	public bool IsSameAs(StringToken other)
	{
		if (pattern != null)
		{
			return Matches(pattern, other.text);
		}
		if (other.pattern != null)
		{
			return Matches(other.pattern, text);
		}
		return string.Compare(text, other.text, ignoreCase: true) == 0;
	}

	/// <summary>
	/// Any matcher that is not a Regex is treated as a string and compared ignoring case.
	/// </summary>
	private static bool Matches(object matcher, string value)
	{
		if (matcher is Regex)
		{
			return ((Regex)matcher).IsMatch(value);
		}
		return string.Compare((string)matcher, value, ignoreCase: true) == 0;
	}
}
