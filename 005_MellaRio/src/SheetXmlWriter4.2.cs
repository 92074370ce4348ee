/*
 * Writes worksheet parts of a spreadsheet package as SpreadsheetML through an XmlWriter.
 * SerializeWorksheet checks its inputs and stores the worksheet in a field that the child
 * serializers read. It then writes the worksheet root with its namespace declarations, calls one
 * helper per child section in a fixed order, and closes the root last. WriteRelations writes each
 * entry of a relations collection under one root element, and writes nothing when the collection
 * is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter4
{
    /// <summary>
    /// SerializeWorksheet sets this before any child section is written, and helpers of this
    /// partial class read it. It therefore holds the last worksheet serialized.
    /// </summary>
    private XlsWorksheet worksheet;

    #region XmlSpreadsheetSerializer Members

    public void WriteRelations(XmlWriter writer, RelationsCollection collection)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // Null and empty collections are treated alike: no document declaration or root element is
        // written.
        if (collection == null || collection.Count == 0)
            return;

        writer.WriteStartDocument(true);
        writer.WriteStartElement("sst", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");

        // Entries are written in the collection's enumeration order, with one WriteRelation call
        // per key and entry.
        foreach (KeyValuePair<string, RelationEntry> pair in collection)
        {
            WriteRelation(writer, pair.Key, pair.Value);
        }

        writer.WriteEndElement();
    }

    public void SerializeWorksheet(
        XmlWriter writer,
        XlsWorksheet worksheet,
        Stream mainStream,
        Stream legacyDrawingStream,
        Dictionary<int, int> styleIndexesTable )
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (mainStream == null)
            throw new ArgumentNullException("mainStream");

        // so as not have to pass worksheet as parameter to all child serializers
        this.worksheet = worksheet;

        // Standalone is declared true. The root stays open until the final WriteEndElement, so
        // every section below nests inside it.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("worksheet", Namespaces.SpreadsheetML);
        writer.WriteAttributeString("xmlns", "r", null, Namespaces.Relation);
        writer.WriteAttributeString("xmlns", "mc", null, Namespaces.MarkupCompatibility);
        // Marks the x14ac prefix, declared on the next line, as ignorable, so readers that do not
        // know that namespace may skip its attributes.
        writer.WriteAttributeString("mc", "Ignorable", null, "x14ac");
        writer.WriteAttributeString("xmlns", "x14ac", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

        WriteSheetProperties(writer, worksheet);

        WriteSheetDimension(writer, worksheet);

        WriteSheetViews(writer, worksheet);

        writer.WriteStartElement("sheetFormatPr");

        // The width is written only when it differs from 8.43. It is scaled to 1/256 units,
        // truncated to int, rounded by the worksheet and scaled back; for example, 10.5 becomes
        // 2688 before RoundColumnWidth, and the result is divided by 256.
        if (worksheet.DefaultColumnWidth != 8.43)
        {
            double defaultColumnWidth = worksheet.RoundColumnWidth((int)(worksheet.DefaultColumnWidth * 256d)) / 256d;
            writer.WriteAttributeString("defaultColWidth", defaultColumnWidth.ToString(NumberFormatInfo.InvariantInfo));
        }

        if (this.worksheet.IsZeroHeight)
            writer.WriteAttributeString("zeroHeight", XmlConvert.ToString(true));

        // customHeight is written as "1", while the other flags use XmlConvert's "true"; both are
        // valid boolean forms in XML.
        if (worksheet.CustomHeight)
            writer.WriteAttributeString("customHeight", "1");

        writer.WriteAttributeString("defaultRowHeight", XmlConvert.ToString(worksheet.DefaultRowHeight));

        if (worksheet.OutlineLevelColumn > 0)
            writer.WriteAttributeString("outlineLevelCol", XmlConvert.ToString(worksheet.OutlineLevelColumn));

        if (worksheet.OutlineLevelRow > 0)
            writer.WriteAttributeString("outlineLevelRow", XmlConvert.ToString(worksheet.OutlineLevelRow));

        // Like the outline levels, baseColWidth is omitted at its default, which here is 8.
        if (worksheet.BaseColumnWidth != 8)
            writer.WriteAttributeString("baseColWidth", XmlConvert.ToString(worksheet.BaseColumnWidth));

        if (worksheet.IsThickTop)
            writer.WriteAttributeString("thickTop", XmlConvert.ToString(true));

        if (worksheet.IsThickBottom)
            writer.WriteAttributeString("thickBottom", XmlConvert.ToString(true));

        writer.WriteEndElement();

        SerializeColumnsCollection(writer, worksheet, styleIndexesTable);

        // Cell records are written as row elements, after the column definitions and before
        // protection and merge data. The calls keep this order because the worksheet schema
        // expects its children in sequence.
        SerializeRecordCollection(writer, worksheet.CellRecords, styleIndexesTable, "row", null, true);

        SerializeSheetProtection(writer, worksheet);
        WriteAllowEditRanges(writer, worksheet);
        SerializeAutoFilter( writer, worksheet.AutoFilters );
        SerializeMergeCells(writer, worksheet.MergeCells);

        Stream stream;
        // A non-empty legacy drawing stream is written in place of the hyperlink stream. The
        // hyperlink stream is built only when that one is null or empty.
        if (legacyDrawingStream != null && legacyDrawingStream.Length != 0)
            stream = legacyDrawingStream;
        else
            stream = SerializeHyperlinks( worksheet.Index );

        SerializeRecordStreamNotEmpty(writer, stream);

        SerializeRecordStreamNotEmpty(writer, worksheet.DVTable);
        SerializeConditionalFormattingCollection(writer, worksheet);

        // One name provider is shared by the page setup and by the legacy header/footer drawing
        // that is written later.
        ElementNameProvider nameProvider = new TableNameProvider();
        SerializePageSetup(writer, worksheet.PageSetup, nameProvider);

        SerializeHeaderFooter( writer, worksheet );

        WriteCustomProperties(writer, worksheet);
        WriteIgnoredErrors(writer, worksheet);
        WriteWorksheetDrawing(writer, worksheet);
        WriteLegacyDrawingReference(writer, worksheet);
        SerializeLegacyDrawingHeaderFooter(writer, worksheet, nameProvider, null);
        SerializeSheetPicture(writer, worksheet);
        WriteOleObjectsSection(writer, worksheet);
        WriteWorksheetShapes(writer, worksheet);
        worksheet.DataHolder.SerializeTableParts(writer, worksheet);
        WriteExtensionList(writer, worksheet);

        writer.WriteEndElement();
    }


    /// <summary>
    /// Empty here; derived classes can override it to write extra content.
    /// </summary>
    protected virtual void WriteExtensions(XmlWriter writer, XlsWorksheet worksheet)
    {
    }

    #endregion
}
