/*
 * Reads worksheet XML with an XmlTextReader and applies what it finds to the cell collection, the
 * shared context and the workbook. ReadSpan turns one element's attributes into BlockInfo settings
 * across a first-to-last index range, using ScaleWidth to convert the width, and returns the
 * highest index seen so the caller can pass it back in. ReadChildren walks child elements and
 * passes matching ones to ReadDefinition. ReadDefinition writes its attributes straight into the
 * context, then gathers nested elements, including one built by ReadRule, into an ItemCollection3
 * that it applies at the end. Each method that takes the reader leaves it past the element it
 * started on, through Skip or ReadEndElement.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetReader2
{
    /// <summary>
    /// lastIndex is the highest index already handled and chooses between arcz and arcy below; the
    /// result is the larger of lastIndex and this span's last, so lastIndex 3 with last 7 returns
    /// 7.
    /// </summary>
    private int ReadSpan(XmlTextReader reader, int lastIndex)
    {
        int textKey = 8;
        // An element with no attributes is skipped and lastIndex comes back unchanged.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return lastIndex;
        }

        // -1 marks a value the element did not supply; styleIndex and outlineLevel are checked
        // against it later.
        int first = -1;
        int last = -1;
        int styleIndex = -1;
        short outlineLevel = -1;
        double width = -1d;
        bool hasWidth = false;
        bool hidden = false;
        bool bestFit = false;
        bool collapsed = false;

        while (reader.MoveToNextAttribute())
        {
            string name = reader.LocalName;
            if (name == null)
                continue;

            // The name-to-case table is built on the first attribute of the first call, then kept
            // on LookupTables2.bbxc and reused by later calls.
            if (LookupTables2.bbxc == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(9);
                keys.Add(RecordTableEnumerator.b("", textKey), 0);
                keys.Add(RecordTableEnumerator.b("", textKey), 1);
                keys.Add(RecordTableEnumerator.b("", textKey), 2);
                keys.Add(RecordTableEnumerator.b("", textKey), 3);
                keys.Add(RecordTableEnumerator.b("", textKey), 4);
                keys.Add(RecordTableEnumerator.b("", textKey), 5);
                keys.Add(RecordTableEnumerator.b("", textKey), 6);
                keys.Add(RecordTableEnumerator.b("", textKey), 7);
                keys.Add(RecordTableEnumerator.b("", textKey), 8);
                LookupTables2.bbxc = keys;
            }

            int key;
            // Attributes whose names are not in the table are ignored.
            if (!LookupTables2.bbxc.TryGetValue(name, out key))
                continue;

            switch (key)
            {
                case 0:
                    // Case 0 also resets last to first, so an element with only this attribute
                    // covers one index; an anhs result of 1 gives index 0.
                    first = ValueFormatter.anhs(reader.Value) - 1;
                    last = first;
                    break;
                case 1:
                    last = ValueFormatter.anhs(reader.Value) - 1;
                    break;
                case 2:
                    width = ValueFormatter.anhr(reader.Value);
                    hasWidth = true;
                    break;
                case 3:
                    styleIndex = ValueFormatter.anhs(reader.Value);
                    break;
                case 4:
                    hidden = ValueFormatter.anjv(reader.Value);
                    break;
                case 6:
                    outlineLevel = ValueFormatter.anhu(reader.Value);
                    break;
                case 7:
                    bestFit = ValueFormatter.anjv(reader.Value);
                    break;
                case 8:
                    collapsed = ValueFormatter.anjv(reader.Value);
                    break;
            }
        }

        // MoveToElement returns the reader from the attributes to the element, so Skip passes the
        // whole element and its children.
        reader.MoveToElement();
        reader.Skip();

        CellCollection5 cells = context.lnm().agqz();
        double defaultWidth = cells.arct();
        // The width is scaled once, before the loop, and only applied when the element gave one.
        double scaledWidth = hasWidth ? ScaleWidth(width) : defaultWidth;
        // Style 15 is used when no style index is given or the workbook entry for it is null.
        int style = 15;
        if (styleIndex != -1)
        {
            // A non-null entry is unboxed to int, so any other type there throws
            // InvalidCastException.
            object value = workbook.aypm[styleIndex];
            if (value != null)
                style = (int)value;
        }

        for (int index = first; index <= last; index++)
        {
            BlockInfo block;
            // The branch depends on first, not index, so every index in the span takes the same
            // path: with lastIndex 4, first 5 uses arcz and first 2 uses arcy.
            if (last < 16383)
            {
                block = first >= lastIndex ? cells.arcz(index) : cells.arcy(index);
            }
            else
            {
                // When last reaches 16383, one block from arcs is given first through xva, and the
                // break below stops the loop after this pass, so one block covers the whole range.
                block = cells.arcs();
                block.xva(first);
            }

            if (hasWidth)
                block.xvc(scaledWidth);
            block.xvc(style);
            // The cast to byte keeps only the low eight bits, so levels above 255 wrap.
            if (outlineLevel != -1)
                block.xvc((byte)outlineLevel);
            block.xva(hidden);
            block.xvc(bestFit);
            block.xve(collapsed);

            if (last >= 16383)
                break;
        }

        return lastIndex > last ? lastIndex : last;
    }

    /// <summary>
    /// Converts the width to pixels with tbq, rounding half up. With tbq 7 and tej 5, width 10
    /// gives 70 pixels, and (70 - 5) * 100 / 7 rounds to 9.29. Width 1 gives 7 pixels, which is
    /// below 12, so the result is 7 / 12, about 0.58.
    /// </summary>
    private double ScaleWidth(double width)
    {
        SheetContext3 sheet = workbook.aypi.afnx();
        int pixels = (int)(width * sheet.tbq() + 0.5);
        int charWidth = sheet.tbq();
        sheet.tco();
        int padding = sheet.tej();

        if (pixels < charWidth + padding)
            return (double)pixels / (charWidth + padding);

        // Rounds to hundredths before capping the result at 255.
        double result = (int)((pixels - 5) * 100d / charWidth + 0.5) / 100d;
        if (result > 255d)
            result = 255d;
        return result;
    }

    private void ReadChildren(XmlTextReader reader)
    {
        int textKey = 1;
        // An empty element has no children to visit, so it is skipped and the end-tag read below
        // never happens.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace test compares by reference, so it matches only when namespaceUri is
            // the same string instance the reader's name table returns.
            if (reader.NodeType != XmlNodeType.Element
                || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }

            // ReadDefinition and Skip each move the reader past the current element, which keeps
            // the loop advancing.
            if (reader.LocalName == RecordTableEnumerator.b("", textKey))
                ReadDefinition(reader);
            else
                reader.Skip();
        }

        reader.ReadEndElement();
    }

    private void ReadDefinition(XmlTextReader reader)
    {
        int textKey = 1;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes without a namespace are considered.
                if (reader.NamespaceURI != "")
                    continue;

                string name = reader.LocalName;
                // The first matching branch wins; each value goes through ValueFormatter to a
                // context setter in document order.
                if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lnx(ValueFormatter.anjv(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lnz(ValueFormatter.anjv(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.loj(ValueFormatter.anjv(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lnf(ValueFormatter.anjw(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lnf(ValueFormatter.anhs(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lqf()[0] = ValueFormatter.anhs(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lqf()[1] = ValueFormatter.anhs(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lqf()[2] = ValueFormatter.anhs(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    // DateConverter.avft splits the reference into row and column. Column goes to
                    // lof, which a later branch also sets, so the value that comes last in the
                    // element is the one kept.
                    string reference = reader.Value;
                    int row = 0;
                    int column = 0;
                    DateConverter.avft(reference, out row, out column);
                    context.lpm(row);
                    context.lof(column);
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lnv(ValueFormatter.anjv(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lod(ValueFormatter.anjv(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lof(ValueFormatter.anjv(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.loa(ValueFormatter.anjv(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lnz(ValueFormatter.anhs(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", textKey))
                {
                    context.lnu(ValueFormatter.anjv(reader.Value));
                }
            }
            // Moving back to the element makes IsEmptyElement below test the element, not the last
            // attribute.
            reader.MoveToElement();
        }

        // For an empty element no ItemCollection3 is created and bbmp is never called.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        ItemCollection3 items = new ItemCollection3();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element
                || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", textKey))
            {
                // A repeated rule child replaces the earlier one, and a rule without attributes
                // stores null.
                items.bbmm = ReadRule(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", textKey))
            {
                // Entry elements without attributes add nothing but are still skipped.
                if (reader.HasAttributes)
                {
                    AttributeSet entry = new AttributeSet();
                    entry.rzr = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                    entry.rzt = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                    entry.rzq = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                    string count = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                    // rzs is set only when the count attribute is present and otherwise keeps its
                    // default.
                    if (count != null)
                        entry.rzs = ValueFormatter.anhs(count);
                    items.bbmn.Add(entry);
                }
                // GetAttribute does not move the reader, so Skip is what passes the entry element.
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // The gathered items are applied to the context only after the end tag has been consumed.
        items.bbmp(context);
    }

    /// <summary>
    /// Returns null for an element without attributes. Otherwise it fills three string fields as
    /// given and two through anhr, and ignores attributes with other names or a namespace.
    /// </summary>
    private DocumentProperties2 ReadRule(XmlTextReader reader)
    {
        int textKey = 13;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return null;
        }

        DocumentProperties2 rule = new DocumentProperties2();
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", textKey))
                rule.abrw = reader.Value;
            else if (name == RecordTableEnumerator.b("", textKey))
                rule.abrs = reader.Value;
            else if (name == RecordTableEnumerator.b("", textKey))
                rule.abrv = reader.Value;
            else if (name == RecordTableEnumerator.b("", textKey))
                rule.abrt = ValueFormatter.anhr(reader.Value);
            else if (name == RecordTableEnumerator.b("", textKey))
                rule.abru = ValueFormatter.anhr(reader.Value);
        }

        // Returning to the element before Skip makes the reader pass the whole element.
        reader.MoveToElement();
        reader.Skip();
        return rule;
    }
}
