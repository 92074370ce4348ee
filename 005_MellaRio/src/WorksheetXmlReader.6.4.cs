/*
 * Reads a worksheet's view and print settings from XML into an XlsWorksheet through one XmlReader
 * that all methods share and advance. ReadSheetView walks the child elements of the current
 * element, writing text values onto sheet properties and handing nested elements to
 * ReadSheetElements, ReadWorksheetChildren, ReadPageSetup or ReadVisibility. ReadSheetElements
 * passes its children on to ReadHeaderFooter, ReadPrintSetup or ReadPageMargins. Each method
 * expects the reader to be on the element it handles, and the caller's loop relies on where that
 * method leaves the reader.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader : XlsObject
{
	/// <summary>
	/// Matching goes by both local name and namespace URI, except for the last test, which checks
	/// the local name only. Unmatched nodes are skipped.
	/// </summary>
	private void ReadSheetView(XmlReader reader, XlsWorksheet sheet)
	{
		int stringId = 4;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		// MoveToElement returns the reader from any attribute to its owner element, so that
		// IsEmptyElement describes the element itself; an empty element changes nothing on the
		// sheet.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// Set before the loop as a default, so the page-break zoom stays 60 unless a matching
		// child supplies its own value.
		sheet.ZoomScalePageBreakView = 60;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Text-valued children follow one pattern: Read steps into the text node, Value is
			// converted, and Skip moves past that node. Enum.Parse throws ArgumentException on a
			// name that is not in ExcelColors, with case ignored.
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				sheet.TabKnownColor = (ExcelColors)Enum.Parse(typeof(ExcelColors), reader.Value, ignoreCase: true);
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				ReadSheetElements(reader, sheet);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				// XmlConvert.ToUInt16 throws FormatException on non-numeric text and
				// OverflowException outside 0 to 65535, which stops the whole read.
				sheet.ActivePane = XmlConvert.ToUInt16(reader.Value);
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				ReadWorksheetChildren(reader, sheet);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				sheet.HorizontalSplit = XmlConvert.ToUInt16(reader.Value);
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				sheet.FirstVisibleRow = XmlConvert.ToUInt16(reader.Value);
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				sheet.WindowTwo.aoae(XmlConvert.ToUInt16(reader.Value));
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				sheet.VerticalSplit = XmlConvert.ToUInt16(reader.Value);
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				sheet.FirstVisibleColumn = XmlConvert.ToUInt16(reader.Value);
				reader.Skip();
			}
			// For these children, the element's presence alone sets the flag or mode; any text
			// they hold is not read here.
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				sheet.WindowTwo.aoao(true);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				sheet.WindowTwo.aoat(true);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				sheet.DisplayPageBreaks = true;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				reader.Read();
				sheet.ZoomScalePageBreakView = XmlConvert.ToInt32(reader.Value);
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				sheet.ViewMode = ViewMode.Preview;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				// One value fills both Zoom and ZoomScaleNormal; a value of 85 leaves both at 85.
				reader.Read();
				sheet.Zoom = XmlConvert.ToInt32(reader.Value);
				sheet.ZoomScaleNormal = sheet.Zoom;
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				ReadPageSetup(reader, sheet);
			}
			// This if/else is the only place that skips an unmatched node. Without the Skip, an
			// unrecognised child would never be passed, and the loop would not reach the closing
			// EndElement.
			if (reader.LocalName == RecordTableEnumerator.b("", stringId))
			{
				ReadVisibility(reader, sheet);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Maps the element's text to a WorksheetVisibility by its position in SheetCellKey.azlp.
	/// </summary>
	private void ReadVisibility(XmlReader reader, XlsWorksheet sheet)
	{
		int stringId = 6;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		// ReadElementContentAsString consumes the whole element, end tag included, so the caller's
		// loop resumes on the following node.
		string text = reader.ReadElementContentAsString();
		// Array.IndexOf compares strings exactly, with case counted; if the text equals the entry
		// at position 2, Visibility becomes (WorksheetVisibility)2.
		int index = Array.IndexOf(SheetCellKey.azlp, text);
		// Text that is in no entry throws XmlException and does not fall back to a default.
		if (index < 0)
		{
			throw new XmlException();
		}
		sheet.Visibility = (WorksheetVisibility)index;
	}

	/// <summary>
	/// Handles the children of one nested element, with each child tested against three handlers.
	/// </summary>
	private void ReadSheetElements(XmlReader reader, XlsWorksheet sheet)
	{
		int stringId = 15;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Either of two local names routes to ReadHeaderFooter, which tells them apart by
			// reading LocalName again.
			if ((reader.LocalName == RecordTableEnumerator.b("", stringId) || reader.LocalName == RecordTableEnumerator.b("", stringId)) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				ReadHeaderFooter(reader, sheet);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				ReadPrintSetup(reader, sheet);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringId) && reader.NamespaceURI == RecordTableEnumerator.b("", stringId))
			{
				ReadPageMargins(reader, sheet);
			}
			// Runs after every child, matched or not, so each pass of the loop advances by one
			// node.
			reader.Skip();
		}
	}

	/// <summary>
	/// Reads only attributes of the current element; a missing attribute leaves that PageSetup
	/// property unchanged.
	/// </summary>
	private void ReadHeaderFooter(XmlReader reader, XlsWorksheet sheet)
	{
		int stringId = 2;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringId));
		}
		string text = reader.LocalName;
		// The explicit cast throws InvalidCastException if PageSetup holds some other
		// implementation.
		XlsPageSetup xlsPageSetup = (XlsPageSetup)sheet.PageSetup;
		if (text == RecordTableEnumerator.b("", stringId))
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringId), RecordTableEnumerator.b("", stringId)))
			{
				xlsPageSetup.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringId), RecordTableEnumerator.b("", stringId)))
			{
				xlsPageSetup.FullFooterString = reader.Value;
			}
		}
		else if (text == RecordTableEnumerator.b("", stringId))
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringId), RecordTableEnumerator.b("", stringId)))
			{
				xlsPageSetup.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringId), RecordTableEnumerator.b("", stringId)))
			{
				xlsPageSetup.FullHeaderString = reader.Value;
			}
		}
	}
}
