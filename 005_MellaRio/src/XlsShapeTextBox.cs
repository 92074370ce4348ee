/*
 * Writes a spreadsheet text box shape as XML through an XmlWriter. WriteShape is the entry point:
 * it validates its arguments, opens the shape element, and writes two anchor points. It then
 * writes the textbox element with its non-visual, shape and optional style properties, followed by
 * the text body. WriteTextBox builds that body in three steps: body properties, an empty extra
 * element and the paragraphs. GenerateParagraphs splits the rich text by formatting run and by
 * newline, and WriteFontProperties writes the per-run font element. The static members take a
 * TextBoxShapeBase, and GenerateFieldFont acts only when that shape is an XlsTextBoxShape.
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
/// Specifies the generator that generates the 'Text box'.
/// </summary>
internal class XlsShapeTextBox : ShapeSerializerBase
{
    #region Methods

    #region Public

    /// <summary>
    /// Generates the shape XML.
    /// </summary>
    /// <param name="writer">The XML writer to output to.</param>
    /// <param name="shape">The shape to generate XML for.</param>
    /// <param name="relations">The shape relationships.</param>
    /// <param name="relationsCollection">The worksheet relationships.</param>
    /// <exception cref="System.ArgumentNullException">writer or relations is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">shape is not a text box.</exception>
    public override void WriteShape(XmlWriter writer, XlsShape shape, GeneratorRelations relations, RelationsCollection relationsCollection)
    {
        string nameSpace;
        XlsTextBoxShape textBoxShape;

        if (writer == null)
            throw new ArgumentNullException("writer");
        if (relations == null)
            throw new ArgumentNullException("relations");

        textBoxShape = shape as XlsTextBoxShape;

        if (textBoxShape == null)
            throw new ArgumentOutOfRangeException("shape");

        ShapeAnchor anchor = relations.GetShapeAnchor();

        if (shape.ParentShapes.Worksheet != null)
            nameSpace = RecordTableEnumerator.GetString("", 10);
        else
            nameSpace = RecordTableEnumerator.GetString("", 10);

        XlsWorksheet worksheet = shape.Worksheet as XlsWorksheet;

        if (worksheet == null)
        {
            // The type attribute is written only when the shape's worksheet is an XlsWorksheet;
            // otherwise the element has no anchor type.
            writer.WriteStartElement("shape", nameSpace);
        }
        else
        {
            writer.WriteStartElement("shape", nameSpace);
            writer.WriteAttributeString("type", ShapeSerializerBase.GetAnchorType(shape));
        }

        // The first anchor point takes the left column and top row and the second takes the right
        // column and bottom row, each with its offset. They are written in that order, before the
        // textbox element.
        WriteAnchorPoint(writer, RecordTableEnumerator.GetString("", 10), shape.LeftColumn, shape.LeftColumnOffset,
                         shape.TopRow, shape.TopRowOffset, worksheet, nameSpace);
        WriteAnchorPoint(writer, RecordTableEnumerator.GetString("", 10), shape.RightColumn, shape.RightColumnOffset,
                         shape.BottomRow, shape.BottomRowOffset, worksheet, nameSpace);

        // Both attributes must be written right after the start element and before any child
        // element, because XmlWriter accepts attributes only while a start tag is still open.
        writer.WriteStartElement("textbox", nameSpace);
        XmlWriterHelper.WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", 10), textBoxShape.IsTextLocked, true);
        XmlWriterHelper.WriteStringAttribute(writer, RecordTableEnumerator.GetString("", 10), textBoxShape.FormulaLink, null);
        GenerateNonVisualProperties(writer, textBoxShape, relations, nameSpace);
        GenerateShapeProperties(writer, textBoxShape, anchor, relations.GetRelations(), nameSpace);

        // Style properties are optional; without HasStyleProperties the text body follows the
        // shape properties directly.
        if (textBoxShape.HasStyleProperties)
            GenerateStyleProperties(writer, textBoxShape, nameSpace);

        WriteTextBox(writer, nameSpace, textBoxShape);
        writer.WriteEndElement();

        // ClientData is written as an empty element only for worksheet shapes, matching the type
        // attribute written above.
        if (worksheet != null)
            writer.WriteElementString("ClientData", nameSpace, string.Empty);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Generates the text body of a text box.
    /// </summary>
    /// <param name="writer">The XML writer to output to.</param>
    /// <param name="nameSpace">The namespace of the text body element.</param>
    /// <param name="shape">The text box to generate XML for.</param>
    public static void WriteTextBox(XmlWriter writer, string nameSpace, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        // The cast assumes RichText is a RichTextString; any other implementation throws
        // InvalidCastException here.
        RichTextString text = (RichTextString)shape.RichText;

        // Body properties, the extra element and the paragraphs are written in this order inside a
        // single text body element.
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 3), nameSpace);
        GenerateBodyProperties(writer, text, shape);
        GenerateTextUnknownAttributes(writer, text);
        GenerateParagraphs(writer, text, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Generates the font properties element.
    /// </summary>
    /// <param name="writer">The XML writer to output to.</param>
    /// <param name="font">The font to generate XML for.</param>
    /// <param name="xElementName">The name of the font properties element.</param>
    /// <param name="book">The parent workbook.</param>
    public static void WriteFontProperties(XmlWriter writer, IFont font,
        string xElementName, IWorkbook book)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (font == null)
            throw new ArgumentNullException("font");
        if (xElementName == null || xElementName.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.GetString("", 12));

        // The element's namespace and its lang attribute are written first, because XmlWriter
        // needs all attributes before the child color and typeface elements.
        writer.WriteStartElement(xElementName, RecordTableEnumerator.GetString("", 12));

        // The font is also read through IInternalFont for language, custom name and typeface flags
        // that the plain IFont does not expose.
        IInternalFont internalFont = font as IInternalFont;

        // If the font has no language of its own, the current culture name is used, so output can
        // differ between machines.
        if (internalFont.Font.Language != null)
            writer.WriteAttributeString("lang", internalFont.Font.Language);
        else
            writer.WriteAttributeString("lang",
                                        System.Globalization.CultureInfo.CurrentCulture.Name);

        string bold = font.IsBold ? "1" : RecordTableEnumerator.GetString("", 12);
        string italic = font.IsItalic ? "1" : RecordTableEnumerator.GetString("", 12);
        string customFontName = internalFont.Font.HasCustomFontName
            ? RecordTableEnumerator.GetString("", 12)
            : RecordTableEnumerator.GetString("", 12);

        writer.WriteAttributeString(RecordTableEnumerator.GetString("", 12), customFontName);
        writer.WriteAttributeString("b", bold);
        writer.WriteAttributeString("i", italic);

        // Only the "doubleStrike" type maps to "dblStrike"; any other strikethrough type is
        // written as "sngStrike".
        if (font.IsStrikethrough)
        {
            if (font.StrikethroughType == "doubleStrike")
                writer.WriteAttributeString("strike", "dblStrike");
            else
                writer.WriteAttributeString("strike", "sngStrike");
        }

        // The size is scaled by 100 and truncated toward zero. For example, 11 gives "1100", 10.5
        // gives "1050" and 10.333 gives "1033".
        int size = (int)(font.Size*100);
        writer.WriteAttributeString("sz", size.ToString());

        // Single underline becomes "sng", and every other non-None underline type is written as
        // "dbl".
        if (font.Underline != FontUnderlineType.None)
        {
            string value;
            if(font.Underline == FontUnderlineType.Single)
                value = "sng";
            else
                value = "dbl";
            writer.WriteAttributeString("u", value);
        }

        // When both superscript and subscript are set, superscript wins and 30000 is written;
        // subscript alone writes -25000.
        if (font.IsSuperscript || font.IsSubscript)
        {
            int typeValue;
            if(font.IsSuperscript)
                typeValue = 30000;
            else
                typeValue = -25000;
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 12), typeValue.ToString());
        }

        // The colour is always written as a child element, even for fonts with no explicit colour.
        writer.WriteStartElement("color", RecordTableEnumerator.GetString("", 12));
        DrawingColorSerializer.WriteColor(writer, font.Color);
        writer.WriteEndElement();

        // Only one typeface element is written. The latin branch takes priority, then the East
        // Asian branch when a font name exists, and finally a plain latin element when a font name
        // exists. With no name and neither flag set, no typeface element is written.
        if (internalFont.Font.HasLatin)
        {
            writer.WriteStartElement("latin", RecordTableEnumerator.GetString("", 12));
            // When the internal font's language matches the compared string and it has a name, two
            // specific names are replaced by a fixed typeface string. Other names pass through,
            // and in all other cases the IFont name is used instead.
            if (internalFont.Font.Language == RecordTableEnumerator.GetString("", 12) && internalFont.Font.FontName != null)
            {
                if (internalFont.Font.FontName == RecordTableEnumerator.GetString("", 12) ||
                    internalFont.Font.FontName == RecordTableEnumerator.GetString("", 12))
                    writer.WriteAttributeString("typeface", RecordTableEnumerator.GetString("", 12));
                else
                    writer.WriteAttributeString("typeface", internalFont.Font.FontName);
            }
            else
            {
                writer.WriteAttributeString("typeface", font.FontName);
            }
            writer.WriteEndElement();
        }
        else if (internalFont.Font.HasEastAsianFont && font.FontName != null)
        {
            writer.WriteStartElement("ea", RecordTableEnumerator.GetString("", 12));
            writer.WriteAttributeString("typeface", font.FontName);
            writer.WriteEndElement();
        }
        else if (font.FontName != null)
        {
            writer.WriteStartElement("latin", RecordTableEnumerator.GetString("", 12));
            writer.WriteAttributeString("typeface", font.FontName);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    #endregion

    #region Private

    private void GenerateStyleProperties(XmlWriter writer, XlsTextBoxShape shape, string nameSpace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        // Every style property in the shape's dictionary is written in enumeration order inside
        // one wrapper element; the dictionary keys are not written.
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 10), nameSpace);
        foreach (KeyValuePair<string, StyleProperty> pair in shape.StyleProperties)
        {
            this.GenerateStyleProperty(writer, pair.Value, RecordTableEnumerator.GetString("", 10));
        }
        writer.WriteEndElement();
    }

    private void GenerateStyleProperty(XmlWriter writer, StyleProperty property, string space)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // The element name comes from the property itself, and its index is written as an
        // attribute before any colour content.
        writer.WriteStartElement(property.GetName(), space);
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", 3), property.GetIndex().ToString());

        // The three colour checks are independent, so a property that has, for example, both a
        // scheme colour and a preset colour causes WriteStyleColor to be called twice.
        if (property.GetSchemeColor() != string.Empty)
            DrawingColorSerializer.WriteStyleColor(writer, property, RecordTableEnumerator.GetString("", 3));

        if (property.GetColor() != StyleColor.Empty)
            DrawingColorSerializer.WriteStyleColor(writer, property, RecordTableEnumerator.GetString("", 3));

        if (property.GetPresetColor() != string.Empty)
            DrawingColorSerializer.WriteStyleColor(writer, property, RecordTableEnumerator.GetString("", 3));

        writer.WriteEndElement();
    }

    private void GenerateShapeProperties(XmlWriter writer, XlsTextBoxShape shape, ShapeAnchor anchor,
        RelationsCollection relationsCollection, string nameSpace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement(RecordTableEnumerator.GetString("", 8), nameSpace);
        // The transform uses the shape's Coordinates2007 rectangle, and the geometry and format
        // follow it inside the same properties element.
        Rectangle bounds = shape.Coordinates2007;
        ShapeSerializerBase.WriteTransform(writer, RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8),
                                           bounds.X, bounds.Y, bounds.Width, bounds.Height, shape);
        WritePresetGeometry(writer);
        WriteShapeFormat(writer, shape, anchor, relationsCollection);
        writer.WriteEndElement();
    }

    private void GenerateNonVisualProperties(XmlWriter writer, XlsTextBoxShape shape, GeneratorRelations relations, string nameSpace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        // The outer element wraps the base non-visual properties, followed by a nested element
        // that carries one fixed attribute and value.
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 13), nameSpace);
        base.WriteNonVisualProperties(writer, shape, relations, nameSpace);
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 13), nameSpace);
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private static void GenerateBodyProperties(XmlWriter writer, RichTextString text, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (text == null)
            throw new ArgumentNullException("text");

        // Unknown body properties kept on the shape are written first as raw attributes. The
        // rotation and vertical alignment attributes are added after them, and both are omitted
        // when they hold default values.
        writer.WriteStartElement("x", "bodyPr");
        Dictionary<string, string> attrs = shape.UnknownBodyProperties;
        if (attrs != null && attrs.Count > 0)
        {
            foreach (KeyValuePair<string, string> attr in attrs)
            {
                writer.WriteAttributeString(attr.Key, attr.Value);
            }
        }
        GenerateTextRotationAttribute(writer, shape);
        GenerateVAlignAttribute(writer, shape);
        writer.WriteEndElement();
    }

    private static void GenerateVAlignAttribute(XmlWriter writer, TextBoxShapeBase shape)
    {
        // Top alignment is the default and writes nothing. Other values are written as the name of
        // the matching XLSXCommentVAlign member.
        if (shape.VAlignment != CommentVAlignType.Top)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 11),
                                        ((XLSXCommentVAlign) shape.VAlignment).ToString());
    }

    private static void GenerateTextRotationAttribute(XmlWriter writer, TextBoxShapeBase shape)
    {
        // A rotation of 0 writes nothing. Any other value is written as the name of the matching
        // XLSXTextRotation member, so it is not written as a number.
        if (shape.TextRotation != 0)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 3),
                                        ((XLSXTextRotation) shape.TextRotation).ToString());
    }

    private static void GenerateTextUnknownAttributes(XmlWriter writer, RichTextString text)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (text == null)
            throw new ArgumentNullException("text");

        // This writes an empty element only; the text argument is checked but not otherwise used.
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7));
        writer.WriteEndElement();
    }

    private static void GenerateParagraphs(XmlWriter writer, RichTextString text, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (text == null)
            throw new ArgumentNullException("text");

        // All text goes into paragraphs that open here. Each newline inside a run closes the
        // current paragraph and opens a new one with its own alignment properties.
        writer.WriteStartElement("x", "p");
        RichTextFormatting formatting = text.TextObject;
        int start = 0;
        XlsWorkbook book = text.Workbook;
        XlsFontsCollection fonts = book.InnerFonts;
        string textString = formatting.GetText();
        GenerateHAlignAttribute(writer, book, shape);

        // With no real text, the paragraph may get a field element instead, taken from the cell
        // named by the shape's formula link.
        if (textString == null || textString.Length <= 0 || textString == RecordTableEnumerator.GetString("", 4))
            GenerateFieldFont(writer, shape);

        // When the first run does not start at offset 0, the result of Clone is used instead, with
        // its first runs entry set to the default font index. A negative default index becomes 0.
        if (formatting.GetRunCount() > 0 && formatting.GetRunStart(0) != 0)
        {
            formatting = formatting.Clone();
            int defaultIndex = text.DefaultFontIndex;
            formatting.GetRuns()[0] = defaultIndex >= 0 ? defaultIndex : 0;
        }

        int runCount = formatting.GetRunCount();
        for (int run = 0; run < runCount; run++)
        {
            int fontIndex = formatting.GetRunFontIndex(run);
            // Each run ends just before the next run's start, and the last run ends at the end of
            // the text. For example, for "Hello\nWorld" with runs at 0 and 6, run 0 covers
            // "Hello\n" and run 1 covers "World".
            int next = run != runCount - 1 ? formatting.GetRunStart(run + 1) : textString.Length;
            int end = next - 1;
            IFont currentFont = fonts[fontIndex];
            string str = textString.Substring(start, end - start + 1);
            string[] lines;

            // A text that equals the compared string becomes a single empty line. When one run
            // covers the whole text and ends with that string, its last character is dropped
            // before splitting, so no empty trailing paragraph is created.
            if (textString == RecordTableEnumerator.GetString("", 4))
            {
                lines = new string[] { "" };
            }
            else if (textString == str && str.EndsWith(RecordTableEnumerator.GetString("", 4)) &&
                     str != RecordTableEnumerator.GetString("", 4))
            {
                str = str.Substring(0, str.Length - 1);
                lines = str.Split('\n');
            }
            else
            {
                lines = str.Split('\n');
            }

            // Each line becomes one font run. Between lines, a font properties element is written
            // and the paragraph is closed and reopened. Continuing the example, "Hello\n" splits
            // into "Hello" and "", and the empty line writes nothing because GenerateFontString
            // skips empty text.
            for (int line = 0; line < lines.Length; line++)
            {
                GenerateFontString(writer, currentFont, "Text", book, lines[line], shape);
                if (line != lines.Length - 1)
                {
                    WriteFontProperties(writer, currentFont, RecordTableEnumerator.GetString("", 4), book);
                    writer.WriteEndElement();
                    writer.WriteStartElement(RecordTableEnumerator.GetString("", 4), RecordTableEnumerator.GetString("", 4));
                    GenerateHAlignAttribute(writer, book, shape);
                }
            }

            start = end + 1;
        }

        // Text with no formatting runs is written as a single run in the default font, or font 0
        // when the default index is negative. It is not split on newlines.
        if (runCount == 0 && textString != null && textString.Length > 0)
        {
            int defaultFontIndex = text.DefaultFontIndex;
            if (defaultFontIndex < 0)
                defaultFontIndex = 0;
            GenerateFontString(writer, fonts[defaultFontIndex], "Text", book, textString, shape);
        }

        writer.WriteEndElement();
    }

    private static void GenerateFontString(XmlWriter writer, IFont font,
                string xElementName, IWorkbook book, string text, TextBoxShapeBase shape)
    {
        // Empty strings produce no element at all, so empty lines between newlines leave only the
        // paragraph break.
        if (text.Length > 0)
        {
            writer.WriteStartElement("x", RecordTableEnumerator.GetString("", 14));
            WriteFontProperties(writer, font, xElementName, book);
            writer.WriteStartElement("x", "t");
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    private static void GenerateHAlignAttribute(XmlWriter writer, IWorkbook book, TextBoxShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (book == null)
            throw new ArgumentNullException("book");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement("x", "pPr");
        // The shape's alignment is written as the name of the matching XLSXCommentHAlign member,
        // and the left member's name is passed as the default argument to WriteStringAttribute.
        var type1 = (XLSXCommentHAlign)shape.HAlignment;
        var type2 = XLSXCommentHAlign.l;
        XmlWriterHelper.WriteStringAttribute(writer, "algn", type1.ToString(), type2.ToString());
        writer.WriteEndElement();
    }

    private static void GenerateFieldFont(XmlWriter writer, TextBoxShapeBase shape)
    {
        XlsTextBoxShape textBoxShape = shape as XlsTextBoxShape;
        if (textBoxShape == null)
            return;

        // A null or empty formula link, or a shape without an IWorksheet, writes no field.
        string range = textBoxShape.FormulaLink;
        if (range == null)
        {
            return;
        }

        if (range.Length > 0)
        {
            // The first character is dropped and the rest is used as a range address on the
            // shape's worksheet; for example, "=A1" becomes "A1".
            range = range.Substring(1, range.Length - 1);
            IWorkbook workbook = textBoxShape.Workbook;
            IWorksheet sheet = textBoxShape.Worksheet as IWorksheet;
            if (sheet == null)
                return;

            XlsRange range2 = (XlsRange) sheet.Range[range];
            IFont font = range2.Style.Font;
            string id = textBoxShape.TextFieldId;
            string fieldType = textBoxShape.TextFieldType;

            // The formula engine is turned on for XlsWorksheet sheets that lack one, and this
            // happens before range2.Text is read below.
            if (sheet.FormulaEngine == null && sheet is XlsWorksheet)
                ((XlsWorksheet)sheet).EnableFormulaEngine();

            // A missing field id is replaced by a new upper-case GUID in braces. As a result,
            // output for shapes without a stored id differs on every call.
            if (id == null)
                id = String.Format("{{{0}}}", Guid.NewGuid().ToString().ToUpper());

            if (fieldType == null)
                fieldType = RecordTableEnumerator.GetString("", 6);

            writer.WriteStartElement("x", "fld");
            writer.WriteAttributeString("id", id);
            writer.WriteAttributeString("type", fieldType);
            // The field's font properties come from the linked cell's style rather than from the
            // text box's own runs.
            WriteFontProperties(writer, font, "rPr", workbook);

            writer.WriteStartElement("x", "t");
            writer.WriteString(range2.Text);
            writer.WriteEndElement();       //  a:t
            writer.WriteEndElement();       //  a:fld
        }
    }

    #endregion
    #endregion
}
