/*
 * Writes chart series extension data and per-point data label XML into an XmlWriter. Every element
 * and attribute name comes from RecordTableEnumerator.b, called with the method's local key.
 * WriteSeriesData emits an optional wrapper with up to two child blocks. WriteDataLabels writes
 * one data label entry: its index, layout, text, and number format. It then hands the remaining
 * label content to the three-argument WriteDataLabels overload before closing the entry.
 */
using System;
using System.Drawing;
using System.Xml;

using Color=System.Drawing.Color;

internal partial class ChartXmlWriter {

		private void WriteSeriesData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
		{
			// The key passed to every RecordTableEnumerator.b call in this method.
			int num = 17;
			MellaRio.Core.Spreadsheet.Charts.XlsChartDataPointsCollection xlsChartDataPointsCollection = (MellaRio.Core.Spreadsheet.Charts.XlsChartDataPointsCollection)serie.DataPoints;
			MellaRio.ExcelVersion version = serie.ParentChart.ParentWorkbook.Version;
			// Cell-sourced label values are written only for workbooks whose Version is
			// Version2013 or Version2016. Every other version skips that block.
			bool isNewVersion = version == MellaRio.ExcelVersion.Version2013 || version == MellaRio.ExcelVersion.Version2016;
			// Only the collection's DefaultDataPoint is checked, so a ValueFromCell set on an
			// individual point does not trigger output here.
			bool hasValueFromCell = isNewVersion && xlsChartDataPointsCollection.DefaultDataPoint.DataLabels != null && (xlsChartDataPointsCollection.DefaultDataPoint.DataLabels as MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels).ValueFromCell != null;
			bool? flag = serie.InvertNegaColor;
			// A null InvertNegaColor has no value, so it counts as false, the same as an explicit
			// false. The inverted color is also skipped when the area has no properties or its
			// background equals Color.FromArgb(255, 0, 0, 0).
			bool hasInvertColor = flag.HasValue && flag.Value && serie.Format.AreaProperties != null && serie.Format.AreaProperties.BackgroundColor != Color.FromArgb(255, 0, 0, 0);
			// When neither block applies, nothing is written, not even an empty wrapper.
			if (!hasValueFromCell && !hasInvertColor)
			{
				return;
			}
			// This outer element wraps whichever blocks follow and is closed by the final
			// WriteEndElement.
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
			if (hasValueFromCell)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				// The range address is the text of the innermost of three nested elements. The
				// three WriteEndElement calls below close them in reverse order.
				writer.WriteValue((xlsChartDataPointsCollection.DefaultDataPoint.DataLabels as MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels).ValueFromCell.RangeGlobalAddress2007);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			if (hasInvertColor)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				// The background color is written four elements deep. All four are closed before
				// the outer wrapper closes.
				ChartTextWriter.WriteColor(writer, serie.Format.AreaProperties.BackgroundColor);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		private void WriteDataLabels(System.Xml.XmlWriter writer, MellaRio.Core.IChartDataLabels dataLabels, int index, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
		{
			int num = 16;
			// Both null checks run before anything is written, so a bad argument leaves the writer
			// untouched.
			if (writer == null)
			{
				throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
			}
			if (dataLabels == null)
			{
				throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
			}
			MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels xlsChartDataLabels = dataLabels as MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels;
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
			// The index is written as its decimal string, for example 3 becomes "3".
			ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), index.ToString());
			if (xlsChartDataLabels.HasManualLayout)
			{
				ChartTextWriter.WriteManualLayout(writer, xlsChartDataLabels.ManualLayout);
			}
			else if (xlsChartDataLabels.TextArea.TextStream != null && xlsChartDataLabels.TextArea.TextStream.StreamPos > 0L)
			{
				writer.WriteEndElement();
				return;
			}
			if (xlsChartDataLabels.IsDelete)
			{
				ChartTextWriter.WriteBooleanElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), true);
			}
			ChartLayoutHolder layoutHolder = dataLabels as ChartLayoutHolder;
			ChartTextWriter.WriteLayoutStream(writer, (MellaRio.Core.IChartTextArea)layoutHolder);
			// Chart text is written when the label has non-empty text or when NoParseItem contains
			// the looked-up key. In both cases the workbook and 10 are passed along.
			if (!string.IsNullOrEmpty(layoutHolder.Text) || layoutHolder.NoParseItem.ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
			{
				MellaRio.Core.Spreadsheet.XlsWorkbook xlsWorkbook = chart.ParentWorkbook;
				ChartTextWriter.WriteChartText(writer, (MellaRio.Core.IChartTextArea)layoutHolder, xlsWorkbook, 10d);
			}
			// The fallback labels are reached through dataLabels.Parent, which is cast to
			// ChartDataPoint, and then that point's Parent, cast to ChartDataPointsCollection.
			MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels xlsChartDataLabels2 = ((MellaRio.Charts.ChartDataPointsCollection)((MellaRio.Charts.ChartDataPoint)dataLabels.Parent).Parent).DefaultDataPoint.DataLabels;
			// A label without its own format inherits the default point's format, but only when
			// that default is not source-linked.
			if (xlsChartDataLabels.NumberFormat == null && xlsChartDataLabels2.NumberFormat != null && !xlsChartDataLabels2.IsSourceLinked)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), xlsChartDataLabels2.NumberFormat);
				// This branch runs only when IsSourceLinked is false, so the second string is the
				// one written.
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), xlsChartDataLabels2.IsSourceLinked ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteEndElement();
			}
			else if (xlsChartDataLabels.NumberFormat != null)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), xlsChartDataLabels.NumberFormat);
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), xlsChartDataLabels.IsSourceLinked ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				writer.WriteEndElement();
			}
			// The overload writes the rest of the label content inside the still-open element.
			// That element is then closed on the next line.
			this.WriteDataLabels(writer, dataLabels, chart);
			writer.WriteEndElement();
		}
	}
