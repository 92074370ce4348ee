/*
 * Writes the XML for pie-family, doughnut and line chart groups, plus series data labels and their
 * number format. The of-pie and doughnut writers open their element, call WriteChartGroup2 to
 * write vary-colors and every series through WriteSeries with a pie-series callback, then write
 * values from the series' format options and close the element. The line writer instead loops over
 * all of the chart's series itself. Each group writer returns the number of series reported by
 * WriteSeries or by the chart's series collection, and WriteDataLabels writes per-point labels
 * before the number format and the series-wide labels.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartXmlWriter2
{
    private int WriteOfPieChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (chart == null)
            throw new ArgumentNullException("ParentChart");

        writer.WriteStartElement("ofPieChart", "");
        string pieType = (serie.SerieType == ExcelChartType.PieOfPie) ? "" : "";
        ChartXmlWriter.WriteElement(writer, "", pieType);
        // Series are written before the gap width and split values, so they come earlier inside
        // the element.
        int seriesCount = this.WriteChartGroup2(writer, chart, serie);
        IChartFormat format = serie.Format.Options;
        ChartXmlWriter.WriteElement(writer, "c", format.GapWidth.ToString());
        int splitValue = format.SplitValue;
        // Split type and split value are written only for a nonzero SplitValue; with SplitValue 0
        // the element goes straight from gap width to second size and custSplit.
        if (splitValue != 0)
        {
            // The numeric SplitType is cast to XLSXSplitType so that ToString writes the enum
            // member name rather than a number.
            XLSXSplitType splitType = (XLSXSplitType)format.SplitType;
            ChartXmlWriter.WriteElement(writer, "c", splitType.ToString());
            ChartXmlWriter.WriteElement(writer, "c", splitValue.ToString());
        }
        ChartXmlWriter.WriteElement(writer, "c", format.PieSecondSize.ToString());
        writer.WriteElementString("custSplit", "", string.Empty);

        writer.WriteEndElement();
        return seriesCount;
    }
    private int WriteDoughnutChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (chart == null)
            throw new ArgumentNullException("ParentChart");

        writer.WriteStartElement("pieChart", "");
        // The returned count is whatever WriteSeries reports through WriteChartGroup2.
        int seriesCount = this.WriteChartGroup2(writer, chart, serie);
        IChartFormat format = serie.Format.Options;
        int firstSliceAngle = format.FirstSliceAngle;
        ChartXmlWriter.WriteElement(writer, "c", firstSliceAngle.ToString());
        int holeSize = format.DoughnutHoleSize;
        ChartXmlWriter.WriteElement(writer, "c", holeSize.ToString());

        writer.WriteEndElement();
        return seriesCount;
    }
    private void WriteVaryColors(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (chart == null)
            throw new ArgumentNullException("ParentChart");

        writer.WriteStartElement("pie3DChart", "");
        ChartXmlWriter.WriteOptionalElement(writer, "c", true);
        ChartXmlWriter.WriteElement(writer, "c", "1");
    }
    private int WriteLineChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        XlsChartFormat format;
        XlsChartSerie currentSerie;
        XlsChartSeries series;

        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (chart == null)
            throw new ArgumentNullException("ParentChart");

        writer.WriteStartElement("ofPieChart", "");
        series = chart.Series;
        // One line series is written per entry in chart.Series, in index order, and the method
        // returns that collection's Count whatever series was passed in.
        for (int index = 0, count = series.Count; index < count; ++index)
        {
            currentSerie = (XlsChartSerie)series[index];
            WriteLineSeries(writer, currentSerie);
        }
        format = chart.PrimaryFormats[0];
        // serLines is emitted only when the first primary format is a chart line with HiLow style.
        if (format.IsChartChartLine && format.LineStyle == DropLineStyleType.HiLow)
        {
            writer.WriteElementString("serLines", "", string.Empty);
        }
        // Up/down bars and axes follow all series, so they come after them inside the element.
        this.WriteUpDownBars(writer, chart, serie);
        WriteSeriesAxes(writer, chart, serie);
        writer.WriteEndElement();
        return series.Count;
    }
    private int WriteChartGroup2(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (chart == null)
            throw new ArgumentNullException("ParentChart");

        WriteVaryColors(writer, serie);
        // WritePieSeriesContent is handed to WriteSeries as the callback that writes each series'
        // content; its count becomes the caller's return value.
        return this.WriteSeries(writer, chart, serie, new SerieWriteCallback(WritePieSeriesContent));
    }
    private void WriteDataLabels(XmlWriter writer,
        IChartDataLabels dataLabels, XlsChartSerie serie)
    {
        XlsChartDataLabels          defaultLabels;
        XlsChart                    parentChart;
        XlsChartDataPointsCollection dataPoints;

        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (dataLabels == null)
            throw new ArgumentNullException("");
        if (serie == null)
            throw new ArgumentNullException("Serie");

        writer.WriteStartElement("dLbls", "");
        parentChart = serie.ParentChart;
        dataPoints = (XlsChartDataPointsCollection)serie.DataPoints;
        defaultLabels = (XlsChartDataLabels)dataPoints.DefaultDataPoint.DataLabels;
        // When points are defined, a non-default point with its own labels writes those labels,
        // and any other point reuses the default labels only if they have manual layout. For
        // example, with points 0 to 2 where only point 1 has labels, points 0 and 2 get
        // default-label entries.
        if (dataPoints.DeninedDPCount > 0)
        {
            foreach (XlsChartDataPoint dataPoint in dataPoints)
            {
                if (!dataPoint.IsDefault && dataPoint.HasDataLabels)
                {
                    this.WriteDataLabels(writer, dataPoint.DataLabels, dataPoint.Index, parentChart);
                }
                else if (defaultLabels.HasManualLayout)
                {
                    this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, dataPoint.Index, parentChart);
                }
            }
        }
        else if (defaultLabels.HasManualLayout)
        {
            for (int index = 0; index < serie.Values.Count; index++)
            {
                this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, index, parentChart);
            }
        }
        // The number format check and its output both use the default point's labels, not the
        // dataLabels argument.
        if (defaultLabels.NumberFormat != null)
        {
            this.WriteDataLabelNumberFormat(writer, serie);
        }
        // The passed-in labels are written last, after the per-point entries and numFmt.
        this.WriteDataLabels(writer, dataLabels, parentChart);
        writer.WriteEndElement();
    }
    private void WriteDataLabelNumberFormat(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("XmlWriter");
        if (serie == null)
            throw new ArgumentNullException("Serie");

        XlsChartDataLabels labels = serie.DataPoints.DefaultDataPoint.DataLabels as XlsChartDataLabels;
        writer.WriteStartElement("numFmt", "");
        writer.WriteAttributeString("formatCode", labels.NumberFormat);
        writer.WriteAttributeString("", labels.IsSourceLinked ? "General" : "");
        writer.WriteEndElement();
    }
}
