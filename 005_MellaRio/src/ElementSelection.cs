/*
 * Holds a function node's operands as expressions and rebuilds a NodeBuilder from them for each
 * cell. The public constructor resolves the operands through ResolveOperands. Row and Column
 * handle their first operand specially, HLookup and VLookup their third, and the rest follow each
 * operand's mode in ResolveInfo. Reference-mode operands are wrapped unresolved unless they are
 * Offset or Indirect nodes. ApplyFilter and ApplyLayout return narrowed copies that keep the
 * document context and forceReference. CreateNode and BuildFromChildren each create a new
 * NodeBuilder on the same document context.
 */
using System;

internal class ElementSelection : ElementGroup
{
    private DocumentContext documentContext;
    private ResolveInfo resolveInfo;
    private bool forceReference;
    private bool resolved;
    /// <summary>
    /// Created on first use by BuildFromChildren when it gets null children, sized to the element
    /// count, and reused on later calls.
    /// </summary>
    private Operand[] emptyOperands;

    public ElementSelection(NodeBuilder builder, EvalContext evalContext, ResolveMode mode) : base(evalContext, ResolveOperands(builder, evalContext, mode))
    {
        documentContext = builder.GetContext();
        resolveInfo = documentContext.GetResolveInfo();
        // When true, CreateNode resolves every element in Reference mode instead of the operand's
        // own mode from resolveInfo.
        forceReference = NodeBuilder.RequiresReference(evalContext, mode);
        bool a = true;
        resolved = a;
    }
    /// <summary>
    /// Used by ApplyFilter and ApplyLayout; it does not set forceReference, so those callers copy
    /// it in an object initializer.
    /// </summary>
    private ElementSelection(DocumentContext context, EvalContext evalContext, Expression[] items, bool isResolved) : base(evalContext, items) {
		documentContext = context;
		resolveInfo = context.GetResolveInfo();
		resolved = isResolved;
    }
    private static Expression[] ResolveOperands(NodeBuilder builder, EvalContext evalContext, ResolveMode mode)
    {
        DocumentContext context = builder.GetContext();
        Operand[] operands = builder.GetOperands();
        Expression[] result = new Expression[operands.Length];
        // These cases write slot 0 or slot 2 directly, so the operand array must be at least one
        // or three long.
        switch (context.GetElementType())
        {
            case ElementType.Row:
                result[0] = ResolvePosition(operands[0], evalContext, true);
                break;
            case ElementType.Column:
                result[0] = ResolvePosition(operands[0], evalContext, false);
                break;
            case ElementType.HLookup:
                result[2] = ResolveLookupIndex(operands[2], evalContext, true);
                break;
            case ElementType.VLookup:
                result[2] = ResolveLookupIndex(operands[2], evalContext, false);
                break;
        }
        ResolveInfo info = context.GetResolveInfo();
        bool useReference = NodeBuilder.RequiresReference(evalContext, mode);
        for (int i = 0; i < operands.Length; i++)
        {
            // Slots already filled by the switch are kept, and missing operands leave their slot
            // null.
            if (result[i] != null || operands[i] == null)
            {
                continue;
            }
            ResolveMode operandMode = info.GetMode(i);
            // A Reference-mode operand is wrapped as it is, unless it is an Offset or Indirect
            // function node, which has to be resolved to find its target.
            if (operandMode != ResolveMode.Reference || IsDynamicReference(operands[i]))
            {
                // When the context needs a reference, Reference mode replaces the operand's own
                // mode.
                result[i] = operands[i].Resolve(evalContext, useReference ? ResolveMode.Reference : operandMode);
            }
            else
            {
                result[i] = new ElementWrapper(operands[i]);
            }
        }
        return result;
    }
    public override NodeKind Kind()
    {
        return NodeKind.Function;
    }
    protected override Operand CreateNode(int row, int column, DependencyInfo dependency)
    {
        Operand[] operands = new Operand[elements.Length];
        for (int i = 0; i < operands.Length; i++)
        {
            // Each element is resolved at the given cell, so an array element gives that row and
            // column's item.
            operands[i] = EvalUtil.Resolve(elements[i], evalContext, forceReference ? ResolveMode.Reference : resolveInfo.GetMode(i), row, column);
        }
        NodeBuilder builder = new NodeBuilder(documentContext);
        builder.SetOperands(operands);
        builder.SetDependency(dependency);
        return builder;
    }
    protected override Operand BuildFromChildren(Operand[] children, DependencyInfo dependency)
    {
        NodeBuilder builder = new NodeBuilder(documentContext);
        // A null child list is swapped for the shared emptyOperands, so the builder always gets an
        // array of element length.
        if (children == null)
        {
            if (emptyOperands == null)
            {
                emptyOperands = new Operand[elements.Length];
            }
            children = emptyOperands;
        }
        builder.SetOperands(children);
        builder.SetDependency(dependency);
        return builder;
    }
    public override Expression ApplyFilter(int index)
    {
        // A single row has nothing to filter, so the same instance is returned.
        if (rowCount == 1)
        {
            return this;
        }
        Expression[] items = new Expression[elements.Length];
        for (int i = 0; i < items.Length; i++)
        {
            if (elements[i] != null)
            {
                items[i] = elements[i].ApplyFilter(index);
            }
        }
        return new ElementSelection(documentContext, evalContext, items, resolved) { forceReference = this.forceReference };
    }
    public override Expression ApplyLayout(int index)
    {
        // A single column has nothing to lay out, so the same instance is returned.
        if (columnCount == 1)
        {
            return this;
        }
        Expression[] items = new Expression[elements.Length];
        for (int i = 0; i < items.Length; i++)
        {
            if (elements[i] != null)
            {
                items[i] = elements[i].ApplyLayout(index);
            }
        }
        return new ElementSelection(documentContext, evalContext, items, resolved) { forceReference = this.forceReference };
    }
    private static bool IsDynamicReference(Operand operand)
    {
        if (operand.GetKind() != NodeKind.Function)
        {
            return false;
        }
        ElementType type = ((NodeBuilder)operand).GetContext().GetElementType();
        if (type == ElementType.Offset)
        {
            return true;
        }
        return type == ElementType.Indirect;
    }
    /// <summary>
    /// Resolves the operand as an array and keeps it only if it runs along the lookup's direction.
    /// For VLookup, a 3x1 column is cut to its top-left item and a 1x3 row is kept. HLookup does
    /// the reverse. A 2x2 block becomes Unresolved, and a missing operand becomes Empty.
    /// </summary>
    private static Expression ResolveLookupIndex(Operand operand, EvalContext evalContext, bool horizontal)
    {
        if (operand == null)
        {
            return new ElementWrapper(ElementConstants.Empty);
        }
        Expression value = operand.Resolve(evalContext, ResolveMode.Array);
        if (value.IsError())
        {
            return value;
        }
        if (value.GetColumnCount() <= 1)
        {
            if (horizontal || value.GetRowCount() <= 1)
            {
                return value;
            }
            return new ElementWrapper(value.GetItem(0, 0));
        }
        if (value.GetRowCount() <= 1)
        {
            if (!horizontal)
            {
                return value;
            }
            return new ElementWrapper(value.GetItem(0, 0));
        }
        return new ElementWrapper(ElementConstants.Unresolved);
    }
    private static Expression ResolvePosition(Operand operand, EvalContext evalContext, bool isRow)
    {
        if (operand == null)
        {
            return new ElementWrapper(ElementConstants.Unresolved);
        }
        // A column position resolves and then filters to index 0; a row position takes layout
        // index 0 instead.
        if (!isRow)
        {
            return operand.Resolve(evalContext, ResolveMode.Default).ApplyFilter(0);
        }
        return operand.Resolve(evalContext, ResolveMode.Default).ApplyLayout(0);
    }
}
