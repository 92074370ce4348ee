/*
 * Represents a function call in a formula tree, holding the function's metadata and its arguments,
 * checking the argument count when arguments are set, and writing the call back as text. Its value
 * type and evaluator change when an argument yields an array where the function does not declare
 * one; evaluation then goes through a FormulaArray. Until SetArguments is called, arguments is
 * null and the members treat the call as having no arguments.
 */
using System.Text;

/// <summary>
/// Describes a function call operator.
/// </summary>
internal class FunctionCall : FormulaBase
{
    #region Fields

    private FormulaData functionInfo;
    /// <summary>
    /// Null when there are no arguments; SetArguments never stores an empty array.
    /// </summary>
    private Cell[] arguments;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FunctionCall"/> class.
    /// </summary>
    /// <param name="functionInfo">The function.</param>
    public FunctionCall(FormulaData functionInfo)
    {
        this.functionInfo = functionInfo;
    }

    #endregion

    #region Properties

    public FormulaData Function
    {
        get { return functionInfo; }
    }

    public override CellKind Kind
    {
        get { return CellKind.Function; }
    }

    public override object Value
    {
        get { return functionInfo; }
    }

    public override byte TokenCode
    {
        get
        {
            // Picks one of two token codes, depending on whether the function's argument list has
            // a fixed arity.
            if (functionInfo.GetArgumentList().HasFixedArity())
                return 33;
            return 34;
        }
    }

    public int ArgumentCount
    {
        get
        {
            if (arguments == null)
                return 0;
            return arguments.Length;
        }
    }

    public Cell[] Arguments
    {
        get { return arguments; }
    }

    #endregion

    #region Methods

    public override ColumnType ResolveValueType(FormulaContext context)
    {
        ArgumentList argumentList = functionInfo.GetArgumentList();
        ColumnType type = ((IEvaluable)argumentList).GetResultType();
        // A non-Array result becomes Array when an argument yields an array for a parameter not
        // declared as Array; for example, a Number-returning function given an array where it
        // expects a scalar resolves to Array.
        if (type != ColumnType.Array && arguments != null && arguments.Length > 0 && HasArrayArgument(context))
            return ColumnType.Array;

        return type;
    }

    private bool HasArrayArgument(FormulaContext context)
    {
        ArgumentList argumentList = functionInfo.GetArgumentList();
        for (int i = 0; i < arguments.Length; i++)
        {
            Cell argument = arguments[i];
            if (argument == null)
                continue;
            // Parameters declared as Array take arrays directly, so they do not cause array
            // expansion.
            if (argumentList.GetArgumentType(i) == ColumnType.Array)
                continue;
            if (argument.GetValueType(context) == ColumnType.Array)
                return true;
        }

        return false;
    }

    public void SetArguments(Cell[] args)
    {
        // A null or empty args is stored as null and skips the count checks.
        if (args != null && args.Length < 1)
            args = null;

        // The field is set before validation, so it keeps args even when an exception follows.
        arguments = args;

        if (args == null)
            return;

        ArgumentList argumentList = functionInfo.GetArgumentList();
        if (args.Length > argumentList.MaxArgumentCount())
            throw new FormulaException(ErrorCode.InvalidArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), functionInfo.GetName()));
        if (args.Length < argumentList.MinArgumentCount())
            throw new FormulaException(ErrorCode.InvalidArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), functionInfo.GetName()));
    }

    public override void AppendFormula(StringBuilder builder, FormulaContext context)
    {
        builder.Append(functionInfo.GetName());
        builder.Append('(');

        if (arguments != null && arguments.Length > 0)
        {
            // Localized records separate arguments with ';', all others with ','.
            char separator = (context != null && context.GetRecordType() == RecordType.Localized) ? ';' : ',';
            foreach (Cell argument in arguments)
            {
                if (argument != null)
                    argument.WriteFormula(builder, context);
                builder.Append(separator);
            }

            // Drops the trailing separator; null arguments still leave a slot, so [A, null, B]
            // writes F(A,,B).
            builder.Length = builder.Length - 1;
        }

        builder.Append(')');
    }

    protected override Cell GetParent(FormulaContext context)
    {
        return null;
    }

    public override Evaluator CreateEvaluator(FormulaContext context, ColumnType type)
    {
        Opcode opcode = functionInfo.GetOpcode();
        // Rand is returned as itself, wrapped in an EvaluationResult, without evaluating
        // arguments.
        if (opcode == Opcode.Rand)
            return new EvaluationResult((Cell)this);

        // Offset and functions whose result type is already Array are never expanded element by
        // element.
        if (opcode != Opcode.Offset
            && ((IEvaluable)functionInfo.GetArgumentList()).GetResultType() != ColumnType.Array
            && arguments != null
            && arguments.Length > 0)
        {
            if (IsNullOrError(context, type) || HasArrayArgument(context))
                return new FormulaArray(this, context, type);
        }

        Cell cell = GetSingleCell(context);
        if (cell == null)
            return new EvaluationResult((Cell)null);

        return cell.GetEvaluator(context, type);
    }

    internal static bool IsNullOrError(FormulaContext context, ColumnType type)
    {
        // Outside an array context this is true only when the requested type is Array.
        if (!context.IsArrayContext())
            return type == ColumnType.Array;
        return true;
    }

    public override bool IsEqualTo(Cell other)
    {
        if (other.GetKind() != CellKind.Function)
            return false;

        // The cast relies on every Function-kind cell being a FunctionCall.
        FunctionCall call = (FunctionCall)other;
        if (functionInfo.GetName() != call.functionInfo.GetName())
            return false;

        return ArrayComparer.Wrap(arguments, call.arguments);
    }

    public override Cell FindSubexpression(Cell target)
    {
        // Checks the call itself first, then searches the arguments in order, skipping null slots,
        // and returns the first match.
        if (((FormulaToken3)this).Matches(target))
            return this;

        if (arguments == null || arguments.Length <= 0)
            return null;

        for (int i = 0; i < arguments.Length; i++)
        {
            if (arguments[i] == null)
                continue;

            Cell found = arguments[i].Find(target);
            if (found != null)
                return found;
        }

        return null;
    }

    #endregion
}
