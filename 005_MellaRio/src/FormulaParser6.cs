/*
 * Turns formula text into a list of Ptg tokens in postfix order by recursive descent over the
 * tokens a FormulaTokenReader hands out. Parse resets the shared state and calls ParseExpression.
 * ParseExpression takes one operand from ParseOperand, then loops over binary operators; for each
 * one it recurses at that operator's priority and appends the operator after both operands.
 * Operands branch out to numbers, strings, errors, names, cell and area references, DDE links and
 * function calls. Function calls go through ParseArguments, which records token offsets between
 * arguments so that IF can insert jump attributes. Runs of spaces become tAttr space tokens, and
 * those that cannot be placed at once wait on the ewp stack until an operator, a closing
 * parenthesis or a function call takes them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser6
{
    /// <summary>
    /// Option value passed to the tAttr factory in CreateSpaceAttr; the space count itself is set
    /// on the token afterwards.
    /// </summary>
    private const int SpaceAttrOption = 64;

    /// <summary>
    /// Data value passed together with SpaceAttrOption when CreateSpaceAttr builds a space
    /// attribute.
    /// </summary>
    private const int SpaceAttrData = 256;

    /// <summary>
    /// Written through fbq().awsj onto every extern name entry that CreateDdeLinkPtg looks up or
    /// adds for a DDE item.
    /// </summary>
    private const int DdeNameOptions = 32738;

    /// <summary>
    /// In TryCreateCellReference, a '$' anywhere in the column part keeps a single-cell reference
    /// off the RelativeRefToken handler path.
    /// </summary>
    private const char AbsoluteMarker = '$';

    /// <summary>
    /// Cleared from the flags that ParseArguments hands to each argument, so nested expressions
    /// never carry it.
    /// </summary>
    private const ParseFlags TopLevelFlag = (ParseFlags)1;

    /// <summary>
    /// When set, ParseIfFunction writes option 0 instead of 8 into the goto attributes it emits.
    /// </summary>
    private const ParseFlags NoJumpFlag = (ParseFlags)2;

    /// <summary>
    /// ParseArguments sets this for every argument. UpdateFlags and unary +/- swap it for ValueFlag
    /// once an operand is used as a value. While either flag is set, a comma ends the expression
    /// instead of acting as a union operator.
    /// </summary>
    private const ParseFlags ReferenceFlag = (ParseFlags)8;

    /// <summary>
    /// Set in place of ReferenceFlag after a value use. Like ReferenceFlag, it makes
    /// ParseExpression treat a comma as an argument separator; ParseFunction turns it back into
    /// ReferenceFlag.
    /// </summary>
    private const ParseFlags ValueFlag = (ParseFlags)16;

    /// <summary>
    /// When set, ParseArguments gives the arguments the caller's handlers instead of the
    /// per-function handlers stored in FormulaUtil.cly.
    /// </summary>
    private const ParseFlags UseHandlersFlag = (ParseFlags)64;

    /// <summary>
    /// Source of token kinds and texts; it also keeps the number format, and every method reads and
    /// advances this single cursor.
    /// </summary>
    private FormulaTokenReader _reader;

    /// <summary>
    /// The output in postfix order. Methods mostly append, but ParseSpace, ParseOperand,
    /// ParseFunction and ParseIfFunction also insert or remove at recorded positions, so indices
    /// taken earlier stay valid only until such an edit.
    /// </summary>
    private List<Ptg> _tokens;

    /// <summary>
    /// Workbook whose culture, version, names and sheet references the parser reads and extends
    /// while parsing.
    /// </summary>
    private XlsWorkbook _workbook;

    /// <summary>
    /// Both collections exist before the null check, and the reader is built over the same
    /// workbook. A null workbook throws ArgumentNullException.
    /// </summary>
    public FormulaParser6(XlsWorkbook workbook)
    {
        _tokens = new List<Ptg>();
        ewp = new Stack<AttrToken>();
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        _workbook = workbook;
        _reader = new FormulaTokenReader(workbook);
    }

    /// <summary>
    /// Returns the live list, not a copy; the next Parse clears it, so a caller that keeps the
    /// tokens across calls must copy them first.
    /// </summary>
    public List<Ptg> Tokens
    {
        get
        {
            return _tokens;
        }
    }

    /// <summary>
    /// Passes straight through to the reader. Parse overwrites this format at the start of each run
    /// with the application or thread culture, so a value set here lasts only until the next Parse.
    /// </summary>
    public NumberFormatInfo NumberFormat
    {
        get
        {
            return _reader.affu();
        }
        set
        {
            _reader.affe(value);
        }
    }

    public void SetSeparators(char separator, char rowSeparator)
    {
        _reader.affh(separator);
    }

    /// <summary>
    /// Only trailing ' ' characters are trimmed, so leading spaces reach the reader as a Space
    /// token. A formula made only of spaces trims to empty and throws ArgumentException, and null
    /// throws ArgumentNullException.
    /// </summary>
    internal void Parse(string formula, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        if (formula == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        formula = formula.TrimEnd(' ');
        if (formula.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 13));
        }

        // The culture comes from the application when vbx returns one, otherwise from the current
        // thread; this choice is made on every call.
        CultureInfo culture = _workbook.AppImplementation.vbx();
        if (culture == null)
        {
            _reader.affe(Thread.CurrentThread.CurrentCulture.NumberFormat);
        }
        else
        {
            _reader.affe(culture.NumberFormat);
        }

        // Clearing the tokens and the pending space stack before loading the text keeps repeated
        // Parse calls on one instance independent of each other.
        _tokens.Clear();
        ewp.Clear();
        _reader.affe(formula);
        // affg is called once before ParseExpression reads afew, so the first token is ready for
        // ParseOperand.
        _reader.affg();
        // Priority.None ranks below every operator, so the top level accepts any operator that
        // follows.
        ParseExpression(Priority.None, handlers, argIndex, flags, parameters);
        // A space attribute left on ewp after the whole formula found no operator, parenthesis or
        // call to attach to, and the formula is rejected.
        if (ewp.Count > 0)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 13));
        }
    }

    /// <summary>
    /// Precedence climbing: each operator case returns when the caller's priority is at least the
    /// operator's, so the caller appends its own operator first. Otherwise it consumes the
    /// operator, parses the right side at the operator's priority and appends the operator. Example
    /// 1-2-3: the top level reads 1 and sees '-', then recurses at PlusMinus and reads 2. The next
    /// '-' is not above PlusMinus, so the recursion returns; '-' is appended, and the loop repeats
    /// for 3, giving 1 2 - 3 - (left to right).
    /// </summary>
    private Ptg ParseExpression(Priority priority, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        // The operand's token is appended before any operator tokens; tokens from nested parses
        // inside ParseOperand are already in the list ahead of it.
        Ptg result = ParseOperand(priority, handlers, argIndex, ref flags, parameters);
        _tokens.Add(result);
        // Holds a space attribute that ParseSpace returned. AddOperator consumes it, or it is
        // pushed onto ewp when the expression ends at a close parenthesis or at a + or - that the
        // caller must handle.
        AttrToken spaceToken = null;
        if (result == null)
        {
            _reader.affh(RecordTableEnumerator.b("", 6));
        }

        while (true)
        {
            FormulaToken token = _reader.afew;
            switch (token)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    if (priority >= Priority.PlusMinus)
                    {
                        // Only this exit and the CloseParenthesis exit save a waiting space on ewp
                        // for an outer level; the other early returns leave it behind.
                        if (spaceToken != null)
                        {
                            ewp.Push(spaceToken);
                        }
                        return result;
                    }
                    _reader.affg();
                    ParseExpression(Priority.PlusMinus, handlers, argIndex, flags, parameters);
                    result = AddOperator(token, ref spaceToken);
                    break;
                case FormulaToken.tMul:
                case FormulaToken.tDiv:
                    if (priority >= Priority.MulDiv)
                    {
                        return result;
                    }
                    // UpdateFlags runs while afew still shows '*' or '/'. Those tokens are not
                    // among the ones that keep ReferenceFlag, so the left operand is marked as a
                    // value before the right side is parsed.
                    UpdateFlags(ref flags);
                    _reader.affg();
                    ParseExpression(Priority.MulDiv, handlers, argIndex, flags, parameters);
                    result = AddOperator(token, ref spaceToken);
                    break;
                case FormulaToken.tPower:
                    if (priority >= Priority.Power)
                    {
                        return result;
                    }
                    _reader.affg();
                    ParseExpression(Priority.Power, handlers, argIndex, flags, parameters);
                    result = AddOperator(FormulaToken.tPower, ref spaceToken);
                    break;
                case FormulaToken.tConcat:
                    if (priority >= Priority.Concat)
                    {
                        return result;
                    }
                    _reader.affg();
                    ParseExpression(Priority.Concat, handlers, argIndex, flags, parameters);
                    result = AddOperator(FormulaToken.tConcat, ref spaceToken);
                    break;
                case FormulaToken.tLessThan:
                case FormulaToken.tLessEqual:
                case FormulaToken.tEqual:
                case FormulaToken.tGreaterEqual:
                case FormulaToken.tGreater:
                case FormulaToken.tNotEqual:
                    if (priority >= Priority.Equality)
                    {
                        return result;
                    }
                    _reader.affg();
                    ParseExpression(Priority.Equality, handlers, argIndex, flags, parameters);
                    result = AddOperator(token, ref spaceToken);
                    break;
                case FormulaToken.tCellRange:
                    if (priority >= Priority.CellRange)
                    {
                        return result;
                    }
                    // Here afew is tCellRange, which UpdateFlags treats as reference-preserving,
                    // so ReferenceFlag survives into the right side of A1:B2.
                    UpdateFlags(ref flags);
                    _reader.affg();
                    ParseExpression(Priority.CellRange, handlers, argIndex, flags, parameters);
                    result = AddOperator(FormulaToken.tCellRange, ref spaceToken);
                    break;
                // Percent is postfix: no operand is parsed, the unary token follows the current
                // result, and the loop continues, so 50%*2 yields 50 % 2 *.
                case FormulaToken.tPercent:
                    _reader.affg();
                    result = new UnaryOperatorToken(RecordTableEnumerator.b("", 6));
                    _tokens.Add(result);
                    break;
                case FormulaToken.EndOfFormula:
                    return result;
                case FormulaToken.CloseParenthesis:
                    if (spaceToken != null)
                    {
                        ewp.Push(spaceToken);
                    }
                    return result;
                // Inside a function argument one of the two flags is set, so the comma goes back
                // to ParseArguments as a separator. With neither flag set (top level or inside
                // parentheses) it is a union: A1,B1 yields A1 B1 followed by a CellRangeListToken
                // built from the char afft returns.
                case FormulaToken.Comma:
                    if ((flags & (ReferenceFlag | ValueFlag)) != 0)
                    {
                        return result;
                    }
                    _reader.affg();
                    ParseExpression(Priority.None, handlers, argIndex, flags, parameters);
                    char separator = _reader.afft();
                    result = new CellRangeListToken(separator.ToString());
                    _tokens.Add(result);
                    break;
                // ParseSpace may already have parsed a whole intersection. continue skips the
                // reset below so that the returned attribute survives until the next operator.
                case FormulaToken.Space:
                    spaceToken = ParseSpace(handlers, argIndex, flags, parameters);
                    continue;
                default:
                    _reader.affh(RecordTableEnumerator.b("", 6));
                    break;
            }

            // Every consumed operator clears spaceToken, so one space attribute goes with at most
            // one operator.
            spaceToken = null;
        }
    }

    /// <summary>
    /// A space collected in the current loop goes immediately before the operator. Failing that,
    /// one left on ewp by a nested expression that ended at a parenthesis or + or - is used. The
    /// operator token comes from FormulaUtil.cmz and becomes the new result.
    /// </summary>
    private Ptg AddOperator(FormulaToken token, ref AttrToken spaceToken)
    {
        if (spaceToken != null)
        {
            _tokens.Add(spaceToken);
            spaceToken = null;
        }
        else if (ewp.Count > 0)
        {
            _tokens.Add(ewp.Pop());
        }

        Ptg ptg = FormulaUtil.cmz(token);
        _tokens.Add(ptg);
        return ptg;
    }

    /// <summary>
    /// The Space text gives the count. When afex (the token before the spaces) is a close
    /// parenthesis or identifier and the token after them is an identifier, open or close
    /// parenthesis, the spaces form an intersection. One space is then the operator itself, the
    /// rest is parsed at Priority.None, and tCellRangeIntersection is appended. Example "A1  B1":
    /// count 1 gives A1 B1 attr(1) ∩; with one space no attribute is made.
    /// </summary>
    private AttrToken ParseSpace(Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        string spaces = _reader.affs();
        int length = spaces.Length;
        int count;
        Ptg intersection = null;
        bool advance = true;
        bool intersect = false;
        FormulaToken previous = _reader.afex;
        if (previous == FormulaToken.CloseParenthesis || previous == FormulaToken.Identifier)
        {
            _reader.affg();
            // The reader has already moved past the spaces here, so the later branch must not
            // advance a second time.
            advance = false;
            FormulaToken current = _reader.afew;
            intersect = current == FormulaToken.Identifier
                || current == FormulaToken.tParentheses
                || current == FormulaToken.CloseParenthesis;
        }

        if (intersect)
        {
            count = length - 1;
            // The right side is parsed at Priority.None, so it extends over any operators that
            // follow before the intersection token is appended.
            ParseExpression(Priority.None, handlers, argIndex, flags, parameters);
            intersection = FormulaUtil.cmz(FormulaToken.tCellRangeIntersection);
            _tokens.Add(intersection);
        }
        else
        {
            count = length;
            if (advance)
            {
                _reader.affg();
            }
        }

        AttrToken result = null;
        // Spaces around an intersection are inserted directly before the intersection token and
        // not returned. Other spaces are returned for the caller to place at its next operator.
        if (count > 0)
        {
            result = CreateSpaceAttr(count);
            if (intersection != null)
            {
                // Count - 1 is the position of the intersection token added just above, so the
                // attribute lands immediately before it.
                _tokens.Insert(_tokens.Count - 1, result);
                result = null;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the tAttr through the factory with the two fixed constants, casts the result to
    /// AttrToken and records how many spaces it stands for.
    /// </summary>
    private AttrToken CreateSpaceAttr(int count)
    {
        AttrToken attr = (AttrToken)FormulaUtil.cmz(FormulaToken.tAttr, (ushort)SpaceAttrOption, (ushort)SpaceAttrData);
        attr.SpaceCount = count;
        return attr;
    }

    /// <summary>
    /// The top pending attribute from ewp is appended only when the operand had no leading-space
    /// attribute of its own; a local one takes precedence and the pending one keeps waiting.
    /// </summary>
    private void AddPendingAttr(AttrToken spaceToken)
    {
        if (spaceToken == null && ewp.Count > 0)
        {
            _tokens.Add(ewp.Pop());
        }
    }

    /// <summary>
    /// The loop repeats only after a Space token: leading spaces become an attribute that is
    /// appended at once, and the operand is read on the next pass, with spaceToken telling the
    /// branches a local space exists. The result is not appended here; ParseExpression adds it,
    /// after any tokens the branch itself emitted.
    /// </summary>
    private Ptg ParseOperand(Priority priority, Dictionary<Type, ParseHandler> handlers, int argIndex, ref ParseFlags flags, ParseParameters parameters)
    {
        Ptg result = null;
        AttrToken spaceToken = null;
        CultureInfo culture = _workbook.AppImplementation.vbx();
        bool repeat;
        do
        {
            repeat = false;
            FormulaToken token = _reader.afew;
            switch (token)
            {
                case FormulaToken.tAdd:
                    _reader.affg();
                    AddPendingAttr(spaceToken);
                    // A unary sign uses its operand as a value, so ReferenceFlag becomes ValueFlag
                    // for the rest of this expression, since flags is passed by ref.
                    if ((flags & ReferenceFlag) != 0)
                    {
                        flags = (flags & ~ReferenceFlag) | ValueFlag;
                    }
                    // The operand is parsed at UnaryMinus priority, so only operators ranked above
                    // it join the operand; -A1 gives A1 followed by the unary token.
                    ParseExpression(Priority.UnaryMinus, handlers, argIndex, flags, parameters);
                    result = new UnaryOperatorToken(RecordTableEnumerator.b("", 1));
                    break;
                case FormulaToken.tSub:
                    _reader.affg();
                    AddPendingAttr(spaceToken);
                    if ((flags & ReferenceFlag) != 0)
                    {
                        flags = (flags & ~ReferenceFlag) | ValueFlag;
                    }
                    ParseExpression(Priority.UnaryMinus, handlers, argIndex, flags, parameters);
                    result = new UnaryOperatorToken(RecordTableEnumerator.b("", 1));
                    break;
                case FormulaToken.tParentheses:
                    // The space attribute appended before '(' is taken back out and re-added after
                    // the inner tokens, so it follows the parenthesized group.
                    if (spaceToken != null)
                    {
                        _tokens.RemoveAt(_tokens.Count - 1);
                    }
                    _reader.affg();
                    // ReferenceFlag is removed for the inner expression, so inside a function
                    // argument (A1,B1) is parsed as a union rather than two arguments, unless
                    // ValueFlag is set.
                    ParseExpression(Priority.None, handlers, argIndex, flags & ~ReferenceFlag, parameters);
                    if (_reader.afew != FormulaToken.CloseParenthesis)
                    {
                        _reader.affh(RecordTableEnumerator.b("", 1));
                    }
                    if (spaceToken != null)
                    {
                        _tokens.Add(spaceToken);
                    }
                    else if (ewp.Count > 0)
                    {
                        AttrToken pending = ewp.Pop();
                        pending.IsBaxcel = true;
                        _tokens.Add(pending);
                    }
                    // The MissingArgPtg returned here is appended by ParseExpression after the
                    // inner tokens, and the reader then moves past ')'.
                    result = new MissingArgPtg();
                    _reader.affg();
                    break;
                case FormulaToken.tStringConstant:
                    AddPendingAttr(spaceToken);
                    result = new StringPtg(_reader.affs());
                    _reader.affg();
                    break;
                case FormulaToken.tError:
                    AddPendingAttr(spaceToken);
                    result = ParseError(handlers, argIndex, flags, parameters.Worksheet);
                    _reader.affg();
                    break;
                // Texts that fit a ushort (0 to 65535) become NumericPtg. Anything larger or not
                // accepted, for example 70000, falls through to ParseNumber and becomes a
                // NumberPtg holding a double.
                case FormulaToken.tInteger:
                    {
                        // The application culture wins; otherwise the reader's format is used,
                        // which Parse set from the thread culture.
                        NumberFormatInfo format = culture == null ? _reader.affu() : culture.NumberFormat;
                        ushort value;
                        if (ushort.TryParse(_reader.affs(), NumberStyles.Float, format, out value))
                        {
                            result = new NumericPtg(value);
                            AddPendingAttr(spaceToken);
                            _reader.affg();
                            UpdateFlags(ref flags);
                        }
                        else
                        {
                            result = ParseNumber(culture, spaceToken, ref flags);
                        }
                        break;
                    }
                case FormulaToken.tNumber:
                    result = ParseNumber(culture, spaceToken, ref flags);
                    break;
                case FormulaToken.tArray1:
                    {
                        AddPendingAttr(spaceToken);
                        // The class index comes from FormulaUtil.cmz with ArrayPtg's type and
                        // default 1, is turned into the matching token kind, and the array text is
                        // handed to the factory.
                        int classIndex = FormulaUtil.cmz(typeof(ArrayPtg), 1, handlers, argIndex, flags);
                        FormulaToken arrayToken = ArrayPtg.__n4e07408562bedb8b60ce05c1(classIndex);
                        result = CreateTokenFromText(arrayToken, parameters);
                        _reader.affg();
                        break;
                    }
                case FormulaToken.tFunction1:
                    // ParseFunction reads the name, arguments and closing parenthesis itself, so
                    // no advance follows.
                    result = ParseFunction(handlers, argIndex, flags, parameters);
                    break;
                case FormulaToken.CloseParenthesis:
                case FormulaToken.Comma:
                    // An empty argument such as SUM(,1): the reader does not advance, so
                    // ParseExpression next sees the comma or parenthesis and ends the argument
                    // there.
                    AddPendingAttr(spaceToken);
                    result = FormulaUtil.cmy(FormulaToken.tMissingArgument);
                    break;
                case FormulaToken.ValueTrue:
                    result = new BooleanPtg(true);
                    _reader.affg();
                    break;
                case FormulaToken.ValueFalse:
                    AddPendingAttr(spaceToken);
                    result = new BooleanPtg(false);
                    _reader.affg();
                    break;
                case FormulaToken.Space:
                    // The attribute is in the list before the operand's tokens, and the loop runs
                    // again to read the operand that follows the spaces.
                    spaceToken = CreateSpaceAttr(_reader.affs().Length);
                    _tokens.Add(spaceToken);
                    _reader.affg();
                    repeat = true;
                    break;
                case FormulaToken.Identifier:
                case FormulaToken.Identifier3D:
                    {
                        // The text is captured before affg because after the advance the reader
                        // reports the next token. ParseIdentifier then checks afex for
                        // Identifier3D.
                        string name = _reader.affs();
                        if (_reader.affs() == RecordTableEnumerator.b("", 1))
                        {
                            _reader.afew = FormulaToken.tError;
                        }
                        _reader.affg();
                        // UpdateFlags sees the token after the identifier: in A1:B1 the ':' keeps
                        // ReferenceFlag, while in A1+1 the '+' switches to ValueFlag.
                        UpdateFlags(ref flags);
                        result = ParseIdentifier(name, handlers, argIndex, flags, parameters);
                        break;
                    }
                case FormulaToken.DDELink:
                    result = ParseDdeLink(handlers, argIndex, flags, parameters);
                    break;
                default:
                    break;
            }
        }
        while (repeat);

        return result;
    }

    /// <summary>
    /// First parses with the application or reader format. On any exception it retries with a
    /// second, fixed culture, and if that fails too it passes a formatted message and the exception
    /// to affe, leaving the result null. The pending space, the advance and the flag update then
    /// follow the same way for both outcomes.
    /// </summary>
    private Ptg ParseNumber(CultureInfo culture, AttrToken spaceToken, ref ParseFlags flags)
    {
        Ptg result = null;
        try
        {
            NumberFormatInfo format = culture == null ? _reader.affu() : culture.NumberFormat;
            double value = double.Parse(_reader.affs(), NumberStyles.Float, format);
            result = new NumberPtg(value);
        }
        catch (Exception)
        {
            try
            {
                double value = double.Parse(_reader.affs(), NumberStyles.Float, new CultureInfo(RecordTableEnumerator.b("", 1)).NumberFormat);
                result = new NumberPtg(value);
            }
            catch (Exception ex)
            {
                _reader.affe(string.Format(RecordTableEnumerator.b("", 1), _reader.affs()), ex);
            }
        }

        AddPendingAttr(spaceToken);
        _reader.affg();
        UpdateFlags(ref flags);
        return result;
    }

    /// <summary>
    /// Only acts while ReferenceFlag is set. The flag stays when the next token is a comma, the
    /// end, ')', spaces or ':', where the operand stands alone or forms a range. Any other next
    /// token, such as + or &amp;, means the operand feeds a value, so ValueFlag replaces it.
    /// Because flags is a ref to ParseExpression's local, the change holds for the rest of that
    /// expression.
    /// </summary>
    private void UpdateFlags(ref ParseFlags flags)
    {
        if ((flags & ReferenceFlag) == 0)
        {
            return;
        }

        FormulaToken token = _reader.afew;
        if (token != FormulaToken.Comma
            && token != FormulaToken.EndOfFormula
            && token != FormulaToken.CloseParenthesis
            && token != FormulaToken.Space
            && token != FormulaToken.tCellRange)
        {
            flags = (flags & ~ReferenceFlag) | ValueFlag;
        }
    }

    /// <summary>
    /// A DDE link arrives as three consecutive tokens (application, topic, item) read in that
    /// order. afew is set to None before the final advance. Null parameters throw
    /// ArgumentNullException.
    /// </summary>
    private Ptg ParseDdeLink(Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }

        string application = _reader.affs();
        _reader.affg();
        string topic = _reader.affs();
        _reader.affg();
        string item = _reader.affs();
        _reader.afew = FormulaToken.None;
        _reader.affg();
        return CreateDdeLinkPtg(application, topic, item, handlers, argIndex, flags, parameters);
    }

    private Ptg CreateDdeLinkPtg(string application, string topic, string item, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        // The extern book is keyed by application and topic joined with a fixed separator; an
        // existing entry is reused, otherwise a DDE book is added and fetched by its new index.
        string linkName = string.Concat(application, RecordTableEnumerator.b("", 14), topic);
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        XlsExternBookCollection externBooks = workbook.ExternWorkbooks;
        XlsExternWorkbook externBook = externBooks[linkName];
        int bookIndex;
        if (externBook != null)
        {
            bookIndex = externBook.Index;
        }
        else
        {
            bookIndex = externBooks.AddDDEFile(linkName);
            externBook = externBooks[bookIndex];
        }

        ExternNameList names = externBook.ExternNames;
        // A negative fbg result means the item is not yet listed, and fbe(item) supplies the index
        // used from then on.
        int nameIndex = names.fbg(item);
        if (nameIndex < 0)
        {
            nameIndex = names.fbe(item);
        }

        ExternNameEntry entry = names.fbe(nameIndex);
        entry.fbq().awsj((ushort)DdeNameOptions);
        int classIndex = FormulaUtil.cmz(typeof(ArrayPtg), 1, handlers, argIndex, flags);
        FormulaToken token = NameXPtg.alue(classIndex);
        NameXPtg ptg = (NameXPtg)FormulaUtil.cmy(token);
        // The stored name index is one-based: entry 0 is written as 1.
        ptg.alue((ushort)(nameIndex + 1));
        ptg.__n4a44dc15364204a80fe80e90((ushort)bookIndex);
        return ptg;
    }

    /// <summary>
    /// For a 3-D identifier the text splits at the last '!': Sheet1!A1 gives sheet "Sheet1" and
    /// identifier "A1". An empty sheet part, as in !A1, leaves referenceIndex at -1 and
    /// separatorIndex at 0, which later marks a BitFlagHelper result with IsIER3D. For plain
    /// identifiers separatorIndex stays 1, so that mark never applies.
    /// </summary>
    private Ptg ParseIdentifier(string identifier, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        if (identifier == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }

        if (identifier.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 9));
        }

        Ptg result = null;
        int referenceIndex = -1;
        int separatorIndex = 1;
        if (_reader.afex == FormulaToken.Identifier3D)
        {
            separatorIndex = identifier.LastIndexOf('!');
            if (separatorIndex < 0)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
            }

            string sheetName = identifier.Substring(0, separatorIndex);
            identifier = identifier.Substring(separatorIndex + 1);
            if (sheetName != "")
            {
                referenceIndex = GetSheetReferenceIndex(sheetName, parameters);
            }
        }

        // Resolution order is an existing name first, then a cell or area reference, and only then
        // a newly created name; a defined name spelled like a reference therefore wins over the
        // reference.
        if (!TryCreateNamePtg(identifier, parameters, handlers, argIndex, flags, referenceIndex, out result)
            && !TryCreateCellReference(identifier, handlers, argIndex, flags, parameters, out result, referenceIndex))
        {
            result = CreateNamePtg(identifier, parameters, handlers, argIndex, flags, referenceIndex);
        }

        if (separatorIndex == 0 && result is BitFlagHelper)
        {
            result.IsIER3D = true;
        }

        return result;
    }

    /// <summary>
    /// Looks names up but never adds them. With a sheet prefix it uses that sheet's names, or the
    /// workbook's when the sheet is not found. Without a prefix it uses only the parameters'
    /// worksheet names when there is a worksheet, otherwise the workbook names. External references
    /// use the extern book's names through fbg, where a negative index means absent. Returns true
    /// exactly when a token was made.
    /// </summary>
    private bool TryCreateNamePtg(string name, ParseParameters parameters, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, int referenceIndex, out Ptg result)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
        }

        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        result = null;
        if (referenceIndex < 0 || workbook.IsLocalReference(referenceIndex))
        {
            IWorksheet worksheet = parameters.Worksheet;
            INamedRange namedRange;
            if (referenceIndex != -1)
            {
                IWorksheet sheet = workbook.GetSheetByReference(referenceIndex, false);
                INameRanges names;
                if (sheet != null)
                {
                    names = sheet.Names;
                }
                else
                {
                    names = workbook.Names;
                }
                namedRange = names[name];
            }
            else if (worksheet != null)
            {
                namedRange = worksheet.Names[name];
            }
            else
            {
                namedRange = workbook.Names[name];
            }

            if (namedRange != null)
            {
                result = CreateNameToken(referenceIndex, namedRange.Index, parameters, handlers, argIndex, flags);
            }
        }
        else
        {
            int bookIndex = workbook.GetBookIndex(referenceIndex);
            XlsExternWorkbook externBook = workbook.ExternWorkbooks[bookIndex];
            ExternNameList externNames = externBook.ExternNames;
            int nameIndex = externNames.fbg(name);
            if (nameIndex >= 0)
            {
                result = CreateNameToken(referenceIndex, nameIndex, parameters, handlers, argIndex, flags);
            }
        }

        return result != null;
    }

    /// <summary>
    /// Removes surrounding quotes, then splits an optional path, a [book] part and the sheet name.
    /// "dir\[Book1]Data" gives path "dir\", book "Book1", sheet "Data". With no ']' the name is a
    /// local sheet. ParseIdentifier calls this only with a non-empty sheet part, so index 0 exists.
    /// </summary>
    private int GetSheetReferenceIndex(string sheetName, ParseParameters parameters)
    {
        int length = sheetName.Length;
        if (sheetName[0] == '\'' && sheetName[length - 1] == '\'')
        {
            sheetName = sheetName.Substring(1, length - 2);
        }

        string bookPath = null;
        string bookName = null;
        int openIndex = sheetName.IndexOf('[');
        int closeIndex = sheetName.IndexOf(']');
        int nameStart = closeIndex > 0 ? closeIndex + 1 : 0;
        // A '[' at position 0 leaves the path null; only text before a later '[' counts as a path.
        if (openIndex > 0)
        {
            bookPath = sheetName.Substring(0, openIndex);
        }

        if (closeIndex > 0)
        {
            bookName = sheetName.Substring(openIndex + 1, closeIndex - openIndex - 1);
        }

        string name = sheetName.Substring(nameStart);
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        if (bookName == null)
        {
            return workbook.AddSheetReference(name);
        }

        XlsExternWorkbook externBook;
        int bookIndex;
        // While loading, a numeric book name without a path is a one-based extern book index:
        // [2]Data uses ExternWorkbooks[1]. [0] inserts the self supbook, and its returned index
        // plus one undoes the minus one below.
        if (workbook.Loading && bookPath == null && int.TryParse(bookName, out bookIndex))
        {
            if (bookIndex == 0)
            {
                bookIndex = workbook.ExternWorkbooks.InsertSelfSupbook() + 1;
            }
            externBook = workbook.ExternWorkbooks[bookIndex - 1];
        }
        else
        {
            externBook = workbook.ExternWorkbooks.enb(bookName, bookPath);
        }

        // With no sheet name after the book, 65534 is used. Either way the same value is passed as
        // both first and last sheet of the reference.
        int sheetIndex = (name != null && name.Length > 0) ? externBook.ckb(name) : 65534;
        return _workbook.AddSheetReference(externBook.Index, sheetIndex, sheetIndex);
    }

    /// <summary>
    /// flags is a local copy, so turning ValueFlag back into ReferenceFlag affects only this call
    /// and its arguments. The name is uppercased and a fixed prefix string is removed before
    /// lookup.
    /// </summary>
    private Ptg ParseFunction(Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        if ((flags & ValueFlag) != 0)
        {
            flags = (flags & ~ValueFlag) | ReferenceFlag;
        }

        string name = _reader.affs().ToUpper();
        if (name.StartsWith(RecordTableEnumerator.b("", 6)))
        {
            name = name.Replace(RecordTableEnumerator.b("", 6), string.Empty);
        }

        Ptg result = null;
        AttrToken spaceToken = null;
        // When spaces preceded the name, the last token is the attribute that ParseOperand's Space
        // case appended. It is lifted out, unless IsBaxcel marks it as belonging to a
        // parenthesized group, and placed after the call's tokens.
        if (_reader.afex == FormulaToken.Space)
        {
            int lastIndex = _tokens.Count - 1;
            AttrToken lastAttr = (AttrToken)_tokens[lastIndex];
            if (!lastAttr.IsBaxcel)
            {
                spaceToken = lastAttr;
                _tokens.RemoveAt(lastIndex);
            }
        }

        ExcelFunction function;
        int bookIndex;
        int nameIndex;
        if (name == RecordTableEnumerator.b("", 6))
        {
            // IF receives the lifted space attribute itself, because its jump sizes must include
            // it; clearing spaceToken keeps it from being appended twice.
            result = ParseIfFunction(handlers, argIndex, flags, parameters, spaceToken);
            spaceToken = null;
        }
        else if (FormulaUtil.FunctionAliasToId.TryGetValue(name, out function))
        {
            // Known functions that the workbook version cannot hold are parsed as custom
            // functions, and a workbook name is registered for them.
            if (!IsFunctionSupported(function, _workbook.Version))
            {
                result = ParseCustomFunction(handlers, argIndex, flags, parameters, true);
            }
            else
            {
                result = CreateFunctionPtg(function, handlers, argIndex, flags, parameters);
            }
        }
        else if (FormulaUtil.cmz(_reader.affs(), parameters.Workbook, out bookIndex, out nameIndex)
            || !TryParseXlsxFunction(ref result, handlers, argIndex, flags, parameters))
        {
            result = ParseCustomFunction(handlers, argIndex, flags, parameters, false);
        }

        if (spaceToken != null)
        {
            _tokens.Add(spaceToken);
        }
        else if (ewp.Count > 0)
        {
            // With no local space, a space waiting on ewp follows the call and gets LowByte 4,
            // which the local-space path does not set.
            AttrToken pending = ewp.Pop();
            pending.LowByte = 4;
            _tokens.Add(pending);
        }

        return result;
    }

    /// <summary>
    /// Versions 5 and above accept every function. Below 5, functions for which
    /// FormulaUtil.cmy(function) is true are rejected. Below 4, those for which
    /// FormulaUtil.cmz(function) is true are rejected as well.
    /// </summary>
    private bool IsFunctionSupported(ExcelFunction function, ExcelVersion version)
    {
        bool result = true;
        if ((int)version < 5)
        {
            if (FormulaUtil.cmy(function))
            {
                result = false;
            }
            else if ((int)version < 4 && FormulaUtil.cmz(function))
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Never applies to Version97to2003 workbooks. The uppercased name must equal an XLSXFunction
    /// member exactly, since both IsDefined and Parse here compare case-sensitively, and the enum
    /// value is then reused as an ExcelFunction.
    /// </summary>
    private bool TryParseXlsxFunction(ref Ptg result, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        string name = _reader.affs();
        name = name.ToUpper();
        if (parameters.Workbook.Version == ExcelVersion.Version97to2003)
        {
            return false;
        }

        if (!Enum.IsDefined(typeof(XLSXFunction), name))
        {
            return false;
        }

        XLSXFunction function = (XLSXFunction)Enum.Parse(typeof(XLSXFunction), name, false);
        result = CreateFunctionPtg((ExcelFunction)function, handlers, argIndex, flags, parameters);
        return true;
    }

    /// <summary>
    /// Tries an area first, then a single cell, using the parameters' R1C1 setting and current cell
    /// position for both. Text that is neither returns false with a null result. With a sheet
    /// reference, the result is replaced by what its ICloneableRange member returns for
    /// referenceIndex.
    /// </summary>
    private bool TryCreateCellReference(string text, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters, out Ptg result, int referenceIndex)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        if (text == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        bool found = true;
        result = null;
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        bool isR1C1 = parameters.IsR1C1;
        int cellRow = parameters.CellRow;
        int cellColumn = parameters.CellColumn;
        string firstRow;
        string firstColumn;
        string lastRow;
        string lastColumn;
        FormulaToken token;
        if (_workbook.FormulaUtil.cmz(text, isR1C1, out firstRow, out firstColumn, out lastRow, out lastColumn))
        {
            token = AreaPtg.AreaTokenFromIndex(FormulaUtil.cmz(typeof(AreaPtg), 0, handlers, argIndex, flags));
            result = FormulaUtil.cmz(token, cellRow, cellColumn, firstRow, firstColumn, lastRow, lastColumn, isR1C1, (IWorkbook)workbook);
        }
        else if (FormulaUtil.IsCell(text, isR1C1, out firstRow, out firstColumn))
        {
            bool isAbsolute = false;
            if (firstColumn != null)
            {
                isAbsolute = firstColumn.Contains(AbsoluteMarker.ToString());
            }

            // Only the column part is checked for '$': $A1 takes the BitFlagHelper path, while A$1
            // can still use the RelativeRefToken handler, whose class index is shifted by one.
            if (!isAbsolute && handlers != null && handlers.ContainsKey(typeof(RelativeRefToken)))
            {
                int classIndex = FormulaUtil.cmz(typeof(RelativeRefToken), 0, handlers, argIndex, flags) + 1;
                token = RelativeRefToken.__n4e07408562bedb8b60ce05c1(classIndex);
            }
            else
            {
                int classIndex = FormulaUtil.cmz(typeof(BitFlagHelper), 0, handlers, argIndex, flags);
                token = BitFlagHelper.__n4e07408562bedb8b60ce05c1(classIndex);
            }

            result = FormulaUtil.cmz(token, cellRow, cellColumn, firstRow, firstColumn, isR1C1);
        }
        else
        {
            found = false;
        }

        if (found && referenceIndex != -1)
        {
            result = (result as ICloneableRange).__n5feceb66ffc86f38d952786c(referenceIndex);
        }

        return found;
    }

    /// <summary>
    /// Same local-or-external split as TryCreateNamePtg, but both branches create a missing name
    /// instead of failing.
    /// </summary>
    private Ptg CreateNamePtg(string name, ParseParameters parameters, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, int referenceIndex)
    {
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        if (referenceIndex < 0 || workbook.IsLocalReference(referenceIndex))
        {
            return CreateLocalNamePtg(referenceIndex, name, parameters, handlers, argIndex, flags);
        }

        return CreateExternNamePtg(referenceIndex, name, parameters, handlers, argIndex, flags);
    }

    /// <summary>
    /// Looks the name up in the extern book behind referenceIndex and adds it through fbe when fbg
    /// reports a negative index. A negative referenceIndex throws, since an extern name needs a
    /// sheet reference.
    /// </summary>
    private Ptg CreateExternNamePtg(int referenceIndex, string name, ParseParameters parameters, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }

        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }

        if (referenceIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
        }

        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        int bookIndex = workbook.GetBookIndex(referenceIndex);
        XlsExternWorkbook externBook = workbook.ExternWorkbooks[bookIndex];
        ExternNameList externNames = externBook.ExternNames;
        int nameIndex = externNames.fbg(name);
        if (nameIndex < 0)
        {
            nameIndex = externNames.fbe(name);
        }

        return CreateNameToken(referenceIndex, nameIndex, parameters, handlers, argIndex, flags);
    }

    /// <summary>
    /// Lookup order: with a sheet reference, that sheet's names (or the workbook's if the sheet is
    /// absent) by indexer, then GetByName. Without one, the worksheet's names, then the workbook's.
    /// An unknown name throws InvalidPtgException when ThrowOnUnknownNames is set, otherwise it is
    /// added: "Total" with no prefix is added to workbook.Names.
    /// </summary>
    private Ptg CreateLocalNamePtg(int referenceIndex, string name, ParseParameters parameters, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
        }

        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        XlsWorksheet worksheet = parameters.Worksheet as XlsWorksheet;
        INameRanges names;
        INamedRange namedRange;
        if (referenceIndex != -1)
        {
            IWorksheet sheet = workbook.GetSheetByReference(referenceIndex, false);
            if (sheet != null)
            {
                names = (sheet as XlsWorksheet).Names;
            }
            else
            {
                names = workbook.Names;
            }

            namedRange = names[name];
            if (namedRange == null)
            {
                namedRange = names.GetByName(name);
            }
        }
        else
        {
            namedRange = worksheet != null ? worksheet.Names[name] : null;
            if (namedRange == null)
            {
                namedRange = workbook.Names[name];
            }

            names = workbook.Names;
        }

        if (namedRange == null)
        {
            if (workbook.ThrowOnUnknownNames)
            {
                throw new InvalidPtgException(name + RecordTableEnumerator.b("", 14));
            }

            namedRange = names.Add(name);
        }

        return CreateNameToken(referenceIndex, namedRange.Index, parameters, handlers, argIndex, flags);
    }

    /// <summary>
    /// A non-negative referenceIndex yields a NameXPtg built from (referenceIndex, nameIndex);
    /// otherwise a NamePtg from nameIndex alone. Both take their class index from FormulaUtil.cmz
    /// with default 0.
    /// </summary>
    private Ptg CreateNameToken(int referenceIndex, int nameIndex, ParseParameters parameters, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags)
    {
        Ptg result;
        if (referenceIndex >= 0)
        {
            FormulaToken token = NameXPtg.alue(FormulaUtil.cmz(typeof(NameXPtg), 0, handlers, argIndex, flags));
            result = FormulaUtil.cmz(token, new object[] { referenceIndex, nameIndex });
        }
        else
        {
            FormulaToken token = NamePtg.__n4e07408562bedb8b60ce05c1(FormulaUtil.cmz(typeof(NamePtg), 0, handlers, argIndex, flags));
            result = FormulaUtil.cmz(token, new object[] { nameIndex });
        }

        return result;
    }

    /// <summary>
    /// A non-empty sheetName replaces the parameters' worksheet; if that sheet does not exist, only
    /// workbook names are searched. Returns null when nothing matches and never adds a name.
    /// </summary>
    private Ptg FindNamePtg(string sheetName, string name, ParseParameters parameters, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags)
    {
        IWorkbook workbook = parameters.Workbook;
        IWorksheet worksheet = parameters.Worksheet;
        if (sheetName != null && sheetName.Length > 0)
        {
            worksheet = workbook.Worksheets[sheetName];
        }

        INamedRange namedRange = worksheet != null ? ((XlsWorksheet)worksheet).Names[name] : null;
        if (namedRange == null)
        {
            namedRange = workbook.Names[name];
        }

        Ptg result = null;
        if (namedRange != null)
        {
            int index = namedRange.Index;
            FormulaToken token = NamePtg.__n4e07408562bedb8b60ce05c1(FormulaUtil.cmz(typeof(NamePtg), 0, handlers, argIndex, flags));
            result = FormulaUtil.cmz(token, new object[] { index });
        }

        return result;
    }

    /// <summary>
    /// True only for a non-empty name that the Worksheets indexer does not find; null or empty
    /// counts as not missing.
    /// </summary>
    private bool IsMissingSheet(IWorkbook workbook, string sheetName)
    {
        if (sheetName == null || sheetName.Length == 0)
        {
            return false;
        }

        return workbook.Worksheets[sheetName] == null;
    }

    /// <summary>
    /// ParseArguments returns one offset before the first argument plus one after each argument, so
    /// Count - 1 is the argument count: ROUND(A1,2) gives three offsets and two arguments.
    /// Fixed-arity functions get a FunctionPtg, and a count mismatch is passed to affe. Others get
    /// a FunctionVarToken carrying the count.
    /// </summary>
    private Ptg CreateFunctionPtg(ExcelFunction function, Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters)
    {
        FunctionPtg result;
        List<int> offsets = ParseArguments(flags, handlers, parameters, function);
        int paramCount;
        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out paramCount))
        {
            if (paramCount != offsets.Count - 1)
            {
                _reader.affe(RecordTableEnumerator.b("", 6) + function, null);
            }

            int classIndex = FormulaUtil.cmz(typeof(FunctionPtg), 0, handlers, argIndex, flags);
            FormulaToken token = FunctionPtg.FromIndex(classIndex);
            result = (FunctionPtg)FormulaUtil.cmz(token, function);
        }
        else
        {
            int classIndex = FormulaUtil.cmz(typeof(FunctionVarToken), 0, handlers, argIndex, flags);
            FormulaToken token = FunctionVarToken.__n4e07408562bedb8b60ce05c1(classIndex);
            result = (FunctionPtg)FormulaUtil.cmz(token, function);
            result.ParamCount = (byte)(offsets.Count - 1);
        }

        return result;
    }

    /// <summary>
    /// offsets[1] ends the condition, offsets[2] the true branch and offsets[3] the false branch;
    /// two or three arguments are allowed. A first tAttr (option 2) goes between the condition and
    /// the true branch, and a goto tAttr goes after the true branch. For example, with a 3-byte
    /// true branch and a 3-byte false branch, trueSize is 7, jumpSize 7, and the goto carries 10.
    /// </summary>
    private Ptg ParseIfFunction(Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters, AttrToken spaceToken)
    {
        List<int> offsets = ParseArguments(flags, handlers, parameters, ExcelFunction.IF);
        int paramCount = offsets.Count - 1;
        if (paramCount > 3 || paramCount < 2)
        {
            _reader.affe(RecordTableEnumerator.b("", 12), null);
        }

        int conditionEnd = offsets[1];
        int trueEnd = offsets[2];
        // GetTokensSize throws on an empty range, but an empty argument still leaves a
        // MissingArgument token, so each branch has at least one token.
        int trueSize = GetTokensSize(conditionEnd, offsets[2], parameters) + 4;
        int jumpSize = paramCount == 3 ? GetTokensSize(trueEnd, offsets[3], parameters) + 4 : 0;
        AttrToken pending = null;
        if (ewp.Count > 0)
        {
            pending = ewp.Pop();
            pending.LowByte = 4;
            // The pending and local space attributes are appended after the false branch, so their
            // sizes count toward the jump past it.
            jumpSize += pending.GetSize(parameters.Version);
        }

        if (spaceToken != null)
        {
            jumpSize += spaceToken.GetSize(parameters.Version);
        }

        _tokens.Insert(conditionEnd, FormulaUtil.cmz(FormulaToken.tAttr, new object[] { 2, trueSize }));
        // The insert above shifted every later token by one, so the recorded end of the true
        // branch moves with it.
        trueEnd++;
        int gotoOption = (flags & NoJumpFlag) == 0 ? 8 : 0;
        _tokens.Insert(trueEnd, FormulaUtil.cmz(FormulaToken.tAttr, new object[] { gotoOption, jumpSize + 3 }));
        if (spaceToken != null)
        {
            _tokens.Add(spaceToken);
        }

        if (pending != null)
        {
            _tokens.Add(pending);
        }

        if (paramCount == 3)
        {
            // With a false branch, a last goto attribute with fixed 3 is appended after it, just
            // before the IF token itself.
            _tokens.Add(FormulaUtil.cmz(FormulaToken.tAttr, new object[] { gotoOption, 3 }));
        }

        int classIndex = FormulaUtil.cmz(typeof(FunctionVarToken), 1, handlers, argIndex, flags);
        FormulaToken token = FunctionVarToken.__n4e07408562bedb8b60ce05c1(classIndex);
        FunctionPtg result = (FunctionPtg)FormulaUtil.cmz(token, ExcelFunction.IF);
        result.ParamCount = (byte)(offsets.Count - 1);
        return result;
    }

    /// <summary>
    /// Resolves the name to book and name indices. When FormulaUtil.cmz does not resolve it, a
    /// workbook name flagged IsFunction is added if registerName is set; otherwise affe receives an
    /// error message. The name token is appended before the arguments, so ParamCount equals
    /// offsets.Count, one more than the argument count: MYFN(1,2) gives 3.
    /// </summary>
    private Ptg ParseCustomFunction(Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, ParseParameters parameters, bool registerName)
    {
        int bookIndex;
        int nameIndex;
        if (!FormulaUtil.cmz(_reader.affs(), parameters.Workbook, out bookIndex, out nameIndex))
        {
            if (registerName)
            {
                INamedRange namedRange = _workbook.Names.Add(_reader.affs());
                (namedRange as XlsName).IsFunction = true;
                nameIndex = namedRange.Index;
                bookIndex = -1;
            }
            else
            {
                _reader.affe(_reader.affs() + RecordTableEnumerator.b("", 12), null);
            }
        }

        Ptg namePtg;
        if (bookIndex != -1)
        {
            namePtg = FormulaUtil.cmz(FormulaToken.tNameX1, new object[] { bookIndex, nameIndex });
        }
        else
        {
            namePtg = FormulaUtil.cmz(FormulaToken.tName1, new object[] { nameIndex });
        }

        _tokens.Add(namePtg);
        List<int> offsets = ParseArguments(flags, handlers, parameters, ExcelFunction.CustomFunction);
        int classIndex = FormulaUtil.cmz(typeof(FunctionVarToken), 1, handlers, argIndex, flags);
        FormulaToken token = FunctionVarToken.__n4e07408562bedb8b60ce05c1(classIndex);
        FunctionVarToken result = (FunctionVarToken)FormulaUtil.cmz(token, ExcelFunction.CustomFunction);
        result.ParamCount = (byte)offsets.Count;
        return result;
    }

    /// <summary>
    /// Sums GetSize over the half-open range [start, end) for the parameters' version. start must
    /// be non-negative and below end, otherwise ArgumentOutOfRangeException is thrown.
    /// </summary>
    private int GetTokensSize(int start, int end, ParseParameters parameters)
    {
        if (start < 0 || start >= end)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
        }

        int size = 0;
        for (int i = start; i < end; i++)
        {
            Ptg ptg = _tokens[i];
            size += ptg.GetSize(parameters.Version);
        }

        return size;
    }

    /// <summary>
    /// Per-function argument handlers come from the shared FormulaUtil.cly dictionary, read under a
    /// lock on it, unless UseHandlersFlag asks for the caller's. Arguments never carry TopLevelFlag
    /// and always carry ReferenceFlag. Functions listed in FormulaUtil.cme get a tAttr(1, 0) before
    /// their arguments. F() returns a single offset, meaning zero arguments.
    /// </summary>
    private List<int> ParseArguments(ParseFlags flags, Dictionary<Type, ParseHandler> handlers, ParseParameters parameters, ExcelFunction function)
    {
        Dictionary<Type, ParseHandler> argumentHandlers = null;
        lock (FormulaUtil.cly)
        {
            argumentHandlers = FormulaUtil.cly[function];
        }

        ParseFlags argumentFlags = flags;
        if ((flags & UseHandlersFlag) != 0)
        {
            argumentHandlers = handlers;
        }

        if ((flags & TopLevelFlag) != 0)
        {
            argumentFlags = argumentFlags & ~TopLevelFlag;
        }

        argumentFlags |= ReferenceFlag;
        if (FormulaUtil.IndexOf(FormulaUtil.cme, function) != -1)
        {
            _tokens.Add(FormulaUtil.cmz(FormulaToken.tAttr, (ushort)1, (ushort)0));
        }

        // The reader still points at the function name, so the first affg must land on '(';
        // anything else throws.
        _reader.affg();
        if (_reader.afew != FormulaToken.tParentheses)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
        }

        _reader.affg();
        int argumentIndex = 0;
        List<int> offsets = new List<int>();
        offsets.Add(_tokens.Count);
        while (_reader.afew != FormulaToken.CloseParenthesis)
        {
            // Each argument gets its own index, so handlers can tell arguments apart, and starts
            // at Priority.None. The comma ends it because ReferenceFlag is set.
            ParseExpression(Priority.None, argumentHandlers, argumentIndex, argumentFlags, parameters);
            // A space left before ')' or a comma inside the argument is attached at the argument's
            // end and marked IsBaxcel.
            if (ewp.Count > 0)
            {
                AttrToken pending = ewp.Pop();
                pending.IsBaxcel = true;
                _tokens.Add(pending);
            }

            offsets.Add(_tokens.Count);
            if (_reader.afew == FormulaToken.Comma)
            {
                _reader.affg();
            }

            // A trailing comma, as in F(1,), leaves afew at ')' with afex at the comma; a
            // MissingArgument token and an extra offset make it count as a second argument.
            if (_reader.afew == FormulaToken.CloseParenthesis && _reader.afex == FormulaToken.Comma)
            {
                Ptg missing = FormulaUtil.cmy(FormulaToken.tMissingArgument);
                _tokens.Add(missing);
                offsets.Add(_tokens.Count);
            }

            argumentIndex++;
        }

        // Moves past the closing parenthesis, so the caller sees whatever follows the call.
        _reader.affg();
        return offsets;
    }

    /// <summary>
    /// The factory receives the current token text together with the parameters' FormulaUtility.
    /// </summary>
    private Ptg CreateTokenFromText(FormulaToken token, ParseParameters parameters)
    {
        string text = _reader.affs();
        return FormulaUtil.cmz(token, new object[] { text, parameters.FormulaUtility });
    }

    /// <summary>
    /// The search for '!' starts at the second-to-last character, so a '!' in the final position is
    /// not taken as a sheet separator. Text with a sheet part, such as 'Data'!ERR, gives sheet Data
    /// (quotes trimmed), a sheet reference and a Ref3dErrorToken, and returns early. Other texts
    /// become a RefPtg or Ref3dErrorToken when they end with a fixed suffix, or an error constant
    /// built from ErrorNameToConstructor.
    /// </summary>
    private Ptg ParseError(Dictionary<Type, ParseHandler> handlers, int argIndex, ParseFlags flags, IWorksheet worksheet)
    {
        Ptg result = null;
        string text = _reader.affs();
        if (text == RecordTableEnumerator.b("", 4))
        {
            text = RecordTableEnumerator.b("", 4);
        }

        int separatorIndex = text.LastIndexOf('!', text.Length - 2);
        if (separatorIndex != -1)
        {
            text = text.Substring(0, separatorIndex);
            text = text.Trim('\'');
            int referenceIndex = _workbook.AddSheetReference(text);
            int classIndex = FormulaUtil.cmz(typeof(Ref3dErrorToken), 1, handlers, argIndex, flags);
            FormulaToken token = Ref3dErrorToken.__n4e07408562bedb8b60ce05c1(classIndex);
            result = FormulaUtil.cmy(token);
            ((Ref3dErrorToken)result).__n4a44dc15364204a80fe80e90((ushort)referenceIndex);
            return result;
        }

        if (text.EndsWith(RecordTableEnumerator.b("", 4)))
        {
            int classIndex = FormulaUtil.cmz(typeof(RefPtg), 1, handlers, argIndex, flags);
            FormulaToken token;
            // With no worksheet in the parameters, the 3-D error token is used instead of RefPtg.
            if (worksheet != null)
            {
                token = RefPtg.__n4e07408562bedb8b60ce05c1(classIndex);
            }
            else
            {
                token = Ref3dErrorToken.__n4e07408562bedb8b60ce05c1(classIndex);
            }

            result = FormulaUtil.cmy(token);
        }
        else
        {
            string errorName = _reader.affs();
            ConstructorInfo constructor = FormulaUtil.ErrorNameToConstructor[errorName];
            result = (Ptg)constructor.Invoke(new object[] { errorName });
        }

        // Only results from the non-sheet paths reach this step; any that is a SheetRefToken gets
        // 65535 through its method.
        SheetRefToken sheetRef = result as SheetRefToken;
        if (sheetRef != null)
        {
            sheetRef.__n4a44dc15364204a80fe80e90(65535);
        }

        return result;
    }
}
