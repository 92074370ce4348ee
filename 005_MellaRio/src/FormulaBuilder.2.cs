/*
 * Models a function call in a formula tree, holding a function descriptor in aclj and an optional
 * argument array in aclk. SetArguments stores the arguments and checks their count against the
 * descriptor's position. Evaluation decides whether to build an ExpressionArray for element-wise
 * results or to hand off to the expression returned for the context. The node can also write
 * itself as name(args), compare itself with another node, and search its arguments for a target
 * node.
 */
using System;
using System.Text;

internal partial class FormulaBuilder : BaseExpression
{
    /// <summary>
    /// Arguments stay null until SetArguments is called.
    /// </summary>
    public FormulaBuilder(FunctionInfo function)
    {
        aclj = function;
    }

    public FunctionInfo GetFunctionInfo()
    {
        return aclj;
    }

    public override DataType __n5feceb66ffc86f38d952786c()
    {
        return DataType.Function;
    }

    public override object __n6b86b273ff34fce19d6b804e()
    {
        return aclj;
    }

    /// <summary>
    /// The descriptor's own kind is returned unchanged when it is already Array or when the call
    /// has no arguments. Otherwise the result becomes Array only when an argument yields an array
    /// where its parameter does not.
    /// </summary>
    public override ArgumentKind __n6b86b273ff34fce19d6b804e(FormulaContext context)
    {
        TokenPosition position = aclj.lrv();
        ArgumentKind kind = ((ParseNode)position).__n5feceb66ffc86f38d952786c();
        if (kind == ArgumentKind.Array)
        {
            return kind;
        }
        if (aclk == null)
        {
            return kind;
        }
        if (aclk.Length <= 0)
        {
            return kind;
        }
        if (HasArrayForScalarParameter(context))
        {
            return ArgumentKind.Array;
        }
        return kind;
    }

    /// <summary>
    /// Skips null slots and parameters whose kind is Array. For example, with arguments (scalar,
    /// array) and a non-Array parameter 1, the scan returns true at i = 1.
    /// </summary>
    private bool HasArrayForScalarParameter(FormulaContext context)
    {
        TokenPosition position = aclj.lrv();
        for (int i = 0; i < aclk.Length; i++)
        {
            ArrayElement argument = aclk[i];
            if (argument == null)
            {
                continue;
            }
            if (position.__n6b86b273ff34fce19d6b804e(i) == ArgumentKind.Array)
            {
                continue;
            }
            if (argument.__n5feceb66ffc86f38d952786c(context) != ArgumentKind.Array)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    public override byte __n2c624232cdd221771294dfbb()
    {
        if (aclj.lrv().__n4a44dc15364204a80fe80e90())
        {
            return 33;
        }
        return 34;
    }

    public int GetArgumentCount()
    {
        if (aclk != null)
        {
            return aclk.Length;
        }
        return 0;
    }

    public ArrayElement[] GetArguments()
    {
        return aclk;
    }

    /// <summary>
    /// An empty array is normalised to null, so GetArgumentCount gives 0 and formatting writes
    /// "()". The field is assigned before the checks, so a count that throws InvalidArgumentCount
    /// is still stored. Counts above the first bound or below the second are rejected.
    /// </summary>
    public void SetArguments(ArrayElement[] arguments)
    {
        if (arguments != null && arguments.Length < 1)
        {
            arguments = null;
        }
        aclk = arguments;
        if (arguments == null)
        {
            return;
        }
        TokenPosition position = aclj.lrv();
        if (arguments.Length > position.__n2c624232cdd221771294dfbb())
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, string.Concat("", aclj.lrt()));
        }
        if (arguments.Length < position.__n19581e27de7ced00ff1ce50b())
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, string.Concat("", aclj.lrt()));
        }
    }

    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, FormulaContext context)
    {
        builder.Append(aclj.lrt());
        builder.Append('(');
        if (aclk != null && aclk.Length > 0)
        {
            // A null context, or one not reporting SemicolonSeparated, gives a comma.
            char separator = (context != null && context.aijy() == NodeKind.SemicolonSeparated) ? ';' : ',';
            for (int i = 0; i < aclk.Length; i++)
            {
                ArrayElement argument = aclk[i];
                if (argument != null)
                {
                    argument.__n5f9c4ab08cac7457e9111a30(builder, context);
                }
                // A separator follows every slot, null ones included, so an empty slot shows as
                // nothing between separators.
                builder.Append(separator);
            }
            // Drops the trailing separator, so "a,b,c," becomes "a,b,c".
            builder.Length -= 1;
        }
        builder.Append(')');
    }

    protected override ArrayElement __n5feceb66ffc86f38d952786c(FormulaContext context)
    {
        return null;
    }

    public override FormulaResult __n5feceb66ffc86f38d952786c(FormulaContext context, ArgumentKind kind)
    {
        TokenCode2 code = aclj.lru();
        // Rand gives an error result holding this node instead of a value.
        if (code == TokenCode2.Rand)
        {
            return new FormulaErrorResult((ArrayElement)this);
        }
        // Element-wise evaluation applies only to non-Offset functions whose descriptor kind is
        // not Array and that have arguments. It is chosen when the context or requested kind is
        // array, or when an argument is an array for a scalar parameter.
        if (code != TokenCode2.Offset
            && ((ParseNode)aclj.lrv()).__n5feceb66ffc86f38d952786c() != ArgumentKind.Array
            && aclk != null
            && aclk.Length > 0)
        {
            if (IsArrayContext(context, kind))
            {
                return new ExpressionArray(this, context, kind);
            }
            if (HasArrayForScalarParameter(context))
            {
                return new ExpressionArray(this, context, kind);
            }
        }
        ArrayElement expression = __nd4735e3a265e16eee03f5971(context);
        if (expression == null)
        {
            // A null expression gives an error result that carries no node.
            return new FormulaErrorResult((ArrayElement)null);
        }
        return expression.__n5feceb66ffc86f38d952786c(context, kind);
    }

    /// <summary>
    /// The context is dereferenced directly, so it must not be null.
    /// </summary>
    internal static bool IsArrayContext(FormulaContext context, ArgumentKind kind)
    {
        if (context.aijv())
        {
            return true;
        }
        return kind == ArgumentKind.Array;
    }

    /// <summary>
    /// Requires another Function-type node, the same function name text and argument arrays equal
    /// by Evaluator.ztr. The cast depends on the Function type check passing.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(ArrayElement other)
    {
        if (other.__n59e19706d51d39f66711c265() != DataType.Function)
        {
            return false;
        }
        FormulaBuilder builder = (FormulaBuilder)other;
        if (aclj.lrt() != builder.aclj.lrt())
        {
            return false;
        }
        if (!Evaluator.ztr(aclk, builder.aclk))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns this on a match, otherwise the first non-null hit from the arguments in order,
    /// searching depth-first. It returns null when nothing matches or there are no arguments.
    /// </summary>
    public override ArrayElement __n6b86b273ff34fce19d6b804e(ArrayElement target)
    {
        if (((ArrayValueBase)this).__n5feceb66ffc86f38d952786c(target))
        {
            return this;
        }
        if (aclk == null)
        {
            return null;
        }
        if (aclk.Length <= 0)
        {
            return null;
        }
        for (int i = 0; i < aclk.Length; i++)
        {
            if (aclk[i] == null)
            {
                continue;
            }
            ArrayElement found = aclk[i].__nd4735e3a265e16eee03f5971(target);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
