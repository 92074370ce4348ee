/*
 * Represents a defined name used inside a parsed spreadsheet formula and turns it into a value
 * during evaluation or back into text when the formula is written out. The index field records the
 * source: positive for an ArrayReference reached through an extern-sheet entry, zero or negative
 * for a NameReference. Dereference decodes the stored formula bytes, checks the context's
 * per-source cache, and uses GetCacheMode to decide whether to cache the resolved value, the
 * unresolved expression or nothing. An optional owner record and child capture hold computed
 * results, and the owner field is cleared while the owner receives a value, so any resolution
 * reached meanwhile takes the owner-less paths.
 */
using System;
using System.Linq;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Parsing.Spreadsheet.Excel;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections.Grouping;

internal class SheetReferenceNode : RecordBase2
{
    /// <summary>
    /// Builds a node for a workbook name; a sheetIndex of -1 or less leaves index at its default.
    /// </summary>
    public SheetReferenceNode(NameReference name, int sheetIndex)
    {
        this.source = name;

        // Maps sheet indexes to negative values so they never collide with the positive
        // extern-based encoding: sheet 0 becomes -1 and sheet 3 becomes -4.
        if (sheetIndex > -1)
        {
            this.index = -sheetIndex - 1;
        }
    }

    /// <summary>
    /// Builds a node for a name reached through extern-sheet entry externIndex; storing externIndex
    /// + 1 makes entry 0 give index 1, which later code reads back as index - 1.
    /// </summary>
    public SheetReferenceNode(ArrayReference reference, int externIndex)
    {
        this.index = externIndex + 1;
        this.source = reference;
    }

    /// <summary>
    /// True for nodes built from an ArrayReference with a non-negative extern index;
    /// GetFormulaBytes, ParseDefinition and AppendFormula branch on this same sign.
    /// </summary>
    public bool IsPositive()
    {
        return this.index > 0;
    }

    public override ValueKind3 GetValueKind()
    {
        return ValueKind3.Name;
    }

    public override object GetSource()
    {
        return this.source;
    }

    /// <summary>
    /// Extern-based names always report PrintScope.Default; other names take the scope of their
    /// decoded or cached definition, or Default when there is none.
    /// </summary>
    public override PrintScope Evaluate(FormulaContext context)
    {
        if (this.IsPositive())
        {
            return PrintScope.Default;
        }

        Operand definition = this.GetDefinition(context);
        if (definition != null)
        {
            return definition.Evaluate(context);
        }

        return PrintScope.Default;
    }

    /// <summary>
    /// The class depends only on whether index is zero: any sheet-scoped or extern-based node gives
    /// 57, and an unscoped workbook name gives 35.
    /// </summary>
    public override byte GetValueClass()
    {
        if (this.index != 0)
        {
            return 57;
        }

        return 35;
    }

    public override MatchCapture GetChild()
    {
        return this.child;
    }

    public override void SetChild(MatchCapture capture)
    {
        this.child = capture;
    }

    public override CellRecord2 GetResult()
    {
        return this.owner;
    }

    public override bool SetOwner(CellRecord2 owner)
    {
        this.owner = owner;
        return true;
    }

    /// <summary>
    /// Returns the name's computed value, preferring a value the child capture already holds for
    /// this context, and records the result back into the child.
    /// </summary>
    public virtual Operand Calculate(FormulaContext context)
    {
        if (this.child != null && this.child.HasValue(context))
        {
            return this.child.GetValue();
        }

        Operand result;
        if (this.owner != null)
        {
            // The owner is detached while it receives the new value, so Dereference and
            // ResolveResult, which both check this.owner, compute the value from the definition
            // instead of reading or writing the owner again.
            if (this.owner.NeedsUpdate(context))
            {
                CellRecord2 owner = this.owner;
                this.owner = null;
                owner.SetValue(this.ResolveResult(this.Dereference(context), context), context, true);
                this.owner = owner;
            }

            result = this.owner.GetValue(context);
        }
        else
        {
            // Without an owner the resolved operand is calculated further, unless resolution
            // returned this node itself, in which case calling Calculate on it would recurse
            // without end.
            result = this.ResolveResult(this.Dereference(context), context);
            if (result != null && !ReferenceEquals(result, this))
            {
                result = result.Calculate(context);
            }
        }

        if (this.child != null)
        {
            this.child.SetValue(context, result);
        }

        return result;
    }

    /// <summary>
    /// Resolves the name to an operand: a fresh owner value wins, then the context cache, and only
    /// then a new decode of the formula bytes.
    /// </summary>
    public override Operand Dereference(FormulaContext context)
    {
        if (this.owner != null && !this.owner.IsStale(context))
        {
            return this.owner.GetValue(context);
        }

        Operand result = context.GetCachedValue(this.source);
        if (result != null)
        {
            // EmptyCell.Blank is stored in the cache to mark "resolved to null", so a lookup can
            // tell it apart from a cache miss.
            if (ReferenceEquals(result, EmptyCell.Blank))
            {
                result = null;
            }
        }
        else
        {
            result = this.ParseDefinition(context, true);
            if (result == null)
            {
                // A definition that decodes to null is cached as Invalid, so later lookups skip
                // decoding.
                result = EmptyCell.Invalid;
                context.SetCachedValue(this.source, result);
            }
            else if (!context.IsEvaluating(this.source))
            {
                result = this.ApplyExternalSheet(result, context);
                // Mode 0 caches the fully resolved value, mode 1 caches the unresolved expression
                // so it is evaluated again at each use, and mode 2 removes any cache entry so the
                // name is decoded again next time.
                switch (this.GetCacheMode(context, result, PrintScope.Default))
                {
                    case 0:
                        result = this.ApplyExternalSheet(this.ResolveResult(result, context), context);
                        if (result != null)
                        {
                            context.SetCachedValue(this.source, result);
                        }
                        else
                        {
                            context.SetCachedValue(this.source, EmptyCell.Blank);
                        }

                        break;
                    case 1:
                        context.SetCachedValue(this.source, result);
                        break;
                    case 2:
                        context.RemoveCachedValue(this.source);
                        break;
                }
            }
        }

        // A stale owner is brought up to date: the operand first tries to take the owner through
        // SetOwner, and if it refuses or the result is null, the value is pushed into the owner
        // with the owner detached.
        if (this.owner != null && this.owner.IsStale(context))
        {
            if (result != null)
            {
                result = this.ResolveResult(result, context);
            }

            if (result == null || !result.SetOwner(this.owner))
            {
                CellRecord2 owner = this.owner;
                this.owner = null;
                owner.SetValue(result, context, true);
                this.owner = owner;
            }
        }

        return result;
    }

    /// <summary>
    /// With an owner, the value is evaluated by storing it into the owner under a name context and
    /// reading it back; without one, only binary and function operands get the name context before
    /// being dereferenced.
    /// </summary>
    private Operand ResolveResult(Operand value, FormulaContext context)
    {
        if (this.owner != null)
        {
            context = this.CreateNameContext(context);
            CellRecord2 owner = this.owner;
            this.owner = null;
            owner.SetValue(value, context, false);
            this.owner = owner;
            return owner.GetValue(context);
        }
        if (value == null)
        {
            return null;
        }

        switch (value.GetValueKind())
        {
            case ValueKind3.Binary:
            case ValueKind3.Function:
                context = this.CreateNameContext(context);
                break;
        }

        value = value.Dereference(context);
        return this.ApplyExternalSheet(value, context);
    }

    /// <summary>
    /// Rebinds a reference found in a sheet-scoped name when its extern sheet has 65534 as both
    /// first and last sheet in a self-referencing book, pointing it at the name's own sheet (scope
    /// minus one) in the workbook's own book.
    /// </summary>
    private Operand ApplyExternalSheet(Operand value, FormulaContext context)
    {
        if (value != null && value.GetValueKind() == ValueKind3.Reference && !this.IsPositive() && ((NameReference)this.source).GetSheetScope() > 0)
        {
            CellRange range = ((ResultRecord)value).Range();
            CellPosition sheet = range.GetExternSheet();
            if (sheet != null && sheet.FirstSheet == 65534 && sheet.LastSheet == 65534
                && context.GetWorkbook().GetExternalBooks().GetBook(sheet.BookIndex).GetKind() == RowKind.SelfReference)
            {
                // A new CellRange and ResultRecord are built instead of calling SetExternSheet on
                // the range the value returned.
                range = new CellRange(range);
                int scope = ((NameReference)this.source).GetSheetScope() - 1;
                range.SetExternSheet(context.GetExternSheet(context.GetSelfBookIndex(), scope, scope));
                value = new ResultRecord(range);
            }
        }

        return value;
    }

    /// <summary>
    /// Derives the context in which a name's formula is decoded or evaluated: a new FormulaContext
    /// built from the caller's, given the owner's settings, with both row and column modes set to 2
    /// and the name recorded as NameSource.
    /// </summary>
    private FormulaContext CreateNameContext(FormulaContext context)
    {
        FormulaContext nameContext = new FormulaContext(context);
        if (this.owner != null)
        {
            this.owner.ApplyTo(nameContext);
        }

        nameContext.RowMode = 2;
        nameContext.ColumnMode = 2;
        nameContext.NameSource = this.source;
        nameContext.FormulaKind = ChartType.Name;
        return nameContext;
    }

    /// <summary>
    /// Unlike ParseDefinition, a cache miss decodes with the caller's context rather than a name
    /// context and passes false as the last Decode argument.
    /// </summary>
    private Operand GetDefinition(FormulaContext context)
    {
        Operand cached = context.GetCachedValue(this.source);
        if (cached != null)
        {
            return cached;
        }

        return new FormulaDecoder(context).Decode(this.GetFormulaBytes(), 0, -1, false);
    }

    /// <summary>
    /// A name that resolves to nothing still yields an expression, a ResultWrapper holding null, so
    /// callers never receive null.
    /// </summary>
    public override Expression CreateOperand(FormulaContext context, PrintScope scope)
    {
        context = this.CreateNameContext(context);
        Operand result = this.ApplyExternalSheet(this.Dereference(context), context);
        if (result == null)
        {
            return new ResultWrapper((Operand)null);
        }

        return result.CreateOperand(context, scope);
    }

    /// <summary>
    /// Offsets apply to whatever the name resolves to; an unresolved name yields null.
    /// </summary>
    public override Operand EvaluateOffset(int row, int column, FormulaContext context)
    {
        Operand result = this.Dereference(context);
        if (result != null)
        {
            return result.EvaluateOffset(row, column, context);
        }

        return null;
    }

    /// <summary>
    /// Workbook names are decoded as a whole formula, while extern-based names are read as a single
    /// token after a header of 2 or 4 bytes, depending on the context.
    /// </summary>
    private Operand ParseDefinition(FormulaContext context, bool flag)
    {
        byte[] data = this.GetFormulaBytes();
        if (data == null)
        {
            return EmptyCell.Invalid;
        }

        if (!this.IsPositive())
        {
            return new FormulaDecoder(this.CreateNameContext(context)).Decode(data, 0, -1, flag);
        }

        int offset = context.UsesShortHeader() ? 2 : 4;
        // The token byte chooses the layout: 28 is read as an error code, the 58/90/122 group as a
        // single cell, the 59/91/123 group as an area, and the 60/61/92/93/124/125 group as a
        // reference error; any other token gives Invalid.
        byte token = data[offset];
        switch (token)
        {
            case 28:
                return ArrayComparer.FromErrorCode(data[offset + 1]);
            case 58:
            case 90:
            case 122:
            {
                CellRange cell = new CellRange();
                // The sheet span comes from two 16-bit values after the token, combined with the
                // book index of extern-sheet entry index - 1.
                cell.SetExternSheet(context.GetExternSheet(context.GetWorkbook().GetExternSheets().GetEntry(this.index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                cell.SetFirstRow((int)BitConverter.ToUInt16(data, offset + 5));
                // The column word's low 14 bits give the column and its high byte, read again at
                // offset + 8, holds the flags: a column word of 0xC005 gives column 5 and flags
                // 0xC0, so neither row nor column is absolute.
                cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
                byte flags = data[offset + 8];
                cell.SetFirstRowAbsolute((flags & 128) == 0);
                cell.SetFirstColumnAbsolute((flags & 64) == 0);
                cell.CollapseToCell();
                return new ResultRecord(cell);
            }
            case 59:
            case 91:
            case 123:
            {
                CellRange area = new CellRange();
                area.SetExternSheet(context.GetExternSheet(context.GetWorkbook().GetExternSheets().GetEntry(this.index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                area.SetFirstRow((int)BitConverter.ToUInt16(data, offset + 5));
                area.SetLastRow((int)BitConverter.ToUInt16(data, offset + 7));
                area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
                area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
                // As in the cell case, each flag byte is the high byte of the column word before
                // it (offset + 10 and offset + 12), and a clear bit means absolute.
                byte flags = data[offset + 10];
                area.SetFirstRowAbsolute((flags & 128) == 0);
                area.SetFirstColumnAbsolute((flags & 64) == 0);
                flags = data[offset + 12];
                area.SetLastRowAbsolute((flags & 128) == 0);
                area.SetLastColumnAbsolute((flags & 64) == 0);
                return new ResultRecord(area);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                return new EmptyCell(AlignmentKind.RefError, context.GetWorkbook().GetExternSheets().GetEntry((int)BitConverter.ToUInt16(data, offset + 1)));
            default:
                return EmptyCell.Invalid;
        }
    }

    /// <summary>
    /// The cast follows the index sign: positive means the source was built as an ArrayReference,
    /// anything else as a NameReference.
    /// </summary>
    private byte[] GetFormulaBytes()
    {
        if (this.index > 0)
        {
            return ((ArrayReference)this.source).GetFormulaBytes();
        }

        return ((NameReference)this.source).GetFormulaBytes();
    }

    /// <summary>
    /// A name whose definition is neither cached nor decodable counts as mode 0.
    /// </summary>
    private int GetCacheMode(FormulaContext context, PrintScope scope)
    {
        Operand definition = this.GetDefinition(context);
        if (definition == null)
        {
            return 0;
        }

        return this.GetCacheMode(context, definition, scope);
    }

    /// <summary>
    /// Combines the modes of sub-operands by taking the maximum and stops as soon as mode 2
    /// appears, since nothing can raise it further.
    /// </summary>
    private int GetCacheMode(FormulaContext context, Operand value, PrintScope scope)
    {
        switch (value.GetValueKind())
        {
            case ValueKind3.Binary:
            {
                ArgumentSource operation = (ArgumentSource)value;
                Operand operand = operation.GetLeft();
                int mode = 0;
                if (operand != null)
                {
                    mode = Math.Max(this.GetCacheMode(context, operand, scope), mode);
                    if (mode == 2)
                    {
                        return mode;
                    }
                }

                operand = operation.GetRight();
                if (operand != null)
                {
                    mode = Math.Max(this.GetCacheMode(context, operand, scope), mode);
                }

                return mode;
            }
            case ValueKind3.Array:
            {
                // In array scope an array literal never forces re-evaluation; outside it, a
                // literal larger than one cell gives mode 1.
                if (scope == PrintScope.Array)
                {
                    return 0;
                }

                Operand[][] rows = ((RecordGrid)value).Rows();
                if (rows.Length > 1 || rows[0].Length > 1)
                {
                    return 1;
                }

                return 0;
            }
            case ValueKind3.Function:
            {
                int mode = 0;
                FunctionCall call = (FunctionCall)value;
                FunctionCode code = call.GetDefinition().GetCode();
                // These four function codes start at mode 1 whatever their arguments are.
                switch (code)
                {
                    case FunctionCode.Trend:
                    case FunctionCode.Growth:
                    case FunctionCode.Rand:
                    case FunctionCode.RandBetween:
                        mode = 1;
                        break;
                }

                OptionBase parameters = call.GetDefinition().GetParameters();
                Operand[] arguments = call.GetArguments();
                if (arguments == null || arguments.Length <= 0)
                {
                    return mode;
                }

                for (int i = 0; i < arguments.Length; i++)
                {
                    if (arguments[i] == null)
                    {
                        continue;
                    }

                    // An array scope passes down to every argument; otherwise each argument uses
                    // the scope its parameter declares.
                    PrintScope argumentScope = scope == PrintScope.Array ? scope : parameters.GetScope(i);
                    mode = Math.Max(this.GetCacheMode(context, arguments[i], argumentScope), mode);
                    if (mode == 2)
                    {
                        return mode;
                    }
                }

                return mode;
            }
            case ValueKind3.Name:
                // A nested name takes the mode of its own definition.
                return ((SheetReferenceNode)value).GetCacheMode(context, scope);
            case ValueKind3.Reference:
            {
                CellRange range = ((ResultRecord)value).Range();
                // Any non-absolute part of the range gives mode 2, so the name is never cached,
                // because the decoded range is not fixed for every place the name is used.
                if (!range.IsFirstRowAbsolute() || !range.IsFirstColumnAbsolute() || !range.IsLastRowAbsolute() || !range.IsLastColumnAbsolute())
                {
                    return 2;
                }

                if (scope == PrintScope.Array)
                {
                    return 0;
                }

                if (range.GetRowCount() > 1 || range.GetColumnCount() > 1)
                {
                    return 1;
                }

                return 0;
            }
        }

        return 0;
    }

    /// <summary>
    /// Writes the name as formula text, adding a book or sheet prefix for extern-based names and
    /// for sheet-scoped names.
    /// </summary>
    public override void AppendFormula(StringBuilder builder, FormulaContext context)
    {
        if (this.index > 0)
        {
            ArrayReference reference = (ArrayReference)this.source;
            RowKind kind = reference.GetBook().GetKind();
            // Local books get the sheet prefix only when a context exists, but the '!' is appended
            // either way; books of any other kind than Local or External get no prefix.
            if (kind == RowKind.Local)
            {
                if (context != null)
                {
                    CellPosition sheet = context.GetWorkbook().GetExternSheets().GetEntry(this.index - 1);
                    RefWriter.AppendSheetReference(context, sheet.BookIndex, sheet.FirstSheet, sheet.LastSheet, builder);
                }

                builder.Append('!');
            }
            else if (kind == RowKind.External)
            {
                if (context != null && context.UsesBookIndexes())
                {
                    builder.Append('[');
                    builder.Append(context.FormatSheetName(context.GetWorkbook().GetExternSheets().GetBookName(this.index - 1)));
                    builder.Append(']');
                }
                else
                {
                    string path;
                    string fileName;
                    reference.GetBook().GetPathParts(out path, out fileName);
                    builder.Append(path);
                    builder.Append(RecordTableEnumerator.GetText("", 17));
                    builder.Append(fileName);
                }

                builder.Append('!');
            }

            // The name is wrapped in single quotes only when a context is given and RefWriter
            // reports it as an external reference.
            if (context == null || !RefWriter.IsExternalReference(reference.GetName(), context))
            {
                builder.Append(reference.GetName());
                return;
            }

            builder.Append('\'').Append(reference.GetName()).Append('\'');
            return;
        }

        NameReference name = (NameReference)this.source;
        if (name.GetSheetScope() > 0)
        {
            int sheetIndex = name.GetSheetScope() - 1;
            if (context == null)
            {
                builder.Append(name.GetWorkbook().GetSheet(sheetIndex).GetName());
                builder.Append('!');
            }
            else if (this.index < 0 || context.SheetIndex != sheetIndex)
            {
                builder.Append(context.FormatSheetName(context.GetWorkbook().GetSheet(sheetIndex).GetName()));
                builder.Append('!');
            }
        }

        builder.Append(name.GetName());
    }

    /// <summary>
    /// Two nodes are the same reference only when they hold the very same source object; operands
    /// of any other kind never match.
    /// </summary>
    public override bool IsSameReference(Operand other)
    {
        if (other.GetValueKind() != ValueKind3.Name)
        {
            return false;
        }

        object otherSource = ((SheetReferenceNode)other).source;
        object thisSource = this.source;
        return otherSource == thisSource;
    }
}
