/*
 * Reads worksheet print and page-layout XML elements into page setup objects, plus the formula
 * children of a conditional format. Each method checks its arguments, confirms the reader is on
 * the expected element, then copies attributes into properties, mostly through XmlConvert. It then
 * moves the reader past the element so the caller's loop can continue. Missing pageSetUpPr
 * attributes reset their flags to false, while pageSetup supplies defaults only for paper size and
 * scale.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Interfaces;
using System;
using System.Xml;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Handles a Formula1 child and then, in the same call, a Formula2 sibling that follows it,
	/// using the formulaUtil field; SetFormula gets true for Formula1 and false for Formula2.
	/// </summary>
	private void ReadConditionalFormat(XmlReader reader, XlsConditionalFormat conditionalFormat)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (conditionalFormat == null)
		{
			throw new ArgumentNullException("conditionalFormat");
		}
		if (reader.LocalName == "Formula1")
		{
			// Read moves onto the text node so reader.Value holds the formula text; the two Skip
			// calls step past that text and the closing tag, which puts the reader on the next
			// sibling for the Formula2 check.
			reader.Read();
			conditionalFormat.SetFormula(formulaUtil, reader.Value, true);
			reader.Skip();
			reader.Skip();
		}
		if (reader.LocalName == "Formula2")
		{
			reader.Read();
			conditionalFormat.SetFormula(formulaUtil, reader.Value, false);
			reader.Skip();
			reader.Skip();
		}
	}

	internal static void ReadPrintOptions(XmlReader reader, IPageSetupBase pageSetup)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException("pageSetup");
		}
		if (reader.LocalName != "pageSetUpPr")
		{
			throw new XmlException("Element pageSetUpPr does not support read.");
		}
		// Gridline and heading flags exist only on XlsPageSetup, while centering applies to any
		// IPageSetupBase; each absent attribute sets its flag to false rather than leaving it
		// unchanged.
		XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
		if (xlsPageSetup != null)
		{
			xlsPageSetup.IsPrintGridlines = reader.MoveToAttribute("gridLinesSet") ? XmlConvert.ToBoolean(reader.Value) : false;
			xlsPageSetup.IsPrintGridlines = reader.MoveToAttribute("showGridLines") ? XmlConvert.ToBoolean(reader.Value) : false;
			xlsPageSetup.IsPrintHeadings = reader.MoveToAttribute("showRowColHeaders") ? XmlConvert.ToBoolean(reader.Value) : false;
		}
		pageSetup.CenterHorizontally = reader.MoveToAttribute("horizontalCentered") ? XmlConvert.ToBoolean(reader.Value) : false;
		pageSetup.CenterVertically = reader.MoveToAttribute("verticalCentered") ? XmlConvert.ToBoolean(reader.Value) : false;
		reader.Read();
	}

	internal static void ReadPageMargins(XmlReader reader, IPageSetupBase pageSetup, IPageSetupOptions options)
	{
		IPageSetupBase iPageSetupBase = pageSetup;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (iPageSetupBase == null)
		{
			throw new ArgumentNullException("pageSetup");
		}
		// The element and attribute names come from options, so this routine serves any tag
		// spelling that options supplies; each margin is assigned only when its attribute is
		// present.
		if (reader.LocalName != options.PageMarginsTag())
		{
			throw new XmlException("Element pageMargins does not support read.");
		}
		if (reader.MoveToAttribute(options.LeftMarginAttribute()))
		{
			iPageSetupBase.LeftMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(options.RightMarginAttribute()))
		{
			iPageSetupBase.RightMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(options.TopMarginAttribute()))
		{
			iPageSetupBase.TopMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(options.BottomMarginAttribute()))
		{
			iPageSetupBase.BottomMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(options.HeaderMarginAttribute()))
		{
			iPageSetupBase.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(options.FooterMarginAttribute()))
		{
			iPageSetupBase.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
		}
		// MoveToElement leaves the attribute nodes first, so Skip passes over the whole
		// pageMargins element instead of acting on an attribute.
		reader.MoveToElement();
		reader.Skip();
	}

	internal static void ReadPageSetup(XmlReader reader, XlsPageSetupBase pageSetup)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException("pageSetup");
		}
		if (reader.LocalName != "pageSetup")
		{
			throw new XmlException("Element pageSetup does not support read.");
		}
		// The numeric paperSize is cast straight to the enum; a missing attribute means letter
		// size.
		if (reader.MoveToAttribute("paperSize"))
		{
			pageSetup.PaperSize = (PaperSizeType)XmlConvert.ToInt32(reader.Value);
		}
		else
		{
			pageSetup.PaperSize = PaperSizeType.PaperLetter;
		}
		if (reader.MoveToAttribute("scale"))
		{
			// Scale is clamped to 10..400, so 500 becomes 400 and 5 becomes 10; a missing scale
			// means 100.
			int zoom = XmlConvert.ToInt32(reader.Value);
			if (zoom > 400)
			{
				zoom = 400;
			}
			if (zoom < 10)
			{
				zoom = 10;
			}
			pageSetup.Zoom = zoom;
		}
		else
		{
			pageSetup.Zoom = 100;
		}
		if (reader.MoveToAttribute("useFirstPageNumber"))
		{
			// The attribute is true when an explicit number is used, hence the negation;
			// firstPageNumber is read only when AutoFirstPageNumber ends up false, including a
			// false value kept from before when the attribute is absent.
			pageSetup.AutoFirstPageNumber = !XmlConvert.ToBoolean(reader.Value);
		}
		if (!pageSetup.AutoFirstPageNumber && reader.MoveToAttribute("firstPageNumber"))
		{
			pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("fitToWidth"))
		{
			pageSetup.FitToPagesWide = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("fitToHeight"))
		{
			pageSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("pageOrder"))
		{
			pageSetup.Order = (OrderType)Enum.Parse(typeof(OrderType), reader.Value, ignoreCase: true);
		}
		// A "default" orientation, in any letter case, leaves Orientation unchanged; other names
		// parse case-insensitively, and an unknown name makes Enum.Parse throw.
		if (reader.MoveToAttribute("orientation") && reader.Value.ToLower() != "default")
		{
			pageSetup.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, ignoreCase: true);
		}
		if (reader.MoveToAttribute("blackAndWhite"))
		{
			pageSetup.BlackAndWhite = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("rightToLeft"))
		{
			pageSetup.Draft = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("cellComments"))
		{
			pageSetup.PrintComments = ParsePrintCommentType(reader.Value);
		}
		if (reader.MoveToAttribute("errors"))
		{
			pageSetup.PrintErrors = ParsePrintErrorsType(reader.Value);
		}
		if (reader.MoveToAttribute("horizontalDpi"))
		{
			pageSetup.HResolution = ParseIndexValue(reader.Value);
		}
		if (reader.MoveToAttribute("verticalDpi"))
		{
			pageSetup.VResolution = ParseIndexValue(reader.Value);
		}
		if (reader.MoveToAttribute("copies"))
		{
			pageSetup.Copies = XmlConvert.ToInt32(reader.Value);
		}
		XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
		// The relationship id lives in the relationships namespace and is stored only on
		// XlsPageSetup.
		if (xlsPageSetup != null && reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			xlsPageSetup.RelationId = reader.Value;
		}
		reader.MoveToElement();
		reader.Skip();
	}
}
