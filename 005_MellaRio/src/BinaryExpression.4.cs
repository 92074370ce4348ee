internal partial class BinaryExpression : ExpressionBase
{
    /// <summary>
    /// Binds the token's left and right operands inside the base-constructor call, so Operands is
    /// filled before the operator code and argument index are stored.
    /// </summary>
    public BinaryExpression(FormulaTokenBase2 token, EvalContext evalContext, ArgumentIndex argumentIndex)
        : base(evalContext, BindOperands(token.Left(), token.Right(), evalContext, argumentIndex))
    {
        this.context = argumentIndex;
        this.operatorCode = token.OperatorCode();
    }

    /// <summary>
    /// Takes the operator code and the two unbound operands directly; a null operand leaves its
    /// slot null.
    /// </summary>
    public BinaryExpression(byte code, FormulaExpression left, FormulaExpression right, EvalContext evalContext, ArgumentIndex argumentIndex)
        : base(evalContext, BindOperands(left, right, evalContext, argumentIndex))
    {
        this.context = argumentIndex;
        this.operatorCode = code;
    }

    /// <summary>
    /// Used by the resolve methods to wrap operands that are already bound, with no second Bind
    /// pass.
    /// </summary>
    private BinaryExpression(byte code, EvalContext evalContext, Binding left, Binding right, ArgumentIndex argumentIndex)
        : base(evalContext, new Binding[2] { left, right })
    {
        this.context = argumentIndex;
        this.operatorCode = code;
    }

    /// <summary>
    /// Always returns two slots, left at 0 and right at 1, each bound with the same context and
    /// argument index.
    /// </summary>
    private static Binding[] BindOperands(FormulaExpression left, FormulaExpression right, EvalContext evalContext, ArgumentIndex argumentIndex)
    {
        Binding[] result;
        result = new Binding[2];
        if (left != null)
            result[0] = left.Bind(evalContext, argumentIndex);
        if (right != null)
            result[1] = right.Bind(evalContext, argumentIndex);
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind NodeKind()
    {
        return ValueKind.Range;
    }

    public override Binding ResolveWith(int offset)
    {
        // With RowReferenceMode 1 the expression stays as is; otherwise a new one is built from
        // offset copies of the non-null operands, keeping operator code and argument index.
        if (RowReferenceMode == 1)
            return this;
        return new BinaryExpression(operatorCode, OwnerContext,
            Operands[0] == null ? null : Operands[0].ApplyOffset(offset),
            Operands[1] == null ? null : Operands[1].ApplyOffset(offset), context);
    }

    public override Binding ResolveRelative(int offset)
    {
        // Column counterpart of ResolveWith: mode 1 returns this unchanged.
        if (ColumnReferenceMode == 1)
            return this;
        return new BinaryExpression(operatorCode, OwnerContext,
            Operands[0] == null ? null : Operands[0].ApplyRelativeOffset(offset),
            Operands[1] == null ? null : Operands[1].ApplyRelativeOffset(offset), context);
    }
}
