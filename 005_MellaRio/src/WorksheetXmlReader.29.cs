/*
 * Fills page-setup objects from worksheet XML. Reader calls are ordered as follows: each reader
 * method starts positioned on its element and ends with the reader past that element.
 * ReadPageSetupAttributes reads attributes only, applies defaults and clamps, and turns text
 * values into enums through the private parsers. ReadHeaderFooter reads byte flags from attributes
 * first and then child text elements, so the odd/even flag is known before header and footer
 * strings are assigned. ReadWorksheetPageSetup walks child elements and passes matching ones to
 * ReadHyperlink, together with the worksheet's hyperlink and relations collections.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlReader
{
	internal static void ReadPageSetupAttributes(XmlReader reader, MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetup)
	{
		int num = 9;
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		// The reader must sit on the expected element; any other local name is rejected before any
		// attribute is touched.
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		// Each MoveToAttribute leaves the reader on that attribute when found, and later lookups
		// still work because MoveToAttribute searches the whole element. When the paper size is
		// absent it is reset to PaperLetter rather than left as it was.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.PaperSize = (MellaRio.PaperSizeType)XmlConvert.ToInt32(reader.Value);
		}
		else
		{
			pageSetup.PaperSize = MellaRio.PaperSizeType.PaperLetter;
		}
		// Zoom is clamped to 10..400 and defaults to 100 when absent, so 500 becomes 400 and 5
		// becomes 10. Non-integer text throws FormatException from XmlConvert.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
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
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			// The stored flag is the inverse of the attribute, so "1" or "true" gives
			// AutoFirstPageNumber false. If the attribute is absent, the object's existing value
			// decides whether FirstPageNumber is read next.
			pageSetup.AutoFirstPageNumber = !XmlConvert.ToBoolean(reader.Value);
		}
		if (!pageSetup.AutoFirstPageNumber && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.FitToPagesWide = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			// Enum.Parse matches names case-insensitively and also accepts numeric text. Unknown
			// names throw ArgumentException.
			pageSetup.Order = (MellaRio.OrderType)Enum.Parse(typeof(MellaRio.OrderType), reader.Value, ignoreCase: true);
		}
		// When the lower-cased value equals this one string, Orientation is left unchanged instead
		// of being parsed.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)) && reader.Value.ToLower() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			pageSetup.Orientation = (MellaRio.PageOrientationType)Enum.Parse(typeof(MellaRio.PageOrientationType), reader.Value, ignoreCase: true);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.BlackAndWhite = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.Draft = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.PrintComments = ParsePrintComments(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.PrintErrors = ParsePrintErrors(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.HResolution = ParseFlexibleInt(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.VResolution = ParseFlexibleInt(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
		{
			pageSetup.Copies = XmlConvert.ToInt32(reader.Value);
		}
		MellaRio.Core.Spreadsheet.XlsPageSetup xlsPageSetup = pageSetup as MellaRio.Core.Spreadsheet.XlsPageSetup;
		// The relation id is read only from the relationships namespace, and only when the object
		// is the XlsPageSetup subtype.
		if (xlsPageSetup != null && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			xlsPageSetup.RelationId = reader.Value;
		}
		// MoveToElement returns from whichever attribute was visited last, so that Skip steps over
		// the whole element, including any children.
		reader.MoveToElement();
		reader.Skip();
	}

	internal static void ReadHeaderFooter(XmlReader reader, MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetup)
	{
		int num = 4;
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		// An empty element is stepped over without reading its attributes, so the four byte flags
		// keep their previous values.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		byte b;
		while (reader.MoveToNextAttribute())
		{
			string text = reader.LocalName;
			if (text == null)
			{
				continue;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
			{
				// byte.TryParse ignores values that are not 0..255 integers (for example "true" or
				// "300"), leaving the property unchanged rather than throwing.
				if (byte.TryParse(reader.Value, out b))
				{
					pageSetup.AlignWithMargins = b;
				}
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
			{
				if (byte.TryParse(reader.Value, out b))
				{
					pageSetup.DifferentFirst = b;
				}
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
			{
				if (byte.TryParse(reader.Value, out b))
				{
					pageSetup.ScaleWithDoc = b;
				}
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
			{
				if (byte.TryParse(reader.Value, out b))
				{
					pageSetup.DifferentOddEven = b;
				}
			}
		}
		// Read from the last attribute moves to the element's first child node. The loop stops at
		// the element's own end tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Whitespace, comments and other non-element nodes are skipped so that only child
			// elements are matched.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string value = reader.LocalName;
			if (value == null)
			{
				reader.Skip();
				continue;
			}
			// The name-to-index table is built on first use and kept in a static field, so later
			// calls reuse it.
			if (LookupTables2.bcxy == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 5);
				LookupTables2.bcxy = dictionary;
			}
			int index;
			if (!LookupTables2.bcxy.TryGetValue(value, out index))
			{
				reader.Skip();
				continue;
			}
			switch (index)
			{
			case 0:
			{
				// ReadElementContentAsString consumes the element through its end tag, so no Skip
				// follows in these cases.
				string text2 = reader.ReadElementContentAsString();
				pageSetup.FullHeaderString = text2;
				// Attributes were processed before the children, so DifferentOddEven is already
				// set here. A value of 1 also copies the full header into the odd header.
				if (pageSetup.DifferentOddEven == 1)
				{
					pageSetup.OddHeaderString = text2;
				}
				break;
			}
			case 1:
			{
				string text3 = reader.ReadElementContentAsString();
				pageSetup.FullFooterString = text3;
				if (pageSetup.DifferentOddEven == 1)
				{
					pageSetup.OddFooterString = text3;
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
		// Moves past the closing tag of the header/footer element.
		reader.Read();
	}

	private static MellaRio.PrintCommentType ParsePrintComments(string value)
	{
		int num = 13;
		string text = value;
		// A null value is rejected with the same exception as an unrecognised one.
		if (text == null)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		MellaRio.PrintCommentType result;
		// Matching is exact and case-sensitive against three names. Anything else throws
		// ArgumentOutOfRangeException.
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			result = MellaRio.PrintCommentType.InPlace;
		}
		else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			result = MellaRio.PrintCommentType.NoComments;
		}
		else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			result = MellaRio.PrintCommentType.SheetEnd;
		}
		else
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		return result;
	}

	private static MellaRio.PrintErrorsType ParsePrintErrors(string value)
	{
		int num = 15;
		string text = value;
		if (text == null)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		MellaRio.PrintErrorsType result;
		// Four names are accepted with exact, case-sensitive comparison. Any other value,
		// including null, throws ArgumentOutOfRangeException.
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			result = MellaRio.PrintErrorsType.Blank;
		}
		else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			result = MellaRio.PrintErrorsType.Dash;
		}
		else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			result = MellaRio.PrintErrorsType.Displayed;
		}
		else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			result = MellaRio.PrintErrorsType.NA;
		}
		else
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		return result;
	}

	private void ReadWorksheetPageSetup(XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
	{
		int num = 1;
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		// The hyperlink and relations collections are fetched once and shared by every
		// ReadHyperlink call in the loop.
		MellaRio.Core.Spreadsheet.Collections.XlsHyperLinksCollection xlsHyperLinksCollection = worksheet.InnerHyperLinks;
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relationsCollection = worksheet.DataHolder.uxg();
		// Read moves from the container element to its first child.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Only children whose local name matches this one string are passed to ReadHyperlink.
			// Each pass then calls Skip to advance the reader.
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
			{
				ReadHyperlink(reader, worksheet, xlsHyperLinksCollection, relationsCollection);
			}
			reader.Skip();
		}
		// Skip moves past the container's end tag.
		reader.Skip();
	}
}
