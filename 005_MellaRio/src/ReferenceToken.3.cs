/*
 * Represents a defined name inside a parsed formula. The target is either a local name held as a
 * CellFormatter or an external name held as a CellStyle, and the sign of index tells them apart.
 * Evaluate turns the name's token bytes into a value and caches it in the FormulaContext under the
 * target, with GetIntersectionMode deciding whether and what to cache. GetCachedValue adds a
 * second cache layer through the optional meta object and a cursor cell. ApplyIntersection and
 * BindSheetPlaceholder post-process computed values, CreateNameContext builds the context the
 * name's own formula runs in, and AppendTo writes the name back as formula text.
 */
using System;
using System.Text;

internal partial class ReferenceToken : ArrayValueBase
{
    public ReferenceToken(CellFormatter name, int position)
    {
        // A position of 0 or more is stored as -position-1, so position 0 gives -1 and position 4
        // gives -5, while a negative position leaves index at 0. This index is never positive,
        // which keeps IsIndexed false for a CellFormatter target.
        this.target = name;
        if (position > -1)
            this.index = -position - 1;
    }

    public ReferenceToken(CellStyle externalName, int position)
    {
        // Position 0 gives index 1. IsIndexed and the Tokens getter rely on this positive value to
        // cast target to CellStyle, and index-1 recovers the extern sheet entry used by
        // ParseReference and AppendTo.
        this.index = position + 1;
        this.target = externalName;
    }

    public bool IsIndexed
    {
        get { return this.index > 0; }
    }

    public override DataType Kind
    {
        get { return DataType.Name; }
    }

    public override object Inner
    {
        get { return this.target; }
    }

    public override ArgumentKind ResolveValue(FormulaContext context)
    {
        ArrayElement value;

        // Indexed names report a plain value without parsing; other names take the kind of their
        // cached or freshly parsed value.
        if (this.IsIndexed)
            return ArgumentKind.Value;
        else if ((value = this.LookupValue(context)) != null)
            return value.GetArgumentKind(context);
        else
            return ArgumentKind.Value;
    }

    public override byte Code
    {
        // Any nonzero index, from either constructor, selects 57; only a local name built with a
        // negative position yields 35.
        get { return this.index != 0 ? Convert.ToByte(57) : Convert.ToByte(35); }
    }

    public override FormatVisitor Meta
    {
        get { return this.meta; }
        set { this.meta = value; }
    }

    public override Cell3 Cursor
    {
        get { return this.cursor; }
    }

    public override bool SetCursor(Cell3 cursor)
    {
        this.cursor = cursor;
        return true;
    }

    public virtual ArrayElement GetCachedValue(FormulaContext context)
    {
        ArrayElement value;

        // meta works as a per-context cache in front of everything else, and a hit skips the
        // cursor and any evaluation.
        if (this.meta != null && this.meta.HasValue(context))
            return this.meta.GetValue();
        if (this.cursor != null)
        {
            if (this.cursor.IsDirty(context))
            {
                // The cursor is cleared while the cell is refilled so that Evaluate and
                // ApplyIntersection neither read from nor write back into that same cell; it is
                // restored right after.
                Cell3 saved = this.cursor;

                this.cursor = null;
                saved.SetValue(this.ApplyIntersection(this.Evaluate(context), context), context, true);
                this.cursor = saved;
            }
            value = this.cursor.GetValue(context);
        }
        else
        {
            // Without a cursor, the result is followed through its own GetCachedValue so a name
            // pointing at another name resolves fully; this is skipped when the result is this
            // object, which would otherwise call itself endlessly.
            value = this.ApplyIntersection(this.Evaluate(context), context);
            if (value != null && value != this)
                value = value.GetCachedValue(context);
        }
        // Whatever was found is stored, null included, so the next call in the same context hits
        // the meta check above.
        if (this.meta != null)
            this.meta.SetValue(context, value);
        return value;
    }

    public override ArrayElement Evaluate(FormulaContext context)
    {
        ArrayElement value;

        // A cursor that is not mid-evaluation already holds the value, so it is returned without
        // touching the context cache.
        if (this.cursor != null && !this.cursor.IsEvaluating(context))
            return this.cursor.GetValue(context);
        // A null lookup means the target is not cached, so ErrorConstants.Empty is the stored
        // marker for a cached null result.
        if ((value = context.GetValue(this.target)) != null)
        {
            if (value == ErrorConstants.Empty)
                value = null;
        }
        else if ((value = this.ParseReference(context, true)) == null)
        {
            // A failed parse is cached as NameError so later lookups of the same target stop
            // reparsing.
            value = ErrorConstants.NameError;
            context.SetValue(this.target, value);
        }
        else if (!context.IsEvaluating(this.target))
        {
            // This branch runs only when the target is not already being evaluated in this
            // context. A recursive name therefore gets the parsed value back uncached.
            value = this.BindSheetPlaceholder(value, context);
            // Mode 0 caches the fully evaluated value. Mode 1, which comes from a multi-cell array
            // or range or from certain functions, caches the parsed expression unevaluated. Mode 2
            // removes any entry because a relative reference depends on the evaluating position.
            switch (this.GetIntersectionMode(context, value, ArgumentKind.Value))
            {
                case 0:
                    value = this.BindSheetPlaceholder(this.ApplyIntersection(value, context), context);
                    if (value != null)
                        context.SetValue(this.target, value);
                    else
                        context.SetValue(this.target, ErrorConstants.Empty);
                    break;
                case 1:
                    context.SetValue(this.target, value);
                    break;
                case 2:
                    context.RemoveValue(this.target);
                    break;
            }
        }
        // While the cursor is being evaluated, the value is first offered to it through SetCursor.
        // If that fails or the value is null, the value is written into the cell with the cursor
        // temporarily cleared.
        if (this.cursor != null && this.cursor.IsEvaluating(context))
        {
            if (value != null)
                value = this.ApplyIntersection(value, context);
            if (value == null || !value.SetCursor(this.cursor))
            {
                Cell3 saved = this.cursor;

                this.cursor = null;
                saved.SetValue(value, context, true);
                this.cursor = saved;
            }
        }
        return value;
    }

    /// <summary>
    /// Evaluates a value of the name's formula in the name's own context.
    /// </summary>
    private ArrayElement ApplyIntersection(ArrayElement value, FormulaContext context)
    {
        // With a cursor, evaluation goes through the cell: the value is written in the name
        // context, passing false where the other callers pass true, and read back from the cell.
        if (this.cursor != null)
        {
            context = this.CreateNameContext(context);

            Cell3 saved = this.cursor;

            this.cursor = null;
            saved.SetValue(value, context, false);
            this.cursor = saved;
            return saved.GetValue(context);
        }
        if (value == null)
        {
            return null;
        }
        // Operators and functions run in the name's context so their operand classes and owner
        // follow the name; other values, such as references or constants, evaluate in the caller's
        // context.
        switch (value.Kind)
        {
            case DataType.Operator:
            case DataType.Function:
                context = this.CreateNameContext(context);
                break;
        }
        value = value.Evaluate(context);
        return this.BindSheetPlaceholder(value, context);
    }

    /// <summary>
    /// Binds a reference to the sheet placeholder to the sheet that owns the name.
    /// </summary>
    private ArrayElement BindSheetPlaceholder(ArrayElement value, FormulaContext context)
    {
        // Only local names are rebound. GetSheetIndex is one-based with 0 meaning no sheet, so a
        // sheet index of 3 rebinds to sheet 2.
        if (value != null && value.Kind == DataType.Reference && !this.IsIndexed)
        {
            CellFormatter name = (CellFormatter)this.target;

            if (0 < name.GetSheetIndex())
            {
                CellRange range = ((ReferenceToken2)value).Context;
                CellPosition position = range.GetSheetPosition();

                // The rewrite happens only when both sheet fields equal 0xfffe and the referenced
                // book is of kind SameSheet.
                if (position != null && position.FirstSheet == 0xfffe && position.LastSheet == 0xfffe
                    && context.GetWorkbook().GetExternBooks().GetBook((int)position.BookIndex).GetKind() == CellKind.SameSheet)
                {
                    int sheet = name.GetSheetIndex() - 1;

                    // A new CellRange and a new ReferenceToken2 are returned rather than changing
                    // the incoming value in place.
                    range = new CellRange(range);
                    range.SetSheetPosition(context.CreateSheetPosition(context.GetBookIndex(), sheet, sheet));
                    value = new ReferenceToken2(range);
                }
            }
        }
        return value;
    }

    private FormulaContext CreateNameContext(FormulaContext context)
    {
        FormulaContext nameContext = new FormulaContext(context);

        // The cursor adjusts the new context first, so the fixed class, owner and flag values
        // below override anything it set for those fields.
        if (this.cursor != null)
            this.cursor.PrepareContext(nameContext);
        nameContext.ReturnClass = Convert.ToByte(2);
        nameContext.OperandClass = Convert.ToByte(2);
        nameContext.Owner = this.target;
        nameContext.Flags = ExpressionFlags.Name;
        return nameContext;
    }

    private ArrayElement LookupValue(FormulaContext context)
    {
        ArrayElement value;

        // Unlike ParseReference, a cache miss here parses the raw tokens in the caller's context
        // with option false, and the result is not stored in the cache.
        if ((value = context.GetValue(this.target)) == null)
            value = new TokenParser(context).Parse(this.Tokens, 0, -1, false);
        return value;
    }

    public override FormulaResult GetResult(FormulaContext context, ArgumentKind kind)
    {
        ArrayElement value;

        context = this.CreateNameContext(context);
        value = this.BindSheetPlaceholder(this.Evaluate(context), context);
        // A null evaluation becomes a FormulaErrorResult built from that null.
        if (value == null)
            return new FormulaErrorResult(value);
        else
            return value.GetResult(context, kind);
    }

    public override ArrayElement GetElement(int row, int column, FormulaContext context)
    {
        ArrayElement value;

        // Evaluates in the caller's context and indexes into the result; a null evaluation yields
        // null rather than an error.
        if ((value = this.Evaluate(context)) == null)
            return null;
        else
            return value.GetElement(row, column, context);
    }

    private ArrayElement ParseReference(FormulaContext context, bool option)
    {
        byte[] tokens = this.Tokens;

        // Missing tokens count as an unknown name.
        if (tokens == null)
            return ErrorConstants.NameError;
        // Local names hand their tokens to TokenParser in the name context; only indexed names are
        // decoded by hand below.
        if (!this.IsIndexed)
            return new TokenParser(this.CreateNameContext(context)).Parse(this.Tokens, 0, -1, option);

        // The token byte follows a two- or four-byte header depending on HasShortTokens; with long
        // tokens it is tokens[4].
        int offset = context.HasShortTokens() ? 2 : 4;

        switch (tokens[offset])
        {
            // For an error token, the following byte selects the error.
            case 0x1c:
                return Evaluator.CreateError(tokens[offset + 1]);
            case 0x3a:
            case 0x5a:
            case 0x7a:
                {
                    CellRange range;

                    range = new CellRange();
                    // The book comes from extern sheet entry index-1, and the first and last sheet
                    // are the two little-endian ushorts after the token byte.
                    range.SetSheetPosition(context.CreateSheetPosition((int)context.GetWorkbook().GetExternSheets().GetEntry(this.index - 1).BookIndex, (int)System.BitConverter.ToUInt16(tokens, offset + 1), (int)System.BitConverter.ToUInt16(tokens, offset + 3)));
                    range.SetFirstRow((int)System.BitConverter.ToUInt16(tokens, offset + 5));
                    // The top two bits of the column ushort are flags, so masking with 0x3fff
                    // leaves the column number; those bits are then read from tokens[offset+8],
                    // the ushort's high byte.
                    range.SetFirstColumn(System.BitConverter.ToUInt16(tokens, offset + 7) & 0x3fff);

                    byte flags = tokens[offset + 8];

                    // A clear bit means absolute: 0x80 set makes the row relative and 0x40 set
                    // makes the column relative.
                    range.SetFirstRowAbsolute((flags & 0x80) == 0);
                    range.SetFirstColumnAbsolute((flags & 0x40) == 0);
                    range.SetSingleCell();
                    return new ReferenceToken2(range);
                }
            case 0x3b:
            case 0x5b:
            case 0x7b:
                {
                    CellRange range;

                    range = new CellRange();
                    range.SetSheetPosition(context.CreateSheetPosition((int)context.GetWorkbook().GetExternSheets().GetEntry(this.index - 1).BookIndex, (int)System.BitConverter.ToUInt16(tokens, offset + 1), (int)System.BitConverter.ToUInt16(tokens, offset + 3)));
                    // For an area, rows sit at offset+5 and +7 and columns at +9 and +11, with
                    // flags in each column's high byte at offset+10 and offset+12.
                    range.SetFirstRow((int)System.BitConverter.ToUInt16(tokens, offset + 5));
                    range.SetLastRow((int)System.BitConverter.ToUInt16(tokens, offset + 7));
                    range.SetFirstColumn(System.BitConverter.ToUInt16(tokens, offset + 9) & 0x3fff);
                    range.SetLastColumn(System.BitConverter.ToUInt16(tokens, offset + 11) & 0x3fff);

                    byte flags = tokens[offset + 10];

                    range.SetFirstRowAbsolute((flags & 0x80) == 0);
                    range.SetFirstColumnAbsolute((flags & 0x40) == 0);
                    flags = tokens[offset + 12];
                    range.SetLastRowAbsolute((flags & 0x80) == 0);
                    range.SetLastColumnAbsolute((flags & 0x40) == 0);
                    return new ReferenceToken2(range);
                }
            case 0x3c:
            case 0x3d:
            case 0x5c:
            case 0x5d:
            case 0x7c:
            case 0x7d:
                // These token bytes yield an InvalidReference error tied to the extern sheet entry
                // numbered by the ushort after the token byte.
                return new ErrorConstants(ParseError.InvalidReference, context.GetWorkbook().GetExternSheets().GetEntry((int)System.BitConverter.ToUInt16(tokens, offset + 1)));
        }
        // Any other token byte is treated as an unknown name.
        return ErrorConstants.NameError;
    }

    private byte[] Tokens
    {
        get
        {
            // The sign of index decides the cast, so it must match the constructor that set
            // target.
            if (this.index > 0)
                return ((CellStyle)this.target).GetTokens();
            else
                return ((CellFormatter)this.target).GetTokens();
        }
    }

    private int GetIntersectionMode(FormulaContext context, ArgumentKind kind)
    {
        ArrayElement value;

        // Resolves the name through LookupValue, and a name with no value counts as mode 0.
        if ((value = this.LookupValue(context)) == null)
            return 0;
        else
            return this.GetIntersectionMode(context, value, kind);
    }

    private int GetIntersectionMode(FormulaContext context, ArrayElement value, ArgumentKind kind)
    {
        // Returns the maximum mode over the expression tree, 0, 1 or 2, and stops early at 2
        // because nothing can exceed it.
        switch (value.Kind)
        {
            case DataType.Operator:
                {
                    BiffRecordBase3 operation = (BiffRecordBase3)value;
                    ArrayElement operand;
                    int mode = 0;

                    if ((operand = operation.GetLeft()) != null)
                    {
                        mode = Math.Max(this.GetIntersectionMode(context, operand, kind), mode);
                        if (mode == 2)
                            return mode;
                    }
                    if ((operand = operation.GetRight()) != null)
                        mode = Math.Max(this.GetIntersectionMode(context, operand, kind), mode);
                    return mode;
                }
            case DataType.Array:
                {
                    // Where a reference is expected, an array never raises the mode; otherwise
                    // anything beyond one element, such as a 1x2 array, gives 1.
                    if (kind == ArgumentKind.Reference)
                        return 0;

                    ArrayElement[][] rows = ((JaggedArrayValue)value).Rows;

                    return rows.Length > 1 || rows[0].Length > 1 ? 1 : 0;
                }
            case DataType.Function:
                {
                    FormulaBuilder function = (FormulaBuilder)value;
                    int mode = 0;

                    switch (function.GetFunction().GetCode())
                    {
                        // These function codes force at least mode 1 whatever their arguments are.
                        case TokenCode2.Trend:
                        case TokenCode2.Growth:
                        case TokenCode2.Rand:
                        case TokenCode2.ArrayFunction:
                            mode = 1;
                            break;
                    }

                    TokenPosition parameters = function.GetFunction().GetParameters();
                    ArrayElement[] arguments;

                    if ((arguments = function.GetArguments()) == null)
                        return mode;
                    for (int n = 0; n < arguments.Length; n++)
                    {
                        if (arguments[n] == null)
                            continue;
                        // Once Reference is being checked it passes down to every argument;
                        // otherwise each argument uses its declared parameter kind, so a range
                        // given where a reference is expected does not raise the mode.
                        mode = Math.Max(this.GetIntersectionMode(context, arguments[n], kind == ArgumentKind.Reference ? ArgumentKind.Reference : parameters.GetParameterKind(n)), mode);
                        if (mode == 2)
                            break;
                    }
                    return mode;
                }
            case DataType.Name:
                return ((ReferenceToken)value).GetIntersectionMode(context, kind);
            case DataType.Reference:
                {
                    CellRange range = ((ReferenceToken2)value).Context;

                    // Any relative part gives 2, even for a single cell. An all-absolute range
                    // spanning two by two cells in value position gives 1, and a single absolute
                    // cell gives 0.
                    if (!range.IsFirstRowAbsolute() || !range.IsFirstColumnAbsolute() || !range.IsLastRowAbsolute() || !range.IsLastColumnAbsolute())
                        return 2;
                    if (kind == ArgumentKind.Reference)
                        return 0;
                    return range.GetRowCount() > 1 || range.GetColumnCount() > 1 ? 1 : 0;
                }
        }
        return 0;
    }

    public override void AppendTo(StringBuilder builder, FormulaContext context)
    {
        // External names get a prefix that depends on the book kind, and book kinds other than
        // Internal and External get no prefix.
        if (this.index > 0)
        {
            CellStyle name = (CellStyle)this.target;
            CellKind kind = name.GetBook().GetKind();

            if (kind == CellKind.Internal)
            {
                if (context != null)
                {
                    // Internal books write the sheet range taken from extern sheet entry index-1.
                    CellPosition position = context.GetWorkbook().GetExternSheets().GetEntry(this.index - 1);

                    RefFormatter.AppendSheets(context, (int)position.BookIndex, (int)position.FirstSheet, (int)position.LastSheet, builder);
                }
                builder.Append('!');
            }
            else if (kind == CellKind.External)
            {
                // The bracketed book name is used only when the context allows book indexes;
                // otherwise, including when there is no context, the path and book name are joined
                // by the book separator.
                if (context != null && context.UsesBookIndex())
                {
                    builder
                      .Append('[')
                      .Append(context.FormatName(context.GetWorkbook().GetExternSheets().GetBookName(this.index - 1)))
                      .Append(']');
                }
                else
                {
                    string path, book;

                    name.GetBook().GetNameParts(out path, out book);
                    builder
                      .Append(path)
                      .Append(FormulaStrings.BookSeparator)
                      .Append(book);
                }
                builder.Append('!');
            }

            if (context != null && RefFormatter.NeedsQuotes(name.GetName(), context))
                builder.Append('\'').Append(name.GetName()).Append('\'');
            else
                builder.Append(name.GetName());
        }
        else
        {
            CellFormatter name = (CellFormatter)this.target;

            // Only sheet-scoped local names get a sheet prefix, and with no context the raw sheet
            // name is written unformatted.
            if (name.GetSheetIndex() > 0)
            {
                int sheet = name.GetSheetIndex() - 1;

                if (context == null)
                {
                    builder
                      .Append(name.GetWorkbook().GetSheet(sheet).GetName())
                      .Append('!');
                }
                else if (this.index < 0 || context.SheetIndex != sheet)
                {
                    // With a context, the prefix is written when index is negative or the context
                    // is on another sheet, so a name built with index 0 and used on its own sheet
                    // prints bare.
                    builder
                      .Append(context.FormatName(context.GetWorkbook().GetSheet(sheet).GetName()))
                      .Append('!');
                }
            }
            // Local names are written without quotes.
            builder.Append(name.GetName());
        }
    }

    public override bool EqualsToken(ArrayElement value)
    {
        ReferenceToken other;

        if (value.Kind == DataType.Name)
        {
            other = (ReferenceToken)value;

            // Only tokens sharing the same target object are equal; index is not compared, so the
            // same name built with different positions still matches.
            return this.target == other.target;
        }
        else
            return false;
    }
}
