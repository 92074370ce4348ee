/*
 * Keeps the state that links one worksheet or chartsheet part of a zipped spreadsheet package to
 * its sheet object: the part's archive entry, its relation collections, relation ids and XML
 * streams captured while loading. On load, WriteSheetDrawing reads the sheet XML and its
 * relations. It also captures the leading XML and the conditional-format XML into m_startStream
 * and m_cfStream. LoadConditionalFormats later consumes the conditional-format stream, and
 * SerializeWorksheet replays both streams on save. On save, WriteSheet or WriteChart writes the
 * sheet part, then drawings, comments, VML, OLE objects and pivot tables, each adding archive
 * entries and relations. SaveRelations runs last, so the sheet's relations part includes every
 * relation added before it. Part names come from counters on the shared ChartContext, so names
 * stay distinct across sheets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetDataHolder : IDisposable
{
    #region Fields

    /// <summary>
    /// The {0} placeholder in these formats is filled by counters on the package in the
    /// Generate*Name methods; for example, index 3 gives xl/drawings/vmlDrawing3.vml.
    /// </summary>
    private const string VmlDrawingNameFormat = "xl/drawings/vmlDrawing{0}.vml";
    private const string CommentsNameFormat = "xl/comments{0}.xml";
    private const string DrawingNameFormat = "xl/drawings/drawing{0}.xml";
    /// <summary>
    /// Used as the key in the package's default content types, so every part ending in this
    /// extension gets one content type instead of a per-part override.
    /// </summary>
    private const string VmlExtension = "vml";

    /// <summary>
    /// Set to null at the end of WriteSheetDrawing; methods that read m_part.FileName
    /// (SaveRelations, ReadShapeRelations, WriteShapePart, WriteVmlShape) expect a non-null part,
    /// assigned through the Part setter or a constructor.
    /// </summary>
    private ZipEntry2 m_part;
    private ChartContext m_package;
    /// <summary>
    /// Conditional-format XML captured by ParseWorksheet through a ref argument;
    /// LoadConditionalFormats closes and nulls it after parsing, and SerializeWorksheet passes
    /// whatever is left to WriteWorksheet.
    /// </summary>
    private MemoryStream m_cfStream;
    private string m_localPath;
    private string m_relationType;
    private RelationsCollection m_relations;
    /// <summary>
    /// Relations of a VML part read by WriteShapePart, minus the ids its shapes consumed;
    /// WriteDrawingShapes writes what remains beside the new drawing part.
    /// </summary>
    private RelationsCollection m_commentRelations;
    /// <summary>
    /// Written beside the header/footer VML part by WriteHeaderFooterShapes; when it was never
    /// created, WriteRelations receives null and writes nothing.
    /// </summary>
    private RelationsCollection m_shapeRelations;
    /// <summary>
    /// Used as a relation id key in Relations, not as a file name: SerializeVml stores the new VML
    /// relation under it and removes it when the sheet has no VML shapes.
    /// </summary>
    private string m_vmlPartName;
    private string m_headerFooterRelationId;
    private string m_commentsRelationId;
    private string m_drawingRelationId;
    /// <summary>
    /// Sheet XML that SerializeControlProperties rewinds and scans for elements whose shape id
    /// matches a control, to learn that control's relation id.
    /// </summary>
    private Stream m_contentStream;
    /// <summary>
    /// Keyed by the sheet part path; CollectChartRelations fills it and WriteChartRelations walks
    /// it to load pivot tables from the filtered relations.
    /// </summary>
    private Dictionary<string, RelationsCollection> m_chartRelations;
    /// <summary>
    /// Maps a pivot table name to its stored relation id and part name, so that a later save of the
    /// same table can reuse them; a stored value is only reused when it splits on ':' into exactly
    /// two pieces.
    /// </summary>
    private Dictionary<string, string> m_pivotTableParts;
    /// <summary>
    /// Starts as an empty stream so it can be passed by ref to ParseWorksheet, which may replace
    /// it; SerializeWorksheet replays it into the written sheet.
    /// </summary>
    private MemoryStream m_startStream = new MemoryStream();

    #endregion

    #region Constructors

    /// <summary>
    /// Resolves the sheet's archive entry from a relation relative to basePath through the package;
    /// both arguments must be non-null.
    /// </summary>
    public WorksheetDataHolder(ChartContext package, Relation relation, string basePath)
    {
        if (package == null)
            throw new ArgumentNullException("rels");
        if (relation == null)
            throw new ArgumentNullException("partPath");

        m_part = package.GetPart(relation, basePath);
        m_package = package;
    }

    /// <summary>
    /// Takes an entry that is already located; only the part is checked for null, so the package
    /// may be null here.
    /// </summary>
    public WorksheetDataHolder(ChartContext package, ZipEntry2 part)
    {
        if (part == null)
            throw new ArgumentNullException("Part");

        m_part = part;
        m_package = package;
    }

    #endregion

    #region Properties

    public ChartContext Package
    {
        get { return m_package; }
    }

    public ZipEntry2 Part
    {
        get { return m_part; }
        set { m_part = value; }
    }

    public string LocalPath
    {
        get { return m_localPath; }
        set { m_localPath = value; }
    }

    public string RelationType
    {
        get { return m_relationType; }
        set { m_relationType = value; }
    }

    /// <summary>
    /// Created on first access so that writers can add relations without a null check; the backing
    /// field stays null until then, and SaveRelations and WriteRelationsPart test that field to
    /// skip writing a relations part.
    /// </summary>
    public RelationsCollection Relations
    {
        get
        {
            if (m_relations == null)
                m_relations = new RelationsCollection();
            return m_relations;
        }
    }

    public RelationsCollection CommentRelations
    {
        get
        {
            if (m_commentRelations == null)
                m_commentRelations = new RelationsCollection();
            return m_commentRelations;
        }
    }

    public RelationsCollection ShapeRelations
    {
        get
        {
            if (m_shapeRelations == null)
                m_shapeRelations = new RelationsCollection();
            return m_shapeRelations;
        }
    }

    public string VmlPartName
    {
        get { return m_vmlPartName; }
        set { m_vmlPartName = value; }
    }

    public string HeaderFooterRelationId
    {
        get { return m_headerFooterRelationId; }
        set { m_headerFooterRelationId = value; }
    }

    public string CommentsRelationId
    {
        get { return m_commentsRelationId; }
        set { m_commentsRelationId = value; }
    }

    public string DrawingRelationId
    {
        get { return m_drawingRelationId; }
        set { m_drawingRelationId = value; }
    }

    public Stream ContentStream
    {
        get { return m_contentStream; }
        set { m_contentStream = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Does nothing when no conditional-format XML was captured, or when it was already consumed. A
    /// second call is therefore a no-op.
    /// </summary>
    public void LoadConditionalFormats(List<ConditionalFormat2> formats, XlsWorksheet sheet)
    {
        if (m_cfStream == null || m_cfStream.Length == 0)
            return;

        m_cfStream.Position = 0;
        ReadContext reader = m_package.GetReadContext();
        XmlReader xmlReader = UtilityMethods.CreateReader(m_cfStream);
        // A freshly created reader that has not moved yet reports an empty LocalName, so one Read
        // moves it onto the first node before parsing.
        if (xmlReader.LocalName == "")
            xmlReader.Read();

        reader.ParseConditionalFormats(xmlReader, sheet.ConditionalFormats, formats);
        xmlReader.Close();
        // Closing and nulling the stream releases the captured XML; after this, SerializeWorksheet
        // receives null for the conditional-format stream.
        m_cfStream.Close();
        m_cfStream = null;
    }

    /// <summary>
    /// Loads the sheet rather than writing it. It reads the sheet's relations part when one exists,
    /// then parses the sheet XML into the sheet object. Both source parts are then queued for
    /// removal, and the entry reference is dropped.
    /// </summary>
    public void WriteSheetDrawing(XlsWorksheet sheet, Dictionary<int, int> styles)
    {
        ReadContext reader = m_package.GetReadContext();
        string fileName = m_part.FileName;
        int index = fileName.LastIndexOf('/');
        string directory = fileName.Substring(0, index);
        // The relations path is built by inserting text at the last '/' of the sheet path.
        // SaveRelations uses the same construction, so the part that is read and the part that is
        // written have the same name.
        string relationsPath = fileName.Insert(index, "/" + "") + "";
        ZipEntry2 relationsEntry = m_package.GetArchive().FindEntry(relationsPath);

        if (relationsEntry != null)
        {
            XmlReader relationsReader = UtilityMethods.CreateReader(relationsEntry.DataStream);
            m_relations = reader.ParseRelations(relationsReader);
            if (m_relations != null)
                m_relations.ItemPath = relationsPath;
        }

        m_part.UseDataDescriptor = true;
        XmlReader xmlReader = UtilityMethods.CreateReader(m_part.DataStream);
        // Besides filling the sheet, the parser may replace m_startStream and m_cfStream through
        // ref, which is how the captured XML gets into this holder.
        reader.ParseWorksheet(xmlReader, sheet, directory, ref m_startStream, ref m_cfStream, m_package.GetStringIndexes(), m_package.GetItemsToRemove(), styles);

        // Pivot-table relations are only collected when the sheet has any relations at all.
        if (m_relations != null && m_relations.Count > 0)
            CollectChartRelations(fileName);

        // Both the sheet part and its relations part are queued for removal, since saving writes
        // fresh entries for them.
        m_package.GetItemsToRemove().Add(m_part.FileName, null);
        m_package.GetItemsToRemove().Add(relationsPath, null);
        m_part = null;
    }

    /// <summary>
    /// Builds one filtered collection holding only the relations whose Type equals a fixed string,
    /// and stores it under path. For example, five relations with one match give a one-entry
    /// collection. The dictionary is recreated on each call, so only the latest path is kept. The
    /// collection copies ItemPath from m_relations.
    /// </summary>
    internal void CollectChartRelations(string path)
    {
        m_chartRelations = new Dictionary<string, RelationsCollection>();
        RelationsCollection chartRelations = new RelationsCollection();

        foreach (KeyValuePair<string, Relation> entry in m_relations)
        {
            if (entry.Value.Type == "")
                chartRelations.Add(entry.Value);
            chartRelations.ItemPath = m_relations.ItemPath;
        }

        m_chartRelations.Add(path, chartRelations);
    }

    /// <summary>
    /// For each stored sheet path, the directory before the last '/' is passed as the base for
    /// resolving relation targets. For example, xl/worksheets/sheet1.xml gives xl/worksheets.
    /// LoadPivotTables removes entries from m_relations while this loop walks the separate filtered
    /// collection, so the removals do not disturb the iteration.
    /// </summary>
    internal void WriteChartRelations(IWorksheet sheet)
    {
        if (m_chartRelations == null || m_chartRelations.Count <= 0)
            return;

        foreach (KeyValuePair<string, RelationsCollection> entry in m_chartRelations)
        {
            string path = entry.Key;
            int index = path.LastIndexOf('/');
            string directory = path.Substring(0, index);
            LoadPivotTables(sheet, directory, entry.Value);
        }
    }

    /// <summary>
    /// Reads the chartsheet's relations into m_relations before parsing, so later shape and drawing
    /// reads can look up relation ids in them.
    /// </summary>
    internal void LoadChart(XlsChart chart)
    {
        ReadContext reader = m_package.GetReadContext();
        string fileName = m_part.FileName;
        string relationsPath = ChartContext.GetRelationsPath(fileName);
        m_relations = m_package.ReadRelations(relationsPath);
        XmlReader xmlReader = UtilityMethods.CreateReader(m_part.DataStream);
        reader.ParseChartsheet(xmlReader, chart);
    }

    /// <summary>
    /// Serializes the worksheet and its dependent parts.
    /// </summary>
    public void WriteSheet(XlsWorksheet sheet, Dictionary<int, int> styles, Dictionary<XlsPivotCache, string> cacheNames)
    {
        if (sheet == null)
            throw new ArgumentNullException("worksheet");

        // The sheet part is written first. Each following step adds archive entries and relations
        // to Relations, which SaveRelations writes at the end.
        SerializeWorksheet(sheet, styles);
        SerializeDrawings(sheet);
        SerializeComments(sheet);
        // Passing null makes WriteHeaderFooterShapes use this holder's Relations collection.
        WriteHeaderFooterShapes(sheet, null);
        SerializeOleObjects(sheet);
        SerializePivotTables(sheet, cacheNames);
        SaveRelations();
    }

    /// <summary>
    /// Serializes the embedded OLE objects of the worksheet.
    /// </summary>
    private void SerializeOleObjects(XlsWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (!sheet.HasOleObjects)
            return;

        // Only embedded objects get a package part of their own; objects with any other link type
        // are skipped.
        OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
        foreach (IOleObject item in oleObjects)
        {
            OleObject oleObject = (OleObject)item;
            if (oleObject.LinkType == OleLinkType.Embed)
                SerializeOleObject(sheet, oleObject);
        }
    }

    /// <summary>
    /// Gives an unnamed object a generated name, then chooses where its bytes come from. An object
    /// marked IsCreated, such as one filled by WriteVmlShape, supplies its Package stream directly.
    /// Any other object is repackaged by ExtractPackage. The object's existing RelationId is used
    /// as the relation key, and the part gets a content-type override under its leading-slash path.
    /// </summary>
    private void SerializeOleObject(XlsWorksheet sheet, OleObject oleObject)
    {
        XlsxSerializer serializer = m_package.GetSerializer();

        if (oleObject.Name == null)
            oleObject.Name = ContentTypeRegistry.GenerateOleName();

        string fileName = "" + oleObject.Name;
        Stream package;
        if (oleObject.IsCreated)
            package = oleObject.Package;
        else
            package = ExtractPackage(oleObject, serializer);

        m_package.GetArchive().AddEntry(fileName, package, true, FileAttributes.Archive);
        Relations[oleObject.RelationId] = new Relation("/" + fileName, oleObject.RelationType);
        m_package.GetContentTypes()["/" + fileName] = oleObject.ContentType;
    }

    /// <summary>
    /// Opens the storage named after the object inside the compound document held in Package. Every
    /// stream of that storage is copied into the root of a new compound document whose root entry
    /// gets a fixed class id. The result is saved to a memory stream and rewound to position 0, so
    /// AddEntry reads it from the start.
    /// </summary>
    private Stream ExtractPackage(OleObject oleObject, XlsxSerializer serializer)
    {
        string storageName = oleObject.Name;
        oleObject.Package.Position = 0;

        if (oleObject.Package == null)
            throw new Exception("");

        CompoundDocument source = new CompoundDocument(oleObject.Package);
        ArchiveIndex storage = source.RootStorage.OpenStorage(storageName);
        CompoundDocument target = new CompoundDocument();
        target.Directory.Entries[0].ClassId = ContentTypeRegistry.GetPackageClassId();

        int count = storage.GetStreamNames().Length;
        for (int i = 0; i < count; i++)
        {
            NamedStream targetStream = target.RootStorage.CreateStream(storage.GetStreamNames()[i]);
            NamedStream sourceStream = storage.OpenStream(storage.GetStreamNames()[i]);
            // Each stream is copied with one buffer the size of the whole stream.
            byte[] data = new byte[sourceStream.Length];
            sourceStream.Read(data, 0, data.Length);
            targetStream.Write(data, 0, data.Length);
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
    /// Same order as WriteSheet: the chart part, then VML and header/footer shapes, then relations
    /// last so they include everything added before.
    /// </summary>
    public void WriteChart(XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException("");

        SerializeChart(chart);
        SerializeVml(chart);
        WriteHeaderFooterShapes(chart, null);
        SaveRelations();
    }

    /// <summary>
    /// Falls back to this holder's relations when none are passed, and returns null without parsing
    /// when neither exists. The drawing part is resolved relative to the sheet's directory.
    /// Backslashes from Path.GetDirectoryName are replaced with '/', so xl/worksheets/sheet1.xml
    /// gives xl/worksheets on any platform. An unknown relation id throws ArgumentException. The
    /// return value is the drawing part's own relations.
    /// </summary>
    public RelationsCollection ReadShapeRelations(ShapeCollectionBase shapes, string relationId, RelationsCollection relations)
    {
        if (shapes == null)
            throw new ArgumentNullException("");

        RelationsCollection drawingRelations = null;
        if (relations == null)
            relations = m_relations;

        if (relations != null)
        {
            Relation relation = relations[relationId];
            if (relation == null)
                throw new ArgumentException("");

            string directory = Path.GetDirectoryName(m_part.FileName);
            directory = directory.Replace('\\', '/');
            string partPath;
            XmlReader reader = m_package.ReadPart(relation, directory, out partPath);
            string relationsPath = ChartContext.GetRelationsPath(partPath);
            drawingRelations = m_package.ReadRelations(relationsPath);
            // Drawing targets are resolved relative to the drawing part's directory, so the file
            // name is cut off at the last '/'. A path without '/' is used as it is.
            int index = partPath.LastIndexOf('/');
            if (index >= 0)
                partPath = partPath.Substring(0, index);

            m_package.GetReadContext().ParseDrawings(reader, shapes, drawingRelations, partPath);
            XlsWorksheet sheet = shapes.Worksheet;

            if (sheet != null)
            {
                IComments comments = sheet.Comments;
                int count = comments != null ? comments.Count : 0;

                // Comment parsing only runs when shapes parsing left comments on the sheet. When
                // no comments relation of the expected type exists, those comments are cleared.
                // When one exists, its id is kept in m_commentsRelationId for SerializeComments.
                if (count > 0)
                {
                    Relation commentsRelation = m_relations.FindRelationByType("", out m_commentsRelationId);
                    if (commentsRelation != null)
                    {
                        reader = m_package.ReadPart(commentsRelation, directory);
                        m_package.GetReadContext().ParseComments(reader, sheet);
                    }
                    else
                    {
                        (sheet.Comments as XlsCommentsCollection).Clear();
                    }
                }
            }
        }

        return drawingRelations;
    }

    /// <summary>
    /// Loads the bytes that the relation points at into oleObject and records its content type,
    /// relation type and file name. Setting IsCreated makes SerializeOleObject later write Package
    /// directly instead of calling ExtractPackage. Returns quietly when no relations were loaded,
    /// and throws when the id is unknown.
    /// </summary>
    internal void WriteVmlShape(XlsWorksheetBase sheet, string relationId, OleObject oleObject)
    {
        if (sheet == null)
            throw new ArgumentNullException("worksheet");

        if (m_relations == null)
            return;

        Relation relation = m_relations[relationId];
        if (relation == null)
            throw new ArgumentException("");

        string directory = Path.GetDirectoryName(m_part.FileName);
        directory = directory.Replace('\\', '/');
        byte[] data = sheet.DataHolder.Package.GetPartData(relation, directory, false);
        string fileName = relation.Target;
        fileName = ChartContext.CombinePath(directory, fileName);
        fileName = fileName.Replace('\\', '/');
        string contentType = m_package.GetContentType("/" + fileName);
        oleObject.ContentType = contentType;
        oleObject.RelationType = relation.Type;

        oleObject.Package = new MemoryStream(data);
        oleObject.Package.Position = 0;
        oleObject.IsCreated = true;
        oleObject.SrcBound = new byte[0];
        oleObject.Name = Path.GetFileName(fileName);
    }

    /// <summary>
    /// An unknown relationId yields a null relation, which WriteShapePart rejects with
    /// ArgumentException.
    /// </summary>
    public void WriteShapes(XlsWorksheetBase sheet, string relationId, Dictionary<string, object> shapes)
    {
        if (sheet == null)
            throw new ArgumentNullException("");

        if (m_relations == null)
            return;

        Relation relation = m_relations[relationId];
        WriteShapePart(sheet, relation, shapes);
    }

    /// <summary>
    /// Parses a VML part into shapes. The part's own relations, when it has any, replace
    /// m_commentRelations. The parser reports which relation ids its shapes consumed. The VML part
    /// and its relations part are then removed from the archive, so that saving writes fresh ones.
    /// </summary>
    public void WriteShapePart(XlsWorksheetBase sheet, Relation relation, Dictionary<string, object> shapes)
    {
        if (relation == null)
            throw new ArgumentException("");

        string directory = Path.GetDirectoryName(m_part.FileName);
        directory = directory.Replace('\\', '/');
        XmlReader xmlReader = m_package.ReadPart(relation, directory);
        string partPath = ChartContext.CombinePath(directory, relation.Target);
        ReadContext reader = m_package.GetReadContext();
        string relationsPath = ChartContext.GetRelationsPath(partPath);
        RelationsCollection relations = m_package.ReadRelations(relationsPath);

        if (relations != null)
            m_commentRelations = relations;

        string partDirectory;
        ChartContext.SplitPath(partPath, out partDirectory);
        List<string> usedRelations = new List<string>();
        reader.ParseVmlShapes(xmlReader, sheet, partDirectory, usedRelations, shapes);
        PackageFileWriter archive = m_package.GetArchive();
        archive.RemoveEntry(relationsPath);
        archive.RemoveEntry(partPath);

        // When this part had no relations and none were kept from an earlier call, there is
        // nothing to prune.
        if (m_commentRelations == null)
            return;

        // Dropping consumed ids leaves only relations that no parsed shape used.
        // WriteDrawingShapes writes these beside the new drawing part.
        for (int i = 0, count = usedRelations.Count; i < count; i++)
        {
            string usedRelation = usedRelations[i];
            m_commentRelations.Remove(usedRelation);
        }
    }

    /// <summary>
    /// Writes into a deferred stream built from the sheet's memory-stream factory. The captured
    /// start and conditional-format XML are passed along so that the written sheet includes them.
    /// </summary>
    private void SerializeWorksheet(XlsWorksheet sheet, Dictionary<int, int> styles)
    {
        if (sheet == null)
            throw new ArgumentNullException("");

        XlsxSerializer serializer = m_package.GetSerializer();
        DeferredStream stream = new DeferredStream(new PackageFileWriter.StreamCreator(sheet.AppImplementation.CreateMemoryStream));
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);

        serializer.WriteWorksheet(writer, sheet, m_startStream, m_cfStream, styles);

        // Flushing the writer and the stream before LoadFromSource ensures that buffered XML
        // reaches the stream the part loads from.
        writer.Flush();
        stream.Flush();
        m_part.LoadFromSource(stream);
    }

    /// <summary>
    /// Builds three parts for a chartsheet. The chartsheet part refers to a drawing through
    /// relationId. The drawing part refers to the chart through its own relations collection. The
    /// chart part is written last. The drawing's relations are then written beside the drawing
    /// part.
    /// </summary>
    private void SerializeChart(XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException("");

        string drawingName = GenerateDrawingName();
        string relationId = Relations.GenerateRelationId();
        // Relations was touched on the line above, so m_relations is non-null here.
        m_relations[relationId] = new Relation("/" + drawingName, "");
        m_package.GetContentTypes()["/" + drawingName] = "";

        ChartSerializer serializer = new ChartSerializer();
        DeferredStream stream = new DeferredStream(new PackageFileWriter.StreamCreator(chart.AppImplementation.CreateMemoryStream));
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);

        serializer.WriteChartsheet(writer, chart, relationId);

        writer.Flush();
        stream.Flush();
        m_part.LoadFromSource(stream);

        RelationsCollection drawingRelations = new RelationsCollection();
        string chartRelationId = SerializeChartDrawing(chart, drawingName, drawingRelations);
        SerializeChartPart(chart, drawingRelations, chartRelationId);
        WriteRelations(drawingRelations, drawingName);
    }

    /// <summary>
    /// The chart path is used with its leading slash as the relation target and content-type key.
    /// It is trimmed only for the archive entry name. A chart without a data holder gets one before
    /// WriteChart runs. The chart's own relations are written beside the chart part.
    /// </summary>
    private void SerializeChartPart(XlsChart chart, RelationsCollection relations, string relationId)
    {
        string chartPath = ChartSerializer2.GetChartPartName(this, chart);
        relations[relationId] = new Relation(chartPath, "");
        m_package.GetContentTypes()[chartPath] = "";

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
        ChartSerializer serializer = new ChartSerializer();

        if (chart.DataHolder == null)
            m_package.CreateDataHolder(chart, chartPath);

        serializer.WriteChart(writer, chart, chartPath);

        writer.Flush();
        streamWriter.Flush();

        chartPath = UtilityMethods.TrimLeadingSlash(chartPath);
        m_package.GetArchive().AddEntry(chartPath, stream, true, FileAttributes.Archive);
        WriteRelations(chart.Relations, chartPath);
    }

    /// <summary>
    /// Writes the drawing XML that points at the chart through a newly generated relation id. The
    /// null stored under that id reserves it until SerializeChartPart fills it with the chart
    /// relation, using the id returned here.
    /// </summary>
    private string SerializeChartDrawing(XlsChart chart, string drawingPath, RelationsCollection relations)
    {
        if (chart == null)
            throw new ArgumentNullException("");
        if (relations == null)
            throw new ArgumentNullException();
        if (drawingPath == null || drawingPath.Length == 0)
            throw new ArgumentOutOfRangeException("");

        string relationId = relations.GenerateRelationId();
        relations[relationId] = null;

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
        ChartSerializer serializer = new ChartSerializer();

        serializer.WriteDrawing(writer, chart, relationId);

        writer.Flush();
        streamWriter.Flush();

        m_package.GetArchive().AddEntry(drawingPath, stream, true, FileAttributes.Archive);
        return relationId;
    }

    /// <summary>
    /// Pivot tables are written in collection order; an empty or missing collection writes nothing.
    /// </summary>
    private void SerializePivotTables(XlsWorksheet sheet, Dictionary<XlsPivotCache, string> cacheNames)
    {
        PivotTablesCollection pivotTables = sheet.InnerPivotTables;

        if (pivotTables == null || pivotTables.Count <= 0)
            return;

        for (int i = 0, count = pivotTables.Count; i < count; i++)
        {
            XlsPivotTable pivotTable = (XlsPivotTable)pivotTables[i];
            SerializePivotTable(pivotTable, cacheNames);
        }
    }

    /// <summary>
    /// Reuses the relation id and part name stored for this table name when the stored value is
    /// valid; otherwise a new id and part name are generated. It then brings each report filter
    /// into the pivot fields' state, writes the pivot table part, and links it to the sheet. The
    /// part also gets a relations part pointing at its cache.
    /// </summary>
    private void SerializePivotTable(XlsPivotTable pivotTable, Dictionary<XlsPivotCache, string> cacheNames)
    {
        if (pivotTable == null)
            throw new ArgumentNullException("");

        string relationId = "";
        string partName = "";

        if (m_pivotTableParts == null)
            m_pivotTableParts = new Dictionary<string, string>();

        if (m_pivotTableParts.ContainsKey(pivotTable.Name))
        {
            string partInfo = m_pivotTableParts[pivotTable.Name];
            string[] parts = partInfo.Split(new char[] { ':' });
            if (parts.Length == 2)
            {
                relationId = parts[0];
                partName = parts[1];
            }
        }

        if (string.IsNullOrEmpty(relationId))
        {
            relationId = Relations.GenerateRelationId();
            partName = m_package.GeneratePivotTableName();
        }

        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateWriter(stream, Encoding.UTF8);

        for (int filterIndex = 0; filterIndex < pivotTable.ReportFilters.Count; filterIndex++)
        {
            PivotReportFilter filter = pivotTable.ReportFilters[filterIndex];
            PivotField field = pivotTable.PivotFields[filter.FieldName] as PivotField;

            // Filters naming a field that the table does not have are skipped.
            if (field == null)
                continue;

            // A new filter with neither a field string nor filter items is skipped. Otherwise, its
            // field is moved to the page axis and added to the page fields once.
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

            // The filter's field index is refreshed from the cache field of the same name. The
            // pivot field then gets that index.
            if (pivotTable.Cache.CacheFields.GetField(filter.FieldName) != null)
                filter.FieldIndex = pivotTable.Cache.CacheFields.GetField(filter.FieldName).Index;

            field.FieldIndex = filter.FieldIndex;

            // Multi-select filters work by subtraction. RemovedStrings is first filled with the
            // text of every cache item, with null becoming an empty string. Each requested item
            // found in the cache is marked with IsSelected false and taken out of RemovedStrings.
            // Every item still listed is then marked with IsSelected true.
            if (filter.IsMultipleSelect)
            {
                int itemIndex;
                pivotTable.PivotFields[filter.FieldIndex].IsMultiSelected = true;
                string dataType = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).DataType.ToString();

                foreach (object item in pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items)
                {
                    if (item == null)
                        filter.RemovedStrings.Add("");
                    else
                        filter.RemovedStrings.Add(item.ToString());
                }

                // Requested items are looked up by value, and the branch is chosen by the cache
                // field's data type name.
                if (dataType.Contains(""))
                {
                    if (dataType.Contains(""))
                    {
                        for (int i = 0; i < filter.FilterItemStrings.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(filter.FilterItemStrings[i]))
                            {
                                // int.Parse throws FormatException on text that is not an integer,
                                // while an empty string is looked up as the empty item instead.
                                int value = int.Parse(filter.FilterItemStrings[i]);
                                itemIndex = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(value);
                                if (itemIndex != -1)
                                {
                                    SetItemSelected(pivotTable, filter, itemIndex, false);
                                    filter.RemovedStrings.Remove(value.ToString());
                                }
                            }
                            else
                            {
                                itemIndex = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf("");
                                if (itemIndex != -1)
                                {
                                    SetItemSelected(pivotTable, filter, itemIndex, false);
                                    filter.RemovedStrings.Remove("");
                                }
                            }
                        }
                    }
                    else
                    {
                        double value = 0;
                        for (int i = 0; i < filter.FilterItemStrings.Count; i++)
                        {
                            // A failed TryParse leaves value at 0, so unparsable text such as
                            // "abc" is looked up as 0.0 and matches a cache item with that value
                            // when one exists.
                            double.TryParse(filter.FilterItemStrings[i], out value);
                            itemIndex = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(value);
                            if (itemIndex != -1)
                            {
                                SetItemSelected(pivotTable, filter, itemIndex, false);
                                filter.RemovedStrings.Remove(value.ToString());
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < filter.FilterItemStrings.Count; i++)
                    {
                        itemIndex = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(filter.FilterItemStrings[i]);
                        if (itemIndex != -1)
                        {
                            SetItemSelected(pivotTable, filter, itemIndex, false);
                            filter.RemovedStrings.Remove(filter.FilterItemStrings[i]);
                        }
                    }
                }

                // Each remaining string is converted back to the cache's value type before the
                // lookup; an empty string stands for a null item.
                for (int i = 0; i < filter.RemovedStrings.Count; i++)
                {
                    object value;
                    if (string.IsNullOrEmpty(filter.RemovedStrings[i]))
                    {
                        value = null;
                    }
                    else if (dataType.Contains(""))
                    {
                        if (dataType.Contains(""))
                            value = int.Parse(filter.RemovedStrings[i]);
                        else
                            value = float.Parse(filter.RemovedStrings[i]);
                    }
                    else
                    {
                        value = filter.RemovedStrings[i];
                    }

                    itemIndex = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).Items.IndexOf(value);
                    SetItemSelected(pivotTable, filter, itemIndex, true);
                }

                // The final call uses -1 as the item index, creating or updating that entry with
                // IsSelected true.
                SetItemSelected(pivotTable, filter, -1, true);
            }
            else
            {
                // A single-select filter maps its field string through the cache item index into
                // the pivot field's ItemIndexs. The result is stored on both the pivot field and
                // the page field. Every item option's IsSelected flag is then cleared.
                pivotTable.PivotFields[filter.FieldIndex].IsMultiSelected = false;
                string dataType = pivotTable.Cache.CacheFields.GetField(filter.FieldIndex).DataType.ToString();

                if (filter.ItemIndex != -1 || filter.FieldString != "")
                {
                    if (dataType.Contains(""))
                    {
                        if (dataType.Contains(""))
                        {
                            float value;
                            float.TryParse(filter.FieldString, out value);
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

                    PivotField pageField = pivotTable.PageFields[filter.FieldName] as PivotField;
                    PivotField pivotField = pivotTable.PivotFields[filter.FieldIndex];

                    if (pivotField != null)
                        pivotField.ItemIndex = filter.ItemIndex;
                    if (pageField != null)
                        pageField.ItemIndex = filter.ItemIndex;
                }

                foreach (KeyValuePair<int, PivotItemOptions> option in pivotTable.PivotFields[filter.FieldIndex].ItemOptions)
                {
                    if (option.Value != null)
                        option.Value.IsSelected = false;
                }
            }
        }

        // The filter state above must be settled before this call, since the writer serializes the
        // pivot table as it now stands.
        PivotReportWriter.WritePivotTable(writer, pivotTable);
        writer.Flush();

        m_package.GetArchive().AddEntry(partName, stream, true, FileAttributes.Archive);
        m_package.RegisterContentType(partName, "");
        Relations[relationId] = new Relation("/" + partName, "");

        RelationsCollection cacheRelations = new RelationsCollection();
        string cacheRelationId = cacheRelations.GenerateRelationId();
        // cacheNames is a Dictionary, so a cache without a name entry throws KeyNotFoundException
        // here.
        string cacheName = cacheNames[pivotTable.Cache];
        cacheRelations[cacheRelationId] = new Relation("/" + cacheName, "");
        m_package.AddRelations(partName, cacheRelations);

        // Only the first save of a table name records its part info, so later saves look up the
        // same entry.
        if (!m_pivotTableParts.ContainsKey(pivotTable.Name))
            m_pivotTableParts.Add(pivotTable.Name, relationId + "" + partName);
    }

    /// <summary>
    /// Creates the option entry on first use, then sets its flag.
    /// </summary>
    private void SetItemSelected(XlsPivotTable pivotTable, PivotReportFilter filter, int itemIndex, bool isSelected)
    {
        if (pivotTable.PivotFields[filter.FieldIndex].ItemOptions[itemIndex] == null)
            pivotTable.PivotFields[filter.FieldIndex].ItemOptions[itemIndex] = new PivotItemOptions();

        pivotTable.PivotFields[filter.FieldIndex].ItemOptions[itemIndex].IsSelected = isSelected;
    }

    /// <summary>
    /// Writes nothing when no relations exist. The relations part name is derived from the sheet
    /// part path in the same way as in WriteSheetDrawing.
    /// </summary>
    private void SaveRelations()
    {
        if (m_relations == null || m_relations.Count <= 0)
            return;

        string fileName = m_part.FileName;
        int index = fileName.LastIndexOf('/');
        string relationsPath = fileName.Insert(index, "/" + "") + "";

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
        XlsxSerializer serializer = m_package.GetSerializer();

        serializer.WriteRelations(writer, m_relations);

        writer.Flush();
        streamWriter.Flush();
        m_package.GetArchive().AddEntry(relationsPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// A worksheet with no shapes and no unknown VML shapes drops any drawing relation read at load
    /// time, so the saved sheet does not point at a missing part. Other sheet kinds in that state
    /// just return.
    /// </summary>
    private void SerializeDrawings(XlsWorksheetBase sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("");

        int count = sheet.Shapes.Count;

        if (count == 0 && sheet is IWorksheet && !sheet.UnknownVmlShapes)
        {
            if (m_drawingRelationId != null)
            {
                m_relations.Remove(m_drawingRelationId);
                m_drawingRelationId = null;
            }
            return;
        }

        if (count == 0 && !sheet.UnknownVmlShapes)
            return;

        SerializeVml(sheet);

        // The drawing relation is removed when SerializeDrawing writes nothing, for example when
        // every shape is VML-only.
        if (!SerializeDrawing(sheet) && m_drawingRelationId != null)
        {
            m_relations.Remove(m_drawingRelationId);
            m_drawingRelationId = null;
        }

        SerializeControlProperties(sheet);
    }

    private bool SerializeDrawing(XlsWorksheetBase sheet)
    {
        return WriteDrawingShapes(sheet, Relations, m_drawingRelationId, "", "");
    }

    /// <summary>
    /// Writes a drawing part only when shapes remain beyond the VML ones and the autofilters, or
    /// when alternate-content shapes exist. For example, 5 shapes with 2 VML and 1 autofilter
    /// leaves 2, so the part is written; 3 shapes with 2 VML and 1 autofilter leaves 0, so it is
    /// skipped. Returns whether a part was written.
    /// </summary>
    public bool WriteDrawingShapes(XlsWorksheetBase sheet, RelationsCollection relations, string relationId, string contentType, string relationType)
    {
        if (sheet == null)
            throw new ArgumentNullException("");

        ShapeList shapes = sheet.InnerShapes;
        XlsWorksheet worksheet = sheet as XlsWorksheet;
        int autoFilterCount = worksheet != null ? worksheet.AutoFilters.Count : 0;

        if (shapes.Count - sheet.VmlShapesCount - autoFilterCount <= 0 && !XlsxSerializer.HasAlternateContentShapes(shapes))
            return false;

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
        XlsxSerializer serializer = m_package.GetSerializer();

        serializer.WriteWorksheetDrawing(writer, shapes, this);

        writer.Flush();
        streamWriter.Flush();
        stream.Flush();

        // The name comes from GenerateDrawingName, which skips numbers already used in the
        // archive.
        string drawingName = GenerateDrawingName();
        m_package.GetArchive().AddEntry(drawingName, stream, true, FileAttributes.Archive);

        string drawingPath = "/" + drawingName;
        relations[relationId] = new Relation(drawingPath, relationType);
        m_package.GetContentTypes()[drawingPath] = contentType;

        // Relations left over from WriteShapePart are written beside this drawing part.
        if (m_commentRelations != null && m_commentRelations.Count > 0)
            WriteRelations(m_commentRelations, drawingName);

        return true;
    }

    /// <summary>
    /// Writes one small properties part for each VML control shape. The part name comes from a
    /// 1-based counter that advances only for controls, so the first control gets 1 even if other
    /// shapes come before it. The sheet's content stream is then scanned for the element carrying
    /// the control's shape id, and that element's relation id is pointed at the new part.
    /// </summary>
    private void SerializeControlProperties(XlsWorksheetBase sheet)
    {
        int count = sheet.Shapes.Count;
        int controlIndex = 1;

        for (int i = 0; i < count; i++)
        {
            XlsShape shape = sheet.Shapes[i] as XlsShape;

            if (!shape.VmlShape || !(shape is WorksheetShapeBase))
                continue;

            WorksheetShapeBase control = shape as WorksheetShapeBase;
            string objectType = "";
            CheckState checkState = control.CheckState;
            bool isLocked = control.IsTextLocked;
            int shapeId = control.ShapeId;

            string partName = "" + controlIndex + "";
            MemoryStream stream = new MemoryStream();
            StreamWriter streamWriter = new StreamWriter(stream);
            XmlWriter writer = UtilityMethods.CreateWriter(streamWriter, true);

            writer.WriteStartDocument(true);
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", "");
            writer.WriteAttributeString("", objectType);
            if (checkState == CheckState.Checked)
                writer.WriteAttributeString("", "");
            if (isLocked)
                writer.WriteAttributeString("", "");
            writer.WriteAttributeString("", "");
            writer.WriteEndElement();
            writer.WriteEndDocument();

            streamWriter.Flush();
            stream.Flush();
            m_package.GetArchive().AddEntry(partName, stream, true, FileAttributes.Archive);

            if (sheet.DataHolder.ContentStream != null)
            {
                sheet.DataHolder.ContentStream.Seek(0, SeekOrigin.Begin);
                XmlReader reader = UtilityMethods.CreateReader(sheet.DataHolder.ContentStream, true);

                if (!reader.IsEmptyElement)
                {
                    reader.Read();

                    // The scan stops at the first matching shape id, or at the closing element
                    // checked here.
                    while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "")
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
                        {
                            string shapeIdValue = string.Empty;
                            string controlRelationId = string.Empty;

                            if (reader.MoveToAttribute(""))
                                shapeIdValue = reader.Value;
                            if (reader.MoveToAttribute(""))
                                controlRelationId = reader.Value;

                            if (shapeId == int.Parse(shapeIdValue))
                            {
                                Relations[controlRelationId] = new Relation("/" + partName, "");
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
    /// When the sheet has no VML shapes, a relation left from load under m_vmlPartName is removed.
    /// Otherwise, the VML part is written with the VML shape serializers. Relations created while
    /// writing are collected into vmlRelations and written beside the part.
    /// </summary>
    private void SerializeVml(XlsWorksheetBase sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("");

        if (!sheet.HasVmlShapes)
        {
            if (m_vmlPartName != null)
            {
                m_relations.Remove(m_vmlPartName);
                m_vmlPartName = null;
            }
            return;
        }

        m_package.GetDefaultContentTypes()[VmlExtension] = "";
        XlsxSerializer serializer = m_package.GetSerializer();
        string vmlName = GenerateVmlName();
        RelationsCollection vmlRelations = new RelationsCollection();

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter, true);

        serializer.WriteWorkbookShapes(writer, (ShapeCollectionBase)sheet.InnerShapes, this, serializer.GetVmlShapeSerializers(), vmlRelations);

        streamWriter.Flush();
        stream.Flush();

        m_package.GetArchive().AddEntry(vmlName, stream, true, FileAttributes.Archive);
        Relations[m_vmlPartName] = new Relation("/" + vmlName, "");
        WriteRelations(vmlRelations, vmlName);
    }

    /// <summary>
    /// Defaults to this holder's Relations when no collection is passed. With no header/footer
    /// shapes, the stored id is removed only when the collection holds no relation for it.
    /// Otherwise, a new VML part is written, linked under m_headerFooterRelationId, and
    /// m_shapeRelations is written beside it.
    /// </summary>
    internal void WriteHeaderFooterShapes(XlsWorksheetBase sheet, RelationsCollection relations)
    {
        if (sheet == null)
            throw new ArgumentNullException("");

        XlsHeaderFooterShapeCollection shapes = sheet.InnerHeaderFooterShapes;

        if (relations == null)
            relations = Relations;

        if (shapes == null || shapes.Count == 0)
        {
            if (m_headerFooterRelationId != null && relations[m_headerFooterRelationId] == null)
                relations.Remove(m_headerFooterRelationId);
            return;
        }

        m_package.GetDefaultContentTypes()[VmlExtension] = "";
        XlsxSerializer serializer = m_package.GetSerializer();
        string vmlName = GenerateVmlName();

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter, true);

        serializer.WriteWorkbookShapes(writer, (ShapeCollectionBase)shapes, this, serializer.GetHeaderFooterShapeSerializers(), relations);

        streamWriter.Flush();
        stream.Flush();

        m_package.GetArchive().AddEntry(vmlName, stream, true, FileAttributes.Archive);
        relations[m_headerFooterRelationId] = new Relation("/" + vmlName, "");
        WriteRelations(m_shapeRelations, vmlName);
    }

    /// <summary>
    /// Same as SaveRelations, but the relations part name is derived from the given path instead of
    /// the sheet part.
    /// </summary>
    internal void WriteRelationsPart(string path)
    {
        if (m_relations == null || m_relations.Count <= 0)
            return;

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);

        m_package.GetSerializer().WriteRelations(writer, m_relations);

        writer.Flush();
        streamWriter.Flush();
        stream.Flush();

        int index = path.LastIndexOf('/');
        string relationsPath = path.Insert(index, "/" + "") + "";
        m_package.GetArchive().AddEntry(relationsPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Skips null or empty collections, but rejects an empty path first. A leading slash is
    /// trimmed, and index is moved back by one so it still points at the same '/'. For example, the
    /// last '/' of /xl/drawings/drawing1.xml is at 12, and it is at 11 after the trim. A path whose
    /// only '/' is the leading one, or that has no '/', leaves index at -1, and Insert throws.
    /// </summary>
    internal void WriteRelations(RelationsCollection relations, string path)
    {
        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(path);

        if (relations == null || relations.Count <= 0)
            return;

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);

        m_package.GetSerializer().WriteRelations(writer, relations);

        writer.Flush();
        streamWriter.Flush();
        stream.Flush();

        int index = path.LastIndexOf('/');
        if (path[0] == '/')
        {
            path = UtilityMethods.TrimLeadingSlash(path);
            index--;
        }

        string relationsPath = path.Insert(index, "/" + "") + "";
        m_package.GetArchive().AddEntry(relationsPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Serialize worksheet's comment
    /// </summary>
    private void SerializeComments(XlsWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("worksheet");

        XlsCommentsCollection comments = sheet.InnerComments;
        if (comments == null || comments.Count == 0)
            return;

        // Writes a comments part only when the sheet has comments. The relation is stored under
        // m_commentsRelationId, which ReadShapeRelations set on load.
        string commentsName = GenerateCommentsName();

        MemoryStream stream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(stream);
        XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
        XlsxSerializer serializer = m_package.GetSerializer();

        serializer.WriteDocument(writer, sheet);

        writer.Flush();
        streamWriter.Flush();
        stream.Flush();

        m_package.GetArchive().AddEntry(commentsName, stream, true, FileAttributes.Archive);
        Relations[m_commentsRelationId] = new Relation("/" + commentsName, "");
        m_package.GetContentTypes()["/" + commentsName] = "";
    }

    /// <summary>
    /// Advances the shared counter until the archive has no entry with the name. For example, with
    /// the counter at 2 and drawing3.xml already present, drawing3 is skipped and drawing4.xml is
    /// returned.
    /// </summary>
    private string GenerateDrawingName()
    {
        string fileName;
        do
        {
            int index = ++m_package.DrawingCount;
            fileName = string.Format(DrawingNameFormat, index);
        }
        while (m_package.GetArchive().FindIndex(fileName) != -1);

        return fileName;
    }

    /// <summary>
    /// Unlike GenerateDrawingName, this name is not checked against the archive; it relies only on
    /// the shared counter.
    /// </summary>
    private string GenerateVmlName()
    {
        int index = ++m_package.VmlDrawingCount;
        string fileName = string.Format(VmlDrawingNameFormat, index);
        return fileName;
    }

    private string GenerateCommentsName()
    {
        int index = ++m_package.CommentsCount;
        string fileName = string.Format(CommentsNameFormat, index);
        return fileName;
    }

    /// <summary>
    /// Writes nothing when the sheet has no list objects. Otherwise, it writes a wrapper element
    /// carrying the count, with one child per list object holding the relation id that
    /// AddListObjectRelation created for it. Only the writer is null-checked.
    /// </summary>
    internal void WriteListObjects(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("");

        IListObjects listObjects = sheet.InnerListObjects;
        int count = listObjects != null ? listObjects.Count : 0;

        if (count == 0)
            return;

        writer.WriteStartElement("");
        writer.WriteAttributeString("", count.ToString());

        for (int i = 0; i < count; i++)
        {
            IListObject listObject = listObjects[i];
            string relationId = AddListObjectRelation(listObject);
            writer.WriteStartElement("");
            writer.WriteAttributeString("", "", relationId);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The package stores the list object's part and returns its file name; Relations.Add returns
    /// the id it assigned to the new relation.
    /// </summary>
    private string AddListObjectRelation(IListObject listObject)
    {
        string fileName = m_package.AddListObject(listObject);
        Relation relation = new Relation("/" + fileName, "");
        return Relations.Add(relation);
    }

    /// <summary>
    /// An unknown relation id throws XmlException. The reader is advanced to the first element
    /// before shape parsing, and the part is queued for removal through the indexer.
    /// </summary>
    internal void ReadWorksheetPart(IWorksheet sheet, string relationId, string path)
    {
        Relation relation = m_relations[relationId];
        if (relation == null)
            throw new XmlException();

        string partName;
        XmlReader reader = m_package.GetPartReader(relation, path, out partName);
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        ShapeReader shapeReader = new ShapeReader();
        shapeReader.Read(reader, sheet);
        m_package.GetItemsToRemove()[partName] = null;
    }

    /// <summary>
    /// Parses a pivot table from each relation whose Type equals a fixed string and adds it to the
    /// sheet. Each source part is queued for removal. Its relation is removed from m_relations so
    /// that SaveRelations does not write it again; SerializePivotTable adds a new relation when
    /// saving.
    /// </summary>
    internal void LoadPivotTables(IWorksheet sheet, string path, RelationsCollection relations)
    {
        string partName = null;
        PivotTableCollection pivotTables = sheet.PivotTables;

        foreach (KeyValuePair<string, Relation> entry in relations)
        {
            if (entry.Value.Type != "")
                continue;

            XmlReader reader = m_package.GetPartReader(entry.Value, path, out partName);
            XlsPivotTable pivotTable = new XlsPivotTable((ParentContainer)((XlsWorksheet)sheet).AppImplementation, sheet);
            PivotTableLinker.ParsePivotTable(reader, pivotTable);
            pivotTables.AddPivotTable(pivotTable);

            m_package.GetItemsToRemove().Add(partName, null);
            m_relations.Remove(entry.Key);
        }
    }

    /// <summary>
    /// Starts from a memberwise copy, then binds the copy to another package and looks up the same
    /// entry name in that package's archive. The relation collections and streams are deep-copied.
    /// The conditional-format bytes are copied with the source rewound to position 0 afterwards.
    /// m_chartRelations and m_pivotTableParts are not copied, so the clone and the source share
    /// those dictionaries.
    /// </summary>
    internal WorksheetDataHolder Clone(ChartContext package)
    {
        WorksheetDataHolder clone = (WorksheetDataHolder)MemberwiseClone();
        clone.m_package = package;

        if (m_part != null)
            clone.m_part = package.GetArchive().FindEntry(m_part.FileName);

        clone.m_relations = (RelationsCollection)ObjectCloner.Clone(m_relations);
        clone.m_commentRelations = (RelationsCollection)ObjectCloner.Clone(m_commentRelations);
        clone.m_shapeRelations = (RelationsCollection)ObjectCloner.Clone(m_shapeRelations);

        if (m_cfStream != null)
        {
            byte[] data = new byte[m_cfStream.Length];
            m_cfStream.Position = 0;
            m_cfStream.Read(data, 0, data.Length);
            m_cfStream.Position = 0;
            clone.m_cfStream = new MemoryStream(data);
        }

        clone.m_startStream = (MemoryStream)ObjectCloner.Clone(m_startStream);
        clone.m_contentStream = ObjectCloner.Clone(m_contentStream);
        return clone;
    }

    /// <summary>
    /// Drops the stream references without closing them, and disposes the package given at
    /// construction or to Clone.
    /// </summary>
    public void Dispose()
    {
        m_part = null;
        m_cfStream = null;
        m_startStream = null;
        m_package.Dispose();
        GC.SuppressFinalize(this);
    }

    #endregion
}
