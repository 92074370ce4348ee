/*
 * Represents a function call inside a formula expression tree. It pairs a cached function entry
 * with an argument array, checks the argument count against the function's minimum and maximum,
 * writes the call back out as formula text, and works out the call's result format. Evaluate and
 * Resolve both use HasArrayArgument. When the function does not itself return an array but some
 * argument yields an array in a scalar slot, Evaluate reports Array and Resolve wraps the node in
 * a NodeGroup.
 */
using System;
using System.Text;

internal class ArrayAccessNode : ExprBase
{
    private CachedItem function;
    private CellValue6[] items;

    public ArrayAccessNode(CachedItem source)
    {
        function = source;
    }

    public CachedItem Source()
    {
        return function;
    }

    public override NodeKind3 Kind()
    {
        return NodeKind3.Function;
    }

    public override object Data()
    {
        return function;
    }

    public override CellFormat8 Evaluate(EvalContext context)
    {
        FormatInfo info = function.Info();
        CellFormat8 format = ((ValueNode)info).ResultFormat();
        // The declared format is kept when it is already Array, when there are no arguments, or
        // when no argument forces an array. For example, a scalar function given an array-valued
        // argument in a scalar slot reports Array.
        if (format == CellFormat8.Array || items == null || items.Length <= 0 || !HasArrayArgument(context))
        {
            return format;
        }
        return CellFormat8.Array;
    }

    private bool HasArrayArgument(EvalContext context)
    {
        FormatInfo info = function.Info();
        for (int i = 0; i < items.Length; i++)
        {
            CellValue6 item = items[i];
            // Omitted (null) arguments and slots that already accept arrays cannot force array
            // evaluation. Only a scalar slot fed an array counts.
            if (item == null || info.ArgumentFormat(i) == CellFormat8.Array)
            {
                continue;
            }
            if (item.ResultFormat(context) == CellFormat8.Array)
            {
                return true;
            }
        }
        return false;
    }

    public override byte Mode()
    {
        if (function.Info().IsFixedArgCount())
        {
            return 33;
        }
        return 34;
    }

    public int Count()
    {
        if (items != null)
        {
            return items.Length;
        }
        return 0;
    }

    public CellValue6[] Items()
    {
        return items;
    }

    public void SetItems(CellValue6[] values)
    {
        int messageKey = 3;
        // An empty array is stored as null, so "no arguments" looks the same to Count, Evaluate
        // and AppendTo. Null skips both count checks, so a zero-argument call is never rejected
        // here, even when MinArgCount is above zero.
        if (values != null && values.Length < 1)
        {
            values = null;
        }
        items = values;
        if (values == null)
        {
            return;
        }
        FormatInfo info = function.Info();
        // The items are assigned before this check, so they stay stored even when the count check
        // throws.
        if (values.Length > info.MaxArgCount())
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + function.Name());
        }
        if (values.Length < info.MinArgCount())
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + function.Name());
        }
    }

    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        builder.Append(function.Name());
        builder.Append('(');
        if (items != null && items.Length > 0)
        {
            char separator;
            if (context != null && context.ArgumentStyle() == TokenKind2.Semicolon)
            {
                separator = ';';
            }
            else
            {
                separator = ',';
            }
            CellValue6[] values = items;
            // An omitted argument writes nothing but still gets a separator, so F(a,,b) keeps its
            // empty slot. The trailing separator is trimmed afterwards.
            for (int i = 0; i < values.Length; i++)
            {
                CellValue6 item = values[i];
                if (item != null)
                {
                    item.WriteTo(builder, context);
                }
                builder.Append(separator);
            }
            builder.Length = builder.Length - 1;
        }
        builder.Append(')');
    }

    protected override CellValue6 Lookup(EvalContext context)
    {
        return null;
    }

    public override BuildResult Resolve(EvalContext context, CellFormat8 format)
    {
        FunctionCode code = function.LookupCode();
        // Rand returns this node itself as the result and is never reduced or grouped.
        if (code == FunctionCode.Rand)
        {
            return new NodeEnumeratorResult((CellValue6)this);
        }
        // Offset and functions that already return arrays are never grouped. Any other call with
        // arguments goes to NodeGroup when an array is wanted or an argument forces one.
        if (code != FunctionCode.Offset
            && ((ValueNode)function.Info()).ResultFormat() != CellFormat8.Array
            && items != null
            && items.Length > 0
            && (Accepts(context, format) || HasArrayArgument(context)))
        {
            return new NodeGroup(this, context, format);
        }
        CellValue6 reduced = Reduce(context);
        if (reduced == null)
        {
            return new NodeEnumeratorResult((CellValue6)null);
        }
        return reduced.Build(context, format);
    }

    internal static bool Accepts(EvalContext context, CellFormat8 format)
    {
        // Outside an array formula, only an explicit Array request counts. Inside one, every
        // format is accepted.
        if (!context.InArrayFormula())
        {
            return format == CellFormat8.Array;
        }
        return true;
    }

    public override bool MatchesNode(CellValue6 other)
    {
        if (other.NodeKind() != NodeKind3.Function)
        {
            return false;
        }
        // A Function kind is taken to mean an ArrayAccessNode, and the cast throws otherwise. Two
        // nodes match when the names are equal and ArrayHelper2.AreEqual holds for the argument
        // arrays.
        ArrayAccessNode node = (ArrayAccessNode)(object)other;
        if (function.Name() != node.function.Name())
        {
            return false;
        }
        if (ArrayHelper2.AreEqual(items, node.items))
        {
            return true;
        }
        return false;
    }

    public override CellValue6 Normalize(CellValue6 target)
    {
        if (((Element3)this).Matches(target))
        {
            return this;
        }
        if (items == null || items.Length <= 0)
        {
            return null;
        }
        // The arguments are searched left to right through FindNode, and the first hit is
        // returned. Null arguments are skipped.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
            {
                continue;
            }
            CellValue6 found = items[i].FindNode(target);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
