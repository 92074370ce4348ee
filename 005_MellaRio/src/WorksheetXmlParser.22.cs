/*
 * Reads the print and page-layout parts of a worksheet's XML, plus the two formula children of a
 * conditional format, and writes the values onto page-setup and format objects. Each reader checks
 * its arguments, then checks that the reader is on the expected element. It copies attributes or
 * child text into the target and leaves the reader past that element, so the caller can go on with
 * the next sibling. The two Parse helpers map attribute strings to enum values and throw on any
 * string they do not know.
 */
using System;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.CompoundFile.XlsFileFormat;
using MellaRio.Core.Spreadsheet.VbaStorage;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Exceptions;
using MellaRio.Core.CompoundFile.XlsFileFormat.Types;
using MellaRio.Core.Spreadsheet.AutomaticManual;
using MellaRio.Core.Spreadsheet.ExternalLinks;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.HashEncryption;
using MellaRio.Core.Spreadsheet.PDFExport;
using MellaRio.Core.Spreadsheet.Scenarios;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.DrawingShapeConvertion;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Tables;
using MellaRio.Core.Spreadsheet.Worksheets;
using MellaRio.Core.Spreadsheet.Worksheets.Binary;
using MellaRio.Core.Spreadsheet.Worksheets.DataValidating;
using MellaRio.Core.Spreadsheet.Encryption;
using MellaRio.Core.SpreadsheetImpl;
using MellaRio.Core.SpreadsheetImpl.Calculations;
using MellaRio.Core.SpreadsheetImpl.MergeSpilt;
using MellaRio.Core.SpreadsheetImpl.Formulas;
using MellaRio.Core.SpreadsheetImpl.RichText;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetXmlParser
{
	/// <summary>
	/// Expects the reader on an "f" or "f2" element and passes its text to format.xy, with true for
	/// "f" and false for "f2". After Read moves onto the text node, the first Skip passes the text
	/// and the second passes the closing tag. The reader then rests on the next sibling, so a
	/// following "f2" is handled in the same call.
	/// </summary>
	private void ReadConditionalFormat(XmlReader reader, XlsConditionalFormat format)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (format == null)
		{
			throw new ArgumentNullException("fr");
		}

		if (reader.LocalName == "f")
		{
			reader.Read();
			format.xy(adui, reader.Value, true);
			reader.Skip();
			reader.Skip();
		}

		if (reader.LocalName == "f2")
		{
			reader.Read();
			format.xy(adui, reader.Value, false);
			reader.Skip();
			reader.Skip();
		}
	}

	/// <summary>
	/// Only an XlsPageSetup gets the gridline and heading flags; any other IPageSetupBase gets just
	/// the centering flags. Every attribute that is absent sets its property to false rather than
	/// leaving the old value.
	/// </summary>
	internal static void ReadPrintOptions(XmlReader reader, IPageSetupBase setup)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (setup == null)
		{
			throw new ArgumentNullException("setup");
		}
		if (reader.LocalName != "pageSetUpPr")
			throw new XmlException("Unexpected xml tag.");


		XlsPageSetup pageSetup = setup as XlsPageSetup;
		if (pageSetup != null)
		{
			pageSetup.IsPrintGridlines = (reader.MoveToAttribute("gridLines")) ?
				XmlConvert.ToBoolean(reader.Value) : false;
			pageSetup.IsPrintGridlines = (reader.MoveToAttribute("gridLinesSet")) ?
				XmlConvert.ToBoolean(reader.Value) : false;
			pageSetup.IsPrintHeadings = (reader.MoveToAttribute("headings")) ?
				XmlConvert.ToBoolean(reader.Value) : false;
		}

		setup.CenterHorizontally = (reader.MoveToAttribute("centerHorizontally")) ?
			XmlConvert.ToBoolean(reader.Value) : false;
		setup.CenterVertically = (reader.MoveToAttribute("centerVertically")) ?
			XmlConvert.ToBoolean(reader.Value) : false;

		// Moves past the start tag; no children are read.
		reader.Read();
	}


	/// <summary>
	/// Each margin changes only when its attribute is present, so absent attributes keep the
	/// setup's current values. The target parameter is not used here.
	/// </summary>
	internal static void ReadPageMargins(
		XmlReader reader, IPageSetupBase setup, IPageSetupTarget target)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (setup == null)
		{
			throw new ArgumentNullException("setup");
		}

		if (reader.LocalName != "pageMargins")
			throw new XmlException("Unexpected xml tag.");

		if (reader.MoveToAttribute("left"))
			setup.LeftMargin = XmlConvert.ToDouble(reader.Value);
		if (reader.MoveToAttribute("right"))
			setup.RightMargin = XmlConvert.ToDouble(reader.Value);
		if (reader.MoveToAttribute("top"))
			setup.TopMargin = XmlConvert.ToDouble(reader.Value);
		if (reader.MoveToAttribute("bottom"))
			setup.BottomMargin = XmlConvert.ToDouble(reader.Value);
		if (reader.MoveToAttribute("header"))
			setup.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
		if (reader.MoveToAttribute("footer"))
			setup.FooterMarginInch = XmlConvert.ToDouble(reader.Value);

		// Returns from the last attribute to the element, so Skip passes the whole element and any
		// children.
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Fills page settings from a pageSetup element, using defaults for some missing attributes and
	/// keeping the current values for others.
	/// </summary>
	internal static void ReadPageSetupAttributes(XmlReader reader, XlsPageSetupBase page)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}

		if (reader.LocalName != "pageSetup")
			throw new XmlException("Unexpected xml tag.");

		// The number is cast straight to PaperSizeType; a missing attribute resets to Letter.
		if (reader.MoveToAttribute("paperSize"))
			page.PaperSize = (PaperSizeType)XmlConvert.ToInt32(reader.Value);
		else
			page.PaperSize = PaperSizeType.PaperLetter;

		int zoom;
		// Scale is clamped into 10..400, so 5 becomes 10 and 550 becomes 400; a missing scale
		// resets zoom to 100.
		if (reader.MoveToAttribute("scale"))
		{
			zoom = XmlConvert.ToInt32(reader.Value);
			if (zoom > 400)
				zoom = 400;
			if (zoom < 10)
				zoom = 10;
			page.Zoom = zoom;
		}
		else
			page.Zoom = 100;

		if (reader.MoveToAttribute("useFirstPageNumber"))
			page.AutoFirstPageNumber = !XmlConvert.ToBoolean(reader.Value);

		// firstPageNumber is read only when numbering is not automatic. Without
		// useFirstPageNumber, this depends on the value AutoFirstPageNumber already had.
		if (!page.AutoFirstPageNumber)
		{
			if (reader.MoveToAttribute("firstPageNumber"))
				page.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
		}

		if (reader.MoveToAttribute("fitToWidth"))
			page.FitToPagesWide = XmlConvert.ToInt32(reader.Value);

		if (reader.MoveToAttribute("fitToHeight"))
			page.FitToPagesTall = XmlConvert.ToInt32(reader.Value);

		if (reader.MoveToAttribute("pageOrder"))
			page.Order = (OrderType)Enum.Parse(typeof(OrderType), reader.Value, true);

		if (reader.MoveToAttribute("orientation"))
		{
			// "default", in any case, leaves the current orientation unchanged.
			if (reader.Value.ToLower() != "default")
				page.Orientation = (PageOrientationType)Enum.Parse(
					typeof(PageOrientationType), reader.Value, true);
		}

		if (reader.MoveToAttribute("blackAndWhite"))
			page.BlackAndWhite = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute("draft"))
			page.Draft = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute("cellComments"))
			page.PrintComments = ParsePrintComments(reader.Value);

		if (reader.MoveToAttribute("errors"))
			page.PrintErrors = ParsePrintErrors(reader.Value);

		if (reader.MoveToAttribute("horizontalDpi"))
			page.HResolution = ParseIntegerValue(reader.Value);

		if (reader.MoveToAttribute("verticalDpi"))
			page.VResolution = ParseIntegerValue(reader.Value);

		if (reader.MoveToAttribute("copies"))
			page.Copies = XmlConvert.ToInt32(reader.Value);


		XlsPageSetup setup = page as XlsPageSetup;
		// Only an XlsPageSetup keeps the relationship id.
		if (setup != null && reader.MoveToAttribute("r:id"))
			setup.RelationId = reader.Value;

		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// This method reads headerfooter' element.
	/// element: headerfooter
	/// attribute: alignWithMargins
	/// element: oddHeader
	/// element: oddFooter
	/// </summary>
	internal static void ReadHeaderFooter(XmlReader reader, XlsPageSetupBase sheetPage)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheetPage == null)
		{
			throw new ArgumentNullException("sheetPage");
		}

		if (reader.LocalName != "headerFooter")
			throw new XmlException("Unexpected xml tag.");

		// An empty headerFooter has no children, so only the final Read runs and the reader moves
		// past it.
		if (!reader.IsEmptyElement)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "alignWithMargins")
				{
					byte alin;
					// If parsing fails, alin is 0, so a non-numeric value sets AlignWithMargins to
					// 0.
					Byte.TryParse(reader.Value, out alin);
					sheetPage.AlignWithMargins = alin;
				}
			}

			// Moves from the attributes to the first child node.
			reader.Read();

			// The loop ends at the first EndElement it reaches, which is headerFooter's own
			// closing tag. Children other than oddHeader and oddFooter, and non-element nodes, are
			// skipped.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string name = reader.LocalName;
					if (name == "oddHeader")
					{
						// Reads the text and moves past the closing tag, so the loop needs no
						// extra Skip here.
						string str = reader.ReadElementContentAsString();
						sheetPage.FullHeaderString = str;
					}
					else if (name == "oddFooter")
					{
						string str = reader.ReadElementContentAsString();
						sheetPage.FullFooterString = str;
					}
					else
					{
						reader.Skip();
					}
				}
				else
					reader.Skip();
			}
		}

		// Moves past the closing tag of the non-empty case, or past the empty element.
		reader.Read();
	}

	private static PrintCommentType ParsePrintComments(string attribute)
	{
		// Every matched case overwrites this starting value, and the default throws.
		PrintCommentType printType = PrintCommentType.NoComments;


		// Matching is exact and case-sensitive; for example, "AtEnd" throws.
		switch (attribute)
		{
			case "none":
				printType = PrintCommentType.NoComments;
				break;

			case "atEnd":
				printType = PrintCommentType.SheetEnd;
				break;

			case "asDisplayed":
				printType = PrintCommentType.InPlace;
				break;

			default:
				throw new ArgumentOutOfRangeException("attribute");
		}

		return printType;
	}

	/// <summary>
	/// Maps the errors attribute the same way: each listed string gets one value, and anything else
	/// throws.
	/// </summary>
	private static PrintErrorsType ParsePrintErrors(string attribute)
	{
		PrintErrorsType error = PrintErrorsType.Displayed;

		switch (attribute)
		{
			case"blank":
				error = PrintErrorsType.Blank;
				break;
			case "dash":
				error = PrintErrorsType.Dash;
				break;

			case "na":
				error = PrintErrorsType.NA;
				break;

			case "displayed":
				error = PrintErrorsType.Displayed;
				break;

			default:
				throw new ArgumentOutOfRangeException("attribute");
		}

		return error;
	}
}
