/*
 * Writes one chart series to XML as a single element whose children follow a fixed order. Each
 * per-type method (line, bar, bubble, simple, area) first calls WriteSeriesProperties, which opens
 * the series element and writes its number, order, name, fill, format and per-point elements. The
 * method then adds its own children (labels, trend lines, error bars, categories, values, extras)
 * and WriteSeriesData, and finally closes the element that WriteSeriesProperties opened, so the
 * two must stay paired. Writing also changes state: each non-default point's IsUserTaiend flag is
 * cleared as it is written.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Save to xml error bars.
    /// </summary>
    /// <param name="writer">Writer to save to.</param>
    /// <param name="binSerie">Source serie.</param>
    private void WriteErrorBars(XmlWriter writer, XlsChartSerie binSerie)
    {
        // assertions
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (binSerie == null)
            throw new ArgumentNullException("binSerie");

        // variables
        IWorkbook workbook = binSerie.ParentBook;

        // X error bars are always written before Y, and each set only when its Has flag is true;
        // both go through the overload that takes the tag name, workbook and series.
        if (binSerie.HasErrorBarsX)
            WriteErrorBars(writer, binSerie.ErrorBarsX, STR_TAG_X_ERROR_BARS, workbook, binSerie);

        if (binSerie.HasErrorBarsY)
            WriteErrorBars(writer, binSerie.ErrorBarsY, STR_TAG_Y_ERROR_BARS, workbook, binSerie);
    }

    /// <summary>
    /// Writes a line series: data labels only when the default point has them, then trend lines,
    /// error bars, plain category and value tags, series data and a trailing smoothing flag taken
    /// from the series format.
    /// </summary>
    private void WriteLineSeries(XmlWriter writer, XlsChartSerie binSerie)
    {
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (binSerie == null)
            throw new ArgumentNullException("binSerie");

        // The cast runs before any XML is written, so a Format of another type throws
        // InvalidCastException without leaving a half-written series element.
        XlsChartSerieDataFormat dataFormat = (XlsChartSerieDataFormat)binSerie.Format;

        // serie properties and data points
        WriteSeriesProperties(writer, binSerie);

        // Data labels
        XlsChartDataPoint point = binSerie.DataPoints.DefaultDataPoint as XlsChartDataPoint;
        if (point.HasDataLabels)
        {
            WriteDataLabels(writer, binSerie.DataPoints.DefaultDataPoint.DataLabels, binSerie);
        }

        // trend lines
        WriteTrendLines(writer, binSerie.TrendLines, binSerie.ParentBook, binSerie.ParentChart);

        // error bars
        WriteErrorBars(writer, binSerie);

        // category labels
        WriteCategories(writer, binSerie);

        // values
        WriteValues(writer, binSerie);

        // Series data sits after the values and before the smoothing flag, the same position used
        // by every series method here.
        WriteSeriesData(writer, binSerie);

        // is smoothed
        ChartTextWriter.WriteBooleanElement(writer, STR_TAG_S, dataFormat.IsSmoothed);

        // end
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a series like the line method but passes STR_TAG_X_VALUES and STR_TAG_Y_VALUES to the
    /// named helpers instead of the plain category and value tags.
    /// </summary>
    private void WriteBarSeries(XmlWriter writer, XlsChartSerie binSerie)
    {
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (binSerie == null)
            throw new ArgumentNullException("binSerie");

        XlsChartSerieDataFormat dataFormat = (XlsChartSerieDataFormat)binSerie.Format;

        WriteSeriesProperties(writer, binSerie);

        // Unlike the other series methods here, data labels are written without checking
        // HasDataLabels on the default point.
        WriteDataLabels(writer, binSerie.DataPoints.DefaultDataPoint.DataLabels, binSerie);

        WriteTrendLines(writer, binSerie.TrendLines, binSerie.ParentBook, binSerie.ParentChart);

        WriteErrorBars(writer, binSerie);

        // category labels
        WriteCategoriesNamed(writer, binSerie, STR_TAG_X_VALUES);

        // values
        WriteValuesNamed(writer, binSerie, STR_TAG_Y_VALUES);

        WriteSeriesData(writer, binSerie);

        // is smoothed
        ChartTextWriter.WriteBooleanElement(writer, STR_TAG_S, dataFormat.IsSmoothed);

        // end
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a bubble series with named X/Y value tags plus a bubble-size element built from
    /// Bubbles and EnteredDirectlyBubbles; it writes no smoothing flag.
    /// </summary>
    private void WriteBubbleSeries(XmlWriter writer, XlsChartSerie binSerie)
    {
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (binSerie == null)
            throw new ArgumentNullException("binSerie");

        // serie properties and data points
        WriteSeriesProperties(writer, binSerie);

        // Data labels
        if ((binSerie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
            WriteDataLabels(writer, binSerie.DataPoints.DefaultDataPoint.DataLabels, binSerie);

        // trend lines
        WriteTrendLines(writer, binSerie.TrendLines, binSerie.ParentBook, binSerie.ParentChart);

        // error bars
        WriteErrorBars(writer, binSerie);

        // category labels
        WriteCategoriesNamed(writer, binSerie, STR_TAG_X_VALUES);

        // values
        WriteValuesNamed(writer, binSerie, STR_TAG_Y_VALUES);

        // bubble sizes
        WriteSeriesElement(writer, binSerie.Bubbles, binSerie.EnteredDirectlyBubbles, STR_TAG_BUBBLE_SIZE, binSerie);

        WriteSeriesData(writer, binSerie);

        // Only a Bubble3D series gets this extra string element after the series data; other
        // bubble series end straight after WriteSeriesData.
        if (binSerie.SerieType == ExcelChartType.Bubble3D)
            ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

        // end
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the reduced series form: properties, optional labels, categories, values and series
    /// data, with no trend lines, error bars or smoothing flag.
    /// </summary>
    private void WriteSimpleSeries(XmlWriter writer, XlsChartSerie binSerie)
    {
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (binSerie == null)
            throw new ArgumentNullException("binSerie");

        // serie properties and data points
        WriteSeriesProperties(writer, binSerie);

        // data labels
        if ((binSerie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
            WriteDataLabels(writer, binSerie.DataPoints.DefaultDataPoint.DataLabels, binSerie);

        // category labels
        WriteCategories(writer, binSerie);

        // values
        WriteValues(writer, binSerie);

        WriteSeriesData(writer, binSerie);

        // end
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the same children as the line method except the smoothing flag, so no format cast is
    /// needed here.
    /// </summary>
    private void WriteAreaSeries(XmlWriter writer, XlsChartSerie binSerie)
    {
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (binSerie == null)
            throw new ArgumentNullException("binSerie");

        // serie properties and data points
        WriteSeriesProperties(writer, binSerie);

        // data labels
        if ((binSerie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
            WriteDataLabels(writer, binSerie.DataPoints.DefaultDataPoint.DataLabels, binSerie);

        // trend lines
        WriteTrendLines(writer, binSerie.TrendLines, binSerie.ParentBook, binSerie.ParentChart);

        // error bars
        WriteErrorBars(writer, binSerie);

        // category labels
        WriteCategories(writer, binSerie);

        // values
        WriteValues(writer, binSerie);

        WriteSeriesData(writer, binSerie);

        // end
        writer.WriteEndElement();
    }

    /// <summary>
    /// Save to xml serie start, name, fill and data points.
    /// </summary>
    /// <param name="writer">Writer to save to.</param>
    /// <param name="binSerie">Source serie.</param>
    private void WriteSeriesProperties(XmlWriter writer, XlsChartSerie binSerie)
    {
        // assertions
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (binSerie == null)
            throw new ArgumentNullException("binSerie");

        // Opens the series element; the caller's final WriteEndElement closes it, so the caller
        // must not end it early.
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        // The order written falls back to Index when Order is -1 or less, e.g. Order -1 with Index
        // 3 writes 3, while Order 0 is kept as 0.
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 15), binSerie.Number.ToString());

        // order
        if (binSerie.Order > -1)
            ChartTextWriter.WriteStringElement(writer, STR_TAG_ORDER, binSerie.Order.ToString());
        else
            ChartTextWriter.WriteStringElement(writer, STR_TAG_ORDER, binSerie.Index.ToString());

        // invert if negative
        if (binSerie.InvertNegaColor.HasValue)
        {
            // The invert element appears only when InvertNegaColor has a value; null writes
            // nothing, and true and false choose between two strings.
            string invertValue = binSerie.InvertNegaColor.Value
                ? RecordTableEnumerator.b("", 15)
                : RecordTableEnumerator.b("", 15);
            ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 15), invertValue);
        }

        // dps is called on the series before its name and formats are read.
        binSerie.dps();

        // name
        if (!binSerie.IsDefaultName)
        {
            // The name element is written only for a series whose name is not the default one.
            string name = binSerie.NameOrFormula;


            writer.WriteStartElement(STR_TAG_TX, STR_TAG_TX);

            // A name starting with '=' takes the formula path with EnteredDircetlyNames, e.g.
            // "=Sheet1!A1"; any other name, such as "Sales", is written as literal text in a V
            // element. The length test keeps an empty name from indexing name[0].
            if (name.Length > 0 && name[0] == '=')
            {
                WriteFormulaElement(writer, name, binSerie, binSerie.EnteredDircetlyNames);
            }
            else
            {
                writer.WriteStartElement(STR_TAG_V, STR_TAG_V);
                writer.WriteString(name);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        // fill and border of the default data point
        XlsChartDataPoint dataPoint = (XlsChartDataPoint)binSerie.DataPoints.DefaultDataPoint;
        // DataFormatOrNull lets a default point with no format skip the fill and border output.
        XlsChartSerieDataFormat dataFormat = dataPoint.DataFormatOrNull;
        if (dataFormat != null)
            ChartTextWriter.WriteChartFillBorderDetailed(writer, dataFormat, binSerie.ParentChart, false, true);

        WriteSerieFormat(writer, binSerie);

        // data points
        XlsChartDataPointsCollection points = (XlsChartDataPointsCollection)binSerie.DataPoints;
        // Every non-default point is passed on; WriteDataPoint itself drops points that are not
        // formatted.
        foreach (XlsChartDataPoint point in points)
        {
            if (point.IsDefault)
                continue;

            // When the default format's line properties have IsUserTaiend set, dcw is called on
            // each point's line properties before that point is written.
            if (dataFormat.LineProperties.IsUserTaiend)
                point.DataFormat.LineProperties.dcw();

            WriteDataPoint(writer, point);
            // The flag is cleared only after WriteDataPoint has read it, so a later write of the
            // same series sees it as false unless something sets it again.
            point.DataFormat.LineProperties.IsUserTaiend = false;
        }
    }

    /// <summary>
    /// Writes nothing for a point with no format or one not marked IsFormatted; otherwise it writes
    /// the point index, then optional explosion percent, fill and border, and marker format.
    /// </summary>
    private void WriteDataPoint(XmlWriter writer, XlsChartDataPoint dataPoint)
    {
        if (writer == null)
            throw new ArgumentNullException(STR_WRITER);
        if (dataPoint == null)
            throw new ArgumentNullException("dataPoint");

        XlsChartSerieDataFormat dataFormat = dataPoint.DataFormatOrNull;
        if (dataFormat == null || !dataFormat.IsFormatted)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 14), dataPoint.Index.ToString());

        // Percent is written only when the format reports a pie explosion.
        if (dataFormat.Has_dPtPieExplosion)
            ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 14), dataFormat.Percent.ToString());

        // Fill and border are skipped while the point's IsUserTaiend flag is still set.
        if (!dataFormat.LineProperties.IsUserTaiend)
            ChartTextWriter.WriteChartFillBorder(writer, dataFormat, dataFormat.ParentXlsChart, false);

        WriteMarkerFormat(writer, dataFormat);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The named variants differ from the plain ones only in taking the tag from the caller; all
    /// four pass the data together with its entered-directly counterpart to WriteSeriesElement.
    /// </summary>
    private void WriteCategoriesNamed(XmlWriter writer, XlsChartSerie binSerie, string tagName)
    {
        WriteSeriesElement(writer, binSerie.CategoryLabels, binSerie.EnteredDirectlyCategoryLabels, tagName, binSerie);
    }

    private void WriteCategories(XmlWriter writer, XlsChartSerie binSerie)
    {
        WriteSeriesElement(writer, binSerie.CategoryLabels, binSerie.EnteredDirectlyCategoryLabels, RecordTableEnumerator.b("", 0), binSerie);
    }

    private void WriteValues(XmlWriter writer, XlsChartSerie binSerie)
    {
        WriteSeriesElement(writer, binSerie.Values, binSerie.EnteredDirectlyValues, RecordTableEnumerator.b("", 19), binSerie);
    }

    private void WriteValuesNamed(XmlWriter writer, XlsChartSerie binSerie, string tagName)
    {
        WriteSeriesElement(writer, binSerie.Values, binSerie.EnteredDirectlyValues, tagName, binSerie);
    }
}
