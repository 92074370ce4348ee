/*
 * Holds a function call's arguments as one build result per argument and rebuilds a function node
 * from them. The public constructor evaluates each argument once through the static Split. Split
 * shapes one argument specially for Row, Column, HLookup and VLookup, and otherwise chooses by the
 * function's argument class. CreateSlice and CreateFromElements turn the stored subnodes back into
 * a new ArrayAccessNode over the same source. DeriveWithItems and TransformItems build reduced
 * copies that share that source.
 */
using System;

internal class NodeGroup : ContainerNode
{
    private CachedItem m_AstSheet;
    private FormatInfo m_NodeClassType;
    /// <summary>
    /// Only the public constructor sets this; copies made through the private constructor have it
    /// assigned right after construction.
    /// </summary>
    private bool m_IsFileFormatBIFF8;
    private bool m_IsNullNode;
    /// <summary>
    /// Allocated on first use and reused by every CreateFromElements call that passes null, so each
    /// of those nodes gets the same array.
    /// </summary>
    private CellValue6[] m_Temp;

    public NodeGroup(ArrayAccessNode ast, EvalContext conditions, CellFormat8 context)
        : base(conditions, Split(ast, conditions, context))
    {
        m_AstSheet = ast.Source();
        m_NodeClassType = m_AstSheet.Info();
        m_IsFileFormatBIFF8 = ArrayAccessNode.Accepts(conditions, context);

        // The reductions pass this flag to their copies instead of resetting it.
        m_IsNullNode = true;
    }

    /// <summary>
    /// Lets the reductions wrap already reduced subnodes without evaluating the arguments again; it
    /// leaves m_IsFileFormatBIFF8 false.
    /// </summary>
    private NodeGroup(CachedItem astSheet, EvalContext conditions, BuildResult[] subnodes, bool isNullNode)
        : base(conditions, subnodes)
    {
        m_AstSheet = astSheet;
        m_NodeClassType = astSheet.Info();
        m_IsNullNode = isNullNode;
    }


    /// <summary>
    /// Builds one result per argument slot; a slot stays null when its argument is null, and later
    /// loops skip null slots.
    /// </summary>
    private static BuildResult[] Split(ArrayAccessNode ast, EvalContext conditions, CellFormat8 context)
    {
        CachedItem astSheet = ast.Source();
        CellValue6[] args = ast.Items();
        BuildResult[] nodes = new BuildResult[args.Length];
        FunctionCode st = astSheet.LookupCode();
        // The special cases fill their slot first, so the general loop below leaves that slot
        // alone.
        switch (st)
        {
            case FunctionCode.Row:
                {
                    nodes[0] = ReduceArgument(args[0], conditions, true);
                    break;
                }
            case FunctionCode.Column:
                {
                    nodes[0] = ReduceArgument(args[0], conditions, false);
                    break;
                }
            case FunctionCode.HLookup:
                {
                    nodes[2] = Split(args[2], conditions, true);
                    break;
                }
            case FunctionCode.VLookup:
                {
                    nodes[2] = Split(args[2], conditions, false);
                    break;
                }
            default:
                break;
        }

        FormatInfo nodeClasses = astSheet.Info();
        bool isFileFormatBIFF8 = ArrayAccessNode.Accepts(conditions, context);
        // Example: when Accepts is true, an argument whose class is Value is still evaluated as
        // Reference.
        for (int i = 0; i < args.Length; i++)
        {
            if (nodes[i] != null || args[i] == null)
            {
                continue;
            }
            CellFormat8 argContext = nodeClasses.GetNodeClassType(i);
            // A reference argument is kept as an unevaluated node, except an Offset or Indirect
            // call, which is evaluated like the other arguments.
            if (argContext == CellFormat8.Reference && !IsNullNode(args[i]))
            {
                nodes[i] = new NodeEnumeratorResult(args[i]);
            }
            else
            {
                nodes[i] = args[i].GetVarExpressions(conditions, isFileFormatBIFF8 ? CellFormat8.Reference : argContext);
            }
        }
        return nodes;
    }

    #region Kind
    public override NodeKind3 Kind
    {
        get
        {
            return NodeKind3.Function;
        }
    }
    #endregion

    #region Clone
    protected override CellValue6 CreateSlice(int row, int col, CancelToken extraInfo)
    {
        CellValue6[] args = new CellValue6[m_Subnodes.Length];
        for (int i = 0; i < args.Length; i++)
        {
            // The argument class is chosen the same way as in Split, so every slice asks for
            // references when the flag is set.
            args[i] = ArrayHelper2.AdjustActString(m_Subnodes[i], m_Conditions, m_IsFileFormatBIFF8 ? CellFormat8.Reference : m_NodeClassType.GetNodeClassType(i), row, col);
        }
        ArrayAccessNode ast = new ArrayAccessNode(m_AstSheet);
        ast.SetItems(args);
        ast.AddSubnodes(extraInfo);
        return ast;
    }

    protected override CellValue6 CreateFromElements(CellValue6[] args, CancelToken extraInfo)
    {
        ArrayAccessNode ast = new ArrayAccessNode(m_AstSheet);
        if (args == null)
        {
            if (m_Temp == null)
            {
                m_Temp = new CellValue6[m_Subnodes.Length];
            }
            args = m_Temp;
        }
        ast.SetItems(args);
        ast.AddSubnodes(extraInfo);
        return ast;
    }

    #endregion

    #region Reduce
    public override BuildResult DeriveWithItems(int row)
    {
        // A row-constant node needs no reduction and is returned unchanged.
        if (m_IsRowConst == 1) { return this; }
        BuildResult[] subnodes = new BuildResult[m_Subnodes.Length];
        for (int i = 0; i < m_Subnodes.Length; i++)
        {
            if (m_Subnodes[i] != null)
            {
                subnodes[i] = m_Subnodes[i].Reduce(row);
            }
        }
        NodeGroup derived = new NodeGroup(m_AstSheet, m_Conditions, subnodes, m_IsNullNode);
        // Needed because the private constructor does not set this flag.
        derived.m_IsFileFormatBIFF8 = m_IsFileFormatBIFF8;
        return derived;
    }

    public override BuildResult TransformItems(int row)
    {
        // A column-constant node needs no reduction and is returned unchanged.
        if (m_IsColumnConst == 1) { return this; }
        BuildResult[] subnodes = new BuildResult[m_Subnodes.Length];
        for (int i = 0; i < m_Subnodes.Length; i++)
        {
            if (m_Subnodes[i] != null)
            {
                subnodes[i] = m_Subnodes[i].ReduceColumn(row);
            }
        }
        NodeGroup derived = new NodeGroup(m_AstSheet, m_Conditions, subnodes, m_IsNullNode);
        derived.m_IsFileFormatBIFF8 = m_IsFileFormatBIFF8;
        return derived;
    }
    #endregion

    #region Evaluate
    /// <summary>
    /// Any function node is treated as an ArrayAccessNode; the result is true only for Offset and
    /// Indirect calls.
    /// </summary>
    private static bool IsNullNode(CellValue6 node)
    {
        if (node.GetKind() != NodeKind3.Function)
        {
            return false;
        }
        ArrayAccessNode nullNode = (ArrayAccessNode)node;
        FunctionCode st = nullNode.Source().LookupCode();
        return st == FunctionCode.Offset || st == FunctionCode.Indirect;
    }

    /// <summary>
    /// Shapes the table argument of a lookup: HLookup passes true and VLookup passes false.
    /// </summary>
    private static BuildResult Split(CellValue6 node, EvalContext conditions, bool isLeftPart)
    {
        if (node == null)
        {
            // A missing table becomes the missing value, not an error.
            return new NodeEnumeratorResult((CellValue6)EmptyValue2.MissingValue);
        }
        BuildResult returnNode = node.GetVarExpressions(conditions, CellFormat8.Value);
        if (returnNode.IsError())
        {
            return returnNode;
        }
        // Example: a 3-row by 1-column result becomes its (0,0) element when isLeftPart is true
        // and is returned whole when it is false; a 3 by 2 result becomes the error value.
        if (returnNode.RowCount() > 1)
        {
            if (returnNode.ColumnCount() > 1)
            {
                return new NodeEnumeratorResult((CellValue6)EmptyValue2.ErrorValue);
            }
            if (!isLeftPart)
            {
                return returnNode;
            }
            return new NodeEnumeratorResult(returnNode.ElementAt(0, 0));
        }
        // In the one-row case the left part keeps the result whole, while for the other part a 1
        // by 4 row collapses to its first element.
        if (isLeftPart)
        {
            return returnNode;
        }
        if (returnNode.ColumnCount() > 1)
        {
            return new NodeEnumeratorResult(returnNode.ElementAt(0, 0));
        }
        return returnNode;
    }

    /// <summary>
    /// Row passes true and gets ReduceColumn(0); Column passes false and gets Reduce(0). In both
    /// cases the argument is first evaluated as an array.
    /// </summary>
    private static BuildResult ReduceArgument(CellValue6 node, EvalContext conditions, bool byColumn)
    {
        if (node == null)
        {
            // Here a missing argument gives the error value, unlike a missing lookup table.
            return new NodeEnumeratorResult((CellValue6)EmptyValue2.ErrorValue);
        }
        if (byColumn)
        {
            return node.GetVarExpressions(conditions, CellFormat8.Array).ReduceColumn(0);
        }
        return node.GetVarExpressions(conditions, CellFormat8.Array).Reduce(0);
    }
    #endregion
}
