using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Serializes <see cref="XlsWorkbook"/> in xlsx format.
/// </summary>
internal partial class WorkbookSerializer
{
    /// <summary>
    /// Writes the xl/workbook.xml part and its relations part.
    /// </summary>
    /// <param name="indexMap">Index map passed on to the sheet serialization.</param>
    /// <param name="pivotCaches">
    /// Contains shared pivot caches.
    /// The cache is associated with the output file name.
    /// </param>
    private void WriteWorkbook(Dictionary<int, int> indexMap, Dictionary<XlsPivotCache, string> pivotCaches)
    {
        string workbookFolder = null;
        RelationsCollection workbookRelations = null;
        PartKeyBuilder keyBuilder;
        int r = 5;

        keyBuilder = new PartKeyBuilder();
        contentTypes[keyBuilder.__n5feceb66ffc86f38d952786c(akgs)] = defaultContentType;
        if (pendingRelations == null)
        {
            pendingRelations = new RelationsCollection();
        }

        akia(pendingRelations, akgs, indexMap, pivotCaches);

        Stream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.bum(streamWriter);
        akie().__n5feceb66ffc86f38d952786c(xmlWriter, akhe, cacheStream, customProperties, pendingRelations, pivotCaches, drawingStream);
        xmlWriter.Flush();
        packageStore.rsy(akgs, stream, true, FileAttributes.Archive);
        akia(akgs, out workbookFolder);

        pivotRelationId = AddRelationship(pendingRelations, cachePath, workbookFolder, RecordTableEnumerator.b("!context10c3b05b-38ac-", r), pivotRelationId);

        if (akgn.InnerSST.ActiveCount > 0)
        {
            externalLinkRelationId = AddRelationship(pendingRelations, externalLinksPath, workbookFolder, RecordTableEnumerator.b("!context10c3b05b-38ac-", r), externalLinkRelationId);
        }

        workbookRelations = new RelationsCollection();

        foreach (KeyValuePair<string, PackageRelationship> relation in pendingRelations)
        {
            if (!akic().HasMacros && relation.Value.aebw() == RecordTableEnumerator.b("!context10c3b05b-38ac-", r))
            {
                continue;
            }

            if (relation.Value.aebw() != RecordTableEnumerator.b("!context10c3b05b-38ac-", r))
            {
                workbookRelations[relation.Key] = relation.Value;
            }
        }
        WriteRelations(akgs, workbookRelations);
    }

    /// <summary>
    /// Adds a relation within the relation collection
    /// based on the relative source.
    /// </summary>
    /// <param name="relations">A relations part to adds a new relation.</param>
    /// <param name="source">A path to a relative source from the relations collection.</param>
    /// <param name="relativePath">A related relative path.</param>
    /// <param name="type">A relation type.</param>
    /// <param name="relationId">An existing relation id, or null to add a new one.</param>
    private string AddRelationship(RelationsCollection relations, string source, string relativePath, string type, string relationId)
    {
        if (source[0] == '/')
        {
            source = UtilityMethods.bum(source);
        }

        if (source.StartsWith(relativePath))
        {
            source = source.Substring(relativePath.Length);
        }

        PackageRelationship relation = new PackageRelationship(source, type);

        if (relationId != null)
        {
            relations[relationId] = relation;
        }
        else
        {
            relationId = relations.Add(relation);
        }

        return relationId;
    }

    /// <summary>
    /// Serializes a relations part.
    /// </summary>
    /// <param name="path">Relation part file.</param>
    /// <param name="relations">A parent container</param>
    internal void WriteRelations(string path, RelationsCollection relations)
    {
        if (null == relations)
            return;
        // There are no relations, nothing to write.
        if (relations.Count == 0)
            return;
        if (null == path || path.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("!context10c3b05b-38ac-", 0));

        string relationsPath = akib(path);
        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.bum(streamWriter);
        akie().aiay(xmlWriter, relations);
        xmlWriter.Flush();

        packageStore.rsy(relationsPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Serializes a worksheet or chart part and registers its relation.
    /// </summary>
    /// <param name="sheet">A serializable sheet.</param>
    /// <param name="path">A file location.</param>
    /// <param name="relations">A relations collection to register the part in.</param>
    /// <param name="relativePath">A path prefix removed from the relation target.</param>
    /// <param name="indexMap">Index map passed on to the worksheet serialization.</param>
    /// <param name="pivotCaches">Contains shared pivot caches.</param>
    private void RegisterPartRelation(XlsWorksheetBase sheet, string path, RelationsCollection relations, string relativePath, Dictionary<int, int> indexMap, Dictionary<XlsPivotCache, string> pivotCaches)
    {
        int e = 9;
        if (null == sheet)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("!context10c3b05b-38ac-", e));
        }

        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("!context10c3b05b-38ac-", e));

        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("!context10c3b05b-38ac-", e));

        string relationType = null;

        if (sheet is XlsWorksheet)
        {
            relationType = RecordTableEnumerator.b("!context10c3b05b-38ac-", e);
            WriteWorksheetPart((XlsWorksheet)sheet, path, indexMap, pivotCaches);
        }
        else if (sheet is XlsChart)
        {
            relationType = RecordTableEnumerator.b("!context10c3b05b-38ac-", e);
            WriteChartPart((XlsChart)sheet, path);
        }

        if (path.StartsWith(relativePath))
            path = path.Substring(relativePath.Length);

        string relationId = sheet.boq.uls();

        if (relationId == null)
        {
            relationId = relations.GenerateRelationId();
            sheet.boq.ult(relationId);
        }

        PackageRelationship relation = new PackageRelationship(path, relationType);

        relations[relationId] = relation;
    }

    /// <summary>
    /// Worksheet object serialization.
    /// </summary>
    /// <param name="worksheet">A serializable worksheet.</param>
    /// <param name="path">A file location.</param>
    /// <param name="indexMap">Index map passed on to the worksheet serialization.</param>
    /// <param name="pivotCaches">
    /// Contains shared pivot caches.
    /// The cache is associated with the output file name.
    /// </param>
    private void WriteWorksheetPart(XlsWorksheet worksheet, string path, Dictionary<int, int> indexMap, Dictionary<XlsPivotCache, string> pivotCaches)
    {
        int g = 4;
        if (null == worksheet)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("!context10c3b05b-38ac-", g));
        }

        string partName;
        PackagePart part;

        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("!context10c3b05b-38ac-", g));

        partName = path;
        if (path[0] != '/')
            partName = '/' + path;

        contentTypes[partName] = RecordTableEnumerator.b("!context10c3b05b-38ac-", g);

        if (worksheet.IsSaved && worksheet.boq != null)
        {
            EnsureSheetPart(worksheet, path);
            return;
        }

        bool isEmpty = worksheet.boq == null;
        if (isEmpty)
        {
            packageStore.rsy(path);
            part = packageStore.rtg(path, (Stream)null, false, FileAttributes.Archive);
            worksheet.boq = new ContentPart2(this, part);
        }
        else
        {
            PackagePart existingPart = worksheet.boq.ulq();
            if (existingPart == null || packageStore.rsz(path) == null || existingPart.amjz() != path)
            {
                if (packageStore.rtb(path) < 0)
                {
                    packageStore.rtg(path, (Stream)null, false, FileAttributes.Archive);
                }
                else
                {
                    packageStore.rsy(path, (Stream)null, false, FileAttributes.Archive);
                }
                worksheet.boq.ulr(packageStore.rsz(path));
            }
        }

        worksheet.boq.ulr(worksheet, indexMap, pivotCaches);
    }

    /// <summary>
    /// Serializes a chart part.
    /// </summary>
    /// <param name="chart">A serializable chart part.</param>
    /// <param name="path">A chart path.</param>
    private void WriteChartPart(XlsChart chart, string path)
    {
        int e = 18;
        if (null == chart)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("!context10c3b05b-38ac-", e));
        }

        string partName;
        PackagePart part;

        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("!context10c3b05b-38ac-", e));

        partName = path;
        if (path[0] != '/')
            partName = '/' + path;

        contentTypes[partName] = RecordTableEnumerator.b("!context10c3b05b-38ac-", e);

        if (chart.IsSaved && chart.boq != null)
        {
            EnsureSheetPart(chart, path);
            return;
        }

        bool isEmpty = chart.boq == null;
        if (isEmpty)
        {
            packageStore.rsy(path);
            part = packageStore.rtg(path, (Stream)null, false, FileAttributes.Archive);
            chart.boq = new ContentPart2(this, part);
        }

        chart.boq.ult(chart);
    }

    /// <summary>
    /// Moves an already saved sheet part to the given location.
    /// </summary>
    /// <param name="sheet">A serializable sheet.</param>
    /// <param name="path">A file location.</param>
    private void EnsureSheetPart(XlsWorksheetBase sheet, string path)
    {
        ContentPart2 contentPart;
        PackagePart part;
        int r = 5;
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("!context10c3b05b-38ac-", r));
        }

        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("!context10c3b05b-38ac-", r));

        contentPart = sheet.boq;
        if (contentPart == null)
        {
            throw new ApplicationException(RecordTableEnumerator.b("!context10c3b05b-38ac-", r) + sheet.Name);
        }

        part = contentPart.ulq();
        if (part.amjz() != path)
        {
            packageStore.rsy(part.amjz());
            part.amka(path);
            packageStore.rsy(part);
        }
    }

    /// <summary>
    /// Removes the part found by its relation type, together with its relation and content type.
    /// </summary>
    private void RemovePart()
    {
        string relationId;
        PackageRelationship relation;
        string folder, partPath;
        int r = 9;
        relation = pendingRelations.bbti(RecordTableEnumerator.b("!context10c3b05b-38ac-", r), out relationId);
        if (relation != null)
        {
            akia(akgs, out folder);
            partPath = folder + relation.aebw();

            packageStore.rsy(partPath);
            akgr.Remove(relationId);
            contentTypes.Remove(partPath);
        }
    }

    /// <summary>
    /// Removes a target part from the parent object.
    /// </summary>
    /// <param name="part">A part name to remove.</param>
    /// <param name="relationId">A relation id.</param>
    internal void TransferRelation(string part, string relationId)
    {
        akiz().Add(part, null);
        // Removes a relation for this part.
        pendingRelations.Remove(relationId);
    }

    /// <summary>
    /// Serializes an extern workbook.
    /// </summary>
    /// <param name="book">Extern xls book.</param>
    /// <returns>A reference name.</returns>
    internal string WriteExternalLink(XlsExternWorkbook book)
    {
        string partName;
        RelationsCollection relations;
        int i = 17;
        MemoryStream stream = new MemoryStream();

        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.bum(streamWriter);

        relations = akie().aiav(xmlWriter, book);

        xmlWriter.Flush();
        streamWriter.Flush();

        partName = RecordTableEnumerator.b("!context10c3b05b-38ac-", i) + (book.Index + 1) + RecordTableEnumerator.b("!context10c3b05b-38ac-", i);

        if (packageStore.rtb(partName) == -1)
        {
            partName = NextRelationId();
        }
        packageStore.rsy(partName, stream, true, FileAttributes.Archive);

        WriteRelations(partName, relations);

        contentTypes['/' + partName] = RecordTableEnumerator.b("!context10c3b05b-38ac-", i);

        return partName;
    }

    /// <summary>
    /// Calculates a name for the next available part based
    /// on the numeric suffix. The name is also guaranteed to be
    /// unique within the package.
    /// </summary>
    private string NextRelationId()
    {
        int r = 9;
        return BuildPrefixedRelationId(ref relationCounter, RecordTableEnumerator.b("!context10c3b05b-38ac-", r), RecordTableEnumerator.b("!context10c3b05b-38ac-", r));
    }

    /// <summary>
    /// Calculates a name for the next available part based
    /// on the numeric suffix. The name is also guaranteed to be
    /// unique within the package.
    /// </summary>
    /// <param name="startNumber">Part's starting numeric suffix, which is incremented before the further use.</param>
    /// <param name="partNameBase">Base part name.</param>
    /// <param name="partExtension">Part name extension.</param>
    private string BuildPrefixedRelationId(ref int startNumber, string partNameBase, string partExtension)
    {
        int r = 7;
        string name = partNameBase + RecordTableEnumerator.b("!context10c3b05b-38ac-", r) + partExtension;

        return GenerateUniqueName(ref startNumber, name);
    }
}
