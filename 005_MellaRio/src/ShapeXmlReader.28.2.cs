/*
 * Reads page-setup and header/footer settings from XML into an XlsPageSetupBase, and walks a
 * worksheet element's children to pass matching entries to ReadHyperlink. Each reader method first
 * rejects null arguments and, in the page-setup and header/footer readers, an element with an
 * unexpected local name. Each one ends with the reader moved past the element it consumed, so the
 * caller can go on with the next sibling. ReadPageSetup takes every value from attributes, using
 * ParsePrintComments and ParsePrintErrors for two text-coded ones. ReadHeaderFooter reads four
 * byte flags from attributes, then text children through an index table built on first use.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ShapeXmlReader
{
	internal static void ReadPageSetup(XmlReader reader, XlsPageSetupBase pageSetup)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		// The reader must already be positioned on the page-setup element; its attributes are read
		// directly from there.
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException(RecordTableEnumerator.b("", 2));
		}

		// Paper size and zoom are the only settings reset to a default when their attribute is
		// absent; the others keep whatever pageSetup already held.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.PaperSize = (PaperSizeType)XmlConvert.ToInt32(reader.Value);
		}
		else
		{
			pageSetup.PaperSize = PaperSizeType.PaperLetter;
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			int zoom = XmlConvert.ToInt32(reader.Value);
			// Zoom is clamped to 10..400, so 500 is stored as 400, 5 as 10, and 75 stays 75; an
			// absent attribute gives 100.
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

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			// The attribute value is inverted, so "true" turns automatic numbering off.
			pageSetup.AutoFirstPageNumber = !XmlConvert.ToBoolean(reader.Value);
		}
		// The first page number is only taken when automatic numbering is off, which may come from
		// this attribute or from a value already on pageSetup.
		if (!pageSetup.AutoFirstPageNumber && reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.FitToPagesWide = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			// Enum.Parse ignores case here, and an unknown name throws rather than keeping the old
			// value.
			pageSetup.Order = (OrderType)Enum.Parse(typeof(OrderType), reader.Value, true);
		}
		// Orientation is left unchanged when the lowercased value equals one particular string.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)) && reader.Value.ToLower() != RecordTableEnumerator.b("", 2))
		{
			pageSetup.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.BlackAndWhite = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.Draft = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.PrintComments = ParsePrintComments(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.PrintErrors = ParsePrintErrors(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.HResolution = ParseIntValue(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.VResolution = ParseIntValue(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			pageSetup.Copies = XmlConvert.ToInt32(reader.Value);
		}

		// Only the XlsPageSetup subtype carries a relation id, which is read from a
		// namespace-qualified attribute.
		XlsPageSetup xlsPageSetup = (object)pageSetup as XlsPageSetup;
		if (xlsPageSetup != null && reader.MoveToAttribute(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2)))
		{
			xlsPageSetup.RelationId = reader.Value;
		}

		// MoveToElement returns from the last attribute visited to the element, so Skip moves past
		// the whole element and its contents.
		reader.MoveToElement();
		reader.Skip();
	}

	internal static void ReadHeaderFooter(XmlReader reader, XlsPageSetupBase pageSetup)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 10))
		{
			throw new XmlException(RecordTableEnumerator.b("", 10));
		}
		// An empty element has no children; its attributes are not read, so the flags keep their
		// previous values.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}

		byte value;
		while (reader.MoveToNextAttribute())
		{
			string attributeName = reader.LocalName;
			if (attributeName == null)
			{
				continue;
			}
			if (attributeName == RecordTableEnumerator.b("", 10))
			{
				// Values that do not parse as a byte, such as "true" or "300", are silently
				// ignored.
				if (byte.TryParse(reader.Value, out value))
				{
					pageSetup.AlignWithMargins = value;
				}
			}
			else if (attributeName == RecordTableEnumerator.b("", 10))
			{
				if (byte.TryParse(reader.Value, out value))
				{
					pageSetup.DifferentFirst = value;
				}
			}
			else if (attributeName == RecordTableEnumerator.b("", 10))
			{
				if (byte.TryParse(reader.Value, out value))
				{
					pageSetup.ScaleWithDoc = value;
				}
			}
			else if (attributeName == RecordTableEnumerator.b("", 10))
			{
				if (byte.TryParse(reader.Value, out value))
				{
					pageSetup.DifferentOddEven = value;
				}
			}
		}
		// Moves from the attributes into the first child node.
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			string elementName = reader.LocalName;
			if (elementName == null)
			{
				reader.Skip();
				continue;
			}

			// The name-to-index table is static and built on the first element seen, then reused
			// by later calls.
			if (ElementIndexTable.baxc == null)
			{
				Dictionary<string, int> indices = new Dictionary<string, int>(6);
				indices.Add(RecordTableEnumerator.b("", 10), 0);
				indices.Add(RecordTableEnumerator.b("", 10), 1);
				indices.Add(RecordTableEnumerator.b("", 10), 2);
				indices.Add(RecordTableEnumerator.b("", 10), 3);
				indices.Add(RecordTableEnumerator.b("", 10), 4);
				indices.Add(RecordTableEnumerator.b("", 10), 5);
				ElementIndexTable.baxc = indices;
			}

			int index;
			if (!ElementIndexTable.baxc.TryGetValue(elementName, out index))
			{
				// Unknown child elements are skipped whole, along with their subtrees.
				reader.Skip();
				continue;
			}

			switch (index)
			{
				case 0:
				{
					// ReadElementContentAsString already moves past the child, so no Skip follows
					// in these cases.
					string headerText = reader.ReadElementContentAsString();
					pageSetup.FullHeaderString = headerText;
					// Attributes are read before children, so DifferentOddEven is set by now; when
					// it is 1, the full header text is also stored as the odd-page header.
					if (pageSetup.DifferentOddEven == 1)
					{
						pageSetup.OddHeaderString = headerText;
					}
					break;
				}
				case 1:
				{
					string footerText = reader.ReadElementContentAsString();
					pageSetup.FullFooterString = footerText;
					if (pageSetup.DifferentOddEven == 1)
					{
						pageSetup.OddFooterString = footerText;
					}
					break;
				}
				case 2:
					pageSetup.FirstHeaderString = reader.ReadElementContentAsString();
					break;
				case 3:
					pageSetup.FirstFooterString = reader.ReadElementContentAsString();
					break;
				case 4:
					pageSetup.EvenHeaderString = reader.ReadElementContentAsString();
					break;
				case 5:
					pageSetup.EvenFooterString = reader.ReadElementContentAsString();
					break;
				default:
					reader.Skip();
					break;
			}
		}
		// Consumes the closing tag of the header/footer element.
		reader.Read();
	}

	/// <summary>
	/// Matching is exact and case-sensitive; null or any string outside the three known values
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	private static PrintCommentType ParsePrintComments(string value)
	{
		if (value == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
		}
		if (value == RecordTableEnumerator.b("", 18))
		{
			return PrintCommentType.InPlace;
		}
		if (value == RecordTableEnumerator.b("", 18))
		{
			return PrintCommentType.NoComments;
		}
		if (value == RecordTableEnumerator.b("", 18))
		{
			return PrintCommentType.SheetEnd;
		}
		throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
	}

	/// <summary>
	/// Like ParsePrintComments but with four accepted strings; null or any other value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static PrintErrorsType ParsePrintErrors(string value)
	{
		if (value == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
		}
		if (value == RecordTableEnumerator.b("", 8))
		{
			return PrintErrorsType.Blank;
		}
		if (value == RecordTableEnumerator.b("", 8))
		{
			return PrintErrorsType.Dash;
		}
		if (value == RecordTableEnumerator.b("", 8))
		{
			return PrintErrorsType.Displayed;
		}
		if (value == RecordTableEnumerator.b("", 8))
		{
			return PrintErrorsType.NA;
		}
		throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
	}

	private void ReadWorksheetElement(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}

		XlsHyperLinksCollection hyperLinks = worksheet.InnerHyperLinks;
		// The hyperlink collection and the relations are fetched once and shared by every
		// ReadHyperlink call in the loop.
		RelationsCollection relations = worksheet.DataHolder.uah();
		// Moves from the worksheet element to its first child.
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				this.ReadHyperlink(reader, worksheet, hyperLinks, relations);
			}
			// Skip runs after every node, including after ReadHyperlink, so each pass advances at
			// least one node.
			reader.Skip();
		}
		// Moves past the closing tag of the worksheet element.
		reader.Skip();
	}
}
