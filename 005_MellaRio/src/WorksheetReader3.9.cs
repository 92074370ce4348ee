/*
 * Reads the child elements of an anchor or property block from a forward-only XmlTextReader and
 * applies each one to a BorderOptions object. Both methods follow the same pattern: step past the
 * start tag, loop until the closing end tag, dispatch on each child's LocalName, skip comments,
 * text and unknown elements, then consume the end tag. ReadAnchor calls itself for nested
 * elements, passing the object returned by options.rmd(). ReadAnchorProperties handles a wider set
 * of child elements and hands nested anchors to ReadAnchor. Style sets and color schemes are
 * parsed by helpers and then written into the options.
 */
using System.Xml;

internal partial class WorksheetReader3
{
    /// <summary>
    /// Expects the reader on the start tag of the block and leaves it just past the matching end
    /// tag, so the caller's loop can carry on with the next sibling.
    /// </summary>
    private void ReadAnchor(XmlTextReader reader, BorderOptions options)
    {
        bool hasName = false;
        bool hasStyle = false;
        // Moves off the start tag so the loop begins at the first child node.
        reader.Read();
        // The loop ends at the first end tag at this depth. Each branch must move the reader
        // forward (Skip, a helper read, or recursion), or the loop would never finish.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Skips whitespace and comments, so the checks below see an element or an end tag.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Skip moves past the whole node, including any children.
                reader.Skip();
            }
            else if (reader.LocalName == "")
            {
                hasName = true;
                // Each attribute is applied only when present. A missing attribute leaves the
                // option as it was.
                string value = reader.GetAttribute("");
                if (value != null)
                {
                    options.aebt(value);
                }
                value = reader.GetAttribute("");
                if (value != null)
                {
                    // The flag is true whenever the attribute text differs from the compared
                    // string.
                    options.aech(value != "");
                }
                reader.Skip();
            }
            else if (reader.LocalName == "")
            {
                hasStyle = true;
                // The helper reads the whole element, so no Skip is needed after it.
                RichTextSerializer style = ReadStyleSet(reader);
                if (options != null)
                {
                    style.WriteCell(options, asej);
                }
            }
            else if (reader.LocalName == "")
            {
                RichTextSerializer scheme = ReadColorScheme(reader);
                if (scheme != null && options != null)
                {
                    scheme.WriteCell(options, asej);
                }
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                // Only non-empty elements recurse, because an empty element has no end tag for the
                // inner loop to stop on.
                ReadAnchor(reader, options.rmd());
            }
            else if (reader.LocalName == "")
            {
                AnchorData anchor = ReadOptionalBorder(reader);
                if (anchor != null)
                {
                    // The anchor is applied first. Its two stored strings are then parsed as
                    // floats and set on the cell that options holds.
                    anchor.ahjx(asek, options);
                    Cell2 cell = options.aedb() as Cell2;
                    cell.auhb(float.Parse(anchor.ahjt));
                    cell.auhc(float.Parse(anchor.ahju));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this block's end tag so the reader is positioned past the block.
        reader.ReadEndElement();
        if (options == null)
        {
            ThrowParseError("");
            return;
        }
        // Applies this only when a style set was read and the name element never appeared.
        if (!hasName && hasStyle)
        {
            options.aebp(true);
        }
    }

    /// <summary>
    /// The record argument may be null. Branches that write to record check for null first, except
    /// the last two.
    /// </summary>
    private void ReadAnchorProperties(XmlTextReader reader, BorderOptions options, CellRecord3 record)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "text" && record != null)
            {
                ReadStyleRecord(reader, record);
            }
            else if (reader.LocalName == "")
            {
                string value = reader.GetAttribute("");
                if (value != null)
                {
                    options.aebt(value);
                }
                value = reader.GetAttribute("");
                if (value != null)
                {
                    options.aech(value != "");
                }
                reader.Skip();
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                ReadAnchor(reader, options.rmd());
            }
            else if (reader.LocalName == "")
            {
                RichTextSerializer format = ReadStyleSet(reader);
                format.WriteCell(options, asej);
            }
            else if (reader.LocalName == "")
            {
                string kind = ReadValueOrElement(reader);
                if (kind != null)
                {
                    options.aebm(CodeTranslator.ParseLabelKind(kind));
                }
            }
            else if (reader.LocalName == "")
            {
                ReadValueOrElement(reader);
            }
            else if (reader.LocalName == "")
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    options.aebl(value != "");
                }
            }
            else if (reader.LocalName == "")
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    // Several elements share one setter. Each passes its own PaperSize2 value
                    // together with a flag taken from the element's text.
                    options.aebi(PaperSize2.Letter, value != "");
                }
            }
            else if (reader.LocalName == "")
            {
                string value = ReadValueOrElement(reader);
                if (value != null && options != null)
                {
                    options.aecm(value != "");
                }
            }
            else if (reader.LocalName == "")
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    options.aebi(PaperSize2.Tabloid, value != "");
                }
            }
            else if (reader.LocalName == "")
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    options.aebi(PaperSize2.Legal, value != "");
                }
            }
            else if (reader.LocalName == "")
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                {
                    options.aebi(PaperSize2.LetterSmall, value != "");
                }
            }
            else if (reader.LocalName == "")
            {
                // Turns on full whitespace handling while reading, so leading and trailing spaces
                // in the pattern text are kept.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                string pattern = reader.ReadElementString();
                if (pattern != null)
                {
                    options.aebn(CodeTranslator.ParsePatternKind(pattern));
                }
                // Restores significant-only whitespace handling for the remaining siblings.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else if (reader.LocalName == "" && record != null)
            {
                string value = ReadValueOrElement(reader);
                // Sets the flag only on an exact match. Any other value, or a missing value,
                // changes nothing.
                if (value == "")
                {
                    record.aukl(true);
                }
            }
            else if (reader.LocalName == "")
            {
                ReadElementContent(reader, record.aujl().akve());
            }
            else if (reader.LocalName == "")
            {
                ReadSection(reader, record);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this block's end tag, mirroring the Read at the start.
        reader.ReadEndElement();
    }
}
