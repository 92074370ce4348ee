/*
 * Serializes a chart series' data labels, label text properties, vary-colors flag and whole series
 * bodies as XML through an XmlWriter. WriteSeriesDataLabels and WriteSeriesPercent share one fixed
 * write order (header, data labels, trend lines, error bars, category data, value data, data
 * points) and differ only in the optional Percent element. Both call WriteDataLabels only when the
 * default data point has labels, and WriteDataLabels may call WriteTextArea for the label text.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartSeriesWriter
{
	private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (dataLabels == null)
		{
			throw new ArgumentNullException("dataLabels");
		}

		// dataLabels must be an XlsChartDataLabels whose Parent is an IChartDataPoint, or these
		// as-casts give null and the member reads that follow throw.
		XlsChartDataLabels labels = dataLabels as XlsChartDataLabels;
		bool isDefault = (dataLabels.Parent as IChartDataPoint).IsDefault;
		ChartXmlHelper.ayfe(writer, (IChartFillBorder)labels.FrameFormat, chart, false, false, chart.XlsChartFormat.HasWedgeCallout);

		if (isDefault || labels.ParagraphType == ChartParagraphType.Default)
		{
			this.WriteTextArea(writer, (IChartTextArea)dataLabels, chart.Workbook, 10.0);
		}

		// The enum's default value writes no Position element at all; any other value is cast
		// straight to XLSXDataLabelPos, so the two enums must share underlying numbers.
		DataLabelPositionType position = dataLabels.Position;
		if (position != default(DataLabelPositionType))
		{
			XLSXDataLabelPos xlsxPosition = (XLSXDataLabelPos)position;
			// Moved has no matching output position, so it is written as bestFit.
			if (position == DataLabelPositionType.Moved)
			{
				xlsxPosition = XLSXDataLabelPos.bestFit;
			}
			ChartXmlHelper.ayfe(writer, "Position", xlsxPosition.ToString());
		}

		// For ScatterLineMarkers every one of the six flags below is written, even when false;
		// otherwise a flag is written only when it is set or its matching labels field is true.
		bool isScatter = chart.DestinationType == ExcelChartType.ScatterLineMarkers;

		if (labels.dde || dataLabels.HasLegendKey || isScatter)
		{
			ChartXmlHelper.ayfe(writer, "LegendKey", dataLabels.HasLegendKey);
		}
		if (labels.dda || dataLabels.HasValue || isScatter)
		{
			ChartXmlHelper.ayfe(writer, "Value", dataLabels.HasValue);
		}
		if (labels.ddc || dataLabels.HasCategoryName || isScatter)
		{
			ChartXmlHelper.ayfe(writer, "CategoryName", dataLabels.HasCategoryName);
		}
		if (labels.ddd || dataLabels.HasPercentage || isScatter)
		{
			// When a percentage is shown and a text area exists, the text area's own HasPercentage
			// is written instead of the label's.
			if (dataLabels.HasPercentage && labels.TextArea != null)
			{
				ChartXmlHelper.ayfe(writer, "Percentage", labels.TextArea.HasPercentage);
			}
			else
			{
				ChartXmlHelper.ayfe(writer, "Percentage", dataLabels.HasPercentage);
			}
		}
		if (labels.evnelin || dataLabels.HasBubbleSize || isScatter)
		{
			ChartXmlHelper.ayfe(writer, "BubbleSize", dataLabels.HasBubbleSize);
		}
		if (labels.ddb || dataLabels.HasSeriesName || isScatter)
		{
			ChartXmlHelper.ayfe(writer, "SeriesName", dataLabels.HasSeriesName);
		}

		// Leader lines are written for pie charts except PieOfPie.
		if (chart.IsChartPie && chart.ChartType != ExcelChartType.PieOfPie)
		{
			ChartXmlHelper.ayfe(writer, "LeaderLines", chart.XlsChartFormat.IsShowLeaderLines);
		}

		ExcelVersion version = chart.ParentWorkbook.Version;
		// The extension block is written only for these two workbook versions, and only for the
		// default data point when leader lines, a value-from-cell source or a wedge callout is in
		// use.
		if (version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
		{
			bool needsExtension = chart.XlsChartFormat.IsShowLeaderLines
				|| labels.ValueFromCell != null
				|| chart.XlsChartFormat.HasWedgeCallout;
			if (needsExtension && isDefault)
			{
				writer.WriteStartElement("ExtensionList", "ChartNamespace");
				writer.WriteStartElement("Extension", "ChartNamespace");
				writer.WriteAttributeString("uri", "ExtensionUri");
				writer.WriteAttributeString("Namespace", "ExtensionNamespace");
				writer.WriteStartElement("LeaderLines");
				// The val attribute is written even when leader lines are off, since a callout or
				// cell range alone can open this block.
				string value = chart.XlsChartFormat.IsShowLeaderLines ? "1" : "0";
				writer.WriteAttributeString("val", value);
				writer.WriteEndElement();

				if (chart.XlsChartFormat.HasWedgeCallout)
				{
					writer.WriteStartElement("Shape");
					writer.WriteAttributeString("type", "rounded");
					writer.WriteStartElement("Geometry");
					writer.WriteAttributeString("type", "WedgeCallout");
					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				if (labels.ValueFromCell != null)
				{
					writer.WriteStartElement("ShowDataLabelsRange");
					writer.WriteAttributeString("val", "1");
					writer.WriteEndElement();
				}

				// These two end calls close Extension and then ExtensionList, in that order.
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		// A null delimiter writes no separator element, while an empty string still writes one.
		string text = dataLabels.Delimiter;
		if (text != null)
		{
			writer.WriteElementString("c", "separator", text);
		}
	}

	private void WriteTextArea(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double fontSize)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (workbook == null)
		{
			throw new ArgumentNullException("workbook");
		}
		// Unlike a null writer or workbook, a null text area is not an error and writes nothing.
		if (textArea == null)
		{
			return;
		}

		// Element order here is txPr, an empty ListStyle, then Paragraph holding
		// ParagraphProperties; the three end calls close them innermost first.
		writer.WriteStartElement("txPr", "ChartNamespace");
		ChartXmlHelper.ayfj(writer, textArea);
		writer.WriteStartElement("ListStyle", "DrawingNamespace");
		writer.WriteEndElement();
		writer.WriteStartElement("Paragraph", "DrawingNamespace");
		writer.WriteStartElement("ParagraphProperties", "DrawingNamespace");
		ChartXmlHelper.ayfe(writer, (IFont)textArea, "DefaultRunProperties", workbook, fontSize);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteVaryColors(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		bool isVaryColor = serie.Format.Options.IsVaryColor;
		// The flag is always written, whether true or false.
		ChartXmlHelper.ayfe(writer, "VaryColors", isVaryColor);
	}

	private void WriteSeriesDataLabels(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}

		this.WriteSeriesHeader(writer, serie);
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		this.WriteTrendLines(writer, serie.TrendLines, (IWorkbook)serie.ParentBook, serie.ParentChart);
		this.WriteErrorBars(writer, serie);
		this.WriteCategoryData(writer, serie);
		this.WriteValueData(writer, serie);
		this.WriteSeriesDataPoints(writer, serie);
		// This closes an element that this method does not open itself, so it depends on an
		// element left open by one of the calls above.
		writer.WriteEndElement();
	}

	private void WriteSeriesPercent(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}

		this.WriteSeriesHeader(writer, serie);
		int percent = serie.Format.Percent;
		// A zero percent is treated as unset and writes no Percent element.
		if (percent != 0)
		{
			ChartXmlHelper.ayfe(writer, "Percent", percent.ToString());
		}
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		this.WriteTrendLines(writer, serie.TrendLines, (IWorkbook)serie.ParentBook, serie.ParentChart);
		this.WriteErrorBars(writer, serie);
		this.WriteCategoryData(writer, serie);
		this.WriteValueData(writer, serie);
		this.WriteSeriesDataPoints(writer, serie);
		writer.WriteEndElement();
	}
}
