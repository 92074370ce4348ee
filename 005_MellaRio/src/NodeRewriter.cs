/// <summary>
/// Turns a subexpression into a constant by applying the subclass's Compute to its numeric value.
/// The node comes from CreateNode, which calls tqb() by default, and is evaluated with the context.
/// If either step gives null, the result is ConstantExpression.wnk. A node whose kind converts to 0
/// is returned unchanged. Otherwise, the node's constant value is passed through Compute. If that
/// constant is null, the result is ErrorToken.tqk.
/// </summary>
internal abstract class NodeRewriter : PatternNode
{
    public abstract double Compute(double A_0);
    public override bool __n4e07408562bedb8b60ce05c1()
    {
        return true;
    }
    protected override IWorkbookNode __n5feceb66ffc86f38d952786c(ParseContext2 A_0)
    {
        IWorkbookNode node = CreateNode();
        if (node == null)
        {
            return ConstantExpression.wnk;
        }
        node = node.__n4e07408562bedb8b60ce05c1(A_0);
        if (node == null)
        {
            return ConstantExpression.wnk;
        }
        if ((int)node.__n98010bd9270f9b100b6214a2() == 0)
        {
            return node;
        }
        ConstantExpression constant = node.__n5feceb66ffc86f38d952786c(A_0, (DataLabelPosition)7);
        if (constant == null)
        {
            return ErrorToken.tqk;
        }
        return new ConstantExpression(this.Compute(constant.Value()));
    }
    public virtual IWorkbookNode CreateNode()
    {
        return tqb();
    }
}
