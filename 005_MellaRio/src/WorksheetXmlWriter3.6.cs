/*
 * Serializes a worksheet's view and page settings as nested XML elements through the supplied
 * XmlWriter, with every element and attribute name taken from RecordTableEnumerator.b.
 * WriteSheetViews opens the outer element and writes its children in a fixed order: visibility,
 * the WriteWorksheet output, fit-to-page, tab color, zoom values, a page-setup block built by
 * WritePageSetup2, page-break and preview flags, pane and selection data from
 * WriteSheetViewContent, and finally WritePageSetup. Most values are written only when they differ
 * from a built-in default, so a sheet with default settings yields only the elements that are
 * written unconditionally. The call order fixes the order of child elements in the output.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter3 : BaseRecordWriter
{
	/// <summary>
	/// Each child is optional except the WriteWorksheet output, the page-setup block and the outer
	/// element itself, which are always written.
	/// </summary>
	private void WriteSheetViews(XmlWriter writer, XlsWorksheet sheet)
	{
		int nameKey = 9;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null);
		if (sheet.Visibility != WorksheetVisibility.Visible)
		{
			// The enum's integer value indexes SheetStateNames directly, so every non-Visible
			// member must map to a valid index in that array.
			int visibility = (int)sheet.Visibility;
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), SheetStateNames[visibility]);
		}
		this.WriteWorksheet(writer, sheet);
		XlsPageSetup pageSetup = (XlsPageSetup)sheet.PageSetup;
		if (pageSetup.IsFitToPage)
		{
			this.WriteElement(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey));
		}
		// A tab color of -1 produces no element; any other value is written as its integer text.
		int tabColor = (int)sheet.TabKnownColor;
		if (tabColor != -1)
		{
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), tabColor.ToString());
		}
		int zoomNormal = sheet.ZoomScaleNormal;
		// Both 100 and 0 are skipped, so a zoom of 75 writes "75" while 100 writes nothing.
		if (zoomNormal != 100 && zoomNormal != 0)
		{
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), zoomNormal.ToString());
		}
		int zoomPageBreak = sheet.ZoomScalePageBreakView;
		if (zoomPageBreak != 0)
		{
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), zoomPageBreak.ToString());
		}
		// Header, footer, layout and margin data go into one nested element that is always
		// emitted, even when all of its children are empty.
		this.WritePageSetup2(writer, (IPageSetup)pageSetup);
		if (sheet.DisplayPageBreaks)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey));
			writer.WriteEndElement();
		}
		if (sheet.ViewMode == ViewMode.Preview)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey));
			writer.WriteEndElement();
		}
		this.WriteSheetViewContent(writer, sheet);
		// When IsSettingsNotValid is true, this second page-setup write is omitted entirely.
		if (!pageSetup.IsSettingsNotValid)
		{
			this.WritePageSetup(writer, (IPageSetup)pageSetup);
		}
		// This closes the element opened at the top of the method, so every helper called above
		// must leave its own elements balanced.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Children come in a fixed order: header, footer, layout, then margins.
	/// </summary>
	private void WritePageSetup2(XmlWriter writer, IPageSetup setup)
	{
		int nameKey = 9;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		if (setup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		XlsPageSetup pageSetup = (XlsPageSetup)setup;
		writer.WriteStartElement(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null);
		this.WriteHeaderFooter(writer, pageSetup, true);
		this.WriteHeaderFooter(writer, pageSetup, false);
		this.WritePageLayout(writer, pageSetup);
		this.WritePageMargins(writer, pageSetup);
		writer.WriteEndElement();
	}

	private void WriteHeaderFooter(XmlWriter writer, XlsPageSetup pageSetup, bool isFooter)
	{
		int nameKey = 8;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		// With the default 0.5 margin and an empty or null text, nothing is written; a margin of
		// 0.3 with no text still writes the element with only the margin attribute.
		double margin = isFooter ? pageSetup.FooterMarginInch : pageSetup.HeaderMarginInch;
		bool hasMargin = margin != 0.5;
		string text = isFooter ? pageSetup.FullFooterString : pageSetup.FullHeaderString;
		bool hasText = text != null && text.Length > 0;
		if (!hasMargin && !hasText)
		{
			return;
		}
		string elementName = isFooter ? RecordTableEnumerator.b("", nameKey) : RecordTableEnumerator.b("", nameKey);
		writer.WriteStartElement(RecordTableEnumerator.b("", nameKey), elementName, null);
		// The margin attribute is always present once the element is written. XmlConvert gives
		// culture-invariant text, for example "0.3" rather than "0,3".
		writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, XmlConvert.ToString(margin));
		if (hasText)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, text);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The layout element is always written, even when no attributes apply.
	/// </summary>
	private void WritePageLayout(XmlWriter writer, XlsPageSetup pageSetup)
	{
		int nameKey = 3;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		PageOrientationType orientation = pageSetup.Orientation;
		writer.WriteStartElement(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null);
		// The first page number is written only when automatic numbering is off.
		if (!pageSetup.AutoFirstPageNumber)
		{
			int firstPageNumber = pageSetup.FirstPageNumber;
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, firstPageNumber.ToString());
		}
		if (orientation != PageOrientationType.Portrait)
		{
			// The enum member's name becomes the attribute text, so renaming a member changes the
			// output.
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, orientation.ToString());
		}
		if (pageSetup.CenterHorizontally)
		{
			// Each centering flag writes a fixed attribute value, and only when the flag is set.
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, RecordTableEnumerator.b("", nameKey));
		}
		if (pageSetup.CenterVertically)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, RecordTableEnumerator.b("", nameKey));
		}
		writer.WriteEndElement();
	}

	private void WritePageMargins(XmlWriter writer, XlsPageSetup pageSetup)
	{
		int nameKey = 3;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		// Like the layout element, this element is always written; with all defaults it stays
		// empty.
		writer.WriteStartElement(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null);
		double rightMargin = pageSetup.RightMargin;
		double leftMargin = pageSetup.LeftMargin;
		double topMargin = pageSetup.TopMargin;
		double bottomMargin = pageSetup.BottomMargin;
		// The defaults are 0.75 for left and right and 1 for top and bottom, and attributes are
		// written in the order right, left, bottom, top. A right margin of 0.5 writes "0.5"; 0.75
		// writes nothing.
		if (rightMargin != 0.75)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, XmlConvert.ToString(rightMargin));
		}
		if (leftMargin != 0.75)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, XmlConvert.ToString(leftMargin));
		}
		if (bottomMargin != 1d)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, XmlConvert.ToString(bottomMargin));
		}
		if (topMargin != 1d)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), null, XmlConvert.ToString(topMargin));
		}
		writer.WriteEndElement();
	}

	private void WriteSheetViewContent(XmlWriter writer, XlsWorksheet sheet)
	{
		int nameKey = 1;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", nameKey));
		}
		PaneInfo pane = sheet.Pane;
		List<SelectionInfo> selections = sheet.Selections;
		if (selections != null)
		{
			// The active-pane element is written only when there is more than one selection, and
			// the pane is read before the null check further down.
			if (selections.Count > 1)
			{
				ushort activePane = pane.GetActivePane();
				this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), activePane.ToString());
			}
			// The selection list is written whenever it is non-null, even when it is empty.
			this.WriteMergeCells(writer, selections);
		}
		// Without pane data, no split, top-row or freeze elements are written.
		if (pane == null)
		{
			return;
		}
		int horizontalSplit = pane.GetHorizontalSplit();
		int verticalSplit = pane.GetVerticalSplit();
		// The top row is written only when it is nonzero.
		if (sheet.WindowTwo.GetTopRow() != 0)
		{
			ushort topRow = sheet.WindowTwo.GetTopRow();
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), topRow.ToString());
		}
		if (horizontalSplit != 0)
		{
			// Each nonzero split writes two elements, its split value and then the first row or
			// column shown after it.
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), horizontalSplit.ToString());
			int firstRow = pane.GetFirstRow();
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), firstRow.ToString());
		}
		if (verticalSplit != 0)
		{
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), verticalSplit.ToString());
			int firstColumn = pane.GetFirstColumn();
			this.WriteElementWithValue(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey), firstColumn.ToString());
		}
		SettingsFlags windowSettings = sheet.WindowTwo;
		// These two flags are checked independently, so both empty elements can be written.
		if (windowSettings.IsFrozen())
		{
			this.WriteElement(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey));
		}
		if (windowSettings.IsFrozenNoSplit())
		{
			this.WriteElement(writer, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey));
		}
	}
}
