/*
 * Writes the pivot-related parts of a chart's XML and the references a chart makes to its drawing
 * shapes and page setup. Each writer method throws ArgumentNullException when its writer or chart
 * is null and otherwise emits elements straight into the XmlWriter it is given. Pivot options are
 * written only for a chart with a pivot table. The pivot source comes from a live pivot table when
 * there is one, and from a preserved string otherwise. Stored pivot formats are replayed from a
 * stream. A user-shapes relation id is reserved first and kept only when the data holder reports
 * success.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartXmlWriter
{
    private void WritePivotOptions(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        if (chart != null)
        {
            // A chart without a pivot table gets no pivotTable element at all.
            if (!chart.HasPivotTable)
                return;

            writer.WriteStartElement("", "pivotTable", "");
            writer.WriteStartElement("", "name", "");
            writer.WriteAttributeString("val", "");
            // The name element receives a val attribute and an fld attribute of "-1".
            writer.WriteAttributeString("", "fld", null, "-1");
            writer.WriteStartElement("", "shortFieldName", "");

            // Each flag below that is set adds one empty-valued child inside shortFieldName.
            if (chart.ShowReportFilterFieldButtons)
            {
                writer.WriteStartElement("", "showLabelsRow", "");
                writer.WriteAttributeString("val", "");
                writer.WriteEndElement();
            }

            if (chart.DisplayAxisFieldButtons)
            {
                writer.WriteStartElement("", "showValuesRow", "");
                writer.WriteAttributeString("val", "");
                writer.WriteEndElement();
            }

            if (chart.DisplayValueFieldButtons)
            {
                writer.WriteStartElement("", "showDrill", "");
                writer.WriteAttributeString("val", "");
                writer.WriteEndElement();
            }

            if (chart.DisplayLegendFieldButtons)
            {
                writer.WriteStartElement("", "fieldListSortAscending", "");
                writer.WriteAttributeString("val", "");
                writer.WriteEndElement();
            }

            if (chart.DisplayEntireFieldButtons)
            {
                writer.WriteStartElement("", "printDrill", "");
                writer.WriteAttributeString("val", "");
                writer.WriteEndElement();
            }

            // These two calls close shortFieldName and then name. Any extra output from azpw
            // therefore sits directly inside pivotTable.
            writer.WriteEndElement();
            writer.WriteEndElement();

            if (chart.PivotOptions16 != null)
            {
                azpw(writer, chart);
            }

            // Closes pivotTable. The next line is reached only for a non-null chart; a null chart
            // falls through to the throw below.
            writer.WriteEndElement();
            return;
        }
        throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
    }

    private void WritePivotFormats(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        if (chart == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        Stream pivotStream = chart.PivotFormatsStream;
        if (pivotStream != null)
        {
            // Rewinds the stream so the whole saved fragment is copied, even if an earlier read
            // left the position at the end.
            pivotStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, pivotStream);
        }
    }

    private void WritePivotSource(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        if (chart == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        IPivotTable pivotTable = chart.PivotTable;
        string sourceName = chart.PreservedPivotSource;

        // A live pivot table takes priority over the preserved source. If both are null, no
        // pivotSource element is written.
        if (pivotTable != null)
            sourceName = GetPivotTableReference(pivotTable);

        if (sourceName != null)
        {
            writer.WriteStartElement("", "pivotSource", "");
            writer.WriteStartElement("", "name", "");
            writer.WriteString(sourceName);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    private static string GetPivotTableReference(IPivotTable pivotTable)
    {
        if (pivotTable == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");

        XlsPivotTable xlsPivotTable = pivotTable as XlsPivotTable;
        IWorksheet sheet = xlsPivotTable.Worksheet;
        // Builds "Sheet!Pivot". For example, sheet "Sales" and pivot "PT1" give "Sales!PT1".
        StringBuilder res = new StringBuilder();
        res.Append("");
        res.Append(sheet.Name);
        res.Append('!');
        res.Append(pivotTable.Name);
        return res.ToString();
    }

    private void WriteRelationReference(XmlWriter writer, XlsChart chart, string relationId)
    {
        if (writer == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        if (chart == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        // Returns early when the chart has no shapes beyond its VML ones. For example,
        // Shapes.Count 3 and VmlShapesCount 3 give 0.
        if (chart.Shapes.Count - chart.VmlShapesCount <= 0)
            return;
        WorksheetDataHolder dataHolder = chart.DataHolder;
        RelationsCollection relations = chart.Relations;
        // Reuses the id already stored on the data holder. The value passed in as relationId is
        // replaced here.
        relationId = dataHolder.uxo();
        if (relationId == null)
        {
            relationId = relations.GenerateRelationId();
            dataHolder.uxo(relationId);
            // Stores and reserves a new id with a null entry, so the collection holds it before
            // uxb runs.
            relations[relationId] = null;
        }
        if (chart.DataHolder.uxb(chart, relations, relationId, "", ""))
        {
            writer.WriteStartElement("", "userShapes");
            writer.WriteAttributeString("r:id", "", relationId);
            writer.WriteEndElement();
        }
        else
            relations.Remove(relationId);
    }

    private void WritePageSetup(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        if (chart == null)
            throw new ArgumentNullException("dvXdvXdvX3635a8yrBcdaaaaa");
        IChartPageSetup setup = chart.PageSetup;
        writer.WriteStartElement("", "pageSetup");
        // The same context instance is handed to both attribute writers below.
        IPageSetupContext context = new DefaultWriteContext();
        AttributePairWriter.ajdw(writer, setup, context);
        AttributePairWriter.__n5feceb66ffc86f38d952786c(writer, chart, context, relations);

        chart.DataHolder.uxb(chart, relations);
        writer.WriteEndElement();
    }
}
