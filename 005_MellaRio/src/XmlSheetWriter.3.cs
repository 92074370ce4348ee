/*
 * Writes the workbook's worksheet cells as an XML document: WriteSheet opens one root element,
 * skips unwanted cells and hands each other cell to WriteRow, which emits an element carrying its
 * row number, name, optional style and a kind-specific value child.
 */
using System.Xml.XPath;
using System.Xml;
using System.Linq;
using System;
partial class XmlSheetWriter
{
    ash ihc;
    WorkbookPackageWriter package;
    /// <summary>
    /// Caches the package writer's Workbook, the source WriteSheet reads cells from.
    /// </summary>
    internal XmlSheetWriter(WorkbookPackageWriter A_0)
    {
        ihc = A_0.Workbook;
        package = A_0;
    }
    internal void WriteSheet(XmlTextWriter writer)
    {
        CellEntry cell;
        CellEntryCollection cells;
        int rowIndex;

        writer.WriteStartDocument(true);
        writer.WriteStartElement("sheetData");
        writer.WriteAttributeString("sheetData", null, "sheetData");
        writer.WriteAttributeString("sheetData", "sheetData", null, "sheetData");
        cells = ihc.GetWorksheet().GetCells();
        // Numbers start at 2 and advance only for written cells; e.g. if the second of three cells
        // is hidden, the others get 2 and 3.
        rowIndex = 2;
        for (var index = 0; index < cells.Count(); index++)
        {
            cell = cells.GetAt(index);
            // Empty-kind cells are dropped before any output.
            if (cell.GetKind() == ArgumentKind.Empty2)
            {
                continue;
            }
            if (cell.GetName().ToUpper() == "Row")
            {
                continue;
            }
            if (cell.IsHidden())
            {
                continue;
            }
            WriteRow(writer, cell, rowIndex++);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    void WriteRow(XmlTextWriter writer, CellEntry cell, int rowIndex)
    {
        string attributeValue;
        string text;
        writer.WriteStartElement("Row");
        writer.WriteAttributeString("Row", "Row");
        writer.WriteAttributeString("Row", ValueConverter2.ToText(rowIndex));
        writer.WriteAttributeString("Row", cell.GetName());
        if (cell.HasStyle())
        {
            writer.WriteAttributeString("Row", cell.GetStyle());
        }
        // Defaults: Double2 keeps this attribute value, and kinds without a case leave text null.
        attributeValue = "Row";
        text = null;
        switch (cell.GetKind())
        {
            case ArgumentKind.Text2:
                attributeValue = "Row";
                if (cell.GetFlag())
                {
                    text = "Row";
                }
                else
                {
                    text = "Row";
                }
                break;
            case ArgumentKind.DateTime2:
                attributeValue = "Row";
                // Invariant culture keeps the date text independent of the current culture.
                text = ((DateTime)cell.GetValue()).ToString("Row", System.Globalization.CultureInfo.InvariantCulture);
                break;
            case ArgumentKind.Boolean2:
                attributeValue = "Row";
                text = cell.ToString();
                break;
            case ArgumentKind.Integer2:
                long value = cell.GetInteger();
                // Only integers below int.MaxValue replace the default attribute value.
                if (value < int.MaxValue)
                {
                    attributeValue = "Row";
                }
                text = cell.ToString();
                break;
            case ArgumentKind.Double2:
                text = cell.ToString();
                break;
        }
        // Closing the child and then the row returns the writer to the root element for the next
        // cell.
        writer.WriteStartElement("c" + attributeValue);
        writer.WriteString(ValueConverter2.EncodeText(text));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
