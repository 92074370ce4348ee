/*
 * Reads nested XML elements that describe one IndexedEntry with a forward-only XmlTextReader and
 * stores what it finds on that entry. Each method starts on a parent start tag, walks its direct
 * children, hands recognised ones by LocalName to a helper or setter, skips the rest, and ends by
 * consuming the parent's end tag, so the caller resumes on the next sibling. ReadSheetProperties
 * leads to ReadFontList and ReadElementText, and ReadFontList drives ReadFontElement.
 * ReadDataValidation uses ReadStringArray for values that come in several parts. Text values pass
 * through ValueConverter or a string comparison before they are applied.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using System.Runtime.CompilerServices;

internal partial class SheetXmlReader
{
    /// <summary>
    /// The flags set through arno and arnf are only ever raised to true here. A missing or
    /// non-matching attribute leaves the entry's current value untouched.
    /// </summary>
    private void ReadSheetProperties(XmlTextReader reader, IndexedEntry entry)
    {
        // An empty element has no end tag, so Read followed by ReadEndElement would consume the
        // wrong node. Skip moves past the element in one step.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions, so the
            // NodeType test sees the next child element or the parent's end tag.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text and other non-element content must be skipped explicitly, or the loop would
                // stay on the same node.
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                ReadFontList(reader, entry);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)) && reader.Value == RecordTableEnumerator.b("", 19))
                {
                    entry.arno(true);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)) && reader.Value == RecordTableEnumerator.b("", 19))
                {
                    entry.arnf(true);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                this.ReadElementText(reader, entry);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the parent's end tag, which leaves the reader on whatever follows the parent.
        reader.ReadEndElement();
    }

    private void ReadElementText(XmlTextReader reader, IndexedEntry entry)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                // ReadElementString returns the child's text and moves past its end tag, so this
                // branch advances the loop without a Skip.
                string value = reader.ReadElementString();
                // Each matching child is parsed into its own RangeRecord and added through arni,
                // so three such children give three arni calls in document order.
                RangeRecord range = workbook2.ptv().jvc().aeda(value);
                entry.arni(range);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadFontList(XmlTextReader reader, IndexedEntry entry)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                ReadFontElement(reader, entry);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadFontElement(XmlTextReader reader, IndexedEntry entry)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // The parsed format is kept only when fpy() is false and the entry's pattern kind
                // is Gradient. In every other case it is read and discarded.
                BorderLineFormat format = CellReader2.aypk(reader, new ReadContext());
                if (!format.fpy() && entry.arnl().mxf().aygw() == PatternKind.Gradient)
                {
                    entry.arnl().mxf().aygx().arls = format;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadProtection(XmlTextReader reader, IndexedEntry entry)
    {
        // The DefaultStyleData is created before the empty-element check, so even an empty element
        // leaves the shape with a style object. Any later reads then share that object.
        ShapeWriter shape = entry.arnl().mxf().ayhd();
        if (shape.aduj() == null)
        {
            shape.aduj(new DefaultStyleData());
        }
        DefaultStyleData style = shape.aduj();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Several branches write through fsw, and each call overwrites the last. The value
            // from the child that appears latest in the document is the one that remains.
            if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadStringValue(reader);
                // A null from ReadStringValue leaves the style as it was. The two boolean branches
                // below lack this check and set true when the value is null.
                if (value != null)
                {
                    style.fsw(ValueConverter.aktc(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    style.fsw(ValueConverter.akre(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadStringValue(reader);
                // Any value other than the compared literal, including null, yields true.
                style.fsw(value != RecordTableEnumerator.b("", 13));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadStringValue(reader);
                style.ftd(value != RecordTableEnumerator.b("", 13));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadStringValue(reader);
                style.ftb(value != RecordTableEnumerator.b("", 13));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadDataValidation(XmlTextReader reader, IndexedEntry entry)
    {
        // The starting target is arnz() when arpj() is non-null and arpi() otherwise. A matching
        // child below can switch the target, and only children read after it are applied to the
        // new one.
        DataValidation validation;
        if (entry.arpj() != null)
        {
            validation = entry.arnz();
        }
        else
        {
            validation = entry.arpi();
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string value = ReadStringValue(reader);
                if (value == RecordTableEnumerator.b("", 3))
                {
                    validation = entry.arpi();
                }
                else
                {
                    validation = entry.arnz();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    validation.aomm(ValueConverter.akrq(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    validation.aomj(ValueConverter.akrr(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                // The first part is tried before the second. If applying values[0] throws,
                // values[1] is tried instead, and a failure there is swallowed, so that child
                // changes nothing.
                string[] values = ReadStringArray(reader);
                try
                {
                    if (values[0] != null)
                    {
                        validation.aomm(values[0]);
                    }
                }
                catch
                {
                    try
                    {
                        if (values[1] != null)
                        {
                            validation.aomm(values[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                // Uses the same first-then-second fallback as the branch above, but applies the
                // value through aoms.
                string[] values = ReadStringArray(reader);
                try
                {
                    if (values[0] != null)
                    {
                        validation.aoms(values[0]);
                    }
                }
                catch
                {
                    try
                    {
                        if (values[1] != null)
                        {
                            validation.aoms(values[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    validation.aomj(ValueConverter.akre(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    // Unlike the style flags, a null value is ignored here instead of counting as
                    // true.
                    validation.aomj(value != RecordTableEnumerator.b("", 3));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                // Child elements are handed to ReadRecordChildren together with the current value
                // of validation.aomm(), so a target switch earlier in the element affects where
                // they go.
                this.ReadRecordChildren(reader, validation.aomm());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private string[] ReadStringArray(XmlTextReader reader)
    {
        // The array has four slots, and slot 3 is preset before any child is read. Callers in this
        // class read only slots 0 and 1.
        string[] values = new string[4];
        values[3] = RecordTableEnumerator.b("", 5);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Empty children are skipped because they carry no parts to read.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5)
                || reader.LocalName == RecordTableEnumerator.b("", 5)
                || reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                // This replaces the array reference. The preset slot 3, and anything stored in the
                // earlier array, is no longer what gets returned.
                values = ReadFormulaParts(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5)
                || reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                // ReadStringList receives the current array and its result goes into slot 0. A
                // later matching child overwrites slot 0 again.
                values[0] = this.ReadStringList(reader, values);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // When no child matched, the array still has null in slots 0 to 2. Callers then skip both
        // setter calls because of their null checks.
        return values;
    }
}
