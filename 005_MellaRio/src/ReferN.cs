/*
 * Models a reference to a defined name in a formula, either a name of this workbook (possibly
 * scoped to one sheet) or an external name reached through the workbook's reference table, with
 * m_index telling the two apart. ResolveValue parses the stored definition bytes, caches the
 * result in the formula context under the name object, and decides through GetCacheMode whether
 * the definition can be cached. GetValue, Evaluate, Compile and EvaluateOffset all build on
 * ResolveValue or LookupValue. An optional tree node and cached-result holder, set from outside,
 * are bound, consulted and refreshed along the way.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents a reference to a defined name. The name is either a name of this workbook
/// or a name of an external book that is reached through the reference table.
/// </summary>
internal class ReferN : ExpressionNode
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">Name of this workbook that is referenced.</param>
    /// <param name="sheetIndex">Sheet index of the reference, or a negative value if there is none.</param>
    public ReferN(CellRef2 name, int sheetIndex)
    {
        // m_index stays 0 when no sheet index is given, which marks a local name with no explicit
        // sheet.
        this.m_name = name;
        if (sheetIndex > -1)
        {
            // The sheet index is stored negated and shifted so it never collides with 0 or the
            // positive external encoding; sheet 0 becomes -1 and sheet 4 becomes -5.
            m_index = -sheetIndex - 1;
        }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="externalName">The external name.</param>
    /// <param name="referenceIndex">Index of the entry in the reference table.</param>
    public ReferN(BufferStream externalName, int referenceIndex)
    {
        // The reference-table index is shifted up by one so every external name has m_index above
        // zero; entry 0 becomes 1, and readers subtract one again.
        this.m_index = referenceIndex + 1;
        this.m_name = externalName;
    }

    /// <summary>
    /// Returns true if this reference refers to a name of an external book.
    /// </summary>
    public bool HasExternalIndex
    {
        get
        {
            return m_index > 0;
        }
    }

    public override ValueKind2 Kind
    {
        get { return ValueKind2.Name; }
    }

    /// <summary>
    /// The referenced name.
    /// </summary>
    public override object Target
    {
        get { return m_name; }
    }

    public override BindingOptions Evaluate(FormulaContext context)
    {
        // External names are not evaluated here and yield no binding options.
        if (HasExternalIndex)
        {
            return BindingOptions.None;
        }
        // The value comes from the context cache if present, otherwise from a fresh parse of the
        // definition.
        Cell value = LookupValue(context);
        if (value == null)
        {
            return BindingOptions.None;
        }
        return value.Evaluate(context);
    }

    public override byte GetTokenClass()
    {
        byte nBase;
        // Only a local name built without a sheet index gets the first value; external names and
        // local names with an explicit sheet index both get the second.
        if (m_index == 0)
        {
            nBase = 0x23;
        }
        else
        {
            nBase = 0x39;
        }
        return nBase;
    }

    public override NullSink GetCachedResult()
    {
        return m_cachedResult;
    }

    public override void SetCachedResult(NullSink value)
    {
        m_cachedResult = value;
    }

    public override CellRecord3 GetTreeNode()
    {
        return m_treeNode;
    }

    public override bool SetTreeNode(CellRecord3 node)
    {
        m_treeNode = node;
        return true;
    }

    public virtual Cell GetValue(FormulaContext context)
    {
        Cell value = null;
        // A valid cached result short-circuits all resolution and binding.
        if (m_cachedResult != null && m_cachedResult.IsValid(context))
        {
            return m_cachedResult.GetResult();
        }
        if (m_treeNode != null)
        {
            // The node is detached while it binds so that nested calls on this instance, such as
            // Resolve and CreateChildContext, take the path without a node instead of re-entering
            // it, and is then reattached.
            if (m_treeNode.NeedsRebind(context))
            {
                CellRecord3 node = m_treeNode;
                m_treeNode = null;
                node.Bind(Resolve(ResolveValue(context), context), context, true);
                m_treeNode = node;
            }
            value = m_treeNode.GetResult(context);
        }
        else
        {
            value = Resolve(ResolveValue(context), context);
            // Skipping the call when the resolved value is this instance avoids GetValue calling
            // itself without end.
            if (value != null && !ReferenceEquals(value, this))
            {
                value = value.GetValue(context);
            }
        }
        // Whichever path produced the value, it is stored back into the cached-result holder for
        // this context.
        if (m_cachedResult != null)
        {
            m_cachedResult.Store(context, value);
        }
        return value;
    }

    public override Cell ResolveValue(FormulaContext context)
    {
        // A clean tree node already holds the result, so no parsing or cache lookup is needed.
        if (m_treeNode != null && !m_treeNode.IsDirty(context))
        {
            return m_treeNode.GetResult(context);
        }
        Cell value = context.GetCached(m_name);
        if (value != null)
        {
            // PendingValue is the marker stored when a definition resolved to nothing, so a hit on
            // it is handed on as null rather than as a value.
            if ((object)value == (object)ErrorConstant.PendingValue)
            {
                value = null;
            }
        }
        else
        {
            // Cache miss: the definition bytes are parsed in a child context.
            value = ParseDefinition(context, true);
            if (value == null)
            {
                // An unparseable definition is cached as a name error so later lookups stop
                // reparsing it.
                value = ErrorConstant.NameError;
                context.SetCached(m_name, value);
            }
            else if (!context.IsEvaluating(m_name))
            {
                value = Normalize(value, context);
                int mode = GetCacheMode(context, value, BindingOptions.None);
                switch (mode)
                {
                    case 0:
                        // Mode 0 means the definition is fixed enough to be resolved fully now;
                        // the resolved value is cached, or PendingValue if resolution gave null.
                        value = Normalize(Resolve(value, context), context);
                        if (value != null)
                        {
                            context.SetCached(m_name, value);
                        }
                        else
                        {
                            context.SetCached(m_name, (Cell)ErrorConstant.PendingValue);
                        }
                        break;
                    case 1:
                        // Mode 1 caches the normalized definition as it is, without resolving it
                        // further.
                        context.SetCached(m_name, value);
                        break;
                    case 2:
                        // Mode 2 means the result depends on where it is used, such as a relative
                        // reference, so any cache entry is dropped.
                        context.RemoveCached(m_name);
                        break;
                }
            }
        }
        // A dirty tree node is refreshed from the resolved value; if the value accepts the node
        // via SetTreeNode, no explicit Bind is needed.
        if (m_treeNode != null && m_treeNode.IsDirty(context))
        {
            if (value != null)
            {
                value = Resolve(value, context);
            }
            if (value == null || !value.SetTreeNode(m_treeNode))
            {
                CellRecord3 node = m_treeNode;
                m_treeNode = null;
                node.Bind(value, context, true);
                m_treeNode = node;
            }
        }
        return value;
    }

    private Cell Resolve(Cell value, FormulaContext context)
    {
        // With a tree node, resolution goes through binding the node in a child context rather
        // than resolving the value directly.
        if (m_treeNode != null)
        {
            context = CreateChildContext(context);
            CellRecord3 node = m_treeNode;
            m_treeNode = null;
            node.Bind(value, context, false);
            m_treeNode = node;
            return node.GetResult(context);
        }
        if (value == null)
        {
            return null;
        }
        switch (value.Kind)
        {
            // Operators and functions resolve in a child context that carries this name as source
            // with row and column mode 2.
            case ValueKind2.Operator:
            case ValueKind2.Function:
                context = CreateChildContext(context);
                break;
        }
        value = value.ResolveValue(context);
        return Normalize(value, context);
    }

    /// <summary>
    /// Gives a sheet-scoped name's reference to the current sheet the sheet of the name.
    /// </summary>
    private Cell Normalize(Cell value, FormulaContext context)
    {
        if (value == null)
        {
            return value;
        }
        // Only reference values can need adjusting; every other kind passes through unchanged, as
        // do external names and names without sheet scope.
        if (value.Kind != ValueKind2.Reference)
        {
            return value;
        }
        if (HasExternalIndex)
        {
            return value;
        }
        CellRef2 name = (CellRef2)m_name;
        if (name.GetScope() <= 0)
        {
            return value;
        }
        CellArea2 area = ((RangeReferenceToken)value).Position;
        CellAddress address = area.GetAddress();
        if (address == null)
        {
            return value;
        }
        // The value is rewritten only when both its first and last sheet fields equal 0xFFFE and
        // its book entry is local.
        if (address.FirstSheet != 0xFFFE || address.LastSheet != 0xFFFE)
        {
            return value;
        }
        if (context.GetWorkbook().GetExternalBooks().GetItem((int)address.BookIndex).GetKind() != ItemKind.Local)
        {
            return value;
        }
        // The area is copied before its sheets change so the token from the parsed definition is
        // left unaltered.
        area = new CellArea2(area);
        // Scope is stored one higher than the sheet index, so scope 3 targets sheet 2.
        int sheet = name.GetScope() - 1;
        area.SetSheets(context.GetSheetRange(context.GetSheetIndex(), sheet, sheet));
        return new RangeReferenceToken(area);
    }

    private FormulaContext CreateChildContext(FormulaContext context)
    {
        FormulaContext child = new FormulaContext(context);
        if (m_treeNode != null)
        {
            // The tree node, when present, may add its own settings before the fixed mode, source
            // and flag values are applied.
            m_treeNode.PrepareContext(child);
        }
        child.RowMode = 2;
        child.ColumnMode = 2;
        child.Source = m_name;
        child.Flag = RecordFlag.Name;
        return child;
    }

    private Cell LookupValue(FormulaContext context)
    {
        Cell value = context.GetCached(m_name);
        if (value != null)
        {
            return value;
        }
        // Unlike ParseDefinition, this parses with the caller's context rather than a child
        // context and passes false as the last argument.
        return new RangeAccessor(context).Parse(DefinitionBytes, 0, -1, false);
    }

    public override Expression Compile(FormulaContext context, BindingOptions options)
    {
        context = CreateChildContext(context);
        // Resolution and normalization happen in the child context, so the compiled expression
        // sees this name as its source.
        Cell value = Normalize(ResolveValue(context), context);
        if (value == null)
        {
            // A name that resolves to nothing compiles to an empty range.
            return new EmptyRange((Cell)null);
        }
        return value.Compile(context, options);
    }

    public override Cell EvaluateOffset(int row, int column, FormulaContext context)
    {
        Cell value = ResolveValue(context);
        if (value == null)
        {
            return null;
        }
        return value.EvaluateOffset(row, column, context);
    }

    /// <summary>
    /// Parses the stored definition of the name.
    /// </summary>
    private Cell ParseDefinition(FormulaContext context, bool flag)
    {
        byte[] data = DefinitionBytes;
        if (data == null)
        {
            return ErrorConstant.NameError;
        }
        if (!HasExternalIndex)
        {
            // Local names hold ordinary formula bytes parsed by RangeAccessor; external names hold
            // one token read by hand below.
            return new RangeAccessor(CreateChildContext(context)).Parse(data, 0, -1, flag);
        }
        // The token follows a header of 2 or 4 bytes, depending on the context.
        int offset = context.HasShortHeader() ? 2 : 4;
        byte token = data[offset];
        switch (token)
        {
            case 0x1C:
                // The byte after this token is an error code converted to its error constant.
                return FormulaEvaluator2.FromErrorCode(data[offset + 1]);
            case 0x3A:
            case 0x5A:
            case 0x7A:
            {
                CellArea2 cell = new CellArea2();
                // The book comes from the reference-table entry of this name, and the two 16-bit
                // values after the token give the first and last sheet.
                cell.SetSheets(context.GetSheetRange((int)context.GetWorkbook().GetReferences().GetAddress(m_index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                cell.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                // Only the low 14 bits of the column word are the column; the two top bits are
                // flags, read again from the byte at offset + 8, which on a little-endian machine
                // is the upper byte of that word.
                cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 0x3FFF);
                byte flags = data[offset + 8];
                // A set flag bit means relative, so the absolute setters receive its negation; a
                // column word of 0xC005 gives column 5 with both row and column relative.
                cell.SetFirstRowAbsolute((flags & 0x80) == 0);
                cell.SetFirstColumnAbsolute((flags & 0x40) == 0);
                // A single-cell reference is stored as an area collapsed to its first cell.
                cell.CollapseToCell();
                return new RangeReferenceToken(cell);
            }
            case 0x3B:
            case 0x5B:
            case 0x7B:
            {
                CellArea2 area = new CellArea2();
                area.SetSheets(context.GetSheetRange((int)context.GetWorkbook().GetReferences().GetAddress(m_index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                // The area layout holds first and last row, then first and last column, each
                // column word carrying its own flags in its upper byte.
                area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
                area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 0x3FFF);
                area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 0x3FFF);
                byte flags = data[offset + 10];
                area.SetFirstRowAbsolute((flags & 0x80) == 0);
                area.SetFirstColumnAbsolute((flags & 0x40) == 0);
                flags = data[offset + 12];
                area.SetLastRowAbsolute((flags & 0x80) == 0);
                area.SetLastColumnAbsolute((flags & 0x40) == 0);
                return new RangeReferenceToken(area);
            }
            case 0x3C:
            case 0x3D:
            case 0x5C:
            case 0x5D:
            case 0x7C:
            case 0x7D:
                // These tokens give a reference error carrying the reference-table address whose
                // index is the 16-bit value after the token.
                return new ErrorConstant(CalcError.Ref, context.GetWorkbook().GetReferences().GetAddress(BitConverter.ToUInt16(data, offset + 1)));
            default:
                // Any other token is reported as a name error.
                return ErrorConstant.NameError;
        }
    }

    /// <summary>
    /// Stored definition of the referenced name.
    /// </summary>
    private byte[] DefinitionBytes
    {
        get
        {
            // The same positive m_index that marks an external name decides which owner supplies
            // the bytes.
            if (m_index > 0)
            {
                return ((BufferStream)m_name).GetDefinitionBytes();
            }
            return ((CellRef2)m_name).GetFormulaBytes();
        }
    }

    private int GetCacheMode(FormulaContext context, BindingOptions options)
    {
        // A nested name is judged by its cached or freshly parsed definition; no definition means
        // mode 0.
        Cell value = LookupValue(context);
        if (value == null)
        {
            return 0;
        }
        return GetCacheMode(context, value, options);
    }

    /// <summary>
    /// Decides how a resolved definition is cached: 0 resolves further, 1 keeps it as it is,
    /// 2 does not cache it at all.
    /// </summary>
    private int GetCacheMode(FormulaContext context, Cell value, BindingOptions options)
    {
        // The result combines parts by taking the largest mode, and mode 2 returns at once because
        // nothing can raise it further.
        switch (value.Kind)
        {
            case ValueKind2.Operator:
            {
                FormulaToken4 token = (FormulaToken4)value;
                Cell operand = token.GetLeft();
                int mode = 0;
                if (operand != null)
                {
                    mode = Math.Max(GetCacheMode(context, operand, options), mode);
                    if (mode == 2)
                    {
                        return mode;
                    }
                }
                operand = token.GetRight();
                if (operand != null)
                {
                    mode = Math.Max(GetCacheMode(context, operand, options), mode);
                }
                return mode;
            }
            case ValueKind2.Array:
            {
                // Arrays: Reference options give 0; an array with more than one row gives 1; a
                // single row gives 0 for at most one cell and 1 otherwise.
                if (options == BindingOptions.Reference)
                {
                    return 0;
                }
                Cell[][] cells = ((SpanMatrix)value).Cells;
                if (cells.Length > 1)
                {
                    return 1;
                }
                if (cells[0].Length <= 1)
                {
                    return 0;
                }
                return 1;
            }
            case ValueKind2.Function:
            {
                int mode = 0;
                ArrayGroup group = (ArrayGroup)value;
                OperatorKind op = group.GetSource().GetOperator();
                switch (op)
                {
                    case OperatorKind.Trend:
                    case OperatorKind.Growth:
                    case OperatorKind.Rand:
                    case OperatorKind.RandomBetween:
                        // These functions start at mode 1 so their calls are never resolved ahead
                        // of time, even with constant arguments.
                        mode = 1;
                        break;
                }
                IRecordLayout layout = group.GetSource().GetLayout();
                Cell[] items = group.GetItems();
                if (items == null || items.Length <= 0)
                {
                    return mode;
                }
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        continue;
                    }
                    // Each argument is judged by the function layout's options for its position,
                    // unless the caller already asked for Reference, which then applies to all
                    // arguments.
                    BindingOptions itemOptions = options == BindingOptions.Reference ? options : layout.GetArgumentOptions(i);
                    mode = Math.Max(GetCacheMode(context, items[i], itemOptions), mode);
                    if (mode == 2)
                    {
                        return mode;
                    }
                }
                return mode;
            }
            case ValueKind2.Name:
                return ((ReferN)value).GetCacheMode(context, options);
            case ValueKind2.Reference:
            {
                CellArea2 area = ((RangeReferenceToken)value).Position;
                // Any relative row or column edge makes the result depend on position, so mode 2
                // forbids caching.
                if (!area.IsFirstRowAbsolute() || !area.IsLastRowAbsolute() || !area.IsLastColumnAbsolute() || !area.IsFirstColumnAbsolute())
                {
                    return 2;
                }
                if (options == BindingOptions.Reference)
                {
                    return 0;
                }
                // Fully absolute references: $B$2 gives 0, $A$1:$A$5 gives 1 because it spans
                // several rows, and $A$1:$C$1 gives 1 because it spans several columns.
                if (area.GetColumnCount() > 1)
                {
                    return 1;
                }
                if (area.GetRowCount() <= 1)
                {
                    return 0;
                }
                return 1;
            }
            default:
                return 0;
        }
    }

    public override void AppendTo(StringBuilder builder, FormulaContext context)
    {
        if (m_index > 0)
        {
            BufferStream externalName = (BufferStream)m_name;
            ItemKind kind = externalName.GetBook().GetKind();
            // Names of internal books are prefixed with the sheet address from the reference
            // table, which is written only when a context is available.
            if (kind == ItemKind.Internal)
            {
                if (context != null)
                {
                    CellAddress address = context.GetWorkbook().GetReferences().GetAddress(m_index - 1);
                    FormulaWriter.AppendAddress(context, (int)address.BookIndex, (int)address.FirstSheet, (int)address.LastSheet, builder);
                }
                builder.Append('!');
            }
            else if (kind == ItemKind.External)
            {
                // External books are written either as a quoted book name in brackets or as
                // application and topic joined by a fixed separator.
                if (context != null && context.IncludeBookName())
                {
                    builder.Append('[');
                    builder.Append(context.QuoteName(context.GetWorkbook().GetReferences().GetBookName(m_index - 1)));
                    builder.Append(']');
                }
                else
                {
                    string application;
                    string topic;
                    externalName.GetBook().GetLinkParts(out application, out topic);
                    builder.Append(application);
                    builder.Append(RecordTableEnumerator.GetString("", 16));
                    builder.Append(topic);
                }
                builder.Append('!');
            }
            // The name is wrapped in single quotes when FormulaWriter reports a bracketed part in
            // it.
            if (context != null && FormulaWriter.HasBracketedPart(externalName.GetName(), context))
            {
                builder.Append('\'').Append(externalName.GetName()).Append('\'');
                return;
            }
            builder.Append(externalName.GetName());
            return;
        }
        CellRef2 name = (CellRef2)m_name;
        if (name.GetScope() > 0)
        {
            int sheet = name.GetScope() - 1;
            // Without a context, the unquoted sheet name from the name's own workbook is always
            // written.
            if (context == null)
            {
                builder.Append(name.GetWorkbook().GetSheet(sheet).GetName());
                builder.Append('!');
            }
            else if (m_index < 0 || context.CurrentSheet != sheet)
            {
                builder.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheet).GetName()));
                builder.Append('!');
            }
        }
        builder.Append(name.GetName());
    }

    public override bool IsSameAs(Cell other)
    {
        if (other.Kind != ValueKind2.Name)
        {
            return false;
        }
        ReferN name = (ReferN)other;
        // m_name is typed object, so this compares identity: two references match only when they
        // point to the same name instance.
        return m_name == name.m_name;
    }

    /// <summary>
    /// The referenced name: a name of this workbook or an external name.
    /// </summary>
    private object m_name;

    /// <summary>
    /// Positive: index in the reference table plus one. Negative: sheet index, stored as -index - 1.
    /// </summary>
    private int m_index;

    /// <summary>
    /// Holder of a cached result for a context; GetValue reads it first and writes its result back
    /// into it, and it is null unless SetCachedResult provides one.
    /// </summary>
    private NullSink m_cachedResult;

    /// <summary>
    /// Tree node given by SetTreeNode; it is cleared for the duration of each Bind call and then
    /// put back.
    /// </summary>
    private CellRecord3 m_treeNode;
}
