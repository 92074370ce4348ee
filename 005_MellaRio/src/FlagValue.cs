/*
 * Represents a boolean as a token that is atomic, depends on no operand and resolves to itself. It
 * turns into 1.0 or 0.0 only when ArrayComparer.CanConvert accepts the options, and into the text
 * "TRUE" or "FALSE" both when described and when written out. The static constructor sets up the
 * shared Yes and No instances.
 */
using System.Text;

internal class FlagValue : BaseToken
{
	public bool Enabled
	{
		get
		{
			return this.enabled;
		}
	}

	public FlagValue(bool value)
	{
		this.enabled = value;
	}

	public override TokenKind Kind
	{
		get
		{
			return TokenKind.boolean;
		}
	}

	public override object Value
	{
		get
		{
			return this.enabled;
		}
	}

	public override byte TypeCode
	{
		get
		{
			return 29;
		}
	}

	public override bool DependsOn(Operand operand)
	{
		return false;
	}

	public override bool IsAtomic
	{
		get
		{
			return true;
		}
	}

	public override FlagValue Resolve(EvalContext context)
	{
		return this;
	}

	public override NumericValue ToNumber(EvalContext context, EvalOptions options)
	{
		// When the options rule out conversion, the result is null rather than a number.
		if (!ArrayComparer.CanConvert(options))
		{
			return null;
		}
		double value = this.enabled ? 1.0 : 0.0;
		return new NumericValue(value);
	}

	public override TextValue Describe(EvalContext context)
	{
		string tstrValue;
		if (this.enabled)
		{
			tstrValue = "TRUE";
		}
		else
		{
			tstrValue = "FALSE";
		}
		return new TextValue(tstrValue);
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		if (this.enabled)
		{
			builder.Append("TRUE");
			return;
		}
		builder.Append("FALSE");
	}

	public override bool IsEqual(ArrayItem item)
	{
		// The kind is checked first, so the cast runs only on items reporting the boolean kind.
		return item.ItemKind == TokenKind.boolean && ((FlagValue)item).enabled == this.enabled;
	}

	static FlagValue()
	{
		FlagValue.Yes = new FlagValue(true);
		FlagValue.No = new FlagValue(false);
	}

	private bool enabled;

	public static FlagValue Yes;

	public static FlagValue No;
}
