/*
 * Turns a spreadsheet chart that has a pivot table into chart XML by choosing a writer from the
 * chart's PivotChartType. WriteChart2 is the entry point: it checks its arguments, returns at once
 * when the chart has no pivot table, and otherwise hands the writer and chart to one type-specific
 * method. The per-series writers each open a group element, write a style or setting child, write
 * the series content through shared helpers, and close the element. They pass on the int returned
 * by WriteSeries or WriteChartGroup2 unchanged. Element names and values all come from
 * RecordTableEnumerator.b, and each method passes its own local number to it.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter2
{
    /// <summary>
    /// Dispatches on chart.PivotChartType, and each case group calls exactly one writer and then
    /// returns. For example, ColumnStacked goes to WritePivotChartType, while Column3DStacked goes
    /// to WriteChartType2.
    /// </summary>
    private void WriteChart2(XmlWriter writer, XlsChart chart)
    {
        // Every name lookup in this method passes this same value to RecordTableEnumerator.b.
        int genIfVariable = 13;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        // A chart without a pivot table produces no output here, so the switch below is reached
        // only for pivot charts.
        if (!chart.HasPivotTable)
            return;
        ExcelChartType chartType = chart.PivotChartType;
        switch (chartType)
        {
            // The flat column and bar variants share one writer, while their 3D, cylinder, cone
            // and pyramid counterparts are routed to WriteChartType2 below.
            case ExcelChartType.ColumnClustered:
            case ExcelChartType.ColumnStacked:
            case ExcelChartType.Column100PercentStacked:
            case ExcelChartType.BarClustered:
            case ExcelChartType.BarStacked:
            case ExcelChartType.Bar100PercentStacked:
            {
                WritePivotChartType(writer, chart);
                return;
            }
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
            {
                WriteChartType2(writer, chart);
                return;
            }
            // All six line variants, with and without markers, share WriteNamedChart, and only
            // Line3D is split off to WriteChartSection.
            case ExcelChartType.Line:
            case ExcelChartType.LineStacked:
            case ExcelChartType.Line100PercentStacked:
            case ExcelChartType.LineMarkers:
            case ExcelChartType.LineMarkersStacked:
            case ExcelChartType.LineMarkers100PercentStacked:
            {
                WriteNamedChart(writer, chart);
                return;
            }
            case ExcelChartType.Line3D:
            {
                WriteChartSection(writer, chart);
                return;
            }
            case ExcelChartType.Pie:
            case ExcelChartType.PieExploded:
            {
                WritePieChart(writer, chart);
                return;
            }
            case ExcelChartType.Pie3D:
            case ExcelChartType.Pie3DExploded:
            {
                WritePie3DChart(writer, chart);
                return;
            }
            case ExcelChartType.PieOfPie:
            case ExcelChartType.PieBar:
            {
                WritePieOfPieChart(writer, chart);
                return;
            }
            // Scatter, bubble and stock types reach a bare return, so nothing is written for them;
            // a chart type that no case lists also writes nothing.
            case ExcelChartType.ScatterMarkers:
            case ExcelChartType.ScatterSmoothedLineMarkers:
            case ExcelChartType.ScatterSmoothedLine:
            case ExcelChartType.ScatterLineMarkers:
            case ExcelChartType.ScatterLine:
            case ExcelChartType.Bubble:
            case ExcelChartType.Bubble3D:
            case ExcelChartType.StockHighLowClose:
            case ExcelChartType.StockOpenHighLowClose:
            case ExcelChartType.StockVolumeHighLowClose:
            case ExcelChartType.StockVolumeOpenHighLowClose:
                return;
            case ExcelChartType.Area:
            case ExcelChartType.AreaStacked:
            case ExcelChartType.Area100PercentStacked:
            {
                WriteChartGroup(writer, chart);
                return;
            }
            case ExcelChartType.Area3D:
            case ExcelChartType.Area3DStacked:
            case ExcelChartType.Area3D100PercentStacked:
            {
                WriteChart(writer, chart);
                return;
            }
            case ExcelChartType.Doughnut:
            case ExcelChartType.DoughnutExploded:
            {
                WriteVaryColors(writer, chart);
                return;
            }
            case ExcelChartType.Radar:
            case ExcelChartType.RadarMarkers:
            case ExcelChartType.RadarFilled:
            {
                WriteRadarStyle(writer, chart);
                return;
            }
            // The surface 3D pair and the contour pair go to different writers, and each pair
            // covers its colored and no-color variant.
            case ExcelChartType.Surface3D:
            case ExcelChartType.Surface3DNoColor:
            {
                WritePivotChartType2(writer, chart);
                return;
            }
            case ExcelChartType.SurfaceContour:
            case ExcelChartType.SurfaceContourNoColor:
            {
                WriteContourChart(writer, chart);
                return;
            }
        }
    }

    /// <summary>
    /// Opens the group element and writes one child whose text is the name of a radar style derived
    /// from the chart type.
    /// </summary>
    private void WriteRadarStyle(XmlWriter writer, XlsChart chart)
    {
        int genIfVariable = 5;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        // The cast keeps the numeric enum value, so ToString gives the name of the XLSXRadarStyle
        // member that has the same value, or the bare number if no member has it.
        XLSXRadarStyle s = (XLSXRadarStyle)chart.PivotChartType;
        ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("", genIfVariable), s.ToString());
    }

    /// <summary>
    /// Writes one series group in this order: the start element, a style child taken from
    /// serie.SerieType, vary-colors, the series content with WriteBarSeries as the callback, and
    /// then the series axes before closing the element. It returns the result of WriteSeries
    /// unchanged.
    /// </summary>
    private int WriteChartSerie(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        int genIfVariable = 11;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        XLSXRadarStyle s = (XLSXRadarStyle)serie.SerieType;
        ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("", genIfVariable), s.ToString());
        // The calls emit child elements in the order they run, so reordering these lines changes
        // the element order in the output.
        WriteVaryColors(writer, serie);
        int num2 = WriteSeries(writer, chart, serie, new SerieWriteCallback(WriteBarSeries));
        WriteSeriesAxes(writer, chart, serie);
        writer.WriteEndElement();
        return num2;
    }

    /// <summary>
    /// Follows the same layout as WriteChartSerie, but the style text comes from XLSXScatterStyle
    /// and WriteXySeries is the per-series callback.
    /// </summary>
    private int WriteScatterSerie(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        int genIfVariable = 11;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        XLSXScatterStyle xlsxScatterStyle = (XLSXScatterStyle)serie.SerieType;
        ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("", genIfVariable), xlsxScatterStyle.ToString());
        WriteVaryColors(writer, serie);
        int num2 = WriteSeries(writer, chart, serie, new SerieWriteCallback(WriteXySeries));
        // Series options are written after the series content and before the axes, a position this
        // method alone adds.
        WriteSerieOptions(writer, chart, serie);
        WriteSeriesAxes(writer, chart, serie);
        writer.WriteEndElement();
        return num2;
    }

    /// <summary>
    /// Opens the pie element and writes one optional flag element with the value true; the chart is
    /// used only in the null check.
    /// </summary>
    private void WritePieChart(XmlWriter writer, XlsChart chart)
    {
        int genIfVariable = 12;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", genIfVariable), true);
    }

    /// <summary>
    /// Writes a pie series group: the shared content from WriteChartGroup2, then the first slice
    /// angle from the series' format options, and then it closes the element.
    /// </summary>
    private int WritePieSerie(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        int genIfVariable = 15;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        int num2 = WriteChartGroup2(writer, chart, serie);
        IChartFormat options = serie.Format.Options;
        // The angle is written as the plain integer text, so an angle of 90 becomes "90".
        int firstSliceAngle = options.FirstSliceAngle;
        ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("", genIfVariable), firstSliceAngle.ToString());
        writer.WriteEndElement();
        return num2;
    }

    /// <summary>
    /// Has the same shape as WritePieChart but passes a different number to
    /// RecordTableEnumerator.b.
    /// </summary>
    private void WritePie3DChart(XmlWriter writer, XlsChart chart)
    {
        int genIfVariable = 19;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", genIfVariable), true);
    }

    /// <summary>
    /// Writes only the start element, the content from WriteChartGroup2 and the end element, and
    /// returns the result of WriteChartGroup2.
    /// </summary>
    private int WriteRadarSerie(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        int genIfVariable = 14;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        int num2 = WriteChartGroup2(writer, chart, serie);
        writer.WriteEndElement();
        return num2;
    }

    /// <summary>
    /// Opens the of-pie element, writes a type child whose text depends on the chart type, and then
    /// writes an optional flag set to true.
    /// </summary>
    private void WritePieOfPieChart(XmlWriter writer, XlsChart chart)
    {
        int genIfVariable = 3;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", genIfVariable));
        writer.WriteStartElement(RecordTableEnumerator.b("", genIfVariable), RecordTableEnumerator.b("", genIfVariable));
        string ofPieType;
        // Only PieOfPie takes the first branch, so PieBar, the other type routed here, takes the
        // second.
        if (chart.PivotChartType == ExcelChartType.PieOfPie)
            ofPieType = RecordTableEnumerator.b("", genIfVariable);
        else
            ofPieType = RecordTableEnumerator.b("", genIfVariable);
        ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("", genIfVariable), ofPieType);
        // The flag is written after the type child, so the two children keep that order in the
        // output.
        ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", genIfVariable), true);
    }
}
