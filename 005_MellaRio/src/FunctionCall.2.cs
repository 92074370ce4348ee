/*
 * A formula node for a call to one callee with optional argument cells. SetArguments turns an
 * empty array into null and checks the count against the callee block's minimum and maximum.
 * Evaluate and Bind share HasArrayArgument to decide whether the call yields an array. Bind then
 * either groups the call for array evaluation or reduces it and binds the result. BuildFormula
 * writes the call back as text, choosing the argument separator by file format.
 */
using System.Text;

internal class FunctionCall : FormulaToken4
{
    private ByteConverter2 callee;
    private Cell[] arguments;

    public FunctionCall(ByteConverter2 callee)
    {
        this.callee = callee;
    }

    public ByteConverter2 Callee
    {
        get { return callee; }
    }

    public override ValueKind Kind
    {
        get { return ValueKind.Function; }
    }

    public override object Reference
    {
        get { return callee; }
    }

    /// <summary>
    /// Returns the callee's return kind unless that kind is not Array, there are arguments, and one
    /// of them yields an array where the parameter slot does not expect one; only then is the
    /// result Array.
    /// </summary>
    public override ReferenceKind Evaluate(EvalContext3 context)
    {
        BlockBase block = callee.GetBlock();
        ReferenceKind kind = ((BlockSource)block).GetReturnKind();
        if (kind == ReferenceKind.Array)
            return kind;
        if (arguments == null || arguments.Length <= 0)
            return kind;
        if (!HasArrayArgument(context))
            return kind;
        return ReferenceKind.Array;
    }

    /// <summary>
    /// Skips null arguments and any slot whose declared kind is already Array, returning true at
    /// the first remaining argument that evaluates to Array. Callers must check that arguments is
    /// not null first.
    /// </summary>
    private bool HasArrayArgument(EvalContext3 context)
    {
        BlockBase block = callee.GetBlock();
        for (int i = 0; i < arguments.Length; i++)
        {
            Cell argument = arguments[i];
            if (argument == null)
                continue;
            if (block.GetArgumentKind(i) == ReferenceKind.Array)
                continue;
            if (argument.GetReferenceKind(context) == ReferenceKind.Array)
                return true;
        }
        return false;
    }

    public override byte ResultType
    {
        get
        {
            // The byte depends only on whether the callee block has a fixed arity.
            if (callee.GetBlock().IsFixedArity())
                return 33;
            return 34;
        }
    }

    public int ArgumentCount
    {
        get
        {
            if (arguments != null)
                return arguments.Length;
            return 0;
        }
    }

    public Cell[] Arguments
    {
        get { return arguments; }
    }

    /// <summary>
    /// Because an empty array becomes null, ArgumentCount, Evaluate and BuildFormula treat it the
    /// same as no arguments.
    /// </summary>
    public void SetArguments(Cell[] values)
    {
        if (values != null && values.Length < 1)
            values = null;
        arguments = values;
        if (values == null)
            return;

        BlockBase block = callee.GetBlock();
        // For example, with a minimum of 1 and a maximum of 3, four arguments throw
        // InvalidArgument with the callee's name.
        if (values.Length > block.MaxArgumentCount())
            throw new SpreadsheetException(ErrorCode.InvalidArgument, string.Concat("", callee.GetName()));
        if (values.Length < block.MinArgumentCount())
            throw new SpreadsheetException(ErrorCode.InvalidArgument, string.Concat("", callee.GetName()));
    }

    public override void BuildFormula(StringBuilder builder, EvalContext3 context)
    {
        builder.Append(callee.GetName());
        builder.Append('(');
        if (arguments != null && arguments.Length > 0)
        {
            char separator;
            // A null context falls through to the comma.
            if (context != null && context.GetFileFormat() == FileFormat.OpenDocument)
                separator = ';';
            else
                separator = ',';

            Cell[] items = arguments;
            for (int i = 0; i < items.Length; i++)
            {
                Cell item = items[i];
                // A null argument writes nothing, but its separator is still added, so an empty
                // slot shows as F(a,,b).
                if (item != null)
                    item.FormatTo(builder, context);
                builder.Append(separator);
            }
            // Removes the trailing separator. This is safe because the loop ran at least once.
            builder.Length = builder.Length - 1;
        }
        builder.Append(')');
    }

    protected override Cell ReduceCore(EvalContext3 context)
    {
        return null;
    }

    public override Binding Bind(EvalContext3 context, ReferenceKind kind)
    {
        TokenType type = callee.GetTokenType();
        // Rand calls are bound as themselves and never reduced.
        if (type == TokenType.Rand)
            return new CellResult((Cell)this);

        // Array grouping needs four things: the callee is not Offset, it does not already return
        // an array, there are arguments, and either the context or kind asks for an array or an
        // argument supplies one.
        if (type != TokenType.Offset
            && ((BlockSource)callee.GetBlock()).GetReturnKind() != ReferenceKind.Array
            && arguments != null
            && arguments.Length > 0
            && (IsTrue(context, kind) || HasArrayArgument(context)))
        {
            return new FormulaGroup(this, context, kind);
        }

        Cell result = Reduce(context);
        if (result == null)
            return new CellResult((Cell)null);
        return result.Bind(context, kind);
    }

    /// <summary>
    /// True in an array-formula context or when the requested kind is Array.
    /// </summary>
    internal static bool IsTrue(EvalContext3 context, ReferenceKind kind)
    {
        if (context.IsArrayFormula())
            return true;
        return kind == ReferenceKind.Array;
    }

    public override bool IsSameAs(Cell other)
    {
        if (other.GetValueKind() != ValueKind.Function)
            return false;
        // The cast relies on the Function value kind meaning the other cell is a FunctionCall.
        FunctionCall call = (FunctionCall)other;
        if (callee.GetName() != call.callee.GetName())
            return false;
        return CellValueConverter.ArraysEqual(arguments, call.arguments);
    }

    /// <summary>
    /// Returns this call when it matches the target; otherwise it searches the non-null arguments
    /// in order and returns the first match that Locate finds, or null.
    /// </summary>
    public override Cell Replace(Cell target)
    {
        if (IsSameAs(target))
            return this;
        if (arguments == null || arguments.Length <= 0)
            return null;

        for (int i = 0; i < arguments.Length; i++)
        {
            if (arguments[i] == null)
                continue;
            Cell found = arguments[i].Locate(target);
            if (found != null)
                return found;
        }
        return null;
    }
}
