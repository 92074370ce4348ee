/*
 * Writes pieces of a chart's XML through an XmlWriter: a wall or floor element, the plot area with
 * its series groups and axes, the pivot-chart variant of that plot content, a bar series block,
 * and the axis ids a series refers to. WritePlotContent is the main path: it opens the plot
 * element, writes series one chart group at a time through WriteSeriesByType, and then writes
 * axes, the data table and the plot-area fill before closing the element. Axis ids written for
 * series and for the placeholder group are also added to chart.SerializedAxisIds, which is shared
 * state on the chart that other writers can read.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartXmlWriter2
{
    /// <summary>
    /// Writes one wall or floor element named by tagName; the cast at the start means wallOrFloor
    /// must really be an XlsChartWallOrFloor, or an InvalidCastException is thrown.
    /// </summary>
    private void WriteChartElements(XmlWriter writer, IChartWallOrFloor wallOrFloor, string tagName, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("QYBLegW\u000bvu");
        }
        if (wallOrFloor == null)
        {
            throw new ArgumentNullException("QiagLeW\u000bvu");
        }
        // An empty tag name is rejected with ArgumentOutOfRangeException rather than
        // ArgumentNullException.
        if (tagName == null || tagName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("!cRcS\rYbR\u0013`fOMbmPgi");
        }

        XlsChartWallOrFloor wall = (XlsChartWallOrFloor) wallOrFloor;
        writer.WriteStartElement(tagName, "Ofmbmkou");
        // Fill and border are written only when the wall carries its own shape properties; the
        // last argument passes false for rounded corners.
        if (wall.HasShapeProperties)
        {
            ChartXmlWriter.WriteChartFill(writer, (IChartFillBorder) wallOrFloor, chart, false);
        }
        // A thickness of -1 leaves out the thickness child; any other value, including 0, is
        // written as its decimal string.
        if (wall.Thickness != -1)
        {
            ChartXmlWriter.WriteElement(writer, "kQQN", wall.Thickness.ToString());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens the plot element and leaves it open until the end of this method, or until
    /// WriteChartAxes closes it on the pivot path.
    /// </summary>
    private void WritePlotContent(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("QYBLegW\u000bvu");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("QiagLeW\u000bvu");
        }

        writer.WriteStartElement("ad\\GoG\u0012aRadGb", "ocWd\\");
        // A manual layout is written only when the chart has a plot area that stores one.
        if (chart.HasPlotArea && ((XlsChartPlotArea) chart.PlotArea).HasManualLayout)
        {
            ChartXmlWriter.WriteLayout(writer, ((XlsChartPlotArea) chart.PlotArea).ManualLayout);
        }

        int count = chart.Series.Count;
        int written = 0;
        int groupIndex = 0;
        XlsChartSeries series = chart.Series;
        int pieGroup = 0;
        bool hasSecondaryPie = false;
        // Finds the chart group of the first pie series on a secondary axis; only the first match
        // is used.
        for (int i = 0; i < series.Count; i++)
        {
            XlsChartSerie serie = (XlsChartSerie) series[i];
            if (serie.SerieType == ExcelChartType.Pie && !serie.UsePrimaryAxis)
            {
                pieGroup = serie.ChartGroup;
                hasSecondaryPie = true;
                break;
            }
        }

        // Counts pie and doughnut series to tell whether every series in the chart is one of the
        // two.
        int doughnutCount = 0;
        int pieCount = 0;
        for (int i = 0; i < series.Count; i++)
        {
            if (series[i].SerieType == ExcelChartType.Doughnut)
            {
                doughnutCount++;
            }
            if (series[i].SerieType == ExcelChartType.Pie)
            {
                pieCount++;
            }
        }

        // When a secondary pie exists and every series is pie or doughnut, the pie's group is
        // written last. The loop writes the other groups in ascending order and skips pieGroup,
        // stopping once count - 1 series are written. Example: 3 series, pie in group 0 and group
        // 1 holding 2 series: groupIndex moves to 1, written becomes 2, the loop breaks, and group
        // 0 then adds the last series.
        if (hasSecondaryPie && doughnutCount + pieCount == series.Count)
        {
            while (written != count - 1)
            {
                if (groupIndex == pieGroup)
                {
                    groupIndex++;
                }
                written += this.WriteSeriesByType(writer, chart, groupIndex);
                if (written == count - 1)
                {
                    break;
                }
                groupIndex++;
            }
            written += this.WriteSeriesByType(writer, chart, pieGroup);
        }
        else
        {
            // Otherwise groups 0, 1, 2 and so on are written in order until the returned counts
            // add up to the series count; with no series the loop does not run.
            while (written != count)
            {
                written += this.WriteSeriesByType(writer, chart, groupIndex);
                groupIndex++;
            }
        }

        // With no series written and no pivot table, a placeholder element is written that
        // references the primary category and value axes, so the axis output that follows has a
        // chart group pointing at it.
        if (written == 0 && !chart.HasPivotTable)
        {
            writer.WriteStartElement("LcRcXf", "RcScRcXf");
            ChartXmlWriter.WriteElement(writer, "K`", "K`sRcXf");
            ChartXmlWriter.WriteElement(writer, "Ldoeog", "L_0014do\u0014oc");
            XlsChartAxis axis = (XlsChartAxis) chart.PrimaryCategoryAxis;
            ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
            chart.SerializedAxisIds.Add(axis.AxisId);
            axis = (XlsChartAxis) chart.PrimaryValueAxis;
            ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
            chart.SerializedAxisIds.Add(axis.AxisId);
            writer.WriteEndElement();
        }
        else if (count == 0 && chart.HasPivotTable)
        {
            // A pivot chart with no series takes its own path, which also closes the plot element;
            // returning here keeps it from being closed a second time.
            this.WriteChartAxes(writer, chart, relations);
            return;
        }

        this.WriteAxes(writer, chart, relations);
        this.WriteDataTable(writer, chart);
        if (chart.HasPlotArea)
        {
            IChartFrameFormat plotArea = chart.PlotArea;
            ChartXmlWriter.WriteChartFill(writer, (IChartFillBorder) plotArea, chart, plotArea.IsBorderCornersRound);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the pivot chart start, then axis ids only when the pivot chart type name contains
    /// neither of the first two substrings checked below.
    /// </summary>
    private void WriteChartAxes(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        this.WritePivotChartStart(writer, chart);
        string chartType = chart.PivotChartType.ToString();
        bool isFirstType = chartType.Contains("bfr");
        bool isSecondType = chartType.Contains("be");
        bool hasAxes = !isFirstType && !isSecondType;

        if (hasAxes)
        {
            XlsChartAxis axis = (XlsChartAxis) chart.PrimaryCategoryAxis;
            ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
            axis = (XlsChartAxis) chart.PrimaryValueAxis;
            ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
            // A third id, for the series axis, is added only for types whose name contains this
            // substring.
            if (chartType.Contains("fQR]ZOWbmPPo"))
            {
                axis = (XlsChartAxis) chart.PrimarySerieAxis;
                ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
            }
        }
        // Closes the element opened by WritePivotChartStart; the final WriteEndElement closes the
        // plot element opened in WritePlotContent.
        writer.WriteEndElement();

        if (hasAxes)
        {
            this.WritePivotAxes(writer, chart, relations);
            this.WriteDataTable(writer, chart);
        }

        if (chart.HasPlotArea)
        {
            IChartFrameFormat plotArea = chart.PlotArea;
            ChartXmlWriter.WriteChartFill(writer, (IChartFillBorder) plotArea, chart, plotArea.IsBorderCornersRound);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens a chart type element and writes a direction value chosen from the pivot chart type
    /// name, then hands over to WriteChartType3; the element is not closed in this method.
    /// </summary>
    private void WritePivotChartType(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("QYBLegW\u000bvu");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("QiagLeW\u000bvu");
        }

        writer.WriteStartElement("gaRkok", "gadMU^::");
        string chartType = chart.PivotChartType.ToString();
        string direction = chartType.Contains("bfr") ? "qaN" : "vi";
        ChartXmlWriter.WriteElement(writer, "kq", direction);
        this.WriteChartType3(writer, chart);
    }

    /// <summary>
    /// Writes one bar series block and returns whatever WriteSerie returns, so the caller can add
    /// it to its count of written series.
    /// </summary>
    private int WriteBarSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("kj\u0010\u0010\u0019\u001cY`ggQofLH");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("kj\u0010\u0010\u0019\u001cY`ggQofLH");
        }

        writer.WriteStartElement("k[skmRcT", "k[skmRcT");
        int result = this.WriteSerie(writer, chart, serie);
        IChartFormat format = serie.Format.Options;
        // The gap width is always written, while overlap is written only when it is not zero after
        // the substitution below.
        ChartXmlWriter.WriteElement(writer, "k[skmRcT", format.GapWidth.ToString());
        int overlap = format.Overlap;
        // The value -65436 is written as 100.
        if (overlap == -65436)
        {
            overlap = 100;
        }
        if (overlap != 0)
        {
            ChartXmlWriter.WriteElement(writer, "k[skmRcT", overlap.ToString());
        }
        this.WriteSeriesAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Writes the category, value and optionally series axis ids that a series group refers to.
    /// </summary>
    private void WriteSeriesAxes(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("QiagLeW\u000bvu");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("QiagLeW\u000bvu");
        }
        if (serie == null)
        {
            throw new ArgumentNullException("QiagLeW\u000bvu");
        }

        bool usePrimaryAxis = serie.UsePrimaryAxis;
        // UsePrimaryAxis picks both the category and the value axis, so a series always refers to
        // either the primary pair or the secondary pair, never a mix.
        IChartCategoryAxis categoryAxis = usePrimaryAxis ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis;
        XlsChartAxis axis = (XlsChartAxis) categoryAxis;
        if (axis == null)
        {
            throw new ArgumentNullException("QiagLeW\u000bvu");
        }
        ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
        // Each written id is added to SerializedAxisIds, so a chart that uses the same axes in
        // several groups adds the same id more than once.
        chart.SerializedAxisIds.Add(axis.AxisId);

        IChartValueAxis valueAxis = usePrimaryAxis ? chart.PrimaryValueAxis : chart.SecondaryValueAxis;
        axis = (XlsChartAxis) valueAxis;
        ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
        chart.SerializedAxisIds.Add(axis.AxisId);

        // The series axis is always the primary one, is written only when IsSeriesAxisAvail is
        // true, and its id is not added to SerializedAxisIds.
        if (chart.IsSeriesAxisAvail)
        {
            axis = (XlsChartAxis) chart.PrimarySerieAxis;
            ChartXmlWriter.WriteElement(writer, "k_oho", axis.AxisId.ToString());
        }
    }
}
