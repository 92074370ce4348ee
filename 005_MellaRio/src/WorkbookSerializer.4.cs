/*
 * Writes the workbook part of a spreadsheet package, its sheet and chart parts, external workbook
 * parts and the relationship parts that link them into an archive. SaveWorkbookParts lets the
 * worksheets add their relations to workbookRelations first. It then serializes the workbook XML,
 * fills in the relation ids and writes a filtered copy of the relations. Sheet and chart saving
 * share one pattern: record the part in relationTargets, then either rename an already saved
 * archive entry or create or reattach an entry and let the sheet's data holder serialize into it.
 * The archive, relationTargets and workbookRelations are shared state that these methods update in
 * place.
 */
using System.Collections.Generic;
using System.IO;
using Excel = MellaRio.Core.Spreadsheet;

partial class WorkbookSerializer
{
    #region Methods private

    /// <summary>
    /// Worksheets are saved before the workbook XML is built, so the relations they add to
    /// workbookRelations are already present when SerializeWorkbook receives the collection.
    /// </summary>
    private void SaveWorkbookParts(Dictionary<int, int> A_0, Dictionary<Excel.PivotTables.XlsPivotCache, string> A_1)
    {
        PartNameBuilder nameBuilder = new PartNameBuilder();
        this.relationTargets[nameBuilder.BuildPartName(this.workbookPartName)] = this.lastPartName;

        // The collection is created here if it does not exist yet, so SaveWorksheets always
        // receives a non-null collection to add to.
        if (this.workbookRelations == null)
            this.workbookRelations = new Excel.XmlSerialization.RelationsCollection();

        this.SaveWorksheets(this.workbookRelations, this.workbookPartName, A_0, A_1);

        Stream documentStream = new MemoryStream();
        StreamWriter writer = new StreamWriter(documentStream);
        System.Xml.XmlWriter xWriter = Excel.UtilityMethods.CreateXmlWriter(writer);
        this.GetSerializator().SerializeWorkbook(xWriter, this.stylesStream, this.contentStream, this.customPartAttributes, this.workbookRelations, A_1, this.extensionStream);
        // Flushing pushes the buffered XML into the memory stream before the archive takes it;
        // without it the stored part could be truncated.
        xWriter.Flush();
        this.archive.AddOrReplace(this.workbookPartName, documentStream, true, FileAttributes.Archive);

        string sourceRelationsId;
        // Only the out value is used. It is the workbook's directory, against which targets below
        // are made relative.
        this.GetPartDirectory(this.workbookPartName, out sourceRelationsId);
        // Passing the current sheetRelationId reuses that id on repeated saves. A null id makes
        // ResolveRelationId add a new relation, and the new id is stored back.
        this.sheetRelationId = this.ResolveRelationId(this.workbookRelations, this.cacheRecordsKey, sourceRelationsId, "/", this.sheetRelationId);

        // The shared-strings relation is only resolved when at least one string is active;
        // otherwise the stored id is left unchanged.
        if (this.workbook.InnerSST.ActiveCount > 0)
            this.sharedStringsRelationId = this.ResolveRelationId(this.workbookRelations, this.partKey, sourceRelationsId, "/", this.sharedStringsRelationId);

        // The relations are copied so that entries can be dropped from the written part while
        // workbookRelations itself keeps them.
        Excel.XmlSerialization.RelationsCollection savedRelations = new Excel.XmlSerialization.RelationsCollection();

        foreach (KeyValuePair<string, PackageRelationship> relationsRow in this.workbookRelations)
        {
            if (!this.GetWorkbook().HasMacros && relationsRow.Value.GetTarget() == Excel.Collections.RecordTableEnumerator.b("", 0))
                continue;

            if (relationsRow.Value.GetTarget() == Excel.Collections.RecordTableEnumerator.b("", 0))
                continue;

            savedRelations[relationsRow.Key] = relationsRow.Value;
        }

        // SavePartRelations writes nothing if the filtered copy ended up empty.
        this.SavePartRelations(this.workbookPartName, savedRelations);
    }

    /// <summary>
    /// Makes targetName relative to dirName and stores it under an id. For example, with dirName
    /// "d/" and targetName "d/p.xml", the stored target is "p.xml". A null documentRelsId adds a
    /// new relation and returns the new id; otherwise the relation under that id is replaced.
    /// targetName must be non-empty, because its first character is read.
    /// </summary>
    private string ResolveRelationId(Excel.XmlSerialization.RelationsCollection relsCollection,
        string targetName, string dirName, string relationType, string documentRelsId)
    {
        // Only rooted names are normalized before the prefix check.
        if (targetName[0] == '/')
            targetName = Excel.UtilityMethods.NormalizePartName(targetName);

        if (targetName.StartsWith(dirName))
            targetName = targetName.Substring(dirName.Length);

        PackageRelationship relation = new PackageRelationship(targetName, relationType);

        if (documentRelsId == null)
            documentRelsId = relsCollection.Add(relation);
        else
            relsCollection[documentRelsId] = relation;

        return documentRelsId;
    }

    /// <summary>
    /// Создает новый файл Relations и добавляет его в пакет.
    /// </summary>
    /// <param name="parentName">Путь, под которым требуется сохранить файл.</param>
    /// <param name="relations">Коллекция записей связей, для сериализации в xml.</param>
    internal void SavePartRelations(string parentName, Excel.XmlSerialization.RelationsCollection relations)
    {
        // The empty-input checks come before the name checks, so a null parentName with no
        // relations returns silently instead of throwing.
        if (relations == null)
            return;

        if (relations.Count == 0)
            return;

        if (parentName == null)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 15));

        if (parentName.Length == 0)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 15));

        string documentRelationsName = this.GetRelationsPartName(parentName);
        MemoryStream documentStream = new MemoryStream();
        StreamWriter writer = new StreamWriter(documentStream);
        System.Xml.XmlWriter xWriter = Excel.UtilityMethods.CreateXmlWriter(writer);
        this.GetSerializator().SerializeRelations(xWriter, relations);
        xWriter.Flush();
        // AddOrReplace lets a repeated save overwrite the relations part written earlier.
        this.archive.AddOrReplace(documentRelationsName, documentStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Saves a sheet's content according to its runtime type and then records its relation in the
    /// given collection. A subtype that is neither a worksheet nor a chart saves no content, and
    /// its relation gets a null type.
    /// </summary>
    private void SaveWorksheetPart(Excel.XlsWorksheetBase worksheet, string fileName, Excel.XmlSerialization.RelationsCollection relations,
        string dirName, Dictionary<int, int> A_4, Dictionary<Excel.PivotTables.XlsPivotCache, string> A_5)
    {
        if (worksheet == null)
            throw new System.ArgumentNullException(Excel.Collections.RecordTableEnumerator.b("", 8));

        if (fileName == null)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 8));

        if (fileName.Length == 0)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 8));

        if (relations == null)
            throw new System.ArgumentNullException(Excel.Collections.RecordTableEnumerator.b("", 8));

        string relationType = null;
        if (worksheet is Excel.XlsWorksheet)
        {
            relationType = Excel.Collections.RecordTableEnumerator.b("", 8);
            this.SaveWorksheetContent((Excel.XlsWorksheet)worksheet, fileName, A_4, A_5);
        }
        else if (worksheet is Excel.Charts.XlsChart)
        {
            relationType = Excel.Collections.RecordTableEnumerator.b("", 8);
            this.SaveChartPart((Excel.Charts.XlsChart)worksheet, fileName);
        }

        // The content was saved under the full name; only the relation target is shortened to a
        // path relative to dirName.
        if (fileName.StartsWith(dirName))
            fileName = fileName.Substring(dirName.Length);

        // The relation id is kept on the sheet's data holder, so a sheet keeps the same id across
        // saves and only gets a new one the first time.
        string relsGuid = worksheet.DataHolder.GetRelationId();
        if (relsGuid == null)
        {
            relsGuid = relations.GenerateRelationId();
            worksheet.DataHolder.SetRelationId(relsGuid);
        }

        relations[relsGuid] = new PackageRelationship(fileName, relationType);
    }

    private void SaveWorksheetContent(Excel.XlsWorksheet worksheet, string fileName,
        Dictionary<int, int> columnWidths, Dictionary<Excel.PivotTables.XlsPivotCache, string> A_3)
    {
        if (worksheet == null)
            throw new System.ArgumentNullException(Excel.Collections.RecordTableEnumerator.b("", 16));

        if (fileName == null)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 16));

        if (fileName.Length == 0)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 16));

        // relationTargets keys always start with '/', so "a.xml" is recorded as "/a.xml".
        string partName = fileName;
        if (fileName[0] != '/')
            partName = '/' + fileName;

        this.relationTargets[partName] = Excel.Collections.RecordTableEnumerator.b("", 16);

        // A sheet that was already saved and has a holder is not serialized again; only its
        // archive entry is renamed if the file name changed.
        if (worksheet.IsSaved && worksheet.DataHolder != null)
        {
            this.SaveWorksheetRelationPart(worksheet, fileName);
            return;
        }

        // With no holder, any stale entry under this name is removed and an empty entry is added
        // for a new ChartDataHolder to write into.
        if (worksheet.DataHolder == null)
        {
            this.archive.Remove(fileName);
            ArchiveEntry sheetEntry = this.archive.AddEntry(fileName, null, false, FileAttributes.Archive);
            worksheet.DataHolder = new ChartDataHolder(this, sheetEntry);
        }
        else
        {
            ArchiveEntry currentEntry = worksheet.DataHolder.GetArchiveEntry();
            // An existing holder is pointed at a fresh entry when it has none, when no entry with
            // this name is in the archive, or when its entry carries a different name.
            if (currentEntry == null || this.archive.FindEntry(fileName) == null || currentEntry.GetName() != fileName)
            {
                // A new entry is added when the name is absent; otherwise the existing one is
                // replaced.
                if (this.archive.IndexOf(fileName) < 0)
                    this.archive.AddEntry(fileName, null, false, FileAttributes.Archive);
                else
                    this.archive.AddOrReplace(fileName, null, false, FileAttributes.Archive);

                worksheet.DataHolder.SetArchiveEntry(this.archive.FindEntry(fileName));
            }
        }

        // Both new and reattached holders serialize the sheet into their entry here.
        worksheet.DataHolder.SerializeWorksheet(worksheet, columnWidths, A_3);
    }

    // Сохраняет данные листа диаграммы, если они есть.
    private void SaveChartPart(Excel.Charts.XlsChart chartsheet, string fileName)
    {
        // Unlike worksheets, a chart whose holder already exists keeps its current entry unchanged
        // before serializing.
        if (chartsheet == null)
            throw new System.ArgumentNullException(Excel.Collections.RecordTableEnumerator.b("", 1));

        if (fileName == null)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 1));

        if (fileName.Length == 0)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 1));

        string partName = fileName;
        if (fileName[0] != '/')
            partName = '/' + fileName;

        this.relationTargets[partName] = Excel.Collections.RecordTableEnumerator.b("", 1);

        // An already saved chart is only renamed, just as a saved worksheet is.
        if (chartsheet.IsSaved && chartsheet.DataHolder != null)
        {
            this.SaveWorksheetRelationPart(chartsheet, fileName);
            return;
        }

        if (chartsheet.DataHolder == null)
        {
            this.archive.Remove(fileName);
            ArchiveEntry drawingsStream = this.archive.AddEntry(
                                                        fileName, null, false, FileAttributes.Archive);

            chartsheet.DataHolder = new ChartDataHolder(this, drawingsStream);
        }

        chartsheet.DataHolder.SerializeChart(chartsheet);
    }

    private void SaveWorksheetRelationPart(Excel.XlsWorksheetBase worksheet, string fileName)
    {
        if (worksheet == null)
            throw new System.ArgumentNullException(Excel.Collections.RecordTableEnumerator.b("", 6));

        if (fileName == null)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 6));

        if (fileName.Length == 0)
            throw new System.ArgumentOutOfRangeException(Excel.Collections.RecordTableEnumerator.b("", 6));

        // A missing holder is an error here, because there is no entry to rename; the sheet name
        // is added to the message.
        ChartDataHolder dataHolder = worksheet.DataHolder;
        if (dataHolder == null)
            throw new System.ApplicationException(Excel.Collections.RecordTableEnumerator.b("", 6) + worksheet.Name);

        ArchiveEntry entry = dataHolder.GetArchiveEntry();
        string previousFileName = entry.GetName();

        // The entry is removed under its old name before being renamed and registered again, so
        // the archive does not keep it under both names.
        if (previousFileName != fileName)
        {
            this.archive.Remove(previousFileName);
            entry.SetName(fileName);
            this.archive.Register(entry);
        }
    }

    /// <summary>
    /// Finds the workbook relation for the type given by b("", 11). If there is one, deletes its
    /// part from the archive, the id from this.relations and its target from relationTargets. With
    /// no such relation nothing changes.
    /// </summary>
    private void RemoveSheetPart()
    {
        string relationId;
        PackageRelationship relation = this.workbookRelations.FindRelation(Excel.Collections.RecordTableEnumerator.b("", 11), out relationId);
        if (relation == null)
            return;

        string fileName = null;
        this.GetPartDirectory(this.workbookPartName, out fileName);
        // The relation target is relative, so the workbook directory is prefixed to get the
        // archive path.
        string fullPath = fileName + relation.GetTarget();

        this.archive.Remove(fullPath);
        this.relations.Remove(relationId);
        this.relationTargets.Remove(fullPath);
    }

    /// <summary>
    /// Queues A_0 as a pending part with a null value and drops the workbook relation whose id is
    /// A_1.
    /// </summary>
    internal void RegisterPart(string A_0, string A_1)
    {
        this.GetPendingParts().Add(A_0, null);
        this.workbookRelations.Remove(A_1);
    }
    #endregion

    #region Methods internal

    /// <summary>
    /// Сохранение внешней ссылки.
    /// </summary>
    /// <param name="targetFile">Целевой файл.</param> 
    /// <returns>Путь сохранённого файла.</returns>
    internal string SaveExternalWorkbook(Excel.XlsExternWorkbook targetFile)
    {
        MemoryStream documentStream = new MemoryStream();
        StreamWriter writer = new StreamWriter(documentStream);
        System.Xml.XmlWriter xWriter = Excel.UtilityMethods.CreateXmlWriter(writer);
        Excel.XmlSerialization.RelationsCollection relations = this.GetSerializator().SerializeExternalWorkbook(xWriter, targetFile);

        // Both the XML writer and the stream writer are flushed so that the whole document is in
        // the memory stream before it is stored.
        xWriter.Flush();
        writer.Flush();

        // The name number is one-based, so the external workbook at index 0 gets number 1.
        string fileName = Excel.Collections.RecordTableEnumerator.b("", 1) + (targetFile.Index + 1) + Excel.Collections.RecordTableEnumerator.b("", 1);

        // When the built name is not found in the archive, it is replaced by one from
        // NextRelationId.
        if (this.archive.IndexOf(fileName) == -1)
            fileName = this.NextRelationId();

        this.archive.AddOrReplace(fileName, documentStream, true, FileAttributes.Archive);
        // The relations returned by the serializer are written beside the new part; none means no
        // relations part.
        this.SavePartRelations(fileName, relations);
        this.relationTargets['/' + fileName] = Excel.Collections.RecordTableEnumerator.b("", 1);

        return fileName;
    }

    private string NextRelationId()
    {
        // The counter is passed by reference so that GeneratePartName can advance it between
        // calls.
        return this.BuildUniquePartName(ref this.pivotTableCount, Excel.Collections.RecordTableEnumerator.b("", 14), Excel.Collections.RecordTableEnumerator.b("", 14));
    }

    private string BuildUniquePartName(ref int num, string pathPrefix, string pathSuffix)
    {
        // Prefix, the separator from b("", 17) and suffix form the pattern that GeneratePartName
        // completes using the counter.
        string path = pathPrefix + Excel.Collections.RecordTableEnumerator.b("", 17) + pathSuffix;
        return this.GeneratePartName(ref num, path);
    }

    #endregion
}
