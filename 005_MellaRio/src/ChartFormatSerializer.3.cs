internal partial class ChartFormatSerializer {
    /// <summary>
    /// Writes one element named elementName describing the font, with all attributes first and the
    /// child elements after them. The order matters: XmlWriter rejects attributes once child
    /// content has started, so any new attribute must go before the color block.
    /// </summary>
    public static void WriteFontProperties(System.Xml.XmlWriter writer, MellaRio.Core.IFont font, string elementName, MellaRio.Core.IWorkbook workbook, double scale) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        if (font == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        if (elementName == null || elementName.Length == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        writer.WriteStartElement(elementName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        // Both bold and italic values are picked here from the plain flags. They are written below
        // only when the flag is set or the dav record holds an explicit value, so an explicit "not
        // bold" still emits the attribute with the second string.
        string bold = font.IsBold ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        string italic = font.IsItalic ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        // The cast yields null for fonts that are not internal fonts, and the language attribute
        // is then skipped.
        MellaRio.Core.Interfaces.IInternalFont internalFont = font as MellaRio.Core.Interfaces.IInternalFont;
        if (internalFont != null) {
            string language = internalFont.Font.Language;
            if (language != null) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), language);
            }
        }
        if (font.IsBold || (internalFont.Font.dav != null && internalFont.Font.dav.Bold.HasValue)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), bold);
        }
        if (font.IsItalic || (internalFont.Font.dav != null && internalFont.Font.dav.Italic.HasValue)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), italic);
        }
        if (font.IsStrikethrough) {
            // A set strikethrough takes one of two attribute values: the first when
            // StrikethroughType equals one specific string, the second for any other type.
            if (font.StrikethroughType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            } else {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            }
        }
        // The point size is stored in hundredths and truncated toward zero. For example, 11.25
        // becomes 1125 and 10.5 becomes 1050.
        int size = (int)(font.Size * 100.0);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), size.ToString());
        // Single underline maps to one value and every other non-None type to the second. When the
        // underline is None, the internal font's own underline type string is written instead, but
        // only if it has an underline fill and a non-null type.
        if (font.Underline != MellaRio.FontUnderlineType.None) {
            string underline = font.Underline == MellaRio.FontUnderlineType.Single ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), underline);
        } else if (internalFont.Font.HasUnderLineFill && internalFont.Font.UnderLineType != null) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), internalFont.Font.UnderLineType);
        }
        // The baseline offset is -25000 for subscript and 30000 for superscript. If both flags are
        // set, superscript wins because it is checked second, and an offset of zero writes no
        // attribute.
        int baseline = 0;
        if (font.IsSubscript) {
            baseline = -25000;
        }
        if (font.IsSuperscript) {
            baseline = 30000;
        }
        if (baseline != 0) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), baseline.ToString());
        }
        // An explicit color is written only for non-automatic fonts; WriteColor fills the wrapper
        // element opened here.
        if (!font.IsAutoColor) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            WriteColor(writer, font.Color);
            writer.WriteEndElement();
        }
        // The underline fill color sits two elements deep, and the two end calls close them
        // innermost first.
        if (internalFont.Font.HasUnderLineFill) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            WriteColor(writer, internalFont.Font.UnderLineColor);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // If the name equals one specific string, a single name element is written. Otherwise
        // three elements each carrying the name are written, unless the name equals the second
        // compared string and the size is exactly 10, in which case no name element appears.
        if (font.FontName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), font.FontName);
            writer.WriteEndElement();
        } else if (font.FontName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) || font.Size != 10.0) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), font.FontName);
            writer.WriteEndElement();
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), font.FontName);
            writer.WriteEndElement();
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), font.FontName);
            writer.WriteEndElement();
        }
        // Closes the element opened with elementName, after all of its children.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the text area's text as the first of two child elements inside a wrapper; the second
    /// child is always empty. The text is read before the writer check, so textArea itself must not
    /// be null.
    /// </summary>
    private static void WriteTextArea(System.Xml.XmlWriter writer, MellaRio.Core.IChartTextArea textArea) {
        string text = textArea.Text;
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        // Text starting with '=' is passed through UtilityMethods.ᜀ before it is written. The
        // IsNullOrEmpty test comes first so that reading text[0] never runs on null or empty text.
        if (!string.IsNullOrEmpty(text) && text[0] == '=') {
            text = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ(text);
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), text);
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Copies a stored layout XML fragment straight into the output instead of building it from
    /// properties. It writes nothing when no stream is held.
    /// </summary>
    internal static void WriteChartLayout(System.Xml.XmlWriter writer, MellaRio.Core.IChartTextArea textArea) {
        ChartTextLayout layout = textArea as ChartTextLayout;
        System.IO.Stream layoutStream = layout.LayoutStream;
        if (layoutStream == null) {
            return;
        }
        // Rewinding lets the same stored stream be copied on every save, since an earlier read
        // leaves its position at the end.
        layoutStream.Position = 0L;
        MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, layoutStream);
    }
}
