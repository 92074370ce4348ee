/*
 * Writes a line shape as drawing XML. Serialize opens the anchor element and writes the start and
 * end anchor points. It then calls SerializeShape, which writes non-visual properties, then shape
 * properties (transform, geometry, and a Serialize overload fed the workbook serializer and
 * relations), and style references only when the shape has them. The static text members form a
 * separate path: SerializeTextBody writes body properties, an empty list style and paragraphs, and
 * SerializeParagraphs cuts each font run at newline characters into runs and paragraph breaks.
 * SerializeFont serves both runs and paragraph breaks, and writes all its attributes before its
 * color and typeface children, as XmlWriter requires.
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
/// Represents serializator for <see cref="XlsLineShape"/>.
/// </summary>
internal class LineShapeXmlWriter : ShapeDrawingWriter
{
    /// <summary>
    /// Serializes shape.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="shape">Shape.</param>
    /// <param name="dataHolder">Worksheet data holder.</param>
    /// <param name="relations">Relations.</param>
    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetDataHolder dataHolder, RelationsCollection relations)
    {
        // The writer and data holder are checked before anything is written, so a failure here
        // leaves no half-open element behind.
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (dataHolder == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        // A null shape also ends in the ArgumentOutOfRangeException below, because the as-cast
        // yields null for null as well as for shapes of any other type.
        XlsLineShape lineShape = shape as XlsLineShape;
        if (lineShape == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));

        dataHolder.uwz();

        string prefix;
        if (shape.ParentShapes.Worksheet != null)
            prefix = RecordTableEnumerator.b("", 8);
        else
            prefix = RecordTableEnumerator.b("", 8);

        XlsWorksheet sheet = shape.Worksheet as XlsWorksheet;

        // Only shapes that sit on an XlsWorksheet get a name attribute from GetShapeName. Other
        // shapes get the bare element.
        if (sheet == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), prefix);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), prefix);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), GetShapeName(shape));
        }

        // The order is fixed: start anchor (LeftColumn/TopRow with offsets), then end anchor
        // (RightColumn/BottomRow with offsets), then the shape body. Each anchor point is passed
        // its column, column offset, row and row offset together.
        WriteAnchorPoint(writer, RecordTableEnumerator.b("", 8), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, sheet, prefix);
        WriteAnchorPoint(writer, RecordTableEnumerator.b("", 8), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, sheet, prefix);
        SerializeShape(writer, lineShape, dataHolder);

        // This trailing empty element is written only for worksheet shapes. It must come after the
        // shape body and before the anchor element is closed.
        if (sheet != null)
            writer.WriteElementString(RecordTableEnumerator.b("", 8), prefix, string.Empty);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the shape element with its properties and style.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="line">Line shape.</param>
    /// <param name="dataHolder">Worksheet data holder.</param>
    internal void SerializeShape(XmlWriter writer, XlsLineShape line, WorksheetDataHolder dataHolder)
    {
        string prefix;
        if (line.ParentShapes.Worksheet != null)
            prefix = RecordTableEnumerator.b("", 11);
        else
            prefix = RecordTableEnumerator.b("", 11);

        // Child order is non-visual properties, then shape properties, then style. The style
        // element is optional and is left out entirely when HasStyleProperties is false.
        writer.WriteStartElement(RecordTableEnumerator.b("", 11), prefix);
        SerializeNonVisualProperties(writer, line, dataHolder, prefix);
        // The two data-holder results are passed as the chartData and relations arguments of
        // SerializeShapeProperties.
        SerializeShapeProperties(writer, line, dataHolder.uwz(), dataHolder.uxh(), prefix);

        if (line.HasStyleProperties)
            SerializeStyle(writer, line, prefix);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes shape style.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="line">Line shape.</param>
    /// <param name="prefix">Namespace.</param>
    private void SerializeStyle(XmlWriter writer, XlsLineShape line, string prefix)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (line == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        writer.WriteStartElement(RecordTableEnumerator.b("", 13), prefix);

        // Only the dictionary values are used and the keys are ignored. References come out in the
        // dictionary's enumeration order, one element per entry.
        foreach (KeyValuePair<string, ChartLineFormat> pair in line.StyleProperties)
            SerializeStyleReference(writer, pair.Value, RecordTableEnumerator.b("", 13));

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes a single style reference.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="format">Style entry.</param>
    /// <param name="prefix">Namespace.</param>
    private void SerializeStyleReference(XmlWriter writer, ChartLineFormat format, string prefix)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        // The element's local name comes from the format itself via lbl(), so each entry chooses
        // its own tag. The attribute value is lbm() rendered with ToString().
        writer.WriteStartElement(format.lbl(), prefix);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), format.lbm().ToString());

        // Each of the three optional calls is guarded on its own. Because only string.Empty is
        // excluded, a null from lbp() or lbq() still counts as present and triggers the call.
        if (format.lbp() != string.Empty)
            ChartTextWriter.WriteLineFormat(writer, format, RecordTableEnumerator.b("", 16));

        // The call is skipped when lbn() equals DefaultColors.ezp.
        if (format.lbn() != DefaultColors.ezp)
            ChartTextWriter.WriteLineFormat(writer, format, RecordTableEnumerator.b("", 16));

        if (format.lbq() != string.Empty)
            ChartTextWriter.WriteLineFormat(writer, format, RecordTableEnumerator.b("", 16));

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes shape properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="line">Line shape.</param>
    /// <param name="chartData">Chart data.</param>
    /// <param name="relations">Relations.</param>
    /// <param name="prefix">Namespace.</param>
    private void SerializeShapeProperties(XmlWriter writer, XlsLineShape line, WorkbookSerializer chartData, RelationsCollection relations, string prefix)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (line == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

        writer.WriteStartElement(RecordTableEnumerator.b("", 7), prefix);

        // When dtr is false, the rectangle from Coordinates2007 is used as is. Otherwise position
        // and size are rebuilt from the child anchor's edges.
        if (!line.dtr)
        {
            Rectangle bounds = line.Coordinates2007;
            SerializeTransform(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), bounds.X, bounds.Y, bounds.Width, bounds.Height, line);
        }
        else
        {
            int x = line.ChildAnchor.assm();
            int y = line.ChildAnchor.asso();
            // Width and height are edge differences. For example, assm 100 and assp 400 give width
            // 300, and asso 50 and assq 250 give height 200.
            int width = line.ChildAnchor.assp() - line.ChildAnchor.assm();
            int height = line.ChildAnchor.assq() - line.ChildAnchor.asso();
            SerializeTransform(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), x, y, width, height, line);
        }

        SerializeGeometry(writer, line);
        // The arguments are writer, line, chartData and relations, so this resolves to the
        // Serialize overload whose third parameter accepts a WorkbookSerializer, not to the public
        // override above. It runs after the transform and geometry, inside the same properties
        // element.
        Serialize(writer, line, chartData, relations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes shape transform.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="transformNamespace">Namespace of the transform element.</param>
    /// <param name="pointNamespace">Namespace of the offset and extent elements.</param>
    /// <param name="x">Horizontal offset.</param>
    /// <param name="y">Vertical offset.</param>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    /// <param name="line">Line shape.</param>
    internal void SerializeTransform(XmlWriter writer, string transformNamespace, string pointNamespace, int x, int y,
        int width, int height, XlsLineShape line)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        writer.WriteStartElement(RecordTableEnumerator.b("", 5), transformNamespace);

        // Attributes must be written before the child elements below. Rotation is scaled by 60000,
        // so a Rotation of 90 writes 5400000, and zero writes no rot attribute.
        if (line.Rotation != 0)
        {
            writer.WriteAttributeString("rot", (line.Rotation * 60000).ToString());
        }
        // Each flip flag is written as "1" only when it is set. An unset flip leaves the attribute
        // out rather than writing "0".
        if (line.FlipH)
        {
            writer.WriteAttributeString("flipH", "1");
        }
        if (line.FlipV)
        {
            writer.WriteAttributeString("flipV", "1");
        }

        // Two child elements follow, in this order: the first carries x and y, the second carries
        // width and height.
        writer.WriteStartElement(RecordTableEnumerator.b("", 5), pointNamespace);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), x.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), y.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", 5), pointNamespace);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), width.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), height.ToString());
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes line kind.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="line">Line shape.</param>
    protected void SerializeGeometry(XmlWriter writer, XlsLineShape line)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));

        LineShapeType lineType = line.LineShapeType;
        // The switch has no default branch, so a LineShapeType other than these three writes no
        // attribute on the geometry element.
        switch (lineType)
        {
            case LineShapeType.Line:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
                break;
            case LineShapeType.ElbowLine:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
                break;
            case LineShapeType.CurveLine:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
                break;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        // A plain Line gets an empty child element. Elbow and curve lines get one guide named adj1
        // whose formula is "val " followed by MiddleOffset, so a MiddleOffset of 50000 writes "val
        // 50000".
        if (line.LineShapeType != LineShapeType.Line)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
            writer.WriteAttributeString("name", "adj1");
            writer.WriteAttributeString("fmla", string.Format("val {0}", line.MiddleOffset));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes non-visual shape properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="line">Line shape.</param>
    /// <param name="dataHolder">Worksheet data holder.</param>
    /// <param name="prefix">Namespace.</param>
    private void SerializeNonVisualProperties(XmlWriter writer, XlsLineShape line, WorksheetDataHolder dataHolder, string prefix)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (line == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        writer.WriteStartElement(RecordTableEnumerator.b("", 16), prefix);
        // The base-class Serialize that takes a prefix writes inside the outer element. The empty
        // element after it must follow that output, and both elements are closed in reverse order.
        base.Serialize(writer, line, dataHolder, prefix);
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), prefix);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes text body of the shape.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="prefix">Namespace.</param>
    /// <param name="shape">Shape.</param>
    public static void SerializeTextBody(XmlWriter writer, string prefix, LineShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        // The explicit cast throws InvalidCastException when RichText is of another type.
        RichTextString str = (RichTextString)shape.RichText;

        writer.WriteStartElement(RecordTableEnumerator.b("", 12), prefix);
        // The order is fixed: body properties, then list style, then paragraphs. Body properties
        // and list style throw ArgumentNullException when the cast gave null.
        SerializeBodyProperties(writer, str, shape);
        SerializeListStyle(writer, str);
        SerializeParagraphs(writer, str, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes text body properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="str">Rich text.</param>
    /// <param name="shape">Shape.</param>
    private static void SerializeBodyProperties(XmlWriter writer, RichTextString str, LineShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (str == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        // Stored extra body properties are written back verbatim, each key as an attribute name
        // with its value. A duplicate of an attribute written afterwards would make XmlWriter
        // throw.
        Dictionary<string, string> unknownProperties = shape.UnknownBodyProperties;
        if (unknownProperties != null && unknownProperties.Count > 0)
        {
            foreach (KeyValuePair<string, string> pair in unknownProperties)
                writer.WriteAttributeString(pair.Key, pair.Value);
        }

        SerializeVerticalAlignment(writer, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes vertical text alignment when it differs from top.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="shape">Shape.</param>
    private static void SerializeVerticalAlignment(XmlWriter writer, LineShapeBase shape)
    {
        // The alignment is written as the XLSXCommentVAlign member name of the cast value, and
        // only when it differs from Top.
        if (shape.VAlignment != CommentVAlignType.Top)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ((XLSXCommentVAlign)shape.VAlignment).ToString());
    }

    /// <summary>
    /// Serializes empty list style.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="str">Rich text.</param>
    private static void SerializeListStyle(XmlWriter writer, RichTextString str)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (str == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        // The list-style element is always empty. str is only validated.
        writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes paragraphs and text runs.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="str">Rich text.</param>
    /// <param name="shape">Shape.</param>
    private static void SerializeParagraphs(XmlWriter writer, RichTextString str, LineShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (str == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

        writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));

        CellAttributes txt = str.TextObject;
        int position = 0;
        XlsWorkbook workbook = str.Workbook;
        XlsFontsCollection fonts = workbook.InnerFonts;
        // text is the full string, and runs are cut from it by position. position tracks the start
        // of the next run and moves to one past each run's end.
        string text = txt.iqm();

        SerializeParagraphProperties(writer, workbook, shape);

        // When the first run does not start at position 0, key 0 of the sorted list from iqo() is
        // set to DefaultFontIndex, or to 0 when that index is negative, so the first characters
        // get a font too.
        if (txt.iqr() > 0 && txt.iqp(0) != 0)
        {
            txt = txt.iqy();
            int defaultFontIndex = str.DefaultFontIndex;
            SortedList<int, int> runs = txt.iqo();
            runs[0] = defaultFontIndex >= 0 ? defaultFontIndex : 0;
        }

        IFont font;
        int fontCount = txt.iqr();

        for (int i = 0; i < fontCount; ++i)
        {
            int fontIndex = txt.iqt(i);
            int indexEnd;
            // A run ends just before the next run's start, and the last run ends at the text's
            // end. For example, with runs starting at 0 and 3 in "AB\nCD", run 0 covers indexes 0
            // to 2 and run 1 covers 3 to 5.
            if (i != fontCount - 1)
                indexEnd = txt.iqp(i + 1);
            else
                indexEnd = text.Length;

            int lastPosition = indexEnd - 1;
            font = fonts[fontIndex];

            // The substring length is lastPosition - position + 1, which equals indexEnd -
            // position. For run 0 above this is Substring(0, 3), giving "AB\n".
            string subString = text.Substring(position, lastPosition - position + 1);
            string[] lines;

            // When the whole text equals this constant, a single empty line is used, and
            // SerializeRun writes nothing for it.
            if (text == RecordTableEnumerator.b("", 2))
            {
                lines = new string[] { "" };
            }
            else if (text == subString && subString.EndsWith(RecordTableEnumerator.b("", 2)) && subString != RecordTableEnumerator.b("", 2))
            {
                subString = subString.Substring(0, subString.Length - 1);
                lines = subString.Split(new char[] { '\n' });
            }
            else
            {
                lines = subString.Split(new char[] { '\n' });
            }

            // Each newline becomes a paragraph break. After every piece except the last, font
            // properties are written under the same tag, the open paragraph element is closed, and
            // a new one is opened with fresh paragraph properties. "AB\n" splits into "AB" and "",
            // so one run is followed by one break, and the empty piece writes no run.
            for (int j = 0; j < lines.Length; j++)
            {
                SerializeRun(writer, font, RecordTableEnumerator.b("", 2), workbook, lines[j], shape);

                if (j != lines.Length - 1)
                {
                    SerializeFont(writer, font, RecordTableEnumerator.b("", 2), workbook);
                    writer.WriteEndElement();
                    writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
                    SerializeParagraphProperties(writer, workbook, shape);
                }
            }

            position = lastPosition + 1;
        }

        // When there are no runs at all, the whole non-empty text is written as one run in font 0,
        // without splitting at newlines.
        font = fonts[0];

        if (fontCount == 0 && text != null && text.Length > 0)
            SerializeRun(writer, font, RecordTableEnumerator.b("", 2), workbook, text, shape);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes paragraph properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="workbook">Workbook.</param>
    /// <param name="shape">Shape.</param>
    private static void SerializeParagraphProperties(XmlWriter writer, IWorkbook workbook, LineShapeBase shape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        writer.WriteStartElement(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));

        // The shape's horizontal alignment is cast to XLSXCommentHAlign, and both its member name
        // and the name of the member held in defaultAlignment are passed to ajeb.
        XLSXCommentHAlign hAlignType = (XLSXCommentHAlign)shape.HAlignment;
        XLSXCommentHAlign defaultAlignment = XLSXCommentHAlign.l;

        AttributePairWriter.ajeb(writer, RecordTableEnumerator.b("", 4), hAlignType.ToString(), defaultAlignment.ToString());

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes a text run.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="font">Run font.</param>
    /// <param name="tag">Font properties tag.</param>
    /// <param name="workbook">Workbook.</param>
    /// <param name="text">Run text.</param>
    /// <param name="shape">Shape.</param>
    private static void SerializeRun(XmlWriter writer, IFont font, string tag, IWorkbook workbook, string text, LineShapeBase shape)
    {
        // An empty piece of text writes no element at all. This is how empty lines from the
        // newline split in SerializeParagraphs vanish.
        if (text.Length <= 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));

        SerializeFont(writer, font, tag, workbook);

        writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        // WriteString escapes characters that are special in XML, so the run text needs no
        // escaping beforehand.
        writer.WriteString(text);
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes font properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="font">Font.</param>
    /// <param name="tag">Element name.</param>
    /// <param name="workbook">Workbook.</param>
    public static void SerializeFont(XmlWriter writer, IFont font, string tag, IWorkbook workbook)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (font == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (tag == null || tag.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 17));

        // Attributes follow this order: language, custom-name flag, bold, italic, optional strike,
        // size, optional underline, optional baseline. Only after them come the color child and at
        // most one typeface child.
        writer.WriteStartElement(tag, RecordTableEnumerator.b("", 17));

        IInternalFont xlsFont = font as IInternalFont;

        // With no stored language, the current culture's name is written instead, for example
        // "en-US". So the output can depend on the machine's culture.
        if (xlsFont.Font.Language == null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), CultureInfo.CurrentCulture.Name);
        else
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), xlsFont.Font.Language);

        string bold = font.IsBold ? RecordTableEnumerator.b("", 17) : RecordTableEnumerator.b("", 17);
        string italic = font.IsItalic ? RecordTableEnumerator.b("", 17) : RecordTableEnumerator.b("", 17);
        string customName = xlsFont.Font.HasCustomFontName ? RecordTableEnumerator.b("", 17) : RecordTableEnumerator.b("", 17);

        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), customName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), bold);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), italic);

        if (font.IsStrikethrough)
        {
            if (font.StrikethroughType == RecordTableEnumerator.b("", 17))
                writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            else
                writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }

        // Size is in hundredths and is truncated, not rounded. 11 becomes 1100, and 10.555 becomes
        // 1055.
        int size = (int)(font.Size * 100d);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), size.ToString());

        FontUnderlineType lineType = font.Underline;

        // No attribute is written for None. Single maps to one value, and every other underline
        // type maps to the second value.
        if (lineType != FontUnderlineType.None)
        {
            string underline = font.Underline == FontUnderlineType.Single ? RecordTableEnumerator.b("", 17) : RecordTableEnumerator.b("", 17);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), underline);
        }

        // Subscript gives -25000 and superscript gives 30000. Superscript is checked second, so it
        // wins when both flags are set, and a zero baseline writes no attribute.
        int baseline = 0;
        if (font.IsSubscript)
            baseline = -25000;
        if (font.IsSuperscript)
            baseline = 30000;
        if (baseline != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), baseline.ToString());

        writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        ChartTextWriter.WriteColor(writer, font.Color);
        writer.WriteEndElement();

        // At most one typeface element is written, tried in this order: Latin, then East Asian
        // when a name exists, then any non-null FontName. Nothing is written when FontName is null
        // and HasLatin is false.
        if (xlsFont.Font.HasLatin)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            // Only when the stored language equals this constant and the stored FontName is
            // non-null is the stored name used, and the two names tested next are replaced by a
            // constant. In every other case, font.FontName is written.
            if (xlsFont.Font.Language != null && xlsFont.Font.Language == RecordTableEnumerator.b("", 17) && xlsFont.Font.FontName != null)
            {
                if (xlsFont.Font.FontName == RecordTableEnumerator.b("", 17) || xlsFont.Font.FontName == RecordTableEnumerator.b("", 17))
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                else
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 17), xlsFont.Font.FontName);
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 17), font.FontName);
            }
            writer.WriteEndElement();
        }
        else if (xlsFont.Font.HasEastAsianFont && font.FontName != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), font.FontName);
            writer.WriteEndElement();
        }
        else if (font.FontName != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), font.FontName);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }
}
