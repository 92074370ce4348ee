/// <summary>
/// Resolves both operands against the context, converts each to a double and passes the pair to the
/// subclass's two-argument Evaluate. An operand that is absent or resolves to null counts as 0.0. A
/// resolved operand that is not numeric is returned unchanged instead, with the left one checked
/// first.
/// </summary>
internal abstract class EvaluatorBase : ExpressionNode2 {
    protected abstract Expression Evaluate(double A_0, double A_1);

    protected override Expression Evaluate(EvalContext A_0) {
        Expression left = this.GetLeft();
        Expression right = this.GetRight();
        double num = 0.0;
        if (left != null) {
            left = left.Resolve(A_0);
            if (left != null) {
                if (!left.IsNumeric()) {
                    return left;
                }
                NumberLiteral leftNumber = left.Evaluate(A_0, IResolver.Number);
                // If the left side is numeric but yields no number, the result is empty, unless
                // the right side resolves to a non-numeric value, which is then returned.
                if (leftNumber == null) {
                    if (right == null) {
                        return EmptyValue.Instance;
                    }
                    right = right.Resolve(A_0);
                    if (right == null || right.IsNumeric()) {
                        return EmptyValue.Instance;
                    }
                    return right;
                }
                num = leftNumber.Value();
            }
        }
        double num2 = 0.0;
        if (right != null) {
            right = right.Resolve(A_0);
            if (right != null) {
                if (!right.IsNumeric()) {
                    return right;
                }
                NumberLiteral rightNumber = right.Evaluate(A_0, IResolver.Number);
                if (rightNumber == null) {
                    return EmptyValue.Instance;
                }
                num2 = rightNumber.Value();
            }
        }
        // For example, if the left operand is absent and the right one is 5, this calls
        // Evaluate(0.0, 5.0).
        return this.Evaluate(num, num2);
    }
}
