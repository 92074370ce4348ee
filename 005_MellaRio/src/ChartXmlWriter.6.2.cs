/*
 * Writes a chart's chart-type section as XML, but only when the chart has a pivot table; the
 * section written depends on its PivotChartType. InnerSerializeChartType dispatches each
 * ExcelChartType group to one writer method. The per-series writers for radar, scatter, pie and 3D
 * pie open an element, write the style and series content, close the element and return the int
 * produced by the series writer. The chart-level writers for radar, pie, 3D pie and of-pie open an
 * element and write child values without calling WriteEndElement, so that element is still open
 * when they return. All nine methods check writer and chart for null before writing anything.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Chooses the writer from the chart's PivotChartType; each case group calls exactly one method
    /// with the same writer and chart.
    /// </summary>
    void InnerSerializeChartType(XmlWriter writer, XlsChart chart)
    {
        ExcelChartType pivotChartType;

        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        // Charts without a pivot table return here, so nothing at all is written for them.
        if (!chart.HasPivotTable)
            return;

        pivotChartType = chart.PivotChartType;
        switch (pivotChartType)
        {
            // Flat clustered, stacked and 100% stacked column and bar types share one writer.
            case ExcelChartType.ColumnClustered:
            case ExcelChartType.ColumnStacked:
            case ExcelChartType.Column100PercentStacked:
            case ExcelChartType.BarClustered:
            case ExcelChartType.BarStacked:
            case ExcelChartType.Bar100PercentStacked:
                WriteChartType(writer, chart);
                break;

            // The 3D column and bar types, plus every cylinder, cone and pyramid variant, go to
            // WriteChart.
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
                WriteChart(writer, chart);
                break;

            // Line types, with or without markers, go to WriteChartGroup; Line3D is handled
            // separately below.
            case ExcelChartType.Line:
            case ExcelChartType.LineStacked:
            case ExcelChartType.Line100PercentStacked:
            case ExcelChartType.LineMarkers:
            case ExcelChartType.LineMarkersStacked:
            case ExcelChartType.LineMarkers100PercentStacked:
                WriteChartGroup(writer, chart);
                break;

            case ExcelChartType.Line3D:
                WriteChartAxes(writer, chart);
                break;

            // Flat pie types, exploded or not, get a pieChart element with a true flag.
            case ExcelChartType.Pie:
            case ExcelChartType.PieExploded:
                InnerSerializeChartTypePie(writer, chart);
                break;

            // 3D pie types get the same treatment under the Pie3DChart element name.
            case ExcelChartType.Pie3D:
            case ExcelChartType.Pie3DExploded:
                InnerSerializeChartType3DPie(writer, chart);
                break;

            // PieOfPie and PieBar share one writer, which writes a different value for each of the
            // two.
            case ExcelChartType.PieOfPie:
            case ExcelChartType.PieBar:
                InnerSerializeChartTypeOfPie(writer, chart);
                break;

            // Flat area types go to WriteLegendElement, while the 3D area types go to
            // WriteChartWrapper.
            case ExcelChartType.Area:
            case ExcelChartType.AreaStacked:
            case ExcelChartType.Area100PercentStacked:
                WriteLegendElement(writer, chart);
                break;

            case ExcelChartType.Area3D:
            case ExcelChartType.Area3DStacked:
            case ExcelChartType.Area3D100PercentStacked:
                WriteChartWrapper(writer, chart);
                break;

            // Doughnut types use the chart overload of WriteVaryColors.
            case ExcelChartType.Doughnut:
            case ExcelChartType.DoughnutExploded:
                WriteVaryColors(writer, chart);
                break;

            // The radar types are the only ones whose style is taken by casting the PivotChartType
            // value itself.
            case ExcelChartType.Radar:
            case ExcelChartType.RadarMarkers:
            case ExcelChartType.RadarFilled:
                InnerSerializeChartTypeRadar(writer, chart);
                break;

            case ExcelChartType.Surface3D:
            case ExcelChartType.Surface3DNoColor:
                WritePivotChartSettings(writer, chart);
                break;

            case ExcelChartType.SurfaceContour:
            case ExcelChartType.SurfaceContourNoColor:
                WritePivotChartHeader(writer, chart);
                break;

            // Any type not listed above, such as scatter, writes nothing and raises no error.
            default:
                break;
        }
    }

    /// <summary>
    /// Writes the chart-level radar element and a style string taken from the chart type.
    /// </summary>
    private void InnerSerializeChartTypeRadar(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        writer.WriteStartElement(AttributeName.RadarChart, BuildInExcelTagName.RadarChart);
        XLSXRadarStyle style;
        // The cast keeps the numeric value of the ExcelChartType member. ToString then gives the
        // name of the XLSXRadarStyle member with that value, or just its digits if no member has
        // it.
        style = (XLSXRadarStyle)chart.PivotChartType;
        ChartTextWriter.WriteStringElement(writer, AttributeName.RadarChart, style.ToString());
    }

    /// <summary>
    /// Writes one radar series as a complete element and returns the int that WriteSeriesItems
    /// produces.
    /// </summary>
    private int InnerSerializeRadarSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        XLSXRadarStyle style;
        int result;

        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        writer.WriteStartElement(AttributeName.RadarChart, BuildInExcelTagName.RadarChart);
        // Here the style comes from the series' own SerieType, not from the chart's
        // PivotChartType.
        style = (XLSXRadarStyle)serie.SerieType;
        ChartTextWriter.WriteStringElement(writer, AttributeName.RadarChart, style.ToString());
        WriteVaryColors(writer, serie);
        // WriteSimpleSeries is handed to WriteSeriesItems as a ChartSerieWriter delegate; its
        // return value becomes this method's result.
        result = WriteSeriesItems(writer, chart, serie, new ChartSerieWriter(WriteSimpleSeries));
        // Axis IDs are written after the series items and before the element is closed, so they
        // come last inside the element.
        WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Writes one scatter series element, following the same sequence as the radar series but with
    /// drop bars added.
    /// </summary>
    private int InnerSerializeScatterSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        XLSXScatterStyle style;
        int result;

        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        // AttributeName.ScatterChart is passed as both the local name and the namespace argument.
        writer.WriteStartElement(AttributeName.ScatterChart, AttributeName.ScatterChart);
        style = (XLSXScatterStyle)serie.SerieType;
        ChartTextWriter.WriteStringElement(writer, AttributeName.ScatterChart, style.ToString());
        WriteVaryColors(writer, serie);
        // Scatter series content goes through WriteBarSeries rather than WriteSimpleSeries.
        result = WriteSeriesItems(writer, chart, serie, new ChartSerieWriter(WriteBarSeries));
        // Drop bars are written between the series items and the axis IDs.
        WriteChartDropBars(writer, chart, serie);
        WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Opens the chart-level pie element and writes a single boolean child with the value true.
    /// </summary>
    private void InnerSerializeChartTypePie(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        writer.WriteStartElement(AttributeName.PieChart, AttributeName.PieChart);
        ChartTextWriter.WriteBooleanElement(writer, AttributeName.PieChart, true);
    }

    /// <summary>
    /// Wraps WriteSeriesSection in a pie element and adds the series' first slice angle after it.
    /// </summary>
    private int InnerSerializePieSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        writer.WriteStartElement(AttributeName.PieChart, AttributeName.PieChart);
        int num3 = WriteSeriesSection(writer, chart, serie);
        // The angle is read through serie.Format.Options and written as text after the series
        // section, just before the element is closed.
        ChartTextWriter.WriteStringElement(writer, AttributeName.PieChart, serie.Format.Options.FirstSliceAngle.ToString());
        writer.WriteEndElement();
        return num3;
    }

    /// <summary>
    /// Same as the flat pie writer, but uses the Pie3DChart element name.
    /// </summary>
    private void InnerSerializeChartType3DPie(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        writer.WriteStartElement(AttributeName.Pie3DChart, AttributeName.Pie3DChart);
        ChartTextWriter.WriteBooleanElement(writer, AttributeName.Pie3DChart, true);
    }

    /// <summary>
    /// Unlike the flat pie series, this writes only the series section, with no first slice angle.
    /// </summary>
    private int InnerSerialize3DPieSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        writer.WriteStartElement(AttributeName.Pie3DChart, AttributeName.Pie3DChart);
        int num2 = WriteSeriesSection(writer, chart, serie);
        writer.WriteEndElement();
        return num2;
    }

    /// <summary>
    /// Opens the of-pie element, writes which kind of secondary plot to use, then writes a true
    /// flag.
    /// </summary>
    private void InnerSerializeChartTypeOfPie(XmlWriter writer, XlsChart chart)
    {
        string val;

        if (writer == null)
            throw new ArgumentNullException(MessageHolder.WRITER_NULL);

        if (chart == null)
            throw new ArgumentNullException(MessageHolder.CHART_NULL);

        writer.WriteStartElement(AttributeName.OfPieChart, BuildInExcelTagName.OfPieChart);
        // PieOfPie gives AttributeName.Pie; any other type, including PieBar, falls to the default
        // and gives AttributeName.Bar.
        switch (chart.PivotChartType)
        {
            case ExcelChartType.PieOfPie:
                val = AttributeName.Pie;
                break;

            default:
                val = AttributeName.Bar;
                break;
        }

        // The type string is written before the boolean, so that is the order of the two children
        // in the output.
        ChartTextWriter.WriteStringElement(writer, AttributeName.OfPieChart, val);
        ChartTextWriter.WriteBooleanElement(writer, AttributeName.OfPieChart, true);
    }
}
