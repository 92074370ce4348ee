/// <summary>
/// Expression node combining two operands with an operator code.
/// </summary>
internal partial class BinaryNode : ExpressionBase
{
    /// <summary>
    /// Takes the operator code and both operand cells from the token, then converts each operand
    /// into an argument evaluator using the same context and scope.
    /// </summary>
    public BinaryNode(ArrayFormulaToken token, ParseContext context, BindingScope scope)
        : base(context, BuildArguments(token.tgs(), token.tgu(), context, scope))
    {
        vtc = scope;
        vtb = token.__n535fa30d7e25dd8a49f15367();
    }

    /// <summary>
    /// Either operand cell may be null; its argument slot then stays null, and ResolveWith and
    /// ExpandWith carry that null forward.
    /// </summary>
    public BinaryNode(byte operatorCode, Cell left, Cell right, ParseContext context, BindingScope scope)
        : base(context, BuildArguments(left, right, context, scope))
    {
        vtc = scope;
        vtb = operatorCode;
    }

    /// <summary>
    /// Used by ResolveWith and ExpandWith to wrap operands that are already evaluators, so nothing
    /// is rebuilt from cells.
    /// </summary>
    private BinaryNode(byte operatorCode, ParseContext context, ArgumentEvaluator left, ArgumentEvaluator right, BindingScope scope)
        : base(context, new ArgumentEvaluator[] { left, right })
    {
        vtc = scope;
        vtb = operatorCode;
    }

    /// <summary>
    /// Always returns a two-slot array, left at index 0 and right at index 1, even when both cells
    /// are null.
    /// </summary>
    private static ArgumentEvaluator[] BuildArguments(Cell left, Cell right, ParseContext context, BindingScope scope)
    {
        ArgumentEvaluator[] arguments = new ArgumentEvaluator[2];
        if (left != null)
        {
            arguments[0] = left.__n5feceb66ffc86f38d952786c(context, scope);
        }
        if (right != null)
        {
            arguments[1] = right.__n5feceb66ffc86f38d952786c(context, scope);
        }
        return arguments;
    }

    public override ExpressionKind NodeKind()
    {
        return ExpressionKind.Binary;
    }

    /// <summary>
    /// Returns this node when gwb is 1; otherwise it builds a new node with the same operator code,
    /// gwg context and scope, passing each non-null operand through __naea92132c4cbeb263e6ac2bf
    /// with the same index, and leaves this node unchanged.
    /// </summary>
    public override ArgumentEvaluator ResolveWith(int index)
    {
        if (gwb == 1)
        {
            return this;
        }
        return new BinaryNode(vtb, gwg,
            gwh[0] == null ? null : gwh[0].__naea92132c4cbeb263e6ac2bf(index),
            gwh[1] == null ? null : gwh[1].__naea92132c4cbeb263e6ac2bf(index),
            vtc);
    }

    /// <summary>
    /// Follows the same pattern as ResolveWith, but tests gwc and uses __n0b918943df0962bc7a1824c0
    /// on each operand.
    /// </summary>
    public override ArgumentEvaluator ExpandWith(int index)
    {
        if (gwc == 1)
        {
            return this;
        }
        return new BinaryNode(vtb, gwg,
            gwh[0] == null ? null : gwh[0].__n0b918943df0962bc7a1824c0(index),
            gwh[1] == null ? null : gwh[1].__n0b918943df0962bc7a1824c0(index),
            vtc);
    }
}
