/*
 * Represents a formula reference to a name, either a workbook-defined name or a name from an
 * external link, and produces the token that the name stands for. Lookup finds the name's parsed
 * definition in a fixed order: first the attached ChartAxisSet cache, then the context's per-owner
 * cache, and otherwise by parsing the stored formula bytes. Resolve, CreateExpression and
 * ResolveRelative are all built on Lookup. Contexts made by CreateContext mark nested work as
 * name-scoped, and GetResultShape walks the parsed token tree to decide what may be stored in the
 * context cache. The sign of externSheetIndex decides which owner type is cast and how the name is
 * sheet-qualified when written as text.
 */
using System;
using System.Text;

internal class SheetReferenceToken : Criterion
{
    private object owner;
    /// <summary>
    /// Encodes the kind of owner. A positive value is an external name's index plus one. A negative
    /// value is a defined name built with a sheet index, stored as -sheetIndex-1. Zero means a
    /// defined name built with a sheet index below zero.
    /// </summary>
    private int externSheetIndex;
    /// <summary>
    /// Optional per-sheet holder. Resolve returns its stored value when it is valid for the
    /// context, and writes every result it computes back into it.
    /// </summary>
    private CalcOptions sheet;
    /// <summary>
    /// Cache attached through TrySetOperand. Several methods set it to null for a moment and then
    /// restore it.
    /// </summary>
    private ChartAxisSet cache;

    /// <summary>
    /// A sheetIndex of 2 is stored as -3. A sheetIndex of -1 leaves the field at 0, so GetTokenCode
    /// returns 35.
    /// </summary>
    public SheetReferenceToken(DefinedName name, int sheetIndex)
    {
        owner = name;
        if (sheetIndex > -1)
        {
            externSheetIndex = -sheetIndex - 1;
        }
    }

    /// <summary>
    /// Adding one keeps zero and the negative values free for defined names, so an index of 0 is
    /// stored as 1.
    /// </summary>
    public SheetReferenceToken(ExternalName name, int index)
    {
        externSheetIndex = index + 1;
        owner = name;
    }

    public bool HasExternSheet()
    {
        return externSheetIndex > 0;
    }

    public override ValueKind GetValueKind()
    {
        return ValueKind.Name;
    }

    public override object GetOwner()
    {
        return owner;
    }

    public override DataKind Evaluate(ArrayStorage context)
    {
        // External names always report Scalar. Defined names defer to their cached or freshly
        // parsed token.
        if (HasExternSheet())
        {
            return DataKind.Scalar;
        }
        FormulaToken value = GetCachedOrParse(context);
        if (value == null)
        {
            return DataKind.Scalar;
        }
        return value.Evaluate(context);
    }

    public override byte GetTokenCode()
    {
        // Returns 35 only when externSheetIndex is zero. External names and sheet-indexed defined
        // names both get 57.
        if (externSheetIndex == 0)
        {
            return 35;
        }
        return 57;
    }

    public override CalcOptions GetSheet()
    {
        return sheet;
    }

    public override void SetSheet(CalcOptions value)
    {
        sheet = value;
    }

    public override ChartAxisSet GetCache()
    {
        return cache;
    }

    public override bool TrySetOperand(ChartAxisSet value)
    {
        cache = value;
        return true;
    }

    /// <summary>
    /// Checks in order: a valid sheet value, then the attached cache (refreshed if it needs an
    /// update), then a fresh lookup. A fresh lookup result is resolved once more, unless it is this
    /// token itself, which would recurse without end.
    /// </summary>
    public virtual FormulaToken Resolve(ArrayStorage context)
    {
        FormulaToken value = null;
        if (sheet != null && sheet.IsValid(context))
        {
            return sheet.GetValue();
        }
        if (cache != null)
        {
            if (cache.NeedsUpdate(context))
            {
                ChartAxisSet saved = cache;
                // While SetValue runs, the cache is null, so any call back into this token through
                // ResolveOperand or CreateContext takes the uncached path. The cache is restored
                // afterwards.
                cache = null;
                saved.SetValue(ResolveOperand(Lookup(context), context), context, true);
                cache = saved;
            }
            value = cache.GetValue(context);
        }
        else
        {
            value = ResolveOperand(Lookup(context), context);
            if (value != null && !ReferenceEquals(value, this))
            {
                value = value.Resolve(context);
            }
        }
        if (sheet != null)
        {
            sheet.SetValue(context, value);
        }
        return value;
    }

    /// <summary>
    /// Unless a fresh cache entry answers first, the definition comes from the context cache keyed
    /// by owner, or is parsed and then stored according to GetResultShape. A stale attached cache
    /// is refreshed before returning.
    /// </summary>
    public override FormulaToken Lookup(ArrayStorage context)
    {
        FormulaToken value = null;
        if (cache != null && !cache.IsStale(context))
        {
            return cache.GetValue(context);
        }
        value = context.GetCachedValue(owner);
        if (value == null)
        {
            value = ParseDefinition(context, true);
            if (value == null)
            {
                // A failed parse is cached as Error, so later lookups of the same owner do not
                // parse again.
                value = EmptyValue.Error;
                context.SetCachedValue(owner, value);
            }
            else if (!context.SkipsCaching(owner))
            {
                value = BindToLocalSheet(value, context);
                // Shape 0 resolves the definition now and caches the resolved token. Shape 1
                // caches the parsed token unresolved. Shape 2 (a relative reference somewhere in
                // the tree) removes any cached entry, because the result depends on where it is
                // used.
                switch (GetResultShape(context, value, DataKind.Scalar))
                {
                    case 0:
                        value = BindToLocalSheet(ResolveOperand(value, context), context);
                        if (value != null)
                        {
                            context.SetCachedValue(owner, value);
                        }
                        else
                        {
                            // Caches None as a marker for a null result. A later lookup turns the
                            // marker back into null below.
                            context.SetCachedValue(owner, (FormulaToken)EmptyValue.None);
                        }
                        break;
                    case 1:
                        context.SetCachedValue(owner, value);
                        break;
                    case 2:
                        context.RemoveCachedValue(owner);
                        break;
                }
            }
        }
        else if (ReferenceEquals(value, EmptyValue.None))
        {
            value = null;
        }
        // A stale cache gets the resolved value. If the value is null, or refuses the cache
        // through TrySetOperand, it is stored into the cache directly with the cache detached.
        if (cache != null && cache.IsStale(context))
        {
            if (value != null)
            {
                value = ResolveOperand(value, context);
            }
            if (value == null || !value.TrySetOperand(cache))
            {
                ChartAxisSet saved = cache;
                cache = null;
                saved.SetValue(value, context, true);
                cache = saved;
            }
        }
        return value;
    }

    /// <summary>
    /// With a cache, the value goes through the cache in a name-scoped context and the cache's
    /// output is returned. Without one, operators and functions get a name-scoped context, while
    /// other kinds look themselves up in the caller's context.
    /// </summary>
    private FormulaToken ResolveOperand(FormulaToken value, ArrayStorage context)
    {
        if (cache != null)
        {
            context = CreateContext(context);
            ChartAxisSet saved = cache;
            cache = null;
            saved.SetValue(value, context, false);
            cache = saved;
            return saved.GetValue(context);
        }
        if (value == null)
        {
            return null;
        }
        switch (value.GetValueKind())
        {
            case ValueKind.Operator:
            case ValueKind.Function:
                context = CreateContext(context);
                break;
        }
        value = value.Lookup(context);
        return BindToLocalSheet(value, context);
    }

    /// <summary>
    /// Rebinds a reference to the sheet that owns the name. This applies only to a defined name
    /// with a positive sheet index whose reference has 65534 as both first and last sheet, in a
    /// book whose sheet type is Local. Every other value is returned unchanged.
    /// </summary>
    private FormulaToken BindToLocalSheet(FormulaToken value, ArrayStorage context)
    {
        if (value == null || value.GetValueKind() != ValueKind.Reference || HasExternSheet())
        {
            return value;
        }
        DefinedName name = (DefinedName)owner;
        if (name.GetSheetIndex() <= 0)
        {
            return value;
        }
        AreaRange range = ((CellReferenceToken)value).Anchor();
        ArrayIndex sheets = range.GetSheets();
        if (sheets == null || sheets.FirstSheet != 65534 || sheets.LastSheet != 65534)
        {
            return value;
        }
        if (context.GetWorkbook().GetBooks().Get((int)sheets.Book).GetSheetType() != SheetType.Local)
        {
            return value;
        }
        // Works on a copy, so the anchor of the parsed token is left untouched.
        range = new AreaRange(range);
        // GetSheetIndex is treated as one-based here, so a value of 3 binds the range to sheet 2
        // of the local book.
        int sheetIndex = name.GetSheetIndex() - 1;
        range.SetSheets(context.GetSheetRange(context.GetLocalBook(), sheetIndex, sheetIndex));
        return new CellReferenceToken(range);
    }

    /// <summary>
    /// The four assignments after ApplyTo take precedence over anything ApplyTo set on the same
    /// members.
    /// </summary>
    private ArrayStorage CreateContext(ArrayStorage context)
    {
        ArrayStorage result = new ArrayStorage(context);
        if (cache != null)
        {
            cache.ApplyTo(result);
        }
        result.ReferenceMode = 2;
        result.ArrayMode = 2;
        result.CurrentName = owner;
        result.Scope = EvaluationScope.Name;
        return result;
    }

    /// <summary>
    /// Prefers the context cache. Otherwise it parses in the caller's context without deferral and
    /// does not store the result.
    /// </summary>
    private FormulaToken GetCachedOrParse(ArrayStorage context)
    {
        FormulaToken value = context.GetCachedValue(owner);
        if (value != null)
        {
            return value;
        }
        return new FormulaParser(context).Parse(GetFormulaData(), 0, -1, false);
    }

    public override Expression CreateExpression(ArrayStorage context, DataKind kind)
    {
        // The lookup and the building of the expression both run in a name-scoped context, and a
        // null definition becomes a reference expression holding null.
        context = CreateContext(context);
        FormulaToken value = BindToLocalSheet(Lookup(context), context);
        if (value == null)
        {
            return new ExpressionReference((FormulaToken)null);
        }
        return value.CreateExpression(context, kind);
    }

    public override FormulaToken ResolveRelative(int row, int column, ArrayStorage context)
    {
        // Relative resolution is delegated to the definition, and a null definition gives null.
        FormulaToken value = Lookup(context);
        if (value == null)
        {
            return null;
        }
        return value.ResolveRelative(row, column, context);
    }

    /// <summary>
    /// Defined names are parsed in full in a name-scoped context. External names decode only one
    /// leading token, which starts at offset 2 in compact format and at offset 4 otherwise.
    /// </summary>
    private FormulaToken ParseDefinition(ArrayStorage context, bool deferred)
    {
        byte[] data = GetFormulaData();
        if (data == null)
        {
            return EmptyValue.Error;
        }
        if (!HasExternSheet())
        {
            return new FormulaParser(CreateContext(context)).Parse(data, 0, -1, deferred);
        }
        int offset = context.IsCompactFormat() ? 2 : 4;
        byte code = data[offset];
        switch (code)
        {
            // Reads the error code from the byte right after the token code.
            case 28:
                return ElementReader.ReadError(data[offset + 1]);
            case 58:
            case 90:
            case 122:
                {
                    AreaRange range = new AreaRange();
                    // Subtracting one undoes the +1 applied by the constructor for external names.
                    ArrayIndex entry = context.GetWorkbook().GetExternSheets().GetEntry(externSheetIndex - 1);
                    // Two-byte fields follow the token code: first sheet at +1, last sheet at +3,
                    // row at +5 and column at +7. The mask keeps the column's low 14 bits.
                    range.SetSheets(context.GetSheetRange((int)entry.Book, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                    range.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                    range.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
                    // This byte is the high byte of the column field. Its bits 0x80 and 0x40 are
                    // bits 15 and 14, which the mask drops, and a clear bit means absolute.
                    byte flags = data[offset + 8];
                    range.SetFirstRowAbsolute((flags & 128) == 0);
                    range.SetFirstColumnAbsolute((flags & 64) == 0);
                    range.CollapseToCell();
                    return new CellReferenceToken(range);
                }
            case 59:
            case 91:
            case 123:
                {
                    AreaRange range = new AreaRange();
                    ArrayIndex entry = context.GetWorkbook().GetExternSheets().GetEntry(externSheetIndex - 1);
                    // The area layout adds last row at +7, and first column at +9 and last column
                    // at +11. Each column is masked to 14 bits.
                    range.SetSheets(context.GetSheetRange((int)entry.Book, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                    range.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                    range.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
                    range.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
                    range.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
                    // The flag bytes at +10 and +12 are the high bytes of the first and last
                    // column fields.
                    byte flags = data[offset + 10];
                    range.SetFirstRowAbsolute((flags & 128) == 0);
                    range.SetFirstColumnAbsolute((flags & 64) == 0);
                    flags = data[offset + 12];
                    range.SetLastRowAbsolute((flags & 128) == 0);
                    range.SetLastColumnAbsolute((flags & 64) == 0);
                    return new CellReferenceToken(range);
                }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // Codes 60, 61, 92, 93, 124 and 125 give a reference error carrying the extern
                // sheet entry read from +1.
                return new EmptyValue(ErrorKind.Reference, context.GetWorkbook().GetExternSheets().GetEntry(BitConverter.ToUInt16(data, offset + 1)));
            default:
                // Any other leading token code gives the generic Error value.
                return EmptyValue.Error;
        }
    }

    private byte[] GetFormulaData()
    {
        // Only positive indices mean an external owner. Zero and negative values both cast to
        // DefinedName.
        if (externSheetIndex > 0)
        {
            return ((ExternalName)owner).GetFormulaData();
        }
        return ((DefinedName)owner).GetFormulaData();
    }

    /// <summary>
    /// Used for nested names: a definition that is neither cached nor parseable counts as shape 0.
    /// </summary>
    private int GetResultShape(ArrayStorage context, DataKind kind)
    {
        FormulaToken value = GetCachedOrParse(context);
        if (value == null)
        {
            return 0;
        }
        return GetResultShape(context, value, kind);
    }

    /// <summary>
    /// Ranks a token tree as 0, 1 or 2 and keeps the highest rank with Math.Max, stopping early at
    /// 2. Under Scalar, $A$1 gives 0, $A$1:$B$2 gives 1 because it has two columns, and A1 gives 2
    /// because it is relative.
    /// </summary>
    private int GetResultShape(ArrayStorage context, FormulaToken token, DataKind kind)
    {
        switch (token.GetValueKind())
        {
            case ValueKind.Operator:
                {
                    Source source = (Source)token;
                    int shape = 0;
                    FormulaToken operand = source.GetLeft();
                    if (operand != null)
                    {
                        shape = Math.Max(GetResultShape(context, operand, kind), shape);
                        if (shape == 2)
                        {
                            return shape;
                        }
                    }
                    operand = source.GetRight();
                    if (operand != null)
                    {
                        shape = Math.Max(GetResultShape(context, operand, kind), shape);
                    }
                    return shape;
                }
            case ValueKind.Array:
                {
                    // Under Array kind, arrays and absolute references count as 0 whatever their
                    // size.
                    if (kind == DataKind.Array)
                    {
                        return 0;
                    }
                    FormulaToken[][] cells = ((CellMatrix)token).Cells();
                    if (cells.Length > 1)
                    {
                        return 1;
                    }
                    return cells[0].Length <= 1 ? 0 : 1;
                }
            case ValueKind.Function:
                {
                    int shape = 0;
                    Formula2 function = (Formula2)token;
                    switch (function.GetFunction().GetKind())
                    {
                        // These four function kinds give at least 1, even before their arguments
                        // are checked.
                        case TokenKind.Trend:
                        case TokenKind.Growth:
                        case TokenKind.Rand:
                        case TokenKind.ArrayResult:
                            shape = 1;
                            break;
                    }
                    Bounds parameterKinds = function.GetFunction().GetParameterKinds();
                    FormulaToken[] arguments = function.GetArguments();
                    if (arguments == null || arguments.Length <= 0)
                    {
                        return shape;
                    }
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        if (arguments[i] == null)
                        {
                            continue;
                        }
                        // An Array kind passes down unchanged. Otherwise each argument is checked
                        // with its own declared parameter kind.
                        DataKind argumentKind = kind == DataKind.Array ? kind : parameterKinds.GetParameterKind(i);
                        shape = Math.Max(GetResultShape(context, arguments[i], argumentKind), shape);
                        if (shape == 2)
                        {
                            return shape;
                        }
                    }
                    return shape;
                }
            case ValueKind.Name:
                // A nested name is ranked from that name's own definition.
                return ((SheetReferenceToken)token).GetResultShape(context, kind);
            case ValueKind.Reference:
                {
                    AreaRange range = ((CellReferenceToken)token).Anchor();
                    // Any relative corner makes the result depend on position, so the reference
                    // counts as 2 even under Array kind.
                    if (!range.IsFirstRowAbsolute() || !range.IsLastRowAbsolute() || !range.IsLastColumnAbsolute() || !range.IsFirstColumnAbsolute())
                    {
                        return 2;
                    }
                    if (kind == DataKind.Array)
                    {
                        return 0;
                    }
                    if (range.ColumnCount() > 1)
                    {
                        return 1;
                    }
                    return range.RowCount() <= 1 ? 0 : 1;
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// External names get a prefix chosen by book type, Internal or External, and are quoted when
    /// needed. Defined names with a positive sheet index are prefixed with that sheet's name.
    /// </summary>
    public override void AppendReference(StringBuilder builder, ArrayStorage context)
    {
        if (externSheetIndex > 0)
        {
            ExternalName name = (ExternalName)owner;
            SheetType type = name.GetBook().GetSheetType();
            if (type == SheetType.Internal)
            {
                // Without a context, an internal external name writes only the '!' before the
                // name.
                if (context != null)
                {
                    ArrayIndex entry = context.GetWorkbook().GetExternSheets().GetEntry(externSheetIndex - 1);
                    FormulaWriter.AppendSheetRange(context, (int)entry.Book, (int)entry.FirstSheet, (int)entry.LastSheet, builder);
                }
                builder.Append('!');
            }
            else if (type == SheetType.External)
            {
                if (context != null && context.IncludesBookName())
                {
                    builder.Append('[');
                    builder.Append(context.QuoteName(context.GetWorkbook().GetExternSheets().GetBookName(externSheetIndex - 1)));
                    builder.Append(']');
                }
                else
                {
                    string bookPart;
                    string sheetPart;
                    name.GetBook().GetNameParts(out bookPart, out sheetPart);
                    builder.Append(bookPart);
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6));
                    builder.Append(sheetPart);
                }
                builder.Append('!');
            }
            if (context != null && FormulaWriter.NeedsQuotes(name.GetName(), context))
            {
                builder.Append('\'').Append(name.GetName()).Append('\'');
                return;
            }
            builder.Append(name.GetName());
            return;
        }
        DefinedName definedName = (DefinedName)owner;
        if (definedName.GetSheetIndex() > 0)
        {
            int sheetIndex = definedName.GetSheetIndex() - 1;
            // Without a context, the sheet name is written raw and unquoted. With a context, it is
            // written quoted, and only when the name was built with a sheet index or the current
            // sheet differs.
            if (context == null)
            {
                builder.Append(definedName.GetWorkbook().GetSheet(sheetIndex).GetName());
                builder.Append('!');
            }
            else if (externSheetIndex < 0 || context.CurrentSheetIndex != sheetIndex)
            {
                builder.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheetIndex).GetName()));
                builder.Append('!');
            }
        }
        builder.Append(definedName.GetName());
    }

    public override bool IsSameAs(FormulaToken other)
    {
        // Any other token of kind Name is cast to this type, and equality means the very same
        // owner object.
        if (other.GetValueKind() != ValueKind.Name)
        {
            return false;
        }
        SheetReferenceToken reference = (SheetReferenceToken)other;
        return owner == reference.owner;
    }
}
