/// <summary>
/// A parenthesized expression node with type id 21 that hands value resolution and both evaluation
/// overloads to the inner node from rkc(). When rkc() is null, it returns CellValue3.Done, null or
/// a NullReferenceResult instead. RenderGrouped wraps the inner text in parentheses.
/// </summary>
internal class ParenExpression : ExpressionBase
{

    public ParenExpression()
    {
    }

    public override byte GetTypeId() { return 21; }

    public bool IsTerminal() { return true; }

    public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, EvaluationContext context)
    {
        builder.Append("85z");
        return;
    }

    public override int __n5feceb66ffc86f38d952786c()
    {
        return 0;
    }

    public override CellValue3 ResolveValue(EvaluationContext context)
    {
        ExpressionNode inner = rkc();

        if (inner == null)
            return CellValue3.Done;

        return inner.__n5feceb66ffc86f38d952786c(context);
    }

    protected override ExpressionNode __n5feceb66ffc86f38d952786c(EvaluationContext context)
    {
        ExpressionNode inner = rkc();

        if (inner == null)
            return null;

        return inner.__nd4735e3a265e16eee03f5971(context);
    }

    public override EvaluationResult __n5feceb66ffc86f38d952786c(EvaluationContext context, CellValue3 value)
    {
        ExpressionNode inner = rkc();

        if (inner == null)
            return new NullReferenceResult(null);

        return inner.__n5feceb66ffc86f38d952786c(context, value);
    }

    public override void RenderGrouped(System.Text.StringBuilder builder, EvaluationContext context)
    {
        builder.Append('(');

        // rka() and rkc() are each rendered only when non-null, in that order, so both being null
        // leaves just "()".
        ExpressionNode node = rka();

        if (node != null)
            node.__n4b227777d4dd1fc61c6f884f(builder, context);

        node = rkc();
        if (node != null)
        {
            node.__n4b227777d4dd1fc61c6f884f(builder, context);
        }

        builder.Append(')');
    }
}
