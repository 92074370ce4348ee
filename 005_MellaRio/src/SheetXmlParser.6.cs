/*
 * Reads nested XML from an XmlTextReader into a RangeCell and the formatting objects it exposes,
 * with one method per element level. Every method walks the same way: an empty element is skipped
 * whole, otherwise the reader steps into the children, skips anything that is not an element,
 * sends recognised child names (as returned by RecordTableEnumerator.b) to a handler or setter,
 * skips unknown children, and finally consumes the closing tag. ReadSheetElement passes work to
 * ReadStyleBlock, which passes it to ReadStyleRecord, and also to ReadReferencedName.
 * ReadRangeElement gets its name lists from ReadStringArray. Each handler must leave the reader
 * past the child it read, or the enclosing loop cannot advance.
 */
using System;
using System.Xml;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlParser
{
    /// <summary>
    /// Sets two boolean flags on the cell from attributes and passes nested style and name blocks
    /// to their own readers.
    /// </summary>
    private void ReadSheetElement(XmlTextReader reader, RangeCell cell)
    {
        int key = 19;
        // An empty element has no end tag, so the ReadEndElement at the bottom would throw; Skip
        // moves past it instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Steps from the start tag onto the first child node.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions, so the
            // type check below sees content nodes; any remaining non-element node, such as text,
            // is skipped.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                this.ReadStyleBlock(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The flag is set only when the attribute exists and its value matches exactly;
                // otherwise the cell is left as it was and is never set to false.
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)) && reader.Value == RecordTableEnumerator.b("", key))
                {
                    cell.SetValue(true);
                }
                // Skip runs while the reader may still sit on the attribute; XmlReader.Skip then
                // moves past the whole owning element.
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)) && reader.Value == RecordTableEnumerator.b("", key))
                {
                    cell.aujf(true);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                this.ReadReferencedName(reader, cell);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller's loop resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void ReadReferencedName(XmlTextReader reader, RangeCell cell)
    {
        int key = 10;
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
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // ReadElementString returns the element's text and moves past its end tag; the
                // text is resolved through the context chain into a CellRange3 that becomes the
                // cell's value.
                string value = reader.ReadElementString();
                CellRange3 range = this.context2.rox().lnm().agqb(value);
                cell.SetValue(range);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadStyleBlock(XmlTextReader reader, RangeCell cell)
    {
        int key = 3;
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
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                this.ReadStyleRecord(reader, cell);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadStyleRecord(XmlTextReader reader, RangeCell cell)
    {
        int key = 16;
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
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The colour is read with a fresh PairList and stored only when it is not indexed
                // and the cell's fill kind is Solid; in every other case it is dropped.
                ThemeColor color = StyleSheetReader2.bbmv(reader, new PairList());
                if (!color.IsIndexed() && cell.GetFormatting().oqz().bbef() == CellTypeKind.Solid)
                {
                    cell.GetFormatting().oqz().bbem().auha = color;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadFlagsElement(XmlTextReader reader, RangeCell cell)
    {
        int key = 4;
        // The FlagsRecord3 is created before the empty-element check, so even an empty element
        // leaves a record attached to the FormulaInfo.
        FormulaInfo info = cell.GetFormatting().oqz().bbel();
        if (info.agho() == null)
        {
            info.aghj(new FlagsRecord3());
        }
        FlagsRecord3 flags = info.agho();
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
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = this.ReadStringValue(reader);
                // Null text means no value was read, and the flag call is skipped.
                if (value != null)
                {
                    flags.hcl(ValueFormatter.anjp(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null)
                {
                    flags.hcl(ValueFormatter.anhr(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = this.ReadStringValue(reader);
                // Unlike the two branches above, there is no null check here; the result of the
                // comparison is passed straight to the flag setter.
                flags.hcl(value != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = this.ReadStringValue(reader);
                flags.hcn(value != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = this.ReadStringValue(reader);
                flags.hcr(value != RecordTableEnumerator.b("", key));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRangeElement(XmlTextReader reader, RangeCell cell)
    {
        int key = 5;
        BorderStyle7 style;
        // Chooses the first target: if PeekFillStyle already returns an object, values go to
        // BorderStyle, otherwise to FillStyle.
        if (cell.PeekFillStyle() != null)
        {
            style = cell.BorderStyle();
        }
        else
        {
            style = cell.FillStyle();
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string text = this.ReadStringValue(reader);
                // Changes the target for all later children: the exact text "SelectedWorkbookTab"
                // selects FillStyle, and any other text, null included, selects BorderStyle. This
                // child therefore only affects values that come after it.
                if (text == "SelectedWorkbookTab")
                {
                    style = cell.FillStyle();
                }
                else
                {
                    style = cell.BorderStyle();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string text = this.ReadStringValue(reader);
                if (text != null)
                {
                    style.argq(ValueFormatter.anid(text));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string text = this.ReadStringValue(reader);
                if (text != null)
                {
                    style.argq(ValueFormatter.anie(text));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // Empty elements are excluded by the condition because ReadStringArray calls Read
                // without checking for an empty element first.
                string[] names = this.ReadStringArray(reader);
                try
                {
                    // If using the first name throws, the catch block retries with the second
                    // slot. This also covers an exception thrown by the setter itself.
                    if (names[0] != null)
                    {
                        style.argt(names[0]);
                    }
                }
                catch
                {
                    // Exceptions from the second attempt are swallowed, so a failure leaves the
                    // style unchanged and parsing continues.
                    try
                    {
                        if (names[1] != null)
                        {
                            style.argt(names[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                string[] names = this.ReadStringArray(reader);
                try
                {
                    if (names[0] != null)
                    {
                        style.argr(names[0]);
                    }
                }
                catch
                {
                    try
                    {
                        if (names[1] != null)
                        {
                            style.argr(names[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string text = this.ReadStringValue(reader);
                if (text != null)
                {
                    style.argq(ValueFormatter.anhr(text));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string text = this.ReadStringValue(reader);
                if (text != null)
                {
                    // For example, "OnNew" gives false and any other text gives true.
                    style.argq(text != "OnNew");
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // The nested children are read into the object returned by arhb on the currently
                // selected style.
                this.ReadNestedElements(reader, style.arhb());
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
        int key = 11;
        // The result has four slots, and slot 3 is given a preset value. ReadRangeElement reads
        // only slots 0 and 1.
        string[] array = new string[4];
        array[3] = RecordTableEnumerator.b("", key);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Non-element nodes and empty elements are both skipped, so the branches below only
            // see elements that have content.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Replaces the whole array, including the preset slot 3 and any slot 0 already
                // filled, with the array that ReadArrayFormulaParts returns.
                array = this.ReadArrayFormulaParts(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                array = this.ReadArrayFormulaParts(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                array = this.ReadArrayFormulaParts(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // ReadTextElement receives the current array, and its result is stored in slot 0.
                // A later replacing branch would discard this value.
                array[0] = this.ReadTextElement(reader, array);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                array[0] = this.ReadTextElement(reader, array);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Returned after the closing tag is consumed, so the caller's loop continues at the next
        // sibling.
        return array;
    }
}
