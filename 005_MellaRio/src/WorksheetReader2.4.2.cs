/*
 * Reads spreadsheet XML elements with an XmlTextReader and applies their attribute values and
 * child text to objects reached through the shared context field. ReadPageSetup fills a
 * CellRange6: it resets it, applies recognised attributes, then collects two formula strings and
 * any space-separated list text from the children. SplitIntoList converts that list text into
 * CellRange4 items. ReadRangeElement walks child elements, reads each one's index and first/last
 * bounds through ReadIndexAttributes, and forwards them to one of two context targets, chosen by
 * the nested flag. Each reader method expects to start on its element's start tag and finishes
 * past its end tag.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
    /// <summary>
    /// The nested flag picks the child layout: when true each formula text sits inside an inner
    /// element; otherwise it is the child's own text.
    /// </summary>
    private void ReadPageSetup(XmlTextReader reader, bool nested)
    {
        string text = null;
        string text2 = null;
        string listText;
        // The four setters below reset three flags to false and the DataKind to None, so
        // attributes missing from the element leave these defaults rather than earlier values.
        CellRange6 range = context.lpz().bbda(context.lpz().bbcz());
        range.kdz(false);
        range.kef(false);
        range.kee(false);
        range.kdz(DataKind.None);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are matched; any namespaced attribute is
                // ignored.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    range.kdz(ValueFormatter.angv(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    range.kdz(ValueFormatter.angn(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.Value == RecordTableEnumerator.b("", 2))
                {
                    range.kdz(true);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.Value == RecordTableEnumerator.b("", 2))
                {
                    range.kef(true);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.Value == RecordTableEnumerator.b("", 2))
                {
                    range.kee(true);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    range.kee(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    range.kec(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("gC]c", 2))
                {
                    range.keh(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    range.kef(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    range.kdz(ValueFormatter.angw(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("qCL", 2))
                {
                    SplitIntoList(reader.Value, range.ker());
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    range.kdz(ValueFormatter.ango(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.Value == RecordTableEnumerator.b("", 2))
                {
                    range.kel(false);
                }
            }
            // Returns the reader from the last attribute to the element node, so IsEmptyElement
            // and Read below act on the element itself.
            reader.MoveToElement();
        }
        // A self-closing element is consumed here and the method returns early, so range.kdz(text,
        // text2) at the end is never called for it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        text = null;
        text2 = null;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Comment nodes are stepped over before MoveToContent, and the loop stops at this
            // element's end tag.
            if (reader.NodeType == XmlNodeType.Comment)
            {
                reader.Read();
                continue;
            }
            // ReadElementString moves the reader past the child it reads, so only the other
            // branches need an explicit Skip to move forward.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                if (nested)
                {
                    reader.Read();
                    // Scans the wrapper's children and keeps the text of the matching inner
                    // element; if it appears more than once, the last one wins, and ReadEndElement
                    // then consumes the wrapper's end tag.
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 2))
                        {
                            text = reader.ReadElementString();
                            // Non-empty text that does not already start with '=' gets a prefix
                            // prepended; empty or '='-prefixed text is kept as it is.
                            if (text != null && text != "" && text[0] != '=')
                            {
                                text = RecordTableEnumerator.b("", 2) + text;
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
                    text = reader.ReadElementString();
                    if (text != null && text != "" && text[0] != '=')
                    {
                        text = RecordTableEnumerator.b("", 2) + text;
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                if (nested)
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 2))
                        {
                            text2 = reader.ReadElementString();
                            if (text2 != null && text2 != "" && text2[0] != '=')
                            {
                                text2 = RecordTableEnumerator.b("", 2) + text2;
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
                    text2 = reader.ReadElementString();
                    if (text2 != null && text2 != "" && text2[0] != '=')
                    {
                        text2 = RecordTableEnumerator.b("", 2) + text2;
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                listText = reader.ReadElementString();
                // Empty list text is skipped; otherwise its items are appended to the same list
                // that the matching attribute also fills.
                if (listText != null && listText.Length > 0)
                {
                    SplitIntoList(listText, range.ker());
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Each string is passed through angg only when its child was present; range.kdz still
        // receives both values, and either may be null.
        if (text != null)
        {
            text = ValueFormatter.angg(text);
        }
        if (text2 != null)
        {
            text2 = ValueFormatter.angg(text2);
        }
        range.kdz(text, text2);
        // Consumes this element's end tag, leaving the reader on whatever follows it.
        reader.ReadEndElement();
    }

    private void SplitIntoList(string value, ArrayList list)
    {
        // Splits on single spaces and trims each part, so runs of spaces produce empty parts that
        // are dropped: "a  b " gives "a", "", "b", "", and two items are added.
        string[] parts = value.Split(' ');
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i].Trim();
            if (part.Length > 0)
            {
                CellRange4 item = ValueFormatter.angi(part);
                list.Add(item);
            }
        }
    }

    /// <summary>
    /// The nested flag selects the target and the column limit: 65535 when false, 255 when true.
    /// </summary>
    private void ReadRangeElement(XmlTextReader reader, bool nested)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        ValueFormatter.angb(reader);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace is compared by reference, not by value, so only a string that is the
            // same instance as namespaceUri matches; every other node is skipped.
            if (reader.NodeType != XmlNodeType.Element
                || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri)
                || reader.LocalName != RecordTableEnumerator.b("", 13))
            {
                reader.Skip();
                continue;
            }
            if (!nested)
            {
                // -1 marks an attribute as absent; a child with no index attribute is read and
                // skipped without effect.
                int index = -1;
                int first = -1;
                int last = -1;
                ReadIndexAttributes(reader, ref index, ref first, ref last);
                // ReadIndexAttributes leaves the reader on the element, so Skip consumes the whole
                // child, including any content.
                reader.Skip();
                if (index != -1)
                {
                    // With neither bound given, only the start value 0 and the index are passed;
                    // giving one bound switches to the three-argument call.
                    if (first == -1 && last == -1)
                    {
                        context.lnu().ameu(0, index);
                    }
                    else
                    {
                        if (first == -1)
                        {
                            first = 0;
                        }
                        // A missing first becomes 0, and a missing or larger last becomes 65535;
                        // for example first=3 with no last calls ameu(3, 65535, index).
                        if (last == -1 || last > 65535)
                        {
                            last = 65535;
                        }
                        context.lnu().ameu(first, last, index);
                    }
                }
            }
            else
            {
                int index = -1;
                int first = -1;
                int last = -1;
                ReadIndexAttributes(reader, ref index, ref first, ref last);
                reader.Skip();
                if (index != -1)
                {
                    if (first == -1 && last == -1)
                    {
                        // Here the index comes first in the call, the reverse of the ameu calls
                        // above.
                        context.lox().qpf(index, 0);
                    }
                    else
                    {
                        if (first == -1)
                        {
                            first = 0;
                        }
                        // Same defaulting with a cap of 255: first absent and last=300 gives
                        // qpf(index, 0, 255).
                        if (last == -1 || last > 255)
                        {
                            last = 255;
                        }
                        context.lox().qpf(index, first, last);
                    }
                }
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Overwrites each ref value only when its attribute is present, so the caller's -1 defaults
    /// mark absent attributes.
    /// </summary>
    private void ReadIndexAttributes(XmlTextReader reader, ref int index, ref int first, ref int last)
    {
        // With no attributes the reader stays on the element, so no MoveToElement is needed before
        // returning.
        if (!reader.HasAttributes)
        {
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("bCS", 17))
            {
                index = ValueFormatter.anhs(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("gCF_c", 17))
            {
                first = ValueFormatter.anhs(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("mEG", 17))
            {
                last = ValueFormatter.anhs(reader.Value);
            }
        }
        // Returns the reader to the element so that the caller's Skip consumes the child element.
        reader.MoveToElement();
    }
}
