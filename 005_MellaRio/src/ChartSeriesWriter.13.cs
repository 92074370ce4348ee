/*
 * Writes chart series of several kinds (line, scatter, bar, bubble and column) to an XmlWriter.
 * Each kind's writer first calls WriteSeriesHeader, which opens the series element and leaves it
 * open. The writer then adds its own sections in a fixed order and closes that element itself with
 * WriteEndElement. Category, value and bubble data all go through WriteSeriesData, which takes a
 * range collection together with the matching entered-directly array. The header loop also clears
 * IsUserTaiend on every data point it writes, so writing changes the chart model.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartSeriesWriter
{
    /// <summary>
    /// Writes the X error bars and then the Y error bars, each only when the series' HasErrorBarsX
    /// or HasErrorBarsY flag is set. Each set goes to the five-argument overload with its own tag,
    /// so a series with neither flag produces no output here.
    /// </summary>
    private void WriteErrorBars(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        MellaRio.Core.IWorkbook workbook = default(MellaRio.Core.IWorkbook);

        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

        if (serie == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

        // The parent workbook is read once and passed to both overload calls.
        workbook = serie.ParentBook;

        if (serie.HasErrorBarsX)
            WriteErrorBars(writer, serie.ErrorBarsX, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), workbook, serie);

        if (serie.HasErrorBarsY)
            WriteErrorBars(writer, serie.ErrorBarsY, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), workbook, serie);
    }

    /// <summary>
    /// Section order is header, data labels, trend lines, error bars, categories, values, data
    /// points, then the smoothing flag. The element that WriteSeriesHeader opened is closed at the
    /// end.
    /// </summary>
    private void WriteLineSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat xlsChartSerieDataFormat;

        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));

        if (serie == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));

        WriteSeriesHeader(writer, serie);

        // The default data point is cast to the concrete XlsChartDataPoint to read HasDataLabels.
        // Labels are written only when it is true.
        if ((serie.DataPoints.DefaultDataPoint as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);

        WriteTrendLines(writer, serie.TrendLines, (MellaRio.Core.IWorkbook)serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);

        WriteCategoryData(writer, serie);
        WriteValueData(writer, serie);
        WriteSeriesDataPoints(writer, serie);

        // The format is cast to the concrete type so that IsSmoothed can be read. Its element
        // comes after the data points, just before the series closes.
        xlsChartSerieDataFormat = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat)serie.Format;

        ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), xlsChartSerieDataFormat.IsSmoothed);
        // Closes the element opened in WriteSeriesHeader. Without this call, later output would
        // nest inside this series.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Follows the line-series sequence with two differences. Data labels are written without
    /// checking HasDataLabels, and categories and values go through WriteCategories and WriteValues
    /// with explicit tag names instead of the fixed tags.
    /// </summary>
    private void WriteScatterSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat xlsChartSerieDataFormat;

        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        if (serie == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        WriteSeriesHeader(writer, serie);

        WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
        WriteTrendLines(writer, serie.TrendLines, (MellaRio.Core.IWorkbook)serie.ParentBook, serie.ParentChart);

        WriteErrorBars(writer, serie);

        // The X and Y data get tag names chosen here rather than the fixed ones used by
        // WriteCategoryData and WriteValueData.
        WriteCategories(writer, serie, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        WriteValues(writer, serie, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        WriteSeriesDataPoints(writer, serie);

        xlsChartSerieDataFormat = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat)serie.Format;

        ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), xlsChartSerieDataFormat.IsSmoothed);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unlike the line and column writers, this writes no trend lines, no error bars and no
    /// smoothing flag. It only adds data labels, categories, values and data points to the header.
    /// </summary>
    private void WriteBarSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {

        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        if (serie == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        WriteSeriesHeader(writer, serie);

        if ((serie.DataPoints.DefaultDataPoint as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);

        WriteCategoryData(writer, serie);
        WriteValueData(writer, serie);
        WriteSeriesDataPoints(writer, serie);

        // Closes the series element opened by WriteSeriesHeader.
        writer.WriteEndElement();
    }


    /// <summary>
    /// Uses the scatter-style data sections and adds a third data block for bubble sizes. That
    /// block comes after the values and before the data points.
    /// </summary>
    private void WriteBubbleSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

        if (serie == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

        WriteSeriesHeader(writer, serie);

        if ((serie.DataPoints.DefaultDataPoint as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);

        WriteTrendLines(writer, serie.TrendLines, (MellaRio.Core.IWorkbook)serie.ParentBook, serie.ParentChart);

        WriteErrorBars(writer, serie);


        WriteCategories(writer, serie, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        WriteValues(writer, serie, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

        // Bubble sizes use the same range-plus-entered-directly pattern as categories and values,
        // taking Bubbles and EnteredDirectlyBubbles.
        WriteSeriesData(writer, serie.Bubbles, serie.EnteredDirectlyBubbles, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), serie);
        WriteSeriesDataPoints(writer, serie);

        // The extra flag element is written only for the Bubble3D type. Other bubble series write
        // nothing here.
        if (serie.SerieType == MellaRio.ExcelChartType.Bubble3D)
            ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

        writer.WriteEndElement();
    }

    /// <summary>
    /// Same sequence as the line series, including trend lines and error bars, but without the
    /// smoothing flag at the end.
    /// </summary>
    private void WriteColumnSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

        if (serie == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

        WriteSeriesHeader(writer, serie);

        if ((serie.DataPoints.DefaultDataPoint as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);

        WriteTrendLines(writer, serie.TrendLines, (MellaRio.Core.IWorkbook)serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);
        WriteCategoryData(writer, serie);
        WriteValueData(writer, serie);
        WriteSeriesDataPoints(writer, serie);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens the series element without closing it, and every caller must close it after writing
    /// its own sections. Inside it go the number, order or index, the optional color flag, the
    /// name, the default format, the series format and every non-default data point.
    /// </summary>
    private void WriteSeriesHeader(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        string nameOrFormula;

        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        if (serie == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), serie.Number.ToString());

        // An Order of -1 or lower falls back to the index. For example, Order -1 with Index 3
        // writes "3", while Order 0 writes "0".
        if (serie.Order > -1)
            ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), serie.Order.ToString());
        else
            ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), serie.Index.ToString());

        // A null value writes no element. True and false each write the same element name with one
        // of two values.
        bool? invertColors = serie.InvertNegaColor;

        if (invertColors.HasValue)
        {
            if (invertColors.Value)
                ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            else
                ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }

        // Called before IsDefaultName and NameOrFormula are read.
        serie.dkr();

        // The name block is written only when the series does not use a default name.
        if (!serie.IsDefaultName)
        {
            nameOrFormula = serie.NameOrFormula;

            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

            // A leading '=' selects the formula path. For example, "=Sheet1!$B$1" goes to
            // WriteFormulaElement together with the entered-directly names, while "Sales" is
            // written as text in an inner element. The Length check sends an empty name to the
            // text branch instead of indexing past its end.
            if (nameOrFormula.Length > 0 && nameOrFormula[0] == '=')
            {
                object[] enteredNames = serie.EnteredDircetlyNames;

                WriteFormulaElement(writer, nameOrFormula, serie, enteredNames);
            }
            else
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                writer.WriteString(nameOrFormula);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        // The default point's format is written only when DataFormatOrNull returns an object. Its
        // result is also reused inside the loop below.
        MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint dataPoint = (MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint)serie.DataPoints.DefaultDataPoint;
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat dFormat = dataPoint.DataFormatOrNull;
        if (dFormat != null)
            ChartXmlHelper.ayfe(writer, dFormat, serie.ParentChart, false, true);

        WriteSeriesFormat(writer, serie);

        MellaRio.Core.Spreadsheet.Charts.XlsChartDataPointsCollection xlsChartDataPoints = (MellaRio.Core.Spreadsheet.Charts.XlsChartDataPointsCollection)serie.DataPoints;
        // The collection is enumerated by hand, and the finally block disposes the enumerator when
        // it implements IDisposable, as a foreach loop would.
        System.Collections.IEnumerator gEnumerator = xlsChartDataPoints.GetEnumerator();

        try
        {
            while (gEnumerator.MoveNext())
            {
                MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint xlsChartDataPoint = (MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint)gEnumerator.Current;

                // The default point is skipped because its format was already written above.
                if (xlsChartDataPoint.IsDefault)
                    continue;

                // When the default format's line properties are marked IsUserTaiend, dev() is
                // called on each point's line properties before that point is written.
                if (dFormat != null && dFormat.LineProperties.IsUserTaiend)
                    xlsChartDataPoint.DataFormat.LineProperties.dev();

                WriteDataPoint(writer, xlsChartDataPoint);
                // The flag is cleared on every non-default point after it is written.
                // WriteDataPoint therefore sees the value as it was before this pass.
                xlsChartDataPoint.DataFormat.LineProperties.IsUserTaiend = false;
            }
        }
        finally
        {
            System.IDisposable disposableEnum = gEnumerator as System.IDisposable;

            if (disposableEnum != null)
                disposableEnum.Dispose();
        }
    }

    /// <summary>
    /// Writes nothing when the point has no format or the format is not marked as formatted.
    /// Otherwise it writes an element holding the index, an optional explosion percent, the format
    /// and the marker.
    /// </summary>
    private void WriteDataPoint(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint dataPoint)
    {
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat xlsChartSerieDataFormat = default(MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat);

        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        if (dataPoint == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        xlsChartSerieDataFormat = dataPoint.DataFormatOrNull;

        if (xlsChartSerieDataFormat == null)
            return;

        if (!xlsChartSerieDataFormat.IsFormatted)
            return;

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), dataPoint.Index.ToString());

        // The explosion percent is written only when Has_dPtPieExplosion is set.
        if (xlsChartSerieDataFormat.Has_dPtPieExplosion)
        {
            ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), xlsChartSerieDataFormat.Percent.ToString());
        }

        // The format body is left out when the line properties are marked IsUserTaiend. The marker
        // below is written either way.
        if (!xlsChartSerieDataFormat.LineProperties.IsUserTaiend)
            ChartXmlHelper.ayfe(writer, xlsChartSerieDataFormat, xlsChartSerieDataFormat.ParentXlsChart, false);

        WriteMarker(writer, xlsChartSerieDataFormat);
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Reads the same categories as WriteCategoryData but lets the caller choose the element name.
    /// Scatter and bubble series use this form.
    /// </summary>
    private void WriteCategories(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, string tagName)
    {
        WriteSeriesData(writer, serie.CategoryLabels, serie.EnteredDirectlyCategoryLabels, tagName, serie);
    }

    private void WriteCategoryData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        // Fixed element name, used by the line, bar and column series.
        WriteSeriesData(writer, serie.CategoryLabels, serie.EnteredDirectlyCategoryLabels, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), serie);
    }

    private void WriteValueData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        // Fixed element name for the values of line, bar and column series.
        WriteSeriesData(writer, serie.Values, serie.EnteredDirectlyValues, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), serie);
    }

    /// <summary>
    /// Caller-chosen element name for the values of scatter and bubble series.
    /// </summary>
    private void WriteValues(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, string tagName)
    {
        WriteSeriesData(writer, serie.Values, serie.EnteredDirectlyValues, tagName, serie);
    }
}
