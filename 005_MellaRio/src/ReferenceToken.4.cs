/*
 * Represents a formula token for a defined name whose definition is held either by a Workbook2 or
 * by an ExternalLink in _book, with the kind of holder encoded in the sign of _index. Compute
 * looks the definition up in a per-context cache keyed by _book, parsing it when nothing is
 * cached. evaluateDefinition and adjustReference then run the definition in a derived name context
 * and bind sheet-scoped references to their sheet. getCacheMode walks the expression tree to
 * decide whether that result may be cached. An optional Cell chain and FormulaNode operand receive
 * results, and the chain is detached while it updates so that calls back into this token bypass
 * it.
 */
using System;
using System.Text;

/// <summary>
/// Formula token that refers to a defined name, either of this workbook or of an external link.
/// </summary>
internal class ReferenceToken : ElementBase {
    /// <summary>
    /// Holds either a Workbook2 (workbook name) or an ExternalLink (external name); it is also the
    /// key for the name cache in EvalContext and the only field compared by IsEquivalent.
    /// </summary>
    private object _book;
    /// <summary>
    /// Encodes the kind: positive means external (index + 1), negative means a workbook name
    /// created with a non-negative index (-index - 1), zero means a workbook name created with a
    /// negative index.
    /// </summary>
    private int _index;
    /// <summary>
    /// When set, receives each result of Evaluate through SetValue and short-circuits Evaluate once
    /// it reports a value for the context.
    /// </summary>
    private FormulaNode _operand;
    /// <summary>
    /// Optional cell that takes updates of the evaluated definition; Compute and Evaluate read
    /// results from it while it is not stale.
    /// </summary>
    private Cell _chain;

    /// <summary>
    /// Initializes a new instance of this class for a name defined in this workbook.
    /// </summary>
    /// <param name="book"></param>
    /// <param name="index"></param>
    public ReferenceToken(Workbook2 book, int index) {
        _book = book;
        // Index 0 becomes -1 and index 3 becomes -4, so a workbook name never looks external; a
        // negative index leaves _index at 0.
        if (index > -1) _index = -index - 1;
    }

    /// <summary>
    /// Initializes a new instance of this class, regarded as external name (named range).
    /// </summary>
    /// <param name="external"></param>
    /// <param name="index"></param>
    public ReferenceToken(ExternalLink external, int index) {
        // Index 0 becomes 1, so every external token has _index > 0 and _index - 1 recovers the
        // index into ExternSheets.
        _index = index + 1;
        _book = external;
    }

    /// <summary>
    /// Get if it is an external name.
    /// </summary>
    public bool IsExternal {
        get { return _index > 0; }
    }

    /// <summary>
    /// Gets the kind of value this token stands for.
    /// </summary>
    public override ValueKind ID {
        get { return ValueKind.Name; }
    }

    /// <summary>
    /// Gets the object that holds the name.
    /// </summary>
    public override object ValueAsObject {
        get { return _book; }
    }

    /// <summary>
    /// Gets the binary token id: a name of an external link or a plain name.
    /// </summary>
    public override byte TokenClass {
        get {
            // Any non-zero _index selects the first id, so a workbook name created with a
            // non-negative index also gets it; only _index == 0 gives the second.
            if (_index != 0) {
                return 57;
            }
            return 35;
        }
    }

    public override FormulaNode Operand {
        get { return _operand; }
        set { _operand = value; }
    }

    public override Cell Chain {
        get { return _chain; }
    }

    public override bool SetChain(Cell chain) {
        _chain = chain;
        return true;
    }

    /// <summary>
    /// External names always resolve as a value; workbook names delegate to their cached or freshly
    /// parsed definition.
    /// </summary>
    public override ArgumentIndex Resolve(EvalContext para) {
        if (IsExternal) {
            return ArgumentIndex.Value;
        }
        FormulaExpression definedName = lookupDefinedName(para);
        if (definedName != null) {
            return definedName.Resolve(para);
        }
        return ArgumentIndex.Value;
    }

    public virtual FormulaExpression Evaluate(EvalContext para) {
        FormulaExpression result;
        // A value already stored on the operand for this context skips both the chain and
        // re-evaluation.
        if (_operand != null && _operand.HasValue(para)) {
            return _operand.Value;
        }
        if (_chain != null) {
            // Clearing _chain during Update means any nested evaluation of this token takes the
            // chain-less path instead of re-entering the chain; if Update throws, _chain stays
            // null.
            if (_chain.NeedsUpdate(para)) {
                Cell chain = _chain;
                _chain = null;
                chain.Update(evaluateDefinition(Compute(para), para), para, true);
                _chain = chain;
            }
            result = _chain.GetResult(para);
        } else {
            result = evaluateDefinition(Compute(para), para);
            // The ReferenceEquals check avoids evaluating this token again when the definition
            // yields the token itself.
            if (result != null && !ReferenceEquals(result, this)) {
                result = result.Evaluate(para);
            }
        }
        if (_operand != null) {
            _operand.SetValue(para, result);
        }
        return result;
    }

    public override FormulaExpression Compute(EvalContext para) {
        FormulaExpression result;
        // A fresh chain is the fastest source, so no cache lookup or parsing happens then.
        if (_chain != null && !_chain.IsStale(para)) {
            return _chain.GetResult(para);
        }

        result = para.GetNameValue(_book);
        if (result != null) {
            // EmptyValue.None is the sentinel stored for a definition that evaluated to null, so
            // it is turned back into null here.
            if (ReferenceEquals(result, EmptyValue.None)) {
                result = null;
            }
        } else {
            // A definition that parses to null is cached as EmptyValue.Missing, so later calls do
            // not parse it again.
            result = parseDefinedName(para, true);
            if (result == null) {
                result = EmptyValue.Missing;
                para.SetNameValue(_book, result);
            } else if (!para.IsCalculating(_book)) {
                result = adjustReference(result, para);
                // Mode 0 caches the evaluated value, mode 1 caches the unevaluated expression, and
                // mode 2 drops any cache entry because the result depends on the calling cell's
                // position.
                switch (getCacheMode(para, result, ArgumentIndex.Value)) {
                    case 0:
                        result = adjustReference(evaluateDefinition(result, para), para);
                        if (result != null) {
                            para.SetNameValue(_book, result);
                        } else {
                            para.SetNameValue(_book, EmptyValue.None);
                        }
                        break;
                    case 1:
                        para.SetNameValue(_book, result);
                        break;
                    case 2:
                        para.RemoveNameValue(_book);
                        break;
                }
            }
        }

        // A stale chain is refreshed: if the result accepts the chain through SetChain nothing
        // more is needed; otherwise the chain is updated with the detach-and-restore pattern.
        if (_chain != null && _chain.IsStale(para)) {
            if (result != null) {
                result = evaluateDefinition(result, para);
            }
            if (result == null || !result.SetChain(_chain)) {
                Cell chain = _chain;
                _chain = null;
                chain.Update(result, para, true);
                _chain = chain;
            }
        }
        return result;
    }

    private FormulaExpression evaluateDefinition(FormulaExpression expression, EvalContext para) {
        // With a chain, the expression is pushed into it under a name context and the chain's
        // result is returned; the chain is detached during Update as in Evaluate.
        if (_chain != null) {
            para = createNameContext(para);
            Cell chain = _chain;
            _chain = null;
            chain.Update(expression, para, false);
            _chain = chain;
            return chain.GetResult(para);
        }
        if (expression == null) {
            return null;
        }

        // Only operations and functions get a name context; constants and references are computed
        // in the caller's context.
        switch (expression.Kind) {
            case ValueKind.Operation:
            case ValueKind.Function:
                para = createNameContext(para);
                break;
        }
        expression = expression.Compute(para);
        return adjustReference(expression, para);
    }

    /// <summary>
    /// Binds a workbook-level reference of a sheet-scoped name to the sheet of that name.
    /// </summary>
    private FormulaExpression adjustReference(FormulaExpression expression, EvalContext para) {
        // Only references from workbook names qualify; external names and other kinds pass through
        // unchanged.
        if (expression == null || expression.Kind != ValueKind.Reference || IsExternal) {
            return expression;
        }
        Workbook2 definedName = (Workbook2)_book;
        // SheetIndex is 1-based and 0 or less marks a workbook-wide name, which keeps its
        // reference as parsed.
        if (definedName.SheetIndex <= 0) {
            return expression;
        }

        AreaReference area = ((ReferenceExpression)expression).Position;
        CellAddress address = area.SheetAddress;
        // Only references whose first and last sheet both equal 65534 and that point into this
        // workbook (SheetKind.Self) are rebound.
        if (address == null || address.FirstSheet != 65534 || address.LastSheet != 65534) {
            return expression;
        }
        if (para.Workbook.Books.GetBook(address.BookIndex).Kind != SheetKind.Self) {
            return expression;
        }

        area = new AreaReference(area);
        // For example SheetIndex 3 gives sheet index 2, and the new area spans sheets 2 to 2 of
        // this workbook; a new ReferenceExpression is returned rather than altering the given
        // expression.
        int sheetIndex = definedName.SheetIndex - 1;
        area.Sheets = para.GetSheetRange(para.GetSelfBookIndex(), sheetIndex, sheetIndex);
        return new ReferenceExpression(area);
    }

    /// <summary>
    /// Builds a derived context for evaluating the definition, carrying the chain's state when
    /// present and marking _book as owner with ContextKind.DefinedName.
    /// </summary>
    private EvalContext createNameContext(EvalContext para) {
        EvalContext nameContext = new EvalContext(para);
        if (_chain != null) {
            _chain.CopyTo(nameContext);
        }
        nameContext.ReferenceMode = 2;
        nameContext.ArrayMode = 2;
        nameContext.Owner = _book;
        nameContext.Kind = ContextKind.DefinedName;
        return nameContext;
    }

    private FormulaExpression lookupDefinedName(EvalContext para) {
        FormulaExpression val = para.GetNameValue(_book);
        if (val != null) {
            return val;
        }

        // Unlike parseDefinedName, this parses in the caller's context without evaluation, so it
        // only serves structural checks such as Resolve and getCacheMode.
        return new FormulaParser(para).Parse(FormulaData, 0, -1, false);
    }

    public override Binding ResolveToken(EvalContext para, ArgumentIndex type) {
        // The name context is created before Compute, so the definition is computed and resolved
        // under it; a null definition yields an error binding.
        para = createNameContext(para);
        FormulaExpression definedName = adjustReference(Compute(para), para);
        if (definedName == null) {
            return new ErrorResult((FormulaExpression)null);
        }
        return definedName.ResolveToken(para, type);
    }

    public override FormulaExpression EvaluateAt(int row, int column, EvalContext para) {
        FormulaExpression definedName = Compute(para);
        if (definedName == null) {
            return null;
        }
        return definedName.EvaluateAt(row, column, para);
    }

    /// <summary>
    /// Returns EmptyValue.Missing when there is no formula data; the evaluate flag is passed to the
    /// parser only for workbook names.
    /// </summary>
    private FormulaExpression parseDefinedName(EvalContext para, bool evaluate) {
        byte[] data = FormulaData;
        if (data == null) {
            return EmptyValue.Missing;
        }
        if (!IsExternal) {
            return new FormulaParser(createNameContext(para)).Parse(FormulaData, 0, -1, evaluate);
        }

        // The first token sits 2 bytes in for the compact format and 4 bytes in otherwise; data
        // shorter than the offsets read below throws from the indexer or BitConverter.
        int offset = para.IsCompactFormat() ? 2 : 4;
        byte token = data[offset];
        switch (token) {
            case 28:
                return ArrayHelper.GetError(data[offset + 1]);
            case 58:
            case 90:
            case 122: {
                AreaReference cell = new AreaReference();
                // Both sheet words come from the data, while the book comes from the ExternSheets
                // entry at _index - 1.
                cell.Sheets = para.GetSheetRange(para.Workbook.ExternSheets.GetEntry(_index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3));
                cell.FirstRow = BitConverter.ToUInt16(data, offset + 5);
                // The mask keeps the low 14 bits of the column word, and the byte read next is
                // that word's high byte when BitConverter reads little-endian.
                cell.FirstColumn = BitConverter.ToUInt16(data, offset + 7) & 16383;
                byte flags = data[offset + 8];
                // A clear bit means absolute: for a column word of 0xC005 the column is 5 and both
                // bits are set, so row and column are relative.
                cell.FirstRowAbsolute = (flags & 128) == 0;
                cell.FirstColumnAbsolute = (flags & 64) == 0;
                cell.MakeSingleCell();
                return new ReferenceExpression(cell);
            }
            case 59:
            case 91:
            case 123: {
                AreaReference area = new AreaReference();
                area.Sheets = para.GetSheetRange(para.Workbook.ExternSheets.GetEntry(_index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3));
                area.FirstRow = BitConverter.ToUInt16(data, offset + 5);
                area.LastRow = BitConverter.ToUInt16(data, offset + 7);
                // The column words follow the two row words; the flag bytes at offset + 10 and
                // offset + 12 are their high bytes when read little-endian.
                area.FirstColumn = BitConverter.ToUInt16(data, offset + 9) & 16383;
                area.LastColumn = BitConverter.ToUInt16(data, offset + 11) & 16383;
                byte flags = data[offset + 10];
                area.FirstRowAbsolute = (flags & 128) == 0;
                area.FirstColumnAbsolute = (flags & 64) == 0;
                flags = data[offset + 12];
                area.LastRowAbsolute = (flags & 128) == 0;
                area.LastColumnAbsolute = (flags & 64) == 0;
                return new ReferenceExpression(area);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These tokens yield a reference error; the ExternSheets index is taken from the
                // word after the token, not from _index.
                return new EmptyValue(ErrorCode2.Reference, para.Workbook.ExternSheets.GetEntry(BitConverter.ToUInt16(data, offset + 1)));
            // Any other token id is treated as a missing value rather than an error.
            default:
                return EmptyValue.Missing;
        }
    }

    /// <summary>
    /// Gets the parsed formula data of the name.
    /// </summary>
    private byte[] FormulaData {
        get {
            // Only a positive _index reads the ExternalLink; an _index of 0 is treated as a
            // workbook name.
            if (_index > 0) {
                return ((ExternalLink)_book).FormulaData;
            }
            return ((Workbook2)_book).FormulaData;
        }
    }

    /// <summary>
    /// Lets getCacheMode descend into a nested name's definition; a definition that cannot be found
    /// counts as cacheable (0).
    /// </summary>
    private int getDefinedNameValueByCoordinate(EvalContext para, ArgumentIndex type) {
        FormulaExpression definedName = lookupDefinedName(para);
        if (definedName == null) {
            return 0;
        }
        return getCacheMode(para, definedName, type);
    }

    /// <summary>
    /// Returns 0 when the result may be cached after evaluation, 1 when it may be cached as it is
    /// and 2 when it depends on the position of the calling cell.
    /// </summary>
    private int getCacheMode(EvalContext para, FormulaExpression expression, ArgumentIndex type) {
        // Modes combine by maximum and the walk stops as soon as 2 is reached, since nothing can
        // raise it further.
        switch (expression.Kind) {
            case ValueKind.Operation: {
                FormulaTokenBase2 operation = (FormulaTokenBase2)expression;
                FormulaExpression operand = operation.Left;
                int mode = 0;
                if (operand != null) {
                    mode = Math.Max(getCacheMode(para, operand, type), mode);
                    if (mode == 2) {
                        return mode;
                    }
                }
                operand = operation.Right;
                if (operand != null) {
                    mode = Math.Max(getCacheMode(para, operand, type), mode);
                }
                return mode;
            }
            case ValueKind.Array: {
                if (type == ArgumentIndex.Array) {
                    return 0;
                }
                FormulaExpression[][] cells = ((ArrayToken)expression).Cells;
                // A multi-cell array in a non-array argument gives 1; a 1x1 array gives 0.
                if (cells.Length > 1 || cells[0].Length > 1) {
                    return 1;
                }
                return 0;
            }
            case ValueKind.Function: {
                int mode = 0;
                RecordCollection function = (RecordCollection)expression;
                FunctionCode code = function.Owner.Code;
                // Functions such as Rand start at mode 1, so their evaluated result is never
                // cached, though their unevaluated expression can be.
                if (code == FunctionCode.Trend || code == FunctionCode.Growth || code == FunctionCode.Rand || code == FunctionCode.RandArray) {
                    mode = 1;
                }
                Dimensions parameters = function.Owner.Parameters;
                FormulaExpression[] arguments = function.Items;
                if (arguments == null || arguments.Length <= 0) {
                    return mode;
                }
                for (int i = 0; i < arguments.Length; i++) {
                    if (arguments[i] == null) {
                        continue;
                    }
                    // Once an argument is requested as an array, every nested argument is treated
                    // as an array; otherwise each argument takes the type the function declares
                    // for its position.
                    ArgumentIndex argumentType = type == ArgumentIndex.Array ? type : parameters.GetArgumentType(i);
                    mode = Math.Max(getCacheMode(para, arguments[i], argumentType), mode);
                    if (mode == 2) {
                        return mode;
                    }
                }
                return mode;
            }
            case ValueKind.Name:
                return ((ReferenceToken)expression).getDefinedNameValueByCoordinate(para, type);
            case ValueKind.Reference: {
                AreaReference area = ((ReferenceExpression)expression).Position;
                // Any relative row or column gives 2: A1 is position-dependent, while $A$1:$B$2
                // passed as a value gives 1 and $A$1 gives 0.
                if (!area.FirstRowAbsolute || !area.LastRowAbsolute || !area.FirstColumnAbsolute || !area.LastColumnAbsolute) {
                    return 2;
                }
                if (type == ArgumentIndex.Array) {
                    return 0;
                }
                if (area.ColumnCount > 1 || area.RowCount > 1) {
                    return 1;
                }
                return 0;
            }
            default:
                return 0;
        }
    }

    public override void AppendFormula(StringBuilder buffer, EvalContext para) {
        // External names are prefixed according to the linked book's kind; kinds other than Local
        // and External get no prefix at all.
        if (_index > 0) {
            ExternalLink external = (ExternalLink)_book;
            SheetKind kind = external.Book.Kind;
            if (kind == SheetKind.Local) {
                if (para != null) {
                    CellAddress entry = para.Workbook.ExternSheets.GetEntry(_index - 1);
                    FormulaFormatter.AppendSheetReference(para, entry.BookIndex, entry.FirstSheet, entry.LastSheet, buffer);
                }
                buffer.Append('!');
            } else if (kind == SheetKind.External) {
                // With ShowBookName the book name from ExternSheets is bracketed; otherwise the
                // name parts of the linked book are joined by the culture separator.
                if (para != null && para.ShowBookName) {
                    buffer.Append('[');
                    buffer.Append(para.FormatName(para.Workbook.ExternSheets.GetBookName(_index - 1)));
                    buffer.Append(']');
                } else {
                    string bookName;
                    string sheetName;
                    external.Book.GetNameParts(out bookName, out sheetName);
                    buffer.Append(bookName);
                    buffer.Append(CULT.CHAR_SEPARATOR);
                    buffer.Append(sheetName);
                }
                buffer.Append('!');
            }

            // Without a context the name is never quoted.
            if (para != null && FormulaFormatter.NeedsQuotes(external.Name, para)) {
                buffer.Append('\'').Append(external.Name).Append('\'');
                return;
            }
            buffer.Append(external.Name);
            return;
        }

        Workbook2 definedName = (Workbook2)_book;
        // Sheet-scoped names get a sheet prefix: always the raw sheet name without a context, and
        // the formatted name when _index is negative or the current sheet differs.
        if (definedName.SheetIndex > 0) {
            int sheetIndex = definedName.SheetIndex - 1;
            if (para == null) {
                buffer.Append(definedName.Workbook.GetSheet(sheetIndex).Name);
                buffer.Append('!');
            } else if (_index < 0 || para.SheetIndex != sheetIndex) {
                buffer.Append(para.FormatName(para.Workbook.GetSheet(sheetIndex).Name));
                buffer.Append('!');
            }
        }
        buffer.Append(definedName.Name);
    }

    public override bool IsEquivalent(FormulaExpression obj) {
        if (obj.Kind != ValueKind.Name) {
            return false;
        }

        ReferenceToken ptg = (ReferenceToken)obj;
        // Equivalence compares only the holder object by reference and ignores _index; the cast
        // relies on every Name-kind expression being a ReferenceToken.
        return this._book == ptg._book;
    }
}
