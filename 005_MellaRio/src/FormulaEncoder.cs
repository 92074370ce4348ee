/*
 * Turns a tree of RecordNode objects into one flat byte array of formula tokens, optionally
 * followed by a section of extra byte parts. Serialize first sizes the whole tree with
 * ComputeSize, which also picks an operand class for each child from CompileNode and the
 * calculation option, then allocates a single buffer and fills it in one pass with WriteNode.
 * WriteNode mostly writes children before the parent's own bytes; user-defined functions write
 * their own bytes first. ComputeSize adds bytes per node kind for the markers, trailers and
 * separators that WriteNode emits. EncodeValue builds a node's Data from its Name text, and the
 * flags byte, the prefix switch and the extra-part list are instance state that Serialize consumes
 * and resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class FormulaEncoder
{
#pragma warning disable 0067, 0649, 0169

    public Cell4 GetCell()
    {
        return cell;
    }

    public void SetCell(Cell4 value)
    {
        cell = value;
    }

    public int GetRow()
    {
        return ColumnOffset;
    }

    public void SetRow(int value)
    {
        ColumnOffset = value;
    }

    public int GetColumn()
    {
        return RowOffset;
    }

    public void SetColumn(int value)
    {
        RowOffset = value;
    }

    /// <summary>
    /// Rebinds the encoder to a cell and its offsets and starts a fresh, empty extra-part list;
    /// options is cast to a byte, so only its low eight bits survive, e.g. 0x111 becomes 0x11.
    /// </summary>
    internal void Initialize(Cell4 targetCell, int columnOffset, int rowOffset, int options)
    {
        cell = targetCell;
        ColumnOffset = columnOffset;
        RowOffset = rowOffset;
        flags = (byte)options;
        currentIndex = 0;
        cachedParts = new ArrayList();
    }

    internal bool IsDirty()
    {
        return (flags & 0x1) != 0;
    }

    internal void SetDirty(bool value)
    {
        // Setting ORs in bit 0x1, and clearing ANDs with 0xFE so every other bit is kept, e.g.
        // 0x11 becomes 0x10.
        if (value)
            flags |= 0x1;
        else
            flags &= 0xFE;
    }

    internal bool IsCompressed()
    {
        return (flags & 0x10) != 0;
    }

    internal void SetCompressed(bool value)
    {
        // Same pattern for bit 0x10: clearing ANDs with 0xEF, e.g. 0x11 becomes 0x01.
        if (value)
            flags |= 0x10;
        else
            flags &= 0xEF;
    }

    /// <summary>
    /// Sets only the workbook and an empty extra-part list; cell, offsets and flags keep their
    /// defaults until Initialize runs.
    /// </summary>
    internal FormulaEncoder(Workbook2 book)
    {
        Book = book;
        currentIndex = 0;
        cachedParts = new ArrayList();
    }

    /// <summary>
    /// Layout when withExtraData is set: a 4-byte formula length, the optional 4-byte prefix token,
    /// the node tokens, then a 4-byte count and the cached parts. Without it, the buffer holds only
    /// the prefix and tokens.
    /// </summary>
    internal byte[] Serialize(RecordNode node, TextAlignment2 tokenClass, CalcOption option, bool withExtraData)
    {
        // The root is sized outside array context; ComputeSize switches to array context only
        // below nodes whose class and option call for it.
        int size = ComputeSize(node, tokenClass, option, false);
        if (hasPrefixWritten)
        {
            // A pending prefix token is counted inside the formula size, so the length word
            // written below includes it.
            size += 4;
        }

        // Reserves 8 bytes for the length and count words plus currentIndex bytes for the parts.
        int extraSize = withExtraData ? 8 + currentIndex : 0;
        byte[] buffer = new byte[size + extraSize];
        int position = 0;
        int extraPosition = size;
        if (withExtraData)
        {
            // The length word occupies bytes 0 to 3, so the tokens and the extra section both
            // shift by 4.
            Array.Copy(BitConverter.GetBytes(size), 0, buffer, 0, 4);
            position = 4;
            extraPosition += 4;
        }

        if (hasPrefixWritten)
        {
            // Only the first two bytes of the 4-byte prefix are set; the other two stay zero from
            // allocation, and the switch is cleared so a later call does not write it again.
            buffer[position++] = 0x19;
            buffer[position++] = 0x1;
            position += 2;
            hasPrefixWritten = false;
        }

        position = WriteNode(node, buffer, position);

        if (withExtraData && currentIndex != 0)
        {
            // The count word is written at extraPosition, after the tokens, and each cached part
            // is then copied right behind the previous one.
            Array.Copy(BitConverter.GetBytes(currentIndex), 0, buffer, extraPosition, 4);
            extraPosition += 4;
            for (int i = 0; i < cachedParts.Count; i++)
            {
                byte[] part = (byte[])cachedParts[i];
                Array.Copy(part, 0, buffer, extraPosition, part.Length);
                extraPosition += part.Length;
            }
            // Drops the parts and zeroes the counter once they are in the buffer, so they are
            // emitted by this call only.
            cachedParts = null;
            currentIndex = 0;
        }
        return buffer;
    }

    /// <summary>
    /// Returns the byte count WriteNode will write for node and its subtree, passing each child its
    /// operand class and whether it sits in array context.
    /// </summary>
    private int ComputeSize(RecordNode node, TextAlignment2 tokenClass, CalcOption option, bool isArray)
    {
        int size = 0;
        if (node.Data != null)
        {
            // When Data is already present, children are sized with a fixed class: Array inside
            // array context, otherwise Value.
            TextAlignment2 childClass = isArray ? TextAlignment2.Array : TextAlignment2.Value;
            for (int i = 0; i < node.Children.Count; i++)
            {
                RecordNode child = (RecordNode)node.Children[i];
                size += ComputeSize(child, childClass, option, isArray);
            }
        }
        else
        {
            TextAlignment2[] classes = CompileNode(node, tokenClass, option);
            if (node.Kind != OperandKind2.Operand && node.Children != null && node.Children.Count > 0)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    RecordNode child = (RecordNode)node.Children[i];
                    TextAlignment2 childClass;
                    // Class choice per child: Reference when CompileNode gives no classes,
                    // otherwise the class at the child's index, with the last class repeated for
                    // extra children, e.g. {Value, Reference} over four children gives Value,
                    // Reference, Reference, Reference.
                    if (classes == null || classes.Length == 0)
                    {
                        childClass = TextAlignment2.Reference;
                    }
                    else if (i < classes.Length)
                    {
                        childClass = classes[i];
                    }
                    else
                    {
                        childClass = classes[classes.Length - 1];
                    }

                    bool childIsArray = isArray;
                    if (childIsArray)
                    {
                        // Inside array context a Value child is promoted to Array, and the child
                        // stays in array context.
                        if (childClass == TextAlignment2.Value)
                        {
                            childClass = TextAlignment2.Array;
                        }
                    }
                    else
                    {
                        // Outside array context, Cell enters array context only for Array
                        // children, while Array and DefinedName also enter it for Reference
                        // children; any other option leaves it off.
                        switch (option)
                        {
                            case CalcOption.Cell:
                                childIsArray = childClass == TextAlignment2.Array;
                                break;
                            case CalcOption.Array:
                            case CalcOption.DefinedName:
                                childIsArray = childClass == TextAlignment2.Array || childClass == TextAlignment2.Reference;
                                break;
                        }
                    }
                    size += ComputeSize(child, childClass, option, childIsArray);
                }
            }
        }

        int result = size + node.Data.Length;
        switch (node.Kind)
        {
            case OperandKind2.Function:
                // A function with an empty name gets one 4-byte control token per child, e.g.
                // three children add 12 bytes, matching the tokens WriteNode puts after each
                // child.
                if (node.Name == "")
                {
                    result += node.Children.Count * 4;
                }
                break;
            case OperandKind2.UserDefinedFunction:
                // Covers the 4-byte trailer WriteNode appends after a user-defined function's
                // arguments.
                result += 4;
                break;
            case OperandKind2.Union:
                // One separator byte per child after the first, e.g. three children add 2 bytes.
                result += node.Children.Count - 1;
                break;
        }
        return result;
    }

    /// <summary>
    /// Writes node at offset and returns the offset just past the last byte written; the buffer
    /// must already be sized by ComputeSize.
    /// </summary>
    internal int WriteNode(RecordNode node, byte[] buffer, int offset)
    {
        OperandKind2 kind = node.Kind;
        if (kind == OperandKind2.Operand)
        {
            Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
            offset += node.Data.Length;
            return offset;
        }

        switch (kind)
        {
            case OperandKind2.Function:
                if (node.Children != null && node.Children.Count > 0)
                {
                    // Children are followed by 4-byte control tokens whose last two bytes hold a
                    // distance that is patched once the next child's length is known.
                    if (node.Name == "")
                    {
                        int jumpStart = 0;
                        for (int i = 0; i < node.Children.Count; i++)
                        {
                            RecordNode child = (RecordNode)node.Children[i];
                            offset = WriteNode(child, buffer, offset);
                            switch (i)
                            {
                                case 0:
                                    buffer[offset] = 0x19;
                                    buffer[offset + 1] = 0x2;
                                    offset += 4;
                                    // jumpStart marks the end of the first token, so its distance
                                    // field sits at jumpStart - 2.
                                    jumpStart = offset;
                                    break;
                                case 1:
                                    buffer[offset] = 0x19;
                                    buffer[offset + 1] = 0x8;
                                    // With two children the second token is complete and the first
                                    // token's distance covers the second child plus this token,
                                    // e.g. jumpStart 10 and a 5-byte child give offset 19 and
                                    // distance 9.
                                    if (node.Children.Count <= 2)
                                    {
                                        buffer[offset + 2] = 3;
                                        buffer[offset + 3] = 0;
                                        offset += 4;
                                        Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
                                    }
                                    else
                                    {
                                        // With three children the second token's last two bytes
                                        // are left for the third child; the first token is patched
                                        // and jumpStart moves past the second token.
                                        offset += 4;
                                        Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
                                        jumpStart = offset;
                                    }
                                    break;
                                case 2:
                                    buffer[offset] = 0x19;
                                    buffer[offset + 1] = 0x8;
                                    buffer[offset + 2] = 3;
                                    buffer[offset + 3] = 0;
                                    offset += 4;
                                    // Patches the second token with the third child's length plus
                                    // this token plus 3, e.g. jumpStart 20, a 6-byte child and the
                                    // 4-byte token give offset 30 and value 13.
                                    Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart + 3)), 0, buffer, jumpStart - 2, 2);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < node.Children.Count; i++)
                        {
                            RecordNode child = (RecordNode)node.Children[i];
                            offset = WriteNode(child, buffer, offset);
                        }
                    }
                }
                Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
                offset += node.Data.Length;
                return offset;

            case OperandKind2.UserDefinedFunction:
                // The node's own bytes come before its arguments, unlike the other kinds.
                Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
                offset += node.Data.Length;
                if (node.Children != null && node.Children.Count > 0)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        RecordNode child = (RecordNode)node.Children[i];
                        offset = WriteNode(child, buffer, offset);
                    }
                }

                // The trailer's first byte depends only on whether the first Data byte is 99.
                if (node.Data[0] != 99)
                {
                    buffer[offset] = 66;
                }
                else
                {
                    buffer[offset] = 98;
                }

                if (node.Children != null)
                {
                    // The argument count stored is the child count plus one, or 1 with no child
                    // list.
                    buffer[offset + 1] = (byte)(node.Children.Count + 1);
                }
                else
                {
                    buffer[offset + 1] = 1;
                }
                buffer[offset + 2] = 255;
                // The trailer's fourth byte is not written, so it keeps the buffer's existing
                // value.
                offset += 4;
                return offset;

            case OperandKind2.Union:
                if (node.Children != null && node.Children.Count > 0)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        RecordNode child = (RecordNode)node.Children[i];
                        offset = WriteNode(child, buffer, offset);
                        // The separator follows every child except the first, and one closing byte
                        // ends the group.
                        if (i != 0)
                        {
                            buffer[offset++] = 16;
                        }
                    }
                }
                buffer[offset++] = 21;
                return offset;

            default:
                if (node.Children != null && node.Children.Count > 0)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        RecordNode child = (RecordNode)node.Children[i];
                        offset = WriteNode(child, buffer, offset);
                    }
                }
                Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
                offset += node.Data.Length;
                return offset;
        }
    }

    /// <summary>
    /// Fills node.Data from node.Name, testing in order for empty text, quotes, a valid name, a
    /// number and TRUE or FALSE, and otherwise encoding the text as a string.
    /// </summary>
    private void EncodeValue(RecordNode node)
    {
        string text = node.Name;
        if (text == null || text.Length == 0)
        {
            // Empty or null text becomes a 3-byte string payload with a zero length.
            node.Data = new byte[3];
            node.Data[0] = 1;
            return;
        }

        if (text[0] == '"')
        {
            // Removes the first and last characters; quoted text then skips all the other checks
            // and is always encoded as a string, e.g. "ab" in quotes becomes ab.
            text = text.Substring(1, text.Length - 2);
            if (text.Length == 0)
            {
                node.Data = new byte[3];
                node.Data[0] = 1;
                return;
            }
        }
        else if (CodeConverter.IsValidName(text))
        {
            // A 5-byte payload tagged 4 whose second byte comes from the code table lookup.
            node.Data = new byte[5];
            node.Data[0] = 4;
            if (LookupTables.ErrorCodes == null)
            {
                Dictionary<string, int> errorCodes = new Dictionary<string, int>(7);
                errorCodes.Add("TRUE", 0);
                errorCodes.Add("FALSE", 1);
                errorCodes.Add("TRUE", 2);
                errorCodes.Add("FALSE", 3);
                errorCodes.Add("TRUE", 4);
                errorCodes.Add("FALSE", 5);
                errorCodes.Add("TRUE", 6);
                LookupTables.ErrorCodes = errorCodes;
            }

            int code;
            // Names not in the table keep a zero second byte.
            if (!LookupTables.ErrorCodes.TryGetValue(text, out code))
            {
                return;
            }

            switch (code)
            {
                case 0:
                    node.Data[1] = 7;
                    return;
                case 1:
                    node.Data[1] = 0;
                    return;
                case 2:
                    node.Data[1] = 42;
                    return;
                case 3:
                    node.Data[1] = 29;
                    return;
                case 4:
                    node.Data[1] = 36;
                    return;
                case 5:
                    node.Data[1] = 23;
                    return;
                case 6:
                    node.Data[1] = 15;
                    return;
            }
            return;
        }
        else if (NameValidator.IsNumber(text))
        {
            // Parsing uses the invariant culture, so a point is always the decimal separator; the
            // 8-byte double follows a zero tag byte.
            double number = double.Parse(text, CultureInfo.InvariantCulture);
            node.Data = new byte[9];
            node.Data[0] = 0;
            Array.Copy(BitConverter.GetBytes(number), 0, node.Data, 1, 8);
            return;
        }
        else if (text.ToUpper().Equals("TRUE"))
        {
            // Matching is case-insensitive through ToUpper, e.g. true or True both give tag 2 with
            // value 1, and FALSE gives value 0.
            node.Data = new byte[2];
            node.Data[0] = 2;
            node.Data[1] = 1;
            return;
        }
        else if (text.ToUpper().Equals("FALSE"))
        {
            node.Data = new byte[2];
            node.Data[0] = 2;
            return;
        }

        // Tag 1, a two-byte character count, then UTF-16 little-endian characters, e.g. ab gives 7
        // bytes: 1, 2, 0, then a, 0, b, 0.
        node.Data = new byte[3 + text.Length * 2];
        node.Data[0] = 1;
        Array.Copy(BitConverter.GetBytes(text.Length), 0, node.Data, 1, 2);
        Array.Copy(Encoding.Unicode.GetBytes(text), 0, node.Data, 3, text.Length * 2);
    }

#pragma warning restore 0067, 0649, 0169

    private static char[] FormulaOperators;
    private static string ErrorMessage;
    /// <summary>
    /// Number of bytes reserved for the extra parts in Serialize; a nonzero value makes Serialize
    /// emit the count word and parts.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Byte arrays appended after the tokens, in list order.
    /// </summary>
    private ArrayList cachedParts;
    private Cell4 cell;
    private int ColumnOffset;
    private int RowOffset;
    private Workbook2 Book;
    /// <summary>
    /// Bit 0x1 is the dirty state and bit 0x10 the compressed state.
    /// </summary>
    private byte flags;
    /// <summary>
    /// When true, the next Serialize adds and writes one 4-byte prefix token and then clears it.
    /// </summary>
    private bool hasPrefixWritten;
}
