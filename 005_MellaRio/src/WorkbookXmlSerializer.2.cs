/*
 * Writes workbook-level XML for a spreadsheet package: the pivot cache relation list, the file
 * version, workbook protection, merged cell ranges, defined names, the whole styles part and a
 * relationships part. Each method writes to the XmlWriter it is given and reads its data from the
 * shared workbook field. WriteWorkbook must call the style writers in a fixed order, because the
 * fill and border ids and the cell format map from earlier steps feed the later ones.
 * WritePivotCaches adds entries to the RelationsCollection it is given, so those entries appear in
 * WriteRelations output only if WriteRelations runs afterwards on that same collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookXmlSerializer
{
    /// <summary>
    /// Writes one relation element for each pivot cache relation kept by the data holder, then one
    /// for each pivot cache in the workbook, and registers a new relationship for each cache.
    /// cacheFileNames must contain every cache, or its indexer throws KeyNotFoundException.
    /// </summary>
    private void WritePivotCaches(XmlWriter writer, Dictionary<XlsPivotCache, string> cacheFileNames, RelationsCollection relations)
    {
        XlsPivotCachesCollection pivotCaches = null;
        int count = 0;

        ImagePartWriter dataHolder = null;
        string fileName = "", relationId = "";
        int id = 0;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        if (cacheFileNames == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        pivotCaches = workbook.PivotCaches;

        count = pivotCaches != null ? pivotCaches.Count : 0;

        dataHolder = workbook.DataHolder;

        // Both sources are checked, so a workbook with no pivot caches in its collection still
        // writes the relations the data holder kept.
        if (count <= 0 && dataHolder.GetPivotCacheRelations().Count <= 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 4));

        foreach (var cacheRelation in dataHolder.GetPivotCacheRelations())
        {
            WriteRelationElement(writer, cacheRelation.Key, cacheRelation.Value);
        }

        if (count > 0)
        {
            foreach (XlsPivotCache cache in pivotCaches)
            {
                fileName = cacheFileNames[cache];

                relationId = relations.GenerateRelationId();

                // When pivot tables were not parsed, the cache index is written unchanged;
                // otherwise it is shifted by one, so a cache with Index 0 gets id 1.
                if (workbook.Options == ExcelParseOptions.DoNotParsePivotTable)
                {
                    id = cache.Index;
                }
                else
                {
                    id = cache.Index + 1;
                }

                WriteRelationElement(writer, id.ToString(), relationId);

                // The target is the cache's file name with a leading slash, so a file name x
                // becomes /x.
                relations[relationId] = new PackageRelationship2("/" + fileName, RecordTableEnumerator.b("", 4));
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an empty element with a plain id attribute and a namespace-qualified relationship id
    /// attribute.
    /// </summary>
    private void WriteRelationElement(XmlWriter writer, string id, string relationId)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), id);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), relationId);
        writer.WriteEndElement();
    }

    private void WriteFileVersion(XmlWriter writer, FileVersion fileVersion)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        // Each attribute is skipped only when its value is null, so an empty string still produces
        // an attribute.
        if (fileVersion.ApplicationName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), fileVersion.ApplicationName);
        }
        if (fileVersion.LastEdited != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), fileVersion.LastEdited);
        }
        if (fileVersion.LowestEdited != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), fileVersion.LowestEdited);
        }
        if (fileVersion.BuildVersion != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), fileVersion.BuildVersion);
        }
        if (fileVersion.CodeName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), fileVersion.CodeName);
        }
        writer.WriteEndElement();
    }

    private void WriteSheetProtection(XmlWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }

        // The protection element is written only when window or cell protection is on.
        if (workbook.IsWindowProtection || workbook.IsCellProtection)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 10));

            BiffRecord19 protect = workbook.Password;
            // A hash of zero counts as no password, so the password attribute is left out.
            if (protect != null && protect.GetPasswordHash() != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), protect.GetPasswordHash().ToString(RecordTableEnumerator.b("", 10)));
            }

            WriteBoolAttribute(writer, RecordTableEnumerator.b("", 10), workbook.IsCellProtection, false);
            WriteBoolAttribute(writer, RecordTableEnumerator.b("", 10), workbook.IsWindowProtection, false);

            writer.WriteEndElement();
        }
    }

    public void WriteRectangles(XmlWriter writer, MergedCellsCollection mergedCells)
    {
        // A null collection returns before the writer is checked, so a null writer does not throw
        // in that case.
        if (mergedCells == null)
            return;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        List<Rectangle> collection = mergedCells.Regions();

        if (collection == null)
            return;

        if (collection.Count == 0)
            return;

        int count = collection.Count;

        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        // The count attribute equals the number of regions, and one child element follows for each
        // region.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), count.ToString());

        for (int i = 0; i < count; i++)
        {
            Rectangle rectangle = collection[i];

            // Each rectangle is turned back into a record range before it is formatted as a cell
            // range reference.
            var range = mergedCells.ToRecord(rectangle);


            writer.WriteStartElement(RecordTableEnumerator.b("", 0));

            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), FormatCellRange(range));

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    public void WriteDefinedNames(XmlWriter writer)
    {
        DefinedNameCollection innerNames = null;
        int namesCount = 0;
        XlsName name = null;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }

        innerNames = workbook.InnerNamesColection;

        if (innerNames == null)
            return;

        namesCount = innerNames.GetCount();

        if (namesCount <= 0)
            return;

        // The sort runs on the workbook's own name collection, so the names are written in sorted
        // order.
        innerNames.Sort();

        // The wrapper element is written even if the loop then skips every name.
        writer.WriteStartElement(RecordTableEnumerator.b("", 8));

        for (int i = 0; i < namesCount; i++)
        {
            name = (XlsName)innerNames.GetItem(i);

            // Names that are null, that contain '[' or whose record is flagged as a function are
            // left out.
            if (name.Name == null)
                continue;

            if (name.Name.IndexOf('[') != -1)
                continue;

            if (name.Record.IsFunction())
                continue;

            WriteDefinedName(writer, name);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the styles part and returns the format index map that WriteCellFormatList produced.
    /// </summary>
    public Dictionary<int, int> WriteWorkbook(XmlWriter writer, ref Stream stylesStream)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, RecordTableEnumerator.b("", 12));

        WriteNumberFormats(writer);

        WriteFonts(writer);

        var fillIds = WriteFillList(writer);

        var borderIds = WriteBorderList(writer);

        // The cell format map is passed both to the format list and to the entries writer, so all
        // three use the same renumbering.
        var xfIdMap = WriteCellFormats(writer, fillIds, borderIds);
        var undeletedXfIdMap = WriteCellFormatList(writer, fillIds, borderIds, xfIdMap);

        WriteEntries(writer, xfIdMap);

        int dxfCount = 0;

        // Every sheet's conditional formats are serialized when no styles stream was given or when
        // the data holder's dxf count is not int.MinValue. dxfCount is passed by ref and adds up
        // across sheets, and WorksheetStreams holds one stream per sheet, in sheet order.
        if (stylesStream == null || workbook.DataHolder.GetDxfCount() != int.MinValue)
        {
            WorksheetStreams = new List<Stream>();

            XlsWorksheetsCollection worksheets = workbook.InnerWorksheets;

            for (int i = 0; i < worksheets.Count; i++)
            {
                XlsWorksheet xlsWorksheet = (XlsWorksheet)worksheets[i];
                XlsWorksheetConditionalFormats conditionalFormats = xlsWorksheet.ConditionalFormats;
                Stream sheetStream = SerializeConditionalFormats(ref stylesStream, conditionalFormats, ref dxfCount);
                WorksheetStreams.Add(sheetStream);
            }
        }

        // The raw styles stream is copied only if it exists and the sheets produced more dxf
        // entries than the data holder recorded. For example, a stored count of 2 against a
        // dxfCount of 5 copies the stream; otherwise the workbook's dxf collection is written, if
        // it has one.
        if (stylesStream != null && workbook.DataHolder.GetDxfCount() < dxfCount && dxfCount > 0)
        {
            WriteRawSheet(writer, stylesStream);
        }
        else if (workbook.DxfCollection != null)
        {
            WriteConditionalFormats(writer, workbook.DxfCollection);
        }

        WriteTableStyles(writer);

        WriteCustomPalette(writer);

        Stream stream = workbook.DataHolder.GetStylesExtensionStream();

        if (stream != null)
        {
            // The position is reset so that the extension stream is copied from its start even if
            // it was read before.
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream, true);
        }

        writer.WriteEndElement();

        return undeletedXfIdMap;
    }

    /// <summary>
    /// Writes nothing, not even the XML declaration, when relations is null or empty; otherwise it
    /// writes each entry's key and relationship through WriteNamedValue, in the collection's
    /// enumeration order.
    /// </summary>
    public void WriteRelations(XmlWriter writer, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }

        if (relations == null)
            return;

        if (relations.Count == 0)
            return;

        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));

        foreach (KeyValuePair<string, PackageRelationship2> item in relations)
        {
            WriteNamedValue(writer, item.Key, item.Value);
        }

        writer.WriteEndElement();
    }
}
