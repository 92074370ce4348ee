/*
 * Reads parts of a sheet's XML with a forward-only XmlTextReader. ReadRoot checks two attributes
 * on the root element against patterns, stores them atomized in the reader's name table, and then
 * confirms the root's local name. Each ReadProperties overload walks the children of the current
 * element up to its end tag, dispatches on their local names and skips anything it does not
 * recognize. The style overload recurses into one nested element using a sub-style. The writer
 * overload requires an index child to have produced a format by the end of the element.
 */
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlParser
{
    #region Algorithm

    private void ReadRoot(XmlTextReader reader)
    {
        // Only significant whitespace is reported, so indentation between elements does not show
        // up as nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // MoveToContent skips the declaration, comments and processing instructions, so the
        // attributes below are read from the root element itself.
        reader.MoveToContent();
        string first = reader.GetAttribute(RecordTableEnumerator.b("", 8));
        string second = reader.GetAttribute(RecordTableEnumerator.b("", 8));
        string firstPattern = RecordTableEnumerator.b("", 8);
        string secondPattern = RecordTableEnumerator.b("", 8);
        // A missing attribute reaches Regex.IsMatch as null, which throws ArgumentNullException
        // instead of the RecordException below.
        if (!Regex.IsMatch(first, firstPattern) || !Regex.IsMatch(second, secondPattern))
        {
            throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 8));
        }
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the reader's own atomized instance of each string, and those
        // instances are what the fields keep.
        this.cachedFirst = nameTable.Add(first);
        this.cachedSecond = nameTable.Add(second);
        // The root is checked only after its attributes pass, and it must be an element with the
        // expected local name.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 8));
        }
    }

    private void ReadProperties(XmlTextReader reader, CellStyle6 style)
    {
        // Expects the reader on a start tag with content. Read moves to the first child, and the
        // loop stops at the matching end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Each branch consumes the current node through a helper or Skip, so every pass of the
            // loop moves the reader forward.
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 10))
                {
                    RichTextBuilder labels = this.ReadLineFormat(reader);
                    // A null result means nothing was read, and the style is left unchanged.
                    if (labels != null)
                    {
                        labels.WriteLabels(style, this.asdo);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 10))
                {
                    RichTextBuilder text = this.ReadShapeFormatOrDefault(reader);
                    // The style is only updated when a font was actually read.
                    if (text.currentFont != null)
                    {
                        text.ApplyStyleSource(this.context2, false);
                        style.rkj(ValueFormatter.angb(text.currentFont, this.asdo));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 10) && !reader.IsEmptyElement)
                {
                    AnchorInfo anchor = this.ReadOptionalFont(reader);
                    if (anchor != null)
                    {
                        anchor.ahjc(this.context2, style);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 10) && !reader.IsEmptyElement)
                {
                    // A nested element is parsed recursively into the sub-style returned by rli,
                    // using this same loop.
                    this.ReadProperties(reader, style.rli());
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the end tag so the caller's loop resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void ReadProperties(XmlTextReader reader, CellData cell)
    {
        if (!reader.IsEmptyElement)
        {
            // An empty element has no children or end tag, which is why it is skipped whole below.
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 9))
                    {
                        string value = this.ReadStringValue(reader);
                        if (value != null)
                        {
                            // Both setters run only for non-null text, so a missing value leaves
                            // the cell untouched.
                            cell.txr(true);
                            cell.txm(ValueFormatter.anhr(value));
                        }
                    }

                    else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                    {
                        string flag = this.ReadStringValue(reader);
                        // The flag is compared with two fixed strings. Any other value, including
                        // null, leaves the cell unchanged.
                        if (flag == RecordTableEnumerator.b("", 9))
                        {
                            cell.txv(true);
                        }
                        else if (flag == RecordTableEnumerator.b("", 9))
                        {
                            cell.txv(false);
                        }
                    }

                    else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                    {
                        string value = this.ReadStringValue(reader);
                        // Unlike the first branch, the value is passed on even when it is null.
                        cell.txi(ValueFormatter.anhr(value));
                    }

                    else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                    {
                        string value = this.ReadStringValue(reader);
                        cell.txq(ValueFormatter.anhr(value));
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        else
        {
            reader.Skip();
        }
    }

    private void ReadProperties(XmlTextReader reader, CellValueWriter writer)
    {
        // Stays null until an index child is read. A flag or font that appears before the index is
        // therefore ignored, so child order matters.
        CellFormat6 format = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 16))
                {
                    string indexText = this.ReadStringValue(reader);
                    if (indexText != null)
                    {
                        int index = ValueFormatter.anhs(indexText);
                        format = writer.abbx().rgs(index);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 16))
                {
                    string flag = this.ReadStringValue(reader);
                    // Any value other than the fixed string, null included, sets the flag.
                    if (format != null && flag != RecordTableEnumerator.b("", 16))
                    {
                        format.ttq(true);
                    }
                }
                else
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 16))
                    {
                        RichTextBuilder text = this.ReadShapeFormatOrDefault(reader);
                        if (text.currentFont != null && format != null)
                        {
                            text.ApplyStyleSource(this.context2, false);
                            format.ttu(ValueFormatter.angb(text.currentFont, this.asdo));
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Checked after the end tag is consumed: a body with no index, or with index text that
        // read as null, raises a parse error.
        if (format == null)
        {
            this.ThrowParseError(RecordTableEnumerator.b("", 16));
        }
    }
    #endregion
}
