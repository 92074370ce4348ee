/*
 * Evaluates prefix plus, prefix minus and postfix percent. UnaryOperatorBase.Evaluate6 resolves
 * the operand with GetBelow and passes through a const_0 value. It coerces anything else to a
 * number and wraps Apply's result in a NumberNode. PercentOperator reads its operand from Left,
 * while the others read from Right.
 */
using System.Text;

internal abstract partial class UnaryOperatorBase : OperatorBase
{
	public override bool IsUnary()
	{
		return true;
	}

	protected override IGridRange Evaluate6(EvaluationContext context)
	{
		IGridRange operand = Operand();
		if (operand != null)
		{
			operand = operand.GetBelow(context);
			if (operand != null)
			{
				if (operand.GetCellStyleKind() == CellKind3.const_0)
				{
					return operand;
				}
				NumberNode number = operand.imethod_11(context, CoercionKind.const_5);
				if (number != null)
				{
					return new NumberNode(Apply(number.method_0()));
				}
				return ErrorNode.class1931_6;
			}
		}
		// A missing operand, or one that resolves to null, yields NumberNode.class1930_0 rather
		// than an error.
		return NumberNode.class1930_0;
	}

	public virtual IGridRange Operand()
	{
		return Right();
	}
}
internal class UnaryPlusOperator : UnaryOperatorBase
{
	public override byte TypeCode()
	{
		return 18;
	}

	public override void AppendTo15(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("+");
	}

	public override int Precedence()
	{
		return 2;
	}

	/// <summary>
	/// Unary plus skips coercion and returns the resolved operand itself, so a non-numeric value
	/// stays as it is. Only a missing operand gives class1931_6.
	/// </summary>
	protected override IGridRange Evaluate6(EvaluationContext context)
	{
		IGridRange operand = Operand();
		if (operand != null)
		{
			return operand.GetBelow(context);
		}
		return ErrorNode.class1931_6;
	}

	public override double Apply(double value)
	{
		return value;
	}
}
internal partial class UnaryMinusOperator : UnaryOperatorBase
{
	public override byte TypeCode()
	{
		return 19;
	}

	public override void AppendTo16(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("-");
	}

	public override int Precedence()
	{
		return 2;
	}

	public override double Apply(double value)
	{
		return -value;
	}
}
internal class PercentOperator : UnaryOperatorBase
{
	public override byte TypeCode()
	{
		return 20;
	}

	public override void AppendTo17(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("%");
	}

	public override int Precedence()
	{
		return 1;
	}

	public override IGridRange Operand()
	{
		return Left();
	}

	/// <summary>
	/// For example, 50 becomes 0.5.
	/// </summary>
	public override double Apply(double value)
	{
		return value / 100.0;
	}
}
