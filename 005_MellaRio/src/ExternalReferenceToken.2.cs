/*
 * Represents a formula token that points at a workbook name, either a defined name with an
 * extern-sheet slot or a book link that may be scoped to one sheet. The sign of `index` tells the
 * two apart: a positive value marks a defined name and stores its extern-sheet slot plus one.
 * `Calculate` parses the owner's formula bytes and caches the result in the context under `owner`,
 * deciding through `ComputeDepth` whether the cached result may be reused. `ApplyArgument` and
 * `CreateContext` run the parsed cell in a child context tagged with this owner. `AppendAddress`
 * writes the name back as formula text.
 */
using System;
using System.Text;

internal partial class ExternalReferenceToken : FormulaToken3
{
    /// <summary>
    /// A position of 0 or more is stored as -position-1, so position 0 gives -1 and position 3
    /// gives -4; any other position leaves index unchanged.
    /// </summary>
    public ExternalReferenceToken(BookLink link, int position)
    {
        owner = link;
        if (position > -1)
        {
            index = -position - 1;
        }
    }

    /// <summary>
    /// Stores the extern-sheet slot shifted up by one, so slot 0 gives index 1; a positive index is
    /// what marks a defined name, and index - 1 recovers the slot later.
    /// </summary>
    public ExternalReferenceToken(DefinedName name, int externIndex)
    {
        index = externIndex + 1;
        owner = name;
    }

    public bool IsDefinedName()
    {
        return index > 0;
    }

    public override CellKind Kind()
    {
        return CellKind.ExternalReference;
    }

    public override object GetValue()
    {
        return owner;
    }

    /// <summary>
    /// Defined names always report Value without parsing; a book link uses the cached or freshly
    /// converted cell and falls back to Value when there is none.
    /// </summary>
    public override ColumnType ResolveValueType(FormulaContext context)
    {
        if (IsDefinedName())
        {
            return ColumnType.Value;
        }
        Cell cell = LoadCell(context);
        if (cell == null)
        {
            return ColumnType.Value;
        }
        return cell.ResolveValueType(context);
    }

    /// <summary>
    /// Returns 57 for any nonzero index and 35 only when index is zero.
    /// </summary>
    public override byte TokenCode()
    {
        if (index != 0)
        {
            return 57;
        }
        return 35;
    }

    public override FormulaNode GetExpression()
    {
        return expression;
    }

    public override void SetExpression(FormulaNode node)
    {
        expression = node;
    }

    public override EvalContext GetArgument()
    {
        return argument;
    }

    /// <summary>
    /// Always accepts the argument and reports success.
    /// </summary>
    public override bool SetArgument(EvalContext value)
    {
        argument = value;
        return true;
    }

    /// <summary>
    /// Returns the value stored on the expression node when it has one for this context; otherwise
    /// computes the cell and, if an expression node exists, stores the result on it for later
    /// calls.
    /// </summary>
    public virtual Cell ResolveCell(FormulaContext context)
    {
        if (expression != null && expression.HasValue(context))
        {
            return expression.GetValue();
        }
        Cell cell;
        if (argument != null)
        {
            // A stale argument is refreshed from a fresh calculation; argument is cleared while
            // Update runs, so any call back into this token during the update takes the
            // no-argument paths, and it is restored afterwards.
            if (argument.IsStale(context))
            {
                EvalContext saved = argument;
                argument = null;
                saved.Update(ApplyArgument(Calculate(context), context), context, true);
                argument = saved;
            }
            cell = argument.GetResult(context);
        }
        else
        {
            cell = ApplyArgument(Calculate(context), context);
            // The result is resolved again unless it is this token itself, which stops a token
            // from resolving through itself.
            if (cell != null && !ReferenceEquals(cell, this))
            {
                cell = cell.ResolveCell(context);
            }
        }
        if (expression != null)
        {
            expression.SetValue(context, cell);
        }
        return cell;
    }

    /// <summary>
    /// When an argument exists and does not need the source, its result is returned without
    /// touching the cache.
    /// </summary>
    public override Cell Calculate(FormulaContext context)
    {
        if (argument != null && !argument.NeedsSource(context))
        {
            return argument.GetResult(context);
        }
        Cell cell = context.GetCached(owner);
        if (cell != null)
        {
            // CellDefaults.Empty is the cache marker for a name whose result was null, so a cache
            // hit still yields null.
            if (ReferenceEquals(cell, CellDefaults.Empty))
            {
                cell = null;
            }
        }
        else
        {
            cell = Parse(context, true);
            // A formula that converts to nothing is cached as Error, so later calls return Error
            // without parsing again.
            if (cell == null)
            {
                cell = CellDefaults.Error;
                context.SetCached(owner, cell);
            }
            else if (!context.IsBusy(owner))
            {
                cell = AdjustSheetReference(cell, context);
                // Depth 0 means the result does not depend on position, so it is fully evaluated
                // once and cached; depth 1 caches only the parsed cell; depth 2 (a relative
                // reference somewhere) clears the cache entry so each call parses again.
                switch (ComputeDepth(context, cell, ColumnType.Value))
                {
                    case 0:
                        cell = AdjustSheetReference(ApplyArgument(cell, context), context);
                        if (cell != null)
                        {
                            context.SetCached(owner, cell);
                        }
                        else
                        {
                            context.SetCached(owner, CellDefaults.Empty);
                        }
                        break;
                    case 1:
                        context.SetCached(owner, cell);
                        break;
                    case 2:
                        context.ClearCached(owner);
                        break;
                }
            }
        }
        // When the argument needs the source, the cell is run through the argument; if it is null
        // or refuses the argument, the argument is updated directly with argument cleared during
        // the call.
        if (argument != null && argument.NeedsSource(context))
        {
            if (cell != null)
            {
                cell = ApplyArgument(cell, context);
            }
            if (cell == null || !cell.SetArgument(argument))
            {
                EvalContext saved = argument;
                argument = null;
                saved.Update(cell, context, true);
                argument = saved;
            }
        }
        return cell;
    }

    /// <summary>
    /// With an argument, the cell is fed to it in a child context and the argument's result is
    /// returned. Without one, the cell is calculated, in a child context only for array operands
    /// and function calls, and its sheet is adjusted.
    /// </summary>
    private Cell ApplyArgument(Cell cell, FormulaContext context)
    {
        if (argument != null)
        {
            context = CreateContext(context);
            EvalContext saved = argument;
            argument = null;
            saved.Update(cell, context, false);
            argument = saved;
            return saved.GetResult(context);
        }
        if (cell == null)
        {
            return null;
        }
        CellKind kind = cell.Kind();
        if (kind == CellKind.ArrayOperand || kind == CellKind.FunctionCall)
        {
            context = CreateContext(context);
        }
        cell = cell.Calculate(context);
        return AdjustSheetReference(cell, context);
    }

    /// <summary>
    /// Only a book link with SheetNumber above 0 rewrites references. SheetNumber is one-based, so
    /// SheetNumber 3 targets sheet index 2. A reference whose first and last sheet are both 65534
    /// in an internal book link is rebuilt on a new area that points at that sheet. Any other cell
    /// is returned unchanged.
    /// </summary>
    private Cell AdjustSheetReference(Cell cell, FormulaContext context)
    {
        if (cell != null && cell.Kind() == CellKind.CellReference && !IsDefinedName() && ((BookLink)owner).SheetNumber() > 0)
        {
            CellArea2 area = ((CellReferenceToken)cell).Area();
            CellAddress sheets = area.GetSheets();
            if (sheets != null && sheets.FirstSheet == 65534 && sheets.LastSheet == 65534
                && context.GetWorkbook().GetBookLinks().Get((int)sheets.BookIndex).GetKind() == CellKind2.Internal)
            {
                area = new CellArea2(area);
                int sheet = ((BookLink)owner).SheetNumber() - 1;
                area.SetSheets(context.GetSheetRange(context.GetBookIndex(), sheet, sheet));
                cell = new CellReferenceToken(area);
            }
        }
        return cell;
    }

    /// <summary>
    /// The child context takes over the argument's settings first, then sets row and column mode 2,
    /// the owner as source and Name mode; setting these last means the argument cannot override
    /// them.
    /// </summary>
    private FormulaContext CreateContext(FormulaContext context)
    {
        FormulaContext result = new FormulaContext(context);
        if (argument != null)
        {
            argument.ApplyTo(result);
        }
        result.RowMode = 2;
        result.ColumnMode = 2;
        result.Source = owner;
        result.Mode = CalcMode.Name;
        return result;
    }

    /// <summary>
    /// Unlike Parse, this reads the cache and converts without the top-level flag, and it never
    /// writes to the cache.
    /// </summary>
    private Cell LoadCell(FormulaContext context)
    {
        Cell cell = context.GetCached(owner);
        if (cell != null)
        {
            return cell;
        }
        return new ArrayConverter(context).Convert(GetFormulaData(), 0, -1, false);
    }

    public override Evaluator Evaluate(FormulaContext context, ColumnType type)
    {
        // A null calculation result becomes an EvaluationResult holding null instead of a null
        // evaluator.
        context = CreateContext(context);
        Cell cell = AdjustSheetReference(Calculate(context), context);
        if (cell == null)
        {
            return new EvaluationResult((Cell)null);
        }
        return cell.Evaluate(context, type);
    }

    /// <summary>
    /// Uses the caller's context directly, without creating a child context, and returns null when
    /// the name has no value.
    /// </summary>
    public override Cell EvaluateAt(int row, int column, FormulaContext context)
    {
        Cell cell = Calculate(context);
        if (cell == null)
        {
            return null;
        }
        return cell.EvaluateAt(row, column, context);
    }

    /// <summary>
    /// Book links convert their whole formula in a child context. Defined names read a single token
    /// whose code sits after a header that is 2 bytes long when the context has a short header and
    /// 4 otherwise.
    /// </summary>
    private Cell Parse(FormulaContext context, bool topLevel)
    {
        byte[] data = GetFormulaData();
        if (data == null)
        {
            return CellDefaults.Error;
        }
        if (!IsDefinedName())
        {
            return new ArrayConverter(CreateContext(context)).Convert(GetFormulaData(), 0, -1, topLevel);
        }
        int offset = context.HasShortHeader() ? 2 : 4;
        byte code = data[offset];
        switch (code)
        {
            case 28:
                return ArrayComparer.Wrap(data[offset + 1]);
            case 58:
            case 90:
            case 122:
            {
                // The sheet range comes from the book of extern slot index - 1 and the two 16-bit
                // sheet numbers after the code. The row is at offset+5 and the column at offset+7.
                // Flags are the high byte of that column word: a clear 128 bit makes the row
                // absolute and a clear 64 bit makes the column absolute.
                CellArea2 area = new CellArea2();
                area.SetSheets(context.GetSheetRange((int)context.GetWorkbook().GetExternSheets().GetAddress(index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
                byte flags = data[offset + 8];
                area.SetFirstRowAbsolute((flags & 128) == 0);
                area.SetFirstColumnAbsolute((flags & 64) == 0);
                area.CollapseToFirstCell();
                return new CellReferenceToken(area);
            }
            case 59:
            case 91:
            case 123:
            {
                // The area form stores first and last row at offset+5 and offset+7, and first and
                // last column at offset+9 and offset+11. The high bytes of the two column words,
                // at offset+10 and offset+12, carry the absolute flags for each corner.
                CellArea2 area = new CellArea2();
                area.SetSheets(context.GetSheetRange((int)context.GetWorkbook().GetExternSheets().GetAddress(index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
                area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
                area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
                byte flags = data[offset + 10];
                area.SetFirstRowAbsolute((flags & 128) == 0);
                area.SetFirstColumnAbsolute((flags & 64) == 0);
                flags = data[offset + 12];
                area.SetLastRowAbsolute((flags & 128) == 0);
                area.SetLastColumnAbsolute((flags & 64) == 0);
                return new CellReferenceToken(area);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These codes yield a reference error that carries the extern-sheet address given
                // by the 16-bit value after the code.
                return new CellDefaults(ErrorValue.Ref, context.GetWorkbook().GetExternSheets().GetAddress(BitConverter.ToUInt16(data, offset + 1)));
            default:
                return CellDefaults.Error;
        }
    }

    private byte[] GetFormulaData()
    {
        if (index > 0)
        {
            return ((DefinedName)owner).GetFormulaData();
        }
        return ((BookLink)owner).GetFormulaData();
    }

    /// <summary>
    /// Lets ComputeDepth look through a nested name: the nested owner's cached or converted cell is
    /// measured, and a missing cell counts as depth 0.
    /// </summary>
    private int GetDepth(FormulaContext context, ColumnType type)
    {
        Cell cell = LoadCell(context);
        if (cell == null)
        {
            return 0;
        }
        return ComputeDepth(context, cell, type);
    }

    /// <summary>
    /// Returns the highest depth found in the tree and stops as soon as any part reaches 2, since
    /// nothing can raise it further.
    /// </summary>
    private int ComputeDepth(FormulaContext context, Cell cell, ColumnType type)
    {
        switch (cell.Kind())
        {
            case CellKind.ArrayOperand:
            {
                ArrayOperand operand = (ArrayOperand)cell;
                Cell part = operand.GetFirst();
                int depth = 0;
                if (part != null)
                {
                    depth = Math.Max(ComputeDepth(context, part, type), depth);
                    if (depth == 2)
                    {
                        return depth;
                    }
                }
                part = operand.GetSecond();
                if (part != null)
                {
                    depth = Math.Max(ComputeDepth(context, part, type), depth);
                }
                return depth;
            }
            case CellKind.Matrix:
            {
                // When the caller expects an array, a matrix never forces depth 1; otherwise any
                // matrix larger than one cell does.
                if (type == ColumnType.Array)
                {
                    return 0;
                }
                Cell[][] cells = ((CellMatrix)cell).GetCells();
                if (cells.Length > 1 || cells[0].Length > 1)
                {
                    return 1;
                }
                return 0;
            }
            case CellKind.FunctionCall:
            {
                int depth = 0;
                FunctionCall call = (FunctionCall)cell;
                // These opcodes give at least depth 1 whatever their arguments are.
                switch (call.Function().GetOpcode())
                {
                    case Opcode.Trend:
                    case Opcode.Growth:
                    case Opcode.Rand:
                    case Opcode.RandBetween:
                        depth = 1;
                        break;
                }
                ArgumentList types = call.Function().GetArgumentTypes();
                Cell[] arguments = call.Arguments();
                if (arguments == null || arguments.Length <= 0)
                {
                    return depth;
                }
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (arguments[i] == null)
                    {
                        continue;
                    }
                    // An array expectation passes down to every argument; otherwise each argument
                    // is checked against the type the function declares at its position.
                    ColumnType argumentType = type == ColumnType.Array ? type : types.GetArgumentType(i);
                    depth = Math.Max(ComputeDepth(context, arguments[i], argumentType), depth);
                    if (depth == 2)
                    {
                        return depth;
                    }
                }
                return depth;
            }
            case CellKind.ExternalReference:
                return ((ExternalReferenceToken)cell).GetDepth(context, type);
            case CellKind.CellReference:
            {
                CellArea2 area = ((CellReferenceToken)cell).Area();
                // A reference with any relative corner gives depth 2, because its target moves
                // with the evaluating cell; fully absolute multi-cell areas give 1 unless an array
                // is expected.
                if (!area.IsFirstRowAbsolute() || !area.IsFirstColumnAbsolute() || !area.IsLastRowAbsolute() || !area.IsLastColumnAbsolute())
                {
                    return 2;
                }
                if (type == ColumnType.Array)
                {
                    return 0;
                }
                if (area.RowCount() > 1 || area.ColumnCount() > 1)
                {
                    return 1;
                }
                return 0;
            }
            default:
                return 0;
        }
    }

    public override void AppendAddress(StringBuilder builder, FormulaContext context)
    {
        // Defined names write an optional book or DDE prefix and then the name, in single quotes
        // when FormulaWriter.AppendName reports that it needs them.
        if (index > 0)
        {
            DefinedName name = (DefinedName)owner;
            CellKind2 scope = name.GetScope().GetKind();
            // For external scope the book and sheet prefix is written only when a context exists,
            // but the '!' separator is written either way.
            if (scope == CellKind2.External)
            {
                if (context != null)
                {
                    CellAddress address = context.GetWorkbook().GetExternSheets().GetAddress(index - 1);
                    FormulaWriter.AppendName(context, (int)address.BookIndex, (int)address.FirstSheet, (int)address.LastSheet, builder);
                }
                builder.Append('!');
            }
            else if (scope == CellKind2.Dde)
            {
                if (context != null && context.IncludesBookName())
                {
                    builder.Append('[');
                    builder.Append(context.QuoteName(context.GetWorkbook().GetExternSheets().GetBookName(index - 1)));
                    builder.Append(']');
                }
                else
                {
                    string application;
                    string topic;
                    name.GetScope().GetParts(out application, out topic);
                    builder.Append(application);
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                    builder.Append(topic);
                }
                builder.Append('!');
            }
            if (context != null && FormulaWriter.AppendName(name.GetName(), context))
            {
                builder.Append('\'').Append(name.GetName()).Append('\'');
                return;
            }
            builder.Append(name.GetName());
            return;
        }
        BookLink link = (BookLink)owner;
        // A sheet-scoped book link gets a sheet prefix, unquoted when there is no context. With a
        // context the prefix is omitted only when the token was built without a position (index
        // not below 0) and the current sheet is the name's own sheet.
        if (link.SheetNumber() > 0)
        {
            int sheet = link.SheetNumber() - 1;
            if (context == null)
            {
                builder.Append(link.GetWorkbook().GetSheet(sheet).GetName());
                builder.Append('!');
            }
            else if (index < 0 || context.SheetIndex != sheet)
            {
                builder.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheet).GetName()));
                builder.Append('!');
            }
        }
        builder.Append(link.GetName());
    }

    /// <summary>
    /// Two tokens match only when they share the same owner object; the index is not compared.
    /// </summary>
    public override bool IsSameAs(Cell cell)
    {
        if (cell.Kind() != CellKind.ExternalReference)
        {
            return false;
        }
        ExternalReferenceToken other = (ExternalReferenceToken)cell;
        return owner == other.owner;
    }
}
