/*
 * Reads one worksheet XML section from an XmlTextReader. ReadSheetData walks the section's child
 * elements and passes each one, by local name, to a reader method on this class; the names it
 * compares against come from RecordTableEnumerator.b. ReadShapeElement builds an AttributeName
 * from one child element and stores it in the context's attribute collection. Both loops share the
 * rule that each branch must move the reader past its element. After the section's closing tag is
 * read, any defined names that were collected are resolved.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
    /// <summary>
    /// Expects the reader on the section's start tag. Each handler called here must leave the
    /// reader past the element it received; if one does not, the loop meets the same element again.
    /// </summary>
    private void ReadSheetData(XmlTextReader reader)
    {
        reader.Read();
        // Cleared at the start of every section. Only one branch below sets it again, and nothing
        // resets it until the next section.
        context.GetOptions().SetInsideSection(false);

        // process all child elements of the section
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            // Empty elements are skipped here, before any dispatch. Handlers such as
            // ReadShapeElement can therefore call Read past the start tag without landing on a
            // sibling.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // A null holder means nothing is applied to the context, and the loop still
                // continues.
                CellValueHolder holder = ReadCellStyle(reader);
                if (holder != null)
                {
                    holder.Apply(context);
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4) || reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // The flag is true when the matched name contains the given substring, so one
                // handler serves both accepted names.
                ParseRecord(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 4)) != -1);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4) || reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ParseTable(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 4)) != -1);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4) || reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadRecordEntries(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 4)) != -1);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadShapeElement(reader);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4) || reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadTextRecord(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 4)) != -1);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadStringRecord(reader);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadEntry(reader);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadSimpleText(reader);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadRichTextRecord(reader);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadRichText(reader);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4) || reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadCellValue(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 4)) != -1);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // The second argument passes a name string to ParseElement along with the element.
                ParseElement(reader, RecordTableEnumerator.b("", 4));
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ParseElement(reader, RecordTableEnumerator.b("", 4));
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ParseElement(reader, RecordTableEnumerator.b("", 4));
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // Set before parsing, so the flag is already on while this element's content is
                // read.
                context.GetOptions().SetInsideSection(true);
                ParseElement(reader, RecordTableEnumerator.b("", 4));
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4) && !reader.IsEmptyElement)
            {
                // Passes the current sheet's name instead of a fixed string.
                ParseElement(reader, context.GetSheet().GetName());
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // Marks the context active and gives ReadSheetXml the context's element sink.
                // ReadShapeElement may later overwrite this flag through SetActive.
                context.SetActive(true);
                ElementSink sink = context.GetElementSink();
                ReadSheetXml(reader, sink);
                continue;
            }

            // Unrecognised elements are skipped whole, including their children.
            reader.Skip();
        }

        // The loop stops on the section's end tag, and this call consumes it.
        reader.ReadEndElement();

        // resolve the defined names collected while reading
        if (DefinedNames.Count > 0)
        {
            // Runs only after every child element has been read, so names collected anywhere in
            // the section are resolved together.
            ResolveEntries();
        }
    }

    private void ReadShapeElement(XmlTextReader reader)
    {
        // The attribute is added to the collection before its children are read. It stays there
        // even when no child sets anything.
        AttributeName attribute = new AttributeName(context.GetAttributes());
        context.GetAttributes().AddAttribute(attribute);
        // Shape is the default kind. A kind element can switch it to Group, and any other text
        // keeps the current kind.
        attribute.SetKind(CellKind.Shape);
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            // Unlike the section loop, empty elements reach the checks below, so ReadAttributeText
            // must also handle them.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                // When ReadAttributeText returns null, the attribute keeps its current setting.
                string kind = ReadAttributeText(reader);
                if (kind != null)
                {
                    if (kind == RecordTableEnumerator.b("", 15))
                    {
                        attribute.SetKind(CellKind.Shape);
                    }
                    else if (kind == RecordTableEnumerator.b("", 15))
                    {
                        attribute.SetKind(CellKind.Group);
                    }
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                string position = ReadAttributeText(reader);
                if (position != null)
                {
                    attribute.SetPosition(ValueConverter.ParseInteger(position));
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                string number = ReadAttributeText(reader);
                if (number != null)
                {
                    // Three branches call SetValue, each with a different parser. If several of
                    // these elements appear, the last one read decides the value.
                    attribute.SetValue(ValueConverter.ParseValue(number));
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                string decimalValue = ReadAttributeText(reader);
                if (decimalValue != null)
                {
                    attribute.SetValue(ValueConverter.ParseDouble(decimalValue));
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                string index = ReadAttributeText(reader);
                if (index != null)
                {
                    attribute.SetIndex(ValueConverter.ParseInteger(index));
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                // Text runs are read into the row info object that the attribute holds.
                ReadRichTextRuns(reader, attribute.GetRowInfo());
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                string enabled = ReadAttributeText(reader);
                if (enabled != null)
                {
                    // Any text other than the one compared string turns the attribute on.
                    attribute.SetEnabled(enabled != RecordTableEnumerator.b("", 15));
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                // The nested element is read into this same attribute.
                ReadSheetElement(reader, attribute);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                string integerValue = ReadAttributeText(reader);
                if (integerValue != null)
                {
                    attribute.SetValue(ValueConverter.ParseInteger(integerValue));
                }
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 15) && !reader.IsEmptyElement)
            {
                // The context is passed for both constructor arguments. The format is filled by
                // ReadSectionOptions and then registered in the context's formats, keyed to this
                // attribute.
                CellFormat3 format = new CellFormat3(context, context);
                ReadSectionOptions(reader, format, null);
                context.GetFormats().Register(attribute, format);
                continue;
            }

            reader.Skip();
        }

        reader.ReadEndElement();
        // Runs after the end tag is consumed, so the context's active flag ends up matching the
        // attribute's IsActive result.
        context.SetActive(attribute.IsActive());
    }
}
