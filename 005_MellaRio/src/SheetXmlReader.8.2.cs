/*
 * Two overloads walk the children of a chart-related XML element with an XmlTextReader and apply
 * what they find to a ChartNode. Each one steps into the element, dispatches on every child's
 * local name, skips anything it does not recognise and finally consumes the end tag. The caller
 * must leave the reader on the element's start tag. The first overload handles attributes, fills,
 * shape layout and nested parts. The second also passes some children to ParseWorksheet or
 * ReadChildElements through a CellValue2, and turns most child string values into boolean flags on
 * the node.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Reads one chart part into node, recursing through node.rbb() for nested parts. The null
    /// check on node runs only after the whole element has been consumed, so ThrowInvalidValue is
    /// reached with the reader already past the end tag.
    /// </summary>
    private void ReadChartPart(XmlTextReader reader, ChartNode node)
    {
        string text = null;
        RunWriter fill = null;
        RunWriter fillProperties = null;
        ShapeLayoutWriter layout = null;
        bool hasAttributes = false;
        bool hasFill = false;
        FrameInfo frame;
        // Moves off the parent start tag onto its first child. The loop ends at the parent's end
        // tag because every branch consumes one whole child, either through Skip, a helper read or
        // a recursive call that ends in ReadEndElement.
        reader.Read();
        hasAttributes = false;
        hasFill = false;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions, so any other
            // non-element content, such as text, is skipped on the next line.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                // Setting hasAttributes stops the aczu(true) default after the loop from
                // overriding the values read here.
                hasAttributes = true;
                text = reader.GetAttribute(RecordTableEnumerator.b("zztH1", 17));
                if (text != null)
                {
                    node.aczu(text);
                }

                text = reader.GetAttribute(RecordTableEnumerator.b("zzLH1\u07f5\u078f\u07ef\u07a3\u07ee\u07e7L\u07c7\u07dd", 17));
                if (text != null)
                {
                    // Only an exact match with the compared string gives false, and every other
                    // value gives true.
                    node.adbf((text == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                // Skip consumes the element and any children, because only its attributes are
                // used.
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                hasFill = true;
                // ReadFillElement consumes the element itself, so the branch continues without
                // calling Skip.
                fill = this.ReadFillElement(reader);
                if (node != null)
                {
                    fill.aokf(node, this.styleContext);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                fillProperties = this.ReadFillProperties(reader);
                if (fillProperties != null && node != null)
                {
                    fillProperties.aokf(node, this.styleContext);
                }

                continue;
            }

            // Empty elements are excluded because the recursive call's Read would leave an empty
            // start tag and move onto the parent's later siblings. An empty element falls through
            // to the later checks or to Skip.
            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17) && !reader.IsEmptyElement)
            {
                this.ReadChartPart(reader, node.rbb());
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                layout = this.ReadShapeStyle(reader);
                if (layout != null)
                {
                    layout.WriteLayout(this.workbook, node);
                    // The frame comes from node.aday() through an as cast, so an object of another
                    // type yields null here.
                    frame = node.aday() as FrameInfo;
                    // float.Parse uses the current culture. It throws FormatException on
                    // non-numeric text and ArgumentNullException on null.
                    frame.asyj(float.Parse(layout.TopPosition));
                    frame.asyk(float.Parse(layout.agia));
                }

                continue;
            }

            reader.Skip();
        }

        // Consumes the parent's end tag, leaving the reader on the next sibling for the caller's
        // loop.
        reader.ReadEndElement();
        if (node == null)
        {
            this.ThrowInvalidValue(RecordTableEnumerator.b("zztH1", 17));
            return;
        }

        // A fill without the attribute-bearing element turns the node setting on by default.
        if (!hasAttributes && hasFill)
        {
            node.aczu(true);
        }
    }

    /// <summary>
    /// The same walk with more child kinds. Branches guarded by cellValue != null let a matching
    /// element fall through to later checks, or to Skip, when no cell value is supplied.
    /// </summary>
    private void ReadChartPart(XmlTextReader reader, ChartNode node, CellValue2 cellValue)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17) && cellValue != null)
            {
                this.ParseWorksheet(reader, cellValue);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                string attribute = reader.GetAttribute(RecordTableEnumerator.b("zztH1", 17));
                if (attribute != null)
                {
                    node.aczu(attribute);
                }

                attribute = reader.GetAttribute(RecordTableEnumerator.b("zzLH1\u07f5\u078f\u07ef\u07a3\u07ee\u07e7L\u07c7\u07dd", 17));
                if (attribute != null)
                {
                    node.adbf((attribute == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17) && !reader.IsEmptyElement)
            {
                this.ReadChartPart(reader, node.rbb());
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                RunWriter fill = this.ReadFillElement(reader);
                fill.aokf(node, this.styleContext);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                // The format code is mapped through CodeMapper.ParseFormatCode before it is stored
                // on the node.
                string formatCode = this.ReadStringValue(reader);
                if (formatCode != null)
                {
                    node.aczu(CodeMapper.ParseFormatCode(formatCode));
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                // The value is read only to consume the element and is then discarded.
                this.ReadStringValue(reader);
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                string legendKey = this.ReadStringValue(reader);
                if (legendKey != null)
                {
                    node.adba((legendKey == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                string showValue = this.ReadStringValue(reader);
                if (showValue != null)
                {
                    // Each display option is stored as its own ChartFlagKind entry through aczx,
                    // using the same rule: only an exact match gives false.
                    node.aczx(ChartFlagKind.ShowValue, (showValue == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zzLH1\u07f5\u078f\u07ef\u07a3\u07ee\u07e7L\u07c7\u07dd", 17))
            {
                string seriesName = this.ReadStringValue(reader);
                // This is the only branch in this overload that checks node for null before using
                // it.
                if (seriesName != null && node != null)
                {
                    node.adau((seriesName == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                string categoryName = this.ReadStringValue(reader);
                if (categoryName != null)
                {
                    node.aczx(ChartFlagKind.ShowCategoryName, (categoryName == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                string percent = this.ReadStringValue(reader);
                if (percent != null)
                {
                    node.aczx(ChartFlagKind.ShowPercent, (percent == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                string bubbleSize = this.ReadStringValue(reader);
                if (bubbleSize != null)
                {
                    node.aczx(ChartFlagKind.ShowBubbleSize, (bubbleSize == RecordTableEnumerator.b("zztH1", 17)) ? false : true);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                // With WhitespaceHandling.All, a separator made only of whitespace, such as a
                // single space, is returned by ReadElementString instead of being dropped.
                // Afterwards the mode is set to Significant, not to whatever mode was in effect
                // before.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                string separator = reader.ReadElementString();
                if (separator != null)
                {
                    node.aczw(CodeMapper.amel(separator));
                }

                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17) && cellValue != null)
            {
                string flag = this.ReadStringValue(reader);
                // Only an exact match calls atcj(true). Any other value leaves cellValue unchanged
                // and never sets it to false.
                if (flag == RecordTableEnumerator.b("zztH1", 17))
                {
                    cellValue.atcj(true);
                }

                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                // The children are read into the object that cellValue.atcg().ajqy() returns, not
                // into cellValue itself.
                this.ReadChildElements(reader, cellValue.atcg().ajqy());
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("zztH1", 17))
            {
                this.ReadChildElements(reader, cellValue);
                continue;
            }

            reader.Skip();
        }

        // Consumes this element's end tag, as in the first overload.
        reader.ReadEndElement();
    }
}
