/// <summary>
/// Reads an XML shape description into a text box shape by walking an XmlReader forward only,
/// sending each recognized child element to a private reader and skipping the rest. ReadShape is
/// the entry point. It hands the text body to ReadTextBody, whose paragraphs split into paragraph
/// properties, runs, line breaks and fields that append to the box's RichTextString. Shape
/// properties, style references and nested shape content go to ReadShapeProperties, ReadStyle and
/// ReadShapeChildren. Helpers are entered on their element's start tag and leave the reader either
/// past that element or on its closing tag for the caller's loop, so the order of Read, Skip and
/// MoveToElement calls matters throughout.
/// </summary>
internal class ShapeXmlParser
{
    public static void ReadShape(MellaRio.Core.ITextBox textBox, System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string path, System.Collections.Generic.List<string> items, ChartContext chartData, ReadContext context)
    {
        // Both arguments are checked before any reading. The branches below then cast textBox to
        // XlsShape, XlsTextBoxShape or TextBoxShapeBase, so an object must be of those concrete
        // types to pass through every branch.
        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10));
        }

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10));
        }

        // This first Read advances off the current node, so the loop starts on the node that
        // follows it.
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = textBox as MellaRio.Core.Spreadsheet.Shapes.XlsShape;
        // Both flags are cleared before any child element is read, so the shape never keeps values
        // it held before this call.
        shape.HasLineFormat = false;
        shape.HasFill = false;
        // XmlReader reports NodeType None at end of input, so this loop runs to the end of the
        // stream rather than stopping at the shape's own end tag. End tags and text nodes are
        // stepped over one Read at a time.
        while (reader.NodeType != System.Xml.XmlNodeType.None)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                // Each of the four looked-up names goes to a handler that consumes its element or
                // stops on its end tag. Any other element is skipped whole, subtree included.
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10))
                {
                    ReadTextBody(reader, context, textBox);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10))
                {
                    ReadShapeProperties(textBox, reader, context);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10))
                {
                    // Only this nested-shape branch uses relations, path, items and chartData, and
                    // it passes them through unchanged.
                    ReadShapeChildren(textBox as MellaRio.Core.IShape, reader, relations, path, items, chartData, context);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10))
                {
                    ReadStyle(textBox, reader, context);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Turns up to four style reference elements into ChartColorSource objects stored in
    /// shape.StyleProperties. The loop ends on the style element's closing tag without consuming
    /// it. ReadShape's loop then steps past that tag because it is not an Element node.
    /// </summary>
    private static void ReadStyle(MellaRio.Core.ITextBox textBox, System.Xml.XmlReader reader, ReadContext context)
    {
        ChartColorSource reference;
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape shape = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                // Every branch repeats the same steps. It builds a ChartColorSource named by a
                // looked-up string, feeds the index attribute to SetIndex, reads the optional
                // color child through ReadStyleReference, and adds the result under a looked-up
                // key.
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8))
                {
                    reference = new ChartColorSource(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    // After MoveToAttribute the reader sits on the attribute node, so Value is
                    // that attribute's text.
                    reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    reference.SetIndex(reader.Value);
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleReference(reference, reader, context);
                    }

                    shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), reference);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8))
                {
                    reference = new ChartColorSource(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    reference.SetIndex(reader.Value);
                    // MoveToElement returns to the element so IsEmptyElement describes the
                    // element. On an attribute node that property reports false.
                    reader.MoveToElement();
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleReference(reference, reader, context);
                    }

                    shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), reference);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8))
                {
                    reference = new ChartColorSource(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    reference.SetIndex(reader.Value);
                    reader.MoveToElement();
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleReference(reference, reader, context);
                    }

                    shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), reference);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8))
                {
                    reference = new ChartColorSource(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
                    reference.SetIndex(reader.Value);
                    reader.MoveToElement();
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleReference(reference, reader, context);
                    }

                    shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), reference);
                }
                else
                {
                    reader.Skip();
                }
            }

            // This Read runs after every branch, including the Skip branch, and moves on to the
            // next node before the loop test.
            reader.Read();
        }
    }

    /// <summary>
    /// Reads the color child of a style reference into reference, choosing by element name. The
    /// options are a scheme color attribute, a full color parsed by ChartReader2.ReadColor2, or a
    /// preset color attribute. Any other name leaves reference unchanged.
    /// </summary>
    private static void ReadStyleReference(ChartColorSource reference, System.Xml.XmlReader reader, ReadContext context)
    {
        if (reference == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));
        }

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));
        }

        if (context == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));
        }

        // The name test runs on whatever node SkipWhiteSpaces leaves the reader on, and the same
        // call is repeated after the color is read.
        ReadContext.SkipWhiteSpaces(reader);
        string name = reader.LocalName;
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
        {
            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));
            reference.SetSchemeColor(reader.Value);
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
        {
            reference.SetColor(ChartReader2.ReadColor2(reader, context));
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
        {
            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));
            reference.SetPresetColor(reader.Value);
        }

        ReadContext.SkipWhiteSpaces(reader);
    }

    /// <summary>
    /// Reads nested shape content. One looked-up child is handed to
    /// ReadContext.ReadShapeProperties, with the shape cast to XlsShape and a null dictionary.
    /// Every other child is skipped.
    /// </summary>
    private static void ReadShapeChildren(MellaRio.Core.IShape shape, System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string path, System.Collections.Generic.List<string> items, ChartContext chartData, ReadContext context)
    {
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        if (context == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        // A self-closing element has no children, so the loop is bypassed and only the final Read
        // runs.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                    {
                        ReadContext.ReadShapeProperties(reader, shape as MellaRio.Core.Spreadsheet.Shapes.XlsShape, relations, path, chartData, items, (System.Collections.Generic.Dictionary<string, object>)null);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
        }

        // After children this Read passes the end tag. For a self-closing element it passes the
        // element itself, so both forms leave the reader after the element.
        reader.Read();
    }

    /// <summary>
    /// Reads three kinds of child. One fills the target color of the shape's gradient fill through
    /// ChartReader2.ReadDefaultOpacity. One is the line format. One carries the rotation and the
    /// 2007 coordinates. The loop stops on the closing tag without consuming it, and non-element
    /// nodes are passed with Skip.
    /// </summary>
    private static void ReadShapeProperties(MellaRio.Core.ITextBox textBox, System.Xml.XmlReader reader, ReadContext context)
    {
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape shape = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15))
                {
                    // The fill is cast with as. GradientTo supplies the color object that
                    // ReadDefaultOpacity writes into.
                    GradientShapeFill fill = shape.Fill as GradientShapeFill;
                    ChartReader2.ReadDefaultOpacity(reader, context, fill.GradientTo());
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15))
                {
                    MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat line = (MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat)shape.Line;
                    ReadLineFormat(reader, line, false, context);
                    // After the line is read, a line that is solid, opaque black (ARGB 255,0,0,0),
                    // zero weight and not no-fill gets weight 1. For example, an element with no
                    // width attribute but a black color child leaves Weight 0 and DashStyle Solid
                    // from ReadLineFormat. This block then raises Weight to 1.
                    if (line.DashStyle == MellaRio.ShapeDashLineStyleType.Solid
                        && line.ForeColor == System.Drawing.Color.FromArgb(255, 0, 0, 0)
                        && line.Weight == 0d
                        && !line.NoFill)
                    {
                        line.Weight = 1d;
                    }
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15))
                {
                    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15)))
                    {
                        // The attribute is treated as 60000ths of a degree, and integer division
                        // drops any remainder. 5400000 gives 90, 2700000 gives 45 and 5430000 also
                        // gives 90. Non-numeric text makes Convert.ToInt64 throw.
                        shape.Rotation = (int)(System.Convert.ToInt64(reader.Value) / 60000L);
                    }

                    shape.Coordinates2007 = ReadRectangle(reader);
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
    }

    /// <summary>
    /// Builds a Rectangle from two child elements: the first supplies x and y, the second width and
    /// height. Each attribute is parsed with XmlConvert.ToInt32 and stays 0 when absent, and values
    /// outside the Int32 range throw OverflowException. No unit conversion happens here, so the
    /// numbers are stored as written.
    /// </summary>
    private static System.Drawing.Rectangle ReadRectangle(System.Xml.XmlReader reader)
    {
        // Rectangle.Empty equals (0,0,0,0). A self-closing element therefore gives the same result
        // as a non-empty element with no recognized children.
        System.Drawing.Rectangle result = System.Drawing.Rectangle.Empty;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8))
                    {
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8)))
                        {
                            x = System.Xml.XmlConvert.ToInt32(reader.Value);
                        }

                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8)))
                        {
                            y = System.Xml.XmlConvert.ToInt32(reader.Value);
                        }
                    }
                    else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8))
                    {
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8)))
                        {
                            width = System.Xml.XmlConvert.ToInt32(reader.Value);
                        }

                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8)))
                        {
                            height = System.Xml.XmlConvert.ToInt32(reader.Value);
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

            result = new System.Drawing.Rectangle(x, y, width, height);
        }

        // Passes the end tag, or the self-closing element when there were no children.
        reader.Read();
        return result;
    }

    /// <summary>
    /// Reads the text body into the box's RichTextString. It first applies the optional lock
    /// attribute, then routes body properties, list style and paragraphs to their readers.
    /// Normalize is called once after all content has been appended, and a final Read passes the
    /// closing tag.
    /// </summary>
    private static void ReadTextBody(System.Xml.XmlReader reader, ReadContext context, MellaRio.Core.ITextBox textBox)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        // richText comes from an as-cast. ReadBodyProperties and ReadListStyle throw
        // ArgumentNullException if it is null.
        MellaRio.Core.Spreadsheet.RichTextString richText = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3)))
        {
            // XmlConvert.ToBoolean accepts only the XML forms true, false, 1 and 0, and throws
            // FormatException for anything else.
            textBox.IsTextLocked = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                {
                    ReadBodyProperties(reader, richText, textBox);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                {
                    ReadListStyle(reader, richText);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                {
                    ReadParagraph(reader, textBox, context);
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

        // Normalize runs after every paragraph, run and break has been appended, so it sees the
        // whole text at once.
        richText.TextObject.Normalize();
        reader.Read();
    }

    /// <summary>
    /// Checks the element name and throws XmlException on a mismatch. All attributes are copied
    /// into a dictionary keyed by local name. Two known keys are applied to the text box and
    /// removed, a third is dropped, and the remainder is stored as UnknownBodyProperties. An
    /// element without attributes leaves UnknownBodyProperties untouched.
    /// </summary>
    private static void ReadBodyProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, MellaRio.Core.ITextBox textBox)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
        }

        if (richText == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
        }

        if (reader.HasAttributes)
        {
            System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>();
            // MoveToFirstAttribute followed by AttributeCount rounds of MoveToNextAttribute visits
            // each attribute once. Keys are local names, so two attributes sharing a local name
            // under different prefixes keep only the later value.
            reader.MoveToFirstAttribute();
            int count = reader.AttributeCount;
            for (int i = 0; i < count; i++)
            {
                attributes[reader.LocalName] = reader.Value;
                reader.MoveToNextAttribute();
            }

            // Vertical alignment is applied before text rotation. Each key is removed once used,
            // so only uninterpreted attributes remain in the dictionary.
            if (attributes.ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11)))
            {
                SetVerticalAlignment(attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11)], textBox);
                attributes.Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
            }

            if (attributes.ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11)))
            {
                SetTextRotation(attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11)], textBox);
                attributes.Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
            }

            attributes.Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
            (textBox as MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase).UnknownBodyProperties = attributes;
        }

        // MoveToElement leaves the attribute so that Skip consumes the whole element, including
        // any child elements, which are not read.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Enum.Parse matches the value case-sensitively against XLSXTextRotation member names, or
    /// accepts a numeric string, and throws ArgumentException for anything else. The cast then maps
    /// by underlying number, so TextRotationType must share that numbering.
    /// </summary>
    private static void SetTextRotation(string value, MellaRio.Core.ITextBox textBox)
    {
        MellaRio.XLSXTextRotation rotation = (MellaRio.XLSXTextRotation)System.Enum.Parse(typeof(MellaRio.XLSXTextRotation), value, false);
        textBox.TextRotation = (MellaRio.TextRotationType)rotation;
    }

    /// <summary>
    /// Parses the vertical alignment the same case-sensitive way, and maps XLSXCommentVAlign to
    /// CommentVAlignType by underlying value.
    /// </summary>
    private static void SetVerticalAlignment(string value, MellaRio.Core.ITextBox textBox)
    {
        MellaRio.XLSXCommentVAlign alignment = (MellaRio.XLSXCommentVAlign)System.Enum.Parse(typeof(MellaRio.XLSXCommentVAlign), value, false);
        textBox.VAlignment = (MellaRio.CommentVAlignType)alignment;
    }

    /// <summary>
    /// Checks the element name and then skips the element with all its content, so list style
    /// settings are never stored in richText.
    /// </summary>
    private static void ReadListStyle(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
        }

        if (richText == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
        }

        reader.Skip();
    }

    /// <summary>
    /// Reads one paragraph. If the rich text already holds text that does not end with a looked-up
    /// separator, the separator is appended first using the font of the last character. Properties,
    /// runs, line breaks and fields are then dispatched, and a final Read passes the closing tag.
    /// </summary>
    private static void ReadParagraph(System.Xml.XmlReader reader, MellaRio.Core.ITextBox textBox, ReadContext context)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }

        MellaRio.Core.Spreadsheet.RichTextString richText = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
        string text = richText.Text;
        // The first paragraph meets empty text, so nothing is appended. With "Hi" already read,
        // the next paragraph appends the separator in the font of the character 'i'. GetFont gets
        // a valid index because Length was checked to be non-zero.
        if (text != null && text.Length != 0 && !text.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3)))
        {
            richText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3), richText.GetFont(text.Length - 1));
        }

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                {
                    ReadParagraphProperties(reader, textBox);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                {
                    ReadRun(reader, richText, context);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                {
                    ReadLineBreak(reader, richText, context);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
                {
                    ReadField(reader, textBox);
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

        reader.Read();
    }

    /// <summary>
    /// Stores the field's two attributes as strings on an XlsTextBoxShape, then skips the element,
    /// so the field's own text is not appended here. For any other text box type it returns before
    /// touching the reader.
    /// </summary>
    private static void ReadField(System.Xml.XmlReader reader, MellaRio.Core.ITextBox textBox)
    {
        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape shape = textBox as MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape;
        if (shape == null)
        {
            return;
        }

        // An absent attribute leaves the previously stored value in place.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10)))
        {
            shape.TextFieldId = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10)))
        {
            shape.TextFieldType = reader.Value;
        }

        reader.Skip();
    }

    /// <summary>
    /// A break element is treated like a run's properties. ReadFont builds a font from its
    /// attributes and consumes the element, and the looked-up string is then appended in that font.
    /// </summary>
    private static void ReadLineBreak(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, ReadContext context)
    {
        MellaRio.Core.IFont font = ReadFont(reader, richText, context);
        richText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15), font);
    }

    /// <summary>
    /// Reads only the horizontal alignment attribute. It is written to the whole text box, so when
    /// several paragraphs set it the last one read wins.
    /// </summary>
    private static void ReadParagraphProperties(System.Xml.XmlReader reader, MellaRio.Core.ITextBox textBox)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 13));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 13));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 13)))
        {
            // The parse is case-sensitive and throws ArgumentException for an unknown name. The
            // cast maps XLSXCommentHAlign to CommentHAlignType by underlying value.
            MellaRio.XLSXCommentHAlign alignment = (MellaRio.XLSXCommentHAlign)System.Enum.Parse(typeof(MellaRio.XLSXCommentHAlign), reader.Value, false);
            textBox.HAlignment = (MellaRio.CommentHAlignType)alignment;
        }

        // MoveToElement returns from the attribute so Skip consumes the whole element.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Reads one run. It collects an optional font child and an optional text child in either
    /// order, then appends once after the loop. A missing font passes null to Append, and missing
    /// or empty text is replaced by a looked-up string.
    /// </summary>
    private static void ReadRun(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, ReadContext context)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        }

        if (richText == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        }

        reader.Read();
        string text = null;
        MellaRio.Core.IFont font = null;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5))
                {
                    font = ReadFont(reader, richText, context);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5))
                {
                    // ReadElementContentAsString consumes the text element and ends on the
                    // following node, so no extra Read is needed here.
                    text = reader.ReadElementContentAsString();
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

        if (text == null || text.Length == 0)
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5);
        }

        richText.Append(text, font);
        // Passes the run's closing tag.
        reader.Read();
    }

    /// <summary>
    /// Builds a new font as a copy of the workbook's first font, so any attribute left out inherits
    /// from that font. The workbook therefore needs at least one entry in InnerFonts. The element
    /// is fully consumed before returning.
    /// </summary>
    private static MellaRio.Core.Spreadsheet.XlsFont ReadFont(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, ReadContext context)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));
        }

        if (richText == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));
        }

        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = richText.Workbook;
        MellaRio.Core.Spreadsheet.XlsFont font = (MellaRio.Core.Spreadsheet.XlsFont)workbook.CreateFont(workbook.InnerFonts[0], false);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)))
        {
            font.IsBold = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)))
        {
            font.IsItalic = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)))
        {
            // Any value other than one looked-up string counts as strikethrough, and the raw value
            // is kept as StrikethroughType.
            font.IsStrikethrough = reader.Value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12);
            if (font.IsStrikethrough)
            {
                font.StrikethroughType = reader.Value;
            }
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)))
        {
            // Size is read in hundredths of a point: "1100" gives 11.0 and "1050" gives 10.5.
            // int.Parse throws on non-integer text.
            font.Size = int.Parse(reader.Value) / 100d;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)))
        {
            font.Language = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)))
        {
            // Only two looked-up values change Underline, mapping to Single and Double. Any other
            // value keeps the underline inherited from the copied font.
            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
            {
                font.Underline = MellaRio.FontUnderlineType.Single;
            }
            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
            {
                font.Underline = MellaRio.FontUnderlineType.Double;
            }
        }

        // The reader may still be on an attribute, and IsEmptyElement only describes an element
        // node.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
                    {
                        // HasLatin is set even when the name attribute is absent. MoveToElement is
                        // called before Skip so that the whole child element is consumed.
                        font.HasLatin = true;
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)))
                        {
                            font.FontName = reader.Value;
                            font.HasCustomFontName = true;
                            reader.MoveToElement();
                        }

                        reader.Skip();
                    }
                    else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
                    {
                        // The color child is written into the font's OColor in place.
                        ChartReader2.ReadDefaultOpacity(reader, context, font.OColor);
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
        }

        // For a self-closing element this Skip passes the element itself. Otherwise the reader is
        // on the end tag and Skip moves past it.
        reader.Skip();
        return font;
    }

    /// <summary>
    /// Reads a line format element into line. It sets Weight from the width attribute and Style
    /// from the style attribute, then handles children for no-fill, rounding and color. DashStyle
    /// becomes Solid only when the element is empty or a color child was read. The final Read
    /// passes the element.
    /// </summary>
    private static void ReadLineFormat(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat line, bool option, ReadContext context)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17));
        }

        if (line == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17));
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17));
        }

        // IsEmptyElement is captured before MoveToAttribute, because once the reader is on an
        // attribute it reports false.
        bool isEmpty = reader.IsEmptyElement;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17)))
        {
            // Dividing by 12700 converts EMUs to points, and Math.Round rounds halves to even.
            // 25400 gives 2, 19050 (1.5) gives 2, 31750 (2.5) gives 2 and 6350 (0.5) gives 0. An
            // absent width gives 0.
            int weight = (int)System.Math.Round(int.Parse(reader.Value) / 12700d);
            line.Weight = weight;
        }
        else
        {
            line.Weight = 0d;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17)))
        {
            // The parse is case-sensitive and throws ArgumentException for an unknown name. The
            // cast maps to ShapeLineStyleType by underlying value.
            MellaRio.XLSXShapeLineStyle style = (MellaRio.XLSXShapeLineStyle)System.Enum.Parse(typeof(MellaRio.XLSXShapeLineStyle), reader.Value, false);
            line.Style = (MellaRio.ShapeLineStyleType)style;
        }

        // A self-closing element counts as having a color. With children present, the flag is set
        // only when the color branch runs.
        bool hasColor = false;
        if (isEmpty)
        {
            hasColor = true;
        }
        else
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
                    {
                        // The no-fill child zeroes Weight and sets NoFill. The check in
                        // ReadShapeProperties reads NoFill and so will not raise this weight back
                        // to 1.
                        line.Weight = 0d;
                        line.NoFill = true;
                        reader.Read();
                    }
                    else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
                    {
                        line.IsRound = true;
                        reader.Skip();
                    }
                    else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
                    {
                        // The color starts as ExcelColors.None, is filled by ReadDefaultOpacity,
                        // and is then converted against the line's workbook.
                        MellaRio.OColor color = new MellaRio.OColor(MellaRio.ExcelColors.None);
                        ChartReader2.ReadDefaultOpacity(reader, context, color);
                        line.ForeColor = color.ConvertToColor(line.Workbook);
                        hasColor = true;
                    }
                    else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
                    {
                        ChartReader2.ReadAttributeValue(reader);
                    }
                    else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
                    {
                        reader.Skip();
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
        }

        // When no color was seen, DashStyle keeps whatever value it already had.
        if (hasColor)
        {
            line.DashStyle = MellaRio.ShapeDashLineStyleType.Solid;
        }

        reader.Read();
    }
}
