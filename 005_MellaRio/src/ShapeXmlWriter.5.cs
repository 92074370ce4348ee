/*
 * Serializes an oval or text box shape into drawing XML. Serialize picks the anchor form and
 * writes the start position, then either a pixel-derived extent or an end position. It then calls
 * WriteTextbox, which writes the shape element: non-visual properties, shape properties
 * (transform, preset geometry, optional halo and variants), optional style references and the text
 * body. The text body is built from the shape's rich text: body attributes, an empty list style,
 * and paragraphs in which each font run is split at newline characters, with a new paragraph
 * started at each break. Each method leaves the XmlWriter at the nesting depth it found it, so
 * helpers that only add attributes land on whatever element the caller has open at that moment.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Relies on DrawingWriterBase for the non-visual drawing properties and the halo effect writer.
/// </summary>
internal class ShapeXmlWriter : DrawingWriterBase
{
    /// <summary>
    /// Throws ArgumentNullException for a null writer or context. Throws
    /// ArgumentOutOfRangeException when the shape is neither an oval nor a text box. The anchor
    /// element opened in one of the three branches is closed at the end of the method.
    /// </summary>
    public override void Serialize(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter context, RelationsCollection relations)
    {
        XlsTextBoxShape textbox;
        string nameSpace;
        XlsWorksheet sheet7;
        int size;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (context == null)
        {
            throw new ArgumentNullException("context");
        }
        // XlsOvalShape converts to XlsTextBoxShape, so both branches give a text box view of the
        // shape; any other shape type leaves textbox null.
        if (shape is XlsOvalShape)
        {
            textbox = shape as XlsOvalShape;
        }
        else
        {
            textbox = shape as XlsTextBoxShape;
        }
        if (textbox == null)
        {
            throw new ArgumentOutOfRangeException("drawing");
        }
        context.Package();
        if (shape.ParentShapes.Worksheet != null)
        {
            nameSpace = "";
        }
        else
        {
            nameSpace = "";
        }
        // When the owner is not an XlsWorksheet, the plain anchor is written with no position
        // attribute, and the trailing element at the end is skipped.
        sheet7 = shape.Worksheet as XlsWorksheet;
        if (sheet7 == null)
        {
            writer.WriteStartElement("xdr", nameSpace);
        }
        else if (shape.ClientAnchor.IsClientAnchor())
        {
            writer.WriteStartElement("a", nameSpace);
        }
        else
        {
            // The remaining worksheet case adds a position attribute computed by GetBoxPosition
            // from the shape.
            writer.WriteStartElement("xdr", nameSpace);
            writer.WriteAttributeString("", GetBoxPosition(shape));
        }
        // The start position is written in every case, from the shape's left column, top row and
        // their offsets.
        WriteBoxPosition(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, sheet7, nameSpace);
        // Width and height are converted from pixels to EMU. The int cast drops any fraction of
        // the converted value.
        if (shape.ClientAnchor.IsClientAnchor())
        {
            writer.WriteStartElement("ext", "");
            size = (int)UnitConverter.ConvertFromPixel(shape.Width, MeasureUnits.EMU);
            writer.WriteAttributeString("", size.ToString());
            size = (int)UnitConverter.ConvertFromPixel(shape.Height, MeasureUnits.EMU);
            writer.WriteAttributeString("", size.ToString());
            writer.WriteEndElement();
        }
        else if (shape.IsRelative)
        {
            WriteBoxPosition(writer, "to", shape.ClientAnchor.GetColumn(), shape.ClientAnchor.GetColumnOffset(), shape.ClientAnchor.GetRow(), shape.ClientAnchor.GetRowOffset(), sheet7, nameSpace);
        }
        else
        {
            WriteBoxPosition(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, sheet7, nameSpace);
        }
        // The shape body sits between the position elements and the trailing element, inside the
        // open anchor.
        this.WriteTextbox(writer, shape, context);
        if (sheet7 != null)
        {
            writer.WriteElementString("", nameSpace, string.Empty);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Expects an oval or text box, as Serialize checks beforehand. textbox is dereferenced without
    /// its own null test, so any other shape type fails here. Child elements are written in call
    /// order: non-visual properties, shape properties, optional style, then text body.
    /// </summary>
    internal void WriteTextbox(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter context)
    {
        XlsTextBoxShape textbox;
        string text1;
        if (shape is XlsOvalShape)
        {
            textbox = shape as XlsOvalShape;
        }
        else
        {
            textbox = shape as XlsTextBoxShape;
        }
        if (shape.ParentShapes.Worksheet != null)
        {
            text1 = "";
        }
        else
        {
            text1 = "";
        }
        writer.WriteStartElement("xdr", text1);
        AttributeWriter.WriteBoolean(writer, "", textbox.IsTextLocked, true);
        AttributeWriter.WriteString(writer, "fLink", textbox.FormulaLink, null);
        this.WriteNonVisualGraphicFrameProperties(writer, textbox, context, text1);
        // context.Package() supplies the chart data records and context.ChartRelations() the
        // relations that are passed down to the shape property writers.
        this.WriteShapeProperties(writer, textbox, context.Package(), context.ChartRelations(), text1);
        // The style element is written only when the text box reports style properties; otherwise
        // it is omitted entirely.
        if (textbox.HasStyleProperties)
        {
            this.WriteStyle(writer, textbox, text1);
        }
        WriteTextBody(writer, text1, textbox);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one style reference per entry of StyleProperties, in dictionary enumeration order.
    /// The keys are not used, only the entries.
    /// </summary>
    private void WriteStyle(XmlWriter writer, XlsTextBoxShape textbox, string nameSpaceId)
    {
        Dictionary<string, StyleEntry>.Enumerator enumerator1;
        KeyValuePair<string, StyleEntry> pair1;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (textbox == null)
        {
            throw new ArgumentNullException("textbox");
        }
        writer.WriteStartElement("", nameSpaceId);
        // The explicit enumerator with try/finally does the same as a foreach loop, disposing the
        // enumerator even if a write throws.
        enumerator1 = textbox.StyleProperties.GetEnumerator();
        try
        {
            while (enumerator1.MoveNext())
            {
                pair1 = enumerator1.Current;
                this.WriteStyleReference(writer, pair1.Value, "");
            }
        }
        finally
        {
            enumerator1.Dispose();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element is named by entry.GetName() and carries the entry's index as val. The three
    /// colour checks are independent, so an entry with several colour kinds set gets several colour
    /// children, in scheme, RGB, preset order.
    /// </summary>
    private void WriteStyleReference(XmlWriter writer, StyleEntry entry, string nameSpaceId)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        writer.WriteStartElement(entry.GetName(), nameSpaceId);
        writer.WriteAttributeString("val", entry.GetIndex().ToString());
        if (entry.GetSchemeColor() != string.Empty)
        {
            ColorWriter.WriteColor(writer, entry, "");
        }
        if (entry.GetColor() != ColorConverter.EmptyColor)
        {
            ColorWriter.WriteColor(writer, entry, "");
        }
        if (entry.GetPresetColor() != string.Empty)
        {
            ColorWriter.WriteColor(writer, entry, "");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The transform comes from the child anchor for group children and from Coordinates2007
    /// otherwise. It is followed by preset geometry, an optional halo and the text box variants,
    /// all inside one properties element.
    /// </summary>
    private void WriteShapeProperties(XmlWriter writer, XlsTextBoxShape textbox, ChartDataRecords records, RelationsCollection relations, string nameSpaceId)
    {
        int left;
        int top;
        int width;
        int height;
        System.Drawing.Rectangle rectangle;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (textbox == null)
        {
            throw new ArgumentNullException("textbox");
        }
        writer.WriteStartElement("", nameSpaceId);
        if (textbox.IsGroupChild)
        {
            // Size is derived from the anchor edges: for example, a left of 100 and a right of 350
            // give a width of 250. The same subtraction of top from bottom gives the height.
            left = textbox.ChildAnchor.GetLeft();
            top = textbox.ChildAnchor.GetTop();
            width = textbox.ChildAnchor.GetRight() - textbox.ChildAnchor.GetLeft();
            height = textbox.ChildAnchor.GetBottom() - textbox.ChildAnchor.GetTop();
            WriteStartingPositionElement(writer, "", "", left, top, width, height, textbox);
        }
        else
        {
            rectangle = textbox.Coordinates2007;
            WriteStartingPositionElement(writer, "", "", rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, textbox);
        }
        this.WritePresetGeometry(writer, textbox, records);
        // The halo is written only when the shadow has a custom style and the shape is an
        // XlsPrstGeomShape, because the base writer needs that type.
        if (textbox.Shadow.HasCustomStyle && (textbox is XlsPrstGeomShape))
        {
            base.WriteHaloEffect(writer, textbox as XlsPrstGeomShape);
        }
        this.WriteTextBoxShapeVariants(writer, textbox, records, relations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The preset name is the enum member's name with its first letter lowered. For example, a
    /// member named RoundRect is written as roundRect.
    /// </summary>
    private void WritePresetGeometry(XmlWriter writer, XlsTextBoxShape shape, ChartDataRecords records)
    {
        char[] chArray1;
        string text1;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        writer.WriteStartElement("a", "prstGeom");
        chArray1 = shape.prstGomShapeType.ToString().ToCharArray();
        chArray1[0] = char.ToLower(chArray1[0]);
        text1 = new string(chArray1);
        writer.WriteAttributeString("prst", text1);
        // avLst is always written. It stays empty unless the shape has adjust values.
        writer.WriteStartElement("a", "avLst");
        if (shape.AdjustValueList.Count > 0)
        {
            this.WriteAdjustValues(writer, shape, records);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one gd element per adjust value in list order. The element's name attribute comes
    /// from FormulaName() and its fmla attribute from ArgumentList().
    /// </summary>
    private void WriteAdjustValues(XmlWriter writer, XlsTextBoxShape shape, ChartDataRecords records)
    {
        int num1;
        AdjustValue2 value2;
        if (writer == null)
        {
            throw new ArgumentException("writer");
        }
        if (shape == null)
        {
            throw new ArgumentException("shape");
        }
        for (num1 = 0; num1 < shape.AdjustValueList.Count; num1++)
        {
            value2 = shape.AdjustValueList[num1];
            writer.WriteStartElement("a", "gd");
            writer.WriteAttributeString("name", value2.FormulaName());
            writer.WriteAttributeString("fmla", value2.ArgumentList());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Wraps the base class's drawing properties and a second, nested element. That nested element
    /// gets an attribute only when ShapeType is TextBox, so ovals get it empty.
    /// </summary>
    private void WriteNonVisualGraphicFrameProperties(XmlWriter writer, XlsTextBoxShape textbox, SpreadsheetPartWriter context, string nameSpaceId)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (textbox == null)
        {
            throw new ArgumentNullException("textbox");
        }
        writer.WriteStartElement("", nameSpaceId);
        base.WriteNonVisualDrawingProperties(writer, textbox, context, nameSpaceId);
        writer.WriteStartElement("", nameSpaceId);
        if (textbox.ShapeType == ExcelShapeType.TextBox)
        {
            writer.WriteAttributeString("", "");
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// RichText is cast to RichTextString, so another implementation throws InvalidCastException.
    /// The body is written as body properties, then list style, then paragraphs.
    /// </summary>
    public static void WriteTextBody(XmlWriter writer, string nameSpaceId, TextBoxShapeBase textbox)
    {
        RichTextString richText;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (textbox == null)
        {
            throw new ArgumentNullException("textbox");
        }
        richText = (RichTextString)textbox.RichText;
        writer.WriteStartElement("", nameSpaceId);
        WriteBodyProperties(writer, richText, textbox);
        WriteListStyle(writer, richText);
        WriteParagraphs(writer, richText, textbox);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unknown body properties are copied verbatim as attributes first, followed by the rotation
    /// and vertical alignment attributes. All of these go onto the open element, so they must be
    /// written before any child element.
    /// </summary>
    private static void WriteBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase textbox)
    {
        Dictionary<string, string> properties;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (richText == null)
        {
            throw new ArgumentNullException("richText");
        }
        writer.WriteStartElement("", "");
        properties = textbox.UnknownBodyProperties;
        // A null or empty dictionary adds no attributes.
        if ((properties != null) && (properties.Count > 0))
        {
            foreach (KeyValuePair<string, string> pair in properties)
            {
                writer.WriteAttributeString(pair.Key, pair.Value);
            }
        }
        WriteTextRotation(writer, textbox);
        WriteVerticalAlignment(writer, textbox);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Top alignment is omitted. Any other value is written as the name of the XLSXCommentVAlign
    /// member with the same numeric value.
    /// </summary>
    private static void WriteVerticalAlignment(XmlWriter writer, TextBoxShapeBase textbox)
    {
        if (textbox.VAlignment != CommentVAlignType.Top)
        {
            writer.WriteAttributeString("anchor", ((XLSXCommentVAlign)textbox.VAlignment).ToString());
        }
    }

    /// <summary>
    /// A rotation of 0 is omitted. Other values are written as the name of the XLSXTextRotation
    /// member with that number.
    /// </summary>
    private static void WriteTextRotation(XmlWriter writer, TextBoxShapeBase textbox)
    {
        if (textbox.TextRotation != 0)
        {
            writer.WriteAttributeString("", ((XLSXTextRotation)textbox.TextRotation).ToString());
        }
    }

    /// <summary>
    /// Always writes an empty list-style element; richText is only checked for null.
    /// </summary>
    private static void WriteListStyle(XmlWriter writer, RichTextString richText)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (richText == null)
        {
            throw new ArgumentNullException("richText");
        }
        writer.WriteStartElement("", "");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens the first paragraph and writes its properties. It then either writes a single field
    /// run for a formula-linked shape, or walks the font runs. Each run's text is split at newline
    /// characters, and a new paragraph is started at each break. textbox is cast to XlsTextBoxShape
    /// without a null test.
    /// </summary>
    private static void WriteParagraphs(XmlWriter writer, RichTextString richText, TextBoxShapeBase textbox)
    {
        CellOptions options;
        int start;
        XlsWorkbook book;
        XlsFontsCollection fonts;
        string text;
        string fieldText;
        int runCount;
        IFont font;
        int runIndex;
        int fontIndex;
        int nextStart;
        int end;
        string runText;
        string[] lines;
        int lineIndex;
        int defaultFontIndex;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (richText == null)
        {
            throw new ArgumentNullException("richText");
        }
        writer.WriteStartElement("", "");
        options = richText.TextObject;
        start = 0;
        book = richText.Workbook;
        fonts = book.InnerFonts;
        text = options.GetText();
        fieldText = text;
        WriteParagraphProperties(writer, book, textbox);
        // A formula-linked shape gets one field run using the font of run 0, and the paragraph is
        // closed early. The run loop below is skipped.
        if ((textbox as XlsTextBoxShape).FormulaLink != null)
        {
            fontIndex = options.GetRunFontIndex(0);
            WriteFieldParagraph(writer, textbox, ref fieldText, fonts[fontIndex]);
            writer.WriteEndElement();
            return;
        }
        // When the first run does not start at position 0, the first element of the run array is
        // overwritten with the default font index, or 0 if that index is negative. The change is
        // made on the result of CloneOptions rather than on richText.TextObject.
        if ((options.GetRunCount() > 0) && (options.GetRunStart(0) != 0))
        {
            options = options.CloneOptions();
            defaultFontIndex = richText.DefaultFontIndex;
            options.GetRuns()[0] = (defaultFontIndex >= 0) ? defaultFontIndex : 0;
        }
        runCount = options.GetRunCount();
        for (runIndex = 0; runIndex < runCount; runIndex++)
        {
            fontIndex = options.GetRunFontIndex(runIndex);
            // Each run ends one character before the next run's start; the last run ends at the
            // end of the text. For text "Hello\nWorld" with runs at 0 and 3, run 0 is "Hel" and
            // run 1 is "lo\nWorld".
            if (runIndex != runCount - 1)
            {
                nextStart = options.GetRunStart(runIndex + 1);
            }
            else
            {
                nextStart = text.Length;
            }
            end = nextStart - 1;
            font = fonts[fontIndex];
            // start begins at 0 whatever GetRunStart(0) returns, so any text before the first run
            // start is included in the first run.
            runText = text.Substring(start, end - start + 1);
            // Empty text yields a single empty line, which WriteRun then skips.
            if (text == "")
            {
                lines = new string[] { "" };
            }
            else if ((text == runText) && runText.EndsWith("") && (runText != ""))
            {
                runText = runText.Substring(0, runText.Length - 1);
                lines = runText.Split('\n');
            }
            else
            {
                lines = runText.Split('\n');
            }
            for (lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                WriteRun(writer, font, "", book, lines[lineIndex], textbox);
                // Between split lines, the current font's run properties are written, and the
                // paragraph is closed and reopened with the same paragraph properties. In the
                // example, "lo" ends one paragraph and "World" starts the next.
                if (lineIndex != lines.Length - 1)
                {
                    WriteRunProperties(writer, font, "", book, textbox);
                    writer.WriteEndElement();
                    writer.WriteStartElement("", "");
                    WriteParagraphProperties(writer, book, textbox);
                }
            }
            // The next run begins right after this run's last character.
            start = end + 1;
        }
        font = fonts[0];
        // With no runs at all, the whole non-empty text is written as one run in the workbook's
        // first font, without splitting at newlines.
        if ((runCount == 0) && (text != null) && (text.Length > 0))
        {
            WriteRun(writer, font, "", book, text, textbox);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a text field for the shape's FormulaLink. Without a usable sheet, the caller's text
    /// is used; otherwise the linked range's displayed text is used, and that value is also
    /// returned through text.
    /// </summary>
    private static void WriteFieldParagraph(XmlWriter writer, TextBoxShapeBase textbox, ref string text, IFont font)
    {
        XlsTextBoxShape shape;
        string formula;
        IWorkbook book;
        IWorksheet sheet;
        XlsRange range;
        string fieldId;
        string fieldType;
        shape = textbox as XlsTextBoxShape;
        if (shape == null)
        {
            return;
        }
        formula = shape.FormulaLink;
        // A null or empty link writes nothing.
        if ((formula == null) || (formula.Length <= 0))
        {
            return;
        }
        // The first character of the link is dropped before it is used as a range address; for
        // example, "=B2" becomes "B2".
        formula = formula.Substring(1, formula.Length - 1);
        book = shape.Workbook;
        sheet = shape.Worksheet as IWorksheet;
        // If the shape's worksheet is not an IWorksheet, the field is written from the passed text
        // and font. When the font is null in this case, nothing is written at all.
        if (sheet == null)
        {
            if (font == null)
            {
                return;
            }
            fieldId = shape.TextFieldId;
            fieldType = shape.TextFieldType;
            // A missing field id is generated from a new GUID in upper case, so repeated writes of
            // such a shape produce different ids.
            if (fieldId == null)
            {
                fieldId = string.Format("", Guid.NewGuid().ToString().ToUpper());
            }
            if (fieldType == null)
            {
                fieldType = "";
            }
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("id", fieldId);
            writer.WriteAttributeString("type", fieldType);
            WriteRunProperties(writer, font, "", book, textbox);
            writer.WriteStartElement("", "");
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
            return;
        }
        range = (XlsRange)sheet.Range[formula];
        // Without a passed font, the linked range's style font is used.
        if (font == null)
        {
            font = range.Style.Font;
        }
        fieldId = shape.TextFieldId;
        fieldType = shape.TextFieldType;
        // The formula engine is initialized only for an XlsWorksheet that lacks one, and this
        // happens before DisplayedText is read.
        if ((sheet.FormulaEngine == null) && (sheet is XlsWorksheet))
        {
            (sheet as XlsWorksheet).InitializeFormulaEngine();
        }
        if (fieldId == null)
        {
            fieldId = string.Format("", Guid.NewGuid().ToString().ToUpper());
        }
        if (fieldType == null)
        {
            fieldType = "";
        }
        text = range.DisplayedText;
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("id", fieldId);
        writer.WriteAttributeString("type", fieldType);
        WriteRunProperties(writer, font, "", book, textbox);
        writer.WriteStartElement("", "");
        writer.WriteString(range.DisplayedText);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the paragraph properties element with the horizontal alignment, passing l as the
    /// default. A line-spacing child is added only when LineSpacing is above -1, so -1 or less
    /// means unset.
    /// </summary>
    private static void WriteParagraphProperties(XmlWriter writer, IWorkbook book, TextBoxShapeBase textbox)
    {
        XLSXCommentHAlign alignment;
        XLSXCommentHAlign defaultAlignment;
        int spacing;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (book == null)
        {
            throw new ArgumentNullException("book");
        }
        if (textbox == null)
        {
            throw new ArgumentNullException("textbox");
        }
        writer.WriteStartElement("pPr", "");
        alignment = (XLSXCommentHAlign)textbox.HAlignment;
        defaultAlignment = XLSXCommentHAlign.l;
        AttributeWriter.WriteString(writer, "", alignment.ToString(), defaultAlignment.ToString());
        if (textbox.LineSpacing > -1f)
        {
            writer.WriteStartElement("", "");
            writer.WriteStartElement("", "");
            // The cast truncates the spacing; for example, 120.7 becomes 120.
            spacing = (int)textbox.LineSpacing;
            writer.WriteAttributeString("", spacing.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Empty text writes nothing. A null text throws NullReferenceException from the Length check.
    /// </summary>
    private static void WriteRun(XmlWriter writer, IFont font, string name, IWorkbook book, string text, TextBoxShapeBase textbox)
    {
        if (text.Length > 0)
        {
            writer.WriteStartElement("", "");
            WriteRunProperties(writer, font, name, book, textbox);
            writer.WriteStartElement("", "");
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes a run-properties element named by name, which must be non-empty or ArgumentException
    /// is thrown. font is cast to IInternalFont and dereferenced without a check.
    /// </summary>
    public static void WriteRunProperties(XmlWriter writer, IFont font, string name, IWorkbook book, TextBoxShapeBase textbox)
    {
        IInternalFont internalFont;
        string bold;
        string italic;
        string fontFlag;
        string underline;
        int num6;
        int num7;
        double num4;
        System.Drawing.Color color5;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        if ((name == null) || (name.Length == 0))
        {
            throw new ArgumentException("name");
        }
        writer.WriteStartElement(name, "");
        internalFont = font as IInternalFont;
        if (internalFont.Font.Language != null)
        {
            writer.WriteAttributeString("lang", internalFont.Font.Language);
        }
        if (internalFont.Font.AltLanguage != null)
        {
            writer.WriteAttributeString("altLang", internalFont.Font.AltLanguage);
        }
        // The bold and italic attributes are always written, set from IsBold and IsItalic.
        if (font.IsBold)
        {
            bold = "1";
        }
        else
        {
            bold = "";
        }
        if (font.IsItalic)
        {
            italic = "1";
        }
        else
        {
            italic = "";
        }
        // The font flag attribute is written only for workbooks whose Version is not 2007 and that
        // keep font attributes. book must be an XlsWorkbook here.
        if ((book.Version != ExcelVersion.Version2007) && ((XlsWorkbook)book).KeepFontAttributes)
        {
            if (internalFont.Font.HasCustomFontName)
            {
                fontFlag = "";
            }
            else
            {
                fontFlag = "";
            }
            writer.WriteAttributeString("", fontFlag);
        }
        writer.WriteAttributeString("", bold);
        writer.WriteAttributeString("", italic);
        if (font.IsStrikethrough)
        {
            if (font.StrikethroughType == "")
            {
                writer.WriteAttributeString("strike", "1");
            }
            else
            {
                writer.WriteAttributeString("strike", "");
            }
        }
        // Size is stored in hundredths of a point and truncated; for example, 11 becomes 1100 and
        // 10.5 becomes 1050.
        num7 = (int)(font.Size * 100.0);
        writer.WriteAttributeString("", num7.ToString());
        if (font.Underline != FontUnderlineType.None)
        {
            if (font.Underline == FontUnderlineType.Single)
            {
                underline = "";
            }
            else
            {
                underline = "";
            }
            writer.WriteAttributeString("u", underline);
        }
        // A subscript gives a baseline of -25000 and a superscript gives 30000. Superscript is
        // checked second, so it wins when both are set; with neither set, no baseline attribute is
        // written.
        num6 = 0;
        if (font.IsSubscript)
        {
            num6 = -25000;
        }
        if (font.IsSuperscript)
        {
            num6 = 30000;
        }
        if (num6 != 0)
        {
            writer.WriteAttributeString("baseline", num6.ToString());
        }
        // Non-preset shapes always get a solid fill in the font colour. Preset shapes get one only
        // when IsTextHasFill is set, and then with an alpha ratio: for example, A = 128 gives
        // 128/255 ≈ 0.502, rounded to 0.5.
        if (!(textbox is XlsPrstGeomShape))
        {
            writer.WriteStartElement("solidFill", "");
            ColorWriter.WriteColor(writer, font.Color);
            writer.WriteEndElement();
        }
        else if ((textbox as XlsPrstGeomShape).IsTextHasFill)
        {
            writer.WriteStartElement("solidFill", "");
            color5 = font.Color;
            num4 = Math.Round((double) (((float) color5.A) / 255f), 2);
            ColorWriter.WriteColor(writer, font.Color, num4);
            writer.WriteEndElement();
        }
        // At most one font-name element is written: Latin first, then East Asian, then
        // complex-script or a workbook loaded as 97-2003. When none applies, no font-name element
        // is written.
        if (internalFont.Font.HasLatin)
        {
            writer.WriteStartElement("", "");
            // Depending on the Language check, the name comes either from the internal font's
            // FontName or from font.FontName.
            if ((internalFont.Font.Language == "") && (internalFont.Font.FontName != null))
            {
                writer.WriteAttributeString("", internalFont.Font.FontName);
            }
            else
            {
                writer.WriteAttributeString("", font.FontName);
            }
            writer.WriteEndElement();
        }
        else if (internalFont.Font.HasEastAsianFont && (font.FontName != null))
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
        }
        else if ((font.FontName != null) && ((((XlsFont)font).ParentWorkbook.LoadedVersion == ExcelVersion.Version97to2003) || internalFont.Font.HasCsFont))
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
