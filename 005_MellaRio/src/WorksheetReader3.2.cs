/*
 * Reads three kinds of XML section into the shared state in the field asek, with asej, aser and
 * asem also involved. Each method steps into its start element, loops over the children until the
 * section's closing tag, skips nodes that are not elements, and hands each recognised element name
 * to a reader helper or a setter. Unrecognised children are skipped. The section's end tag is
 * consumed last. ReadSheetData also resets a flag before its loop and may call ResolveNamedRanges
 * after it.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
    private void ReadSection(XmlTextReader reader)
    {
        // This flag is cleared only when the second recognised child yields a non-null value. Once
        // the closing tag has been consumed, a cleared flag results in a single asek.rpb(false)
        // call.
        bool keepDefault = true;
        // Read moves from the section's start tag to its first child. The loop stops at the next
        // EndElement, so each branch must leave the reader past the child it handled.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions. Any
            // other non-element node, such as text, is skipped so that only elements reach the
            // name checks.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    asek.rqn(CodeTranslator.anin(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    asek.rot(CodeTranslator.anip(value));
                    keepDefault = false;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    asek.roz(CodeTranslator.anin(value));
                    // aser is set only when this child actually supplied a value; an absent value
                    // leaves it unchanged.
                    aser = true;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    asek.rpe(CodeTranslator.anin(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadValueOrElement(reader);
                WorkbookContext2 context = asek;
                // A null value compares unequal to the fixed string, so a missing value still
                // passes true to rot.
                context.rot(value != RecordTableEnumerator.b("", 13));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    asek.rpf(CodeTranslator.anip(value));
                }
                // rot(false) runs whether or not a value was read, unlike the setters in the other
                // branches.
                asek.rot(false);
            }
            else
            {
                reader.Skip();
            }
        }

        // The keepDefault adjustment runs after the end tag is consumed, so it is applied once,
        // after every child has been handled.
        reader.ReadEndElement();
        if (!keepDefault)
        {
            asek.rpb(false);
        }
    }

    private void ReadStyleEntry(XmlTextReader reader)
    {
        // The layout is fetched once before the loop, and every child branch below writes into
        // this same object.
        ChartLayoutInfo layout = asek.rpe();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            // The IsEmptyElement checks send empty forms of these names on to later branches or to
            // Skip. The second name check has no such test, so its element is read whether empty
            // or not.
            if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
            {
                AnchorData anchor = ReadOptionalBorder(reader);
                if (anchor != null)
                {
                    anchor.ahjx(asek, layout);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                string fontStyle = ReadValueOrElement(reader);
                if (fontStyle != null)
                {
                    layout.abcr(CodeTranslator.ParseFontStyle(fontStyle));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
            {
                ReadFormulaCell(reader, layout);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
            {
                ReadNodeText(reader, layout.rmd());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
            {
                RichTextSerializer serializer = ReadStyleSet(reader);
                if (serializer.apqu != null)
                {
                    // ApplyStyle runs before WriteFormat and AppendNewItem, and all three run only
                    // when apqu is non-null. A style set without that value changes nothing.
                    serializer.ApplyStyle(asek, false);
                    serializer.WriteFormat(serializer.apqu, asej);
                    layout.rle(CodeTranslator.AppendNewItem(serializer.apqu, asej));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                string flag = ReadValueOrElement(reader);
                // A null flag compares unequal to the fixed string, so a missing value passes
                // false.
                layout.abcq(flag == RecordTableEnumerator.b("", 8));
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadSheetData(XmlTextReader reader)
    {
        reader.Read();
        // The flag is reset before any child is read. Only the branch that calls tyr(true) sets it
        // again, so it ends true only if that element appeared.
        asek.rqi().tyr(false);
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Unlike the other two methods, this one skips empty child elements before the name
            // dispatch, so no helper here receives an empty element.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 3))
            {
                AnchorData anchor = ReadOptionalBorder(reader);
                if (anchor != null)
                {
                    anchor.ahjx(asek);
                }
            }
            else if (name == RecordTableEnumerator.b("", 3) || name == RecordTableEnumerator.b("", 3))
            {
                // For each pair of names, the boolean tells the helper which of the two matched.
                // It is true when the name contains the given substring (IndexOf is not -1).
                ReadRecordEntry(reader, name.IndexOf(RecordTableEnumerator.b("", 3)) != -1);
            }
            else if (name == RecordTableEnumerator.b("", 3) || name == RecordTableEnumerator.b("", 3))
            {
                ReadOptionalRecord(reader, name.IndexOf(RecordTableEnumerator.b("", 3)) != -1);
            }
            else if (name == RecordTableEnumerator.b("", 3) || name == RecordTableEnumerator.b("", 3))
            {
                ReadItemList(reader, name.IndexOf(RecordTableEnumerator.b("", 3)) != -1);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadCell(reader);
            }
            else if (name == RecordTableEnumerator.b("", 3) || name == RecordTableEnumerator.b("", 3))
            {
                ReadSharedText(reader, name.IndexOf(RecordTableEnumerator.b("", 3)) != -1);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadTextBody(reader);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadRowElement(reader);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadStringElement(reader);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadCellElement(reader);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadInlineTextElement(reader);
            }
            else if (name == RecordTableEnumerator.b("", 3) || name == RecordTableEnumerator.b("", 3))
            {
                ReadFlaggedElement(reader, name.IndexOf(RecordTableEnumerator.b("", 3)) != -1);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadSheetNode(reader, RecordTableEnumerator.b("", 3));
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadSheetNode(reader, RecordTableEnumerator.b("", 3));
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadSheetNode(reader, RecordTableEnumerator.b("", 3));
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                asek.rqi().tyr(true);
                ReadSheetNode(reader, RecordTableEnumerator.b("", 3));
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadNodeText(reader, asek.rqc().rmd());
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                // rqr(true) is set before the border style is fetched and the nested elements are
                // read into it.
                asek.rqr(true);
                BorderStyle4 borderStyle = asek.rql();
                ReadSheetElements(reader, borderStyle);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // Named ranges are resolved only once every child has been read, and only when asem has at
        // least one entry.
        if (asem.Count > 0)
        {
            ResolveNamedRanges();
        }
    }
}
