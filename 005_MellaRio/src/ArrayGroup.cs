/*
 * Formula node for a function call: it pairs a Formatter (name, argument layout, operator) with an
 * optional array of argument cells. SetItems stores the arguments and checks their count against
 * the layout, so Resolve, CreateWrapper, AppendTo and Search only see arguments once it has run.
 * Resolve and CreateWrapper both use HasArrayArgument to decide whether the call must be evaluated
 * as an array. AppendTo writes the call back as text, and IsEqualTo and Search let callers compare
 * or walk the expression tree.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ArrayGroup : ExpressionBase2 {
    private Formatter m_args;
    private Cell[] m_items;

    public ArrayGroup(Formatter source) {
        m_args = source;
    }

    public Formatter GetSource() {
        return m_args;
    }

    public override ValueKind2 GetKind() {
        return ValueKind2.Array;
    }

    public override object GetValue() {
        return m_args;
    }

    /// <summary>
    /// If the layout already binds as Array, that wins. Otherwise the call is promoted to Array
    /// only when some argument produces an array in a slot the layout does not declare as array.
    /// </summary>
    public override BindingOptions Resolve(FormulaContext context) {
        IRecordLayout layout = m_args.GetLayout();
        BindingOptions binding = layout.GetBinding();
        if (binding == BindingOptions.Array) {
            return binding;
        }
        if (m_items == null || m_items.Length <= 0 || !HasArrayArgument(context)) {
            return binding;
        }
        return BindingOptions.Array;
    }

    /// <summary>
    /// Null slots and slots whose layout binding is already Array are skipped. For example, if slot
    /// 0 accepts arrays and item 1 binds as Array, the result is true.
    /// </summary>
    private bool HasArrayArgument(FormulaContext context) {
        IRecordLayout layout = m_args.GetLayout();
        for (int i = 0; i < m_items.Length; i++) {
            Cell item = m_items[i];
            if (item == null) {
                continue;
            }
            if (layout.GetArgumentBinding(i) == BindingOptions.Array) {
                continue;
            }
            if (item.GetBinding(context) == BindingOptions.Array) {
                return true;
            }
        }
        return false;
    }

    public override byte GetTypeCode() {
        if (m_args.GetLayout().IsFixedArgCount()) {
            return 33;
        }
        return 34;
    }

    public int GetCount() {
        if (m_items != null) {
            return m_items.Length;
        }
        return 0;
    }

    public Cell[] GetItems() {
        return m_items;
    }

    /// <summary>
    /// An empty array is stored as null, so GetCount, AppendTo and Search handle both the same way.
    /// The items are assigned before validation, so a count outside the layout's min..max throws
    /// FormulaException but leaves m_items set.
    /// </summary>
    public void SetItems(Cell[] items) {
        if (items != null && items.Length < 1) {
            items = null;
        }
        m_items = items;
        if (items == null) {
            return;
        }
        IRecordLayout layout = m_args.GetLayout();
        if (items.Length > layout.GetMaxArgs()) {
            throw new FormulaException(ErrorCode2.InvalidArgumentCount, string.Concat(RecordTableEnumerator.b("", 17), m_args.GetName()));
        }
        if (items.Length < layout.GetMinArgs()) {
            throw new FormulaException(ErrorCode2.InvalidArgumentCount, string.Concat(RecordTableEnumerator.b("", 17), m_args.GetName()));
        }
    }

    public override void AppendTo(StringBuilder builder, FormulaContext context) {
        builder.Append(m_args.GetName());
        builder.Append('(');
        // The separator comes from the context and defaults to a comma when the context is null.
        if (m_items != null && m_items.Length > 0) {
            char separator;
            if (context != null && context.GetElementKind() == ElementKind.Semicolon) {
                separator = ';';
            } else {
                separator = ',';
            }
            Cell[] items = m_items;
            for (int i = 0; i < items.Length; i++) {
                Cell item = items[i];
                if (item != null) {
                    item.WriteTo(builder, context);
                }
                builder.Append(separator);
            }
            // This drops the trailing separator, so "A1,B2," becomes "A1,B2". Null items still get
            // a separator, which produces output like "F(,B2)".
            builder.Length = builder.Length - 1;
        }
        builder.Append(')');
    }

    protected override Cell FindItem(FormulaContext context) {
        return null;
    }

    /// <summary>
    /// An Empty operator gives an EmptyRange. A non-reference call with arguments, whose layout is
    /// not array-bound, is wrapped as an ArrayFormulaExpression when the context or an argument
    /// demands array evaluation. Anything else goes through GetItem.
    /// </summary>
    public override Expression CreateWrapper(FormulaContext context, BindingOptions binding) {
        OperatorKind kind = m_args.GetOperator();
        if (kind == OperatorKind.Empty) {
            return new EmptyRange(this);
        }
        if (kind != OperatorKind.Reference
            && m_args.GetLayout().GetBinding() != BindingOptions.Array
            && m_items != null
            && m_items.Length > 0) {
            if (IsCompatible(context, binding) || HasArrayArgument(context)) {
                return new ArrayFormulaExpression(this, context, binding);
            }
        }
        Cell item = GetItem(context);
        if (item == null) {
            return new EmptyRange((Cell)null);
        }
        return item.CreateExpression(context, binding);
    }

    /// <summary>
    /// Inside an array formula every binding qualifies; outside one, only an explicit Array request
    /// does.
    /// </summary>
    internal static bool IsCompatible(FormulaContext context, BindingOptions binding) {
        if (!context.IsArrayFormula()) {
            return binding == BindingOptions.Array;
        }
        return true;
    }

    /// <summary>
    /// The cast relies on the Array value-kind check. Formatters are matched by name rather than by
    /// reference, and then the argument lists are compared.
    /// </summary>
    public override bool IsEqualTo(Cell other) {
        if (other.GetValueKind() != ValueKind2.Array) {
            return false;
        }
        ArrayGroup group = (ArrayGroup)other;
        if (m_args.GetName() != group.m_args.GetName()) {
            return false;
        }
        if (FormulaEvaluator2.ItemsEqual(m_items, group.m_items)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The node itself is tested first, then each non-null argument depth-first, and the first
    /// match is returned.
    /// </summary>
    public override Cell Search(Cell target) {
        if (Matches(target)) {
            return this;
        }
        if (m_items == null || m_items.Length <= 0) {
            return null;
        }
        for (int i = 0; i < m_items.Length; i++) {
            if (m_items[i] == null) {
                continue;
            }
            Cell found = m_items[i].Find(target);
            if (found != null) {
                return found;
            }
        }
        return null;
    }
}
