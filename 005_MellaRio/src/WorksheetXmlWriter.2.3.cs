/*
 * Writes worksheet data as XML through an XmlTextWriter. WriteElementTree writes one element for a
 * filter object: a nested element for each filter column, produced by WriteChildElements, and an
 * optional sort-state element produced by WriteItem. WriteSheetProperties writes a sheet-level
 * element only when at least one setting differs from its default. Every element and attribute
 * name comes from RecordTableEnumerator.b, so the order of start element, attributes, children and
 * end element is the only structure this code fixes. On every path, each start element these
 * methods open is closed again before they return.
 */
using System.Xml;

internal partial class WorksheetXmlWriter{

/// <summary>
/// Writes the filter element with its reference attribute, then one child per filter column, then
/// the sort state if it has conditions, and closes the element.
/// </summary>
internal static void WriteElementTree(XmlTextWriter writer,ExtendedFormat autoFilter){
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",3));
// XmlWriter accepts attributes only before any child content, so the reference has to be written
// before Prepare and the column loop add children.
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",3),autoFilter.Reference());
// Prepare runs before Columns and SortState are read, so the loop and the sort check below see the
// state it leaves.
autoFilter.Prepare();
FilterColumnList columns=autoFilter.Columns();
// A null or empty column list writes no column children, and the element is still closed with only
// its reference attribute.
if(columns!=null&&columns.Count>0){
for(int num=0;num<columns.Count;num++){
FilterColumn column=columns.GetEntry(num);
WriteChildElements(writer,column);
}
}
// The sort state is skipped when it is null or has zero conditions, and it comes after all columns
// in document order.
if(autoFilter.SortState!=null&&autoFilter.SortState.Conditions().Count>0){
WriteItem(writer,autoFilter.SortState);
}
writer.WriteEndElement();
}

/// <summary>
/// Writes one column element: the index attribute, up to two flag attributes, then at most one
/// child chosen by Kind. The value returned by Value() is cast to the type for that kind, so a
/// mismatched value throws InvalidCastException.
/// </summary>
private static void WriteChildElements(XmlTextWriter writer,FilterColumn column){
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(column.ColumnIndex()));
// The first flag attribute appears only when HiddenButton is true, and the second only when
// ShowButton is false, so default states add nothing.
if(column.HiddenButton())
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
}
if(!column.ShowButton())
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
}
// With no filter kind, the column element holds only its attributes and is closed here instead of
// at the end of the method.
if(column.Kind()==BoundaryKind.None)
{
writer.WriteEndElement();
return;
}
// A kind with no case below writes no child and falls through to the closing call at the end.
switch(column.Kind()){
case BoundaryKind.Blank2:
{
var colorFilter=(BoolFlagHolder)column.Value();
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(colorFilter.Index()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),colorFilter.Flag()?MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6):MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
writer.WriteEndElement();
break;
}
case BoundaryKind.Text2:
{
var customFilters=(ListHolder)column.Value();
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
// The combining attribute is written only when IsAnd is true and there are at least two
// conditions; with IsAnd true and Count 1, nothing is written.
if(customFilters.IsAnd()&&customFilters.Count>1)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
}
// Each condition becomes its own child element; its operator is always written and its value only
// when not null.
for(int index=0;index<customFilters.Count;index++)
{
CellFlags customFilter=customFilters.GetItem(index);
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.ToXmlValue(customFilter.Operator()));
if(customFilter.Value()!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ExtendedFormat.ToValueString(customFilter.Value()));
}
writer.WriteEndElement();
}
writer.WriteEndElement();
break;
}
case BoundaryKind.Error2:
{
var dynamicFilter=(LineStyle2)column.Value();
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.ToXmlValue(dynamicFilter.FilterType()));
// Value and MaxValue are independent optional attributes, so a filter type may carry zero, one or
// both.
if(dynamicFilter.Value()!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ExtendedFormat.ToValueString(dynamicFilter.Value()));
}
if(dynamicFilter.MaxValue()!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ExtendedFormat.ToValueString(dynamicFilter.MaxValue()));
}
writer.WriteEndElement();
break;
}
case BoundaryKind.Number2:
{
var filters=(FontRecord)column.Value();
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
if(filters.IncludeBlank())
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
}
if(filters.CalendarType!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),filters.CalendarType);
}
// Items that are DateGroupItem get a date-group element, and every other item gets a plain value
// element built by ExtendedFormat.ToValueString.
for(int index=0;index<filters.Count;index++)
{
object item=filters.GetItem(index);
if(item is DateGroupItem)
{
var dateItem=(DateGroupItem)item;
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.ToXmlValue(dateItem.Grouping()));
// Each grouping level writes its own field plus every coarser one. Hour2 writes year, month, day
// and hour, which with the grouping attribute makes five attributes. A grouping without a case
// here gets only the grouping attribute.
switch(dateItem.Grouping())
{
case CellStyleKind.Year2:
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Year()));
break;
case CellStyleKind.Month2:
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Year()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Month()));
break;
case CellStyleKind.Date2:
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Year()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Month()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Day()));
break;
case CellStyleKind.Hour2:
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Year()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Month()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Day()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Hour()));
break;
case CellStyleKind.Minute2:
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Year()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Month()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Day()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Hour()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Minute()));
break;
case CellStyleKind.Second:
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Year()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Month()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Day()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Hour()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Minute()));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(dateItem.Second()));
break;
}
writer.WriteEndElement();
}
else
{
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ExtendedFormat.ToValueString(item));
writer.WriteEndElement();
}
}
writer.WriteEndElement();
break;
}
case BoundaryKind.Missing:
{
var iconFilter=(ConditionalFormat)column.Value();
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
// An IconIndex of -1 leaves the index attribute out, while the icon set text is always written.
if(iconFilter.IconIndex()!=-1)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(iconFilter.IconIndex()));
}
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.ToXmlText(iconFilter.IconSet()));
writer.WriteEndElement();
break;
}
case BoundaryKind.Formula3:
{
var top10=(RenderState)column.Value();
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
// One attribute is added when Visible is false and another when Enabled is true; Layer is always
// written and UserData only when not null.
if(!top10.Visible())
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
}
if(top10.Enabled())
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
}
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ValueConverter2.FromInt(top10.Layer()));
if(top10.UserData()!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6),ExtendedFormat.ToValueString(top10.UserData()));
}
writer.WriteEndElement();
break;
}
}
// Closes the column element opened at the top of the method, for every kind except None, which
// closed it earlier.
writer.WriteEndElement();
}

/// <summary>
/// Gathers each optional attribute value into a local first, so that it can decide before writing
/// anything whether the element is needed at all.
/// </summary>
private void WriteSheetProperties(XmlTextWriter writer){
string text4=null;
// The code name is taken only when the workbook reports macros and the sheet has a code module;
// otherwise it stays null and is left out.
if(workbook.HasMacros()&&sheet.CodeModule()!=null)
{
text4=sheet.CodeName();
}
// The outline child is needed when either summary flag is false. With SummaryBelow true and
// SummaryRight false, writeOutline is true and the child gets only the attribute for SummaryRight.
bool writeOutline=!sheet.Outline().SummaryBelow||!sheet.Outline().SummaryRight;
string text=null;
if(sheet.SyncInfo!=null)
{
text=sheet.SyncInfo.Reference;
}
string text2=null;
if(sheet.HasFilter())
{
// A set flag maps to a fixed string from b, and a null local means the attribute is omitted.
text2=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4);
}
string text3=null;
if(sheet.IsFormatCalculationDisabled())
{
text3=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4);
}
// When all seven checks show defaults, the method returns without writing even an empty element.
if(sheet.PageSetup().IsDefault()&&text4==null&&sheet.TabColor.IsEmpty()&&!writeOutline&&text==null&&text2==null&&text3==null)
{
return;
}
// All attribute values are written before the outline and page-setup children, because XmlWriter
// accepts attributes only ahead of child content.
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4));
if(text!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4),text);
}
if(text4!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4),text4);
}
if(text2!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4),text2);
}
if(text3!=null)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4),text3);
}
if(!sheet.TabColor.IsEmpty())
{
// The tab color is written through AttributeWriter only when it is not empty, which matches the
// emptiness test in the early return.
AttributeWriter.WriteColor(writer,sheet.TabColor,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4));
}
if(writeOutline)
{
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4));
if(!sheet.Outline().SummaryRight)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4));
}
if(!sheet.Outline().SummaryBelow)
{
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4));
}
writer.WriteEndElement();
}
// A page setup that is not default adds a child element carrying a single fixed attribute.
if(!sheet.PageSetup().IsDefault())
{
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4));
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",4));
writer.WriteEndElement();
}
writer.WriteEndElement();
}
}
