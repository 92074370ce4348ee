/*
 * Parses worksheet XML fragments with an XmlTextReader into cell records, their styles and text on
 * a CellEntry. Each method works the same way: it steps past the start tag and loops over children
 * until the matching end tag. It dispatches on each child's local name, skips anything it does not
 * recognise, and then consumes the end tag so the caller resumes at the next sibling. ReadEntry
 * looks up an existing CellRecord3 by index and applies formatting values to its CellStyle2.
 * ReadCellBlock creates a new CellRecord3, fills it partly through ReadAlignment, and adds it to
 * the entry's collection, while ReadTextElement writes text values onto the entry.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Expects the reader on the entry's start tag. The index element must come before the style
    /// elements, because cellStyle stays null until it is read and the guarded branches then drop
    /// their values.
    /// </summary>
    private void ReadEntry(XmlTextReader reader, CellEntry entry)
    {
        CellRecord3 cellRecord = null;
        CellStyle2 cellStyle = null;
        // Moves from the start tag onto the first child. Every branch must leave the reader past
        // its element, or the loop would see the same element again.
        reader.Read();
        bool attributesRead = false;
        bool lineFormatRead = false;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions so the
            // name tests see elements; any other content left is skipped.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // The text is parsed to an int by ValueFormatter.amgg, and the record at that index is
            // fetched through entry.atcy().kan. Its style becomes the target of the later
            // branches; a null value leaves any earlier record in place.
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text = ReadStringValue(reader);
                if (text == null)
                {
                    continue;
                }
                int num = ValueFormatter.amgg(text);
                cellRecord = entry.atcy().kan(num);
                cellStyle = cellRecord.aaka();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text2 = ReadStringValue(reader);
                if (text2 != null)
                {
                    // Text is parsed into the flag, while an element without a value counts as
                    // true.
                    cellStyle.adby(ValueFormatter.amij(text2));
                }
                else
                {
                    cellStyle.adby(true);
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                // Recording that this element was seen stops the fallback after the loop from
                // setting the flag a second time.
                attributesRead = true;
                // The flag is enabled first, and the attributes below only refine it when they are
                // present.
                cellStyle.adca(true);
                string attribute = reader.GetAttribute(RecordTableEnumerator.b("", 12));
                if (attribute != null)
                {
                    cellStyle.adca(attribute);
                }
                attribute = reader.GetAttribute(RecordTableEnumerator.b("", 12));
                if (attribute != null)
                {
                    // Any attribute value other than the fixed string yields true.
                    cellStyle.addl(attribute != RecordTableEnumerator.b("", 12));
                }
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text3 = ReadStringValue(reader);
                if (text3 != null && cellStyle != null)
                {
                    // The same rule holds for the following boolean elements: the flag is false
                    // only when the text equals the fixed string, so any other text turns it on.
                    cellStyle.adcd(text3 != RecordTableEnumerator.b("", 12));
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text4 = ReadStringValue(reader);
                if (text4 != null && cellStyle != null)
                {
                    cellStyle.adct(text4 != RecordTableEnumerator.b("", 12));
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text5 = ReadStringValue(reader);
                if (text5 != null && cellStyle != null)
                {
                    cellStyle.adda(text5 != RecordTableEnumerator.b("", 12));
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text6 = ReadStringValue(reader);
                if (text6 != null && cellStyle != null)
                {
                    cellStyle.adbv(text6 != RecordTableEnumerator.b("", 12));
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text7 = ReadStringValue(reader);
                if (text7 != null && cellStyle != null)
                {
                    cellStyle.adcw(text7 != RecordTableEnumerator.b("", 12));
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text8 = ReadStringValue(reader);
                if (text8 != null && cellStyle != null)
                {
                    cellStyle.adcx(text8 != RecordTableEnumerator.b("", 12));
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                // With All, the reader also reports whitespace nodes, so whitespace in this value
                // is not dropped. Restoring Significant afterwards returns to the mode the rest of
                // the parse uses.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                string text9 = ReadStringValue(reader);
                if (text9 != null && cellStyle != null)
                {
                    cellStyle.adcc(ValueFormatter.amgt(text9));
                }
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                // Remembered so that, if no attribute element appears, the flag can be set after
                // the loop.
                lineFormatRead = true;
                // The line format is read even when no style exists, so the reader still advances
                // past the element.
                RichText lineFormat = ReadLineFormat(reader);
                if (cellStyle != null)
                {
                    lineFormat.WriteFormatted(cellStyle, Options);
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                // ReadFill can return null, and in that case nothing is applied.
                RichText fill = ReadFill(reader);
                if (fill == null)
                {
                    continue;
                }
                if (cellStyle != null)
                {
                    fill.WriteFormatted(cellStyle, Options);
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text10 = ReadStringValue(reader);
                if (text10 != null)
                {
                    cellStyle.adca(ValueFormatter.amgo(text10));
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                // Helpers of this kind call Read and later ReadEndElement, which an empty element
                // cannot satisfy, so an empty element is skipped instead.
                if (!reader.IsEmptyElement)
                {
                    ReadRecordProperties(reader, cellStyle.rdg());
                }
                else
                {
                    reader.Skip();
                }
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                // The border is read only when an entry exists, and the resulting AnchorInfo is
                // applied to the workbook and the style through agkj.
                if (entry != null)
                {
                    AnchorInfo anchorInfo = ReadBorder(reader);
                    if (anchorInfo != null)
                    {
                        anchorInfo.agkj(workbook, cellStyle);
                    }
                }
                else
                {
                    reader.Skip();
                }
                continue;
            }
            reader.Skip();
        }
        // The loop stops on the entry's end tag without consuming it, so it is consumed here.
        reader.ReadEndElement();
        // An entry that never resolved a record is reported, and the return keeps the fallback
        // below from running with a null style.
        if (cellStyle == null)
        {
            ThrowInvalidValue(RecordTableEnumerator.b("", 12));
            return;
        }
        // When a line format was given but the attribute element was not, the flag is switched on
        // as if that element had appeared without attributes.
        if (!attributesRead && lineFormatRead)
        {
            cellStyle.adca(true);
        }
    }

    /// <summary>
    /// Builds a new CellRecord3 bound to the entry and appends it through entry.atcy().kal. The
    /// index text is parsed only after the loop, so the children may come in any order.
    /// </summary>
    private void ReadCellBlock(XmlTextReader reader, CellEntry entry)
    {
        CellRecord3 cellRecord = new CellRecord3(entry, 0);
        string text = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                // Keeps the raw index text so that its absence can be reported after the loop.
                text = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string text2 = ReadStringValue(reader);
                if (text2 != null)
                {
                    cellRecord.aajk(ValueFormatter.amgg(text2));
                }
                // isCompleted is an instance field; setting it records that this value came from
                // the XML. If it is not set, the value is taken from entry.atfw() after the loop.
                isCompleted = true;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string text4 = ReadStringValue(reader);
                ConditionalFormat conditionalFormat = cellRecord.aajp();
                // Only an exact match with the fixed string turns the flag off, and any other text
                // turns it on.
                if (text4 == RecordTableEnumerator.b("", 13))
                {
                    conditionalFormat.ojs(false);
                }
                else
                {
                    conditionalFormat.ojs(true);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                if (!reader.IsEmptyElement)
                {
                    ReadValueElement(reader, cellRecord.aake());
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                if (!reader.IsEmptyElement)
                {
                    // ReadAlignment fills the record's StyleContext in place, and its boolean
                    // result is stored through aaji. An Inherited kind left afterwards is replaced
                    // with the kind from the entry's own context.
                    cellRecord.aaji(ReadAlignment(reader, cellRecord.aajr()));
                    if (cellRecord.aajr().afjk() == ValueKind.Inherited)
                    {
                        cellRecord.aajr().afjl(entry.ater().afjk());
                    }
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
        // A block with no index text is reported through ThrowInvalidValue before the parse below.
        if (text == null)
        {
            ThrowInvalidValue(RecordTableEnumerator.b("", 13));
        }
        int num = ValueFormatter.amgg(text);
        if (!isCompleted)
        {
            cellRecord.aajk(entry.atfw());
        }
        // The index is assigned just before kal receives the record, so it is already set when the
        // record is added.
        cellRecord.aaiw = num;
        entry.atcy().kal(cellRecord);
    }

    /// <summary>
    /// Reads children into the given StyleContext and returns context.afju().fmg() once all
    /// children are applied. Two branches both call afjl, one parsing with amgu and one with amgg,
    /// so whichever element comes last wins.
    /// </summary>
    private bool ReadAlignment(XmlTextReader reader, StyleContext context)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    context.afjl(ValueFormatter.amgu(text));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string text2 = ReadStringValue(reader);
                if (text2 != null)
                {
                    context.afjl(ValueFormatter.amgg(text2));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                if (!reader.IsEmptyElement)
                {
                    ReadValueElement(reader, context.afju());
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
        // The result comes from the nested value object, reflecting whatever ReadValueElement
        // stored in it, or its prior state if that element was absent.
        return context.afju().fmg();
    }

    /// <summary>
    /// Empty and non-element children are skipped first, so only elements with content reach the
    /// name tests. Values are written to the entry through atdp.
    /// </summary>
    private void ReadTextElement(XmlTextReader reader, CellEntry entry)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                // ReadElementString returns the text and leaves the reader after the end tag, so
                // no Skip is needed.
                entry.atdp(ValueFormatter.ameu(reader.ReadElementString()));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                // This branch descends one level further and runs its own child loop, with its own
                // closing ReadEndElement.
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
                    {
                        // ReadElementString runs before the try, so the reader is already past the
                        // element if the code inside fails.
                        string text2 = reader.ReadElementString();
                        try
                        {
                            // Upper-casing the text makes the search case-insensitive. When the
                            // marker is absent, a prefix is added to the text; otherwise a fixed
                            // value replaces it.
                            if (text2.ToUpper().IndexOf(RecordTableEnumerator.b("", 7)) == -1)
                            {
                                entry.atdp(RecordTableEnumerator.b("", 7) + text2);
                            }
                            else
                            {
                                entry.atdp(RecordTableEnumerator.b("", 7));
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
                    {
                        ReadTextProperties(reader, entry);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                // Closes the nested element, and the outer ReadEndElement then closes the whole
                // text element.
                reader.ReadEndElement();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
