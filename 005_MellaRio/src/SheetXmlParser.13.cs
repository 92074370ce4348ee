/*
 * Turns one XML element into a CellData record by walking its child elements with an
 * XmlTextReader. ReadNode builds the record from nodeName and wraps it in a ConditionFilter, which
 * is appended to asdr before any child is read. It then matches each child's local name and stores
 * that child's text, usually converted through ValueFormatter, on the record or on the filter.
 * Some branches also check context2.rpc(), so the same child can be applied differently depending
 * on the record kind. ReadContents handles one nested child with its own loop. Both methods expect
 * the reader on a start element and leave it past the matching end element.
 */
using System.Linq;

internal partial class SheetXmlParser{
 /// <summary>
 /// Returns the record built for nodeName, which asdr can also reach through its filter. Any child
 /// whose name matches no branch is skipped whole, so unknown content does not stop the read.
 /// </summary>
 private CellData ReadNode(System.Xml.XmlTextReader reader,string nodeName){

string mergeText=null;
AttributeNode secondNode;
bool secondRead;
AttributeNode firstNode;
bool firstRead;

string attribute=null;
string flagText=null;
string typeText=null;
string formatText=null;
string kindText=null;
string valueType=null;
string fontText=null;
string widthText=null;
string numberText=null;
double numberValue=0;
string colorText=null;
string heightText=null;
string indentText=null;
string fontIdText=null;
string styleText=null;
string levelText=null;
CellData cell;
ConditionFilter filter;
RichTextBuilder textBuilder;

// The record is tagged and registered in asdr before the loop, so it is already listed while its
// children are still being read.
cell=this.BuildRecord(nodeName);
cell.tvo=nodeName;
filter=new ConditionFilter();
filter.FirstExpression=cell;
asdr.Add(filter);
// Moves off the parent's start tag onto its first child; the loop then runs until it reaches the
// parent's end tag.
reader.Read();

while(reader.NodeType!=System.Xml.XmlNodeType.EndElement){
// MoveToContent passes over whitespace and comments, and any remaining node that is not an element
// is skipped, so only elements reach the name tests.
reader.MoveToContent();
if(reader.NodeType!=System.Xml.XmlNodeType.Element){
reader.Skip();
continue;
}

if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
filter.Label=ReadStringValue(reader);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
this.ReadCellContent(reader,cell);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
mergeText=ReadStringValue(reader);
// The kind is reset to MergeKind.None only for record kinds accepted by amno or amnb, and only for
// the two compared values. Any other value is read and dropped.
if(AttributeRules.amno(context2.rpc())||AttributeRules.amnb(context2.rpc()))
{
if(mergeText==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)||mergeText==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
cell.txi(MergeKind.None);
}
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)&&!reader.IsEmptyElement){
// The format child is handled only when it has content. For Xlsx, the node name picks 90 or 0 for
// adxe before ReadFormat reads the child itself.
cell.tyw().adxa(true);
if(context2.rpc()==RecordKind.Xlsx)
{
if(nodeName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
cell.tyw().adxe(90);
else if(nodeName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
cell.tyw().adxe(0);
}
this.ReadFormat(reader,cell.tyw(),false);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
secondNode=cell.tzd();
// ReadChildren reports whether it read anything. When it returns false, the node taken from tzd is
// set to BorderStyle6.None.
secondRead=ReadChildren(reader,cell.tzi());
if(!secondRead)
secondNode.aret(BorderStyle6.None);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
firstNode=cell.tze();
firstRead=ReadChildren(reader,cell.tzj());
if(!firstRead)
firstNode.aret(BorderStyle6.None);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
// Both attributes go to akrq on the record's tyo object. The first is passed as its raw string,
// and the second as a bool that is true unless it equals the compared string. Skip then passes
// over the element, because only its attributes are used.
attribute=reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
if(attribute!=null)
cell.tyo().akrq(attribute);
attribute=reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
if(attribute!=null)
cell.tyo().akrq(attribute!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
reader.Skip();
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
flagText=ReadStringValue(reader);
// The flag is true only when the text equals the compared value, so a missing value gives false.
cell.txw(flagText==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
typeText=ReadStringValue(reader);
if(typeText!=null)
cell.txi(ValueFormatter.anhi(typeText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
formatText=ReadStringValue(reader);
if(formatText!=null)
cell.txr(ValueFormatter.anhi(formatText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
kindText=ReadStringValue(reader);
if(kindText!=null)
{
cell.txi(ValueFormatter.anhj(kindText));
// This applies only when the kind text matches a given value and anha accepts the record kind. If
// txh then reads back zero, the first entry of context2.rmn gets akue(false), but only when rmn is
// not empty.
if(kindText==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)&&ValueFormatter.anha(context2.rpc()))
{
if((int)cell.txh()==0&&context2.rmn.Count>0)
context2.rmn.mjv(0).akue(false);
}
}
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)&&!reader.IsEmptyElement){
this.ReadElements(reader,cell.tzh());
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
textBuilder=ReadShapeFormatOrDefault(reader);
textBuilder.WriteRunHeader(cell.tyo(),context2,asdo);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
filter.Prefix=ReadStringValue(reader);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
filter.Suffix=ReadStringValue(reader);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
filter.Pattern=ReadStringValue(reader);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
valueType=ReadStringValue(reader);
if(valueType!=null)
{
// One value selects General; otherwise the node name chooses Text or Number. twt is set whenever a
// value was present, whichever branch ran.
if(valueType==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
cell.txi(DataType3.General);
else if(nodeName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
cell.txi(DataType3.Text);
else
cell.txi(DataType3.Number);
cell.twt=true;
}
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
fontText=ReadStringValue(reader);
if(fontText!=null)
cell.tyo().akrq(ValueFormatter.anhl(fontText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
widthText=ReadStringValue(reader);
if(widthText!=null)
cell.txt(ValueFormatter.anib(widthText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
numberText=ReadStringValue(reader);
if(numberText!=null)
{
 // A result of zero is not stored, so txq keeps its earlier value. For example, text that anhr
 // turns into 0 changes nothing, while 2.5 is stored.
 numberValue=ValueFormatter.anhr(numberText);
 if(numberValue!=0)
 cell.txq(numberValue);
}
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
colorText=ReadStringValue(reader);
if(colorText!=null)
cell.tya(ValueFormatter.anib(colorText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
heightText=ReadStringValue(reader);
if(heightText!=null)
cell.txt(ValueFormatter.anhr(heightText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
indentText=ReadStringValue(reader);
if(indentText!=null)
cell.txq(ValueFormatter.anib(indentText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
 fontIdText=ReadStringValue(reader);
 if(fontIdText!=null)
 cell.tyo().akrv(ValueFormatter.anhs(fontIdText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
 styleText=ReadStringValue(reader);
 if(styleText!=null)
 cell.txi(ValueFormatter.anhs(styleText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
 levelText=ReadStringValue(reader);
 if(levelText!=null)
 cell.txr(ValueFormatter.anhs(levelText));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
 filter.Comment=ReadStringValue(reader);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
 // Clears the flag first, because ReadContents sets it back to true only after reading a non-empty
 // body child. The flag therefore ends true only when a body was read.
 cell.txq(false);
 ReadContents(reader,cell);
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)){
 cell.tzd(ReadStringValue(reader)==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
}
else{
 reader.Skip();
}
}
// Consumes the parent's end tag, so the caller's reader sits on the node that follows it.
reader.ReadEndElement();
return cell;
}
/// <summary>
/// An empty element is skipped at once, since it has no children and no separate end tag to read.
/// </summary>
private void ReadContents(System.Xml.XmlTextReader reader,CellData cell){string text;
if(reader.IsEmptyElement){
reader.Skip();
return;
}
reader.Read();
while(reader.NodeType!=System.Xml.XmlNodeType.EndElement){
reader.MoveToContent();
if(reader.NodeType!=System.Xml.XmlNodeType.Element){
reader.Skip();
continue;
}
// The text is converted by anjm and stored through txi. A later matching child replaces the
// earlier value.
if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",15)){
text=ReadStringValue(reader);
cell.txi(ValueFormatter.anjm(text));
}
else if(reader.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",15)&&!reader.IsEmptyElement){
this.ReadBody(reader,cell.tyu());
cell.txq(true);
}
else
reader.Skip();
}
reader.ReadEndElement();}

}
