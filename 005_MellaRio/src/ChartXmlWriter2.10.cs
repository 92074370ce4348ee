/*
 * Writes the data-label parts of chart series XML through an XmlWriter that the caller has already
 * positioned. WriteSeriesDataLabels adds a wrapper element only when a cell-range label source or
 * an inverted negative fill applies. WriteDataLabels writes one label: its index, then its layout,
 * text and number format, and then hands off to a three-argument overload. Each method closes
 * every element it opens before it returns.
 */
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Windows.Forms;

using MellaRio;
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using System.Xml;
using System.CodeDom.Compiler;

internal partial class ChartXmlWriter2
	{
		private void WriteSeriesDataLabels(XmlWriter writer, XlsChartSerie serie)
		{
			XlsChartDataPointsCollection dataPoints = (XlsChartDataPointsCollection) serie.DataPoints;
			ExcelVersion version = serie.ParentChart.ParentWorkbook.Version;
			// A cell range is written only for a Version2013 or Version2016 workbook whose default
			// labels take their value from a cell, so a Version2010 workbook skips it even when
			// ValueFromCell is set.
			bool writeCellRange = (version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
				&& dataPoints.DefaultDataPoint.DataLabels != null
				&& ((XlsChartDataLabels)dataPoints.DefaultDataPoint.DataLabels).ValueFromCell != null;
			// The fill is written only when InvertNegaColor is true and the background is not
			// opaque black, that is, not ARGB (255, 0, 0, 0).
			bool writeInvertColor = serie.InvertNegaColor.HasValue && serie.InvertNegaColor.Value
				&& serie.Format.AreaProperties != null
				&& serie.Format.AreaProperties.BackgroundColor != Color.FromArgb(255, 0, 0, 0);
			// When neither case applies, no wrapper element is written at all.
			if (!writeCellRange && !writeInvertColor)
			{
				return;
			}
			// This wrapper is closed at the last WriteEndElement, so both optional children nest
			// inside it.
			writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			if (writeCellRange)
			{
				writer.WriteStartElement("inv_color", "c");
				writer.WriteAttributeString("v", "1");
				writer.WriteAttributeString("c", "1");
				writer.WriteStartElement(RecordTableEnumerator.b("", 0));
				writer.WriteStartElement("c:f");
				// The source cell's range address, in its 2007 form, becomes the formula text.
				writer.WriteValue(((XlsChartDataLabels)dataPoints.DefaultDataPoint.DataLabels).ValueFromCell.RangeGlobalAddress2007);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			if (writeInvertColor)
			{
				writer.WriteStartElement("inv_color");
				writer.WriteAttributeString("v", "1");
				writer.WriteAttributeString("c", "1");
				writer.WriteStartElement("c:spPr");
				writer.WriteStartElement("a:solidFill");
				writer.WriteStartElement("a:srgbClr");
				ChartXmlWriter.WriteColorValue(writer, serie.Format.AreaProperties.BackgroundColor);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, int index, XlsChart chart)
		{
			XlsWorkbook workbook;
			if (writer == null)
			{
				throw new ArgumentNullException("w");
			}
			if (dataLabels == null)
			{
				throw new ArgumentNullException("item");
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("", 17), index.ToString());
			// Without a manual layout, a text area whose die record has a positive stream position
			// ends the element straight after the index.
			if (((XlsChartDataLabels)dataLabels).HasManualLayout)
			{
				ChartXmlWriter.WriteTextPropertySet(writer, ((XlsChartDataLabels)dataLabels).ManualLayout);
			}
			else if (((XlsChartDataLabels)dataLabels).TextArea.die != null
				&& ((XlsChartDataLabels)dataLabels).TextArea.die.StreamPos > 0L)
			{
				writer.WriteEndElement();
				return;
			}
			if (((XlsChartDataLabels)dataLabels).IsDelete)
			{
				ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 17), true);
			}
			ChartTextArea2 textArea = dataLabels as ChartTextArea2;
			ChartXmlWriter.WriteLayoutStream(writer, (IChartTextArea)textArea);
			if (!string.IsNullOrEmpty(textArea.Text) || textArea.NoParseItem.ContainsKey(RecordTableEnumerator.b("", 17)))
			{
				workbook = chart.ParentWorkbook;
				ChartXmlWriter.WriteChartTextArea(writer, (IChartTextArea)textArea, (IWorkbook)workbook, 10d);
			}
			// The default labels are found through the Parent chain, which the casts require to be
			// a ChartDataPoint inside a ChartDataPointsCollection.
			XlsChartDataLabels item = ((ChartDataPointsCollection)((ChartDataPoint)dataLabels.Parent).Parent).DefaultDataPoint.DataLabels;
			// The label's own format takes precedence; otherwise the default's format is used only
			// when it is not source-linked, so sourceLinked is written as "0" here.
			if (((XlsChartDataLabels)dataLabels).NumberFormat == null && item.NumberFormat != null && !item.IsSourceLinked)
			{
				writer.WriteStartElement("numFmt", RecordTableEnumerator.b("", 17));
				writer.WriteAttributeString("formatCode", item.NumberFormat);
				writer.WriteAttributeString("sourceLinked", item.IsSourceLinked ? "1" : "0");
				writer.WriteEndElement();
			}
			else if (((XlsChartDataLabels)dataLabels).NumberFormat != null)
			{
				writer.WriteStartElement("numFmt", RecordTableEnumerator.b("", 17));
				writer.WriteAttributeString("formatCode", ((XlsChartDataLabels)dataLabels).NumberFormat);
				writer.WriteAttributeString("sourceLinked", ((XlsChartDataLabels)dataLabels).IsSourceLinked ? "1" : "0");
				writer.WriteEndElement();
			}
			// The overload writes the remaining label content before this element closes.
			this.WriteDataLabels(writer, dataLabels, chart);
			writer.WriteEndElement();
		}
	}
