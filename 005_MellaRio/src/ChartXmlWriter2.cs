/*
 * Writes the pivot-related and page-level parts of a chart's XML through a caller-supplied
 * XmlWriter: pivot field-button options, stored pivot formats, the pivot source name, the
 * user-shapes relationship and page margins. Each method checks its arguments first. It then
 * either returns without writing or writes a complete element, so callers can call the methods one
 * after another on one open writer. Pivot output depends on chart state: HasPivotTable,
 * PivotFormatsStream, PivotTable or PreservedPivotSource. The two relation writers work with the
 * chart's Relations collection and its data holder to allocate or look up relationship ids.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartXmlWriter2
{
    private void WritePivotFieldButtons(System.Xml.XmlWriter xmlWriter, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if(xmlWriter is null)
            throw new System.ArgumentNullException(nameof(xmlWriter));

        if(chart is null)
            throw new System.ArgumentNullException(nameof(chart));

        // Without a pivot table nothing is written, not even the wrapper element.
        if (!chart.HasPivotTable)
            return;

        xmlWriter.WriteStartElement("ext", "pivotCacheDef", null);
        xmlWriter.WriteStartElement("ext", "ext", null);
        // The ext element declares the same namespace URI twice: once as its default namespace and
        // once bound to the ext prefix.
        xmlWriter.WriteAttributeString("xmlns", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        xmlWriter.WriteAttributeString("xmlns", "ext", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        xmlWriter.WriteStartElement("ext", "pivotOptions", null);

        // Each of the five flags that is set adds its own fieldButton child, which carries that
        // flag's attribute with the value "0".
        if (chart.ShowReportFilterFieldButtons)
        {
            xmlWriter.WriteStartElement("ext", "fieldButton", null);
            xmlWriter.WriteAttributeString("visDisplayReportFilterField", "0");
            xmlWriter.WriteEndElement();
        }

        if (chart.DisplayAxisFieldButtons)
        {
            xmlWriter.WriteStartElement("ext", "fieldButton", null);
            xmlWriter.WriteAttributeString("visDisplayAxisField", "0");
            xmlWriter.WriteEndElement();
        }

        if (chart.DisplayValueFieldButtons)
        {
            xmlWriter.WriteStartElement("ext", "fieldButton", null);
            xmlWriter.WriteAttributeString("visDisplayValueField", "0");
            xmlWriter.WriteEndElement();
        }

        if (chart.DisplayLegendFieldButtons)
        {
            xmlWriter.WriteStartElement("ext", "fieldButton", null);
            xmlWriter.WriteAttributeString("visDisplayLegendField", "0");
            xmlWriter.WriteEndElement();
        }

        if (chart.DisplayEntireFieldButtons)
        {
            xmlWriter.WriteStartElement("ext", "fieldButton", null);
            xmlWriter.WriteAttributeString("visDisplayEntireField", "0");
            xmlWriter.WriteEndElement();
        }

        // These two calls close pivotOptions and the inner ext element, so the azqr output is
        // written after them but still inside the outer element that the final WriteEndElement
        // closes.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        if (chart.PivotOptions16 != null)
        {
            azqr(xmlWriter, chart);
        }

        xmlWriter.WriteEndElement();
    }

    private void WritePivotFormats(System.Xml.XmlWriter xmlWriter, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if(chart is null)
            throw new System.ArgumentNullException(nameof(chart));

        if(xmlWriter is null)
            throw new System.ArgumentNullException(nameof(xmlWriter));

        var hashtable = chart.PivotFormatsStream;
        if(hashtable is null)
            return;

        // The stream keeps its position between calls, so it is rewound first. Without this, a
        // second save would start copying from the end and write nothing.
        hashtable.Position = 0;
        // The stored XML is copied into the output as it is, without being parsed into chart
        // objects.
        ShapeParser.WriteNodeFromStream(xmlWriter, hashtable);
    }

    private void WritePivotSource(System.Xml.XmlWriter xmlWriter, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if(chart is null)
            throw new System.ArgumentNullException(nameof(chart));

        if(xmlWriter is null)
            throw new System.ArgumentNullException(nameof(xmlWriter));

        var pivotTable = chart.PivotTable;
        var preservedPivotSource = chart.PreservedPivotSource;

        // A live pivot table takes precedence over the preserved name, so the name is rebuilt from
        // the current sheet and table names on every save.
        if(pivotTable != null)
        {
            preservedPivotSource = GetPivotSourceName(pivotTable);
        }

        // If there is no live pivot table and no preserved name, nothing is written.
        if(preservedPivotSource is null)
            return;

        xmlWriter.WriteStartElement("ext", "preservedPivotSource", null);
        xmlWriter.WriteStartElement("ext", "id", null);
        xmlWriter.WriteString(preservedPivotSource);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The name is built as a single quote, the worksheet name, '!' and the pivot table name. For
    /// example, sheet Sales with table PT1 gives 'Sales!PT1.
    /// </summary>
    private static string GetPivotSourceName(MellaRio.Core.IPivotTable pivotTableSource)
    {
        if(pivotTableSource is null)
        {
            throw new System.ArgumentNullException(nameof(pivotTableSource));
        }

        // The worksheet name is read through XlsPivotTable, so the source is cast to that type.
        var xlsPivotTable = (pivotTableSource as XlsPivotTable);
        var worksheet = xlsPivotTable.Worksheet;
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("'");
        stringBuilder.Append(worksheet.Name);
        stringBuilder.Append('!');
        stringBuilder.Append(pivotTableSource.Name);
        return stringBuilder.ToString();
    }

    private void WriteDataHolderRelation(System.Xml.XmlWriter xmlWriter, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, string tagName)
    {
        WorksheetDataHolder dataHolder = default;
        RelationsCollection relations = default;
        string text = default;
        if(xmlWriter is null)
            throw new System.ArgumentNullException(nameof(xmlWriter));

        if(chart is null)
            throw new System.ArgumentNullException(nameof(chart));

        // Only shapes beyond the VML count need the userShapes relationship; if there are none,
        // the method writes nothing.
        if(chart.Shapes.Count - chart.VmlShapesCount <= 0)
            return;

        dataHolder = chart.DataHolder;
        relations = chart.Relations;
        text = dataHolder.uyj();
        // If the data holder has no stored id, a new id is generated, stored back through uyj and
        // entered in relations with a null entry.
        if(text is null)
        {
            text = relations.GenerateRelationId();
            dataHolder.uyj(text);
            relations[text] = (RelationEntry)null;
        }

        // The reference element is written only when uxw accepts this id. Otherwise the id is
        // removed from relations, including an id that was already stored rather than newly
        // generated.
        if(chart.DataHolder.uxw((MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart, relations, text, "c", "userShapes"))
        {
            xmlWriter.WriteStartElement("c", "userShapes");
            xmlWriter.WriteAttributeString("r", "id", text);
            xmlWriter.WriteEndElement();
            return;
        }

        relations.Remove(text);
    }

    private void WritePageSetup(System.Xml.XmlWriter xmlWriter, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if(xmlWriter is null)
            throw new System.ArgumentNullException(nameof(xmlWriter));

        if(chart is null)
            throw new System.ArgumentNullException(nameof(chart));

        var pageSetup = chart.PageSetup;
        xmlWriter.WriteStartElement("c", "pageMargins");
        // The same name provider instance is passed to both SheetXmlWriter4 calls.
        ElementNameProvider nameProvider = new StringLookupTable();
        SheetXmlWriter4.ajer(xmlWriter, (MellaRio.Core.Interfaces.IPageSetupBase)pageSetup, nameProvider);
        SheetXmlWriter4.__n5feceb66ffc86f38d952786c(xmlWriter, (MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart, nameProvider, relations);
        // This uxw call runs while pageMargins is still open, before the element is closed.
        chart.DataHolder.uxw((MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart, relations);
        xmlWriter.WriteEndElement();
    }
}
