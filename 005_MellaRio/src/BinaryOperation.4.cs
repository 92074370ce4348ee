/// <summary>
/// Represents a two-operand operation that keeps an operator byte and an evaluation mode, with its
/// two operand results passed to the base constructor. The public constructors evaluate their
/// operands through BuildOperands, and the private one takes results that are already evaluated.
/// Specialize and Reduce return this instance when fkl or fkm is 1. Otherwise they build a new
/// operation with the same operator, fkq and mode, applying a per-index transform to each non-null
/// fkr entry.
/// </summary>
internal class BinaryOperation : OperationBase
{
    private byte operatorCode;
    private EvalMode mode;

    public BinaryOperation(NodeSource source, EvalContext context, EvalMode mode) : base(context, BuildOperands(source.rqi(), source.rqk(), context, mode))
    {
        this.mode = mode;
        operatorCode = source.__n9400f1b21cb527d7fa3d3eab();
    }
    public BinaryOperation(byte operatorCode, EvalResult2 left, EvalResult2 right, EvalContext context, EvalMode mode) : base(context, BuildOperands(left, right, context, mode))
    {
        this.mode = mode;
        this.operatorCode = operatorCode;
    }
    private BinaryOperation(byte operatorCode, EvalContext context, EvalResult left, EvalResult right, EvalMode mode) : base(context, new EvalResult[]
    {
        left,
        right
    })
    {
        this.mode = mode;
        this.operatorCode = operatorCode;
    }
    /// <summary>
    /// The array always has two slots, and a null left or right leaves its slot null. That is why
    /// Specialize and Reduce test each fkr entry for null before transforming it.
    /// </summary>
    private static EvalResult[] BuildOperands(EvalResult2 left, EvalResult2 right, EvalContext context, EvalMode mode)
    {
        EvalResult[] array = new EvalResult[2];
        if (left != null)
        {
            array[0] = left.__n5feceb66ffc86f38d952786c(context, mode);
        }
        if (right != null)
        {
            array[1] = right.__n5feceb66ffc86f38d952786c(context, mode);
        }
        return array;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ErrorValue Kind()
    {
        return ErrorValue.Binary;
    }
    public override EvalResult Specialize(int index)
    {
        // Null fkr entries stay null in the new operation, so a missing operand survives
        // specialization.
        if (this.fkl != 1)
        {
            return new BinaryOperation(this.operatorCode, this.fkq, (this.fkr[0] == null) ? null : this.fkr[0].__neb1e33e8a81b697b75855af6(index), (this.fkr[1] == null) ? null : this.fkr[1].__neb1e33e8a81b697b75855af6(index), this.mode);
        }
        return this;
    }
    public override EvalResult Reduce(int index)
    {
        // Reduce mirrors Specialize but checks fkm and calls the other per-index transform on each
        // non-null operand.
        if (this.fkm != 1)
        {
            return new BinaryOperation(this.operatorCode, this.fkq, (this.fkr[0] == null) ? null : this.fkr[0].__ne29c9c180c6279b0b02abd6a(index), (this.fkr[1] == null) ? null : this.fkr[1].__ne29c9c180c6279b0b02abd6a(index), this.mode);
        }
        return this;
    }
}
