/*
 * Turns formula text into a flat list of Ptg tokens in postfix order, using the lexer as a cursor
 * and recursive precedence climbing in ParseSubExpression and ParseOperand. Every parse method
 * appends to the shared ptglist; function parsing records where each argument's tokens start and
 * end in that list so that IF can insert jump attribute tokens sized from the tokens already
 * emitted. Space attribute tokens that cannot be placed at one recursion level are pushed on the
 * operator stack and popped by whichever operand or operator is emitted next. ParseFormula must
 * start each parse, since it resets the list, the stack and the lexer. Resolving names, sheets and
 * DDE links can add names, sheet references and external books to the workbook.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser3
{
    /// <summary>
    /// Upper-cased function name that ParseFunction routes to ParseIfFunction instead of the alias
    /// table.
    /// </summary>
    private const string customFunctionName = "IF";
    /// <summary>
    /// Passed with if_data2 as the two extra arguments when CreateSpaceToken builds its tAttr
    /// token, before the space count is set on it.
    /// </summary>
    private const int if_data1 = 0x40;
    private const int if_data2 = 0x100;
    /// <summary>
    /// Written into the options of the extern name record found or added for each DDE link item.
    /// </summary>
    private const int DdeNameOptions = 32738;
    /// <summary>
    /// Character TryParseReference looks for in the row part of a single cell; a row containing it
    /// is treated as absolute.
    /// </summary>
    private const char UnderScore = '$';

    private int parenthesisDepth;
    private int argSeperatorDepth;
    /// <summary>
    /// One lexer is reused for every parse; its CurrentToken, PreviousToken and CurrentString are
    /// the position that all parse methods read and advance.
    /// </summary>
    private FormulaLexer lexer;
    /// <summary>
    /// Output of every parse method, in postfix order. GetArgumentIndexes records positions in it,
    /// and ParseIfFunction later inserts tokens at those positions.
    /// </summary>
    private List<Ptg> ptglist = null;
    private XlsWorkbook m_workbook;

    /// <summary>
    /// The list and stack exist before the null check, so a thrown exception leaves nothing
    /// half-built to reuse; the lexer is bound to the same workbook.
    /// </summary>
    public FormulaParser3(XlsWorkbook book)
    {
        ptglist = new List<Ptg>();
        operatorStack = new Stack<AttrToken>();

        if (book == null)
            throw new ArgumentNullException("sheet");

        m_workbook = book;
        lexer = new FormulaLexer(book);
    }

    /// <summary>
    /// Returns the parser's own list, which the next ParseFormula clears, so callers must copy it
    /// before parsing again.
    /// </summary>
    public List<Ptg> Tokens
    {
        get { return ptglist; }
    }

    /// <summary>
    /// ParseFormula overwrites the lexer's format on every call from the workbook culture or the
    /// thread culture, so a value set here only lasts until the next parse.
    /// </summary>
    public NumberFormatInfo NumberFormat
    {
        get { return lexer.NumberFormatInfo; }
        set { lexer.NumberFormatInfo = value; }
    }

    public void PushCharacter(char detectedChar, char expectedChar)
    {
        // Reports detectedChar through the lexer's unexpected-token error.
        lexer.RaiseUnexpectedToken(detectedChar);
    }

    /// <summary>
    /// Entry point. Only trailing spaces are trimmed, so leading and inner spaces reach the lexer
    /// as Space tokens; for example "1+2  " becomes "1+2", while "   " trims to empty and throws.
    /// </summary>
    internal void ParseFormula(string formula, Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters)
    {
        if (formula == null)
            throw new ArgumentNullException("formula");

        formula = formula.TrimEnd(' ');

        if (formula.Length == 0)
            throw new ArgumentException("");

        // The workbook's application culture wins; the current thread's culture is used only when
        // none is set.
        CultureInfo parseCulture = m_workbook.AppImplementation.CultureInfo;
        if (parseCulture != null)
            lexer.NumberFormatInfo = parseCulture.NumberFormat;
        else
            lexer.NumberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;

        // Clearing both prevents tokens or pending space tokens from an earlier parse leaking into
        // this one.
        ptglist.Clear();
        operatorStack.Clear();

        lexer.SetFormulaString(formula);
        // Primes CurrentToken, because ParseSubExpression reads the current token before ever
        // advancing.
        lexer.MoveNext();

        // Priority.None lets every binary operator bind at the top level.
        ParseSubExpression(Priority.None, contexts, start, flags, parameters);

        // A space token still pending here was never placed before an operator or operand, so the
        // formula is rejected.
        if (operatorStack.Count > 0)
            throw new NotSupportedException("");
    }

    /// <summary>
    /// Parses one operand, then loops over operators. An operator whose priority is not above the
    /// caller's priority returns to the caller. Otherwise its right side is parsed at the
    /// operator's priority and the operator is emitted after both operands. Because an equal
    /// priority returns, "1-2-3" stops the right side of the first '-' before the second one,
    /// giving 1 2 - 3 -.
    /// </summary>
    private Ptg ParseSubExpression(Priority priority, Dictionary<Type, ParseContext> contexts, int start,
        ParseFlags flags, ParseParameters parameters)
    {
        // ParseOperand returns the operand without adding it; it enters the list here, after any
        // tokens the operand emitted itself, such as function arguments.
        Ptg leftPtg = ParseOperand(priority, contexts, start, ref flags, parameters);
        ptglist.Add(leftPtg);
        // Holds a space token read between operands, waiting for AddOperator to place it just
        // before the next operator.
        AttrToken spaceToken = null;

        if (leftPtg == null)
            lexer.RaiseUnexpectedToken("");

        while (true)
        {
            FormulaToken opToken = lexer.CurrentToken;

            switch (opToken)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    if (priority >= Priority.PlusMinus)
                    {
                        // Hands the unused space token to the enclosing level through the stack,
                        // so that level's operator or operand can emit it.
                        if (spaceToken != null)
                            operatorStack.Push(spaceToken);
                        return leftPtg;
                    }
                    lexer.MoveNext();
                    ParseSubExpression(Priority.PlusMinus, contexts, start, flags, parameters);
                    leftPtg = AddOperator(opToken, ref spaceToken);
                    break;

                case FormulaToken.tMul:
                case FormulaToken.tDiv:
                    if (priority >= Priority.MulDiv)
                        return leftPtg;
                    // The current token is still the operator, so with Reference set this switches
                    // the flags to Value for the rest of this level.
                    UpdateFlags(ref flags);
                    lexer.MoveNext();
                    ParseSubExpression(Priority.MulDiv, contexts, start, flags, parameters);
                    leftPtg = AddOperator(opToken, ref spaceToken);
                    break;

                case FormulaToken.tPower:
                    if (priority >= Priority.Power)
                        return leftPtg;
                    lexer.MoveNext();
                    ParseSubExpression(Priority.Power, contexts, start, flags, parameters);
                    leftPtg = AddOperator(FormulaToken.tPower, ref spaceToken);
                    break;

                case FormulaToken.tConcat:
                    if (priority >= Priority.Concat)
                        return leftPtg;
                    lexer.MoveNext();
                    ParseSubExpression(Priority.Concat, contexts, start, flags, parameters);
                    leftPtg = AddOperator(FormulaToken.tConcat, ref spaceToken);
                    break;

                case FormulaToken.tLessThan:
                case FormulaToken.tLessEqual:
                case FormulaToken.tEqual:
                case FormulaToken.tGreaterEqual:
                case FormulaToken.tGreater:
                case FormulaToken.tNotEqual:
                    if (priority >= Priority.Equality)
                        return leftPtg;
                    lexer.MoveNext();
                    ParseSubExpression(Priority.Equality, contexts, start, flags, parameters);
                    leftPtg = AddOperator(opToken, ref spaceToken);
                    break;

                case FormulaToken.tCellRange:
                    if (priority >= Priority.CellRange)
                        return leftPtg;
                    UpdateFlags(ref flags);
                    lexer.MoveNext();
                    ParseSubExpression(Priority.CellRange, contexts, start, flags, parameters);
                    leftPtg = AddOperator(FormulaToken.tCellRange, ref spaceToken);
                    break;

                // Percent is postfix and takes no right operand, so its token is appended directly
                // and becomes the left operand for the next loop pass.
                case FormulaToken.tPercent:
                    lexer.MoveNext();
                    leftPtg = new ErrorPtg("");
                    ptglist.Add(leftPtg);
                    break;

                case FormulaToken.EndOfFormula:
                    return leftPtg;

                // Closing parenthesis ends this expression; the caller consumes the ')' itself,
                // and any pending space is passed up through the stack.
                case FormulaToken.CloseParenthesis:
                    if (spaceToken != null)
                        operatorStack.Push(spaceToken);
                    return leftPtg;

                case FormulaToken.Comma:
                    // Inside function arguments (GetArgumentIndexes sets Reference) a comma ends
                    // the current argument and the caller handles it.
                    if ((flags & (ParseFlags.Reference | ParseFlags.Value)) != 0)
                        return leftPtg;
                    lexer.MoveNext();
                    // Outside argument lists, the expression after the comma is parsed and
                    // followed by a CharPtg holding the lexer's argument separator.
                    ParseSubExpression(Priority.None, contexts, start, flags, parameters);
                    char separator = lexer.GetArgumentSeparator();
                    leftPtg = new CharPtg(separator.ToString());
                    ptglist.Add(leftPtg);
                    break;

                case FormulaToken.Space:
                    // continue skips the reset below, so the space token survives until the next
                    // operator uses it.
                    spaceToken = ParseSpace(contexts, start, flags, parameters);
                    continue;

                default:
                    lexer.RaiseUnexpectedToken("");
                    break;
            }

            // Reset after each operator so one space token is never emitted twice.
            spaceToken = null;
        }
    }

    /// <summary>
    /// Emits the space before the operator: this level's own space token first, else one pushed by
    /// a deeper level. The operator token is returned and becomes the new left operand.
    /// </summary>
    private Ptg AddOperator(FormulaToken opToken, ref AttrToken spaceToken)
    {
        if (spaceToken != null)
        {
            ptglist.Add(spaceToken);
            spaceToken = null;
        }
        else if (operatorStack.Count > 0)
        {
            ptglist.Add(operatorStack.Pop());
        }

        Ptg ptg = FormulaUtil.CreatePtg(opToken);
        ptglist.Add(ptg);
        return ptg;
    }

    /// <summary>
    /// Decides whether a run of spaces is the intersection operator. That holds only after ')' or
    /// an identifier and before an identifier, '(' or ')'; then one space is the operator and the
    /// rest become the attribute count. For "A1 B1" the count is 0, so only the intersection token
    /// is added; for "A1  B1" a space token with count 1 is inserted before it.
    /// </summary>
    private AttrToken ParseSpace(Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters)
    {
        string spaces = lexer.CurrentString;
        int length = spaces.Length;
        int spaceCount = 0;
        Ptg intersectionPtg = null;
        bool moveNext = true;
        bool isIntersection = false;
        FormulaToken previousToken = lexer.PreviousToken;

        if (previousToken == FormulaToken.CloseParenthesis || previousToken == FormulaToken.Identifier)
        {
            // The lexer has to be advanced to see the following token, so moveNext is cleared to
            // avoid advancing a second time below.
            lexer.MoveNext();
            moveNext = false;
            FormulaToken nextToken = lexer.CurrentToken;
            isIntersection = nextToken == FormulaToken.Identifier ||
                             nextToken == FormulaToken.tParentheses ||
                             nextToken == FormulaToken.CloseParenthesis;
        }

        if (isIntersection)
        {
            spaceCount = length - 1;
            // The right operand of the intersection is parsed here, so its tokens come before the
            // intersection token.
            ParseSubExpression(Priority.None, contexts, start, flags, parameters);
            intersectionPtg = FormulaUtil.CreatePtg(FormulaToken.tCellRangeIntersection);
            ptglist.Add(intersectionPtg);
        }
        else
        {
            spaceCount = length;
            if (moveNext)
                lexer.MoveNext();
        }

        AttrToken spaceToken = null;
        if (spaceCount > 0)
        {
            spaceToken = CreateSpaceToken(spaceCount);
            if (intersectionPtg != null)
            {
                // Puts the space token just before the intersection token and returns null, so the
                // caller has nothing pending.
                ptglist.Insert(ptglist.Count - 1, spaceToken);
                spaceToken = null;
            }
        }
        return spaceToken;
    }

    /// <summary>
    /// Builds a tAttr token from the two constants and stores the number of spaces in it via
    /// SetChooseCount.
    /// </summary>
    private AttrToken CreateSpaceToken(int count)
    {
        AttrToken attrToken = (AttrToken)FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)if_data1, (ushort)if_data2);
        attrToken.SetChooseCount(count);
        return attrToken;
    }

    /// <summary>
    /// Reads one operand and returns it without appending it, although nested tokens may be
    /// appended on the way. Leading Space tokens are appended and the loop repeats, remembering the
    /// last one. The repeated "no space token and stack not empty" check emits a space pushed by a
    /// deeper level just before this operand. flags is by ref, so a Reference-to-Value switch also
    /// governs the caller's later operators.
    /// </summary>
    private Ptg ParseOperand(Priority priority, Dictionary<Type, ParseContext> contexts, int start,
        ref ParseFlags flags, ParseParameters parameters)
    {
        Ptg leftPtg = null;
        AttrToken spaceToken = null;
        CultureInfo parseCulture = m_workbook.AppImplementation.CultureInfo;
        bool repeat;

        do
        {
            repeat = false;
            FormulaToken token = lexer.CurrentToken;

            switch (token)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    lexer.MoveNext();
                    if (spaceToken == null && operatorStack.Count > 0)
                        ptglist.Add(operatorStack.Pop());
                    // Unary plus and minus take a value operand, so Reference is replaced by Value
                    // before parsing at UnaryMinus priority.
                    if ((flags & ParseFlags.Reference) != 0)
                    {
                        flags &= ~ParseFlags.Reference;
                        flags |= ParseFlags.Value;
                    }
                    leftPtg = ParseSubExpression(Priority.UnaryMinus, contexts, start, flags, parameters);
                    leftPtg = new ErrorPtg(token == FormulaToken.tAdd ? "+" : "-");
                    break;

                case FormulaToken.tParentheses:
                    // A space written just before '(' is taken off the list here and appended
                    // again after the inner expression.
                    if (spaceToken != null)
                        ptglist.RemoveAt(ptglist.Count - 1);
                    lexer.MoveNext();
                    // The inner expression is parsed without the Reference flag, and it must end
                    // at ')', otherwise an error is raised.
                    leftPtg = ParseSubExpression(Priority.None, contexts, start, flags & ~ParseFlags.Reference, parameters);
                    if (lexer.CurrentToken != FormulaToken.CloseParenthesis)
                        lexer.RaiseUnexpectedToken("");
                    if (spaceToken != null)
                    {
                        ptglist.Add(spaceToken);
                    }
                    else if (operatorStack.Count > 0)
                    {
                        // With no own space token, a space pending from a deeper level is marked
                        // with the skip flag. ParseFunction checks that flag and leaves such a
                        // token in place.
                        AttrToken pendingToken = operatorStack.Pop();
                        pendingToken.SetSkipFlag(true);
                        ptglist.Add(pendingToken);
                    }
                    leftPtg = new MissingArgPtg();
                    lexer.MoveNext();
                    break;

                case FormulaToken.tStringConstant:
                    if (spaceToken == null && operatorStack.Count > 0)
                        ptglist.Add(operatorStack.Pop());
                    leftPtg = new StringPtg(lexer.CurrentString);
                    lexer.MoveNext();
                    break;

                case FormulaToken.tError:
                    if (spaceToken == null && operatorStack.Count > 0)
                        ptglist.Add(operatorStack.Pop());
                    // Error literals and sheet-qualified error references are resolved by
                    // ParseErrorReference; the lexer advances only afterwards because it reads
                    // CurrentString.
                    leftPtg = ParseErrorReference(contexts, start, flags, parameters.Worksheet);
                    lexer.MoveNext();
                    break;

                case FormulaToken.tInteger:
                case FormulaToken.tNumber:
                    {
                        // Uses the same culture choice as ParseFormula: the workbook culture when
                        // set, otherwise the lexer's format.
                        NumberFormatInfo numberFormat = parseCulture != null
                            ? parseCulture.NumberFormat
                            : lexer.NumberFormatInfo;
                        ushort intValue;
                        // An integer token that fits a ushort (0 to 65535) becomes an IntegerPtg;
                        // for example "70000" fails here and becomes a NumberPtg.
                        if (token == FormulaToken.tInteger &&
                            ushort.TryParse(lexer.CurrentString, NumberStyles.Float, numberFormat, out intValue))
                        {
                            leftPtg = new IntegerPtg(intValue);
                        }
                        else
                        {
                            try
                            {
                                double value = double.Parse(lexer.CurrentString, NumberStyles.Float, numberFormat);
                                leftPtg = new NumberPtg(value);
                            }
                            catch (Exception)
                            {
                                // If the culture's format rejects the text, it is parsed again
                                // with a second, freshly built culture's number format; when both
                                // fail, the lexer raises an error carrying the inner exception.
                                try
                                {
                                    double value = double.Parse(lexer.CurrentString, NumberStyles.Float,
                                        new CultureInfo("").NumberFormat);
                                    leftPtg = new NumberPtg(value);
                                }
                                catch (Exception ex)
                                {
                                    lexer.RaiseException(string.Format("", lexer.CurrentString), ex);
                                }
                            }
                        }
                        if (spaceToken == null && operatorStack.Count > 0)
                            ptglist.Add(operatorStack.Pop());
                        lexer.MoveNext();
                        // Runs after MoveNext, so it tests the token following the number; a
                        // following operator switches Reference to Value.
                        UpdateFlags(ref flags);
                        break;
                    }

                case FormulaToken.tArray1:
                    {
                        if (spaceToken == null && operatorStack.Count > 0)
                            ptglist.Add(operatorStack.Pop());
                        // The array token's class comes from the contexts and this argument
                        // position, and the array text is read before advancing.
                        int typeIndex = FormulaUtil.GetTokenIndex(typeof(ArrayConstantPtg), 1, contexts, start, flags);
                        FormulaToken tokenType = ArrayConstantPtg.IndexToToken(typeIndex);
                        leftPtg = CreateArrayPtg(tokenType, parameters);
                        lexer.MoveNext();
                        break;
                    }

                case FormulaToken.tFunction1:
                    // ParseFunction advances the lexer and places pending space tokens itself.
                    leftPtg = ParseFunction(contexts, start, flags, parameters);
                    break;

                // An operand position that starts with ')' or ',' is an empty argument, as in the
                // middle of "IF(A1,,2)". A missing-argument token is returned and the lexer is not
                // advanced, so the caller still sees the delimiter.
                case FormulaToken.CloseParenthesis:
                case FormulaToken.Comma:
                    if (spaceToken == null && operatorStack.Count > 0)
                        ptglist.Add(operatorStack.Pop());
                    leftPtg = FormulaUtil.CreateDefaultPtg(FormulaToken.tMissingArgument);
                    break;

                case FormulaToken.ValueTrue:
                    leftPtg = new BoolPtg(true);
                    lexer.MoveNext();
                    break;

                case FormulaToken.ValueFalse:
                    if (spaceToken == null && operatorStack.Count > 0)
                        ptglist.Add(operatorStack.Pop());
                    leftPtg = new BoolPtg(false);
                    lexer.MoveNext();
                    break;

                case FormulaToken.Space:
                    // The space token is appended at once, and the loop repeats to read the real
                    // operand that follows.
                    spaceToken = CreateSpaceToken(lexer.CurrentString.Length);
                    ptglist.Add(spaceToken);
                    lexer.MoveNext();
                    repeat = true;
                    break;

                case FormulaToken.Identifier:
                case FormulaToken.Identifier3D:
                    {
                        // The name is taken before MoveNext changes CurrentString. After the move,
                        // PreviousToken is this identifier's kind, which ParseIdentifier checks
                        // for Identifier3D.
                        string name = lexer.CurrentString;
                        if (lexer.CurrentString == "")
                            lexer.CurrentToken = FormulaToken.tError;
                        lexer.MoveNext();
                        // Checks the token after the identifier, so a name followed by an operator
                        // switches Reference to Value.
                        UpdateFlags(ref flags);
                        leftPtg = ParseIdentifier(name, contexts, start, flags, parameters);
                        break;
                    }

                case FormulaToken.DDELink:
                    leftPtg = ParseDdeLink(contexts, start, flags, parameters);
                    break;
            }
        } while (repeat);

        return leftPtg;
    }

    /// <summary>
    /// Only applies while Reference is set. It switches to Value unless the current token is one
    /// that may follow a reference: comma, end of formula, ')', space or ':'. For "SUM(A1+1)" the
    /// arguments start with Reference, and the '+' after A1 turns it into Value.
    /// </summary>
    private void UpdateFlags(ref ParseFlags flags)
    {
        if ((flags & ParseFlags.Reference) == 0)
            return;

        FormulaToken token = lexer.CurrentToken;
        if (token == FormulaToken.Comma ||
            token == FormulaToken.EndOfFormula ||
            token == FormulaToken.CloseParenthesis ||
            token == FormulaToken.Space ||
            token == FormulaToken.tCellRange)
            return;

        flags &= ~ParseFlags.Reference;
        flags |= ParseFlags.Value;
    }

    /// <summary>
    /// A DDE link arrives as three consecutive lexer strings: application, topic and item.
    /// CurrentToken is set to None before the last move.
    /// </summary>
    private Ptg ParseDdeLink(Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters)
    {
        if (parameters == null)
            throw new ArgumentNullException("parameters");

        string application = lexer.CurrentString;
        lexer.MoveNext();
        string topic = lexer.CurrentString;
        lexer.MoveNext();
        string item = lexer.CurrentString;
        lexer.CurrentToken = FormulaToken.None;
        lexer.MoveNext();

        return CreateDdeLinkPtg(application, topic, item, contexts, start, flags, parameters);
    }

    /// <summary>
    /// Looks up the external book by a key built from application and topic, adding a DDE book when
    /// none exists. The item is found or added among that book's extern names. The returned token
    /// stores the name index plus one, so the first name (index 0) is written as 1, together with
    /// the book index.
    /// </summary>
    private Ptg CreateDdeLinkPtg(string application, string topic, string item, Dictionary<Type, ParseContext> contexts,
        int start, ParseFlags flags, ParseParameters parameters)
    {
        string linkName = string.Concat(application, "", topic);
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        XlsExternBookCollection externBooks = workbook.ExternWorkbooks;
        XlsExternWorkbook externBook = externBooks[linkName];
        int bookIndex = -1;

        if (externBook != null)
        {
            bookIndex = externBook.Index;
        }
        else
        {
            bookIndex = externBooks.AddDDEFile(linkName);
            externBook = externBooks[bookIndex];
        }

        ExpressionState externNames = externBook.ExternNames;
        int nameIndex = externNames.IndexOfName(item);
        if (nameIndex < 0)
            nameIndex = externNames.AddName(item);

        NameRecord nameRecord = externNames.GetName(nameIndex);
        nameRecord.GetRecord().SetOptions((ushort)DdeNameOptions);

        int typeIndex = FormulaUtil.GetTokenIndex(typeof(ArrayConstantPtg), 1, contexts, start, flags);
        FormulaToken tokenType = ExternNamePtg.IndexToToken(typeIndex);
        ExternNamePtg namePtg = (ExternNamePtg)FormulaUtil.CreateDefaultPtg(tokenType);
        namePtg.SetNameIndex((ushort)(nameIndex + 1));
        namePtg.SetReferenceIndex((ushort)bookIndex);
        return namePtg;
    }

    /// <summary>
    /// Resolves an identifier as a named range first, then as a cell or range reference, and only
    /// then creates a name. A defined name that looks like a cell address therefore wins. For
    /// Identifier3D, "Sheet1!A1" splits at the last '!' into sheet "Sheet1" and name "A1".
    /// </summary>
    private Ptg ParseIdentifier(string name, Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters)
    {
        if (name == null)
            throw new ArgumentNullException("");
        if (name.Length == 0)
            throw new ArgumentException("");

        Ptg ptg = null;
        int sheetReference = -1;
        // Starts at 1 so identifiers without a sheet part never reach the IsIER3D check below.
        int separatorIndex = 1;

        if (lexer.PreviousToken == FormulaToken.Identifier3D)
        {
            separatorIndex = name.LastIndexOf('!');
            if (separatorIndex < 0)
                throw new ArgumentOutOfRangeException("");

            string sheetName = name.Substring(0, separatorIndex);
            name = name.Substring(separatorIndex + 1);
            // An empty sheet part, as in "!A1", leaves sheetReference at -1 and separatorIndex at
            // 0; a resulting Ref3DPtg then gets IsIER3D.
            if (sheetName != "")
                sheetReference = GetSheetReference(sheetName, parameters);
        }

        if (!TryParseNamedRange(name, parameters, contexts, start, flags, sheetReference, out ptg) &&
            !TryParseReference(name, contexts, start, flags, parameters, out ptg, sheetReference))
        {
            ptg = CreateNamePtg(name, parameters, contexts, start, flags, sheetReference);
        }

        if (separatorIndex == 0 && ptg is Ref3DPtg)
            ptg.IsIER3D = true;

        return ptg;
    }

    /// <summary>
    /// Only looks names up and never adds them. For a sheet reference outside this workbook it
    /// searches the external book's extern names. Otherwise it searches the named sheet, or the
    /// workbook when that sheet is not found. Without a sheet part it searches the current
    /// worksheet's names, or the workbook's when there is no current worksheet.
    /// </summary>
    private bool TryParseNamedRange(string name, ParseParameters parameters, Dictionary<Type, ParseContext> contexts,
        int start, ParseFlags flags, int sheetReference, out Ptg ptg)
    {
        if (parameters == null)
            throw new ArgumentNullException("parameters");
        if (name == null || name.Length == 0)
            throw new ArgumentOutOfRangeException("");

        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        ptg = null;

        if (sheetReference >= 0 && !workbook.IsLocalReference(sheetReference))
        {
            int bookIndex = workbook.GetBookIndex(sheetReference);
            XlsExternWorkbook externBook = workbook.ExternWorkbooks[bookIndex];
            ExpressionState externNames = externBook.ExternNames;
            int nameIndex = externNames.IndexOfName(name);
            if (nameIndex >= 0)
                ptg = CreateNameReference(sheetReference, nameIndex, parameters, contexts, start, flags);
        }
        else
        {
            IWorksheet worksheet = parameters.Worksheet;
            INamedRange namedRange;

            if (sheetReference != -1)
            {
                IWorksheet sheet = workbook.GetSheetByReference(sheetReference, false);
                INameRanges names;
                if (sheet != null)
                    names = sheet.Names;
                else
                    names = workbook.Names;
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
                ptg = CreateNameReference(sheetReference, namedRange.Index, parameters, contexts, start, flags);
        }

        return ptg != null;
    }

    /// <summary>
    /// Accepts "path[book]sheet" with optional surrounding single quotes, for example "[1]Sheet2"
    /// giving book "1" and sheet "Sheet2". The text must not be empty, because its first character
    /// is read; ParseIdentifier only passes non-empty sheet parts.
    /// </summary>
    private int GetSheetReference(string reference, ParseParameters parameters)
    {
        int length = reference.Length;
        if (reference[0] == '\'' && reference[length - 1] == '\'')
            reference = reference.Substring(1, length - 2);

        string sheetName = null;
        string bookIndexString = null;
        string bookPath = null;
        int openBracket = reference.IndexOf('[');
        int closeBracket = reference.IndexOf(']');
        int sheetStart = closeBracket > 0 ? closeBracket + 1 : 0;

        // A path is only taken when '[' is not the first character, so for "[1]Sheet2" bookPath
        // stays null.
        if (openBracket > 0)
            bookPath = reference.Substring(0, openBracket);
        if (closeBracket > 0)
            bookIndexString = reference.Substring(openBracket + 1, closeBracket - openBracket - 1);

        int sheetReference = -1;
        sheetName = reference.Substring(sheetStart);
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        int bookIndex = -1;

        // Without brackets the sheet belongs to this workbook and gets a local sheet reference.
        if (bookIndexString == null)
        {
            sheetReference = workbook.AddSheetReference(sheetName);
            return sheetReference;
        }

        XlsExternWorkbook externBook;
        // While loading, a bare number is a 1-based index into the external books; 0 inserts a
        // self reference book and uses its position plus one.
        if (workbook.Loading && bookPath == null && int.TryParse(bookIndexString, out bookIndex))
        {
            if (bookIndex == 0)
                bookIndex = workbook.ExternWorkbooks.InsertSelfSupbook() + 1;
            externBook = workbook.ExternWorkbooks[bookIndex - 1];
        }
        else
        {
            externBook = workbook.ExternWorkbooks.FindWorkbookByName(bookIndexString, bookPath);
        }

        int sheetIndex;
        // An empty sheet name yields 0xFFFE as both first and last sheet index.
        if (sheetName != null && sheetName.Length > 0)
            sheetIndex = externBook.GetSheetIndex(sheetName);
        else
            sheetIndex = 0xFFFE;

        sheetReference = m_workbook.AddSheetReference(externBook.Index, sheetIndex, sheetIndex);
        return sheetReference;
    }

    /// <summary>
    /// References to no sheet, or to a sheet in this workbook, create local names; any other
    /// reference creates an extern name in the referenced book.
    /// </summary>
    private Ptg CreateNamePtg(string name, ParseParameters parameters, Dictionary<Type, ParseContext> contexts,
        int start, ParseFlags flags, int sheetReference)
    {
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;

        if (sheetReference < 0 || workbook.IsLocalReference(sheetReference))
            return CreateLocalNamePtg(sheetReference, name, parameters, contexts, start, flags);

        return CreateExternNamePtg(sheetReference, name, parameters, contexts, start, flags);
    }

    private Ptg CreateExternNamePtg(int sheetReference, string name, ParseParameters parameters,
        Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags)
    {
        if (parameters == null)
            throw new ArgumentNullException("parameters");
        if (name == null)
            throw new ArgumentNullException("");
        if (sheetReference < 0)
            throw new ArgumentOutOfRangeException("");

        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        int bookIndex = workbook.GetBookIndex(sheetReference);
        XlsExternWorkbook externBook = workbook.ExternWorkbooks[bookIndex];
        ExpressionState externNames = externBook.ExternNames;
        // An extern name that is not yet in the book is added, so this never fails on an unknown
        // name.
        int nameIndex = externNames.IndexOfName(name);

        if (nameIndex < 0)
            nameIndex = externNames.AddName(name);

        return CreateNameReference(sheetReference, nameIndex, parameters, contexts, start, flags);
    }

    private Ptg CreateLocalNamePtg(int sheetReference, string name, ParseParameters parameters,
        Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags)
    {
        if (parameters == null)
            throw new ArgumentNullException("parameters");
        if (name == null || name.Length == 0)
            throw new ArgumentOutOfRangeException("");

        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        XlsWorksheet worksheet = parameters.Worksheet as XlsWorksheet;
        INameRanges names = null;
        INamedRange namedRange;

        // With a sheet part, the name is looked up in that sheet's names, or the workbook's when
        // the sheet is missing. The indexer is tried first, then GetByName.
        if (sheetReference != -1)
        {
            IWorksheet sheet = workbook.GetSheetByReference(sheetReference, false);
            if (sheet != null)
                names = (sheet as XlsWorksheet).Names;
            else
                names = workbook.Names;

            namedRange = names[name];
            if (namedRange == null)
                namedRange = names.GetByName(name);
        }
        else
        {
            // Without a sheet part, the current worksheet's names are searched before the
            // workbook's; a new name goes into the workbook's collection.
            namedRange = worksheet != null ? worksheet.Names[name] : null;
            if (namedRange == null)
                namedRange = workbook.Names[name];
            names = workbook.Names;
        }

        if (namedRange == null)
        {
            // Unknown names are an error only when the workbook asks for it; otherwise they are
            // added so the formula still refers to a name index.
            if (workbook.ThrowOnUnknownNames)
                throw new FormulaException(name + " unknown name structure detected");
            namedRange = names.Add(name);
        }

        return CreateNameReference(sheetReference, namedRange.Index, parameters, contexts, start, flags);
    }

    /// <summary>
    /// A sheet reference of 0 or more produces an extern-name token carrying both the sheet
    /// reference and the name index; -1 produces a plain name token with only the index. The token
    /// classes come from the contexts at position start.
    /// </summary>
    private Ptg CreateNameReference(int sheetReference, int nameIndex, ParseParameters parameters,
        Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags)
    {
        if (sheetReference >= 0)
        {
            int typeIndex = FormulaUtil.GetTokenIndex(typeof(ExternNamePtg), 0, contexts, start, flags);
            FormulaToken tokenType = ExternNamePtg.IndexToToken(typeIndex);
            return FormulaUtil.CreatePtg(tokenType, sheetReference, nameIndex);
        }
        else
        {
            int typeIndex = FormulaUtil.GetTokenIndex(typeof(ExpressionToken), 0, contexts, start, flags);
            FormulaToken tokenType = ExpressionToken.IndexToToken(typeIndex);
            return FormulaUtil.CreatePtg(tokenType, nameIndex);
        }
    }

    /// <summary>
    /// Tries a cell range first, then a single cell, both read in A1 or R1C1 style according to
    /// parameters. The formula's own cell row and column go to the token factories. Returns false,
    /// with ptg null, when the name is neither.
    /// </summary>
    private bool TryParseReference(string name, Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters, out Ptg ptg, int sheetReference)
    {
        if (parameters == null)
            throw new ArgumentNullException("parameters");
        if (name == null)
            throw new ArgumentNullException("");

        bool result = true;
        ptg = null;
        XlsWorkbook workbook = (XlsWorkbook)parameters.Workbook;
        bool isR1C1 = parameters.IsR1C1;
        int cellRow = parameters.CellRow;
        int cellColumn = parameters.CellColumn;
        string column, row, lastColumn, lastRow;
        FormulaToken tokenType;

        if (m_workbook.FormulaUtil.IsCellRange(name, isR1C1, out column, out row, out lastColumn, out lastRow))
        {
            int typeIndex = FormulaUtil.GetTokenIndex(typeof(ReferenceFactory), 0, contexts, start, flags);
            tokenType = ReferenceFactory.IndexToToken(typeIndex);
            ptg = FormulaUtil.CreateAreaPtg(tokenType, cellRow, cellColumn, column, row, lastColumn, lastRow, isR1C1,
                workbook);
        }
        else if (FormulaUtil.IsCell(name, isR1C1, out column, out row))
        {
            bool isAbsolute = false;
            if (row != null)
                isAbsolute = row.Contains(UnderScore.ToString());

            // Relative cells use RelativeReferenceToken when the contexts define it, with the
            // looked-up index shifted by one; absolute cells or other contexts use the Ref3DPtg
            // mapping.
            if (!isAbsolute && contexts != null && contexts.ContainsKey(typeof(RelativeReferenceToken)))
            {
                int typeIndex = FormulaUtil.GetTokenIndex(typeof(RelativeReferenceToken), 0, contexts, start, flags) + 1;
                tokenType = RelativeReferenceToken.IndexToToken(typeIndex);
            }
            else
            {
                int typeIndex = FormulaUtil.GetTokenIndex(typeof(Ref3DPtg), 0, contexts, start, flags);
                tokenType = Ref3DPtg.IndexToToken(typeIndex);
            }
            ptg = FormulaUtil.CreateCellPtg(tokenType, cellRow, cellColumn, column, row, isR1C1);
        }
        else
        {
            result = false;
        }

        // A reference with a sheet part is converted to its 3D form with the sheet reference.
        if (result && sheetReference != -1)
            ptg = (ptg as ArrayIndexPtg).ToReference3D(sheetReference);

        return result;
    }

    /// <summary>
    /// Dispatches a function call. IF goes to ParseIfFunction, aliases the workbook version
    /// supports go to ParseStandardFunction, other aliases become custom functions registered as
    /// names, and unknown names are tried as custom functions or XLSX functions. A space just
    /// before the function name is moved after the function token, unless it carries the skip flag.
    /// </summary>
    private Ptg ParseFunction(Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters)
    {
        if ((flags & ParseFlags.Value) != 0)
        {
            flags &= ~ParseFlags.Value;
            flags |= ParseFlags.Reference;
        }

        string functionName = lexer.CurrentString.ToUpper();
        if (functionName.StartsWith("["))
            functionName.Replace("[", string.Empty);

        Ptg ptg = null;
        AttrToken spaceToken = null;

        if (lexer.PreviousToken == FormulaToken.Space)
        {
            // When the previous token was a space, the last list entry is the AttrToken appended
            // by ParseOperand's Space case, so the cast holds.
            int lastIndex = ptglist.Count - 1;
            AttrToken lastToken = (AttrToken)ptglist[lastIndex];
            if (!lastToken.HasSkipFlag())
            {
                spaceToken = lastToken;
                ptglist.RemoveAt(lastIndex);
            }
        }

        ExcelFunction function;
        if (functionName == customFunctionName)
        {
            ptg = ParseIfFunction(contexts, start, flags, parameters, spaceToken);
            spaceToken = null;
        }
        else if (FormulaUtil.FunctionAliasToId.TryGetValue(functionName, out function))
        {
            if (!IsFunctionSupported(function, m_workbook.Version))
                ptg = ParseCustomFunction(contexts, start, flags, parameters, true);
            else
                ptg = ParseStandardFunction(function, contexts, start, flags, parameters);
        }
        else
        {
            int bookIndex;
            int nameIndex;
            // A name already known as a custom function, or one that is not an XLSX function, goes
            // to ParseCustomFunction without adding a name, which raises an error when the name is
            // unknown.
            if (FormulaUtil.IsCustomFunction(lexer.CurrentString, parameters.Workbook, out bookIndex, out nameIndex) ||
                !TryParseXlsxFunction(ref ptg, contexts, start, flags, parameters))
            {
                ptg = ParseCustomFunction(contexts, start, flags, parameters, false);
            }
        }

        if (spaceToken != null)
        {
            ptglist.Add(spaceToken);
        }
        else if (operatorStack.Count > 0)
        {
            // With no own space token, a space pending from the arguments is placed after the
            // function token with its low byte set to 4.
            AttrToken pendingToken = operatorStack.Pop();
            pendingToken.SetLowByte(4);
            ptglist.Add(pendingToken);
        }

        return ptg;
    }

    /// <summary>
    /// Version2016 and later accept every function. Below that, Excel 2016 functions are refused,
    /// and below Version2013 Excel 2013 functions are refused as well. Under Version2013, for
    /// example, a 2016 function gives false and a 2013 function gives true.
    /// </summary>
    private bool IsFunctionSupported(ExcelFunction function, ExcelVersion version)
    {
        if (version >= ExcelVersion.Version2016)
            return true;

        if (FormulaUtil.IsExcel2016Function(function))
            return false;

        if (version >= ExcelVersion.Version2013)
            return true;

        if (FormulaUtil.IsExcel2013Function(function))
            return false;

        return true;
    }

    /// <summary>
    /// Returns false for Version97to2003 workbooks and for names that are not members of
    /// XLSXFunction. A match is converted to ExcelFunction by its numeric value.
    /// </summary>
    private bool TryParseXlsxFunction(ref Ptg ptg, Dictionary<Type, ParseContext> contexts, int start,
        ParseFlags flags, ParseParameters parameters)
    {
        string name = lexer.CurrentString;
        name = name.ToUpper();

        if (parameters.Workbook.Version == ExcelVersion.Version97to2003)
            return false;

        if (!Enum.IsDefined(typeof(XLSXFunction), name))
            return false;

        XLSXFunction function = (XLSXFunction)Enum.Parse(typeof(XLSXFunction), name, false);
        ptg = ParseStandardFunction((ExcelFunction)function, contexts, start, flags, parameters);
        return true;
    }

    /// <summary>
    /// The argument list holds one more entry than there are arguments, so one is subtracted.
    /// Functions with a fixed parameter count must match it exactly and get a fixed function token;
    /// others get a variable token that stores the count. For example, SUM(1,2) yields three
    /// indexes and a count of 2.
    /// </summary>
    private Ptg ParseStandardFunction(ExcelFunction function, Dictionary<Type, ParseContext> contexts, int start,
        ParseFlags flags, ParseParameters parameters)
    {
        FormulaTokenBase ptg = null;
        List<int> arguments = GetArgumentIndexes(flags, contexts, parameters, function);
        int paramCount;

        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out paramCount))
        {
            if (paramCount != arguments.Count - 1)
                lexer.RaiseException("" + function, null);

            int typeIndex = FormulaUtil.GetTokenIndex(typeof(FormulaTokenBase), 0, contexts, start, flags);
            FormulaToken tokenType = FormulaTokenBase.IndexToToken(typeIndex);
            ptg = (FormulaTokenBase)FormulaUtil.CreatePtg(tokenType, function);
        }
        else
        {
            int typeIndex = FormulaUtil.GetTokenIndex(typeof(FunctionVarToken), 0, contexts, start, flags);
            FormulaToken tokenType = FunctionVarToken.IndexToToken(typeIndex);
            ptg = (FormulaTokenBase)FormulaUtil.CreatePtg(tokenType, function);
            ptg.SetArgumentCount((byte)(arguments.Count - 1));
        }

        return ptg;
    }

    /// <summary>
    /// Accepts two or three arguments. arguments[1] is where the true branch starts and
    /// arguments[2] where the false branch starts. Both sizes are measured before anything is
    /// inserted. The first tAttr, inserted at the true start, carries the true-branch size plus 4;
    /// the second, inserted at the false start, carries jumpSize plus 3. If the true branch's
    /// tokens total 3, for example, the first value is 7.
    /// </summary>
    private Ptg ParseIfFunction(Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters, AttrToken spaceToken)
    {
        List<int> arguments = GetArgumentIndexes(flags, contexts, parameters, ExcelFunction.IF);
        int argumentCount = arguments.Count - 1;

        if (argumentCount > 3 || argumentCount < 2)
            lexer.RaiseException("", null);

        int trueStart = arguments[1];
        int falseStart = arguments[2];
        int trueSize = GetTokensSize(trueStart, arguments[2], parameters) + 4;
        int jumpSize = argumentCount == 3 ? GetTokensSize(falseStart, arguments[3], parameters) + 4 : 0;
        AttrToken pendingToken = null;

        if (operatorStack.Count > 0)
        {
            pendingToken = operatorStack.Pop();
            pendingToken.SetLowByte(4);
            // The pending and space tokens that will follow the false branch are counted into
            // jumpSize, so the size stored in the second tAttr covers them too.
            jumpSize += pendingToken.GetSize(parameters.Version);
        }

        if (spaceToken != null)
            jumpSize += spaceToken.GetSize(parameters.Version);

        Ptg attrPtg = FormulaUtil.CreatePtg(FormulaToken.tAttr, 2, trueSize);
        ptglist.Insert(trueStart, attrPtg);
        // The insertion above moved every later token one place, so the false branch now starts
        // one index further on.
        falseStart++;

        // The second tAttr uses option 8 unless NoJumps is set, in which case the option is 0.
        int gotoOption = (flags & ParseFlags.NoJumps) == 0 ? 8 : 0;
        attrPtg = FormulaUtil.CreatePtg(FormulaToken.tAttr, gotoOption, jumpSize + 3);
        ptglist.Insert(falseStart, attrPtg);

        if (spaceToken != null)
            ptglist.Add(spaceToken);

        if (pendingToken != null)
            ptglist.Add(pendingToken);

        if (argumentCount == 3)
        {
            attrPtg = FormulaUtil.CreatePtg(FormulaToken.tAttr, gotoOption, 3);
            ptglist.Add(attrPtg);
        }

        // IF always ends with a variable-argument function token holding the parsed argument
        // count.
        int typeIndex = FormulaUtil.GetTokenIndex(typeof(FunctionVarToken), 1, contexts, start, flags);
        FormulaToken tokenType = FunctionVarToken.IndexToToken(typeIndex);
        FormulaTokenBase functionPtg = (FormulaTokenBase)FormulaUtil.CreatePtg(tokenType, ExcelFunction.IF);
        functionPtg.SetArgumentCount((byte)(arguments.Count - 1));
        return functionPtg;
    }

    /// <summary>
    /// Resolves the name to a book and name index through IsCustomFunction. If that fails, addName
    /// registers a workbook name flagged as a function, and otherwise the lexer raises an error.
    /// The name token is appended before the arguments are parsed, so it precedes them in the list.
    /// </summary>
    private Ptg ParseCustomFunction(Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        ParseParameters parameters, bool addName)
    {
        int bookIndex = 0;
        int nameIndex = 0;

        if (!FormulaUtil.IsCustomFunction(lexer.CurrentString, parameters.Workbook, out bookIndex, out nameIndex))
        {
            if (addName)
            {
                INamedRange namedRange = m_workbook.Names.Add(lexer.CurrentString);
                (namedRange as XlsName).IsFunction = true;
                nameIndex = namedRange.Index;
                bookIndex = -1;
            }
            else
            {
                lexer.RaiseException(lexer.CurrentString + "", null);
            }
        }

        Ptg namePtg;
        if (bookIndex != -1)
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tNameX, bookIndex, nameIndex);
        else
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tName, nameIndex);

        ptglist.Add(namePtg);

        List<int> arguments = GetArgumentIndexes(flags, contexts, parameters, ExcelFunction.CustomFunction);
        int typeIndex = FormulaUtil.GetTokenIndex(typeof(FunctionVarToken), 1, contexts, start, flags);
        FormulaToken tokenType = FunctionVarToken.IndexToToken(typeIndex);
        FunctionVarToken functionPtg = (FunctionVarToken)FormulaUtil.CreatePtg(tokenType, ExcelFunction.CustomFunction);
        // The count is one more than the parsed arguments, so MYFN(1,2) stores 3.
        functionPtg.SetArgumentCount((byte)arguments.Count);
        return functionPtg;
    }

    /// <summary>
    /// Sums the sizes of the tokens in the half-open range from startIndex up to endIndex for the
    /// formula's version. A negative start or an empty range throws.
    /// </summary>
    private int GetTokensSize(int startIndex, int endIndex, ParseParameters parameters)
    {
        if (startIndex < 0 || startIndex >= endIndex)
            throw new ArgumentOutOfRangeException("");

        int size = 0;
        for (int i = startIndex; i < endIndex; i++)
        {
            Ptg ptg = ptglist[i];
            size += ptg.GetSize(parameters.Version);
        }
        return size;
    }

    /// <summary>
    /// Must be called while the function name is the current token. It expects '(' next, parses
    /// each argument as a sub-expression, and consumes the closing ')'. The result holds the list
    /// count before the first argument, then the count after each argument. "F(1,2)" gives three
    /// entries and "F()" only one.
    /// </summary>
    private List<int> GetArgumentIndexes(ParseFlags flags, Dictionary<Type, ParseContext> contexts,
        ParseParameters parameters, ExcelFunction function)
    {
        Dictionary<Type, ParseContext> argumentContexts = null;

        // The per-function context table is shared static data, so it is read under a lock;
        // KeepContexts replaces it with the caller's contexts.
        lock (FormulaUtil.FunctionContexts)
        {
            argumentContexts = FormulaUtil.FunctionContexts[function];
        }

        ParseFlags argumentFlags = flags;
        if ((flags & ParseFlags.KeepContexts) != 0)
            argumentContexts = contexts;

        if ((flags & ParseFlags.TopLevel) != 0)
            argumentFlags &= ~ParseFlags.TopLevel;

        // Arguments start in reference mode; UpdateFlags switches one to value mode when an
        // operator follows an operand.
        argumentFlags |= ParseFlags.Reference;

        if (FormulaUtil.IndexOf(FormulaUtil.VolatileFunctions, function) != -1)
            ptglist.Add(FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)1, (ushort)0));

        lexer.MoveNext();
        if (lexer.CurrentToken != FormulaToken.tParentheses)
            throw new ArgumentOutOfRangeException("");

        lexer.MoveNext();
        int argumentIndex = 0;
        List<int> argumentIndexes = new List<int>();
        argumentIndexes.Add(ptglist.Count);

        while (lexer.CurrentToken != FormulaToken.CloseParenthesis)
        {
            // The argument's position is passed as start, so each argument's token classes can
            // differ.
            ParseSubExpression(Priority.None, argumentContexts, argumentIndex, argumentFlags, parameters);

            if (operatorStack.Count > 0)
            {
                AttrToken pendingToken = operatorStack.Pop();
                // A space left pending after an argument is marked with the skip flag, so
                // ParseFunction will not lift it from the list later.
                pendingToken.SetSkipFlag(true);
                ptglist.Add(pendingToken);
            }

            argumentIndexes.Add(ptglist.Count);

            if (lexer.CurrentToken == FormulaToken.Comma)
                lexer.MoveNext();

            // A comma directly followed by ')' means an empty last argument, as in "F(1,)". A
            // missing-argument token and one more index are added, so the count becomes 2.
            if (lexer.CurrentToken == FormulaToken.CloseParenthesis && lexer.PreviousToken == FormulaToken.Comma)
            {
                Ptg missingArgument = FormulaUtil.CreateDefaultPtg(FormulaToken.tMissingArgument);
                ptglist.Add(missingArgument);
                argumentIndexes.Add(ptglist.Count);
            }

            argumentIndex++;
        }

        lexer.MoveNext();
        return argumentIndexes;
    }

    private Ptg CreateArrayPtg(FormulaToken tokenType, ParseParameters parameters)
    {
        string value = lexer.CurrentString;
        // The array constant's text is handed unchanged to the token factory together with the
        // formula utility from parameters.
        return FormulaUtil.CreatePtg(tokenType, value, parameters.FormulaUtility);
    }

    /// <summary>
    /// Builds the token for an error literal or a sheet-qualified error reference. A '!' found
    /// before the last character is treated as the sheet separator; the sheet part is unquoted and
    /// added as a sheet reference. Any other error text is built through a constructor looked up by
    /// that text.
    /// </summary>
    private Ptg ParseErrorReference(Dictionary<Type, ParseContext> contexts, int start, ParseFlags flags,
        IWorksheet worksheet)
    {
        Ptg ptg = null;
        string error = lexer.CurrentString;

        if (error == "")
            error = "";

        // The search starts at the second-to-last character, so a '!' that ends the text is never
        // taken as the separator; in "Sheet1!#REF!" it finds the '!' after "Sheet1".
        int separatorIndex = error.LastIndexOf('!', error.Length - 2);

        if (separatorIndex != -1)
        {
            string sheetName = error.Substring(0, separatorIndex).Trim('\'');
            int sheetReference = m_workbook.AddSheetReference(sheetName);
            int typeIndex = FormulaUtil.GetTokenIndex(typeof(Error3dReferenceToken), 1, contexts, start, flags);
            FormulaToken tokenType = Error3dReferenceToken.IndexToToken(typeIndex);
            ptg = FormulaUtil.CreateDefaultPtg(tokenType);
            ((Error3dReferenceToken)ptg).SetReferenceIndex((ushort)sheetReference);
            return ptg;
        }

        if (error.EndsWith(""))
        {
            int typeIndex = FormulaUtil.GetTokenIndex(typeof(SheetNameToken), 1, contexts, start, flags);
            FormulaToken tokenType;
            // With a current worksheet the SheetNameToken mapping is used; without one the
            // Error3dReferenceToken mapping is used.
            if (worksheet != null)
                tokenType = SheetNameToken.IndexToToken(typeIndex);
            else
                tokenType = Error3dReferenceToken.IndexToToken(typeIndex);
            ptg = FormulaUtil.CreateDefaultPtg(tokenType);
        }
        else
        {
            string errorName = lexer.CurrentString;
            ConstructorInfo constructor = FormulaUtil.ErrorNameToConstructor[errorName];
            ptg = (Ptg)constructor.Invoke(new object[] { errorName });
        }

        // Any resulting reference token gets 0xFFFF as its reference index.
        PtgReference reference = ptg as PtgReference;
        if (reference != null)
            reference.SetReferenceIndex(0xFFFF);

        return ptg;
    }
}
