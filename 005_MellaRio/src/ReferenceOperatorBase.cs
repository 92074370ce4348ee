/*
 * Evaluates the operators that join two area references. ReferenceOperatorBase.Evaluate5 resolves
 * operands with GetAbove and passes through const_0 values. It then checks that any sheets carried
 * by the two areas agree and calls the subclass's Combine: IntersectOperator keeps the overlap,
 * and RangeOperator keeps the bounding box. Bind evaluates the node and turns a non-null result
 * into an iterator.
 */
using System;
using System.Text;

internal abstract partial class ReferenceOperatorBase : OperatorBase
{
	protected override IGridRange Evaluate5(EvaluationContext context)
	{
		IGridRange left = Left();
		IGridRange right = Right();
		if (left != null)
		{
			left = left.GetAbove(context);
			if (left != null && left.GetCellStyleKind() == CellKind3.const_0)
			{
				return left;
			}
		}
		if (right != null)
		{
			right = right.GetAbove(context);
			if (right != null && right.GetCellStyleKind() == CellKind3.const_0)
			{
				return right;
			}
		}
		// With one side missing, the other is returned as is when it is of kind const_9, else
		// class1931_5. With both sides missing, the result is null.
		if (left == null)
		{
			if (right == null)
			{
				return null;
			}
			if (right.GetCellStyleKind() == CellKind3.const_9)
			{
				return right;
			}
			return ErrorNode.class1931_5;
		}
		if (right == null)
		{
			if (left.GetCellStyleKind() == CellKind3.const_9)
			{
				return left;
			}
			return ErrorNode.class1931_5;
		}
		if (left.GetCellStyleKind() == CellKind3.const_9 && right.GetCellStyleKind() == CellKind3.const_9)
		{
			CellArea leftArea = ((AreaReference)left).method_0();
			CellArea rightArea = ((AreaReference)right).method_0();
			SheetReference sheet = leftArea.method_1();
			if (sheet == null)
			{
				sheet = rightArea.method_1();
				if (sheet != null)
				{
					if (sheet.ushort_0 != context.method_6() || sheet.ushort_1 != context.int_2)
					{
						return ErrorNode.class1931_6;
					}
					sheet = null;
				}
				return Combine(leftArea, rightArea, sheet, context);
			}
			// When both areas carry a sheet, they must agree on ushort_0 and ushort_1, otherwise
			// the result is class1931_6.
			if (rightArea.method_1() == null)
			{
				if (sheet.ushort_0 != context.method_6() || sheet.ushort_1 != context.int_2)
				{
					return ErrorNode.class1931_6;
				}
			}
			else if (sheet.ushort_0 != rightArea.method_1().ushort_0 || sheet.ushort_1 != rightArea.method_1().ushort_1)
			{
				return ErrorNode.class1931_6;
			}
			return Combine(leftArea, rightArea, sheet, context);
		}
		return ErrorNode.class1931_5;
	}

	public override IRangeSet Bind(EvaluationContext context, WrapMode4 mode)
	{
		IGridRange result = __n830d6622b4a7fc6ed9c82029(context);
		if (result == null)
		{
			return null;
		}
		return result.CreateIterator(context, mode);
	}

	public override WrapMode4 Evaluate(EvaluationContext context)
	{
		return WrapMode4.Code0;
	}
}
internal class IntersectOperator : ReferenceOperatorBase
{
	public override byte TypeCode()
	{
		return 15;
	}

	public override void AppendTo13(StringBuilder builder, EvaluationContext context)
	{
		builder.Append(" ");
	}

	public override int Precedence()
	{
		return 5;
	}

	protected override IGridRange Combine(CellArea first, CellArea second, SheetReference sheet, EvaluationContext context)
	{
		// A sheet whose ushort_1 and ushort_2 differ gives class1931_6 here instead of an
		// intersection.
		if (sheet != null && sheet.ushort_1 != sheet.ushort_2)
		{
			return ErrorNode.class1931_6;
		}
		// The overlap takes the larger lower bound and the smaller upper bound. For example, rows
		// 1 to 5 against rows 3 to 8 give rows 3 to 5, while rows 1 to 2 against rows 4 to 6 give
		// nothing and return class1931_4.
		int firstRow = Math.Max(first.method_3(), second.method_3());
		int lastRow = Math.Min(first.method_11(), second.method_11());
		if (firstRow <= lastRow)
		{
			int firstColumn = Math.Max(first.method_7(), second.method_7());
			int lastColumn = Math.Min(first.method_15(), second.method_15());
			if (firstColumn <= lastColumn)
			{
				CellArea area = new CellArea(sheet, firstRow, firstColumn, lastRow, lastColumn);
				return new AreaReference(area);
			}
		}
		return ErrorNode.class1931_4;
	}
}
internal class RangeOperator : ReferenceOperatorBase
{
	public override byte TypeCode()
	{
		return 17;
	}

	public override void AppendTo14(StringBuilder builder, EvaluationContext context)
	{
		builder.Append(":");
	}

	public override int Precedence()
	{
		return 1;
	}

	protected override IGridRange Combine(CellArea first, CellArea second, SheetReference sheet, EvaluationContext context)
	{
		// When both areas pass method_19, the result spans both. For example, rows 2 to 4, columns
		// 1 to 1, combined with rows 6 to 7, columns 3 to 5, gives rows 2 to 7, columns 1 to 5.
		if (first.method_19() && second.method_19())
		{
			CellArea area = new CellArea(sheet, Math.Min(first.method_3(), second.method_3()), Math.Min(first.method_7(), second.method_7()), Math.Max(first.method_11(), second.method_11()), Math.Max(first.method_15(), second.method_15()));
			return new AreaReference(area);
		}
		return ErrorNode.class1931_6;
	}
}
