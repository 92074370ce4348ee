/*
 * Writes a worksheet's hyperlinks and its page-setup sections as XML through an XmlWriter.
 * WriteHyperlinks emits a container element only when the sheet has at least one hyperlink, and
 * delegates each entry to WriteHyperlink. For every link whose type is not Workbook,
 * WriteHyperlink adds a Relation to the worksheet's relations collection and writes a generated
 * relation id that points to it. WritePageSetup calls four writers in a fixed order, so their
 * child elements always appear as print options, margins, page setup, then header/footer. The
 * CommentShapeContext supplies the namespace for the page-setup elements, and the element and
 * attribute names for the margins.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter
{
    private void WriteHyperlinks(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        // A null collection means the sheet never had hyperlinks, so nothing is written.
        XlsHyperLinksCollection hyperlinks = sheet.InnerHyperLinksOrNull;
        if (hyperlinks == null)
        {
            return;
        }
        RelationsCollection relations = sheet.DataHolder.GetWorksheetRelations();
        int count = hyperlinks.Count;
        // An empty collection also returns here, so no empty container element is produced.
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        for (int i = 0; i < count; i++)
        {
            // The cast requires every item to be an XlsHyperLink; any other type throws
            // InvalidCastException.
            WriteHyperlink(writer, (XlsHyperLink)hyperlinks[i], relations);
        }
        writer.WriteEndElement();
    }

    private void WriteHyperlink(XmlWriter writer, XlsHyperLink hyperlink, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (hyperlink == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 4));
        // The cell reference is written in the range's local address form.
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 4), (hyperlink.Range as XlsRange).RangeAddressLocal, string.Empty);
        // Workbook links point inside the document, so they get no relation and write their
        // address directly in the else branch.
        if (hyperlink.Type != HyperLinkType.Workbook)
        {
            // The id is taken before the relation is added, and it is the value the id attribute
            // below carries.
            string relationId = relations.GenerateRelationId();
            string address = hyperlink.Address;
            // UNC addresses always get the prefix. File addresses get it only when they do not
            // already start with the prefix string and contain the marker string.
            if (hyperlink.Type == HyperLinkType.Unc
                || (hyperlink.Type == HyperLinkType.File
                    && !address.StartsWith(RecordTableEnumerator.b("", 4))
                    && address.Contains(RecordTableEnumerator.b("", 4))))
            {
                address = RecordTableEnumerator.b("", 4) + address;
            }
            // The encoder can return null. In that case no relation, id or sub-address is written,
            // but the screen tip and display text further down still are.
            address = EncodeHyperlinkAddress(address);
            if (address != null)
            {
                Relation relation = new Relation(address, RecordTableEnumerator.b("", 4), true);
                relations.Add(relation);
                // The four-argument overload is used with a null namespace argument, so the prefix
                // passed first decides how the attribute is qualified.
                writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, relationId);
                WriteStringAttribute(writer, RecordTableEnumerator.b("", 4), hyperlink.SubAddress, string.Empty);
            }
        }
        else if (hyperlink.Address != RecordTableEnumerator.b("", 4))
        {
            WriteStringAttribute(writer, RecordTableEnumerator.b("", 4), hyperlink.Address, string.Empty);
        }
        // The screen tip passes null as its comparison value, where the other string attributes
        // pass string.Empty.
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 4), hyperlink.ScreenTip, null);
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 4), hyperlink.TextToDisplay, string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The order of these calls fixes the order of the sibling elements in the output.
    /// </summary>
    internal static void WritePageSetup(XmlWriter writer, IPageSetupBase pageSetup, CommentShapeContext context)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (pageSetup == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        WritePrintOptions(writer, pageSetup, context);
        WritePageMargins(writer, pageSetup, context);
        WritePageSetupAttributes(writer, pageSetup, context);
        WriteHeaderFooter(writer, pageSetup, context);
    }

    internal static void WritePrintOptions(XmlWriter writer, IPageSetupBase pageSetup, CommentShapeContext context)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (pageSetup == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // Only IPageSetup exposes the gridline and heading flags; any other page setup treats both
        // as false.
        IPageSetup setup = pageSetup as IPageSetup;
        bool printGridlines = setup != null ? setup.IsPrintGridlines : false;
        bool printHeadings = setup != null ? setup.IsPrintHeadings : false;
        // When all four flags are false, the whole element is omitted.
        if (!printGridlines && !printHeadings && !pageSetup.CenterHorizontally && !pageSetup.CenterVertically)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), context.GetNamespace());
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 3), printGridlines, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 3), printHeadings, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 3), pageSetup.CenterHorizontally, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 3), pageSetup.CenterVertically, false);
        writer.WriteEndElement();
    }

    internal static void WritePageMargins(XmlWriter writer, IPageSetupBase pageSetup, CommentShapeContext context)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (pageSetup == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (context == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        // The element and attribute names come from the context rather than fixed strings, and
        // each margin passes double.MinValue as its comparison value.
        writer.WriteStartElement(context.GetMarginsElementName(), context.GetNamespace());
        WriteDoubleAttribute(writer, context.GetLeftAttributeName(), pageSetup.LeftMargin, double.MinValue);
        WriteDoubleAttribute(writer, context.GetRightAttributeName(), pageSetup.RightMargin, double.MinValue);
        WriteDoubleAttribute(writer, context.GetTopAttributeName(), pageSetup.TopMargin, double.MinValue);
        WriteDoubleAttribute(writer, context.GetBottomAttributeName(), pageSetup.BottomMargin, double.MinValue);
        // The header and footer margins are read from the Inch-suffixed properties, and the other
        // four margins from the plain margin properties.
        WriteDoubleAttribute(writer, context.GetHeaderAttributeName(), pageSetup.HeaderMarginInch, double.MinValue);
        WriteDoubleAttribute(writer, context.GetFooterAttributeName(), pageSetup.FooterMarginInch, double.MinValue);
        writer.WriteEndElement();
    }

    internal static void WritePageSetupAttributes(XmlWriter writer, IPageSetupBase pageSetup, CommentShapeContext context)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (pageSetup == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        // Settings flagged as not valid suppress this entire element, together with all of its
        // attributes.
        if ((pageSetup as XlsPageSetupBase).IsSettingsNotValid)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), context.GetNamespace());
        // The paper size enum is written as its integer value, with 1 as the comparison value.
        WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), (int)pageSetup.PaperSize, 1);
        WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), pageSetup.Zoom, 100);
        WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), pageSetup.FirstPageNumber, 1);
        // Fit-to-pages width and height exist only on XlsPageSetup, so other page setups skip
        // those two attributes.
        XlsPageSetup sheetPageSetup = pageSetup as XlsPageSetup;
        if (sheetPageSetup != null)
        {
            WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), sheetPageSetup.FitToPagesWide, 1);
            WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), sheetPageSetup.FitToPagesTall, 1);
        }
        // Order is written as its enum name, compared against the name of DownThenOver.
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 14), pageSetup.Order.ToString(), OrderType.DownThenOver.ToString());
        WriteEnumAttribute(writer, RecordTableEnumerator.b("", 14), pageSetup.Orientation, default(PageOrientationType));
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 14), pageSetup.BlackAndWhite, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 14), pageSetup.Draft, false);
        string printComments = GetPrintCommentsValue(pageSetup.PrintComments);
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 14), printComments, RecordTableEnumerator.b("", 14));
        // The flag is inverted: it is true when the first page number is set explicitly rather
        // than automatically.
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 14), !pageSetup.AutoFirstPageNumber, false);
        // The print-comments and print-errors enums are each mapped to a string by a helper, then
        // passed with a fixed string as their comparison value.
        string printErrors = GetPrintErrorsValue(pageSetup.PrintErrors);
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 14), printErrors, RecordTableEnumerator.b("", 14));
        XlsPageSetupBase basePageSetup = (XlsPageSetupBase)pageSetup;
        // Horizontal and vertical resolution are both compared against 600.
        WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), basePageSetup.HResolution, 600);
        WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), basePageSetup.VResolution, 600);
        if (!basePageSetup.IsSettingsNotValid)
        {
            WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), pageSetup.Copies, 1);
        }
        if (sheetPageSetup != null)
        {
            // The relation id attribute is written only for an XlsPageSetup whose RelationId is
            // not null.
            string relationId = sheetPageSetup.RelationId;
            if (relationId != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), relationId);
            }
        }
        writer.WriteEndElement();
    }
}
