/*
 * Writes the series part of a chart's XML. WriteSeriesByType picks the first series in a given
 * chart group and passes it to a writer chosen by that series' chart type. The two surface paths
 * open one element, write the series through WriteChartTypeSeries and then the axes, and close the
 * element. After the series, the chart's preserved band-format stream is copied back into the
 * output unchanged. The int each writer returns is handed straight back to the caller.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.IO;

internal partial class ChartXmlWriter2
{
    #region Serie
    /// <summary>
    /// Opens an element on the writer and checks the chart's pivot type. A child element is written
    /// only when that type is Surface3DNoColor or SurfaceContourNoColor. The opened element is
    /// still open when the method returns.
    /// </summary>
    private void WritePivotSurfaceChart(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (chart == null)
            throw new ArgumentNullException("chart");

        writer.WriteStartElement("", "");
        ExcelChartType pivotChartType = chart.PivotChartType;
        // For example, a pivot type of Surface3D fails this test and writes no child, while
        // Surface3DNoColor passes it.
        if (pivotChartType == ExcelChartType.Surface3DNoColor || pivotChartType == ExcelChartType.SurfaceContourNoColor)
            ChartXmlWriter.WriteElement(writer, "", "");
    }

    /// <summary>
    /// WriteSeriesByType calls this for SurfaceContour and SurfaceContourNoColor. The series go
    /// first and the axes second, both inside one wrapping element. The result of
    /// WriteChartTypeSeries is returned unchanged.
    /// </summary>
    private int WriteChartTypeSection(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (chart == null)
            throw new ArgumentNullException("chart");

        writer.WriteStartElement("", "");
        int order = WriteChartTypeSeries(writer, chart, serie);
        WriteSeriesAxes(writer, chart, serie);
        // This closes the element opened above, so that the series and axes written in between
        // nest inside it.
        writer.WriteEndElement();

        return order;
    }

    /// <summary>
    /// Uses the same pivot-type test as WritePivotSurfaceChart: a child is written only for the two
    /// no-color surface types, and the opened element is left open.
    /// </summary>
    private void WritePivotChartType2(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (chart == null)
            throw new ArgumentNullException("chart");

        writer.WriteStartElement("", "");
        ExcelChartType pivotChartType = chart.PivotChartType;
        if (pivotChartType == ExcelChartType.Surface3DNoColor || pivotChartType == ExcelChartType.SurfaceContourNoColor)
            ChartXmlWriter.WriteElement(writer, "", "");
    }

    /// <summary>
    /// WriteSeriesByType calls this for Surface3D and Surface3DNoColor. It has the same layout as
    /// WriteChartTypeSection: series first, then axes, inside one element, returning the series
    /// writer's value.
    /// </summary>
    private int WriteSerieSection(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (chart == null)
            throw new ArgumentNullException("chart");

        writer.WriteStartElement("", "");
        int order = WriteChartTypeSeries(writer, chart, serie);
        WriteSeriesAxes(writer, chart, serie);
        writer.WriteEndElement();

        return order;
    }

    /// <summary>
    /// Writes an optional marker, then the series, then any preserved band formats, in that order.
    /// The value returned by WriteSeries is held back until the band formats are written. Only
    /// writer and chart are null-checked, yet serie is dereferenced, so callers must pass a
    /// non-null series.
    /// </summary>
    private int WriteChartTypeSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (chart == null)
            throw new ArgumentNullException("chart");

        ExcelChartType serieType = serie.SerieType;
        // The no-color surface types are the only ones that get this extra element before the
        // series. This is how they differ in output from Surface3D and SurfaceContour, which share
        // the same dispatch path.
        if (serieType == ExcelChartType.Surface3DNoColor || serieType == ExcelChartType.SurfaceContourNoColor)
            ChartXmlWriter.WriteElement(writer, "", "");

        // WriteSeriesContent is passed in as a SerieWriteCallback delegate for WriteSeries to use.
        int order = WriteSeries(writer, chart, serie, new SerieWriteCallback(WriteSeriesContent));
        WritePreservedBandFormats(writer, chart);
        return order;
    }

    /// <summary>
    /// Writes nothing when the chart has no stored band-format stream or the stream is empty.
    /// </summary>
    private void WritePreservedBandFormats(XmlWriter writer, XlsChart chart)
    {
        Stream preservedBandFormats = chart.PreservedBandFormats;
        if (preservedBandFormats != null && preservedBandFormats.Length > 0)
        {
            // Rewinding means the copy starts at the first byte, whatever position the stream was
            // left at. Writing the same chart again therefore gives the same bytes.
            preservedBandFormats.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, preservedBandFormats);
        }
    }
    #endregion

    /// <summary>
    /// Only the first series whose ChartGroup equals chartGroup is considered; its SerieType alone
    /// picks the writer. For example, with series groups [1, 0, 0] and chartGroup 0, the series at
    /// index 1 is used. When no series matches, nothing is written and 0 is returned.
    /// </summary>
    private int WriteSeriesByType(XmlWriter writer, XlsChart chart, int chartGroup)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (chart == null)
            throw new ArgumentNullException("chart");

        XlsChartSeries series = chart.Series;
        XlsChartSerie serie = null;
        for (int i = 0, tempCount = series.Count; i < tempCount; i++)
        {
            // Every item is cast to XlsChartSerie, so any other item type throws
            // InvalidCastException here.
            XlsChartSerie tempSerie = (XlsChartSerie)series[i];

            if (tempSerie.ChartGroup != chartGroup)
                continue;

            serie = tempSerie;
            break;
        }

        int order = 0;
        if (serie == null)
            return order;

        ExcelChartType serieType = serie.SerieType;

        // Any chart type not listed here leaves order at 0 and writes nothing for the group.
        switch (serieType)
        {
            // The flat column and bar types, whether clustered, stacked or 100 percent stacked,
            // share one writer.
            case ExcelChartType.ColumnClustered:
            case ExcelChartType.ColumnStacked:
            case ExcelChartType.Column100PercentStacked:
            case ExcelChartType.BarClustered:
            case ExcelChartType.BarStacked:
            case ExcelChartType.Bar100PercentStacked:
                order = WriteBarSeries(writer, chart, serie);
                break;
            // All 3D column and bar shapes go to one writer, including the cylinder, cone and
            // pyramid variants.
            case ExcelChartType.Column3DClustered:
            case ExcelChartType.Column3DStacked:
            case ExcelChartType.Column3D100PercentStacked:
            case ExcelChartType.Column3D:
            case ExcelChartType.Bar3DClustered:
            case ExcelChartType.Bar3DStacked:
            case ExcelChartType.Bar3D100PercentStacked:
            case ExcelChartType.CylinderClustered:
            case ExcelChartType.CylinderStacked:
            case ExcelChartType.Cylinder100PercentStacked:
            case ExcelChartType.CylinderBarClustered:
            case ExcelChartType.CylinderBarStacked:
            case ExcelChartType.CylinderBar100PercentStacked:
            case ExcelChartType.Cylinder3DClustered:
            case ExcelChartType.ConeClustered:
            case ExcelChartType.ConeStacked:
            case ExcelChartType.Cone100PercentStacked:
            case ExcelChartType.ConeBarClustered:
            case ExcelChartType.ConeBarStacked:
            case ExcelChartType.ConeBar100PercentStacked:
            case ExcelChartType.Cone3DClustered:
            case ExcelChartType.PyramidClustered:
            case ExcelChartType.PyramidStacked:
            case ExcelChartType.Pyramid100PercentStacked:
            case ExcelChartType.PyramidBarClustered:
            case ExcelChartType.PyramidBarStacked:
            case ExcelChartType.PyramidBar100PercentStacked:
            case ExcelChartType.Pyramid3DClustered:
                order = WriteChartGroup(writer, chart, serie);
                break;
            // Flat line types, with or without markers, go here, while Line3D takes its own branch
            // below.
            case ExcelChartType.Line:
            case ExcelChartType.LineStacked:
            case ExcelChartType.Line100PercentStacked:
            case ExcelChartType.LineMarkers:
            case ExcelChartType.LineMarkersStacked:
            case ExcelChartType.LineMarkers100PercentStacked:
                order = WriteSeriesFormat(writer, chart, serie);
                break;

            case ExcelChartType.Line3D:
                order = WriteSeriesGroup(writer, chart, serie);
                break;
            case ExcelChartType.ScatterMarkers:
            case ExcelChartType.ScatterSmoothedLineMarkers:
            case ExcelChartType.ScatterSmoothedLine:
            case ExcelChartType.ScatterLineMarkers:
            case ExcelChartType.ScatterLine:
                order = WriteScatterChart(writer, chart, serie);
                break;
            case ExcelChartType.Pie:
            case ExcelChartType.PieExploded:
                order = WritePieChart(writer, chart, serie);
                break;
            case ExcelChartType.Pie3D:
            case ExcelChartType.Pie3DExploded:
                order = WritePie3DChart(writer, chart, serie);
                break;
            case ExcelChartType.PieOfPie:
            case ExcelChartType.PieBar:
                order = WriteOfPieChart(writer, chart, serie);
                break;
            case ExcelChartType.Area:
            case ExcelChartType.AreaStacked:
            case ExcelChartType.Area100PercentStacked:
                order = WriteSeriesEntry(writer, chart, serie);
                break;
            case ExcelChartType.Area3D:
            case ExcelChartType.Area3DStacked:
            case ExcelChartType.Area3D100PercentStacked:
                order = WriteSeries(writer, chart, serie);
                break;
            case ExcelChartType.Doughnut:
            case ExcelChartType.DoughnutExploded:
                order = WriteDoughnutChart(writer, chart, serie);
                break;
            case ExcelChartType.Radar:
            case ExcelChartType.RadarMarkers:
            case ExcelChartType.RadarFilled:
                order = WriteRadarChart(writer, chart, serie);
                break;
            // Surface3D and its no-color variant share a writer. The no-color case is told apart
            // only by the marker written in WriteChartTypeSeries.
            case ExcelChartType.Surface3D:
            case ExcelChartType.Surface3DNoColor:
                order = WriteSerieSection(writer, chart, serie);
                break;
            // The contour types take the WriteChartTypeSection path, which has the same structure
            // as the Surface3D path.
            case ExcelChartType.SurfaceContour:
            case ExcelChartType.SurfaceContourNoColor:
                order = WriteChartTypeSection(writer, chart, serie);
                break;
            case ExcelChartType.Bubble:
            case ExcelChartType.Bubble3D:
                order = WriteBubbleSeries(writer, chart, serie);
                break;
            // All four stock layouts go to WriteLineChart.
            case ExcelChartType.StockHighLowClose:
            case ExcelChartType.StockOpenHighLowClose:
            case ExcelChartType.StockVolumeHighLowClose:
            case ExcelChartType.StockVolumeOpenHighLowClose:
                order = WriteLineChart(writer, chart, serie);
                break;

        }
        // Returns the selected writer's result, or 0 when no branch ran.
        return order;
    }
}
