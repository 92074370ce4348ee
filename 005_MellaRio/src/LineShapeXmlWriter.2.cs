/*
 * Writes a line or connector shape, and optionally a shape's rich text, as Office Open XML drawing
 * markup through an XmlWriter. Serialize checks its inputs and opens an anchor element. It writes
 * a start anchor from the top-left cell and its offsets, then an end anchor from the bottom-right
 * cell and its offsets. It then hands the shape body to Serialize2007LineSpPr, which nests
 * non-visual properties, then transform, geometry and fill, then optional style references, in
 * that order. The static text helpers build a text body from rich text as body properties, an
 * empty list style and paragraphs, split by font run and by newline. Each helper opens and closes
 * its own elements, so a caller must invoke it while the writer is inside the intended parent
 * element.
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
/// Serializer for line, elbow and curved line shapes; it builds on ShapeXmlWriterBase and calls its
/// anchor attribute and shape property helpers.
/// </summary>
internal class LineShapeXmlWriter : ShapeXmlWriterBase
{
    #region Public method
    /// <summary>
    ///建立xml图形节点方法；
    /// </summary>
    /// <param name="writer">xml写入器</param>
    /// <param name="xlsShape">形状类</param>
    /// <param name="context">绘图上下文</param>
    /// <param name="relations">关系集合</param>
    public override void Serialize(XmlWriter writer, XlsShape xlsShape, DrawingContext3 context, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (context == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 2));

        // Only XlsLineShape instances can be written; any other shape type is rejected with
        // ArgumentOutOfRangeException instead of a null argument error.
        XlsLineShape line = xlsShape as XlsLineShape;
        if (line == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decrypt("", 2));
        context.GetDrawingContext();

        string strNode;
        // strNode is chosen by whether the parent shape collection belongs to a worksheet. It is
        // passed as the namespace argument of each WriteStartElement call below.
        if (xlsShape.ParentShapes.Worksheet != null)
            strNode = RecordTableEnumerator.Decrypt("", 2);
        else
            strNode = RecordTableEnumerator.Decrypt("", 2);

        XlsWorksheet worksheet = xlsShape.Worksheet as XlsWorksheet;
        // A worksheet anchor also gets an attribute computed by the base class from the shape;
        // without a worksheet the element is opened bare.
        if (worksheet != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 2), strNode);
            writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 2), ShapeXmlWriterBase.GetAnchorAttributeValue(xlsShape));
        }
        else
            writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 2), strNode);

        // The start anchor must come before the end anchor, and both must precede the shape body
        // written by Serialize2007LineSpPr.
        SerializeAnchor(writer, RecordTableEnumerator.Decrypt("", 2), xlsShape.LeftColumn, xlsShape.LeftColumnOffset, xlsShape.TopRow, xlsShape.TopRowOffset, worksheet, strNode);
        SerializeAnchor(writer, RecordTableEnumerator.Decrypt("", 2), xlsShape.RightColumn, xlsShape.RightColumnOffset, xlsShape.BottomRow, xlsShape.BottomRowOffset, worksheet, strNode);
        this.Serialize2007LineSpPr(writer, line, context);
        // On a worksheet, an empty trailing element follows the shape body inside the anchor.
        if (worksheet != null)
            writer.WriteElementString(RecordTableEnumerator.Decrypt("", 2), strNode, string.Empty);
        // Closes the anchor element opened in whichever branch above ran.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the shape element itself. Its children come in a fixed order: non-visual properties,
    /// then position with geometry and fill, then style references, which are written only when the
    /// line has style properties.
    /// </summary>
    internal void Serialize2007LineSpPr(XmlWriter writer, XlsLineShape line, DrawingContext3 context)
    {
        //生成xml node
        string strTagName;
        if (line.ParentShapes.Worksheet != null)
            strTagName = RecordTableEnumerator.Decrypt("", 1);
        else
            strTagName = RecordTableEnumerator.Decrypt("", 1);
        //写入xml内容
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 1), strTagName);
        this.Serialize2007NonVisualProperties(writer, line, context, strTagName);
        // The drawing context and the relations passed on here both come from the DrawingContext3
        // argument.
        this.Serialize2007LinePosition(writer, line, context.GetDrawingContext(), context.GetRelations(), strTagName);
        if (line.HasStyleProperties)
            this.Serialize2007LineStyle(writer, line, strTagName);
        writer.WriteEndElement();
    }

    #endregion

    #region Help methods
    #region Style
    /// <summary>
    /// Wraps every entry of line.StyleProperties in one element, in dictionary enumeration order.
    /// Each entry is written by SerializeStyleProperty.
    /// </summary>
    private void Serialize2007LineStyle(XmlWriter writer, XlsLineShape line, string shapeTagName)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 6));
        if (line == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 6));
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 6), shapeTagName);
        foreach (KeyValuePair<string, StyleProperty> item in line.StyleProperties)
            this.SerializeStyleProperty(writer, item.Value, RecordTableEnumerator.Decrypt("", 6));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one style reference as the element name supplied by the property, plus an index
    /// attribute. A color child is written for each color kind that is set: a non-empty scheme
    /// color, a color other than EmptyColor and a non-empty system color. If more than one kind is
    /// set, more than one color child appears.
    /// </summary>
    private void SerializeStyleProperty(XmlWriter writer, StyleProperty property, string shapeTagName)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 4));
        writer.WriteStartElement(property.GetElementName(), shapeTagName);
        writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 4), property.GetIndex().ToString());
        if (property.GetSchemeColor() != string.Empty)
            ColorXmlHelper.WriteColor(writer, property, RecordTableEnumerator.Decrypt("", 4));
        if (property.GetColor() != DefaultStyleValues.EmptyColor)
            ColorXmlHelper.WriteColor(writer, property, RecordTableEnumerator.Decrypt("", 4));
        if (property.GetSystemColor() != string.Empty)
            ColorXmlHelper.WriteColor(writer, property, RecordTableEnumerator.Decrypt("", 4));
        writer.WriteEndElement();
    }
    #endregion

    #region SpPr
    /// <summary>
    /// Opens the properties element and writes the transform from one of two coordinate sources. It
    /// then writes the geometry, then fill and line through the base class.
    /// </summary>
    private void Serialize2007LinePosition(XmlWriter writer, XlsLineShape xlsShape, DrawingContext drawingContext, RelationsCollection relations, string shapeTagName)
    {
        Rectangle rect;
        int xFrom, yFrom, cx, cy;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 2));
        if (xlsShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 2));
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 2), shapeTagName);
        // Child shapes convert their ChildAnchor edges into offset and extent. For example, left
        // 100, top 50, right 400, bottom 250 gives offset (100, 50) and extent (300, 200).
        if (xlsShape.IsChildShape)
        {
            xFrom = xlsShape.ChildAnchor.GetLeft();
            yFrom = xlsShape.ChildAnchor.GetTop();
            cx = xlsShape.ChildAnchor.GetRight() - xlsShape.ChildAnchor.GetLeft();
            cy = xlsShape.ChildAnchor.GetBottom() - xlsShape.ChildAnchor.GetTop();
            Serialize2007ChildAnchorOff(writer, RecordTableEnumerator.Decrypt("", 2), RecordTableEnumerator.Decrypt("", 2), xFrom, yFrom, cx, cy, xlsShape);
        }
        else
        {
            // Top-level shapes take offset and size directly from Coordinates2007.
            rect = xlsShape.Coordinates2007;
            Serialize2007ChildAnchorOff(writer, RecordTableEnumerator.Decrypt("", 2), RecordTableEnumerator.Decrypt("", 2), rect.X, rect.Y, rect.Width, rect.Height, xlsShape);
        }
        this.Serialize2007LineShapeType(writer, xlsShape);
        this.SerializeFillAndLine(writer, xlsShape, drawingContext, relations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a transform element with two children: an offset built from xFrom and yFrom, then an
    /// extent built from cx and cy. The same childTagName serves as the namespace for both.
    /// </summary>
    internal void Serialize2007ChildAnchorOff(XmlWriter writer, string shapeTagName, string childTagName, int xFrom, int yFrom, int cx, int cy, XlsLineShape xlsShape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 13));
        //初始化xml节点头
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 13), shapeTagName);
        // Rotation is written only when non-zero, scaled by 60000 per degree as drawing markup
        // expects. For example, 45 becomes "2700000".
        if (xlsShape.Rotation != 0)
            writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), (xlsShape.Rotation * 60000).ToString());
        // Flip flags appear only when set, each with the value "1"; an unflipped shape carries no
        // flip attributes.
        if (xlsShape.FlipH)
            writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), "1");
        if (xlsShape.FlipV)
            writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), "1");
        //写入off属性
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 13), childTagName);
        writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), xFrom.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), yFrom.ToString());
        writer.WriteEndElement();
        //写入ext属性
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 13), childTagName);
        writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), cx.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), cy.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the preset geometry. Line maps to "line", ElbowLine to "bentConnector3" and CurveLine
    /// to "curvedConnector3". Any other type gets no prstGeom attribute.
    /// </summary>
    protected void Serialize2007LineShapeType(XmlWriter writer, XlsLineShape line)
    {
        #region Check XmlWriter
        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        #endregion
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 9), RecordTableEnumerator.Decrypt("", 9));
        if (line.LineShapeType == LineShapeType.Line)
            writer.WriteAttributeString("prstGeom", "line");
        else
            if (line.LineShapeType == LineShapeType.ElbowLine)
                writer.WriteAttributeString("prstGeom", "bentConnector3");
            else
                if (line.LineShapeType == LineShapeType.CurveLine)
                    writer.WriteAttributeString("prstGeom", "curvedConnector3");

        // The adjust value list is always written. It is empty only for a plain Line.
        writer.WriteStartElement("avLst", RecordTableEnumerator.Decrypt("", 9));
        if (line.LineShapeType != LineShapeType.Line)
        {
            // Every type other than Line gets one guide, adj1, whose formula carries MiddleOffset.
            // For example, 50000 gives "val 50000".
            writer.WriteStartElement("gd", RecordTableEnumerator.Decrypt("", 9));
            writer.WriteAttributeString("name", "adj1");
            writer.WriteAttributeString("fmla", string.Format("val {0}", line.MiddleOffset));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the non-visual wrapper. The base class fills in its properties, then an empty element
    /// is written, and both elements are closed before returning.
    /// </summary>
    private void Serialize2007NonVisualProperties(XmlWriter writer, XlsLineShape line, DrawingContext3 context, string shapeTagName)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 13));
        if (line == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 13));
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 13), shapeTagName);
        base.Serialize2007LineShapeProperties(writer, line, context, shapeTagName);
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 13), shapeTagName);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    #endregion

    #endregion

    #region Text

    /// <summary>
    /// Writes a text body for any LineShapeBase whose RichText is a RichTextString. Body
    /// properties, list style and paragraphs come in that order.
    /// </summary>
    public static void Serialize2007TxBody(XmlWriter writer, string shapeTagName, LineShapeBase shape)
    {
        RichTextString rtStr;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 16));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 16));
        rtStr = (RichTextString)shape.RichText;
        //写入文本区域属性值
        writer.WriteStartElement(RecordTableEnumerator.Decrypt("", 16), shapeTagName);
        SerializeBodyPr(writer, rtStr, shape);
        SerializeLstStyle(writer, rtStr);
        SerializeParagraph(writer, rtStr, shape);
        writer.WriteEndElement();
    }

    private static void SerializeBodyPr(XmlWriter writer, RichTextString richText, LineShapeBase shape)
    {
        Dictionary<string, string> unknownBodyProp;
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (richText == null)
            throw new ArgumentNullException("xlsShape");
        // Unknown body properties kept on the shape are written back first as raw attributes,
        // before the computed anchor attribute.
        writer.WriteStartElement("bodyPr", "bodyPr");
        unknownBodyProp = shape.UnknownBodyProperties;
        if (unknownBodyProp != null && unknownBodyProp.Count > 0)
        {
            foreach (KeyValuePair<string, string> item in unknownBodyProp)
                writer.WriteAttributeString(item.Key, item.Value);
        }
        AddAttributes(writer, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The anchor attribute is written only when vertical alignment is not Top. Its value is the
    /// name of the XLSXCommentVAlign member that has the same numeric value as shape.VAlignment.
    /// </summary>
    private static void AddAttributes(XmlWriter writer, LineShapeBase shape)
    {
        if (shape.VAlignment != CommentVAlignType.Top)
            writer.WriteAttributeString("anchor", ((XLSXCommentVAlign)shape.VAlignment).ToString());
    }

    private static void SerializeLstStyle(XmlWriter writer, RichTextString pEntry)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pEntry == null)
            throw new ArgumentNullException("pEntry");
        // The list style element is always written and always empty; pEntry is checked but not
        // read.
        writer.WriteStartElement("lstStyle", "lstStyle");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the text as paragraphs of runs. Each run starts at its run position and ends just
    /// before the next run's position, or at the end of the text for the last run. Each newline
    /// inside a run closes the current paragraph and opens a new one. For example, "ab\ncd" with
    /// runs at 0 and 3 gives run "ab", an empty part that is skipped, a paragraph break, then run
    /// "cd".
    /// </summary>
    private static void SerializeParagraph(XmlWriter writer, RichTextString pEntry, LineShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pEntry == null)
            throw new ArgumentNullException("pEntry");
        writer.WriteStartElement("p", "p");
        RichTextRuns runs = pEntry.TextObject;
        int start = 0;
        XlsWorkbook iWorkbook = pEntry.Workbook;
        XlsFontsCollection fonts = iWorkbook.InnerFonts;
        string normText = runs.GetText();
        SerializeParPr(writer, iWorkbook, shape);

        // If the first run does not start at 0, the list from the cloned runs gets an entry at
        // position 0 using the shape's default font. A negative default falls back to font 0. This
        // way the text before the first recorded run also gets a run.
        if (runs.GetRunCount() > 0 && runs.GetRunPosition(0) != 0)
        {
            runs = runs.Clone();
            int defaultFont = shape.DefaultFontIndex;
            SortedList<int, int> runList = runs.GetRuns();
            runList[0] = defaultFont >= 0 ? defaultFont : 0;
        }

        int j = runs.GetRunCount();
        IFont iFont;
        string[] textArr;
        for (int i = 0; i < j; ++i)
        {
            int idx = runs.GetRunFontIndex(i);
            // next is the exclusive end of run i, so its substring length is next - start.
            int next = i != j - 1 ? runs.GetRunPosition(i + 1) : normText.Length;
            int end = next - 1;
            iFont = fonts[idx];
            string subText = normText.Substring(start, end - start + 1);

            // When the whole text equals one particular value, a single empty part is used;
            // SerializeRun writes nothing for it.
            if (normText == RecordTableEnumerator.Decrypt("", 4))
                textArr = new string[] { "" };
            else if (normText == subText && subText.EndsWith("\n") && subText != RecordTableEnumerator.Decrypt("", 4))
            {
                subText = subText.Substring(0, subText.Length - 1);
                textArr = subText.Split('\n');
            }
            else
                textArr = subText.Split('\n');

            for (int k = 0; k < textArr.Length; ++k)
            {
                SerializeRun(writer, iFont, "rPr", iWorkbook, textArr[k], shape);
                // Between parts, the paragraph-end run properties are written with the same font.
                // The paragraph is then closed and a new one opened with its own paragraph
                // properties; the last one is closed after the loop.
                if (k != textArr.Length - 1)
                {
                    SerializeRunProperties(writer, iFont, RecordTableEnumerator.Decrypt("", 4), iWorkbook);
                    writer.WriteEndElement();
                    writer.WriteStartElement("p", "p");
                    SerializeParPr(writer, iWorkbook, shape);
                }
            }
            // The next run begins right after this run's last character.
            start = end + 1;
        }

        int font = shape.DefaultFontIndex;
        if (font < 0)
            font = 0;
        iFont = fonts[font];
        // With no runs but non-empty text, the whole text goes out as one run in the default font.
        // In this case newlines are not split into paragraphs.
        if (j == 0 && normText != null && normText.Length > 0)
            SerializeRun(writer, iFont, "rPr", iWorkbook, normText, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes paragraph properties. The algn attribute is the XLSXCommentHAlign name of the shape's
    /// horizontal alignment, handed to the helper together with the default "l" for comparison.
    /// </summary>
    private static void SerializeParPr(XmlWriter writer, IWorkbook workbook, LineShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 19));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 19));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 19));
        writer.WriteStartElement("pPr", "pPr");
        XLSXCommentHAlign alignment = (XLSXCommentHAlign)shape.HAlignment;
        XLSXCommentHAlign defaultAlignment = XLSXCommentHAlign.l;
        AlignmentXmlHelper.WriteAttributeIfNotDefault(writer, "algn", alignment.ToString(), defaultAlignment.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Empty text produces no run element at all, which is how empty parts from newline splitting
    /// are skipped.
    /// </summary>
    private static void SerializeRun(XmlWriter writer, IFont font, string nodeName, IWorkbook book, string text, LineShapeBase shape)
    {
        if (text.Length > 0)
        {
            writer.WriteStartElement("r", "r");
            SerializeRunProperties(writer, font, nodeName, book);
            writer.WriteStartElement("t", "t");
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes run-level font properties under nodeName. The same method serves as paragraph-end
    /// properties. Language falls back to the current culture name, such as "en-US", when the font
    /// has none.
    /// </summary>
    public static void SerializeRunProperties(XmlWriter writer, IFont font, string nodeName, IWorkbook book)
    {
        IInternalFont iFont;
        int baseline;
        const int Superscript = 30000;
        const int Subscript = -25000;
        #region 初始化xml节点
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 13));
        if (font == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 13));
        if (nodeName == null || nodeName.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.Decrypt("", 13));
        writer.WriteStartElement(nodeName, RecordTableEnumerator.Decrypt("", 13));
        iFont = font as IInternalFont;
        if (iFont.Font.Language != null)
            writer.WriteAttributeString("lang", iFont.Font.Language);
        else
            writer.WriteAttributeString("lang", System.Globalization.CultureInfo.CurrentCulture.Name);

        writer.WriteAttributeString(RecordTableEnumerator.Decrypt("", 13), iFont.Font.HasCustomFontName ? RecordTableEnumerator.Decrypt("", 13) : RecordTableEnumerator.Decrypt("", 13));
        writer.WriteAttributeString("b", font.IsBold ? "1" : RecordTableEnumerator.Decrypt("", 13));
        writer.WriteAttributeString("i", font.IsItalic ? "1" : RecordTableEnumerator.Decrypt("", 13));

        // A strike attribute appears only for struck-through fonts. A StrikethroughType of "None"
        // still writes "noStrike".
        if (font.IsStrikethrough)
        {
            if (font.StrikethroughType != "None")
                writer.WriteAttributeString("strike", "sngStrike");
            else
                writer.WriteAttributeString("strike", "noStrike");
        }

        // Size is written in hundredths of a point and truncated by the int cast. For example, 11
        // gives "1100" and 10.555 gives "1055".
        writer.WriteAttributeString("sz", ((int)(font.Size * 100)).ToString());

        // Single underline maps to "sng", and every other non-None underline type maps to "dbl".
        if (font.Underline != FontUnderlineType.None)
        {
            if (font.Underline == FontUnderlineType.Single)
                writer.WriteAttributeString("u", "sng");
            else
                writer.WriteAttributeString("u", "dbl");
        }

        // Superscript takes precedence when both flags are set. A baseline of 0 means no attribute
        // is written.
        if (font.IsSuperscript)
            baseline = Superscript;
        else
            if (font.IsSubscript)
                baseline = Subscript;
            else
                baseline = 0;

        if (baseline != 0)
            writer.WriteAttributeString("baseline", baseline.ToString());
        #endregion

        #region 写入文本颜色节点
        // A solid fill with the font color is always written, even for default colors.
        writer.WriteStartElement("solidFill", "solidFill");
        ColorXmlHelper.WriteColor(writer, font.Color);
        writer.WriteEndElement();
        #endregion

        // At most one typeface element is written, checked in this order: latin when HasLatin is
        // set, then east Asian, then complex script. The last two require a non-null FontName, so
        // a font without latin and without a name gets none.
        if (iFont.Font.HasLatin)
        {
            writer.WriteStartElement("latin", "latin");
            // The public FontName is used when the language is null, the language differs from one
            // specific value, or the internal font name is null. Otherwise, two internal names map
            // to one fixed typeface, and any other internal name is written as is.
            if (iFont.Font.Language == null || iFont.Font.Language != RecordTableEnumerator.Decrypt("", 13) || iFont.Font.FontName == null)
                writer.WriteAttributeString("typeface", font.FontName);
            else if (iFont.Font.FontName == RecordTableEnumerator.Decrypt("", 13) || iFont.Font.FontName == RecordTableEnumerator.Decrypt("", 13))
                writer.WriteAttributeString("typeface", RecordTableEnumerator.Decrypt("", 13));
            else
                writer.WriteAttributeString("typeface", iFont.Font.FontName);
            writer.WriteEndElement();
        }
        else if (iFont.Font.HasEastAsianFont && font.FontName != null)
        {
            writer.WriteStartElement("ea", "ea");
            writer.WriteAttributeString("typeface", font.FontName);
            writer.WriteEndElement();
        }
        else if (font.FontName != null)
        {
            writer.WriteStartElement("cs", "cs");
            writer.WriteAttributeString("typeface", font.FontName);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    #endregion
}
