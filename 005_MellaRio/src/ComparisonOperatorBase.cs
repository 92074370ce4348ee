/*
 * Evaluates the six comparison operators. ComparisonOperatorBase.Evaluate3 resolves both operands
 * with GetBelow and returns the first one of kind CellKind3.const_0. Otherwise it asks
 * FormulaHelpers.CompareResolved for an ordering number, which each subclass's Matches turns into
 * a BooleanNode. The subclasses differ only in type code, symbol and the sign test.
 */
using System.Text;

internal abstract partial class ComparisonOperatorBase : OperatorBase
{
	protected override IGridRange Evaluate3(EvaluationContext context)
	{
		// Left is resolved and checked before right is touched, so a const_0 left value is
		// returned even when the right one is also const_0.
		IGridRange left = Left();
		if (left != null)
		{
			left = left.GetBelow(context);
			if (left != null && left.GetCellStyleKind() == CellKind3.const_0)
			{
				return left;
			}
		}
		IGridRange right = Right();
		if (right != null)
		{
			right = right.GetBelow(context);
			if (right != null && right.GetCellStyleKind() == CellKind3.const_0)
			{
				return right;
			}
		}
		// Levels 11 and 14 equal the type codes of EqualOperator and NotEqualOperator, so only =
		// and <> ask for the equality-only comparison.
		bool equalityOnly = GetLevel() == 11 || GetLevel() == 14;
		return new BooleanNode(Matches(FormulaHelpers.CompareResolved(left, right, equalityOnly)));
	}
}
internal class LessThanOperator : ComparisonOperatorBase
{
	public override byte TypeCode()
	{
		return 9;
	}

	public override void AppendTo2(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("<");
	}

	public override int Precedence()
	{
		return 5;
	}

	/// <summary>
	/// Only the sign of comparison matters. For example, -1 and -7 both make &lt; true and &gt;=
	/// false.
	/// </summary>
	protected override bool Matches(int comparison)
	{
		return comparison < 0;
	}
}
internal class LessOrEqualOperator : ComparisonOperatorBase
{
	public override byte TypeCode()
	{
		return 10;
	}

	public override void AppendTo3(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("<=");
	}

	public override int Precedence()
	{
		return 5;
	}

	protected override bool Matches(int comparison)
	{
		return comparison <= 0;
	}
}
internal class EqualOperator : ComparisonOperatorBase
{
	public override byte TypeCode()
	{
		return 11;
	}

	public override void AppendTo4(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("=");
	}

	public override int Precedence()
	{
		return 5;
	}

	protected override bool Matches(int comparison)
	{
		// A zero result means the operands compared equal, so = and <> always give opposite
		// answers for the same operands.
		return comparison == 0;
	}
}
internal class GreaterOrEqualOperator : ComparisonOperatorBase
{
	public override byte TypeCode()
	{
		return 12;
	}

	public override void AppendTo5(StringBuilder builder, EvaluationContext context)
	{
		builder.Append(">=");
	}

	public override int Precedence()
	{
		return 5;
	}

	protected override bool Matches(int comparison)
	{
		return comparison >= 0;
	}
}
internal class GreaterThanOperator : ComparisonOperatorBase
{
	public override byte TypeCode()
	{
		return 13;
	}

	public override void AppendTo6(StringBuilder builder, EvaluationContext context)
	{
		builder.Append(">");
	}

	public override int Precedence()
	{
		return 5;
	}

	protected override bool Matches(int comparison)
	{
		return comparison > 0;
	}
}
internal class NotEqualOperator : ComparisonOperatorBase
{
	public override byte TypeCode()
	{
		return 14;
	}

	public override void AppendTo7(StringBuilder builder, EvaluationContext context)
	{
		builder.Append("<>");
	}

	public override int Precedence()
	{
		return 5;
	}

	protected override bool Matches(int comparison)
	{
		return comparison != 0;
	}
}
