/*
 * Writes a chart series' label settings as XML through a caller-supplied XmlWriter.
 * WriteSeriesLabelFormat writes one format element from the series' default data labels.
 * WriteSeriesDataPoints writes an optional wrapper holding a cell-sourced label block, an inverted
 * negative fill block, or both. WriteDataLabels writes one indexed label element, picks its number
 * format from the label itself or from the default data point, then calls a three-argument
 * overload before closing the element. Each method opens and closes its own elements, so the
 * caller must place the writer where these elements belong.
 */
using System;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using System.Xml.Schema;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Collections;

internal partial class ChartSeriesWriter
{
	/// <summary>
	/// The format comes only from the default data point, so per-point number formats are not
	/// written here. The second attribute holds one of two fixed strings, chosen by IsSourceLinked.
	/// </summary>
	private void WriteSeriesLabelFormat(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (serie == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		XlsChartDataLabels dataLabels = (XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels;
		writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), dataLabels.NumberFormat);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), dataLabels.IsSourceLinked ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
		writer.WriteEndElement();
	}

	private void WriteSeriesDataPoints(XmlWriter writer, XlsChartSerie serie)
	{
		XlsChartDataPointsCollection dataPoints = (XlsChartDataPointsCollection)serie.DataPoints;
		ExcelVersion version = serie.ParentChart.ParentWorkbook.Version;
		// Cell-value labels are written only for the 2013 and 2016 versions. Any other version,
		// including 2007 and 2010, skips that block.
		bool supportsCellLabels = version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016;
		bool hasCellLabels = supportsCellLabels
			&& dataPoints.DefaultDataPoint.DataLabels != null
			&& ((XlsChartDataLabels)dataPoints.DefaultDataPoint.DataLabels).ValueFromCell != null;
		bool? invertNegativeColor = serie.InvertNegaColor;
		// InvertNegaColor must be explicitly true, so a null value counts as false. An area format
		// must also exist, with a background other than opaque black (ARGB 255,0,0,0).
		bool hasInvertedColor = invertNegativeColor.HasValue
			&& invertNegativeColor.Value
			&& serie.Format.AreaProperties != null
			&& serie.Format.AreaProperties.BackgroundColor != Color.FromArgb(255, 0, 0, 0);
		// When neither feature is present nothing is written, so no empty wrapper element appears.
		if (!hasCellLabels && !hasInvertedColor)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		if (hasCellLabels)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			// The range address is written as element text. hasCellLabels already guarantees that
			// DataLabels and ValueFromCell are non-null here.
			writer.WriteValue(((XlsChartDataLabels)dataPoints.DefaultDataPoint.DataLabels).ValueFromCell.RangeGlobalAddress2007);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		if (hasInvertedColor)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			// Four nested elements are open when the color is written, and they are closed in
			// reverse order.
			ChartXmlHelper.ayfe(writer, serie.Format.AreaProperties.BackgroundColor);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteDataLabels(XmlWriter writer, IChartDataLabels labels, int index, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (labels == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		XlsChartDataLabels dataLabels = (XlsChartDataLabels)labels;
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 13), index.ToString());
		// Without a manual layout, a text area whose dht has a positive StreamPos closes the
		// element right after the index. That skips the deletion flag, text, number format and the
		// overload call.
		if (dataLabels.HasManualLayout)
		{
			ChartXmlHelper.ayfe(writer, dataLabels.ManualLayout);
		}
		else if (dataLabels.TextArea.dht != null && dataLabels.TextArea.dht.StreamPos > 0L)
		{
			writer.WriteEndElement();
			return;
		}
		if (dataLabels.IsDelete)
		{
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 13), true);
		}
		// The code relies on labels also being a ChartTextArea, because the result of the as-cast
		// is used without a null check.
		ChartTextArea textArea = labels as ChartTextArea;
		ChartXmlHelper.ayfg(writer, (IChartTextArea)textArea);
		if (!string.IsNullOrEmpty(textArea.Text) || textArea.NoParseItem.ContainsKey(RecordTableEnumerator.b("", 13)))
		{
			XlsWorkbook parentWorkbook = chart.ParentWorkbook;
			ChartXmlHelper.ayff(writer, (IChartTextArea)textArea, (IWorkbook)parentWorkbook, 10.0);
		}
		// Walks from labels to its data point, then to the points collection, to reach the default
		// data labels. If labels does not sit inside a data point collection, the casts throw.
		XlsChartDataLabels defaultDataLabel = ((MellaRio.Charts.ChartDataPointsCollection)((MellaRio.Charts.ChartDataPoint)labels.Parent).Parent).DefaultDataPoint.DataLabels;
		// The label's own format wins when it is set. Otherwise the default's format is used only
		// when it is not source-linked. For example, own null with default "0.00" unlinked writes
		// "0.00" with the unlinked attribute value, while own null with a linked default writes no
		// format element.
		if (dataLabels.NumberFormat == null && defaultDataLabel.NumberFormat != null && !defaultDataLabel.IsSourceLinked)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), defaultDataLabel.NumberFormat);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), defaultDataLabel.IsSourceLinked ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13));
			writer.WriteEndElement();
		}
		else if (dataLabels.NumberFormat != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), dataLabels.NumberFormat);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), dataLabels.IsSourceLinked ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13));
			writer.WriteEndElement();
		}
		WriteDataLabels(writer, labels, chart);
		writer.WriteEndElement();
	}
}
