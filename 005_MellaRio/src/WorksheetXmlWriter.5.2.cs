/*
 * Writes a worksheet's print-related settings as XML through an XmlWriter: page breaks, a
 * sheet-options block and the page setup nested inside it. WriteSheetView2 opens one element,
 * writes optional children only when a setting differs from its default, and calls WriteSheetView,
 * WritePageSetup, WriteWorksheet and WritePrintOptions in a fixed order inside it. WritePageSetup
 * in turn writes the footer margin element, then the header one, then a page-setup attribute
 * element and the margins, all within one element. Each method here checks its writer and data
 * arguments before writing, and closes every element it opens.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System;

internal partial class WorksheetXmlWriter : BaseXmlWriter
{
	/// <summary>
	/// Writes one outer element, with a vertical-break group and a horizontal-break group inside it
	/// only when that list is non-null and non-empty. The outer element is written even when both
	/// lists are empty.
	/// </summary>
	private void WritePageBreaks(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17));
		if (sheet.VPageBreaks != null && sheet.VPageBreaks.Count > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17));
			foreach (XlsVPageBreak pageBreak in sheet.VPageBreaks)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17));
				// The written column is Column minus one, so a break at column 3 is written as 2.
				string column = Convert.ToString(pageBreak.Column - 1);
				writer.WriteElementString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), column);
				// The start row is written only when it is in 2..65536, so a break starting at row
				// 1 omits this element, and row 65536 is written as 65535. The end row below
				// follows the same rule.
				if (pageBreak.StartRow > 1 && pageBreak.StartRow <= 65536)
				{
					string startRow = Convert.ToString(pageBreak.StartRow - 1);
					writer.WriteElementString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), startRow);
				}
				if (pageBreak.EndRow > 1 && pageBreak.EndRow <= 65536)
				{
					string endRow = Convert.ToString(pageBreak.EndRow - 1);
					writer.WriteElementString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), endRow);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		if (sheet.HPageBreaks != null && sheet.HPageBreaks.Count > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17));
			foreach (XlsHPageBreak pageBreak in sheet.HPageBreaks)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17));
				// Unlike the column above, the row is written as stored, with nothing subtracted.
				int row = pageBreak.Row;
				string rowText = row.ToString();
				writer.WriteElementString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), rowText);
				// Start and end columns follow the same rule as the rows above, with 256 as the
				// upper bound: column 5 is written as 4, and column 1 is omitted.
				if (pageBreak.StartColumn > 1 && pageBreak.StartColumn <= 256)
				{
					string startColumn = Convert.ToString(pageBreak.StartColumn - 1);
					writer.WriteElementString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), startColumn);
				}
				if (pageBreak.EndColumn > 1 && pageBreak.EndColumn <= 256)
				{
					string endColumn = Convert.ToString(pageBreak.EndColumn - 1);
					writer.WriteElementString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 17), endColumn);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Children are written in a fixed sequence, so moving a call changes their order in the
	/// output.
	/// </summary>
	private void WriteSheetView2(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), (string)null);
		if (sheet.Visibility != WorksheetVisibility.Visible)
		{
			int visibility = (int)sheet.Visibility;
			// The enum's integer value is used as an index into QuinaryTokens, so every
			// WorksheetVisibility value other than Visible needs an entry at that index or the
			// lookup fails.
			this.WriteNamedElement(writer, RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), QuinaryTokens[visibility]);
		}
		this.WriteSheetView(writer, sheet);
		// The cast assumes PageSetup is an XlsPageSetup, and any other IPageSetup implementation
		// throws InvalidCastException here.
		XlsPageSetup pageSetup = (XlsPageSetup)sheet.PageSetup;
		if (pageSetup.IsFitToPage)
		{
			this.WriteElement(writer, RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16));
		}
		int tabColor = (int)sheet.TabKnownColor;
		// A value of -1 means no tab colour is set, and nothing is written.
		if (tabColor != -1)
		{
			this.WriteNamedElement(writer, RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), tabColor.ToString());
		}
		int zoomNormal = sheet.ZoomScaleNormal;
		// A normal zoom of 100 or 0 is omitted, while 85, for example, is written as "85".
		if (zoomNormal != 100 && zoomNormal != 0)
		{
			this.WriteNamedElement(writer, RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), zoomNormal.ToString());
		}
		int zoomPageBreak = sheet.ZoomScalePageBreakView;
		// Only 0 is skipped here, so a page-break-view zoom of 100 is still written, unlike the
		// normal zoom.
		if (zoomPageBreak != 0)
		{
			this.WriteNamedElement(writer, RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), zoomPageBreak.ToString());
		}
		this.WritePageSetup(writer, (IPageSetup)pageSetup);
		if (sheet.DisplayPageBreaks)
		{
			// DisplayPageBreaks is stored as an empty element, present when true and absent when
			// false; Preview mode below works the same way.
			writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16));
			writer.WriteEndElement();
		}
		if (sheet.ViewMode == ViewMode.Preview)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 16));
			writer.WriteEndElement();
		}
		this.WriteWorksheet(writer, sheet);
		// Print options are left out entirely when the page setup reports its settings as not
		// valid.
		if (!pageSetup.IsSettingsNotValid)
		{
			this.WritePrintOptions(writer, (IPageSetup)pageSetup);
		}
		writer.WriteEndElement();
	}

	private void WritePageSetup(XmlWriter writer, IPageSetup setup)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 3));
		}
		if (setup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 3));
		}
		XlsPageSetup pageSetup = (XlsPageSetup)setup;
		writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 3), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 3), (string)null);
		this.WriteMarginElement(writer, pageSetup, true);
		this.WriteMarginElement(writer, pageSetup, false);
		this.WritePageSetupAttributes(writer, pageSetup);
		this.WriteMargins(writer, pageSetup);
		writer.WriteEndElement();
	}

	private void WriteMarginElement(XmlWriter writer, XlsPageSetup pageSetup, bool isFooter)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15));
		}
		// A margin of exactly 0.5 inch with no text writes no element at all. A margin of 0.75
		// with empty text still writes the element, with only the margin attribute.
		double margin = isFooter ? pageSetup.FooterMarginInch : pageSetup.HeaderMarginInch;
		bool isCustomMargin = !(margin == 0.5);
		string text = isFooter ? pageSetup.FullFooterString : pageSetup.FullHeaderString;
		bool hasText = text != null && text.Length > 0;
		if (!isCustomMargin && !hasText)
		{
			return;
		}
		string elementName = isFooter
			? RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15)
			: RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15);
		writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15), elementName, (string)null);
		// XmlConvert.ToString formats the double independently of culture, so 0.75 is written as
		// "0.75" in any locale.
		writer.WriteAttributeString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15), (string)null, XmlConvert.ToString(margin));
		if (hasText)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 15), (string)null, text);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The element is always written, but each attribute only when it differs from a default: the
	/// first page number when it is not automatic, the orientation when it is not Portrait, and
	/// each centring flag when true. With every setting at its default, the element is empty.
	/// </summary>
	private void WritePageSetupAttributes(XmlWriter writer, XlsPageSetup pageSetup)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12));
		}
		PageOrientationType orientation = pageSetup.Orientation;
		writer.WriteStartElement(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), (string)null);
		if (!pageSetup.AutoFirstPageNumber)
		{
			int firstPageNumber = pageSetup.FirstPageNumber;
			writer.WriteAttributeString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), (string)null, firstPageNumber.ToString());
		}
		if (orientation != PageOrientationType.Portrait)
		{
			// Orientation is written through the enum's ToString, so the member name appears in
			// the XML, and renaming a PageOrientationType member changes the output.
			writer.WriteAttributeString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), (string)null, orientation.ToString());
		}
		if (pageSetup.CenterHorizontally)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), (string)null, RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12));
		}
		if (pageSetup.CenterVertically)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12), (string)null, RecordTableEnumerator.b("\0੹∯⃴␷〹⻻㓽㻿㣁䃃㇅", 12));
		}
		writer.WriteEndElement();
	}
}
