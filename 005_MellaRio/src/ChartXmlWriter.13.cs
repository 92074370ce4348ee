/*
 * Serializes a chart into XML as a chart-sheet document, as a drawing document that points to the
 * chart through a relationship id, and as an optional data-table element. Each method checks its
 * arguments and then writes nested elements in a fixed order. Page setup, size, shape and
 * text-area pieces are handed off to AttributePairWriter, ShapeDrawingWriter, ChartTextWriter and
 * WriteTextArea. All of them write to the caller's XmlWriter, so every start element here must be
 * matched by an end element in the same order.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Builds the chart-sheet document from view settings, workbook-level chart data, the three
    /// page-setup parts, an element carrying relationId, and the remaining chart content. An empty
    /// or null relationId is rejected with ArgumentOutOfRangeException before anything is written.
    /// </summary>
    internal void WriteChartSheet(XmlWriter writer, XlsChart chart, string relationId)
    {
        XlsWorkbook xlsWorkbook;
        AttributePairWriter attributeWriter;
        IPageSetupContext pageSetupSerializer;
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("");
        }
        if (relationId == null || relationId.Length == 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        writer.WriteStartDocument();
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("","", null, "");
        writer.WriteElementString("", "");
        writer.WriteStartElement("");
        writer.WriteStartElement("");
        // The chart's Zoom is passed along with 100, and ZoomToFit along with false.
        AttributePairWriter.ajeb(writer, "", chart.Zoom, 100);
        writer.WriteAttributeString("","");
        AttributePairWriter.__n5feceb66ffc86f38d952786c(writer, "", chart.ZoomToFit, false);
        // These two calls close both view elements opened above, so the content that follows goes
        // back under the root.
        writer.WriteEndElement();
        writer.WriteEndElement();
        xlsWorkbook = chart.ParentWorkbook;
        // The attribute writer comes from the workbook's DataHolder, so the chart needs a
        // ParentWorkbook. The same instance is used again after the relationship element.
        attributeWriter = xlsWorkbook.DataHolder.almh();
        attributeWriter.__n5feceb66ffc86f38d952786c(writer, chart);
        // One RecordNameLookup is shared by the three page-setup calls that follow.
        pageSetupSerializer = new RecordNameLookup();
        AttributePairWriter.ajek(writer, chart.PageSetup, pageSetupSerializer);
        AttributePairWriter.ajeb(writer, chart.PageSetup, pageSetupSerializer);
        AttributePairWriter.__n5feceb66ffc86f38d952786c(writer, chart.PageSetupBase, pageSetupSerializer);
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", relationId);
        writer.WriteEndElement();
        attributeWriter.ajeb(writer, chart);
        AttributePairWriter.__n5feceb66ffc86f38d952786c(writer, chart, new DefaultWriteContext(), null);
        writer.WriteEndElement();
    }

    public void WriteChartDrawing(XmlWriter writer, XlsChart chart, string relationId)
    {
        int width;
        int height;
        Size size;
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("");
        }
        // Passing true marks the XML declaration as standalone.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("", "", "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("","");
        writer.WriteAttributeString("","");
        writer.WriteEndElement();
        // A width or height of zero or less is replaced by a fixed constant. Positive values are
        // truncated by the int cast, so a Width of 350.9 becomes 350.
        width = (chart.Width <= 0d)? 0x843BC1 : (int) chart.Width;
        height = (chart.Height <= 0d)? 0x600738 : (int) chart.Height;
        size = new Size(width, height);
        AttributePairWriter.__n5feceb66ffc86f38d952786c(writer, size);
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", string.Empty);
        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("","");
        // The chart's Name is the only chart property written into the drawing's descriptive
        // elements.
        writer.WriteAttributeString("",chart.Name);
        writer.WriteEndElement();
        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("",""); 
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        // All four numeric arguments are zero.
        ShapeDrawingWriter.__n5feceb66ffc86f38d952786c(writer, "", "", 0, 0, 0, 0);
        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("","");
        writer.WriteStartElement("", "", "");
        // relationId is written exactly as given, because this method does not check it.
        writer.WriteAttributeString("", "", relationId);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteElementString("", "", string.Empty);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// When HasDataTable is false the method returns without writing anything, not even an empty
    /// element.
    /// </summary>
    private void WriteDataTable(XmlWriter writer, XlsChart chart)
    {
        IChartDataTable chartDataTableXls;
        bool flag;
        XlsWorkbook parentWorkbook;
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("");
        }
        if (!chart.HasDataTable)
        {
            return;
        }
        chartDataTableXls = chart.DataTable;
        writer.WriteStartElement("", "");
        ChartTextWriter.WriteBooleanElement(writer, "", chartDataTableXls.HasHorzBorder);
        ChartTextWriter.WriteBooleanElement(writer, "", chartDataTableXls.HasVertBorder);
        ChartTextWriter.WriteBooleanElement(writer, "", chartDataTableXls.HasBorders);
        ChartTextWriter.WriteBooleanElement(writer, "", chartDataTableXls.ShowSeriesKeys);
        // The text area is written only when ParagraphType is Default. The casts require TextArea
        // to be a ChartLayoutHolder, and DataTable to be a ChartDataTableXls whose Parent is an
        // XlsChart. If the as casts yield null, a NullReferenceException results.
        flag = ((ChartLayoutHolder)chartDataTableXls.TextArea).ParagraphType != ChartParagraphType.Default;
        if (!flag)
        {
            parentWorkbook = ((chartDataTableXls as ChartDataTableXls).Parent as XlsChart).ParentWorkbook;
            // The last argument, 10d, is passed to WriteTextArea.
            this.WriteTextArea(writer, (IChartTextArea)chartDataTableXls.TextArea, parentWorkbook, 10d);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The constructor is internal and sets no state.
    /// </summary>
    internal ChartXmlWriter()
    {
    }

}
