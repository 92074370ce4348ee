/*
 * Represents a named formula operand that either points at a workbook-level name definition or at
 * an external defined name, and evaluates it by parsing its stored token bytes. Evaluate parses
 * through FormulaParser3 or the inline external-token decoder in Parse, caches the result in the
 * EvalContext keyed by the source object, and uses GetArrayDimension to decide whether to cache
 * the evaluated value, the parsed expression, or nothing. When a Cell3 sequence is attached,
 * results are written to it through SaveRecord and read back with CreateDefault, and an optional
 * CancelToken memoises GetValue results. AppendReference renders the name back to formula text,
 * adding a sheet or book prefix where needed.
 */
using System;
using System.Text;

/// <summary>
/// Works on two kinds of source, chosen by constructor and recorded in the sign of nameIndex, and
/// most members branch on that sign before casting source.
/// </summary>
internal class ExternalNameToken : Element3
{
    /// <summary>
    /// Either an AreaReference or a DefinedName; it is also the key for the context's value cache
    /// and for IsCalculating, so two tokens sharing a source share cached results.
    /// </summary>
    private object source;
    /// <summary>
    /// Positive for a DefinedName (index + 1), negative for an AreaReference built with an index of
    /// zero or more, and zero for an AreaReference built with a negative index.
    /// </summary>
    private int nameIndex;
    /// <summary>
    /// Optional per-context result memo used only by GetValue.
    /// </summary>
    private CancelToken token;
    private Cell3 cell;

    /// <summary>
    /// Maps the index to a negative value so IsExternalName stays false, for example index 0 gives
    /// -1 and index 4 gives -5; a negative index leaves nameIndex at zero.
    /// </summary>
    public ExternalNameToken(AreaReference reference, int index)
    {
        source = reference;
        if (index > -1)
        {
            nameIndex = -index - 1;
        }
    }

    /// <summary>
    /// Adds one so that index 0 still yields a positive marker of 1; later lookups subtract it
    /// again with nameIndex - 1.
    /// </summary>
    public ExternalNameToken(DefinedName name, int index)
    {
        nameIndex = index + 1;
        source = name;
    }

    public bool IsExternalName
    {
        get { return nameIndex > 0; }
    }

    public override NodeKind3 Kind
    {
        get { return NodeKind3.Name; }
    }

    public override object Target
    {
        get { return source; }
    }

    /// <summary>
    /// External names always resolve as a plain value; otherwise the parsed expression decides,
    /// falling back to a value when nothing parses.
    /// </summary>
    public override CellFormat8 ResolveTo(EvalContext context)
    {
        if (IsExternalName)
        {
            return CellFormat8.Value;
        }
        CellValue6 value = GetParsedValue(context);
        if (value == null)
        {
            return CellFormat8.Value;
        }
        return value.ResolveTo(context);
    }

    /// <summary>
    /// Returns 57 for any token built with a non-negative index and 35 only when nameIndex is zero.
    /// </summary>
    public override byte Precedence
    {
        get
        {
            if (nameIndex != 0)
            {
                return 57;
            }
            return 35;
        }
    }

    public override CancelToken Operand
    {
        get { return token; }
        set { token = value; }
    }

    public override Cell3 TokenSequence
    {
        get { return cell; }
    }

    public override bool SetTokenSequence(Cell3 sequence)
    {
        cell = sequence;
        return true;
    }

    /// <summary>
    /// Returns the memoised result when the token has one for this context, and otherwise computes
    /// and memoises it when a token is present.
    /// </summary>
    public virtual CellValue6 GetValue(EvalContext context)
    {
        if (token != null && token.HasResult(context))
        {
            return token.GetResult();
        }
        CellValue6 value;
        if (cell != null)
        {
            // The cell field is cleared during the save so that Evaluate and EvaluateValue take
            // their non-sequence paths instead of writing to the same sequence again, then it is
            // restored.
            if (cell.CheckState(context))
            {
                Cell3 saved = cell;
                cell = null;
                saved.SaveRecord(EvaluateValue(Evaluate(context), context), context, true);
                cell = saved;
            }
            value = cell.CreateDefault(context);
        }
        else
        {
            value = EvaluateValue(Evaluate(context), context);
            // The self-check stops an infinite GetValue loop when evaluation hands back this very
            // token.
            if (value != null && !ReferenceEquals(value, this))
            {
                value = value.GetValue(context);
            }
        }
        if (token != null)
        {
            token.SetResult(context, value);
        }
        return value;
    }

    /// <summary>
    /// Result comes from the context cache when possible; a cached EmptyValue2.Empty is a marker
    /// for a null result and is turned back into null.
    /// </summary>
    public override CellValue6 Evaluate(EvalContext context)
    {
        if (cell != null && !cell.CanAdvance(context))
        {
            return cell.CreateDefault(context);
        }
        CellValue6 value = context.GetCachedValue(source);
        if (value == null)
        {
            // A null parse is cached as a reference error so later calls skip parsing.
            value = Parse(context, true);
            if (value == null)
            {
                value = EmptyValue2.RefError;
                context.SetCachedValue(source, value);
            }
            else if (!context.IsCalculating(source))
            {
                value = ConvertReference(value, context);
                // Dimension 0 caches the fully evaluated value, 1 caches the unevaluated
                // expression so it is recomputed per use, and 2 drops any cached entry so nothing
                // is kept.
                switch (GetArrayDimension(context, value, CellFormat8.Value))
                {
                    case 0:
                        value = ConvertReference(EvaluateValue(value, context), context);
                        if (value != null)
                        {
                            context.SetCachedValue(source, value);
                        }
                        else
                        {
                            // Stores the Empty marker because a null cache entry would look like a
                            // miss and cause reparsing.
                            context.SetCachedValue(source, (CellValue6)EmptyValue2.Empty);
                        }
                        break;
                    case 1:
                        context.SetCachedValue(source, value);
                        break;
                    case 2:
                        context.RemoveCachedValue(source);
                        break;
                }
            }
        }
        else if (ReferenceEquals(value, EmptyValue2.Empty))
        {
            value = null;
        }
        if (cell != null && cell.CanAdvance(context))
        {
            if (value != null)
            {
                value = EvaluateValue(value, context);
            }
            // Saves to the sequence only when the value is not already bound to it, again with
            // cell cleared during the call.
            if (value == null || !value.IsBoundTo(cell))
            {
                Cell3 saved = cell;
                cell = null;
                saved.SaveRecord(value, context, true);
                cell = saved;
            }
        }
        return value;
    }

    /// <summary>
    /// With a sequence attached, the value is saved into it under a name context and the sequence's
    /// default is returned instead of the value itself.
    /// </summary>
    private CellValue6 EvaluateValue(CellValue6 value, EvalContext context)
    {
        if (cell != null)
        {
            context = CreateContext(context);
            Cell3 saved = cell;
            cell = null;
            saved.SaveRecord(value, context, false);
            cell = saved;
            return saved.CreateDefault(context);
        }
        if (value == null)
        {
            return null;
        }
        NodeKind3 kind = value.ValueKind;
        // Only binary and function-call expressions get a fresh name context; other kinds evaluate
        // in the caller's context.
        if (kind == NodeKind3.Binary || kind == NodeKind3.FunctionCall)
        {
            context = CreateContext(context);
        }
        value = value.Evaluate(context);
        return ConvertReference(value, context);
    }

    /// <summary>
    /// Rewrites a reference only when the source is an AreaReference with a sheet index above zero,
    /// the value is a reference whose anchor has both first and last sheet equal to 65534, and its
    /// book is a self reference; every other case returns the input unchanged.
    /// </summary>
    private CellValue6 ConvertReference(CellValue6 value, EvalContext context)
    {
        if (value == null || value.ValueKind != NodeKind3.Reference || IsExternalName)
        {
            return value;
        }
        if (((AreaReference)source).GetSheetIndex() <= 0)
        {
            return value;
        }
        DocumentRange range = ((SheetReferenceToken)value).Sheet;
        CellAddress anchor = range.Anchor;
        if (anchor == null || anchor.FirstSheet != 65534 || anchor.LastSheet != 65534)
        {
            return value;
        }
        if (context.GetWorkbook().GetExternalBooks().GetBook(anchor.BookIndex).GetKind() != BlockKind.SelfReference)
        {
            return value;
        }
        // The range is copied before re-anchoring, so the original reference token is not
        // modified; the anchor becomes sheet GetSheetIndex() - 1 of the current book, for example
        // sheet index 3 gives sheet 2.
        range = new DocumentRange(range);
        int sheetIndex = ((AreaReference)source).GetSheetIndex() - 1;
        range.Anchor = context.GetExternalSheet(context.GetCurrentBookIndex(), sheetIndex, sheetIndex);
        return new SheetReferenceToken(range);
    }

    /// <summary>
    /// Builds a child context that evaluates on behalf of this name: owner is the source, flags
    /// mark it as a name, and any attached sequence is attached to the new context.
    /// </summary>
    private EvalContext CreateContext(EvalContext context)
    {
        EvalContext result = new EvalContext(context);
        if (cell != null)
        {
            cell.Attach(result);
        }
        result.RowMode = 2;
        result.ColumnMode = 2;
        result.Owner = source;
        result.Flags = CellFlag.Name;
        return result;
    }

    /// <summary>
    /// Unlike Parse, this parses in the caller's context with the flag false and does not store the
    /// result in the cache.
    /// </summary>
    private CellValue6 GetParsedValue(EvalContext context)
    {
        CellValue6 value = context.GetCachedValue(source);
        if (value != null)
        {
            return value;
        }
        return new FormulaParser3(context).Parse(TokenBytes, 0, -1, false);
    }

    public override BuildResult ResolveValue(EvalContext context, CellFormat8 format)
    {
        context = CreateContext(context);
        CellValue6 value = ConvertReference(Evaluate(context), context);
        if (value == null)
        {
            return new NodeEnumeratorResult((CellValue6)null);
        }
        return value.ResolveValue(context, format);
    }

    public override CellValue6 EvaluateAt(int row, int column, EvalContext context)
    {
        CellValue6 value = Evaluate(context);
        if (value == null)
        {
            return null;
        }
        return value.EvaluateAt(row, column, context);
    }

    /// <summary>
    /// Defined-name tokens go through FormulaParser3, while external names are decoded here from a
    /// single leading token code after a 2-byte or 4-byte header chosen by IsShortFormat.
    /// </summary>
    private CellValue6 Parse(EvalContext context, bool flag)
    {
        byte[] tokens = TokenBytes;
        if (tokens == null)
        {
            return EmptyValue2.RefError;
        }
        if (!IsExternalName)
        {
            return new FormulaParser3(CreateContext(context)).Parse(TokenBytes, 0, -1, flag);
        }
        int offset = context.IsShortFormat() ? 2 : 4;
        byte code = tokens[offset];
        switch (code)
        {
            case 28:
                return ArrayHelper2.GetError(tokens[offset + 1]);
            case 58:
            case 90:
            case 122:
            {
                DocumentRange cellRange = new DocumentRange();
                // Book index comes from the extern sheet entry at nameIndex - 1, and the first and
                // last sheet are read as two unsigned 16-bit values after the code byte.
                cellRange.Anchor = context.GetExternalSheet(
                    context.GetWorkbook().GetExternSheets().GetReference(nameIndex - 1).BookIndex,
                    BitConverter.ToUInt16(tokens, offset + 1),
                    BitConverter.ToUInt16(tokens, offset + 3));
                cellRange.StartLine = BitConverter.ToUInt16(tokens, offset + 5);
                // Masking with 16383 keeps the low 14 bits of the column field, and the byte read
                // next at offset + 8 is the high byte of that same field, whose top two bits set
                // the visibility and expansion flags when clear.
                cellRange.StartColumn = BitConverter.ToUInt16(tokens, offset + 7) & 16383;
                byte columnFlags = tokens[offset + 8];
                cellRange.IsVisible = (columnFlags & 128) == 0;
                cellRange.IsExpanded = (columnFlags & 64) == 0;
                cellRange.CollapseToStart();
                return new SheetReferenceToken(cellRange);
            }
            case 59:
            case 91:
            case 123:
            {
                DocumentRange areaRange = new DocumentRange();
                areaRange.Anchor = context.GetExternalSheet(
                    context.GetWorkbook().GetExternSheets().GetReference(nameIndex - 1).BookIndex,
                    BitConverter.ToUInt16(tokens, offset + 1),
                    BitConverter.ToUInt16(tokens, offset + 3));
                // Area layout places start line, end line, start column and end column at offsets
                // 5, 7, 9 and 11, with flag bytes read from the high bytes of the two column
                // fields.
                areaRange.StartLine = BitConverter.ToUInt16(tokens, offset + 5);
                areaRange.EndLine = BitConverter.ToUInt16(tokens, offset + 7);
                areaRange.StartColumn = BitConverter.ToUInt16(tokens, offset + 9) & 16383;
                areaRange.EndColumn = BitConverter.ToUInt16(tokens, offset + 11) & 16383;
                byte flags = tokens[offset + 10];
                areaRange.IsVisible = (flags & 128) == 0;
                areaRange.IsExpanded = (flags & 64) == 0;
                flags = tokens[offset + 12];
                areaRange.IsSelectable = (flags & 128) == 0;
                areaRange.IsAnnotated = (flags & 64) == 0;
                return new SheetReferenceToken(areaRange);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These codes produce a reference error carrying the extern sheet entry indexed by
                // the 16-bit value after the code byte.
                return new EmptyValue2(ErrorValue.Ref, context.GetWorkbook().GetExternSheets().GetReference(BitConverter.ToUInt16(tokens, offset + 1)));
            default:
                return EmptyValue2.RefError;
        }
    }

    private byte[] TokenBytes
    {
        get
        {
            if (nameIndex > 0)
            {
                return ((DefinedName)source).GetTokens();
            }
            return ((AreaReference)source).GetTokens();
        }
    }

    /// <summary>
    /// Parses or fetches the cached expression of this name so a nested name can be classified by
    /// the same rules.
    /// </summary>
    private int GetArrayDimension(EvalContext context, CellFormat8 format)
    {
        CellValue6 value = GetParsedValue(context);
        if (value == null)
        {
            return 0;
        }
        return GetArrayDimension(context, value, format);
    }

    /// <summary>
    /// Classifies an expression as 0, 1 or 2; composite nodes take the maximum of their parts and
    /// stop early once 2 is reached, since no part can raise it further.
    /// </summary>
    private int GetArrayDimension(EvalContext context, CellValue6 value, CellFormat8 format)
    {
        switch (value.ValueKind)
        {
            case NodeKind3.Binary:
            {
                BinaryNode node = (BinaryNode)value;
                int result = 0;
                CellValue6 operand = node.First;
                if (operand != null)
                {
                    result = Math.Max(GetArrayDimension(context, operand, format), result);
                    if (result == 2)
                    {
                        return result;
                    }
                }
                operand = node.Second;
                if (operand != null)
                {
                    result = Math.Max(GetArrayDimension(context, operand, format), result);
                }
                return result;
            }
            case NodeKind3.Array:
            {
                // An array-typed slot accepts any constant; otherwise a constant with more than
                // one row, or one row of more than one column, counts as 1, for example a 1x3
                // constant gives 1 and a 1x1 gives 0.
                if (format == CellFormat8.Array)
                {
                    return 0;
                }
                CellValue6[][] elements = ((ArrayConstant)value).Elements;
                if (elements.Length > 1)
                {
                    return 1;
                }
                if (elements[0].Length <= 1)
                {
                    return 0;
                }
                return 1;
            }
            case NodeKind3.FunctionCall:
            {
                int result = 0;
                ArrayAccessNode call = (ArrayAccessNode)value;
                FunctionCode code = call.Source.GetFunctionCode();
                // These four functions count as 1 even before their arguments are examined.
                if (code == FunctionCode.Trend || code == FunctionCode.Growth
                    || code == FunctionCode.Rand || code == FunctionCode.RandArray)
                {
                    result = 1;
                }
                FormatInfo formats = call.Source.GetFormatInfo();
                CellValue6[] items = call.Items;
                if (items == null || items.Length <= 0)
                {
                    return result;
                }
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        continue;
                    }
                    // An array-typed caller forces every argument to be treated as array-typed;
                    // otherwise each argument uses the format the function declares for that
                    // position.
                    CellFormat8 itemFormat = format == CellFormat8.Array ? format : formats.GetArgumentFormat(i);
                    result = Math.Max(GetArrayDimension(context, items[i], itemFormat), result);
                    if (result == 2)
                    {
                        return result;
                    }
                }
                return result;
            }
            case NodeKind3.Name:
                return ((ExternalNameToken)value).GetArrayDimension(context, format);
            case NodeKind3.Reference:
            {
                DocumentRange range = ((SheetReferenceToken)value).Sheet;
                // If any of the four range flags is false the reference counts as 2, whatever the
                // format or size.
                if (!range.IsVisible || !range.IsExpanded || !range.IsSelectable || !range.IsAnnotated)
                {
                    return 2;
                }
                if (format == CellFormat8.Array)
                {
                    return 0;
                }
                // For example, a 3-row by 1-column range with all flags set and a Value format
                // gives 1, and a single cell gives 0.
                if (range.LineCount > 1)
                {
                    return 1;
                }
                if (range.ColumnCount <= 1)
                {
                    return 0;
                }
                return 1;
            }
            default:
                return 0;
        }
    }

    /// <summary>
    /// Defined names get a book or sheet prefix according to their book kind, while area references
    /// get a sheet prefix only when needed.
    /// </summary>
    public override void AppendReference(StringBuilder builder, EvalContext context)
    {
        if (nameIndex > 0)
        {
            DefinedName name = (DefinedName)source;
            BlockKind kind = name.GetBook().GetKind();
            if (kind == BlockKind.Internal)
            {
                // Without a context only the separator is written, since the sheet text needs the
                // context's extern sheet table.
                if (context != null)
                {
                    CellAddress address = context.GetWorkbook().GetExternSheets().GetReference(nameIndex - 1);
                    FormulaTextHelper.AppendSheetReference(context, address.BookIndex, address.FirstSheet, address.LastSheet, builder);
                }
                builder.Append('!');
            }
            else if (kind == BlockKind.External)
            {
                // Shows the bracketed quoted book name when the context asks for it, and otherwise
                // the book's path and file name.
                if (context != null && context.ShowBookName())
                {
                    builder.Append('[');
                    builder.Append(context.QuoteName(context.GetWorkbook().GetExternSheets().GetBookName(nameIndex - 1)));
                    builder.Append(']');
                }
                else
                {
                    string path;
                    string fileName;
                    name.GetBook().GetPathParts(out path, out fileName);
                    builder.Append(path);
                    builder.Append("");
                    builder.Append(fileName);
                }
                builder.Append('!');
            }
            if (context != null && FormulaTextHelper.NeedsQuotes(name.GetName(), context))
            {
                builder.Append('\'').Append(name.GetName()).Append('\'');
                return;
            }
            builder.Append(name.GetName());
            return;
        }
        AreaReference reference = (AreaReference)source;
        // A sheet index of zero means no prefix; otherwise the stored index is one above the sheet
        // position.
        if (reference.GetSheetIndex() > 0)
        {
            int sheetIndex = reference.GetSheetIndex() - 1;
            if (context == null)
            {
                builder.Append(reference.GetWorkbook().GetSheet(sheetIndex).GetName());
                builder.Append('!');
            }
            else if (nameIndex < 0 || context.SheetIndex != sheetIndex)
            {
                builder.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheetIndex).GetName()));
                builder.Append('!');
            }
        }
        builder.Append(reference.GetName());
    }

    /// <summary>
    /// Two name tokens match only when they hold the very same source object, compared by
    /// reference.
    /// </summary>
    public override bool IsSameAs(CellValue6 other)
    {
        if (other.ValueKind != NodeKind3.Name)
        {
            return false;
        }
        ExternalNameToken otherToken = (ExternalNameToken)other;
        return source == otherToken.source;
    }
}
