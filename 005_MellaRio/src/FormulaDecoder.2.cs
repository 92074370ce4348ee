/*
 * Rebuilds formula text from a parsed node tree by appending pieces to a StringBuilder.
 * AppendFormula switches on the first byte of each node's data. Operator nodes recurse into their
 * children and place node.Name before, between or after them. Leaf nodes read literals or
 * references straight from the byte data at fixed positions, handing cell and area references to
 * the Decode methods and sheet prefixes to ReferenceFormatter2.axui. The row, column and relative
 * arguments are passed unchanged into every recursive call, so nested references resolve against
 * the same cell.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Recursion depth follows the depth of the node tree. Each case appends only its own text, and
    /// any first byte not listed falls to default and appends nothing.
    /// </summary>
    internal void AppendFormula(StringBuilder builder, RecordNode node, int row, int column, bool relative)
    {
        // Every literal fragment this method emits comes from RecordTableEnumerator.b called with
        // this key.
        int textKey = 14;
        int offset = 0;
        byte[] data = node.Data;
        // This byte selects the case; leaf cases read their payload at positions counted from it,
        // starting at data[1].
        byte ptg = data[0];
        switch (ptg)
        {
            // Infix form: first child, then Name, then second child. For example, children that
            // render as 1 and 2 with a Name of "+" produce "1+2".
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
                AppendFormula(builder, (RecordNode)node.Children[0], row, column, relative);
                builder.Append(node.Name);
                AppendFormula(builder, (RecordNode)node.Children[1], row, column, relative);
                return;

            // Prefix form: Name goes before the single child.
            case 0x12:
            case 0x13:
                builder.Append(node.Name);
                AppendFormula(builder, (RecordNode)node.Children[0], row, column, relative);
                return;

            // Postfix form: Name goes after the single child.
            case 0x14:
                AppendFormula(builder, (RecordNode)node.Children[0], row, column, relative);
                builder.Append(node.Name);
                return;

            // The single child is wrapped between two fragments.
            case 0x15:
                builder.Append(RecordTableEnumerator.b("", textKey));
                AppendFormula(builder, (RecordNode)node.Children[0], row, column, relative);
                builder.Append(RecordTableEnumerator.b("", textKey));
                return;

            // Layout read here: data[1] is the character count and data[2] a flag; the characters
            // start at data[3], two bytes each when the flag is nonzero, otherwise one byte each.
            case 0x17:
                try
                {
                    string text = null;
                    offset++;
                    byte length = data[offset];
                    if (data[offset + 1] != 0)
                    {
                        // Reads 2 * length bytes as UTF-16LE, so a count of 3 reads data[3]
                        // through data[8].
                        text = Encoding.Unicode.GetString(data, offset + 2, 2 * length);
                        offset += 2 * length + 2;
                    }
                    else
                    {
                        // Builds a UTF-16LE buffer in which only the even slots are filled and the
                        // odd high bytes stay zero. With a count of 3, slots 0, 2 and 4 take
                        // data[3], data[4] and data[5]. Zero source bytes become commas.
                        byte[] chars = new byte[2 * length];
                        for (int charIndex = 0; charIndex < 2 * length; charIndex++)
                        {
                            if (charIndex % 2 != 0)
                                continue;
                            byte value = data[charIndex / 2 + offset + 2];
                            chars[charIndex] = value == 0 ? (byte)',' : value;
                        }
                        text = Encoding.Unicode.GetString(chars, 0, chars.Length);
                        offset += length + 2;
                    }
                    builder.Append(RecordTableEnumerator.b("", textKey));
                    if (text != null && text != "")
                    {
                        text = text.Replace(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey));
                        builder.Append(text);
                    }
                    builder.Append(RecordTableEnumerator.b("", textKey));
                }
                catch
                {
                    // Any exception in the block, including reads past the end of a short data
                    // array, is replaced by a FormulaException with UnknownRecord, and the
                    // original exception is dropped.
                    throw new FormulaException(ErrorCode3.UnknownRecord, RecordTableEnumerator.b("", textKey));
                }
                return;

            case 0x18:
                // ReadFormulaText starts at offset 0, so its kind byte is data[1].
                string formulaText = ReadFormulaText(data, ref offset, row, column);
                builder.Append(formulaText);
                return;

            case 0x19:
                // Nothing is emitted unless the node has both a Name and at least one child. The
                // children are appended back to back with no separator added here.
                if (node.Name != null && node.Children.Count > 0)
                {
                    builder.Append(node.Name);
                    builder.Append(RecordTableEnumerator.b("", textKey));
                    for (int attrIndex = 0; attrIndex < node.Children.Count; attrIndex++)
                        AppendFormula(builder, (RecordNode)node.Children[attrIndex], row, column, relative);
                    builder.Append(RecordTableEnumerator.b("", textKey));
                }
                return;

            case 0x1C:
                offset++;
                // Only data[1] is read, and CodeConverter.FormatByteKind turns it into text.
                builder.Append(CodeConverter.FormatByteKind(data[offset]));
                offset++;
                return;

            case 0x1D:
                if (data[1] != 0)
                    builder.Append(RecordTableEnumerator.b("", textKey));
                else
                    builder.Append(RecordTableEnumerator.b("", textKey));
                return;

            case 0x1E:
                // Reads a two-byte unsigned value at data[1..2] in BitConverter's platform byte
                // order, giving 0 to 65535. Invariant culture keeps group separators out.
                ushort intValue = BitConverter.ToUInt16(data, 1);
                builder.Append(intValue.ToString(CultureInfo.InvariantCulture));
                return;

            case 0x1F:
                // Reads an eight-byte double at data[1].
                double number = BitConverter.ToDouble(data, 1);
                // The upper test is on the signed value and the lower test on the magnitude. So
                // 1e22 and 0 use ToString under the current culture, while -1e22 and 3.5 go to
                // NumberFormatter2.aubz.
                if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    builder.Append(number.ToString());
                else
                    builder.Append(NumberFormatter2.aubz(number));
                return;

            case 0x20:
            case 0x40:
            case 0x60:
                // The first child must be a jagged object array. Columns are joined with ',' and
                // rows with ';', so {{1,2},{3,4}} becomes "1,2;3,4".
                object[][] rows = node.Children != null && node.Children.Count != 0
                    ? (object[][])node.Children[0]
                    : null;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    for (int columnIndex = 0; columnIndex < rows[rowIndex].Length; columnIndex++)
                    {
                        builder.Append(rows[rowIndex][columnIndex]);
                        if (columnIndex != rows[rowIndex].Length - 1)
                            builder.Append(',');
                    }
                    if (rowIndex != rows.Length - 1)
                        builder.Append(';');
                }
                offset += 8;
                return;

            case 0x21:
            case 0x22:
            case 0x41:
            case 0x42:
            case 0x61:
            case 0x62:
                // Call form: Name, an opening fragment, each child in order, then a closing
                // fragment. This case adds no separators between the children.
                builder.Append(node.Name);
                builder.Append(RecordTableEnumerator.b("", textKey));
                for (int argIndex = 0; argIndex < node.Children.Count; argIndex++)
                    AppendFormula(builder, (RecordNode)node.Children[argIndex], row, column, relative);
                builder.Append(RecordTableEnumerator.b("", textKey));
                return;

            case 0x23:
            case 0x43:
            case 0x63:
                // AppendName reads the name's payload from data[1] onward.
                AppendName(builder, data, 1);
                return;

            case 0x24:
            case 0x44:
            case 0x64:
                builder.Append(DecodeSingleReference(data, 1));
                return;

            case 0x25:
            case 0x45:
            case 0x65:
                // This area path passes the caller's relative flag through.
                builder.Append(DecodeAreaReference(data, 1, row, column, relative));
                return;

            case 0x2A:
            case 0x4A:
            case 0x6A:
                // Only a constant fragment is written and the payload is not read.
                builder.Append(RecordTableEnumerator.b("", textKey));
                return;

            case 0x2C:
            case 0x4C:
            case 0x6C:
                // The current row and column are passed so the decoder can resolve the reference
                // against this cell.
                builder.Append(DecodeCellReference(data, 1, row, column));
                return;

            case 0x2D:
            case 0x4D:
            case 0x6D:
                // This area path always decodes as relative, whatever the caller passed.
                builder.Append(DecodeAreaReference(data, 1, row, column, true));
                return;

            case 0x39:
            case 0x59:
            case 0x79:
            {
                // The two-byte value at data[1] is mapped through context.tds().mfa to a link
                // index. The name index at data[3] is one-based, so every lookup below subtracts
                // 1.
                offset++;
                int nameSheet = BitConverter.ToUInt16(data, offset);
                int linkIndex = context.tds().mfa(nameSheet);
                FilePath link = null;
                // A link flagged IsRelative is dropped, so such names take the local path. So does
                // a link index at or past the end of context.tel().
                if (context.tel() != null && linkIndex < context.tel().Count)
                {
                    link = context.tel().ajyu(linkIndex);
                    if (link.IsRelative)
                        link = null;
                }
                offset += 2;
                int nameIndex = BitConverter.ToUInt16(data, offset);
                if (link == null)
                {
                    // A nonzero aaft() is a one-based index into context.tdj, which gives the
                    // sheet prefix; zero emits the bare aafj() text.
                    CellReference4 localName = context.tcs().qqj(nameIndex - 1);
                    if (localName.aaft() != 0)
                    {
                        string sheet = context.tdj(localName.aaft() - 1).loo();
                        // The sheet name is wrapped when it contains any of three fragments, or
                        // when NameValidator.bbkf or FormulaReferenceParser.IsValidReference
                        // returns true for it.
                        if (sheet.IndexOf(RecordTableEnumerator.b("", textKey)) != -1
                            || sheet.IndexOf(RecordTableEnumerator.b("", textKey)) != -1
                            || sheet.IndexOf(RecordTableEnumerator.b("", textKey)) != -1
                            || NameValidator.bbkf(sheet)
                            || FormulaReferenceParser.IsValidReference(sheet))
                        {
                            sheet = RecordTableEnumerator.b("", textKey) + sheet + RecordTableEnumerator.b("", textKey);
                        }
                        builder.Append(sheet + RecordTableEnumerator.b("", textKey) + localName.aafj());
                    }
                    else
                    {
                        builder.Append(localName.aafj());
                    }
                }
                else if (link.IsAbsolute)
                {
                    // Absolute links emit only the entry's name, uppercased, with no workbook or
                    // sheet prefix.
                    ExternalName absoluteEntry = (ExternalName)link.Entries[nameIndex - 1];
                    builder.Append(absoluteEntry.axux().ToUpper());
                }
                else if (link.Mode != 0)
                {
                    // A nonzero Mode other than Combined returns with nothing appended for this
                    // node.
                    if (link.Mode != ValueKind6.Combined)
                        return;
                    // When biffVersion is not 1, the two halves from SplitPath are written around
                    // a fragment. At version 1, externalNames[linkIndex] is written in brackets.
                    if (biffVersion != 1)
                    {
                        string firstPart, secondPart;
                        link.SplitPath(out firstPart, out secondPart);
                        builder.Append(firstPart);
                        builder.Append(RecordTableEnumerator.b("", textKey));
                        builder.Append(secondPart);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(externalNames[linkIndex]);
                        builder.Append(']');
                    }
                    builder.Append(RecordTableEnumerator.b("", textKey));
                    ExternalName combinedEntry = (ExternalName)link.Entries[nameIndex - 1];
                    builder.Append('\'');
                    builder.Append(combinedEntry.axux().ToUpper());
                    builder.Append('\'');
                }
                else
                {
                    // Mode zero: a sheet segment is chosen through context.tds().mfc and kept only
                    // if its index is inside Segments. Otherwise it stays null and the brackets
                    // are left out.
                    string sheetPart = null;
                    if (link.Segments != null)
                    {
                        int segmentIndex = context.tds().mfc(nameSheet);
                        if (segmentIndex >= 0 && segmentIndex < link.Segments.Length)
                            sheetPart = link.Segments[segmentIndex];
                    }
                    // When biffVersion is not 1, the whole prefix is always single-quoted. For
                    // example, a Prefix of Book1 with segment Data gives '[Book1]Data'. At version
                    // 1, quotes appear only when bbkh returns true for the segment.
                    if (biffVersion != 1)
                    {
                        builder.Append('\'');
                        if (sheetPart != null)
                            builder.Append('[');
                        builder.Append(link.Prefix);
                        if (sheetPart != null)
                        {
                            builder.Append(']');
                            builder.Append(sheetPart);
                        }
                        builder.Append('\'');
                    }
                    else
                    {
                        bool quoted = sheetPart != null ? NameValidator.bbkh(sheetPart) : false;
                        if (quoted)
                            builder.Append('\'');
                        builder.Append('[');
                        builder.Append(externalNames[linkIndex]);
                        builder.Append(']');
                        if (sheetPart != null)
                            builder.Append(sheetPart);
                        if (quoted)
                            builder.Append('\'');
                    }
                    builder.Append(RecordTableEnumerator.b("", textKey));
                    ExternalName pathEntry = (ExternalName)link.Entries[nameIndex - 1];
                    builder.Append(pathEntry.axux().ToUpper());
                }
                offset += 4;
                return;
            }

            case 0x3A:
            case 0x5A:
            case 0x7A:
            {
                offset++;
                int sheetIndex = BitConverter.ToUInt16(data, offset);
                // The sheet prefix and '!' are always written. If the formatted name starts with
                // '#', the reference bytes are skipped and no cell reference follows.
                string sheetName = ReferenceFormatter2.axui(sheetIndex, context, biffVersion, externalNames);
                builder.Append(sheetName);
                builder.Append('!');
                if (sheetName[0] == '#')
                {
                    offset += 6;
                    return;
                }
                offset += 2;
                // The single reference starts at data[3], after the one-byte code and the two-byte
                // sheet index.
                builder.Append(DecodeSingleReference(data, offset));
                offset += 4;
                return;
            }

            case 0x3B:
            case 0x5B:
            case 0x7B:
            {
                offset++;
                int sheetIndex = BitConverter.ToUInt16(data, offset);
                string sheetName = ReferenceFormatter2.axui(sheetIndex, context, biffVersion, externalNames);
                builder.Append(sheetName);
                builder.Append('!');
                if (sheetName[0] == '#')
                {
                    offset += 10;
                    return;
                }
                offset += 2;
                // The area reference starts at data[3] and receives the caller's relative flag.
                builder.Append(DecodeAreaReference(data, offset, row, column, relative));
                offset += 8;
                return;
            }

            case 0x3C:
            case 0x3D:
            case 0x5C:
            case 0x5D:
            case 0x7C:
            case 0x7D:
                // Only a constant fragment is written and the payload is not read.
                builder.Append(RecordTableEnumerator.b("", textKey));
                return;

            default:
                return;
        }
    }

    /// <summary>
    /// The byte at offset + 1 selects the kind, and offset is advanced by ref: 6 for kinds 7 and
    /// 29, 14 for kind 25, and 1 otherwise. Lookup failures return a fragment instead of throwing.
    /// </summary>
    private string ReadFormulaText(byte[] data, ref int offset, int row, int column)
    {
        int textKey = 6;
        byte kind = data[offset + 1];
        if (kind == 7)
        {
            offset += 6;
            if (externalLinks == null)
                return RecordTableEnumerator.b("", textKey);
            // Offset was already advanced by 6, so with a starting offset of 0 this reads the
            // two-byte value at data[2..3] and the byte at data[4]. Only a string display value is
            // returned.
            Cell4 cell = externalLinks.uaz().loi().agqt(BitConverter.ToUInt16(data, offset - 4), data[offset - 2] & 255);
            if (cell == null)
                return RecordTableEnumerator.b("", textKey);
            object value = cell.GetDisplayValue();
            if (!(value is string))
                return RecordTableEnumerator.b("", textKey);
            return (string)value;
        }
        if (kind == 25)
        {
            // The parser receives offset before it is advanced past the 14 bytes.
            string arrayText = ArrayFormulaParser.baqv(context, externalLinks, data, offset, row, column);
            offset += 14;
            return arrayText;
        }
        if (kind == 29)
        {
            // Reads a four-byte integer at offset + 2. The result then depends on the runtime type
            // of context.tcm(): DefinedName formats it using biffVersion, BindingContext uses
            // amfg, and any other type yields a fragment.
            int index = BitConverter.ToInt32(data, offset + 2);
            offset += 6;
            if (context.tcm() == null)
                return RecordTableEnumerator.b("", textKey);
            if (context.tcm() is DefinedName)
            {
                DefinedName definedName = (DefinedName)context.tcm();
                return definedName.FormatReference(index, biffVersion);
            }
            if (!(context.tcm() is BindingContext))
                return RecordTableEnumerator.b("", textKey);
            BindingContext binding = (BindingContext)context.tcm();
            return binding.amfg(index);
        }
        offset += 1;
        return RecordTableEnumerator.b("", textKey);
    }
}
