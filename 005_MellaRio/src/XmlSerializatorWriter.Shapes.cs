/*
 * Writes a text box or oval shape from a worksheet drawing as drawing XML through an XmlWriter.
 * SerializeShape checks its input and opens the anchor element. It then writes the start cell
 * marker, followed by either a pixel extent for one-cell anchors or an end cell marker, and hands
 * the body to WriteShape. WriteShape writes the non-visual properties, the shape properties
 * (transform, preset geometry, effects), optional style properties and the text body. The text
 * body turns the rich text's font runs into runs and splits them into paragraphs at each newline
 * character; a formula-linked text box writes a single field run instead. Every method closes each
 * element it opens, so the order of calls is what keeps the XML nested correctly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Serializer for text box shapes and ovals; it reuses the anchor, non-visual and effect helpers of
/// DrawingShapeSerializer.
/// </summary>
internal class TextBoxShapeSerializer : DrawingShapeSerializer
{
    #region All shapes
    /// <summary>
    /// Accepts only XlsOvalShape or XlsTextBoxShape instances and throws
    /// ArgumentOutOfRangeException for any other shape; the anchor element stays open until the
    /// last line.
    /// </summary>
    public override void SerializeShape(XmlWriter writer, XlsShape shape, WorksheetDataHolder dataHolder, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (dataHolder == null)
            throw new ArgumentNullException("stylesheet");

        // XlsOvalShape converts to XlsTextBoxShape, so both branches give the same typed
        // reference, and any other shape type leaves it null.
        XlsTextBoxShape textbox = null;
        if (shape is XlsOvalShape)
        {
            textbox = shape as XlsOvalShape;
        }
        else
        {
            textbox = shape as XlsTextBoxShape;
        }
        if (textbox == null)
            throw new ArgumentOutOfRangeException("shape");

        dataHolder.GetChartContext();
        string strNameSpace = shape.ParentShapes.Worksheet != null ? "" : "";
        // The sheet is null when the shape's worksheet is not an XlsWorksheet; in that case no
        // EditAs attribute and no clientData element are written.
        XlsWorksheet sheet = shape.Worksheet as XlsWorksheet;

        // Three anchor cases are handled: no XlsWorksheet, a one-cell anchor, and otherwise a
        // two-cell anchor, which alone gets the EditAs attribute from GetEditAsValue.
        if (sheet == null)
        {
            writer.WriteStartElement("", strNameSpace);
        }
        else if (shape.ClientAnchor.IsOneCellAnchor())
        {
            writer.WriteStartElement("", strNameSpace);
        }
        else
        {
            writer.WriteStartElement("", strNameSpace);
            writer.WriteAttributeString("EditAs", GetEditAsValue(shape));
        }

        // The start marker always comes from the shape's left column and top row together with
        // their offsets.
        WriteCellMarker(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, sheet, strNameSpace);

        // A one-cell anchor has no end marker; it stores the size as an extent whose pixel width
        // and height are converted to EMU, and the int cast drops any fraction.
        if (shape.ClientAnchor.IsOneCellAnchor())
        {
            writer.WriteStartElement("a", "ext");
            int ext = (int)UnitConverter.ConvertFromPixels(shape.Width, MeasureUnits.EMU);
            writer.WriteAttributeString("cx", ext.ToString());
            ext = (int)UnitConverter.ConvertFromPixels(shape.Height, MeasureUnits.EMU);
            writer.WriteAttributeString("cy", ext.ToString());
            writer.WriteEndElement();
        }
        else if (shape.IsRelative)
        {
            WriteCellMarker(writer, "", shape.ClientAnchor.GetRightColumn(), shape.ClientAnchor.GetRightOffset(),
                shape.ClientAnchor.GetBottomRow(), shape.ClientAnchor.GetBottomOffset(), sheet, strNameSpace);
        }
        else
        {
            WriteCellMarker(writer, "", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow,
                shape.BottomRowOffset, sheet, strNameSpace);
        }

        // The shape body has to be written after the markers and before clientData, inside the
        // still-open anchor element.
        WriteShape(writer, shape, dataHolder);

        if (sheet != null)
            writer.WriteElementString("clientData", strNameSpace, string.Empty);

        writer.WriteEndElement();
    }

    /// <summary>
    /// No null checks are made here, so callers must pass an XlsTextBoxShape or XlsOvalShape; any
    /// other shape leaves textbox null and the first property read fails.
    /// </summary>
    internal void WriteShape(XmlWriter writer, XlsShape shape, WorksheetDataHolder dataHolder)
    {
        XlsTextBoxShape textbox = null;
        if (shape is XlsOvalShape)
        {
            textbox = shape as XlsOvalShape;
        }
        else
        {
            textbox = shape as XlsTextBoxShape;
        }

        string strNameSpace = shape.ParentShapes.Worksheet != null ? "" : "";
        writer.WriteStartElement("", strNameSpace);
        SheetXmlWriter4.WriteBoolAttribute(writer, "ClientData", textbox.IsTextLocked, true);
        SheetXmlWriter4.WriteStringAttribute(writer, "ClientData", textbox.FormulaLink, null);
        WriteNonVisualProperties(writer, textbox, dataHolder, strNameSpace);
        // The chart context and relations come from the data holder, so the fill and line writers
        // in the base class share the worksheet's state.
        WriteShapePropertiesElement(writer, textbox, dataHolder.GetChartContext(), dataHolder.GetRelations(), strNameSpace);
        // The style element is written only when the shape reports style properties.
        if (textbox.HasStyleProperties)
            WriteStyle(writer, textbox, strNameSpace);

        WriteTextBody(writer, strNameSpace, textbox);
        writer.WriteEndElement();
    }
    #endregion

    #region Writing shapes
    /// <summary>
    /// Each entry of StyleProperties becomes one child element, written in the dictionary's
    /// enumeration order, and the child namespace argument is always "xdr".
    /// </summary>
    private void WriteStyle(XmlWriter writer, XlsTextBoxShape shape, string strNameSpace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement("xdr", strNameSpace);
        foreach (KeyValuePair<string, StyleProperty> pair in shape.StyleProperties)
        {
            WriteStyleProperty(writer, pair.Value, "xdr");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element is named by the property itself and always carries its index as val. The
    /// reference, color and text parts are each added through ChartXmlWriter.WriteBorderAttributes
    /// only when they differ from their empty values.
    /// </summary>
    private void WriteStyleProperty(XmlWriter writer, StyleProperty property, string strNameSpace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement(property.GetName(), strNameSpace);
        writer.WriteAttributeString("val", property.GetIndex().ToString());
        if (property.GetReference() != string.Empty)
            ChartXmlWriter.WriteBorderAttributes(writer, property, "valFromRef");
        if (property.GetColor() != ColorConstants.Empty)
            ChartXmlWriter.WriteBorderAttributes(writer, property, "val");
        if (property.GetText() != string.Empty)
            ChartXmlWriter.WriteBorderAttributes(writer, property, "lockText");
        writer.WriteEndElement();
    }

    /// <summary>
    /// The output order is transform, preset geometry, optional effects and then the remaining fill
    /// and line properties.
    /// </summary>
    private void WriteShapePropertiesElement(XmlWriter writer, XlsTextBoxShape shape, ChartContext context, RelationsCollection relations, string strNameSpace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement("", strNameSpace);
        // Child shapes inside a group take their position from the child anchor, with the size
        // computed as right minus left and bottom minus top; for example left 100 and right 350
        // give a width of 250. Top-level shapes use the Coordinates2007 rectangle.
        if (shape.IsChildShape)
        {
            int left = shape.ChildAnchor.GetLeft();
            int top = shape.ChildAnchor.GetTop();
            int width = shape.ChildAnchor.GetRight() - shape.ChildAnchor.GetLeft();
            int height = shape.ChildAnchor.GetBottom() - shape.ChildAnchor.GetTop();
            WriteTransform(writer, "", "xfrm", left, top, width, height, shape);
        }
        else
        {
            Rectangle coordinates = shape.Coordinates2007;
            WriteTransform(writer, "", "xfrm", coordinates.X, coordinates.Y, coordinates.Width, coordinates.Height, shape);
        }

        WritePresetGeometry(writer, shape, context);

        // Effects are written only when the shadow has a custom style and the shape is an
        // XlsPrstGeomShape, because the base helper takes that type.
        if (shape.Shadow.HasCustomStyle && shape is XlsPrstGeomShape)
            base.WriteShapeEffects(writer, shape as XlsPrstGeomShape);

        WriteShapeProperties(writer, shape, context, relations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The geometry name is the enum member name with its first letter lowercased; a member named
    /// RoundRect, for example, would be written as roundRect.
    /// </summary>
    private void WritePresetGeometry(XmlWriter writer, XlsTextBoxShape shape, ChartContext context)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement("xdr", "sp");
        char[] chArray = shape.prstGomShapeType.ToString().ToCharArray();
        chArray[0] = char.ToLower(chArray[0]);
        string name = new string(chArray);
        writer.WriteAttributeString("name", name);
        writer.WriteStartElement("xdr", "spPr");
        // Adjust values go inside the inner element, and only when the list has at least one
        // entry.
        if (shape.AdjustValueList.Count > 0)
            WriteAdjustValues(writer, shape, context);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteAdjustValues(XmlWriter writer, XlsTextBoxShape shape, ChartContext context)
    {
        if (writer == null)
            throw new ArgumentException("writer");
        if (shape == null)
            throw new ArgumentException("shape");

        // Each adjust value becomes a gd element carrying its name and formula text, in list
        // order.
        for (int i = 0; i < shape.AdjustValueList.Count; i++)
        {
            ShapeAdjustValue value = shape.AdjustValueList[i];
            writer.WriteStartElement("a", "gd");
            writer.WriteAttributeString("name", value.GetName());
            writer.WriteAttributeString("fmla", value.GetFormula());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The base class writes the drawing properties before the inner element. Only shapes whose
    /// ShapeType is TextBox get cntxtFlag set to 0, and all other types leave the attribute out.
    /// </summary>
    private void WriteNonVisualProperties(XmlWriter writer, XlsTextBoxShape shape, WorksheetDataHolder dataHolder, string strNameSpace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement("textbox", strNameSpace);
        base.WriteNonVisualDrawingProperties(writer, shape, dataHolder, strNameSpace);
        writer.WriteStartElement("div", strNameSpace);
        if (shape.ShapeType == ExcelShapeType.TextBox)
            writer.WriteAttributeString("cntxtFlag", "0");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    #endregion

    #region Writing textbox shape
    /// <summary>
    /// Writes bodyPr, an empty lstStyle and then the paragraphs, in that order. The shape's
    /// RichText must be a RichTextString, or the cast throws.
    /// </summary>
    public static void WriteTextBody(XmlWriter writer, string strNameSpace, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        RichTextString richText = (RichTextString)shape.RichText;
        writer.WriteStartElement("txBody", strNameSpace);
        WriteBodyProperties(writer, richText, shape);
        WriteLstStyle(writer, richText);
        WriteStringContainer(writer, richText, shape);
        writer.WriteEndElement();
    }

    private static void WriteBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (richText == null)
            throw new ArgumentNullException("text");

        writer.WriteStartElement("a", "bodyPr");
        // Unrecognized body attributes kept on the shape are written back first as raw name and
        // value pairs, followed by rot and anchor.
        Dictionary<string, string> dic = shape.UnknownBodyProperties;
        if (dic != null && dic.Count > 0)
            foreach (KeyValuePair<string, string> pair in dic)
                writer.WriteAttributeString(pair.Key, pair.Value);
        WriteRotation(writer, shape);
        WriteVAlignment(writer, shape);
        writer.WriteEndElement();
    }

    private static void WriteVAlignment(XmlWriter writer, TextBoxShapeBase shape)
    {
        // Top is the default and writes nothing; any other value is written as the name of the
        // XLSXCommentVAlign member with the same number.
        if (shape.VAlignment != CommentVAlignType.Top)
        {
            writer.WriteAttributeString("anchor", ((XLSXCommentVAlign)shape.VAlignment).ToString());
        }
    }

    private static void WriteRotation(XmlWriter writer, TextBoxShapeBase shape)
    {
        // A rotation of zero is omitted; any other value is written as the name of the
        // XLSXTextRotation member with the same number.
        if ((int)shape.TextRotation != 0)
        {
            writer.WriteAttributeString("rot", ((XLSXTextRotation)shape.TextRotation).ToString());
        }
    }

    private static void WriteLstStyle(XmlWriter writer, RichTextString richText)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (richText == null)
            throw new ArgumentNullException("text");

        // The list style is always written as an empty element.
        writer.WriteStartElement("a", "lstStyle");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens the first paragraph and writes one run per font run, closing and reopening paragraphs
    /// at newlines; the last paragraph left open is closed at the end.
    /// </summary>
    private static void WriteStringContainer(XmlWriter writer, RichTextString richText, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (richText == null)
            throw new ArgumentNullException("text");

        writer.WriteStartElement("a", "p");
        CellFormat7 textObject = richText.TextObject;
        int start = 0;
        XlsWorkbook book = richText.Workbook;
        XlsFontsCollection fonts = book.InnerFonts;
        string text = textObject.GetText();
        string fieldText = text;
        WriteParagraphProperties(writer, book, shape);

        // A formula-linked text box ignores its font runs. It writes one field run with the first
        // run's font, closes the paragraph and returns early.
        if ((shape as XlsTextBoxShape).FormulaLink != null)
        {
            int linkFontIndex = textObject.GetRunFontIndex(0);
            IFont linkFont = fonts[linkFontIndex];
            WriteFieldRun(writer, shape, ref fieldText, linkFont);
            writer.WriteEndElement();
            return;
        }

        // When the first run does not start at position 0, the text before it has no font. A clone
        // is made so the shared text object stays unchanged, and key 0 of the clone's run list is
        // set to the default font index, or 0 if that index is negative. For example, runs {3: 5}
        // become {0: default, 3: 5}.
        if (textObject.GetRunCount() > 0 && textObject.GetRunPosition(0) != 0)
        {
            textObject = textObject.Clone();
            int defaultIndex = richText.DefaultFontIndex;
            SortedList<int, int> runs = textObject.GetFontRuns();
            runs[0] = defaultIndex >= 0 ? defaultIndex : 0;
        }

        int runCount = textObject.GetRunCount();
        for (int i = 0; i < runCount; i++)
        {
            int fontIndex = textObject.GetRunFontIndex(i);
            // A run ends one character before the next run's position, and the last run ends at
            // the end of the text. With "Hello\nWorld" and runs at 0 and 6, the first run is
            // "Hello\n" (0 to 5) and the second is "World" (6 to 10).
            int next = i != runCount - 1 ? textObject.GetRunPosition(i + 1) : text.Length;
            int end = next - 1;
            IFont runFont = fonts[fontIndex];
            string runText = text.Substring(start, end - start + 1);
            string[] lines;
            // Text made of a single "\n" gives one empty line, and WriteRun writes nothing for it.
            // When one run covers the whole text and ends in a newline, that newline is dropped so
            // no trailing empty paragraph appears. In all other cases "Hello\n" splits into
            // "Hello" and "", and the empty line writes no run but the next run starts in a new
            // paragraph.
            if (text == "\n")
            {
                lines = new string[] { "" };
            }
            else if (text == runText && runText.EndsWith("\n") && runText != "\n")
            {
                runText = runText.Substring(0, runText.Length - 1);
                lines = runText.Split('\n');
            }
            else
            {
                lines = runText.Split('\n');
            }

            for (int j = 0; j < lines.Length; j++)
            {
                WriteRun(writer, runFont, "a", book, lines[j], shape);
                // Between lines the current paragraph is closed with endParaRPr in the run's font.
                // A new paragraph is then opened with its own paragraph properties, because a p
                // element holds only one line.
                if (j != lines.Length - 1)
                {
                    WriteRunProperties(writer, runFont, "endParaRPr", book, shape);
                    writer.WriteEndElement();
                    writer.WriteStartElement("a", "p");
                    WriteParagraphProperties(writer, book, shape);
                }
            }
            // The next run starts right after this one ends, not at its own recorded position.
            start = end + 1;
        }

        int defaultFontIndex = richText.DefaultFontIndex;
        if (defaultFontIndex < 0)
            defaultFontIndex = 0;
        IFont font = fonts[defaultFontIndex];
        // Text with no runs is written as one run in the default font without splitting at
        // newlines, and empty or null text writes no run at all.
        if (runCount == 0 && text != null && text.Length > 0)
            WriteRun(writer, font, "a", book, text, shape);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns without writing anything when the shape is not an XlsTextBoxShape or its formula
    /// link is null or empty. The first character is dropped, so a link of "=B2" becomes the range
    /// address "B2".
    /// </summary>
    private static void WriteFieldRun(XmlWriter writer, TextBoxShapeBase shape, ref string text, IFont font)
    {
        XlsTextBoxShape textBox = shape as XlsTextBoxShape;
        if (textBox == null)
            return;

        string formula = textBox.FormulaLink;
        if (formula == null || formula.Length <= 0)
            return;

        formula = formula.Substring(1, formula.Length - 1);
        IWorkbook book = textBox.Workbook;
        IWorksheet sheet = textBox.Worksheet as IWorksheet;

        // Without an IWorksheet there is no cell to read, so the caller's text is written as the
        // field text; the run is skipped entirely if no font is available. A missing id or type
        // gets a fallback value.
        if (sheet == null)
        {
            if (font == null)
                return;

            string fieldId = textBox.TextFieldId;
            string fieldType = textBox.TextFieldType;
            if (fieldId == null)
                fieldId = string.Format("", Guid.NewGuid().ToString().ToUpper());
            if (fieldType == null)
                fieldType = "";

            writer.WriteStartElement("a", "r");
            writer.WriteAttributeString("id", fieldId);
            writer.WriteAttributeString("type", fieldType);
            WriteRunProperties(writer, font, "a", book, shape);
            writer.WriteStartElement("a", "t");
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
            return;
        }

        // The linked range supplies the font when none was passed. The formula engine is
        // initialized if missing before DisplayedText is read, and the ref text is set to that
        // displayed value.
        XlsRange range = (XlsRange)sheet.Range[formula];
        if (font == null)
            font = range.Style.Font;

        string id = textBox.TextFieldId;
        string type = textBox.TextFieldType;
        if (sheet.FormulaEngine == null && sheet is XlsWorksheet)
            (sheet as XlsWorksheet).InitializeFormulaEngine();
        if (id == null)
            id = string.Format("", Guid.NewGuid().ToString().ToUpper());
        if (type == null)
            type = "";

        text = range.DisplayedText;
        writer.WriteStartElement("a", "r");
        writer.WriteAttributeString("id", id);
        writer.WriteAttributeString("type", type);
        WriteRunProperties(writer, font, "a", book, shape);
        writer.WriteStartElement("a", "t");
        writer.WriteString(range.DisplayedText);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// The alignment attribute is written with "l" passed as its default value.
    /// </summary>
    private static void WriteParagraphProperties(XmlWriter writer, IWorkbook book, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (book == null)
            throw new ArgumentNullException("workbook");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement("a", "pPr");
        XLSXCommentHAlign align = (XLSXCommentHAlign)shape.HAlignment;
        XLSXCommentHAlign defAlign = XLSXCommentHAlign.l;
        SheetXmlWriter4.WriteStringAttribute(writer, "a", align.ToString(), defAlign.ToString());
        // A LineSpacing of -1 or less counts as unset. Otherwise the value is truncated to an
        // integer and nested two elements deep, so 12.7 is written as 12.
        if (shape.LineSpacing > -1f)
        {
            writer.WriteStartElement("", "");
            writer.WriteStartElement("", "");
            int spacing = (int)shape.LineSpacing;
            writer.WriteAttributeString("val", spacing.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Empty text produces no run element at all, which is why empty lines leave paragraphs without
    /// runs.
    /// </summary>
    private static void WriteRun(XmlWriter writer, IFont font, string tagName, IWorkbook book, string text, TextBoxShapeBase shape)
    {
        if (text.Length > 0)
        {
            writer.WriteStartElement("a", "r");
            WriteRunProperties(writer, font, tagName, book, shape);
            writer.WriteStartElement("a", "t");
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes a run property element named by tagName; callers pass "a" or "endParaRPr". The font
    /// must also implement IInternalFont, since its Font is used without a null check.
    /// </summary>
    public static void WriteRunProperties(XmlWriter writer, IFont font, string tagName, IWorkbook book, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (font == null)
            throw new ArgumentNullException("font");
        if (tagName == null || tagName.Length == 0)
            throw new ArgumentException("tagName");

        writer.WriteStartElement(tagName, "");
        IInternalFont internalFont = font as IInternalFont;

        // Language attributes are written only when they are set.
        if (internalFont.Font.Language != null)
            writer.WriteAttributeString("", internalFont.Font.Language);
        if (internalFont.Font.AltLanguage != null)
            writer.WriteAttributeString("", internalFont.Font.AltLanguage);

        string bold = font.IsBold ? "" : "";
        string italic = font.IsItalic ? "" : "";

        // A font name attribute is added only for workbooks whose version is not 2007 and which
        // use a custom font name; the cast assumes an XlsWorkbook.
        if (book.Version != ExcelVersion.Version2007 && ((XlsWorkbook)book).UseCustomFontName)
        {
            string fontName = internalFont.Font.HasCustomFontName ? "" : "";
            writer.WriteAttributeString("", fontName);
        }

        writer.WriteAttributeString("", bold);
        writer.WriteAttributeString("", italic);

        if (font.IsStrikethrough)
        {
            if (font.StrikethroughType == "")
                writer.WriteAttributeString("", "");
            else
                writer.WriteAttributeString("", "");
        }

        // Size is stored in hundredths of a point and truncated, so 11 gives 1100 and 10.5 gives
        // 1050.
        int size = (int)(font.Size * 100d);
        writer.WriteAttributeString("", size.ToString());

        if (font.Underline != FontUnderlineType.None)
        {
            string underline = font.Underline == FontUnderlineType.Single ? "" : "";
            writer.WriteAttributeString("", underline);
        }

        // Subscript sets the baseline to -25000 and superscript to 30000. Superscript is checked
        // last, so it wins when both flags are set, and a zero baseline writes nothing.
        int baseline = 0;
        if (font.IsSubscript)
            baseline = -25000;
        if (font.IsSuperscript)
            baseline = 30000;
        if (baseline != 0)
            writer.WriteAttributeString("", baseline.ToString());

        // Shapes that are not preset geometry always get a solid text fill. Preset geometry shapes
        // get one only when IsTextHasFill is set, with alpha computed as A/255 rounded to two
        // places, so an alpha of 128 gives 0.5.
        if (!(shape is XlsPrstGeomShape))
        {
            writer.WriteStartElement("a", "solidFill");
            ChartXmlWriter.WriteColorValue(writer, font.Color);
            writer.WriteEndElement();
        }
        else if ((shape as XlsPrstGeomShape).IsTextHasFill)
        {
            writer.WriteStartElement("a", "solidFill");
            Color clr = font.Color;
            double alpha = Math.Round((double)(clr.A / 255f), 2);
            ChartXmlWriter.WriteTintedColor(writer, font.Color, alpha);
            writer.WriteEndElement();
        }

        // The typeface element is chosen in priority order: Latin, then East Asian, then complex
        // script. The complex-script case also applies to workbooks originally in 97-2003 format,
        // and that branch casts the font to XlsFont. For Latin, the internal font's name or
        // font.FontName is chosen depending on the internal font's language.
        if (internalFont.Font.HasLatin)
        {
            writer.WriteStartElement("", "");
            if (internalFont.Font.Language == "" && internalFont.Font.FontName != null)
                writer.WriteAttributeString("", internalFont.Font.FontName);
            else
                writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
        }
        else if (internalFont.Font.HasEastAsianFont && font.FontName != null)
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
        }
        else if (font.FontName != null
            && (((XlsFont)font).ParentWorkbook.OriginalVersion == ExcelVersion.Version97to2003 || internalFont.Font.HasCsFont))
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }
    #endregion
}
