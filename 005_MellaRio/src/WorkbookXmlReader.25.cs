/*
 * Reads worksheet-level XML elements (header/footer text, sheet properties, hyperlinks, background
 * image) into worksheet and page-setup objects. Each reader method expects the XmlReader to be on
 * one named element and moves it onward so the caller can continue with the next sibling. The
 * parse helpers turn exact, case-sensitive attribute text into enum values and throw
 * ArgumentOutOfRangeException for null or unrecognised text. ReadBackgroundImage turns a
 * relationship id into a package item, loads it as a bitmap, and then deletes the relation and the
 * archive item.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Collections.Generic;
internal partial class WorkbookXmlReader
{
	// Methods
	internal static void ReadHeaderFooter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetupBase)
	{
		if (null == reader)
			throw new System.ArgumentNullException("reader");
		if (null == pageSetupBase)
			throw new System.ArgumentNullException("pageSetupBase");
		if (reader.LocalName != "headerFooter")
			throw new System.Xml.XmlException("Unexpected xml tag.");

		// An empty element has no children to walk, so only the final Read below runs and moves
		// past the element.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			// ReadElementContentAsString already moves past the element it reads, so a Skip is
			// only needed for children that are ignored and for non-element nodes.
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					string text = reader.LocalName;
					// Only the first-page header and footer are kept; every other child element is
					// skipped unread.
					if (text == "firstHeader")
					{
						pageSetupBase.FullHeaderString = reader.ReadElementContentAsString();
					}
					else if (text == "firstFooter")
					{
						pageSetupBase.FullFooterString = reader.ReadElementContentAsString();
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Moves past the end tag, or past the element itself when it was empty.
		reader.Read();
	}

	private static MellaRio.PrintErrorsType ParsePrintErrors(string sValue)
	{
		if (sValue == null)
			throw new ArgumentOutOfRangeException("sValue");
		// Matching is exact, so a value such as "Blank" falls through to the exception.
		if (sValue == "blank")
			return PrintErrorsType.Blank;
		if (sValue == "--")
			return PrintErrorsType.Dash;
		if (sValue == "displayed")
			return PrintErrorsType.Displayed;
		if (sValue == "#N/A")
			return PrintErrorsType.NA;
		throw new ArgumentOutOfRangeException("sValue");
	}

	private static MellaRio.PrintCommentType ParsePrintComments(string value)
	{
		if (null == value)
			throw new ArgumentOutOfRangeException("value");
		// The strings are compared exactly and do not depend on case.
		if (value == "inPlace")
			return PrintCommentType.InPlace;
		if (value == "asDisplayed")
			return PrintCommentType.NoComments;
		if (value == "atEnd")
			return PrintCommentType.SheetEnd;
		throw new ArgumentOutOfRangeException("value");
	}

	private void ReadSheetElements(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
	{
		if (null == reader)
			throw new System.ArgumentNullException("reader");
		if (null == worksheet)
			throw new System.ArgumentNullException("worksheet");

		// Both collections are fetched once and then passed to every hyperlink read in the loop
		// below.
		XlsHyperLinksCollection hyperLinkCollection = worksheet.InnerHyperLinks;
		RelationsCollection relationCollection = worksheet.DataHolder.GetRelations();
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.LocalName == "hyperlink")
			{
				this.ReadHyperlink(reader, worksheet, hyperLinkCollection, relationCollection);
			}
			reader.Skip();
		}
		// Skips the closing tag of the enclosing element.
		reader.Skip();
	}

	private void ReadSheetProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase worksheet)
	{
		if (null == reader)
			throw new System.ArgumentNullException("reader");
		if (null == worksheet)
			throw new System.ArgumentNullException("worksheet");

		if (reader.MoveToAttribute("codeName"))
		{
			worksheet.CodeName = reader.Value;
		}
		if (reader.MoveToAttribute("transitionEvaluation"))
		{
			worksheet.IsTransitionEvaluation = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		// Moves the reader back from an attribute to the element, so that IsEmptyElement and Read
		// act on the element and not on the last attribute read.
		reader.MoveToElement();

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					string attributeName = reader.LocalName;
					if (attributeName == "tabColor")
					{
						this.ReadColorAttributes(reader, worksheet.TabColorObject);
					}
					else if (attributeName == "outlinePr")
					{
						// The `as` cast gives null when PageSetupBase does not implement
						// IPageSetup, and the called method then throws ArgumentNullException.
						this.ReadSummaryFlags(reader, (worksheet.PageSetupBase as IPageSetup));
					}
					else if (attributeName == "pageSetUpPr")
					{
						this.ReadFitToPage(reader, (worksheet.PageSetupBase as IPageSetup));
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	private void ReadFitToPage(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
	{
		if (null == reader)
			throw new System.ArgumentNullException("reader");
		if (null == pageSetup)
			throw new System.ArgumentNullException("pageSetup");
		if (reader.LocalName != "pageSetUpPr")
			throw new System.Xml.XmlException();

		// When fitToPage is absent, IsFitToPage keeps its current value; XmlConvert.ToBoolean
		// accepts "true", "false", "1" and "0".
		if (reader.MoveToAttribute("fitToPage"))
		{
			pageSetup.IsFitToPage = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		reader.Read();
	}

	private void ReadSummaryFlags(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
	{
		if (null == reader)
			throw new System.ArgumentNullException("reader");
		if (null == pageSetup)
			throw new System.ArgumentNullException("pageSetup");

		if (reader.MoveToAttribute("summaryBelow"))
		{
			pageSetup.IsSummaryRowBelow = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("summaryRight"))
		{
			pageSetup.IsSummaryColumnRight = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		// Returns to the element first, so that Skip passes over the whole outlinePr element and
		// not just one attribute.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadBackgroundImage(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet, string sRelId)
	{
		if (null == reader)
			throw new System.ArgumentNullException("reader");
		if (null == worksheet)
			throw new System.ArgumentNullException("worksheet");
		if (null == sRelId)
			throw new System.ArgumentNullException("sRelId");

		// The image is found through the r:id attribute, which must be in the relationships
		// namespace; if it is missing, no image is loaded and the element is simply skipped.
		if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			string sRelations = reader.Value;
			var holder = worksheet.DataHolder;
			RelationsCollection allRelations = holder.GetRelations();
			var relation = allRelations[sRelations];
			var context = holder.GetChartContext();
			var item = context.GetItem(relation, sRelId);
			// The item's data is copied into a separate stream before it is decoded as an image.
			System.IO.Stream stream1 = new System.IO.MemoryStream();
			System.IO.MemoryStream data = (System.IO.MemoryStream)item.GetDataStream();
			data.WriteTo(stream1);
			worksheet.PageSetup.BackgoundImage = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream1);
			// Once the bitmap is loaded, both the relation entry and the package item are removed.
			allRelations.Remove(sRelations);
			context.GetArchive().RemoveItem(item.GetItemName());
		}
		reader.Skip();
	}
}
