/*
 * Turns a formula string into a flat list of parsed tokens (Ptg objects) in postfix order for an
 * XlsWorkbook. ParseFormula primes a FormulaTokenReader and hands control to ParseExpression,
 * which climbs operator priorities recursively, takes each operand from ParseOperand and appends
 * an operator only after both of its sides, so 1+2*3 is stored as 1 2 3 * +. Operands branch into
 * helpers for identifiers (defined names, cell references, sheet-qualified references), function
 * calls with their arguments and IF jump attributes, DDE links, arrays and errors, and several of
 * these register sheet references, external books or names in the workbook as they go. The token
 * list and a stack of pending space attributes are instance state that every ParseFormula clears
 * first, so one parser instance works on one formula at a time. Runs of spaces become attribute
 * tokens placed next to the operator or operand they belong to.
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

internal partial class FormulaParser
{
    /// <summary>
    /// Fixed option and data values passed to FormulaUtil.CreatePtg for every space attribute built
    /// by CreateSpaceAttribute; the number of spaces is stored separately in SpaceCount.
    /// </summary>
    private const int SpaceAttributeOptions = 64;
    private const int SpaceAttributeData = 256;
    /// <summary>
    /// Written to the extern name record's Options for every DDE item in CreateDdeLink, whether the
    /// item was just added or already existed.
    /// </summary>
    private const int DdeNameOptions = 32738;
    /// <summary>
    /// A column part of a single-cell reference that contains this character makes
    /// TryParseCellReference take the NameToken path instead of the ReferenceToken path.
    /// </summary>
    private const char AbsoluteReferenceChar = '$';

    /// <summary>
    /// Supplies the current and previous token type and text. ParseExpression and ParseOperand
    /// inspect the current token before deciding anything, so every branch must leave the reader on
    /// the first token it has not consumed.
    /// </summary>
    private FormulaTokenReader tokenReader;
    /// <summary>
    /// Output of a parse in postfix order: operands and arguments are appended before the operator
    /// or function token that uses them. ParseIfFunction, ParseOperand and ParseFunction also
    /// insert or remove items by index, so positions recorded by ParseArguments only hold until
    /// such an edit.
    /// </summary>
    private List<Ptg> ptgList;
    /// <summary>
    /// Space attributes that an inner expression could not place because it returned at a
    /// lower-priority operator or a closing parenthesis; the next operator, operand, function or
    /// argument end pops one. ParseFormula rejects the formula if any are left over.
    /// </summary>
    private Stack<AttributeToken> attributeStack;
    /// <summary>
    /// Supplies the culture for number parsing and receives the sheet references added by
    /// GetSheetReference and ParseErrorOrReference.
    /// </summary>
    private XlsWorkbook workbook;

    /// <summary>
    /// Both collections are created before the null check; a null book raises
    /// ArgumentNullException, and otherwise the token reader is bound to the same workbook.
    /// </summary>
    public FormulaParser(XlsWorkbook book)
    {
        ptgList = new List<Ptg>();
        attributeStack = new Stack<AttributeToken>();
        if (book == null)
        {
            throw new ArgumentNullException("");
        }

        workbook = book;
        tokenReader = new FormulaTokenReader(book);
    }

    /// <summary>
    /// Passes argumentSeparator to the token reader; ParseExpression reads it back through
    /// GetArgumentSeparator when it builds the separator literal for a top-level comma.
    /// </summary>
    public void ReadChar(char argumentSeparator, char arraySeparator)
    {
        tokenReader.SetSeparator(argumentSeparator);
    }

    /// <summary>
    /// Entry point: validates the text, sets the number format, clears the shared state and parses
    /// the whole formula into the list returned by GetPtgList. contexts and argumentIndex pick
    /// token class variants through FormulaUtil.GetTokenIndex, options steer comma and operand
    /// handling, and parameters carry the workbook, worksheet, formula cell position and R1C1 flag.
    /// </summary>
    internal void ParseFormula(string formula, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        if (formula == null)
        {
            throw new ArgumentNullException("");
        }

        // Trailing spaces are trimmed first so they never reach the reader as a Space token; a
        // formula made only of spaces is then rejected as empty. Leading spaces are kept and
        // become a space attribute.
        formula = formula.TrimEnd(' ');
        if (formula.Length == 0)
        {
            throw new ArgumentException("");
        }

        // The workbook culture if there is one, otherwise the current thread's culture, sets the
        // reader's number format; this replaces any value given earlier through
        // SetNumberFormatInfo.
        CultureInfo culture = workbook.AppImplementation.GetCulture();
        if (culture == null)
        {
            tokenReader.SetNumberFormat(Thread.CurrentThread.CurrentCulture.NumberFormat);
        }
        else
        {
            tokenReader.SetNumberFormat(culture.NumberFormat);
        }

        // Resetting here means a previous parse, even one that threw halfway, leaves nothing
        // behind. The list handed out by GetPtgList is this same instance and is emptied here.
        ptgList.Clear();
        attributeStack.Clear();
        tokenReader.SetFormula(formula);
        // Loads the first token, because the parse methods expect the reader to be positioned on
        // the token they inspect.
        tokenReader.NextToken();
        ParseExpression(Priority.None, contexts, argumentIndex, options, parameters);
        // A space attribute still pending here found no operator or operand to attach to, and the
        // formula is rejected.
        if (attributeStack.Count > 0)
        {
            throw new NotSupportedException("");
        }
    }

    /// <summary>
    /// Parses one operand, then keeps taking binary operators whose priority is above the given
    /// one, calling itself for each right-hand side. An operator of equal or lower priority is left
    /// for the caller, which makes operators of one level left-associative: 1-2-3 becomes 1 2 - 3
    /// -. For 1+2*3 the inner call at PlusMinus sees * as higher, parses 2*3 itself, and the list
    /// ends as 1 2 3 * +. Returns the last token it produced.
    /// </summary>
    private Ptg ParseExpression(Priority priority, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        Ptg ptg = ParseOperand(priority, contexts, argumentIndex, ref options, parameters);
        // The operand is appended before the null check so operands always precede their operator;
        // a null operand means ParseOperand met no token it could use.
        ptgList.Add(ptg);
        // Spaces met after an operand are held here until the next operator claims them through
        // AddOperation or the loop returns.
        AttributeToken spaces = null;
        if (ptg == null)
        {
            tokenReader.RaiseException("");
        }

        while (true)
        {
            FormulaToken token = tokenReader.TokenType;
            switch (token)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    // The operator is handed back to a caller working at this or a lower level;
                    // pending spaces go onto the stack so that caller's AddOperation can still
                    // emit them ahead of the operator.
                    if (priority >= Priority.PlusMinus)
                    {
                        if (spaces != null)
                        {
                            attributeStack.Push(spaces);
                        }

                        return ptg;
                    }

                    // The operator is consumed before the right-hand side is parsed, and the
                    // operator token is appended only after that side is complete.
                    tokenReader.NextToken();
                    ParseExpression(Priority.PlusMinus, contexts, argumentIndex, options, parameters);
                    ptg = AddOperation(token, ref spaces);
                    break;
                case FormulaToken.tMul:
                case FormulaToken.tDiv:
                    if (priority >= Priority.MulDiv)
                    {
                        return ptg;
                    }

                    // UpdateOptions runs while the current token is still the operator, so an
                    // argument that was a plain operand becomes a complex one once it contains *
                    // or /.
                    UpdateOptions(ref options);
                    tokenReader.NextToken();
                    ParseExpression(Priority.MulDiv, contexts, argumentIndex, options, parameters);
                    ptg = AddOperation(token, ref spaces);
                    break;
                case FormulaToken.tPower:
                    if (priority >= Priority.Power)
                    {
                        return ptg;
                    }

                    tokenReader.NextToken();
                    ParseExpression(Priority.Power, contexts, argumentIndex, options, parameters);
                    ptg = AddOperation(FormulaToken.tPower, ref spaces);
                    break;
                case FormulaToken.tConcat:
                    if (priority >= Priority.Concat)
                    {
                        return ptg;
                    }

                    tokenReader.NextToken();
                    ParseExpression(Priority.Concat, contexts, argumentIndex, options, parameters);
                    ptg = AddOperation(FormulaToken.tConcat, ref spaces);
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
                    ParseExpression(Priority.Equality, contexts, argumentIndex, options, parameters);
                    ptg = AddOperation(token, ref spaces);
                    break;
                case FormulaToken.tCellRange:
                    if (priority >= Priority.CellRange)
                    {
                        return ptg;
                    }

                    // Here the current token is the range operator, which UpdateOptions counts as
                    // a delimiter, so an argument such as A1:B2 keeps ParseOperand.
                    UpdateOptions(ref options);
                    tokenReader.NextToken();
                    ParseExpression(Priority.CellRange, contexts, argumentIndex, options, parameters);
                    ptg = AddOperation(FormulaToken.tCellRange, ref spaces);
                    break;
                case FormulaToken.tPercent:
                    // Percent follows the value it applies to, so no priority check and no
                    // right-hand operand are involved; the token is consumed and one item is
                    // appended.
                    tokenReader.NextToken();
                    ptg = new ErrorPtg("");
                    ptgList.Add(ptg);
                    break;
                case FormulaToken.tCellRangeIntersection:
                case FormulaToken.tCellRangeList:
                case FormulaToken.tUnaryPlus:
                case FormulaToken.tUnaryMinus:
                    // Intersection is built by ParseSpaces and signs by ParseOperand; met as a
                    // token in operator position they raise a parse error.
                    tokenReader.RaiseException("");
                    break;
                // The end of the formula closes every open level, each returning its last token in
                // turn.
                case FormulaToken.EndOfFormula:
                    return ptg;
                // A closing parenthesis ends this level without being consumed; the opener in
                // ParseOperand or ParseArguments checks for it and consumes it.
                case FormulaToken.CloseParenthesis:
                    if (spaces != null)
                    {
                        attributeStack.Push(spaces);
                    }

                    return ptg;
                // Inside function arguments the comma belongs to ParseArguments, so this level
                // stops. Outside them the rest is parsed as a further expression and a string
                // literal holding the current argument separator is appended after it.
                case FormulaToken.Comma:
                    if ((options & (ParseFormulaOptions.ParseOperand | ParseFormulaOptions.ParseComplexOperand)) != 0)
                    {
                        return ptg;
                    }

                    tokenReader.NextToken();
                    ParseExpression(Priority.None, contexts, argumentIndex, options, parameters);
                    char separator = tokenReader.GetArgumentSeparator();
                    ptg = new StringLiteral(separator.ToString());
                    ptgList.Add(ptg);
                    break;
                case FormulaToken.Space:
                    // continue skips the reset at the bottom of the loop, so the attribute
                    // survives until the next token decides where it goes.
                    spaces = ParseSpaces(contexts, argumentIndex, options, parameters);
                    continue;
                default:
                    tokenReader.RaiseException("");
                    break;
            }

            // Spaces not claimed by the token just handled are dropped.
            spaces = null;
        }
    }

    /// <summary>
    /// Appends a binary operator token, preceded by at most one space attribute: the local pending
    /// one first, otherwise one popped from the stack. Clearing spaces through ref stops
    /// ParseExpression from emitting the same attribute a second time.
    /// </summary>
    private Ptg AddOperation(FormulaToken token, ref AttributeToken spaces)
    {
        if (spaces != null)
        {
            ptgList.Add(spaces);
            spaces = null;
        }
        else if (attributeStack.Count > 0)
        {
            ptgList.Add(attributeStack.Pop());
        }

        Ptg ptg = FormulaUtil.CreatePtg(token);
        ptgList.Add(ptg);
        return ptg;
    }

    /// <summary>
    /// Decides whether a run of spaces is the intersection operator or only layout. After ) or an
    /// identifier and before an identifier, ( or ), one space counts as the operator: the right
    /// side is parsed, an intersection token appended, and the remaining spaces inserted just
    /// before it. For A1 followed by two spaces and B1 the list becomes A1 B1 [space count 1]
    /// intersection; with a single space the count is 0 and no attribute is made. Elsewhere all
    /// spaces are layout and the attribute is returned for the caller to place.
    /// </summary>
    private AttributeToken ParseSpaces(Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        string spaceString = tokenReader.GetTokenString();
        int length = spaceString.Length;
        int count;
        Ptg intersection = null;
        FormulaToken previous = tokenReader.PreviousTokenType;
        if (previous == FormulaToken.CloseParenthesis || previous == FormulaToken.Identifier)
        {
            // The spaces token is consumed here so the token after it can be inspected.
            tokenReader.NextToken();
            FormulaToken next = tokenReader.TokenType;
            if (next == FormulaToken.Identifier || next == FormulaToken.tParentheses || next == FormulaToken.CloseParenthesis)
            {
                count = length - 1;
                // Parsing at Priority.None lets the right side take every operator that follows,
                // so the rest of the current level becomes the right operand of the intersection.
                ParseExpression(Priority.None, contexts, argumentIndex, options, parameters);
                intersection = FormulaUtil.CreatePtg(FormulaToken.tCellRangeIntersection);
                ptgList.Add(intersection);
            }
            else
            {
                count = length;
            }
        }
        else
        {
            count = length;
            tokenReader.NextToken();
        }

        AttributeToken attribute = null;
        if (count > 0)
        {
            attribute = CreateSpaceAttribute(count);
            if (intersection != null)
            {
                // Inserted one slot before the intersection token just appended; null is returned
                // because this attribute is already placed.
                ptgList.Insert(ptgList.Count - 1, attribute);
                attribute = null;
            }
        }

        return attribute;
    }

    /// <summary>
    /// Builds a space attribute from the fixed option and data constants; SpaceCount holds the
    /// number of spaces it stands for.
    /// </summary>
    private AttributeToken CreateSpaceAttribute(int count)
    {
        AttributeToken attribute = (AttributeToken)FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)SpaceAttributeOptions, (ushort)SpaceAttributeData);
        attribute.SpaceCount = count;
        return attribute;
    }

    /// <summary>
    /// Reads one operand and returns the token ParseExpression appends for it; tokens produced
    /// along the way (a sign's operand, parenthesised contents, function arguments) are appended
    /// directly. Space tokens are recorded and the loop repeats, so leading spaces sit in the list
    /// before the operand. Several branches pop one pending stack attribute ahead of the operand
    /// when the operand had no leading spaces of its own. options is passed by reference so a
    /// switch to ParseComplexOperand reaches the calling ParseExpression.
    /// </summary>
    private Ptg ParseOperand(Priority priority, Dictionary<Type, ParserContext> contexts, int argumentIndex, ref ParseFormulaOptions options, ParseParameters parameters)
    {
        Ptg ptg = null;
        AttributeToken spaces = null;
        // Read once per operand; number parsing prefers this culture's format over the reader's
        // own.
        CultureInfo culture = workbook.AppImplementation.GetCulture();
        bool repeat;
        do
        {
            repeat = false;
            FormulaToken token = tokenReader.TokenType;
            switch (token)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    tokenReader.NextToken();
                    // For a sign the pop happens before the signed expression is parsed, so the
                    // attribute lands ahead of its tokens.
                    if (spaces == null && attributeStack.Count > 0)
                    {
                        ptgList.Add(attributeStack.Pop());
                    }

                    // A signed value no longer counts as a plain operand, so ParseOperand is
                    // traded for ParseComplexOperand, and the change flows back to the caller
                    // through ref.
                    if ((options & ParseFormulaOptions.ParseOperand) != 0)
                    {
                        options &= ~ParseFormulaOptions.ParseOperand;
                        options |= ParseFormulaOptions.ParseComplexOperand;
                    }

                    // The signed part is parsed at Priority.UnaryMinus, so it stops at any
                    // operator whose priority is not above that level.
                    ParseExpression(Priority.UnaryMinus, contexts, argumentIndex, options, parameters);
                    ptg = new ErrorPtg("");
                    break;
                case FormulaToken.tParentheses:
                    if (spaces != null)
                    {
                        // Leading spaces were appended by the Space case just before; they are
                        // taken out here and re-added after the closing parenthesis, so they
                        // follow the parenthesised tokens.
                        ptgList.RemoveAt(ptgList.Count - 1);
                    }

                    tokenReader.NextToken();
                    // Clearing ParseOperand lets commas inside the parentheses reach
                    // ParseExpression's own comma case instead of ending a function argument, as
                    // long as ParseComplexOperand is not also set.
                    ParseExpression(Priority.None, contexts, argumentIndex, options & ~ParseFormulaOptions.ParseOperand, parameters);
                    // The inner expression must stop on a closing parenthesis; anything else,
                    // including the end of the formula, raises a parse error.
                    if (tokenReader.TokenType != FormulaToken.CloseParenthesis)
                    {
                        tokenReader.RaiseException("");
                    }

                    if (spaces != null)
                    {
                        ptgList.Add(spaces);
                    }
                    else if (attributeStack.Count > 0)
                    {
                        // An attribute placed here is flagged IsSkipped; ParseFunction reads that
                        // flag and leaves such an attribute where it is.
                        AttributeToken attribute = attributeStack.Pop();
                        attribute.IsSkipped = true;
                        ptgList.Add(attribute);
                    }

                    // EmptyPtg follows the inner tokens in place of the parentheses; the closing
                    // parenthesis is consumed next.
                    ptg = new EmptyPtg();
                    tokenReader.NextToken();
                    break;
                case FormulaToken.tStringConstant:
                    if (spaces == null && attributeStack.Count > 0)
                    {
                        ptgList.Add(attributeStack.Pop());
                    }

                    ptg = new TextPtg(tokenReader.GetTokenString());
                    tokenReader.NextToken();
                    break;
                case FormulaToken.tError:
                    if (spaces == null && attributeStack.Count > 0)
                    {
                        ptgList.Add(attributeStack.Pop());
                    }

                    // The reader is advanced only after ParseErrorOrReference, which reads the
                    // token text itself.
                    ptg = ParseErrorOrReference(contexts, argumentIndex, options, parameters.Worksheet);
                    tokenReader.NextToken();
                    break;
                case FormulaToken.tInteger:
                case FormulaToken.tNumber:
                {
                    ushort value;
                    // Integer tokens that fit an unsigned 16-bit value become IntegerPtg, for
                    // example 12; a larger integer such as 70000, or any tNumber token, is parsed
                    // as a double into NumberPtg.
                    if (token == FormulaToken.tInteger
                        && ushort.TryParse(tokenReader.GetTokenString(), NumberStyles.Float, culture != null ? culture.NumberFormat : tokenReader.GetNumberFormat(), out value))
                    {
                        ptg = new IntegerPtg(value);
                    }
                    else
                    {
                        try
                        {
                            NumberFormatInfo numberFormat = culture != null ? culture.NumberFormat : tokenReader.GetNumberFormat();
                            ptg = new NumberPtg(double.Parse(tokenReader.GetTokenString(), NumberStyles.Float, numberFormat));
                        }
                        catch (Exception)
                        {
                            // If the preferred number format rejects the text a second culture is
                            // tried; a parse error carrying the inner exception is raised only
                            // when both attempts fail.
                            try
                            {
                                ptg = new NumberPtg(double.Parse(tokenReader.GetTokenString(), NumberStyles.Float, new CultureInfo("").NumberFormat));
                            }
                            catch (Exception ex)
                            {
                                tokenReader.RaiseException(string.Format("", tokenReader.GetTokenString()), ex);
                            }
                        }
                    }

                    // The pop comes after parsing but still before the caller appends the number,
                    // so the attribute precedes it.
                    if (spaces == null && attributeStack.Count > 0)
                    {
                        ptgList.Add(attributeStack.Pop());
                    }

                    tokenReader.NextToken();
                    // Called after NextToken so it looks at the token that follows the number.
                    UpdateOptions(ref options);
                    break;
                }
                case FormulaToken.tArray1:
                {
                    if (spaces == null && attributeStack.Count > 0)
                    {
                        ptgList.Add(attributeStack.Pop());
                    }

                    // The array token's class index comes from the contexts of the current
                    // argument; its text and the workbook's FormulaUtility go to CreateArrayToken.
                    int index = FormulaUtil.GetTokenIndex(typeof(ExternalNameToken), 1, contexts, argumentIndex, options);
                    ptg = CreateArrayToken(ExternalNameToken.IndexToCode(index), parameters);
                    tokenReader.NextToken();
                    break;
                }
                case FormulaToken.tFunction1:
                    // ParseFunction consumes the name, the argument list and the closing
                    // parenthesis itself, so no NextToken follows here.
                    ptg = ParseFunction(contexts, argumentIndex, options, parameters);
                    break;
                // A delimiter where an operand is expected means an omitted argument, as in F(,1);
                // a missing-argument token is returned and the delimiter is left for the caller.
                case FormulaToken.CloseParenthesis:
                case FormulaToken.Comma:
                    if (spaces == null && attributeStack.Count > 0)
                    {
                        ptgList.Add(attributeStack.Pop());
                    }

                    ptg = FormulaUtil.CreateDefaultPtg(FormulaToken.tMissingArgument);
                    break;
                case FormulaToken.ValueTrue:
                    ptg = new BooleanPtg(true);
                    tokenReader.NextToken();
                    break;
                case FormulaToken.ValueFalse:
                    if (spaces == null && attributeStack.Count > 0)
                    {
                        ptgList.Add(attributeStack.Pop());
                    }

                    ptg = new BooleanPtg(false);
                    tokenReader.NextToken();
                    break;
                case FormulaToken.Space:
                    // Records the spaces as an attribute ahead of the operand and loops to read
                    // the operand itself.
                    spaces = CreateSpaceAttribute(tokenReader.GetTokenString().Length);
                    ptgList.Add(spaces);
                    tokenReader.NextToken();
                    repeat = true;
                    break;
                case FormulaToken.Identifier:
                case FormulaToken.Identifier3D:
                {
                    string identifier = tokenReader.GetTokenString();
                    if (identifier == "")
                    {
                        tokenReader.TokenType = FormulaToken.tError;
                    }

                    tokenReader.NextToken();
                    // Called after NextToken so it sees the token after the identifier: A1
                    // followed by a comma or ) stays a plain operand, A1 followed by + becomes
                    // complex.
                    UpdateOptions(ref options);
                    ptg = ParseIdentifier(identifier, contexts, argumentIndex, options, parameters);
                    break;
                }
                case FormulaToken.DDELink:
                    ptg = ParseDdeLink(contexts, argumentIndex, options, parameters);
                    break;
                // Any other token leaves ptg null, and ParseExpression raises the error.
                default:
                    break;
            }
        }
        while (repeat);

        return ptg;
    }

    /// <summary>
    /// Turns ParseOperand into ParseComplexOperand unless the current token ends a plain operand
    /// (comma, end of formula, closing parenthesis, spaces or the range operator). It never sets
    /// ParseOperand back; ParseFunction does that for a new call.
    /// </summary>
    private void UpdateOptions(ref ParseFormulaOptions options)
    {
        if ((options & ParseFormulaOptions.ParseOperand) == 0)
        {
            return;
        }

        FormulaToken token = tokenReader.TokenType;
        if (token == FormulaToken.Comma
            || token == FormulaToken.EndOfFormula
            || token == FormulaToken.CloseParenthesis
            || token == FormulaToken.Space
            || token == FormulaToken.tCellRange)
        {
            return;
        }

        options &= ~ParseFormulaOptions.ParseOperand;
        options |= ParseFormulaOptions.ParseComplexOperand;
    }

    /// <summary>
    /// Consumes three successive tokens as application, topic and item, advances past the last one,
    /// and passes them to CreateDdeLink, which needs the workbook from parameters.
    /// </summary>
    private Ptg ParseDdeLink(Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException("");
        }

        string application = tokenReader.GetTokenString();
        tokenReader.NextToken();
        string topic = tokenReader.GetTokenString();
        tokenReader.NextToken();
        string item = tokenReader.GetTokenString();
        tokenReader.TokenType = FormulaToken.None;
        tokenReader.NextToken();
        return CreateDdeLink(application, topic, item, contexts, argumentIndex, options, parameters);
    }

    /// <summary>
    /// Reuses or registers the external DDE book named by application and topic and reuses or adds
    /// the item among its external names, so parsing the same link twice adds nothing new. The
    /// token stores a one-based name index, so an item at index 0 is written as 1, and the book's
    /// index as its reference index.
    /// </summary>
    private Ptg CreateDdeLink(string application, string topic, string item, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        string linkName = string.Concat(application, "", topic);
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        XlsExternBookCollection externBooks = book.ExternWorkbooks;
        XlsExternWorkbook externBook = externBooks[linkName];
        int bookIndex;
        if (externBook == null)
        {
            bookIndex = externBooks.AddDDEFile(linkName);
            externBook = externBooks[bookIndex];
        }
        else
        {
            bookIndex = externBook.Index;
        }

        BindingBase externNames = externBook.ExternNames;
        int nameIndex = externNames.IndexOf(item);
        if (nameIndex < 0)
        {
            nameIndex = externNames.Add(item);
        }

        ExternNameEntry entry = externNames.GetEntry(nameIndex);
        // Options are rewritten even when the name already existed.
        entry.Record.Options = DdeNameOptions;
        int index = FormulaUtil.GetTokenIndex(typeof(ExternalNameToken), 1, contexts, argumentIndex, options);
        FormulaToken code = ExternSheetToken.IndexToCode(index);
        ExternSheetToken ptg = (ExternSheetToken)FormulaUtil.CreateDefaultPtg(code);
        ptg.NameIndex = (ushort)(nameIndex + 1);
        ptg.ReferenceIndex = (ushort)bookIndex;
        return ptg;
    }

    /// <summary>
    /// Resolves an identifier in a fixed order: an existing defined name first, then a cell or
    /// range reference, and only if both fail a new name through ParseName. A text that is both a
    /// defined name and a valid cell address therefore resolves to the name. A 3D identifier is
    /// split at its last '!', so Sheet1!A1 gives sheet part Sheet1 and identifier A1, and the sheet
    /// part becomes a reference index passed to every later step.
    /// </summary>
    private Ptg ParseIdentifier(string identifier, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        if (identifier == null)
        {
            throw new ArgumentNullException("");
        }

        if (identifier.Length == 0)
        {
            throw new ArgumentException("");
        }

        Ptg ptg;
        int referenceIndex = -1;
        // Starts at 1 so identifiers that are not 3D never meet the separatorIndex == 0 test
        // below.
        int separatorIndex = 1;
        if (tokenReader.PreviousTokenType == FormulaToken.Identifier3D)
        {
            // LastIndexOf keeps any earlier '!' inside the sheet part, such as one in a quoted
            // sheet name.
            separatorIndex = identifier.LastIndexOf('!');
            if (separatorIndex < 0)
            {
                throw new ArgumentOutOfRangeException("");
            }

            string sheetName = identifier.Substring(0, separatorIndex);
            identifier = identifier.Substring(separatorIndex + 1);
            if (sheetName != "")
            {
                referenceIndex = GetSheetReference(sheetName, parameters);
            }
        }

        if (!TryParseName(identifier, parameters, contexts, argumentIndex, options, referenceIndex, out ptg)
            && !TryParseCellReference(identifier, contexts, argumentIndex, options, parameters, out ptg, referenceIndex))
        {
            ptg = ParseName(identifier, parameters, contexts, argumentIndex, options, referenceIndex);
        }

        // A 3D identifier starting with '!', with no sheet part, that resolved to a NameToken is
        // marked IsIER3D.
        if (separatorIndex == 0 && ptg is NameToken)
        {
            ptg.IsIER3D = true;
        }

        return ptg;
    }

    /// <summary>
    /// Looks up an existing name without creating one and reports whether a token was made. Without
    /// a sheet reference it searches the current worksheet's names when a worksheet is set,
    /// otherwise the workbook's; with a local sheet reference, that sheet's names, or the
    /// workbook's when the reference resolves to no sheet. A reference into another book searches
    /// that book's external names instead.
    /// </summary>
    private bool TryParseName(string name, ParseParameters parameters, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, int referenceIndex, out Ptg ptg)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException("");
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException("");
        }

        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        ptg = null;
        if (referenceIndex < 0 || book.IsLocalReference(referenceIndex))
        {
            IWorksheet sheet = parameters.Worksheet;
            INamedRange namedRange;
            if (referenceIndex == -1)
            {
                if (sheet != null)
                {
                    namedRange = sheet.Names[name];
                }
                else
                {
                    namedRange = book.Names[name];
                }
            }
            else
            {
                IWorksheet referencedSheet = book.GetSheetByReference(referenceIndex, false);
                INameRanges names;
                if (referencedSheet != null)
                {
                    names = referencedSheet.Names;
                }
                else
                {
                    names = book.Names;
                }

                namedRange = names[name];
            }

            if (namedRange != null)
            {
                ptg = CreateNameToken(referenceIndex, namedRange.Index, parameters, contexts, argumentIndex, options);
            }
        }
        else
        {
            int bookIndex = book.GetBookIndex(referenceIndex);
            XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
            BindingBase externNames = externBook.ExternNames;
            int nameIndex = externNames.IndexOf(name);
            if (nameIndex >= 0)
            {
                ptg = CreateNameToken(referenceIndex, nameIndex, parameters, contexts, argumentIndex, options);
            }
        }

        return ptg != null;
    }

    /// <summary>
    /// Splits a qualifier of the form path[book]sheet, optionally wrapped in single quotes, and
    /// returns a sheet reference index. For 'C:\dir\[Book1.xls]Sheet1' the quotes go, '[' at 7
    /// gives path C:\dir\, ']' at 17 gives book Book1.xls, and the sheet is Sheet1. Without
    /// brackets the whole text is a local sheet name registered through AddSheetReference(name). A
    /// book qualifier with no sheet name gets sheet index 65534.
    /// </summary>
    private int GetSheetReference(string sheetName, ParseParameters parameters)
    {
        int length = sheetName.Length;
        // Only a qualifier that both starts and ends with a quote is unquoted, and the quotes are
        // removed by position.
        if (sheetName[0] == '\'' && sheetName[length - 1] == '\'')
        {
            sheetName = sheetName.Substring(1, length - 2);
        }

        string bookName = null;
        string bookPath = null;
        int openIndex = sheetName.IndexOf('[');
        int closeIndex = sheetName.IndexOf(']');
        // With no ']' the sheet name starts at 0, so the whole text is taken as the sheet.
        int sheetStart = closeIndex > 0 ? closeIndex + 1 : 0;
        // An opening bracket at 0, as in [Book1]Sheet1, gives no path; only text before the
        // bracket counts as a path.
        if (openIndex > 0)
        {
            bookPath = sheetName.Substring(0, openIndex);
        }

        if (closeIndex > 0)
        {
            bookName = sheetName.Substring(openIndex + 1, closeIndex - openIndex - 1);
        }

        string name = sheetName.Substring(sheetStart);
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        if (bookName == null)
        {
            return book.AddSheetReference(name);
        }

        XlsExternWorkbook externBook;
        int bookNumber;
        // While the workbook is loading, a bare number in brackets names an external book by
        // one-based position: [2]Sheet1 uses ExternWorkbooks[1]. [0] calls InsertSelfSupbook and
        // uses the entry at the index it returns.
        if (book.Loading && bookPath == null && int.TryParse(bookName, out bookNumber))
        {
            if (bookNumber == 0)
            {
                bookNumber = book.ExternWorkbooks.InsertSelfSupbook() + 1;
            }

            externBook = book.ExternWorkbooks[bookNumber - 1];
        }
        else
        {
            // Otherwise the external book is looked up by name and path, and added when absent.
            externBook = book.ExternWorkbooks.GetOrAddBook(bookName, bookPath);
        }

        int sheetIndex;
        if (name != null && name.Length > 0)
        {
            sheetIndex = externBook.GetSheetIndex(name);
        }
        else
        {
            sheetIndex = 65534;
        }

        // The same index is given as first and last sheet, so the reference covers one sheet; it
        // is registered on the parser's own workbook.
        return workbook.AddSheetReference(externBook.Index, sheetIndex, sheetIndex);
    }

    /// <summary>
    /// Parses a call starting at its name token and returns the function token; the arguments are
    /// already in the list by then and ParseExpression appends the returned token after them.
    /// Dispatch runs in order: the IF branch, a known built-in (or a custom name when the workbook
    /// version lacks it), an existing custom function, an XLSX-only function, and as a last resort
    /// a custom function that must already exist.
    /// </summary>
    private Ptg ParseFunction(Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        // A function call is one operand, so a complex context inherited from the caller is turned
        // back into ParseOperand before the arguments are parsed.
        if ((options & ParseFormulaOptions.ParseComplexOperand) != 0)
        {
            options &= ~ParseFormulaOptions.ParseComplexOperand;
            options |= ParseFormulaOptions.ParseOperand;
        }

        string functionName = tokenReader.GetTokenString().ToUpper();
        if (functionName.StartsWith(""))
        {
            functionName = functionName.Replace("", string.Empty);
        }

        Ptg ptg = null;
        AttributeToken spaces = null;
        // Spaces right before the name were appended by ParseOperand's Space case as the last
        // item; unless flagged IsSkipped, that attribute is taken out here and re-added after the
        // arguments.
        if (tokenReader.PreviousTokenType == FormulaToken.Space)
        {
            int lastIndex = ptgList.Count - 1;
            AttributeToken lastAttribute = (AttributeToken)ptgList[lastIndex];
            if (!lastAttribute.IsSkipped)
            {
                spaces = lastAttribute;
                ptgList.RemoveAt(lastIndex);
            }
        }

        ExcelFunction function;
        int bookIndex;
        int nameIndex;
        if (functionName == "")
        {
            // ParseIfFunction places these spaces itself, so they are cleared to avoid a second
            // copy.
            ptg = ParseIfFunction(contexts, argumentIndex, options, parameters, spaces);
            spaces = null;
        }
        else if (FormulaUtil.FunctionAliasToId.TryGetValue(functionName, out function))
        {
            if (IsFunctionSupported(function, workbook.Version))
            {
                ptg = ParseFunctionCall(function, contexts, argumentIndex, options, parameters);
            }
            else
            {
                // true lets ParseCustomFunction register the name as a workbook function name when
                // no custom function matches.
                ptg = ParseCustomFunction(contexts, argumentIndex, options, parameters, true);
            }
        }
        else if (FormulaUtil.TryGetCustomFunction(tokenReader.GetTokenString(), parameters.Workbook, out bookIndex, out nameIndex)
                 || !TryParseXlsxFunction(ref ptg, contexts, argumentIndex, options, parameters))
        {
            // Reached when a custom function matches, or when neither a custom nor an XLSX
            // function matches; in that second case ParseCustomFunction may not add a name and
            // raises a parse error.
            ptg = ParseCustomFunction(contexts, argumentIndex, options, parameters, false);
        }

        // Spaces or a popped stack attribute go after the arguments and before the function token;
        // a stack attribute gets Offset 4 here.
        if (spaces != null)
        {
            ptgList.Add(spaces);
        }
        else if (attributeStack.Count > 0)
        {
            AttributeToken attribute = attributeStack.Pop();
            attribute.Offset = 4;
            ptgList.Add(attribute);
        }

        return ptg;
    }

    /// <summary>
    /// Relies on ExcelVersion values being ordered. Xlsb2007 and later accept every function; below
    /// that, functions flagged by IsLatestFunction are refused, Version2016 and later accept the
    /// rest, and older versions also refuse those flagged by IsExcel2016Function. A version below
    /// Version2016 with a 2016 function returns false, and ParseFunction falls back to a custom
    /// name.
    /// </summary>
    private bool IsFunctionSupported(ExcelFunction function, ExcelVersion version)
    {
        if (version >= ExcelVersion.Xlsb2007)
        {
            return true;
        }

        if (FormulaUtil.IsLatestFunction(function))
        {
            return false;
        }

        if (version >= ExcelVersion.Version2016)
        {
            return true;
        }

        return !FormulaUtil.IsExcel2016Function(function);
    }

    /// <summary>
    /// Version97to2003 never matches. Otherwise the upper-cased name must equal an XLSXFunction
    /// member name exactly, and its value is cast to ExcelFunction, so both enums must share the
    /// numeric value for that function. On success the call is parsed like any fixed or variable
    /// function and ptg is set through ref.
    /// </summary>
    private bool TryParseXlsxFunction(ref Ptg ptg, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        string functionName = tokenReader.GetTokenString();
        functionName = functionName.ToUpper();
        if (parameters.Workbook.Version == ExcelVersion.Version97to2003)
        {
            return false;
        }

        if (!Enum.IsDefined(typeof(XLSXFunction), functionName))
        {
            return false;
        }

        XLSXFunction function = (XLSXFunction)Enum.Parse(typeof(XLSXFunction), functionName, false);
        ptg = ParseFunctionCall((ExcelFunction)function, contexts, argumentIndex, options, parameters);
        return true;
    }

    /// <summary>
    /// Tries a range first and then a single cell, passing the formula cell's row and column and
    /// the R1C1 flag so relative references can be built. Returns false with ptg null for any other
    /// text. With a sheet reference the token is converted by ConvertTo3D; without one,
    /// referenceIndex is -1 and the token stays as built.
    /// </summary>
    private bool TryParseCellReference(string reference, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters, out Ptg ptg, int referenceIndex)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException("");
        }

        if (reference == null)
        {
            throw new ArgumentNullException("");
        }

        bool result = true;
        ptg = null;
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        bool isR1C1 = parameters.IsR1C1;
        int row = parameters.CellRow;
        int column = parameters.CellColumn;
        string startRow;
        string startColumn;
        string endRow;
        string endColumn;
        FormulaToken code;
        if (workbook.FormulaUtil.IsCellRange(reference, isR1C1, out startRow, out startColumn, out endRow, out endColumn))
        {
            code = RangeToken.IndexToCode(FormulaUtil.GetTokenIndex(typeof(RangeToken), 0, contexts, argumentIndex, options));
            ptg = FormulaUtil.CreatePtg(code, row, column, startRow, startColumn, endRow, endColumn, isR1C1, book);
        }
        else if (FormulaUtil.IsCell(reference, isR1C1, out startRow, out startColumn))
        {
            // A column part with '$', as in $A1, counts as absolute and takes the NameToken path;
            // so does any cell when contexts has no ReferenceToken entry.
            bool isAbsolute = false;
            if (startColumn != null)
            {
                isAbsolute = startColumn.Contains(AbsoluteReferenceChar.ToString());
            }

            int index;
            if (!isAbsolute && contexts != null && contexts.ContainsKey(typeof(ReferenceToken)))
            {
                // The index read from contexts is shifted by one before it is mapped to a
                // ReferenceToken code.
                index = FormulaUtil.GetTokenIndex(typeof(ReferenceToken), 0, contexts, argumentIndex, options) + 1;
                code = ReferenceToken.IndexToCode(index);
            }
            else
            {
                index = FormulaUtil.GetTokenIndex(typeof(NameToken), 0, contexts, argumentIndex, options);
                code = NameToken.IndexToCode(index);
            }

            ptg = FormulaUtil.CreatePtg(code, row, column, startRow, startColumn, isR1C1);
        }
        else
        {
            result = false;
        }

        if (result && referenceIndex != -1)
        {
            ptg = (ptg as ParsedFormulaSetter).ConvertTo3D(referenceIndex);
        }

        return result;
    }

    /// <summary>
    /// Creates the name that TryParseName did not find, using the same local test: local and
    /// unqualified references through CreateLocalName, references into other books through
    /// CreateExternName.
    /// </summary>
    private Ptg ParseName(string name, ParseParameters parameters, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, int referenceIndex)
    {
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        if (referenceIndex < 0 || book.IsLocalReference(referenceIndex))
        {
            return CreateLocalName(referenceIndex, name, parameters, contexts, argumentIndex, options);
        }

        return CreateExternName(referenceIndex, name, parameters, contexts, argumentIndex, options);
    }

    /// <summary>
    /// Finds the name among the external book's names or appends it, then builds the name token; a
    /// negative reference index throws because this path needs a reference into another book.
    /// </summary>
    private Ptg CreateExternName(int referenceIndex, string name, ParseParameters parameters, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException("");
        }

        if (name == null)
        {
            throw new ArgumentNullException("");
        }

        if (referenceIndex < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }

        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        int bookIndex = book.GetBookIndex(referenceIndex);
        XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
        BindingBase externNames = externBook.ExternNames;
        int nameIndex = externNames.IndexOf(name);
        if (nameIndex < 0)
        {
            nameIndex = externNames.Add(name);
        }

        return CreateNameToken(referenceIndex, nameIndex, parameters, contexts, argumentIndex, options);
    }

    /// <summary>
    /// Searches with fallbacks before creating: without a sheet reference, the worksheet's names
    /// and then the workbook's; with one, the chosen collection's indexer and then GetByName. An
    /// unknown name throws FormulaParseException when ThrowOnUnknownNames is set, and is otherwise
    /// added.
    /// </summary>
    private Ptg CreateLocalName(int referenceIndex, string name, ParseParameters parameters, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException("");
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException("");
        }

        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        XlsWorksheet sheet = parameters.Worksheet as XlsWorksheet;
        INameRanges names;
        INamedRange namedRange;
        if (referenceIndex == -1)
        {
            namedRange = sheet != null ? sheet.Names[name] : null;
            if (namedRange == null)
            {
                namedRange = book.Names[name];
            }

            // New names without a sheet reference are added to the workbook collection even when a
            // worksheet is present.
            names = book.Names;
        }
        else
        {
            IWorksheet referencedSheet = book.GetSheetByReference(referenceIndex, false);
            if (referencedSheet != null)
            {
                names = (referencedSheet as XlsWorksheet).Names;
            }
            else
            {
                names = book.Names;
            }

            namedRange = names[name];
            if (namedRange == null)
            {
                namedRange = names.GetByName(name);
            }
        }

        if (namedRange == null)
        {
            if (book.ThrowOnUnknownNames)
            {
                throw new FormulaParseException(name + "");
            }

            namedRange = names.Add(name);
        }

        return CreateNameToken(referenceIndex, namedRange.Index, parameters, contexts, argumentIndex, options);
    }

    /// <summary>
    /// Picks the token kind by reference index: with a sheet reference (0 or more) an
    /// ExternSheetToken carrying reference and name index, without one (-1) an ExternNameRefToken
    /// carrying only the name index. The class variant comes from contexts.
    /// </summary>
    private Ptg CreateNameToken(int referenceIndex, int nameIndex, ParseParameters parameters, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options)
    {
        FormulaToken code;
        if (referenceIndex >= 0)
        {
            code = ExternSheetToken.IndexToCode(FormulaUtil.GetTokenIndex(typeof(ExternSheetToken), 0, contexts, argumentIndex, options));
            return FormulaUtil.CreatePtg(code, new object[] { referenceIndex, nameIndex });
        }

        code = ExternNameRefToken.IndexToCode(FormulaUtil.GetTokenIndex(typeof(ExternNameRefToken), 0, contexts, argumentIndex, options));
        return FormulaUtil.CreatePtg(code, new object[] { nameIndex });
    }

    /// <summary>
    /// ParseArguments returns the list start plus one position per argument, so the argument count
    /// is Count - 1: SUM(A1,B1) gives three positions and two arguments. Functions listed in
    /// FunctionIdToParamCount must match their count exactly, or a parse error is raised, and use
    /// FunctionPtg; all others use VarFunctionToken with the count stored.
    /// </summary>
    private Ptg ParseFunctionCall(ExcelFunction function, Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters)
    {
        List<int> arguments = ParseArguments(options, contexts, parameters, function);
        int parameterCount;
        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out parameterCount))
        {
            if (parameterCount != arguments.Count - 1)
            {
                tokenReader.RaiseException(string.Concat("", function), null);
            }

            int index = FormulaUtil.GetTokenIndex(typeof(FunctionPtg), 0, contexts, argumentIndex, options);
            return FormulaUtil.CreatePtg(FunctionPtg.IndexToCode(index), function);
        }

        int varIndex = FormulaUtil.GetTokenIndex(typeof(VarFunctionToken), 0, contexts, argumentIndex, options);
        FunctionPtg ptg = (FunctionPtg)FormulaUtil.CreatePtg(VarFunctionToken.IndexToCode(varIndex), function);
        // ArgumentCount is a byte, so a count above 255 wraps.
        ptg.ArgumentCount = (byte)(arguments.Count - 1);
        return ptg;
    }

    /// <summary>
    /// Parses two or three arguments, then inserts jump attributes sized from the byte sizes of the
    /// branch tokens: one after the condition carrying the true branch size plus 4, one after the
    /// true branch carrying skipSize plus 3, and with three arguments a last one carrying 3 after
    /// the false branch. With a 3-byte true branch, a 5-byte false branch and no spaces, trueSize
    /// is 7, skipSize 9 and the second attribute carries 12.
    /// </summary>
    private Ptg ParseIfFunction(Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters, AttributeToken spaces)
    {
        List<int> arguments = ParseArguments(options, contexts, parameters, ExcelFunction.IF);
        int argumentCount = arguments.Count - 1;
        // Fewer than two or more than three arguments raise a parse error.
        if (argumentCount > 3 || argumentCount < 2)
        {
            tokenReader.RaiseException("", null);
        }

        int conditionEnd = arguments[1];
        int trueEnd = arguments[2];
        // Sizes are measured before any insertion, while the recorded positions still match the
        // list.
        int trueSize = GetTokensSize(conditionEnd, arguments[2], parameters) + 4;
        int skipSize = argumentCount == 3 ? GetTokensSize(trueEnd, arguments[3], parameters) + 4 : 0;
        AttributeToken attribute = null;
        if (attributeStack.Count > 0)
        {
            attribute = attributeStack.Pop();
            attribute.Offset = 4;
            // Pending attributes are appended after the false branch below, so their sizes are
            // added to skipSize.
            skipSize += attribute.GetSize(parameters.Version);
        }

        if (spaces != null)
        {
            skipSize += spaces.GetSize(parameters.Version);
        }

        Ptg ptg = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { 2, trueSize });
        // Inserting at conditionEnd shifts every later token by one, so trueEnd moves up to keep
        // pointing at the end of the true branch.
        ptgList.Insert(conditionEnd, ptg);
        trueEnd++;
        // InArray gives option 0 instead of 8 for both jump attributes that follow.
        int gotoOptions = (options & ParseFormulaOptions.InArray) == 0 ? 8 : 0;
        ptg = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { gotoOptions, skipSize + 3 });
        ptgList.Insert(trueEnd, ptg);
        if (spaces != null)
        {
            ptgList.Add(spaces);
        }

        if (attribute != null)
        {
            ptgList.Add(attribute);
        }

        if (argumentCount == 3)
        {
            ptg = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { gotoOptions, 3 });
            ptgList.Add(ptg);
        }

        int index = FormulaUtil.GetTokenIndex(typeof(VarFunctionToken), 1, contexts, argumentIndex, options);
        FunctionPtg function = (FunctionPtg)FormulaUtil.CreatePtg(VarFunctionToken.IndexToCode(index), ExcelFunction.IF);
        function.ArgumentCount = (byte)(arguments.Count - 1);
        return function;
    }

    /// <summary>
    /// Resolves the name to an existing custom function, or with addName registers a workbook name
    /// flagged IsFunction, then appends a name token ahead of the arguments: tNameX1 with book and
    /// name index for another book, tName1 with the name index when bookIndex is -1. ArgumentCount
    /// is the position count, one more than the parsed arguments, so MYFN(1,2) stores 3.
    /// </summary>
    private Ptg ParseCustomFunction(Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, ParseParameters parameters, bool addName)
    {
        int bookIndex;
        int nameIndex;
        if (!FormulaUtil.TryGetCustomFunction(tokenReader.GetTokenString(), parameters.Workbook, out bookIndex, out nameIndex))
        {
            if (addName)
            {
                INamedRange namedRange = workbook.Names.Add(tokenReader.GetTokenString());
                (namedRange as XlsName).IsFunction = true;
                nameIndex = namedRange.Index;
                bookIndex = -1;
            }
            else
            {
                tokenReader.RaiseException(string.Concat(tokenReader.GetTokenString(), ""), null);
            }
        }

        Ptg namePtg;
        if (bookIndex != -1)
        {
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tNameX1, new object[] { bookIndex, nameIndex });
        }
        else
        {
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tName1, new object[] { nameIndex });
        }

        ptgList.Add(namePtg);
        List<int> arguments = ParseArguments(options, contexts, parameters, ExcelFunction.CustomFunction);
        int index = FormulaUtil.GetTokenIndex(typeof(VarFunctionToken), 1, contexts, argumentIndex, options);
        VarFunctionToken function = (VarFunctionToken)FormulaUtil.CreatePtg(VarFunctionToken.IndexToCode(index), ExcelFunction.CustomFunction);
        function.ArgumentCount = (byte)arguments.Count;
        return function;
    }

    /// <summary>
    /// Sums the sizes of ptgList items from start up to but not including end for the given
    /// version; a negative start or a range with no items throws.
    /// </summary>
    private int GetTokensSize(int start, int end, ParseParameters parameters)
    {
        if (start < 0 || start >= end)
        {
            throw new ArgumentOutOfRangeException("");
        }

        int size = 0;
        for (int i = start; i < end; i++)
        {
            size += ptgList[i].GetSize(parameters.Version);
        }

        return size;
    }

    /// <summary>
    /// Parses a parenthesised argument list after a function name and returns list positions: the
    /// start of the first argument, then the end of each argument. F(1,2) gives three positions,
    /// and F() gives only the start. Each argument is parsed with its own zero-based index, which
    /// selects its token class variant.
    /// </summary>
    private List<int> ParseArguments(ParseFormulaOptions options, Dictionary<Type, ParserContext> contexts, ParseParameters parameters, ExcelFunction function)
    {
        Dictionary<Type, ParserContext> argumentContexts;
        // The shared per-function context table is read under a lock on itself.
        lock (FormulaUtil.FunctionIdToIndexes)
        {
            argumentContexts = FormulaUtil.FunctionIdToIndexes[function];
        }

        ParseFormulaOptions argumentOptions = options;
        // Data validation formulas keep the caller's contexts instead of the function's table.
        if ((options & ParseFormulaOptions.DataValidation) != 0)
        {
            argumentContexts = contexts;
        }

        if ((options & ParseFormulaOptions.RootLevel) != 0)
        {
            argumentOptions &= ~ParseFormulaOptions.RootLevel;
        }

        // ParseOperand makes ParseExpression stop at commas, so each argument ends at its
        // separator.
        argumentOptions |= ParseFormulaOptions.ParseOperand;
        // Semi-volatile functions get an extra tAttr with values 1 and 0 before their arguments.
        if (FormulaUtil.IndexOf(FormulaUtil.SemiVolatileFunctions, function) != -1)
        {
            ptgList.Add(FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)1, (ushort)0));
        }

        tokenReader.NextToken();
        // The token after the name must be an opening parenthesis, otherwise
        // ArgumentOutOfRangeException is thrown.
        if (tokenReader.TokenType != FormulaToken.tParentheses)
        {
            throw new ArgumentOutOfRangeException("");
        }

        tokenReader.NextToken();
        int index = 0;
        List<int> positions = new List<int>();
        // The first entry marks where the first argument begins; ParseIfFunction reads the
        // condition end at index 1.
        positions.Add(ptgList.Count);
        while (tokenReader.TokenType != FormulaToken.CloseParenthesis)
        {
            ParseExpression(Priority.None, argumentContexts, index, argumentOptions, parameters);
            // An attribute still pending at the end of an argument is placed after it and flagged
            // IsSkipped.
            if (attributeStack.Count > 0)
            {
                AttributeToken attribute = attributeStack.Pop();
                attribute.IsSkipped = true;
                ptgList.Add(attribute);
            }

            positions.Add(ptgList.Count);
            if (tokenReader.TokenType == FormulaToken.Comma)
            {
                tokenReader.NextToken();
            }

            // A comma directly followed by ) adds a missing-argument token and its own position:
            // F(1,) gives three positions and two arguments.
            if (tokenReader.TokenType == FormulaToken.CloseParenthesis && tokenReader.PreviousTokenType == FormulaToken.Comma)
            {
                Ptg missing = FormulaUtil.CreateDefaultPtg(FormulaToken.tMissingArgument);
                ptgList.Add(missing);
                positions.Add(ptgList.Count);
            }

            index++;
        }

        // Consumes the closing parenthesis so the caller continues after the call.
        tokenReader.NextToken();
        return positions;
    }

    /// <summary>
    /// Builds the array token from the current token text; the caller advances the reader.
    /// </summary>
    private Ptg CreateArrayToken(FormulaToken code, ParseParameters parameters)
    {
        string value = tokenReader.GetTokenString();
        return FormulaUtil.CreatePtg(code, new object[] { value, parameters.FormulaUtility });
    }

    /// <summary>
    /// An error token may carry a sheet prefix: when '!' appears before the last character, the
    /// text before it, with quotes trimmed, is registered as a sheet reference and a default
    /// Ref3DPtg gets that index. Sheet1!#REF! gives separator 6 and sheet Sheet1. Otherwise a
    /// RefPtg is built when a worksheet is given and a Ref3DPtg when not, or an error token is made
    /// by reflection from ErrorNameToConstructor; an unknown name throws KeyNotFoundException.
    /// </summary>
    private Ptg ParseErrorOrReference(Dictionary<Type, ParserContext> contexts, int argumentIndex, ParseFormulaOptions options, IWorksheet worksheet)
    {
        Ptg ptg;
        string value = tokenReader.GetTokenString();
        if (value == "")
        {
            value = "";
        }

        // The search starts at the second-to-last character, so a '!' ending the text is not taken
        // as a separator.
        int separatorIndex = value.LastIndexOf('!', value.Length - 2);
        if (separatorIndex != -1)
        {
            string sheetName = value.Substring(0, separatorIndex).Trim('\'');
            int sheetReference = workbook.AddSheetReference(sheetName);
            int index = FormulaUtil.GetTokenIndex(typeof(Ref3DPtg), 1, contexts, argumentIndex, options);
            ptg = FormulaUtil.CreateDefaultPtg(Ref3DPtg.IndexToCode(index));
            ((Ref3DPtg)ptg).ReferenceIndex = (ushort)sheetReference;
            return ptg;
        }

        if (value.EndsWith(""))
        {
            int index = FormulaUtil.GetTokenIndex(typeof(RefPtg), 1, contexts, argumentIndex, options);
            FormulaToken code = worksheet != null ? RefPtg.IndexToCode(index) : Ref3DPtg.IndexToCode(index);
            ptg = FormulaUtil.CreateDefaultPtg(code);
        }
        else
        {
            string errorName = tokenReader.GetTokenString();
            ConstructorInfo constructor = FormulaUtil.ErrorNameToConstructor[errorName];
            ptg = (Ptg)constructor.Invoke(new object[] { errorName });
        }

        ArrayPtg arrayPtg = ptg as ArrayPtg;
        if (arrayPtg != null)
        {
            // An ArrayPtg result gets reference index 65535.
            arrayPtg.ReferenceIndex = 65535;
        }

        return ptg;
    }

    /// <summary>
    /// Returns the live list, not a copy; the next ParseFormula clears it, so callers must copy it
    /// before parsing again.
    /// </summary>
    public List<Ptg> GetPtgList()
    {
        return ptgList;
    }

    public NumberFormatInfo GetNumberFormatInfo()
    {
        return tokenReader.GetNumberFormat();
    }

    /// <summary>
    /// The value lasts only until the next ParseFormula, which sets the format from the workbook or
    /// thread culture.
    /// </summary>
    public void SetNumberFormatInfo(NumberFormatInfo numberFormat)
    {
        tokenReader.SetNumberFormat(numberFormat);
    }
}
