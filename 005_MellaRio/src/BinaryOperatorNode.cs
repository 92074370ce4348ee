/// <summary>
/// Holds a two-operand operator expression: an operator byte and a data kind, plus a two-slot
/// operand array handed to the base class. The operands come from two tokens read from a source,
/// from two given tokens, or from expressions that are already built. ReduceAt and TransformAt
/// return this node when a base count (gsd or gse) equals 1. Otherwise they build a new node from
/// each non-null operand mapped at the index, keeping the operator code, the kind and gsi as
/// storage.
/// </summary>
internal class BinaryOperatorNode : ExpressionBase
{
    private byte operatorCode;
    private DataKind dataKind;

    #region Constructors

    /// <summary>
    /// The base arguments are evaluated first, so both operand tokens are read from the source
    /// before the body reads the operator code.
    /// </summary>
    public BinaryOperatorNode(Source source, ArrayStorage storage, DataKind kind)
        : base(storage, CreateOperands(source.tbq(), source.tbs(), storage, kind))
    {
        dataKind = kind;
        operatorCode = source.__n9400f1b21cb527d7fa3d3eab();
    }

    public BinaryOperatorNode(byte code, FormulaToken left, FormulaToken right, ArrayStorage storage, DataKind kind)
        : base(storage, CreateOperands(left, right, storage, kind))
    {
        dataKind = kind;
        operatorCode = code;
    }

    /// <summary>
    /// Takes operands that are already built; ReduceAt and TransformAt use it so the mapped
    /// operands are not converted from tokens again.
    /// </summary>
    private BinaryOperatorNode(byte code, ArrayStorage storage, Expression left, Expression right, DataKind kind)
        : base(storage, new Expression[] { left, right })
    {
        dataKind = kind;
        operatorCode = code;
    }

    #endregion

    #region Methods

    /// <summary>
    /// A null token leaves its slot null, so the array always has two entries; ReduceAt and
    /// TransformAt check each slot before mapping it.
    /// </summary>
    private static Expression[] CreateOperands(FormulaToken left, FormulaToken right, ArrayStorage storage, DataKind kind)
    {
        Expression[] operands = new Expression[2];
        if (left != null)
        {
            operands[0] = left.__n5feceb66ffc86f38d952786c(storage, kind);
        }
        if (right != null)
        {
            operands[1] = right.__n5feceb66ffc86f38d952786c(storage, kind);
        }
        return operands;
    }

    public override ValueKind Kind
    {
        get { return ValueKind.Binary; }
    }

    public override Expression ReduceAt(int index)
    {
        if (gsd == 1)
        {
            return this;
        }

        return new BinaryOperatorNode(
            operatorCode,
            gsi,
            gsj[0] == null ? null : gsj[0].__neb1e33e8a81b697b75855af6(index),
            gsj[1] == null ? null : gsj[1].__neb1e33e8a81b697b75855af6(index),
            dataKind);
    }

    public override Expression TransformAt(int index)
    {
        if (gse == 1)
        {
            return this;
        }

        return new BinaryOperatorNode(
            operatorCode,
            gsi,
            gsj[0] == null ? null : gsj[0].__ne29c9c180c6279b0b02abd6a(index),
            gsj[1] == null ? null : gsj[1].__ne29c9c180c6279b0b02abd6a(index),
            dataKind);
    }

    #endregion
}
