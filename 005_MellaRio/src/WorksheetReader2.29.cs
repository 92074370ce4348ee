/*
 * Reads parts of a spreadsheet worksheet's XML into worksheet and page-setup objects through a
 * forward-only XmlReader. Each reader method expects the reader on its own start element and moves
 * it past that element with Read or Skip, so a caller's loop can simply continue with the next
 * sibling. ReadSheetProperties hands its child elements to ReadFitToPage and
 * ReadOutlineProperties. ReadHeaderFooter shares a lazily built static name table in LookupTables.
 * ReadBackgroundImage resolves a relationship id to a package part and decodes that part's bytes
 * into a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;


internal partial class WorksheetReader2 {

	/// <summary>
	/// Reads the header/footer element's attributes first and its child elements second. This order
	/// matters because the OddHeaderString and OddFooterString copies depend on DifferentOddEven,
	/// which comes from an attribute. When the element is empty, no attributes are read, and only
	/// the final Read runs.
	/// </summary>
	internal static void ReadHeaderFooter(
		XmlReader reader, 
		XlsPageSetupBase pageSetup 
	)
	{
	    byte db;
        string value, sValue, sName, sNodeName;

        int iValue; 

        if (reader == null) 
            throw new ArgumentNullException("reader");

        if (pageSetup == null) throw new ArgumentNullException("pageSetup");

        if (reader.LocalName != Consts.HeaderFooterTag)
            throw new XmlException(Consts.UnexpectedTagMessage);

        if (!reader.IsEmptyElement)
        {
            while(reader.MoveToNextAttribute()) 
            {
                sName = reader.LocalName;

                switch (sName)
                {
                    case Consts.AlignWithMarginsAttribute:
                        // A value that byte.TryParse rejects, such as "true" or "300", leaves the
                        // property unchanged rather than throwing.
                        if (byte.TryParse(reader.Value, out db))
                            pageSetup.AlignWithMargins = db;
                        break;
                    case Consts.DifferentFirstAttribute: 
                        if (byte.TryParse(reader.Value, out db))
                            pageSetup.DifferentFirst = db;
                        break;
                    case Consts.ScaleWithDocAttribute:
                        if (byte.TryParse(reader.Value, out db))
                            pageSetup.ScaleWithDoc = db;
                        break;
                    case Consts.DifferentOddEvenAttribute:
                        if (byte.TryParse(reader.Value, out db))
                            pageSetup.DifferentOddEven = db;
                        break;
                    default:
                        break;
                }
            } //while

            // Moves off the last attribute visited onto the first child node, which may be
            // whitespace or text.
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Text, whitespace and comments between the child elements are stepped over
                    // until the parent's end tag is reached.
                    reader.Skip();
                    continue;
                }

                sNodeName = reader.LocalName;

                // The table is built once on first use and then shared by every later call. The
                // numbers are only case labels for the switch below, for example FirstHeaderString
                // maps to 2, which selects case 2.
                if (LookupTables.HeaderFooterElements == null)
                    LookupTables.HeaderFooterElements = new Dictionary<string, int>(6) {
                        {Consts.FullHeaderString , 0 },
                        {Consts.FirstHeaderString , 2},
                        {Consts.FullFooterString , 1},
                        {Consts.FirstFooterString , 3},
                        {Consts.EvenHeaderString , 4},
                        {Consts.EvenFooterString , 5},
                    };

                // Child elements whose name is not in the table are skipped whole.
                if (sNodeName == null || !LookupTables.HeaderFooterElements.TryGetValue(sNodeName, out iValue))
                {
                    reader.Skip();
                    continue;
                }

                switch(iValue)
                {
                    case 0:
                        value = reader.ReadElementContentAsString();
                        pageSetup.FullHeaderString = value;
                        // The full header doubles as the odd-page header only when
                        // DifferentOddEven was parsed as 1. With "0", or with the attribute
                        // absent, only FullHeaderString is set.
                        if (pageSetup.DifferentOddEven == 1)
                            pageSetup.OddHeaderString = value;
                        break;
                    case 1:
                        sValue = reader.ReadElementContentAsString();
                        pageSetup.FullFooterString = sValue;
                        if (pageSetup.DifferentOddEven == 1)
                            pageSetup.OddFooterString = sValue;
                        break;
                    case 2:
                        value = reader.ReadElementContentAsString();
                        pageSetup.FirstHeaderString = value;
                        break;
                    case 3:
                        value = reader.ReadElementContentAsString();
                        pageSetup.FirstFooterString = value;
                        break;
                    case 4:
                        value = reader.ReadElementContentAsString();
                        pageSetup.EvenHeaderString = value;
                        break;
                    case 5:
                        value = reader.ReadElementContentAsString();
                        pageSetup.EvenFooterString = value;
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        // Consumes either the end tag or the self-closing element, leaving the reader on the node
        // after the header/footer element.
        reader.Read();
    }

	/// <summary>
	/// Maps the print-comments attribute text to the enum. Any other string, including null, falls
	/// to default and throws.
	/// </summary>
	private static MellaRio.PrintCommentType ParsePrintComments(string value)
	{
        switch(value) {
            case Consts.PrintCommentsNone: return PrintCommentType.NoComments;
            case Consts.PrintCommentsInPlace: return PrintCommentType.InPlace;
            case Consts.PrintCommentsSheetEnd: return PrintCommentType.SheetEnd;
            default: throw new ArgumentOutOfRangeException("value");
        }

	}

	/// <summary>
	/// Works the same way as ParsePrintComments for the print-errors setting: the four known
	/// strings map to the enum, and anything else throws ArgumentOutOfRangeException.
	/// </summary>
	private static MellaRio.PrintErrorsType ParsePrintErrors(string value)
	{
        switch (value)  {
            case Consts.PrintErrorsDash: return PrintErrorsType.Dash;
            case Consts.PrintErrorsDisplayed: return PrintErrorsType.Displayed;
            case Consts.PrintErrorsBlank: return PrintErrorsType.Blank;
            case Consts.PrintErrorsNA: return PrintErrorsType.NA;
            default: throw new ArgumentOutOfRangeException("value");
        }
	}


	private void ReadWorksheetElement(
			XmlReader reader, 
            XlsWorksheet sheetToRead 
    )
	{
        if (reader == null) 
            throw new ArgumentNullException("reader");

        if (sheetToRead == null)
            throw new ArgumentNullException("sheetToRead");

        // The hyperlink collection and the sheet's relations are fetched once and passed to every
        // ReadHyperlink call.
        XlsHyperLinksCollection hyper = sheetToRead.InnerHyperLinks;

        RelationsCollection refRelations = sheetToRead.DataHolder.GetRelations();
        // Steps from the worksheet start tag to its first child.
        reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
            if (reader.LocalName == Consts.HyperlinkTag)
                ReadHyperlink(reader, sheetToRead, hyper, refRelations);
			// Every child is skipped after it is inspected, so the loop advances to the next
			// sibling whether or not the child was a hyperlink.
			reader.Skip();
		}

		// Moves past the worksheet end tag.
		reader.Skip();
	}

    private void ReadSheetProperties(
			XmlReader reader, 
            XlsWorksheetBase sheetToRead
    )
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheetToRead == null)
            throw new ArgumentNullException("sheetToRead");

        if (reader.MoveToAttribute(Consts.CodeNameAttribute))
            sheetToRead.CodeName = reader.Value;

        if (reader.MoveToAttribute(Consts.TransitionEvaluationAttribute))
            sheetToRead.IsTransitionEvaluation = System.Xml.XmlConvert.ToBoolean(reader.Value);

        // Moves back from the attribute to the element so that IsEmptyElement and Read act on the
        // element itself.
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string nodeName = reader.LocalName;
                switch (nodeName)
                {
                    case Consts.TabColorTag:
                        ReadColorAttributes(reader, sheetToRead.TabColorObject);
                        // Moves the reader forward once the color attributes have been taken.
                        reader.Read();
                        break;
                    case Consts.OutlinePropertiesTag:
                        // If PageSetupBase does not implement IPageSetup, the cast yields null and
                        // the callee throws ArgumentNullException.
                        this.ReadOutlineProperties(reader, sheetToRead.PageSetupBase as IPageSetup);
                        break;
                    case Consts.PageSetupPropertiesTag:
                        this.ReadFitToPage(reader, sheetToRead.PageSetupBase as IPageSetup);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        reader.Read();
    }

	private void ReadFitToPage(
            XmlReader reader,
			IPageSetup pageSetup 
			)
	{
        if (reader == null)
            throw new System.ArgumentNullException("reader");

        if (pageSetup == null)
            throw new System.ArgumentNullException("pageSetup");

        // Throws an XmlException with no message when the reader is on any other element.
        if (reader.LocalName != Consts.PageSetupPropertiesTag)
            throw new XmlException();

        if (reader.MoveToAttribute(Consts.FitToPageAttribute))
            pageSetup.IsFitToPage = System.Xml.XmlConvert.ToBoolean(reader.Value);

		// Advances from the attribute or element position to the next node.
		reader.Read();
	}

	private void ReadOutlineProperties(
		XmlReader reader, 
		IPageSetup pageSetup)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (pageSetup == null)
			throw new ArgumentNullException("pageSetup");

		if (reader.MoveToAttribute(Consts.SummaryBelowAttribute))
			pageSetup.IsSummaryRowBelow = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(Consts.SummaryRightAttribute))
            pageSetup.IsSummaryColumnRight = XmlConvert.ToBoolean(reader.Value);

        // Returns to the element so that Skip consumes the whole outline element, including any
        // children.
        reader.MoveToElement();

        reader.Skip();
	}


	private void ReadBackgroundImage(
			XmlReader reader, 
            XlsWorksheet sheetToRead, 
           string rId 
    )
	{
        string a;
        WorksheetDataHolder c;
        RelationsCollection refs;
        RelationEntry cPair;
        ChartContext cSheet;
        CustomPropertyPart cMeta;
        System.IO.Stream b;
        System.IO.MemoryStream ms;

		if (reader == null) 
			throw new ArgumentNullException("reader");

		if (sheetToRead == null)
			throw new ArgumentNullException("sheetToRead");

		if (rId == null)
			throw new ArgumentNullException("rId");

        // Reads the relationship-namespace id attribute. Without it, no image is loaded and the
        // element is just skipped.
        if (reader.MoveToAttribute(Consts.IdAttribute, Consts.RelationshipNamespace))
        {
            a = reader.Value;
            c = sheetToRead.DataHolder;
            refs = c.GetRelations();
            // Looks up the relationship entry by that id, then resolves the package part through
            // the sheet's context together with the rId argument.
            cPair = refs[a];

            cSheet = c.GetContext();
            cMeta = cSheet.GetPart(cPair, rId);
            b = new System.IO.MemoryStream();

            // The part stream must be a MemoryStream, or the cast throws InvalidCastException.
            // WriteTo copies the whole buffer into b whatever the source stream's position.
            ms = (System.IO.MemoryStream)cMeta.GetStream();
            ms.WriteTo(b);
            sheetToRead.PageSetup.BackgoundImage = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(b);                
            // Removes the relationship from the sheet's relations collection after the bitmap is
            // assigned.
            refs.Remove(a);
        }

        reader.Skip();
	}
}
