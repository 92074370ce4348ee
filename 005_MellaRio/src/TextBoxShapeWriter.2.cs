/*
 * Serializes a text box drawing shape into DrawingML XML. WriteShapeBody opens a twoCellAnchor,
 * writes the from and to cell markers, then an sp element holding the non-visual properties, the
 * shape properties (transform, preset geometry, fill and line), optional style references and the
 * text body, and closes with clientData when the shape sits on a worksheet. WriteTextBody, which
 * other text-bearing shapes can also call, writes bodyPr, an empty lstStyle and the paragraphs.
 * WriteParagraph turns each rich-text run into one or more r elements, starting a new p at every
 * newline, and WriteRunProperties supplies the font attributes for each run, paragraph end and
 * field.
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

internal partial class TextBoxShapeWriter : DrawingShapeWriter
{
    #region Methods

    public override void WriteShapeBody(XmlWriter writer, XlsShape shape, ChartDataHolder dataHolder,
        RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (dataHolder == null)
            throw new ArgumentNullException("dataHolder");

        // A null shape also ends up here, so it raises ArgumentOutOfRangeException rather than
        // ArgumentNullException, the same as any shape that is not an XlsTextBoxShape.
        XlsTextBoxShape xlsShape = shape as XlsTextBoxShape;
        if (xlsShape == null)
            throw new ArgumentOutOfRangeException("shape");

        ChartDataCache dataCache = dataHolder.GetDataCache();

        // The chosen string is passed as the namespace argument of every element written under the
        // anchor, so shapes whose parent collection has a worksheet and those that do not differ
        // only by this value.
        string tagName;
        if (shape.ParentShapes.Worksheet != null)
            tagName = "xdr:sp";
        else
            tagName = "a:sp";

        // A null sheet means the shape's worksheet is not an XlsWorksheet; in that case editAs and
        // clientData are left out, and the null is also handed to WriteCellMarker.
        XlsWorksheet sheet = shape.Worksheet as XlsWorksheet;

        if (sheet == null)
        {
            writer.WriteStartElement("twoCellAnchor", tagName);
        }
        else
        {
            writer.WriteStartElement("twoCellAnchor", tagName);
            writer.WriteAttributeString("editAs", GetEditAsValue(shape));
        }

        WriteCellMarker(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, sheet, tagName);
        WriteCellMarker(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, sheet, tagName);
        writer.WriteStartElement("sp", tagName);
        CellTypes.WriteBoolAttribute(writer, "fLocksText", xlsShape.IsTextLocked, true);
        CellTypes.WriteAttribute(writer, "textlink", xlsShape.FormulaLink, null);
        WriteNonVisualShapeProperties(writer, xlsShape, dataHolder, tagName);
        WriteShapeProperties(writer, xlsShape, dataCache, dataHolder.GetRelations(), tagName);

        // The style element is written only when the shape carries style properties, and it must
        // come after spPr and before txBody inside sp.
        if (xlsShape.HasStyleProperties)
            WriteStyleProperties(writer, xlsShape, tagName);

        WriteTextBody(writer, tagName, xlsShape);
        // Closes sp; the anchor stays open until clientData has been added.
        writer.WriteEndElement();

        if (sheet != null)
            writer.WriteElementString("clientData", tagName, string.Empty);

        writer.WriteEndElement();
    }

    private void WriteStyleProperties(XmlWriter writer, XlsTextBoxShape textBoxShape, string parentTagName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textBoxShape == null)
            throw new ArgumentNullException("textboxShape");

        writer.WriteStartElement("style", parentTagName);
        foreach (KeyValuePair<string, StyleProperty> pair in textBoxShape.StyleProperties)
        {
            // Each style child is created in the DrawingML main namespace, while the style element
            // itself uses parentTagName; the third parameter of WriteShapeValueProperty is used as
            // a namespace despite its name.
            WriteShapeValueProperty(writer, pair.Value, "http://schemas.openxmlformats.org/drawingml/2006/main");
        }

        writer.WriteEndElement();
    }

    private void WriteShapeValueProperty(XmlWriter writer, StyleProperty property, string parentTagName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement(property.GetTagName(), parentTagName);
        writer.WriteAttributeString("idx", property.GetIdValue().ToString());

        // Up to three color children are written, each only when its value differs from its empty
        // or default value; a property with none of them yields an element that has only idx.
        if (property.GetFontValue() != string.Empty)
            FillWriter.WriteColor(writer, property, "font");

        if (property.GetColor() != ColorConverter2.DefaultColor)
            FillWriter.WriteColor(writer, property, "srgbClr");

        if (property.GetSchemeColor() != string.Empty)
            FillWriter.WriteColor(writer, property, "schemeClr");

        writer.WriteEndElement();
    }

    private void WriteShapeProperties(XmlWriter writer, XlsTextBoxShape textBoxShape, ChartDataCache dataCache,
        RelationsCollection relations, string parentTagName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textBoxShape == null)
            throw new ArgumentNullException("textBoxShape");

        writer.WriteStartElement("spPr", parentTagName);
        // Coordinates2007 supplies both the offset (X, Y) and the extent (Width, Height) of the
        // xfrm transform.
        Rectangle bounds = textBoxShape.Coordinates2007;
        WriteTransform(writer, "xfrm", "http://schemas.openxmlformats.org/drawingml/2006/main",
            bounds.X, bounds.Y, bounds.Width, bounds.Height, textBoxShape);
        // The children follow the spPr sequence of transform, then geometry, then fill and line,
        // so they must not be reordered.
        WritePresetGeometry(writer);
        WriteFillAndLine(writer, textBoxShape, dataCache, relations);
        writer.WriteEndElement();
    }

    private void WriteNonVisualShapeProperties(XmlWriter writer, XlsTextBoxShape textBoxShape, ChartDataHolder dataHolder,
        string parentTagName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textBoxShape == null)
            throw new ArgumentNullException("textBoxShape");

        writer.WriteStartElement("nvSpPr", parentTagName);
        base.WriteNonVisualDrawingProperties(writer, textBoxShape, dataHolder, parentTagName);
        writer.WriteStartElement("cNvSpPr", parentTagName);
        // txBox="1" marks the shape as a text box rather than a plain shape.
        writer.WriteAttributeString("txBox", "1");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    public static void WriteTextBody(XmlWriter writer, string parentTagName, TextBoxShapeBase textBoxShape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textBoxShape == null)
            throw new ArgumentNullException("textBoxShape");

        // RichText is cast directly, so a shape whose RichText is some other type throws
        // InvalidCastException before any txBody output.
        RichTextString richText = (RichTextString)textBoxShape.RichText;
        writer.WriteStartElement("txBody", parentTagName);
        WriteBodyProperties(writer, richText, textBoxShape);
        WriteListStyle(writer, richText);
        WriteParagraph(writer, richText, textBoxShape);
        writer.WriteEndElement();
    }

    private static void WriteBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase textBoxShape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (richText == null)
            throw new ArgumentNullException("richText");

        writer.WriteStartElement("bodyPr", "http://schemas.openxmlformats.org/drawingml/2006/main");

        // Unrecognised body attributes are written back verbatim ahead of rot and vertOverflow, so
        // keys must be valid attribute names.
        Dictionary<string, string> property = textBoxShape.UnknownBodyProperties;

        if (property != null && property.Count > 0)
        {
            foreach (KeyValuePair<string, string> pair in property)
            {
                writer.WriteAttributeString(pair.Key, pair.Value);
            }
        }

        WriteTextRotation(writer, textBoxShape);
        WriteVerticalAlignment(writer, textBoxShape);

        writer.WriteEndElement();
    }

    private static void WriteVerticalAlignment(XmlWriter writer, TextBoxShapeBase textBoxShape)
    {
        // Top is treated as the default and omitted; any other value is cast to XLSXCommentVAlign
        // and its enum name becomes the attribute value, so both enums must agree on numeric
        // values.
        if (textBoxShape.VAlignment != CommentVAlignType.Top)
            writer.WriteAttributeString("vertOverflow", ((XLSXCommentVAlign)textBoxShape.VAlignment).ToString());
    }

    private static void WriteTextRotation(XmlWriter writer, TextBoxShapeBase textBoxShape)
    {
        // Horizontal text is omitted; other rotations are cast to XLSXTextRotation by numeric
        // value and written by name.
        if (textBoxShape.TextRotation != ExcelTextRotation.TextHorizontal)
            writer.WriteAttributeString("rot", ((XLSXTextRotation)textBoxShape.TextRotation).ToString());
    }

    private static void WriteListStyle(XmlWriter writer, RichTextString richText)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (richText == null)
            throw new ArgumentNullException("richText");

        writer.WriteStartElement("lstStyle", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteEndElement();
    }

    private static void WriteParagraph(XmlWriter writer, RichTextString richText, TextBoxShapeBase textBoxShape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (richText == null)
            throw new ArgumentNullException("richText");

        writer.WriteStartElement("p", "http://schemas.openxmlformats.org/drawingml/2006/main");
        RichTextBuilder textObject = richText.TextObject;
        // charIndex is the start of the current run within text and is moved to one past each
        // run's end.
        int charIndex = 0;
        XlsWorkbook book = richText.Workbook;
        XlsFontsCollection fonts = book.InnerFonts;
        string text = textObject.GetText();
        // The first paragraph gets its pPr before any field or run, and each later paragraph gets
        // its own pPr when it is opened inside the loop.
        WriteParagraphProperties(writer, book, textBoxShape);

        // When there is no visible text (empty, or a lone newline), a field bound to the shape's
        // formula link is written instead, provided the shape has one.
        if (text == null || text.Length <= 0 || text == "\n")
            WriteTextField(writer, textBoxShape);

        // When the first formatted run starts after character 0, a clone is edited so the shape's
        // own builder stays unchanged, and position 0 is given the default font (0 if negative).
        // For example, with text "Hello World" and one run at 6, the leading "Hello " is then
        // covered by the default font.
        if (textObject.GetRunCount() > 0 && textObject.GetRunStart(0) != 0)
        {
            textObject = textObject.CloneBuilder();
            int firstFontIndex = richText.DefaultFontIndex;
            SortedList<int, int> runs = textObject.GetRuns();
            runs[0] = firstFontIndex >= 0 ? firstFontIndex : 0;
        }

        int runCount = textObject.GetRunCount();
        IFont currentFont;
        for (int runIndex = 0; runIndex < runCount; runIndex++)
        {
            int fontIndex = textObject.GetRunFontIndex(runIndex);
            // A run ends one character before the next run starts, or at the end of the text for
            // the last run. With "Hi\nyou" and runs at 0 and 3, run 0 is "Hi\n" and run 1 is
            // "you".
            int nextRunIndex = runIndex != runCount - 1 ? textObject.GetRunStart(runIndex + 1) : text.Length;
            int runEnd = nextRunIndex - 1;
            currentFont = fonts[fontIndex];
            string runText = text.Substring(charIndex, runEnd - charIndex + 1);
            string[] texts;

            // A lone newline becomes one empty line, so no extra paragraph is opened and no r is
            // written.
            if (text == "\n")
                texts = new string[] { "" };
            else if (text == runText && runText.EndsWith("\n") && runText != "\n")
            {
                runText = runText.Substring(0, runText.Length - 1);
                texts = runText.Split('\n');
            }
            else
                texts = runText.Split('\n');

            // Every line except the last closes the current p with endParaRPr in the run's font
            // and opens a new p. With "Hi\n" as run 0 of a longer text, the split gives "Hi" and
            // "", so "Hi" is written, a paragraph break follows, the empty line adds nothing and
            // the next run continues in the new paragraph.
            for (int lineIndex = 0; lineIndex < texts.Length; lineIndex++)
            {
                WriteTextRun(writer, currentFont, "rPr", book, texts[lineIndex], textBoxShape);
                if (lineIndex != texts.Length - 1)
                {
                    WriteRunProperties(writer, currentFont, "endParaRPr", book);
                    writer.WriteEndElement();
                    writer.WriteStartElement("p", "http://schemas.openxmlformats.org/drawingml/2006/main");
                    WriteParagraphProperties(writer, book, textBoxShape);
                }
            }

            charIndex = runEnd + 1;
        }

        // The default font, clamped to index 0, is used only when there are no runs at all; the
        // whole text is then written as one r without splitting on newlines.
        int defaultFontIndex = richText.DefaultFontIndex;
        if (defaultFontIndex < 0)
            defaultFontIndex = 0;
        currentFont = fonts[defaultFontIndex];

        if (runCount == 0 && text != null && text.Length > 0)
            WriteTextRun(writer, currentFont, "rPr", book, text, textBoxShape);

        writer.WriteEndElement();
    }

    private static void WriteTextField(XmlWriter writer, TextBoxShapeBase textBoxShape)
    {
        XlsTextBoxShape xlsShape = textBoxShape as XlsTextBoxShape;
        if (xlsShape == null)
            return;

        string formula = xlsShape.FormulaLink;
        if (formula == null || formula.Length <= 0)
            return;

        // The first character of the link is removed before the rest is used as a range address,
        // so "=A1" becomes "A1".
        formula = formula.Substring(1, formula.Length - 1);
        IWorkbook book = xlsShape.Workbook;
        IWorksheet sheet = xlsShape.Worksheet as IWorksheet;
        if (sheet == null)
            return;

        XlsRange range = (XlsRange)sheet.Range[formula];
        // The field's run properties come from the linked cell's style font, and its t element
        // holds the cell's display text.
        IFont font = range.Style.Font;
        string id = xlsShape.TextFieldId;
        string type = xlsShape.TextFieldType;

        // The formula engine is created only when it is missing and the sheet is an XlsWorksheet,
        // and this happens before range.Text is read.
        if (sheet.FormulaEngine == null && sheet is XlsWorksheet)
            (sheet as XlsWorksheet).InitializeFormulaEngine();

        if (id == null)
        {
            Guid guid = Guid.NewGuid();
            // The doubled braces in the format string produce literal braces, so the id is the
            // upper-case GUID wrapped in { }.
            id = string.Format("{{{0}}}", guid.ToString().ToUpper());
        }

        if (type == null)
            type = "x-slide";

        writer.WriteStartElement("fld", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteAttributeString("id", id);
        writer.WriteAttributeString("type", type);
        WriteRunProperties(writer, font, "rPr", book);
        writer.WriteStartElement("t", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteString(range.Text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private static void WriteParagraphProperties(XmlWriter writer, IWorkbook book, TextBoxShapeBase textBoxShape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (book == null)
            throw new ArgumentNullException("book");
        if (textBoxShape == null)
            throw new ArgumentNullException("textBoxShape");

        writer.WriteStartElement("pPr", "http://schemas.openxmlformats.org/drawingml/2006/main");
        XLSXCommentHAlign alignment = (XLSXCommentHAlign)textBoxShape.HAlignment;
        XLSXCommentHAlign defaultAlignment = XLSXCommentHAlign.l;
        // The alignment is cast to XLSXCommentHAlign by numeric value and written by name, with
        // "l" passed to the helper as the default value; pPr itself is always written.
        CellTypes.WriteAttribute(writer, "algn", alignment.ToString(), defaultAlignment.ToString());
        writer.WriteEndElement();
    }

    private static void WriteTextRun(XmlWriter writer, IFont font, string textTag, IWorkbook book, string text, TextBoxShapeBase textBoxShape)
    {
        // An empty line writes nothing, so blank lines produced by splitting appear only as
        // paragraph breaks.
        if (text.Length <= 0)
            return;

        writer.WriteStartElement("r", "http://schemas.openxmlformats.org/drawingml/2006/main");
        WriteRunProperties(writer, font, textTag, book);

        writer.WriteStartElement("t", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    // Write Font Properties
    public static void WriteRunProperties(XmlWriter writer, IFont font, string tagText, IWorkbook book)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (font == null)
            throw new ArgumentNullException("font");
        if (tagText == null || tagText.Length == 0)
            throw new ArgumentException("tagText");

        string boldString;
        string italicString;
        int baseLine;
        string underlineString;

        writer.WriteStartElement(tagText, "http://schemas.openxmlformats.org/drawingml/2006/main");
        // The font must implement IInternalFont, because its inner Font is read here for the
        // language, the latin flag and the typeface.
        IInternalFont internalFont = font as IInternalFont;

        // Without a font language the current culture's name is written, so the output for such
        // fonts depends on the machine's culture.
        if (internalFont.Font.Language == null)
            writer.WriteAttributeString("lang", CultureInfo.CurrentCulture.Name);
        else
            writer.WriteAttributeString("lang", internalFont.Font.Language);

        // b and i are always written explicitly as "1" or "0", even when false.
        boldString = font.IsBold ? "1" : "0";
        italicString = font.IsItalic ? "1" : "0";
        writer.WriteAttributeString("b", boldString);
        writer.WriteAttributeString("i", italicString);

        //strikethrough
        if (font.IsStrikethrough)
        {
            // Any strikethrough type other than "sngStrike" is written as dblStrike.
            if (font.StrikethroughType == "sngStrike")
                writer.WriteAttributeString("strike", "sngStrike");
            else
                writer.WriteAttributeString("strike", "dblStrike");
        }

        // sz is in hundredths of a point and the value is truncated, so 10.5 becomes 1050 and
        // 10.555 becomes 1055.
        int size = (int)(font.Size * 100d);
        writer.WriteAttributeString("sz", size.ToString());

        //underline
        if (font.Underline != FontUnderlineType.None)
        {
            // Any underline type other than None or Single is written as "dbl".
            underlineString = font.Underline == FontUnderlineType.Single ? "sng" : "dbl";
            writer.WriteAttributeString("u", underlineString);
        }

        baseLine = 0;
        if (font.IsSubscript)
            baseLine = -25000;
        // Superscript is checked last, so a font flagged as both subscript and superscript gets
        // 30000; the values are thousandths of a percent, so -25000 means -25%.
        if (font.IsSuperscript)
            baseLine = 30000;

        if (baseLine != 0)
            writer.WriteAttributeString("baseline", baseLine.ToString());

        // solidFill is always written, so every run carries an explicit color.
        writer.WriteStartElement("solidFill", "http://schemas.openxmlformats.org/drawingml/2006/main");
        FillWriter.WriteColor(writer, font.Color);
        writer.WriteEndElement();

        if (internalFont.Font.HasLatin)
        {
            writer.WriteStartElement("latin", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // For zh-CN fonts that have a name, the one listed local name is replaced by SimSun
            // and any other inner font name passes through; all other fonts use the IFont's
            // FontName.
            if (internalFont.Font.Language != null && internalFont.Font.Language == "zh-CN" && internalFont.Font.FontName != null)
            {
                if (internalFont.Font.FontName == "宋体")
                    writer.WriteAttributeString("typeface", "SimSun");
                else
                    writer.WriteAttributeString("typeface", internalFont.Font.FontName);
            }
            else
            {
                writer.WriteAttributeString("typeface", font.FontName);
            }
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    #endregion
}
