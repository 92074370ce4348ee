/// <summary>
/// Evaluates the arguments of a function call node into cell readers and rebuilds ArrayConstant
/// call nodes from them. BuildArguments fills one reader per argument. It handles ROW, COLUMN and
/// the HLOOKUP/VLOOKUP index specially, then evaluates the rest with each parameter's kind, or as
/// references when forceReference is set. Select and Transform slice every child by row or by
/// column into a new collection that shares the same formula context, flags and argument list.
/// CreateNodeFromRange turns the readers at one row and column back into a call node.
/// </summary>
internal class WrappedNodeCollection : NodeBase
{
    private ArgumentList argumentList;
    private FormulaContext formulaContext;
    private bool forceReference;
    private bool isOriginal;
    private Expression[] cachedElements;

    public WrappedNodeCollection(ArrayConstant call, EvalContext context, ReferenceKind kind)
      : base(context, WrappedNodeCollection.BuildArguments(call, context, kind))
    {
        this.formulaContext = call.GetOwner();
        this.argumentList = this.formulaContext.GetArguments();
        // When true, every argument is evaluated and converted as a reference, overriding the
        // parameter kinds; BuildArguments computes the same flag independently.
        this.forceReference = ArrayConstant.IsCompatibleValue(context, kind);
        this.isOriginal = true;
    }

    /// <summary>
    /// Used for slices; forceReference is not set here and stays false unless the caller copies it.
    /// </summary>
    private WrappedNodeCollection(FormulaContext function, EvalContext context, CellReader[] data, bool original)
      : base(context, data)
    {
        this.formulaContext = function;
        this.argumentList = function.GetArguments();
        this.isOriginal = original;
    }

    private static CellReader[] BuildArguments(ArrayConstant call, EvalContext context, ReferenceKind kind)
    {
        FormulaContext function = call.GetOwner();
        Expression[] arguments = call.GetElements();
        CellReader[] results = new CellReader[arguments.Length];
        // Special-cased slots are filled first so the loop below skips them; ROW and COLUMN assume
        // at least one argument and the lookups at least three, otherwise the array index throws.
        switch (function.GetOpCode())
        {
            case OpCode.Row:
                results[0] = WrappedNodeCollection.EvaluateRowColumnArgument(arguments[0], context, true);
                break;
            case OpCode.Column:
                results[0] = WrappedNodeCollection.EvaluateRowColumnArgument(arguments[0], context, false);
                break;
            case OpCode.HLookup:
                results[2] = WrappedNodeCollection.EvaluateLookupIndex(arguments[2], context, true);
                break;
            case OpCode.VLookup:
                results[2] = WrappedNodeCollection.EvaluateLookupIndex(arguments[2], context, false);
                break;
        }
        ArgumentList argumentKinds = function.GetArguments();
        bool forceReference = ArrayConstant.IsCompatibleValue(context, kind);
        for (int index = 0; index < arguments.Length; ++index)
        {
            // Null arguments leave a null slot, which Select and Transform also keep null.
            if (results[index] != null || arguments[index] == null)
                continue;
            ReferenceKind argumentKind = argumentKinds.GetKind(index);
            // A reference parameter given anything but an OFFSET or INDIRECT call is not
            // evaluated; its slot holds an ErrorResult built from the expression.
            if (argumentKind == ReferenceKind.Reference && !WrappedNodeCollection.ReturnsReference(arguments[index]))
            {
                results[index] = new ErrorResult(arguments[index]);
                continue;
            }
            results[index] = arguments[index].Evaluate(context, forceReference ? ReferenceKind.Reference : argumentKind);
        }
        return results;
    }

    public override TokenKind Kind
    {
        get
        {
            return TokenKind.Function;
        }
    }

    protected override Expression CreateNodeFromRange(int row, int column, ValueToken token)
    {
        Expression[] elements = new Expression[this.Children.Length];
        for (int index = 0; index < elements.Length; ++index)
            elements[index] = ArrayHelper.ToExpression(this.Children[index], this.Context, this.forceReference ? ReferenceKind.Reference : this.argumentList.GetKind(index), row, column);
        ArrayConstant result = new ArrayConstant(this.formulaContext);
        result.SetElements(elements);
        result.SetToken(token);
        return result;
    }

    protected override Expression CreateNodeFromChildren(Expression[] children, ValueToken token)
    {
        ArrayConstant result = new ArrayConstant(this.formulaContext);
        // A null child array is replaced by one cached empty array of the children's length,
        // allocated once, so every node built this way shares it.
        if (children == null)
        {
            if (this.cachedElements == null)
                this.cachedElements = new Expression[this.Children.Length];
            children = this.cachedElements;
        }
        result.SetElements(children);
        result.SetToken(token);
        return result;
    }

    public override CellReader Select(int index)
    {
        // A single-row collection is returned as is; otherwise each non-null child is sliced at
        // the row index.
        if (this.RowCount == 1)
            return this;
        CellReader[] items = new CellReader[this.Children.Length];
        for (int i = 0; i < items.Length; ++i)
        {
            if (this.Children[i] != null)
                items[i] = this.Children[i].Select(index);
        }
        WrappedNodeCollection slice = new WrappedNodeCollection(this.formulaContext, this.Context, items, this.isOriginal);
        // Copied because the private constructor leaves the flag false.
        slice.forceReference = this.forceReference;
        return slice;
    }

    public override CellReader Transform(int index)
    {
        // Same as Select but by column; a single-column collection is returned unchanged.
        if (this.ColumnCount == 1)
            return this;
        CellReader[] items = new CellReader[this.Children.Length];
        for (int i = 0; i < items.Length; ++i)
        {
            if (this.Children[i] != null)
                items[i] = this.Children[i].Transform(index);
        }
        WrappedNodeCollection slice = new WrappedNodeCollection(this.formulaContext, this.Context, items, this.isOriginal);
        slice.forceReference = this.forceReference;
        return slice;
    }

    private static bool ReturnsReference(Expression expression)
    {
        if (expression.GetTokenKind() != TokenKind.Function)
            return false;
        // Function tokens are assumed to be ArrayConstant; only OFFSET and INDIRECT count as
        // returning a reference.
        OpCode opCode = ((ArrayConstant) expression).GetOwner().GetOpCode();
        switch (opCode)
        {
            case OpCode.Offset:
            case OpCode.Indirect:
                return true;
            default:
                return false;
        }
    }

    private static CellReader EvaluateLookupIndex(Expression expression, EvalContext context, bool horizontal)
    {
        // A missing lookup index yields a reference error, unlike ROW and COLUMN below.
        if (expression == null)
            return new ErrorResult(EmptyValue.RefError);
        CellReader value = expression.Evaluate(context, ReferenceKind.Array);
        if (value.IsError())
            return value;
        // A 2x2 index gives a value error. A 3x1 index is kept whole for VLOOKUP, while HLOOKUP
        // gets an ErrorResult wrapping its top-left item. A 1x3 index is kept for HLOOKUP and
        // reduced the same way for VLOOKUP. A 1x1 index is always kept.
        if (value.Rows() > 1)
        {
            if (value.Columns() > 1)
                return new ErrorResult(EmptyValue.ValueError);
            if (!horizontal)
                return value;
            return new ErrorResult(value.GetItem(0, 0));
        }
        if (horizontal)
            return value;
        if (value.Columns() <= 1)
            return value;
        return new ErrorResult(value.GetItem(0, 0));
    }

    private static CellReader EvaluateRowColumnArgument(Expression expression, EvalContext context, bool isRow)
    {
        if (expression == null)
            return new ErrorResult(EmptyValue.ValueError);
        // ROW evaluates its argument as a value and takes Transform(0); COLUMN takes Select(0).
        if (isRow)
            return expression.Evaluate(context, ReferenceKind.Value).Transform(0);
        return expression.Evaluate(context, ReferenceKind.Value).Select(0);
    }
}
