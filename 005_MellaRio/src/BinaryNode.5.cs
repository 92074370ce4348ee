/// <summary>
/// Represents a two-operand expression node: it keeps an operator code and a binder, and hands the
/// base class a two-slot operand array. The operands come either from an ExpressionSource (its rpn
/// and rpp values) or from two CellValue3 values converted with the context and binder. A missing
/// CellValue3 leaves its slot null. Specialize and Reduce return this node unchanged when fjr or
/// fjs equals 1. Otherwise they map each non-null operand through the matching per-index call and
/// wrap the results in a new BinaryNode with the same operator code and binder, passing fjw as the
/// context, so the original node is left as it was.
/// </summary>
internal class BinaryNode : ExpressionBase

{
    private byte operatorCode;
    private Binder binder;

    public BinaryNode(ExpressionSource source, EvalContext context, Binder binder) : base(context, BuildOperands(source.rpn(), source.rpp(), context, binder))
    {
        this.binder = binder;
        operatorCode = source.__n4fc82b26aecb47d2868c4efb();
    }

    public BinaryNode(byte operatorCode, CellValue3 left, CellValue3 right, EvalContext context, Binder binder) : base(context, BuildOperands(left, right, context, binder))
    {
        this.binder = binder;
        this.operatorCode = operatorCode;
    }

    /// <summary>
    /// Used by Specialize and Reduce to take operands that are already built, without the
    /// CellValue3 conversion done by BuildOperands.
    /// </summary>
    private BinaryNode(byte operatorCode, EvalContext context, Operand left, Operand right, Binder binder) : base(context, new Operand[] { left, right })
    {
        this.binder = binder;
        this.operatorCode = operatorCode;
    }

    private static Operand[] BuildOperands(CellValue3 left, CellValue3 right, EvalContext context, Binder binder)
    {
        Operand[] operands = new Operand[2];
        if (left != null)
        {
            operands[0] = left.__n5feceb66ffc86f38d952786c(context, binder);
        }

        if (right != null)
        {
            operands[1] = right.__n5feceb66ffc86f38d952786c(context, binder);
        }

        return operands;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override TokenKind GetKind()
    {
        return TokenKind.Binary;
    }

    public override Operand Specialize(int index)
    {
        if (fjr != 1)
        {
            Operand left = fjx[0] == null ? null : fjx[0].__n7902699be42c8a8e46fbbb45(index);
            Operand right = fjx[1] == null ? null : fjx[1].__n7902699be42c8a8e46fbbb45(index);
            return new BinaryNode(operatorCode, fjw, left, right, binder);
        }

        return this;
    }

    public override Operand Reduce(int index)
    {
        if (fjs != 1)
        {
            Operand left = fjx[0] == null ? null : fjx[0].__n2c624232cdd221771294dfbb(index);
            Operand right = fjx[1] == null ? null : fjx[1].__n2c624232cdd221771294dfbb(index);
            return new BinaryNode(operatorCode, fjw, left, right, binder);
        }

        return this;
    }
}
