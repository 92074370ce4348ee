/*
 * Parses worksheet XML sections with a forward-only reader, dispatching each child element by its
 * local name and writing what it reads into a CellFormat3. ReadSection handles protection
 * attributes, view, format and cell-data children, and recurses into nested sheetPr elements
 * against the base format. ReadSectionOptions follows the same loop, also taking a RowInfo for
 * row-specific children and turning single-value children into font, alignment and visibility
 * settings. Both methods expect the reader on the section's start element, read past it, loop
 * until the matching end element and then consume it. Children they do not recognise, and nodes
 * that are not elements, are skipped.
 */
using System.Xml;

internal partial class WorksheetReader
{
    #region "Methods"
    /// <summary>
    /// Expects the reader on the section's start element; after the final ReadEndElement the reader
    /// sits just past that section's end tag.
    /// </summary>
    private void ReadSection(XmlTextReader reader, CellFormat3 format)
    {
        string text = null;
        CellData defaultFormat = null;
        CellData pair = null;
        CellValueHolder cellStyle = null;
        // These two flags record whether a sheetProtection child and a sheetView child were seen;
        // together they decide the change flag after the loop.
        bool hasProtection;
        bool hasDefaultFormat;
        reader.Read();
        hasProtection = false;
        hasDefaultFormat = false;
        // The loop stops at the first end element at this depth, so every branch has to move the
        // reader past its child element, or the same node would be examined again.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent steps over whitespace, comments and processing instructions, so the
            // element check below only sees content nodes.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "sheetProtection")
            {
                hasProtection = true;
                // Any attribute value other than "0" counts as true, so sheet="1" turns auto
                // sizing on and sheet="0" turns it off; a missing attribute leaves the format
                // unchanged.
                text = reader.GetAttribute("codeName");
                if (text != null)
                {
                    format.SetCachedDisplayText(text);
                }
                text = reader.GetAttribute("sheet");
                if (text != null)
                {
                    format.SetAutoSized(text != "0");
                }
                // Only attributes are used here, so Skip discards the element together with any
                // children it has.
                reader.Skip();
            }
            else if (reader.LocalName == "sheetView")
            {
                hasDefaultFormat = true;
                defaultFormat = this.ReadDefaultFormat(reader);
                // The view is still read when format is null, which keeps the reader advancing;
                // the result is then simply not applied.
                if (format != null)
                {
                    defaultFormat.ApplyTo(format, styleTable);
                }
            }
            else if (reader.LocalName == "wsFormatPr")
            {
                pair = this.ReadKeyValuePair(reader);
                if (pair != null && format != null)
                {
                    pair.ApplyTo(format, styleTable);
                }
            }
            else if (reader.LocalName == "sheetPr" && !reader.IsEmptyElement)
            {
                // An empty sheetPr has no end tag, so it is excluded here and reaches the final
                // Skip instead of being read as a section.
                this.ReadSection(reader, format.GetBaseFormat());
            }
            else if (reader.LocalName == "sheetData")
            {
                cellStyle = this.ReadCellStyle(reader);
                if (cellStyle != null)
                {
                    cellStyle.ApplyTo(context, format);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // This check runs only after the whole section has been consumed, so the reader is already
        // past the section when ThrowInvalid is called.
        if (format == null)
        {
            this.ThrowInvalid("");
            return;
        }
        // The change flag is set only when a view was read without protection; with both present,
        // or with neither, it is left alone.
        if (!hasProtection && hasDefaultFormat)
        {
            format.SetChangeFlag(true);
        }
    }

    /// <summary>
    /// Uses the same read-loop contract as ReadSection; row carries row-level settings and is
    /// checked for null in only some branches.
    /// </summary>
    private void ReadSectionOptions(XmlTextReader reader, CellFormat3 format, RowInfo row)
    {
        string text;
        CellData defaultFormat;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "" && row != null)
            {
                this.ReadShape(reader, row);
            }
            else if (reader.LocalName == "csPr")
            {
                text = reader.GetAttribute("codeName");
                if (text != null)
                {
                    format.SetCachedDisplayText(text);
                }
                text = reader.GetAttribute("sheet");
                if (text != null)
                {
                    format.SetAutoSized(text != "0");
                }
                reader.Skip();
            }
            else if (reader.LocalName == "sheetPr" && !reader.IsEmptyElement)
            {
                this.ReadSection(reader, format.GetBaseFormat());
            }
            else if (reader.LocalName == "sheetViews")
            {
                defaultFormat = this.ReadDefaultFormat(reader);
                defaultFormat.ApplyTo(format, styleTable);
            }
            else if (reader.LocalName == "")
            {
                text = this.ReadAttributeText(reader);
                if (text != null)
                {
                    format.SetHorizontalAlignment(ValueConverter.ToHorizontalAlignment(text));
                }
            }
            else if (reader.LocalName == "")
            {
                this.ReadAttributeText(reader);
            }
            else if (reader.LocalName == "headerFooter")
            {
                text = this.ReadAttributeText(reader);
                if (text != null)
                {
                    // As with the other flag children, null text leaves the format untouched, "0"
                    // clears the setting and any other value sets it.
                    format.SetHiddenRaw(text != "0");
                }
            }
            else if (reader.LocalName == "sheetProtection")
            {
                text = this.ReadAttributeText(reader);
                if (text != null)
                {
                    format.ApplyFontFlag(FontFlag.Bold, text != "0");
                }
            }
            else if (reader.LocalName == "extLst")
            {
                text = this.ReadAttributeText(reader);
                if (text != null && format != null)
                {
                    format.ApplyStrikethrough(text != "0");
                }
            }
            else if (reader.LocalName == "")
            {
                text = this.ReadAttributeText(reader);
                if (text != null)
                {
                    format.ApplyFontFlag(FontFlag.Underline, text != "0");
                }
            }
            else if (reader.LocalName == "")
            {
                text = this.ReadAttributeText(reader);
                if (text != null)
                {
                    format.ApplyFontFlag(FontFlag.Shadow, text != "0");
                }
            }
            else if (reader.LocalName == "")
            {
                text = this.ReadAttributeText(reader);
                if (text != null)
                {
                    format.ApplyFontFlag(FontFlag.Italic, text != "0");
                }
            }
            else if (reader.LocalName == "")
            {
                // Whitespace handling is switched to All so ReadElementString keeps the text's
                // leading and trailing whitespace, and is set back to Significant afterwards for
                // the rest of the loop.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                text = reader.ReadElementString();
                if (text != null)
                {
                    format.ImportText(ValueConverter.UnescapeText(text));
                }
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else if (reader.LocalName == "" && row != null)
            {
                text = this.ReadAttributeText(reader);
                if (text == "")
                {
                    row.SetFlag(true);
                }
            }
            else if (reader.LocalName == "pageSetup")
            {
                // Page setup content is parsed into the page setup object held by the row's
                // settings.
                this.ParseBlock(reader, row.GetSettings().GetPageSetup());
            }
            else if (reader.LocalName == "")
            {
                this.ReadChildren(reader, row);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the end tag of the options section so the caller resumes at the next sibling.
        reader.ReadEndElement();
    }
    #endregion
}
