/*
 * Holds formula nodes for binary operators and for numeric constants. BinaryExpression stores an
 * operator byte and passes the base two child expressions built from its operands. Specialize and
 * Instantiate rebuild the node with its children resolved for a given row or column, unless the
 * matching dependency flag is 1. DoubleConstant wraps a double and converts it to number, text and
 * bool. It picks its token id by whether the value is a whole number in 0..65535.
 */
using System;
using System.Text;
internal class BinaryExpression : ElementGroup
{
    private readonly byte opCode;
    private readonly ResolveMode options;

    public BinaryExpression(BinaryToken A_0, EvalContext A_1, ResolveMode A_2)
        : base(A_1, CreateOperands(A_0.GetLeft(), A_0.GetRight(), A_1, A_2))
    {
        options = A_2;
        opCode = A_0.GetOperator();
    }
    public BinaryExpression(byte A_0, Operand A_1, Operand A_2,
        EvalContext A_3, ResolveMode A_4)
        : base(A_3, CreateOperands(A_1, A_2, A_3, A_4))
    {
        options = A_4;
        opCode = A_0;
    }
    private BinaryExpression(byte A_0, EvalContext A_1,
        Expression A_2, Expression A_3, ResolveMode A_4)
        : base(A_1, new Expression[] { A_2, A_3 })
    {
        options = A_4;
        opCode = A_0;
    }
    /// <summary>
    /// Either operand may be null, which leaves that slot null. The base always receives a
    /// two-element array.
    /// </summary>
    private static Expression[] CreateOperands(Operand A_0,
        Operand A_1, EvalContext A_2, ResolveMode A_3)
    {
        Expression[] result = new Expression[2];
        if (A_0 != null) result[0] = A_0.ToExpression(A_2, A_3);
        if (A_1 != null) result[1] = A_1.ToExpression(A_2, A_3);
        return result;
    }
    public override NodeKind NodeKind
    {
        get { return NodeKind.Binary; }
    }
    public override Expression Specialize(int A_0)
    {
        // A rowDependency of 1 reuses this instance. Otherwise a new node is built with each
        // non-null child resolved for row A_0, keeping the operator and options.
        if (rowDependency == 1)
            return this;
        return new BinaryExpression
            (opCode, context, children[0] == null ? null :
            children[0].ResolveRow(A_0),
            children[1] == null ? null :
            children[1].ResolveRow(A_0),
            options);
    }
    public override Expression Instantiate(int nCol)
    {
        // Mirrors Specialize for columns: a columnDependency of 1 reuses the node, and otherwise
        // each non-null child goes through ResolveColumn.
        if (columnDependency == 1)
            return this;
        return new BinaryExpression
            (opCode, context, children[0] == null ? null :
            children[0].ResolveColumn(nCol),
            children[1] == null ? null :
            children[1].ResolveColumn(nCol), options);
    }
}
internal class DoubleConstant : FormulaToken2
{
    internal static readonly DoubleConstant Zero2;
    private double value;

    public double Value
    {
        get { return value; }
    }
    public DoubleConstant(double A_0)
    {
        value = A_0;
    }
    public override NodeKind Kind
    {
        get { return NodeKind.Number; }
    }
    public override object BoxedValue
    {
        get { return value; }
    }
    public override byte TokenId
    {
        get
        {
            // The cast truncates, so 3.5 gives 3 and returns 31. The value 70000 is whole but
            // above 65535, so it also returns 31. The value 42 returns 30.
            int whole = (int)value;
            if (whole != value)
                return 31;
            if (whole < 0)
                return 31;
            if (whole <= 65535)
                return 30;
            return 31;
        }
    }
    public override bool UsesLayout(PageLayout A_0)
    {
        return false;
    }
    public override bool IsConstant
    {
        get { return true; }
    }
    public override DoubleConstant
        ToNumber
        (EvalContext A_0, ConversionMode A_1)
    {
        return this;
    }
    public override StringLiteral
        ToText(EvalContext A_0)
    {
        return new StringLiteral(value.ToString());
    }
    public override BoolValue
        ToBool(EvalContext A_0)
    {
        return new BoolValue(!(value == 0));
    }
    public override void
        AppendTo(StringBuilder
            A_0, EvalContext A_1)
    {
        // Values at or above 1e21, or with magnitude at or below 1e-21 (zero included), use the
        // default ToString. All others go through NumberFormatter2.
        if (value >= 1e+21 || Math.Abs(value) <= 1e-21)
            A_0.Append(value.ToString());
        else
            A_0.Append(NumberFormatter2.FormatNumber(value));
    }
    public override bool IsEquivalent(Operand A_0)
    {
        // The cast relies on NodeKind.Number meaning a DoubleConstant. The comparison is exact
        // double equality.
        if (A_0.GetKind() == NodeKind.Number)
            return ((DoubleConstant)A_0).value == value;
        return false;
    }
    static DoubleConstant()
    {
        Zero2 = new DoubleConstant(0);
    }
}
