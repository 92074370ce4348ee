/*
 * Turns a run of formula token bytes into a tree of Cell nodes by a postfix stack walk, and can
 * render that tree as formula text. The constructor picks one of two IFormulaReader
 * implementations from the parse context. The reader holds the position in the buffer.
 * ParseFormula reads each token's lead byte, builds a node, pops that node's operands from a stack
 * and pushes the result. It then moves the reader past the token, either by Seek with a fixed size
 * or through the reader's own read methods. ParseFormulaText wraps ParseFormula and prefixes '='.
 * When linking is requested, LinkOperand lets a new node share an OperandToken with an older stack
 * item that contains it.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Converts a binary formula token stream into an expression tree.
/// </summary>
internal class RefTokenFactory
{
    #region Fields
    /// <summary>
    /// Used to choose the reader, to read references and names, and to write the tree as text.
    /// </summary>
    private ParseContext mContext;
    /// <summary>
    /// Holds the parse position, and each ParseFormula call re-initializes it, so one factory
    /// should run one parse at a time.
    /// </summary>
    private IFormulaReader mReader;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="RefTokenFactory"/> class.
    /// </summary>
    /// <param name="context">The parse context.</param>
    public RefTokenFactory(ParseContext context)
    {
        mContext = context;
        // The result of IsExtended fixes the reader for the factory's whole life; there is no
        // later switch.
        if (mContext.IsExtended())
            mReader = new BiffV8Reader();
        else
            mReader = new BiffV5Reader();
    }

    #region Convert formula
    /// <summary>
    /// Gets the token reader.
    /// </summary>
    /// <value>The reader.</value>
    internal IFormulaReader Store
    {
        // Returns the same instance the parser moves, so reading it during a parse sees that
        // parse's position.
        get { return mReader; }
    }

    /// <summary>
    /// Converts a formula to its text representation.
    /// </summary>
    /// <param name="dataBuffer">The data buffer.</param>
    /// <param name="iPtgStart">The offset to the start of the tokens in the data buffer.</param>
    /// <param name="iPtgs">The count of bytes that hold the tokens.</param>
    /// <returns>The formula text, or null if it could not be converted.</returns>
    public string ParseFormulaText(byte[] dataBuffer, int iPtgStart, int iPtgs)
    {
        // Linking is off because text output needs only the tree.
        Cell root = ParseFormula(dataBuffer, iPtgStart, iPtgs, false);
        // Null means a null buffer, a 0x01 or 0x02 token, or a token the reader could not skip;
        // other bad data throws SpreadsheetException2 instead.
        if (root == null)
            return null;

        StringBuilder builder = new StringBuilder();
        builder.Append('=');
        // The tree writes itself after the '=', using the context for names and references.
        root.WriteTo(builder, mContext);
        return builder.ToString();
    }

    /// <summary>
    /// Converts the formula.
    /// </summary>
    /// <param name="dataBuffer">The data buffer.</param>
    /// <param name="iPtgStart">The offset to the start of the tokens in the data buffer.</param>
    /// <param name="iPtgs">The count of bytes that hold the tokens.</param>
    /// <param name="linkOperands">if set to <c>true</c> new tokens are linked to the operands already on the stack.</param>
    /// <returns>The root of the expression tree, or null if it could not be converted.</returns>
    public Cell ParseFormula(byte[] dataBuffer, int iPtgStart, int iPtgs, bool linkOperands)
    {
        // A null buffer yields null rather than an exception.
        if (dataBuffer == null)
            return null;

        // Must run before MoveNext; it gives the reader the start offset and byte count that bound
        // the walk.
        mReader.Initialize(dataBuffer, iPtgStart, iPtgs);
        // Operands are pushed before their operator; entries may be null placeholders for missing
        // arguments or unknown 0x18 subtypes.
        Stack stack = new Stack();

        while (mReader.MoveNext())
        {
            // The offset is the token's first byte; each case must leave the reader past the token
            // or the loop would reread it.
            int offset = mReader.GetPosition();
            byte readByte = dataBuffer[offset];

            switch (readByte)
            {
                // Either of these lead bytes aborts the whole conversion with null.
                case 0x01:
                case 0x02:
                    return null;

                #region Binary Operators
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                    ArrayFormulaToken binaryOp = ArrayFormulaToken.Create(readByte);
                    // The right operand is popped first because it was pushed last: for the stream
                    // a, b, op, the top item b becomes the right operand and a the left.
                    binaryOp.SetRightOperand(PopOperand(stack), true);
                    binaryOp.SetLeftOperand(PopOperand(stack), true);
                    // Linking runs before the push, so the search covers only older stack items;
                    // the node's own operands are already popped.
                    if (linkOperands && stack.Count > 0)
                        LinkOperand(stack, binaryOp);
                    stack.Push(binaryOp);
                    // Operator tokens are a single byte.
                    mReader.Seek(offset + 1);
                    break;
                #endregion

                #region Unary Operators
                case 0x12:
                case 0x13:
                case 0x15:
                    // These lead bytes take their only operand on the right.
                    ArrayFormulaToken unaryOp = ArrayFormulaToken.Create(readByte);
                    unaryOp.SetRightOperand(PopOperand(stack), true);
                    if (linkOperands && stack.Count > 0)
                        LinkOperand(stack, unaryOp);
                    stack.Push(unaryOp);
                    mReader.Seek(offset + 1);
                    break;
                case 0x14:
                    // 0x14 takes its only operand on the left, so it is written after that
                    // operand.
                    ArrayToken2 postfixOp = new ArrayToken2();
                    postfixOp.SetLeftOperand(PopOperand(stack), true);
                    if (linkOperands && stack.Count > 0)
                        LinkOperand(stack, postfixOp);
                    stack.Push(postfixOp);
                    mReader.Seek(offset + 1);
                    break;
                #endregion

                case 0x16:  // missing argument
                    // The null keeps argument positions; PopOperand returns it as null and
                    // LinkOperand skips it.
                    stack.Push(null);
                    mReader.Seek(offset + 1);
                    break;

                #region Constant Tokens
                case 0x17:  // text constant
                    // ReadString moves the reader itself, so no Seek follows.
                    stack.Push(new TextValue(mReader.ReadString()));
                    break;
                case 0x1C:  // error constant
                    // The token is two bytes: the lead byte and one code byte.
                    EnsureBytes(dataBuffer, offset, 2);
                    ErrorToken error = new ErrorToken(ByteText.FromCode(dataBuffer[offset + 1]));
                    stack.Push(error);
                    mReader.Seek(offset + 2);
                    break;
                case 0x1D:  // boolean constant
                    EnsureBytes(dataBuffer, offset, 2);
                    // Any nonzero byte reads as true.
                    BooleanOperand boolValue = new BooleanOperand(dataBuffer[offset + 1] != 0);
                    stack.Push(boolValue);
                    mReader.Seek(offset + 2);
                    break;
                case 0x1E:  // integer constant
                    EnsureBytes(dataBuffer, offset, 3);
                    // Three bytes: the lead byte and a 16-bit unsigned value.
                    stack.Push(new NumberLiteral(BitConverter.ToUInt16(dataBuffer, offset + 1)));
                    mReader.Seek(offset + 3);
                    break;
                case 0x1F:  // number constant, 8 bytes double
                    EnsureBytes(dataBuffer, offset, 9);
                    // Nine bytes: the lead byte and an 8-byte double.
                    stack.Push(new NumberLiteral(BitConverter.ToDouble(dataBuffer, offset + 1)));
                    mReader.Seek(offset + 9);
                    break;
                case 0x20:
                case 0x40:
                case 0x60:  // array constant
                    // ReadArray moves the reader itself.
                    stack.Push(new ValueGrid(mReader.ReadArray()));
                    break;
                #endregion

                case 0x18:
                    EnsureBytes(dataBuffer, offset, 2);
                    // The second byte picks the layout and the size of the token.
                    byte subType = dataBuffer[offset + 1];
                    if (subType == 7 || subType == 29)
                    {
                        EnsureBytes(dataBuffer, offset, 6);
                        // The whole 6-byte token, lead byte included, is kept as a raw segment.
                        stack.Push(new ByteSegment(dataBuffer, offset, 6));
                        mReader.Seek(offset + 6);
                    }
                    else if (subType == 25)
                    {
                        EnsureBytes(dataBuffer, offset, 14);
                        // This subtype spans 14 bytes from the lead byte.
                        stack.Push(new FormulaRecord(dataBuffer, offset));
                        mReader.Seek(offset + 14);
                    }
                    else
                    {
                        // Other subtypes push a null placeholder and advance a fixed 6 bytes.
                        stack.Push(null);
                        mReader.Seek(offset + 6);
                    }
                    break;

                case 0x19:
                    EnsureBytes(dataBuffer, offset, 2);
                    // Only a second byte of 0x10 builds a node; other forms push nothing. Here the
                    // SkipToken result is not checked, unlike in the default case.
                    if (dataBuffer[offset + 1] != 0x10)
                    {
                        mReader.SkipToken();
                        break;
                    }
                    // Wraps exactly one popped operand as the only argument of the function from
                    // DefinedName.Get(4); the token spans 4 bytes.
                    FunctionExpression sum = new FunctionExpression(DefinedName.Get(4));
                    sum.SetArguments(new Cell[] { PopOperand(stack) });
                    if (linkOperands && stack.Count > 0)
                        LinkOperand(stack, sum);
                    stack.Push(sum);
                    mReader.Seek(offset + 4);
                    break;

                #region Function calls
                case 0x21:
                case 0x41:
                case 0x61:  // fixed number of operands
                    EnsureBytes(dataBuffer, offset, 3);
                    // The function index is the 16-bit value after the lead byte; an unknown index
                    // throws.
                    DefinedName function = DefinedName.Get(BitConverter.ToUInt16(dataBuffer, offset + 1));
                    if (function == null)
                        throw new SpreadsheetException2(ErrorCode2.InvalidData, string.Concat("", BitConverter.ToUInt16(dataBuffer, offset + 1), ""));

                    FunctionExpression call = new FunctionExpression(function);
                    // The arity comes from the function's signature, not from the stream.
                    Cell[] operands = new Cell[function.GetSignature().GetArgumentCount()];
                    // Checking first makes a short stack throw InvalidData rather than a stack
                    // error.
                    if (stack.Count < operands.Length)
                        throw new SpreadsheetException2(ErrorCode2.InvalidData, new StringBuilder("").Append(function.GetName()).Append("").Append(operands.Length).Append("").Append(stack.Count).Append(']').ToString());

                    // Fills from the end so the arguments keep push order: with arity 3 and stack
                    // a, b, c (c on top), the result is [a, b, c]. Pop is called directly, so null
                    // placeholders pass through.
                    for (int i = operands.Length - 1; i > -1; i--)
                        operands[i] = (Cell)stack.Pop();
                    call.SetArguments(operands);

                    if (linkOperands && stack.Count > 0)
                        LinkOperand(stack, call);
                    stack.Push(call);
                    mReader.Seek(offset + 3);
                    break;

                case 0x22:
                case 0x42:
                case 0x62:  // variable number of operands
                    EnsureBytes(dataBuffer, offset, 4);
                    // The low 7 bits of the second byte are the argument count; for example, 0x83
                    // gives 3.
                    int iArgs = dataBuffer[offset + 1] & 0x7F;
                    if (stack.Count < iArgs)
                        throw new SpreadsheetException2(ErrorCode2.InvalidData, new StringBuilder("").Append(dataBuffer[offset]).Append("").Append(iArgs).Append("").Append(stack.Count).Append(']').ToString());

                    // Bytes 2 and 3 hold the function index; an index with the high bit set is
                    // rejected.
                    int functionIndex = BitConverter.ToUInt16(dataBuffer, offset + 2);
                    if ((functionIndex & 0x8000) != 0)
                        throw new SpreadsheetException2(ErrorCode2.InvalidData, string.Concat("", functionIndex, ""));

                    FunctionExpression varCall = null;
                    // An index of 0xFF selects the user-defined path.
                    if (functionIndex != 0xFF)
                    {
                        DefinedName definition = DefinedName.Get(functionIndex & 0x7FFF);
                        if (definition == null)
                            throw new SpreadsheetException2(ErrorCode2.InvalidData, string.Concat("", BitConverter.ToUInt16(dataBuffer, offset + 1), ""));

                        varCall = new FunctionExpression(definition);
                        // With zero arguments SetArguments is never called.
                        if (iArgs > 0)
                        {
                            Cell[] varOperands = new Cell[iArgs];
                            for (int i = iArgs - 1; i > -1; i--)
                                varOperands[i] = (Cell)stack.Pop();
                            varCall.SetArguments(varOperands);
                        }
                    }
                    else
                    {
                        // user defined function, the name is the first operand
                        Cell[] udfOperands = null;
                        // Here iArgs also counts the name operand, so iArgs - 1 real arguments sit
                        // above it. For example, iArgs 3 with stack name, x, y gives [x, y] and
                        // target name; with iArgs 0 or 1 the arguments stay null.
                        if (iArgs > 1)
                        {
                            udfOperands = new Cell[iArgs - 1];
                            for (int i = udfOperands.Length - 1; i > -1; i--)
                                udfOperands[i] = (Cell)stack.Pop();
                        }

                        // The name operand lies below the arguments; a null placeholder there
                        // throws.
                        Cell target = PopOperand(stack);
                        if (target == null)
                            throw new SpreadsheetException2(ErrorCode2.InvalidData, string.Concat("", offset, ""));
                        switch (target.GetExpressionKind())
                        {
                            case ExpressionKind.Function:
                                // A function node already on the stack is reused as the call, and
                                // SetArguments below replaces its arguments.
                                varCall = (FunctionExpression)target;
                                break;
                            case ExpressionKind.NameReference:
                                SheetReferenceToken reference = (SheetReferenceToken)target;
                                string udfName;
                                // A single-cell reference takes its text from the target
                                // CellRecord2; an area takes its name through the context.
                                if (!reference.IsArea())
                                    udfName = ((CellRecord2)reference.GetTarget()).GetText();
                                else
                                    udfName = ((AreaTokenBase)reference).GetName(mContext);

                                // Lookup is tried first, and Get(udfName) only when Lookup returns
                                // null.
                                DefinedName udf = DefinedName.Lookup(udfName);
                                if (udf == null)
                                    udf = DefinedName.Get(udfName);
                                varCall = new FunctionExpression(udf);
                                break;
                            default:
                                throw new SpreadsheetException2(ErrorCode2.InvalidData, string.Concat("", target.GetExpressionKind()));
                        }
                        varCall.SetArguments(udfOperands);
                    }

                    if (linkOperands && stack.Count > 0)
                        LinkOperand(stack, varCall);
                    stack.Push(varCall);
                    // Variable-argument tokens span 4 bytes.
                    mReader.Seek(offset + 4);
                    break;
                #endregion

                #region Name ptg
                case 0x23:
                case 0x39:
                case 0x43:
                case 0x59:
                case 0x63:
                case 0x79:  // defined or external name reference
                    // ReadName moves the reader and resolves the name against the context's
                    // workbook.
                    SheetReferenceToken nameToken = mReader.ReadName(mContext.Workbook());
                    if (linkOperands && stack.Count > 0)
                        LinkOperand(stack, nameToken);
                    stack.Push(nameToken);
                    break;
                #endregion

                #region Cell Reference Tokens
                case 0x24:
                case 0x25:
                case 0x2C:
                case 0x2D:
                case 0x3A:
                case 0x3B:
                case 0x44:
                case 0x45:
                case 0x4C:
                case 0x4D:
                case 0x5A:
                case 0x5B:
                case 0x64:
                case 0x65:
                case 0x6C:
                case 0x6D:
                case 0x7A:
                case 0x7B:
                    // The reader reads and moves past the reference; unlike operator and name
                    // nodes, references are never linked.
                    stack.Push(new AreaReferenceToken(mReader.ReadReference(mContext)));
                    break;

                case 0x2A:
                case 0x2B:
                case 0x3C:
                case 0x3D:
                case 0x4A:
                case 0x4B:
                case 0x5C:
                case 0x5D:
                case 0x6A:
                case 0x6B:
                case 0x7C:
                case 0x7D:  // reference errors
                    // Error references are likewise read by the reader and are not linked.
                    stack.Push(mReader.ReadErrorReference(mContext));
                    break;
                #endregion

                default:
                    // The reader skips unknown lead bytes; if it cannot, the whole conversion
                    // returns null.
                    if (!mReader.SkipToken())
                        return null;
                    break;
            }
        }

        // The result is the top of the stack, and anything below it is ignored. An empty stack,
        // for example one left by a stream of only skipped tokens, throws rather than returning
        // null.
        return PopOperand(stack);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Pops the next operand from the stack.
    /// </summary>
    private static Cell PopOperand(Stack stack)
    {
        // Only an empty stack is an error; null placeholders come back as null.
        if (stack.Count == 0)
            throw new SpreadsheetException2(ErrorCode2.InvalidData, string.Concat("", stack.Count, ""));
        return (Cell)stack.Pop();
    }

    /// <summary>
    /// Ensures that the buffer holds the given count of bytes from the offset on.
    /// </summary>
    private static void EnsureBytes(byte[] buffer, int offset, int count)
    {
        // Subtracting from the length, rather than adding count to offset, avoids int overflow.
        // For example, length 10, offset 8 and count 3 give 3 > 2, so it throws.
        if (offset < 0 || count > buffer.Length - offset)
            throw new SpreadsheetException2(ErrorCode2.InvalidData, string.Concat("", offset, ""));
    }

    /// <summary>
    /// Links the token to the operand of the first stack item that contains it.
    /// </summary>
    private void LinkOperand(Stack stack, Cell token)
    {
        // Stack.ToArray returns items in pop order, so the search starts at the most recently
        // pushed item.
        object[] items = stack.ToArray();
        if (items == null || items.Length <= 0)
            return;

        foreach (object item in items)
        {
            if (item == null)
                continue;

            // The first stack item for which FindParent finds an owner wins; later items are not
            // searched.
            Cell owner = ((Cell)item).FindParent(token);
            if (owner == null)
                continue;

            // The owner's OperandToken is reused if it has one; otherwise a new one is attached,
            // so owner and token share one instance.
            OperandToken operand = owner.GetOperand();
            if (operand == null)
            {
                operand = new OperandToken();
                owner.SetOperand(operand);
            }
            token.SetOperand(operand);
            return;
        }
    }
    #endregion
}
