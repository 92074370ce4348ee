/*
 * Serializes parts of a spreadsheet chart as XML through an XmlWriter. Every element name,
 * namespace and fixed text value comes from RecordTableEnumerator.b, called with an integer key
 * that each method sets once. The series writers form a chain: an outer method opens an element
 * and calls WriteSerieValues or WriteSerieCategories. Those write shape and vary-colors output and
 * pass a per-serie delegate (WriteAreaSeries, WriteLineSeries or WriteBubbleSeries) to
 * WriteSeriesItems, whose int result travels back up the chain unchanged. Four methods write the
 * pivot chart type into a newly opened element and return with it still open. Every method first
 * throws ArgumentNullException for a null writer or chart.
 */
using Spire.License;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes exactly one string-valued element whose value depends on the chart's PivotChartType.
    /// The three static XlsChart checks are tried in order, and the first that returns true picks
    /// the text. If none holds, the final else supplies a fallback text. A type for which several
    /// checks hold always gets the first match's text.
    /// </summary>
    private void WritePivotChartType(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        // The same key goes with every lookup in this method, so changing it changes every string
        // the method produces, including the exception parameter names.
        int stringKey = 2;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        string text;
        MellaRio.ExcelChartType pivotChartType = chart.PivotChartType;
        if (MellaRio.Core.Spreadsheet.Charts.XlsChart.agf(pivotChartType))
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        else if (MellaRio.Core.Spreadsheet.Charts.XlsChart.agg(pivotChartType))
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        else if (MellaRio.Core.Spreadsheet.Charts.XlsChart.agh(pivotChartType))
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        // The element name is the same on every path; only the value chosen by the branches above
        // differs.
        ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), text);
    }

    /// <summary>
    /// Opens an element and writes the pivot chart type as its first child, then returns without
    /// writing the end tag. Anything written next on this writer becomes content of this element
    /// until WriteEndElement is called.
    /// </summary>
    private void WriteChartWrapper(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        int stringKey = 11;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // The two-argument WriteStartElement takes a local name and then a namespace URI, and both
        // are looked up with the method's key.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        this.WritePivotChartType(writer, chart);
    }

    /// <summary>
    /// Wraps one serie in its own element and closes it before returning, so the writer's depth is
    /// the same before and after the call. Its int result is the value from WriteSerieValues,
    /// passed on unchanged.
    /// </summary>
    private int WriteSeriesElement(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        int stringKey = 15;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        result = this.WriteSerieValues(writer, chart, serie);
        // Children appear in the order they are written, so axis ids always follow the serie
        // values inside this element.
        this.WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Follows the same open-and-leave-open pattern as WriteChartWrapper, with a different key for
    /// its lookups.
    /// </summary>
    private void WriteLegendElement(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        int stringKey = 14;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        this.WritePivotChartType(writer, chart);
    }

    /// <summary>
    /// Has the same body as WriteSeriesElement except for the lookup key. Both wrap identical
    /// content in elements built from different strings.
    /// </summary>
    private int WriteSeriesEntry(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        int stringKey = 5;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        result = this.WriteSerieValues(writer, chart, serie);
        this.WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Opens no element of its own, so its output lands in whatever element the caller has open. It
    /// writes shape output, then vary colors, then the serie items through WriteSeriesItems with
    /// WriteAreaSeries as the per-serie writer.
    /// </summary>
    private int WriteSerieValues(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        int stringKey = 3;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        this.WriteSerieShape(writer, serie);
        this.WriteVaryColors(writer, serie);
        result = this.WriteSeriesItems(writer, chart, serie, new ChartXmlWriter.ChartSerieWriter(this.WriteAreaSeries));
        return result;
    }

    /// <summary>
    /// Works like WriteSerieValues but passes WriteLineSeries as the per-serie writer. For stock
    /// charts it also leaves out the shape and vary-colors steps.
    /// </summary>
    private int WriteSerieCategories(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        int stringKey = 3;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // With IsChartStock true, the output begins directly with the serie items. With false,
        // shape and vary-colors output come before them.
        if (!chart.IsChartStock)
        {
            this.WriteSerieShape(writer, serie);
            this.WriteVaryColors(writer, serie);
        }
        result = this.WriteSeriesItems(writer, chart, serie, new ChartXmlWriter.ChartSerieWriter(this.WriteLineSeries));
        return result;
    }

    /// <summary>
    /// Opens an element and writes the pivot chart type, then one more element with a fixed
    /// looked-up value. It returns with the outer element still open.
    /// </summary>
    private void WriteChartAxes(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        int stringKey = 17;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        this.WritePivotChartType(writer, chart);
        ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Uses the line-style path through WriteSerieCategories, then adds axis ids and closes its
    /// element. It returns the int that WriteSerieCategories produced.
    /// </summary>
    private int WriteDataLabels(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        int stringKey = 16;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        result = this.WriteSerieCategories(writer, chart, serie);
        this.WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Matches WriteChartAxes in output shape apart from the key. The element name is looked up
    /// once into localName before the start tag is written, and the element is left open.
    /// </summary>
    private void WriteChartGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        int stringKey = 5;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        string localName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        writer.WriteStartElement(localName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        this.WritePivotChartType(writer, chart);
        ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Writes a serie element whose name depends on the stock-chart flag, then closes it after
    /// these children in order: categories, drop bars, an optional marker element, an optional
    /// hi-low element, optional drop lines copied from a stream, and axis ids. Its int result comes
    /// from WriteSerieCategories.
    /// </summary>
    private int WriteSerieFormat(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat xlsChartSerieDataFormat;
        MellaRio.Core.Spreadsheet.Charts.XlsChartFormat xlsChartFormat;
        int stringKey = 12;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        string localName;
        // Only the element name differs between stock and non-stock charts; the namespace lookup
        // below is the same in both cases.
        if (chart.IsChartStock)
        {
            localName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        else
        {
            localName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        writer.WriteStartElement(localName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        result = this.WriteSerieCategories(writer, chart, serie);
        this.WriteChartDropBars(writer, chart, serie);
        // The cast throws InvalidCastException if serie.Format is not an XlsChartSerieDataFormat.
        // The cast of Options below behaves the same way for XlsChartFormat.
        xlsChartSerieDataFormat = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat)serie.Format;
        if (xlsChartSerieDataFormat.IsMarker)
        {
            ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        xlsChartFormat = (MellaRio.Core.Spreadsheet.Charts.XlsChartFormat)serie.Format.Options;
        // Both conditions must hold, so a chart-line format with any LineStyle other than HiLow
        // writes nothing here.
        if (xlsChartFormat.IsChartChartLine && xlsChartFormat.LineStyle == MellaRio.DropLineStyleType.HiLow)
        {
            // Passing string.Empty as the value makes WriteElementString produce an element with
            // no text content.
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), string.Empty);
        }
        // A null DropLinesStream skips this step. Otherwise the stream is rewound first, so the
        // copy starts at its beginning even if an earlier read left the position elsewhere.
        if (chart.DropLinesStream != null)
        {
            chart.DropLinesStream.Position = 0L;
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, chart.DropLinesStream, true);
        }
        this.WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Unlike WriteSerieValues, this writes vary colors without a shape step. It then writes the
    /// serie items through a WriteBubbleSeries delegate, followed by the bubble scale, the
    /// negative-bubble flag, the size type and axis ids, and closes the element.
    /// </summary>
    private int WriteBubbleSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        int stringKey = 8;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        this.WriteVaryColors(writer, serie);
        result = this.WriteSeriesItems(writer, chart, serie, new ChartXmlWriter.ChartSerieWriter(this.WriteBubbleSeries));
        MellaRio.Core.IChartFormat chartFormat = serie.Format.Options;
        int bubbleScale = chartFormat.BubbleScale;
        // The scale is written only when it differs from 100. For example, 150 writes an element
        // with text "150", while 100 writes nothing.
        if (bubbleScale != 100)
        {
            ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), bubbleScale.ToString());
        }
        // The flag element is written only when ShowNegativeBubbles is true; when it is false the
        // element is left out.
        if (chartFormat.ShowNegativeBubbles)
        {
            ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // The variable named localName holds the element's text value here, not its name.
        MellaRio.BubbleSizeType sizeRepresents = chartFormat.SizeRepresents;
        string localName;
        // Area selects one text, and every other BubbleSizeType value falls to the else. One
        // element then carries whichever text was chosen, so this element is always written.
        if (sizeRepresents == MellaRio.BubbleSizeType.Area)
        {
            localName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        else
        {
            localName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), localName);
        // Axis ids come after all the bubble settings and just before the end tag.
        this.WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }
}
