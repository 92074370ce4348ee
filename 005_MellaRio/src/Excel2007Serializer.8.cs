/*
 * Writes a worksheet's conditional formatting, the font, fill and border parts of a conditional
 * rule, its hyperlinks and its page-setup sections as XML. SerializeConditionalFormats builds two
 * in-memory XML documents: one that wraps what CopyElementFromStream writes from the incoming
 * stream inside worksheet and conditionalFormatting elements, and a separate diff document. It
 * passes both writers and the dxf counters, by ref, to WriteConditionalFormats for each format
 * group. WriteFormatRule builds a cfRule from WriteFont, an optional number format, WriteFill and
 * WriteBorder, and each of those three writes nothing when the wrapper reports its part absent.
 * WriteHyperLinks registers an external relation for each non-workbook link, and WriteSheet writes
 * print options, margins, page setup and header/footer in that fixed order.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class Excel2007Serializer
{
    /// <summary>
    /// Returns null and leaves the caller's stream reference untouched when there are no formats;
    /// otherwise it replaces that reference with a new MemoryStream holding the worksheet fragment
    /// and returns the diff stream.
    /// </summary>
    public Stream SerializeConditionalFormats(ref Stream stream, XlsWorksheetConditionalFormats formats,
                                ref int dxfIndex)
    {
        if (formats == null)
            throw new ArgumentNullException("formats");
        int conditionalCount = formats.Count;
        if (conditionalCount == 0)
            return null;
        // int.MinValue means the workbook has no last dxf index; it is checked below.
        int index = workbook.DataHolder.GetLastDxfIndex();

        MemoryStream ms1 = new MemoryStream();
        StreamWriter sw1 = new StreamWriter(ms1);
        XmlWriter writer1 = UtilityMethods.CreateWriter(sw1);

        Stream diffStream = new MemoryStream();
        StreamWriter diffsw = new StreamWriter(diffStream);
        XmlWriter diffWriter = UtilityMethods.CreateWriter(diffsw);

        writer1.WriteStartElement("worksheet", RecordTableEnumerator.b("摟囨閪䉬粮ྰࠂ∄", 2));
        writer1.WriteStartElement("conditionalFormatting");
        // Called while conditionalFormatting is open, so whatever it copies from the incoming
        // stream lands inside that element, ahead of the rules written in the loop.
        CopyElementFromStream(writer1, stream, "");
        diffWriter.WriteStartElement("diff", "http://schemas.openxmlformats.org/markup-compatibility/2006");

        int diffIndex = 1;

        // With a last index of 5, dxfIndex becomes 5 and diffIndex 6; with no last index, dxfIndex
        // keeps the caller's value and diffIndex stays at 1.
        if (index != int.MinValue)
        {
            dxfIndex = index;
            diffIndex = index + 1;
        }

        for (int i = 0; i < conditionalCount; ++i)
        {
            XlsConditionalFormats conditionalFormats = formats[i];
            WriteConditionalFormats(diffWriter, writer1, conditionalFormats, ref dxfIndex, ref diffIndex);
        }

        // The two closing calls on writer1 end conditionalFormatting and then worksheet. The
        // flushes push buffered writer output into the MemoryStreams, which would otherwise be
        // incomplete.
        diffWriter.WriteEndElement();
        diffWriter.Flush();
        writer1.WriteEndElement();
        writer1.WriteEndElement();
        writer1.Flush();

        // The stream originally passed in is neither closed nor disposed here.
        stream = ms1;

        return diffStream;
    }

    /// <summary>
    /// Children are written in this order: font, number format, fill, border. A null entry, or an
    /// entry with no format or number format, only drops the number format.
    /// </summary>
    private void WriteFormatRule(XmlWriter writer, ConditionalFormattingWrapper format,
                                     ConditionalFormatEntry entry)
    {
        if (writer == null)
            throw new ArgumentNullException("writer", "");

        if (format == null)
            throw new ArgumentNullException("format", "");

        const string tag = "cfRule";

        writer.WriteStartElement(tag);

        WriteFont(writer, format);

        if (entry != null && entry.GetFormat() != null && entry.GetFormat().GetNumberFormat() != null)
            WriteNumberFormat(writer, entry.GetFormat().GetNumberFormat());

        WriteFill(writer, format);
        WriteBorder(writer, format);

        writer.WriteEndElement();
    }

    /// <summary>
    /// A side whose style is None writes nothing. Otherwise the element name is the BorderIndex2007
    /// member name, and the style attribute is the LineStyleType member name passed through
    /// ToCamelCase.
    /// </summary>
    private void WriteBorderSide(XmlWriter writer, MellaRio.BorderIndex2007 borderIndex,
                                                MellaRio.LineStyleType lineStyle, MellaRio.OColor color)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (lineStyle != MellaRio.LineStyleType.None)
        {
            writer.WriteStartElement(borderIndex.ToString());

            string value = lineStyle.ToString();
            value = ToCamelCase(value);

            writer.WriteAttributeString("style", value);
            WriteColor(writer, "color", color);
            writer.WriteEndElement();
        }
    }

    private void WriteBorder(XmlWriter writer, ConditionalFormattingWrapper format)
    {
        if (writer == null)
            throw new ArgumentNullException("writer", "");

        if (format == null)
            throw new ArgumentNullException("borderStyle", "");

        const string tag = "border";

        // Without the border flag no border element is written at all, even if some side styles
        // are set.
        if (format.IsBorderFormatPresent)
        {
            writer.WriteStartElement(tag);

            WriteBorderSide(writer, MellaRio.BorderIndex2007.left, format.LeftBorderStyle, format.LeftBorderColorObject);
            WriteBorderSide(writer, MellaRio.BorderIndex2007.right, format.RightBorderStyle, format.RightBorderColorObject);
            WriteBorderSide(writer, MellaRio.BorderIndex2007.top, format.TopBorderStyle, format.TopBorderColorObject);
            WriteBorderSide(writer, MellaRio.BorderIndex2007.bottom, format.BottomBorderStyle, format.BottomBorderColorObject);

            writer.WriteEndElement();
        }
    }

    private void WriteFill(XmlWriter writer, ConditionalFormattingWrapper format)
    {
        if (writer == null)
            throw new ArgumentNullException("writer", "");

        if (format == null)
            throw new ArgumentNullException("patternFormat", "");

        const string tag = "fill";

        OColor oColor;
        OColor backColor;

        // Two nested elements with the same tag are opened here and closed by the two closing
        // calls at the end.
        if (format.IsPatternFormatPresent)
        {
            writer.WriteStartElement(tag);

            writer.WriteStartElement(tag);

            // When the pattern is None, a val attribute is written only for this exact pair of
            // indexed colours, 65 and 64. Any other colours with pattern None get no val
            // attribute.
            if (format.FillPattern == MellaRio.ExcelPatternType.None
                && format.OColor.ColorType == MellaRio.ColorType.Indexed && format.OColor.Value == 65
                && format.BackColorObject.ColorType == MellaRio.ColorType.Indexed && format.BackColorObject.Value == 64)
            {
                writer.WriteAttributeString("val", GetPatternTypeName(MellaRio.ExcelPatternType.None));
            }
            else if (format.FillPattern != MellaRio.ExcelPatternType.None)
            {
                writer.WriteAttributeString("val", GetPatternTypeName(format.FillPattern));
            }

            oColor = format.OColor;
            backColor = format.BackColorObject;
        }
        else
            return;

        // The foreground colour is skipped only when it is indexed 65. The background colour is
        // always written.
        if (oColor.ColorType != MellaRio.ColorType.Indexed || oColor.Value != 65)
            WriteColor(writer, tag, oColor);

        WriteColor(writer, tag, backColor);

        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    private void WriteFont(XmlWriter writer, ConditionalFormattingWrapper format)
    {
        if (writer == null)
            throw new ArgumentNullException("writer", "");

        if (format == null)
            throw new ArgumentNullException("fontStyle", "");

        const string tag = "font";

        MellaRio.FontUnderlineType underlined;

        // Bold, italic and strike are written as empty marker elements, and only when their flags
        // are set.
        if (format.IsFontFormatPresent)
        {
            writer.WriteStartElement(tag);

            if (format.IsBold)
            {
                writer.WriteElementString("b", string.Empty);
            }

            if (format.IsItalic)
            {
                writer.WriteElementString("i", string.Empty);
            }

            underlined = format.Underline;
            if (underlined != MellaRio.FontUnderlineType.None)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 17));
                // An underline value that is not a defined FontUnderlineType member is written as
                // Single.
                if (!Enum.IsDefined(typeof(MellaRio.FontUnderlineType), underlined))
                    underlined = MellaRio.FontUnderlineType.Single;
                string value = underlined.ToString();
                value = ToCamelCase(value);
                writer.WriteAttributeString("val", value);

                writer.WriteEndElement();
            }

            if (format.IsStrikeThrough)
            {
                writer.WriteElementString("strike", string.Empty);
            }

            // The font colour is written only when FontKnownColor is neither None nor the value -1
            // cast to ExcelColors.
            if (format.FontKnownColor != (MellaRio.ExcelColors)(-1) && format.FontKnownColor != MellaRio.ExcelColors.None)
            {
                WriteColor(writer, tag, format.FontColorObject);
            }

            writer.WriteEndElement();
        }
    }

    private void WriteHyperLinks(System.Xml.XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

        if (sheet == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

        const string tag = "hyperlinks";
        XlsHyperLinksCollection links = sheet.InnerHyperLinksOrNull;

        // A null collection and an empty one both produce no hyperlinks element.
        if (links == null)
            return;

        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = sheet.DataHolder.GetRelations();

        int count = links.Count;

        if (count > 0)
        {
            writer.WriteStartElement(tag);
            // Each item is cast to XlsHyperLink, so the collection must hold only that type.
            for (int i = 0; i < count; i++)
                WriteHyperLink(writer, (XlsHyperLink)links[i], relations);
            writer.WriteEndElement();
        }
    }

    private void WriteHyperLink(XmlWriter writer, XlsHyperLink hyperLink,
                                   RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (hyperLink == null)
            throw new ArgumentNullException("hyperLink");

        writer.WriteStartElement("hyperlink");
        WriteOptionalAttribute(writer, "ref", (hyperLink.Range as XlsRange).RangeAddressLocal, string.Empty);

        // Workbook links need no relationship. Their Address goes straight into location unless it
        // equals the string returned by RecordTableEnumerator.b.
        if (hyperLink.Type == HyperLinkType.Workbook)
        {
            if (hyperLink.Address != RecordTableEnumerator.b("", 9))
                WriteOptionalAttribute(writer, "location", hyperLink.Address, string.Empty);
        }
        else
        {
            // The relation ID is generated before the address is checked, so an ID is consumed
            // even when NormalizeText returns null and no relation or id attribute is added.
            string refId = relations.GenerateRelationId();
            string address = hyperLink.Address;

            // For example, a File link to C:\a.xlsx has a colon and no leading #, so it becomes
            // #C:\a.xlsx. UNC addresses are always prefixed.
            if ((hyperLink.Type == HyperLinkType.File && !address.StartsWith("#") && address.Contains(":"))
                || hyperLink.Type == HyperLinkType.Unc)
                address = "#" + address;

            address = NormalizeText(address);

            if (address != null)
            {
                // The relation uses the address as its target and is marked External. The id
                // attribute in the r namespace refers to it by the generated ID.
                PackageRelationship2 replation = new PackageRelationship2(address, "External", true);
                relations.AddRelation(replation);
                writer.WriteAttributeString("id", "r", null, refId);
                WriteOptionalAttribute(writer, "location", hyperLink.SubAddress, string.Empty);
            }
        }

        WriteOptionalAttribute(writer, "tooltip", hyperLink.ScreenTip, null);
        WriteOptionalAttribute(writer, "display", hyperLink.TextToDisplay, string.Empty);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Only writer and pageSetup are checked for null; names is passed unchecked to each of the
    /// four section writers.
    /// </summary>
    internal static void WriteSheet(XmlWriter writer, IPageSetupBase pageSetup,
                                                  PageSetupElementNames names)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (pageSetup == null)
            throw new ArgumentNullException("pageSetup");

        WritePrintOptions(writer, pageSetup, names);
        WritePageMargins(writer, pageSetup, names);
        WritePageSetup(writer, pageSetup, names);
        WriteHeaderFooter(writer, pageSetup, names);

    }
}
