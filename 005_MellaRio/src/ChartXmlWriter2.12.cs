/*
 * Serializes one chart series to XML, with a writer for each series family (line, scatter, bar,
 * bubble, pie) built from shared helpers. Each family writer first calls WriteSeriesName, which
 * opens the series element and writes its index, order, name, fill and non-default data points.
 * The family writer then adds its own child elements and finally calls WriteEndElement to close
 * the element that WriteSeriesName opened. The start and end tags are therefore split across two
 * methods and must stay paired, or the XML is left unbalanced. The category and value helpers all
 * pass a range, its directly entered cache and a tag name to WriteSeriesElement.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class ChartXmlWriter2 {
    /// <exception cref="ArgumentNullException">writer must not be null</exception>
    private void WriteErrorBars(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        MellaRio.Core.IWorkbook workbook = default(MellaRio.Core.IWorkbook);
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (serie != null)
        {
            workbook = serie.ParentBook;
        }
        else
        {
            throw new ArgumentNullException("");
        }
        // X error bars are written before Y, each only when its flag is set, and both receive the
        // parent workbook read above.
        if (serie.HasErrorBarsX)
        {
            WriteErrorBars(writer, serie.ErrorBarsX, "", workbook, serie);
        }
        if (serie.HasErrorBarsY)
        {
            WriteErrorBars(writer, serie.ErrorBarsY, "", workbook, serie);
        }
    }

    /// <exception cref="ArgumentNullException">writer must not be null</exception>
    private void WriteLineSeries(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (serie != null)
        {
            WriteSeriesName(writer, serie);
            // The default data point is cast to its concrete type to read HasDataLabels, and
            // labels are written only when that flag is set.
            if (((serie.DataPoints.DefaultDataPoint) as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
            }
        }
        else
        {
            throw new ArgumentNullException("");
        }
        // The calls below fix the output order: trend lines, error bars, categories, values,
        // per-series labels, then the smoothing flag last.
        WriteTrendLines(writer, serie.TrendLines, serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);
        WriteCategories(writer, serie);
        WriteValueRange(writer, serie);
        WriteSeriesDataLabels(writer, serie);
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat dataFormat = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat)serie.Format;
        // The smoothing flag comes from the series format cast to XlsChartSerieDataFormat and is
        // handed to WriteOptionalElement.
        ChartXmlWriter.WriteOptionalElement(writer, "", dataFormat.IsSmoothed);
        // Closes the series element that was opened inside WriteSeriesName.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a scatter-type series. The default point's data labels are written with no
    /// HasDataLabels test, and category labels and values go through the variants that take a tag
    /// name from the caller.
    /// </summary>
    private void WriteXySeries(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (serie != null)
        {
            WriteSeriesName(writer, serie);
            WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
            WriteTrendLines(writer, serie.TrendLines, serie.ParentBook, serie.ParentChart);
            {
                WriteErrorBars(writer, serie);
            }
            {
                WriteCategoryLabels(writer, serie, "");
                WriteValues(writer, serie, "");
            }
            {
                WriteSeriesDataLabels(writer, serie);
            }
            MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat dataFormat = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat)serie.Format;
            ChartXmlWriter.WriteOptionalElement(writer, "", dataFormat.IsSmoothed);
            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("");
        }
    }

    /// <summary>
    /// Writes a bar series: name, optional data labels, categories, values and per-series labels,
    /// with no trend line, error bar or smoothing output.
    /// </summary>
    private void WriteBarSeries(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (serie != null)
        {
            WriteSeriesName(writer, serie);
            if (((serie.DataPoints.DefaultDataPoint) as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
            }
            {
                WriteCategories(writer, serie);
                WriteValueRange(writer, serie);
                WriteSeriesDataLabels(writer, serie);
                writer.WriteEndElement();
            }
        }
        else
        {
            throw new ArgumentNullException("");
        }
    }

    /// <summary>
    /// Writes a bubble series in the scatter order, plus the bubble-size range (Bubbles and its
    /// directly entered cache) written after the values.
    /// </summary>
    private void WriteBubbleSeries(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (serie != null)
        {
            WriteSeriesName(writer, serie);
            if (((serie.DataPoints.DefaultDataPoint) as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
            }
            WriteTrendLines(writer, serie.TrendLines, serie.ParentBook, serie.ParentChart);
            WriteErrorBars(writer, serie);
            WriteCategoryLabels(writer, serie, "");
            WriteValues(writer, serie, "");
            WriteSeriesElement(writer, serie.Bubbles, serie.EnteredDirectlyBubbles, "", serie);
            WriteSeriesDataLabels(writer, serie);
            // Only Bubble3D series get one extra element before the series element is closed.
            if (serie.SerieType == MellaRio.ExcelChartType.Bubble3D)
            {
                ChartXmlWriter.WriteElement(writer, "", "");
            }
            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("");
        }
    }

    /// <summary>
    /// Writes a pie series in the same order as the line writer, but without the smoothing flag.
    /// </summary>
    private void WritePieSeries(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (serie != null)
        {
            WriteSeriesName(writer, serie);
            if (((serie.DataPoints.DefaultDataPoint) as MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
            }
        }
        else
        {
            throw new ArgumentNullException("");
        }
        WriteTrendLines(writer, serie.TrendLines, serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);
        WriteCategories(writer, serie);
        WriteValueRange(writer, serie);
        WriteSeriesDataLabels(writer, serie);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens the series element, which the calling family writer closes, and writes the children
    /// that lead it.
    /// </summary>
    private void WriteSeriesName(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (serie == null)
        {
            throw new ArgumentNullException("");
        }
        writer.WriteStartElement("", "");
        ChartXmlWriter.WriteElement(writer, "", serie.Number.ToString());
        // Order wins when it is zero or more, and a negative order falls back to Index; for
        // example, Order -1 with Index 3 writes "3".
        if (serie.Order > -1)
        {
            ChartXmlWriter.WriteElement(writer, "", serie.Order.ToString());
        }
        else
        {
            ChartXmlWriter.WriteElement(writer, "", serie.Index.ToString());
        }
        System.Nullable<bool> invertNegaColor = serie.InvertNegaColor;
        // The invert element is written only when InvertNegaColor has a value; a null leaves the
        // element out entirely.
        if (invertNegaColor.HasValue)
        {
            System.Nullable<bool> invertNegaColorValue = serie.InvertNegaColor;
            string invertValue = invertNegaColorValue.GetValueOrDefault() ? "" : "";
            ChartXmlWriter.WriteElement(writer, "", invertValue);
        }
        // serie.dro() is called before IsDefaultName and NameOrFormula are read.
        serie.dro();
        if (!serie.IsDefaultName)
        {
            string nameOrFormula = serie.NameOrFormula;
            writer.WriteStartElement("", "");
            // The length test stops an empty name from indexing past its end. Text starting with
            // '=', such as "=Sheet1!$B$1", is written as a formula together with the directly
            // entered names; any other text is written as a literal string inside an inner
            // element.
            if (nameOrFormula.Length > 0 && nameOrFormula[0] == '=')
            {
                object[] enteredDirectlyNames = serie.EnteredDircetlyNames;
                WriteFormulaText(writer, nameOrFormula, serie, enteredDirectlyNames);
            }
            else
            {
                writer.WriteStartElement("", "");
                writer.WriteString(nameOrFormula);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint defaultPoint = (MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint)serie.DataPoints.DefaultDataPoint;
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat defaultFormat = defaultPoint.DataFormatOrNull;
        // The default point's fill is written only if that point has a data format, and the same
        // format is read again in the loop below.
        if (defaultFormat != null)
        {
            MellaRio.Core.IChartFillBorder fillBorder = (MellaRio.Core.IChartFillBorder)defaultFormat;
            {
                ChartXmlWriter.WriteChartFill(writer, fillBorder, serie.ParentChart, false, true);
            }
        }
        // azqv runs after the fill and before the elements for the individual points.
        azqv(writer, serie);
        MellaRio.Core.Spreadsheet.Charts.XlsChartDataPointsCollection dataPoints = (MellaRio.Core.Spreadsheet.Charts.XlsChartDataPointsCollection)serie.DataPoints;
        // Enumerates by hand, with a finally block that disposes the enumerator when it is
        // IDisposable, as foreach would.
        IEnumerator enumerator = dataPoints.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint point = (MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint)enumerator.Current;
                // The default point is skipped here, because its format was already written as the
                // series-level fill above.
                if (!point.IsDefault)
                {
                    // When the default format's line properties are flagged IsUserTaiend, ded is
                    // called on the point's own line properties before the point is written.
                    if (defaultFormat.LineProperties.IsUserTaiend)
                    {
                        point.DataFormat.LineProperties.ded();
                    }
                    WriteDataPoint(writer, point);
                    // The flag is cleared on each written point after WriteDataPoint has read it,
                    // so this loop changes the model as well as emitting XML.
                    point.DataFormat.LineProperties.IsUserTaiend = false;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <exception cref="ArgumentNullException">writer must not be null</exception>
    private void WriteDataPoint(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint point)
    {
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat dataFormat = default(MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat);
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (point != null)
        {
            dataFormat = point.DataFormatOrNull;
        }
        else
        {
            throw new ArgumentNullException("");
        }
        // A point with no data format, or with a format that is not flagged as formatted, produces
        // no element at all.
        if (dataFormat == null || !dataFormat.IsFormatted)
        {
            return;
        }
        writer.WriteStartElement("", "");
        ChartXmlWriter.WriteElement(writer, "", point.Index.ToString());
        // The explosion percent is written only when the format has a pie explosion value.
        if (dataFormat.Has_dPtPieExplosion)
        {
            ChartXmlWriter.WriteElement(writer, "", dataFormat.Percent.ToString());
        }
        // Fill is skipped for points whose line properties are flagged IsUserTaiend, but azqv
        // still runs for every point that is written.
        if (!dataFormat.LineProperties.IsUserTaiend)
        {
            ChartXmlWriter.WriteChartFill(writer, dataFormat, dataFormat.ParentXlsChart, false);
        }
        azqv(writer, dataFormat);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each of these wrappers pairs a range with its directly entered cache. WriteCategoryLabels
    /// and WriteValues take the tag name from the caller, while WriteCategories and WriteValueRange
    /// use a fixed one.
    /// </summary>
    private void WriteCategoryLabels(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, string tagName)
    {
        WriteSeriesElement(writer, serie.CategoryLabels, serie.EnteredDirectlyCategoryLabels, tagName, serie);
    }

    private void WriteCategories(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        WriteSeriesElement(writer, serie.CategoryLabels, serie.EnteredDirectlyCategoryLabels, "", serie);
    }

    private void WriteValueRange(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        WriteSeriesElement(writer, serie.Values, serie.EnteredDirectlyValues, "", serie);
    }

    private void WriteValues(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, string tagName)
    {
        WriteSeriesElement(writer, serie.Values, serie.EnteredDirectlyValues, tagName, serie);
    }
}
