internal partial class BinaryNode : NodeBase
{
    /// <summary>
    /// Both operands come from the token through rpx() and rpz() and are converted by
    /// CreateOperands with the same context and element type, while the operator code is read from
    /// the token into ucl.
    /// </summary>
    public BinaryNode(ArrayToken token, EvalContext context, ElementType elementType) : base(context, CreateOperands(token.rpx(), token.rpz(), context, elementType))
    {
        ucm = elementType;
        ucl = token.__n9400f1b21cb527d7fa3d3eab();
    }

    public BinaryNode(byte operatorCode, Element left, Element right, EvalContext context, ElementType elementType) : base(context, CreateOperands(left, right, context, elementType))
    {
        ucm = elementType;
        ucl = operatorCode;
    }

    /// <summary>
    /// Takes operands that are already ArrayViews, so Rebind and Reduce can build a copy without
    /// converting elements again.
    /// </summary>
    private BinaryNode(byte operatorCode,
        EvalContext context, ArrayView left, ArrayView right, ElementType elementType) : base(context, new ArrayView[] { left, right })
    {
        ucm = elementType;
        ucl = operatorCode;
    }

    private static ArrayView[] CreateOperands(Element left,
        Element right, EvalContext context, ElementType elementType)
    {
        var operands = new ArrayView[2];
        // A null element leaves its slot null, which is why Rebind and Reduce test each slot
        // before calling into it.
        if (left != null)
            operands[0] = left.__n5feceb66ffc86f38d952786c(context, elementType);
        if (right != null)
            operands[1] = right.__n5feceb66ffc86f38d952786c(context, elementType);
        return operands;
    }

    public override TokenKind GetNodeKind()
    {
        return (TokenKind)5;
    }

    public override ArrayView Rebind(int offset)
    {
        // When fkb is 1 this node is returned as is; otherwise a new node keeps ucl, fkg and ucm
        // and holds each non-null operand rebound by the same offset.
        if (fkb == 1) return this;

        return new BinaryNode(ucl,
            fkg,
            fkh[0] == null ? null : fkh[0].__neb1e33e8a81b697b75855af6(offset),
            fkh[1] == null ? null : fkh[1].__neb1e33e8a81b697b75855af6(offset),
            ucm);
    }

    public override ArrayView Reduce(int offset)
    {
        // Follows the same pattern as Rebind, gated on fkc and reducing each non-null operand by
        // the offset.
        if (fkc == 1) return this;

        return new BinaryNode(ucl,
            fkg,
            fkh[0] == null ? null : fkh[0].__ne29c9c180c6279b0b02abd6a(offset),
            fkh[1] == null ? null : fkh[1].__ne29c9c180c6279b0b02abd6a(offset),
            ucm);
    }
}
