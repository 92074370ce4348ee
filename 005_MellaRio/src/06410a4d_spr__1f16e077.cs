/*
 * Serializes worksheet parts to spreadsheet XML: conditional formatting rules with their font,
 * number format, fill and border pieces, hyperlinks with their external relations, and page setup
 * groups. SerializeConditionalFormats builds two in-memory XML streams and hands each format
 * collection to WriteConditionalFormats. It then swaps the caller's worksheet stream for the first
 * stream and returns the second. Hyperlink writing adds an external relation to the sheet's
 * relations collection for non-workbook links whose normalized address is not null.
 */
using System;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Graphics;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class sprᶅ
{
  /// <summary>
  /// Returns null and leaves worksheetStream untouched when there are no formats. The formatId and
  /// nextId counters are passed by ref into every WriteConditionalFormats call, so ids keep rising
  /// across collections.
  /// </summary>
  public Stream SerializeConditionalFormats(ref Stream worksheetStream, XlsWorksheetConditionalFormats conditionalFormats, ref int formatId)
  {
    if (conditionalFormats == null)
      throw new ArgumentNullException(nameof(conditionalFormats));
    int num1 = conditionalFormats.Count;
    if (num1 == 0)
      return (Stream) null;
    // int.MinValue is the sentinel for "no starting id". Any other value, for example 5, sets
    // formatId to 5 and nextId to 6; otherwise nextId starts at 1 and formatId keeps the caller's
    // value.
    int id1 = this.workbook.DataHolder.ᜐ();
    MemoryStream memoryStream = new MemoryStream();
    // The first writer receives the copied worksheet content plus the wrapper elements; the
    // second, created next, receives the extension output that is returned.
    StreamWriter streamWriter = new StreamWriter((Stream) memoryStream);
    XmlWriter simpleWriter = UtilityMethods.ᜀ((TextWriter) streamWriter);
    MemoryStream extensionStream = new MemoryStream();
    StreamWriter extensionStreamWriter = new StreamWriter((Stream) extensionStream);
    XmlWriter xmlWriter = UtilityMethods.ᜀ((TextWriter) extensionStreamWriter);
    simpleWriter.WriteStartElement("conditionalFormatting", "conditionalFormatting");
    simpleWriter.WriteStartElement("conditionalFormatting");
    // Content from the incoming worksheet stream is written into the new stream before any format
    // entries.
    CopyUntilElement(simpleWriter, worksheetStream, "");
    xmlWriter.WriteStartElement("conditionalFormatting", "conditionalFormatting");
    int nextId = 1;
    if (id1 != int.MinValue)
    {
      formatId = id1;
      nextId = id1 + 1;
    }
    int index = 0;
    while (index < num1)
    {
      XlsConditionalFormats formats = conditionalFormats[index];
      this.WriteConditionalFormats(xmlWriter, simpleWriter, formats, ref formatId, ref nextId);
      ++index;
    }
    // Closing the wrappers and flushing is required so the StreamWriter buffers reach the
    // MemoryStreams. Both streams are left positioned at their end.
    xmlWriter.WriteEndElement();
    xmlWriter.Flush();
    simpleWriter.WriteEndElement();
    simpleWriter.WriteEndElement();
    simpleWriter.Flush();
    // Only the caller's reference is replaced; the original stream is not closed here.
    worksheetStream = (Stream) memoryStream;
    return (Stream) extensionStream;
  }

  /// <summary>
  /// Children are written in a fixed order: font, number format, fill, then border.
  /// conditionalFormat may be null, in which case only the number format is skipped; writer and
  /// format are required.
  /// </summary>
  private void WriteConditionalFormat(XmlWriter writer, sprἜ format, ConditionalFormat2 conditionalFormat)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (format == null)
      throw new ArgumentNullException(nameof(format));
    writer.WriteStartElement("cfRule");
    this.WriteFont(writer, format);
    // Every link in the chain is checked so that a missing number format simply omits that child.
    if (conditionalFormat != null && conditionalFormat.ᜀ() != null && conditionalFormat.ᜀ().ᜈ() != null)
      this.WriteNumberFormat(writer, conditionalFormat.ᜀ().ᜈ());
    this.WriteFill(writer, format);
    this.WriteBorders(writer, format);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes nothing unless border formatting is present. Sides go left, right, top, bottom, and
  /// sides with no line style are dropped, so the border element can end up empty.
  /// </summary>
  private void WriteBorders(XmlWriter writer, sprἜ format)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (format == null)
      throw new ArgumentNullException(nameof(format));
    if (!format.IsBorderFormatPresent)
      return;
    writer.WriteStartElement("border");
    this.WriteBorderSide(writer, BorderIndex2007.left, format.LeftBorderStyle, format.LeftBorderColorObject);
    this.WriteBorderSide(writer, BorderIndex2007.right, format.RightBorderStyle, format.RightBorderColorObject);
    this.WriteBorderSide(writer, BorderIndex2007.top, format.TopBorderStyle, format.TopBorderColorObject);
    this.WriteBorderSide(writer, BorderIndex2007.bottom, format.BottomBorderStyle, format.BottomBorderColorObject);
    writer.WriteEndElement();
  }

  private void WriteBorderSide(
    XmlWriter writer,
    BorderIndex2007 borderIndex,
    LineStyleType lineStyle,
    OColor color)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (lineStyle == LineStyleType.None)
      return;
    // The element name is the enum member name, and the style value is the line style name passed
    // through ToCamelCase.
    writer.WriteStartElement(borderIndex.ToString());
    string str = lineStyle.ToString();
    string style = ToCamelCase(str);
    writer.WriteAttributeString("style", style);
    this.WriteColor(writer, "color", color);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes nothing unless pattern formatting is present.
  /// </summary>
  private void WriteFill(XmlWriter writer, sprἜ format)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (format == null)
      throw new ArgumentNullException(nameof(format));
    if (!format.IsPatternFormatPresent)
      return;
    writer.WriteStartElement("fill");
    writer.WriteStartElement("patternFill");
    // Example: pattern None with indexed foreground 65 and indexed background 64 writes None's
    // pattern name explicitly. Pattern None with any other colors writes no patternType attribute
    // at all.
    bool isDefaultFill = format.FillPattern == ExcelPatternType.None
      && format.OColor.ColorType == ColorType.Indexed
      && format.OColor.Value == 65
      && format.BackColorObject.ColorType == ColorType.Indexed
      && format.BackColorObject.Value == 64;
    if (isDefaultFill)
      writer.WriteAttributeString("patternType", this.PatternTypeName(ExcelPatternType.None));
    else if (format.FillPattern != ExcelPatternType.None)
      writer.WriteAttributeString("patternType", this.PatternTypeName(format.FillPattern));
    OColor foreColor = format.OColor;
    OColor backColor = format.BackColorObject;
    // The foreground color is omitted only when it is indexed 65. The background color is written
    // in every case.
    if (foreColor.ColorType != ColorType.Indexed || foreColor.Value != 65)
      this.WriteColor(writer, "fgColor", foreColor);
    this.WriteColor(writer, "bgColor", backColor);
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Elements go b, i, u, strike, color. The flags produce empty elements.
  /// </summary>
  private void WriteFont(XmlWriter writer, sprἜ format)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (format == null)
      throw new ArgumentNullException(nameof(format));
    if (!format.IsFontFormatPresent)
      return;
    writer.WriteStartElement("font");
    if (format.IsBold)
      writer.WriteElementString("b", string.Empty);
    if (format.IsItalic)
      writer.WriteElementString("i", string.Empty);
    FontUnderlineType fontUnderlineType = format.Underline;
    if (fontUnderlineType != FontUnderlineType.None)
    {
      writer.WriteStartElement("u");
      // An underline value outside the enum's defined members, such as an integer cast in, falls
      // back to Single so the written name is valid.
      if (!Enum.IsDefined(typeof(FontUnderlineType), (object) fontUnderlineType))
        fontUnderlineType = FontUnderlineType.Single;
      string underlineName = fontUnderlineType.ToString();
      string b = ToCamelCase(underlineName);
      writer.WriteAttributeString("val", b);
      writer.WriteEndElement();
    }
    if (format.IsStrikeThrough)
      writer.WriteElementString("strike", string.Empty);
    // Font color is skipped when the known color is -1 or None.
    if (format.FontKnownColor != (ExcelColors) (-1) && format.FontKnownColor != ExcelColors.None)
      this.WriteColor(writer, "color", format.FontColorObject);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes nothing when the collection is null or empty; otherwise every link goes into one
  /// hyperlinks element.
  /// </summary>
  private void WriteHyperLinks(XmlWriter writer, XlsWorksheet sheet)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (sheet == null)
      throw new ArgumentNullException(nameof(sheet));
    XlsHyperLinksCollection linksOrNull = sheet.InnerHyperLinksOrNull;
    if (linksOrNull == null)
      return;
    RelationsCollection relations = sheet.DataHolder.ᜇ();
    int count = linksOrNull.Count;
    if (count == 0)
      return;
    writer.WriteStartElement("hyperlinks");
    for (int index = 0; index < count; ++index)
      this.WriteHyperLink(writer, (XlsHyperLink) (object) linksOrNull[index], relations);
    writer.WriteEndElement();
  }

  /// <summary>
  /// The ref attribute comes from the range's local address. Workbook links keep their target in
  /// location, while other types get an r:id pointing to an external relation.
  /// </summary>
  private void WriteHyperLink(
    XmlWriter writer,
    XlsHyperLink hyperLink,
    RelationsCollection relations)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (hyperLink == null)
      throw new ArgumentNullException(nameof(hyperLink));
    writer.WriteStartElement("hyperlink");
    WriteStringAttributeIfChanged(writer, "ref", ((object) hyperLink.Range as XlsRange).RangeAddressLocal, string.Empty);
    if (hyperLink.Type == HyperLinkType.Workbook)
    {
      if (hyperLink.Address != string.Empty)
        WriteStringAttributeIfChanged(writer, "location", hyperLink.Address, string.Empty);
    }
    else
    {
      string relationId = relations.GenerateRelationId();
      string address = hyperLink.Address;
      bool addFilePrefix = hyperLink.Type == HyperLinkType.Unc
        || hyperLink.Type == HyperLinkType.File && !address.StartsWith("file:///") && address.Contains("#");
      if (addFilePrefix)
        address = "file:///" + address;
      // A null result skips the relation, r:id and location, leaving only ref, tooltip and
      // display.
      address = this.NormalizeString(address);
      if (address != null)
      {
        sprᬁ relation = new sprᬁ(address, "external", true);
        relations.ᜀ(relation);
        // A null namespace lets the writer resolve the "r" prefix from the enclosing scope.
        writer.WriteAttributeString("r", "id", (string) null, relationId);
        WriteStringAttributeIfChanged(writer, "location", hyperLink.SubAddress, string.Empty);
      }
    }
    // The tooltip is compared against null where display is compared against string.Empty.
    WriteStringAttributeIfChanged(writer, "tooltip", hyperLink.ScreenTip, (string) null);
    WriteStringAttributeIfChanged(writer, "display", hyperLink.TextToDisplay, string.Empty);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Emits the four page groups in a fixed order: print options, margins, page setup,
  /// header/footer. The same names object goes to each writer.
  /// </summary>
  internal static void WritePageSetup2(XmlWriter writer, IPageSetupBase pageSetup, ElementNames names)
  {
    if (writer == null)
      throw new ArgumentNullException(nameof(writer));
    if (pageSetup == null)
      throw new ArgumentNullException(nameof(pageSetup));
    WritePrintOptions(writer, pageSetup, names);
    WritePageMargins(writer, pageSetup, names);
    WritePageSetup(writer, pageSetup, names);
    WriteHeaderFooter(writer, pageSetup, names);
  }
}
