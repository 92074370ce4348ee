/*
 * Turns a cell's stored formula token bytes into a tree of FormulaNode objects by means of an
 * operand stack. Operand tokens become nodes pushed onto an ArrayList, and operator and function
 * tokens pop their operands from the top, attach them as children and push the combined node back.
 * ParseFormula runs the loop and dispatches on each token byte, handing attributes, fixed- and
 * variable-argument functions and array constants to helpers. Array constant values are read from
 * a separate area after the token bytes, through a second cursor that moves forward with every
 * array token. Unknown tokens make the parse return null, and unknown function indices throw
 * FormulaException.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
#pragma warning disable 1591

internal partial class FormulaTokenParser
{
    #region Fields
    /// <summary>
    /// Shared workbook context; it is handed to every node created here and is used to resolve
    /// external names and workbook-level name lists.
    /// </summary>
    private WorkbookContext context;
    /// <summary>
    /// Cleared at the start of every ParseFormula call, nested ones included, and set by the first
    /// external name that RecordDescriptor.aacg recognises; once true, it stays true for the rest
    /// of that parse.
    /// </summary>
    internal bool externalFunctionKnown;
    #endregion
    #region CtorDtor
    internal FormulaTokenParser(WorkbookContext context)
    {
        this.context = context;
    }
    #endregion
    #region Methods
    /// <summary>
    /// Reads tokens from offset up to end and builds nodes on the stack. When a token is the last
    /// byte of the buffer, its node is returned at once. In the size-prefixed layouts the buffer
    /// runs past end, so the loop stops on end instead and returns the last node built. Fixed- and
    /// variable-function nodes push themselves, so the returned node is the root only when the
    /// bytes form one complete expression.
    /// </summary>
    internal FormulaNode ParseFormula(Cell3 formula, byte[] data, int offset)
    {
        ArrayList stack;
        FormulaNode node;
        int size;
        int end;
        int arrayOffset;
        this.externalFunctionKnown = false;
        // With no buffer given, the bytes come from the formula cell in the same layout as the
        // offset == -1 case: a 4-byte token length, the tokens, then 4 bytes that are skipped
        // before the array constant area.
        if (data == null)
        {
            data = formula.aisk();
            size = BitConverter.ToInt32(data, 0);
            offset = 4;
            end = offset + size;
            arrayOffset = end + 4;
        }
        else if (offset == -1)
        {
            // Example: a size of 20 gives tokens in bytes 4 to 23 and array data from byte 28, so
            // end is 24 and arrayOffset is 28.
            size = BitConverter.ToInt32(data, 0);
            offset = 4;
            end = offset + size;
            arrayOffset = end + 4;
        }
        else
        {
            // Any other offset treats the whole rest of the buffer as tokens with no array area;
            // the nested choice parses in ParseAttribute use this form with offset 0.
            end = data.Length;
            arrayOffset = data.Length;
        }
        stack = new ArrayList();
        node = null;
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // This token redirects parsing to another cell's formula. The row is a 4-byte
                // integer after the token byte and the column is read at offset + 5. The token
                // ends the parse either way, so nothing after it in this buffer is read.
                case 0x01:
                {
                    int row = BitConverter.ToInt32(data, offset + 1);
                    int column = ByteReader.aclq(data, offset + 5);
                    Cell3 target = formula;
                    // Only a different position is looked up through the owning collection; a
                    // token that names this same cell reuses formula directly.
                    if (formula.aiqv() != row || formula.airc() != column)
                    {
                        target = formula.aiqw().xky(row, column, false);
                    }
                    if (target.aisu() == null)
                    {
                        return null;
                    }
                    // The target's bytes are parsed in the size-prefixed layout (offset -1), while
                    // the original formula is still passed along for name and cell lookups.
                    return ParseFormula(formula, target.aisu().rwq(), -1);
                }
                case 0x03:
                case 0x04:
                case 0x05:
                    // Binary operators take the two top stack entries as children, in their
                    // original order.
                    node = NewOperatorNode(token);
                    AttachBinaryOperands(node, stack);
                    offset++;
                    // This group also pushes the node when it is the final byte but the stack
                    // still holds other entries, so those entries are not lost.
                    if (stack.Count != 0 || offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x06: case 0x07: case 0x08: case 0x09: case 0x0A: case 0x0B:
                case 0x0C: case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                    node = NewOperatorNode(token);
                    if (token == 0x09)
                    {
                        // Only this code sets the kind before AttachBinaryOperands, which sets the
                        // same kind again.
                        node.anam(FormulaTokenKind.Operator);
                    }
                    AttachBinaryOperands(node, stack);
                    offset++;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x12:
                    // A one-byte token that creates no node and leaves node as it was, so at the
                    // end of the buffer the previous node is returned.
                    offset++;
                    if (offset < data.Length)
                    {
                        break;
                    }
                    return node;
                case 0x13:
                case 0x14:
                case 0x15:
                {
                    // Unary tokens need one operand. The operand is wrapped and the new node takes
                    // its place on the stack without being popped, so the stack depth stays the
                    // same.
                    if (stack.Count < 1)
                    {
                        return null;
                    }
                    node = NewOperatorNode(token);
                    node.anam(FormulaTokenKind.Operator);
                    FormulaNode operand = (FormulaNode)stack[stack.Count - 1];
                    operand.anam(node);
                    node.anam(new ArrayList());
                    node.anan().Add(operand);
                    stack[stack.Count - 1] = node;
                    offset++;
                    if (offset < data.Length)
                    {
                        break;
                    }
                    return node;
                }
                case 0x16:
                    // Built directly instead of through NewDataNode, and it stores the byte 0x16
                    // rather than a copy of the source byte.
                    node = new FormulaNode(context);
                    node.anam(new byte[1]);
                    node.anap()[0] = 0x16;
                    node.anam(FormulaTokenKind.Operand);
                    offset++;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x17:
                {
                    // The 16-bit count after the token is doubled and 3 is added for the token
                    // byte and the count itself. For example, a count of 5 copies 5 * 2 + 3 = 13
                    // bytes.
                    int length = BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    node = NewDataNode(data, offset, length);
                    offset += length;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                }
                case 0x18:
                    // The second byte chooses a fixed size of 14 or 6 bytes. Any other value skips
                    // only the token byte and builds nothing.
                    if (data[offset + 1] == 0x19)
                    {
                        node = NewDataNode(data, offset, 14);
                        if (offset < data.Length)
                        {
                            stack.Add(node);
                            offset += 14;
                            break;
                        }
                        return node;
                    }
                    if (data[offset + 1] == 0x1D)
                    {
                        node = NewDataNode(data, offset, 6);
                        if (offset < data.Length)
                        {
                            stack.Add(node);
                            offset += 6;
                            break;
                        }
                        return node;
                    }
                    offset++;
                    break;
                case 0x19:
                    // Second bytes of 0x02 or less skip 4 bytes here without calling
                    // ParseAttribute.
                    if (data[offset + 1] > 0x02)
                    {
                        node = ParseAttribute(data, ref offset, stack, formula);
                        if (node == null)
                        {
                            // A null result means the attribute was consumed with no node to push;
                            // at the very end it returns null.
                            if (offset < data.Length)
                            {
                                break;
                            }
                            return node;
                        }
                        if (offset < data.Length)
                        {
                            // A node whose label equals FilePassRecord.b("", 15) is not pushed. If
                            // it is the final token, the current stack top is returned in its
                            // place.
                            if (node.anao() != FilePassRecord.b("", 15))
                            {
                                stack.Add(node);
                            }
                            break;
                        }
                        if (node.anao() == FilePassRecord.b("", 15))
                        {
                            return (FormulaNode)stack[stack.Count - 1];
                        }
                        return node;
                    }
                    offset += 4;
                    break;
                case 0x1C:
                case 0x1D:
                    node = NewDataNode(data, offset, 2);
                    offset += 2;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x1E:
                    node = NewDataNode(data, offset, 3);
                    offset += 3;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x20:
                case 0x40:
                case 0x60:
                    // All three variants are normalised to code 0x60. The token takes 15 bytes in
                    // the stream, while its values come from the array area through arrayOffset,
                    // which is passed by reference so that the next array token reads the
                    // following block.
                    node = NewOperatorNode(0x60);
                    ParseArrayConstant(node, data, offset, ref arrayOffset);
                    offset += 15;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x21:
                case 0x41:
                case 0x61:
                    // ParseFixedFunction has already pushed the function node, so it is not pushed
                    // again here. Its data becomes a 3-byte copy of the token with the first byte
                    // normalised to 0x21.
                    node = ParseFixedFunction(data, offset, stack, formula);
                    node.anam(new byte[3]);
                    Array.Copy(data, offset, node.anap(), 0, 3);
                    node.anap()[0] = 0x21;
                    offset += 3;
                    if (offset < data.Length)
                    {
                        break;
                    }
                    return node;
                case 0x22:
                case 0x42:
                case 0x62:
                    // Same as the fixed case, but with 4 bytes copied (token, argument count and
                    // 16-bit index) and the first byte normalised to 0x22.
                    node = ParseVariableFunction(data, offset, stack, formula);
                    node.anam(new byte[4]);
                    Array.Copy(data, offset, node.anap(), 0, 4);
                    node.anap()[0] = 0x22;
                    offset += 4;
                    if (offset < data.Length)
                    {
                        break;
                    }
                    return node;
                case 0x23:
                case 0x43:
                case 0x63:
                    // Five-byte operand; ParseVariableFunction looks for this layout (first byte
                    // 0x23 or 0x43) when it resolves names by index.
                    node = NewDataNode(data, offset, 5);
                    offset += 5;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x24: case 0x2C: case 0x44: case 0x4C: case 0x64: case 0x6C:
                case 0x39: case 0x59: case 0x79:
                    node = NewDataNode(data, offset, 7);
                    offset += 7;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x1F:
                case 0x3A: case 0x5A: case 0x7A:
                case 0x3C: case 0x5C: case 0x7C:
                    node = NewDataNode(data, offset, 9);
                    offset += 9;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x25: case 0x2D: case 0x45: case 0x4D: case 0x65: case 0x6D:
                    node = NewDataNode(data, offset, 13);
                    offset += 13;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                case 0x3B: case 0x5B: case 0x7B:
                case 0x3D: case 0x5D: case 0x7D:
                    node = NewDataNode(data, offset, 15);
                    offset += 15;
                    if (offset < data.Length)
                    {
                        stack.Add(node);
                        break;
                    }
                    return node;
                // These tokens are skipped by size and create no node, so nothing is pushed for
                // them.
                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                    offset += 7;
                    break;
                case 0x29: case 0x49: case 0x69:
                    offset += 3;
                    break;
                case 0x2A: case 0x4A: case 0x6A:
                    // Unlike the other data tokens, these two groups are pushed even when they are
                    // the final bytes, and the method then returns the same node at the end of the
                    // loop.
                    node = NewDataNode(data, offset, 7);
                    offset += 7;
                    stack.Add(node);
                    break;
                case 0x2B: case 0x4B: case 0x6B:
                    node = NewDataNode(data, offset, 13);
                    offset += 13;
                    stack.Add(node);
                    break;
                default:
                    // Any token byte not listed stops the parse with null and discards the partial
                    // stack.
                    return null;
            }
        }
        return node;
    }
    /// <summary>
    /// Operator nodes get the label FilePassRecord.b("", 15) and a one-byte copy of the code; their
    /// kind and children are set by the caller.
    /// </summary>
    private FormulaNode NewOperatorNode(byte code)
    {
        FormulaNode node = new FormulaNode(context);
        node.anan(FilePassRecord.b("", 15));
        node.anam(new byte[1]);
        node.anap()[0] = code;
        return node;
    }
    /// <summary>
    /// Copies exactly length bytes starting at the token byte. Array.Copy throws when the token
    /// runs past the end of data.
    /// </summary>
    private FormulaNode NewDataNode(byte[] data, int offset, int length)
    {
        FormulaNode node = new FormulaNode(context);
        node.anam(new byte[length]);
        Array.Copy(data, offset, node.anap(), 0, length);
        return node;
    }
    /// <summary>
    /// Reads the attribute type from the byte after the token. When it returns a node, that node
    /// has not been pushed, and ParseFormula decides whether to push it. offset is advanced by
    /// reference to just past the attribute.
    /// </summary>
    private FormulaNode ParseAttribute(byte[] data, ref int offset, ArrayList stack, Cell3 formula)
    {
        FormulaNode node = new FormulaNode(context);
        byte attribute = data[offset + 1];
        switch (attribute)
        {
            case 0x01:
                offset += 4;
                return null;
            case 0x02:
                if (stack != null && stack.Count != 0)
                {
                    offset += 4;
                }
                return null;
            case 0x04:
            {
                // The top stack entry is popped and becomes the first child; the parsed choices
                // follow it.
                FormulaNode selector = (FormulaNode)stack[stack.Count - 1];
                selector.anam(node);
                ArrayList children = new ArrayList();
                children.Add(selector);
                node.anam(children);
                stack.RemoveAt(stack.Count - 1);
                node.anam(FormulaTokenKind.Function);
                node.anan(FilePassRecord.b("", 14));
                // The 16-bit count at offset + 2 is followed by count 16-bit offsets, each
                // relative to offset + 4. Each choice's bytes run from its entry up to 4 bytes
                // before the next entry.
                int count = BitConverter.ToUInt16(data, offset + 2);
                int[] jumpTable = new int[count + 1];
                for (int i = 0; i < count; i++)
                {
                    jumpTable[i] = BitConverter.ToUInt16(data, offset + 4 + 2 * i);
                }
                for (int i = 0; i < count - 1; i++)
                {
                    int start = jumpTable[i];
                    // Example: entries 8, 20 and 35 give a first choice of 20 - 8 - 4 = 8 bytes at
                    // offset + 12 and a second of 11 bytes at offset + 24. Only count - 1 choices
                    // are parsed.
                    int length = jumpTable[i + 1] - start - 4;
                    // The computation uses long so that a large start plus length cannot overflow
                    // int before it is compared with the buffer length.
                    if (length < 0 || (long)offset + 4 + start + length > data.Length)
                    {
                        throw new ArgumentOutOfRangeException("data");
                    }
                    byte[] subData = new byte[length];
                    Array.Copy(data, offset + 4 + start, subData, 0, length);
                    // Each choice is parsed as a standalone token buffer; this nested call also
                    // clears externalFunctionKnown.
                    FormulaNode choice = ParseFormula(formula, subData, 0);
                    node.anan().Add(choice);
                    choice.anam(node);
                }
                // The 16-bit value stored after the table, plus 8, sets how far the cursor moves
                // past the whole construct.
                int skip = BitConverter.ToUInt16(data, offset + 4 + 2 * count);
                offset += skip + 8;
                return node;
            }
            case 0x10:
            {
                // This type wraps the top stack entry as the single child of a function node and
                // pops it. It returns null when there is nothing to wrap.
                if (stack == null || stack.Count == 0)
                {
                    return null;
                }
                FormulaNode operand = (FormulaNode)stack[stack.Count - 1];
                operand.anam(node);
                ArrayList operands = new ArrayList();
                operands.Add(operand);
                node.anam(operands);
                stack.RemoveAt(stack.Count - 1);
                node.anam(FormulaTokenKind.Function);
                node.anan(FilePassRecord.b("", 14));
                offset += 4;
                return node;
            }
            case 0x40:
                // This node has a label and no children, and it leaves the stack unchanged.
                node.anan(FilePassRecord.b("", 14));
                offset += 4;
                return node;
            default:
                offset += 4;
                return null;
        }
    }
    /// <summary>
    /// Removes argumentCount entries but keeps only the top argumentCount - 1 as children; the
    /// deepest one, which is the name token when called from ParseVariableFunction, is dropped.
    /// Example: stack [X, N, a, b] with a count of 3 becomes [X, node] with children a and b.
    /// </summary>
    private FormulaNode CreateNamedFunctionNode(string name, int argumentCount, ArrayList stack, Cell3 formula)
    {
        FormulaNode node = new FormulaNode(context);
        node.anam(FormulaTokenKind.Function);
        node.anan(name);
        ArrayList arguments = new ArrayList();
        for (int i = argumentCount - 1; i > 0; i--)
        {
            FormulaNode argument = (FormulaNode)stack[stack.Count - i];
            argument.anam(node);
            arguments.Add(argument);
        }
        node.anam(arguments);
        for (int i = 0; i < argumentCount; i++)
        {
            stack.RemoveAt(stack.Count - 1);
        }
        stack.Add(node);
        return node;
    }
    /// <summary>
    /// Pops argumentCount entries and keeps them as children in their original order. Example:
    /// stack [A, B, C] with a count of 2 reads B and then C, then becomes [A, node]. A count of
    /// zero pushes a node with no children.
    /// </summary>
    private FormulaNode CreateFunctionNode(string name, int argumentCount, ArrayList stack, Cell3 formula)
    {
        FormulaNode node = new FormulaNode(context);
        node.anam(FormulaTokenKind.Function);
        node.anan(name);
        ArrayList arguments = new ArrayList();
        for (int i = argumentCount; i > 0; i--)
        {
            FormulaNode argument = (FormulaNode)stack[stack.Count - i];
            argument.anam(node);
            arguments.Add(argument);
        }
        node.anam(arguments);
        for (int i = 0; i < argumentCount; i++)
        {
            stack.RemoveAt(stack.Count - 1);
        }
        stack.Add(node);
        return node;
    }
    private FormulaNode ParseFixedFunction(byte[] data, int offset, ArrayList stack, Cell3 formula)
    {
        // The 16-bit function index follows the token byte. Listed indices use fixed argument
        // counts from 0 to 4 and share the name FilePassRecord.b("", 16). All other indices take
        // their name and argument count from the RecordDescriptor lookup.
        ushort index = BitConverter.ToUInt16(data, offset + 1);
        int argumentCount;
        switch (index)
        {
            case 10: case 19: case 63: case 74: case 221:
                argumentCount = 0;
                break;
            case 2: case 3: case 15: case 16: case 17: case 18: case 20: case 21:
            case 22: case 23: case 24: case 25: case 26: case 32: case 33: case 38:
            case 67: case 68: case 69: case 71: case 72: case 73: case 76: case 77:
            case 83: case 86: case 98: case 99: case 105: case 111: case 113: case 118:
            case 126: case 127: case 128: case 129: case 140: case 141:
            case 229: case 230: case 231: case 232: case 233: case 234:
            case 279: case 294: case 296: case 342: case 343: case 347:
                argumentCount = 1;
                break;
            case 27: case 30: case 39: case 48: case 97: case 117: case 212: case 213:
            case 252: case 274: case 275: case 285: case 288: case 307: case 312: case 313:
            case 325: case 326: case 328: case 332: case 337: case 346:
                argumentCount = 2;
                break;
            case 31: case 65: case 66: case 142: case 280: case 281: case 282:
            case 287: case 295: case 300: case 301: case 309: case 351:
                argumentCount = 3;
                break;
            case 119: case 143: case 273: case 286: case 293:
                argumentCount = 4;
                break;
            default:
                RecordDescriptor descriptor = RecordDescriptor.aacg((int)index);
                if (descriptor == null)
                {
                    // Any index that is neither listed nor known to RecordDescriptor stops the
                    // parse with an UnknownFunction error that includes the index.
                    throw new FormulaException(ErrorCode.UnknownFunction, FilePassRecord.b("", 16) + index.ToString());
                }
                return CreateFunctionNode(descriptor.aabl, (int)descriptor.aabn, stack, formula);
        }
        return CreateFunctionNode(FilePassRecord.b("", 16), argumentCount, stack, formula);
    }
    private FormulaNode ParseVariableFunction(byte[] data, int offset, ArrayList stack, Cell3 formula)
    {
        // The argument count comes from the token itself (byte 1) rather than from a descriptor.
        // If the stack holds fewer entries than the count, the method returns null before any
        // entry is touched.
        byte argumentCount = data[offset + 1];
        if (argumentCount != 0 && (stack == null || stack.Count < argumentCount))
        {
            return null;
        }
        ushort index = BitConverter.ToUInt16(data, offset + 2);
        switch (index)
        {
            case 0: case 1: case 4: case 5: case 6: case 7: case 8: case 9:
            case 11: case 12: case 13: case 14: case 28: case 29: case 36: case 37:
            case 49: case 50: case 51: case 52: case 56: case 57: case 58: case 59:
            case 60: case 62: case 64: case 70: case 78: case 82: case 100: case 101:
            case 102: case 115: case 116: case 120: case 124: case 125: case 144: case 148:
            case 167: case 168: case 169: case 183: case 193: case 197: case 204: case 216:
            case 219: case 220: case 227: case 228: case 270: case 272: case 319: case 336:
            case 344: case 345: case 359: case 361: case 362: case 363: case 364:
                // Listed indices are named with FilePassRecord.b("", 15) instead of a descriptor
                // name.
                return CreateFunctionNode(FilePassRecord.b("", 15), argumentCount, stack, formula);
            case 255:
            {
                // For index 255, the first (deepest) argument is the token that names the
                // function.
                FormulaNode nameNode = (FormulaNode)stack[stack.Count - argumentCount];
                byte[] nameData = nameNode.anap();
                if (nameData[0] == 0x23 || nameData[0] == 0x43)
                {
                    // The name token is removed here, which is why one fewer argument is passed
                    // on.
                    stack.RemoveAt(stack.Count - argumentCount);
                    // The stored index is one-based. Example: a stored 3 reads entry 2 from
                    // context.hrt().
                    int nameIndex = BitConverter.ToUInt16(nameData, 1) - 1;
                    CellFormatter externalName = context.hrt().ayjg(nameIndex);
                    if (!externalFunctionKnown)
                    {
                        externalFunctionKnown = RecordDescriptor.aacg(externalName.apbw());
                    }
                    return CreateFunctionNode(externalName.apbw(), argumentCount - 1, stack, formula);
                }
                // Any other name token holds a 16-bit book index at byte 1 and a one-based item
                // index at byte 3. The book index is first mapped through context.hss().ailt.
                int bookIndex = BitConverter.ToUInt16(nameData, 1);
                int itemIndex = BitConverter.ToUInt16(nameData, 3);
                int sheetIndex = context.hss().ailt(bookIndex);
                ObjectList books = context.htm();
                if (books == null || books.Count == 0)
                {
                    // The method returns null when the context has no books to look the name up
                    // in.
                    return null;
                }
                CellBlock book = books.abod(sheetIndex);
                CellStyle item = (CellStyle)book.axvh()[itemIndex - 1];
                // The name is upper-cased, and the full argument count is passed so that
                // CreateNamedFunctionNode removes the name token along with the arguments.
                return CreateNamedFunctionNode(item.aadx().ToUpper(), argumentCount, stack, formula);
            }
        }
        // Indices not listed fall back to the descriptor for the name, but keep the token's own
        // argument count.
        RecordDescriptor descriptor = RecordDescriptor.aacg((int)index);
        if (descriptor == null)
        {
            throw new FormulaException(ErrorCode.UnknownFunction, FilePassRecord.b("", 15) + index.ToString());
        }
        return CreateFunctionNode(descriptor.aabl, argumentCount, stack, formula);
    }
    private void AttachFunctionOperands(FormulaNode node, ArrayList stack)
    {
        node.anam(FormulaTokenKind.Function);
        FormulaNode operand = (FormulaNode)stack[stack.Count - 2];
        operand.anam(node);
        operand = (FormulaNode)stack[stack.Count - 1];
        operand.anam(node);
        ArrayList operands = new ArrayList();
        operands.Add(stack[stack.Count - 2]);
        operands.Add(stack[stack.Count - 1]);
        stack.RemoveAt(stack.Count - 1);
        stack.RemoveAt(stack.Count - 1);
        node.anam(operands);
    }
    /// <summary>
    /// Pops two entries and keeps them in stack order, so [.., L, R] becomes children L and R. With
    /// fewer than two entries, the ArrayList indexer throws ArgumentOutOfRangeException.
    /// </summary>
    private void AttachBinaryOperands(FormulaNode node, ArrayList stack)
    {
        node.anam(FormulaTokenKind.Operator);
        ArrayList operands = new ArrayList();
        FormulaNode operand = (FormulaNode)stack[stack.Count - 2];
        operand.anam(node);
        operands.Add(operand);
        operand = (FormulaNode)stack[stack.Count - 1];
        operand.anam(node);
        operands.Add(operand);
        stack.RemoveAt(stack.Count - 1);
        stack.RemoveAt(stack.Count - 1);
        node.anam(operands);
    }
    /// <summary>
    /// Reads one block from the array area: a 4-byte column count, a 4-byte row count, then rows *
    /// columns values, each with a leading type byte. The values become a jagged array, rows first,
    /// and are stored as the node's only child.
    /// </summary>
    private void ParseArrayConstant(FormulaNode node, byte[] data, int offset, ref int arrayOffset)
    {
        int columns = BitConverter.ToInt32(data, arrayOffset);
        int rows = BitConverter.ToInt32(data, arrayOffset + 4);
        long available = (long)data.Length - arrayOffset - 8;
        // Each value takes at least 2 bytes, so a block that claims more values than the remaining
        // bytes can hold is rejected early. Example: 3 columns by 2 rows needs at least 12 bytes
        // after the header. The check uses long arithmetic so the product cannot overflow.
        if (columns < 0 || rows < 0 || rows > available || (long)rows * columns * 2 > available)
        {
            throw new ArgumentOutOfRangeException("data");
        }
        node.anam(new ArrayList());
        object[][] values = new object[rows][];
        node.anan().Add(values);
        arrayOffset += 8;
        for (int row = 0; row < rows; row++)
        {
            values[row] = new object[columns];
            for (int column = 0; column < columns; column++)
            {
                switch (data[arrayOffset])
                {
                    // A type byte followed by an 8-byte double, 9 bytes in all.
                    case 0:
                        arrayOffset += 1;
                        values[row][column] = BitConverter.ToDouble(data, arrayOffset);
                        arrayOffset += 8;
                        break;
                    case 1:
                    {
                        arrayOffset += 1;
                        // The 16-bit length counts two-byte units. Example: a length of 3 reads 6
                        // bytes of UTF-16 text, so 1 + 2 + 6 = 9 bytes are consumed.
                        int length = BitConverter.ToUInt16(data, arrayOffset);
                        if (length == 0)
                        {
                            values[row][column] = "";
                            arrayOffset += 2;
                        }
                        else
                        {
                            string text = Encoding.Unicode.GetString(data, arrayOffset + 2, length * 2);
                            arrayOffset += 2 + length * 2;
                            values[row][column] = text;
                        }
                        break;
                    }
                    case 2:
                        // Only the byte value 1 becomes true; any other value becomes false.
                        values[row][column] = data[arrayOffset + 1] == 1;
                        arrayOffset += 2;
                        break;
                    case 4:
                        // The byte after the type byte is mapped through RecordCodeMapper, and the
                        // entry takes 5 bytes in all.
                        values[row][column] = RecordCodeMapper.ParseByteKind(data[arrayOffset + 1]);
                        arrayOffset += 5;
                        break;
                    default:
                        // Other type bytes skip 9 bytes and leave the slot null.
                        arrayOffset += 9;
                        break;
                }
            }
        }
    }
    #endregion
}
#pragma warning restore 1591
