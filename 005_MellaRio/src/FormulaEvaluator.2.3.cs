internal partial class FormulaEvaluator
{
    internal EvaluationContext Context;
    
    /// <summary>
    /// Reads both children by kind: Cell, Range or Expression, with any other kind treated as null.
    /// Two arrays are broadcast together. A left array whose node data starts with byte 123 is
    /// broadcast against the right operand. Otherwise both sides fall to scalars and are joined as
    /// text, so "ab" and "c" give "abc".
    /// </summary>
    private object EvaluateValue(FormulaNode3 node, EvalContext evalContext)
    {
        FormulaNode3 node1 = (FormulaNode3) node.GetChildren()[0];
        FormulaNode3 node2 = (FormulaNode3) node.GetChildren()[1];
        object obj3;
        switch (node1.GetKind())
        {
            case NodeKind.Cell:
                obj3 = this.ReadCellValue(node1, evalContext);
                break;
            case NodeKind.Range:
                obj3 = this.ReadRangeValue(node1, evalContext);
                break;
            case NodeKind.Expression:
                obj3 = this.EvaluateExpression(node1, evalContext);
                break;
            default:
                obj3 = null;
                break;
        }
        object obj4;
        switch (node2.GetKind())
        {
            case NodeKind.Cell:
                obj4 = this.ReadCellValue(node2, evalContext);
                break;
            case NodeKind.Range:
                obj4 = this.ReadRangeValue(node2, evalContext);
                break;
            case NodeKind.Expression:
                obj4 = this.EvaluateExpression(node2, evalContext);
                break;
            default:
                obj4 = null;
                break;
        }
        // A left array whose first data byte is not 123, or a right array with a non-array left,
        // skips both broadcasts and is reduced by ToScalar below.
        if (obj3 is System.Array)
        {
            System.Array array1 = (System.Array) obj3;
            if (obj4 is System.Array)
            {
                System.Array array2 = (System.Array) obj4;
                return AddressHelper.Broadcast(array1, array2);
            }
            byte num1 = node1.GetData()[0];
            if (num1 == 123)
                return AddressHelper.BroadcastScalar(array1, obj4);
        }
        // An empty operand becomes the empty string, so a null left and "x" give "x".
        if (obj3 == null)
        {
            obj3 = "";
        }
        else
        {
            // The left side is converted and checked before the right, so when both sides fail,
            // the left error is the one returned.
            obj3 = ValueConverter.ToScalar(obj3);
            if (obj3 is ErrorValue)
                return obj3;
        }
        if (obj4 == null)
        {
            obj4 = "";
        }
        else
        {
            obj4 = ValueConverter.ToScalar(obj4);
            if (obj4 is ErrorValue)
                return obj4;
        }
        return obj3.ToString() + obj4.ToString();
    }
    
    /// <summary>
    /// Both children go through EvaluateNode, so any node kind is accepted here, unlike the kind
    /// switch in EvaluateValue.
    /// </summary>
    private object EvaluateBinary(FormulaNode3 node, EvalContext evalContext)
    {
        FormulaNode3 index1 = (FormulaNode3) node.GetChildren()[0];
        FormulaNode3 index2 = (FormulaNode3) node.GetChildren()[1];
        object obj1 = this.EvaluateNode(index1, evalContext);
        object obj2 = this.EvaluateNode(index2, evalContext);
        // Missing operands count as 0.0 before the error checks, so a null never reaches Compare.
        if (obj1 == null)
            obj1 = 0.0;
        if (obj2 == null)
            obj2 = 0.0;
        if (obj1 is ErrorValue)
            return obj1;
        if (obj2 is ErrorValue)
            return obj2;
        // Only the left operand is tested for an array. A scalar left with an array right goes
        // straight to Compare.
        if (obj1 is System.Array)
            return AddressHelper.Broadcast(this.Context, obj1, obj2);
        return ComparisonOperators.Compare(this.Context, obj1, obj2);
    }
    
    /// <summary>
    /// Computes (first - second) / third. For example, 10, 2 and 4 give 2.
    /// </summary>
    private object EvaluateTernary(FormulaNode3 node, EvalContext evalContext)
    {
        FormulaNode3 index1 = (FormulaNode3) node.GetChildren()[0];
        FormulaNode3 index2 = (FormulaNode3) node.GetChildren()[1];
        FormulaNode3 index3 = (FormulaNode3) node.GetChildren()[2];
        object obj1 = this.EvaluateNode(index1, evalContext);
        object obj2 = this.EvaluateNode(index2, evalContext);
        object obj3 = this.EvaluateNode(index3, evalContext);
        if (obj1 == null)
            obj1 = 0.0;
        if (obj2 == null)
            obj2 = 0.0;
        // A null divisor is rejected before any conversion, while null first and second operands
        // default to 0.0.
        if (obj3 == null)
            return ErrorValue.DivisionByZero;
        obj1 = ValueConverter.ToScalar(obj1, this.Context.GetWorkbook().GetOptions());
        if (obj1 is ErrorValue)
            return obj1;
        obj2 = ValueConverter.ToScalar(obj2, this.Context.GetWorkbook().GetOptions());
        if (obj2 is ErrorValue)
            return obj2;
        obj3 = ValueConverter.ToScalar(obj3, this.Context.GetWorkbook().GetOptions());
        if (obj3 is ErrorValue)
            return obj3;
        // The casts need ToScalar to have returned a double. Any other scalar type throws here
        // instead of becoming an ErrorValue.
        double num1 = (double) obj1;
        double num2 = (double) obj2;
        double num3 = (double) obj3;
        if (num3 == 0.0)
            return ErrorValue.DivisionByZero;
        return (num1 - num2) / num3;
    }
    
    /// <summary>
    /// Computes (first - second) * (third - fourth + 1) * 2 / (third * (third + 1)). For example,
    /// 1000, 100, 5 and 1 give 900 * 5 * 2 / 30 = 300.
    /// </summary>
    private object EvaluateSeries(FormulaNode3 node, EvalContext evalContext)
    {
        FormulaNode3 index1 = (FormulaNode3) node.GetChildren()[0];
        FormulaNode3 index2 = (FormulaNode3) node.GetChildren()[1];
        FormulaNode3 index3 = (FormulaNode3) node.GetChildren()[2];
        FormulaNode3 index4 = (FormulaNode3) node.GetChildren()[3];
        object obj1 = this.EvaluateNode(index1, evalContext);
        object obj2 = this.EvaluateNode(index2, evalContext);
        object obj3 = this.EvaluateNode(index3, evalContext);
        object obj4 = this.EvaluateNode(index4, evalContext);
        if (obj1 == null)
            obj1 = 0.0;
        if (obj2 == null)
            obj2 = 0.0;
        // Only the third operand is checked for null here. The fourth has no default and goes to
        // ToScalar as it is.
        if (obj3 == null)
            return ErrorValue.DivisionByZero;
        obj1 = ValueConverter.ToScalar(obj1, this.Context.GetWorkbook().GetOptions());
        if (obj1 is ErrorValue)
            return obj1;
        obj2 = ValueConverter.ToScalar(obj2, this.Context.GetWorkbook().GetOptions());
        if (obj2 is ErrorValue)
            return obj2;
        obj3 = ValueConverter.ToScalar(obj3, this.Context.GetWorkbook().GetOptions());
        if (obj3 is ErrorValue)
            return obj3;
        obj4 = ValueConverter.ToScalar(obj4, this.Context.GetWorkbook().GetOptions());
        if (obj4 is ErrorValue)
            return obj4;
        double num1 = (double) obj1;
        double num2 = (double) obj2;
        double num3 = (double) obj3;
        double num4 = (double) obj4;
        if (num3 == 0.0)
            return ErrorValue.DivisionByZero;
        // The fourth value must stay below third + 1. With third 5, a fourth of 6 returns the
        // Number error, while 5.5 passes and makes the middle factor 0.5.
        if (num4 >= num3 + 1.0)
            return ErrorValue.Number;
        return (num1 - num2) * (num3 - num4 + 1.0) * 2.0 / (num3 * (num3 + 1.0));
    }

    /// <summary>
    /// The first three children must evaluate to numbers, and the first to fail stops the call with
    /// its error. The fourth child may be any node, and it becomes the double array passed to
    /// MathFunctions.SeriesSum.
    /// </summary>
    private object EvaluateChoice(FormulaNode3 node, EvalContext evalContext)
    {
        object obj1 = this.EvaluateNumber((FormulaNode3) node.GetChildren()[0], evalContext);
        if (obj1 is ErrorValue)
            return obj1;
        double num1 = (double) obj1;
        object obj3 = this.EvaluateNumber((FormulaNode3) node.GetChildren()[1], evalContext);
        if (obj3 is ErrorValue)
            return obj3;
        double num4 = (double) obj3;
        object obj2 = this.EvaluateNumber((FormulaNode3) node.GetChildren()[2], evalContext);
        if (obj2 is ErrorValue)
            return obj2;
        double num3 = (double) obj2;
        object obj4 = this.EvaluateNode((FormulaNode3) node.GetChildren()[3], evalContext);
        object obj5 = ValueConverter.ToDoubleArray(obj4, evalContext, this.Context.GetWorkbook().GetOptions(), true);
        if (obj5 is ErrorValue)
            return obj5;
        double[] m = (double[]) obj5;
        // The three numbers go to SeriesSum in child order: child 0, then child 1 (num4), then
        // child 2 (num3).
        return MathFunctions.SeriesSum(num1, num4, num3, m);
    }
}
