/*
 * Loads one worksheet or chart part from a package held by ChartDataRecords, and later writes that
 * sheet and its related parts back into the package archive. SaveWorksheet, despite its name,
 * reads the relations part and the worksheet XML. It keeps the preserved and conditional-format
 * streams and the relation ids so that the saving methods can reuse them. SaveWorksheetParts and
 * SaveChart write the sheet XML, then drawings, VML, comments, OLE objects and pivot tables, each
 * adding entries to WorksheetRelations. They write the relations part last so it lists every id
 * added before it. Numbered part paths come from counters kept on the workbook, so writers sharing
 * one workbook never reuse an index.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;

using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio;

internal partial class SpreadsheetPartWriter : IDisposable
{
    #region Constants
    /// <summary>
    /// Path templates filled by string.Format with a 1-based counter kept on the workbook; for
    /// example, NextVmlDrawingPath turns counter value 2 into xl/drawings/vmlDrawing2.vml.
    /// </summary>
    private const string vmlDrawingPath = @"xl/drawings/vmlDrawing{0}.vml";
    private const string commentsPath = @"xl/comments{0}.xml";
    private const string drawingPath = @"xl/drawings/drawing{0}.xml";

    /// <summary>
    /// Key under which WriteVmlShapes registers the default content type for VML parts.
    /// </summary>
    private const string vmlExtension = "vml";

    #endregion

    #region Fields

    /// <summary>
    /// Starts empty so ReadWorksheet can fill or replace it by ref; WriteWorksheetXml later hands
    /// the same stream back to the part writer.
    /// </summary>
    private MemoryStream _preservedDataStream = new MemoryStream();
    /// <summary>
    /// The package item being read or written. SaveWorksheet sets it to null when reading ends, so
    /// every method that calls _part.GetName() needs a part assigned again through CurrentPart
    /// first.
    /// </summary>
    private PackageImageStream _part;
    /// <summary>
    /// Source of the archive, the part reader and writer, the path counters and the content-type
    /// tables used by every method here.
    /// </summary>
    private ChartDataRecords _workbook;

    /// <summary>
    /// Filled by ReadWorksheet by ref and consumed once by ReadSheetData, which closes it and sets
    /// it to null.
    /// </summary>
    private MemoryStream _conditionalFormattingStream;
    private string _partName;
    private string _contentPath;
    private RelationsCollection _worksheetRelations;
    private RelationsCollection _chartRelations;
    private RelationsCollection _drawingRelations;
    /// <summary>
    /// Relation ids used as keys when the writers store new entries; _commentsRelationId is also
    /// set by FindRelation in WriteShapes.
    /// </summary>
    private string _vmlDrawingRelationId;
    private string _headerFooterRelationId;
    private string _commentsRelationId;
    private string _drawingRelationId;
    private Stream _sheetDataStream;
    /// <summary>
    /// Built by BuildRelationsByPath, keyed by worksheet part name, and read only by
    /// WriteSheetRelations.
    /// </summary>
    private Dictionary<string, RelationsCollection> _relationsByPath;
    /// <summary>
    /// Maps a pivot table name to its stored relation id and part path. WritePivotTable splits a
    /// stored value on ':' and reuses the two halves, so a table written again keeps its id and
    /// path.
    /// </summary>
    private Dictionary<string, string> _pivotTableParts;
    #endregion


    #region Constructors

    /// <summary>
    /// Locates the part through FindPart from a relation and a base path, so the writer starts
    /// bound to an existing package item; a null workbook or relation throws ArgumentNullException.
    /// </summary>
    public SpreadsheetPartWriter(ChartDataRecords workbook, RelationEntry relation, string baseItemPath)
    {
        if (workbook == null)
            throw new ArgumentNullException(Path.Combine("ios", "arkit"));
        if (relation == null)
            throw new ArgumentNullException(Path.Combine("ios", "arkit"));

        _part = workbook.FindPart(relation, baseItemPath);
        _workbook = workbook;
    }

    /// <summary>
    /// Wraps a part the caller has already located; only the part is checked for null.
    /// </summary>
    public SpreadsheetPartWriter(ChartDataRecords workbook, PackageImageStream part)
    {
        if (part == null)
            throw new ArgumentNullException(Path.Combine("Cancellation", "Tests"));

        _part = part;
        _workbook = workbook;
    }
    #endregion


    #region Properties

    public ChartDataRecords Package
    {
        get { return _workbook; }
    }

    /// <summary>
    /// The setter lets a caller supply a part again after SaveWorksheet has cleared it.
    /// </summary>
    public PackageImageStream CurrentPart
    {
        get { return _part; }
        set { _part = value; }
    }

    public string PartName
    {
        get { return _partName; }
        set { _partName = value; }
    }

    public string ContentPath
    {
        get { return _contentPath; }
        set { _contentPath = value; }
    }

    /// <summary>
    /// Creates an empty collection on first access, so writers can add entries even when no
    /// relations part was read. Code that checks _worksheetRelations directly still sees null in
    /// that case.
    /// </summary>
    public RelationsCollection WorksheetRelations
    {
        get
        {
            if (_worksheetRelations == null)
                _worksheetRelations = new RelationsCollection();
            return _worksheetRelations;
        }
    }

    public RelationsCollection ChartRelations
    {
        get
        {
            if (_chartRelations == null)
                _chartRelations = new RelationsCollection();
            return _chartRelations;
        }
    }

    public RelationsCollection DrawingRelations
    {
        get
        {
            if (_drawingRelations == null)
                _drawingRelations = new RelationsCollection();
            return _drawingRelations;
        }
    }

    public string VmlRelationId
    {
        get { return _vmlDrawingRelationId; }
        set { _vmlDrawingRelationId = value; }
    }

    public string HeaderFooterRelationId
    {
        get { return _headerFooterRelationId; }
        set { _headerFooterRelationId = value; }
    }

    public string CommentsRelationId
    {
        get { return _commentsRelationId; }
        set { _commentsRelationId = value; }
    }

    public string DrawingRelationId
    {
        get { return _drawingRelationId; }
        set { _drawingRelationId = value; }
    }

    /// <summary>
    /// CloneForPackage casts this stream to MemoryStream when cloning, so another stream type fails
    /// there.
    /// </summary>
    public Stream DataStream
    {
        get { return _sheetDataStream; }
        set { _sheetDataStream = value; }
    }
    #endregion

    #region Reading

    /// <summary>
    /// Parses the conditional-format XML captured during SaveWorksheet into
    /// worksheet.ConditionalFormats and formatGroups. It returns at once when nothing was captured.
    /// Because the stream is closed and cleared at the end, a second call does nothing, and later
    /// writing passes null in its place.
    /// </summary>
    public void ReadSheetData(List<ConditionalFormatGroup> formatGroups, XlsWorksheet worksheet)
    {
        if (_conditionalFormattingStream == null || _conditionalFormattingStream.Length == 0)
            return;

        // ReadWorksheet leaves the position at the end of what it wrote, so the stream is rewound
        // before parsing.
        _conditionalFormattingStream.Position = 0;
        ShapeXmlReader parser = _workbook.GetPartReader();
        XmlReader reader = UtilityMethods.CreateReader(_conditionalFormattingStream);
        // A freshly created reader is not yet on a named node, so it is advanced once before the
        // parser takes it.
        if (reader.LocalName == "")
            reader.Read();
        parser.ReadWorksheetFormats(reader, worksheet.ConditionalFormats, formatGroups, false);
        reader.Close();
        _conditionalFormattingStream.Close();
        _conditionalFormattingStream = null;
    }

    /// <summary>
    /// Reads rather than writes. It loads the worksheet's relations part if it exists, parses the
    /// worksheet XML into the worksheet, and keeps the streams the reader hands back. It then marks
    /// both items as processed and releases the part.
    /// </summary>
    public void SaveWorksheet(XlsWorksheet worksheet, Dictionary<int, int> dxfs)
    {
        XmlReader xmlReader;
        ShapeXmlReader reader = _workbook.GetPartReader();
        string partName = _part.GetName();
        int slashIndex = partName.LastIndexOf('/');

        // rootDir is the part's folder; for example, xl/worksheets/sheet1.xml gives xl/worksheets.
        // The reader uses it to resolve related paths.
        string rootDir = partName.Substring(0, slashIndex);
        // The relations path is derived by inserting text at the last slash and appending a
        // suffix. WriteWorksheetRelations and WriteRelationsFile use the same derivation, so
        // reading and writing address the same archive item.
        string relationsPath = partName.Insert(slashIndex, "/" + "") + "";

        PackageImageStream relationsPart = _workbook.GetArchive().FindItem(relationsPath);
        if (relationsPart != null)
        {
            xmlReader = UtilityMethods.CreateReader(relationsPart.GetStream());
            _worksheetRelations = reader.ReadRelations(xmlReader);
            // ItemPath is remembered so that BuildRelationsByPath can copy it onto the filtered
            // collection.
            if (_worksheetRelations != null)
                _worksheetRelations.ItemPath = relationsPath;
        }

        _part.MarkModified(true);
        xmlReader = UtilityMethods.CreateReader(_part.GetStream());
        // Both streams are passed by ref so the reader can replace them; after this call they hold
        // the content that WriteWorksheetXml and ReadSheetData use later.
        reader.ReadWorksheet(
           xmlReader,
           worksheet,
           rootDir,
           ref _preservedDataStream,
           ref _conditionalFormattingStream,
           _workbook.GetParseContext(),
           _workbook.GetProcessedParts(),
           dxfs);

        // The pivot-table lookup is built only when relations exist; otherwise _relationsByPath
        // stays null and WriteSheetRelations returns early.
        if (_worksheetRelations != null && _worksheetRelations.Count > 0)
            BuildRelationsByPath(partName);

        // Registers the worksheet part and its relations path as processed, so code that checks
        // the processed set treats both as already handled.
        _workbook.GetProcessedParts().Add(_part.GetName(), null);
        _workbook.GetProcessedParts().Add(relationsPath, null);
        // From here on _part is null until CurrentPart is set again.
        _part = null;
    }

    /// <summary>
    /// Copies the worksheet relations of one relation type into a new collection and stores it
    /// under partName. Any earlier map is replaced, so only the most recent part's relations are
    /// kept.
    /// </summary>
    internal void BuildRelationsByPath(string partName)
    {
        _relationsByPath = new Dictionary<string, RelationsCollection>();
        RelationsCollection relations = new RelationsCollection();

        foreach (KeyValuePair<string, RelationEntry> entry in _worksheetRelations)
        {
            if (entry.Value.GetRelationType() == "")
                relations.Add(entry.Value);
            relations.ItemPath = _worksheetRelations.ItemPath;
        }

        _relationsByPath.Add(partName, relations);
    }

    /// <summary>
    /// Reads pivot tables rather than writing: for each stored part it passes the part's folder as
    /// base path, so xl/worksheets/sheet1.xml resolves targets against xl/worksheets.
    /// </summary>
    internal void WriteSheetRelations(IWorksheet sheet)
    {
        if (_relationsByPath == null || _relationsByPath.Count <= 0)
            return;

        foreach (KeyValuePair<string, RelationsCollection> entry in _relationsByPath)
        {
            string path = entry.Key;
            int slashIndex = path.LastIndexOf('/');
            string directory = path.Substring(0, slashIndex);
            // ReadPivotTables removes entries from _worksheetRelations while it iterates this
            // filtered copy, so the loop over the copy is not disturbed.
            ReadPivotTables(sheet, directory, entry.Value);
        }
    }

    /// <summary>
    /// Replaces _worksheetRelations with the chart part's own relations, then reads page setup from
    /// the chart part's XML into the chart.
    /// </summary>
    internal void ReadChartPart(XlsChart chart)
    {
        ShapeXmlReader reader = _workbook.GetPartReader();
        string partName = _part.GetName();
        string relationsPath = ChartDataRecords.GetRelationsPath(partName);
        _worksheetRelations = _workbook.LoadRelations(relationsPath);
        XmlReader xmlReader = UtilityMethods.CreateReader(_part.GetStream());
        reader.ReadPageSetup(xmlReader, chart);
    }

    /// <summary>
    /// Reads the drawing part that relationId points to and parses its shapes into shapes. It
    /// returns that drawing's relations. With no relations available it returns null, and an
    /// unknown id throws ArgumentException. When the owning worksheet has comments, it also reads
    /// the comments part or, if there is none, clears the comments.
    /// </summary>
    public RelationsCollection WriteShapes(ShapeCollectionBase shapes, string relationId, RelationsCollection relations)
    {
        if (shapes == null)
            throw new ArgumentNullException("shapes");

        RelationsCollection drawingRelations = null;
        // A caller that passes null relations falls back to the worksheet relations read earlier.
        if (relations == null)
            relations = _worksheetRelations;
        if (relations == null)
            return drawingRelations;

        RelationEntry relation = relations[relationId];
        if (relation == null)
            throw new ArgumentException("");

        // Path.GetDirectoryName may return backslash separators, so they are replaced with forward
        // slashes to match package item names.
        string directory = Path.GetDirectoryName(_part.GetName());
        directory = directory.Replace('\\', '/');
        string partPath;
        XmlReader reader = _workbook.OpenPart(relation, directory, out partPath);
        string relationsPath = ChartDataRecords.GetRelationsPath(partPath);
        drawingRelations = _workbook.LoadRelations(relationsPath);
        // The drawing's file name is removed so ReadShapes resolves targets from its folder; for
        // example, xl/drawings/drawing1.xml gives xl/drawings, and a path with no slash is kept as
        // it is.
        int slashIndex = partPath.LastIndexOf('/');
        if (slashIndex >= 0)
            partPath = partPath.Substring(0, slashIndex);

        _workbook.GetPartReader().ReadShapes(reader, shapes, drawingRelations, partPath);

        XlsWorksheet worksheet = shapes.Worksheet;
        if (worksheet == null)
            return drawingRelations;

        IComments comments = worksheet.Comments;
        // A null comments collection counts as zero, so no comments part is looked up.
        int commentsCount = comments != null ? comments.Count : 0;
        if (commentsCount <= 0)
            return drawingRelations;

        // FindRelation writes the found id into _commentsRelationId, and WriteComments later
        // stores the rewritten comments part under that same id.
        RelationEntry commentsRelation = _worksheetRelations.FindRelation("", out _commentsRelationId);
        if (commentsRelation != null)
        {
            reader = _workbook.OpenRelation(commentsRelation, directory);
            _workbook.GetPartReader().ReadSheetContent(reader, worksheet);
        }
        else
        {
            (worksheet.Comments as XlsCommentsCollection).Clear();
        }

        return drawingRelations;
    }

    /// <summary>
    /// Loads an OLE object's package data into oleObject: raw bytes, content type, relation type
    /// and file name. It returns silently when no relations were read and throws ArgumentException
    /// for an unknown id. Because HasRawData is set, SaveOleObject later writes these bytes
    /// unchanged.
    /// </summary>
    internal void WriteEmbeddedObject(XlsWorksheetBase sheet, string relationId, OleObject oleObject)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (_worksheetRelations == null)
            return;

        RelationEntry relation = _worksheetRelations[relationId];
        if (relation == null)
            throw new ArgumentException("");

        string directory = Path.GetDirectoryName(_part.GetName());
        directory = directory.Replace('\\', '/');
        byte[] data = sheet.DataHolder.Package.ReadRelationData(relation, directory, false);
        string path = relation.GetTarget();
        // The target is resolved against the worksheet folder, and the separators are normalised
        // so the path can be looked up as a content-type key with a leading slash.
        path = ChartDataRecords.CombinePath(directory, path);
        path = path.Replace('\\', '/');
        string contentType = _workbook.GetContentType("/" + path);
        oleObject.SetContentType(contentType);
        oleObject.SetRelationType(relation.GetRelationType());

        oleObject.SetData(new MemoryStream(data));
        // The new stream is rewound so later readers of the data start at its first byte.
        oleObject.GetData().Position = 0;
        oleObject.SetHasRawData(true);
        oleObject.SetPreviewData(new byte[0]);
        oleObject.SetFileName(Path.GetFileName(path));
    }

    /// <summary>
    /// Looks up relationId in the worksheet relations and delegates the work; an unknown id yields
    /// null, which WriteRelatedPart rejects with ArgumentException.
    /// </summary>
    public void WriteRelationById(XlsWorksheetBase sheet, string relationId, Dictionary<string, object> properties)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (_worksheetRelations == null)
            return;

        RelationEntry relation = _worksheetRelations[relationId];
        WriteRelatedPart(sheet, relation, properties);
    }

    /// <summary>
    /// Opens the related part, loads its relations into _chartRelations when it has any, and parses
    /// it into the sheet while collecting ids to drop. It then removes the part and its relations
    /// from the archive so they are not carried over unchanged. If the part has no relations,
    /// _chartRelations keeps its previous contents, and the collected ids are removed from those.
    /// </summary>
    public void WriteRelatedPart(XlsWorksheetBase sheet, RelationEntry relation, Dictionary<string, object> properties)
    {
        if (relation == null)
            throw new ArgumentException("");

        string directory = Path.GetDirectoryName(_part.GetName());
        directory = directory.Replace('\\', '/');
        XmlReader reader = _workbook.OpenRelation(relation, directory);
        string partPath = ChartDataRecords.CombinePath(directory, relation.GetTarget());
        ShapeXmlReader parser = _workbook.GetPartReader();
        string relationsPath = ChartDataRecords.GetRelationsPath(partPath);
        RelationsCollection relations = _workbook.LoadRelations(relationsPath);
        if (relations != null)
            _chartRelations = relations;

        string partDirectory;
        // SplitPath yields the part's folder, which the parser uses to resolve paths referenced by
        // the part.
        ChartDataRecords.SplitPath(partPath, out partDirectory);
        List<string> removedIds = new List<string>();
        parser.ReadWorksheetElement(reader, sheet, partDirectory, removedIds, properties);
        StreamCallbacks archive = _workbook.GetArchive();
        archive.RemoveItem(relationsPath);
        archive.RemoveItem(partPath);

        if (_chartRelations == null)
            return;

        for (int i = 0; i < removedIds.Count; i++)
            _chartRelations.Remove(removedIds[i]);
    }

    /// <summary>
    /// Reads a pivot cache part named by relationId into the sheet, skipping non-element nodes
    /// first so the cache reader starts on the root element. An unknown id throws XmlException.
    /// </summary>
    internal void ReadWorksheetPart(IWorksheet sheet, string relationId, string basePath)
    {
        RelationEntry relation = _worksheetRelations[relationId];
        if (relation == null)
            throw new XmlException();

        string partPath;
        XmlReader reader = _workbook.OpenRelatedPart(relation, basePath, out partPath);
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        PivotCacheReader cacheReader = new PivotCacheReader();
        cacheReader.Read(reader, sheet);
        // Marks the cache part as processed through the indexer, whereas SaveWorksheet and
        // ReadPivotTables use Add.
        _workbook.GetProcessedParts()[partPath] = null;
    }

    /// <summary>
    /// For each relation of the selected type, opens the pivot table part, parses it into a new
    /// XlsPivotTable and adds it to the sheet. It marks the part as processed and removes the
    /// relation from the worksheet relations. As a result, WriteWorksheetRelations does not list
    /// the old part, and WritePivotTable supplies fresh entries instead.
    /// </summary>
    internal void ReadPivotTables(IWorksheet sheet, string basePath, RelationsCollection relations)
    {
        string partPath = null;
        PivotTableCollection pivotTables = sheet.PivotTables;

        foreach (KeyValuePair<string, RelationEntry> entry in relations)
        {
            if (entry.Value.GetRelationType() != "")
                continue;

            XmlReader reader = _workbook.OpenRelatedPart(entry.Value, basePath, out partPath);
            // The casts require the sheet to be an XlsWorksheet; any other IWorksheet throws
            // InvalidCastException.
            XlsPivotTable pivotTable = new XlsPivotTable((ApplicationHost)((XlsWorksheet)sheet).AppImplementation, sheet);
            PivotTableLinker.Parse(reader, pivotTable);
            pivotTables.AddPivotTable(pivotTable);
            _workbook.GetProcessedParts().Add(partPath, null);
            _worksheetRelations.Remove(entry.Key);
        }
    }
    #endregion

    #region Saving

    /// <summary>
    /// Writes a worksheet and all its related parts. The sheet XML comes first, then drawings (VML
    /// shapes and control properties included), comments, header/footer VML, embedded OLE objects
    /// and pivot tables. The relations part is written last because every earlier step may add
    /// entries to WorksheetRelations.
    /// </summary>
    public void SaveWorksheetParts(XlsWorksheet worksheet, Dictionary<int, int> dxfs, Dictionary<XlsPivotCache, string> cacheParts)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        WriteWorksheetXml(worksheet, dxfs);
        WriteDrawings(worksheet);
        WriteComments(worksheet);
        WriteHeaderFooterShapes(worksheet, null);
        SaveOleObjects(worksheet);
        WritePivotTables(worksheet, cacheParts);
        WriteWorksheetRelations();
    }

    /// <summary>
    /// Chart-sheet counterpart of SaveWorksheetParts: the chart and its drawing, then VML and
    /// header/footer shapes, and finally the relations that those steps collected.
    /// </summary>
    public void SaveChart(XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException("chart");

        WriteChart(chart);
        WriteVmlShapes(chart);
        WriteHeaderFooterShapes(chart, null);
        WriteWorksheetRelations();
    }

    /// <summary>
    /// Only embedded objects get package parts; objects with any other link type are skipped here.
    /// </summary>
    private void SaveOleObjects(XlsWorksheet worksheet)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");
        if (!worksheet.HasOleObjects)
            return;

        OleObjectCollection oleObjects = (OleObjectCollection)worksheet.OleObjects;
        foreach (OleObject oleObject in oleObjects)
        {
            if (oleObject.GetLinkType() == OleLinkType.Embed)
                SaveOleObject(worksheet, oleObject);
        }
    }

    /// <summary>
    /// Gives the object a new file name if it has none, then stores either its raw bytes or a
    /// rebuilt compound file in the archive. It registers a relation under the object's own
    /// relation id and a content-type override for the leading-slash path. The data is cast to
    /// MemoryStream, so another stream type throws InvalidCastException.
    /// </summary>
    private void SaveOleObject(XlsWorksheet worksheet, OleObject oleObject)
    {
        AttributeWriter writer = _workbook.GetPartWriter();
        if (oleObject.GetFileName() == null)
            oleObject.SetFileName(OleValueParser.NewFileName());

        string path = "" + oleObject.GetFileName();
        MemoryStream data;
        if (oleObject.HasRawData())
            data = (MemoryStream)oleObject.GetData();
        else
            data = (MemoryStream)BuildOleStorage(oleObject, writer);

        _workbook.GetArchive().AddItem(path, data, true, FileAttributes.Archive);
        WorksheetRelations[oleObject.GetRelationId()] = new RelationEntry("/" + path, oleObject.GetRelationType());
        _workbook.GetContentTypeOverrides()["/" + path] = oleObject.GetContentType();
    }

    /// <summary>
    /// Opens the object's data as a compound file and opens the storage named after the object's
    /// file name. It copies every stream of that storage into the root of a new compound file whose
    /// root entry (entry 0) gets the class id from OleValueParser. It returns the saved result
    /// rewound to position 0 and throws if the object has no data.
    /// </summary>
    private Stream BuildOleStorage(OleObject oleObject, AttributeWriter writer)
    {
        string storageName = oleObject.GetFileName();
        if (oleObject.GetData() == null)
            throw new Exception("");
        oleObject.GetData().Position = 0;

        CompoundFile2 source = new CompoundFile2(oleObject.GetData());
        CompoundStorage storage = source.GetRootStorage().OpenStorage(storageName);
        CompoundFile2 target = new CompoundFile2();
        target.GetDirectory().GetEntries()[0].SetClassId(OleValueParser.GetClassId());

        string[] streamNames = storage.GetStreamNames();
        for (int i = 0; i < streamNames.Length; i++)
        {
            ContentBuffer targetStream = target.GetRootStorage().CreateStream(streamNames[i]);
            ContentBuffer sourceStream = storage.OpenStream(streamNames[i]);
            // Each buffer is sized to the whole source stream, so every stream is copied in one
            // read and one write.
            byte[] buffer = new byte[sourceStream.Length];
            sourceStream.Read(buffer, 0, buffer.Length);
            targetStream.Write(buffer, 0, buffer.Length);
            sourceStream.Close();
            sourceStream.Dispose();
            targetStream.Close();
            targetStream.Dispose();
        }

        MemoryStream result = new MemoryStream();
        target.Save(result);
        target.Dispose();
        result.Position = 0;
        return result;
    }

    /// <summary>
    /// Writes the worksheet XML through a CallbackStream whose writes go to the application's
    /// WritePartData, and passes back the streams kept during reading. If ReadSheetData has already
    /// run, the conditional-format stream passed here is null.
    /// </summary>
    private void WriteWorksheetXml(XlsWorksheet worksheet, Dictionary<int, int> dxfs)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        AttributeWriter writer = _workbook.GetPartWriter();
        CallbackStream stream = new CallbackStream(new StreamCallbacks.WriteCallback(worksheet.AppImplementation.WritePartData));
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        writer.WriteWorksheet(xmlWriter, worksheet, _preservedDataStream, _conditionalFormattingStream, dxfs);
        xmlWriter.Flush();
        stream.Flush();
        // The finished callback stream becomes the part's data.
        _part.SetData(stream);
    }

    /// <summary>
    /// Writes a chart sheet. A drawing path and worksheet relation id are allocated first because
    /// the chartsheet XML refers to the drawing by that id. The drawing, the chart part and the
    /// drawing's relations follow, all sharing one relations collection.
    /// </summary>
    private void WriteChart(XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException("chart");

        string drawingPartPath = NextDrawingPath();
        string relationId = WorksheetRelations.GenerateRelationId();
        // WorksheetRelations was read on the previous line, so the backing field already exists
        // here.
        _worksheetRelations[relationId] = new RelationEntry("/" + drawingPartPath, "");
        _workbook.GetContentTypeOverrides()["/" + drawingPartPath] = "";

        ChartSerializer serializer = new ChartSerializer();
        CallbackStream stream = new CallbackStream(new StreamCallbacks.WriteCallback(chart.AppImplementation.WritePartData));
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        serializer.SerializeChartsheet(xmlWriter, chart, relationId);
        xmlWriter.Flush();
        stream.Flush();
        _part.SetData(stream);

        RelationsCollection drawingRelations = new RelationsCollection();
        // WriteChartDrawing reserves an id in drawingRelations, and WriteChartPart fills that same
        // id, so these two calls must stay in this order.
        string chartRelationId = WriteChartDrawing(chart, drawingPartPath, drawingRelations);
        WriteChartPart(chart, drawingRelations, chartRelationId);
        WriteRelationsPart(drawingRelations, drawingPartPath);
    }

    /// <summary>
    /// Names the chart part, stores it in relations under the id reserved by WriteChartDrawing,
    /// attaches a data holder if the chart lacks one, serializes the chart and writes the chart's
    /// own relations next to it.
    /// </summary>
    private void WriteChartPart(XlsChart chart, RelationsCollection relations, string relationId)
    {
        string chartPath = ChartPartNamer.GetPartName(this, chart);
        relations[relationId] = new RelationEntry(chartPath, "");
        _workbook.GetContentTypeOverrides()[chartPath] = "";

        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        ChartSerializer serializer = new ChartSerializer();
        if (chart.DataHolder == null)
            _workbook.AttachDataHolder(chart, chartPath);

        serializer.SerializeChart(xmlWriter, chart, chartPath);
        xmlWriter.Flush();
        textWriter.Flush();
        // The relation and the content-type override keep the leading slash, but the archive item
        // name does not, so the slash is removed only for AddItem and WriteRelationsPart.
        chartPath = UtilityMethods.RemoveLeadingSlash(chartPath);
        _workbook.GetArchive().AddItem(chartPath, stream, true, FileAttributes.Archive);
        WriteRelationsPart(chart.Relations, chartPath);
    }

    /// <summary>
    /// Validates its inputs, reserves a new relation id in relations, serializes the drawing that
    /// refers to that id and stores it at drawingPartPath. It returns the id for the caller to
    /// fill.
    /// </summary>
    private string WriteChartDrawing(XlsChart chart, string drawingPartPath, RelationsCollection relations)
    {
        if (chart == null)
            throw new ArgumentNullException("chart");
        if (relations == null)
            throw new ArgumentNullException();
        if (drawingPartPath == null || drawingPartPath.Length == 0)
            throw new ArgumentOutOfRangeException("drawingPartPath");

        string relationId = relations.GenerateRelationId();
        // Null is a placeholder that WriteChartPart replaces with the real chart relation.
        relations[relationId] = null;

        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        ChartSerializer serializer = new ChartSerializer();
        serializer.SerializeDrawing(xmlWriter, chart, relationId);
        xmlWriter.Flush();
        textWriter.Flush();
        _workbook.GetArchive().AddItem(drawingPartPath, stream, true, FileAttributes.Archive);
        return relationId;
    }
    #endregion

    #region Pivot tables

    private void WritePivotTables(XlsWorksheet worksheet, Dictionary<XlsPivotCache, string> cacheParts)
    {
        PivotTablesCollection pivotTables = worksheet.InnerPivotTables;
        if (pivotTables == null || pivotTables.Count <= 0)
            return;

        // The count is taken once; WritePivotTable does not add or remove pivot tables from this
        // collection.
        int count = pivotTables.Count;
        for (int i = 0; i < count; i++)
        {
            XlsPivotTable pivotTable = (XlsPivotTable)pivotTables[i];
            WritePivotTable(pivotTable, cacheParts);
        }
    }

    /// <summary>
    /// Reuses a stored id and path for a table written before, or else generates new ones. It
    /// brings each report filter's selection into the field's item options, then writes the pivot
    /// table XML. Finally it registers the part, its content type and relation, and a relations
    /// part that points the table to its cache.
    /// </summary>
    private void WritePivotTable(XlsPivotTable pivotTable, Dictionary<XlsPivotCache, string> cacheParts)
    {
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");

        string relationId = "";
        string partPath = "";
        if (_pivotTableParts == null)
            _pivotTableParts = new Dictionary<string, string>();

        if (_pivotTableParts.ContainsKey(pivotTable.Name))
        {
            string storedPart = _pivotTableParts[pivotTable.Name];
            string[] parts = storedPart.Split(new char[] { ':' });
            if (parts.Length == 2)
            {
                relationId = parts[0];
                partPath = parts[1];
            }
        }

        if (string.IsNullOrEmpty(relationId))
        {
            relationId = WorksheetRelations.GenerateRelationId();
            partPath = _workbook.NextPivotTablePath();
        }

        MemoryStream stream = new MemoryStream();
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(stream, Encoding.UTF8);

        for (int i = 0; i < pivotTable.ReportFilters.Count; i++)
        {
            PivotReportFilter filter = pivotTable.ReportFilters[i];
            PivotField field = pivotTable.PivotFields[filter.FieldName] as PivotField;
            if (field == null)
                continue;

            // A new filter with no field string and no filter items is skipped entirely; a new
            // filter with a selection moves its field onto the page axis and adds it to the page
            // fields once.
            if (filter.IsNew)
            {
                if (filter.FieldString == null && filter.FilterItemStrings.Count == 0)
                    continue;

                if (field.Axis != AxisTypes.Page)
                {
                    field.Axis = AxisTypes.Page;
                    pivotTable.PivotPageFields.Add(field);
                }
            }

            // The field index is taken from the cache when the cache has a field of that name;
            // otherwise the filter's existing index is kept and copied onto the field.
            if (pivotTable.Cache.CacheFields.GetField(filter.FieldName) != null)
                filter.FieldIndex = pivotTable.Cache.CacheFields.GetField(filter.FieldName).Index;

            field.FieldIndex = filter.FieldIndex;

            if (filter.IsMultipleSelect)
            {
                int index = 0;
                pivotTable.PivotFields[filter.FieldIndex].IsMultiSelected = true;
                string dataType = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).DataType.ToString();

                // RemovedStrings starts with the text of every cache item; each selected item
                // found below is shown and taken out of the list, so whatever remains is hidden
                // afterwards.
                foreach (object item in pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items)
                {
                    if (item == null)
                        filter.RemovedStrings.Add("");
                    else
                        filter.RemovedStrings.Add(item.ToString());
                }

                // The selections are matched against cache items by one of three branches: as raw
                // strings, as doubles parsed from the text, or as integers.
                if (!dataType.Contains(""))
                {
                    for (int j = 0; j < filter.FilterItemStrings.Count; j++)
                    {
                        index = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(filter.FilterItemStrings[j]);
                        if (index != -1)
                        {
                            SetItemOption(pivotTable, filter, index, false);
                            filter.RemovedStrings.Remove(filter.FilterItemStrings[j]);
                        }
                    }
                }
                else if (!dataType.Contains(""))
                {
                    double value = 0d;
                    for (int j = 0; j < filter.FilterItemStrings.Count; j++)
                    {
                        // TryParse leaves value at 0 when the text does not parse, so an entry
                        // such as abc is searched as 0.0.
                        double.TryParse(filter.FilterItemStrings[j], out value);
                        index = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(value);
                        if (index != -1)
                        {
                            SetItemOption(pivotTable, filter, index, false);
                            filter.RemovedStrings.Remove(value.ToString());
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < filter.FilterItemStrings.Count; j++)
                    {
                        if (!string.IsNullOrEmpty(filter.FilterItemStrings[j]))
                        {
                            // int.Parse throws FormatException for non-integer text; empty entries
                            // are handled separately below and not parsed.
                            int value = int.Parse(filter.FilterItemStrings[j]);
                            index = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(value);
                            if (index != -1)
                            {
                                SetItemOption(pivotTable, filter, index, false);
                                filter.RemovedStrings.Remove(value.ToString());
                            }
                        }
                        else
                        {
                            index = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf("");
                            if (index != -1)
                            {
                                SetItemOption(pivotTable, filter, index, false);
                                filter.RemovedStrings.Remove("");
                            }
                        }
                    }
                }

                // Each remaining entry is turned back into a value of the field's type, located in
                // the cache items and marked hidden.
                for (int j = 0; j < filter.RemovedStrings.Count; j++)
                {
                    object removedValue;
                    if (string.IsNullOrEmpty(filter.RemovedStrings[j]))
                        removedValue = null;
                    else if (!dataType.Contains(""))
                        removedValue = filter.RemovedStrings[j];
                    else if (!dataType.Contains(""))
                        removedValue = float.Parse(filter.RemovedStrings[j]);
                    else
                        removedValue = int.Parse(filter.RemovedStrings[j]);

                    index = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(removedValue);
                    SetItemOption(pivotTable, filter, index, true);
                }
            }
            else
            {
                pivotTable.PivotFields[filter.FieldIndex].IsMultiSelected = false;
                string dataType = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).DataType.ToString();

                // A single selection changes ItemIndex only when the filter carries an index or a
                // field string.
                if (filter.ItemIndex != -1 || filter.FieldString != "")
                {
                    if (dataType.Contains(""))
                    {
                        if (dataType.Contains(""))
                        {
                            float value;
                            float.TryParse(filter.FieldString, out value);
                            // ItemIndexs maps a cache item's position to the pivot item index; for
                            // example, a value at cache position 2 selects ItemIndexs[2].
                            filter.ItemIndex = pivotTable.PivotFields[filter.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(value)];
                        }
                    }
                    else if (dataType.Contains(""))
                    {
                        DateTime value;
                        DateTime.TryParse(filter.FieldString, out value);
                        filter.ItemIndex = pivotTable.PivotFields[filter.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(value)];
                    }
                    else
                    {
                        filter.ItemIndex = pivotTable.PivotFields[filter.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(filter.FieldString)];
                    }

                    // The chosen index is copied to both the field in PivotFields and the same
                    // field in PageFields, when each exists.
                    PivotField pageField = pivotTable.PageFields[filter.FieldName] as PivotField;
                    PivotField pivotField = pivotTable.PivotFields[filter.FieldIndex];
                    if (pivotField != null)
                        pivotField.ItemIndex = filter.ItemIndex;
                    if (pageField != null)
                        pageField.ItemIndex = filter.ItemIndex;
                }

                // A single-selection filter hides no items, so every existing option on the field
                // is made visible.
                foreach (KeyValuePair<int, PivotItemOptions> option in pivotTable.PivotFields[filter.FieldIndex].ItemOptions)
                {
                    if (option.Value != null)
                        option.Value.SetHidden(false);
                }
            }
        }

        PivotFilterWriter.Write(xmlWriter, pivotTable);
        xmlWriter.Flush();
        // The archive item is stored without a leading slash, while the relation target gets one.
        _workbook.GetArchive().AddItem(partPath, stream, true, FileAttributes.Archive);
        _workbook.RegisterContentType(partPath, "");
        WorksheetRelations[relationId] = new RelationEntry("/" + partPath, "");

        RelationsCollection pivotRelations = new RelationsCollection();
        string cacheRelationId = pivotRelations.GenerateRelationId();
        // cacheParts must contain this table's cache; the Dictionary indexer throws
        // KeyNotFoundException otherwise.
        string cachePath = cacheParts[pivotTable.Cache];
        pivotRelations[cacheRelationId] = new RelationEntry("/" + cachePath, "");
        _workbook.SaveRelations(partPath, pivotRelations);

        // Only the first write of a table name is recorded; later writes keep the stored entry.
        if (!_pivotTableParts.ContainsKey(pivotTable.Name))
            _pivotTableParts.Add(pivotTable.Name, relationId + "" + partPath);
    }

    /// <summary>
    /// Creates the option entry for itemIndex when it is missing or null, then sets its hidden
    /// flag, so callers never have to check for an entry first.
    /// </summary>
    private void SetItemOption(XlsPivotTable pivotTable, PivotReportFilter filter, int itemIndex, bool hidden)
    {
        Dictionary<int, PivotItemOptions> options = pivotTable.PivotFields[filter.FieldIndex].ItemOptions;
        if (!options.ContainsKey(itemIndex) || options[itemIndex] == null)
            options[itemIndex] = new PivotItemOptions();
        options[itemIndex].SetHidden(hidden);
    }
    #endregion

    #region Drawings

    /// <summary>
    /// With no shapes and no unknown VML shapes, drops a stale drawing relation (worksheets only)
    /// and writes nothing. Otherwise it writes VML shapes and the drawing part, dropping the
    /// drawing relation when there is nothing to draw, and then the checkbox control properties.
    /// </summary>
    private void WriteDrawings(XlsWorksheetBase sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        int shapesCount = sheet.Shapes.Count;
        if (shapesCount == 0 && !sheet.UnknownVmlShapes)
        {
            if (sheet is IWorksheet && _drawingRelationId != null)
            {
                _worksheetRelations.Remove(_drawingRelationId);
                _drawingRelationId = null;
            }
            return;
        }

        WriteVmlShapes(sheet);
        if (!WriteDrawingPart(sheet) && _drawingRelationId != null)
        {
            _worksheetRelations.Remove(_drawingRelationId);
            _drawingRelationId = null;
        }

        WriteControlProperties(sheet);
    }

    private bool WriteDrawingPart(XlsWorksheetBase sheet)
    {
        // The drawing is stored in the worksheet relations under the id kept in
        // _drawingRelationId.
        return WriteVmlDrawing(sheet, WorksheetRelations, _drawingRelationId, "", "");
    }

    /// <summary>
    /// Writes the sheet's drawing part and records it in relations under relationId with the given
    /// type and content type. It returns false without writing when there are no pictures, no
    /// shapes beyond VML and autofilter ones, and no drawing shapes. For example, 3 shapes with 2
    /// VML and 1 autofilter give 3 - 2 - 1 = 0.
    /// </summary>
    public bool WriteVmlDrawing(XlsWorksheetBase sheet, RelationsCollection relations, string relationId, string contentType, string relationType)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        ShapeList shapes = sheet.InnerShapes;
        XlsWorksheet worksheet = sheet as XlsWorksheet;
        int autoFilterCount = worksheet != null ? worksheet.AutoFilters.Count : 0;
        bool hasPictures = sheet.Pictures != null && sheet.Pictures.Count > 0;

        if (!hasPictures
            && shapes.Count - sheet.VmlShapesCount - autoFilterCount <= 0
            && !AttributeWriter.HasDrawingShapes(shapes))
            return false;

        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        AttributeWriter writer = _workbook.GetPartWriter();
        writer.WriteDrawing(xmlWriter, shapes, this);
        xmlWriter.Flush();
        textWriter.Flush();
        stream.Flush();

        // The path is allocated only after the content has been written, so a drawing that is
        // skipped never consumes a counter value.
        string drawingPartPath = NextDrawingPath();
        _workbook.GetArchive().AddItem(drawingPartPath, stream, true, FileAttributes.Archive);
        string target = "/" + drawingPartPath;
        relations[relationId] = new RelationEntry(target, relationType);
        _workbook.GetContentTypeOverrides()[target] = contentType;

        // Relations collected earlier in _chartRelations, for example by WriteRelatedPart, become
        // this drawing's relations part.
        if (_chartRelations != null && _chartRelations.Count > 0)
            WriteRelationsPart(_chartRelations, drawingPartPath);

        return true;
    }

    /// <summary>
    /// Writes one small control-properties part for each VML checkbox, numbered from 1 and counting
    /// only checkboxes. It then scans the sheet's stored XML for the element whose shape id
    /// matches, and registers the new part under that element's relation id.
    /// </summary>
    private void WriteControlProperties(XlsWorksheetBase sheet)
    {
        int shapesCount = sheet.Shapes.Count;
        int controlIndex = 1;

        for (int i = 0; i < shapesCount; i++)
        {
            XlsShape shape = sheet.Shapes[i] as XlsShape;
            if (!shape.VmlShape)
                continue;

            CheckBoxShape checkBox = shape as CheckBoxShape;
            if (checkBox == null)
                continue;

            bool isChecked = checkBox.GetCheckState() == CheckState.Checked;
            bool isTextLocked = checkBox.IsTextLocked;
            int shapeId = checkBox.ShapeId;

            string path = string.Concat("", controlIndex, "");
            MemoryStream stream = new MemoryStream();
            StreamWriter textWriter = new StreamWriter(stream);
            XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter, true);
            // WriteStartDocument(true) writes the XML declaration with standalone set to yes.
            xmlWriter.WriteStartDocument(true);
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteAttributeString("", "");
            if (isChecked)
                xmlWriter.WriteAttributeString("", "");
            if (isTextLocked)
                xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            textWriter.Flush();
            stream.Flush();
            _workbook.GetArchive().AddItem(path, stream, true, FileAttributes.Archive);

            // The stored stream is rewound for every checkbox, because each scan must start from
            // the beginning.
            Stream dataStream = sheet.DataHolder.DataStream;
            if (dataStream != null)
            {
                dataStream.Seek(0, SeekOrigin.Begin);
                XmlReader reader = UtilityMethods.CreateReader(dataStream, true);
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == ""))
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
                        {
                            string controlShapeId = string.Empty;
                            string relationId = string.Empty;
                            if (reader.MoveToAttribute(""))
                                controlShapeId = reader.Value;
                            if (reader.MoveToAttribute(""))
                                relationId = reader.Value;
                            reader.MoveToAttribute("");

                            // The first element whose shape id matches supplies the relation id;
                            // if none matches, the part is still written but gets no relation.
                            if (shapeId == int.Parse(controlShapeId))
                            {
                                WorksheetRelations[relationId] = new RelationEntry("/" + path, "");
                                break;
                            }
                        }
                        reader.Read();
                    }
                }
            }

            controlIndex++;
        }
    }

    /// <summary>
    /// When the sheet has no VML shapes, it removes a stale VML relation and returns. Otherwise it
    /// registers the VML default content type, writes the VML with a fresh relations collection
    /// that the writer fills, stores the part under _vmlDrawingRelationId and writes that
    /// collection as the VML's relations.
    /// </summary>
    private void WriteVmlShapes(XlsWorksheetBase sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (!sheet.HasVmlShapes)
        {
            if (_vmlDrawingRelationId != null)
            {
                _worksheetRelations.Remove(_vmlDrawingRelationId);
                _vmlDrawingRelationId = null;
            }
            return;
        }

        _workbook.GetContentTypeDefaults()[vmlExtension] = "";
        AttributeWriter writer = _workbook.GetPartWriter();
        string vmlPath = NextVmlDrawingPath();
        RelationsCollection vmlRelations = new RelationsCollection();
        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter, true);
        writer.WriteVml(xmlWriter, sheet.InnerShapes, this, writer.GetShapeVmlSettings(), vmlRelations);
        textWriter.Flush();
        stream.Flush();
        _workbook.GetArchive().AddItem(vmlPath, stream, true, FileAttributes.Archive);
        WorksheetRelations[_vmlDrawingRelationId] = new RelationEntry("/" + vmlPath, "");
        WriteRelationsPart(vmlRelations, vmlPath);
    }

    /// <summary>
    /// Writes header/footer shapes as a VML part recorded in worksheetRelations, which falls back
    /// to the worksheet relations when null. With no such shapes, the stored header/footer id is
    /// removed only when it is set and maps to no entry.
    /// </summary>
    internal void WriteHeaderFooterShapes(XlsWorksheetBase worksheet, RelationsCollection worksheetRelations)
    {
        if (worksheet == null)
            throw new ArgumentNullException(Path.Combine("metadataObject", "section"));

        XlsHeaderFooterShapeCollection inner = worksheet.InnerHeaderFooterShapes;
        if (worksheetRelations == null)
            worksheetRelations = WorksheetRelations;

        if (inner == null || inner.Count == 0)
        {
            if (_headerFooterRelationId != null && worksheetRelations[_headerFooterRelationId] == null)
                worksheetRelations.Remove(_headerFooterRelationId);
            return;
        }

        _workbook.GetContentTypeDefaults()["vml"] = "vml";
        AttributeWriter writer = _workbook.GetPartWriter();
        string vmlPath = NextVmlDrawingPath();
        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter, true);
        // The relations collection is handed to the VML writer, which receives the same collection
        // that the header/footer relation is then stored in.
        writer.WriteVml(xmlWriter, inner, this, writer.GetHeaderFooterVmlSettings(), worksheetRelations);
        textWriter.Flush();
        stream.Flush();
        _workbook.GetArchive().AddItem(vmlPath, stream, true, FileAttributes.Archive);
        worksheetRelations[_headerFooterRelationId] = new RelationEntry(string.Concat(@"/", vmlPath), "");
        // _drawingRelations may be null or empty, in which case WriteRelationsPart writes nothing.
        WriteRelationsPart(_drawingRelations, vmlPath);
    }
    #endregion

    #region Relations and comments

    /// <summary>
    /// Serializes the worksheet relations to the path derived from the part name in the same way as
    /// SaveWorksheet. It needs a non-null _part and writes nothing when the collection is empty.
    /// </summary>
    private void WriteWorksheetRelations()
    {
        if (_worksheetRelations == null || _worksheetRelations.Count <= 0)
            return;

        string partName = _part.GetName();
        int slashIndex = partName.LastIndexOf('/');
        string relationsPath = partName.Insert(slashIndex, "/" + "") + "";
        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        AttributeWriter writer = _workbook.GetPartWriter();
        writer.WriteRelations(xmlWriter, _worksheetRelations);
        xmlWriter.Flush();
        textWriter.Flush();
        _workbook.GetArchive().AddItem(relationsPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Same output as WriteWorksheetRelations, but for a caller-given part path instead of _part.
    /// </summary>
    internal void WriteRelationsFile(string partPath)
    {
        if (_worksheetRelations == null || _worksheetRelations.Count <= 0)
            return;

        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        _workbook.GetPartWriter().WriteRelations(xmlWriter, _worksheetRelations);
        xmlWriter.Flush();
        textWriter.Flush();
        stream.Flush();
        int slashIndex = partPath.LastIndexOf('/');
        string relationsPath = partPath.Insert(slashIndex, "/" + "") + "";
        _workbook.GetArchive().AddItem(relationsPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes a relations collection for any part path, throwing for a null or empty path and doing
    /// nothing for empty relations. A leading slash is stripped and the slash index shifted by one;
    /// for example, /xl/charts/chart1.xml has its last slash at 10, which becomes 9 in
    /// xl/charts/chart1.xml.
    /// </summary>
    internal void WriteRelationsPart(RelationsCollection relations, string partPath)
    {
        if (partPath == null || partPath.Length == 0)
            throw new ArgumentOutOfRangeException(partPath);
        if (relations == null || relations.Count <= 0)
            return;

        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        _workbook.GetPartWriter().WriteRelations(xmlWriter, relations);
        xmlWriter.Flush();
        textWriter.Flush();
        stream.Flush();

        int slashIndex = partPath.LastIndexOf('/');
        if (partPath[0] == '/')
        {
            partPath = UtilityMethods.RemoveLeadingSlash(partPath);
            slashIndex--;
        }

        string relationsPath = partPath.Insert(slashIndex, "/" + "") + "";
        _workbook.GetArchive().AddItem(relationsPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes the worksheet's comments to a newly numbered part, records it under
    /// _commentsRelationId (the id found by WriteShapes) and adds a content-type override; it
    /// writes nothing without comments.
    /// </summary>
    private void WriteComments(XlsWorksheet worksheet)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        XlsCommentsCollection comments = worksheet.InnerComments;
        if (comments == null || comments.Count == 0)
            return;

        string path = NextCommentsPath();
        MemoryStream stream = new MemoryStream();
        StreamWriter textWriter = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(textWriter);
        AttributeWriter writer = _workbook.GetPartWriter();
        writer.WriteComments(xmlWriter, worksheet);
        xmlWriter.Flush();
        textWriter.Flush();
        stream.Flush();
        _workbook.GetArchive().AddItem(path, stream, true, FileAttributes.Archive);
        WorksheetRelations[_commentsRelationId] = new RelationEntry("/" + path, "");
        _workbook.GetContentTypeOverrides()["/" + path] = "";
    }

    /// <summary>
    /// Advances the workbook's drawing counter until the formatted path is not already in the
    /// archive. Skipped numbers stay consumed; for example, with the counter at 1 and drawing2
    /// present, it tries 2 and returns 3.
    /// </summary>
    private string NextDrawingPath()
    {
        string path;
        do
        {
            int index = _workbook.GetDrawingCount() + 1;
            _workbook.SetDrawingCount(index);
            path = string.Format(drawingPath, index);
        }
        while (_workbook.GetArchive().IndexOf(path) != -1);

        return path;
    }

    /// <summary>
    /// Unlike NextDrawingPath, this does not check the archive, so it relies on the counter alone
    /// for unique VML names.
    /// </summary>
    private string NextVmlDrawingPath()
    {
        int index = _workbook.GetVmlDrawingCount() + 1;
        _workbook.SetVmlDrawingCount(index);
        return string.Format(vmlDrawingPath, index);
    }

    /// <summary>
    /// Same counter scheme as NextVmlDrawingPath, for comment parts.
    /// </summary>
    private string NextCommentsPath()
    {
        int index = _workbook.GetCommentsCount() + 1;
        _workbook.SetCommentsCount(index);
        return string.Format(commentsPath, index);
    }

    /// <summary>
    /// Writes a container element with the table count and one child per table carrying the
    /// relation id from AddTableRelation; nothing is written when there are no tables.
    /// </summary>
    internal void WriteListObjects(XmlWriter writer, XlsWorksheet worksheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        IListObjects listObjects = worksheet.InnerListObjects;
        int count = listObjects != null ? listObjects.Count : 0;
        if (count == 0)
            return;

        writer.WriteStartElement("");
        writer.WriteAttributeString("", count.ToString());
        for (int i = 0; i < count; i++)
        {
            IListObject listObject = listObjects[i];
            string relationId = AddTableRelation(listObject);
            writer.WriteStartElement("");
            writer.WriteAttributeString("", "", relationId);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// SaveListObject stores the table and returns its path; Add on the relations returns the id it
    /// assigned, which the table element refers to.
    /// </summary>
    private string AddTableRelation(IListObject listObject)
    {
        string path = _workbook.SaveListObject(listObject);
        RelationEntry relation = new RelationEntry("/" + path, "");
        return WorksheetRelations.Add(relation);
    }
    #endregion

    /// <summary>
    /// Shallow-copies this writer and binds the copy to another workbook. The part is looked up
    /// there by name, and the three relations collections and the preserved and data streams are
    /// cloned. The conditional-format bytes are copied into a new stream, and the original is left
    /// at position 0. Fields not reassigned, such as the relation ids, _relationsByPath and
    /// _pivotTableParts, refer to the same objects in both writers.
    /// </summary>
    internal SpreadsheetPartWriter CloneForPackage(ChartDataRecords workbook)
    {
        SpreadsheetPartWriter result = (SpreadsheetPartWriter)MemberwiseClone();
        result._workbook = workbook;
        if (_part != null)
            result._part = workbook.GetArchive().FindItem(_part.GetName());

        result._worksheetRelations = (RelationsCollection)ObjectCloner.Clone(_worksheetRelations);
        result._chartRelations = (RelationsCollection)ObjectCloner.Clone(_chartRelations);
        result._drawingRelations = (RelationsCollection)ObjectCloner.Clone(_drawingRelations);

        if (_conditionalFormattingStream != null)
        {
            byte[] data = new byte[_conditionalFormattingStream.Length];
            _conditionalFormattingStream.Position = 0;
            _conditionalFormattingStream.Read(data, 0, data.Length);
            _conditionalFormattingStream.Position = 0;
            result._conditionalFormattingStream = new MemoryStream(data);
        }

        result._preservedDataStream = (MemoryStream)ObjectCloner.Clone(_preservedDataStream);
        result._sheetDataStream = (MemoryStream)ObjectCloner.Clone(_sheetDataStream);
        return result;
    }

    /// <summary>
    /// Drops the part and stream references without closing the streams, and disposes the workbook
    /// itself, not only this writer's own state.
    /// </summary>
    public void Dispose()
    {
        _part = null;
        _conditionalFormattingStream = null;
        _preservedDataStream = null;
        _workbook.Dispose();
        GC.SuppressFinalize(this);
    }
}
