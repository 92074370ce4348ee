internal partial class BinaryExpression : ExpressionBase
{
    #region Constructor

    public BinaryExpression(ArrayOperand operand, FormulaContext context, ColumnType columnType)
        : base(context, EvaluateOperands(operand.GetLeft(), operand.GetRight(), context, columnType))
    {
        this.columnType = columnType;
        operatorCode = operand.GetOperatorCode();
    }

    public BinaryExpression(byte code, Cell left, Cell right, FormulaContext context, ColumnType columnType)
        : base(context, EvaluateOperands(left, right, context, columnType))
    {
        this.columnType = columnType;
        operatorCode = code;
    }

    private BinaryExpression(byte code, FormulaContext context, Evaluator left, Evaluator right, ColumnType columnType)
        : base(context, new Evaluator[] { left, right })
    {
        this.columnType = columnType;
        operatorCode = code;
    }
    #endregion

    #region Helper Methods
    private static Evaluator[] EvaluateOperands(Cell left, Cell right, FormulaContext context, ColumnType columnType)
    {
        Evaluator[] result = new Evaluator[2];

        if (left != null)
            result[0] = left.ToEvaluator(context, columnType);
        if (right != null)
            result[1] = right.ToEvaluator(context, columnType);

        return result;
    }
    #endregion

    public override CellKind Kind()
    {
        return CellKind.ControlArray;
    }
    public override Evaluator Resolve(int offset)
    {
        switch (relocateMode)
        {
            case 1:
                return this;
        }

        return new BinaryExpression(operatorCode, context, operands[0] == null ? null : operands[0].Relocate(offset), operands[1] == null ? null : operands[1].Relocate(offset), columnType);
    }
    public override Evaluator Reduce(int offset)
    {
        switch (reduceMode)
        {
            case 1:
                return this;
        }

        return new BinaryExpression(operatorCode, context, operands[0] == null ? null : operands[0].Collapse(offset), operands[1] == null ? null : operands[1].Collapse(offset), columnType);
    }
}
