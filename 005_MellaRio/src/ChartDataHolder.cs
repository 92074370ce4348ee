/*
 * Keeps the state of one worksheet or chart part of a spreadsheet package while it is loaded and
 * saved: the archive entry, the serializer context, several relation collections and buffered XML
 * streams. On load, SaveWorksheetPart reads the part's relations file and the part XML through the
 * context's parser, which can replace _preservedStream and _stream; ReadVmlShapes later consumes
 * _stream, and the collected relations drive LoadPivotTables. On save, SaveWorksheet and SaveChart
 * write the main part first and then each dependent part (VML, comments, header/footer shapes, OLE
 * objects, pivot tables, drawings). Each dependent part adds an archive entry and usually a
 * relationship in Relations, and SaveOwnRelations runs last so the relations file lists all of
 * them. Part names come from counters that are read through the context, incremented and passed
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Dispose only drops stream references and disposes the serializer context; it does not close the
/// archive entry or the relation collections.
/// </summary>
internal class ChartDataHolder : IDisposable
{
	/// <summary>
	/// The {0} placeholder in these templates is filled with a counter value, so id 3 gives
	/// "xl/drawings/vmlDrawing3.vml", "xl/comments3.xml" or "xl/drawings/drawing3.xml".
	/// </summary>
	private const  string VmlItemNameTemplate = "xl/drawings/vmlDrawing{0}.vml";
	private const  string Drawing4CommentNameTemplate = "xl/comments{0}.xml";
	private const  string DrawingItemNameTemplate = "xl/drawings/drawing{0}.xml";
	private const  string VMLExtension = "vml";

	/// <summary>
	/// Entry of the main part. SaveWorksheetPart sets it to null when it finishes, and most saving
	/// members dereference it for its path, so it must be set again through Part before they run.
	/// </summary>
	private ArchiveEntry _part;
	/// <summary>
	/// Supplies the parser, the writer, the archive, the content-type map and the name counters.
	/// Clone replaces it with the serializer it is given, and Dispose disposes it.
	/// </summary>
	private WorkbookSerializer _context;

	/// <summary>
	/// Content the parser hands back through a ref argument in SaveWorksheetPart.
	/// WriteWorksheetPart passes it to the sheet writer, and ReadVmlShapes parses it and then
	/// closes it and sets it to null.
	/// </summary>
	private MemoryStream _stream;
	private string _sheetName;
	private string _displayName;
	private RelationsCollection _relations;
	private RelationsCollection _vmlRelations;
	private RelationsCollection _drawingRelations;

	/// <summary>
	/// Relation ids, used as keys into Relations, under which the VML, header/footer, comments and
	/// legacy drawing parts are stored on save or removed when the sheet no longer needs them.
	/// </summary>
	private string _vmlPath;
	private string _headerFooterKey;
	/// <summary>
	/// Filled through the out argument of bbur in SaveShapeRelations; SaveComments stores the
	/// comments relationship under this same key.
	/// </summary>
	private string _commentsKey;
	private string _legacyDrawingKey;
	private Stream _extraStream;
	/// <summary>
	/// Maps a sheet item path to the subset of its relations picked by CollectCommentRelations;
	/// WriteSheetRelations reads it back.
	/// </summary>
	private Dictionary<string, RelationsCollection> _commentRelations;
	/// <summary>
	/// Maps a pivot table name to its relation id and part name joined by a separator, so that a
	/// later save of the same table can reuse both. The reuse only happens when the stored value
	/// splits on ':' into exactly two pieces.
	/// </summary>
	private Dictionary<string, string> _pivotTableParts;
	/// <summary>
	/// Starts empty and is passed by ref to the parser, which may replace it; the sheet writer
	/// receives it again in WriteWorksheetPart.
	/// </summary>
	private MemoryStream _preservedStream = new MemoryStream();

	#region Constructors
	/// <summary>
	/// Both arguments are required; the archive entry is obtained from the serializer for the given
	/// relationship and item name.
	/// </summary>
	public ChartDataHolder(WorkbookSerializer serialization, PackageRelationship contentType, string itemName)
	{
		if (serialization == null)
			throw new ArgumentNullException("serialization");
		if (contentType == null)
			throw new ArgumentNullException("contentType");

		_part = serialization.akiv(contentType, itemName);
		_context = serialization;
	}

	/// <summary>
	/// Wraps an archive entry that already exists; only the entry is checked for null here.
	/// </summary>
	public ChartDataHolder(WorkbookSerializer serialization, ArchiveEntry contentType)
	{
		if (contentType == null)
			throw new ArgumentNullException("serialization");

		_part = contentType;
		_context = serialization;
	}
	#endregion

	#region Properties
	public WorkbookSerializer Context
	{
		get { return _context; }
	}

	public ArchiveEntry Part
	{
		get { return _part; }
		set { _part = value; }
	}

	public string SheetName
	{
		get { return _sheetName; }
		set { _sheetName = value; }
	}

	public string DisplayName
	{
		get { return _displayName; }
		set { _displayName = value; }
	}

	/// <summary>
	/// Created on first access. Code that reads _relations directly can still see null, which is
	/// why members that add relationships go through this property.
	/// </summary>
	public RelationsCollection Relations
	{
		get 
		{
			if (_relations == null)
				_relations = new RelationsCollection();
			return _relations; 
		}
	}

	public RelationsCollection VmlRelations
	{
		get
		{
			if (_vmlRelations == null)
				_vmlRelations = new RelationsCollection();
			return _vmlRelations;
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

	public string VmlPath
	{
		get { return _vmlPath; }
		set { _vmlPath = value; }
	}

	public string HeaderFooterKey
	{
		get { return _headerFooterKey; }
		set { _headerFooterKey = value; }
	}

	public string CommentsKey
	{
		get { return _commentsKey; }
		set { _commentsKey = value; }
	}

	public string LegacyDrawingKey
	{
		get { return _legacyDrawingKey; }
		set { _legacyDrawingKey = value; }
	}

	public System.IO.Stream ExtraStream
	{
		get { return _extraStream; }
		set { _extraStream = value; }
	}
	#endregion

	#region Loading
	/// <summary>
	/// Does nothing when no captured content exists or it is empty. Otherwise it rewinds the
	/// stream, parses it with the context's parser into the sheet's conditional formats using the
	/// given style list, and then releases the stream, so a second call returns at once.
	/// </summary>
	public void ReadVmlShapes(List<CellStyleInfo> styles, XlsWorksheet sheet)
	{
		if (_stream == null)
			return;
		if (_stream.Length == 0)
			return;

		_stream.Position = 0;
		ColorParser parser = _context.akiy();
		XmlReader reader = UtilityMethods.bwe(_stream);
		// When the reader starts on this wrapper element, it moves one node forward so that the
		// parser starts at the element's content.
		if (reader.LocalName == RecordTableEnumerator.b("", 15))
			reader.Read();

		parser.arfk(reader, sheet.ConditionalFormats, styles, false);
		reader.Close();
		_stream.Close();
		_stream = null;
	}

	/// <summary>
	/// Loads a worksheet from its part: it reads the part's relations (if present) into _relations,
	/// parses the part XML into the sheet, and then marks both paths in the context's akju() map.
	/// </summary>
	public void SaveWorksheetPart(XlsWorksheet sheet, Dictionary<int, int> styleIndexes)
	{
		ColorParser parser = _context.akiy();
		string itemPath = _part.amku();
		int index = itemPath.LastIndexOf('/');
		string parentFolder = itemPath.Substring(0, index);
		// The relations path is built from the item path. For "xl/worksheets/sheet1.xml" the
		// folder is "xl/worksheets", a segment is inserted before "/sheet1.xml", and the same text
		// is appended at the end.
		string relationsPath = itemPath.Insert(index, '/' + RecordTableEnumerator.b("", 6)) + RecordTableEnumerator.b("", 6);

		ArchiveEntry relationsEntry = _context.akjb().rtr(relationsPath);
		if (relationsEntry != null)
		{
			XmlReader relationsReader = UtilityMethods.bwe(relationsEntry.amla());
			_relations = parser.argh(relationsReader);
			// ItemPath is set only when a collection was read, so CollectCommentRelations can copy
			// it to the filtered subset.
			if (_relations != null)
				_relations.ItemPath = relationsPath;
		}

		_part.amkx(true);
		XmlReader reader = UtilityMethods.bwe(_part.amla());
		// The parser fills the sheet and, through the ref arguments, may replace _preservedStream
		// and _stream; the style index map is passed on to it.
		parser.arfk(reader, sheet, parentFolder, ref _preservedStream, ref _stream, _context.akja(), _context.akju(), styleIndexes);

		// The relations are filtered only when some exist, so for a sheet without relations
		// _commentRelations stays null and WriteSheetRelations returns at once.
		if (_relations != null && _relations.Count > 0)
			CollectCommentRelations(itemPath);

		_context.akju().Add(_part.amku(), null);
		_context.akju().Add(relationsPath, null);
		// The entry is released once the part has been read, so later steps use the part only
		// after Part has been set again.
		_part = null;
	}

	/// <summary>
	/// Builds a new map that replaces any earlier one. It holds a single entry: the item path
	/// mapped to every relationship in _relations whose type matches one fixed value.
	/// </summary>
	internal void CollectCommentRelations(string itemPath)
	{
		_commentRelations = new Dictionary<string, RelationsCollection>();
		RelationsCollection commentRelations = new RelationsCollection();

		foreach (KeyValuePair<string, PackageRelationship> pair in _relations)
		{
			if (pair.Value.aecr() == RecordTableEnumerator.b("", 19))
				commentRelations.Add(pair.Value);
			// The subset takes the ItemPath of the main collection. This is set on each pass, and
			// nothing is set when _relations is empty.
			commentRelations.ItemPath = _relations.ItemPath;
		}

		_commentRelations.Add(itemPath, commentRelations);
	}

	/// <summary>
	/// Runs LoadPivotTables once for each collected entry, with the folder of the entry's item path
	/// as the base for relative targets; for example, "xl/worksheets/sheet1.xml" gives
	/// "xl/worksheets".
	/// </summary>
	internal void WriteSheetRelations(IWorksheet sheet)
	{
		if (_commentRelations == null || _commentRelations.Count <= 0)
			return;

		foreach (KeyValuePair<string, RelationsCollection> pair in _commentRelations)
		{
			string itemPath = pair.Key;
			int index = itemPath.LastIndexOf('/');
			string parentFolder = itemPath.Substring(0, index);
			LoadPivotTables(sheet, parentFolder, pair.Value);
		}
	}

	/// <summary>
	/// The relations of the chart part are read before the chart XML is parsed, so _relations holds
	/// the chart's own relationships when parsing begins.
	/// </summary>
	internal void LoadChartXml(XlsChart chart)
	{
		ColorParser parser = _context.akiy();
		string itemPath = _part.amku();
		string relationsPath = WorkbookSerializer.akiw(itemPath);
		_relations = _context.ReadRelations(relationsPath);
		XmlReader reader = UtilityMethods.bwe(_part.amla());
		parser.arfh(reader, chart);
	}

	/// <summary>
	/// The relation id must exist in _relations, or an XmlException is thrown. The reader is moved
	/// to the first element before SheetLinker reads it, and the resolved item path is marked with
	/// the indexer, which does not throw when the path is already present.
	/// </summary>
	internal void LoadSheetPart(IWorksheet sheet, string relationId, string parentFolder)
	{
		PackageRelationship relation = _relations[relationId];
		if (relation == null)
			throw new XmlException();

		string itemPath;
		XmlReader reader = _context.akjg(relation, parentFolder, out itemPath);
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		SheetLinker linker = new SheetLinker();
		linker.aici(reader, sheet);
		_context.akju()[itemPath] = null;
	}

	/// <summary>
	/// For each relationship of one type, it reads the target into a new pivot table, adds the
	/// table to the sheet, records the path and removes the relation from _relations.
	/// </summary>
	internal void LoadPivotTables(IWorksheet sheet, string parentFolder, RelationsCollection relations)
	{
		MellaRio.Core.Spreadsheet.PivotTables.PivotTableCollection pivotTables = sheet.PivotTables;

		foreach (KeyValuePair<string, PackageRelationship> pair in relations)
		{
			if (pair.Value.aecr() != RecordTableEnumerator.b("", 6))
				continue;

			string itemPath;
			XmlReader reader = _context.akjg(pair.Value, parentFolder, out itemPath);
			// The sheet must be an XlsWorksheet, because its AppImplementation is cast to
			// AppContext to build the table.
			XlsPivotTable pivotTable = new XlsPivotTable((AppContext)((XlsWorksheet)sheet).AppImplementation, sheet);
			PivotTableXmlReader.ReadPivotTable(reader, pivotTable);
			pivotTables.sa(pivotTable);
			_context.akju().Add(itemPath, null);
			// The key is removed from _relations, not from the collection being enumerated.
			// WriteSheetRelations passes the filtered copy, so the loop keeps running, and these
			// relations drop out of the set that SaveOwnRelations writes; SavePivotTables adds new
			// ones on save.
			_relations.Remove(pair.Key);
		}
	}
	#endregion

	#region Worksheet
	/// <summary>
	/// The order matters: the sheet XML is written first, each later step adds its relationships to
	/// Relations, and SaveOwnRelations runs last so the written relations file includes all of
	/// them. Header/footer shapes use Relations because null is passed.
	/// </summary>
	public void SaveWorksheet(XlsWorksheet sheet, Dictionary<int, int> styleIndexes, Dictionary<XlsPivotCache, string> cachIdStore)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		WriteWorksheetPart(sheet, styleIndexes);
		SaveVmlDrawings(sheet);
		SaveComments(sheet);
		SaveHeaderFooterShapes(sheet, null);
		SaveOleObjects(sheet);
		SavePivotTables(sheet, cachIdStore);
		SaveOwnRelations();
	}

	/// <summary>
	/// The sheet XML is written into a buffered part stream that wraps a transform taken from the
	/// sheet's AppImplementation. The preserved and captured streams are merged back in, and the
	/// buffer then becomes the new content of _part.
	/// </summary>
	private void WriteWorksheetPart(XlsWorksheet sheet, Dictionary<int, int> styleIndexes)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

		WorksheetXmlWriter sheetWriter = _context.akiz();
		BufferedPartStream stream = new BufferedPartStream(new ZipArchive.StreamTransform(sheet.AppImplementation.upx));
		StreamWriter streamWriter = new StreamWriter(stream);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		sheetWriter.__n5feceb66ffc86f38d952786c(writer, sheet, _preservedStream, _stream, styleIndexes);
		// The XML writer is flushed before the part stream so that all of its buffered output
		// reaches the stream before the stream is flushed and stored.
		writer.Flush();
		stream.Flush();
		_part.amkx(stream);
	}
	#endregion

	#region Ole Objects
	/// <summary>
	/// Returns at once for a sheet without OLE objects. Only shapes whose aidt() value is 0 are
	/// written; the others are skipped.
	/// </summary>
	private void SaveOleObjects(XlsWorksheet sheet)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		if (!sheet.HasOleObjects)
			return;

		OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
		foreach (IOleObject oleObject in oleObjects)
		{
			DrawingShape shape = (DrawingShape)oleObject;
			if ((int)shape.aidt() == 0)
				SaveOleObject(sheet, shape);
		}
	}

	/// <summary>
	/// Gives the shape a generated name when it has none, and then stores its data under a fixed
	/// prefix plus that name. The stored stream is reused when aidx() is true; otherwise a new one
	/// is built. Either way it must be a MemoryStream because of the cast.
	/// </summary>
	private void SaveOleObject(XlsWorksheet sheet, DrawingShape shape)
	{
		WorksheetXmlWriter sheetWriter = _context.akiz();
		if (shape.aidv() == null)
			shape.aidz(XmlValueConverter.aykw());

		string itemName = RecordTableEnumerator.b("", 13) + shape.aidv();
		MemoryStream stream;
		if (shape.aidx())
			stream = (MemoryStream)shape.aiea();
		else
			stream = (MemoryStream)CreateOleObjectStream(shape, sheetWriter);

		// The archive entry replaces any earlier one of the same name, while the relationship and
		// the content type are both keyed by the name with a leading '/'.
		_context.akjb().AddOrReplace(itemName, stream, true, FileAttributes.Archive);
		Relations[shape.aiee()] = new PackageRelationship('/' + itemName, shape.aieh());
		_context.akjs()['/' + itemName] = shape.aieg();
	}

	/// <summary>
	/// Copies every stream of the named embedded object from the shape's stored container into a
	/// new container, and then returns the serialized new container in a MemoryStream positioned at
	/// 0 so that the caller stores it from the start.
	/// </summary>
	private Stream CreateOleObjectStream(DrawingShape shape, WorksheetXmlWriter sheetWriter)
	{
		string objectName = shape.aidv();
		// A shape without stored data cannot be copied, so an exception is thrown before anything
		// is read.
		if (shape.aiea() == null)
			throw new Exception(RecordTableEnumerator.b("", 9));
		shape.aiea().Position = 0;

		OffsetCalculator source = new OffsetCalculator(shape.aiea());
		ContentBody body = source.__n5feceb66ffc86f38d952786c().__nef2d127de37b942baad06145(objectName);
		OffsetCalculator target = new OffsetCalculator();
		target.mxf().bakg()[0].bajr(XmlValueConverter.ayky());

		int count = body.__n6b86b273ff34fce19d6b804e().Length;
		for (int i = 0; i < count; i++)
		{
			DataStream targetStream = target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(body.__n6b86b273ff34fce19d6b804e()[i]);
			DataStream sourceStream = body.__n6b86b273ff34fce19d6b804e(body.__n6b86b273ff34fce19d6b804e()[i]);
			// Each source stream is read into a buffer of its full length and written whole into
			// the stream of the same name in the target; both are closed and disposed before the
			// next name.
			byte[] data = new byte[sourceStream.Length];
			sourceStream.Read(data, 0, data.Length);
			targetStream.Write(data, 0, data.Length);
			sourceStream.Close();
			sourceStream.Dispose();
			targetStream.Close();
			targetStream.Dispose();
		}

		MemoryStream result = new MemoryStream();
		target.__n5feceb66ffc86f38d952786c(result);
		target.Dispose();
		result.Position = 0;
		return result;
	}
	#endregion

	#region Chart
	/// <summary>
	/// Same order as SaveWorksheet for a chart sheet: the chart part, then VML and header/footer
	/// shapes, and finally the relations file built from everything added to Relations.
	/// </summary>
	public void SaveChart(XlsChart chart)
	{
		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

		WriteChartPart(chart);
		SaveVmlShapes(chart);
		SaveHeaderFooterShapes(chart, null);
		SaveOwnRelations();
	}

	/// <summary>
	/// A drawing name and a relation id are created, and the relationship is registered before the
	/// chart part is written, so the id passed to ayhc already refers to the drawing. The drawing
	/// part, the chart it holds and the drawing's own relations file are then written, in that
	/// order.
	/// </summary>
	private void WriteChartPart(XlsChart chart)
	{
		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

		string drawingName = GenerateDrawingName();
		string relationId = Relations.GenerateRelationId();
		_relations[relationId] = new PackageRelationship('/' + drawingName, RecordTableEnumerator.b("", 10));
		_context.akjs()['/' + drawingName] = RecordTableEnumerator.b("", 10);

		ChartWriter chartWriter = new ChartWriter();
		BufferedPartStream stream = new BufferedPartStream(new ZipArchive.StreamTransform(chart.AppImplementation.upx));
		StreamWriter streamWriter = new StreamWriter(stream);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		chartWriter.ayhc(writer, chart, relationId);
		writer.Flush();
		stream.Flush();
		_part.amkx(stream);

		RelationsCollection drawingsRelations = new RelationsCollection();
		// FillDrawing writes the drawing XML and returns the id it reserved in drawingsRelations;
		// SaveChartDrawing fills that id with the chart relationship before SaveRelationsFile
		// writes the collection.
		string drawingRelationId = FillDrawing(chart, drawingName, drawingsRelations);
		SaveChartDrawing(chart, drawingsRelations, drawingRelationId);
		SaveRelationsFile(drawingsRelations, drawingName);
	}

	/// <summary>
	/// The relationship and the content type are registered under the chart name as returned by
	/// ChartShapeSerializer, while the archive entry and its relations file use that name after it
	/// passes through UtilityMethods.bwe.
	/// </summary>
	private void SaveChartDrawing(XlsChart chart, RelationsCollection relations, string relationId)
	{
		string chartName = ChartShapeSerializer.__n5feceb66ffc86f38d952786c(this, chart);
		relations[relationId] = new PackageRelationship(chartName, RecordTableEnumerator.b("", 14));
		_context.akjs()[chartName] = RecordTableEnumerator.b("", 14);

		MemoryStream stream = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(stream);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		ChartWriter chartWriter = new ChartWriter();
		// A chart without a DataHolder is bound to a worksheet part under the chart name before it
		// is written.
		if (chart.DataHolder == null)
			_context.BindWorksheetPart(chart, chartName);

		chartWriter.aygs(writer, chart, chartName);
		writer.Flush();
		streamWriter.Flush();

		chartName = UtilityMethods.bwe(chartName);
		_context.akjb().AddOrReplace(chartName, stream, true, FileAttributes.Archive);
		SaveRelationsFile(chart.Relations, chartName);
	}

	/// <summary>
	/// The chart and the relations collection must not be null, and the drawing name must be
	/// non-empty. The method returns the relation id the drawing XML refers to.
	/// </summary>
	private string FillDrawing(XlsChart chart, string drawingName, RelationsCollection relations)
	{
		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		if (relations == null)
			throw new ArgumentNullException();
		if (drawingName == null)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));
		if (drawingName.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));

		string relId = relations.GenerateRelationId();
		// The id is entered with a null value here; the caller gets it back and gives it a
		// relationship in SaveChartDrawing.
		relations[relId] = null;

		MemoryStream stream = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(stream);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		ChartWriter chartWriter = new ChartWriter();
		chartWriter.ayhd(writer, chart, relId);
		writer.Flush();
		streamWriter.Flush();

		_context.akjb().AddOrReplace(drawingName, stream, true, FileAttributes.Archive);
		return relId;
	}
	#endregion

	#region Shapes
	/// <summary>
	/// Reads a shapes part: the target of relationId is found in the given relations (or in
	/// _relations when null is passed) and parsed into the collection with the target's own
	/// relations. It returns null when there are no relations at all and throws when the id is
	/// unknown.
	/// </summary>
	public RelationsCollection SaveShapeRelations(ShapeCollectionBase shapes, string relationId, RelationsCollection relations)
	{
		if (shapes == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

		RelationsCollection shapeRelations = null;
		if (relations == null)
			relations = _relations;
		if (relations == null)
			return shapeRelations;

		PackageRelationship relation = relations[relationId];
		if (relation == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 10));

		// Path.GetDirectoryName can return backslashes, for example "xl\worksheets" for
		// "xl/worksheets/sheet1.xml", so they are changed to '/' before package paths are
		// resolved.
		string parentFolder = Path.GetDirectoryName(_part.amku());
		parentFolder = parentFolder.Replace('\\', '/');
		string itemPath;
		XmlReader reader = _context.akiw(relation, parentFolder, out itemPath);
		string relationsPath = WorkbookSerializer.akiw(itemPath);
		shapeRelations = _context.ReadRelations(relationsPath);
		// The file name is cut off, so the parser gets the folder of the shapes part, for example
		// "xl/drawings" for "xl/drawings/drawing1.xml".
		int index = itemPath.LastIndexOf('/');
		if (index >= 0)
			itemPath = itemPath.Substring(0, index);

		_context.akiy().arfk(reader, shapes, shapeRelations, itemPath);

		XlsWorksheet sheet = shapes.Worksheet;
		if (sheet == null)
			return shapeRelations;

		// Comments are read only when the sheet already has some. The relation that is found sets
		// _commentsKey, and when none is found the sheet's comments are cleared.
		IComments comments = sheet.Comments;
		int count = comments != null ? comments.Count : 0;
		if (count <= 0)
			return shapeRelations;

		PackageRelationship commentsRelation = _relations.bbur(RecordTableEnumerator.b("", 10), out _commentsKey);
		if (commentsRelation != null)
		{
			reader = _context.akiw(commentsRelation, parentFolder);
			_context.akiy().argi(reader, sheet);
		}
		else
		{
			(sheet.Comments as XlsCommentsCollection).Clear();
		}

		return shapeRelations;
	}

	/// <summary>
	/// Loads the raw bytes of the related part into the shape, with its content type, its relation
	/// type and its file name, and leaves the stream at position 0. It does nothing when there are
	/// no relations and throws when the id is unknown.
	/// </summary>
	internal void SaveShapeEntry(XlsWorksheetBase sheet, string relationId, DrawingShape shape)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		if (_relations == null)
			return;

		PackageRelationship relation = _relations[relationId];
		if (relation == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 3));

		string parentFolder = Path.GetDirectoryName(_part.amku());
		parentFolder = parentFolder.Replace('\\', '/');
		// The bytes are read through the context of the sheet's own data holder, while the content
		// type is looked up through this holder's context.
		byte[] data = sheet.DataHolder.Context.akiv(relation, parentFolder, false);
		string itemPath = relation.aecq();
		itemPath = WorkbookSerializer.akiv(parentFolder, itemPath);
		itemPath = itemPath.Replace('\\', '/');
		string contentType = _context.GetContentType('/' + itemPath);
		shape.aied(contentType);
		shape.aieg(relation.aecr());

		shape.__n5feceb66ffc86f38d952786c(new MemoryStream(data));
		shape.aiea().Position = 0;
		shape.aidy(true);
		shape.__n5feceb66ffc86f38d952786c(new byte[0]);
		shape.aidz(Path.GetFileName(itemPath));
	}

	/// <summary>
	/// Without relations this returns quietly. An unknown id gives a null relation, and
	/// SaveShapePart then throws an ArgumentException.
	/// </summary>
	public void SaveShapesByKey(XlsWorksheetBase sheet, string relationId, Dictionary<string, object> shapeStore)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		if (_relations == null)
			return;

		PackageRelationship relation = _relations[relationId];
		SaveShapePart(sheet, relation, shapeStore);
	}

	/// <summary>
	/// Parses a VML part into the sheet and then removes the part and its relations file from the
	/// archive so that saving writes them again. Relation ids the parser reports as used are
	/// removed from _vmlRelations, so only the remaining ones are written next to the drawing by
	/// SaveDrawingShapes.
	/// </summary>
	public void SaveShapePart(XlsWorksheetBase sheet, PackageRelationship relation, Dictionary<string, object> shapeStore)
	{
		if (relation == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 13));

		string parentFolder = Path.GetDirectoryName(_part.amku());
		parentFolder = parentFolder.Replace('\\', '/');
		XmlReader reader = _context.akiw(relation, parentFolder);
		string itemPath = WorkbookSerializer.akiv(parentFolder, relation.aecq());
		ColorParser parser = _context.akiy();
		string relationsPath = WorkbookSerializer.akiw(itemPath);
		RelationsCollection relations = _context.ReadRelations(relationsPath);
		// _vmlRelations is replaced only when the part has a relations file; otherwise any earlier
		// collection is kept and has the used ids removed.
		if (relations != null)
			_vmlRelations = relations;

		string itemFolder;
		WorkbookSerializer.akiv(itemPath, out itemFolder);
		List<string> usedIds = new List<string>();
		parser.arft(reader, sheet, itemFolder, usedIds, shapeStore);

		ZipArchive archive = _context.akjb();
		archive.Remove(relationsPath);
		archive.Remove(itemPath);

		if (_vmlRelations == null)
			return;

		for (int i = 0, count = usedIds.Count; i < count; i++)
			_vmlRelations.Remove(usedIds[i]);
	}
	#endregion

	#region Pivot Tables
	/// <summary>
	/// Returns at once when the sheet has no pivot tables; otherwise each table is saved in list
	/// order with the same cache name map.
	/// </summary>
	private void SavePivotTables(XlsWorksheet sheet, Dictionary<XlsPivotCache, string> cachIdStore)
	{
		MellaRio.Collections.PivotTablesCollection pivotTables = sheet.InnerPivotTables;
		if (pivotTables == null || pivotTables.Count <= 0)
			return;

		for (int i = 0, count = pivotTables.Count; i < count; i++)
		{
			XlsPivotTable pivotTable = (XlsPivotTable)(object)pivotTables[i];
			SavePivotTable(pivotTable, cachIdStore);
		}
	}

	/// <summary>
	/// Writes one pivot table part, adds its relationship to the sheet and gives the part its own
	/// relations file pointing to the pivot cache. cachIdStore must contain the table's cache, or
	/// the Dictionary lookup throws KeyNotFoundException.
	/// </summary>
	private void SavePivotTable(XlsPivotTable pivotTable, Dictionary<XlsPivotCache, string> cachIdStore)
	{
		if (pivotTable == null)
			throw new System.ArgumentNullException("worksheet");

		string relationId = "";
		string partName = "";
		if (_pivotTableParts == null)
			_pivotTableParts = new Dictionary<string, string>();

		if (_pivotTableParts.ContainsKey(pivotTable.Name))
		{
			string storedPart = _pivotTableParts[pivotTable.Name];
			string[] parts = storedPart.Split(new char[] { ':' });
			if (parts.Length == 2)
			{
				relationId = parts[0];
				partName = parts[1];
			}
		}

		// A new relation id and part name are created when no stored pair was found or the stored
		// value did not split into two pieces.
		if (string.IsNullOrEmpty(relationId))
		{
			relationId = Relations.GenerateRelationId();
			partName = _context.CreateSheetPartName();
		}

		MemoryStream stream = new MemoryStream();
		// out of document-level content require encoding
		XmlWriter writer = UtilityMethods.bwe(stream, Encoding.UTF8);

		// Report filters are applied to the pivot fields before the table is written. Filters
		// whose field is not found are skipped, as are new filters with neither a field string nor
		// filter items.
		for (int i = 0; i < pivotTable.ReportFilters.Count; i++)
		{
			PivotReportFilter reportFilter = pivotTable.ReportFilters[i];
			MellaRio.PivotField pivotField = pivotTable.PivotFields[reportFilter.FieldName] as MellaRio.PivotField;
			if (null == pivotField)
				continue;

			if (reportFilter.IsNew)
			{
				if (reportFilter.FieldString == null && reportFilter.FilterItemStrings.Count == 0)
					continue;

				// A new filter moves its field to the page axis and adds it to the page fields
				// only once; a field already on that axis is not added again.
				if (pivotField.Axis != MellaRio.AxisTypes.Page)
				{
					pivotField.Axis = MellaRio.AxisTypes.Page;
					pivotTable.PivotPageFields.Add((IPivotField)pivotField);
				}
			}

			// The filter's field index is refreshed from the cache field of the same name when one
			// exists, and is then copied to the pivot field so that both refer to the same cache
			// position.
			if (pivotTable.Cache.CacheFields.ndx(reportFilter.FieldName) != null)
				reportFilter.FieldIndex = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldName).Index;
			pivotField.FieldIndex = reportFilter.FieldIndex;

			if (reportFilter.IsMultipleSelect)
				UpdateMultipleSelectFilter(pivotTable, reportFilter);
			else
				UpdateSingleSelectFilter(pivotTable, reportFilter);
		}

		PivotTableWriter.WritePivotTable(writer, pivotTable);
		writer.Flush();
		_context.akjb().AddOrReplace(partName, stream, true, FileAttributes.Archive);
		_context.akjo(partName, RecordTableEnumerator.b("", 8));
		Relations[relationId] = new PackageRelationship('/' + partName, RecordTableEnumerator.b("", 8));

		RelationsCollection cacheRelations = new RelationsCollection();
		string cacheRelationId = cacheRelations.GenerateRelationId();
		string cacheName = cachIdStore[pivotTable.Cache];
		cacheRelations[cacheRelationId] = new PackageRelationship('/' + cacheName, RecordTableEnumerator.b("", 8));
		_context.SavePartRelations(partName, cacheRelations);

		// The name is recorded only on the first save, so later saves reuse the first relation id
		// and part name.
		if (!_pivotTableParts.ContainsKey(pivotTable.Name))
			_pivotTableParts.Add(pivotTable.Name, relationId + RecordTableEnumerator.b("", 8) + partName);
	}

	/// <summary>
	/// Marks the field as multi-select, shows the cache items named in the filter and hides all
	/// others. For example, with cache items A, B and C and filter items [B], RemovedStrings starts
	/// as [A, B, C], B is shown and removed from the list, and A and C are then hidden.
	/// </summary>
	private void UpdateMultipleSelectFilter(XlsPivotTable pivotTable, PivotReportFilter reportFilter)
	{
		pivotTable.PivotFields[reportFilter.FieldIndex].IsMultiSelected = true;
		string strDataType = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).DataType.ToString();

		// Every cache item is added as text, with null as the empty string, so that RemovedStrings
		// starts as the full list of candidates to hide.
		foreach (object myValue in pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items)
		{
			if (myValue == null)
				reportFilter.RemovedStrings.Add("");
			else
				reportFilter.RemovedStrings.Add(myValue.ToString());
		}

		int index;
		// The data type text decides how filter strings are matched against the cache items: as
		// strings, as parsed doubles, or, in the last branch, as the empty string or an int.
		if (!strDataType.Contains(RecordTableEnumerator.b("", 8)))
		{
			for (int j = 0; j < reportFilter.FilterItemStrings.Count; j++)
			{
				index = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf(reportFilter.FilterItemStrings[j]);
				if (index == -1)
					continue;
				UpdateOwnPivotTableItem(pivotTable, reportFilter, index, false);
				reportFilter.RemovedStrings.Remove(reportFilter.FilterItemStrings[j]);
			}
		}
		else if (!strDataType.Contains(RecordTableEnumerator.b("", 8)))
		{
			double number = 0d;
			for (int j = 0; j < reportFilter.FilterItemStrings.Count; j++)
			{
				double.TryParse(reportFilter.FilterItemStrings[j], out number);
				index = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf(number);
				if (index == -1)
					continue;
				UpdateOwnPivotTableItem(pivotTable, reportFilter, index, false);
				reportFilter.RemovedStrings.Remove(number.ToString());
			}
		}
		else
		{
			for (int j = 0; j < reportFilter.FilterItemStrings.Count; j++)
			{
				if (string.IsNullOrEmpty(reportFilter.FilterItemStrings[j]))
				{
					index = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf("");
					if (index == -1)
						continue;
					UpdateOwnPivotTableItem(pivotTable, reportFilter, index, false);
					reportFilter.RemovedStrings.Remove("");
				}
				else
				{
					// int.Parse throws a FormatException on text that is not an integer, so in
					// this branch every non-empty filter string must be a whole number.
					int number = int.Parse(reportFilter.FilterItemStrings[j]);
					index = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf(number);
					if (index == -1)
						continue;
					UpdateOwnPivotTableItem(pivotTable, reportFilter, index, false);
					reportFilter.RemovedStrings.Remove(number.ToString());
				}
			}
		}

		// Each remaining string is turned back into the type used by the cache (null for empty
		// text, otherwise string, float or int) so that IndexOf can find the matching item, which
		// is then hidden.
		for (int k = 0; k < reportFilter.RemovedStrings.Count; k++)
		{
			object removedValue;
			if (string.IsNullOrEmpty(reportFilter.RemovedStrings[k]))
				removedValue = null;
			else if (!strDataType.Contains(RecordTableEnumerator.b("", 8)))
				removedValue = reportFilter.RemovedStrings[k];
			else if (!strDataType.Contains(RecordTableEnumerator.b("", 8)))
				removedValue = float.Parse(reportFilter.RemovedStrings[k]);
			else
				removedValue = int.Parse(reportFilter.RemovedStrings[k]);

			index = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf(removedValue);
			UpdateOwnPivotTableItem(pivotTable, reportFilter, index, true);
		}
	}

	/// <summary>
	/// Marks the field as single-select and, when an item is chosen, resolves the chosen item's
	/// index from FieldString and stores it on both the pivot field and the page field. Finally
	/// every item option is made visible again.
	/// </summary>
	private void UpdateSingleSelectFilter(XlsPivotTable pivotTable, PivotReportFilter reportFilter)
	{
		pivotTable.PivotFields[reportFilter.FieldIndex].IsMultiSelected = false;
		string strDataType = pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).DataType.ToString();

		if (reportFilter.ItemIndex != -1 || reportFilter.FieldString != RecordTableEnumerator.b("", 8))
		{
			if (strDataType.Contains(RecordTableEnumerator.b("", 8)))
			{
				if (strDataType.Contains(RecordTableEnumerator.b("", 8)))
				{
					float floatValue;
					float.TryParse(reportFilter.FieldString, out floatValue);
					// The string is parsed into the cache's value type. IndexOf gives the position
					// in the cache items, and ItemIndexs maps that position to the item index of
					// the field.
					reportFilter.ItemIndex = pivotTable.PivotFields[reportFilter.FieldIndex]
						.ItemIndexs[pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf(floatValue)];
				}
			}
			else if (strDataType.Contains(RecordTableEnumerator.b("", 8)))
			{
				DateTime dateValue;
				DateTime.TryParse(reportFilter.FieldString, out dateValue);
				reportFilter.ItemIndex = pivotTable.PivotFields[reportFilter.FieldIndex]
					.ItemIndexs[pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf(dateValue)];
			}
			else
			{
				reportFilter.ItemIndex = pivotTable.PivotFields[reportFilter.FieldIndex]
					.ItemIndexs[pivotTable.Cache.CacheFields.ndx(reportFilter.FieldIndex).Items.IndexOf(reportFilter.FieldString)];
			}

			MellaRio.PivotField pageField = pivotTable.PageFields[reportFilter.FieldName] as MellaRio.PivotField;
			MellaRio.PivotField pivotField = pivotTable.PivotFields[reportFilter.FieldIndex];
			if (pivotField != null)
				pivotField.ItemIndex = reportFilter.ItemIndex;
			if (pageField != null)
				pageField.ItemIndex = reportFilter.ItemIndex;
		}

		// nds(false) is the same call that UpdateOwnPivotTableItem makes with isHidden false, so
		// no item of a single-select field is left hidden.
		foreach (KeyValuePair<int, PivotItemOptions> option in pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions)
		{
			if (option.Value != null)
				option.Value.nds(false);
		}
	}

	/// <summary>
	/// Creates the options entry for the cache item when it is missing or null, and then sets its
	/// hidden state, so callers never need to check for the entry themselves.
	/// </summary>
	private void UpdateOwnPivotTableItem(XlsPivotTable pivotTable, PivotReportFilter reportFilter, int itemIndexInChache, bool isHidden)
	{
		if (!pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions.ContainsKey(itemIndexInChache)
			|| pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions[itemIndexInChache] == null)
		{
			pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions[itemIndexInChache] = new PivotItemOptions();
		}

		pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions[itemIndexInChache].nds(isHidden);
	}
	#endregion

	#region VmlDrawing
	/// <summary>
	/// Writes _relations as the relations part next to _part, using the same path rule as
	/// SaveWorksheetPart; an empty or absent collection writes nothing.
	/// </summary>
	private void SaveOwnRelations()
	{
		if (_relations == null || _relations.Count <= 0)
			return;

		string itemName = _part.amku();
		int index = itemName.LastIndexOf('/');
		string relationsName = itemName.Insert(index, '/' + RecordTableEnumerator.b("", 13)) + RecordTableEnumerator.b("", 13);

		MemoryStream relationsItem = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(relationsItem);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		WorksheetXmlWriter sheetWriter = _context.akiz();
		sheetWriter.WriteRelations(writer, _relations);
		writer.Flush();
		streamWriter.Flush();

		_context.akjb().AddOrReplace(relationsName, relationsItem, true, FileAttributes.Archive);
	}

	private void SaveVmlDrawings(XlsWorksheetBase sheet)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

		int shapesCount = sheet.Shapes.Count;
		// A worksheet with no shapes and no unknown VML content loses its legacy drawing
		// relationship. Other sheet kinds in the same state return without changing relations.
		if (shapesCount == 0 && sheet is IWorksheet && !sheet.UnknownVmlShapes)
		{
			if (_legacyDrawingKey != null)
			{
				_relations.Remove(_legacyDrawingKey);
				_legacyDrawingKey = null;
			}
			return;
		}

		if (shapesCount == 0 && !sheet.UnknownVmlShapes)
			return;

		SaveVmlShapes(sheet);
		// When no legacy drawing was written, its relationship is removed so the relations file
		// does not point to a part that was never stored.
		if (!SaveLegacyDrawing(sheet) && _legacyDrawingKey != null)
		{
			_relations.Remove(_legacyDrawingKey);
			_legacyDrawingKey = null;
		}

		SaveCheckBoxControls(sheet);
	}

	/// <summary>
	/// The legacy drawing is written into Relations under _legacyDrawingKey; the result tells
	/// whether a part was written.
	/// </summary>
	private bool SaveLegacyDrawing(XlsWorksheetBase worksheet)
	{
		return SaveDrawingShapes(worksheet, Relations,
			_legacyDrawingKey, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
	}

	/// <summary>
	/// Returns false without writing when the sheet has no pictures, no shapes beyond the VML
	/// shapes and auto-filter shapes, and the writer's check on the collection is false. For
	/// example, 3 shapes, of which 2 are VML, with 1 auto filter gives 3 - 2 - 1 = 0.
	/// </summary>
	public bool SaveDrawingShapes(XlsWorksheetBase sheet,
		RelationsCollection relations, string relationId, string contentType, string relationType)
	{
		if (sheet == null)
			throw new ArgumentNullException("sheet");

		ShapeCollectionBase2 shapes = sheet.InnerShapes;
		XlsWorksheet xlsSheet = sheet as XlsWorksheet;
		int autoFiltersCount = xlsSheet != null ? xlsSheet.AutoFilters.Count : 0;

		bool hasPictures = sheet.Pictures != null && sheet.Pictures.Count > 0;
		if (!hasPictures
			&& shapes.Count - sheet.VmlShapesCount - autoFiltersCount <= 0
			&& !WorksheetXmlWriter.__n5feceb66ffc86f38d952786c((IShapes)shapes))
			return false;

		MemoryStream stream = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(stream);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		WorksheetXmlWriter sheetWriter = _context.akiz();
		sheetWriter.__n5feceb66ffc86f38d952786c(writer, shapes, this);
		writer.Flush();
		streamWriter.Flush();
		stream.Flush();

		string drawingName = GenerateDrawingName();
		_context.akjb().AddOrReplace(drawingName, stream, true, FileAttributes.Archive);
		string fullDrawingName = '/' + drawingName;
		relations[relationId] = new PackageRelationship(fullDrawingName, relationType);
		_context.akjs()[fullDrawingName] = contentType;

		// Relations left in _vmlRelations by SaveShapePart become the relations file of the new
		// drawing part.
		if (_vmlRelations != null && _vmlRelations.Count > 0)
			SaveRelationsFile(_vmlRelations, drawingName);

		return true;
	}

	/// <summary>
	/// Writes a small control-properties part for each VML checkbox, numbered 1, 2 and so on. The
	/// counter grows only for checkboxes, because the other shapes leave the loop body through
	/// continue before the increment.
	/// </summary>
	private void SaveCheckBoxControls(XlsWorksheetBase sheet)
	{
		int shapesCount = sheet.Shapes.Count;
		int controlIndex = 1;

		for (int i = 0; i < shapesCount; i++)
		{
			// The cast uses as, but the next line dereferences the result at once, so every shape
			// in the collection must be an XlsShape.
			XlsShape shape = sheet.Shapes[i] as XlsShape;
			if (!shape.VmlShape)
				continue;

			CheckBoxShape checkBox = shape as CheckBoxShape;
			if (checkBox == null)
				continue;

			string checkedValue = RecordTableEnumerator.b("", 0);
			int checkState = (int)checkBox.__nd4735e3a265e16eee03f5971();
			bool isTextLocked = checkBox.IsTextLocked;
			int shapeId = checkBox.ShapeId;

			string controlName = RecordTableEnumerator.b("", 0) + controlIndex + RecordTableEnumerator.b("", 0);
			MemoryStream stream = new MemoryStream();
			StreamWriter streamWriter = new StreamWriter(stream);
			XmlWriter writer = UtilityMethods.bwe(streamWriter, true);
			writer.WriteStartDocument(true);
			writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), checkedValue);
			// The optional attributes are written only for a check state of 1 and for locked text.
			if (checkState == 1)
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			if (isTextLocked)
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			writer.WriteEndElement();
			writer.WriteEndDocument();
			streamWriter.Flush();
			stream.Flush();

			_context.akjb().AddOrReplace(controlName, stream, true, FileAttributes.Archive);

			// The preserved ExtraStream XML is searched for the control element whose shape id
			// equals the checkbox's ShapeId. Its relation id becomes the key of the relationship
			// to the new part, and the search stops at the first match.
			if (sheet.DataHolder.ExtraStream != null)
			{
				sheet.DataHolder.ExtraStream.Seek(0, SeekOrigin.Begin);
				XmlReader reader = UtilityMethods.bwe(sheet.DataHolder.ExtraStream, true);
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != RecordTableEnumerator.b("", 0))
					{
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 0))
						{
							string controlShapeId = string.Empty;
							string controlRelationId = string.Empty;
							if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
								controlShapeId = reader.Value;
							if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
								controlRelationId = reader.Value;
							reader.MoveToAttribute(RecordTableEnumerator.b("", 0));

							// int.Parse requires the shape id attribute to be present and numeric;
							// an empty value throws a FormatException.
							if (shapeId == int.Parse(controlShapeId))
							{
								Relations[controlRelationId] = new PackageRelationship('/' + controlName, RecordTableEnumerator.b("", 0));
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

	private void SaveVmlShapes(XlsWorksheetBase worksheet)
	{
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

		// Without VML shapes, any earlier VML relationship stored under _vmlPath is removed and
		// the key is cleared.
		if (!worksheet.HasVmlShapes)
		{
			if (_vmlPath != null)
			{
				_relations.Remove(_vmlPath);
				_vmlPath = null;
			}
			return;
		}

		const string nodeName = "xml";
		_context.akjr()[nodeName] = nodeName;

		WorksheetXmlWriter sheetWriter = _context.akiz();
		string newVmlShapesName = GenerateVmlName();
		RelationsCollection vmlShapesRelations = new RelationsCollection();

		MemoryStream streamForVml = new MemoryStream();

		StreamWriter streamWriterForVml = new StreamWriter(streamForVml);
		XmlWriter xmlWriterForVml = UtilityMethods.bwe(streamWriterForVml, true);

		sheetWriter.__n5feceb66ffc86f38d952786c(
			xmlWriterForVml, (ShapeCollectionBase)worksheet.InnerShapes, this, sheetWriter.aibp(), vmlShapesRelations);
		streamWriterForVml.Flush();
		streamForVml.Flush();

		// VmlItemNameTemplate names the new part. The relationship is stored under the _vmlPath
		// key, and the relations the writer collected become the relations file of the VML part.
		_context.akjb().AddOrReplace(newVmlShapesName, streamForVml, true, FileAttributes.Archive);

		Relations[_vmlPath] = new PackageRelationship('/' + newVmlShapesName, RecordTableEnumerator.b("", 2));

		SaveRelationsFile(vmlShapesRelations, newVmlShapesName);
	}
	#endregion

	#region Header Footer
	/// <summary>
	/// Writes header/footer pictures as a VML part and links it under _headerFooterKey, in the
	/// given relations or in Relations when null is passed. The VML part's own relations file comes
	/// from _drawingRelations.
	/// </summary>
	internal void SaveHeaderFooterShapes(XlsWorksheetBase sheet, RelationsCollection relations)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

		XlsHeaderFooterShapeCollection shapes = sheet.InnerHeaderFooterShapes;
		if (relations == null)
			relations = Relations;

		if (shapes == null || shapes.Count == 0)
		{
			// With no shapes, the key is removed only when its entry is null; a real relationship
			// already stored under the key is kept.
			if (_headerFooterKey != null && relations[_headerFooterKey] == null)
				relations.Remove(_headerFooterKey);
			return;
		}

		const string nodeName = "xml";
		_context.akjr()[nodeName] = nodeName;

		WorksheetXmlWriter sheetWriter = _context.akiz();
		string newVmlShapesName = GenerateVmlName();

		MemoryStream streamForVml = new MemoryStream();

		StreamWriter streamWriterForVml = new StreamWriter(streamForVml);
		XmlWriter xmlWriterForVml = UtilityMethods.bwe(streamWriterForVml, true);

		sheetWriter.__n5feceb66ffc86f38d952786c(
			xmlWriterForVml, (ShapeCollectionBase)shapes, this, sheetWriter.aibo(), relations);
		streamWriterForVml.Flush();
		streamForVml.Flush();

		_context.akjb().AddOrReplace(newVmlShapesName, streamForVml, true, FileAttributes.Archive);

		relations[_headerFooterKey] = new PackageRelationship('/' + newVmlShapesName, RecordTableEnumerator.b("", 12));

		SaveRelationsFile(_drawingRelations, newVmlShapesName);
	}
	#endregion

	#region Relations
	/// <summary>
	/// Same output as SaveOwnRelations, but for the item name that is passed in rather than the
	/// path of _part.
	/// </summary>
	internal void SaveRelationsPart(string itemName)
	{
		if (_relations == null || _relations.Count <= 0)
			return;

		MemoryStream relationsItem = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(relationsItem);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		_context.akiz().WriteRelations(writer, _relations);
		writer.Flush();
		streamWriter.Flush();
		relationsItem.Flush();

		int endSlashIndex = itemName.LastIndexOf('/');
		string relationsName = itemName.Insert(endSlashIndex, '/' + RecordTableEnumerator.b("", 7)) + RecordTableEnumerator.b("", 7);

		_context.akjb().AddOrReplace(relationsName, relationsItem, true, FileAttributes.Archive);
	}

	/// <summary>
	/// The item name must be non-empty; an empty or null relations collection writes nothing. The
	/// relations part is placed next to the item, using the same insert-and-append rule as
	/// SaveOwnRelations.
	/// </summary>
	internal void SaveRelationsFile(RelationsCollection relations, string itemName)
	{
		if (null == itemName)
			throw new ArgumentOutOfRangeException(itemName);
		if (itemName.Length == 0)
			throw new ArgumentOutOfRangeException(itemName);
		if (null == relations || relations.Count <= 0)
			return;

		MemoryStream relationsItem = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(relationsItem);
		XmlWriter writer = UtilityMethods.bwe(streamWriter);
		_context.akiz().WriteRelations(writer, relations);
		writer.Flush();
		streamWriter.Flush();
		relationsItem.Flush();

		int endSlashIndex = itemName.LastIndexOf('/');
		// For a name with a leading '/', the name is transformed and the slash index is moved back
		// by one, which keeps it on the same separator only if the transform shortens the name by
		// exactly one character at the front.
		if (itemName[0] == '/')
		{
			itemName = UtilityMethods.bwe(itemName);
			endSlashIndex--;
		}

		string relationsName = itemName.Insert(endSlashIndex, '/' + RecordTableEnumerator.b("", 2)) + RecordTableEnumerator.b("", 2);
		_context.akjb().AddOrReplace(relationsName, relationsItem, true, FileAttributes.Archive);
	}
	#endregion

	#region Comments
	/// <summary>
	/// Writes the comments part and stores its relationship under _commentsKey, the key found when
	/// comments were read in SaveShapeRelations. A sheet without comments writes nothing.
	/// </summary>
	private void SaveComments(XlsWorksheet worksheet)
	{
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

		XlsCommentsCollection innerComments = worksheet.InnerComments;
		if (innerComments == null || innerComments.Count == 0)
			return;

		// Create comments item in appropriate stream
		string commentsName = GenerateCommentName();

		MemoryStream commentMemStream = new MemoryStream();
		StreamWriter commentStreamWriter = new StreamWriter(commentMemStream);
		XmlWriter commentXmlWriter = UtilityMethods.bwe(commentStreamWriter);

		WorksheetXmlWriter sheetWriter = _context.akiz();
		sheetWriter.WriteWorksheet(commentXmlWriter, worksheet);
		commentXmlWriter.Flush();
		commentStreamWriter.Flush();
		commentMemStream.Flush();

		_context.akjb().AddOrReplace(commentsName, commentMemStream, true, FileAttributes.Archive);
		Relations[_commentsKey] =
			new PackageRelationship('/' + commentsName, RecordTableEnumerator.b("", 15));
		_context.akjs()['/' + commentsName] = RecordTableEnumerator.b("", 15);
	}
	#endregion

	#region Name Generation
	/// <summary>
	/// Reads a counter through the context, adds one, passes the result back and formats a drawing
	/// name, repeating while the archive already holds that name. The loop moves on only because
	/// the call with freeId changes what akjf returns next.
	/// </summary>
	private string GenerateDrawingName()
	{
		int freeId;
		string freeName;
		do
		{
			freeId = _context.akjf() + 1;
			_context.akjg(freeId);

			freeName = string.Format(DrawingItemNameTemplate, freeId);
		} while (_context.akjb().IndexOf(freeName) != -1);
		
		return freeName;
	}

	/// <summary>
	/// Unlike GenerateDrawingName, this does not check the archive; the name comes from the counter
	/// alone, and callers store the part with AddOrReplace.
	/// </summary>
	private string GenerateVmlName()
	{
		int freeId;
		string freeName;
		freeId = _context.akjd() + 1;
		_context.akje(freeId);
		freeName = string.Format(VmlItemNameTemplate, freeId);

		return freeName;
	}

	private string GenerateCommentName()
	{
		int freeId;
		string freeName;
		freeId = _context.akjc() + 1;
		_context.akiw(freeId);
		freeName = string.Format(Drawing4CommentNameTemplate, freeId);

		return freeName;
	}
	#endregion

	#region List Objects
	/// <summary>
	/// Writes a container element holding the count and one child per list object, carrying that
	/// object's relation id. Each call serializes every list object again and adds a new
	/// relationship for it.
	/// </summary>
	internal void WriteListObjects(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

		IListObjects listObjects = sheet.InnerListObjects;
		int count = listObjects != null ? listObjects.Count : 0;
		if (count == 0)
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), count.ToString());
		for (int i = 0; i < count; i++)
		{
			IListObject listObject = listObjects[i];
			string relationId = AddListObjectRelation(listObject);
			writer.WriteStartElement(RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), relationId);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private string AddListObjectRelation(IListObject listObject)
	{
		string itemName = _context.SerializeListObject(listObject);
		PackageRelationship relation = new PackageRelationship('/' + itemName, RecordTableEnumerator.b("", 1));
		return Relations.Add(relation);
	}
	#endregion

	#region Clone and Dispose
	/// <summary>
	/// MemberwiseClone copies every field, and the code below then replaces the context, the part,
	/// the relation collections and the streams. _commentRelations and _pivotTableParts are still
	/// shared with the original, because MemberwiseClone copies references.
	/// </summary>
	internal ChartDataHolder Clone(WorkbookSerializer serialization)
	{
		ChartDataHolder newDataHolder = (ChartDataHolder)MemberwiseClone();
		newDataHolder._context = serialization;

		if (null != _part)
			newDataHolder._part = serialization.akjb().rtr(_part.amku());

		newDataHolder._relations = (RelationsCollection)StreamCopier.agxe((ICloneable)_relations);
		newDataHolder._vmlRelations = (RelationsCollection)StreamCopier.agxe((ICloneable)_vmlRelations);
		newDataHolder._drawingRelations = (RelationsCollection)StreamCopier.agxe((ICloneable)_drawingRelations);

		if (null != _stream)
		{
			// _stream is copied through a byte array into a new MemoryStream, and the source
			// position is reset to 0 afterwards.
			byte[] data = new byte[_stream.Length];
			_stream.Position = 0;
			_stream.Read(data, 0, data.Length);
			_stream.Position = 0;

			newDataHolder._stream = new MemoryStream(data);
		}

		newDataHolder._preservedStream = (MemoryStream)StreamCopier.agxe((Stream)_preservedStream);
		newDataHolder._extraStream = (MemoryStream)StreamCopier.agxe(_extraStream);

		return newDataHolder;
	}

	/// <summary>
	/// Drops the stream references and disposes the serializer passed to the constructor or to
	/// Clone, which this holder does not create itself; the holder cannot be used to save after
	/// this.
	/// </summary>
	public void Dispose()
	{
		_part = null;
		_stream = null;
		_preservedStream = null;

		_context.Dispose();

		GC.SuppressFinalize(this);
	}
	#endregion
}
