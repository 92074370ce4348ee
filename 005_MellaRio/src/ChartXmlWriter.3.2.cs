/*
 * Writes a chart series' error bars and trend lines as XML through an XmlWriter, one element per
 * error-bar set or trend line, with child elements for each setting. WriteTrendLines walks a
 * trend-line collection by index and passes each entry to WriteTrendLine. WriteTrendLine writes
 * the name, border, type, order or period, forecast distances, intercept and display flags. When
 * R-squared or the equation is shown, it adds a label area. That label goes through
 * WriteStyledTextArea when a DataLabelFormat with both primary and secondary field values exists,
 * and through WriteTextArea otherwise. Border and fill output is passed to ChartTextWriter
 * helpers, and every element and attribute name comes from RecordTableEnumerator.b.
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
    /// A null writer or an empty direction throws, but null error bars write nothing at all.
    /// Otherwise exactly one element is opened here and closed at the end.
    /// </summary>
    private void WriteErrorBars(XmlWriter writer, IChartErrorBars errorBars, string direction, IWorkbook workbook, XlsChartSerie serie)
    {
        ErrorBarIncludeType includeType;
        ErrorBarSeriesAdapter adapter;
        XLSXErrorBarType errorBarType;
        IChartBorder border;
        string includeText;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 9));
        if (errorBars == null)
            return;
        if (direction == null || direction.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 9), direction);
        includeType = errorBars.Include;
        // The include mode is written as its enum name in lower case, so Plus becomes "plus".
        includeText = includeType.ToString().ToLower();
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 9), includeText);
        adapter = errorBars as ErrorBarSeriesAdapter;
        // The model's error-bar type is mapped to XLSXErrorBarType by its numeric value, and the
        // enum member's name is what gets written.
        errorBarType = (XLSXErrorBarType)errorBars.Type;
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 9), errorBarType.ToString());
        // The flag is written negated, so an error bar with a cap writes false and one without a
        // cap writes true.
        ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("鍧┪", 9), !errorBars.HasCap);
        // Only the custom type writes explicit plus and minus data; every other type uses just the
        // number value written after this block.
        if (errorBarType == XLSXErrorBarType.cust)
        {
            // The zero value of ErrorBarIncludeType enters both this branch and the minus branch
            // below, so for it both children are written, plus first.
            if (includeType == ErrorBarIncludeType.Plus || includeType == 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
                // Literal values held by the adapter win; otherwise the range is written as a
                // formula, with the adapter's values passed alongside it.
                if (adapter.HasPlusValues())
                {
                    this.WriteValues(writer, adapter.GetPlusValues(), false);
                }
                else
                {
                    this.WriteRangeFormula(writer, errorBars.PlusRange, adapter.GetPlusValues(), serie);
                }
                writer.WriteEndElement();
            }
            if (includeType == ErrorBarIncludeType.Minus || includeType == 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
                if (adapter.HasMinusValues())
                {
                    this.WriteValues(writer, adapter.GetMinusValues(), false);
                }
                else
                {
                    this.WriteRangeFormula(writer, errorBars.MinusRange, adapter.GetMinusValues(), serie);
                }
                writer.WriteEndElement();
            }
        }
        // XmlConvert keeps the number locale-independent, so 0.5 is written as "0.5" even where
        // the culture uses a decimal comma. This element is written for every error-bar type.
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 9), XmlConvert.ToString(errorBars.NumberValue));
        border = errorBars.Border;
        // The border element is skipped when there is no border or the border keeps its default
        // format, so default formatting produces no output.
        if (border != null && !border.UseDefaultFormat)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
            ChartTextWriter.WriteChartBorder(writer, border, workbook);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteTrendLines(XmlWriter writer, IChartTrendLines trendLines, IWorkbook workbook, XlsChart chart)
    {
        int index;
        int count;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 11));
        }
        if (trendLines == null)
        {
            return;
        }
        // Trend lines are written in collection order. A null collection returns early and an
        // empty one writes nothing.
        index = 0;
        count = trendLines.Count;
        while (index < count)
        {
            this.WriteTrendLine(writer, trendLines[index], workbook, chart);
            index++;
        }
    }

    /// <summary>
    /// Unlike WriteTrendLines, this throws on a null trend line instead of skipping it.
    /// </summary>
    private void WriteTrendLine(XmlWriter writer, IChartTrendLine trendLine, IWorkbook workbook, XlsChart chart)
    {
        string text;
        IChartBorder chartBorder;
        XLSXTrendlineType xLSXTrendlineType;
        int num;
        string text3;
        TrendLineDataLabel chartTrendLineEnhanced;
        DataLabelFormat dataLbl;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 19));
        }
        if (trendLine == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 19));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 19), RecordTableEnumerator.b("鍧┪", 19));
        text = trendLine.Name;
        // The name is written only when it was set explicitly; an automatic name is left for the
        // reader of the XML to derive.
        if (text != null && !trendLine.NameIsAuto)
        {
            writer.WriteElementString(RecordTableEnumerator.b("鍧┪", 19), RecordTableEnumerator.b("鍧┪", 19), text);
        }
        chartBorder = trendLine.Border;
        if (chartBorder != null && !chartBorder.UseDefaultFormat)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 19), RecordTableEnumerator.b("鍧┪", 19));
            ChartTextWriter.WriteChartBorder(writer, trendLine.Border, workbook);
            writer.WriteEndElement();
        }
        // The trend-line type is converted by numeric value, and its member name becomes the
        // element text.
        xLSXTrendlineType = (XLSXTrendlineType)trendLine.Type;
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 19), xLSXTrendlineType.ToString());
        // Only two types carry an extra integer: the zero-valued type and Moving_Average, each
        // under its own element name. For all other types the Order element is skipped.
        text3 = null;
        if (trendLine.Type == 0)
        {
            text3 = RecordTableEnumerator.b("鍧┪", 19);
        }
        else if (trendLine.Type == TrendLineType.Moving_Average)
        {
            text3 = RecordTableEnumerator.b("鍧┪", 19);
        }
        if (text3 != null)
        {
            num = trendLine.Order;
            ChartTextWriter.WriteStringElement(writer, text3, num.ToString());
        }
        // Forward and backward forecast distances are always written, including when they are
        // zero.
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 19), XmlConvert.ToString(trendLine.Forward));
        ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 19), XmlConvert.ToString(trendLine.Backward));
        // The intercept is written only when it is fixed, so an automatic intercept leaves the
        // element out.
        if (!trendLine.InterceptIsAuto)
        {
            ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("鍧┪", 19), XmlConvert.ToString(trendLine.Intercept));
        }
        ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("鍧┪", 19), trendLine.DisplayRSquared);
        ChartTextWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("鍧┪", 19), trendLine.DisplayEquation);
        // A label area is emitted only when at least one of the two display flags is set.
        if (trendLine.DisplayRSquared || trendLine.DisplayEquation)
        {
            chartTrendLineEnhanced = trendLine as TrendLineDataLabel;
            dataLbl = null;
            if (chartTrendLineEnhanced != null)
            {
                dataLbl = chartTrendLineEnhanced.GetLabelFormat();
            }
            // The styled path needs a label format whose field info has both a primary and a
            // secondary value. If any of the four is missing, the plain text area is used.
            if (dataLbl != null && dataLbl.GetFieldInfo() != null && dataLbl.GetFieldInfo().PrimaryValue != null && dataLbl.GetFieldInfo().SecondaryValue != null)
            {
                this.WriteStyledTextArea(writer, trendLine.DataLabel, dataLbl, chart);
            }
            else
            {
                this.WriteTextArea(writer, trendLine.DataLabel, chart);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element holding an empty-string child and an inner element with two fixed
    /// attributes, then the frame's fill and border.
    /// </summary>
    private void WriteTextArea(XmlWriter writer, IChartTextArea textArea, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 10));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 10));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 10), RecordTableEnumerator.b("鍧┪", 10));
        writer.WriteElementString(RecordTableEnumerator.b("鍧┪", 10), RecordTableEnumerator.b("鍧┪", 10), string.Empty);
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 10), RecordTableEnumerator.b("鍧┪", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("鍧┪", 10), RecordTableEnumerator.b("鍧┪", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("鍧┪", 10), RecordTableEnumerator.b("鍧┪", 10));
        writer.WriteEndElement();
        // The frame's rounded-corner setting is passed so the fill and border writer can reflect
        // it.
        ChartTextWriter.WriteChartFillBorder(writer, textArea.FrameFormat, chart, textArea.FrameFormat.IsBorderCornersRound);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The caller has already checked that labelFormat's field info and both of its values are
    /// non-null; this method dereferences them without checking again.
    /// </summary>
    private void WriteStyledTextArea(XmlWriter writer, IChartTextArea textArea, DataLabelFormat labelFormat, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 9));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 9));
        }
        if (labelFormat == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鍧┪", 9));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        // The primary field value becomes an attribute of the first nested element, and the
        // secondary value goes on the sibling element written below.
        writer.WriteAttributeString(RecordTableEnumerator.b("鍧┪", 9), labelFormat.GetFieldInfo().PrimaryValue);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("鍧┪", 9), labelFormat.GetFieldInfo().SecondaryValue);
        writer.WriteEndElement();
        // These two end calls close the wrappers opened at 204 and then 203, leaving only the
        // outer element open.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("鍧┪", 9), RecordTableEnumerator.b("鍧┪", 9));
        writer.WriteEndElement();
        // Fill and border are written the same way as in WriteTextArea, before the outer element
        // closes.
        ChartTextWriter.WriteChartFillBorder(writer, textArea.FrameFormat, chart, textArea.FrameFormat.IsBorderCornersRound);
        writer.WriteEndElement();
    }
}
