internal partial class FormulaEncoder2
{
    private static char[] separators;

    private static string errorMessage;
    /// <summary>
    /// Counts what goes after the token bytes; with a header, Encode writes it after the tokens and
    /// grows the buffer by it on top of the fixed 8 bytes.
    /// </summary>
    private int tokenCount;
    /// <summary>
    /// Byte arrays that Encode copies, in list order, after the count when a header is asked for.
    /// </summary>
    private System.Collections.ArrayList chunks;
    private CellValue8 cellContext;
    private int position;
    private int colBase;
    private SheetContext3 workbook;
    /// <summary>
    /// Bit 0x01 backs IsVolatile and bit 0x10 backs IsReference; the other bits keep their values.
    /// </summary>
    private byte flags;
    /// <summary>
    /// When set, Encode puts a 4-byte item in front of the tokens, then clears this so the next
    /// call does not add it again.
    /// </summary>
    private bool isDirty;

    public CellValue8 Owner
    {
        get { return cellContext; }
        set { cellContext = value; }
    }

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    /// <summary>
    /// Reads and writes colBase, which Initialize fills from its length argument.
    /// </summary>
    public int Length
    {
        get { return colBase; }
        set { colBase = value; }
    }

    /// <summary>
    /// Resets the owner, position, length, flags, count and chunk list, but keeps workbook and
    /// isDirty. The int is cut to a byte, so only its low 8 bits survive.
    /// </summary>
    internal void Initialize(CellValue8 owner, int startPosition, int length, int flagBits)
    {
        cellContext = owner;
        position = startPosition;
        colBase = length;
        flags = (byte) flagBits;
        tokenCount = 0;
        chunks = new System.Collections.ArrayList();
    }

    internal bool IsVolatile
    {
        get { return (flags & 0x01) != 0; }
        set
        {
            // Setting or clearing changes only bit 0x01; 254 is every bit except that one.
            if (value)
                flags |= 0x01;
            else
                flags &= 254;
        }
    }

    internal bool IsReference
    {
        get
        {
            // Tests only bit 0x10; clearing ANDs with 239, which keeps every other bit.
            if ((flags & 0x10) == 0)
                return false;
            else
                return true;
        }
        set
        {
            if (value)
                flags |= 0x10;
            else
                flags &= 239;
        }
    }

    /// <summary>
    /// Starts with an empty chunk list and a zero count, so Encode works before Initialize is
    /// called.
    /// </summary>
    internal FormulaEncoder2(SheetContext3 owner)
    {
        workbook = owner;
        tokenCount = 0;
        chunks = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Sizes the tree with MeasureTokens, fills a buffer of exactly that size with WriteTokens, and
    /// can wrap it in a length prefix and a trailing chunk block.
    /// </summary>
    internal byte[] Encode(FormulaNode node, ElementDescriptor descriptor, ParseOptions2 options, bool withHeader)
    {
        byte[] buffer;
        int tail, extra;
        int offset = 0;
        int length = 0;
        // Must run before the buffer is created. It may also change state that the header uses,
        // such as tokenCount.
        length = MeasureTokens(node, descriptor, options, false);
        if (isDirty)
        {
            length = length + 4;
        }
        if (withHeader)
        {
            extra = 8 + tokenCount;
        }
        else
        {
            extra = 0;
        }
        tail = length;
        // Example: length 10 with header and count 0 gives an 18-byte buffer. The prefix takes
        // 0–3, the tokens 4–13, and 14–17 stay zero because the chunk block is skipped.
        buffer = new byte [length + extra];
        // The prefix holds the token length, including the 4 isDirty bytes, and it pushes tail
        // past itself.
        if (withHeader)
        {
            System.Array.Copy(System.BitConverter.GetBytes(length), 0, buffer, 0, 4);
            offset = 4;
            tail = tail + 4;
        }
        if (isDirty)
        {
            buffer[offset++] = 0x19;
            buffer[offset++] = 0x01;
            // Writes only the first two bytes of the 4-byte item; the last two stay zero from the
            // new array.
            offset += 2;
            isDirty = false;
        }
        // WriteTokens has to place exactly as many bytes as MeasureTokens counted, or later writes
        // would land out of range.
        offset = WriteTokens(node, buffer, offset);
        // The count goes at tail, right after the tokens, and each chunk follows it with no gap.
        if (withHeader && tokenCount != 0)
        {
            System.Array.Copy(System.BitConverter.GetBytes(tokenCount), 0, buffer, tail, 4);
            tail = tail + 4;
            for (int index = 0; index < chunks.Count ; index = index + 1)
            {
                byte[] chunk = (byte[]) chunks[index];
                System.Array.Copy(chunk, 0, buffer, tail, chunk.Length);
                tail = tail + chunk.Length;
            }
            // Once the chunks are copied, the list and count are dropped; Initialize is what
            // creates a new list.
            chunks = null;
            tokenCount = 0;
        }
        return buffer;
    }

    /// <summary>
    /// Returns the byte size of the subtree: the children's sizes, plus the node's own bytes, plus
    /// a fixed amount for some node kinds. It also decides which descriptor and array mode each
    /// child is sized with.
    /// </summary>
    private int MeasureTokens(FormulaNode node, ElementDescriptor descriptor, ParseOptions2 options, bool isArray)
    {
        int size = 0;
        // For this branch every child gets Value, or Array in array mode, and EncodeTokens is not
        // called for the node.
        if (node.rav() != null)
        {
            ElementDescriptor childDescriptor = ElementDescriptor.Value;
            if (isArray)
            {
                childDescriptor = ElementDescriptor.Array;
            }
            for (int index = 0; index < node.rat().Count; index = index + 1)
            {
                FormulaNode child = (FormulaNode) node.rat()[index];
                size += MeasureTokens(child, childDescriptor, options, isArray);
            }
        }
        else
        {
            // Returns the descriptors that the children below are matched to by position.
            ElementDescriptor[] descriptors = EncodeTokens(node, descriptor, options);
            if (node.rax() != NodeKind.Operand && node.rat() != null && node.rat().Count > 0)
            {
                for (int index = 0; index < node.rat().Count; index = index + 1)
                {
                    FormulaNode child = (FormulaNode) node.rat()[index];
                    ElementDescriptor childDescriptor;
                    // Without descriptors every child gets Reference. If there are fewer
                    // descriptors than children, the last one repeats: [Value, Reference] with
                    // three children gives Value, Reference, Reference.
                    if (descriptors == null || descriptors.Length == 0)
                    {
                        childDescriptor = ElementDescriptor.Reference;
                    }
                    else if (index < descriptors.Length)
                    {
                        childDescriptor = descriptors[index];
                    }
                    else
                    {
                        childDescriptor = descriptors[descriptors.Length - 1];
                    }
                    // Array mode is inherited, and inside it Value turns into Array. Outside it,
                    // the options decide whether a child starts array mode.
                    bool childIsArray = isArray;
                    if (childIsArray)
                    {
                        if (childDescriptor == ElementDescriptor.Value)
                        {
                            childDescriptor = ElementDescriptor.Array;
                        }
                    }
                    else
                    {
                        // With Cell, only an Array child starts array mode. With Array or Name, a
                        // Reference child does too. Any other option leaves it off.
                        switch (options)
                        {
                            case ParseOptions2.Cell:
                                childIsArray = childDescriptor == ElementDescriptor.Array;
                                break;

                            case ParseOptions2.Array:
                            case ParseOptions2.Name:
                                childIsArray = childDescriptor == ElementDescriptor.Array || childDescriptor == ElementDescriptor.Reference;
                                break;
                        }
                    }
                    size += MeasureTokens(child, childDescriptor, options, childIsArray);
                }
            }
        }
        int total = size + node.rav().Length;
        // Extra bytes that WriteTokens puts out beyond the node's own bytes: four per child for a
        // Function with an empty name, a 4-byte trailer for CustomFunction, and one byte between
        // each pair of Union children.
        switch (node.rax())
        {
            case NodeKind.Function:
                string name = node.rau();
                if (name != null && name == "")
                {
                    total += node.rat().Count * 4;
                }
                break;

            case NodeKind.CustomFunction:
                total += 4;
                break;

            case NodeKind.Union:
                total += node.rat().Count - 1;
                break;
        }
        return total;
    }

    /// <summary>
    /// Writes the subtree in postfix order, children first and then the node's bytes, and returns
    /// the offset just past the last byte written. Some kinds add extra items between or after the
    /// children.
    /// </summary>
    internal int WriteTokens(FormulaNode node, byte[] buffer, int offset)
    {
        FormulaNode child;
        NodeKind kind = node.rax();
        // An operand's bytes are copied as they are, and its children are not visited.
        if (kind == NodeKind.Operand)
        {
            System.Array.Copy(node.rav(), 0, buffer, offset, node.rav().Length);
            return offset + node.rav().Length;
        }
        switch (kind)
        {
            case NodeKind.Function:
                if (node.rat() != null && node.rat().Count > 0)
                {
                    string name = node.rau();
                    // A Function with an empty name gets a 4-byte item after each of its first
                    // three children. Some of these items later have a 2-byte distance patched
                    // into their last two bytes.
                    if (name != null && name == "")
                    {
                        int jumpStart = 0;
                        for (int index = 0; index < node.rat().Count; index = index + 1)
                        {
                            child = (FormulaNode) node.rat()[index];
                            offset = WriteTokens(child, buffer, offset);
                            switch (index)
                            {
                                // Only the first two bytes are written. jumpStart marks the end of
                                // the item, so its last two bytes sit at jumpStart-2 and are
                                // patched later.
                                case 0:
                                    buffer[offset] = 0x19;
                                    buffer[offset + 1] = 0x02;
                                    offset = offset + 4;
                                    jumpStart = offset;
                                    break;

                                case 1:
                                    buffer[offset] = 0x19;
                                    buffer[offset + 1] = 0x08;
                                    // With a third child, the first item's last two bytes get the
                                    // distance from its end to the end of this item. Example:
                                    // jumpStart 10 and child 1 ending at 20 give offset 24, so 14
                                    // goes into bytes 8–9.
                                    if (node.rat().Count > 2)
                                    {
                                        offset += 4;
                                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
                                        jumpStart = offset;
                                    }
                                    else
                                    {
                                        buffer[offset + 2] = 0x03;
                                        buffer[offset + 3] = 0x00;
                                        offset += 4;
                                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
                                    }
                                    break;

                                // Writes the third item, then patches the second item's last two
                                // bytes with the distance to the end of this item plus 3.
                                case 2:
                                    buffer[offset] = 0x19;
                                    buffer[offset + 1] = 0x08;
                                    buffer[offset + 2] = 0x03;
                                    buffer[offset + 3] = 0x00;
                                    offset = offset + 4;
                                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(offset - jumpStart + 3)), 0, buffer, jumpStart - 2, 2);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        for (int index = 0; index < node.rat().Count; index = index + 1)
                        {
                            child = (FormulaNode) node.rat()[index];
                            offset = WriteTokens(child, buffer, offset);
                        }
                    }
                }
                System.Array.Copy(node.rav(), 0, buffer, offset, node.rav().Length);
                return offset + node.rav().Length;

            // Unlike the default case, the node's bytes come first, then its children, then a
            // 4-byte trailer.
            case NodeKind.CustomFunction:
                System.Array.Copy(node.rav(), 0, buffer, offset, node.rav().Length);
                offset = offset + node.rav().Length;
                if (node.rat() != null && node.rat().Count > 0)
                {
                    for (int index = 0; index < node.rat().Count; index = index + 1)
                    {
                        child = (FormulaNode) node.rat()[index];
                        offset = WriteTokens(child, buffer, offset);
                    }
                }
                // The trailer's first byte depends only on whether the node's first byte is 0x63.
                if (node.rav()[0] != 0x63)
                {
                    buffer[offset] = 0x42;
                }
                else
                {
                    buffer[offset] = 0x62;
                }
                // The child count plus one is cut to a byte, so 255 children store 0.
                if (node.rat() != null)
                {
                    buffer[offset + 1] = (byte) (node.rat().Count + 1);
                }
                else
                {
                    buffer[offset + 1] = 1;
                }
                // The fourth trailer byte is not written. It keeps the zero that Encode's new
                // buffer starts with.
                buffer[offset + 2] = 0xFF;
                offset = offset + 4;
                return offset;

            // After each child but the first, a 0x10 byte follows, so n children give n-1
            // separators. One 0x15 byte closes the group, and the node's own bytes are not copied.
            case NodeKind.Union:
                if (node.rat() != null && node.rat().Count > 0)
                {
                    for (int index = 0; index < node.rat().Count; index = index + 1)
                    {
                        child = (FormulaNode) node.rat()[index];
                        offset = WriteTokens(child, buffer, offset);
                        if (index != 0)
                        {
                            buffer[offset++] = 0x10;
                        }
                    }
                }
                buffer[offset++] = 0x15;
                return offset;

            // Operators and other kinds use plain postfix order: each child, then the node's
            // bytes.
            default:
                if (node.rat() != null && node.rat().Count > 0)
                {
                    for (int index = 0; index < node.rat().Count; index = index + 1)
                    {
                        child = (FormulaNode) node.rat()[index];
                        offset = WriteTokens(child, buffer, offset);
                    }
                }
                System.Array.Copy(node.rav(), 0, buffer, offset, node.rav().Length);
                return offset + node.rav().Length;
        }
    }

    /// <summary>
    /// Turns the operand text into the node's byte form. The checks run in order, and the first
    /// that matches decides the form.
    /// </summary>
    private void ParseOperand(FormulaNode node)
    {
        string text = node.rau();
        double number;
        int code;
        // Null or empty text becomes a 3-byte item whose first byte is 0x01 and whose other two
        // bytes are zero.
        if (text == null || text.Length == 0)
        {
            node.ras(new byte[3]);
            node.rav()[0] = 0x01;
            return;
        }
        if (text[0] == '\"')
        {
            // Drops the first and last characters. Quoted text then skips the other checks and
            // goes straight to the string form, even if it looks like a number or TRUE.
            text = text.Substring(1, text.Length - 2);
            if (text.Length == 0)
            {
                node.ras(new byte[3]);
                node.rav()[0] = 0x01;
                return;
            }
        }
        else if (RecordCodeLookup.IsValidNameToken(text))
        {
            // A name token gets 5 bytes. Names not in the table keep a zero second byte.
            node.ras(new byte[5]);
            node.rav()[0] = 0x04;
            // The seven-entry table is built on first use and kept in a static field, so later
            // calls reuse it.
            if (LookupTables2.bccd == null)
            {
                System.Collections.Generic.Dictionary<string, int> table =
                    new System.Collections.Generic.Dictionary<string, int>(7);
                table.Add("INT", 0);
                table.Add("NOT", 1);
                table.Add("COUNT", 2);
                table.Add("IF", 3);
                table.Add("ISNA", 4);
                table.Add("ISERROR", 5);
                table.Add("SEARCH", 6);
                LookupTables2.bccd = table;
            }
            if (LookupTables2.bccd.TryGetValue(text, out code))
            {
                switch (code)
                {
                    case 0:
                        node.rav()[1] = 0x07;
                        break;
                    case 1:
                        node.rav()[1] = 0x00;
                        break;
                    case 2:
                        node.rav()[1] = 0x2a;
                        break;
                    case 3:
                        node.rav()[1] = 0x1d;
                        break;
                    case 4:
                        node.rav()[1] = 0x24;
                        break;
                    case 5:
                        node.rav()[1] = 0x17;
                        break;
                    case 6:
                        node.rav()[1] = 0x0f;
                        break;
                }
            }
            return;
        }
        else if (NameValidator2.bbjj(text))
        {
            // The number is parsed with the invariant culture, so the result does not depend on
            // the machine's locale.
            number = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            node.ras(new byte[9]);
            node.rav()[0] = 0x00;
            System.Array.Copy(System.BitConverter.GetBytes(number), 0, node.rav(), 1, 8);
            return;
        }
        else if (text.ToUpper().Equals("TRUE"))
        {
            // TRUE and FALSE are matched without regard to case. Both use 2 bytes, and only the
            // second byte tells them apart.
            node.ras(new byte[2]);
            node.rav()[0] = 0x02;
            node.rav()[1] = 0x01;
            return;
        }
        else if (text.ToUpper().Equals("FALSE"))
        {
            node.ras(new byte[2]);
            node.rav()[0] = 0x02;
            return;
        }
        // Other text is stored as 3 bytes plus two bytes per UTF-16 character. Example: "abc"
        // gives 9 bytes, with 0x01, then 3, 0, then 6 bytes of text.
        node.ras(new byte[3 + text.Length * 2]);
        node.rav()[0] = 0x01;
        // Only the first two bytes of the int length go in, in the machine's byte order, so
        // lengths above 65535 lose their high bits.
        System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, node.rav(), 1, 2);
        System.Array.Copy(System.Text.Encoding.Unicode.GetBytes(text), 0, node.rav(), 3, text.Length * 2);
    }
}
