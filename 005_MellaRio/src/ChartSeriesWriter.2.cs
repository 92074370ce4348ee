/*
 * Writes the pivot-related parts of a chart's XML, plus its drawing relation and page setup,
 * through a shared XmlWriter. Each writer method checks its arguments first and then writes
 * elements straight to the writer, so the caller fixes the order in which the parts appear. Pivot
 * output draws on the chart's pivot table when it has one, or on preserved data (a saved source
 * string or a stored XML stream) when it does not. Drawings and header/footer images go through
 * the chart's DataHolder and RelationsCollection, which hold the relation ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartSeriesWriter
{
	private void WritePivotFieldButtons(XmlWriter writer, XlsChart chart)
	{
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (chart == null)
            throw new ArgumentNullException("chart");

        // Charts without a pivot table write nothing at all, not even the enclosing elements.
        if (chart.HasPivotTable == false)
            return;

        // Three elements open here and close at 65, 66 and 73, so the pivot options at 70 land
        // inside the outermost one, after the field-button group.
        writer.WriteStartElement("", "", "");
        writer.WriteStartElement("", "", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("", "", "");

        // Each enabled button flag adds one child carrying the attribute value "0"; a flag that is
        // off adds no child.
        if (chart.ShowReportFilterFieldButtons)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", @"0");
            writer.WriteEndElement();
        }
        if (chart.DisplayAxisFieldButtons)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", @"0");
            writer.WriteEndElement();
        }
        if (chart.DisplayValueFieldButtons)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", @"0");
            writer.WriteEndElement();
        }
        if (chart.DisplayLegendFieldButtons)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", @"0");
            writer.WriteEndElement();
        }
        if (chart.DisplayEntireFieldButtons)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", @"0");
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();

        if (chart.PivotOptions16 != null)
        {
            WritePivotOptions(writer, chart);
        }

        writer.WriteEndElement();
	}
    private void WritePivotFormats(XmlWriter writer, XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException("chart");
        if (writer == null)
            throw new ArgumentNullException("writer");

        Stream pivotFormats = chart.PivotFormatsStream;
        if (pivotFormats != null)
        {
            // Rewinding lets a stream that was read or written earlier be copied in full from its
            // start.
            pivotFormats.Position = 0;
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer,pivotFormats);

        }
    }
    private void WritePivotSource(XmlWriter writer, XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException("chart");
        if (writer == null)
            throw new ArgumentNullException("writer");

        IPivotTable pivotTable = chart.PivotTable;
        // A live pivot table overrides the preserved source; if both are null, no element is
        // written.
        String source = chart.PreservedPivotSource;

        if (pivotTable != null)
            source = GetPivotSourceName(pivotTable);

        if (source != null)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteStartElement("", "", "");
            writer.WriteString(source);
            writer.WriteEndElement();
            writer.WriteEndElement();

            return;
        }
    }
    private static string GetPivotSourceName(IPivotTable pivotTable)
    {
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");

        // The sheet name comes from the concrete XlsPivotTable, while the table name comes from
        // the interface.
        XlsPivotTable table = pivotTable as XlsPivotTable;

        IWorksheet sheet = table.Worksheet;

        // The result is an apostrophe, the sheet name, '!' and the table name, so sheet Sales with
        // table PT1 gives 'Sales!PT1 with no closing apostrophe.
        StringBuilder builder = new StringBuilder();
        builder.Append("'");
        builder.Append(sheet.Name);
        builder.Append('!');
        builder.Append(pivotTable.Name);

        return builder.ToString();
    }
    private void WriteChartRelation(XmlWriter writer, XlsChart chart, String relationType)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (chart == null)
            throw new ArgumentNullException("chart");

        // Only non-VML shapes need this relation, so 3 shapes of which 3 are VML gives 0 and the
        // method returns.
        if (chart.Shapes.Count - chart.VmlShapesCount <= 0)
            return;

        ChartDataHolder holder = chart.DataHolder;
        RelationsCollection relations = chart.Relations;

        // An existing drawing id is reused; otherwise a new one is generated, stored on the holder
        // and reserved in the collection with a null entry.
        String relationId = holder.GetDrawingRelationId();
        if (relationId == null)
        {
            relationId = relations.GenerateRelationId();
            holder.SetDrawingRelationId(relationId);
            relations[relationId] = null;
        }

        // If the drawings are not serialized, the id is removed and no reference element is
        // written.
        if (chart.DataHolder.SerializeDrawings(chart, relations, relationId, "", "") == false)
        {
            relations.Remove(relationId);

            return;
        }

        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "", relationId);
        writer.WriteEndElement();
    }
    private void WritePageSetup(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (chart == null)
            throw new ArgumentNullException("chart");

        IChartPageSetup pageSetup = chart.PageSetup;

        writer.WriteStartElement("", "");

        // One fresh context is shared by the page-setup and header/footer serializers.
        IXmlContext state = new DefaultXmlContext();

        ChartSerializationHelper.SerializePageSetup(writer, pageSetup, state);
        ChartSerializationHelper.SerializeHeaderFooter(writer, chart as XlsWorksheetBase, state, relations);

        // Header/footer images are added to the relations collection, not written to this writer.
        chart.DataHolder.SerializeHeaderFooterImages(chart, relations);

        writer.WriteEndElement();
    }
}
