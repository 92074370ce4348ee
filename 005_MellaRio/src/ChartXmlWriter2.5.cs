/*
 * Turns a spreadsheet chart into chart XML, one chart group at a time. WriteChartGroup opens a
 * group element and calls WriteSerie, which writes the direction, grouping and vary-colors values
 * and then every series in the same group. It then writes the gap width and gap depth, the bar
 * shape from the series format, and the axes. WriteChartType2 and WriteShape turn the chart's
 * cylinder, cone or pyramid family into a base style and a top style, and then into one shape
 * value. The series count from WriteSeries goes back up through WriteSerie to the caller of
 * WriteChartGroup.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using System.Xml;

internal partial class ChartXmlWriter2
{
    private void WriteChartType2(XmlWriter writer, XlsChart chart)
    {
        if (writer == null) { throw new ArgumentNullException(""); }
        if (chart == null) { throw new ArgumentNullException(""); }

        writer.WriteStartElement("", "");

        BaseFormatType serieStyle;
        TopFormatType topType;

        // The enum member's name is used for text matching, so the direction and shape choices
        // below depend on how the members are named.
        string chartType = chart.PivotChartType.ToString();

        string direction = chartType.Contains("") ? "" : "";
        ChartXmlWriter.WriteElement(writer, "", direction);

        WriteChartType3(writer, chart);

        // Inside this branch, any chart type whose name passes the filter must belong to one of
        // the three families. Any other type reaches the default case and throws.
        if (chartType.Contains("") || chartType.Contains("") || chartType.Contains(""))
        {
            switch (chart.PivotChartType)
            {
                case ExcelChartType.CylinderClustered:
                case ExcelChartType.CylinderStacked:
                case ExcelChartType.Cylinder100PercentStacked:
                case ExcelChartType.CylinderBarClustered:
                case ExcelChartType.CylinderBarStacked:
                case ExcelChartType.CylinderBar100PercentStacked:
                case ExcelChartType.Cylinder3DClustered:
                    // Cylinders pair a round base with a straight top, cones pair a round base
                    // with a sharp top, and pyramids pair a rectangular base with a sharp top.
                    serieStyle = BaseFormatType.Circle;
                    topType = TopFormatType.Straight;
                    break;

                case ExcelChartType.ConeClustered:
                case ExcelChartType.ConeStacked:
                case ExcelChartType.Cone100PercentStacked:
                case ExcelChartType.ConeBarClustered:
                case ExcelChartType.ConeBarStacked:
                case ExcelChartType.ConeBar100PercentStacked:
                case ExcelChartType.Cone3DClustered:

                    serieStyle = BaseFormatType.Circle;
                    topType = TopFormatType.Sharp;

                    break;
                case ExcelChartType.PyramidClustered:
                case ExcelChartType.PyramidStacked:
                case ExcelChartType.Pyramid100PercentStacked:
                case ExcelChartType.PyramidBarClustered:
                case ExcelChartType.PyramidBarStacked:
                case ExcelChartType.PyramidBar100PercentStacked:
                case ExcelChartType.Pyramid3DClustered:
                    serieStyle = BaseFormatType.Rectangle;
                    topType = TopFormatType.Sharp;
                    break;
                default:
                    throw new ArgumentException("");

            }

            WriteShape(writer, serieStyle, topType);
        }
    }
    private int WriteChartGroup(XmlWriter writer, XlsChart chart, XlsChartSerie booth)
    {
        if (writer == null) { throw new ArgumentNullException(""); }
        if (chart == null) { throw new ArgumentNullException(""); }

        writer.WriteStartElement("", "");

        // The series are written before the gap width and gap depth, so the output order is:
        // direction, grouping, vary colors, series, gap width, gap depth, shape, axes.
        int overlap = WriteSerie(writer, chart, booth);

        // The gap width comes from the options of this series' format, while the gap depth comes
        // from the chart itself.
        IChartFormat options = booth.Format.Options;

        int gapWidth = options.GapWidth;

        ChartXmlWriter.WriteElement(writer, "", gapWidth.ToString());

        WriteGapDepth(writer, chart);

        WriteDataFormat(writer, chart, booth);

        WriteSeriesAxes(writer, chart, booth);

        writer.WriteEndElement();

        return overlap;
    }
    private void WriteGapDepth(XmlWriter writer, XlsChart chart)
    {
        if (writer == null) { throw new ArgumentNullException("writer"); }
        if (chart == null) { throw new ArgumentNullException(""); }

        int gapDepth = chart.GapDepth;
        ChartXmlWriter.WriteElement(writer, "", gapDepth.ToString());
    }
    private void WriteShape(XmlWriter writer, BaseFormatType baseStyle, TopFormatType top)
    {
        if (writer == null) { throw new ArgumentNullException(""); }

        string value = null;

        // Each top style gives one value for a circular base and another for any other base. If
        // the top style matches none of these three cases, value stays null and is still passed to
        // WriteElement.
        switch (top)
        {
            case TopFormatType.Straight:
                value = baseStyle == BaseFormatType.Circle ? "" : ""; break;
            case TopFormatType.Sharp:
                value = baseStyle == BaseFormatType.Circle ? "" : ""; break;
            case TopFormatType.Trunc:
                value = baseStyle == BaseFormatType.Circle ? "" : ""; break;
        }

        ChartXmlWriter.WriteElement(writer, "", value);
    }
    private void WriteDataFormat(XmlWriter writer, XlsChart chart, XlsChartSerie booth)
    {
        if (writer == null) { throw new ArgumentNullException(""); }
        if (chart == null) { throw new ArgumentNullException(""); }

        // The shape here comes from the series' own bar format, not from the chart type, and the
        // mapping matches the one in WriteShape.
        XlsChartSerieDataFormat format = booth.Format as XlsChartSerieDataFormat;
        TopFormatType topType = format.BarTopType;
        BaseFormatType serieStyle = format.BarType;

        string value = null;

        switch (topType)
        {
            case TopFormatType.Straight:
                value = serieStyle == BaseFormatType.Circle ? "" : ""; break;
            case TopFormatType.Sharp:
                value = serieStyle == BaseFormatType.Circle ? "" : ""; break;
            case TopFormatType.Trunc:
                value = serieStyle == BaseFormatType.Circle ? "" : ""; break;
        }

        ChartXmlWriter.WriteElement(writer, "", value);
    }
    private int WriteSerie(XmlWriter writer, XlsChart chart, XlsChartSerie booth)
    {
        if (writer == null) { throw new ArgumentNullException("writer"); }
        if (chart == null) { throw new ArgumentNullException(""); }

        string chartgroup = booth.SerieType.ToString();

        string direction = chartgroup.Contains("") ? "" : "";

        ChartXmlWriter.WriteElement(writer, "", direction);

        WriteSerieType(writer, booth);

        WriteVaryColors(writer, booth);

        // WriteSeriesContent is passed as the callback, so each series in the group is written by
        // that method.
        int overlap = WriteSeries(writer, chart, booth, WriteSeriesContent);

        return overlap;
    }
    private int WriteSeries(XmlWriter writer, XlsChart chart, XlsChartSerie booth, SerieWriteCallback call)
    {
        if (writer == null) { throw new ArgumentNullException(""); }
        if (chart == null) { throw new ArgumentNullException(""); }

        if (booth == null)
        { throw new ArgumentNullException(""); }

        if (call == null) { throw new ArgumentNullException(""); }

        int type = booth.ChartGroup;

        // The addition order is used only when it holds as many entries as the collection itself;
        // otherwise the collection's own order is used.
        IList<IChartSerie> order = chart.Series.AdditionOrder;
        IChartSeries upon = chart.Series;

        IList<IChartSerie> re;
        if (order.Count == chart.Series.Count)
        {
            re = order;
        }
        else
        {
            re = chart.Series;
        }

        // The result is used directly as an index, so the series written first is the one at that
        // position in the chosen list, not necessarily booth itself.
        int loc = FindSerieIndex(booth, re, upon);

        booth = re[loc] as XlsChartSerie;

        call(writer, booth);

        // Counts the first series, plus each later series in the same group. For example, with
        // five series where positions 1, 3 and 4 share the group, loc is 1 and positions 3 and 4
        // are added, giving 3. Series before loc are never written here.
        int overlap = 1;

        XlsChartSerie serie;

        for (int index = loc + 1, count = re.Count; index < count; ++index)
        {

            serie = (XlsChartSerie)re[index];

            if (serie.ChartGroup == type)
            {
                call(writer, serie);

                ++overlap;
            }
        }
        return overlap;

    }

    private int FindSerieIndex(XlsChartSerie sourceSerie,
  IList<IChartSerie> follow, IChartSeries upon)
    {
        int loc = -1;

        // This is a reference comparison: it holds when WriteSeries picked the collection itself,
        // and then the series' own Index is used as its position.
        if (upon == follow)
        {
            loc = sourceSerie.Index;
        }
        else
        {
            // Otherwise the position of the first series in the list with the same chart group is
            // used, which may differ from sourceSerie. If none matches, -1 is returned.
            for (int index = 0, count = follow.Count; index < count; ++index)
            {
                if ((follow[index] as XlsChartSerie).ChartGroup == sourceSerie.ChartGroup)
                {
                    loc = index;
                    break;
                }
            }
        }

        return loc;
    }

    private void WriteSerieType(XmlWriter writer, XlsChartSerie booth)
    {
        if (writer == null) { throw new ArgumentNullException(""); }
        if (booth == null) { throw new ArgumentNullException(""); }

        string grouping;

        ExcelChartType chartType = booth.SerieType;

        // The checks run in this order and the first match wins. A type that is not clustered,
        // stacked or percent-stacked gets the final fallback value.
        if (XlsChart.IsClusteredChart(chartType))
        {
            grouping = "";
        }
        else if (XlsChart.IsStackedChart(chartType))
        {
            grouping = "";
        }
        else if (XlsChart.IsPercentStackedChart(chartType))
        {
            grouping = "";
        }
        else
        {
            grouping = "";
        }

        ChartXmlWriter.WriteElement(writer, "", grouping);
    }
}
