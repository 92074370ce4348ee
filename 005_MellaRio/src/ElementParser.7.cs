/*
 * Turns XML drawing markup into objects on the current parse context. ParseRecordElements builds
 * one ItemQueue per matching entry from move, curve, arc, line and close children, and
 * ReadAttributeGroup applies a flag value and style entries to context.ahln. LoadPartContent
 * creates a picture or control shape, reusing an image index cached by key or loading the image
 * from the package store. SetPartMetadata attaches a fresh RecordInfo to context.ahln, creating
 * the object first when it is null. CollectReferencedKeys, TrackPart and CollectRelatedParts add
 * lookupTable values to cachedItems, never adding the same value twice.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class ElementParser {
/// <summary>
/// Returns at once when the container element is absent. It requires context.ahln to be an
/// AverageRecord, because the cast throws InvalidCastException otherwise.
/// </summary>
private void ParseRecordElements (XmlElement element, ParseContext2 context){
XmlElement container = ValueFormatter.anfl(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (container == null) { return; }
XmlNodeList nodes = container.ChildNodes;
RecordCollection2 records = ((AverageRecord)context.ahln).fwy();
for (int index = 0; index < nodes.Count; index++) {
XmlElement entry = nodes[index] as XmlElement;
if (entry == null) { continue; }
if (entry.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) { continue; }
ItemQueue queue = new ItemQueue();
string value = ValueFormatter.anfm(entry,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value != null && value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) { queue.akbe = true; }
value = ValueFormatter.anfm(entry,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value != null) { queue.State = TextHelper.yhc(value); }
value = ValueFormatter.anfm(entry,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value != null && value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) { queue.IsCompact = false; }
value = ValueFormatter.anfm(entry,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
// A missing attribute falls back to the offset already held in the context. A present but
// non-numeric value makes long.Parse throw FormatException.
if (value == null) { queue.StartOffset = context.ahlb; } else { queue.StartOffset = long.Parse(value, CultureInfo.InvariantCulture); }
value = ValueFormatter.anfm(entry,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value == null) { queue.EndOffset = context.ahla; } else { queue.EndOffset = long.Parse(value, CultureInfo.InvariantCulture); }
records.thf();
XmlNodeList children = entry.ChildNodes;
// The current point is the end of the last move, curve or line, and it becomes the start of the
// next line or curve. It begins at (0,0), so a line before any move starts from the origin.
Point current = Point.Empty;
QueueItem item;
for (int childIndex = 0; childIndex < children.Count; childIndex++) {
XmlElement child = children[childIndex] as XmlElement;
if (child == null) { continue; }
if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) {
// A child with any other node count is dropped without moving the current point. The cast below
// expects that single node to be an element, and a text node there throws InvalidCastException.
if (child.ChildNodes.Count == 1) {
item = new QueueItem(RecordKind3.Move);
current = ParsePoint((XmlElement) child.ChildNodes[0] );
item.qhq().Add(current);
queue.Enqueue(item);
}
} else if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) {
// Stores four points: the current point, two control points and the new end point. For example,
// with current (10,10) and children (20,0), (30,0), (40,10), the item holds those four points and
// current becomes (40,10).
if (child.ChildNodes.Count == 3) {
item = new QueueItem(RecordKind3.Curve);
item.qhq().Add(current);
item.qhq().Add(ParsePoint((XmlElement) child.ChildNodes[0] ));
item.qhq().Add(ParsePoint((XmlElement) child.ChildNodes[1] ));
current = ParsePoint((XmlElement) child.ChildNodes[2] );
item.qhq().Add(current);
queue.Enqueue(item);
}
} else if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) {
// Each missing attribute leaves its value at 0. The arc's first point comes from context.ahky and
// context.ahkz, not from the current point, and the arc does not move the current point.
int width = 0;
int height = 0;
int startAngle = 0;
int sweepAngle = 0;
value = ValueFormatter.anfm(child,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value != null) { width = ValueFormatter.anhc(value); }
value = ValueFormatter.anfm(child,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value != null) { height = ValueFormatter.anhc(value); }
value = ValueFormatter.anfm(child,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value != null) { startAngle = ValueFormatter.anhc(value); }
value = ValueFormatter.anfm(child,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1));
if (value != null) { sweepAngle = ValueFormatter.anhc(value); }
item = new QueueItem(RecordKind3.Arc);
item.qhq().Add(new Point(context.ahky, context.ahkz));
item.qhq().Add(new Point(width, height));
item.qhq().Add(new Point(startAngle, sweepAngle));
queue.Enqueue(item);
} else if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) {
if (child.ChildNodes.Count == 1) {
item = new QueueItem(RecordKind3.Line);
item.qhq().Add(current);
current = ParsePoint((XmlElement) child.ChildNodes[0] );
item.qhq().Add(current);
queue.Enqueue(item);
}
} else if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",1)) {
item = new QueueItem(RecordKind3.Close);
queue.Enqueue(item);
}
}
// Every queue ends with an End item, so an entry with no usable children still yields a queue
// holding just End.
item = new QueueItem(RecordKind3.End);
queue.Enqueue(item);
records.thf().Add(queue);
}
}
/// <summary>
/// Reads two attributes with int.Parse in the current culture. A null attribute value throws
/// ArgumentNullException, and non-integer text throws FormatException.
/// </summary>
private Point ParsePoint (XmlElement element){string a ,b ;
a = ValueFormatter.anfm(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",10));
b = ValueFormatter.anfm(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",10));
return new Point(int.Parse(a), int.Parse(b));}
private void ReadAttributeGroup (XmlElement element, ParseContext2 context){
string value = ValueFormatter.anfm(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䔏䬑䀻䠽䐿昁",16));
if (value != null) {
FormatFlags2 flags = ValueFormatter.angz(value);
context.ahln.ftx();
// The converted flags pass through int to short, which in an unchecked context keeps only the low
// 16 bits.
context.ahln.fth().awws().aolm((short)(int)ValueFormatter.anfl(flags));
}
XmlElement container = ValueFormatter.anfl(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䔏䬑䀻䠽䐿昁",16));
if (container == null) { return; }
XmlNodeList nodes = container.ChildNodes;
for (int index = 0; index < nodes.Count; index++) {
XmlElement child = nodes[index] as XmlElement;
if (child == null) { continue; }
if (child.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䔏䬑䀻䠽䐿昁",16)) { continue; }
StyleEntry3 style = new StyleEntry3();
// XmlElement.GetAttribute returns String.Empty rather than null for an absent attribute, so a
// style entry always receives strings.
style.thj = child.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䔏䬑䀻䠽䐿昁",16));
style.thk = child.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䔏䬑䀻䠽䐿昁",16));
context.ahln.fsk().thp().Add(style);
}
}
/// <summary>
/// Re-reads the element from its own OuterXml as a separate fragment and skips whitespace. The
/// first Read leaves the reader on the element's start tag, so callers begin there, and they must
/// dispose the reader.
/// </summary>
private XmlTextReader CreateElementReader (XmlElement element){
string xml = element.OuterXml;
XmlTextReader reader = XmlReaderFactory.aqzq(xml, XmlNodeType.Element, null);
reader.WhitespaceHandling = WhitespaceHandling.None;
reader.Read();
return reader;}
private void LoadPartContent (ParseContext2 context){
// The part must be stored under context.ahlc as an ExtensionItem. A missing entry leads to a
// NullReferenceException at part.abrl.
ExtensionItem part = (ExtensionItem) lookupTable[context.ahlc];
// In this mode a zero-sized object is created and the method returns before any image is loaded.
if (context.ahld) {
Cell4 control = objectFactory.vxo(0, 0, 0, 0, part.abrl);
context.ahln = control;
context.ahlp();
control.fqq = new RecordInfo(true);
return;
}
// The index stays 0 when the source check fails or no blob is found under the key.
int imageIndex = 0;
if (part.abrl != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",12)) {
string key = ValueFormatter.anjl(part.abrl);
object cached = workbookContext.hvl.ayow[key];
if (cached != null) {
// Cached indexes are one higher than the position passed to aolv, so a cached 3 refers to position
// 2.
imageIndex = (int) cached;
colorPalette.afnh().tee().aqlc().aolv(imageIndex - 1).aqly();
} else {
BlobInfo blob = packageStore.gna(key);
if (blob != null) {
Stream stream = packageStore.gmq(blob);
byte[] data = new byte[(int) blob.grt()];
// An empty blob records the file name and returns without creating a shape.
if (data.Length <= 0) {
colorPalette.afmk.hun.Add(Path.GetFileName(part.abrl));
return;
}
stream.Read(data, 0, (int) blob.grt());
imageIndex = colorPalette.afnh().tee().aqla(new MemoryStream(data));
// Caching the index lets later parts with the same key take the cached branch instead of reading
// the blob again.
workbookContext.hvl.ayow.Add(key, imageIndex);
}
}
}
ColumnStyleKind anchorKind = ColumnStyleKind.Absolute;
// Without an anchor value in the context, the shape is anchored as Absolute.
if (context.ahkj != null) { anchorKind = ValueFormatter.angj(context.ahkj); }
Cell4 shape;
if (context.ahlf == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",12)) {
shape = objectFactory.vxo(ObjectKind.Picture, 0, 0, 0, 0, (byte[]) null, false);
context.ahln = shape;
context.ahlp();
} else if (isDeferred) {
// Fractional coordinates are scaled by 4000 and truncated, so 1.5 becomes 6000.
shape = objectFactory.vxo(ObjectKind.Picture, anchorKind, (int)(context.ahks * 4000d), (int)(context.ahkt * 4000d), (int)(context.ahku * 4000d), (int)(context.ahkv * 4000d));
context.ahln = shape;
} else {
shape = objectFactory.vxo(ObjectKind.Picture, anchorKind, context.ahkm, context.ahkn, context.ahkk, context.ahkl, context.ahkq, context.ahkr, context.ahko, context.ahkp, (byte[]) null);
context.ahln = shape;
if (context.ahlf == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",12)) {
shape.frz(context.ahkw);
shape.fuy(context.ahkx);
} else if (context.ahlf == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",12)) {
shape.fsu(context.ahky, context.ahkz, context.ahkw, context.ahkx);
}
}
((CommentShape) shape).nzl(imageIndex);
// Replaces any RecordInfo the shape already had.
shape.fqq = new RecordInfo(true);
colorPalette.afmk.hun.Add(Path.GetFileName(part.abrl));
}
private void SetPartMetadata (ParseContext2 context, string label, int width){
ObjectKind kind = ObjectKind.Control;
// This is captured before creation, so referenced keys are collected only for objects this call
// creates.
bool created = context.ahln == null;
if (context.ahln == null) {
if (context.ahle) {
context.ahln = objectFactory.vxo(kind);
context.ahlp();
} else if (isDeferred) {
context.ahln = objectFactory.vxo(kind, ColumnStyleKind.OneCell, 0, 0, 0, 0);
} else {
context.ahln = objectFactory.vxo(kind, 0, 0, 0, 0, 0, 0);
context.ahlp();
}
}
// Every call installs a new RecordInfo, discarding width, label and position set by an earlier
// call.
context.ahln.fqq = new RecordInfo(true);
context.ahln.fqq.Width = width;
context.ahln.fqq.Label = label;
if (context.ahlg != null) {
try {
// Any exception from converting the position is swallowed, so Position keeps whatever the new
// RecordInfo holds.
context.ahln.fqq.Position = ValueFormatter.anhc(context.ahlg);
} catch {
}
}
if (created) {
// The label must not be null, because CollectReferencedKeys calls IndexOf on it.
CollectReferencedKeys(context.ahln.fqq.Label);
}
}
private void CollectReferencedKeys (string text){
if (lookupTable == null) { return; }
IDictionaryEnumerator enumerator = lookupTable.GetEnumerator();
while (enumerator.MoveNext()) {
string key = (string) enumerator.Key;
// Matches keys as substrings, so the key "a1" also matches the text "ba12".
if (text.IndexOf(key) == -1) { continue; }
if (cachedItems.Contains(enumerator.Value)) { continue; }
cachedItems.Add(enumerator.Value);
}
}
/// <summary>
/// A null key, or a key whose lookup gives null, is ignored.
/// </summary>
private void TrackPart (string key){
if (lookupTable == null || key == null) { return; }
object part = lookupTable[key];
if (part == null) { return; }
if (cachedItems.Contains(part)) { return; }
cachedItems.Add(part);
}
/// <summary>
/// Tracks up to four parts named by attributes, then adds only the first part found whose kind
/// matches and whose path ends with the suffix, and stops there.
/// </summary>
private void CollectRelatedParts (XmlElement element, string suffix){
if (lookupTable == null) { return; }
TrackPart(ValueFormatter.anfm(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",10)));
TrackPart(ValueFormatter.anfm(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",10)));
TrackPart(ValueFormatter.anfm(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",10)));
TrackPart(ValueFormatter.anfm(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",10)));
IDictionaryEnumerator enumerator = lookupTable.GetEnumerator();
while (enumerator.MoveNext()) {
// Every value in lookupTable must be an ExtensionItem, or the cast throws InvalidCastException.
ExtensionItem part = (ExtensionItem) enumerator.Value;
if (part.abrk == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吏䘫嬭嘯䀱䐳",10) && part.abrl.EndsWith(suffix)) {
if (!cachedItems.Contains(enumerator.Value)) {
cachedItems.Add(enumerator.Value);
}
return;
}
}
}
}
