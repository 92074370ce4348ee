/*
 * Rebuilds an expression tree from a cell's compact token bytes. ParseRecord walks the tokens left
 * to right and keeps an ArrayList as an operand stack: leaf tokens push a ByteWriter3 holding a
 * raw byte slice, while operator and function tokens pop their arguments and push a parent node,
 * so the last node built is normally the root. Array constants take their values from a separate
 * region after the token stream, and one attribute form splits its bytes into sub-streams that are
 * parsed recursively. The RowCollection given to the constructor is passed to every new node and
 * also supplies the name, extern-sheet and block tables used to name functions.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser3
{
    /// <summary>
    /// Passed to every ByteWriter3 this parser creates, and queried for defined names, extern
    /// sheets and name blocks when resolving function tokens with id 255.
    /// </summary>
    private RowCollection rows;
    /// <summary>
    /// Cleared at the start of every ParseRecord call, including the nested calls made for
    /// attribute choices. It is set only in CreateVariableFunction, when a local name resolves to a
    /// function that ParsedToken.IsKnown accepts.
    /// </summary>
    internal bool isSharedFormulaPending;

    internal RecordParser3(RowCollection rows)
    {
        this.rows = rows;
    }

    /// <summary>
    /// Looks up a name string by numeric key through RecordTableEnumerator. ParseRecord compares
    /// node names against Text(12) to decide whether an attribute node is pushed or the stack top
    /// is returned.
    /// </summary>
    private static string Text(int key)
    {
        return RecordTableEnumerator.GetText("", key);
    }

    /// <summary>
    /// Returns the root of the parsed tree. It returns null for an unknown token, for a unary token
    /// with an empty stack, or when a referenced source cell has no items. When position is -1 the
    /// data starts with a four-byte length; any other position means the whole array from there on
    /// is tokens.
    /// </summary>
    internal ByteWriter3 ParseRecord(Cell3 cell, byte[] data, int position)
    {
        isSharedFormulaPending = false;
        int end;
        int arrayPosition;
        // With no data passed, the cell's own raw bytes are parsed, and they always use the
        // length-prefixed layout.
        if (data == null)
        {
            data = cell.GetRawBytes();
            position = -1;
        }
        if (position == -1)
        {
            // Example: a length of 20 gives tokens at bytes 4 to 23, end 24, and an array-constant
            // region starting at 28, past four more bytes after the tokens.
            int length = BitConverter.ToInt32(data, 0);
            position = 4;
            end = position + length;
            arrayPosition = end + 4;
        }
        else
        {
            // Unprefixed slices, such as attribute choices, have no array region of their own, so
            // arrayPosition starts at the end of the slice.
            end = data.Length;
            arrayPosition = data.Length;
        }

        // Operand stack. Each operator or function removes its arguments from the top and leaves
        // one combined node in their place.
        ArrayList nodes = new ArrayList();
        ByteWriter3 node = null;
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Token 1 redirects to another cell's tokens: the row and column point at the
                // source cell, and the result of parsing that cell's bytes is returned at once, so
                // no later tokens in this stream are read. When the coordinates are the cell's
                // own, its own Items are used.
                case 1:
                    {
                        int row = BitConverter.ToInt32(data, position + 1);
                        int column = ValueCodec2.ReadColumn(data, position + 5);
                        Cell3 source = cell;
                        if (cell.Row2() != row || cell.Column2() != column)
                        {
                            source = cell.GetWorksheet().GetCell(row, column, false);
                        }
                        if (source.Items() == null)
                        {
                            return null;
                        }
                        return ParseRecord(cell, source.Items().GetBytes(), -1);
                    }
                case 3:
                case 4:
                case 5:
                    node = CreateOperator(token, nodes);
                    position++;
                    // These early returns compare against data.Length, not end. In the
                    // length-prefixed layout end lies before data.Length, so the loop simply exits
                    // and the final node is returned. For tokens 3 to 5 the early return also
                    // requires that the two popped operands left the stack empty.
                    if (nodes.Count == 0 && position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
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
                    node = CreateOperator(token, nodes);
                    position++;
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                // Token 18 is one byte, builds no node, and leaves node pointing at the previous
                // result.
                case 18:
                    position++;
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    break;
                case 19:
                case 20:
                case 21:
                    {
                        // Unary tokens wrap the top entry and put the wrapper back in the same
                        // slot, so the stack depth is unchanged.
                        if (nodes.Count < 1)
                        {
                            return null;
                        }
                        node = new ByteWriter3(rows);
                        node.SetName(Text(12));
                        node.SetData(new byte[1]);
                        node.GetData()[0] = token;
                        node.SetKind(NodeKind.Operator);
                        ByteWriter3 operand = (ByteWriter3)nodes[nodes.Count - 1];
                        operand.SetParent(node);
                        node.SetChildren(new ArrayList());
                        node.GetChildren().Add(operand);
                        nodes[nodes.Count - 1] = node;
                        position++;
                        if (position >= data.Length)
                        {
                            return node;
                        }
                        break;
                    }
                // One-byte leaf that carries only its token value.
                case 22:
                    node = new ByteWriter3(rows);
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 22;
                    node.SetKind(NodeKind.Operand);
                    position++;
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                case 23:
                    {
                        // The two bytes after the token count two-byte units. Example: a count of
                        // 5 gives 5 * 2 + 3 = 13 bytes, covering the token, the count and 10
                        // payload bytes.
                        int size = BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                        node = ReadOperand(data, ref position, size);
                        if (position >= data.Length)
                        {
                            return node;
                        }
                        nodes.Add(node);
                        break;
                    }
                case 24:
                    // The second byte chooses between a 14-byte and a 6-byte copy of the token.
                    // Any other second byte advances past the first byte only, without building a
                    // node.
                    if (data[position + 1] == 25)
                    {
                        node = new ByteWriter3(rows);
                        node.SetData(new byte[14]);
                        Array.Copy(data, position, node.GetData(), 0, 14);
                        if (position >= data.Length)
                        {
                            return node;
                        }
                        nodes.Add(node);
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        node = new ByteWriter3(rows);
                        node.SetData(new byte[6]);
                        Array.Copy(data, position, node.GetData(), 0, 6);
                        if (position >= data.Length)
                        {
                            return node;
                        }
                        nodes.Add(node);
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    // Flag bytes up to 2 just skip four bytes here. Larger flags go to
                    // ParseAttribute, whose null result means nothing is pushed. A node named
                    // Text(12) is never pushed, and when it ends the stream the current stack top
                    // is returned instead.
                    if (data[position + 1] > 2)
                    {
                        node = ParseAttribute(data, ref position, nodes, cell);
                        if (node != null)
                        {
                            if (position >= data.Length)
                            {
                                if (node.GetName() != Text(12))
                                {
                                    return node;
                                }
                                return (ByteWriter3)nodes[nodes.Count - 1];
                            }
                            if (node.GetName() != Text(12))
                            {
                                nodes.Add(node);
                            }
                        }
                        else if (position >= data.Length)
                        {
                            return node;
                        }
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                // Each size here counts the token byte itself. Tokens 28 and 29 take one payload
                // byte, token 30 takes two, and the following groups take 8, 4, 6, 12 and 14
                // payload bytes.
                case 28:
                case 29:
                    node = ReadOperand(data, ref position, 2);
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                case 30:
                    node = ReadOperand(data, ref position, 3);
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                case 31:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    node = ReadOperand(data, ref position, 9);
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                // All three array-token variants store 96 as their single data byte. Their values
                // come from the region at arrayPosition, which is passed by ref so that a second
                // array constant in the same formula reads the values after the first.
                case 32:
                case 64:
                case 96:
                    node = new ByteWriter3(rows);
                    node.SetName(Text(12));
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 96;
                    ParseArrayConstant(node, data, position, ref arrayPosition);
                    // The array token occupies 15 bytes in the token stream: the token byte plus
                    // 14 more.
                    position += 15;
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                case 33:
                case 65:
                case 97:
                    // CreateFixedFunction has already pushed the new node onto nodes, so there is
                    // no Add here. The node's data becomes the 3-byte token with its first byte
                    // set to 33.
                    node = CreateFixedFunction(data, position, nodes, cell);
                    node.SetData(new byte[3]);
                    Array.Copy(data, position, node.GetData(), 0, 3);
                    node.GetData()[0] = 33;
                    position += 3;
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    break;
                case 34:
                case 66:
                case 98:
                    // As with fixed functions, the node is already on the stack. Its data becomes
                    // the 4-byte token with the first byte set to 34.
                    node = CreateVariableFunction(data, position, nodes, cell);
                    node.SetData(new byte[4]);
                    Array.Copy(data, position, node.GetData(), 0, 4);
                    node.GetData()[0] = 34;
                    position += 4;
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    break;
                case 35:
                case 67:
                case 99:
                    node = ReadOperand(data, ref position, 5);
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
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
                    node = ReadOperand(data, ref position, 7);
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                case 37:
                case 45:
                case 69:
                case 77:
                case 101:
                case 109:
                    node = ReadOperand(data, ref position, 13);
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    node = ReadOperand(data, ref position, 15);
                    if (position >= data.Length)
                    {
                        return node;
                    }
                    nodes.Add(node);
                    break;
                // These tokens are stepped over without creating any node.
                case 38:
                case 70:
                case 102:
                case 39:
                case 71:
                case 103:
                case 40:
                case 72:
                case 104:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                // Tokens 42 and 43 are pushed with no end check; if one ends the stream, the loop
                // exits and returns it as node.
                case 42:
                case 74:
                case 106:
                    node = ReadOperand(data, ref position, 7);
                    nodes.Add(node);
                    break;
                case 43:
                case 75:
                case 107:
                    node = ReadOperand(data, ref position, 13);
                    nodes.Add(node);
                    break;
                // Any token not listed stops the whole parse with a null result.
                default:
                    return null;
            }
        }
        // Returns the last node built. If the stream ended on a token that builds no node, that is
        // the node built before it.
        return node;
    }

    /// <summary>
    /// Copies size bytes starting at the token itself and moves position past them. Array.Copy
    /// throws if fewer than size bytes remain.
    /// </summary>
    private ByteWriter3 ReadOperand(byte[] data, ref int position, int size)
    {
        ByteWriter3 node = new ByteWriter3(rows);
        node.SetData(new byte[size]);
        Array.Copy(data, position, node.GetData(), 0, size);
        position += size;
        return node;
    }

    /// <summary>
    /// Builds a binary operator node named Text(12) and moves the top two stack entries under it.
    /// At least two entries must be on the stack.
    /// </summary>
    private ByteWriter3 CreateOperator(byte code, ArrayList nodes)
    {
        ByteWriter3 node = new ByteWriter3(rows);
        node.SetName(Text(12));
        node.SetData(new byte[1]);
        node.GetData()[0] = code;
        AttachOperands(node, nodes);
        return node;
    }

    /// <summary>
    /// Reads the flag byte after the token, advances position past what it consumed, and returns
    /// null when nothing should be pushed. Cases 4 and 16 also remove the stack top and make it the
    /// node's first child.
    /// </summary>
    private ByteWriter3 ParseAttribute(byte[] data, ref int position, ArrayList nodes, Cell3 cell)
    {
        ByteWriter3 node = new ByteWriter3(rows);
        byte flags = data[position + 1];
        switch (flags)
        {
            case 1:
                position += 4;
                return null;
            case 2:
                // Unlike the other cases, position moves only when the stack is non-empty.
                if (nodes != null && nodes.Count != 0)
                {
                    position += 4;
                }
                return null;
            // Choice form: the stack top becomes the selector. It is followed by count two-byte
            // offsets, measured from position + 4, that delimit count - 1 sub-streams. Each
            // sub-stream is parsed as a separate unprefixed slice and added as a child in order.
            case 4:
                {
                    ByteWriter3 selector = (ByteWriter3)nodes[nodes.Count - 1];
                    selector.SetParent(node);
                    ArrayList children = new ArrayList();
                    children.Add(selector);
                    node.SetChildren(children);
                    nodes.RemoveAt(nodes.Count - 1);
                    node.SetKind(NodeKind.Function);
                    node.SetName(Text(0));
                    int count = BitConverter.ToUInt16(data, position + 2);
                    int[] offsets = new int[count + 1];
                    for (int i = 0; i < count; i++)
                    {
                        offsets[i] = BitConverter.ToUInt16(data, position + 4 + 2 * i);
                    }
                    for (int n = 0; n < count - 1; n++)
                    {
                        int start = offsets[n];
                        // Example: offsets 8, 20 and 30 give a first choice of 20 - 8 - 4 = 8
                        // bytes starting at position + 12, and a second choice of 30 - 20 - 4 = 6
                        // bytes starting at position + 24.
                        int size = offsets[n + 1] - start - 4;
                        byte[] part = new byte[size];
                        Array.Copy(data, position + 4 + start, part, 0, size);
                        // Passing position 0 makes the nested call treat the slice as bare tokens.
                        // The nested call also clears isSharedFormulaPending.
                        ByteWriter3 choice = ParseRecord(cell, part, 0);
                        node.GetChildren().Add(choice);
                        choice.SetParent(node);
                    }
                    // The two bytes after the offset table hold the distance used to jump position
                    // past the whole choice structure, plus a fixed 8.
                    int skip = BitConverter.ToUInt16(data, position + 4 + 2 * count);
                    position = position + (skip + 8);
                    return node;
                }
            // Wraps the stack top in a function node named Text(0). ParseRecord then pushes that
            // node, so in effect the top entry is replaced.
            case 16:
                {
                    if (nodes == null || nodes.Count == 0)
                    {
                        return null;
                    }
                    ByteWriter3 operand = (ByteWriter3)nodes[nodes.Count - 1];
                    operand.SetParent(node);
                    ArrayList children = new ArrayList();
                    children.Add(operand);
                    node.SetChildren(children);
                    nodes.RemoveAt(nodes.Count - 1);
                    node.SetKind(NodeKind.Function);
                    node.SetName(Text(0));
                    position += 4;
                    return node;
                }
            // Builds a leaf named Text(0) that has no children and no kind set.
            case 64:
                node.SetName(Text(0));
                position += 4;
                return node;
            default:
                position += 4;
                return null;
        }
    }

    /// <summary>
    /// Takes the top count - 1 entries as children, oldest first, but removes count entries, so the
    /// entry beneath the children is dropped too. Example: with count 3 and a stack ending in name,
    /// a, b, the children are a and b, and the stack ends in the new node.
    /// </summary>
    private ByteWriter3 CreateNamedFunction(string name, int count, ArrayList nodes, Cell3 cell)
    {
        ByteWriter3 node = new ByteWriter3(rows);
        node.SetKind(NodeKind.Function);
        node.SetName(name);
        ArrayList children = new ArrayList();
        for (int remaining = count - 1; remaining > 0; remaining--)
        {
            ByteWriter3 child = (ByteWriter3)nodes[nodes.Count - remaining];
            child.SetParent(node);
            children.Add(child);
        }
        node.SetChildren(children);
        for (int i = 0; i < count; i++)
        {
            nodes.RemoveAt(nodes.Count - 1);
        }
        nodes.Add(node);
        return node;
    }

    /// <summary>
    /// Takes the top count entries as children in stack order, removes them and pushes the new
    /// node. Example: with count 2 and stack x, a, b, the children are a and b and the stack
    /// becomes x, F. A count of 0 pushes a childless node.
    /// </summary>
    private ByteWriter3 CreateFunction(string name, int count, ArrayList nodes, Cell3 cell)
    {
        ByteWriter3 node = new ByteWriter3(rows);
        node.SetKind(NodeKind.Function);
        node.SetName(name);
        ArrayList children = new ArrayList();
        for (int remaining = count; remaining > 0; remaining--)
        {
            ByteWriter3 child = (ByteWriter3)nodes[nodes.Count - remaining];
            child.SetParent(node);
            children.Add(child);
        }
        node.SetChildren(children);
        for (int i = 0; i < count; i++)
        {
            nodes.RemoveAt(nodes.Count - 1);
        }
        nodes.Add(node);
        return node;
    }

    /// <summary>
    /// Reads the function id from the two bytes after the token. The listed ids get the name
    /// Text(8) with an argument count fixed by the switch, from 0 to 4.
    /// </summary>
    private ByteWriter3 CreateFixedFunction(byte[] data, int position, ArrayList nodes, Cell3 cell)
    {
        ushort id = BitConverter.ToUInt16(data, position + 1);
        switch (id)
        {
            case 10:
            case 19:
            case 63:
            case 74:
            case 221:
                return CreateFunction(Text(8), 0, nodes, cell);
            case 2:
            case 3:
            case 15:
            case 16:
            case 17:
            case 18:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 32:
            case 33:
            case 38:
            case 67:
            case 68:
            case 69:
            case 71:
            case 72:
            case 73:
            case 76:
            case 77:
            case 83:
            case 86:
            case 98:
            case 99:
            case 105:
            case 111:
            case 113:
            case 118:
            case 126:
            case 127:
            case 128:
            case 129:
            case 140:
            case 141:
            case 229:
            case 230:
            case 231:
            case 232:
            case 233:
            case 234:
            case 279:
            case 294:
            case 296:
            case 342:
            case 343:
            case 347:
                return CreateFunction(Text(8), 1, nodes, cell);
            case 27:
            case 30:
            case 39:
            case 48:
            case 97:
            case 117:
            case 212:
            case 213:
            case 252:
            case 274:
            case 275:
            case 285:
            case 288:
            case 307:
            case 312:
            case 313:
            case 325:
            case 326:
            case 328:
            case 332:
            case 337:
            case 346:
                return CreateFunction(Text(8), 2, nodes, cell);
            case 31:
            case 65:
            case 66:
            case 142:
            case 280:
            case 281:
            case 282:
            case 287:
            case 295:
            case 300:
            case 301:
            case 309:
            case 351:
                return CreateFunction(Text(8), 3, nodes, cell);
            case 119:
            case 143:
            case 273:
            case 286:
            case 293:
                return CreateFunction(Text(8), 4, nodes, cell);
        }
        // Other ids are looked up in ParsedToken, which supplies both the name and the argument
        // count. An id it does not know raises a FormulaException.
        ParsedToken token = ParsedToken.FindById((int)id);
        if (token == null)
        {
            throw new FormulaException(ErrorCode3.InvalidFunction, Text(8) + id.ToString());
        }
        return CreateFunction(token.Name, (int)token.ArgumentCount, nodes, cell);
    }

    private ByteWriter3 CreateVariableFunction(byte[] data, int position, ArrayList nodes, Cell3 cell)
    {
        // The argument count comes from the token itself. The stack must hold at least that many
        // entries, or the method returns null.
        byte count = data[position + 1];
        if (count != 0 && (nodes == null || nodes.Count < count))
        {
            return null;
        }
        ushort id = BitConverter.ToUInt16(data, position + 2);
        switch (id)
        {
            // Id 255 calls a name. The name reference is the entry count deep in the stack,
            // beneath the count - 1 real arguments.
            case 255:
                {
                    ByteWriter3 nameNode = (ByteWriter3)nodes[nodes.Count - count];
                    byte[] nameData = nameNode.GetData();
                    // A reference whose first byte is 35 or 67 points into the workbook's names.
                    // It is removed from the stack first, and its stored index is 1-based, hence
                    // the - 1.
                    if (nameData[0] == 35 || nameData[0] == 67)
                    {
                        nodes.RemoveAt(nodes.Count - count);
                        int index = BitConverter.ToUInt16(nameData, 1) - 1;
                        AreaReference name = rows.GetNames().Get(index);
                        // Once set to true, the flag stays true for the rest of this parse call.
                        if (!isSharedFormulaPending)
                        {
                            isSharedFormulaPending = ParsedToken.IsKnown(name.GetName());
                        }
                        return CreateFunction(name.GetName(), count - 1, nodes, cell);
                    }
                    // Otherwise the reference holds a sheet index at byte 1 and a 1-based name
                    // index at byte 3. The sheet index is mapped to a block of defined names
                    // through the extern-sheet table.
                    ushort sheetIndex = BitConverter.ToUInt16(nameData, 1);
                    int nameIndex = BitConverter.ToUInt16(nameData, 3);
                    int bookIndex = rows.GetExternSheets().GetBookIndex((int)sheetIndex);
                    BlockList blocks = rows.GetBlocks();
                    if (blocks == null || blocks.Count == 0)
                    {
                        return null;
                    }
                    CellBlock3 block = blocks.GetBlock(bookIndex);
                    DefinedName definedName = (DefinedName)block.Entries[nameIndex - 1];
                    // The defined name is upper-cased. CreateNamedFunction removes the name
                    // reference together with the arguments.
                    return CreateNamedFunction(definedName.GetName().ToUpper(), (int)count, nodes, cell);
                }
            case 0:
            case 1:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 28:
            case 29:
            case 36:
            case 37:
            case 49:
            case 50:
            case 51:
            case 52:
            case 56:
            case 57:
            case 58:
            case 59:
            case 60:
            case 62:
            case 64:
            case 70:
            case 78:
            case 82:
            case 100:
            case 101:
            case 102:
            case 115:
            case 116:
            case 120:
            case 124:
            case 125:
            case 144:
            case 148:
            case 167:
            case 168:
            case 169:
            case 183:
            case 193:
            case 197:
            case 204:
            case 216:
            case 219:
            case 220:
            case 227:
            case 228:
            case 270:
            case 272:
            case 319:
            case 336:
            case 344:
            case 345:
            case 359:
            case 361:
            case 362:
            case 363:
            case 364:
                // Listed ids get the name Text(6) and take their argument count from the token
                // byte.
                return CreateFunction(Text(6), (int)count, nodes, cell);
        }
        // Unlisted ids take their name from ParsedToken, but the argument count still comes from
        // the token byte, not from ParsedToken. An unknown id raises a FormulaException.
        ParsedToken token = ParsedToken.FindById((int)id);
        if (token == null)
        {
            throw new FormulaException(ErrorCode3.InvalidFunction, Text(6) + id.ToString());
        }
        return CreateFunction(token.Name, (int)count, nodes, cell);
    }

    /// <summary>
    /// The second entry from the top becomes the left child and the top entry the right child. Both
    /// are then removed from the stack.
    /// </summary>
    private void AttachOperands(ByteWriter3 node, ArrayList nodes)
    {
        node.SetKind(NodeKind.Operator);
        ByteWriter3 operand;
        ArrayList children = new ArrayList();
        operand = (ByteWriter3)nodes[nodes.Count - 2];
        operand.SetParent(node);
        children.Add(operand);
        operand = (ByteWriter3)nodes[nodes.Count - 1];
        operand.SetParent(node);
        children.Add(operand);
        nodes.RemoveAt(nodes.Count - 1);
        nodes.RemoveAt(nodes.Count - 1);
        node.SetChildren(children);
    }

    /// <summary>
    /// Reads a column count and a row count at arrayPosition, then one typed value per cell row by
    /// row, and leaves arrayPosition just after the last value.
    /// </summary>
    private void ParseArrayConstant(ByteWriter3 node, byte[] data, int position, ref int arrayPosition)
    {
        int columns = BitConverter.ToInt32(data, arrayPosition);
        int rowCount = BitConverter.ToInt32(data, arrayPosition + 4);
        long available = (long)data.Length - arrayPosition - 8;
        // Each value takes at least two bytes, so the grid must fit in the remaining bytes. The
        // product is computed as a long so it cannot overflow. Example: 3 columns and 2 rows need
        // at least 12 bytes after the 8-byte header. Zero columns still require two bytes per row.
        if (columns < 0 || rowCount < 0 || (long)Math.Max(columns, 1) * rowCount * 2 > available)
        {
            throw new ArgumentOutOfRangeException("data");
        }
        // The node's only child is the object[][] value grid itself, not a ByteWriter3.
        node.SetChildren(new ArrayList());
        object[][] values = new object[rowCount][];
        node.GetChildren().Add(values);
        arrayPosition = arrayPosition + 8;
        for (int row = 0; row < rowCount; row++)
        {
            values[row] = new object[columns];
            for (int column = 0; column < columns; column++)
            {
                switch (data[arrayPosition])
                {
                    // Type 0 is an 8-byte double, 9 bytes in all with the type byte.
                    case 0:
                        arrayPosition = arrayPosition + 1;
                        values[row][column] = BitConverter.ToDouble(data, arrayPosition);
                        arrayPosition = arrayPosition + 8;
                        break;
                    case 1:
                        {
                            arrayPosition = arrayPosition + 1;
                            // A two-byte length counts UTF-16 characters. Example: a length of 3
                            // reads 6 bytes of text, and the entry takes 1 + 2 + 6 = 9 bytes.
                            int length = BitConverter.ToUInt16(data, arrayPosition);
                            if (length == 0)
                            {
                                values[row][column] = "";
                                arrayPosition = arrayPosition + 2;
                            }
                            else
                            {
                                string text = Encoding.Unicode.GetString(data, arrayPosition + 2, length * 2);
                                arrayPosition = arrayPosition + (2 + length * 2);
                                values[row][column] = text;
                            }
                            break;
                        }
                    case 2:
                        // A boolean is true only when its byte equals 1. The entry takes 2 bytes.
                        values[row][column] = data[arrayPosition + 1] == 1;
                        arrayPosition = arrayPosition + 2;
                        break;
                    case 4:
                        // Type 4 converts the next byte with ValueConverter.CellKindFromByte. The
                        // entry takes 5 bytes.
                        values[row][column] = ValueConverter.CellKindFromByte(data[arrayPosition + 1]);
                        arrayPosition = arrayPosition + 5;
                        break;
                    default:
                        // Any other type byte skips 9 bytes and leaves that cell null.
                        arrayPosition = arrayPosition + 9;
                        break;
                }
            }
        }
    }
}
