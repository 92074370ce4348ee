/*
 * Parses the text body of a chart text area from an XML reader that starts on the body's start
 * element, building the area's text, rotation and run formatting. ReadTextContent walks the child
 * elements: it takes the rotation angle from one, skips another, and passes each paragraph to
 * ReadChartSize, putting a newline between paragraphs. ReadChartSize gets a paragraph's properties
 * from ReadRunSettings and passes them, with the run list, to ReadRichTextRuns. Children it does
 * not recognise are kept as raw XML in NoParseItem. ReadTextSettings turns run attributes and
 * child elements into a TextSettings object, and ResolveFontName maps three reserved font names to
 * fonts in the current workbook's MajorFonts. The reading methods end with Read or Skip so that
 * the caller's loop continues at the next sibling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlReaders;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlReaders;

internal partial class ChartBorderReader
{
  /// <summary>
  /// The reader must be on the text element itself. The first Read steps into its children and the
  /// closing Read consumes its end tag, so the loop sees only child nodes. Non-element nodes such
  /// as whitespace are skipped.
  /// </summary>
  private static void ReadTextContent(System.Xml.XmlReader reader, ChartTextArea2 textArea, WorksheetReader2 sheetReader, System.Nullable<float> fontSize)
  {
    bool isFirstParagraph = default(bool);
    string name = default(string);
    if (reader == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(2));
    }
    if (textArea == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(0));
    }
    if (reader.LocalName != spr1003.euu(1))
    {
      throw new System.Xml.XmlException(spr1003.euu(3));
    }
    reader.Read();
    isFirstParagraph = true;
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      name = reader.LocalName;
      if (name == spr1003.euu(4))
      {
        ReadTextRotation(reader, (MellaRio.Core.IChartTextArea)textArea);
      }
      else if (name == spr1003.euu(5))
      {
        SkipTextArea(reader, (MellaRio.Core.IChartTextArea)textArea);
      }
      else if (name == spr1003.euu(6))
      {
        // The newline goes before every paragraph except the first, so the separators fall only
        // between paragraphs: three paragraphs add two newlines.
        if (isFirstParagraph)
        {
          isFirstParagraph = false;
        }
        else
        {
          textArea.Text = textArea.Text + '\n';
        }
        ReadChartSize(reader, textArea, sheetReader, fontSize);
      }
      else
      {
        reader.Skip();
      }
    }
    reader.Read();
  }
  private static void ReadTextRotation(System.Xml.XmlReader reader, MellaRio.Core.IChartTextArea textArea)
  {
    int rotation = default(int);
    if (reader == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(2));
    }
    if (textArea == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(0));
    }
    if (reader.LocalName != spr1003.euu(3))
    {
      throw new System.Xml.XmlException(spr1003.euu(4));
    }
    // The attribute is in sixty-thousandths of a degree. Only values from -5400000 to 5400000
    // (plus or minus 90 degrees) are applied; any other value leaves the previous angle. Integer
    // division truncates toward zero, so 2730000 becomes 45 and -2730000 becomes -45.
    if (reader.MoveToAttribute(spr1003.euu(5)))
    {
      rotation = System.Xml.XmlConvert.ToInt32(reader.Value);
      if (rotation >= -5400000 && rotation <= 5400000)
      {
        textArea.TextRotationAngle = rotation / 60000;
      }
      // Returns from the attribute to the element node so that Skip consumes the whole element.
      reader.MoveToElement();
    }
    reader.Skip();
  }
  /// <summary>
  /// Consumes the element without reading anything from it. The arguments are only checked for null
  /// and for the element name.
  /// </summary>
  private static void SkipTextArea(System.Xml.XmlReader reader, MellaRio.Core.IChartTextArea textArea)
  {
    if (reader == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(2));
    }
    if (textArea == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(0));
    }
    if (reader.LocalName != spr1003.euu(3))
    {
      throw new System.Xml.XmlException(spr1003.euu(4));
    }
    reader.Skip();
  }
  private static void ReadChartSize(System.Xml.XmlReader reader, ChartTextArea2 textArea, WorksheetReader2 sheetReader, System.Nullable<float> fontSize)
  {
    MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = default(MellaRio.Core.Spreadsheet.XmlReaders.TextSettings);
    System.Collections.Generic.List<ChartRunContainer.ChartRun> runs = default(System.Collections.Generic.List<ChartRunContainer.ChartRun>);
    string name = default(string);
    if (reader == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(2));
    }
    if (textArea == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(0));
    }
    if (reader.LocalName != spr1003.euu(1))
    {
      throw new System.Xml.XmlException(spr1003.euu(5));
    }
    reader.Read();
    settings = null;
    runs = null;
    // When the area is an XlsChartTextArea with existing runs, runs starts as a new list filled
    // from ChartAlRuns.aswf(). Otherwise it stays null, and ReadRichTextRuns receives null.
    if (textArea is MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea && (textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns != null)
    {
      runs = new System.Collections.Generic.List<ChartRunContainer.ChartRun>((textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.aswf());
    }
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      name = reader.LocalName;
      // settings holds whatever the properties child has produced so far, so a runs element that
      // comes before it gets null settings. Each runs element returns the list that is passed to
      // the next one.
      if (name == spr1003.euu(3))
      {
        settings = ReadRunSettings(reader, sheetReader, fontSize);
      }
      else if (name == spr1003.euu(4))
      {
        runs = ReadRichTextRuns(reader, textArea, sheetReader, settings, runs);
      }
      else if (textArea.NoParseItem.ContainsKey(reader.LocalName))
      {
        reader.Skip();
      }
      else
      {
        textArea.NoParseItem.Add(reader.LocalName, reader.ReadOuterXml());
      }
    }
    reader.Read();
  }
  private static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadRunSettings(System.Xml.XmlReader reader, WorksheetReader2 sheetReader, System.Nullable<float> fontSize)
  {
    MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = default(MellaRio.Core.Spreadsheet.XmlReaders.TextSettings);
    MellaRio.HorizontalAlignType align = default(MellaRio.HorizontalAlignType);
    string name = default(string);
    if (reader == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(2));
    }
    settings = null;
    // Alignment defaults to Center. Only three attribute values are mapped, and any other value
    // keeps Center.
    align = MellaRio.HorizontalAlignType.Center;
    if (reader.MoveToAttribute(spr1003.euu(4)))
    {
      if (reader.Value == spr1003.euu(6))
      {
        align = MellaRio.HorizontalAlignType.Left;
      }
      if (reader.Value == spr1003.euu(8))
      {
        align = MellaRio.HorizontalAlignType.Right;
      }
      if (reader.Value == spr1003.euu(7))
      {
        align = MellaRio.HorizontalAlignType.Center;
      }
      reader.MoveToElement();
    }
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
          reader.Skip();
          continue;
        }
        name = reader.LocalName;
        // If this child appears more than once, the last one read wins.
        if (name == spr1003.euu(5))
        {
          settings = ReadTextSettings(reader, sheetReader, fontSize);
        }
        else
        {
          reader.Skip();
        }
      }
    }
    // The alignment is applied only when a child produced TextSettings. A properties element
    // without that child returns null, and its alignment is not returned.
    if (settings != null)
    {
      settings.horizontalAlign = align;
    }
    // For an empty element this Read moves past the element itself; for a non-empty one it moves
    // past its end tag.
    reader.Read();
    return settings;
  }
  internal static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadDefaultTextSettings(System.Xml.XmlReader reader, WorksheetReader2 sheetReader)
  {
    // This is ReadTextSettings with no inherited font size, so FontSize stays null unless the
    // element carries its size attribute.
    return ReadTextSettings(reader, sheetReader, null);
  }
  internal static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadTextSettings(System.Xml.XmlReader reader, WorksheetReader2 sheetReader, System.Nullable<float> fontSize)
  {
    MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = default(MellaRio.Core.Spreadsheet.XmlReaders.TextSettings);
    if (reader == null)
    {
      throw new System.ArgumentNullException(spr1003.euu(2));
    }
    string fontName = default(string);
    MellaRio.OColor underlineColor = default(MellaRio.OColor);
    string name = default(string);
    settings = new MellaRio.Core.Spreadsheet.XmlReaders.TextSettings();
    // The caller's fontSize is the fallback. The size attribute is in hundredths and replaces it,
    // so 1800 becomes 18.
    settings.FontSize = fontSize;
    if (reader.MoveToAttribute(spr1003.euu(6)))
    {
      // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws FormatException for
      // anything else. Absent attributes leave their fields at their defaults.
      settings.Bold = System.Xml.XmlConvert.ToBoolean(reader.Value);
    }
    if (reader.MoveToAttribute(spr1003.euu(9)))
    {
      settings.Italic = System.Xml.XmlConvert.ToBoolean(reader.Value);
    }
    if (reader.MoveToAttribute(spr1003.euu(5)))
    {
      settings.FontSize = System.Xml.XmlConvert.ToSingle(reader.Value) / 100;
    }
    if (reader.MoveToAttribute(spr1003.euu(12)))
    {
      // Any value other than one reserved token counts as struck through, and only then is the raw
      // value kept as StrikeType.
      settings.Striked = reader.Value != spr1003.euu(10);
      if (settings.Striked.Value)
      {
        settings.StrikeType = reader.Value;
      }
    }
    if (reader.MoveToAttribute(spr1003.euu(16)))
    {
      settings.Language = reader.Value;
    }
    // Underline is set only when the attribute is present and differs from one reserved token.
    // Otherwise Underline and UnderlineType keep their defaults.
    if (reader.MoveToAttribute(spr1003.euu(13)) && reader.Value != null && reader.Value != spr1003.euu(11))
    {
      settings.Underline = true;
      settings.UnderlineType = reader.Value;
    }
    // Moves back off the last attribute so that IsEmptyElement and the child loop refer to the
    // element; IsEmptyElement is false while the reader is on an attribute.
    reader.MoveToElement();
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
          reader.Skip();
          continue;
        }
        name = reader.LocalName;
        if (name == spr1003.euu(7))
        {
          // HasLatin is set even when the element has no font name attribute. When it does have
          // one, the raw name goes to ActualFontName and the resolved name goes to FontName.
          settings.HasLatin = true;
          if (reader.MoveToAttribute(spr1003.euu(8)))
          {
            settings.ActualFontName = reader.Value;
            fontName = ResolveFontName(reader.Value.ToString());
            settings.FontName = fontName;
          }
          reader.MoveToElement();
          reader.Skip();
        }
        else if (name == spr1003.euu(3))
        {
          ReadFontColor(reader, settings, sheetReader);
        }
        else if (name == spr1003.euu(4))
        {
          // The underline color starts as Empty and is filled in by ReadColorElement. It is
          // converted with akb against the workbook and stored only when the active worksheet has
          // a workbook.
          underlineColor = (MellaRio.OColor)System.Drawing.Color.Empty;
          ReadColorElement(reader, sheetReader, underlineColor);
          if (sheetReader.ActiveWorksheet().Workbook != null)
          {
            settings.UnderlineColor = new System.Nullable<System.Drawing.Color>(underlineColor.akb(sheetReader.ActiveWorksheet().Workbook));
          }
        }
        else
        {
          reader.Skip();
        }
      }
    }
    reader.Read();
    return settings;
  }
  internal static string ResolveFontName(string fontName)
  {
    string[] parts = default(string[]);
    MellaRio.Core.Spreadsheet.XlsFont font = null;
    // Names other than the three reserved ones are returned unchanged. A reserved name is split on
    // '-', and its second part picks one of three MajorFonts keys in currentWorkbook, whose
    // FontName is returned. currentWorkbook must therefore refer to the workbook being read before
    // any font is resolved.
    if (fontName == spr1003.euu(17) || fontName == spr1003.euu(18) || fontName == spr1003.euu(24))
    {
      parts = fontName.Split('-');
      if (parts[0] == spr1003.euu(19))
      {
        if (parts[1] == spr1003.euu(21))
        {
          currentWorkbook.MajorFonts.TryGetValue(spr1003.euu(20), out font);
        }
        else if (parts[1] == spr1003.euu(22))
        {
          currentWorkbook.MajorFonts.TryGetValue(spr1003.euu(23), out font);
        }
        else if (parts[1] == spr1003.euu(25))
        {
          currentWorkbook.MajorFonts.TryGetValue(spr1003.euu(26), out font);
        }
      }
      return font.FontName;
    }
    return fontName;
  }
}
