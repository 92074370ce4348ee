/*
 * Writes the workbook's parts into the package archive: styles, pivot caches with their optional
 * records, shared strings, picture relation ids and the VBA project. Most parts follow the same
 * path: an XmlWriter fills a stream, the writer is flushed, and the stream is added to or replaces
 * an archive entry, with the content type recorded in relationTargets or through
 * RegisterContentType. SaveWorkbook fixes the call order, because the style map and the
 * pivot-cache part names it collects are handed to SaveWorkbookParts. The akik field holds the
 * picture relation ids only while SaveWorkbookParts runs. Pivot part names are numbered from
 * shared counters read and written through GetPivotCacheCount/SetPivotCacheCount and
 * GetPivotTableCount/SetPivotTableCount.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookSerializer : IWorkbookSerializator, IDisposable
{
    /// <summary>
    /// Serializes the relations collection into memory. It replaces the data of an existing archive
    /// entry when one is found and adds a new entry otherwise. The writer must be flushed first, or
    /// buffered XML would be missing from the stream handed to the archive.
    /// </summary>
    private void SaveWorkbookRelations()
    {
        MemoryStream memoryStream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(memoryStream);
        XmlWriter writer = UtilityMethods.CreateXmlWriter(streamWriter);
        GetSerializer().SerializeRelations(writer, relations);
        writer.Flush();
        ArchiveEntry entry = archive.FindEntry("");
        if (entry != null)
        {
            entry.ReplaceData(memoryStream, true);
            return;
        }
        archive.AddEntry("", memoryStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Builds a sheet part path from the index, so an index of 1 gives "/xl/worksheets/sheet1.xml".
    /// </summary>
    private static string FormatPartIndex(int index)
    {
        return string.Format("/xl/worksheets/sheet{0}.xml", index);
    }

    /// <summary>
    /// Relations are created only when absent, seeded with one entry keyed on the first sheet's
    /// path. Styles and pivot caches are saved before the workbook parts because their results are
    /// passed into SaveWorkbookParts. akik is set just before that call and cleared after it.
    /// </summary>
    private void SaveWorkbook(ExcelSaveType saveType)
    {
        Dictionary<int, int> dictionary = null;
        Dictionary<XlsPivotCache, string> dictionary2 = null;
        if (relations == null)
        {
            relations = new RelationsCollection();
            relations[FormatPartIndex(1)] = new PackageRelationship(workbookPartName, "");
        }
        lastPartName = GetWorkbookPartName(saveType);
        dictionary = SaveStyles();
        dictionary2 = MapPivotCacheParts();
        SaveSharedStrings();
        akik = SaveImageRelationIds();
        SaveVbaProject();
        SaveWorkbookParts(dictionary, dictionary2);
        akik = null;
    }

    /// <summary>
    /// Picks one of four content-type strings from the combination of HasMacros and whether
    /// saveType is SaveAsTemplate.
    /// </summary>
    private string GetWorkbookPartName(ExcelSaveType saveType)
    {
        string text;
        if (!workbook.HasMacros)
        {
            text = ((saveType == ExcelSaveType.SaveAsTemplate) ? "application/vnd.ms-excel.sheet.binary.macroEnabled.main" : "application/vnd.ms-excel.sheet.binary.macroEnabled.template");
        }
        else
        {
            if (saveType == ExcelSaveType.SaveAsTemplate)
            {
                text = "application/vnd.openxmlformats-officedocument.spreadsheetml.template";
            }
            else
            {
                text = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }
        }
        return text;
    }

    /// <summary>
    /// A null PivotCaches collection counts as zero and yields an empty map. Otherwise each cache,
    /// in enumeration order, is saved at once and mapped to the part name returned for it, with a
    /// running index that starts at 1.
    /// </summary>
    private Dictionary<XlsPivotCache, string> MapPivotCacheParts()
    {
        Dictionary<XlsPivotCache, string> dictionary = new Dictionary<XlsPivotCache, string>();
        XlsPivotCachesCollection xlsPivotCachesCollection = workbook.PivotCaches;
        int count;
        if (xlsPivotCachesCollection != null)
        {
            count = xlsPivotCachesCollection.Count;
        }
        else
        {
            count = 0;
        }
        int num = count;
        if (num <= 0)
        {
            return dictionary;
        }
        int num2 = 1;
        using (IEnumerator<XlsPivotCache> enumerator = xlsPivotCachesCollection.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                XlsPivotCache current = enumerator.Current;
                string value = GetPivotCachePartName(current, num2);
                dictionary[current] = value;
                num2++;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Records are written first, when the cache has any, so that their part name can be linked
    /// from the cache part. Without records the name stays null and no records relation is added.
    /// </summary>
    private string GetPivotCachePartName(XlsPivotCache cache, int index)
    {
        string text = null;
        if (cache.HasCacheRecords)
        {
            text = SavePivotCacheRecords(cache);
        }
        string result = SavePivotCache(cache, text);
        return result;
    }

    private string SavePivotCache(XlsPivotCache cache, string recordsPartName)
    {
        string partName = CreatePivotTablePartName(cache);
        // Preserved relations are reused only when they hold at least one entry; otherwise a fresh
        // collection is started.
        RelationsCollection cacheRelations = ((cache.preservedCacheRelations == null || cache.preservedCacheRelations.Count <= 0) ? new RelationsCollection() : cache.preservedCacheRelations);
        string text = null;
        if (recordsPartName != null)
        {
            // A relation id is generated only when a records part exists. Otherwise null is passed
            // to the writer as the records id.
            text = cacheRelations.GenerateRelationId();
            cacheRelations[text] = new PackageRelationship('/' + recordsPartName, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords");
        }
        // The preserved external relation is stored under the cache's own RelationId, overwriting
        // any entry with that id.
        if (cache.PreservedExtenalRelation != null)
        {
            cacheRelations[cache.RelationId] = cache.PreservedExtenalRelation;
        }
        MemoryStream memoryStream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(memoryStream, Encoding.UTF8);
        ConditionalFormatRuleWriter.WritePivotCache(writer, cache, workbook, text, cacheRelations);
        writer.Flush();
        // The content type is registered, the part is stored, and the cache's relations are then
        // saved as a separate relations part for it.
        RegisterContentType(partName, "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml");
        archive.AddOrReplace(partName, memoryStream, true, FileAttributes.Archive);
        SavePartRelations(partName, cacheRelations);
        return partName;
    }

    private string SavePivotCacheRecords(XlsPivotCache cache)
    {
        // Taking the part name advances the shared pivot-cache counter, so each call produces a
        // new, higher-numbered part.
        string text = CreatePivotCachePartName(cache);
        MemoryStream memoryStream = new MemoryStream();
        XmlWriter xw = UtilityMethods.CreateXmlWriter(memoryStream, Encoding.UTF8);
        ConditionalFormatRuleWriter.WritePivotCacheRecords(xw, cache, memoryStream);
        xw.Flush();
        archive.AddOrReplace(text, memoryStream, true, FileAttributes.Archive);
        RegisterContentType(text, "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml");
        return text;
    }

    private string CreatePivotCachePartName(XlsPivotCache cache)
    {
        // Reads the counter, increments it and stores it back. A counter of 0 gives
        // "/xl/pivotCache/pivotCacheDefinition1.xml" and leaves the counter at 1.
        int num = GetPivotCacheCount() + 1;
        SetPivotCacheCount(num);
        return string.Format("/xl/pivotCache/pivotCacheDefinition{0}.xml", num);
    }

    private string CreatePivotTablePartName(XlsPivotCache cache)
    {
        // Uses the same read, increment and store pattern on the pivot-table counter, so the first
        // call gives "/xl/pivotTables/pivotTable1.xml".
        int num = GetPivotTableCount() + 1;
        SetPivotTableCount(num);
        return string.Format("/xl/pivotTables/pivotTable{0}.xml", num);
    }

    /// <summary>
    /// Each slot of the returned array matches the picture at the same list index, and a null
    /// picture list gives an empty array. Pictures that already have a relation id are saved in the
    /// first pass. Pictures without one are deferred to the second pass, where they receive ids and
    /// the ids are written back to the pictures.
    /// </summary>
    private string[] SaveImageRelationIds()
    {
        XlsWorkbookShapeData xlsWorkbookShapeData = workbook.ShapesData;
        List<WorkbookPicture> list = xlsWorkbookShapeData.Pictures;
        int count;
        if (list == null)
        {
            count = 0;
        }
        else
        {
            count = list.Count;
        }
        string[] array = new string[count];
        List<int> list2 = new List<int>();
        for (int i = 0; i < count; i++)
        {
            WorkbookPicture picture = list[i];
            if (picture.GetRelationId() == null)
            {
                list2.Add(i);
            }
            else
            {
                array[i] = GetPictureRelationId(picture);
            }
        }
        int j = 0;
        int count2;
        for (count2 = list2.Count; j < count2; j++)
        {
            int num = list2[j];
            WorkbookPicture picture2 = list[num];
            array[num] = GetPictureRelationId(picture2);
            picture2.SetRelationId(array[num]);
        }
        return array;
    }

    /// <summary>
    /// A picture whose blip id is 0 yields null, so its slot in the id array stays null. Otherwise
    /// the image is saved with the picture's current relation id, which is still null for pictures
    /// handled in the deferred pass.
    /// </summary>
    private string GetPictureRelationId(WorkbookPicture picture)
    {
        if (picture == null)
        {
            throw new ArgumentNullException("Shape");
        }
        if (picture.GetBlipId() != 0)
        {
            return SaveImage(picture.GetBlip().GetImage(), picture.GetRelationId());
        }
        return null;
    }

    private Dictionary<int, int> SaveStyles()
    {
        PartNameBuilder partNameBuilder = new PartNameBuilder();
        // Records a content type for the styles part name in relationTargets.
        relationTargets[partNameBuilder.GetPartName(cacheRecordsKey)] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        MemoryStream memoryStream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(memoryStream);
        XmlWriter xw = UtilityMethods.CreateXmlWriter(streamWriter);
        // akia is passed by reference, so the serializer can update it. The returned map is what
        // SaveWorkbook hands on to SaveWorkbookParts.
        Dictionary<int, int> result = GetSerializer().SerializeStyles(xw, ref akia);
        xw.Flush();
        string text = cacheRecordsKey;
        // Archive entry names are stored without the leading slash, so it is stripped here.
        if (cacheRecordsKey[0] == '/')
        {
            text = UtilityMethods.RemoveLeadingSlash(cacheRecordsKey);
        }
        // The styles part is stored only when the serializer returned at least one mapping.
        if (result.Count > 0)
        {
            archive.AddOrReplace(text, memoryStream, true, FileAttributes.Archive);
        }
        return result;
    }

    private void SaveSharedStrings()
    {
        SSTDictionary sSTDictionary = workbook.InnerSST;
        int activeCount = sSTDictionary.ActiveCount;
        // When there are no active strings, nothing is written and no content type is recorded.
        if (activeCount <= 0)
        {
            return;
        }
        PartNameBuilder partNameBuilder = new PartNameBuilder();
        relationTargets[partNameBuilder.GetPartName(partKey)] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        // The strings go to a PartDataStream backed by the application's temporary stream provider
        // rather than to memory.
        PartDataStream stream = new PartDataStream(new ZipArchive.StreamTransform(workbook.AppImplementation.TempStreamProvider));
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter xw = UtilityMethods.CreateXmlWriter(streamWriter);
        GetSerializer().SerializeSharedStrings(xw);
        xw.Flush();
        string text = partKey;
        if (partKey[0] == '/')
        {
            text = UtilityMethods.RemoveLeadingSlash(partKey);
        }
        ArchiveEntry entry = archive.FindEntry(text);
        // A missing entry is created with no data, and the stream is then attached as its data
        // source. An existing entry simply has its source replaced.
        if (entry == null)
        {
            entry = archive.AddEntry(text, null, false, FileAttributes.Archive);
        }
        entry.SetDataSource(stream);
    }

    private void SaveVbaProject()
    {
        // Runs only when the workbook has macros and its Version is Version97to2003.
        if (!workbook.HasMacros)
        {
            return;
        }
        if (workbook.Version != ExcelVersion.Version97to2003)
        {
            return;
        }
        // The VBA storage stream is read through a WorkbookContext opened on the workbook's
        // FullFileName.
        WorkbookContext context = new WorkbookContext(workbook.FullFileName);
        Stream stream = context.GetVbaStorage().GetStream();
        string text = "/xl/vbaProject.bin";
        string relationType = "http://schemas.microsoft.com/office/2006/relationships/vbaProject";
        relationTargets[text] = "application/vnd.ms-office.vbaProject";
        if (workbookRelations == null)
        {
            workbookRelations = new RelationsCollection();
        }
        // workbookRelations is created if needed, then the relation to the VBA part is resolved in
        // it before the leading slash is stripped for the archive entry name.
        ResolveRelationId(workbookRelations, text, relationType, relationType, null);
        if (text[0] == '/')
        {
            text = UtilityMethods.RemoveLeadingSlash(text);
        }
        archive.AddOrReplace(text, stream, true, FileAttributes.Archive);
    }
}
