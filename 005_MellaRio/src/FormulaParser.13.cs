/*
 * Turns a formula string into a list of Ptg tokens in postfix order by recursive descent over a
 * TokenReader. ParseFormula resets the shared state and calls ParseExpression, which reads one
 * operand through ParseOperand and then loops over binary operators, recursing for each right-hand
 * side so that operands are appended before the operator that joins them. Operands branch into
 * reference, name, function, IF, DDE and error handling, which resolve sheets and names against
 * the workbook and add sheet references, extern books or names when they are absent. Whitespace is
 * kept as space attribute tokens, and those that cannot be placed yet wait on a shared stack that
 * later operators, parentheses and function calls pop. That stack must be empty when ParseFormula
 * finishes.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;

internal partial class FormulaParser
{
    private const string IfFunctionName = "IF";

    /// <summary>
    /// Option value passed with AttrSpaceData when CreateSpaceAttr builds a space attribute token.
    /// </summary>
    private const int AttrSpaceOption = 64;

    /// <summary>
    /// Data value paired with AttrSpaceOption in CreateSpaceAttr.
    /// </summary>
    private const int AttrSpaceData = 256;

    /// <summary>
    /// Written into the options of the extern name record on every DDE link that CreateDdeLinkPtg
    /// resolves, whether the name was found or newly added.
    /// </summary>
    private const int DdeLinkOptions = 32738;

    /// <summary>
    /// Marks an absolute part of a cell address; TryParseCellReference checks only the column text
    /// for it.
    /// </summary>
    private const char AbsoluteReferenceChar = '$';

    /// <summary>
    /// Lexer whose current token, previous token type and token string drive every step; it only
    /// moves forward through NextToken, so each parse method must read TokenString before
    /// advancing.
    /// </summary>
    private readonly TokenReader tokenReader;

    /// <summary>
    /// Source of the culture, defined names, version and sheet references used while resolving
    /// operands.
    /// </summary>
    private readonly XlsWorkbook workbook;

    /// <summary>
    /// Output tokens in postfix order. Entries are appended and also inserted at computed positions
    /// (IF jumps, intersection spaces), so any index recorded earlier is only valid until the next
    /// insertion before it.
    /// </summary>
    private readonly List<Ptg> expressionList = new List<Ptg>();

    /// <summary>
    /// Space attributes that a nested level could not place when it returned at an operator or
    /// closing parenthesis; the next operator, parenthesis, argument or function call that reaches
    /// them pops one and appends it.
    /// </summary>
    private readonly Stack<AttrPtg> spaceAttributes = new Stack<AttrPtg>();

    /// <summary>
    /// Returns the parser's own list, so a later ParseFormula call clears and refills the same
    /// object; callers keeping a result must copy it first.
    /// </summary>
    public List<Ptg> Ptgs
    {
        get
        {
            return expressionList;
        }
    }

    /// <summary>
    /// Forwards to the token reader; ParseFormula overwrites this on each call from the workbook or
    /// thread culture, so a value set here lasts only until the next parse.
    /// </summary>
    public NumberFormatInfo NumberFormat
    {
        get
        {
            return tokenReader.NumberFormat;
        }
        set
        {
            tokenReader.NumberFormat = value;
        }
    }

    /// <summary>
    /// Each parser owns a TokenReader built from the same workbook; a null workbook is rejected
    /// before any state is set.
    /// </summary>
    public FormulaParser(XlsWorkbook book)
    {
        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("ns'坱圳坵垷垩垹垴垺坖垸坵垴圓场坵埀圼坳坔垴圻埁垷垸坳坔坿均垹坵堯坳坵垗坷垹垹埁垴坵坏垩埀坿场垹坯坳埃坵垳坲坺垹坯坳塩均垴塩均坺垿坫坷垴坿坵坳坺垴塍坱坺垸坿坵垳坯埀坵坳埁垴埀坶垩埃垺坿堗坳埃垶垩埂埀坿埂垩埀坴垹垸埂坺垳垷垳堗塍坳坳均垵塍堗坿垹塍堗坸堗坵垳埽塍塇垸坵垴圓场垷垴垳坏垩埀坿埂垩埀坴垹垸埂坺垳垷垳堗塍坳坳均坲塍垳埼塍堗坳垺垹坷埽" + "垿坸埂垴垶坿垴垹坳坺埁坼坳埃圯坵塄墒坳圼垷垷垭垸坺垸埂坿埀场垹垴" + '\x1D', 3));
        }

        workbook = book;
        tokenReader = new TokenReader(book);
    }

    /// <summary>
    /// Sets the character the token reader treats as the separator between function arguments.
    /// </summary>
    public void AppendChar(char listSep, char decimalSep)
    {
        tokenReader.SetArgumentSeparator(listSep);
    }

    /// <summary>
    /// Parses one formula into Ptgs, replacing any earlier result. Null input throws
    /// ArgumentNullException and input made only of spaces throws ArgumentException. Because the
    /// list and the space stack are fields, one instance must not parse two formulas at the same
    /// time.
    /// </summary>
    internal void ParseFormula(string strFmla, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        if (strFmla == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("ns'坱圳坵垷垩垹垴垺坠埂垸坫均垶垺坵埀圼坳坔垴圻埁垷垸坳坔坿均垹坵堯坳坵垗坷垹垹埁垴坵坏垩埀坿场垹坯坳埃坵垳坲坺垹坯坳塩均垴塩均坺垿坫坷垴坿坵坳坺垴塍坱坺垸坿坵垳坯埀坵坳埁垴埀坶垩埃垺坿堗坳埃垶垩埂埀坿埂垩埀坴垹垸埂坺垳垷垳堗塍坳坳均垵塍堗坿垹塍堗坸堗坵垳埽塍塇垸坵垴圓场垷垴垳坏垩埀坿埂垩埀坴垹垸埂坺垳垷垳堗塍坳坳均坲塍垳埼塍堗坳垺垹坷埽" + '\x1E', 13));
        }

        // Only trailing spaces are removed; leading and inner spaces reach the token reader and
        // become space tokens. Trimming also means no space token can come just before
        // EndOfFormula.
        strFmla = strFmla.TrimEnd(' ');
        if (strFmla.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("ns'坱圳坵垷垩垹垴垺坠埂垸坫均垶垺坵埀圼坳坔垴圻埁垷垸坳坔坿均垹坵堯坳坵垗坷垹垹埁垴坵坏垩埀坿场垹坯坳埃坵垳坲坺垹坯坳塩均垴塩均坺垿坫坷垴坿坵坳坺垴塍坱坺垸坿坵垳坯埀坵坳埁垴埀坶垩埃垺坿堗坳埃垶垩埂埀坿埂垩埀坴垹垸埂坺垳垷垳堗塍坳坳均垵塍堗坿垹塍堗坸堗坵垳埽塍塇垸坵垴圓场垷垴垳坏垩埀坿埂垩埀坴垹垸埂坺垳垷垳堗塍坳坳均坲塍垳埼塍堗坳垺垹坷埽" + '\x1D', 13));
        }

        // The application's culture decides how numbers are read; without one, the current thread
        // culture is used.
        CultureInfo culture = workbook.AppImplementation.GetCulture();
        if (culture == null)
        {
            tokenReader.NumberFormat = Thread.CurrentThread.CurrentCulture.NumberFormat;
        }
        else
        {
            tokenReader.NumberFormat = culture.NumberFormat;
        }

        // Both collections are cleared before the first token is read, so attributes left on the
        // stack by an earlier failed parse cannot leak into this one.
        expressionList.Clear();
        spaceAttributes.Clear();
        tokenReader.SetFormula(strFmla);
        // Primes the reader so TokenType already holds the first token when ParseExpression
        // starts.
        tokenReader.NextToken();
        // Priority.None is the lowest binding level passed anywhere in this parser, so the top
        // call consumes every operator up to the end of the formula.
        ParseExpression(Priority.None, extdict, curExtSheetIndex, options, parseParameters);
        // Anything still on the stack is whitespace that no token could take, and the formula is
        // rejected instead of being written with it missing.
        if (spaceAttributes.Count > 0)
        {
            throw new NotSupportedException(RecordTableEnumerator.Decode("ns'垑墑坿垱垹埌垴坵坏垩埀坿垑墑坿垱垹埌垴坵坏垩埂场圶坱垼垳埀埁垴垏垹垷垷垴坵堗坖埀垸坳坺埂垩埀圮坳坔垏垹垷垷垴坵堗坖坯埂垸坺垸垷垗坿坵坳坺垴埼堗坷泼塃埃垺坿堗坟坴垷埀垴堗丼埁垴垵坺垩刿塌场坵垸屿坳圲閿镊泌鍀撗┥颤䝭确襎磐矜堗垒垩埌垴坶埀埂坿堍垭埌垸埂场圶坱垼垳埀埁垴垛垗垺埀埁坿堗墑圽垏垷垺垴坶埂垩埀堙閗" + '\x1D', 13));
        }
    }

    /// <summary>
    /// Precedence climbing: each operator's right side is parsed by a recursive call at that
    /// operator's own priority, and the recursion returns as soon as it meets an operator whose
    /// level is not above the caller's. For a-b-c from a level below PlusMinus: a is appended; the
    /// minus recurses at PlusMinus, appends b and returns at the second minus because PlusMinus
    /// &gt;= PlusMinus; the outer loop appends '-', then parses c and appends another '-', giving a
    /// b - c -, which is left-associative.
    /// </summary>
    private Ptg ParseExpression(Priority priority, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        // The operand is appended before the null check, and ParseOperand returns null when the
        // current token matches none of its cases.
        Ptg ptg = ParseOperand(priority, extdict, curExtSheetIndex, ref options, parseParameters);
        expressionList.Add(ptg);
        // Holds a space that followed the last operand on this level. AddOperation writes it
        // before the next operator, or it is pushed onto the shared stack when this level returns
        // so the enclosing level can place it.
        AttrPtg spaceAttr = null;
        if (ptg == null)
        {
            tokenReader.RaiseException(RecordTableEnumerator.Decode("", 6));
        }

        while (true)
        {
            FormulaToken token = tokenReader.TokenType;
            switch (token)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    // Returning to a caller that binds at least as tightly; the pending space is
                    // handed over on the stack so the caller's AddOperation can place it.
                    if (priority >= Priority.PlusMinus)
                    {
                        if (spaceAttr != null)
                        {
                            spaceAttributes.Push(spaceAttr);
                        }

                        return ptg;
                    }

                    tokenReader.NextToken();
                    // The right side is parsed at PlusMinus itself, so a following + or - ends
                    // that call, which keeps left associativity.
                    ParseExpression(Priority.PlusMinus, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = AddOperation(token, ref spaceAttr);
                    break;
                case FormulaToken.tMul:
                case FormulaToken.tDiv:
                    if (priority >= Priority.MulDiv)
                    {
                        return ptg;
                    }

                    // Before the right side is read, an argument still treated as a single operand
                    // switches to complex-operand mode unless the next token ends the argument.
                    // The change is made through ref, so later comma handling on this level also
                    // sees it.
                    UpdateOperandOptions(ref options);
                    tokenReader.NextToken();
                    ParseExpression(Priority.MulDiv, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = AddOperation(token, ref spaceAttr);
                    break;
                case FormulaToken.tPower:
                    if (priority >= Priority.Power)
                    {
                        return ptg;
                    }

                    tokenReader.NextToken();
                    // The right side is parsed at Power, so a chain such as a^b^c groups from the
                    // left in the same way as a-b-c.
                    ParseExpression(Priority.Power, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = AddOperation(FormulaToken.tPower, ref spaceAttr);
                    break;
                case FormulaToken.tConcat:
                    if (priority >= Priority.Concat)
                    {
                        return ptg;
                    }

                    tokenReader.NextToken();
                    // Concatenation follows the same pattern: right side at its own level, then
                    // the operator token appended by AddOperation.
                    ParseExpression(Priority.Concat, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = AddOperation(FormulaToken.tConcat, ref spaceAttr);
                    break;
                case FormulaToken.tLessThan:
                case FormulaToken.tLessEqual:
                case FormulaToken.tEqual:
                case FormulaToken.tGreaterEqual:
                case FormulaToken.tGreater:
                case FormulaToken.tNotEqual:
                    if (priority >= Priority.Equality)
                    {
                        return ptg;
                    }

                    tokenReader.NextToken();
                    // All six comparison tokens share one level, so a=b<c parses as (a=b)<c and
                    // the operator token is built from the actual token.
                    ParseExpression(Priority.Equality, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = AddOperation(token, ref spaceAttr);
                    break;
                case FormulaToken.tCellRange:
                    if (priority >= Priority.CellRange)
                    {
                        return ptg;
                    }

                    // The range operator also updates operand options, because A1:B2 used as a
                    // function argument remains a plain operand only while the token after it
                    // still ends the argument.
                    UpdateOperandOptions(ref options);
                    tokenReader.NextToken();
                    ParseExpression(Priority.CellRange, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = AddOperation(FormulaToken.tCellRange, ref spaceAttr);
                    break;
                // These operators are never accepted between operands here; intersections are
                // produced only through ParseSpace when whitespace separates two references.
                case FormulaToken.tCellRangeIntersection:
                case FormulaToken.tCellRangeList:
                case FormulaToken.tUnaryPlus:
                case FormulaToken.tUnaryMinus:
                    tokenReader.RaiseException(RecordTableEnumerator.Decode("", 6));
                    break;
                case FormulaToken.tPercent:
                    tokenReader.NextToken();
                    ptg = new ErrorPtg(RecordTableEnumerator.Decode("ns'坐圸垵坺垻坴垸场垻垙垳垰捑", 6));
                    expressionList.Add(ptg);
                    break;
                case FormulaToken.EndOfFormula:
                    return ptg;
                // The closing parenthesis belongs to an enclosing parenthesis or argument list, so
                // the pending space is pushed for that handler to mark as lying before the
                // parenthesis.
                case FormulaToken.CloseParenthesis:
                    if (spaceAttr != null)
                    {
                        spaceAttributes.Push(spaceAttr);
                    }

                    return ptg;
                case FormulaToken.Comma:
                    // When parsing a function argument, a comma ends the argument and control
                    // returns to ParseArguments, which consumes it.
                    if ((options & (ParseFormulaOptions.ParseOperand | ParseFormulaOptions.ParseComplexOperand)) != 0)
                    {
                        return ptg;
                    }

                    tokenReader.NextToken();
                    ParseExpression(Priority.None, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = new TextPtg(tokenReader.ReadChar().ToString());
                    expressionList.Add(ptg);
                    break;
                // Continue skips the reset below, so the space survives until the operator that
                // follows it is handled.
                case FormulaToken.Space:
                    spaceAttr = ParseSpace(extdict, curExtSheetIndex, options, parseParameters);
                    continue;
                default:
                    tokenReader.RaiseException(RecordTableEnumerator.Decode("", 6));
                    break;
            }

            // Every handled operator consumes the pending space, so a later operator never gets an
            // attribute that belonged to an earlier one.
            spaceAttr = null;
        }
    }

    /// <summary>
    /// Writes the operator token after its operands, preceded by one space attribute when there is
    /// one: the space pending on this level, or else the most recently pushed one from the shared
    /// stack. The pending reference is cleared through ref so it is not written twice. The new
    /// operator token is returned and becomes the current result of the calling loop.
    /// </summary>
    private Ptg AddOperation(FormulaToken formulaToken, ref AttrPtg curPtgAttr)
    {
        if (curPtgAttr != null)
        {
            expressionList.Add(curPtgAttr);
            curPtgAttr = null;
        }
        else if (spaceAttributes.Count > 0)
        {
            expressionList.Add(spaceAttributes.Pop());
        }

        Ptg ptg = FormulaUtil.CreatePtg(formulaToken);
        expressionList.Add(ptg);
        return ptg;
    }

    /// <summary>
    /// Handles a run of spaces after an operand. When a closing parenthesis or identifier is
    /// followed by an identifier or an opening parenthesis, the spaces act as the intersection
    /// operator: one space is the operator and the rest become an attribute. For A1  B1 with two
    /// spaces, spaceCount becomes 1, B1 is parsed, the intersection token is appended, and a
    /// one-space attribute is inserted just before it, so null is returned. With a single space the
    /// count is 0 and no attribute is made. Other spaces are returned to the caller as its pending
    /// attribute.
    /// </summary>
    private AttrPtg ParseSpace(Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        int length = tokenReader.TokenString.Length;
        int spaceCount = length;
        Ptg intersection = null;
        FormulaToken previous = tokenReader.PreviousTokenType;
        // The reader is advanced before the check so that TokenType is the token after the spaces,
        // while the previous type was saved beforehand.
        tokenReader.NextToken();
        if (previous == FormulaToken.CloseParenthesis || previous == FormulaToken.Identifier)
        {
            FormulaToken next = tokenReader.TokenType;
            if (next == FormulaToken.Identifier || next == FormulaToken.tParentheses)
            {
                spaceCount = length - 1;
                ParseExpression(Priority.None, extdict, curExtSheetIndex, options, parseParameters);
                intersection = FormulaUtil.CreatePtg(FormulaToken.tCellRangeIntersection);
                expressionList.Add(intersection);
            }
        }

        AttrPtg spaceAttr = null;
        if (spaceCount > 0)
        {
            spaceAttr = CreateSpaceAttr(spaceCount);
            if (intersection != null)
            {
                // Inserted in front of the intersection token just appended, so the attribute sits
                // next to the operator it decorates; nothing is left pending for the caller.
                expressionList.Insert(expressionList.Count - 1, spaceAttr);
                spaceAttr = null;
            }
        }

        return spaceAttr;
    }

    /// <summary>
    /// tokenCount is the number of space characters the attribute records.
    /// </summary>
    private AttrPtg CreateSpaceAttr(int tokenCount)
    {
        AttrPtg attr = (AttrPtg)FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)AttrSpaceOption, (ushort)AttrSpaceData);
        attr.SetSpaceCount(tokenCount);
        return attr;
    }

    /// <summary>
    /// Places one stacked space only when the current operand had no leading space of its own, so
    /// at most one attribute is written per operand.
    /// </summary>
    private void AddPendingSpaceAttribute(AttrPtg spaceAttr)
    {
        if (spaceAttr == null && spaceAttributes.Count > 0)
        {
            expressionList.Add(spaceAttributes.Pop());
        }
    }

    /// <summary>
    /// Reads one operand and returns its token without appending it; ParseExpression appends the
    /// returned token, while prefix material such as spaces, inner expressions and arguments is
    /// appended here as it is parsed. Leading spaces loop back through the do-while, each appended
    /// at once and remembered in spaceAttr so the following case can react to it. Options are
    /// passed by ref so mode changes reach the caller.
    /// </summary>
    private Ptg ParseOperand(Priority priority, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ref ParseFormulaOptions options, ParseParameters parseParameters)
    {
        Ptg ptg = null;
        AttrPtg spaceAttr = null;
        // The culture is read once per operand and used for both integer and decimal parsing
        // below.
        CultureInfo culture = workbook.AppImplementation.GetCulture();
        bool afterSpace;
        do
        {
            afterSpace = false;
            FormulaToken token = tokenReader.TokenType;
            switch (token)
            {
                // Unary signs parse their operand at UnaryMinus priority, so the recursion stops
                // at any binary operator whose level is not above UnaryMinus, and that operator is
                // then handled by the caller. A sign turns a plain-operand argument into a complex
                // one.
                case FormulaToken.tAdd:
                    tokenReader.NextToken();
                    AddPendingSpaceAttribute(spaceAttr);
                    if ((options & ParseFormulaOptions.ParseOperand) != 0)
                    {
                        options &= ~ParseFormulaOptions.ParseOperand;
                        options |= ParseFormulaOptions.ParseComplexOperand;
                    }

                    ParseExpression(Priority.UnaryMinus, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = new ErrorPtg(RecordTableEnumerator.Decode("", 17));
                    break;
                case FormulaToken.tSub:
                    tokenReader.NextToken();
                    AddPendingSpaceAttribute(spaceAttr);
                    if ((options & ParseFormulaOptions.ParseOperand) != 0)
                    {
                        options &= ~ParseFormulaOptions.ParseOperand;
                        options |= ParseFormulaOptions.ParseComplexOperand;
                    }

                    ParseExpression(Priority.UnaryMinus, extdict, curExtSheetIndex, options, parseParameters);
                    ptg = new ErrorPtg(RecordTableEnumerator.Decode("ns'塃坿垸埀坺墑丫坫埂埁墑坢塯坳坺坿垷墑埀圮坳埁垼垳塍", 17));
                    break;
                case FormulaToken.tParentheses:
                    // A space before the parenthesis was appended as the last entry in the Space
                    // case; it is removed here and added back after the inner expression so it
                    // follows the bracketed tokens.
                    if (spaceAttr != null)
                    {
                        expressionList.RemoveAt(expressionList.Count - 1);
                    }

                    tokenReader.NextToken();
                    // ParseOperand is cleared for the inner expression, so a comma inside the
                    // brackets returns only when ParseComplexOperand is set.
                    ParseExpression(Priority.None, extdict, curExtSheetIndex, options & ~ParseFormulaOptions.ParseOperand, parseParameters);
                    if (tokenReader.TokenType != FormulaToken.CloseParenthesis)
                    {
                        tokenReader.RaiseException(RecordTableEnumerator.Decode("", 17));
                    }

                    // After the inner expression, the leading space is placed, or else one stacked
                    // space is popped and marked as lying before the closing parenthesis.
                    if (spaceAttr != null)
                    {
                        expressionList.Add(spaceAttr);
                    }
                    else if (spaceAttributes.Count > 0)
                    {
                        spaceAttr = spaceAttributes.Pop();
                        spaceAttr.SetSpaceBeforeCloseParenthesis(true);
                        expressionList.Add(spaceAttr);
                    }

                    ptg = new EmptyPtg();
                    // Moves past the closing parenthesis, which was checked above.
                    tokenReader.NextToken();
                    break;
                case FormulaToken.tStringConstant:
                    AddPendingSpaceAttribute(spaceAttr);
                    ptg = new StringPtg(tokenReader.TokenString);
                    tokenReader.NextToken();
                    break;
                case FormulaToken.tError:
                    AddPendingSpaceAttribute(spaceAttr);
                    ptg = ParseError(extdict, curExtSheetIndex, options, parseParameters.Worksheet);
                    tokenReader.NextToken();
                    break;
                // Integer tokens that fit in ushort become IntegerPtg; larger integers and all
                // decimal tokens go through ParseNumber. For example 65535 gives IntegerPtg, while
                // 70000 fails TryParse and becomes a NumberPtg.
                case FormulaToken.tInteger:
                case FormulaToken.tNumber:
                    ushort intValue;
                    if (token == FormulaToken.tInteger && ushort.TryParse(tokenReader.TokenString, NumberStyles.Float, culture != null ? culture.NumberFormat : tokenReader.NumberFormat, out intValue))
                    {
                        ptg = new IntegerPtg(intValue);
                    }
                    else
                    {
                        ptg = ParseNumber(culture);
                    }

                    AddPendingSpaceAttribute(spaceAttr);
                    tokenReader.NextToken();
                    // Reads the token after the number, so a number followed by an operator
                    // switches the argument to complex mode.
                    UpdateOperandOptions(ref options);
                    break;
                case FormulaToken.tArray1:
                    AddPendingSpaceAttribute(spaceAttr);
                    // The array token variant is chosen by the handlers with slot 1, and the raw
                    // token text is handed to the new token.
                    int arrayIndex = FormulaUtil.GetTokenIndex(typeof(FunctionCodeMap), 1, extdict, curExtSheetIndex, options);
                    ptg = CreateArrayPtg(FunctionCodeMap.GetToken(arrayIndex), parseParameters);
                    tokenReader.NextToken();
                    break;
                case FormulaToken.tFunction1:
                    ptg = ParseIdentifier(extdict, curExtSheetIndex, options, parseParameters);
                    break;
                // An operand was expected but the argument already ended, as in SUM(,1). A
                // missing-argument token is returned without advancing, so ParseExpression sees
                // the comma or parenthesis next and returns.
                case FormulaToken.CloseParenthesis:
                case FormulaToken.Comma:
                    AddPendingSpaceAttribute(spaceAttr);
                    ptg = FormulaUtil.CreatePtgFromToken(FormulaToken.tMissingArgument);
                    break;
                case FormulaToken.ValueTrue:
                    ptg = new BoolPtg(true);
                    tokenReader.NextToken();
                    break;
                case FormulaToken.ValueFalse:
                    AddPendingSpaceAttribute(spaceAttr);
                    ptg = new BoolPtg(false);
                    tokenReader.NextToken();
                    break;
                // Each space run is appended at once and the loop runs again to read the real
                // operand.
                case FormulaToken.Space:
                    spaceAttr = CreateSpaceAttr(tokenReader.TokenString.Length);
                    expressionList.Add(spaceAttr);
                    tokenReader.NextToken();
                    afterSpace = true;
                    break;
                case FormulaToken.Identifier:
                case FormulaToken.Identifier3D:
                    // The identifier text is captured before NextToken replaces it. After
                    // advancing, PreviousTokenType holds Identifier or Identifier3D, which
                    // ParseReference uses to decide whether to split off a sheet name.
                    string name = tokenReader.TokenString;
                    if (tokenReader.TokenString == RecordTableEnumerator.Decode("", 17))
                    {
                        tokenReader.TokenType = FormulaToken.tError;
                    }

                    tokenReader.NextToken();
                    // Decides operand mode from the token following the identifier, as for
                    // numbers.
                    UpdateOperandOptions(ref options);
                    ptg = ParseReference(name, extdict, curExtSheetIndex, options, parseParameters);
                    break;
                case FormulaToken.DDELink:
                    ptg = ParseDdeLink(extdict, curExtSheetIndex, options, parseParameters);
                    break;
                default:
                    break;
            }
        }
        while (afterSpace);

        return ptg;
    }

    /// <summary>
    /// Parses a decimal first with the application culture or the reader's format, then with a
    /// fixed culture named by the string passed to CultureInfo. If both fail, the reader raises
    /// with the second exception as inner cause.
    /// </summary>
    private Ptg ParseNumber(CultureInfo culture)
    {
        Ptg ptg = null;
        try
        {
            NumberFormatInfo numberFormat = culture != null ? culture.NumberFormat : tokenReader.NumberFormat;
            ptg = new NumberPtg(double.Parse(tokenReader.TokenString, NumberStyles.Float, numberFormat));
        }
        catch (Exception)
        {
            try
            {
                double number = double.Parse(tokenReader.TokenString, NumberStyles.Float, new CultureInfo(RecordTableEnumerator.Decode("ns'圮埀坳坘坰塂埀垸屐埂圼垲垵垹垿捑打坿地坿捑", 17)).NumberFormat);
                ptg = new NumberPtg(number);
            }
            catch (Exception inner)
            {
                tokenReader.RaiseException(string.Format(RecordTableEnumerator.Decode("ns'垻埀圼坯埃垷坸垵屢坳垶墑堗坳塔墑垼垳堗垷垵垻埂埁埑塍捑", 17), tokenReader.TokenString), inner);
            }
        }

        return ptg;
    }

    /// <summary>
    /// ParseOperand means the argument so far is a single operand. It drops to ParseComplexOperand
    /// once the next token is anything but a comma, end of formula, closing parenthesis, space or
    /// range colon. In SUM(A1:B2) the colon after A1 keeps the mode; in SUM(A1+1) the plus switches
    /// it. The change is made on the caller's variable through ref.
    /// </summary>
    private void UpdateOperandOptions(ref ParseFormulaOptions options)
    {
        if ((options & ParseFormulaOptions.ParseOperand) == 0)
        {
            return;
        }

        FormulaToken token = tokenReader.TokenType;
        if (token == FormulaToken.Comma || token == FormulaToken.EndOfFormula || token == FormulaToken.CloseParenthesis || token == FormulaToken.Space || token == FormulaToken.tCellRange)
        {
            return;
        }

        options &= ~ParseFormulaOptions.ParseOperand;
        options |= ParseFormulaOptions.ParseComplexOperand;
    }

    /// <summary>
    /// A DDE link arrives as three consecutive tokens read in order: application, topic and item.
    /// The type of the third is overwritten with None before advancing. Null parseParameters is
    /// rejected because the link is stored in that workbook's extern books.
    /// </summary>
    private Ptg ParseDdeLink(Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        if (parseParameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 19));
        }

        string application = tokenReader.TokenString;
        tokenReader.NextToken();
        string topic = tokenReader.TokenString;
        tokenReader.NextToken();
        string item = tokenReader.TokenString;
        tokenReader.TokenType = FormulaToken.None;
        tokenReader.NextToken();
        return CreateDdeLinkPtg(application, topic, item, extdict, curExtSheetIndex, options, parseParameters);
    }

    /// <summary>
    /// Resolves the DDE link to an extern book and name, adding either when absent. The book key
    /// joins application and topic around a fixed separator and is looked up first, so repeated
    /// links reuse one book. The token stores the name as a 1-based index, so the first name (index
    /// 0) is written as 1, and it stores the book index in the extern sheet slot.
    /// </summary>
    private Ptg CreateDdeLinkPtg(string application, string topic, string item, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        string fileName = application + RecordTableEnumerator.Decode("", 19) + topic;
        XlsWorkbook book = (XlsWorkbook)parseParameters.Workbook;
        XlsExternBookCollection externBooks = book.ExternWorkbooks;
        XlsExternWorkbook externBook = externBooks[fileName];
        int bookIndex = -1;
        if (externBook != null)
        {
            bookIndex = externBook.Index;
        }
        else
        {
            // AddDDEFile returns the new book's index, which is then used to fetch the book so its
            // names can be searched.
            bookIndex = externBooks.AddDDEFile(fileName);
            externBook = externBooks[bookIndex];
        }

        ExternNameCollection externNames = externBook.ExternNames;
        int nameIndex = externNames.IndexOfName(item);
        if (nameIndex < 0)
        {
            nameIndex = externNames.AddName(item);
        }

        ExternName externName = externNames.GetName(nameIndex);
        externName.GetRecord().SetOptions((ushort)DdeLinkOptions);
        int index = FormulaUtil.GetTokenIndex(typeof(FunctionCodeMap), 1, extdict, curExtSheetIndex, options);
        FormulaToken token = NameXPtg.FromNameXType(index);
        NameXPtg ptg = (NameXPtg)FormulaUtil.CreatePtgFromToken(token);
        ptg.NameIndex((ushort)(nameIndex + 1));
        ptg.ExternSheetIndex((ushort)bookIndex);
        return ptg;
    }

    /// <summary>
    /// Resolves an identifier in this order: an existing defined name, then a cell or range
    /// address, then a newly created name. A defined name spelled like an address therefore
    /// resolves to the name. For a 3D identifier the text is split at the last '!': Sheet1!A1 gives
    /// sheet Sheet1 and name A1.
    /// </summary>
    private Ptg ParseReference(string strName, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        if (strName == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 2));
        }

        if (strName.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("", 2));
        }

        Ptg ptg = null;
        int externSheetIndex = -1;
        // Starts at 1 so only a 3D identifier whose '!' is the first character, such as !A1, sets
        // sheetSeparator to 0. In that case no sheet reference is made and a resulting 3D token is
        // flagged IsIER3D.
        int sheetSeparator = 1;
        if (tokenReader.PreviousTokenType == FormulaToken.Identifier3D)
        {
            sheetSeparator = strName.LastIndexOf('!');
            if (sheetSeparator < 0)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("", 2));
            }

            string sheetName = strName.Substring(0, sheetSeparator);
            strName = strName.Substring(sheetSeparator + 1);
            if (sheetName != "")
            {
                externSheetIndex = GetSheetReference(sheetName, parseParameters);
            }
        }

        if (!TryGetNamedRange(strName, parseParameters, extdict, curExtSheetIndex, options, externSheetIndex, out ptg)
            && !TryParseCellReference(strName, extdict, curExtSheetIndex, options, parseParameters, out ptg, externSheetIndex))
        {
            ptg = CreateNameReference(strName, parseParameters, extdict, curExtSheetIndex, options, externSheetIndex);
        }

        if (sheetSeparator == 0 && ptg is Ptg3D)
        {
            ptg.IsIER3D = true;
        }

        return ptg;
    }

    /// <summary>
    /// Looks up an existing name without creating one and returns false when none is found. Names
    /// behind a sheet reference into another workbook are searched in that book's extern names. An
    /// unqualified name uses the worksheet's names when a worksheet is given, otherwise the
    /// workbook's. A local sheet-qualified name uses that sheet's names, falling back to the
    /// workbook's when the reference yields no sheet.
    /// </summary>
    private bool TryGetNamedRange(string strName, ParseParameters parseParameters, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, int externSheetIndex, out Ptg ptg)
    {
        if (parseParameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 7));
        }

        if (strName == null || strName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("", 7));
        }

        XlsWorkbook book = (XlsWorkbook)parseParameters.Workbook;
        ptg = null;
        if (externSheetIndex >= 0 && !book.IsLocalReference(externSheetIndex))
        {
            int bookIndex = book.GetBookIndex(externSheetIndex);
            XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
            ExternNameCollection externNames = externBook.ExternNames;
            int nameIndex = externNames.IndexOfName(strName);
            if (nameIndex >= 0)
            {
                ptg = CreateNamePtgFromIndex(externSheetIndex, nameIndex, parseParameters, extdict, curExtSheetIndex, options);
            }

            return ptg != null;
        }

        IWorksheet worksheet = parseParameters.Worksheet;
        INamedRange namedRange;
        if (externSheetIndex == -1)
        {
            if (worksheet != null)
            {
                namedRange = worksheet.Names[strName];
            }
            else
            {
                namedRange = book.Names[strName];
            }
        }
        else
        {
            IWorksheet sheet = book.GetSheetByReference(externSheetIndex, false);
            INameRanges nameRanges;
            if (sheet != null)
            {
                nameRanges = sheet.Names;
            }
            else
            {
                nameRanges = book.Names;
            }

            namedRange = nameRanges[strName];
        }

        if (namedRange != null)
        {
            ptg = CreateNamePtgFromIndex(externSheetIndex, namedRange.Index, parseParameters, extdict, curExtSheetIndex, options);
        }

        return ptg != null;
    }

    /// <summary>
    /// Turns a sheet prefix into an extern sheet index, adding references as needed. Surrounding
    /// quotes are dropped first. For dir\[Book.xls]Sheet, the path is dir\, the book is Book.xls
    /// and the sheet is Sheet. Without a closing bracket the text is a local sheet name. The name
    /// must be non-empty, since its first character is read; ParseReference calls this only then.
    /// </summary>
    private int GetSheetReference(string sheetName, ParseParameters parseParameters)
    {
        int length = sheetName.Length;
        if (sheetName[0] == '\'' && sheetName[length - 1] == '\'')
        {
            sheetName = sheetName.Substring(1, length - 2);
        }

        string bookName = null;
        string path = null;
        int openBracket = sheetName.IndexOf('[');
        int closeBracket = sheetName.IndexOf(']');
        int sheetStart = closeBracket > 0 ? closeBracket + 1 : 0;
        if (openBracket > 0)
        {
            path = sheetName.Substring(0, openBracket);
        }

        if (closeBracket > 0)
        {
            bookName = sheetName.Substring(openBracket + 1, closeBracket - openBracket - 1);
        }

        string name = sheetName.Substring(sheetStart);
        XlsWorkbook book = (XlsWorkbook)parseParameters.Workbook;
        int bookIndex = -1;
        if (bookName == null)
        {
            return book.AddSheetReference(name);
        }

        XlsExternWorkbook externBook;
        // While the workbook is loading, a bracketed number without a path is a 1-based position
        // in the extern book list: [1] gives the first book. [0] inserts the self reference and
        // uses its position plus one.
        if (book.Loading && path == null && int.TryParse(bookName, out bookIndex))
        {
            if (bookIndex == 0)
            {
                bookIndex = book.ExternWorkbooks.InsertSelfSupbook() + 1;
            }

            externBook = book.ExternWorkbooks[bookIndex - 1];
        }
        else
        {
            externBook = book.ExternWorkbooks.GetOrAddBook(bookName, path);
        }

        // With no sheet name after the bracket, 65534 is passed as both the first and last sheet
        // index of the new reference.
        int sheetIndex = (name != null && name.Length > 0) ? externBook.IndexOfSheet(name) : 65534;
        return workbook.AddSheetReference(externBook.Index, sheetIndex, sheetIndex);
    }

    /// <summary>
    /// Parses a function call. The name is uppercased, and when it starts with a fixed prefix,
    /// every occurrence of that prefix is removed. IF goes to ParseIf. A known function supported
    /// by the workbook version goes to ParseFunction, and an unsupported one becomes a custom
    /// function that may create a name. Extern names go to ParseCustomFunction. Any other name is
    /// first tried as an XLSX function, and if that fails it is parsed as a custom function without
    /// creating a name, which raises when the token is not an extern name.
    /// </summary>
    private Ptg ParseIdentifier(Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        if ((options & ParseFormulaOptions.ParseComplexOperand) != 0)
        {
            options &= ~ParseFormulaOptions.ParseComplexOperand;
            options |= ParseFormulaOptions.ParseOperand;
        }

        string name = tokenReader.TokenString.ToUpper();
        if (name.StartsWith(RecordTableEnumerator.Decode("", 14)))
        {
            name = name.Replace(RecordTableEnumerator.Decode("", 14), string.Empty);
        }

        Ptg ptg = null;
        AttrPtg spaceAttr = null;
        // After a space, the last list entry is the attribute ParseOperand just appended. When
        // that attribute has no space type yet, it is taken off and written again after the call,
        // so it follows the function tokens.
        if (tokenReader.PreviousTokenType == FormulaToken.Space)
        {
            int lastIndex = expressionList.Count - 1;
            AttrPtg lastAttr = (AttrPtg)expressionList[lastIndex];
            if (!lastAttr.HasSpaceType())
            {
                spaceAttr = lastAttr;
                expressionList.RemoveAt(lastIndex);
            }
        }

        ExcelFunction function;
        if (name == RecordTableEnumerator.Decode("", 14))
        {
            ptg = ParseIf(extdict, curExtSheetIndex, options, parseParameters, spaceAttr);
            spaceAttr = null;
        }
        else if (FormulaUtil.FunctionAliasToId.TryGetValue(name, out function))
        {
            if (IsFunctionSupported(function, workbook.Version))
            {
                ptg = ParseFunction(function, extdict, curExtSheetIndex, options, parseParameters);
            }
            else
            {
                ptg = ParseCustomFunction(extdict, curExtSheetIndex, options, parseParameters, true);
            }
        }
        else
        {
            int externSheetIndex;
            int nameIndex;
            if (FormulaUtil.TryParseExternName(tokenReader.TokenString, parseParameters.Workbook, out externSheetIndex, out nameIndex)
                || !TryParseXlsxFunction(ref ptg, extdict, curExtSheetIndex, options, parseParameters))
            {
                ptg = ParseCustomFunction(extdict, curExtSheetIndex, options, parseParameters, false);
            }
        }

        // A stacked space is popped and given space type 4 before being appended after the call.
        if (spaceAttr != null)
        {
            expressionList.Add(spaceAttr);
        }
        else if (spaceAttributes.Count > 0)
        {
            AttrPtg closeAttr = spaceAttributes.Pop();
            closeAttr.SetSpaceType(4);
            expressionList.Add(closeAttr);
        }

        return ptg;
    }

    /// <summary>
    /// Version2013 and later accept every function. Below that, functions flagged for 2013 are
    /// rejected, and below Version2010 functions flagged for 2010 are rejected as well.
    /// </summary>
    private bool IsFunctionSupported(ExcelFunction func, ExcelVersion version)
    {
        if (version >= ExcelVersion.Version2013)
        {
            return true;
        }

        if (FormulaUtil.IsExcel2013Function(func))
        {
            return false;
        }

        if (version >= ExcelVersion.Version2010)
        {
            return true;
        }

        return !FormulaUtil.IsExcel2010Function(func);
    }

    /// <summary>
    /// Returns false for 97-2003 workbooks and for names that are not XLSXFunction members.
    /// Enum.IsDefined compares strings case-sensitively, so only members spelled in uppercase can
    /// match the uppercased text. The member's value is cast directly to ExcelFunction.
    /// </summary>
    private bool TryParseXlsxFunction(ref Ptg ptg, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        string text = tokenReader.TokenString.ToUpper();
        if (parseParameters.Workbook.Version == ExcelVersion.Version97to2003)
        {
            return false;
        }

        if (!Enum.IsDefined(typeof(XLSXFunction), text))
        {
            return false;
        }

        XLSXFunction xlsxFunction = (XLSXFunction)Enum.Parse(typeof(XLSXFunction), text, false);
        ptg = ParseFunction((ExcelFunction)xlsxFunction, extdict, curExtSheetIndex, options, parseParameters);
        return true;
    }

    /// <summary>
    /// Tries the name as a range first and then as a single cell, returning false with ptg left
    /// null when neither matches. The formula's own row and column are passed so relative and R1C1
    /// addresses can be turned into tokens. A relative column with a FunctionRefPtg handler uses
    /// that handler's index plus one. A sheet-qualified result is converted to its 3D form.
    /// </summary>
    private bool TryParseCellReference(string strableName, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters, out Ptg ptg, int externSheetIndex)
    {
        if (parseParameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("ns'垑墑坿垱堗垱垼场圶圼堗垭埂垸坏垩埀坿埂垼垸垷垗坸垺垳塍", 1));
        }

        if (strableName == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("ns'垑墑坿垱堗垱垼场圶圼堗垭埂垸坏垩埀坿埂垼垸垷垗坸垺垳塍", 1));
        }

        bool result = true;
        ptg = null;
        XlsWorkbook book = (XlsWorkbook)parseParameters.Workbook;
        bool isR1C1 = parseParameters.IsR1C1;
        int cellRow = parseParameters.CellRow;
        int cellColumn = parseParameters.CellColumn;
        string row;
        string column;
        string lastRow;
        string lastColumn;
        FormulaToken token;
        if (workbook.FormulaUtil.IsCellRange(strableName, isR1C1, out row, out column, out lastRow, out lastColumn))
        {
            token = AreaPtg.GetToken(FormulaUtil.GetTokenIndex(typeof(AreaPtg), 0, extdict, curExtSheetIndex, options));
            ptg = FormulaUtil.CreateAreaPtg(token, cellRow, cellColumn, row, column, lastRow, lastColumn, isR1C1, (IWorkbook)book);
        }
        else if (FormulaUtil.IsCell(strableName, isR1C1, out row, out column))
        {
            bool isAbsolute = column != null && column.Contains(AbsoluteReferenceChar.ToString());
            int index;
            if (!isAbsolute && extdict != null && extdict.ContainsKey(typeof(FunctionRefPtg)))
            {
                index = FormulaUtil.GetTokenIndex(typeof(FunctionRefPtg), 0, extdict, curExtSheetIndex, options) + 1;
                token = FunctionRefPtg.GetToken(index);
            }
            else
            {
                index = FormulaUtil.GetTokenIndex(typeof(Ptg3D), 0, extdict, curExtSheetIndex, options);
                token = Ptg3D.GetToken(index);
            }

            ptg = FormulaUtil.CreateRefPtg(token, cellRow, cellColumn, row, column, isR1C1);
        }
        else
        {
            result = false;
        }

        if (result && externSheetIndex != -1)
        {
            ptg = (ptg as IConvertibleTo3D).ConvertTo3D(externSheetIndex);
        }

        return result;
    }

    /// <summary>
    /// Names with no sheet prefix, or whose reference points into this workbook, become local
    /// names; all others become extern names.
    /// </summary>
    private Ptg CreateNameReference(string strName, ParseParameters parseParameters, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, int externSheetIndex)
    {
        XlsWorkbook book = (XlsWorkbook)parseParameters.Workbook;
        if (externSheetIndex < 0 || book.IsLocalReference(externSheetIndex))
        {
            return CreateLocalNamePtg(externSheetIndex, strName, parseParameters, extdict, curExtSheetIndex, options);
        }

        return CreateExternNamePtg(externSheetIndex, strName, parseParameters, extdict, curExtSheetIndex, options);
    }

    /// <summary>
    /// Unlike TryGetNamedRange, this adds the name to the extern book when it is not already there,
    /// so the returned token always has a valid name index. A negative sheet index is rejected
    /// because it cannot select a book.
    /// </summary>
    private Ptg CreateExternNamePtg(int externSheetIndex, string strName, ParseParameters parseParameters, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options)
    {
        if (parseParameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("堐场垸坿坻圸垵垺坳坻垹増坿塃均垽埃", 16));
        }

        if (strName == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("堐场垸坿坻圸垵垺坳坻垹増坿塃均垽埃", 16));
        }

        if (externSheetIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("堐场垸坿坻圸垵垺坳坻垹増坿塃均垽埃", 16));
        }

        XlsWorkbook book = (XlsWorkbook)parseParameters.Workbook;
        int bookIndex = book.GetBookIndex(externSheetIndex);
        XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
        ExternNameCollection externNames = externBook.ExternNames;
        int nameIndex = externNames.IndexOfName(strName);
        if (nameIndex < 0)
        {
            nameIndex = externNames.AddName(strName);
        }

        return CreateNamePtgFromIndex(externSheetIndex, nameIndex, parseParameters, extdict, curExtSheetIndex, options);
    }

    /// <summary>
    /// Finds or creates a name in this workbook. Unqualified names are looked up in the worksheet
    /// first, then the workbook, and new ones are added to the workbook's names. Qualified names
    /// use the referenced sheet's names, falling back to the workbook's, and try the indexer before
    /// GetByName.
    /// </summary>
    private Ptg CreateLocalNamePtg(int externSheetIndex, string strName, ParseParameters parseParameters, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options)
    {
        if (parseParameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("堐场垸坿坻圸垵垺坳坻垹増坿塃均垽埃", 12));
        }

        if (strName == null || strName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("堐场垸坿坻圸垵垺坳坻垹増坿塃均垽埃", 12));
        }

        XlsWorkbook book = (XlsWorkbook)parseParameters.Workbook;
        XlsWorksheet worksheet = parseParameters.Worksheet as XlsWorksheet;
        INameRanges nameRanges = null;
        INamedRange namedRange;
        if (externSheetIndex == -1)
        {
            namedRange = worksheet != null ? worksheet.Names[strName] : null;
            if (namedRange == null)
            {
                namedRange = book.Names[strName];
            }

            nameRanges = book.Names;
        }
        else
        {
            IWorksheet sheet = book.GetSheetByReference(externSheetIndex, false);
            if (sheet != null)
            {
                nameRanges = (sheet as XlsWorksheet).Names;
            }
            else
            {
                nameRanges = book.Names;
            }

            namedRange = nameRanges[strName];
            if (namedRange == null)
            {
                namedRange = nameRanges.GetByName(strName);
            }
        }

        if (namedRange == null)
        {
            // An unknown name either throws or is added, so formulas can refer to names that are
            // defined later.
            if (book.ThrowOnUnknownNames)
            {
                throw new ReferenceNotFoundException(strName + RecordTableEnumerator.Decode("堐场垸坿坻圸垵垺坳坻垹増坿塃均垽埃", 12));
            }

            namedRange = nameRanges.Add(strName);
        }

        int index = namedRange.Index;
        return CreateNamePtgFromIndex(externSheetIndex, index, parseParameters, extdict, curExtSheetIndex, options);
    }

    /// <summary>
    /// A sheet index of 0 or more gives a NameX token carrying both the sheet and name indexes; -1
    /// gives a plain name token carrying only the name index.
    /// </summary>
    private Ptg CreateNamePtgFromIndex(int externSheetIndex, int externNameIndex, ParseParameters parseParameters, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options)
    {
        Ptg result;
        if (externSheetIndex >= 0)
        {
            FormulaToken token = NameXPtg.FromNameXType(FormulaUtil.GetTokenIndex(typeof(NameXPtg), 0, extdict, curExtSheetIndex, options));
            result = FormulaUtil.CreatePtg(token, new object[] { externSheetIndex, externNameIndex });
        }
        else
        {
            FormulaToken token = CellRefPtg.GetToken(FormulaUtil.GetTokenIndex(typeof(CellRefPtg), 0, extdict, curExtSheetIndex, options));
            result = FormulaUtil.CreatePtg(token, new object[] { externNameIndex });
        }

        return result;
    }

    private Ptg CreateSheetNamePtg(string strSheetName, string strName, ParseParameters parseParameters, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options)
    {
        IWorkbook book = parseParameters.Workbook;
        IWorksheet worksheet = parseParameters.Worksheet;
        if (strSheetName != null && strSheetName.Length > 0)
        {
            worksheet = book.Worksheets[strSheetName];
        }

        INamedRange namedRange = null;
        if (worksheet != null)
        {
            namedRange = ((XlsWorksheet)worksheet).Names[strName];
        }

        if (namedRange == null)
        {
            namedRange = book.Names[strName];
        }

        Ptg result = null;
        if (namedRange != null)
        {
            int index = namedRange.Index;
            FormulaToken token = CellRefPtg.GetToken(FormulaUtil.GetTokenIndex(typeof(CellRefPtg), 0, extdict, curExtSheetIndex, options));
            result = FormulaUtil.CreatePtg(token, new object[] { index });
        }

        return result;
    }

    private bool IsNewSheetName(IWorkbook book, string strName)
    {
        if (strName == null || strName.Length == 0)
        {
            return false;
        }

        return book.Worksheets[strName] == null;
    }

    /// <summary>
    /// ParseArguments returns argument boundaries, so the argument count is one less than its size;
    /// ABS(A1) yields two boundaries and one argument. Functions with a known fixed count must
    /// match it exactly and use the fixed-count token, while others use the variable token with the
    /// count stored on it.
    /// </summary>
    private Ptg ParseFunction(ExcelFunction func, Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters)
    {
        FunctionPtg result;
        List<int> argumentIndexes = ParseArguments(options, extdict, parseParameters, func);
        int paramCount;
        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(func, out paramCount))
        {
            if (paramCount != argumentIndexes.Count - 1)
            {
                tokenReader.RaiseException(RecordTableEnumerator.Decode("垵垩垷坿圮埀坳", 16) + func, null);
            }

            int index = FormulaUtil.GetTokenIndex(typeof(FunctionPtg), 0, extdict, curExtSheetIndex, options);
            result = (FunctionPtg)FormulaUtil.CreatePtg(FunctionPtg.GetToken(index), func);
        }
        else
        {
            int index = FormulaUtil.GetTokenIndex(typeof(VarFunctionPtgFactory), 0, extdict, curExtSheetIndex, options);
            result = (FunctionPtg)FormulaUtil.CreatePtg(VarFunctionPtgFactory.GetToken(index), func);
            result.SetArgumentCount((byte)(argumentIndexes.Count - 1));
        }

        return result;
    }

    /// <summary>
    /// Builds IF with jump attributes. The boundaries are the start, end of condition, end of the
    /// true branch and, with three arguments, end of the false branch. The first attribute,
    /// inserted after the condition, carries the true branch's token size plus 4. The second,
    /// inserted after the true branch, carries skipSize plus 3. If the true branch is 3 bytes, the
    /// first value is 7. Only two or three arguments are accepted.
    /// </summary>
    private Ptg ParseIf(Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters, AttrPtg attrIf)
    {
        List<int> argumentIndexes = ParseArguments(options, extdict, parseParameters, ExcelFunction.IF);
        int argumentCount = argumentIndexes.Count - 1;
        if (argumentCount > 3 || argumentCount < 2)
        {
            tokenReader.RaiseException(RecordTableEnumerator.Decode("垻垲埁圼垏垹垷垷垴垑塍", 18), null);
        }

        int conditionEnd = argumentIndexes[1];
        int trueEnd = argumentIndexes[2];
        int trueSize = GetPtgsSize(conditionEnd, argumentIndexes[2], parseParameters) + 4;
        int skipSize = argumentCount == 3 ? GetPtgsSize(trueEnd, argumentIndexes[3], parseParameters) + 4 : 0;
        AttrPtg closeAttr = null;
        // Any closing space and the IF's own leading space are appended between the branches and
        // the function token, so their sizes count toward the jump over the false branch.
        if (spaceAttributes.Count > 0)
        {
            closeAttr = spaceAttributes.Pop();
            closeAttr.SetSpaceType(4);
            skipSize += closeAttr.GetSize(parseParameters.Version);
        }

        if (attrIf != null)
        {
            skipSize += attrIf.GetSize(parseParameters.Version);
        }

        Ptg attr = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { 2, trueSize });
        expressionList.Insert(conditionEnd, attr);
        // Inserting the first attribute shifts every later token by one, so the true-branch end is
        // moved to stay on the same token.
        trueEnd++;
        // The option is 8 outside array formulas and 0 inside them; the same value is used for
        // both goto attributes.
        int gotoOption = (options & ParseFormulaOptions.InArray) == 0 ? 8 : 0;
        attr = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { gotoOption, skipSize + 3 });
        expressionList.Insert(trueEnd, attr);
        if (attrIf != null)
        {
            expressionList.Add(attrIf);
        }

        if (closeAttr != null)
        {
            expressionList.Add(closeAttr);
        }

        if (argumentCount == 3)
        {
            attr = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { gotoOption, 3 });
            expressionList.Add(attr);
        }

        int index = FormulaUtil.GetTokenIndex(typeof(VarFunctionPtgFactory), 1, extdict, curExtSheetIndex, options);
        FunctionPtg result = (FunctionPtg)FormulaUtil.CreatePtg(VarFunctionPtgFactory.GetToken(index), ExcelFunction.IF);
        result.SetArgumentCount((byte)(argumentIndexes.Count - 1));
        return result;
    }

    /// <summary>
    /// Emits a user-defined call: the name token is appended first, then the arguments, then a
    /// variable function token. Without a parsable extern name, allowNamedName creates a workbook
    /// name flagged as a function, otherwise the reader raises. The count set on the token is the
    /// boundary count, one more than the arguments, because it includes the name token.
    /// </summary>
    private Ptg ParseCustomFunction(Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, ParseParameters parseParameters, bool allowNamedName)
    {
        int externSheetIndex;
        int nameIndex;
        if (!FormulaUtil.TryParseExternName(tokenReader.TokenString, parseParameters.Workbook, out externSheetIndex, out nameIndex))
        {
            if (allowNamedName)
            {
                INamedRange namedRange = workbook.Names.Add(tokenReader.TokenString);
                (namedRange as XlsName).IsFunction = true;
                nameIndex = namedRange.Index;
                externSheetIndex = -1;
            }
            else
            {
                tokenReader.RaiseException(tokenReader.TokenString + RecordTableEnumerator.Decode("坫均垶垺", 1), null);
            }
        }

        Ptg namePtg;
        if (externSheetIndex != -1)
        {
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tNameX1, new object[] { externSheetIndex, nameIndex });
        }
        else
        {
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tName1, new object[] { nameIndex });
        }

        expressionList.Add(namePtg);
        List<int> argumentIndexes = ParseArguments(options, extdict, parseParameters, ExcelFunction.CustomFunction);
        int index = FormulaUtil.GetTokenIndex(typeof(VarFunctionPtgFactory), 1, extdict, curExtSheetIndex, options);
        VarFunctionPtgFactory result = (VarFunctionPtgFactory)FormulaUtil.CreatePtg(VarFunctionPtgFactory.GetToken(index), ExcelFunction.CustomFunction);
        ((FunctionPtg)result).SetArgumentCount((byte)argumentIndexes.Count);
        return result;
    }

    /// <summary>
    /// Sums the byte sizes of the tokens in [startIndex, endIndex) for the given file version. An
    /// empty or negative range throws, so each measured IF branch must have produced at least one
    /// token.
    /// </summary>
    private int GetPtgsSize(int startIndex, int endIndex, ParseParameters parseParameters)
    {
        if (startIndex < 0 || startIndex >= endIndex)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("", 14));
        }

        int size = 0;
        for (int i = startIndex; i < endIndex; i++)
        {
            size += expressionList[i].GetSize(parseParameters.Version);
        }

        return size;
    }

    /// <summary>
    /// Parses a parenthesised argument list and returns boundary positions in the token list: the
    /// start, then the end of each argument. Each argument is parsed in operand mode without
    /// RootLevel, and its position is passed as the index that selects its handler. Argument
    /// handlers come from the function's table, or from extdict for data validation. For SUM(1,)
    /// the boundaries are s, s+1 and s+2: the trailing comma before ')' adds a missing-argument
    /// token. NOW() yields just s.
    /// </summary>
    private List<int> ParseArguments(ParseFormulaOptions options, Dictionary<Type, TypeHandler> extdict, ParseParameters parseParameters, ExcelFunction function)
    {
        Dictionary<Type, TypeHandler> argumentHandlers = FormulaUtil.FunctionArgumentHandlers[function];
        ParseFormulaOptions argumentOptions = options;
        if ((options & ParseFormulaOptions.DataValidation) != 0)
        {
            argumentHandlers = extdict;
        }

        if ((options & ParseFormulaOptions.RootLevel) != 0)
        {
            argumentOptions &= ~ParseFormulaOptions.RootLevel;
        }

        argumentOptions |= ParseFormulaOptions.ParseOperand;
        if (FormulaUtil.IndexOf(FormulaUtil.VolatileFunctions, function) != -1)
        {
            // Volatile functions get an attribute written ahead of their arguments.
            expressionList.Add(FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)1, (ushort)0));
        }

        tokenReader.NextToken();
        // The token after the name must be an opening parenthesis; anything else throws instead of
        // being treated as a name.
        if (tokenReader.TokenType != FormulaToken.tParentheses)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("", 0));
        }

        tokenReader.NextToken();
        int argumentIndex = 0;
        List<int> indexes = new List<int>();
        indexes.Add(expressionList.Count);
        while (tokenReader.TokenType != FormulaToken.CloseParenthesis)
        {
            ParseExpression(Priority.None, argumentHandlers, argumentIndex, argumentOptions, parseParameters);
            // A space left on the stack by this argument is marked as coming before the closing
            // parenthesis and placed before the boundary is recorded, so it counts as part of the
            // argument.
            if (spaceAttributes.Count > 0)
            {
                AttrPtg attr = spaceAttributes.Pop();
                attr.SetSpaceBeforeCloseParenthesis(true);
                expressionList.Add(attr);
            }

            indexes.Add(expressionList.Count);
            if (tokenReader.TokenType == FormulaToken.Comma)
            {
                tokenReader.NextToken();
            }

            if (tokenReader.TokenType == FormulaToken.CloseParenthesis && tokenReader.PreviousTokenType == FormulaToken.Comma)
            {
                Ptg missing = FormulaUtil.CreatePtgFromToken(FormulaToken.tMissingArgument);
                expressionList.Add(missing);
                indexes.Add(expressionList.Count);
            }

            argumentIndex++;
        }

        // Moves past the closing parenthesis, so the caller continues with the token after the
        // call.
        tokenReader.NextToken();
        return indexes;
    }

    /// <summary>
    /// The raw token text and the formula utility are handed to the token's constructor to build
    /// the array constant.
    /// </summary>
    private Ptg CreateArrayPtg(FormulaToken token, ParseParameters parseParameters)
    {
        string text = tokenReader.TokenString;
        return FormulaUtil.CreatePtg(token, new object[] { text, parseParameters.FormulaUtility });
    }

    private Ptg ParseError(Dictionary<Type, TypeHandler> extdict, int curExtSheetIndex, ParseFormulaOptions options, IWorksheet worksheet)
    {
        Ptg ptg = null;
        string text = tokenReader.TokenString;
        if (text == RecordTableEnumerator.Decode("", 11))
        {
            text = RecordTableEnumerator.Decode("", 11);
        }

        // Searching from the second-last character ignores a '!' in the final position. When an
        // earlier '!' exists, the text before the last such '!' is a sheet name; quotes are
        // trimmed, a sheet reference is added, and a sheet-ref token carrying it is returned at
        // once.
        int sheetEnd = text.LastIndexOf('!', text.Length - 2);
        if (sheetEnd != -1)
        {
            text = text.Substring(0, sheetEnd);
            text = text.Trim('\'');
            int reference = workbook.AddSheetReference(text);
            int sheetIndex = FormulaUtil.GetTokenIndex(typeof(SheetRefPtg), 1, extdict, curExtSheetIndex, options);
            ptg = FormulaUtil.CreatePtgFromToken(SheetRefPtg.GetToken(sheetIndex));
            ((SheetRefPtg)ptg).ExternSheetIndex((ushort)reference);
            return ptg;
        }

        if (text.EndsWith(RecordTableEnumerator.Decode("", 11)))
        {
            int index = FormulaUtil.GetTokenIndex(typeof(SheetReferenceHelper), 1, extdict, curExtSheetIndex, options);
            FormulaToken token = worksheet != null ? SheetReferenceHelper.GetToken(index) : SheetRefPtg.GetToken(index);
            ptg = FormulaUtil.CreatePtgFromToken(token);
        }
        else
        {
            string errorName = tokenReader.TokenString;
            // The error text selects a constructor, which is called with that same text.
            ConstructorInfo constructor = FormulaUtil.ErrorNameToConstructor[errorName];
            ptg = (Ptg)constructor.Invoke(new object[] { errorName });
        }

        NamePtg namePtg = ptg as NamePtg;
        // Name tokens produced here get 65535 as their extern sheet index.
        if (namePtg != null)
        {
            namePtg.ExternSheetIndex(65535);
        }

        return ptg;
    }
}
