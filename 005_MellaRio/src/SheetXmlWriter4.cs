/*
 * Serializes workbook-level parts of a spreadsheet package as XML: pivot cache references, OLE
 * size, file version, workbook protection, merged cells, defined names and the complete styles
 * part. Each method reads from the shared workbook field and writes into the XmlWriter it is
 * given. Most of them write nothing when their source data is null or empty. WritePivotCaches also
 * adds a relation entry for each pivot cache it writes, so every relation id in the XML matches an
 * entry in the caller's relations collection. WriteStyles also rebuilds the ajep list with one
 * stream per worksheet, taken from that worksheet's conditional formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using Spire.License;
using LanvoDex;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class SheetXmlWriter4
{
    #region Sub objects' serialization.

    /// <summary>
    /// Write PivotCaches.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="cachesNames"></param>
    /// <param name="relations"></param>
    private void WritePivotCaches(XmlWriter writer, Dictionary<XlsPivotCache, String> cachesNames, RelationsCollection relations)
    {
        XlsPivotCachesCollection pivotCaches = null;
        Int32 count = 0;
        ChartContext dataHolder = null;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (cachesNames == null)
            throw new ArgumentNullException("cachesNames");

        if (relations == null)
            throw new ArgumentNullException("relations");

        pivotCaches = this.workbook.PivotCaches;

        if (pivotCaches != null)
            count = pivotCaches.Count;
        else
            count = 0;

        dataHolder = this.workbook.DataHolder;

        // The pivotCaches element is written when the workbook has pivot caches or when the data
        // holder holds stored entries, so an element can appear even with no XlsPivotCache
        // objects.
        if (count > 0 || dataHolder.alob().Count > 0)
        {
            writer.WriteStartElement(XlsKeywords.PivotCaches);

            // Stored entries are written first: each key becomes the cache id and each value the
            // relation id, with no new relation registered for them.
            foreach (var item in dataHolder.alob())
                WriteRelationEntry(writer, item.Key, item.Value);

            if (count > 0)
            {
                foreach (XlsPivotCache pivotCache in pivotCaches)
                {
                    // cachesNames must hold a file name for every cache, or the Dictionary indexer
                    // throws KeyNotFoundException.
                    String fileName = cachesNames[pivotCache];
                    String relationId = relations.GenerateRelationId();
                    int index;

                    // When pivot tables are parsed, the cache id is one more than the index, so
                    // Index 0 is written as "1". Under DoNotParsePivotTable the raw index is
                    // written unchanged.
                    if (workbook.Options != ExcelParseOptions.DoNotParsePivotTable)
                        index = pivotCache.Index + 1;
                    else
                        index = pivotCache.Index;

                    WriteRelationEntry(writer, index.ToString(), relationId);

                    // The relation target is made absolute with a leading slash, so a file name
                    // "a.xml" becomes "/a.xml".
                    relations[relationId] = new RelationEntry('/' + fileName, XlsKeywords.PivotCacheDefinitionRelationType);
                }
            }

            writer.WriteEndElement();
        }
    }

    private void WriteRelationEntry(XmlWriter writer, String cacheId, String relationId)
    {
        writer.WriteStartElement(XlsKeywords.PivotCacheExt);
        writer.WriteAttributeString(XlsKeywords.CacheId, cacheId);
        // The id attribute is written in the relations namespace, which makes it an r:id reference
        // into the part's relationships.
        writer.WriteAttributeString(XlsKeywords.Id, XlsKeywords.RelationsNamespace, relationId);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Write OleSize element.
    /// </summary>
    /// <param name="writer"></param>
    private void WriteOleSize(XmlWriter writer)
    {
        XlsRange range = this.workbook.OleSize;

        // No oleSize element is written when the workbook has no OLE range.
        if (range != null)
        {
            writer.WriteStartElement(XlsKeywords.OleSize);
            writer.WriteAttributeString(XlsKeywords.Ref, range.RangeAddressLocal);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Write FileVersion.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="fileVersion"></param>
    private void WriteFileVersion(XmlWriter writer, FileVersion fileVersion)
    {
        writer.WriteStartElement("fileVersion");

        // Each attribute is written only when it is non-null, but the fileVersion element itself
        // is always written, even if it has no attributes.
        if (fileVersion.ApplicationName != null)
            writer.WriteAttributeString("appName", fileVersion.ApplicationName);
        if (fileVersion.LastEdited != null)
            writer.WriteAttributeString("lastEdited", fileVersion.LastEdited);
        if (fileVersion.LowestEdited != null)
            writer.WriteAttributeString("lowestEdited", fileVersion.LowestEdited);
        if (fileVersion.BuildVersion != null)
            writer.WriteAttributeString("rupBuild", fileVersion.BuildVersion);
        if (fileVersion.CodeName != null)
            writer.WriteAttributeString("codeName", fileVersion.CodeName);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Write Protection.
    /// </summary>
    /// <param name="writer"></param>
    private void WriteSheetProtection(XmlWriter writer)
    {
        PasswordHash protection = this.workbook.Password;

        if (writer == null)
            throw new ArgumentNullException("writer");

        // The protection element exists only when window or cell protection is on. Its password
        // alone does not cause it to be written.
        if (this.workbook.IsWindowProtection || this.workbook.IsCellProtection)
        {
            writer.WriteStartElement(XlsKeywords.WorkbookProtection);

            if (protection != null)
            {
                UInt16 password = protection.svl();

                // The hash is written as uppercase hex without leading zeros, so 0x0C1A becomes
                // "C1A". A zero hash omits the attribute.
                if (password != 0)
                    writer.WriteAttributeString(XlsKeywords.WorkbookPassword, password.ToString("X"));
            }

            // Note the mapping: lockStructure takes IsCellProtection and lockWindows takes
            // IsWindowProtection.
            this.__n5feceb66ffc86f38d952786c(writer, XlsKeywords.LockStructure, this.workbook.IsCellProtection, false);
            this.__n5feceb66ffc86f38d952786c(writer, XlsKeywords.LockWindows, this.workbook.IsWindowProtection, false);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Write merged cells.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="mergeCells"></param>
    public void WriteMergeCells(XmlWriter writer, MergeCellCollection mergeCells)
    {
        List<Rectangle> rectangles = null;
        Int32 count = 0;

        // A null collection returns before the writer check, so a null writer does not throw in
        // that case.
        if (mergeCells == null)
            return;

        if (writer == null)
            throw new ArgumentNullException("writer");

        rectangles = mergeCells.njd();

        // No mergeCells element is written when the collection yields no rectangles.
        if (rectangles == null || rectangles.Count == 0)
            return;

        count = rectangles.Count;

        writer.WriteStartElement(XlsKeywords.MergeCells);
        writer.WriteAttributeString(XlsKeywords.Count, count.ToString());

        for (Int32 i = 0; i < count; i++)
        {
            Rectangle rectangle = rectangles[i];
            // The collection converts each rectangle into a cell range, and that range is
            // formatted into the ref attribute.
            MergeCellsRecord.CellRange2 range = mergeCells.njc(rectangle);

            writer.WriteStartElement(XlsKeywords.MergeCell);
            writer.WriteAttributeString(XlsKeywords.Ref, this.__n5feceb66ffc86f38d952786c(range));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Write defined names.
    /// </summary>
    /// <param name="writer"></param>
    public void WriteDefinedNames(XmlWriter writer)
    {
        NameRangeCollection names = null;
        Int32 count = 0;

        Int32 i = 0;

        if (writer == null)
            throw new ArgumentNullException(XlsKeywords.DefinedNames);

        names = this.workbook.InnerNamesColection;

        if (names != null)
            count = names.GetItemCount();
        else
            count = 0;

        if (count > 0)
        {
            // Indexes are rebuilt before the loop, which reads names by position from 0 to count -
            // 1.
            names.RebuildIndexes();

            writer.WriteStartElement(XlsKeywords.DefinedNames);

            for (i = 0; i < count; i++)
            {
                XlsName name = (XlsName)names.__n6b86b273ff34fce19d6b804e(i);
                if (name.Name == null)
                    continue;

                // Any name containing '[' is skipped, as are names with a null Name and names
                // whose record reports true from alqx.
                if (name.Name.IndexOf('[') != -1)
                    continue;

                if (name.Record.alqx())
                    continue;
                this.__n5feceb66ffc86f38d952786c(writer, name);
            }

            // The definedNames element is closed even if every name was skipped, so an empty
            // element can be written.
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the styles.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="dxfStream">The stream with the differential formats.</param>
    public Dictionary<Int32, Int32> WriteStyles(XmlWriter writer, ref Stream dxfStream)
    {
        Dictionary<Int32, Int32> result = null;
        Int32 maxId = 0;
        XlsWorksheetsCollection worksheets;

        if (writer == null)
            throw new ArgumentNullException("writer");

        // The stylesheet is a standalone document. The mc prefix is declared and x14ac is marked
        // ignorable so readers that do not know x14ac can still load the part.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(XlsKeywords.StyleSheet, XlsKeywords.MainNamespace);
        writer.WriteAttributeString(XlsKeywords.XmlnsPrefix, XlsKeywords.MCPrefix, null, XlsKeywords.MCNamespace);
        writer.WriteAttributeString(XlsKeywords.Ignorable, XlsKeywords.MCNamespace, XlsKeywords.X14acPrefix);
        writer.WriteAttributeString(XlsKeywords.XmlnsPrefix, XlsKeywords.X14acPrefix, null, XlsKeywords.X14acNamespace);

        // Call order matters: the fill and border index arrays from the earlier calls feed the
        // later style-writing calls, and styleIndexes from the first of those feeds the next two.
        this.WriteNumberFormats(writer);
        this.WriteFonts(writer);
        Int32[] fillIndexes = this.WriteExtFormats(writer);
        Int32[] borderIndexes = this.WriteBorderList(writer);
        Dictionary<Int32, Int32> styleIndexes = this.__n5feceb66ffc86f38d952786c(writer, fillIndexes, borderIndexes);
        result = this.__n5feceb66ffc86f38d952786c(writer, fillIndexes, borderIndexes, styleIndexes);
        this.__n5feceb66ffc86f38d952786c(writer, styleIndexes);

        // When DxfCollection has more entries than alnw() reports, it is serialized into a new
        // MemoryStream through a temporary writer. This replaces any stream the caller passed in.
        if (workbook.DxfCollection != null && workbook.DxfCollection.Count > workbook.DataHolder.alnw())
        {
            dxfStream = new MemoryStream();
            StreamWriter stringWriter = new StreamWriter(dxfStream);
            XmlWriter tempWriter = UtilityMethods.bur(stringWriter);

            this.__n5feceb66ffc86f38d952786c(tempWriter, workbook.DxfCollection);
            tempWriter.Flush();
        }

        // maxId starts from alnw() unless that is int.MinValue, then rises to DxfCollection.Count
        // if that is larger. For example, alnw() = 3 and Count = 5 gives maxId = 5.
        if (dxfStream == null || workbook.DataHolder.alnw() != int.MinValue)
        {
            if (workbook.DataHolder.alnw() != int.MinValue)
                maxId = workbook.DataHolder.alnw();

            if (workbook.DxfCollection != null && workbook.DxfCollection.Count > workbook.DataHolder.alnw())
                maxId = workbook.DxfCollection.Count;

            // ajep is rebuilt with one stream per worksheet, in worksheet order. dxfStream and
            // maxId are passed by reference so each call can extend the stream and advance the id
            // for the next sheet.
            this.ajep = new List<Stream>();
            worksheets = this.workbook.InnerWorksheets;
            Int32 index = 0;
            Int32 WorksheetLength = worksheets.Count;

            while (index < WorksheetLength)
            {
                XlsWorksheet worksheet = (XlsWorksheet)worksheets[index];
                XlsWorksheetConditionalFormats conditionalFormats = worksheet.ConditionalFormats;

                Stream stream = this.__n5feceb66ffc86f38d952786c(ref dxfStream, conditionalFormats, ref maxId);
                this.ajep.Add(stream);
                index++;
            }
        }

        // The buffered stream is used only when it exists, maxId is positive and maxId exceeds
        // alnw(). With alnw() = 3 and maxId = 5 the stream is written. Otherwise DxfCollection is
        // written directly when present.
        if (dxfStream != null && workbook.DataHolder.alnw() < maxId && maxId > 0)
            this.__n5feceb66ffc86f38d952786c(writer, dxfStream);
        else if (workbook.DxfCollection != null)
            this.__n5feceb66ffc86f38d952786c(writer, workbook.DxfCollection);

        this.ajet(writer);
        this.WritePalette(writer);

        Stream extStream = workbook.DataHolder.aloc();

        if (extStream != null)
        {
            // The extension stream is rewound first, because an earlier read may have left its
            // position at the end, and copying from there would write nothing.
            extStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, extStream, true);
        }

        // This closes the styleSheet root element opened at the start of this method.
        writer.WriteEndElement();

        return result;
    }

    #endregion

}
