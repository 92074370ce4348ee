/*
 * Reads parts of a worksheet's XML into the spreadsheet object model: header and footer settings,
 * sheet properties (code name, macro flag, tab color, outline and fit-to-page flags), hyperlinks,
 * and a background image found through the sheet's relations. Most readers check their arguments,
 * expect the reader to sit on their element's start tag, and advance past it so a caller can keep
 * looping over siblings. Child loops run until the parent's end tag and skip text, whitespace and
 * unknown elements. The background image and hyperlinks both use the relations collection from the
 * sheet's data holder, and the image reader removes the relation it uses.
 */
using System;
using System.Xml;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio;

using System.IO;

internal partial class WorksheetXmlReader
{
    #region Other

    /// <summary>
    /// Attributes are read before the children on purpose: the oddHeader and oddFooter cases test
    /// DifferentOddEven, so that flag must already hold the value parsed from the attributes.
    /// </summary>
    internal static void ReadPageSetupHeaderFooter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetup)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pageSetup == null)
            throw new ArgumentNullException("pageSetup");
        if (reader.LocalName != "headerFooter")
            throw new System.Xml.XmlException("Unexpected xml tag.");

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        // Each flag is parsed as a byte: "1" stores 1, while "true" or "256" fails TryParse and
        // leaves the property as it was.
        byte flag;
        while (reader.MoveToNextAttribute())
        {
            switch (reader.LocalName)
            {
                case "alignWithMargins":
                    if (byte.TryParse(reader.Value, out flag))
                        pageSetup.AlignWithMargins = flag;
                    break;
                case "differentFirst":
                    if (byte.TryParse(reader.Value, out flag))
                        pageSetup.DifferentFirst = flag;
                    break;
                case "scaleWithDoc":
                    if (byte.TryParse(reader.Value, out flag))
                        pageSetup.ScaleWithDoc = flag;
                    break;
                case "differentOddEven":
                    if (byte.TryParse(reader.Value, out flag))
                        pageSetup.DifferentOddEven = flag;
                    break;
            }
        }
        // Moves from the last attribute to the first child node, which is where the child loop
        // must start.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "oddHeader":
                    // ReadElementContentAsString consumes the whole element, so the loop moves on
                    // without a separate Skip.
                    string header = reader.ReadElementContentAsString();
                    // The odd header is always kept as the full header; it is also stored as the
                    // odd header only when odd and even pages differ (DifferentOddEven == 1).
                    pageSetup.FullHeaderString = header;
                    if (pageSetup.DifferentOddEven == 1)
                        pageSetup.OddHeaderString = header;
                    break;
                case "oddFooter":
                    string footer = reader.ReadElementContentAsString();
                    pageSetup.FullFooterString = footer;
                    if (pageSetup.DifferentOddEven == 1)
                        pageSetup.OddFooterString = footer;
                    break;
                case "firstHeader":
                    string firstHeader = reader.ReadElementContentAsString();
                    pageSetup.FirstHeaderString = firstHeader;
                    break;
                case "firstFooter":
                    string firstFooter = reader.ReadElementContentAsString();
                    pageSetup.FirstFooterString = firstFooter;
                    break;
                case "evenHeader":
                    string evenHeader = reader.ReadElementContentAsString();
                    pageSetup.EvenHeaderString = evenHeader;
                    break;
                case "evenFooter":
                    string evenFooter = reader.ReadElementContentAsString();
                    pageSetup.EvenFooterString = evenFooter;
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Consumes the headerFooter end tag so the caller resumes at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Matching is exact and case-sensitive: "InPlace" maps to InPlace, while "inPlace" or an empty
    /// string throws ArgumentOutOfRangeException.
    /// </summary>
    private static MellaRio.PrintCommentType ParsePrintCommentType(string value)
    {
        MellaRio.PrintCommentType result;

        switch (value)
        {
            case "NoComments":
                result = MellaRio.PrintCommentType.NoComments;
                break;
            case "InPlace":
                result = MellaRio.PrintCommentType.InPlace;
                break;
            case "SheetEnd":
                result = MellaRio.PrintCommentType.SheetEnd;
                break;
            default:
                throw new ArgumentOutOfRangeException("comment");
        }

        return result;
    }

    /// <summary>
    /// Maps the four print-error names exactly; any other text, case variants included, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static MellaRio.PrintErrorsType ParsePrintErrorsType(string value)
    {
        MellaRio.PrintErrorsType result;

        switch (value)
        {
            case "Displayed":
                result = MellaRio.PrintErrorsType.Displayed;
                break;
            case "Blank":
                result = MellaRio.PrintErrorsType.Blank;
                break;
            case "Dash":
                result = MellaRio.PrintErrorsType.Dash;
                break;
            case "NA":
                result = MellaRio.PrintErrorsType.NA;
                break;
            default:
                throw new ArgumentOutOfRangeException("errors");
        }

        return result;
    }

    #endregion

    #region Other

    /// <summary>
    /// Walks the children of the current element and passes each hyperlink element, along with the
    /// sheet's hyperlink collection and relations, to ReadHyperlink.
    /// </summary>
    private void ReadWorksheetElement(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        MellaRio.Core.Spreadsheet.Collections.XlsHyperLinksCollection hyperLinks = sheet.InnerHyperLinks;
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = sheet.DataHolder.umq();
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == "hyperlink")
            {
                ReadHyperlink(reader, sheet, hyperLinks, relations);
            }
            reader.Skip();
        }
        // Skips the end tag that ended the loop.
        reader.Skip();
    }

    private void ReadSheetProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // MoveToAttribute leaves the reader on the attribute, so reader.Value is that attribute's
        // text.
        if (reader.MoveToAttribute("codeName"))
        {
            sheet.CodeName = reader.Value;
        }
        if (reader.MoveToAttribute("macro"))
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException
            // on any other text.
            sheet.IsTransitionEvaluation = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        // Returns to the element node; without this, IsEmptyElement would be asked about an
        // attribute and always report false.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "tabColor":
                    // The loop advances one node after ReadColor returns, so no Skip follows it.
                    ReadColor(reader, sheet.TabColorObject);
                    reader.Read();
                    break;
                case "outlinePr":
                    // The page setup is cast to IPageSetup; if the cast fails, null is passed and
                    // the callee throws ArgumentNullException.
                    ReadSummaryProperties(reader, sheet.PageSetupBase as MellaRio.Core.IPageSetup);
                    break;
                case "pageSetUpPr":
                    ReadFitToPage(reader, sheet.PageSetupBase as MellaRio.Core.IPageSetup);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.Read();
    }
    /// <summary>
    /// Reads the fitToPage flag from a pageSetUpPr element and throws XmlException when positioned
    /// on any other tag.
    /// </summary>
    private void ReadFitToPage(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pageSetup == null)
            throw new ArgumentNullException("pageSetup");

        if (reader.LocalName != "pageSetUpPr")
            throw new System.Xml.XmlException();

        if (reader.MoveToAttribute("fitToPage"))
        {
            pageSetup.IsFitToPage = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        // From the attribute or element node, Read moves to the node after the start tag, which is
        // past the element when it is self-closing.
        reader.Read();
    }
    private void ReadSummaryProperties(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pageSetup == null)
            throw new ArgumentNullException("pageSetup");

        if (reader.MoveToAttribute("applyStyles"))
        {
            pageSetup.IsSummaryRowBelow = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("showOutlineSymbols"))
        {
            pageSetup.IsSummaryColumnRight = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        reader.MoveToElement();
        // Skip from the element node consumes the whole element, including any children.
        reader.Skip();
    }
    /// <summary>
    /// Resolves the element's relationship id to a package image, loads it as the page setup's
    /// background bitmap, then drops the used relation from the sheet's relations.
    /// </summary>
    private void ReadBackgroundImage(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string itemPath)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (itemPath == null)
            throw new ArgumentNullException("itemPath");

        if (reader.MoveToAttribute("id", "id"))
        {
            string relationId = reader.Value;
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = dataHolder.umq();
            // The relation is looked up by the id text before the image part is fetched through
            // the package.
            RelationEntry relation = relations[relationId];
            ChartSeriesCollection package = dataHolder.umj();
            BlipReference blip = package.akja(relation, itemPath);

            System.IO.Stream imageStream = new System.IO.MemoryStream();
            // The blip data is cast to MemoryStream, so any other stream type throws
            // InvalidCastException here.
            MemoryStream data = (MemoryStream)blip.amlf();

            data.WriteTo(imageStream);
            // GDI+ needs the source stream to stay open for as long as the bitmap is used, so
            // imageStream is not disposed here.
            sheet.PageSetup.BackgoundImage = (Bitmap)Image.FromStream(imageStream);
            relations.Remove(relationId);
        }
        // Skips the element whether or not an id attribute was present.
        reader.Skip();
    }

    #endregion
}
