/*
 * Writes parts of a worksheet's XML for the 2007 spreadsheet format: comment authors, the
 * used-range dimension, the sheet view with its pane and selection, the sheet list, and sheet XML
 * copied from a stream. Each method takes an XmlWriter already placed inside its parent element
 * and writes one element with its children. WriteSheetViews calls WritePane and then
 * WriteSelections after all of its own attributes, so the child elements follow the attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Excel2007Writer
{
	/// <summary>
	/// Writes an authors element with one author per distinct name, in order of first appearance,
	/// and returns each name's index. For comments by A, B, A it writes A and B and returns A=0,
	/// B=1. When the sheet has no comments, nothing is written and the result is null, so callers
	/// must check for null before looking up an index.
	/// </summary>
	private IDictionary<string, int> WriteCommentAuthors(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		XlsCommentsCollection xlsCommentsCollection = sheet.InnerComments;
		int authorIndex = 0;
		IDictionary<string, int> dictionary = null;
		int count = xlsCommentsCollection.Count;
		if (count > 0)
		{
			dictionary = new Dictionary<string, int>();
			writer.WriteStartElement("authors");
			for (int i = 0; i < count; i++)
			{
				ICommentShape commentShape = xlsCommentsCollection[i];
				string key = commentShape.Author;
				if (!dictionary.ContainsKey(key))
				{
					writer.WriteElementString("author", key);
					dictionary.Add(key, authorIndex);
					authorIndex++;
				}
			}
			writer.WriteEndElement();
		}
		return dictionary;
	}

	private void WriteDimension(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// The dimension is written only when the sheet has a positive first row and column and its
		// last column fits within the workbook's column limit; otherwise the element is left out.
		if (sheet.FirstRow > 0 && sheet.FirstColumn > 0 && sheet.LastColumn <= sheet.Workbook.MaxColumnCount)
		{
			writer.WriteStartElement("dimension");
			writer.WriteAttributeString("ref", sheet.AllocatedRange.RangeAddressLocal);
			writer.WriteEndElement();
		}
	}

	private void WriteSheetViews(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		writer.WriteStartElement("sheetViews");
		writer.WriteStartElement("sheetView");
		IWorkbook book = sheet.Workbook;
		WriteBoolAttribute(writer, "windowProtection", book.IsWindowProtection, false);
		IXLSRange topLeftCell = sheet.TopLeftCell;
		// The sheet's own top-left cell is used only when panes are not frozen and it is not the
		// first cell of the sheet. In every other case the stored TopLeftCellOfSheet text is
		// written, but only if it is not empty.
		if (!sheet.IsFreezePanes && topLeftCell != null && (topLeftCell.Row != 1 || topLeftCell.Column != 1))
		{
			writer.WriteAttributeString("topLeftCell", topLeftCell.RangeAddressLocal);
		}
		else if (sheet.TopLeftCellOfSheet != string.Empty)
		{
			writer.WriteAttributeString("topLeftCell", sheet.TopLeftCellOfSheet);
		}
		WriteBoolAttribute(writer, "showGridLines", sheet.GridLinesVisible, true);
		WriteBoolAttribute(writer, "showRowColHeaders", sheet.RowColumnHeadersVisible, true);
		WriteBoolAttribute(writer, "showZeros", sheet.IsDisplayZeros, true);
		WriteIntAttribute(writer, "zoomScale", sheet.Excel2007ZoomScale, 100);
		WriteIntAttribute(writer, "zoomScaleNormal", sheet.RealZoomScaleNormal, 0);
		WriteIntAttribute(writer, "zoomScalePageBreakView", sheet.RealZoomScalePageBreakView, 0);
		WriteIntAttribute(writer, "zoomScalePageLayoutView", sheet.RealZoomScalePageLayoutView, 0);
		WriteBoolAttribute(writer, "rightToLeft", sheet.IsRightToLeft, false);
		if (!sheet.WindowTwo.IsDefaultGridColor())
		{
			writer.WriteAttributeString("defaultGridColor", "0");
			writer.WriteAttributeString("gridLineColor", ((int)sheet.GridLineColor).ToString());
		}
		// A selected sheet gets tabSelected and no view attribute. Only an unselected sheet has
		// its view mode written, and a mode other than the three listed writes no view attribute.
		if (sheet.WindowTwo.IsSelected())
		{
			writer.WriteAttributeString("tabSelected", "1");
		}
		else
		{
			switch (sheet.ViewMode)
			{
			case ViewMode.Normal:
				writer.WriteAttributeString("view", "normal");
				break;
			case ViewMode.Preview:
				writer.WriteAttributeString("view", "pageBreakPreview");
				break;
			case ViewMode.Layout:
				writer.WriteAttributeString("view", "pageLayout");
				break;
			}
		}
		// Every attribute must be written before WritePane and WriteSelections add child elements,
		// because XmlWriter cannot add attributes to an element once it has content.
		writer.WriteAttributeString("workbookViewId", "0");
		WritePane(writer, sheet);
		WriteSelections(writer, sheet);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteSelections(XmlWriter writer, XlsWorksheet sheet)
	{
		IXLSRange selection = sheet.GetSelectedRange();
		if (selection == null)
		{
			return;
		}
		// The same address is used for both sqref and activeCell, so the active cell is given as
		// the whole selected range.
		string address = selection.RangeAddressLocal;
		writer.WriteStartElement("selection");
		if (sheet.Pane != null)
		{
			writer.WriteAttributeString("activePane", ((PaneSettings.ActivePane)EncodeRecordFlags(sheet.Pane)).ToString());
		}
		writer.WriteAttributeString("sqref", address);
		writer.WriteAttributeString("activeCell", address);
		writer.WriteEndElement();
	}

	private void WritePane(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		// Returns early when the sheet is neither frozen nor split, and again when the pane record
		// has no positive split in either direction. In both cases no pane element is written.
		if (!sheet.IsFreezePanes && sheet.VerticalSplit == 0 && sheet.HorizontalSplit == 0)
		{
			return;
		}
		BiffRecord65 pane = sheet.Pane;
		if (pane == null || (pane.GetXSplit() <= 0 && pane.GetYSplit() <= 0))
		{
			return;
		}
		writer.WriteStartElement("pane");
		WriteIntAttribute(writer, "xSplit", pane.GetXSplit(), 0);
		WriteIntAttribute(writer, "ySplit", pane.GetYSplit(), 0);
		// The pane record's top row and left column are passed to GetCellName with one added to
		// each, so a pane that starts at the first row and column passes 1 and 1.
		string value = CellAddress.GetCellName(pane.GetTopRow() + 1, pane.GetLeftColumn() + 1);
		writer.WriteAttributeString("topLeftCell", value);
		string value2 = ((PaneSettings.ActivePane)pane.GetActivePane()).ToString();
		writer.WriteAttributeString("activePane", value2);
		BiffRecord574 windowTwo = sheet.WindowTwo;
		if (windowTwo.IsFrozen())
		{
			// A frozen pane is written as "frozen" when it has no split, and as "frozenSplit"
			// otherwise.
			string state = windowTwo.IsFrozenNoSplit() ? "frozen" : "frozenSplit";
			writer.WriteAttributeString("state", state);
		}
		writer.WriteEndElement();
	}

	private void WriteRawSheet(XmlWriter writer, Stream stream)
	{
		CopyElementFromStream(writer, stream, "worksheet");
	}

	public static void CopyElementFromStream(XmlWriter writer, Stream stream, string elementName)
	{
		// A null or empty stream writes nothing. Otherwise the stream is rewound, so its current
		// position does not matter.
		if (stream == null || stream.Length <= 0)
		{
			return;
		}
		stream.Position = 0L;
		XmlReader xmlReader = UtilityMethods.CreateReader(stream);
		while (xmlReader.Name == elementName || xmlReader.Name == "definedNames")
		{
			xmlReader.Read();
		}
		// WriteNode copies the current node and moves the reader past it. Copying stops at an end
		// tag named elementName or definedNames, or at the end of the stream.
		while (!xmlReader.EOF)
		{
			if (xmlReader.Name == elementName || xmlReader.Name == "definedNames")
			{
				if (xmlReader.NodeType == XmlNodeType.EndElement)
				{
					return;
				}
			}
			writer.WriteNode(xmlReader, false);
		}
	}

	private void WriteNamedValue(XmlWriter writer, string name, PackageRelationship2 relation)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		if (relation == null)
		{
			throw new ArgumentNullException("col");
		}
		// Writes a col element whose min comes from name, whose width and max come from the
		// relation's target and type, and which is marked customWidth only when the relation is
		// external.
		writer.WriteStartElement("col");
		writer.WriteAttributeString("min", name);
		writer.WriteAttributeString("width", relation.GetTarget());
		writer.WriteAttributeString("max", relation.GetRelationType());
		if (relation.IsExternal())
		{
			writer.WriteAttributeString("customWidth", "1");
		}
		writer.WriteEndElement();
	}

	private void WriteTabSheets(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement("sheets");
		ITabSheets tabSheets = workbook.TabSheets;
		int count = tabSheets.Count;
		for (int i = 0; i < count; i++)
		{
			// Only tab sheets whose shapeMap is set are written into the sheets list. The others
			// are left out, so the list can hold fewer entries than TabSheets.Count.
			if (((XlsWorksheetBase)tabSheets[i]).shapeMap != null)
			{
				WriteSheet(writer, tabSheets[i]);
			}
		}
		writer.WriteEndElement();
	}
}
