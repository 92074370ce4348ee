/*
 * Writes a sheet's view state as XML through a shared XmlTextWriter, reading the rows, workbook
 * and sharedStrings fields. WriteCellElement, WriteStyleElement and WriteItemList each open and
 * close their own elements. WriteCellAttributes writes only attributes, so the caller must already
 * have an element open on the writer and must not have written its content yet. Most attributes
 * are written only when a value differs from a default or a flag is set, so absent attributes
 * stand for default state.
 */
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter {
    private void WriteCellElement(XmlTextWriter writer) {
        string value;
        writer.WriteStartElement("selection");
        // The label is written only when the first selection column and row are both zero or more;
        // otherwise a fixed placeholder name is written.
        if (rows.GetSelection().GetColumn(0) >= 0 && rows.GetSelection().GetRow(0) >= 0) {
            // Row indexes are zero-based, so one is added; an active row of 0 appears as 1 after
            // the column name, followed by " - " and the first selected cell in the same form.
            value = string.Concat(
                DateConverter.GetColumnName(rows.GetSelection().GetActiveColumn()),
                rows.GetSelection().GetActiveRow() + 1,
                " - ",
                DateConverter.GetColumnName(rows.GetSelection().GetColumn(0)),
                rows.GetSelection().GetRow(0) + 1);
            writer.WriteAttributeString("name", value);
        }
        else {
            writer.WriteAttributeString("name", "value");
        }
        writer.WriteEndElement();
    }

    private void WriteStyleElement(XmlTextWriter writer) {
        writer.WriteStartElement("autoFormat");
        writer.WriteStartElement("DataBinding");
        // The attributes written here are presence flags with empty values, so the element carries
        // each one or leaves it out.
        if (workbook.GetOptions().HasDataSource()) {
            writer.WriteAttributeString("datasourceName", "");
        }
        if (rows.IsMirrored()) {
            writer.WriteAttributeString("mirrored", "");
        }
        if (!rows.ShowsGrid()) {
            writer.WriteAttributeString("gridHidden", "");
        }
        if (!rows.ShowsHeaders()) {
            writer.WriteAttributeString("headersHidden", "");
        }
        if (!rows.ShowsZeros()) {
            writer.WriteAttributeString("zerosHidden", "");
        }
        if (rows.IsSelected()) {
            writer.WriteAttributeString("selected", "");
        }
        if (rows.HasHeaderColumn()) {
            writer.WriteAttributeString("headerColumn", "");
        }
        if (!rows.UsesDefaultColor()) {
            writer.WriteAttributeString("customColor", "");
        }
        // The color index is read once and reused below, so the indexedColor flag and the number
        // attribute always appear together, only for values under 64.
        int number = rows.GetColorIndex();
        if (number < 64) {
            writer.WriteAttributeString("indexedColor", "");
        }
        // A null text means the view kind has no written form, and the attribute is then omitted.
        string text = ValueConverter2.ToText(rows.GetViewKind());
        if (text != null) {
            writer.WriteAttributeString("viewKind", text);
        }
        if (rows.GetViewKind() == ViewKind.Normal && !rows.IsCustomView()) {
            writer.WriteAttributeString("defaultView", "");
        }
        // Zoom values equal to their defaults are left out: 100 for the zoom and the first and
        // third levels, 60 for the second. A zoom of 150 writes percent, and a zoom of 100 writes
        // nothing.
        if (rows.GetZoom() != 100) {
            writer.WriteAttributeString("percent", ValueConverter2.IntToText(rows.GetZoom()));
        }
        if (rows.GetZoomLevels()[0] != 100) {
            writer.WriteAttributeString("cox0", ValueConverter2.IntToText(rows.GetZoomLevels()[0]));
        }
        if (rows.GetZoomLevels()[1] != 60) {
            writer.WriteAttributeString("cox1", ValueConverter2.IntToText(rows.GetZoomLevels()[1]));
        }
        if (rows.GetZoomLevels()[2] != 100) {
            writer.WriteAttributeString("cox2", ValueConverter2.IntToText(rows.GetZoomLevels()[2]));
        }
        if (number < 64) {
            writer.WriteAttributeString("number", ValueConverter2.IntToText(number));
        }
        writer.WriteAttributeString("pivotTable", "");
        // Builds the top-left visible cell reference from the left column's name and the one-based
        // top row, so a top row index of 0 gives 1.
        string cell = DateConverter.GetColumnName(rows.GetLeftColumn()) + ValueConverter2.IntToText(rows.GetTopRow() + 1);
        writer.WriteAttributeString("pivotTableId", cell);
        ItemGroup2 group = ItemGroup2.Create(rows);
        // With no Details, no backgroundResource element is written, but the record list is still
        // written after it.
        if (group.Details != null) {
            ItemDetails details = group.Details;
            writer.WriteStartElement("backgroundResource");
            if (details.Height != 0) {
                writer.WriteAttributeString("height", ValueConverter2.ToText(details.Height));
            }
            if (details.Width != 0) {
                writer.WriteAttributeString("width", ValueConverter2.ToText(details.Width));
            }
            if (details.Name != null) {
                writer.WriteAttributeString("name", details.Name);
            }
            if (details.Description != null) {
                writer.WriteAttributeString("description", details.Description);
            }
            writer.WriteAttributeString("ids", details.Ids);
            writer.WriteEndElement();
        }
        ArrayList records = group.Records;
        for (int i = 0; i < records.Count; i++) {
            // Records is an untyped ArrayList, so each element is cast to ItemRecord.
            ItemRecord record = (ItemRecord)records[i];
            writer.WriteStartElement("imageResource");
            if (record.Name != null) {
                writer.WriteAttributeString("name", record.Name);
            }
            if (record.Source != null) {
                writer.WriteAttributeString("name", record.Source);
            }
            if (record.ResourceType != 0) {
                writer.WriteAttributeString("resourceType", ValueConverter2.IntToText(record.ResourceType));
            }
            if (record.Description != null && record.Description.Length > 0) {
                writer.WriteAttributeString("name", record.Description);
            }
            writer.WriteEndElement();
        }
        // Closes DataBinding first and then autoFormat, the reverse of the order in which they
        // were opened.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteItemList(XmlTextWriter writer) {
        // With no selected ranges, nothing at all is written, not even an empty container.
        if (rows.GetSelection().GetRanges().Count <= 0) {
            return;
        }
        writer.WriteStartElement("chartDisplayedRows");
        ItemCollection ranges = rows.GetSelection().GetRanges();
        // The count attribute equals the number of chartDisplayedRow children written by the loop.
        writer.WriteAttributeString("count", ValueConverter2.IntToText(ranges.Count));
        for (int i = 0; i < ranges.Count; i++) {
            CellBounds bounds = ranges.GetItem(i);
            writer.WriteStartElement("chartDisplayedRow");
            writer.WriteAttributeString("value", ValueConverter2.BoundsToText(bounds));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteCellAttributes(CellEntry cell, int stringIndex, int firstIndex, int lastIndex, XmlTextWriter writer) {
        double value;
        if (lastIndex > firstIndex) {
            // Written only for a span, as one-based first and last indexes: firstIndex 2 and
            // lastIndex 4 give "3,5", and equal indexes write nothing.
            writer.WriteAttributeString("name", firstIndex + 1 + "," + (lastIndex + 1));
        }
        // A stringIndex of -1 or less means no shared string, and an index missing from the lookup
        // is also skipped.
        if (stringIndex > -1 && sharedStrings.Lookup.Contains(stringIndex)) {
            string text = (string)sharedStrings.Lookup[stringIndex];
            writer.WriteAttributeString("name", text);
            writer.WriteAttributeString("name", "");
        }
        // The numeric value is always written, whatever the other flags.
        value = cell.GetNumber();
        writer.WriteAttributeString("value", ValueConverter2.ToText(value));
        if (!cell.IsHtmlSnippet()) {
            writer.WriteAttributeString("htmlSnippet", "");
        }
        if (cell.IsPattern()) {
            writer.WriteAttributeString("isPattern", "");
        }
        if (cell.GetId() != 0) {
            writer.WriteAttributeString("uniqueId", ValueConverter2.ToText(cell.GetId()));
        }
        if (cell.IsOriginalInFirstIteration()) {
            writer.WriteAttributeString("isOriginalInFirstIteration", "");
        }
    }
}
