/*
 * Converts a block of formula tokens in a byte array into formula text that starts with '='. The
 * tokens come in postfix order, one code byte followed by a fixed or self-described payload.
 * Operands append their text to the shared builder and push their start position onto a stack.
 * Operators pop or read that stack to insert their text at the right place, which rebuilds infix
 * order. Helper members of the class read the operand payloads: references, names, numbers and
 * nested structures. DecodeTokens picks the token range from its arguments and returns null as
 * soon as it meets a token it does not handle.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Returns the decoded text, or null for any token code the switch does not list or any name
    /// link kind it cannot render. Row and column are the cell the formula belongs to and are
    /// passed to the reference readers that resolve relative addresses. The length and offset
    /// arguments choose one of three ways to find the token block, with -1 meaning "not given".
    /// </summary>
    internal string DecodeTokens(int offset, int length, byte[] data, int row, int column, bool useRelativeReferences)
    {
        // Decoding runs to the end of the array unless one of the branches below narrows the
        // range.
        int end = data.Length;

        // An explicit length means the tokens occupy offset to offset+length. The stored position
        // points 4 bytes past that range.
        if (length != -1)
        {
            this.tokenIndex = length;
            this.position = offset + length + 4;
            end = offset + length;
        }
        else if (offset != -1)
        {
            // No length but a real offset: decoding starts at the given offset and runs to the end
            // of the array, and the stored counters are reset to zero.
            this.tokenIndex = 0;
            this.position = 0;
            end = data.Length;
        }
        else
        {
            // Neither value given: the first four bytes hold the token length and tokens start
            // right after them. For example, a stored length of 10 gives tokens in bytes 4..13,
            // end 14 and position 18.
            offset = 4;
            this.tokenIndex = BitConverter.ToInt32(data, 0);
            this.position = offset + this.tokenIndex + 4;
            end = offset + this.tokenIndex;
        }

        // The builder is an instance field that is recreated on every call. Other members of this
        // class can therefore see the text being built during decoding.
        builder = new StringBuilder(256);
        // Stack of builder indexes, one per pending operand, each marking where that operand's
        // text begins. Operators use the top entry to place their text in front of or around the
        // most recent operand.
        ArrayList operandStarts = new ArrayList();

        // Each case must advance offset by exactly the size of its token. A wrong size misreads
        // every following token. If the last token runs past end, the loop stops without error.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // These codes are not decoded, so the whole formula yields null rather than
                // partial text.
                case 1:
                case 2:
                {
                    return null;
                }
                // Binary operators pop the second operand's start and insert the symbol there,
                // which places it between the two operands. For example, operands "1" and "2"
                // leave starts [0,1]. Popping 1 and inserting there gives "1+2", and the remaining
                // [0] now stands for the combined expression.
                case 3:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '+');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 4:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '-');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 5:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '*');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 6:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '/');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 7:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '^');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 8:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '&');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 9:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '<');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 10:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 11:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '=');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 12:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 13:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, '>');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 14:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 15:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 16:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                case 17:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                }
                // These two insert text before the most recent operand but leave its start on the
                // stack, so the operand count is unchanged and the result stays a single operand.
                case 18:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    offset++;
                    break;
                }
                case 19:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    offset++;
                    break;
                }
                // Appends at the current end, after the last operand, without touching the stack.
                case 20:
                {
                    builder.Append("");
                    offset++;
                    break;
                }
                // Places text both in front of and after the most recent operand, wrapping it
                // while keeping its stack entry.
                case 21:
                {
                    int index = (int)operandStarts[operandStarts.Count - 1];
                    builder.Insert(index, "");
                    builder.Append("");
                    offset++;
                    break;
                }
                case 22:
                {
                    // Records the current builder length as a new operand start without writing
                    // any text. Only the code byte is consumed.
                    operandStarts.Add(builder.Length);
                    offset++;
                    break;
                }
                case 23:
                {
                    // The payload is a 16-bit character count followed by that many UTF-16 code
                    // units. The operand start is pushed before the surrounding text is added.
                    try
                    {
                        offset++;
                        int textLength = BitConverter.ToUInt16(data, offset);
                        operandStarts.Add(builder.Length);
                        builder.Append("");
                        if (textLength > 0)
                        {
                            // Reads 2 bytes per character starting just after the count. A zero
                            // count skips the read and emits only the surrounding text.
                            string text = Encoding.Unicode.GetString(data, offset + 2, 2 * textLength);
                            text = text.Replace("", "");
                            // When sourceIndex is 1 the text goes through ValueFormatter.Escape;
                            // otherwise it is copied as read.
                            if (this.sourceIndex != 1)
                            {
                                builder.Append(text);
                            }
                            else
                            {
                                builder.Append(ValueFormatter.Escape(text));
                            }
                        }
                        builder.Append("");
                        // Skips the count and the characters. For example, a count of 3 advances 2
                        // + 6 = 8 bytes past the code byte.
                        offset += 2 * textLength + 2;
                    }
                    catch
                    {
                        // Any failure while reading, such as a count that runs past the array,
                        // surfaces as a RecordException with ReadFailed.
                        throw new RecordException(ErrorCode.ReadFailed, "ReadPtgStr");
                    }
                    break;
                }
                case 24:
                {
                    // ReadFormulaToken moves offset itself through the ref argument. The start is
                    // recorded after the read but before the append, so it still marks where this
                    // text begins.
                    string text = this.ReadFormulaToken(data, ref offset, row, column);
                    operandStarts.Add(builder.Length);
                    builder.Append(text);
                    break;
                }
                case 25:
                {
                    offset++;
                    // SkipTokenBlock returns the offset to continue from and receives the operand
                    // stack. No start is pushed here.
                    offset = SkipTokenBlock(data, offset, operandStarts);
                    break;
                }
                case 28:
                {
                    // Two-byte token: the second byte is mapped to text by
                    // RecordCodeLookup.ByteToRecordName.
                    operandStarts.Add(builder.Length);
                    offset++;
                    builder.Append(RecordCodeLookup.ByteToRecordName(data[offset]));
                    offset++;
                    break;
                }
                case 29:
                {
                    // Two-byte token whose second byte is a flag: any nonzero value selects the
                    // first text and zero selects the second.
                    offset++;
                    operandStarts.Add(builder.Length);
                    if (data[offset] != 0)
                    {
                        builder.Append("");
                    }
                    else
                    {
                        builder.Append("");
                    }
                    offset++;
                    break;
                }
                case 30:
                {
                    // Three-byte token carrying an unsigned 16-bit integer. It is written with the
                    // invariant culture, so no group separators or locale digits appear.
                    ushort value = BitConverter.ToUInt16(data, offset + 1);
                    operandStarts.Add(builder.Length);
                    builder.Append(value.ToString(CultureInfo.InvariantCulture));
                    offset += 3;
                    break;
                }
                case 31:
                {
                    // Nine-byte token carrying an 8-byte double. Values at or above 1e21, or with
                    // magnitude at or below 1e-21 (including 0), use the default ToString. All
                    // others go through NumberFormatter2.Format.
                    double number = BitConverter.ToDouble(data, offset + 1);
                    operandStarts.Add(builder.Length);
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    {
                        builder.Append(number.ToString());
                    }
                    else
                    {
                        builder.Append(NumberFormatter2.Format(number));
                    }
                    offset += 9;
                    break;
                }
                // Codes that differ by 32 and 64 are handled identically in every group below;
                // only the low five bits select the behaviour.
                case 32:
                case 64:
                case 96:
                {
                    // BuildFormulaText is given the operand stack but not the offset. The token is
                    // then treated as a fixed 15 bytes, code byte included.
                    this.BuildFormulaText(data, operandStarts);
                    offset += 15;
                    break;
                }
                case 33:
                case 65:
                case 97:
                {
                    // RenderTokens reads from the byte after the code and shares the operand
                    // stack. The token is 3 bytes in total.
                    offset++;
                    this.RenderTokens(data, offset, operandStarts);
                    offset += 2;
                    break;
                }
                case 34:
                case 66:
                case 98:
                {
                    // DecodeFormula reads from the byte after the code and shares the operand
                    // stack. The token is 4 bytes in total.
                    offset++;
                    this.DecodeFormula(data, offset, operandStarts);
                    offset += 3;
                    break;
                }
                case 35:
                case 67:
                case 99:
                {
                    // AppendSheetName writes straight into the builder from the 4-byte payload, so
                    // the token is 5 bytes in total.
                    operandStarts.Add(builder.Length);
                    offset++;
                    this.AppendSheetName(builder, data, offset);
                    offset += 4;
                    break;
                }
                case 36:
                case 68:
                case 100:
                {
                    // ReadValueText formats the 6-byte payload as text, so the token is 7 bytes in
                    // total.
                    operandStarts.Add(builder.Length);
                    offset++;
                    builder.Append(this.ReadValueText(data, offset));
                    offset += 6;
                    break;
                }
                case 37:
                case 69:
                case 101:
                {
                    // ReadAreaReference formats the 12-byte payload, so the token is 13 bytes in
                    // total.
                    operandStarts.Add(builder.Length);
                    offset++;
                    builder.Append(this.ReadAreaReference(data, offset));
                    offset += 12;
                    break;
                }
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                {
                    // These tokens produce no text and push no operand; only their 7 bytes are
                    // skipped.
                    offset += 7;
                    break;
                }
                case 41:
                case 73:
                case 105:
                {
                    // Skipped as a 3-byte token with no output.
                    offset += 3;
                    break;
                }
                case 42:
                case 74:
                case 106:
                {
                    // Pushes an operand with fixed text and skips the whole 7-byte token, ignoring
                    // its payload.
                    operandStarts.Add(builder.Length);
                    builder.Append("");
                    offset += 7;
                    break;
                }
                case 43:
                case 75:
                case 107:
                {
                    // Same as above for a 13-byte token.
                    operandStarts.Add(builder.Length);
                    builder.Append("");
                    offset += 13;
                    break;
                }
                case 44:
                case 76:
                case 108:
                {
                    operandStarts.Add(builder.Length);
                    offset++;
                    // The single-reference reader receives the formula's row and column to resolve
                    // relative parts; the payload is 6 bytes.
                    builder.Append(this.ReadSingleReference(data, offset, row, column));
                    offset += 6;
                    break;
                }
                case 45:
                case 77:
                case 109:
                {
                    operandStarts.Add(builder.Length);
                    offset++;
                    // Area counterpart of the previous case, resolved against row and column, with
                    // a 12-byte payload.
                    builder.Append(this.ReadRelativeAreaReference(data, offset, row, column));
                    offset += 12;
                    break;
                }
                case 57:
                case 89:
                case 121:
                {
                    // Name token layout after the code byte: a 16-bit reference index, then 4
                    // bytes whose first two hold a 1-based name index. The token totals 7 bytes.
                    operandStarts.Add(builder.Length);
                    offset++;
                    int referenceIndex = BitConverter.ToUInt16(data, offset);
                    // The reference index is mapped to a link index. A link is used only when the
                    // link table exists and that index is inside it.
                    int linkIndex = sheetContext.ExternSheets.GetLinkIndex(referenceIndex);
                    PathValue link = null;
                    if (sheetContext.ExternalLinks != null && linkIndex < sheetContext.ExternalLinks.Count)
                    {
                        link = sheetContext.ExternalLinks.GetLink(linkIndex);
                        if (link.IsRelative)
                        {
                            // Relative links are discarded, so the name is looked up among the
                            // workbook's own defined names.
                            link = null;
                        }
                    }
                    offset += 2;
                    int nameIndex = BitConverter.ToUInt16(data, offset);

                    if (link == null)
                    {
                        // Name indexes are 1-based, so 1 selects the first defined name.
                        Formula3 definedName = sheetContext.DefinedNames.GetItem(nameIndex - 1);
                        // A nonzero SheetIndex is a 1-based worksheet index, and the name is
                        // written with that sheet's name as a qualifier.
                        if (definedName.SheetIndex != 0)
                        {
                            string sheetName = sheetContext.GetWorksheet(definedName.SheetIndex - 1).Name;
                            // The sheet name is wrapped when it contains any of the listed texts,
                            // has special characters or reads like a cell reference. Without the
                            // wrapper it could be parsed as something else.
                            if (sheetName.IndexOf("") != -1
                                || sheetName.IndexOf("") != -1
                                || sheetName.IndexOf("") != -1
                                || NameValidator2.HasSpecialCharacters(sheetName)
                                || NameValidator.IsCellReference(sheetName))
                            {
                                sheetName = "" + sheetName + "";
                            }
                            builder.Append(sheetName + "" + definedName.Name);
                        }
                        else if (this.sourceIndex == 1)
                        {
                            // With sourceIndex 1, a workbook-level name gets fixed leading text
                            // instead of a file name.
                            builder.Append("");
                            builder.Append(definedName.Name);
                        }
                        else
                        {
                            // Otherwise the name is qualified with the workbook's file name and
                            // '!', quoted when NeedsQuoting says so. With no file path the bare
                            // name is written.
                            string filePath = sheetContext.Workbook.FilePath;
                            if (filePath != null)
                            {
                                string fileName = PathHelper.GetFileName(filePath);
                                if (NameValidator2.NeedsQuoting(fileName))
                                {
                                    builder.Append('\'');
                                    builder.Append(fileName);
                                    builder.Append('\'');
                                }
                                else
                                {
                                    builder.Append(fileName);
                                }
                                builder.Append('!');
                            }
                            builder.Append(definedName.Name);
                        }
                    }
                    else if (link.IsAbsolute)
                    {
                        // For absolute links the entry is read from the link's own list and
                        // upper-cased. Under sourceIndex 1 it gets a prefix when
                        // RequiresFunctionPrefix asks for one.
                        DefinedName addInName = (DefinedName)link.Entries[nameIndex - 1];
                        if (this.sourceIndex == 1 && FormulaToken4.RequiresFunctionPrefix(addInName.Name))
                        {
                            builder.Append("");
                        }
                        builder.Append(addInName.Name.ToUpper());
                    }
                    else if (link.Kind == ReferenceKind3.External || link.Kind == ReferenceKind3.Path)
                    {
                        string sheetName = null;
                        if (link.Segments != null)
                        {
                            // The sheet name comes from the link's segments only when the mapped
                            // sheet index is inside that array; otherwise it stays null.
                            int sheetIndex = sheetContext.ExternSheets.GetSheetIndex(referenceIndex);
                            if (sheetIndex >= 0 && sheetIndex < link.Segments.Length)
                            {
                                sheetName = link.Segments[sheetIndex];
                            }
                        }

                        // Here the whole target is quoted: just the primary value when there is no
                        // sheet, or the primary in brackets followed by the sheet name.
                        if (this.sourceIndex != 1)
                        {
                            builder.Append('\'');
                            if (sheetName != null)
                            {
                                builder.Append('[');
                            }
                            builder.Append(link.Primary);
                            if (sheetName != null)
                            {
                                builder.Append(']');
                                builder.Append(sheetName);
                            }
                            builder.Append('\'');
                        }
                        else
                        {
                            // Under sourceIndex 1 the link is written as a bracketed entry from
                            // offsetMap. Quotes are added only when a sheet name exists and needs
                            // them.
                            bool quoteSheet = sheetName != null && NameValidator2.RequiresQuoting(sheetName);
                            if (quoteSheet)
                            {
                                builder.Append('\'');
                            }
                            builder.Append('[');
                            builder.Append(offsetMap[linkIndex]);
                            builder.Append(']');
                            if (sheetName != null)
                            {
                                builder.Append(sheetName);
                            }
                            if (quoteSheet)
                            {
                                builder.Append('\'');
                            }
                        }

                        // The external name itself is quoted only when it is non-null and
                        // NeedsQuoting reports true.
                        builder.Append("");
                        DefinedName externalName = (DefinedName)link.Entries[nameIndex - 1];
                        bool quoteName = externalName.Name != null && NameValidator2.NeedsQuoting(externalName.Name);
                        if (quoteName)
                        {
                            builder.Append('\'');
                        }
                        builder.Append(externalName.Name);
                        if (quoteName)
                        {
                            builder.Append('\'');
                        }
                    }
                    else if (link.Kind == ReferenceKind3.Dde)
                    {
                        if (this.sourceIndex != 1)
                        {
                            string application;
                            string topic;
                            // SplitValue breaks the link value into the application and topic
                            // parts that are written around the separator.
                            link.SplitValue(out application, out topic);
                            builder.Append(application);
                            builder.Append("");
                            builder.Append(topic);
                        }
                        else
                        {
                            // Under sourceIndex 1 the bracketed offsetMap entry replaces
                            // application and topic.
                            builder.Append('[');
                            builder.Append(offsetMap[linkIndex]);
                            builder.Append(']');
                        }
                        builder.Append("");
                        // The item name is always quoted and upper-cased for this link kind.
                        DefinedName item = (DefinedName)link.Entries[nameIndex - 1];
                        builder.Append('\'');
                        builder.Append(item.Name.ToUpper());
                        builder.Append('\'');
                    }
                    else
                    {
                        // Any other link kind cannot be rendered, so the whole formula is
                        // abandoned.
                        return null;
                    }
                    // Skips the name index and the two bytes after it.
                    offset += 4;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    // 3D single reference: a 16-bit reference index, then a 6-byte cell payload,
                    // for 9 bytes in total.
                    operandStarts.Add(builder.Length);
                    offset++;
                    int referenceIndex = BitConverter.ToUInt16(data, offset);
                    string reference = ExternalReferenceFormatter.BuildReferenceText(referenceIndex, sheetContext, this.sourceIndex, offsetMap);
                    builder.Append(reference);
                    builder.Append('!');
                    // Text starting with '#' marks a reference that cannot be resolved. The cell
                    // payload is skipped unread, 2 + 6 bytes.
                    if (reference.Length != 0 && reference[0] == '#')
                    {
                        offset += 8;
                        break;
                    }
                    offset += 2;
                    // The flag chooses between reading the cell as a value or resolving it against
                    // the formula's row and column.
                    if (!useRelativeReferences)
                    {
                        builder.Append(this.ReadValueText(data, offset));
                    }
                    else
                    {
                        builder.Append(this.ReadSingleReference(data, offset, row, column));
                    }
                    offset += 6;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    operandStarts.Add(builder.Length);
                    offset++;
                    // 3D area reference: a 16-bit reference index, then a 12-byte area payload,
                    // for 15 bytes in total. An unresolvable '#' reference skips both parts.
                    int referenceIndex = BitConverter.ToUInt16(data, offset);
                    string reference = ExternalReferenceFormatter.BuildReferenceText(referenceIndex, sheetContext, this.sourceIndex, offsetMap);
                    builder.Append(reference);
                    builder.Append('!');
                    if (reference.Length != 0 && reference[0] == '#')
                    {
                        offset += 14;
                        break;
                    }
                    offset += 2;
                    builder.Append(this.ReadAreaReference(data, offset));
                    offset += 12;
                    break;
                }
                case 60:
                case 92:
                case 124:
                {
                    operandStarts.Add(builder.Length);
                    offset++;
                    int referenceIndex = BitConverter.ToUInt16(data, offset);
                    string reference = ExternalReferenceFormatter.BuildReferenceText(referenceIndex, sheetContext, this.sourceIndex, offsetMap);
                    builder.Append(reference);
                    // For these tokens the cell payload is never read: '!' follows a '#'
                    // reference, and fixed text follows any other.
                    if (reference[0] == '#')
                    {
                        builder.Append('!');
                    }
                    else
                    {
                        builder.Append("");
                    }
                    // Skips the reference index and the 6-byte payload.
                    offset += 8;
                    break;
                }
                case 61:
                case 93:
                case 125:
                {
                    operandStarts.Add(builder.Length);
                    offset++;
                    int referenceIndex = BitConverter.ToUInt16(data, offset);
                    string reference = ExternalReferenceFormatter.BuildReferenceText(referenceIndex, sheetContext, this.sourceIndex, offsetMap);
                    builder.Append(reference);
                    if (reference[0] == '#')
                    {
                        builder.Append('!');
                    }
                    else
                    {
                        builder.Append("");
                    }
                    // Area form of the previous case: skips the index and the 12-byte payload.
                    offset += 14;
                    break;
                }
                default:
                {
                    // Any code not listed, such as 26, 27 or 46 to 56, makes the whole formula
                    // undecodable.
                    return null;
                }
            }
        }
        // The leading '=' is added once, after all operands and operators have been placed.
        builder.Insert(0, '=');
        operandStarts = null;
        return builder.ToString();
    }
}
