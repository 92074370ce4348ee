/*
 * Writes chart XML for data labels, label text properties and series bodies through an XmlWriter,
 * as part of the partial ChartXmlWriter class. WriteSeriesLabels and WriteSeriesPercentage emit a
 * series in a fixed order, calling WriteDataLabels only when the series' default data point has
 * labels. WriteDataLabels in turn calls WriteTextArea for default-point or default-paragraph
 * labels. Each method checks its required arguments and throws ArgumentNullException before
 * writing anything. All output goes straight to the shared writer, so call order sets element
 * order in the document.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes the label settings as child elements of whatever element is already open on the
    /// writer; apart from the balanced extension block, it opens no enclosing element of its own.
    /// </summary>
    private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, XlsChart chart)
    {
        int stringKey = 4;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (dataLabels == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        // The concrete members used below (FrameFormat, the flag fields, TextArea, ValueFromCell)
        // mean dataLabels must be an XlsChartDataLabels whose Parent is an IChartDataPoint.
        XlsChartDataLabels labels = (object)dataLabels as XlsChartDataLabels;
        bool isDefault = (dataLabels.Parent as IChartDataPoint).IsDefault;
        // The frame's fill and border come first, with the chart's wedge callout flag passed
        // along.
        ChartTextWriter.WriteChartFillBorderFull(writer, (IChartFillBorder)labels.FrameFormat, chart, false, false, chart.XlsChartFormat.HasWedgeCallout);

        // Text properties are written only for labels of the default data point or with a default
        // paragraph type, using 10 as the default font size.
        if (isDefault || labels.ParagraphType == ChartParagraphType.Default)
        {
            this.WriteTextArea(writer, (IChartTextArea)dataLabels, chart.Workbook, 10d);
        }

        DataLabelPositionType position = dataLabels.Position;
        // A default position writes nothing. Moved is written as bestFit. Any other value is cast
        // to XLSXDataLabelPos and written by name, so both enums must share numeric values.
        if (position != default(DataLabelPositionType))
        {
            XLSXDataLabelPos labelPosition = (XLSXDataLabelPos)position;
            if (position == DataLabelPositionType.Moved)
            {
                labelPosition = XLSXDataLabelPos.bestFit;
            }
            ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", stringKey), labelPosition.ToString());
        }

        // Each of the six show-flags below follows one rule: the element is written when its own
        // flag on labels is set, when the property is true, or when the destination type is
        // ScatterLineMarkers. The value written is the property itself, so a scatter chart with
        // HasLegendKey false and dle false still writes false.
        if (labels.dle || dataLabels.HasLegendKey || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), dataLabels.HasLegendKey);
        }

        if (labels.dkz || dataLabels.HasValue || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), dataLabels.HasValue);
        }

        if (labels.dlb || dataLabels.HasCategoryName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), dataLabels.HasCategoryName);
        }

        if (labels.dlc || dataLabels.HasPercentage || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            // With percentage on and a text area present, the value comes from the text area's
            // HasPercentage instead of dataLabels.
            if (dataLabels.HasPercentage && labels.TextArea != null)
            {
                ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), labels.TextArea.HasPercentage);
            }
            else
            {
                ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), dataLabels.HasPercentage);
            }
        }

        if (labels.dlf || dataLabels.HasBubbleSize || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), dataLabels.HasBubbleSize);
        }

        if (labels.dla || dataLabels.HasSeriesName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), dataLabels.HasSeriesName);
        }

        // The leader lines element is written only for pie charts, excluding PieOfPie.
        if (chart.IsChartPie && chart.ChartType != ExcelChartType.PieOfPie)
        {
            ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), chart.XlsChartFormat.IsShowLeaderLines);
        }

        ExcelVersion version = chart.ParentWorkbook.Version;
        // The extension block needs all three conditions: a 2013 or 2016 workbook, labels of the
        // default data point, and leader lines, a cell value or a wedge callout. A workbook of any
        // other version skips it entirely.
        bool isNewFormat = version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016;
        bool hasExtension = chart.XlsChartFormat.IsShowLeaderLines || labels.ValueFromCell != null || chart.XlsChartFormat.HasWedgeCallout;
        if (isNewFormat && hasExtension && isDefault)
        {
            // These two nested elements stay open until the two end calls at the close of the
            // block; the attributes below belong to the inner one.
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));

            // The attribute takes one of two strings chosen by IsShowLeaderLines, so this element
            // is written even when leader lines are off.
            string leaderLinesValue;
            if (chart.XlsChartFormat.IsShowLeaderLines)
            {
                leaderLinesValue = RecordTableEnumerator.b("", stringKey);
            }
            else
            {
                leaderLinesValue = RecordTableEnumerator.b("", stringKey);
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), leaderLinesValue);
            writer.WriteEndElement();

            // A wedge callout adds an element holding one nested element, each with one attribute,
            // and both are closed here.
            if (chart.XlsChartFormat.HasWedgeCallout)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
                writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
                writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
                writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            // A non-null ValueFromCell adds one element with a single attribute; the cell value
            // itself is not written here.
            if (labels.ValueFromCell != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
                writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
                writer.WriteEndElement();
            }

            // Closes the two elements opened at the start of the block, inner first.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // A null delimiter writes no element.
        string delimiter = dataLabels.Delimiter;
        if (delimiter != null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), delimiter);
        }
    }

    /// <summary>
    /// Writes one text-properties element for a text area: the rotation, an empty element, then a
    /// nested pair holding the font properties.
    /// </summary>
    private void WriteTextArea(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double defaultFontSize)
    {
        int stringKey = 4;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        // A null text area is not an error, unlike a null writer or workbook; the method returns
        // with nothing written.
        if (textArea == null)
        {
            return;
        }

        // Four elements are opened here. The second is closed at once, and the three end calls
        // below close the font pair and then this outer element.
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        ChartTextWriter.WriteTextRotation(writer, textArea);
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        // The cast requires the text area to also implement IFont; defaultFontSize goes through
        // unchanged.
        ChartTextWriter.WriteFontProperties(writer, (IFont)textArea, RecordTableEnumerator.b("", stringKey), workbook, defaultFontSize);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one boolean element from the series format's IsVaryColor option and nothing else.
    /// </summary>
    private void WriteVaryColors(XmlWriter writer, XlsChartSerie serie)
    {
        int stringKey = 6;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (serie == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        bool isVaryColor = serie.Format.Options.IsVaryColor;
        ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", stringKey), isVaryColor);
    }

    /// <summary>
    /// Writes a series body in a fixed order: properties, data labels, trend lines, error bars,
    /// categories, values and series data.
    /// </summary>
    private void WriteSeriesLabels(XmlWriter writer, XlsChartSerie serie)
    {
        int stringKey = 6;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (serie == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        WriteSeriesProperties(writer, serie);
        // Data labels are written only when the default data point, cast to XlsChartDataPoint,
        // reports HasDataLabels.
        if (((object)serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
        {
            this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
        }

        this.WriteTrendLines(writer, serie.TrendLines, (IWorkbook)serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);
        WriteCategories(writer, serie);
        WriteValues(writer, serie);
        WriteSeriesData(writer, serie);
        // XmlWriter closes the innermost open element, so this must pair with an element still
        // open after the steps above; reordering or removing them changes which element gets
        // closed.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same sequence as WriteSeriesLabels, with a percent element after the series properties.
    /// </summary>
    private void WriteSeriesPercentage(XmlWriter writer, XlsChartSerie serie)
    {
        int stringKey = 2;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (serie == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        WriteSeriesProperties(writer, serie);
        int percent = serie.Format.Percent;
        // A percent of 0 writes no element; a value of 25 is written as the string "25".
        if (percent != 0)
        {
            ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", stringKey), percent.ToString());
        }

        if (((object)serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
        {
            this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
        }

        this.WriteTrendLines(writer, serie.TrendLines, (IWorkbook)serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);
        WriteCategories(writer, serie);
        WriteValues(writer, serie);
        WriteSeriesData(writer, serie);
        // Closes the innermost open element left after the steps above, as at the end of
        // WriteSeriesLabels.
        writer.WriteEndElement();
    }
}
