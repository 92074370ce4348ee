/*
 * Rebuilds an expression tree from a cell's token-encoded formula bytes, which are read in postfix
 * order with an ArrayList as the operand stack. ParseRecord walks the tokens, copying leaf tokens
 * into FormulaNode objects and pushing them. Operator, function and attribute tokens pop their
 * operands from the top of the stack, link them as children with parent pointers, and push the
 * combined node back. Function arity comes from the FixedArgumentCounts table, from the token
 * itself or from FormulaToken4, and named functions resolve through the sheet context. Offset
 * tables and references to another cell's formula re-enter ParseRecord, array constants are read
 * from a trailing region by ReadArray, and the node held when the data runs out is the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordTreeParser
{
    /// <summary>
    /// Maps a function id to the argument count used by CreateFixedFunctionNode; an id found here
    /// takes this count and one shared name string instead of a FormulaToken4 lookup, so id 27 pops
    /// two operands.
    /// </summary>
    private static readonly Dictionary<int, int> FixedArgumentCounts = new Dictionary<int, int>
    {
        { 2, 1 }, { 3, 1 }, { 10, 0 }, { 15, 1 }, { 16, 1 }, { 17, 1 }, { 18, 1 }, { 19, 0 },
        { 20, 1 }, { 21, 1 }, { 22, 1 }, { 23, 1 }, { 24, 1 }, { 25, 1 }, { 26, 1 }, { 27, 2 },
        { 30, 2 }, { 31, 3 }, { 32, 1 }, { 33, 1 }, { 38, 1 }, { 39, 2 }, { 48, 2 },
        { 63, 0 }, { 65, 3 }, { 66, 3 }, { 67, 1 }, { 68, 1 }, { 69, 1 }, { 71, 1 }, { 72, 1 },
        { 73, 1 }, { 74, 0 }, { 76, 1 }, { 77, 1 }, { 83, 1 }, { 86, 1 }, { 97, 2 }, { 98, 1 },
        { 99, 1 }, { 105, 1 }, { 111, 1 }, { 113, 1 }, { 117, 2 }, { 118, 1 }, { 119, 4 },
        { 126, 1 }, { 127, 1 }, { 128, 1 }, { 129, 1 }, { 140, 1 }, { 141, 1 }, { 142, 3 },
        { 143, 4 }, { 212, 2 }, { 213, 2 }, { 221, 0 }, { 229, 1 }, { 230, 1 }, { 231, 1 },
        { 232, 1 }, { 233, 1 }, { 234, 1 }, { 252, 2 }, { 273, 4 }, { 274, 2 }, { 275, 2 },
        { 279, 1 }, { 280, 3 }, { 281, 3 }, { 282, 3 }, { 285, 2 }, { 286, 4 }, { 287, 3 },
        { 288, 2 }, { 293, 4 }, { 294, 1 }, { 295, 3 }, { 296, 1 }, { 300, 3 }, { 301, 3 },
        { 307, 2 }, { 309, 3 }, { 312, 2 }, { 313, 2 }, { 325, 2 }, { 326, 2 }, { 328, 2 },
        { 332, 2 }, { 337, 2 }, { 342, 1 }, { 343, 1 }, { 346, 2 }, { 347, 1 }, { 351, 3 }
    };

    /// <summary>
    /// Ids of variable-argument functions that CreateVariableFunctionNode names with one shared
    /// string rather than looking them up; it is searched linearly with Array.IndexOf.
    /// </summary>
    private static readonly int[] VariableFunctionIds = new int[]
    {
        0, 1, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14, 28, 29, 36, 37, 49, 50, 51, 52, 56, 57, 58, 59,
        60, 62, 64, 70, 78, 82, 100, 101, 102, 115, 116, 120, 124, 125, 144, 148, 167, 168, 169,
        183, 193, 197, 204, 216, 219, 220, 227, 228, 270, 272, 319, 336, 344, 345, 359, 361, 362,
        363, 364
    };

    /// <summary>
    /// Supplies the context for every FormulaNode built here and the name tables used when
    /// resolving function id 255.
    /// </summary>
    private SheetContext3 sheetContext;
    /// <summary>
    /// Reset to false at the start of every ParseRecord call, including nested calls for
    /// offset-table branches and other cells' formulas, and latched true when FormulaToken4.akor
    /// returns true for a resolved formula name.
    /// </summary>
    internal bool isEncrypted;

    internal RecordTreeParser(SheetContext3 context)
    {
        sheetContext = context;
    }

    /// <summary>
    /// Parses tokens from offset up to the end bound and returns the last node built, which for a
    /// complete postfix stream is the root with all operands attached. Null data or an offset of -1
    /// selects the length-prefixed layout; otherwise the buffer from offset to its end is read as
    /// bare tokens.
    /// </summary>
    internal FormulaNode ParseRecord(CellValue8 cell, byte[] data, int offset)
    {
        ArrayList stack;
        FormulaNode node;
        int end;
        int extraOffset;

        isEncrypted = false;
        // Length-prefixed layout: an int32 token length at byte 0, tokens from byte 4, and the
        // array-constant region four bytes after the tokens. A length of 10 gives tokens at 4..13,
        // end 14 and array data from 18.
        if (data == null || offset == -1)
        {
            // With data supplied and offset -1, as the other-cell reference passes it, that buffer
            // is read in this layout; with null data the cell's own raw bytes are used.
            if (data == null)
                data = cell.GetRawBytes();
            int length = BitConverter.ToInt32(data, 0);
            offset = 4;
            end = offset + length;
            extraOffset = end + 4;
        }
        else
        {
            // Bare buffers have no trailing region, so extraOffset starts at the buffer end.
            end = data.Length;
            extraOffset = data.Length;
        }

        // Leaf tokens are pushed, and each operator or function pops its operands and pushes
        // itself, so the top always holds the most recent complete subexpression.
        stack = new ArrayList();
        node = null;
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Reference to another cell: row as int32 at offset+1 and column at offset+5. When
                // it names a different cell, that cell's formula bytes are parsed instead, so the
                // result is that cell's whole tree and the rest of this buffer is not read.
                case 1:
                {
                    int row = BitConverter.ToInt32(data, offset + 1);
                    int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 5);
                    CellValue8 owner = cell;
                    if (cell.uac() != row || cell.Column() != column)
                        owner = cell.Sheet().agqe(row, column, false);
                    // A referenced cell without formula data ends the parse with null.
                    if (owner.ucb() == null)
                        return null;
                    return ParseRecord(cell, owner.ucb().aeej(), -1);
                }
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    // Binary operators: AttachOperands pops the top two entries as left and right
                    // children, so at least two must be on the stack.
                    node = CreateTaggedNode(token);
                    if (token == 9)
                        node.ras(NodeKind.Operator);
                    AttachOperands(node, stack);
                    offset++;
                    // Codes 3 to 5 with entries still beneath are pushed straight away and skip
                    // the end-of-data check below; other operators fall through to it.
                    if (token <= 5 && stack.Count != 0)
                    {
                        stack.Add(node);
                        continue;
                    }
                    break;
                // Code 18 is skipped without a node and leaves the stack unchanged; the previous
                // node is returned if the data ends here.
                case 18:
                    offset++;
                    if (offset < data.Length)
                        continue;
                    return node;
                case 19:
                case 20:
                case 21:
                {
                    // Unary operators wrap the top entry: it becomes the only child and the new
                    // node replaces it in place, so stack depth is unchanged. An empty stack gives
                    // null.
                    if (stack.Count < 1)
                        return null;
                    node = CreateTaggedNode(token);
                    node.ras(NodeKind.Operator);
                    FormulaNode operand = (FormulaNode)stack[stack.Count - 1];
                    operand.ras(node);
                    node.ras(new ArrayList());
                    node.rat().Add(operand);
                    stack[stack.Count - 1] = node;
                    offset++;
                    if (offset < data.Length)
                        continue;
                    return node;
                }
                case 22:
                    // Code 22 becomes a one-byte operand with no payload.
                    node = new FormulaNode(sheetContext);
                    node.ras(new byte[1]);
                    node.rav()[0] = 22;
                    node.ras(NodeKind.Operand);
                    offset++;
                    break;
                case 23:
                {
                    // A uint16 character count follows the code, with two bytes per character plus
                    // three header bytes; a count of 5 gives a 13-byte token.
                    int size = BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    node = CopyToken(data, offset, size);
                    offset += size;
                    break;
                }
                case 24:
                    // The byte after code 24 picks the form: 25 takes 14 bytes and 29 takes 6,
                    // both pushed as operands; any other value skips only the code byte, so the
                    // next byte is read as a token of its own.
                    if (data[offset + 1] == 25)
                    {
                        node = CopyToken(data, offset, 14);
                        if (offset < data.Length)
                        {
                            stack.Add(node);
                            offset += 14;
                            continue;
                        }
                        return node;
                    }
                    if (data[offset + 1] == 29)
                    {
                        node = CopyToken(data, offset, 6);
                        if (offset < data.Length)
                        {
                            stack.Add(node);
                            offset += 6;
                            continue;
                        }
                        return node;
                    }
                    offset++;
                    continue;
                case 25:
                    // Attribute tokens whose second byte is 0 to 2 are four bytes long and are
                    // skipped. The rest go to ParseAttribute, which advances offset itself and
                    // returns null for forms it consumes without a node.
                    if (data[offset + 1] <= 2)
                    {
                        offset += 4;
                        continue;
                    }
                    node = ParseAttribute(data, ref offset, stack, cell);
                    if (node == null)
                    {
                        if (offset < data.Length)
                            continue;
                        return null;
                    }
                    // A node whose rau() differs from the tag string CreateTaggedNode uses is
                    // pushed; a matching one is not, and if the data ends there the stack top is
                    // returned instead.
                    if (offset < data.Length)
                    {
                        if (node.rau() != RecordTableEnumerator.b("", 3))
                            stack.Add(node);
                        continue;
                    }
                    if (node.rau() != RecordTableEnumerator.b("", 3))
                        return node;
                    return (FormulaNode)stack[stack.Count - 1];
                // Fixed-width tokens are copied whole and pushed by the common code after the
                // switch; codes 32 apart in each group are handled alike.
                case 28:
                case 29:
                    node = CopyToken(data, offset, 2);
                    offset += 2;
                    break;
                case 30:
                    node = CopyToken(data, offset, 3);
                    offset += 3;
                    break;
                case 31:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    node = CopyToken(data, offset, 9);
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    // The array token occupies 15 bytes in the stream, but its values come from
                    // the trailing region at extraOffset. ReadArray advances that position, so
                    // several arrays are read in the order their tokens appear.
                    node = CreateTaggedNode(96);
                    ReadArray(node, data, offset, ref extraOffset);
                    offset += 15;
                    break;
                case 33:
                case 65:
                case 97:
                    // CreateFixedFunctionNode pops the arguments and already pushes the result, so
                    // this case continues rather than breaking, which would push it twice. The
                    // stored bytes get first byte 33, so the three codes are kept as one.
                    node = CreateFixedFunctionNode(data, offset, stack, cell);
                    node.ras(new byte[3]);
                    Array.Copy(data, offset, node.rav(), 0, 3);
                    node.rav()[0] = 33;
                    offset += 3;
                    if (offset < data.Length)
                        continue;
                    return node;
                case 34:
                case 66:
                case 98:
                    // The argument count comes from the token; as with fixed functions the builder
                    // pushes the node, and the four stored bytes are normalised to code 34.
                    node = CreateVariableFunctionNode(data, offset, stack, cell);
                    node.ras(new byte[4]);
                    Array.Copy(data, offset, node.rav(), 0, 4);
                    node.rav()[0] = 34;
                    offset += 4;
                    if (offset < data.Length)
                        continue;
                    return node;
                case 35:
                case 67:
                case 99:
                    node = CopyToken(data, offset, 5);
                    offset += 5;
                    break;
                case 36:
                case 44:
                case 68:
                case 76:
                case 100:
                case 108:
                case 57:
                case 89:
                case 121:
                    node = CopyToken(data, offset, 7);
                    offset += 7;
                    break;
                case 37:
                case 45:
                case 69:
                case 77:
                case 101:
                case 109:
                    node = CopyToken(data, offset, 13);
                    offset += 13;
                    break;
                case 38:
                case 70:
                case 102:
                case 39:
                case 71:
                case 103:
                case 40:
                case 72:
                case 104:
                    // These groups are consumed without a node: seven bytes for codes 38 to 40 and
                    // their variants, three bytes for 41 and its variants.
                    offset += 7;
                    continue;
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    continue;
                case 42:
                case 74:
                case 106:
                    node = CopyToken(data, offset, 7);
                    offset += 7;
                    // Pushed immediately, skipping the end-of-data check; if the data ends here
                    // the loop exits and the node is still returned below.
                    stack.Add(node);
                    continue;
                case 43:
                case 75:
                case 107:
                    node = CopyToken(data, offset, 13);
                    offset += 13;
                    stack.Add(node);
                    continue;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    node = CopyToken(data, offset, 15);
                    offset += 15;
                    break;
                default:
                    // Any token code not listed aborts the parse with null.
                    return null;
            }

            // Common tail for cases that break: a token ending the data is returned without being
            // pushed; otherwise it becomes an operand for what follows.
            if (offset >= data.Length)
                return node;
            stack.Add(node);
        }

        // Reached when offset passes end, which in the length-prefixed layout comes before
        // data.Length because the array region follows the tokens.
        return node;
    }

    /// <summary>
    /// Operators and array constants carry the shared tag name and a single byte holding the token
    /// code.
    /// </summary>
    private FormulaNode CreateTaggedNode(byte token)
    {
        FormulaNode node = new FormulaNode(sheetContext);
        node.rat(RecordTableEnumerator.b("", 3));
        node.ras(new byte[1]);
        node.rav()[0] = token;
        return node;
    }

    /// <summary>
    /// Leaf nodes keep size raw bytes from offset, code included; no kind or name is set here.
    /// </summary>
    private FormulaNode CopyToken(byte[] data, int offset, int size)
    {
        FormulaNode node = new FormulaNode(sheetContext);
        node.ras(new byte[size]);
        Array.Copy(data, offset, node.rav(), 0, size);
        return node;
    }

    /// <summary>
    /// Handles attribute forms by their second byte and advances offset past the bytes consumed;
    /// null means the form produced no node, which ParseRecord treats as a skip.
    /// </summary>
    private FormulaNode ParseAttribute(byte[] data, ref int offset, ArrayList stack, CellValue8 cell)
    {
        FormulaNode node = new FormulaNode(sheetContext);
        byte kind = data[offset + 1];
        switch (kind)
        {
            case 2:
                if (stack == null || stack.Count == 0)
                    return null;
                offset += 4;
                return null;
            case 4:
            {
                // The top operand becomes the first child, then count uint16 offsets follow the
                // four-byte header. Each gap between consecutive offsets, less four bytes, is cut
                // out and parsed alone as a further child. With count 3 and offsets 8, 20, 32, two
                // 8-byte branches are read from offset+12 and offset+24.
                WrapLastOperand(node, stack);
                int count = BitConverter.ToUInt16(data, offset + 2);
                // The extra slot stays zero because only count - 1 gaps are measured.
                int[] jumps = new int[count + 1];
                for (int i = 0; i < count; i++)
                    jumps[i] = BitConverter.ToUInt16(data, offset + 4 + 2 * i);
                for (int i = 0; i < count - 1; i++)
                {
                    int length = jumps[i + 1] - jumps[i] - 4;
                    // A negative gap or a branch running past the buffer throws before copying.
                    if (length < 0 || (long)offset + 4 + jumps[i] + length > data.Length)
                        throw new ArgumentOutOfRangeException("data");
                    byte[] part = new byte[length];
                    Array.Copy(data, offset + 4 + jumps[i], part, 0, length);
                    FormulaNode branch = ParseRecord(cell, part, 0);
                    node.rat().Add(branch);
                    branch.ras(node);
                }
                // The uint16 after the table, plus eight, is how far offset moves past this token.
                int skip = BitConverter.ToUInt16(data, offset + 4 + 2 * count);
                offset += skip + 8;
                return node;
            }
            case 16:
                // Form 16 wraps the top operand as a one-child function node; it needs a non-empty
                // stack and takes four bytes.
                if (stack == null || stack.Count == 0)
                    return null;
                WrapLastOperand(node, stack);
                offset += 4;
                return node;
            case 64:
                // Form 64 yields a childless node named with the same string WrapLastOperand uses.
                node.rat(RecordTableEnumerator.b("", 11));
                offset += 4;
                return node;
            default:
                // Every other form is four bytes long and produces nothing.
                offset += 4;
                return null;
        }
    }

    /// <summary>
    /// Pops the top operand, makes it the only child of node with its parent set, and marks node as
    /// a function; the stack must hold at least one entry.
    /// </summary>
    private void WrapLastOperand(FormulaNode node, ArrayList stack)
    {
        FormulaNode operand = (FormulaNode)stack[stack.Count - 1];
        operand.ras(node);
        ArrayList children = new ArrayList();
        children.Add(operand);
        node.ras(children);
        stack.RemoveAt(stack.Count - 1);
        node.ras(NodeKind.Function);
        node.rat(RecordTableEnumerator.b("", 11));
    }

    /// <summary>
    /// The name token sits beneath the arguments: the top argumentCount - 1 entries become children
    /// in stack order, then all argumentCount entries are popped, name token included. With stack
    /// [n, a, b] and count 3 the children are [a, b] and the stack ends as [function].
    /// </summary>
    private FormulaNode CreateUserFunctionNode(string name, int argumentCount, ArrayList stack, CellValue8 cell)
    {
        FormulaNode function = new FormulaNode(sheetContext);
        function.ras(NodeKind.Function);
        function.rat(name);
        ArrayList list = new ArrayList();
        int remaining = argumentCount - 1;
        while (remaining > 0)
        {
            FormulaNode argument = (FormulaNode)stack[stack.Count - remaining];
            argument.ras(function);
            list.Add(argument);
            remaining--;
        }
        function.ras(list);
        for (int i = 0; i < argumentCount; i++)
            stack.RemoveAt(stack.Count - 1);
        stack.Add(function);
        return function;
    }

    /// <summary>
    /// Takes the top argumentCount entries as children, deepest first, sets each parent, pops them
    /// and pushes the function. With stack [a, b, c] and count 2 the children are [b, c] and the
    /// stack becomes [a, function]; a count of zero pushes a childless node.
    /// </summary>
    private FormulaNode CreateFunctionNode(string name, int argumentCount, ArrayList stack, CellValue8 cell)
    {
        FormulaNode function = new FormulaNode(sheetContext);
        function.ras(NodeKind.Function);
        function.rat(name);
        ArrayList list = new ArrayList();
        int remaining = argumentCount;
        while (remaining > 0)
        {
            FormulaNode argument = (FormulaNode)stack[stack.Count - remaining];
            argument.ras(function);
            list.Add(argument);
            remaining--;
        }
        function.ras(list);
        for (int i = 0; i < argumentCount; i++)
            stack.RemoveAt(stack.Count - 1);
        stack.Add(function);
        return function;
    }

    private FormulaNode CreateFixedFunctionNode(byte[] data, int offset, ArrayList stack, CellValue8 cell)
    {
        // The function id is the uint16 after the code. Table ids all get the same name string, so
        // only their counts differ; other ids take name and count from FormulaToken4, and an id
        // known to neither throws a RecordException carrying the id.
        ushort functionId = BitConverter.ToUInt16(data, offset + 1);
        int argumentCount;
        if (FixedArgumentCounts.TryGetValue(functionId, out argumentCount))
            return CreateFunctionNode(RecordTableEnumerator.b("", 14), argumentCount, stack, cell);

        FormulaToken4 token = FormulaToken4.akor((int)functionId);
        if (token == null)
            throw new RecordException(ErrorCode.UnknownOperand, RecordTableEnumerator.b("", 14) + functionId.ToString());
        return CreateFunctionNode(token.aknw, (int)token.akny, stack, cell);
    }

    private FormulaNode CreateVariableFunctionNode(byte[] data, int offset, ArrayList stack, CellValue8 cell)
    {
        // The count byte covers every argument to pop; too few stack entries returns null.
        byte argumentCount = data[offset + 1];
        if (argumentCount != 0 && (stack == null || stack.Count < argumentCount))
            return null;

        ushort functionId = BitConverter.ToUInt16(data, offset + 2);
        // Id 255 calls a named function whose name token is the deepest of the arguments.
        if (functionId == 255)
        {
            FormulaNode nameNode = (FormulaNode)stack[stack.Count - argumentCount];
            byte[] nameData = nameNode.rav();
            // For name tokens coded 35 or 67, the token is removed, bytes 1-2 give a one-based
            // index into the context's formula list, and the other argumentCount - 1 entries
            // become arguments of a function named by that formula.
            if (nameData[0] == 35 || nameData[0] == 67)
            {
                stack.RemoveAt(stack.Count - argumentCount);
                int formulaIndex = BitConverter.ToUInt16(nameData, 1) - 1;
                Formula3 formula = sheetContext.tbx().qpo(formulaIndex);
                if (!isEncrypted)
                    isEncrypted = FormulaToken4.akor(formula.aaeo());
                return CreateFunctionNode(formula.aaeo(), argumentCount - 1, stack, cell);
            }

            // Otherwise bytes 1-2 select a reference, mapped through the context to a book index,
            // and bytes 3-4 give a one-based position in that book's defined names. The name is
            // upper-cased, and no defined names at all returns null.
            ushort referenceIndex = BitConverter.ToUInt16(nameData, 1);
            int nameIndex = BitConverter.ToUInt16(nameData, 3);
            int bookIndex = sheetContext.tcx().mef((int)referenceIndex);
            DefinedNameCollection names = sheetContext.tdq();
            if (names == null || names.Count == 0)
                return null;
            PathValue entries = names.Item(bookIndex);
            DefinedName definedName = (DefinedName)entries.Entries()[nameIndex - 1];
            return CreateUserFunctionNode(definedName.axuc().ToUpper(), argumentCount, stack, cell);
        }

        // Listed ids share one name string; other ids are named by FormulaToken4, and unknown ids
        // throw with the id in the message.
        if (Array.IndexOf(VariableFunctionIds, (int)functionId) >= 0)
            return CreateFunctionNode(RecordTableEnumerator.b("", 12), argumentCount, stack, cell);

        FormulaToken4 token = FormulaToken4.akor((int)functionId);
        if (token == null)
            throw new RecordException(ErrorCode.UnknownOperand, RecordTableEnumerator.b("", 12) + functionId.ToString());
        return CreateFunctionNode(token.aknw, argumentCount, stack, cell);
    }

    /// <summary>
    /// The second entry from the top becomes the left child and the top the right; with stack [x,
    /// y] the children are [x, y] and both are popped, and the caller pushes or returns node.
    /// </summary>
    private void AttachOperands(FormulaNode node, ArrayList stack)
    {
        node.ras(NodeKind.Operator);
        FormulaNode operand;
        ArrayList children = new ArrayList();
        operand = (FormulaNode)stack[stack.Count - 2];
        operand.ras(node);
        children.Add(operand);
        operand = (FormulaNode)stack[stack.Count - 1];
        operand.ras(node);
        children.Add(operand);
        stack.RemoveAt(stack.Count - 1);
        stack.RemoveAt(stack.Count - 1);
        node.ras(children);
    }

    /// <summary>
    /// Reads columns then rows as int32 at position and stores a rows-by-columns jagged array as
    /// node's only child. Position is passed by ref and left after the last value, so the next
    /// array token continues from there.
    /// </summary>
    private void ReadArray(FormulaNode node, byte[] data, int offset, ref int position)
    {
        int columns = BitConverter.ToInt32(data, position);
        int rows = BitConverter.ToInt32(data, position + 4);
        long available = data.Length - (long)position - 8;
        // Each value takes at least two bytes, so dimensions that cannot fit the remaining buffer
        // throw before allocating; long arithmetic keeps rows * columns * 2 from overflowing.
        if (rows < 0 || columns < 0 || rows > available || (long)rows * columns * 2 > available)
            throw new ArgumentOutOfRangeException("data");
        node.ras(new ArrayList());
        object[][] values = new object[rows][];
        node.rat().Add(values);
        position += 8;
        for (int row = 0; row < rows; row++)
        {
            values[row] = new object[columns];
            for (int column = 0; column < columns; column++)
            {
                // Each value starts with a type byte: 0 is an eight-byte double, 1 a string, 2 a
                // boolean, and 4 a code converted by RecordCodeLookup.
                switch (data[position])
                {
                    case 0:
                        position += 1;
                        values[row][column] = BitConverter.ToDouble(data, position);
                        position += 8;
                        break;
                    case 1:
                    {
                        position += 1;
                        // A uint16 character count precedes UTF-16 data at two bytes per
                        // character, so "ab" takes 1 + 2 + 4 = 7 bytes; a zero count yields an
                        // empty string in three bytes.
                        int length = BitConverter.ToUInt16(data, position);
                        if (length == 0)
                        {
                            values[row][column] = "";
                            position += 2;
                        }
                        else
                        {
                            string text = Encoding.Unicode.GetString(data, position + 2, length * 2);
                            position += 2 + length * 2;
                            values[row][column] = text;
                        }
                        break;
                    }
                    case 2:
                        // True only when the value byte is exactly 1.
                        values[row][column] = data[position + 1] == 1;
                        position += 2;
                        break;
                    case 4:
                        values[row][column] = RecordCodeLookup.ByteToRecordKind(data[position + 1]);
                        // Five bytes are consumed though only one value byte is read.
                        position += 5;
                        break;
                    default:
                        // Any other type byte skips nine bytes and leaves the element null.
                        position += 9;
                        break;
                }
            }
        }
    }
}
