/*
 * Serializes one table list object into a table XML element. WriteTable writes the identifying
 * attributes and the header and totals attributes. It then writes three children in a fixed order:
 * the autoFilter, the tableColumns wrapper with one entry per column, and tableStyleInfo. Each
 * helper casts the list to WorksheetListObject for settings that IListObject does not expose, so
 * the list must be of that type.
 */
using System;
using System.Collections.Generic;


using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Charts;
using MellaRio.Core.Guard;
using MellaRio;
using MellaRio.Core;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.HashFunction;
using MellaRio.Core.OleStorage;
using MellaRio.Core.Spreadsheet.PivotTables;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections.Charts;
using MellaRio.Core.Quality.Minimal;

internal class TableXmlWriter
{
    public void WriteTable(XmlWriter writer, IListObject list)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (list == null)
            throw new ArgumentNullException("list");

        // Children are started without a namespace argument, so they fall under the default
        // namespace in scope.
        writer.WriteStartElement(XmlWriterConsts.Table, XmlWriterConsts.XmlNamespace);
        writer.WriteAttributeString(XmlWriterConsts.Id, list.Index.ToString());
        writer.WriteAttributeString(XmlWriterConsts.Name, list.Name);
        writer.WriteAttributeString(XmlWriterConsts.DisplayName, list.DisplayName);
        writer.WriteAttributeString(XmlWriterConsts.Ref, list.Location.RangeAddressLocal);

        // If the list is another IListObject type, `as` yields null and the next call throws.
        WorksheetListObject ListObj = list as WorksheetListObject;
        // The header-row count is written only to mark a hidden header; a shown header leaves the
        // attribute out.
        if (!ListObj.GetShowHeaderRow())
            writer.WriteAttributeString(XmlWriterConsts.HeaderRowCount, XmlWriterConsts.Zero);
        SheetXmlTables.WriteAttribute(writer, XmlWriterConsts.RowOffset, ListObj.GetRowOffset(), 0);
        // With autofilter enabled, the totals row count is written; otherwise totalsRowShown is
        // written as false.
        if (ListObj.GetAutoFilterEnabled())
            SheetXmlTables.WriteAttribute(writer, XmlWriterConsts.TotalsRowCount, list.TotalsRowCount, 0);
        else
            SheetXmlTables.WriteBoolAttribute(writer, XmlWriterConsts.TotalsRowShown, false, true);

        WriteAutoFilterPart(writer, list);
        WriteColumnPart(writer, list.Columns);

        WriteTableStyle(writer, list);
        writer.WriteEndElement();
    }

    private void WriteAutoFilterPart(XmlWriter writer, IListObject list)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (list == null)
            throw new ArgumentNullException("list");

        // A table without a header row gets no autoFilter element at all.
        if (list.DisplayHeaderRow == false)
            return;

        WorksheetListObject listObject = (WorksheetListObject)list;
        // A stored stream holds a ready autoFilter node that is copied as is; rewinding to 0 lets
        // each save read it from the start.
        Stream stream = listObject.dataStream;
        if (stream != null)
        {
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
            return;
        }

        int total = list.TotalsRowCount;
        IXLSRange range = list.Location;
        // Totals rows are cut from the filter range: for a table at A1:D10 with one totals row,
        // the filter ref becomes A1:D9.
        if (total > 0)
            range = range.Worksheet[range.Row, range.Column, range.LastRow - total, range.LastColumn];
        writer.WriteStartElement(XmlWriterConsts.AutoFilter);
        writer.WriteAttributeString(XmlWriterConsts.Ref, range.RangeAddressLocal);
        writer.WriteEndElement();
    }

    private void WriteTableStyle(XmlWriter writer, IListObject list)
    {
        WorksheetListObject obj = (WorksheetListObject)list;
        TableBuiltInStyles style = list.BuiltInTableStyle;

        // A table with neither a custom style name nor a built-in style gets no style element.
        if (obj.GetTableStyleName() == null && style == TableBuiltInStyles.None)
            return;

        writer.WriteStartElement(XmlWriterConsts.TableStyleInfo);
        // The custom name is used only when the built-in style is None; otherwise the enum's name
        // is written.
        if (style == TableBuiltInStyles.None)
        {
            writer.WriteAttributeString(XmlWriterConsts.Name, obj.GetTableStyleName());
        }
        else
        {
            string value = list.BuiltInTableStyle.ToString();
            writer.WriteAttributeString(XmlWriterConsts.Name, value);
        }
        // Each display flag is written as "1" or "0" and is always present.
        writer.WriteAttributeString(XmlWriterConsts.ShowFirstColumn, obj.GetShowFirstColumn() ? "1" : "0");
        writer.WriteAttributeString(XmlWriterConsts.ShowLastColumn, obj.GetShowLastColumn() ? "1" : "0");
        writer.WriteAttributeString(XmlWriterConsts.ShowColumnStripes, obj.GetShowColumnStripes() ? "1" : "0");
        writer.WriteAttributeString(XmlWriterConsts.ShowRowStripes, obj.GetShowRowStripes() ? "1" : "0");
        writer.WriteEndElement();
    }
    private void WriteColumnPart(XmlWriter writer, IList<IListObjectColumn> columns)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (columns == null)
            throw new ArgumentNullException("mergedCellRanges");

        // Columns are written in list order inside one wrapper; an empty list still produces the
        // wrapper.
        writer.WriteStartElement(XmlWriterConsts.TableColumn);

        for (int i = 0; i < columns.Count; i++)
        {
            IListObjectColumn column = columns[i];
            WriteColumn(writer, column);
        }
        writer.WriteEndElement();
    }
    private void WriteColumn(XmlWriter writer, IListObjectColumn column)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (column == null)
            throw new ArgumentNullException("column");
        writer.WriteStartElement(XmlWriterConsts.TableColum);
        writer.WriteAttributeString(XmlWriterConsts.Id, column.Id.ToString());
        writer.WriteAttributeString(XmlWriterConsts.Name, column.Name);
        SheetXmlTables.WriteAttribute(writer, XmlWriterConsts.DataDxfs, column.TotalsRowLabel, null);
        // A column with no totals function gets no attribute; any other enum name is mapped
        // through GetTotal to the attribute text.
        if (column.TotalsCalculation != TotalsCalculation.none)
        {
            string tempStr = column.TotalsCalculation.ToString();
            tempStr = SheetXmlTables.GetTotal(tempStr);
            writer.WriteAttributeString(XmlWriterConsts.TotalsRowFunction, tempStr);
        }
        string str = column.CalculatedFormula;
        // The formula child is skipped only for null; an empty string still produces an element.
        if (str != null)
            writer.WriteElementString(XmlWriterConsts.CalculatedColumnFormula, str);
        writer.WriteEndElement();
    }
}
