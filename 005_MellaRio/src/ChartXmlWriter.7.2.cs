/*
 * Serializes chart-type sections to XML for pie-of-pie, line and doughnut charts, along with their
 * series, data labels and number formats. The pie-of-pie and doughnut writers both go through
 * WriteSeriesSection, which writes the vary-colors settings and then the series items. Each chart
 * writer returns the number of series it wrote. Data labels are written per point first, then the
 * number format, then the serie-wide labels.
 */
using System;
using System.Linq;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;

///<summary>Partial.Write methods.</summary>
internal partial class ChartXmlWriter
{
	///<summary>
	///Write a pie of pie.
	///</summary>
	private int WriteOfPieChart(XmlWriter writer,
											XlsChart chart,
											XlsChartSerie serie)
	{
		if (writer == null) throw new ArgumentNullException("writer");
		if (chart == null) throw new ArgumentNullException("chart");
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		string ofPieType;
		if (serie.SerieType == ExcelChartType.PieOfPie)
		{
			ofPieType = RecordTableEnumerator.b("", 14);
		}
		else
		{
			ofPieType = RecordTableEnumerator.b("", 14);
		}
		ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 14), ofPieType);
		// The series are written before the gap width and split settings, so they appear first
		// inside the element, and their count becomes this method's result.
		int seriesCount = WriteSeriesSection(writer, chart, serie);
		IChartFormat options = serie.Format.Options;
		ChartTextWriter.WriteStringElement(writer, "gapWidth", options.GapWidth.ToString());
		int splitValue = options.SplitValue;
		// A split value of zero skips both split elements; for example, a SplitValue of 3 writes
		// splitPos "3" after the split type.
		if (splitValue != 0)
		{
			// The integer split type is cast to the enum so that ToString emits the member name
			// rather than the raw number.
			XLSXSplitType splitType = (XLSXSplitType)options.SplitType;
			ChartTextWriter.WriteStringElement(writer, "splitType", splitType.ToString());
			ChartTextWriter.WriteStringElement(writer, "splitPos", splitValue.ToString());
		}
		int secondPieSize = options.PieSecondSize;
		ChartTextWriter.WriteStringElement(writer, "secondPieSize", secondPieSize.ToString());
		writer.WriteElementString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), string.Empty);
		writer.WriteEndElement();
		return seriesCount;
	}

	///<summary>
	///Write Line serie.
	///</summary>
	private int WriteLineChart(XmlWriter writer,
							XlsChart chart,
							XlsChartSerie serie)
	{
		if (writer == null) throw new ArgumentNullException("writer");
		if (chart == null) throw new ArgumentNullException("chart");
		writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
		XlsChartSeries series = chart.Series;
		// Every series in the chart is written, not only the serie passed in, which is why the
		// method returns series.Count.
		int i = 0;
		int count = series.Count;
		while (i < count)
		{
			XlsChartSerie lineSerie = (XlsChartSerie)series[i];
			WriteLineSeries(writer, lineSerie);
			i++;
		}
		// Only the first primary format is checked, and the extra empty element is written only
		// when it is a chart line with a high-low style.
		var topRightSerie = chart.PrimaryFormats[0];
		if (topRightSerie.IsChartChartLine)
		{
			if (topRightSerie.LineStyle == DropLineStyleType.HiLow)
			{
				writer.WriteElementString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), string.Empty);
			}
		}

		// Drop bars and then axis ids follow the series, and the element is closed after them.
		this.WriteChartDropBars(writer, chart, serie);
		WriteAxisIds(writer, chart, serie);
		writer.WriteEndElement();
		return series.Count;
	}

	///<summary>
	///Write vary colors.
	///</summary>
	private void WriteVaryColors(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (chart == null)
			throw new ArgumentNullException("chart");
		// Inside the started element, writes a boolean child set to true, followed by a string
		// child.
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", 9), true);
		ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
	}

	///<summary>
	///Write Pie or Doughnut serie.
	///</summary>
	private int WriteDoughnutChart(XmlWriter writer,
					XlsChart chart,
					XlsChartSerie serie)
	{
		if (writer == null) throw new ArgumentNullException("writer");
		if (chart == null) throw new ArgumentNullException("chart");
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		// The series are written first; the first slice angle and hole size are then read as
		// integers from the format options and written as text.
		int seriesCount = WriteSeriesSection(writer, chart, serie);
		IChartFormat options = serie.Format.Options;
		int firstSliceAngle = options.FirstSliceAngle;
		ChartTextWriter.WriteStringElement(writer, "firstSliceAng", firstSliceAngle.ToString());
		int doughnutHoleSize = options.DoughnutHoleSize;
		ChartTextWriter.WriteStringElement(writer, "holeSize", doughnutHoleSize.ToString());
		writer.WriteEndElement();
		return seriesCount;
	}

	///<summary>
	///Write the vary colors and series of a chart.
	///</summary>
	private int WriteSeriesSection(XmlWriter writer,
							XlsChart chart,
							XlsChartSerie serie)
	{
		if (writer == null) throw new ArgumentNullException("writer");
		if (chart == null) throw new ArgumentNullException("chart");
		WriteVaryColors(writer, serie);
		// The shared items writer is given WriteSeriesPercentage as the per-serie callback.
		return this.WriteSeriesItems(writer, chart, serie, new ChartSerieWriter(WriteSeriesPercentage));
	}

	///<summary>
	///Write serie data labels.
	///</summary>
	private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, XlsChartSerie serie)
	{
		if (writer == null) throw new ArgumentNullException("writer");
		if (dataLabels == null) throw new ArgumentNullException("chart");
		if (serie == null) throw new ArgumentNullException("serie");
		writer.WriteStartElement(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));

		XlsChart chart = serie.ParentChart;
		XlsChartDataPointsCollection dataPoints = (XlsChartDataPointsCollection)serie.DataPoints;
		// When defined data points exist, a point with its own labels writes them at its index;
		// any other point writes the default labels only if they use a manual layout. For example,
		// with points 0 and 2 defined and only point 2 having labels, point 0 gets the default
		// labels only under manual layout.
		if (dataPoints.DeninedDPCount > 0)
		{
			foreach (XlsChartDataPoint dataPoint in dataPoints)
			{
				if (!dataPoint.IsDefault && dataPoint.HasDataLabels)
				{
					this.WriteDataLabels(writer, dataPoint.DataLabels, dataPoint.Index, chart);
				}
				else if ((serie.DataPoints.DefaultDataPoint.DataLabels as XlsChartDataLabels).HasManualLayout)
				{
					this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, dataPoint.Index, chart);
				}
			}
		}
		else if ((serie.DataPoints.DefaultDataPoint.DataLabels as XlsChartDataLabels).HasManualLayout)
		{
			int i = 0;
			while (i < serie.Values.Count)
			{
				this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, i, chart);
				i++;
			}
		}

		// The number format is written only when the default labels carry one, and it comes before
		// the serie-wide labels.
		if ((serie.DataPoints.DefaultDataPoint.DataLabels as XlsChartDataLabels).NumberFormat != null)
		{
			WriteNumberFormat(writer, serie);
		}

		// The serie-wide labels are written last, and then the element is closed.
		this.WriteDataLabels(writer, dataLabels, chart);
		writer.WriteEndElement();
	}

	///<summary>
	///Write number format.
	///</summary>
	private void WriteNumberFormat(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (serie == null)
			throw new ArgumentNullException("line");
		writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		// The format code and the source-linked flag both come from the default data point's
		// labels, not from any individual point.
		XlsChartDataLabels labels = serie.DataPoints.DefaultDataPoint.DataLabels as XlsChartDataLabels;
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), labels.NumberFormat);
		string sourceLinked;
		// The value of the second attribute is chosen by IsSourceLinked.
		if (labels.IsSourceLinked)
		{
			sourceLinked = RecordTableEnumerator.b("", 8);
		}
		else
		{
			sourceLinked = RecordTableEnumerator.b("", 8);
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), sourceLinked);
		writer.WriteEndElement();
	}
}
