/*
 * Reads one sheet part of a spreadsheet package into the worksheet model, and later writes that
 * sheet back together with the parts that hang off it: drawings, VML drawings, comments, embedded
 * objects, charts, control property parts and pivot tables. On load, SaveWorksheetXml reads the
 * sheet's relations and XML and keeps two streams filled by the reader. The other reading methods
 * then resolve single relations against _worksheetRels. On save, SaveWorksheet or SaveChart write
 * the sheet XML into the part's stream and add each dependent part to the package with a relation
 * in SheetRelations; UpdateWorksheetPart then writes those relations, so it runs last. Part-name
 * counters live on the shared ImagePartWriter, so each serializer of one package continues
 * numbering where the previous one stopped.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// Keeps per-sheet state between reading and writing: the sheet part, three relation collections,
/// the relation ids found while reading, and the streams that ReadWorksheet fills through ref
/// parameters and WriteWorksheet receives back on save.
/// </summary>
internal class XlsxWorkSheetSerializator : IDisposable
{
	#region Constants

	/// <summary>
	/// The {0} is replaced by VmlDrawingCount from the data holder; for example, index 3 gives
	/// xl/drawings/vmlDrawing3.vml.
	/// </summary>
	private const string VmlDrawingMask = @"xl/drawings/vmlDrawing{0}.vml";
	/// <summary>
	/// Filled by GenerateCommentsName from the shared CommentsCount, so comments parts of different
	/// sheets get increasing numbers.
	/// </summary>
	private const string CommentsMask = @"xl/comments{0}.xml";
	/// <summary>
	/// Filled by DoCreateWorksheetDrawingName, which also skips numbers whose entry already exists
	/// in the package.
	/// </summary>
	private const string DrawingMask = @"xl/drawings/drawing{0}.xml";
	/// <summary>
	/// Registered as both key and value in the default content types whenever a VML drawing is
	/// written.
	/// </summary>
	private const string DefaultExtension = "vml";

	#endregion

	#region Fields

	/// <summary>
	/// Sheet part being read or written. SaveWorksheetXml sets it to null when it finishes, so Part
	/// must be set again before any call that reads m_worksheetPart.Name.
	/// </summary>
	private CustomPropertyPart m_worksheetPart;
	private ImagePartWriter _dataHolder;
	/// <summary>
	/// Set by ReadWorksheet through a ref parameter. It is handed to WriteWorksheet on save, and
	/// ReadConditionalFormats consumes it once, closing it and setting it to null.
	/// </summary>
	private MemoryStream _dataStream;
	private string _targetName;
	private string _contentType;
	/// <summary>
	/// Created lazily by SheetRelations. Several methods read this field directly and return early
	/// or fail when it is still null.
	/// </summary>
	private RelationsCollection _worksheetRels = null;
	private RelationsCollection _objectRels = null;
	private RelationsCollection _drawingRels = null;
	private string _vmlPartName = null;
	private string _drawingPartName = null;
	private string _commentsPartName = null;
	private string _chartPartName = null;
	private Stream _contentStream = null;

	/// <summary>
	/// Keyed by the sheet part path. It holds the relations that IndexRelationsByPath selected,
	/// which SaveSheetRelationsFor later reads as pivot tables.
	/// </summary>
	private Dictionary<string, RelationsCollection> _pivotTableRelList = null;
	/// <summary>
	/// Key is the pivot table name,
	/// value is the relation id and the part name joined by a colon.
	/// </summary>
	private Dictionary<string, string> m_dicPivotTableNameRelaId = null;
	/// <summary>
	/// Created empty so that ReadWorksheet receives a non-null ref. ReadWorksheet may replace it,
	/// and the result is passed back to WriteWorksheet on save.
	/// </summary>
	private MemoryStream _extensionStream = new MemoryStream();

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes new instance of <see cref="XlsxWorkSheetSerializator"/> class.
	/// </summary>
	/// <param name="dataHolder">Holds books data.</param>
	/// <param name="part">Relation of the sheet part.</param>
	/// <param name="sAddChartContentType">Path of the sheet part.</param>
	public XlsxWorkSheetSerializator(ImagePartWriter dataHolder, PackageRelationship2 part, string sAddChartContentType)
	{
		// Both arguments are checked before CreatePart runs, so no part is created for bad input.
		if (dataHolder == null)
			throw new ArgumentNullException("dataHolder");
		if (part == null)
			throw new ArgumentNullException("Part");

		// The part is built from the relation and the given content type, then kept as the part
		// this serializer reads or writes.
		m_worksheetPart = dataHolder.CreatePart(part, sAddChartContentType);
		_dataHolder = dataHolder;
	}

	/// <summary>
	/// Initializes new instance of <see cref="XlsxWorkSheetSerializator"/> class.
	/// </summary>
	/// <param name="dataHolder">Holds books data.</param>
	/// <param name="saver">Sheet part.</param>
	public XlsxWorkSheetSerializator(ImagePartWriter dataHolder, CustomPropertyPart saver)
	{
		if (saver == null)
			throw new ArgumentNullException("saver");

		// The part is used as given; only saver is checked in this constructor.
		m_worksheetPart = saver;
		_dataHolder = dataHolder;
	}
	#endregion

	#region Properties

	public ImagePartWriter Package
	{
		get { return _dataHolder; }
	}

	public CustomPropertyPart Part
	{
		get { return m_worksheetPart; }
		set { m_worksheetPart = value; }
	}

	public string TargetName
	{
		get { return _targetName; }
		set { _targetName = value; }
	}

	public string ContentType
	{
		get { return _contentType; }
		set { _contentType = value; }
	}

	/// <summary>
	/// Gets worksheet relation collection.
	/// </summary>
	public RelationsCollection SheetRelations
	{
		// Created on first access, so code that adds a relation through this property never sees
		// null. Code that uses _worksheetRels directly can still see null.
		get
		{
			if (_worksheetRels == null)
				_worksheetRels = new RelationsCollection();
			return _worksheetRels;
		}
	}

	public RelationsCollection ObjectRelations
	{
		get
		{
			if (_objectRels == null)
				_objectRels = new RelationsCollection();
			return _objectRels;
		}
	}

	public RelationsCollection DrawingRelations
	{
		get
		{
			if (_drawingRels == null)
				_drawingRels = new RelationsCollection();
			return _drawingRels;
		}
	}

	public string VmlPartName
	{
		get { return _vmlPartName; }
		set { _vmlPartName = value; }
	}

	public string DrawingPartName
	{
		get { return _drawingPartName; }
		set { _drawingPartName = value; }
	}

	public string CommentsPartName
	{
		get { return _commentsPartName; }
		set { _commentsPartName = value; }
	}

	public string ChartPartName
	{
		get { return _chartPartName; }
		set { _chartPartName = value; }
	}

	public Stream ContentStream
	{
		get { return _contentStream; }
		set { _contentStream = value; }
	}

	#endregion

	#region Methods

	#region Reading

	public void ReadConditionalFormats(List<ConditionalFormatEntry> formats, XlsWorksheet worksheet)
	{
		// Returns when reading left no buffered data. Because the stream is released below, a
		// second call also returns here.
		if (_dataStream == null || _dataStream.Length == 0)
			return;

		// Rewinds so the XML reader starts at the beginning of the buffered content.
		_dataStream.Position = 0;
		WorksheetXmlReader reader = _dataHolder.GetWorksheetReader();
		XmlReader xmlReader = UtilityMethods.CreateReader(_dataStream);
		// An empty LocalName means the reader is not yet on a named node, so it is advanced once
		// before the formats are parsed.
		if (xmlReader.LocalName == "")
			xmlReader.Read();

		reader.ReadConditionalFormats(xmlReader, worksheet.ConditionalFormats, formats);
		// Closing and nulling the buffer makes this a one-time step; later calls return at the
		// first check.
		xmlReader.Close();
		_dataStream.Close();
		_dataStream = null;
	}

	/// <summary>
	/// Loads the sheet rather than saving it. The relations part is read first so that relation
	/// lookups during and after parsing work, then the sheet XML is parsed into worksheet.
	/// </summary>
	public void SaveWorksheetXml(XlsWorksheet worksheet, Dictionary<int, int> styles)
	{
		WorksheetXmlReader reader = _dataHolder.GetWorksheetReader();
		string partName = m_worksheetPart.Name;
		// The folder is everything before the last '/'; for example, xl/worksheets/sheet1.xml
		// gives xl/worksheets. The same index is where the relations path is built.
		int lastSlashIndex = partName.LastIndexOf('/');
		string folder = partName.Substring(0, lastSlashIndex);
		string relationsFile = partName.Insert(lastSlashIndex, "/" + "") + "";
		CustomPropertyPart relationsPart = _dataHolder.GetPackage().FindPart(relationsFile);

		XmlReader xmlReader;
		// When no relations part exists, _worksheetRels keeps its previous value, which is null on
		// a fresh instance.
		if (relationsPart != null)
		{
			xmlReader = UtilityMethods.CreateReader(relationsPart.DataStream);
			_worksheetRels = reader.ReadRelations(xmlReader);
			// ItemPath records where these relations came from; IndexRelationsByPath copies it
			// onto the subset it builds.
			if (_worksheetRels != null)
				_worksheetRels.ItemPath = relationsFile;
		}

		m_worksheetPart.SetLoading(true);
		xmlReader = UtilityMethods.CreateReader(m_worksheetPart.DataStream);
		// Both streams are passed by ref, so ReadWorksheet can replace them. Their new values are
		// what SerializeWorksheet and ReadConditionalFormats use later.
		reader.ReadWorksheet(xmlReader, worksheet, folder, ref _extensionStream, ref _dataStream,
			_dataHolder.GetParseOptions(), _dataHolder.GetProcessedParts(), styles);

		// Only sheets that have relations get a pivot index; otherwise SaveSheetRelationsFor
		// returns without work.
		if (_worksheetRels != null && _worksheetRels.Count > 0)
			IndexRelationsByPath(partName);

		// The sheet part and its relations part are both added to the holder's processed parts,
		// keyed by name.
		_dataHolder.GetProcessedParts().Add(m_worksheetPart.Name, null);
		_dataHolder.GetProcessedParts().Add(relationsFile, null);
		// Clearing the part here means any later call that needs the part name, such as
		// SaveShapeRelations or SaveEmbeddedObject, requires Part to be set again first.
		m_worksheetPart = null;
	}

	/// <summary>
	/// Builds a new map on each call, so only the latest path is kept. It holds the subset of sheet
	/// relations matched by type, together with the sheet's ItemPath.
	/// </summary>
	internal void IndexRelationsByPath(string path)
	{
		_pivotTableRelList = new Dictionary<string, RelationsCollection>();
		RelationsCollection pivotTableRels = new RelationsCollection();

		foreach (KeyValuePair<string, PackageRelationship2> relation in _worksheetRels)
		{
			if (relation.Value.Type == "")
				pivotTableRels.AddRelation(relation.Value);

			pivotTableRels.ItemPath = _worksheetRels.ItemPath;
		}

		_pivotTableRelList.Add(path, pivotTableRels);
	}

	/// <summary>
	/// Reads the pivot tables for each indexed sheet path. It passes the folder of the path so that
	/// relative targets resolve; for example, xl/worksheets/sheet1.xml gives xl/worksheets.
	/// </summary>
	internal void SaveSheetRelationsFor(IWorksheet worksheet)
	{
		// Returns without work when IndexRelationsByPath never ran or found nothing to index.
		if (_pivotTableRelList == null || _pivotTableRelList.Count <= 0)
			return;

		foreach (KeyValuePair<string, RelationsCollection> pair in _pivotTableRelList)
		{
			string path = pair.Key;
			int lastSlashIndex = path.LastIndexOf('/');
			string folder = path.Substring(0, lastSlashIndex);
			ReadPivotTables(worksheet, folder, pair.Value);
		}
	}

	/// <summary>
	/// Loads a chart sheet. Its relations replace _worksheetRels, then the part XML is read into
	/// chart. m_worksheetPart must be set before this call.
	/// </summary>
	internal void LoadChartRelations(XlsChart chart)
	{
		WorksheetXmlReader reader = _dataHolder.GetWorksheetReader();
		string partName = m_worksheetPart.Name;
		string relationsFile = ImagePartWriter.GetRelationsPath(partName);
		_worksheetRels = _dataHolder.ReadRelations(relationsFile);
		XmlReader xmlReader = UtilityMethods.CreateReader(m_worksheetPart.DataStream);
		reader.ReadChartsheet(xmlReader, chart);
	}

	/// <summary>
	/// Reads drawing part and returns its relations.
	/// </summary>
	/// <param name="shapes">Shapes that receive the drawing content.</param>
	/// <param name="drawingFile">Relation id of the drawing.</param>
	/// <param name="relations">Relations that hold the drawing relation.</param>
	public RelationsCollection SaveShapeRelations(ShapeCollectionBase shapes, string drawingFile,
	                                              RelationsCollection relations)
	{
		// Reads a drawing part into shapes and returns the drawing's own relations. The name
		// starts with Save, but the method reads.
		if (shapes == null)
			throw new ArgumentNullException("");

		RelationsCollection unknownRels = null;

		// Falls back to the sheet's relations. With neither available, it returns null without
		// reading anything.
		if (relations == null)
			relations = _worksheetRels;
		if (relations == null)
			return unknownRels;

		// drawingFile is a relation id, not a path; an id that is not found throws
		// ArgumentException.
		PackageRelationship2 relation = relations[drawingFile];
		if (relation == null)
			throw new ArgumentException("");

		// Path.GetDirectoryName returns platform separators, so backslashes are turned back into
		// '/'. For example, xl\worksheets becomes xl/worksheets.
		string folder = Path.GetDirectoryName(m_worksheetPart.Name);
		folder = folder.Replace('\\', '/');
		string drawingPath;
		XmlReader xmlReader = _dataHolder.CreateReader(relation, folder, out drawingPath);
		// The drawing's own relations are read before the drawing is parsed. They are passed to
		// the reader and also returned to the caller.
		string relationsFile = ImagePartWriter.GetRelationsPath(drawingPath);
		unknownRels = _dataHolder.ReadRelations(relationsFile);
		// Keeps only the folder of the drawing, so xl/drawings/drawing1.xml becomes xl/drawings
		// for resolving the drawing's relative targets.
		int lastSlashIndex = drawingPath.LastIndexOf('/');
		if (lastSlashIndex >= 0)
			drawingPath = drawingPath.Substring(0, lastSlashIndex);

		_dataHolder.GetWorksheetReader().ReadDrawing(xmlReader, shapes, unknownRels, drawingPath);

		// Comments are read only when the worksheet already counts some. FindRelationByType stores
		// the matched id in _commentsPartName, which SerializeComments later reuses as the
		// relation key. Without a matching relation, the comments collection is cleared.
		XlsWorksheet worksheet = shapes.Worksheet;
		if (worksheet != null)
		{
			IComments comments = worksheet.Comments;
			int commentsCount = comments != null ? comments.Count : 0;
			if (commentsCount > 0)
			{
				PackageRelationship2 commentsRelation = _worksheetRels.FindRelationByType("", out _commentsPartName);
				if (commentsRelation != null)
				{
					xmlReader = _dataHolder.CreateReader(commentsRelation, folder);
					_dataHolder.GetWorksheetReader().ReadComments(xmlReader, worksheet);
				}
				else
				{
					(worksheet.Comments as XlsCommentsCollection).Clear();
				}
			}
		}

		return unknownRels;
	}

	/// <summary>
	/// Loads an embedded object's bytes and metadata into obj. It returns silently when the sheet
	/// has no relations, but throws for an unknown relation id.
	/// </summary>
	internal void SaveEmbeddedObject(XlsWorksheetBase worksheet, string relationId, OleObject obj)
	{
		if (worksheet == null)
			throw new ArgumentNullException("");

		if (_worksheetRels == null)
			return;

		PackageRelationship2 relation = _worksheetRels[relationId];
		if (relation == null)
			throw new ArgumentException("");

		string folder = Path.GetDirectoryName(m_worksheetPart.Name);
		folder = folder.Replace('\\', '/');
		byte[] data = worksheet.DataHolder.GetPackageReader().ReadBytes(relation, folder, false);
		// The relation target is relative to the sheet folder. Combining the two gives the package
		// path, and the form with a leading '/' is used to look up the content type.
		string path = relation.Target;
		path = ImagePartWriter.CombinePath(folder, path);
		path = path.Replace('\\', '/');
		string contentType = _dataHolder.GetContentType("/" + path);
		obj.ContentType = contentType;
		obj.RelationType = relation.Type;

		// The data is marked as package data with empty native data. SerializeUnknownPart
		// therefore writes DataStream unchanged instead of rebuilding it with CreateOlePackage.
		obj.DataStream = new MemoryStream(data);
		obj.DataStream.Position = 0;
		obj.IsPackageData = true;
		obj.NativeData = new byte[0];
		obj.FileName = Path.GetFileName(path);
	}

	/// <summary>
	/// Looks up the relation id and delegates to SavePart. An unknown id reaches SavePart as null
	/// and throws there.
	/// </summary>
	public void SaveNamedPart(XlsWorksheetBase worksheet, string relationId, Dictionary<string, object> parts)
	{
		if (worksheet == null)
			throw new ArgumentNullException("");

		if (_worksheetRels == null)
			return;

		PackageRelationship2 relation = _worksheetRels[relationId];
		SavePart(worksheet, relation, parts);
	}

	/// <summary>
	/// Reads a VML drawing part into worksheet, then removes the part and its relations part from
	/// the package. On save, SerializeVmlDrawing writes new ones.
	/// </summary>
	public void SavePart(XlsWorksheetBase worksheet, PackageRelationship2 relation, Dictionary<string, object> parts)
	{
		if (relation == null)
			throw new ArgumentException("");

		string folder = Path.GetDirectoryName(m_worksheetPart.Name);
		folder = folder.Replace('\\', '/');
		XmlReader xmlReader = _dataHolder.CreateReader(relation, folder);
		string vmlFile = ImagePartWriter.CombinePath(folder, relation.Target);
		WorksheetXmlReader reader = _dataHolder.GetWorksheetReader();
		string relationsFile = ImagePartWriter.GetRelationsPath(vmlFile);
		// The VML part's relations replace _objectRels only when they exist, so relations from an
		// earlier read are kept when this part has none.
		RelationsCollection vmlRels = _dataHolder.ReadRelations(relationsFile);
		if (vmlRels != null)
			_objectRels = vmlRels;

		string vmlName;
		ImagePartWriter.GetPartName(vmlFile, out vmlName);
		List<string> removedRelations = new List<string>();
		// removedRelations receives the relation ids that the VML reader reports; they are dropped
		// from _objectRels below.
		reader.ReadVmlDrawing(xmlReader, worksheet, vmlName, removedRelations, parts);
		ZipPackage package = _dataHolder.GetPackage();
		package.RemoveEntry(relationsFile);
		package.RemoveEntry(vmlFile);

		if (_objectRels == null)
			return;

		// Removing these ids keeps SaveVmlShapes from writing them again as drawing relations.
		for (int i = 0; i < removedRelations.Count; i++)
		{
			string relationId = removedRelations[i];
			_objectRels.Remove(relationId);
		}
	}

	/// <summary>
	/// Reads one related part by relation id into worksheet. An unknown id raises XmlException, so
	/// it is treated like malformed content.
	/// </summary>
	internal void ReadWorksheetPart(IWorksheet worksheet, string relationId, string folder)
	{
		PackageRelationship2 relation = _worksheetRels[relationId];
		if (relation == null)
			throw new XmlException();

		string partPath;
		XmlReader xmlReader = _dataHolder.OpenPartReader(relation, folder, out partPath);
		// Skips the declaration, whitespace and other non-element nodes, so SheetXmlPartReader
		// starts on the root element.
		while (xmlReader.NodeType != XmlNodeType.Element)
			xmlReader.Read();

		SheetXmlPartReader partReader = new SheetXmlPartReader();
		partReader.Read(xmlReader, worksheet);
		// Marks the resolved part path as processed in the holder's set of processed parts.
		_dataHolder.GetProcessedParts()[partPath] = null;
	}

	/// <summary>
	/// Each relation whose type matches is parsed into a new XlsPivotTable and added to the sheet.
	/// It is also removed from _worksheetRels, so UpdateWorksheetPart does not write it again;
	/// SerializePivotTable adds fresh relations on save.
	/// </summary>
	internal void ReadPivotTables(IWorksheet worksheet, string folder, RelationsCollection relations)
	{
		string partPath = null;
		PivotTableCollection pivotTables = worksheet.PivotTables;

		foreach (KeyValuePair<string, PackageRelationship2> relation in relations)
		{
			if (relation.Value.Type != "")
				continue;

			XmlReader xmlReader = _dataHolder.OpenPartReader(relation.Value, folder, out partPath);
			_ = worksheet.Workbook.PivotCaches;
			// The cast requires worksheet to be an XlsWorksheet; any other IWorksheet
			// implementation throws InvalidCastException here.
			XlsPivotTable pivotTable = new XlsPivotTable((AppContext)((XlsWorksheet)worksheet).AppImplementation, worksheet);
			PivotCacheLinker.ReadPivotTable(xmlReader, pivotTable);
			pivotTables.AddPivotTable(pivotTable);
			// The pivot part path is recorded as processed once it has been read.
			_dataHolder.GetProcessedParts().Add(partPath, null);
			_worksheetRels.Remove(relation.Key);
		}
	}

	#endregion

	#region Public

	/// <summary>
	/// Serializes <see cref="XlsWorksheet"/> object to xlsx stream.
	/// </summary>
	/// <param name="worksheet">Worksheet that must be serialized.</param>
	/// <param name="sst">Style indexes.</param>
	/// <param name="pivotaches">Part names of the pivot caches.</param>
	public void SaveWorksheet(XlsWorksheet worksheet, Dictionary<int, int> sst, Dictionary<XlsPivotCache, string> pivotaches)
	{
		// The order matters. Each step below may add relations to SheetRelations, and
		// UpdateWorksheetPart writes them all, so it stays last. SerializeComments relies on
		// _commentsPartName having been set while reading.
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");

		SerializeWorksheet(worksheet, sst);
		SerializeDrawings(worksheet);
		SerializeComments(worksheet);
		SaveHeaderFooterShapes(worksheet, null);
		SerializeUnknownParts(worksheet);

		SerializePivotTables(worksheet, pivotaches);
		UpdateWorksheetPart();
	}

	/// <summary>
	/// Serializes embedded OLE objects.
	/// </summary>
	/// <param name="worksheet">Worksheet that must be serialized.</param>
	private void SerializeUnknownParts(XlsWorksheet worksheet)
	{
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");

		// Returns at once when there are no OLE objects; otherwise only objects with the Embed
		// link type get a package entry.
		if (!worksheet.HasOleObjects)
			return;

		OleObjectCollection oleObjectCollection = (OleObjectCollection)worksheet.OleObjects;
		foreach (OleObject obj in oleObjectCollection)
		{
			if (obj.LinkType == OleLinkType.Embed)
				SerializeUnknownPart(worksheet, obj);
		}
	}

	/// <summary>
	/// Serializes embedded OLE object.
	/// </summary>
	/// <param name="worksheet">Worksheet that must be serialized.</param>
	/// <param name="obj">OLE object.</param>
	private void SerializeUnknownPart(XlsWorksheet worksheet, OleObject obj)
	{
		System.IO.MemoryStream stream = null;

		string fileName;
		XlsxPartWriter writer = _dataHolder.GetWriter();

		// A missing file name is generated and stored on the object, so the same name is used for
		// the entry, the relation and the content type.
		if (obj.FileName == null)
			obj.FileName = ContentTypeNames.GenerateOleFileName();

		fileName = "" + obj.FileName;

		// Objects loaded by SaveEmbeddedObject already hold package bytes. All others are rebuilt
		// from their stored data by CreateOlePackage.
		if (!obj.IsPackageData)
			stream = (MemoryStream)CreateOlePackage(obj, writer);
		else
			stream = (MemoryStream)obj.DataStream;

		_dataHolder.GetPackage().AddEntry(fileName, stream, true, FileAttributes.Archive);
		// The relation is keyed by the object's own RelationId, so the id that the sheet XML uses
		// for this object points to the new entry.
		SheetRelations[obj.RelationId] = new PackageRelationship2("/" + fileName, obj.RelationType);
		// The content type override is keyed by the path with a leading '/', the same form the
		// relation target uses.
		_dataHolder.GetContentTypeOverrides()["/" + fileName] = obj.ContentType;
	}

	/// <summary>
	/// Builds package stream of OLE object.
	/// </summary>
	private Stream CreateOlePackage(OleObject obj, XlsxPartWriter writer)
	{
		// Copies every entry of the storage named after obj.FileName into a new archive whose root
		// entry gets the package class id. It returns that archive saved into a MemoryStream
		// rewound to position 0. A null DataStream throws.
		string storageName = obj.FileName;
		if (obj.DataStream == null)
			throw new Exception("");

		// Rewinds so the source archive is parsed from the start, even after earlier reads of the
		// stream.
		obj.DataStream.Position = 0;

		EmbeddedArchive source = new EmbeddedArchive(obj.DataStream);
		ArchiveEntryList entries = source.GetRoot().OpenStorage(storageName);
		EmbeddedArchive target = new EmbeddedArchive();
		target.GetDirectory().GetEntries()[0].SetClassId(ContentTypeNames.GetPackageClassId());

		string[] names = entries.GetEntryNames();
		for (int i = 0; i < names.Length; i++)
		{
			ArchiveEntry targetEntry = target.GetRoot().CreateEntry(names[i]);
			ArchiveEntry sourceEntry = entries.OpenEntry(names[i]);
			// Each entry is copied as one buffer sized by the source entry's Length.
			byte[] buffer = new byte[sourceEntry.Length];
			sourceEntry.Read(buffer, 0, buffer.Length);
			targetEntry.Write(buffer, 0, buffer.Length);
			sourceEntry.Close();
			sourceEntry.Dispose();
			targetEntry.Close();
			targetEntry.Dispose();
		}

		MemoryStream result = new MemoryStream();
		target.Save(result);
		target.Dispose();
		result.Position = 0;
		return result;
	}

	/// <summary>
	/// Serializes chart object.
	/// </summary>
	/// <param name="chart">Chart object that must be serialized.</param>
	public void SaveChart(XlsChart chart)
	{
		// For chart sheets: the chart sheet XML with its drawing and chart, then the VML and
		// header/footer drawings, and the relations part last.
		if (chart == null)
			throw new ArgumentNullException("chart");

		SerializeChartsheet(chart);
		SerializeVmlDrawing((XlsWorksheetBase)chart);
		SaveHeaderFooterShapes(chart, null);
		UpdateWorksheetPart();
	}

	#endregion

	#region Private 1

	/// <summary>
	/// Serializes worksheet xml.
	/// </summary>
	private void SerializeWorksheet(XlsWorksheet worksheet, Dictionary<int, int> sst)
	{
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");

		// The sheet XML goes to a ZipEntryStream that calls back into the application's
		// OnZipWrite. That stream becomes the part's DataStream instead of being added as a
		// package entry here.
		XlsxPartWriter serializer = _dataHolder.GetWriter();
		ZipEntryStream stream = new ZipEntryStream(new ZipPackage.ZipWriteCallback(worksheet.AppImplementation.OnZipWrite));
		StreamWriter streamWriter = new StreamWriter(stream);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		// The two streams from reading are handed back to the writer together with the style map.
		serializer.WriteWorksheet(writer, worksheet, _extensionStream, _dataStream, sst);
		writer.Flush();
		stream.Flush();
		m_worksheetPart.DataStream = stream;
	}

	/// <summary>
	/// Serializes chart sheet xml and its drawing.
	/// </summary>
	private void SerializeChartsheet(XlsChart chart)
	{
		if (chart == null)
			throw new ArgumentNullException("chart");

		// The drawing name and relation id are allocated before the XML is written, because the
		// chart sheet XML refers to the drawing by that id. Calling SheetRelations also creates
		// _worksheetRels, so the field access on the next line is not null.
		string drawingFile = DoCreateWorksheetDrawingName();
		string drawingId = SheetRelations.GenerateRelationId();
		_worksheetRels[drawingId] = new PackageRelationship2("/" + drawingFile, "");
		_dataHolder.GetContentTypeOverrides()["/" + drawingFile] = "";

		ChartXmlWriter chartWriter = new ChartXmlWriter();
		ZipEntryStream stream = new ZipEntryStream(new ZipPackage.ZipWriteCallback(chart.AppImplementation.OnZipWrite));
		StreamWriter streamWriter = new StreamWriter(stream);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		chartWriter.WriteChartsheet(writer, chart, drawingId);
		writer.Flush();
		stream.Flush();
		m_worksheetPart.DataStream = stream;

		// The relations form a chain from sheet to drawing to chart. The drawing's relations part
		// is written only after SerializeChartPart has stored the chart relation in it.
		RelationsCollection drawingRels = new RelationsCollection();
		string chartId = SerializeChartDrawing(chart, drawingFile, drawingRels);
		SerializeChartPart(chart, drawingRels, chartId);
		WriteRelationsPart(drawingRels, drawingFile);
	}

	private void SerializeChartPart(XlsChart chart, RelationsCollection relations, string relationId)
	{
		// The chart's part name comes from ChartWriter. The relation and the content type override
		// use it as returned, while the package entry uses it without a leading '/'.
		string chartFile = ChartWriter.GetChartPartName(this, chart);
		relations[relationId] = new PackageRelationship2(chartFile, "");
		_dataHolder.GetContentTypeOverrides()[chartFile] = "";

		MemoryStream chartMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(chartMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		ChartXmlWriter chartWriter = new ChartXmlWriter();

		// A chart without its own data holder is registered with this holder under its part name
		// before it is written.
		if (chart.DataHolder == null)
			_dataHolder.RegisterChart(chart, chartFile);

		chartWriter.WriteChart(writer, chart, chartFile);
		writer.Flush();
		streamWriter.Flush();
		chartFile = UtilityMethods.RemoveLeadingSlash(chartFile);
		_dataHolder.GetPackage().AddEntry(chartFile, chartMS, true, FileAttributes.Archive);
		// The chart's own relations are written next to the chart part; nothing is written when
		// the chart has none.
		WriteRelationsPart(chart.Relations, chartFile);
	}

	/// <summary>
	/// Writes the drawing that hosts a chart sheet's chart and returns the relation id it used.
	/// That id maps to null until SerializeChartPart stores the real relation under it.
	/// </summary>
	private string SerializeChartDrawing(XlsChart chart, string drawingFile, RelationsCollection relations)
	{
		if (chart == null)
			throw new ArgumentNullException("");
		if (relations == null)
			throw new ArgumentNullException();
		// A null or empty drawing name throws before any relation is reserved.
		if (drawingFile == null || drawingFile.Length == 0)
			throw new ArgumentOutOfRangeException("");

		_ = chart.InnerShapesBase;
		string relationId = relations.GenerateRelationId();
		relations[relationId] = null;

		MemoryStream drawingMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(drawingMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		ChartXmlWriter chartWriter = new ChartXmlWriter();
		chartWriter.WriteDrawing(writer, chart, relationId);
		writer.Flush();
		streamWriter.Flush();
		_dataHolder.GetPackage().AddEntry(drawingFile, drawingMS, true, FileAttributes.Archive);
		return relationId;
	}

	/// <summary>
	/// Serializes pivot tables sheet.
	/// </summary>
	/// <param name="worksheet">worksheet instance.</param>
	/// <param name="pivotches">Part names of the pivot caches.</param>
	private void SerializePivotTables(XlsWorksheet worksheet, Dictionary<XlsPivotCache, string> pivotches)
	{
		PivotTablesCollection pivotTables = worksheet.InnerPivotTables;
		if (pivotTables != null && pivotTables.Count > 0)
		{
			// The count is read once before the loop; each pivot table is written with its cache
			// part names.
			for (int i = 0, count = pivotTables.Count; i < count; i++)
				SerializePivotTable((XlsPivotTable)(object)pivotTables[i], pivotches);
		}
	}

	/// <summary>
	///  Serializes pivot table.
	/// </summary>
	/// <param name="pivotTable">pivot table instance.</param>
	/// <param name="pivotches">Part names of the pivot caches.</param>
	private void SerializePivotTable(XlsPivotTable pivotTable,
									 Dictionary<XlsPivotCache, string> pivotches)
	{
		if (pivotTable == null)
			throw new ArgumentNullException("");

		string relationId = "";
		string partName = "";

		// A pivot table already written by this serializer reuses its relation id and part name,
		// stored as "id:part". For example, rId4:xl/pivotTables/pivotTable2.xml splits into rId4
		// and the path. A value that does not split into exactly two pieces leads to new ones.
		if (m_dicPivotTableNameRelaId == null)
			m_dicPivotTableNameRelaId = new Dictionary<string, string>();

		if (m_dicPivotTableNameRelaId.ContainsKey(pivotTable.Name))
		{
			string s = m_dicPivotTableNameRelaId[pivotTable.Name];
			string[] parStr = s.Split(':');
			if (parStr.Length == 2)
			{
				relationId = parStr[0];
				partName = parStr[1];
			}
		}

		if (string.IsNullOrEmpty(relationId))
		{
			relationId = SheetRelations.GenerateRelationId();
			partName = _dataHolder.GeneratePivotTablePartName();
		}

		MemoryStream pivotTableStream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateWriter(pivotTableStream, Encoding.UTF8);

		// Before the table is written, each report filter is pushed into the pivot fields. New
		// filters that hold a selection move their field to the page axis, and item hidden flags
		// or item indexes are set to match the selected values.
		for (int i = 0; i < pivotTable.ReportFilters.Count; i++)
		{
			PivotReportFilter tempPageField = pivotTable.ReportFilters[i];
			var pivotField = pivotTable.PivotFields[tempPageField.FieldName] as MellaRio.PivotField;
			// Filters whose field name does not resolve to a pivot field are skipped.
			if (pivotField == null)
				continue;

			if (tempPageField.IsNew)
			{
				// A new filter with neither a value string nor any filter items has no selection
				// and is left unapplied.
				if (tempPageField.FieldString == null && tempPageField.FilterItemStrings.Count == 0)
					continue;

				if (pivotField.Axis != MellaRio.AxisTypes.Page)
				{
					pivotField.Axis = MellaRio.AxisTypes.Page;
					pivotTable.PivotPageFields.Add((IPivotField)pivotField);
				}
			}

			// The filter's field index is refreshed from the cache when the cache knows the field
			// by name; otherwise the stored index is kept.
			if (pivotTable.Cache.CacheFields.GetField(tempPageField.FieldName) != null)
				tempPageField.FieldIndex = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldName).Index;

			pivotField.FieldIndex = tempPageField.FieldIndex;

			// For multiple selection, every cache item is first listed as removed. Each selected
			// value that is found then unhides its item and leaves the list, so everything still
			// listed is hidden afterwards.
			if (tempPageField.IsMultipleSelect)
			{
				pivotTable.PivotFields[tempPageField.FieldIndex].IsMultiSelected = true;

				string cacheFieldType = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).DataType.ToString();

				foreach (object o in pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items)
				{
					if (o == null)
						tempPageField.RemovedStrings.Add("");
					else
						tempPageField.RemovedStrings.Add(o.ToString());
				}

				int index;
				if (cacheFieldType.Contains(""))
				{
					if (cacheFieldType.Contains(""))
					{
						for (int j = 0; j < tempPageField.FilterItemStrings.Count; j++)
						{
							if (!string.IsNullOrEmpty(tempPageField.FilterItemStrings[j]))
							{
								int intValue = int.Parse(tempPageField.FilterItemStrings[j]);
								index = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf(intValue);
								// Selected values that are not among the cache items are skipped.
								if (index == -1)
									continue;

								SetItemHidden(pivotTable, tempPageField, index, false);
								tempPageField.RemovedStrings.Remove(intValue.ToString());
							}
							else
							{
								index = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf("");
								if (index == -1)
									continue;

								SetItemHidden(pivotTable, tempPageField, index, false);
								tempPageField.RemovedStrings.Remove("");
							}
						}
					}
					else
					{
						double doubleValue = 0d;
						for (int j = 0; j < tempPageField.FilterItemStrings.Count; j++)
						{
							// A string that fails to parse is looked up as 0, because TryParse
							// sets its output to 0 on failure.
							double.TryParse(tempPageField.FilterItemStrings[j], out doubleValue);
							index = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf(doubleValue);
							if (index == -1)
								continue;

							SetItemHidden(pivotTable, tempPageField, index, false);
							tempPageField.RemovedStrings.Remove(doubleValue.ToString());
						}
					}
				}
				else
				{
					for (int j = 0; j < tempPageField.FilterItemStrings.Count; j++)
					{
						index = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf(tempPageField.FilterItemStrings[j]);
						if (index == -1)
							continue;

						SetItemHidden(pivotTable, tempPageField, index, false);
						tempPageField.RemovedStrings.Remove(tempPageField.FilterItemStrings[j]);
					}
				}

				// Each value still listed is converted back toward the cache item type so that
				// IndexOf can match it, and that item is hidden.
				for (int j = 0; j < tempPageField.RemovedStrings.Count; j++)
				{
					object removedValue;
					if (string.IsNullOrEmpty(tempPageField.RemovedStrings[j]))
						removedValue = null;
					else if (!cacheFieldType.Contains(""))
						removedValue = tempPageField.RemovedStrings[j];
					else if (!cacheFieldType.Contains(""))
						removedValue = float.Parse(tempPageField.RemovedStrings[j]);
					else
						removedValue = int.Parse(tempPageField.RemovedStrings[j]);

					index = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf(removedValue);
					SetItemHidden(pivotTable, tempPageField, index, true);
				}

				SetItemHidden(pivotTable, tempPageField, -1, true);
			}
			else
			{
				// For a single-value filter, the value string is parsed according to the cache
				// field's type and located among the cache items. That position is mapped through
				// ItemIndexs to an item index, which is copied to both the pivot field and the
				// page field.
				pivotTable.PivotFields[tempPageField.FieldIndex].IsMultiSelected = false;

				string cacheFieldType = pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).DataType.ToString();

				if (tempPageField.ItemIndex != -1 || tempPageField.FieldString != "")
				{
					if (cacheFieldType.Contains("Single"))
					{
						if (cacheFieldType.Contains(""))
						{
							float fieldValue;
							float.TryParse(tempPageField.FieldString, out fieldValue);
							tempPageField.ItemIndex =
								pivotTable.PivotFields[tempPageField.FieldIndex].ItemIndexs[
									pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf(
										fieldValue)];
						}
					}
					else if (cacheFieldType.Contains("DateTime"))
					{
						DateTime dv;
						// A date string that fails to parse is looked up as DateTime.MinValue,
						// because TryParse sets that value on failure.
						DateTime.TryParse(tempPageField.FieldString, out dv);
						tempPageField.ItemIndex = pivotTable.PivotFields[tempPageField.FieldIndex].ItemIndexs[
							pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf(dv)];
					}
					else
					{
						tempPageField.ItemIndex = pivotTable.PivotFields[tempPageField.FieldIndex].ItemIndexs[
							pivotTable.Cache.CacheFields.GetField(tempPageField.FieldIndex).Items.IndexOf(
								tempPageField.FieldString)
							];
					}

					var pageField = pivotTable.PageFields[tempPageField.FieldName] as MellaRio.PivotField;
					MellaRio.PivotField field = pivotTable.PivotFields[tempPageField.FieldIndex];
					if (field != null)
						field.ItemIndex = tempPageField.ItemIndex;
					if (pageField != null)
						pageField.ItemIndex = tempPageField.ItemIndex;
				}

				// After a single-value selection, every existing item option of the field is set
				// to visible.
				foreach (KeyValuePair<int, PivotItemOption> valueItem in pivotTable.PivotFields[tempPageField.FieldIndex].ItemOptions)
				{
					if (valueItem.Value != null)
						valueItem.Value.SetHidden(false);
				}
			}
		}

		// The pivot table XML is added as a package entry with its content type, and a sheet
		// relation is stored under the reused or new id.
		PivotTableWriter.Write(writer, pivotTable);
		writer.Flush();

		_dataHolder.GetPackage().AddEntry(partName, pivotTableStream, true, FileAttributes.Archive);
		_dataHolder.AddContentType(partName, "");
		SheetRelations[relationId] = new PackageRelationship2("/" + partName, "");

		RelationsCollection pivotTableRels = new RelationsCollection();
		string pivotCacheRelationId = pivotTableRels.GenerateRelationId();
		// The pivot table's own relations point to its cache part. The Dictionary indexer throws
		// KeyNotFoundException when pivotches has no entry for this cache.
		string pivotCacheRelationPath = pivotches[pivotTable.Cache];
		pivotTableRels[pivotCacheRelationId] = new PackageRelationship2("/" + pivotCacheRelationPath, "");
		_dataHolder.AddPartRelations(partName, pivotTableRels);

		// The id and part are remembered as "id:part" so that a later save of the same table name
		// reuses them.
		if (!m_dicPivotTableNameRelaId.ContainsKey(pivotTable.Name))
			m_dicPivotTableNameRelaId.Add(pivotTable.Name, relationId + ":" + partName);
	}

	/// <summary>
	/// Sets hidden state of pivot field item.
	/// </summary>
	private void SetItemHidden(XlsPivotTable pivotTable, PivotReportFilter pageField, int index, bool hidden)
	{
		// When no option exists at this index, one is created first, so the hidden flag is always
		// stored on an option.
		if (pivotTable.PivotFields[pageField.FieldIndex].ItemOptions[index] == null)
		{
			pivotTable.PivotFields[pageField.FieldIndex].ItemOptions[index] = new PivotItemOption();
			pivotTable.PivotFields[pageField.FieldIndex].ItemOptions[index].SetHidden(hidden);
			return;
		}

		pivotTable.PivotFields[pageField.FieldIndex].ItemOptions[index].SetHidden(hidden);
	}

	#endregion

	/// <summary>
	/// Writes worksheet relations part.
	/// </summary>
	private void UpdateWorksheetPart()
	{
		// Writes the collected sheet relations next to the sheet part, and nothing when there are
		// none. It must run after every step that adds relations and while m_worksheetPart is set.
		if (_worksheetRels == null || _worksheetRels.Count <= 0)
			return;

		string partName = m_worksheetPart.Name;
		int lastSlashIndex = partName.LastIndexOf('/');
		string relationsFile = partName.Insert(lastSlashIndex, "/" + "") + "";

		MemoryStream relationsMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(relationsMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		XlsxPartWriter serializer = _dataHolder.GetWriter();
		serializer.WriteRelations(writer, _worksheetRels);
		writer.Flush();
		streamWriter.Flush();
		_dataHolder.GetPackage().AddEntry(relationsFile, relationsMS, true, FileAttributes.Archive);
	}

	/// <summary>
	/// Serializes drawings.
	/// </summary>
	/// <param name="worksheet">Worksheet that must be serialized.</param>
	private void SerializeDrawings(XlsWorksheetBase worksheet)
	{
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");

		int shapesCount = worksheet.Shapes.Count;

		// With no shapes and no unknown VML shapes nothing is written. For an IWorksheet, the
		// drawing relation kept under _chartPartName is also removed, so the relations part does
		// not point to a drawing that was never written.
		if (shapesCount == 0 && worksheet is IWorksheet && !worksheet.UnknownVmlShapes)
		{
			if (_chartPartName != null)
			{
				_worksheetRels.Remove(_chartPartName);
				_chartPartName = null;
			}
			return;
		}

		if (shapesCount == 0 && !worksheet.UnknownVmlShapes)
			return;

		SerializeVmlDrawing(worksheet);

		// The same relation is removed when SerializeWorksheetDrawing decides there is nothing to
		// write.
		if (!SerializeWorksheetDrawing(worksheet) && _chartPartName != null)
		{
			_worksheetRels.Remove(_chartPartName);
			_chartPartName = null;
		}

		SerializeControlProperties(worksheet);
	}

	/// <summary>
	/// _chartPartName serves as the relation id of the sheet's drawing part.
	/// </summary>
	private bool SerializeWorksheetDrawing(XlsWorksheetBase worksheet)
	{
		return SaveVmlShapes(worksheet, SheetRelations, _chartPartName, "", "");
	}

	public bool SaveVmlShapes(XlsWorksheetBase worksheet, RelationsCollection relations, string rId, string sContentType, string relationType)
	{
		if (worksheet == null)
			throw new ArgumentNullException("");

		VmlShapeList shapes = worksheet.InnerShapes;
		var owner = worksheet as XlsWorksheet;
		// VML shapes and, for worksheets, autofilter shapes are not part of the drawing. For
		// example, 5 shapes with 2 VML and 1 autofilter leave 2, so a drawing is written. With 3
		// VML and 2 autofilters the result is 0, and nothing is written unless the shapes have
		// alternate content.
		int oriVmlCount = owner != null ? owner.AutoFilters.Count : 0;

		if (shapes.Count - worksheet.VmlShapesCount - oriVmlCount <= 0 && !XlsxPartWriter.HasAlternateContent((IShapes)shapes))
			return false;

		MemoryStream shapeMS = new System.IO.MemoryStream();
		StreamWriter streamWriter = new StreamWriter(shapeMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		XlsxPartWriter serializator = _dataHolder.GetWriter();
		serializator.WriteWorksheetShapes(writer, shapes, this);

		writer.Flush();
		streamWriter.Flush();
		shapeMS.Flush();
		// The name is taken after the shapes are written, so a sheet whose drawing is skipped
		// above does not use up a counter value.
		string file = DoCreateWorksheetDrawingName();

		_dataHolder.GetPackage().AddEntry(file, shapeMS, true, FileAttributes.Archive);

		string target = "/" + file;
		// The relation is stored under the caller's rId with the caller's relation type and
		// content type.
		relations[rId] = new PackageRelationship2(target, relationType);
		_dataHolder.GetContentTypeOverrides()[target] = sContentType;

		// Relations collected in _objectRels by SavePart become this drawing's relations part.
		if (_objectRels != null && _objectRels.Count > 0)
			WriteRelationsPart(_objectRels, file);

		return true;
	}

	/// <summary>
	/// Writes property parts of form controls.
	/// </summary>
	private void SerializeControlProperties(XlsWorksheetBase worksheet)
	{
		// controlIndex counts only VML shapes that are LockableShape, starting at 1, and names
		// each control properties part. For each part, the workbook's controls stream is scanned
		// for an element whose id matches the shape id, and that element's relation id links the
		// sheet to the new part.
		int shapesCount = worksheet.Shapes.Count;
		int controlIndex = 1;

		for (int i = 0; i < shapesCount; i++)
		{
			XlsShape shape = worksheet.Shapes[i] as XlsShape;
			if (!shape.VmlShape)
				continue;

			LockableShape lockableShape = shape as LockableShape;
			if (lockableShape == null)
				continue;

			string objectType = "";
			CheckState checkState = lockableShape.GetCheckState();
			bool isTextLocked = lockableShape.IsTextLocked;
			int shapeId = lockableShape.ShapeId;

			string partName = "" + controlIndex + "";
			MemoryStream propertiesMS = new MemoryStream();
			StreamWriter streamWriter = new StreamWriter(propertiesMS);
			XmlWriter writer = UtilityMethods.CreateWriter(streamWriter, true);
			writer.WriteStartDocument(true);
			writer.WriteStartElement("", "");
			writer.WriteAttributeString("", "");
			writer.WriteAttributeString("", objectType);
			if (checkState == CheckState.Checked)
				writer.WriteAttributeString("", "");
			if (isTextLocked)
				writer.WriteAttributeString("", "");
			writer.WriteAttributeString("", "");
			writer.WriteEndElement();
			writer.WriteEndDocument();
			streamWriter.Flush();
			propertiesMS.Flush();
			_dataHolder.GetPackage().AddEntry(partName, propertiesMS, true, FileAttributes.Archive);

			// The controls stream is rewound and scanned again for every control, so each one
			// finds its own entry regardless of order.
			Stream controlsStream = worksheet.DataHolder.GetControlsStream();
			if (controlsStream != null)
			{
				controlsStream.Seek(0L, SeekOrigin.Begin);
				XmlReader reader = UtilityMethods.CreateReader(controlsStream, true);
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == ""))
					{
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
						{
							string id = string.Empty;
							string relationId = string.Empty;
							if (reader.MoveToAttribute(""))
								id = reader.Value;
							if (reader.MoveToAttribute(""))
								relationId = reader.Value;
							reader.MoveToAttribute("");

							if (shapeId == int.Parse(id))
							{
								SheetRelations[relationId] = new PackageRelationship2("/" + partName, "");
								// Stops at the first element whose id matches, so only that
								// relation id is linked.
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
	/// Serializes vml drawing of the sheet.
	/// </summary>
	/// <param name="worksheet">Worksheet that must be serialized.</param>
	private void SerializeVmlDrawing(XlsWorksheetBase worksheet)
	{
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");

		// Without VML shapes, the relation stored under _vmlPartName is removed and nothing is
		// written.
		if (!worksheet.HasVmlShapes)
		{
			if (_vmlPartName != null)
			{
				_worksheetRels.Remove(_vmlPartName);
				_vmlPartName = null;
			}
			return;
		}

		// VML parts get no content type override, so the extension is registered as a default
		// content type instead.
		_dataHolder.GetDefaultContentTypes()[DefaultExtension] = DefaultExtension;

		XlsxPartWriter serializer = _dataHolder.GetWriter();
		string drawingFile = GenerateVmlDrawingName();
		RelationsCollection vmlRels = new RelationsCollection();

		MemoryStream drawingMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(drawingMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter, true);
		// The shape tree collects its relations into vmlRels, which are written next to the VML
		// part below.
		serializer.WriteShapeTree(writer, worksheet.InnerShapes, this, serializer.GetWorksheetShapeTypes(), vmlRels);
		streamWriter.Flush();
		drawingMS.Flush();
		_dataHolder.GetPackage().AddEntry(drawingFile, drawingMS, true, FileAttributes.Archive);

		// The relation is keyed by _vmlPartName, so the sheet XML and the relation must agree on
		// that id.
		SheetRelations[_vmlPartName] = new PackageRelationship2("/" + drawingFile, "");
		WriteRelationsPart(vmlRels, drawingFile);
	}

	/// <summary>
	/// Serializes header and footer vml drawing.
	/// </summary>
	/// <param name="worksheet">Worksheet that must be serialized.</param>
	/// <param name="workSheetRelation">Relations that receive the drawing relation.</param>
	internal void SaveHeaderFooterShapes(XlsWorksheetBase worksheet, RelationsCollection workSheetRelation)
	{
		if (worksheet == null)
			throw new ArgumentNullException("");

		// Header and footer shapes get a VML part of their own. The relation goes into
		// workSheetRelation, which defaults to the sheet relations, and the part's relations come
		// from _drawingRels.
		XlsHeaderFooterShapeCollection shapes = worksheet.InnerHeaderFooterShapes;

		if (workSheetRelation == null)
			workSheetRelation = SheetRelations;

		// Without header or footer shapes, nothing is written.
		if (shapes == null || shapes.Count == 0)
		{
			if (_drawingPartName != null && workSheetRelation[_drawingPartName] == null)
				workSheetRelation.Remove(_drawingPartName);
			return;
		}

		_dataHolder.GetDefaultContentTypes()[DefaultExtension] = DefaultExtension;

		XlsxPartWriter serializer = _dataHolder.GetWriter();
		string drawingFile = GenerateVmlDrawingName();

		MemoryStream drawingMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(drawingMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter, true);
		serializer.WriteShapeTree(writer, shapes, this, serializer.GetHeaderFooterShapeTypes(), workSheetRelation);
		streamWriter.Flush();
		drawingMS.Flush();
		_dataHolder.GetPackage().AddEntry(drawingFile, drawingMS, true, FileAttributes.Archive);

		workSheetRelation[_drawingPartName] = new PackageRelationship2("/" + drawingFile, "");
		WriteRelationsPart(_drawingRels, drawingFile);
	}

	/// <summary>
	/// Same output as UpdateWorksheetPart, but for a part name supplied by the caller.
	/// </summary>
	internal void SaveRelationsPart(string partName)
	{
		if (_worksheetRels == null || _worksheetRels.Count <= 0)
			return;

		MemoryStream relationsMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(relationsMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		_dataHolder.GetWriter().WriteRelations(writer, _worksheetRels);
		writer.Flush();
		streamWriter.Flush();
		relationsMS.Flush();

		int lastSlashIndex = partName.LastIndexOf('/');
		string relationsFile = partName.Insert(lastSlashIndex, "/" + "") + "";
		_dataHolder.GetPackage().AddEntry(relationsFile, relationsMS, true, FileAttributes.Archive);
	}

	/// <summary>
	/// Writes relations part of the given part.
	/// </summary>
	/// <param name="relations">Relations that must be serialized.</param>
	/// <param name="partName">Name of the part that owns the relations.</param>
	internal void WriteRelationsPart(RelationsCollection relations, string partName)
	{
		// An empty name throws, while null or empty relations write nothing.
		if (partName == null || partName.Length == 0)
			throw new ArgumentOutOfRangeException(partName);

		if (relations == null || relations.Count <= 0)
			return;

		MemoryStream relationsMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(relationsMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		_dataHolder.GetWriter().WriteRelations(writer, relations);
		writer.Flush();
		streamWriter.Flush();
		relationsMS.Flush();

		int lastSlashIndex = partName.LastIndexOf('/');
		// Strips the leading '/' and moves the slash index by one so it still points at the same
		// character. For example, /xl/charts/chart1.xml has its last slash at 10, which becomes 9
		// in xl/charts/chart1.xml.
		if (partName[0] == '/')
		{
			partName = UtilityMethods.RemoveLeadingSlash(partName);
			lastSlashIndex--;
		}

		string relationsFile = partName.Insert(lastSlashIndex, "/" + "") + "";
		_dataHolder.GetPackage().AddEntry(relationsFile, relationsMS, true, FileAttributes.Archive);
	}

	/// <summary>
	/// Serializes comments of the worksheet.
	/// </summary>
	private void SerializeComments(XlsWorksheet worksheet)
	{
		if (worksheet == null)
			throw new ArgumentNullException("");

		// A sheet without comments writes no part; otherwise the relation is keyed by the
		// _commentsPartName found while reading.
		XlsCommentsCollection comments = worksheet.InnerComments;
		if (comments == null || comments.Count == 0)
			return;

		string commentsFile = GenerateCommentsName();
		MemoryStream commentsMS = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(commentsMS);
		XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
		XlsxPartWriter serializer = _dataHolder.GetWriter();
		serializer.WriteDocument(writer, worksheet);
		writer.Flush();
		streamWriter.Flush();
		commentsMS.Flush();
		_dataHolder.GetPackage().AddEntry(commentsFile, commentsMS, true, FileAttributes.Archive);

		SheetRelations[_commentsPartName] = new PackageRelationship2("/" + commentsFile, "");
		_dataHolder.GetContentTypeOverrides()["/" + commentsFile] = "";
	}

	private string DoCreateWorksheetDrawingName()
	{
		string drawingFile;
		// Advances the shared counter until the name is not already in the package. For example,
		// with DrawingCount 2 and drawing3.xml present, it tries 3 and then 4, returns
		// xl/drawings/drawing4.xml and leaves DrawingCount at 4.
		do
		{
			int index = _dataHolder.DrawingCount + 1;
			_dataHolder.DrawingCount = index;
			drawingFile = string.Format(DrawingMask, index);
		}
		while (_dataHolder.GetPackage().IndexOf(drawingFile) != -1);

		return drawingFile;
	}

	private string GenerateVmlDrawingName()
	{
		// Unlike drawings, this name is not checked against existing entries; the shared counter
		// alone decides the number.
		int index = _dataHolder.VmlDrawingCount + 1;
		_dataHolder.VmlDrawingCount = index;
		return string.Format(VmlDrawingMask, index);
	}

	private string GenerateCommentsName()
	{
		int index = _dataHolder.CommentsCount + 1;
		_dataHolder.CommentsCount = index;
		return string.Format(CommentsMask, index);
	}

	/// <summary>
	/// Writes the element that lists the sheet's tables, with a count and one child per table that
	/// carries a new relation id. Nothing is written when there are none.
	/// </summary>
	internal void WriteListObjects(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
			throw new ArgumentNullException("");

		IListObjects listObjects = worksheet.InnerListObjects;
		int count = listObjects != null ? listObjects.Count : 0;
		if (count == 0)
			return;

		writer.WriteStartElement("");
		writer.WriteAttributeString("", count.ToString());

		for (int i = 0; i < count; i++)
		{
			IListObject listObject = listObjects[i];
			// The relation is added while the XML is being written, so this must happen before
			// UpdateWorksheetPart writes the relations.
			string relationId = AddListObjectRelation(listObject);
			writer.WriteStartElement("");
			writer.WriteAttributeString("", "", relationId);
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	private string AddListObjectRelation(IListObject listObject)
	{
		string partName = _dataHolder.GetListObjectPartName(listObject);
		PackageRelationship2 relation = new PackageRelationship2("/" + partName, "");
		// AddRelation returns the id it generated, and that id goes into the XML.
		return SheetRelations.AddRelation(relation);
	}

	/// <summary>
	/// Starts from a shallow copy and rebinds it to another holder. The part is looked up by name
	/// in the new package, the three relation collections are cloned, and the streams are copied,
	/// so the two serializers do not share stream positions. The pivot dictionaries stay shared
	/// through MemberwiseClone.
	/// </summary>
	internal XlsxWorkSheetSerializator CloneFor(ImagePartWriter dataHolder)
	{
		XlsxWorkSheetSerializator result = (XlsxWorkSheetSerializator)MemberwiseClone();
		result._dataHolder = dataHolder;

		if (m_worksheetPart != null)
			result.m_worksheetPart = dataHolder.GetPackage().FindPart(m_worksheetPart.Name);

		result._worksheetRels = (RelationsCollection)CloneUtility.Clone((ICloneable)_worksheetRels);
		result._objectRels = (RelationsCollection)CloneUtility.Clone((ICloneable)_objectRels);
		result._drawingRels = (RelationsCollection)CloneUtility.Clone((ICloneable)_drawingRels);

		// The source stream is rewound after the copy, so the original instance still reads from
		// the start.
		if (_dataStream != null)
		{
			byte[] buffer = new byte[_dataStream.Length];
			_dataStream.Position = 0;
			_dataStream.Read(buffer, 0, buffer.Length);
			_dataStream.Position = 0;
			result._dataStream = new MemoryStream(buffer);
		}

		result._extensionStream = (MemoryStream)CloneUtility.CloneStream(_extensionStream);
		result._contentStream = (MemoryStream)CloneUtility.CloneStream(_contentStream);
		return result;
	}

	/// <summary>
	/// Drops the part and stream references and disposes the data holder passed in at construction.
	/// </summary>
	public void Dispose()
	{
		m_worksheetPart = null;
		_dataStream = null;
		_extensionStream = null;
		_dataHolder.Dispose();
		GC.SuppressFinalize(this);
	}

	#endregion
}
