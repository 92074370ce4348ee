/*
 * Evaluates the node by simplifying and evaluating the left operand, then the right, and joining
 * their string values. An operand that is null, simplifies to null or yields a null string drops
 * out of the result.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellValueParser : ExpressionNode2
{
    [System.Runtime.CompilerServices.SpecialName]
    public override byte Width() => 8;

    public override void WriteTo(StringBuilder A_0, EvalContext A_1)
    {
        A_0.Append(RecordTableEnumerator.b("", 8));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int Precedence() => 5;

    protected override Expression EvaluateCore(EvalContext A_0)
    {
        string str1 = null;
        Expression left = this.LeftOperand();
        if (left != null)
        {
            left = left.Simplify(A_0);
            if (left != null)
            {
                // A side whose Kind is 0 is returned as is, and a left side of that kind ends
                // evaluation before the right side is touched.
                if ((int)left.Kind() == 0)
                    return left;
                ResultValue a0_1 = left.Evaluate(A_0);
                // A null evaluation gives EmptyValue.Instance, not a partial join.
                if (a0_1 == null)
                    return EmptyValue.Instance;
                str1 = a0_1.Value();
            }
        }
        string str2 = null;
        Expression right = this.RightOperand();
        if (right != null)
        {
            right = right.Simplify(A_0);
            if (right != null)
            {
                if ((int)right.Kind() == 0)
                    return right;
                ResultValue a0 = right.Evaluate(A_0);
                if (a0 == null)
                    return EmptyValue.Instance;
                str2 = a0.Value();
            }
        }
        // Example: "ab" and "cd" give "abcd"; one string alone is returned unchanged; none gives
        // ResultValue.Empty2.
        if (str1 != null)
        {
            if (str2 != null)
                return new ResultValue(str1 + str2);
            return new ResultValue(str1);
        }
        if (str2 != null)
            return new ResultValue(str2);
        return ResultValue.Empty2;
    }
}
