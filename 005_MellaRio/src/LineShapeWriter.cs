/*
 * Serializes line, elbow and curved connector shapes into DrawingML XML through an XmlWriter,
 * either wrapped in a spreadsheet two-cell anchor or as a single element when the shape has no
 * XlsWorksheet. The public entry method writes the anchor and its from/to cell markers, then
 * WriteLineShape writes the shape element from the non-visual, shape-property and optional style
 * writers, and the shape-property writer adds the transform and preset geometry. A separate static
 * path, WriteTextBody, writes body properties, an empty list style and paragraphs, turning each
 * text run and each line break into runs and new paragraphs whose font attributes come from
 * WriteRunProperties. Each writer that opens elements closes them before returning, so nesting
 * depth is restored for the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Inherits from DrawingShapeSerializer; the base class supplies the instance overload used for
/// non-visual properties and the static overload that takes only the shape.
/// </summary>
class LineShapeWriter : DrawingShapeSerializer {
    /// <summary>
    /// Entry point for one shape; a shape that is not an XlsLineShape is rejected before anything
    /// is written, so a failed call leaves the writer untouched.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, WorksheetDataHolder dataHolder, RelationsCollection relations)
    {
        string drawingNamespace;
        XlsLineShape lineShape;
        XlsWorksheet worksheet;

        if (writer == null) {
            throw new ArgumentNullException("writer");
        }
        if (dataHolder == null) {
            throw new ArgumentNullException("context");
        }
        if ((lineShape = shape as XlsLineShape) == null) {
            throw new ArgumentOutOfRangeException("shape");
        }
        dataHolder.uxu();
        // The namespace depends on whether the parent shape collection belongs to a worksheet,
        // which is a separate check from the XlsWorksheet test below.
        if (shape.ParentShapes.Worksheet != null) {
            drawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
        } else {
            drawingNamespace = RecordTableEnumerator.b("", 15);
        }
        // Only a shape on an XlsWorksheet gets the two-cell anchor, its extra attribute and the
        // closing clientData; any other shape gets a different wrapper element and no clientData.
        worksheet = shape.Worksheet as XlsWorksheet;
        if (worksheet != null) {
            writer.WriteStartElement("xdr:twoCellAnchor", drawingNamespace);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(shape));
        } else {
            writer.WriteStartElement(RecordTableEnumerator.b("", 15), drawingNamespace);
        }
        // Both markers are written before the shape, with the left/top corner first and the
        // right/bottom corner second, matching the from-then-to order an anchor requires.
        WriteCellMarker(writer, "xdr:from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, worksheet, drawingNamespace);
        WriteCellMarker(writer, "xdr:to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, worksheet, drawingNamespace);
        this.WriteLineShape(writer, lineShape, dataHolder);
        if (worksheet != null) {
            // clientData follows the shape because the anchor schema places it last among the
            // anchor's children.
            writer.WriteElementString("xdr:clientData", drawingNamespace, string.Empty);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the shape element's children in the order non-visual properties, shape properties,
    /// then style.
    /// </summary>
    internal void WriteLineShape(XmlWriter writer, XlsLineShape lineShape, WorksheetDataHolder dataHolder)
    {
        string drawingNamespace;

        if (lineShape.ParentShapes.Worksheet != null) {
            drawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
        } else {
            drawingNamespace = RecordTableEnumerator.b("", 17);
        }
        writer.WriteStartElement("xdr:sp", drawingNamespace);
        this.WriteNonVisualProperties(writer, lineShape, dataHolder, drawingNamespace);
        // dataHolder.uxu() and dataHolder.uyc() supply the chart context and the relations
        // collection that the shape-property writer passes on.
        this.WriteShapeProperties(writer, lineShape, dataHolder.uxu(), dataHolder.uyc(), drawingNamespace);
        // A shape without style properties gets no style element at all rather than an empty one.
        if (lineShape.HasStyleProperties) {
            this.WriteStyle(writer, lineShape, drawingNamespace);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one style element holding a child for each value in StyleProperties; the dictionary
    /// keys are not written, and child order follows the dictionary's enumeration order.
    /// </summary>
    private void WriteStyle(XmlWriter writer, XlsLineShape lineShape, string drawingNamespace)
    {
        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (lineShape == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 1), drawingNamespace);
        foreach (KeyValuePair<string, StyleProperty> entry in lineShape.StyleProperties) {
            this.WriteStyleProperty(writer, entry.Value, RecordTableEnumerator.b("", 1));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Each property becomes an element named by lcg(), with lch() written as the tid attribute.
    /// </summary>
    private void WriteStyleProperty(XmlWriter writer, StyleProperty property, string styleNamespace)
    {
        if (writer == null) {
            throw new ArgumentNullException("writer");
        }
        writer.WriteStartElement(property.lcg(), styleNamespace);
        writer.WriteAttributeString("tid", property.lch().ToString());
        // The three checks are independent, so WriteBorderAttributes runs zero to three times; a
        // null from lck() or lcl() also passes, because only the empty string is excluded.
        if (property.lck() != string.Empty) {
            ChartXmlWriter.WriteBorderAttributes(writer, property, RecordTableEnumerator.b("", 0));
        }
        if (property.lci() != ColorConstants.fak) {
            ChartXmlWriter.WriteBorderAttributes(writer, property, RecordTableEnumerator.b("", 0));
        }
        if (property.lcl() != string.Empty) {
            ChartXmlWriter.WriteBorderAttributes(writer, property, RecordTableEnumerator.b("", 0));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the shape-properties element: the transform first, then the preset geometry, then
    /// whatever the four-argument overload adds using the chart context and relations.
    /// </summary>
    private void WriteShapeProperties(XmlWriter writer, XlsLineShape lineShape, ChartContext chartContext, RelationsCollection relations, string drawingNamespace)
    {
        int left;
        int top;
        int width;
        int height;
        Rectangle bounds;

        if (writer == null) {
            throw new ArgumentNullException("writer");
        }
        if (lineShape == null) {
            throw new ArgumentNullException("lineShape");
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), drawingNamespace);
        // When dvi is set the bounds come from ChildAnchor, with width and height taken as
        // differences of its edges; for example asth 100 and astk 400 give a width of 300.
        if (lineShape.dvi) {
            left = lineShape.ChildAnchor.asth();
            top = lineShape.ChildAnchor.astj();
            width = lineShape.ChildAnchor.astk() - lineShape.ChildAnchor.asth();
            height = lineShape.ChildAnchor.astl() - lineShape.ChildAnchor.astj();
            this.WriteTransform(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), left, top, width, height, lineShape);
        } else {
            // Otherwise Coordinates2007 is used as is, already holding position and size.
            bounds = lineShape.Coordinates2007;
            this.WriteTransform(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), bounds.X, bounds.Y, bounds.Width, bounds.Height, lineShape);
        }
        this.WritePresetGeometry(writer, lineShape);
        this.__n5feceb66ffc86f38d952786c(writer, lineShape, chartContext, relations);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the transform element, then two child elements: the first holds x and y, the second
    /// holds width and height.
    /// </summary>
    internal void WriteTransform(XmlWriter writer, string transformNamespace, string pointNamespace, int x, int y, int width, int height, XlsLineShape lineShape)
    {
        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), transformNamespace);
        // DrawingML measures angles in 60000ths of a degree, so a Rotation of 45 is written as
        // 2700000; a zero rotation is omitted.
        if (lineShape.Rotation != 0) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), (lineShape.Rotation * 60000).ToString());
        }
        // Flip attributes appear only when true, so an unflipped shape carries neither.
        if (lineShape.FlipH) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        }
        if (lineShape.FlipV) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), pointNamespace);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), x.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), y.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), pointNamespace);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), width.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), height.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Maps LineShapeType to a DrawingML preset connector name; a type outside the three cases gets
    /// no preset attribute but still gets the adjustment list.
    /// </summary>
    protected void WritePresetGeometry(XmlWriter writer, XlsLineShape lineShape)
    {
        if (writer == null) {
            throw new ArgumentNullException("writer");
        }
        writer.WriteStartElement("wsDr", "http://schemas.openxmlformats.org/drawingml/2006/main");
        switch (lineShape.LineShapeType) {
            case LineShapeType.Line:
                writer.WriteAttributeString("prstGeom", "straightConnector1");
                break;
            case LineShapeType.ElbowLine:
                writer.WriteAttributeString("prstGeom", "bentConnector3");
                break;
            case LineShapeType.CurveLine:
                writer.WriteAttributeString("prstGeom", "curvedConnector3");
                break;
        }
        writer.WriteStartElement("avLst", "http://schemas.openxmlformats.org/drawingml/2006/main");
        // Straight lines have no adjust guide; elbow and curved connectors get one adj guide
        // holding MiddleOffset, for example 50000 produces the formula "val 50000".
        if (lineShape.LineShapeType != LineShapeType.Line) {
            writer.WriteStartElement("gd", "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteAttributeString("name", "adj");
            writer.WriteAttributeString("fmla", string.Format("val {0}", (object)lineShape.MiddleOffset));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an outer element, lets the base serializer fill in the shared non-visual content,
    /// then adds an empty child element before closing the outer one.
    /// </summary>
    private void WriteNonVisualProperties(XmlWriter writer, XlsLineShape lineShape, WorksheetDataHolder dataHolder, string drawingNamespace)
    {
        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (lineShape == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), drawingNamespace);
        base.__n5feceb66ffc86f38d952786c(writer, lineShape, dataHolder, drawingNamespace);
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), drawingNamespace);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a text body for any LineShapeBase; its RichText must be a RichTextString, since the
    /// cast throws otherwise.
    /// </summary>
    public static void WriteTextBody(XmlWriter writer, string bodyNamespace, LineShapeBase shape)
    {
        RichTextString richText;

        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (shape == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        // The body's children are written in a fixed order: body properties, list style, then
        // paragraphs.
        richText = (RichTextString)(object)shape.RichText;
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), bodyNamespace);
        WriteBodyProperties(writer, richText, shape);
        WriteListStyle(writer, richText);
        WriteParagraphs(writer, richText, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unknown body properties read earlier are copied back as attributes exactly as stored, so
    /// values that are not otherwise modeled survive a round trip.
    /// </summary>
    private static void WriteBodyProperties(XmlWriter writer, RichTextString richText, LineShapeBase shape)
    {
        Dictionary<string, string> unknownProperties;

        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (richText == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        unknownProperties = shape.UnknownBodyProperties;
        // A null or empty dictionary adds no attributes; everything here is an attribute, so this
        // must happen before any child element is started.
        if (unknownProperties != null && unknownProperties.Count > 0) {
            foreach (KeyValuePair<string, string> property in unknownProperties) {
                writer.WriteAttributeString(property.Key, property.Value);
            }
        }
        WriteTextRotation(writer, shape);
        WriteVerticalAlignment(writer, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Top is treated as the default and omitted; other values are cast by number to
    /// XLSXCommentVAlign and written by enum member name.
    /// </summary>
    private static void WriteVerticalAlignment(XmlWriter writer, LineShapeBase shape)
    {
        if (shape.VAlignment != CommentVAlignType.Top) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), ((XLSXCommentVAlign)shape.VAlignment).ToString());
        }
    }

    private static void WriteTextRotation(XmlWriter writer, LineShapeBase shape)
    {
        _ = shape.TextRotation;
    }

    /// <summary>
    /// Writes an empty list-style element; it carries no levels.
    /// </summary>
    private static void WriteListStyle(XmlWriter writer, RichTextString richText)
    {
        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (richText == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens the first paragraph, then walks the text runs; a line break inside a run closes the
    /// current paragraph and opens a new one, and the last paragraph is closed at the end.
    /// </summary>
    private static void WriteParagraphs(XmlWriter writer, RichTextString richText, LineShapeBase shape)
    {
        CellFormat7 textObject;
        int runStart;
        XlsWorkbook workbook;
        XlsFontsCollection fonts;
        string text;
        IFont font;
        int runCount;

        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (richText == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        textObject = richText.TextObject;
        runStart = 0;
        workbook = richText.Workbook;
        fonts = workbook.InnerFonts;
        text = textObject.irh();
        WriteParagraphProperties(writer, workbook, shape);
        // When runs exist but the first one starts after position 0, the run list is taken from
        // textObject.irt() and the entry for position 0 is set to the default font, falling back
        // to 0 if that index is negative, so leading text gets a font.
        if (textObject.irm() > 0 && textObject.irk(0) != 0) {
            textObject = textObject.irt();
            int defaultFontIndex = richText.DefaultFontIndex;
            SortedList<int, int> runFonts = textObject.irj();
            runFonts[0] = defaultFontIndex >= 0 ? defaultFontIndex : 0;
        }
        runCount = textObject.irm();
        for (int runIndex = 0; runIndex < runCount; runIndex++) {
            int fontIndex = textObject.iro(runIndex);
            // A run ends one character before the next run's start, or at the end of the text for
            // the last run; for "Hello World" with runs at 0 and 6, run 0 covers 0 to 5 ("Hello ")
            // and run 1 covers 6 to 10 ("World").
            int runEnd = (runIndex != runCount - 1 ? textObject.irk(runIndex + 1) : text.Length) - 1;
            font = fonts[fontIndex];
            string runText = text.Substring(runStart, runEnd - runStart + 1);
            string[] lines;
            // Text equal to the compared string yields a single empty piece, and WriteRun writes
            // nothing for it.
            if (text == RecordTableEnumerator.b("", 9)) {
                lines = new string[] { "" };
            } else {
                // When a single run covers the whole text and ends with the compared string
                // without equalling it, its final character is dropped before splitting.
                if (text == runText && runText.EndsWith(RecordTableEnumerator.b("", 9)) && runText != RecordTableEnumerator.b("", 9)) {
                    runText = runText.Substring(0, runText.Length - 1);
                }
                // Splitting on '\n' turns "a\nb" into two pieces, which end up in two paragraphs,
                // and a trailing newline leaves an empty last piece that produces no run.
                lines = runText.Split(new char[] { '\n' });
            }
            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++) {
                WriteRun(writer, font, RecordTableEnumerator.b("", 9), workbook, lines[lineIndex], shape);
                // Between pieces, properties for the same font are written under the
                // paragraph-level element name before the paragraph is closed, then a new
                // paragraph starts with fresh paragraph properties; the last piece leaves its
                // paragraph open so the next run continues it.
                if (lineIndex != lines.Length - 1) {
                    WriteRunProperties(writer, font, RecordTableEnumerator.b("", 9), workbook);
                    writer.WriteEndElement();
                    writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
                    WriteParagraphProperties(writer, workbook, shape);
                }
            }
            // The next run starts right after this run's last character, keeping the substrings
            // contiguous.
            runStart = runEnd + 1;
        }
        // Text with no runs at all is written as one run in the default font, falling back to
        // index 0, and is not split on newlines.
        if (runCount == 0 && text != null && text.Length > 0) {
            int defaultFontIndex = richText.DefaultFontIndex;
            if (defaultFontIndex < 0) {
                defaultFontIndex = 0;
            }
            font = fonts[defaultFontIndex];
            WriteRun(writer, font, RecordTableEnumerator.b("", 9), workbook, text, shape);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one paragraph-properties element; HAlignment is cast by number to XLSXCommentHAlign,
    /// and the helper receives both that member's name and the name of XLSXCommentHAlign.l.
    /// </summary>
    private static void WriteParagraphProperties(XmlWriter writer, IWorkbook workbook, LineShapeBase shape)
    {
        XLSXCommentHAlign alignment;
        XLSXCommentHAlign defaultAlignment;

        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (workbook == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (shape == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        alignment = (XLSXCommentHAlign)shape.HAlignment;
        defaultAlignment = XLSXCommentHAlign.l;
        SheetXmlWriter4.WriteStringAttribute(writer, RecordTableEnumerator.b("", 1), alignment.ToString(), defaultAlignment.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Empty text writes nothing, so empty pieces from line splitting leave no empty run elements.
    /// </summary>
    private static void WriteRun(XmlWriter writer, IFont font, string propertiesElement, IWorkbook workbook, string text, LineShapeBase shape)
    {
        if (text.Length > 0) {
            writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            WriteRunProperties(writer, font, propertiesElement, workbook);
            writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// elementName is supplied by the caller, so the same method writes both per-run properties and
    /// the paragraph-level properties written at each line break.
    /// </summary>
    public static void WriteRunProperties(XmlWriter writer, IFont font, string elementName, IWorkbook workbook)
    {
        IInternalFont internalFont;
        string boldValue;
        string italicValue;
        string customFontValue;
        int size;
        int baseline;

        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (font == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (elementName == null) {
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        }
        if (elementName.Length == 0) {
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        }
        writer.WriteStartElement(elementName, RecordTableEnumerator.b("", 8));
        // The font must implement IInternalFont, because the result of the cast is used without a
        // null check.
        internalFont = font as IInternalFont;
        // A font without a language takes the current culture's name, so the output can differ
        // between machines.
        if (internalFont.Font.Language == null) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), CultureInfo.CurrentCulture.Name);
        } else {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), internalFont.Font.Language);
        }
        boldValue = font.IsBold ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8);
        italicValue = font.IsItalic ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8);
        customFontValue = internalFont.Font.HasCustomFontName ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), customFontValue);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), boldValue);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), italicValue);
        // Strikethrough is written only when set, and StrikethroughType chooses between the two
        // values written.
        if (font.IsStrikethrough) {
            if (font.StrikethroughType != RecordTableEnumerator.b("", 8)) {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            } else {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            }
        }
        // DrawingML sizes are in hundredths of a point and the product is truncated: 11 becomes
        // 1100 and 10.555 becomes 1055.
        size = (int)(font.Size * 100d);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), size.ToString());
        // No underline attribute is written for None; Single maps to one value and every other
        // underline type maps to the other.
        if (font.Underline != FontUnderlineType.None) {
            string underlineValue = font.Underline == FontUnderlineType.Single ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), underlineValue);
        }
        // Subscript gives -25000 and superscript gives 30000, both in thousandths of a percent;
        // superscript is checked last, so it wins when both are set, and a zero baseline is
        // omitted.
        baseline = 0;
        if (font.IsSubscript) {
            baseline = -25000;
        }
        if (font.IsSuperscript) {
            baseline = 30000;
        }
        if (baseline != 0) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), baseline.ToString());
        }
        // The color element is always written, with its content supplied by
        // ChartXmlWriter.WriteColorValue.
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        ChartXmlWriter.WriteColorValue(writer, font.Color);
        writer.WriteEndElement();
        // With HasLatin set, the typeface comes from the internal font's name only when its
        // language and name match the compared values, and two specific names are replaced by a
        // fixed value; otherwise the IFont name is used.
        if (internalFont.Font.HasLatin) {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            if (internalFont.Font.Language != null && internalFont.Font.Language == RecordTableEnumerator.b("", 8) && internalFont.Font.FontName != null) {
                if (internalFont.Font.FontName == RecordTableEnumerator.b("", 8) || internalFont.Font.FontName == RecordTableEnumerator.b("", 8)) {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                } else {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), internalFont.Font.FontName);
                }
            } else {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), font.FontName);
            }
            writer.WriteEndElement();
        } else if (font.FontName != null) {
            if (internalFont.Font.HasEastAsianFont) {
                writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), font.FontName);
                writer.WriteEndElement();
            } else {
                writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), font.FontName);
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }
}
