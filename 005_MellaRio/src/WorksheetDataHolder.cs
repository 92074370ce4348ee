/*
 * Holds the per-sheet state used to read one worksheet or chart sheet part out of a package and
 * write it back. Reading starts in SaveSheet, which reads the sheet's relations and XML and keeps
 * conditional formatting and preserved XML in memory streams; LoadConditionalFormats and
 * WriteWorksheetPart later use those streams, and IndexRelationsByTarget with LinkRelationGroups
 * passes grouped relations to LoadPivotTables. Writing starts in SaveWorksheet or SaveChart, which
 * write the sheet part and then its shapes, comments, header/footer VML, OLE objects and pivot
 * tables. Each of those steps adds entries to SheetRelations, so SaveSheetRelations runs last. New
 * part names come from counters kept on the package, and the relation-id fields tie the written
 * parts back to the sheet.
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
#region Constants
/// <summary>
/// NextShapePartPath fills {0} with the next package counter value, so a value of 3 gives
/// xl/drawings/vmlDrawing3.vml.
/// </summary>
private const string vmlDrawingTemplate = "xl/drawings/vmlDrawing{0}.vml";
/// <summary>
/// NextCommentsPartPath fills {0} from its own package counter.
/// </summary>
private const string commentsTemplate = "xl/comments{0}.xml";
/// <summary>
/// NextDrawingPartPath fills {0} from a third counter, separate from the one used for vmlDrawing
/// names.
/// </summary>
private const string drawingTemplate = "xl/drawings/drawing{0}.xml";
/// <summary>
/// Used both as the key and value registered in package.alnu() and as the relation type of the VML
/// relations written by SaveVmlShapes and SaveHeaderFooterShapes.
/// </summary>
private const string vmlContentType = "vml";
#endregion
#region Fields
/// <summary>
/// The package part this holder reads from and writes to. SaveSheet sets it to null after reading,
/// so it has to be set again through Part before any method that calls part.anpj() or part.anpm().
/// </summary>
private CustomPropertyPart part;
private ChartContext package;
/// <summary>
/// Filled through a ref argument by ReadWorksheet in SaveSheet. WriteWorksheetPart passes it to the
/// writer, and LoadConditionalFormats parses it, closes it and sets it back to null.
/// </summary>
private MemoryStream conditionalFormatsStream;
private string rootPath;
private string folderPath;
/// <summary>
/// Created on first use by the SheetRelations property, but several methods read this field
/// directly and handle or depend on its being null.
/// </summary>
private RelationsCollection sheetRelations;
private RelationsCollection shapeRelations;
private RelationsCollection commentRelations;
/// <summary>
/// Key of the VML relation in sheetRelations. SaveVmlShapes stores under it or removes it when the
/// sheet has no VML shapes.
/// </summary>
private string vmlRelationId;
/// <summary>
/// Key that SaveHeaderFooterShapes stores the header/footer VML relation under.
/// </summary>
private string commentsRelationId;
/// <summary>
/// Set as an out value by SaveShapeRelations when it finds a relation of a fixed type, and used by
/// SaveComments as the key for the comments part relation.
/// </summary>
private string drawingRelationId;
/// <summary>
/// Key that SaveDrawing stores the drawing relation under. SaveShapes removes that relation and
/// clears this id when no drawing is written.
/// </summary>
private string chartRelationId;
private Stream contentStream;
/// <summary>
/// Built by IndexRelationsByTarget, which stores a single entry keyed by the sheet part path.
/// MemberwiseClone in CloneForPackage shares this dictionary with the clone.
/// </summary>
private Dictionary<string, RelationsCollection> relationGroups;
/// <summary>
/// Maps a pivot table name to its relation id and part path joined by a separator, so a table saved
/// more than once keeps the same id and path. The clone shares it.
/// </summary>
private Dictionary<string, string> pivotTableLocations;
/// <summary>
/// Starts as an empty stream so the writer always receives a non-null value. ReadWorksheet may
/// replace it through its ref argument.
/// </summary>
private MemoryStream preservedElements = new MemoryStream();
#endregion
#region Constructor
/// <summary>
/// Finds the part through book.almz from the relation and the part URI, then keeps the package for
/// all later reads and writes.
/// </summary>
public WorksheetDataHolder(ChartContext book, RelationEntry relation, string partUri)
{
if (book == null)
throw new ArgumentNullException("book");
if (relation == null)
throw new ArgumentNullException("workbook");
part = book.almz(relation, partUri);
package = book;
}
/// <summary>
/// Wraps a part the caller has already found. Only part is checked for null here.
/// </summary>
public WorksheetDataHolder(ChartContext book, CustomPropertyPart part)
{
if (part == null)
throw new ArgumentNullException("part");
this.part = part;
package = book;
}
#endregion
#region Properties
public ChartContext Package
{
get { return package; }
}
public CustomPropertyPart Part
{
get { return part; }
set { part = value; }
}
public string RootPath
{
get { return rootPath; }
set { rootPath = value; }
}
public string FolderPath
{
get { return folderPath; }
set { folderPath = value; }
}
/// <summary>
/// Creates an empty collection on first read, so code that goes through this property never sees
/// null.
/// </summary>
public RelationsCollection SheetRelations
{
get
{
if (sheetRelations == null)
sheetRelations = new RelationsCollection();
return sheetRelations;
}
}
public RelationsCollection ShapeRelations
{
get
{
if (shapeRelations == null)
shapeRelations = new RelationsCollection();
return shapeRelations;
}
}
public RelationsCollection CommentRelations
{
get
{
if (commentRelations == null)
commentRelations = new RelationsCollection();
return commentRelations;
}
}
public string VmlRelationId
{
get { return vmlRelationId; }
set { vmlRelationId = value; }
}
public string CommentsRelationId
{
get { return commentsRelationId; }
set { commentsRelationId = value; }
}
public string DrawingRelationId
{
get { return drawingRelationId; }
set { drawingRelationId = value; }
}
public string ChartRelationId
{
get { return chartRelationId; }
set { chartRelationId = value; }
}
public Stream ContentStream
{
get { return contentStream; }
set { contentStream = value; }
}
#endregion
#region Methods
/// <summary>
/// Parses the conditional formatting XML that SaveSheet kept aside into the worksheet's collection.
/// It returns at once when nothing was kept or the buffer is empty.
/// </summary>
public void LoadConditionalFormats(List<ConditionalFormatEntry> formats, XlsWorksheet worksheet)
{
WorksheetReader2 contentLoader;
XmlReader reader;
if (conditionalFormatsStream == null)
return;
if (conditionalFormatsStream.Length == 0)
return;
// ReadWorksheet leaves the stream at its end, so it is rewound before parsing.
conditionalFormatsStream.Position = 0;
contentLoader = package.alnb();
reader = UtilityMethods.bur((Stream)conditionalFormatsStream);
// When the reader starts on the wrapper element, it steps past it so ReadFormatContainer starts at
// the first child.
if (reader.LocalName == "conditionalFormatting")
reader.Read();
contentLoader.ReadFormatContainer(reader, worksheet.ConditionalFormats, formats, false);
reader.Close();
// Closing and clearing the stream makes this a one-time load: a second call returns at the null
// check.
conditionalFormatsStream.Close();
conditionalFormatsStream = null;
}
/// <summary>
/// Reads a worksheet part into worksheet rather than writing it. It first reads the relations from
/// a companion part whose path is built from the sheet path, then reads the sheet XML, then indexes
/// the relations.
/// </summary>
public void SaveSheet(XlsWorksheet worksheet, Dictionary<int, int> indexMap)
{
XmlReader reader;
WorksheetReader2 contentLoader = package.alnb();
string partPath = part.anpj();
// The last '/' splits the folder from the file name. For "xl/worksheets/sheet1.xml" the folder str
// is "xl/worksheets", and that folder is passed to ReadWorksheet.
int index = partPath.LastIndexOf('/');
string str = partPath.Substring(0, index);
// The companion path is built by inserting a fixed segment before the file name and appending it
// after, the same insert-and-append scheme SaveRelationsFile uses with "_rels".
string partUri = partPath.Insert(index, "/" + "tables/table7.xml") + "table7.xml";
CustomPropertyPart modelPart = package.alne().sep(partUri);
// When the companion part is absent, sheetRelations keeps whatever value it had and no grouping is
// done.
if (modelPart != null)
{
reader = UtilityMethods.bur(modelPart.anpp());
sheetRelations = contentLoader.ReadRelations(reader);
if (sheetRelations != null)
sheetRelations.ItemPath = partUri;
}
part.anpm(true);
reader = UtilityMethods.bur(part.anpp());
// Besides filling the worksheet, ReadWorksheet may replace preservedElements and
// conditionalFormatsStream through ref, and it receives indexMap and the package's alnx()
// collection.
contentLoader.ReadWorksheet(reader, worksheet, str, ref preservedElements, ref conditionalFormatsStream, package.alnd(), package.alnx(), indexMap);
if (sheetRelations != null && sheetRelations.Count > 0)
IndexRelationsByTarget(partPath);
package.alnx().Add(part.anpj(), null);
package.alnx().Add(partUri, null);
// From here on part is null until Part is set again.
part = null;
}
/// <summary>
/// Copies every relation whose type equals one fixed value into a new collection and stores it
/// under partPath. Any earlier grouping is replaced, so relationGroups ends with exactly one entry.
/// </summary>
internal void IndexRelationsByTarget(string partPath)
{
relationGroups = new Dictionary<string, RelationsCollection>();
RelationsCollection pivotRelations = new RelationsCollection();
foreach (KeyValuePair<string, RelationEntry> entry in sheetRelations)
{
if (entry.Value.afej() == RecordTableEnumerator.b("", 5))
pivotRelations.Add(entry.Value);
// Runs on every pass, but always writes the same ItemPath, so the result matches a single
// assignment after the loop.
pivotRelations.ItemPath = sheetRelations.ItemPath;
}
relationGroups.Add(partPath, pivotRelations);
}
/// <summary>
/// Loads pivot tables for each stored group, using the folder part of its key as the base for
/// resolving relation targets.
/// </summary>
internal void LinkRelationGroups(IWorksheet worksheet)
{
if (relationGroups == null || relationGroups.Count <= 0)
return;
foreach (KeyValuePair<string, RelationsCollection> group in relationGroups)
{
string key = group.Key;
// A key with no '/' gives -1 here, and Substring(0, -1) then throws ArgumentOutOfRangeException.
// For "xl/worksheets/sheet1.xml" the folder is "xl/worksheets".
int index = key.LastIndexOf('/');
string folder = key.Substring(0, index);
LoadPivotTables(worksheet, folder, group.Value);
}
}
/// <summary>
/// Loads a chart part. It replaces sheetRelations with the chart's relations, found through the
/// relations name derived by ChartContext.almz, and then reads the chart body from the part stream.
/// </summary>
internal void LoadChart(XlsChart chart)
{
WorksheetReader2 contentLoader = package.alnb();
string partPath = part.anpj();
string relationsName = ChartContext.almz(partPath);
sheetRelations = package.alnf(relationsName);
XmlReader reader = UtilityMethods.bur(part.anpp());
contentLoader.ReadChartBody(reader, chart);
}
/// <summary>
/// Writes a worksheet and its dependent parts. The order matters: WriteWorksheetPart uses the
/// streams kept from loading, the middle steps add relations, and SaveSheetRelations must run last
/// so every relation added earlier is written.
/// </summary>
public void SaveWorksheet(XlsWorksheet worksheet, Dictionary<int, int> indexMap, Dictionary<XlsPivotCache, string> cachePaths)
{
if (worksheet == null)
throw new ArgumentNullException("worksheet");
WriteWorksheetPart(worksheet, indexMap);
SaveShapes(worksheet);
SaveComments(worksheet);
SaveHeaderFooterShapes(worksheet, null);
SaveOleObjects(worksheet);
SavePivotTables(worksheet, cachePaths);
SaveSheetRelations();
}
/// <summary>
/// Only OLE objects whose ajhd() value is zero are written. The others are left untouched.
/// </summary>
private void SaveOleObjects(XlsWorksheet worksheet)
{
if (worksheet == null) { throw new ArgumentNullException("worksheet"); }
if (worksheet.HasOleObjects)
{
OleObjectCollection col = (OleObjectCollection)worksheet.OleObjects;
foreach (IOleObject ole in col)
{
OleObject oleObject = (OleObject)ole;
if ((int)oleObject.ajhd() != 0)
continue;
SaveOleObject(worksheet, oleObject);
}
}
}
/// <summary>
/// Stores one OLE object under /xl/embeddings and registers its relation and content type.
/// </summary>
private void SaveOleObject(XlsWorksheet worksheet, OleObject oleObject)
{
MemoryStream stream;
SheetXmlWriter4 cf = package.alnc();
// Objects without a name get a unique one, because the name becomes the file name of the embedded
// part.
if (oleObject.ajhj() == null)
oleObject.ajhk(OleObjectHelper.CreateUniqueName());
string str = "/xl/embeddings/" + oleObject.ajhj();
// When ajhg() is true, the object's own stream is stored as it is. Otherwise a new compound file
// is built from it. The cast throws InvalidCastException if the stream is not a MemoryStream.
if (oleObject.ajhg())
stream = (MemoryStream)oleObject.ajhi();
else
stream = (MemoryStream)ConvertToOleStorage(oleObject, cf);
package.alne().UpdateEntry(str, stream, true, FileAttributes.Archive);
// The relation is stored under the id the object reports and points at "/" + str, and the same key
// is used for the content-type entry.
SheetRelations[oleObject.__n6b86b273ff34fce19d6b804e()] = new RelationEntry("/" + str, oleObject.ajhq());
package.alnv()["/" + str] = oleObject.ajhp();
}
/// <summary>
/// Rebuilds a compound file from the sub-storage named after the OLE object. It copies every stream
/// of that storage by name into a new compound file, whose root entry (entry 0) gets a fresh class
/// id. The result is saved into a MemoryStream and rewound to 0 so it can be stored directly.
/// </summary>
private Stream ConvertToOleStorage(OleObject oleObject, SheetXmlWriter4 writer)
{
string name = oleObject.ajhj();
oleObject.ajhi().Position = 0L;
if (oleObject.ajhi() == null)
throw new Exception("row OLE object.");
CompoundFile2 source = new CompoundFile2(oleObject.ajhi());
DataSource storage = source.__n5feceb66ffc86f38d952786c().__nef2d127de37b942baad06145(name);
CompoundFile2 target = new CompoundFile2();
target.Directory().bbvm()[0].bbur(OleObjectHelper.CreateClassId());
int count = storage.__n6b86b273ff34fce19d6b804e().Length;
for (int i = 0; i < count; i++)
{
NamedStream output = target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(storage.__n6b86b273ff34fce19d6b804e()[i]);
NamedStream input = storage.__n6b86b273ff34fce19d6b804e(storage.__n6b86b273ff34fce19d6b804e()[i]);
// Each stream is read in a single Read call into a buffer of its full length, then written to the
// stream of the same name in the target.
byte[] array = new byte[input.Length];
input.Read(array, 0, array.Length);
output.Write(array, 0, array.Length);
input.Close();
input.Dispose();
output.Close();
output.Dispose();
}
MemoryStream result = new MemoryStream();
target.__n5feceb66ffc86f38d952786c(result);
target.Dispose();
result.Position = 0L;
return result;
}
/// <summary>
/// Same sequence as SaveWorksheet but for a chart sheet, with SaveSheetRelations again last because
/// the earlier steps fill sheetRelations.
/// </summary>
public void SaveChart(XlsChart chart)
{
if (chart == null)
{
throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
}
WriteChartPart(chart);
SaveVmlShapes(chart);
SaveHeaderFooterShapes(chart, null);
SaveSheetRelations();
}
/// <summary>
/// Reads the drawing shapes of a relation into shapes and returns the drawing's own relations. For
/// worksheets that have comments, it also reads the comments part. It falls back to sheetRelations
/// when no collection is given, returns null when there is none, and throws when relationId is
/// unknown.
/// </summary>
public RelationsCollection SaveShapeRelations(ShapeCollectionBase shapes, string relationId, RelationsCollection relations)
{
RelationsCollection result = null;
if (shapes == null)
{
throw new ArgumentNullException("shapes");
}
if (relations == null)
relations = sheetRelations;
if (relations == null)
return result;
RelationEntry relation = relations[relationId];
if (relation == null)
throw new ArgumentException("stream");
// On Windows, Path.GetDirectoryName returns backslash separators, so "xl/worksheets/sheet1.xml"
// becomes "xl\worksheets" and the Replace turns it back into "xl/worksheets".
string value = Path.GetDirectoryName(part.anpj());
value = value.Replace('\\', '/');
string part_uri;
XmlReader node = package.almz(relation, value, out part_uri);
string URIValue = ChartContext.almz(part_uri);
result = package.alnf(URIValue);
// part_uri is cut back to its folder so the reader can resolve image and chart targets relative to
// the drawing.
int num = part_uri.LastIndexOf('/');
if (num >= 0)
part_uri = part_uri.Substring(0, num);
package.alnb().ReadDrawingShapes(node, shapes, result, part_uri);
XlsWorksheet worksheet = shapes.Worksheet as XlsWorksheet;
if (worksheet == null)
return result;
IComments comments = worksheet.Comments;
int count = comments != null ? comments.Count : 0;
if (count <= 0)
return result;
// The comments relation is looked up by a fixed type in sheetRelations, not in relations, and its
// id is stored in drawingRelationId so SaveComments later writes under the same key.
RelationEntry commentsRelation = sheetRelations.bek(RecordTableEnumerator.b("", 7), out drawingRelationId);
// When the sheet has comments but no comments relation exists, the comments are cleared.
if (commentsRelation == null)
{
(worksheet.Comments as XlsCommentsCollection).Clear();
return result;
}
node = package.almy(commentsRelation, value);
package.alnb().ReadWorksheetElements(node, worksheet);
return result;
}
/// <summary>
/// Loads the package bytes that a relation points at into oleObject and fills in the object's
/// content type, relation type, stream, flag, empty byte array and file name. It returns quietly
/// when there are no sheet relations and throws when relationId is missing.
/// </summary>
internal void SaveEmbeddedPackage(XlsWorksheetBase sheet, string relationId, OleObject oleObject)
{
if (sheet == null)
throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
if (sheetRelations == null)
return;
RelationEntry relation = sheetRelations[relationId];
if (relation == null)
throw new ArgumentException(RecordTableEnumerator.b("", 15));
string folder = Path.GetDirectoryName(part.anpj());
folder = folder.Replace('\\', '/');
byte[] data = sheet.DataHolder.Package.almy(relation, folder, false);
string target = relation.afei();
// The relation target is resolved against the sheet's folder, and the content type is then looked
// up by the resulting rooted path.
target = ChartContext.almy(folder, target);
target = target.Replace('\\', '/');
string contentType = package.aloj("/" + target);
oleObject.ajhh(contentType);
oleObject.ajhq(relation.afej());
oleObject.__n5feceb66ffc86f38d952786c((Stream)new MemoryStream(data));
// The new stream is rewound so the next reader starts at the first byte.
oleObject.ajhi().Position = 0L;
oleObject.__n5feceb66ffc86f38d952786c(true);
oleObject.__n5feceb66ffc86f38d952786c(new byte[0]);
oleObject.ajhk(Path.GetFileName(target));
}
/// <summary>
/// Resolves relationId in sheetRelations and passes it to WriteSheetXml. An unknown id gives null,
/// and WriteSheetXml then throws ArgumentException.
/// </summary>
public void SaveWorksheetRelations(XlsWorksheetBase sheet, string relationId, Dictionary<string, object> shapeIndex)
{
if (sheet == null)
throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
if (sheetRelations == null)
return;
RelationEntry relation = sheetRelations[relationId];
WriteSheetXml(sheet, relation, shapeIndex);
}
/// <summary>
/// Reads the drawing part that relation points at into sheet, and loads its relations into
/// shapeRelations when they exist. It then removes the drawing part and its relations entry from
/// the archive, and finally drops from shapeRelations every id that ReadSheetContent listed in
/// bookmarks.
/// </summary>
public void WriteSheetXml(XlsWorksheetBase sheet, RelationEntry relation, Dictionary<string, object> shapeIndex)
{
if (relation == null)
throw new ArgumentException(RecordTableEnumerator.b("", 14));
string value = Path.GetDirectoryName(part.anpj());
value = value.Replace('\\', '/');
XmlReader node = package.almy(relation, value);
string drawingPath = ChartContext.almy(value, relation.afei());
WorksheetReader2 contentLoader = package.alnb();
string URIValue = ChartContext.almz(drawingPath);
RelationsCollection relations = package.alnf(URIValue);
// An existing shapeRelations is kept when the drawing has no relations file.
if (relations != null)
shapeRelations = relations;
string drawingFolder;
ChartContext.almy(drawingPath, out drawingFolder);
List<string> bookmarks = new List<string>();
contentLoader.ReadSheetContent(node, sheet, drawingFolder, bookmarks, shapeIndex);
ZipArchive packageWriter = package.alne();
// The drawing and its relations are removed after reading, so the archive no longer holds the old
// drawing part.
packageWriter.RemoveByName(URIValue);
packageWriter.RemoveByName(drawingPath);
if (shapeRelations == null)
return;
int count = bookmarks.Count;
for (int i = 0; i < count; i++)
shapeRelations.Remove(bookmarks[i]);
}
/// <summary>
/// Serializes the worksheet into a buffered stream using the kept preserved elements and
/// conditional formats, then hands the stream to the part through anpm.
/// </summary>
private void WriteWorksheetPart(XlsWorksheet worksheet, Dictionary<int, int> indexMap)
{
if (worksheet == null)
{
throw new ArgumentNullException("worksheet");
}
SheetXmlWriter4 wbv = package.alnc();
BufferedPartStream ms = new BufferedPartStream(new ZipArchive.StreamTransform(worksheet.AppImplementation.vbm));
StreamWriter sw = new StreamWriter((Stream)ms);
XmlWriter wrtr = UtilityMethods.bur((TextWriter)sw);
wbv.__n5feceb66ffc86f38d952786c(wrtr, worksheet, preservedElements, conditionalFormatsStream, indexMap);
// The XML writer is flushed before the stream, so text still buffered in the writers reaches ms
// before the part takes it.
wrtr.Flush();
ms.Flush();
part.anpm(ms);
}
/// <summary>
/// Writes a chart sheet. It allocates a vmlDrawing-named path, adds a sheet relation of chartshapes
/// type to it, writes the chart sheet XML into the part, then writes the drawing, the chart
/// definition and the drawing's relations file.
/// </summary>
private void WriteChartPart(XlsChart chart)
{
if (chart == null)
{
throw new ArgumentNullException("sheet");
}
string text = NextShapePartPath();
// The id is generated before the chart sheet XML is written, because WriteChartSheet writes this
// id into the XML.
string id = SheetRelations.GenerateRelationId();
sheetRelations[id] = new RelationEntry("/" + text, "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml");
package.alnv()["/" + text] = "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";
ChartXmlWriter2 xlsChartShapesSerializer = new ChartXmlWriter2();
BufferedPartStream ms = new BufferedPartStream(new ZipArchive.StreamTransform(chart.AppImplementation.vbm));
StreamWriter sw = new StreamWriter((Stream)ms);
XmlWriter wrtr = UtilityMethods.bur((TextWriter)sw);
xlsChartShapesSerializer.WriteChartSheet(wrtr, chart, id);
wrtr.Flush();
ms.Flush();
part.anpm(ms);
RelationsCollection col = new RelationsCollection();
// WriteChartDrawing reserves an id in col, and WriteChartDefinition stores the chart relation
// under that same id. col is written only after both steps.
string relationID = WriteChartDrawing(chart, text, col);
WriteChartDefinition(chart, col, relationID);
SaveRelationsFile(col, text);
}
/// <summary>
/// Writes the chart definition part at the path given by ChartRelationWriter, links it from the
/// drawing's relations under relationId, registers its content type, and writes the chart's own
/// relations next to it.
/// </summary>
private void WriteChartDefinition(XlsChart chart, RelationsCollection relations, string relationId)
{
string part_uri = ChartRelationWriter.__n5feceb66ffc86f38d952786c(this, chart);
relations[relationId] = new RelationEntry(part_uri, "application/vnd.openxmlformats-officedocument.drawingml.chart+xml");
package.alnv()[part_uri] = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
MemoryStream ms = new MemoryStream();
StreamWriter sw = new StreamWriter((Stream)ms);
XmlWriter wrtr = UtilityMethods.bur((TextWriter)sw);
ChartXmlWriter2 chartSerializer = new ChartXmlWriter2();
// A chart without a DataHolder is first registered with the package at part_uri, so the serializer
// has a holder to work with.
if (chart.DataHolder == null)
package.almz((XlsWorksheetBase)chart, part_uri);
chartSerializer.azqp(wrtr, chart, part_uri);
wrtr.Flush();
sw.Flush();
string file_name = UtilityMethods.bur(part_uri);
package.alne().UpdateEntry(file_name, ms, true, FileAttributes.Archive);
SaveRelationsFile(chart.Relations, file_name);
}
/// <summary>
/// Writes the chart frame drawing to partPath and returns the relation id used inside it.
/// </summary>
private string WriteChartDrawing(XlsChart chart, string partPath, RelationsCollection relations)
{
if (chart == null)
throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
if (relations == null)
throw new ArgumentNullException();
if (partPath == null || partPath.Length == 0)
throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));
string id = relations.GenerateRelationId();
// The null entry holds the generated id until WriteChartDefinition stores the real chart relation
// under it.
relations[id] = null;
MemoryStream ms = new MemoryStream();
StreamWriter sw = new StreamWriter((Stream)ms);
XmlWriter wrtr = UtilityMethods.bur((TextWriter)sw);
ChartXmlWriter2 chartSerializer = new ChartXmlWriter2();
chartSerializer.WriteChartFrame(wrtr, chart, id);
wrtr.Flush();
sw.Flush();
package.alne().UpdateEntry(partPath, ms, true, FileAttributes.Archive);
return id;
}
/// <summary>
/// Saves each pivot table of the worksheet in collection order.
/// </summary>
private void SavePivotTables(XlsWorksheet worksheet, Dictionary<XlsPivotCache, string> cachePaths)
{
int item;
PivotTablesCollection pivotTables = worksheet.InnerPivotTables;
if (pivotTables != null && pivotTables.Count > 0)
{
int count = pivotTables.Count;
for (item = 0; item < count; item++)
SavePivotTable((XlsPivotTable)pivotTables[item], cachePaths);
}
}
/// <summary>
/// Applies the report filters of a pivot table to its fields and item options, then writes the
/// table part, its sheet relation and a relations file that links it to its cache path.
/// </summary>
private void SavePivotTable(XlsPivotTable pivotTable, Dictionary<XlsPivotCache, string> cachePaths)
{
if (pivotTable == null)
throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
string relationId = "", partPath = "";
if (pivotTableLocations == null)
pivotTableLocations = new Dictionary<string, string>();
if (pivotTableLocations.ContainsKey(pivotTable.Name))
{
// A stored location is split on ':'. With exactly two pieces the left becomes relationId and the
// right partPath. Any other count leaves both empty, so a new id and path are allocated below.
string[] strArray = pivotTableLocations[pivotTable.Name].Split(new char[] { ':' });
if (strArray.Length == 2)
{
relationId = strArray[0];
partPath = strArray[1];
}
}
if (string.IsNullOrEmpty(relationId))
{
relationId = SheetRelations.GenerateRelationId();
partPath = package.alok();
}
MemoryStream stream = new MemoryStream();
XmlWriter textWriter = UtilityMethods.bur((Stream)stream, Encoding.UTF8);
for (int i = 0; i < pivotTable.ReportFilters.Count; i++)
{
PivotReportFilter filter = pivotTable.ReportFilters[i];
MellaRio.PivotField field = pivotTable.PivotFields[filter.FieldName] as MellaRio.PivotField;
// Filters whose field name matches no pivot field are skipped.
if (field == null)
continue;
if (filter.IsNew)
{
// A new filter with nothing selected is skipped. A new filter with a selection moves its field to
// the page axis and adds it to the page fields.
if (filter.FieldString == null && filter.FilterItemStrings.Count == 0)
continue;
if (field.Axis != AxisTypes.Page)
{
field.Axis = AxisTypes.Page;
pivotTable.PivotPageFields.Add(field);
}
}
// The field index is refreshed from the cache by name when the cache knows the field, so it
// follows the cache's current order.
if (pivotTable.Cache.CacheFields.nnp(filter.FieldName) != null)
{
filter.FieldIndex = pivotTable.Cache.CacheFields.nnp(filter.FieldName).Index;
}
field.FieldIndex = filter.FieldIndex;
int index;
if (filter.IsMultipleSelect)
{
// Multi-select: every cache item is first listed as removed, the selected items are then shown and
// taken off that list, and the loop at the end hides what remains.
pivotTable.PivotFields[filter.FieldIndex].IsMultiSelected = true;
string dataType = pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).DataType.ToString();
foreach (object obj3 in pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items)
{
// Null cache items are recorded as an empty string, and the loop below turns the empty string back
// into null when looking it up.
if (obj3 == null)
filter.RemovedStrings.Add("");
else
filter.RemovedStrings.Add(obj3.ToString());
}
// When the data type name lacks a fixed marker, selected items are matched against cache items as
// strings.
if (!dataType.Contains(RecordTableEnumerator.b("", 6)))
{
for (int y = 0; y < filter.FilterItemStrings.Count; y++)
{
index = pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf(filter.FilterItemStrings[y]);
if (index != -1)
{
SetItemHidden(pivotTable, filter, index, false);
filter.RemovedStrings.Remove(filter.FilterItemStrings[y]);
}
}
}
else if (!dataType.Contains(RecordTableEnumerator.b("", 6)))
{
double result = 0.0;
for (int x = 0; x < filter.FilterItemStrings.Count; x++)
{
double.TryParse(filter.FilterItemStrings[x], out result);
index = pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf(result);
if (index != -1)
{
SetItemHidden(pivotTable, filter, index, false);
filter.RemovedStrings.Remove(result.ToString());
}
}
}
else
{
for (int s = 0; s < filter.FilterItemStrings.Count; s++)
{
if (!string.IsNullOrEmpty(filter.FilterItemStrings[s]))
{
// int.Parse throws FormatException for a non-integer entry. An empty entry matches the cache item
// "" instead.
int num6 = int.Parse(filter.FilterItemStrings[s]);
index = pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf(num6);
if (index != -1)
{
SetItemHidden(pivotTable, filter, index, false);
filter.RemovedStrings.Remove(num6.ToString());
}
}
else
{
index = pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf("");
if (index != -1)
{
SetItemHidden(pivotTable, filter, index, false);
filter.RemovedStrings.Remove("");
}
}
}
}
// Every value still on the removed list is converted back to the cache's item form and its item is
// marked hidden.
for (int j = 0; j < filter.RemovedStrings.Count; j++)
{
object obj2;
if (string.IsNullOrEmpty(filter.RemovedStrings[j]))
obj2 = null;
else if (!dataType.Contains(RecordTableEnumerator.b("", 6)))
obj2 = filter.RemovedStrings[j];
else if (!dataType.Contains(RecordTableEnumerator.b("", 6)))
obj2 = float.Parse(filter.RemovedStrings[j]);
else
obj2 = int.Parse(filter.RemovedStrings[j]);
index = pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf(obj2);
SetItemHidden(pivotTable, filter, index, true);
}
}
else
{
// Single select: the chosen cache item's position is mapped through ItemIndexs to the pivot item
// index, which is copied to the pivot field and the page field.
pivotTable.PivotFields[filter.FieldIndex].IsMultiSelected = false;
string dataType = pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).DataType.ToString();
if (filter.ItemIndex != -1 || filter.FieldString != RecordTableEnumerator.b("", 6))
{
if (!dataType.Contains(RecordTableEnumerator.b("", 6)))
{
if (!dataType.Contains("Date"))
{
// For non-date string types the filter text is looked up directly among the cache items.
filter.ItemIndex = pivotTable.PivotFields[filter.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf(filter.FieldString)];
}
else
{
DateTime date;
// For date types the text is parsed with DateTime.TryParse, so text that does not parse is looked
// up as DateTime.MinValue.
DateTime.TryParse(filter.FieldString, out date);
filter.ItemIndex = pivotTable.PivotFields[filter.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf(date)];
}
}
else if (dataType.Contains(RecordTableEnumerator.b("", 6)))
{
float number;
float.TryParse(filter.FieldString, out number);
filter.ItemIndex = pivotTable.PivotFields[filter.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields.nnp(filter.FieldIndex).Items.IndexOf(number)];
}
MellaRio.PivotField pageField = pivotTable.PageFields[filter.FieldName] as MellaRio.PivotField;
MellaRio.PivotField pivotField = pivotTable.PivotFields[filter.FieldIndex];
if (pivotField != null)
pivotField.ItemIndex = filter.ItemIndex;
if (pageField != null)
pageField.ItemIndex = filter.ItemIndex;
}
// In single-select mode every item option of the field is left unhidden.
foreach (KeyValuePair<int, PivotItemOptions> option in pivotTable.PivotFields[filter.FieldIndex].ItemOptions)
{
if (option.Value != null)
option.Value.nmm(false);
}
}
}
// The table XML is written only after all filters have updated the fields it serializes.
PivotTableWriter.WritePivotTable(textWriter, pivotTable);
textWriter.Flush();
package.alne().UpdateEntry(partPath, stream, true, FileAttributes.Archive);
package.almz(partPath, "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml");
SheetRelations[relationId] = new RelationEntry("/" + partPath, "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml");
RelationsCollection cacheRelations = new RelationsCollection();
string cacheRelationId = cacheRelations.GenerateRelationId();
// cachePaths must hold the table's cache, otherwise the indexer throws KeyNotFoundException.
string cachePath = cachePaths[pivotTable.Cache];
cacheRelations[cacheRelationId] = new RelationEntry("/" + cachePath, "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml");
package.almy(partPath, cacheRelations);
// The location is recorded only the first time, so later saves reuse the id and path chosen here.
if (!pivotTableLocations.ContainsKey(pivotTable.Name))
pivotTableLocations.Add(pivotTable.Name, relationId + RecordTableEnumerator.b("", 6) + partPath);
}
/// <summary>
/// Sets the hidden flag of item index in the filter's field, creating the options entry when it is
/// missing or null.
/// </summary>
private void SetItemHidden(XlsPivotTable pivotTable, PivotReportFilter filter, int index, bool hidden)
{
if (pivotTable.PivotFields[filter.FieldIndex].ItemOptions.ContainsKey(index) && pivotTable.PivotFields[filter.FieldIndex].ItemOptions[index] != null)
pivotTable.PivotFields[filter.FieldIndex].ItemOptions[index].nmm(hidden);
else
{
pivotTable.PivotFields[filter.FieldIndex].ItemOptions[index] = new PivotItemOptions();
pivotTable.PivotFields[filter.FieldIndex].ItemOptions[index].nmm(hidden);
}
}
/// <summary>
/// Writes sheetRelations to a path built by inserting a fixed segment before the file name of the
/// part and appending it after. It does nothing when there are no relations.
/// </summary>
private void SaveSheetRelations()
{
if (sheetRelations == null || sheetRelations.Count <= 0)
return;
string relativePath = part.anpj();
int startIndex = relativePath.LastIndexOf('/');
string path = relativePath.Insert(startIndex, "/" + "commentsp") + "commentsp";
MemoryStream stream = new MemoryStream();
StreamWriter output = new StreamWriter((Stream)stream);
XmlWriter writer = UtilityMethods.bur((TextWriter)output);
SheetXmlWriter4 serializer = package.alnc();
serializer.WriteRelations(writer, sheetRelations);
writer.Flush();
output.Flush();
package.alne().UpdateEntry(path, (Stream)stream, true, FileAttributes.Archive);
}
/// <summary>
/// Writes the sheet's shapes: VML shapes first, then the drawing part, then checkbox control
/// properties.
/// </summary>
private void SaveShapes(XlsWorksheetBase sheet)
{
if (sheet == null)
throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
int num = sheet.Shapes.Count;
// A worksheet with no shapes and no unknown VML shapes drops any drawing relation left from
// loading, so the saved relations do not point at a drawing that is not written.
if (num == 0 && sheet is IWorksheet && !sheet.UnknownVmlShapes)
{
if (chartRelationId != null)
{
sheetRelations.Remove(chartRelationId);
chartRelationId = null;
}
return;
}
if (num == 0 && !sheet.UnknownVmlShapes)
return;
SaveVmlShapes(sheet);
// When SaveDrawing writes nothing, the drawing relation from loading is removed in the same way.
if (!SaveDrawing(sheet) && chartRelationId != null)
{
sheetRelations.Remove(chartRelationId);
chartRelationId = null;
}
SaveControlProperties(sheet);
}
/// <summary>
/// Writes the drawing under chartRelationId with the vmlDrawing content type and the "vml" relation
/// type.
/// </summary>
private bool SaveDrawing(XlsWorksheetBase sheet)
{
return SaveVmlDrawingPart(sheet, SheetRelations, chartRelationId, "application/vnd.openxmlformats-officedocument.vmlDrawing", "vml");
}
/// <summary>
/// Writes the drawing part for sheet and stores its relation under relationId in relations. It
/// returns false without writing when there is nothing to draw.
/// </summary>
public bool SaveVmlDrawingPart(XlsWorksheetBase sheet, RelationsCollection relations, string relationId, string contentType, string relationType)
{
if (sheet == null)
{
throw new ArgumentNullException("worksheet");
}
ShapeContainer shapes = sheet.InnerShapes;
XlsWorksheet xlsWorksheet = sheet as XlsWorksheet;
int filterCount = xlsWorksheet != null ? xlsWorksheet.AutoFilters.Count : 0;
// Shapes counted as VML and one per auto filter are subtracted. For example, 3 shapes with 2 VML
// shapes and 1 filter give 0, so the part is skipped unless there are pictures or the writer's
// check returns true.
if ((sheet.Pictures == null || sheet.Pictures.Count <= 0)
&& shapes.Count - sheet.VmlShapesCount - filterCount <= 0
&& !SheetXmlWriter4.__n5feceb66ffc86f38d952786c((IShapes)shapes))
{
return false;
}
MemoryStream stream = new MemoryStream();
StreamWriter output = new StreamWriter((Stream)stream);
XmlWriter writer = UtilityMethods.bur((TextWriter)output);
package.alnc().__n5feceb66ffc86f38d952786c(writer, shapes, this);
writer.Flush();
output.Flush();
stream.Flush();
string partUriString = NextShapePartPath();
package.alne().UpdateEntry(partUriString, (Stream)stream, true, FileAttributes.Archive);
string item = "/" + partUriString;
relations[relationId] = new RelationEntry(item, relationType);
package.alnv()[item] = contentType;
// The drawing's relations file is written only when shapeRelations holds entries.
if (shapeRelations != null && shapeRelations.Count > 0)
SaveRelationsFile(shapeRelations, partUriString);
return true;
}
/// <summary>
/// For each VML checkbox, writes a small XML part with its checked state and lock flag. It then
/// looks up the checkbox's shape id in ContentStream and, on a match, stores a sheet relation to
/// that part under the relation id read there.
/// </summary>
private void SaveControlProperties(XlsWorksheetBase sheet)
{
int count = sheet.Shapes.Count;
// The counter starts at 1 and goes up only for checkboxes, so the first checkbox gets
// "vmlDrawing1vml", the second "vmlDrawing2vml", and so on.
int item = 1;
for (int i = 0; i < count; ++i)
{
XlsShape xlsShape = sheet.Shapes[i] as XlsShape;
if (!xlsShape.VmlShape)
continue;
if (!(xlsShape is CheckBoxShape))
continue;
CheckBoxShape checkBox = (CheckBoxShape)xlsShape;
string checkedValue = RecordTableEnumerator.b("", 17);
int state = (int)checkBox.__n6b86b273ff34fce19d6b804e();
bool isLocked = checkBox.IsTextLocked;
int shapeId = checkBox.ShapeId;
string partPath = "vmlDrawing" + item + "vml";
package.alnc();
MemoryStream memoryStream = new MemoryStream();
StreamWriter output = new StreamWriter((Stream)memoryStream);
XmlWriter writer = UtilityMethods.bur((TextWriter)output, true);
writer.WriteStartDocument(true);
writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
writer.WriteAttributeString(RecordTableEnumerator.b("", 17), checkedValue);
// The state attribute is written only when the checkbox state is 1, and the lock attribute only
// when the text is locked.
if (state == 1)
writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
if (isLocked)
writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
writer.WriteEndElement();
writer.WriteEndDocument();
output.Flush();
memoryStream.Flush();
package.alne().UpdateEntry(partPath, memoryStream, true, FileAttributes.Archive);
if (sheet.DataHolder.ContentStream != null)
{
// ContentStream is rewound on every checkbox because each pass scans it from the start.
sheet.DataHolder.ContentStream.Seek(0L, SeekOrigin.Begin);
XmlReader xmlReader = UtilityMethods.bur(sheet.DataHolder.ContentStream, true);
if (!xmlReader.IsEmptyElement)
{
xmlReader.Read();
while (!(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.LocalName == RecordTableEnumerator.b("", 17)))
{
if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == RecordTableEnumerator.b("", 17))
{
string shapeIdValue = string.Empty;
string relationId = string.Empty;
if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
shapeIdValue = xmlReader.Value;
if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
relationId = xmlReader.Value;
// int.Parse throws FormatException when the element had no shape id attribute and shapeIdValue
// stayed empty.
if (shapeId == int.Parse(shapeIdValue))
{
SheetRelations[relationId] = new RelationEntry("/" + partPath, RecordTableEnumerator.b("", 17));
break;
}
}
xmlReader.Read();
}
}
}
item++;
}
}
/// <summary>
/// Writes the sheet's VML shapes to a new drawing path, links it under vmlRelationId, and writes
/// the relations the writer collected into col next to it.
/// </summary>
private void SaveVmlShapes(XlsWorksheetBase sheet)
{
if (sheet == null)
throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
// A sheet without VML shapes drops the VML relation left from loading and clears its id.
if (!sheet.HasVmlShapes)
{
if (vmlRelationId != null)
{
sheetRelations.Remove(vmlRelationId);
vmlRelationId = null;
}
return;
}
package.alnu()[vmlContentType] = vmlContentType;
SheetXmlWriter4 wbs = package.alnc();
string partUriString = NextDrawingPartPath();
RelationsCollection col = new RelationsCollection();
MemoryStream stream = new MemoryStream();
StreamWriter wr = new StreamWriter(stream);
XmlWriter wrtr = UtilityMethods.bur(wr, true);
wbs.__n5feceb66ffc86f38d952786c(wrtr, (ShapeCollectionBase)sheet.InnerShapes, this, wbs.ajes(), col);
wr.Flush();
stream.Flush();
package.alne().UpdateEntry(partUriString, stream, true, FileAttributes.Archive);
SheetRelations[vmlRelationId] = new RelationEntry("/" + partUriString, vmlContentType);
SaveRelationsFile(col, partUriString);
}
/// <summary>
/// Writes header/footer VML shapes to a new drawing path and links it under commentsRelationId in
/// relations, which defaults to SheetRelations.
/// </summary>
internal void SaveHeaderFooterShapes(XlsWorksheetBase sheet, RelationsCollection relations)
{
if (sheet == null)
throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
XlsHeaderFooterShapeCollection headerFooterShapes = sheet.InnerHeaderFooterShapes;
if (relations == null)
relations = SheetRelations;
if (headerFooterShapes == null || headerFooterShapes.Count == 0)
{
// With no header/footer shapes, the id is removed only when its entry is already null.
if (commentsRelationId != null && relations[commentsRelationId] == null)
relations.Remove(commentsRelationId);
return;
}
package.alnu()[vmlContentType] = vmlContentType;
SheetXmlWriter4 wbs = package.alnc();
string partUriString = NextDrawingPartPath();
MemoryStream stream = new MemoryStream();
StreamWriter wr = new StreamWriter(stream);
XmlWriter wrtr = UtilityMethods.bur(wr, true);
wbs.__n5feceb66ffc86f38d952786c(wrtr, (ShapeCollectionBase)headerFooterShapes, this, wbs.ajer(), relations);
wr.Flush();
stream.Flush();
package.alne().UpdateEntry(partUriString, stream, true, FileAttributes.Archive);
relations[commentsRelationId] = new RelationEntry("/" + partUriString, vmlContentType);
// commentRelations may be null, and SaveRelationsFile then writes nothing.
SaveRelationsFile(commentRelations, partUriString);
}
/// <summary>
/// Writes sheetRelations next to partPath using a fixed folder segment. It does nothing when there
/// are no relations.
/// </summary>
internal void SaveRelationsPart(string partPath)
{
if (sheetRelations == null || sheetRelations.Count <= 0)
return;
MemoryStream stream = new MemoryStream();
StreamWriter output = new StreamWriter((Stream)stream);
XmlWriter writer = UtilityMethods.bur((TextWriter)output);
package.alnc().WriteRelations(writer, sheetRelations);
writer.Flush();
output.Flush();
stream.Flush();
int index = partPath.LastIndexOf('/');
string path = partPath.Insert(index, "/" + RecordTableEnumerator.b("", 14)) + RecordTableEnumerator.b("", 14);
package.alne().UpdateEntry(path, (Stream)stream, true, FileAttributes.Archive);
}
/// <summary>
/// Writes relations as the relations file of partPath. For "xl/drawings/vmlDrawing2.vml" the '/' at
/// index 11 gives "xl/drawings/_rels/vmlDrawing2.vml_rels". A path without '/' gives -1, and Insert
/// then throws.
/// </summary>
internal void SaveRelationsFile(RelationsCollection relations, string partPath)
{
// This check ensures partPath[0] exists when it is read below.
if (string.IsNullOrEmpty(partPath))
throw new ArgumentOutOfRangeException(partPath);
if (relations == null || relations.Count <= 0)
return;
MemoryStream stream = new MemoryStream();
StreamWriter output = new StreamWriter((Stream)stream);
XmlWriter writer = UtilityMethods.bur((TextWriter)output);
package.alnc().WriteRelations(writer, relations);
writer.Flush();
output.Flush();
stream.Flush();
int index = partPath.LastIndexOf('/');
// For a path starting with '/', the path is passed through UtilityMethods.bur and the split index
// is moved one place left.
if (partPath[0] == '/')
{
partPath = UtilityMethods.bur(partPath);
index--;
}
partPath = partPath.Insert(index, "/" + "_rels") + "_rels";
package.alne().UpdateEntry(partPath, (Stream)stream, true, FileAttributes.Archive);
}
/// <summary>
/// Writes the worksheet comments to the next comments path and links it under drawingRelationId,
/// the id SaveShapeRelations may have found during loading.
/// </summary>
private void SaveComments(XlsWorksheet worksheet)
{
if (worksheet == null)
{
throw new ArgumentNullException("worksheet");
}
XlsCommentsCollection innerComments = worksheet.InnerComments;
if (innerComments == null || innerComments.Count == 0)
{
return;
}
string partUriString = NextCommentsPartPath();
MemoryStream stream = new MemoryStream();
StreamWriter output = new StreamWriter((Stream)stream);
XmlWriter wrtr = UtilityMethods.bur((TextWriter)output);
package.alnc().WriteDocument(wrtr, worksheet);
wrtr.Flush();
output.Flush();
stream.Flush();
package.alne().UpdateEntry(partUriString, stream, true, FileAttributes.Archive);
string item = "/" + partUriString;
SheetRelations[drawingRelationId] = new RelationEntry(item, "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml");
package.alnv()[item] = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
}
/// <summary>
/// Advances the package's vmlDrawing counter until the generated name is not already in the
/// archive. The counter keeps its new value, so numbers are never handed out twice: with the
/// counter at 2 and vmlDrawing3.vml present, the result is vmlDrawing4.vml.
/// </summary>
private string NextShapePartPath()
{
string str;
do
{
int num1 = package.alnj() + 1;
package.alnk(num1);
str = string.Format(vmlDrawingTemplate, num1);
}
while (package.alne().IndexOfName(str) != -1);
return str;
}
/// <summary>
/// Advances the drawing counter once and does not check the archive for an existing entry.
/// </summary>
private string NextDrawingPartPath()
{
int num1 = package.alnh() + 1;
package.alni(num1);
return string.Format(drawingTemplate, num1);
}
/// <summary>
/// Advances the comments counter once and does not check the archive for an existing entry.
/// </summary>
private string NextCommentsPartPath()
{
int num1 = package.alnf() + 1;
package.alng(num1);
return string.Format(commentsTemplate, num1);
}
/// <summary>
/// 导出列表类型对象
/// </summary>
internal void WriteListObjects(XmlWriter writer, XlsWorksheet worksheet)
{
if (writer == null)
throw new ArgumentNullException("writer");
IListObjects listObjects = worksheet.InnerListObjects;
int count = listObjects != null ? listObjects.Count : 0;
// With no list objects, nothing is written, not even the container element.
if (count == 0)
return;
writer.WriteStartElement(RecordTableEnumerator.b("", 5));
writer.WriteAttributeString(RecordTableEnumerator.b("", 5), count.ToString());
for (int index = 0; index < count; index++)
{
IListObject listObj = listObjects[index];
// Each list object gets its own sheet relation, and the returned id is written into the child
// element.
string id = AddListObjectRelation(listObj);
writer.WriteStartElement("listPart");
writer.WriteAttributeString("id", RecordTableEnumerator.b("", 5), id);
writer.WriteEndElement();
}
writer.WriteEndElement();
}
/// <summary>
/// 增加列表类型对象到 WorkbookPart中，并且返回 RelationID
/// </summary>
private string AddListObjectRelation(IListObject listObject)
{
// The package supplies the table part location, and the relation id returned by Add is handed back
// to the caller.
string partLocation = package.almy(listObject);
RelationEntry relation = new RelationEntry("/" + partLocation, "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml");
return SheetRelations.Add(relation);
}
/// <summary>
/// Reads the part that relationId points at with TableReader into worksheet, and records the part
/// name in package.alnx(). An unknown id throws XmlException.
/// </summary>
internal void LoadPivotCache(IWorksheet worksheet, string relationId, string folder)
{
RelationEntry relation = sheetRelations[relationId];
if (relation == null)
throw new XmlException();
string urifragment;
XmlReader loadReference = package.alnm(relation, folder, out urifragment);
// Skips declarations and whitespace so ReadTable starts on the first element.
while (loadReference.NodeType != XmlNodeType.Element)
loadReference.Read();
TableReader tableReader = new TableReader();
tableReader.ReadTable(loadReference, worksheet);
package.alnx()[urifragment] = null;
}
/// <summary>
/// Reads every pivot-table relation in relations into a new pivot table on worksheet, records its
/// part path in package.alnx(), and removes the relation from sheetRelations. SavePivotTable later
/// adds fresh relations when the tables are written.
/// </summary>
internal void LoadPivotTables(IWorksheet worksheet, string folder, RelationsCollection relations)
{
string text = null;
PivotTableCollection pivotTables = worksheet.PivotTables;
foreach (KeyValuePair<string, RelationEntry> current in relations)
{
if (!(current.Value.afej() == "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml"))
{
continue;
}
XmlReader xmlRDR = package.alnm(current.Value, folder, out text);
XlsPivotTable pivotTable = new XlsPivotTable((IWorkbookApplication)((XlsWorksheet)worksheet).AppImplementation, worksheet);
PivotValueReader.ReadPivotTable(xmlRDR, pivotTable);
pivotTables.bly(pivotTable);
package.alnx().Add(text, null);
sheetRelations.Remove(current.Key);
}
}
/// <summary>
/// Makes a copy bound to newPackage. MemberwiseClone copies every field, and the lines below then
/// replace the ones that must not be shared. relationGroups, pivotTableLocations and the string
/// fields stay shared with the source.
/// </summary>
internal WorksheetDataHolder CloneForPackage(ChartContext newPackage)
{
WorksheetDataHolder dof = (WorksheetDataHolder)MemberwiseClone();
dof.package = newPackage;
// The part is looked up again by path in the new package's archive, so the clone writes into its
// own package.
if (part != null)
dof.part = newPackage.alne().sep(part.anpj());
dof.sheetRelations = (RelationsCollection)CloneHelper2.aiah((ICloneable)sheetRelations);
dof.shapeRelations = (RelationsCollection)CloneHelper2.aiah((ICloneable)shapeRelations);
dof.commentRelations = (RelationsCollection)CloneHelper2.aiah((ICloneable)commentRelations);
if (conditionalFormatsStream != null)
{
// The conditional formats are copied byte by byte, and the source stream is rewound again so it
// still reads from the start.
byte[] array = new byte[conditionalFormatsStream.Length];
conditionalFormatsStream.Position = 0L;
conditionalFormatsStream.Read(array, 0, array.Length);
conditionalFormatsStream.Position = 0L;
dof.conditionalFormatsStream = new MemoryStream(array);
}
dof.preservedElements = (MemoryStream)CloneHelper2.aiah((Stream)preservedElements);
dof.contentStream = (MemoryStream)CloneHelper2.aiah(contentStream);
return dof;
}
/// <summary>
/// Drops the references to the part and streams and disposes the package this holder was given.
/// </summary>
public void Dispose()
{
part = null;
conditionalFormatsStream = null;
preservedElements = null;
package.Dispose();
GC.SuppressFinalize(this);
}
#endregion
}
