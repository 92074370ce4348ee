/*
 * Represents a function call in a formula tree. It holds the call's context (name, descriptor,
 * element type) and its argument operands, checks the argument count against the descriptor, and
 * writes the call back out as text. Evaluate and Resolve both decide whether the call must be
 * treated as an array operation, either from the descriptor's return mode or because an argument
 * yields an array where its parameter expects none. Until SetArguments stores a non-empty array,
 * the call behaves as having no arguments. Locate and IsEquivalentTo recurse into the arguments.
 */
using System.Text;

internal class NodeBuilder : FormulaToken
{
    private DocumentContext context;

    private Operand[] arguments;

    public NodeBuilder(DocumentContext context)
    {
        this.context = context;
    }

    public DocumentContext Context
    {
        get { return context; }
    }

    public override NodeKind Kind
    {
        get { return NodeKind.Function; }
    }

    public override object Data
    {
        get { return context; }
    }

    /// <summary>
    /// Starts from the descriptor's return mode and raises it to Array only when a function that
    /// does not return arrays is given an array where a non-array parameter sits, for example a
    /// scalar function passed an array expression.
    /// </summary>
    public override ResolveMode Evaluate(EvalContext evalContext)
    {
        ResolveInfo info = context.Descriptor;
        ResolveMode mode = ((FunctionDescriptor)info).ReturnMode;
        if (mode != ResolveMode.Array && arguments != null && arguments.Length > 0 && HasArrayArgument(evalContext))
        {
            return ResolveMode.Array;
        }
        return mode;
    }

    /// <summary>
    /// Skips null arguments and parameters already declared Array. It returns true at the first
    /// remaining argument that evaluates to Array. Callers check that arguments is non-null first.
    /// </summary>
    private bool HasArrayArgument(EvalContext evalContext)
    {
        ResolveInfo info = context.Descriptor;
        for (int i = 0; i < arguments.Length; i++)
        {
            Operand argument = arguments[i];
            if (argument == null)
            {
                continue;
            }
            if (info.GetParameterMode(i) == ResolveMode.Array)
            {
                continue;
            }
            if (argument.Evaluate(evalContext) == ResolveMode.Array)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 33 when the descriptor has fixed arguments and 34 otherwise; nothing else affects
    /// the choice.
    /// </summary>
    public override byte ValueClass
    {
        get
        {
            if (context.Descriptor.HasFixedArguments)
            {
                return 33;
            }
            return 34;
        }
    }

    public int ArgumentCount
    {
        get
        {
            if (arguments != null)
            {
                return arguments.Length;
            }
            return 0;
        }
    }

    public Operand[] Arguments
    {
        get { return arguments; }
    }

    /// <summary>
    /// An empty array is stored as null, so "no arguments" has a single representation. The array
    /// is stored before the count checks, so when a FormulaException is thrown the rejected array
    /// stays assigned. For example, with a maximum of 3, passing 4 operands throws.
    /// </summary>
    public void SetArguments(Operand[] args)
    {
        if (args != null && args.Length < 1)
        {
            args = null;
        }
        arguments = args;
        if (args == null)
        {
            return;
        }
        ResolveInfo info = context.Descriptor;
        if (args.Length > info.MaxArgumentCount)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, "" + context.Name);
        }
        if (args.Length < info.MinArgumentCount)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, "" + context.Name);
        }
    }

    public override void AppendTo(StringBuilder builder, EvalContext evalContext)
    {
        builder.Append(context.Name);
        builder.Append('(');
        if (arguments != null && arguments.Length > 0)
        {
            char separator;
            // A Local evaluation context uses semicolons, and every other kind uses commas,
            // including a null context.
            if (evalContext != null && evalContext.Kind == ElementKind.Local)
            {
                separator = ';';
            }
            else
            {
                separator = ',';
            }
            Operand[] items = arguments;
            for (int i = 0; i < items.Length; i++)
            {
                Operand item = items[i];
                if (item != null)
                {
                    item.AppendTo(builder, evalContext);
                }
                // A separator follows every slot, null ones included, so an empty argument renders
                // as two adjacent separators, as in F(A1,,B2).
                builder.Append(separator);
            }
            // Drops the trailing separator. This is reached only when at least one argument
            // exists, so a separator was always appended.
            builder.Length = builder.Length - 1;
        }
        builder.Append(')');
    }

    protected override Operand FindReference(EvalContext evalContext)
    {
        return null;
    }

    /// <summary>
    /// Wrapped calls always wrap themselves. A call that is not Direct, does not return arrays and
    /// has arguments becomes an element selection when an array result is required or an argument
    /// is an array. Otherwise the call resolves through its reference, and a missing reference
    /// gives an empty wrapper.
    /// </summary>
    public override Expression Resolve(EvalContext evalContext, ResolveMode mode)
    {
        ElementType type = context.ElementType;
        if (type == ElementType.Wrapped)
        {
            return new ElementWrapper((Operand)this);
        }
        if (type != ElementType.Direct
            && ((FunctionDescriptor)context.Descriptor).ReturnMode != ResolveMode.Array
            && arguments != null
            && arguments.Length > 0)
        {
            if (IsResultMissing(evalContext, mode) || HasArrayArgument(evalContext))
            {
                return new ElementSelection(this, evalContext, mode);
            }
        }
        Operand reference = ResolveReference(evalContext);
        if (reference == null)
        {
            return new ElementWrapper((Operand)null);
        }
        return reference.Resolve(evalContext, mode);
    }

    /// <summary>
    /// Any array context counts as missing, and outside one only a request for Array mode does.
    /// </summary>
    internal static bool IsResultMissing(EvalContext evalContext, ResolveMode mode)
    {
        if (!evalContext.IsArrayContext)
        {
            return mode == ResolveMode.Array;
        }
        return true;
    }

    /// <summary>
    /// Two calls match when their names are equal and EvalUtil.ArraysEqual finds their argument
    /// arrays equal.
    /// </summary>
    public override bool IsEquivalentTo(Operand other)
    {
        if (other.Kind != NodeKind.Function)
        {
            return false;
        }
        NodeBuilder node = (NodeBuilder)other;
        if (context.Name != node.context.Name)
        {
            return false;
        }
        if (EvalUtil.ArraysEqual(arguments, node.arguments))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Searches depth-first: it checks itself first, then each non-null argument in order, and
    /// returns the first match.
    /// </summary>
    public override Operand Locate(Operand target)
    {
        if (((FormulaToken2)this).Matches(target))
        {
            return this;
        }
        if (arguments == null || arguments.Length <= 0)
        {
            return null;
        }
        for (int i = 0; i < arguments.Length; i++)
        {
            if (arguments[i] == null)
            {
                continue;
            }
            Operand found = arguments[i].Locate(target);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
