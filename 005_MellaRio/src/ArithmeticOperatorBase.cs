/*
 * Evaluates binary arithmetic. ArithmeticOperatorBase.Evaluate4 resolves both operands with
 * GetBelow and passes through any value of kind CellKind3.const_0. It coerces everything else to
 * numbers through imethod_11 and hands the two doubles to the subclass's Compute. Each subclass
 * supplies only its type code, its symbol, its precedence and the one line of math in Compute, so
 * all operand handling lives in this one method.
 */
using System;
using System.Text;

internal abstract partial class ArithmeticOperatorBase : OperatorBase
{
	protected override IGridRange Evaluate4(EvaluationContext context)
	{
		IGridRange left = Left();
		IGridRange right = Right();
		// A missing operand, or one that resolves to null, counts as 0.0. For example, with no
		// left operand, SubtractOperator on a right operand of 5 yields -5.
		double leftValue = 0.0;
		if (left != null)
		{
			left = left.GetBelow(context);
			if (left != null)
			{
				// The left operand is checked first, so when both sides are of kind const_0 the
				// left one is returned.
				if (left.GetCellStyleKind() == CellKind3.const_0)
				{
					return left;
				}
				NumberNode leftNumber = left.imethod_11(context, CoercionKind.const_5);
				if (leftNumber == null)
				{
					// Before the left coercion failure is reported, a right operand of kind
					// const_0 still takes precedence over class1931_6.
					if (right != null)
					{
						right = right.GetBelow(context);
						if (right != null && right.GetCellStyleKind() == CellKind3.const_0)
						{
							return right;
						}
					}
					return ErrorNode.class1931_6;
				}
				leftValue = leftNumber.method_0();
			}
		}
		double rightValue = 0.0;
		if (right != null)
		{
			right = right.GetBelow(context);
			if (right != null)
			{
				if (right.GetCellStyleKind() == CellKind3.const_0)
				{
					return right;
				}
				// By the time this runs, the left side has already been either coerced
				// successfully or is absent, so a right coercion failure goes straight to
				// class1931_6.
				NumberNode rightNumber = right.imethod_11(context, CoercionKind.const_5);
				if (rightNumber == null)
				{
					return ErrorNode.class1931_6;
				}
				rightValue = rightNumber.method_0();
			}
		}
		return Compute(leftValue, rightValue);
	}
}
internal class AddOperator : ArithmeticOperatorBase
{
	public override byte TypeCode()
	{
		return 3;
	}

	public override void AppendTo8(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("+");
	}

	public override int Precedence()
	{
		return 4;
	}

	protected override IGridRange Compute(double left, double right)
	{
		return new NumberNode(left + right);
	}
}
internal class SubtractOperator : ArithmeticOperatorBase
{
	public override byte TypeCode()
	{
		return 4;
	}

	public override void AppendTo9(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("-");
	}

	public override int Precedence()
	{
		return 4;
	}

	protected override IGridRange Compute(double left, double right)
	{
		return new NumberNode(left - right);
	}
}
internal class MultiplyOperator : ArithmeticOperatorBase
{
	public override byte TypeCode()
	{
		return 5;
	}

	public override void AppendTo10(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("*");
	}

	public override int Precedence()
	{
		return 3;
	}

	protected override IGridRange Compute(double left, double right)
	{
		return new NumberNode(left * right);
	}
}
internal class DivideOperator : ArithmeticOperatorBase
{
	public override byte TypeCode()
	{
		return 6;
	}

	public override void AppendTo11(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("/");
	}

	public override int Precedence()
	{
		return 3;
	}

	protected override IGridRange Compute(double left, double right)
	{
		// Only an exact zero divisor gives class1931_3; any other divisor, however small, goes to
		// plain division.
		if (right == 0.0)
		{
			return ErrorNode.class1931_3;
		}
		return new NumberNode(left / right);
	}
}
internal class PowerOperator : ArithmeticOperatorBase
{
	public override byte TypeCode()
	{
		return 7;
	}

	public override void AppendTo12(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("^");
	}

	public override int Precedence()
	{
		return 2;
	}

	protected override IGridRange Compute(double left, double right)
	{
		return new NumberNode(Math.Pow(left, right));
	}
}
