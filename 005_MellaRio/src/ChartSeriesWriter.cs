/*
 * Serializes a chart object to chart XML through an XmlWriter, in one fixed element order.
 * WriteChart is the entry point: it opens a root element, writes chart-level settings and stored
 * XML fragments, opens an inner element for the title, view, walls, body and legend, and closes it
 * before the chart-area formatting, text properties, relation, pivot buttons and page setup.
 * Stored fragments (alternate content, default text properties) are streams copied verbatim after
 * rewinding. Pivot-related parts are written only when the chart has a pivot table.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System;
using System.IO;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Web;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class ChartSeriesWriter
{
    public const int ChartLayoutCodeA = 8666049;
    public const int ChartLayoutCodeB = 6293304;

    /// <summary>
    /// Serializes the chart.
    /// </summary>
    /// <param name="writer">XmlWriter</param>
    /// <param name="chart">The chart.</param>
    /// <param name="id">The id.</param>
    public void WriteChart(global::System.Xml.XmlWriter writer, global::MellaRio.Core.Spreadsheet.Charts.XlsChart chart, string id)
    {
        // Both arguments are checked before anything is written, so a null chart throws without
        // leaving a half-open element in the output.
        if (writer == null)
        {
            throw new global::System.ArgumentNullException("writer");
        }
        if (chart != null)
        {
            // The root element opened here stays open until the final WriteEndElement of this
            // method.
            writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, RecordTableEnumerator.b("", 15));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, RecordTableEnumerator.b("", 15));
        }
        else
        {
            throw new global::System.ArgumentNullException("chart");
        }
        // roundedCorners is always emitted; it is true only when a plot area exists and its
        // corners are round, otherwise false.
        if (chart.HasPlotArea && chart.PlotArea.IsBorderCornersRound)
        {
            ChartXmlHelper.ayfe(writer, "roundedCorners", true);
        }
        else
        {
            ChartXmlHelper.ayfe(writer, "roundedCorners", false);
        }
        global::System.IO.Stream alternateContent = chart.AlternateContent;
        if (alternateContent != null)
        {
            // Rewinds so the fragment is copied from its start even if the stream was read before;
            // setting Position requires a seekable stream.
            alternateContent.Position = 0L;
            global::MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, alternateContent);
        }
        // Style is written only when positive, so zero or negative values leave the element out.
        if (chart.Style > 0)
        {
            ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 15), chart.Style.ToString());
        }
        WritePivotSource(writer, chart);
        // Any non-zero InnerProtection produces the same empty element; the value itself is not
        // written.
        if (chart.InnerProtection != 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), string.Empty);
        }
        // This inner element encloses everything up to dispBlanksAs and is closed before the
        // chart-area formatting is written.
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        ChartDataHolder dataHolder = chart.DataHolder;
        dataHolder.ulk();
        global::MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection arrayList = chart.Relations;
        if (chart.HasChartTitle)
        {
            ChartXmlHelper.ayfe(writer, chart.ChartTitleArea, chart.ParentWorkbook, arrayList, 18.0);
        }
        // The element is written only when HasAutoTitle has a value; null omits it, while true and
        // false pick different attribute values.
        bool? autoTitleDeleted = chart.HasAutoTitle;
        if (autoTitleDeleted.HasValue)
        {
            writer.WriteStartElement("autoTitleDeleted", "http://schemas.openxmlformats.org/drawingml/2006/chart");
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), chart.HasAutoTitle.Value ? RecordTableEnumerator.b("", 15) : RecordTableEnumerator.b("", 15));
            writer.WriteEndElement();
        }
        WritePivotFormats(writer, chart);
        // A chart with no series but a pivot table takes the WriteChartInfo path; every other
        // chart gets WriteView3D instead.
        if (chart.Series.Count == 0 && chart.HasPivotTable)
        {
            WriteChartInfo(writer, chart);
        }
        else
        {
            WriteView3D(writer, chart);
        }
        if (chart.SupportWallsAndFloor)
        {
            if (chart.HasFloor)
            {
                WriteWallOrFloor(writer, chart.Floor, RecordTableEnumerator.b("", 15), chart);
            }
            if (chart.HasWalls)
            {
                // The same Walls object is written twice, under two element names taken from the
                // lookup.
                WriteWallOrFloor(writer, chart.Walls, RecordTableEnumerator.b("", 15), chart);
                WriteWallOrFloor(writer, chart.Walls, RecordTableEnumerator.b("", 15), chart);
            }
        }
        WriteChartBody(writer, chart, arrayList);
        if (chart.HasLegend)
        {
            WriteLegend(writer, chart.Legend, chart);
        }
        ChartXmlHelper.ayfe(writer, "plotVisibleOnly", chart.PlotVisibleOnly);
        // Enum ToString gives the member name; a value with no defined member would be written as
        // its number.
        global::MellaRio.XLSXChartPlotEmpty xLSXChartPlotEmpty = (global::MellaRio.XLSXChartPlotEmpty)chart.DisplayBlanksAs;
        ChartXmlHelper.ayfe(writer, "dispBlanksAs", xLSXChartPlotEmpty.ToString());
        writer.WriteEndElement();
        // Chart-area fill and border are written only when HasChartArea is set and the area is
        // non-null, passing its rounded-corner flag along.
        if (chart.HasChartArea)
        {
            global::MellaRio.Core.IChartFrameFormat chartArea = chart.ChartArea;
            if (chartArea != null)
            {
                ChartXmlHelper.ayfe(writer, (global::MellaRio.Core.IChartFillBorder)chartArea, chart, chartArea.IsBorderCornersRound);
            }
        }
        WriteDefaultTextProperties(writer, chart);
        WriteChartRelation(writer, chart, id);
        WritePivotFieldButtons(writer, chart);
        // Page setup is emitted only for embedded charts.
        if (chart.IsEmbeded)
        {
            WritePageSetup(writer, chart, arrayList);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Copies the stored default text-properties XML unchanged from its start; when the stream is
    /// null nothing is written.
    /// </summary>
    private void WriteDefaultTextProperties(global::System.Xml.XmlWriter writer, global::MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        global::System.IO.Stream defaultText;
        if (writer == null)
        {
            throw new global::System.ArgumentNullException("writer");
        }
        if (chart != null)
        {
            defaultText = chart.DefaultTextProperty;
            if (defaultText != null)
            {
                defaultText.Position = 0L;
                global::MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, defaultText);
            }
        }
        else
        {
            throw new global::System.ArgumentNullException("chart");
        }
    }
    /// <summary>
    /// Writes nothing unless the chart has a pivot table. Otherwise it writes a
    /// markup-compatibility wrapper holding one choice element, which contains pivotOptions16 only
    /// when the yil flag is set and is empty otherwise.
    /// </summary>
    private void WritePivotOptions(global::System.Xml.XmlWriter writer, global::MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if (writer == null)
        {
            throw new global::System.ArgumentNullException("writer");
        }
        if (chart != null)
        {
            if (!chart.HasPivotTable)
            {
                return;
            }
            writer.WriteStartElement("a", "alternateContent", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            // Declares the x14 prefix used by the choice element that follows.
            writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
            writer.WriteStartElement("choice", "x14", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            if (chart.PivotOptions16.yil)
            {
                writer.WriteStartElement("pivotOptions16", "c", "http://schemas.microsoft.com/office/drawing/2015/06/chart");
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                writer.WriteEndElement();
            }
            // The first end closes the choice element and the second closes the wrapper, in
            // reverse order of opening.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else
        {
            throw new global::System.ArgumentNullException("chart");
        }
    }
}
