/*
 * Models a parenthesis node in a formula expression tree, with record code 0x15 and size 0.
 * Evaluation, simplification and reading forward to the operand from GetOperand and fall back to a
 * default when it is null, while formula text wraps the operand in parentheses.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ParenthesizedExpression : ExpressionNode2
{
    #region Field
    public override byte GetRecordCode() { return 0x15; }
    #endregion
    #region Property

    public bool IsSimple()
    {
        return true;
    }

    public override void AppendName(StringBuilder sb, EvalContext context)
    {
        sb.Append(RecordTableEnumerator.b("", 9));
    }

    public override int GetSize()
    {
        return 0;
    }

    /// <summary>
    /// With no operand the kind falls back to Value.
    /// </summary>
    public override ReferenceKind Evaluate(EvalContext context)
    {
        Expression inner = GetOperand();
        if (inner == null)
        {
            return ReferenceKind.Value;
        }
        return inner.GetReferenceKind(context);
    }

    protected override Expression Simplify(EvalContext context)
    {
        Expression inner = GetOperand();
        if (inner == null)
        {
            return null;
        }
        return inner.Resolve(context);
    }

    /// <summary>
    /// A missing operand yields an ErrorResult instead of a null reader.
    /// </summary>
    public override CellReader CreateReader(EvalContext context, ReferenceKind kind)
    {
        Expression inner = GetOperand();
        if (inner == null)
        {
            return new ErrorResult((Expression)null);
        }
        return inner.CreateReader(context, kind);
    }

    /// <summary>
    /// The operand from GetSourceOperand takes precedence and GetOperand is the fallback. With
    /// neither, the output is just "()".
    /// </summary>
    public override void AppendFormula(StringBuilder sb, EvalContext context)
    {
        sb.Append('(');
        Expression inner = GetSourceOperand();
        if (inner != null)
        {
            inner.WriteFormula(sb, context);
        }
        else
        {
            inner = GetOperand();
            if (inner != null)
            {
                inner.WriteFormula(sb, context);
            }
        }
        sb.Append(')');
    }

    #endregion
    #region Ctor

    public ParenthesizedExpression()
    {
    }

    #endregion
}
