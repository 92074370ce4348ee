/*
 * Serializes spreadsheet charts to XML through a caller-supplied XmlWriter, checking arguments
 * before anything is written. WriteChartSheet produces a whole chart-sheet document: view settings
 * first, then sheet protection from the workbook's sheet writer, then page margins, page setup and
 * header/footer from static SheetXmlWriter4 helpers, then drawing references. WriteChartFrame
 * opens a chartSpace document in the drawingml chart namespace and writes its style, size, title
 * and shape properties. WriteDataTable writes a dTable element only for charts that have a data
 * table.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class ChartXmlWriter2
{
		internal void WriteChartSheet(System.Xml.XmlWriter writer, XlsChart chart, string drawingId)
		{
			if (writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
			}
			if (chart == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
			}
			// An empty id is rejected along with null, and both raise ArgumentOutOfRangeException
			// because drawingId later becomes an attribute value.
			if (drawingId == null || drawingId.Length == 0)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
			}
			writer.WriteStartDocument();
			writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
			writer.WriteElementString(RecordTableEnumerator.b("", 14), string.Empty);
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			SheetXmlWriter4.WriteIntAttribute(writer, RecordTableEnumerator.b("", 14), chart.Zoom, 100);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			SheetXmlWriter4.WriteBoolAttribute(writer, RecordTableEnumerator.b("", 14), chart.ZoomToFit, false);
			writer.WriteEndElement();
			writer.WriteEndElement();
			// The chart must belong to a workbook, because the sheet writer used for protection
			// and the legacy drawing reference comes from that workbook's data holder.
			XlsWorkbook xlsWorkbook = chart.ParentWorkbook;
			SheetXmlWriter4 sheetWriter = xlsWorkbook.DataHolder.GetSheetWriter();
			sheetWriter.WriteSheetProtection(writer, chart);
			// One TableNameProvider instance is shared by the margins, page setup and
			// header/footer helpers, in that order.
			TableNameProvider nameProvider = new TableNameProvider();
			SheetXmlWriter4.WritePageMargins(writer, chart.PageSetup, nameProvider);
			SheetXmlWriter4.WritePageSetup(writer, chart.PageSetup, nameProvider);
			SheetXmlWriter4.WriteHeaderFooter(writer, chart.PageSetupBase, nameProvider);
			writer.WriteStartElement("cPr");
			writer.WriteAttributeString("bwMode", "ctqwjtqr.", drawingId);
			writer.WriteEndElement();
			// Drawing references are written after the page-level elements and just before the
			// root is closed.
			sheetWriter.WriteLegacyDrawingReference(writer, chart);
			SheetXmlWriter4.WriteDrawingReferences(writer, chart, new StringLookupTable(), null);
			// Closes the root element opened at the start; the two nested view elements were
			// already closed right after the zoom attributes.
			writer.WriteEndElement();
		}

		public void WriteChartFrame(System.Xml.XmlWriter xmlWriter, XlsChart chart, string worksheetName)
		{
			int width = default(int);
			int height;
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("prqtllmgko");
			}
			if (chart == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
			}
			xmlWriter.WriteStartDocument(true);
			xmlWriter.WriteStartElement("c", "chartSpace", "http://schemas.openxmlformats.org/drawingml/chart");
			xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
			xmlWriter.WriteStartElement("style", null);
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
			xmlWriter.WriteAttributeString("val", "p");
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
			xmlWriter.WriteEndElement();
			// Width and height of zero or less fall back to fixed defaults; positive values are
			// truncated by the int cast, so Width 1234.9 gives 1234 and Width 0.0 gives 8666049.
			if (chart.Width > 0.0)
			{
				width = (int)chart.Width;
			}
			else
			{
				width = 8666049;
			}
			if (chart.Height > 0.0)
			{
				height = (int)chart.Height;
			}
			else
			{
				height = 6293304;
			}
			// The final size is passed as a System.Drawing.Size.
			SheetXmlWriter4.WriteChartSize(xmlWriter, new System.Drawing.Size(width, height));
			xmlWriter.WriteStartElement("roundedCorners", "http://schemas.openxmlformats.org/drawingml/chart");
			xmlWriter.WriteAttributeString("micrtskgt", string.Empty);
			xmlWriter.WriteStartElement("chart", "http://schemas.openxmlformats.org/drawingml/chart");
			xmlWriter.WriteStartElement("title", "http://schemas.openxmlformats.org/drawingml/chart");
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
			// The chart's Name is written as an attribute value inside the title element.
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), chart.Name);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement("tx", "http://schemas.openxmlformats.org/drawingml/chart");
			xmlWriter.WriteStartElement("rich", "http://schemas.openxmlformats.org/drawingml/chart");
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			// The layout is written with all four position and size arguments set to zero.
			DrawingShapeSerializer.WriteLayout(xmlWriter, "overlay", null, 0, 0, 0, 0);
			xmlWriter.WriteStartElement("spPr", "http://schemas.openxmlformats.org/drawingml/chart");
			xmlWriter.WriteStartElement("noFill", "http://schemas.openxmlformats.org/drawingml/2006/main");
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
			// worksheetName is written as an attribute value without any null or empty check.
			xmlWriter.WriteAttributeString("val", RecordTableEnumerator.b("", 12), worksheetName);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteElementString("autoTitleDeleted", "http://schemas.openxmlformats.org/drawingml/chart", string.Empty);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		private void WriteDataTable(XmlWriter writer, XlsChart chart)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (chart == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
			}
			// Charts without a data table return here, so no dTable element is emitted at all.
			if (!chart.HasDataTable)
			{
				return;
			}
			IChartDataTable chartDataTable = chart.DataTable;
			writer.WriteStartElement("dTable", "http://schemas.openxmlformats.org/drawingml/chart");
			// Each of the four boolean flags goes through WriteOptionalElement in this fixed
			// order: horizontal borders, vertical borders, outline, series keys.
			ChartXmlWriter.WriteOptionalElement(writer, "hBorders", chartDataTable.HasHorzBorder);
			ChartXmlWriter.WriteOptionalElement(writer, "vBorders", chartDataTable.HasVertBorder);
			ChartXmlWriter.WriteOptionalElement(writer, "outline", chartDataTable.HasBorders);
			ChartXmlWriter.WriteOptionalElement(writer, "showKeys", chartDataTable.ShowSeriesKeys);
			// The cast requires the text area to be a ChartTextArea2, and the text area is written
			// only when its paragraph type is Default.
			bool hasCustomParagraph = (((ChartTextArea2)chartDataTable.TextArea).ParagraphType != MellaRio.ChartParagraphType.Default);
			if (!hasCustomParagraph)
			{
				// The workbook is reached through the data table's parent chart, so the data table
				// must be a ChartDataTableXls whose Parent is an XlsChart.
				XlsWorkbook xlsWorkbook = ((chartDataTable as ChartDataTableXls).Parent as XlsChart).ParentWorkbook;
				this.WriteTextArea(writer, chartDataTable.TextArea, xlsWorkbook, 10.0);
			}
			writer.WriteEndElement();
		}

}
