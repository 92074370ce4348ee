/*
 * Writes parts of a worksheet's XML: a cell style's fill and font, the sheet's hyperlinks with
 * their relation entries, and print settings (print options, then page margins, page setup and
 * header/footer). Every method checks its writer and data argument for null before writing. Most
 * methods also return early when there is nothing to write, and each one closes every element it
 * opens, in reverse order. Hyperlinks share the sheet's relations collection: each external link
 * adds one entry to it and points to that entry by its generated id.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter4
{
    /// <summary>
    /// Writes two nested elements only when the style has a pattern format. It writes a pattern
    /// attribute for the None pattern only in the one indexed-color combination below, or for a
    /// non-None pattern. Otherwise it writes no pattern attribute at all.
    /// </summary>
    private void WriteStyleFill(XmlWriter writer, CellStyle style)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (style == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        // Returning here happens before any element is started, so the XML stays balanced.
        if (!style.IsPatternFormatPresent)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));

        // Example: pattern None, fore color indexed 65 and back color indexed 64 together write
        // the None pattern name explicitly; pattern None with any other colors writes no pattern
        // attribute.
        if (style.FillPattern == ExcelPatternType.None
            && style.OColor.ColorType == ColorType.Indexed
            && style.OColor.Value == 65
            && style.BackColorObject.ColorType == ColorType.Indexed
            && style.BackColorObject.Value == 64)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), GetPatternName(ExcelPatternType.None));
        }
        else if (style.FillPattern != ExcelPatternType.None)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), GetPatternName(style.FillPattern));
        }

        OColor foreColor = style.OColor;
        OColor backColor = style.BackColorObject;
        // The fore color element is left out only when it is indexed 65. The back color element is
        // written in every case.
        if (foreColor.ColorType != ColorType.Indexed || foreColor.Value != 65)
        {
            WriteColorElement(writer, RecordTableEnumerator.b("", 2), foreColor);
        }
        WriteColorElement(writer, RecordTableEnumerator.b("", 2), backColor);
        // Closes the inner element, then the outer one.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteStyleFont(XmlWriter writer, CellStyle style)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (style == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (!style.IsFontFormatPresent)
            return;

        // Each flag below adds its own child element; bold, italic and strike-through are written
        // as elements with empty content.
        writer.WriteStartElement(RecordTableEnumerator.b("", 4));
        if (style.IsBold)
            writer.WriteElementString(RecordTableEnumerator.b("", 4), string.Empty);
        if (style.IsItalic)
            writer.WriteElementString(RecordTableEnumerator.b("", 4), string.Empty);

        FontUnderlineType underline = style.Underline;
        if (underline != FontUnderlineType.None)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 4));
            // An underline value outside the enum's defined members, such as a cast integer, is
            // written as Single instead.
            if (!Enum.IsDefined(typeof(FontUnderlineType), underline))
                underline = FontUnderlineType.Single;
            // The attribute value is the enum member's name passed through ToCamelCase.
            string underlineName = underline.ToString();
            underlineName = ToCamelCase(underlineName);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 4), underlineName);
            writer.WriteEndElement();
        }

        if (style.IsStrikeThrough)
            writer.WriteElementString(RecordTableEnumerator.b("", 4), string.Empty);

        // The color element uses FontColorObject, but it is written only when FontKnownColor is
        // neither -1 nor None.
        if (style.FontKnownColor != (ExcelColors)(-1) && style.FontKnownColor != ExcelColors.None)
        {
            WriteColorElement(writer, RecordTableEnumerator.b("", 4), style.FontColorObject);
        }
        writer.WriteEndElement();
    }

    private void WriteHyperlinks(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        // No collection or an empty one writes no element. Relations are fetched before the count
        // check.
        XlsHyperLinksCollection links = sheet.InnerHyperLinksOrNull;
        if (links == null)
            return;

        RelationsCollection relations = sheet.DataHolder.GetRelations();
        int count = links.Count;
        if (count == 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        for (int i = 0; i < count; i++)
        {
            // Each item is cast to XlsHyperLink; an item of another type makes the cast throw
            // InvalidCastException.
            WriteHyperlink(writer, (XlsHyperLink)links[i], relations);
        }
        writer.WriteEndElement();
    }

    private void WriteHyperlink(XmlWriter writer, XlsHyperLink link, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (link == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        // The cell reference comes from the link's range as a local address.
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 18), ((XlsRange)link.Range).RangeAddressLocal, string.Empty);

        // Workbook links write their address directly as an attribute, and only when it differs
        // from one fixed string. They add no relation.
        if (link.Type == HyperLinkType.Workbook)
        {
            if (link.Address != RecordTableEnumerator.b("", 18))
            {
                WriteStringAttribute(writer, RecordTableEnumerator.b("", 18), link.Address, string.Empty);
            }
        }
        else
        {
            // The id is generated before normalization. When NormalizeAddress returns null, that
            // id is used nowhere and neither the id nor the sub-address is written.
            string relationId = relations.GenerateRelationId();
            string address = link.Address;
            // File links get a prefix only when the address lacks one string but contains another.
            // Unc links are always prefixed.
            if (link.Type == HyperLinkType.File
                && !address.StartsWith(RecordTableEnumerator.b("", 18))
                && address.Contains(RecordTableEnumerator.b("", 18)))
            {
                address = RecordTableEnumerator.b("", 18) + address;
            }
            else if (link.Type == HyperLinkType.Unc)
            {
                address = RecordTableEnumerator.b("", 18) + address;
            }

            address = NormalizeAddress(address);
            if (address != null)
            {
                // The new relation carries the final address, and the element refers to it through
                // the prefixed attribute written with the same id.
                RelationEntry relation = new RelationEntry(address, RecordTableEnumerator.b("", 18), true);
                relations.Add(relation);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, relationId);
                WriteStringAttribute(writer, RecordTableEnumerator.b("", 18), link.SubAddress, string.Empty);
            }
        }

        // ScreenTip passes null as its default, while TextToDisplay passes an empty string.
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 18), link.ScreenTip, null);
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 18), link.TextToDisplay, string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Calls the four writers in a fixed order and passes the same name provider to each.
    /// </summary>
    internal static void WritePrintSettings(XmlWriter writer, IPageSetupBase pageSetup, ElementNameProvider names)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (pageSetup == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

        WritePrintOptions(writer, pageSetup, names);
        WritePageMargins(writer, pageSetup, names);
        WritePageSetup(writer, pageSetup, names);
        WriteHeaderFooter(writer, pageSetup, names);
    }

    internal static void WritePrintOptions(XmlWriter writer, IPageSetupBase pageSetup, ElementNameProvider names)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (pageSetup == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

        // Gridline and heading flags exist only on IPageSetup; any other IPageSetupBase counts
        // both as false.
        IPageSetup sheetPageSetup = pageSetup as IPageSetup;
        bool printGridlines = sheetPageSetup != null ? sheetPageSetup.IsPrintGridlines : false;
        bool printHeadings = sheetPageSetup != null ? sheetPageSetup.IsPrintHeadings : false;

        // When all four flags are false, no element is written.
        if (!printGridlines && !printHeadings && !pageSetup.CenterHorizontally && !pageSetup.CenterVertically)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 15), names.GetNamespace());
        // Each flag is passed with false as its default.
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 15), printGridlines, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 15), printHeadings, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 15), pageSetup.CenterHorizontally, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 15), pageSetup.CenterVertically, false);
        writer.WriteEndElement();
    }

    internal static void WritePageMargins(XmlWriter writer, IPageSetupBase pageSetup, ElementNameProvider names)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (pageSetup == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (names == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

        // The margins element is always written. Element and attribute names and the namespace
        // come from the provider, so different sheet types can share this code.
        writer.WriteStartElement(names.GetPageMarginsName(), names.GetNamespace());
        WriteDoubleAttribute(writer, names.GetLeftName(), pageSetup.LeftMargin, double.MinValue);
        WriteDoubleAttribute(writer, names.GetRightName(), pageSetup.RightMargin, double.MinValue);
        WriteDoubleAttribute(writer, names.GetTopName(), pageSetup.TopMargin, double.MinValue);
        WriteDoubleAttribute(writer, names.GetBottomName(), pageSetup.BottomMargin, double.MinValue);
        // Header and footer margins are read from the Inch properties, while the other four use
        // the plain margin properties; every value passes double.MinValue as its default.
        WriteDoubleAttribute(writer, names.GetHeaderName(), pageSetup.HeaderMarginInch, double.MinValue);
        WriteDoubleAttribute(writer, names.GetFooterName(), pageSetup.FooterMarginInch, double.MinValue);
        writer.WriteEndElement();
    }
}
