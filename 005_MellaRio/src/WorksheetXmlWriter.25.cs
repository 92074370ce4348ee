/*
 * Writes a worksheet's page and print settings as spreadsheet XML: the header/footer block, the
 * sheet properties block and the background picture, plus helpers that turn print enums into
 * attribute text. Each writer expects an open XmlWriter and emits a self-contained element, so the
 * caller decides the order of elements in the sheet. Most optional parts are skipped or reduced to
 * default-free attributes, so unchanged settings add little or no XML. Writing the background
 * picture also has side effects outside the XML: it saves the image through the workbook
 * serializer, registers its content type and adds a package relationship whose id the element
 * points to.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter
{
	internal static void WriteHeaderFooter(XmlWriter xmlWriter, IPageSetupBase pageSetup, SheetPartContext sheetPartContext)
	{
		bool flag = xmlWriter == null;
		if (flag)
		{
			throw new ArgumentNullException("xmlWriter");
		}
		bool flag2 = pageSetup == null;
		if (flag2)
		{
			throw new ArgumentNullException("pageSetup");
		}
		// The cast throws InvalidCastException when pageSetup is any IPageSetupBase other than
		// XlsPageSetupBase.
		XlsPageSetupBase xlsPageSetupBase = (XlsPageSetupBase)pageSetup;
		string fullHeaderString = xlsPageSetupBase.FullHeaderString;
		string fullFooterString = xlsPageSetupBase.FullFooterString;
		string firstHeaderString = xlsPageSetupBase.FirstHeaderString;
		string firstFooterString = xlsPageSetupBase.FirstFooterString;
		string oddHeaderString = xlsPageSetupBase.OddHeaderString;
		string oddFooterString = xlsPageSetupBase.OddFooterString;
		string evenHeaderString = xlsPageSetupBase.EvenHeaderString;
		string evenFooterString = xlsPageSetupBase.EvenFooterString;
		// With every flag at its default (align 1, oddEven 0, first 0, scale 1) and every string
		// null or empty, nothing is written at all. If only ScaleWithDoc is set to 0, the element
		// holds just scaleWithDoc="0".
		bool flag3 = xlsPageSetupBase.AlignWithMargins != 1
			|| xlsPageSetupBase.DifferentOddEven != 0
			|| xlsPageSetupBase.DifferentFirst != 0
			|| xlsPageSetupBase.ScaleWithDoc != 1
			|| !string.IsNullOrEmpty(fullHeaderString)
			|| !string.IsNullOrEmpty(fullFooterString)
			|| !string.IsNullOrEmpty(firstHeaderString)
			|| !string.IsNullOrEmpty(firstFooterString)
			|| !string.IsNullOrEmpty(oddHeaderString)
			|| !string.IsNullOrEmpty(oddFooterString)
			|| !string.IsNullOrEmpty(evenHeaderString)
			|| !string.IsNullOrEmpty(evenFooterString);
		if (!flag3)
		{
			return;
		}
		xmlWriter.WriteStartElement("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45());
		// Attributes must be written before any child element, so they come right after the start
		// tag.
		WriteIntAttributeIfChanged(xmlWriter, "alignWithMargins", (int)xlsPageSetupBase.AlignWithMargins, 1);
		WriteIntAttributeIfChanged(xmlWriter, "differentOddEven", (int)xlsPageSetupBase.DifferentOddEven, 0);
		WriteIntAttributeIfChanged(xmlWriter, "differentFirst", (int)xlsPageSetupBase.DifferentFirst, 0);
		WriteIntAttributeIfChanged(xmlWriter, "scaleWithDoc", (int)xlsPageSetupBase.ScaleWithDoc, 1);
		// When odd and even pages differ, only the odd and even strings are written and the full
		// strings are ignored, even if they are set.
		bool flag4 = xlsPageSetupBase.DifferentOddEven != 0;
		if (flag4)
		{
			bool flag5 = !string.IsNullOrEmpty(oddHeaderString);
			if (flag5)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), oddHeaderString);
			}
			bool flag6 = !string.IsNullOrEmpty(oddFooterString);
			if (flag6)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), oddFooterString);
			}
			bool flag7 = !string.IsNullOrEmpty(evenHeaderString);
			if (flag7)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), evenHeaderString);
			}
			bool flag8 = !string.IsNullOrEmpty(evenFooterString);
			if (flag8)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), evenFooterString);
			}
		}
		else
		{
			bool flag9 = !string.IsNullOrEmpty(fullHeaderString);
			if (flag9)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), fullHeaderString);
			}
			bool flag10 = !string.IsNullOrEmpty(fullFooterString);
			if (flag10)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), fullFooterString);
			}
		}
		// This tests for exactly 1, while the checks above test for nonzero. A DifferentFirst of 2
		// therefore writes the attribute but no first-page text.
		bool flag11 = xlsPageSetupBase.DifferentFirst == 1;
		if (flag11)
		{
			bool flag12 = !string.IsNullOrEmpty(firstHeaderString);
			if (flag12)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), firstHeaderString);
			}
			bool flag13 = !string.IsNullOrEmpty(firstFooterString);
			if (flag13)
			{
				xmlWriter.WriteElementString("headerFooter", sheetPartContext.__n7902699be42c8a8e46fbbb45(), firstFooterString);
			}
		}
		// Closes the element opened before the attributes, after all text children.
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Unlisted enum values throw instead of returning, so a returned value is never null.
	/// </summary>
	private static string GetPrintCommentsValue(PrintCommentType printCommentType)
	{
		string result = null;
		switch (printCommentType)
		{
		case PrintCommentType.InPlace:
			result = "asDisplayed";
			break;
		case PrintCommentType.NoComments:
			result = "none";
			break;
		case PrintCommentType.SheetEnd:
			result = "atEnd";
			break;
		default:
			throw new ArgumentOutOfRangeException("printCommentType");
		}
		return result;
	}

	/// <summary>
	/// The mapping is one to one, e.g. PrintErrorsType.NA becomes "NA". Any other value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static string GetPrintErrorsValue(PrintErrorsType printErrorsType)
	{
		string result = null;
		switch (printErrorsType)
		{
		case PrintErrorsType.Displayed:
			result = "displayed";
			break;
		case PrintErrorsType.Blank:
			result = "blank";
			break;
		case PrintErrorsType.Dash:
			result = "dash";
			break;
		case PrintErrorsType.NA:
			result = "NA";
			break;
		default:
			throw new ArgumentOutOfRangeException("printErrorsType");
		}
		return result;
	}

	/// <summary>
	/// Only CRLF pairs are collapsed, so "a\r\nb" becomes "a\nb", while a lone "\r" is kept. Null
	/// passes through unchanged.
	/// </summary>
	private string NormalizeText(string text)
	{
		if (text == null)
		{
			return null;
		}
		return text.Replace("\r\n", "\n");
	}

	private void WriteSheetProperties(XmlWriter xmlWriter, XlsWorksheet worksheet)
	{
		bool flag = xmlWriter == null;
		if (flag)
		{
			throw new ArgumentNullException("xmlWriter");
		}
		bool flag2 = worksheet == null;
		if (flag2)
		{
			throw new ArgumentNullException("worksheet");
		}
		xmlWriter.WriteStartElement("sheetPr");
		// The filterMode attribute takes its value from IsTransitionEvaluation, with false as the
		// default passed in.
		__n5feceb66ffc86f38d952786c(xmlWriter, "filterMode", worksheet.IsTransitionEvaluation, false);
		ExcelColors tabKnownColor = worksheet.TabKnownColor;
		string codeName = worksheet.CodeName;
		// The code name is written only when aibg.HasMacros is true and the name is non-empty.
		bool flag3 = aibg.HasMacros && codeName != null && codeName.Length > 0;
		if (flag3)
		{
			xmlWriter.WriteAttributeString("codeName", codeName);
		}
		// A theme colour writes its theme index and tint, and each of them is left out when it
		// holds -1. Otherwise an indexed colour is written unless TabKnownColor is -1, e.g. 10
		// gives indexed="10".
		bool flag4 = worksheet.TabColorObject.ColorType == ColorType.Theme;
		if (flag4)
		{
			xmlWriter.WriteStartElement("tabColor");
			bool flag5 = worksheet.TabColorObject.Value != -1;
			if (flag5)
			{
				XmlWriter xmlWriter2 = xmlWriter;
				string name = "theme";
				int value = worksheet.TabColorObject.Value;
				xmlWriter2.WriteAttributeString(name, value.ToString());
			}
			bool flag6 = worksheet.TabColorObject.Tint != -1.0;
			if (flag6)
			{
				xmlWriter.WriteAttributeString("tint", worksheet.TabColorObject.Tint.ToString());
			}
			xmlWriter.WriteEndElement();
		}
		else
		{
			bool flag7 = tabKnownColor != (ExcelColors)(-1);
			if (flag7)
			{
				xmlWriter.WriteStartElement("tabColor");
				XmlWriter xmlWriter3 = xmlWriter;
				string name2 = "indexed";
				int num = (int)tabKnownColor;
				xmlWriter3.WriteAttributeString(name2, num.ToString());
				xmlWriter.WriteEndElement();
			}
		}
		IPageSetup pageSetup = worksheet.PageSetup;
		// The outlinePr element appears only when at least one summary flag is false, and each
		// flag is passed with true as its default.
		bool flag8 = !pageSetup.IsSummaryColumnRight || !pageSetup.IsSummaryRowBelow;
		if (flag8)
		{
			xmlWriter.WriteStartElement("outlinePr");
			__n5feceb66ffc86f38d952786c(xmlWriter, "summaryRight", pageSetup.IsSummaryColumnRight, true);
			__n5feceb66ffc86f38d952786c(xmlWriter, "summaryBelow", pageSetup.IsSummaryRowBelow, true);
			xmlWriter.WriteEndElement();
		}
		// The pageSetUpPr element is written only when fit-to-page is on.
		bool flag9 = pageSetup.IsFitToPage;
		if (flag9)
		{
			xmlWriter.WriteStartElement("pageSetUpPr");
			__n5feceb66ffc86f38d952786c(xmlWriter, "fitToPage", pageSetup.IsFitToPage, false);
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// A null worksheet throws here. A worksheet with no background image writes nothing and
	/// changes nothing.
	/// </summary>
	private void WriteBackgroundPicture(XmlWriter xmlWriter, XlsWorksheet worksheet)
	{
		bool flag = xmlWriter == null;
		if (flag)
		{
			throw new ArgumentNullException("xmlWriter");
		}
		bool flag2 = worksheet != null;
		if (flag2)
		{
			System.Drawing.Image backgoundImage = worksheet.PageSetup.BackgoundImage;
			bool flag3 = backgoundImage != null;
			if (flag3)
			{
				ChartDataHolder dataHolder = worksheet.DataHolder;
				WorkbookSerializer workbookSerializer = dataHolder.umg();
				string extension;
				// The out extension keys the content-type map returned by akjr, so a second image
				// of the same format overwrites that same entry.
				string contentType = WorkbookSerializer.GetImageExtension(backgoundImage.RawFormat, out extension);
				workbookSerializer.akjr()[extension] = contentType;
				string imagePath = workbookSerializer.SaveImage(backgoundImage, null);
				RelationsCollection relationsCollection = dataHolder.umn();
				// A fresh relation id is generated on each call. The target gets a leading "/" so
				// the saved image path is rooted at the package.
				string key = relationsCollection.GenerateRelationId();
				relationsCollection[key] = new PackageRelationship("/" + imagePath, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
				xmlWriter.WriteStartElement("picture");
				// With a null namespace, XmlWriter resolves prefix "r" from the namespaces already
				// declared in scope when it writes the id attribute.
				xmlWriter.WriteAttributeString("r", "id", null, key);
				xmlWriter.WriteEndElement();
			}
		}
		else
		{
			throw new ArgumentNullException("worksheet");
		}
	}
}
