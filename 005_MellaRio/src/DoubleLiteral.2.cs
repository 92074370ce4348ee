/*
 * Holds a constant numeric value in a formula and supplies its conversions to text, bool and boxed
 * form, its token code and its printed form.
 */
using System;
using System.Text;

internal class DoubleLiteral : FormulaToken
{
	private static DoubleLiteral zero;

	private double value;

	public double GetValue()
	{
		return value;
	}

	public override NodeKind TypeTag()
	{
		return NodeKind.Number;
	}

	public override object GetBoxedValue()
	{
		return value;
	}

	/// <summary>
	/// Whole numbers from 0 to 65535 get code 30 and all others 31; for example 3.0 gives 30, while
	/// 2.5, -1 and 70000 give 31.
	/// </summary>
	public override byte GetTokenCode()
	{
		int intValue = (int)value;
		if (value != (double)intValue)
		{
			return 31;
		}
		if (intValue < 0)
		{
			return 31;
		}
		if (intValue > 65535)
		{
			return 31;
		}
		return 30;
	}

	public override bool IsMatch(Comparand comparand)
	{
		return false;
	}

	public override bool IsConstant()
	{
		return true;
	}

	public override DoubleLiteral Calculate(EvalContext context, EvaluationContext evaluation)
	{
		return this;
	}

	public override TextCriterion ToText(EvalContext context)
	{
		return new TextCriterion(value.ToString());
	}

	public override BoolValue ToBool(EvalContext context)
	{
		// Only an exact 0.0 is false.
		return new BoolValue(value != 0.0);
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		// Positive values of at least 1e21 and magnitudes of at most 1e-21, zero included, use the
		// default ToString; all others go through DoubleFormatter.ToShortest.
		if (value >= 1E+21 || Math.Abs(value) <= 1E-21)
		{
			builder.Append(value.ToString());
			return;
		}
		builder.Append(DoubleFormatter.ToShortest(value));
	}

	public override bool IsSameAs(Expression other)
	{
		if (other.GetNodeKind() == NodeKind.Number)
		{
			// Exact double comparison, so NaN never matches itself.
			return ((DoubleLiteral)other).value == value;
		}
		return false;
	}

	public DoubleLiteral(double value)
	{
		this.value = value;
	}

	static DoubleLiteral()
	{
		zero = new DoubleLiteral(0.0);
	}
}
