/*
 * Writes the data-label, text, colour-variation and series-body parts of a chart's XML as
 * XmlWriter calls. Series content is written by two methods that share one sequence: series name,
 * default-point data labels, trend lines, error bars, categories, values and per-point labels,
 * after which they close an element the caller opened. Data labels are written as a position, a
 * run of flag elements, an optional extension block and an optional separator.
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
    /// Only default data points, or labels whose paragraph type is Default, also write text
    /// properties through WriteTextArea.
    /// </summary>
    private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (dataLabels == null)
            throw new ArgumentNullException("overlay");
        // This flag decides both whether text properties are written and whether the extension
        // block further down can appear.
        bool isDefaultPoint = (dataLabels.Parent as IChartDataPoint).IsDefault;
        ChartXmlWriter.WriteChartFill(writer, (IChartFillBorder) (dataLabels as XlsChartDataLabels).FrameFormat, chart, false, false, chart.XlsChartFormat.HasWedgeCallout);
        if (isDefaultPoint || (dataLabels as XlsChartDataLabels).ParagraphType == ChartParagraphType.Default)
        {
            this.WriteTextArea(writer, (IChartTextArea) dataLabels, chart.Workbook, 10.0);
        }
        // Automatic writes no position element; any other value is cast to the output enum by its
        // numeric value.
        DataLabelPositionType position = dataLabels.Position;
        if (position != DataLabelPositionType.Automatic)
        {
            XLSXDataLabelPos labelPosition = (XLSXDataLabelPos) position;
            // Moved has no counterpart in the output enum, so it is written as bestFit.
            if (position == DataLabelPositionType.Moved)
                labelPosition = XLSXDataLabelPos.bestFit;
            ChartXmlWriter.WriteElement(writer, "c:dLblPos", labelPosition.ToString());
        }
        // Each flag element below follows one rule: it is written when the flag was set
        // explicitly, when it is true, or when the chart's destination type is ScatterLineMarkers.
        // The element's value is the flag itself. For example, on a ScatterLineMarkers chart with
        // HasValue false and IsValueSet false, the value element is still written, with false.
        if ((dataLabels as XlsChartDataLabels).IsLegendKeySet || dataLabels.HasLegendKey || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), dataLabels.HasLegendKey);
        }
        if ((dataLabels as XlsChartDataLabels).IsValueSet || dataLabels.HasValue || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), dataLabels.HasValue);
        }
        if ((dataLabels as XlsChartDataLabels).IsCategoryNameSet || dataLabels.HasCategoryName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), dataLabels.HasCategoryName);
        }
        if ((dataLabels as XlsChartDataLabels).IsPercentageSet || dataLabels.HasPercentage || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            // When percentages are shown and the labels have their own text area, the value comes
            // from that text area instead of the labels.
            if (dataLabels.HasPercentage && (dataLabels as XlsChartDataLabels).TextArea != null)
                ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), (dataLabels as XlsChartDataLabels).TextArea.HasPercentage);
            else
                ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), dataLabels.HasPercentage);
        }
        if ((dataLabels as XlsChartDataLabels).IsBubbleSizeSet || dataLabels.HasBubbleSize || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), dataLabels.HasBubbleSize);
        }
        if ((dataLabels as XlsChartDataLabels).IsSeriesNameSet || dataLabels.HasSeriesName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), dataLabels.HasSeriesName);
        }
        // Leader lines are written for pie charts only, and not for PieOfPie.
        if (chart.IsChartPie && chart.ChartType != ExcelChartType.PieOfPie)
        {
            ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 8), chart.XlsChartFormat.IsShowLeaderLines);
        }
        // Only these two workbook versions can receive the extension block below.
        bool isNewVersion = chart.ParentWorkbook.Version == ExcelVersion.Version2013 || chart.ParentWorkbook.Version == ExcelVersion.Version2016;
        // The block needs a newer version, at least one of leader lines, a cell-sourced value or a
        // wedge callout, and a default data point.
        if (isNewVersion
            && (chart.XlsChartFormat.IsShowLeaderLines || (dataLabels as XlsChartDataLabels).ValueFromCell != null || chart.XlsChartFormat.HasWedgeCallout)
            && isDefaultPoint)
        {
            // The two elements opened here stay open until the two end calls after the optional
            // children.
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            writer.WriteStartElement(RecordTableEnumerator.b("", 8));
            // The attribute value depends only on whether leader lines are shown.
            string value = chart.XlsChartFormat.IsShowLeaderLines ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), value);
            writer.WriteEndElement();
            // With a wedge callout, an spPr with noFill is written inside the block. It declares
            // the drawing namespace on the noFill element itself.
            if (chart.XlsChartFormat.HasWedgeCallout)
            {
                writer.WriteStartElement("c:spPr");
                writer.WriteAttributeString("mc:Ignorable", "c14 c15");
                writer.WriteStartElement("a:noFill");
                writer.WriteAttributeString("xmlns:a", "http://schemas.openxmlformats.org/drawingml/2006/main");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            // A marker element is added only when the label value is taken from a cell.
            if ((dataLabels as XlsChartDataLabels).ValueFromCell != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // No separator is written when Delimiter is null. An empty string still produces the
        // element.
        string delimiter = dataLabels.Delimiter;
        if (delimiter != null)
        {
            writer.WriteElementString("c:separator", "http://schemas.openxmlformats.org/drawingml/2006/chart", delimiter);
        }
    }

    /// <summary>
    /// Builds a txPr with an empty bodyPr and lstStyle and one paragraph whose pPr carries the font
    /// properties. The text area is cast to IFont to supply them, and defaultFontSize is passed on
    /// to WriteFontProperties.
    /// </summary>
    private void WriteTextArea(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double defaultFontSize)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (workbook == null)
            throw new ArgumentNullException("workbook");
        // A null text area writes nothing and returns without error, unlike a null writer or
        // workbook, which throw.
        if (textArea == null)
            return;
        writer.WriteStartElement("c:txPr", RecordTableEnumerator.b("", 12));
        // Any rotation output is emitted inside txPr, ahead of bodyPr.
        ChartXmlWriter.WriteTextRotation(writer, textArea);
        writer.WriteStartElement("a:bodyPr", RecordTableEnumerator.b("", 12));
        writer.WriteEndElement();
        writer.WriteStartElement("a:lstStyle", RecordTableEnumerator.b("", 12));
        writer.WriteEndElement();
        writer.WriteStartElement("a:p", RecordTableEnumerator.b("", 12));
        writer.WriteStartElement("a:pPr", RecordTableEnumerator.b("", 12));
        ChartXmlWriter.WriteFontProperties(writer, (IFont) textArea, RecordTableEnumerator.b("", 12), workbook, defaultFontSize);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one optional element whose value is the series format's vary-colour option.
    /// </summary>
    private void WriteVaryColors(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (serie == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        bool isVaryColor = serie.Format.Options.IsVaryColor;
        ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("", 12), isVaryColor);
    }

    /// <summary>
    /// The order of the calls fixes the order of the child elements in the output.
    /// </summary>
    private void WriteSeriesContent(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        if (serie == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        WriteSeriesName(writer, serie);
        // Labels for the whole series come from the default data point, and only when it has data
        // labels.
        if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
        {
            this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
        }
        this.WriteTrendLines(writer, serie.TrendLines, (IWorkbook) serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);
        WriteCategories(writer, serie);
        WriteValueRange(writer, serie);
        WriteSeriesDataLabels(writer, serie);
        // Closes the series element, so the caller must have opened it before calling this method.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same sequence as WriteSeriesContent, with an explosion element added after the series name.
    /// </summary>
    private void WritePieSeriesContent(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (serie == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        WriteSeriesName(writer, serie);
        int percent;
        // A zero Percent writes no explosion. Otherwise the number is written as text, so a
        // Percent of 25 gives "25".
        if ((percent = serie.Format.Percent) != 0)
        {
            ChartXmlWriter.WriteElement(writer, "explosion", percent.ToString());
        }
        if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
        {
            this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
        }
        this.WriteTrendLines(writer, serie.TrendLines, (IWorkbook) serie.ParentBook, serie.ParentChart);
        WriteErrorBars(writer, serie);
        WriteCategories(writer, serie);
        WriteValueRange(writer, serie);
        WriteSeriesDataLabels(writer, serie);
        // As in WriteSeriesContent, this closes the element the caller opened.
        writer.WriteEndElement();
    }
}
