/*
 * Wraps one double as a literal operand that simplifies to itself and converts to boolean or text,
 * with a rank that sets small whole numbers apart from all other values.
 */
using System;
using System.Text;

/// <summary>
/// The number operand class.
/// </summary>
internal class NumberOperand : ExpressionBase
{
	internal static readonly NumberOperand Zero = new NumberOperand(0d);

	private double value;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="value">The given the value</param>
	public NumberOperand(double value)
	{
		this.value = value;
	}

	/// <summary>
	/// Get the value of the <c>NumberOperand</c>.
	/// </summary>
	public double Value
	{
		get
		{
			return value;
		}
	}

	public override OperandKind Kind
	{
		get
		{
			return OperandKind.Number;
		}
	}

	public override object BoxedValue
	{
		get
		{
			return value;
		}
	}

	/// <summary>
	/// Integer token for whole numbers in 0..65535, number token otherwise.
	/// </summary>
	public override byte Rank
	{
		get
		{
			// For example, 3.0 casts to 3 and compares equal, so it ranks 30; 2.5 casts to 2 and
			// differs, and 70000 exceeds 65535, so both rank 31.
			int whole = (int)value;
			if (value == whole && whole >= 0 && whole <= 65535)
				return 30;
			return 31;
		}
	}

	public override bool CanConvertTo(EvaluationContext target)
	{
		return false;
	}

	public override bool IsLiteral
	{
		get
		{
			return true;
		}
	}

	public override NumberOperand Simplify(EvaluationContext2 context, ParseFlags flags)
	{
		return this;
	}

	public override StringValue ToText(EvaluationContext2 context)
	{
		return new StringValue(value.ToString());
	}

	public override BooleanOperand ToBool(EvaluationContext2 context)
	{
		// Any nonzero value, NaN included, yields true.
		return new BooleanOperand(value != 0d);
	}

	public override void AppendTo(StringBuilder builder, EvaluationContext2 context)
	{
		// Values of at least 1e+21, and those whose magnitude is at most 1e-21 (zero included),
		// use the default ToString; all others go through NumberFormatter2.
		if (value >= 1e+21 || Math.Abs(value) <= 1e-21)
			builder.Append(value.ToString());
		else
			builder.Append(NumberFormatter2.Format(value));
	}

	public override bool IsSameValue(ArrayElement other)
	{
		if (other.Kind == OperandKind.Number)
			return ((NumberOperand)other).value == value;
		return false;
	}
}
