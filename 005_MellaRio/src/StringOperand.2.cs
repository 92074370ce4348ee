/*
 * Represents a string constant in a formula expression: kind String, id 23, written between double
 * quotes, and convertible to a number or boolean on request. Bind stores a matcher from
 * context.gwr that IsSameAs then prefers over a case-insensitive comparison.
 */
using System.Text.RegularExpressions;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class StringOperand : ExpressionNode
{
	private string text;
	private object resolved;
	private static StringOperand Empty2;

	public StringOperand(string text)
	{
		this.text = text;
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	public override ValueKind2 Kind
	{
		get
		{
			return ValueKind2.String;
		}
	}

	public override object Value
	{
		get
		{
			return this.text;
		}
	}

	public override byte Id
	{
		get
		{
			return 23;
		}
	}

	public override bool Accept(CellRecord3 record)
	{
		return false;
	}

	public override bool IsConstant
	{
		get
		{
			return true;
		}
	}

	public override NumberLiteral Resolve(FormulaContext context, ArrayFlags flags)
	{
		// Converts to a number only when FormulaEvaluator2.asvf accepts the flags; otherwise
		// returns null.
		if (FormulaEvaluator2.asvf(flags))
		{
			return FormulaEvaluator2.asvd(this.text, context);
		}
		return null;
	}

	public override StringOperand ToValue(FormulaContext context)
	{
		return this;
	}

	public override BoolToken MatchKeyword(FormulaContext context)
	{
		// Matching ignores case via ToUpper; any text other than the two keywords gives null.
		string upper = this.text.ToUpper();
		if (upper.Equals("TRUE!"))
		{
			return new BoolToken(true);
		}
		if (upper.Equals("FALSE!"))
		{
			return new BoolToken(false);
		}
		return null;
	}

	public override void WriteTo(StringBuilder builder, FormulaContext context)
	{
		builder.Append('"');
		builder.Append(this.text.Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)));
		builder.Append('"');
	}

	public void Bind(FormulaContext context)
	{
		// Null or empty text leaves resolved unset, so IsSameAs compares plainly.
		if (text == null || text == "")
		{
			return;
		}
		resolved = context.gwr(text);
	}

	public bool IsSameAs(StringOperand other)
	{
		// This operand's resolved matcher wins over the other's; with neither set, the comparison
		// ignores case.
		if (resolved != null)
		{
			return Matches(resolved, other.text);
		}
		if (other.resolved != null)
		{
			return Matches(other.resolved, text);
		}
		return string.Compare(text, other.text, true) == 0;
	}

	private static bool Matches(object pattern, string value)
	{
		// A Regex tests the value; anything else must be a string, compared ignoring case.
		if (pattern is Regex)
		{
			return ((Regex)pattern).IsMatch(value);
		}
		return string.Compare((string)pattern, value, true) == 0;
	}

	static StringOperand()
	{
		Empty2 = new StringOperand("");
	}
}
