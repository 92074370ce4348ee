internal partial class ChartSerializerCommon {
  /// <summary>
  /// Writes one font as an XML element named by tagName. It checks the arguments and opens the
  /// element, then adds attributes for language, bold, italic, strikethrough, size, underline and
  /// baseline. After that it writes child elements for color, underline fill and font name, and
  /// closes the element. All attributes come before any child element, since XmlWriter only accepts
  /// attributes directly after a start tag.
  /// </summary>
  public static void WriteFontElement(System.Xml.XmlWriter writer, MellaRio.Core.IFont font, string tagName, MellaRio.Core.IWorkbook workbook, double factor) {
    string boldValue;
    string italicValue;
    MellaRio.Core.Interfaces.IInternalFont internalFont;
    string language;
    int baseline;
    string underlineValue;
    
    // A null writer or font, or a null or empty tagName, each throws before anything is written,
    // so a rejected call leaves the writer unchanged.
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
    }
    
    if (font == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
    }
    
    if (tagName == null) {
      throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
    }
    
    if (tagName.Length == 0) {
      throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
    }
    
    writer.WriteStartElement(tagName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
    
    // The bold and italic values are chosen up front from the two flags, but each is written only
    // under the conditions checked further down.
    if (font.IsBold) {
      boldValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12);
    } else {
      boldValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12);
    }
    
    if (font.IsItalic) {
      italicValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12);
    } else {
      italicValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12);
    }
    
    // Language is written only when the font also implements IInternalFont and its inner font has
    // a non-null Language; a plain IFont skips this step.
    internalFont = font as MellaRio.Core.Interfaces.IInternalFont;
    if (internalFont != null) {
      language = internalFont.Font.Language;
      if (language != null) {
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), language);
      }
    }
    
    // The bold attribute is written when bold is on, or when the inner font's dbe object holds an
    // explicit Bold value. In that second case the non-bold value chosen above is written, so an
    // explicit "not bold" is kept too. Italic below follows the same rule.
    if (font.IsBold || (internalFont.Font.dbe != null && internalFont.Font.dbe.Bold.HasValue)) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), boldValue);
    }
    
    if (font.IsItalic || (internalFont.Font.dbe != null && internalFont.Font.dbe.Italic.HasValue)) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), italicValue);
    }
    
    // When strikethrough is on, one of two values is written, picked by whether StrikethroughType
    // equals a fixed string.
    if (font.IsStrikethrough) {
      if (font.StrikethroughType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12)) {
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      } else {
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      }
    }
    
    // Size is written in hundredths, truncated toward zero by the int cast: 10.5 gives 1050, and
    // 11.256 gives 1125.
    int renamed1 = (int)(font.Size * 100.0);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), renamed1.ToString());
    
    // A set Underline type wins. Single maps to one value, and every other non-None type maps to a
    // second value. Only when Underline is None is the inner font's UnderLineType string written,
    // and then only when underline fill is on and the string is non-null.
    if (font.Underline != MellaRio.FontUnderlineType.None) {
      if (font.Underline == MellaRio.FontUnderlineType.Single) {
        underlineValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12);
      } else {
        underlineValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12);
      }
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), underlineValue);
    } else if (internalFont.Font.HasUnderLineFill && internalFont.Font.UnderLineType != null) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), internalFont.Font.UnderLineType);
    }
    
    // Superscript is checked after subscript, so if both flags are set the result is 30000, not
    // -25000. A baseline of zero means neither flag is set, and no attribute is written.
    baseline = 0;
    
    if (font.IsSubscript) baseline = -25000;
    
    if (font.IsSuperscript) baseline = 30000;
    
    if (baseline != 0) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), baseline.ToString());
    }
    
    // The color child is written only for non-automatic colors. WriteColor writes its content
    // inside the wrapper element opened here.
    if (!font.IsAutoColor) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      WriteColor(writer, font.Color);
      writer.WriteEndElement();
    }
    
    // The underline fill color sits two elements deep, and both elements are closed in reverse
    // order.
    if (internalFont.Font.HasUnderLineFill) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      WriteColor(writer, internalFont.Font.UnderLineColor);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    
    // When FontName equals the first compared string, a single name element is written. Otherwise
    // three name elements are written, but only if the name differs from a second string or Size
    // is not exactly 10. A name equal to that second string at size 10 writes no name element at
    // all.
    if (font.FontName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12)) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), font.FontName);
      writer.WriteEndElement();
    } else if (font.FontName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12) || font.Size != 10d) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), font.FontName);
      writer.WriteEndElement();
      
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), font.FontName);
      writer.WriteEndElement();
      
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12), font.FontName);
      writer.WriteEndElement();
    }
    
    // Closes the element opened for tagName.
    writer.WriteEndElement();
  }
  
  /// <summary>
  /// Writes textArea.Text inside a wrapper element with two child string elements, the second one
  /// always empty.
  /// </summary>
  private static void WriteTextAreaContent(System.Xml.XmlWriter writer, MellaRio.Core.IChartTextArea textArea) {
    string value;
    
    value = textArea.Text;
    
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18));
    }
    
    // Only text whose first character is '=' is passed through UtilityMethods.ᜀ before writing;
    // other text is written as it is.
    if (value[0] == '=') value = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ(value);
    
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18));
    
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), value);
    
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), string.Empty);
    
    writer.WriteEndElement();
  }
  
  /// <summary>
  /// Copies a stored layout stream into the writer when the text area, viewed as IChartTextArea2,
  /// has one; otherwise nothing is written.
  /// </summary>
  internal static void WriteLayoutStream(System.Xml.XmlWriter writer, MellaRio.Core.IChartTextArea textArea) {
    System.IO.Stream LayoutStream;
    
    LayoutStream = (textArea as IChartTextArea2).LayoutStream;
    if (LayoutStream != null) {
      // Rewinds to the start so the whole stream is copied, even if it was read earlier.
      LayoutStream.Position = 0L;
      MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, LayoutStream);
    }
  }
}
