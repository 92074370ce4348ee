/*
 * Writes chart XML fragments through an XmlWriter: a font's run properties, the text of a chart
 * text area, a saved layout fragment and a set of optional text fields. Each method opens its
 * elements, writes content and closes what it opened, so calls can be nested inside a caller's
 * open element. Element and attribute names come from RecordTableEnumerator.b calls. Colors and
 * single-attribute children are delegated to WriteColorValue and WriteAttributeElement.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Opens an element named tagName, writes all attributes and then all child elements, and
    /// closes it at the end. XmlWriter rejects attributes written after child content, so that
    /// order must be kept.
    /// </summary>
    public static void WriteFontProperties(XmlWriter writer, MellaRio.Core.IFont font, String tagName, IWorkbook workbook, double scale)
    {
        // The writer and font are checked before anything is written. A null or empty tagName
        // throws ArgumentException, also before any output.
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (font == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (tagName != null && tagName.Length != 0) writer.WriteStartElement(tagName, RecordTableEnumerator.b("", 14));
        else throw new ArgumentException(RecordTableEnumerator.b("", 14));

        // The bold attribute is always written, with one of two values.
        String boldValue, italicValue;
        if (font.IsBold)
            boldValue = RecordTableEnumerator.b("", 14);
        else
            boldValue = RecordTableEnumerator.b("", 14);

        if (font.IsItalic)
            italicValue = RecordTableEnumerator.b("", 14);
        else
            italicValue = RecordTableEnumerator.b("", 14);

        // The language attribute is written only when the font casts to IInternalFont and its
        // language is not null.
        MellaRio.Core.Interfaces.IInternalFont internalFont = font as MellaRio.Core.Interfaces.IInternalFont;
        String language;
        if (internalFont != null)
        {
            language = internalFont.Font.Language;
            if (language != null)
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), language);
        }

        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), boldValue);

        // Italic is written when the font is italic, or when an explicit italic value is stored.
        // This keeps an explicit non-italic setting in the output.
        if (font.IsItalic || (internalFont.Font.baq != null && internalFont.Font.baq.Italic.HasValue))
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), italicValue);

        if (font.IsStrikethrough)
        {
            // A strikethrough type equal to the compared string gets one value; any other type
            // gets a second value.
            if (font.StrikethroughType == RecordTableEnumerator.b("", 14))
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            else
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        }

        // The size is scaled by 100 and truncated to an int, so 10.5 becomes 1050.
        int size = (int)(font.Size * 100);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), size.ToString());

        // A Single underline and any other non-None underline get different values. When there is
        // no underline but an underline fill and a stored type exist, that type is written
        // instead.
        if (font.Underline != MellaRio.FontUnderlineType.None)
        {
            if (font.Underline == MellaRio.FontUnderlineType.Single)
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            else
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        }
        else if (internalFont.Font.HasUnderLineFill && internalFont.Font.UnderLineType != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), internalFont.Font.UnderLineType);
        }

        // Superscript is checked after subscript, so if both are set the value is 30000. Zero
        // means neither is set, and then no attribute is written.
        int baseline = 0;
        if (font.IsSubscript)
            baseline = -25000;
        if (font.IsSuperscript)
            baseline = 30000;

        if (baseline != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), baseline.ToString());

        // A color child is written only for fonts whose color is not automatic.
        if (!font.IsAutoColor)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            WriteColorValue(writer, font.Color);
            writer.WriteEndElement();
        }

        // The underline fill color is wrapped in two nested elements, and both are closed in
        // order.
        if (internalFont.Font.HasUnderLineFill)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            WriteColorValue(writer, internalFont.Font.UnderLineColor);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // A name equal to the compared string gets one child element. Otherwise, or when the size
        // is not 10, three child elements each carry the font name.
        if (font.FontName == RecordTableEnumerator.b("", 14))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), font.FontName);
            writer.WriteEndElement();
        }
        else if (font.FontName != RecordTableEnumerator.b("", 14) || font.Size != 10)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), font.FontName);
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), font.FontName);
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), font.FontName);
            writer.WriteEndElement();
        }

        // Closes the tagName element opened at the start.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the text area's text inside a wrapper element, followed by a second, empty child.
    /// </summary>
    private static void WriteTextAreaText(XmlWriter writer, IChartTextArea chartTextArea)
    {
        String text = chartTextArea.Text;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        // The IsNullOrEmpty check stops the index from failing on empty text. Text that starts
        // with '=' is passed through UtilityMethods.bur before it is written.
        if (!string.IsNullOrEmpty(text) && text[0] == '=')
            text = MellaRio.Core.Spreadsheet.UtilityMethods.bur(text);
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteElementString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), text);
        writer.WriteElementString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Copies a stored XML layout into the output. Nothing is written when the text area has no
    /// layout stream.
    /// </summary>
    internal static void WriteLayoutStream(System.Xml.XmlWriter writer, MellaRio.Core.IChartTextArea chartTextArea)
    {
        ChartTextArea2 textArea = chartTextArea as ChartTextArea2;
        Stream layoutStream = textArea.LayoutStream;
        if (layoutStream != null)
        {
            // The stream is rewound so that an earlier read cannot leave it at its end and produce
            // no output.
            layoutStream.Position = 0;
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, layoutStream);
        }
    }

    /// <summary>
    /// Writes two nested elements. Each non-empty text field becomes one child through
    /// WriteAttributeElement, in the fixed order below; null or empty fields are skipped.
    /// </summary>
    internal static void WriteTextPropertySet(XmlWriter writer, TextFields textFields)
    {
        if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (!string.IsNullOrEmpty(textFields.awps))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.awps);
        }

        if (!string.IsNullOrEmpty(textFields.TextPart8))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.TextPart8);
        }

        if (!String.IsNullOrEmpty(textFields.TextPart9))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.TextPart9);
        }

        if (!string.IsNullOrEmpty(textFields.awpt))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.awpt);
        }

        if (!string.IsNullOrEmpty(textFields.TextPart7))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.TextPart7);
        }

        if (!string.IsNullOrEmpty(textFields.TextPart1))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.TextPart1);
        }

        if (!String.IsNullOrEmpty(textFields.TextPart2))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.TextPart2);
        }

        if (!string.IsNullOrEmpty(textFields.TextPart3))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.TextPart3);
        }

        if (!String.IsNullOrEmpty(textFields.TextPart4))
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textFields.TextPart4);
        }

        // Closes the inner element, then the outer one.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
