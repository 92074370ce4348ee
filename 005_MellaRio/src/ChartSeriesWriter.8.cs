/*
 * Writes chart-group XML for a spreadsheet chart's series through an XmlWriter. Most methods check
 * the writer and chart for null, open a group element, and hand series output to shared helpers
 * such as WriteStockSeries or WriteSeriesInGroup with a per-type callback. They then add optional
 * flag elements chosen from chart or series settings, write axis ids and close the element. XML
 * kept on the chart in streams is rewound to the start and copied into the output, and the int
 * from the series helper is returned to the caller unchanged.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Vml;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Chart;
using MellaRio.Core.Spreadsheet.XmlReaders.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartSeriesWriter
{
    /// <summary>
    /// Writes the drop-bar group, then stock series, drop bars, optional marker and dash elements,
    /// any kept drop-line XML and axis ids, in that order, and returns the WriteStockSeries result.
    /// </summary>
    private int WriteSerieWithDropLines(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        if (chart == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        string strLocalName;
        // A stock chart gets "upDropBars" as the element name; any other chart gets
        // "downDropBars".
        if (chart.IsChartStock)
        {
            strLocalName = "upDropBars";
        }
        else
        {
            strLocalName = "downDropBars";
        }
        writer.WriteStartElement(strLocalName, string.Empty);
        // The series-writer result is held here and returned only after the element is closed.
        int i = WriteStockSeries(writer, chart, serie);
        WriteDropBars(writer, chart, serie);
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat xlsChartSerieDataFormat = serie.Format as MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat;
        if (xlsChartSerieDataFormat.IsMarker)
        {
            ChartXmlHelper.ayfe(writer, string.Empty, string.Empty);
        }
        MellaRio.Core.Spreadsheet.Charts.XlsChartFormat xlsChartFormat = serie.Format.Options as MellaRio.Core.Spreadsheet.Charts.XlsChartFormat;
        // The dash element is written only when the format is a chart line and its line style is
        // HiLow; any other style writes nothing here.
        if (xlsChartFormat.IsChartChartLine && xlsChartFormat.LineStyle == MellaRio.DropLineStyleType.HiLow)
        {
            writer.WriteElementString("prstDash", string.Empty, string.Empty);
        }
        if (chart.DropLinesStream != null)
        {
            // Rewinding first means the whole stream is copied even if it was read earlier; from a
            // later position only the remaining bytes would be written.
            chart.DropLinesStream.Position = 0;
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, chart.DropLinesStream, true);
        }
        WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return i;
    }

    /// <summary>
    /// Writes a bubble group: vary-colors, the series through the WriteBubbleSeries callback,
    /// bubble settings, then axis ids, and returns the WriteSeriesInGroup result.
    /// </summary>
    private int WriteBubbleSerie(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        if (chart == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        writer.WriteStartElement(string.Empty, "bubble3D");
        WriteVaryColors(writer, serie);
        int num = WriteSeriesInGroup(writer, chart, serie, new SerieWriteCallback(WriteBubbleSeries));
        IChartFormat chartFormat = serie.Format.Options;
        int num2 = chartFormat.BubbleScale;
        // The scale is written only when it differs from 100: a scale of 150 writes "150", while
        // 100 writes nothing.
        if (num2 != 100)
        {
            ChartXmlHelper.ayfe(writer, "bubble3D", num2.ToString());
        }
        if (chartFormat.ShowNegativeBubbles)
        {
            ChartXmlHelper.ayfe(writer, string.Empty, string.Empty);
        }
        MellaRio.BubbleSizeType sizeRepresents = chartFormat.SizeRepresents;
        string localName = "sizeRepresents";
        string text = "area";
        // Only Area maps to "area"; every other BubbleSizeType maps to "width", and the
        // sizeRepresents element is written in both cases.
        if (sizeRepresents != BubbleSizeType.Area)
        {
            text = "width";
        }
        ChartXmlHelper.ayfe(writer, localName, text);
        WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return num;
    }

    private void WriteSurfaceChart(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        if (chart == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        writer.WriteStartElement(string.Empty, "surface");
        MellaRio.ExcelChartType pivotChartType = chart.PivotChartType;
        // The flag is written only for the two NoColor surface types, read from the chart's
        // PivotChartType.
        bool flag = (pivotChartType == MellaRio.ExcelChartType.Surface3DNoColor || pivotChartType == MellaRio.ExcelChartType.SurfaceContourNoColor);
        if (flag)
        {
            ChartXmlHelper.ayfe(writer, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Wraps WriteSerieContent in a "surface3DChart" element and adds axis ids before closing,
    /// passing the series result through.
    /// </summary>
    private int WriteSerieGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        if (chart == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        writer.WriteStartElement(string.Empty, "surface3DChart");
        int result = WriteSerieContent(writer, chart, serie);
        WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    private void WriteContourChart(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        if (chart == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        writer.WriteStartElement(string.Empty, string.Empty);
        MellaRio.ExcelChartType pivotChartType = chart.PivotChartType;
        // Same NoColor test as WriteSurfaceChart, also based on the chart's PivotChartType.
        bool flag = (pivotChartType == MellaRio.ExcelChartType.Surface3DNoColor || pivotChartType == MellaRio.ExcelChartType.SurfaceContourNoColor);
        if (flag)
        {
            ChartXmlHelper.ayfe(writer, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Same sequence as WriteSerieGroup: series content, then axis ids, then close.
    /// </summary>
    private int WriteChartGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        if (chart == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        writer.WriteStartElement(string.Empty, string.Empty);
        int result = WriteSerieContent(writer, chart, serie);
        WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    private int WriteSerieContent(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        if (chart == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        MellaRio.ExcelChartType serieType = serie.SerieType;
        // Unlike the two chart-level writers, this test reads the series' own SerieType, so the
        // flag follows the series and not the chart.
        bool flag = (serieType == MellaRio.ExcelChartType.Surface3DNoColor || serieType == MellaRio.ExcelChartType.SurfaceContourNoColor);
        if (flag)
        {
            ChartXmlHelper.ayfe(writer, string.Empty, string.Empty);
        }
        // The series are written with the WriteSeriesDataLabels callback, and the kept band
        // formats come after them.
        int result = WriteSeriesInGroup(writer, chart, serie, new SerieWriteCallback(WriteSeriesDataLabels));
        WritePreservedStream(writer, chart);
        return result;
    }

    /// <summary>
    /// Copies the chart's kept band-format XML into the output; it skips both a null stream and an
    /// empty one.
    /// </summary>
    private void WritePreservedStream(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        Stream preservedBandFormats = chart.PreservedBandFormats;
        if (preservedBandFormats != null && preservedBandFormats.Length > 0)
        {
            // Rewinding to 0 makes every call copy the full stream, even after an earlier save has
            // read it to the end.
            preservedBandFormats.Position = 0L;
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, preservedBandFormats);
        }
    }
}
