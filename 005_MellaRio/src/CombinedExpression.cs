/// <summary>
/// Evaluates the two operands from GetFirst and GetSecond against the cell context, turns each into
/// a double and hands both to the subclass's Combine. A missing operand, or one that resolves to
/// null, counts as 0.0. An operand whose resolved kind is 0 is returned unchanged instead of being
/// combined.
/// </summary>
internal abstract class CombinedExpression : PatternNode
{
    protected CombinedExpression()
    {
    }

    protected abstract Expression Combine(
        double A_0,
        double A_1);

    protected override Expression Evaluate(CellContext2 A_0)
    {
        ConstantExpression expression;
        double right;
        ConstantExpression expression2;
        Expression left;
        Expression right2;
        double num;
        left = this.GetFirst();
        right2 = this.GetSecond();
        num = 0.0;
        if (left != null)
        {
            left = left.Resolve(A_0);
            if (left != null)
            {
                if (left.GetKind() == 0)
                {
                    return left;
                }

                // If the first operand yields no constant, the second decides the result: Spill
                // when it is absent, resolves to null or is not kind 0, otherwise the second is
                // returned as is.
                expression = left.Evaluate(A_0, EvaluationOptions.All);
                if (expression == null)
                {
                    if (right2 == null)
                    {
                        return FormulaErrorValue.Spill;
                    }

                    right2 = right2.Resolve(A_0);
                    if ((right2 == null) || (right2.GetKind() != 0))
                    {
                        return FormulaErrorValue.Spill;
                    }

                    return right2;
                }

                num = expression.Value();
            }
        }

        // Reached with num at 0.0 when the first operand is absent, so only the second
        // contributes, e.g. Combine(0.0, 5.0).
        right = 0.0;
        if (right2 != null)
        {
            right2 = right2.Resolve(A_0);
            if (right2 != null)
            {
                if (right2.GetKind() == 0)
                {
                    return right2;
                }

                expression2 = right2.Evaluate(A_0, EvaluationOptions.All);
                // Unlike the first operand, a failed evaluation here gives Spill at once rather
                // than falling back.
                if (expression2 == null)
                {
                    return FormulaErrorValue.Spill;
                }

                right = expression2.Value();
            }
        }

        return this.Combine(num, right);
    }
}
