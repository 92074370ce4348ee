/*
 * Turns a function's argument list into a formula expression that holds one evaluated operand per
 * argument. It can rebuild per-cell item lists from those operands and slice them by row or
 * column. The public constructor evaluates everything up front, with special handling for Row,
 * Column, HLookup and VLookup. Every derived list or slice keeps the same owner, context and array
 * setting.
 */
#pragma warning disable 1591
internal partial class FormattedRange : Expression
{
    public FormattedRange(ItemList2 list, Context context, CellFlag flag)
        : base(context, CreateOperands(list, context, flag))
    {
        m_owner = list.Owner;
        m_evaluator = m_owner.GetEvaluator();
        // When the context and flag satisfy the list, every operand is later treated with the
        // Array flag instead of its position's flag.
        m_satisfied = ItemList2.IsSatisfied(context, flag);
        m_fixed = true;
    }
    private FormattedRange(ParentContext owner, Context context, FormulaExpression[] operands, bool isFixed)
        : base(context, operands)
    {
        m_owner = owner;
        m_evaluator = owner.GetEvaluator();
        m_fixed = isFixed;
    }
    private static FormulaExpression[] CreateOperands(ItemList2 list, Context context, CellFlag flag)
    {
        ParentContext owner = list.Owner;
        CellItem[] items = list.Items;
        FormulaExpression[] operands = new FormulaExpression[items.Length];
        // A slot filled here is no longer null, so the loop below skips it.
        switch (owner.GetCode())
        {
            case ItemCode.Row:
                operands[0] = EvaluateFirst(items[0], context, true);
                break;
            case ItemCode.Column:
                operands[0] = EvaluateFirst(items[0], context, false);
                break;
            case ItemCode.HLookup:
                operands[2] = EvaluateIndex(items[2], context, true);
                break;
            case ItemCode.VLookup:
                operands[2] = EvaluateIndex(items[2], context, false);
                break;
        }
        Evaluator evaluator = owner.GetEvaluator();
        bool satisfied = ItemList2.IsSatisfied(context, flag);
        for (int index = 0; index < items.Length; index++)
        {
            // Missing arguments stay null operands.
            if (operands[index] != null || items[index] == null)
                continue;
            CellFlag itemFlag = evaluator.GetFlag(index);
            // An argument wanted as an array becomes an error result unless it is an Offset or
            // Indirect call.
            if (itemFlag == CellFlag.Array && !IsReferenceFunction(items[index]))
            {
                operands[index] = new ErrorResult(items[index]);
                continue;
            }
            operands[index] = items[index].Evaluate(context, satisfied ? CellFlag.Array : itemFlag);
        }
        return operands;
    }
    public override ValueKind3 ElementKind
    {
        get
        {
            return ValueKind3.List;
        }
    }
    protected override CellItem BuildCollection(int row, int column, ItemOptions options)
    {
        CellItem[] items = new CellItem[m_operands.Length];
        for (int index = 0; index < items.Length; index++)
        {
            // Each operand is reduced to its item at this row and column.
            items[index] = ArrayComparer.CreateItem(m_operands[index], m_context, m_satisfied ? CellFlag.Array : m_evaluator.GetFlag(index), row, column);
        }
        ItemList2 list = new ItemList2(m_owner);
        list.SetItems(items);
        list.SetOptions(options);
        return list;
    }
    protected override CellItem WrapCollection(CellItem[] items, ItemOptions options)
    {
        ItemList2 list = new ItemList2(m_owner);
        // With no items given, one array sized to the operand count is created once and reused by
        // every later call that passes null.
        if (items == null)
        {
            if (m_cachedItems == null)
                m_cachedItems = new CellItem[m_operands.Length];
            items = m_cachedItems;
        }
        list.SetItems(items);
        list.SetOptions(options);
        return list;
    }
    public override FormulaExpression SelectRange(int index)
    {
        // A single-row expression is returned as is, without copying.
        if (m_rowCount == 1)
            return this;
        FormulaExpression[] operands = new FormulaExpression[m_operands.Length];
        for (int i = 0; i < operands.Length; i++)
        {
            if (m_operands[i] != null)
                operands[i] = m_operands[i].GetRow(index);
        }
        // m_satisfied is set after construction because the private constructor does not take it.
        return new FormattedRange(m_owner, m_context, operands, m_fixed) { m_satisfied = m_satisfied };
    }
    public override FormulaExpression SelectNonEmpty(int index)
    {
        if (m_columnCount == 1)
            return this;
        FormulaExpression[] operands = new FormulaExpression[m_operands.Length];
        for (int i = 0; i < operands.Length; i++)
        {
            if (m_operands[i] != null)
                operands[i] = m_operands[i].GetColumn(index);
        }
        return new FormattedRange(m_owner, m_context, operands, m_fixed) { m_satisfied = m_satisfied };
    }
    private static bool IsReferenceFunction(CellItem item)
    {
        if (item.GetKind() != ValueKind3.List)
            return false;
        ItemCode code = ((ItemList2)item).Owner.GetCode();
        return code == ItemCode.Offset || code == ItemCode.Indirect;
    }
    /// <summary>
    /// Keeps the lookup index only if its shape runs along the lookup. For VLookup, a 3x1 column
    /// passes, a 1x3 row becomes an error holding its first item, and a 3x2 block gives a value
    /// error. HLookup mirrors this for rows.
    /// </summary>
    private static FormulaExpression EvaluateIndex(CellItem item, Context context, bool isHorizontalLookup)
    {
        if (item == null)
            return new ErrorResult(ErrorCodeToken.ReferenceError);
        FormulaExpression result = item.Evaluate(context, CellFlag.Reference);
        if (result.IsSingleValue())
            return result;
        if (result.GetRowCount() > 1)
        {
            if (result.GetColumnCount() > 1)
                return new ErrorResult(ErrorCodeToken.ValueError);
            if (!isHorizontalLookup)
                return result;
            return new ErrorResult(result.GetItem(0, 0));
        }
        if (isHorizontalLookup)
            return result;
        if (result.GetColumnCount() <= 1)
            return result;
        return new ErrorResult(result.GetItem(0, 0));
    }
    private static FormulaExpression EvaluateFirst(CellItem item, Context context, bool firstColumn)
    {
        if (item == null)
            return new ErrorResult(ErrorCodeToken.ValueError);
        // Row takes the first column of the value and Column takes its first row.
        if (firstColumn)
            return item.Evaluate(context, CellFlag.Value).GetColumn(0);
        return item.Evaluate(context, CellFlag.Value).GetRow(0);
    }
}
