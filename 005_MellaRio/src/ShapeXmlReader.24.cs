/*
 * Reads spreadsheet auto-filter settings from XML into the filter model. ReadFilterColumns reads
 * one column element's attributes, then dispatches each child element by local name to build a
 * Top10, custom, multiple-value, dynamic, color or icon filter. It hands custom and multiple-value
 * children to ReadCustomFilters and ReadMultipleFilters. Those three static readers start on their
 * element and leave the reader past it, through Skip for an empty element or ReadEndElement
 * otherwise, so the calling loop can continue. ReadAutoFilter reads a single simpler form into one
 * string-equality condition.
 */
using System;
using System.Xml;

internal partial class ShapeXmlReader
{
private static void ReadFilterColumns(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsAutoFiltersCollection filters)
{
// Every attribute and element name looked up in this method comes from b with this same key.
int key = 14;
// fieldIndex stays 0 when the attribute is absent; it is read before the children because every
// FilterColumn built below takes it.
int fieldIndex = 0;
string columnId = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), "");
if (columnId != null)
{
fieldIndex = ConditionalFormatTypeParser.aczh(columnId);
}
string flag = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
// hiddenButton defaults to false and becomes true only on an exact, case-sensitive match with b's
// string.
bool hiddenButton = false;
if (flag != null)
{
hiddenButton = flag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
}
flag = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
// showButton defaults to true, so an absent attribute keeps the button, but any present value
// other than the matched string turns it off.
bool showButton = true;
if (flag != null)
{
showButton = flag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
}
// column holds only the most recently built filter; if several recognized children appear, earlier
// columns are replaced and only the last one reaches alne after the loop.
MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn column = null;
// An empty element has no filter child, so it is skipped and no column is registered.
if (reader.IsEmptyElement)
{
reader.Skip();
return;
}
reader.Read();
// Each branch must move the reader past its child, by Skip or by the sub-reader's own end
// handling, or this loop would revisit the same node forever.
while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
{
reader.MoveToContent();
// Whitespace, comments and other non-element nodes are passed over.
if (reader.NodeType != System.Xml.XmlNodeType.Element)
{
reader.Skip();
continue;
}
string name = reader.LocalName;
if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, fieldIndex, hiddenButton, showButton);
column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.Top10;
string top = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string percent = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string filterValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
// isTop is true unless top equals b's string, so a missing attribute selects top rather than
// bottom.
bool isTop = top != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
bool isPercent = percent == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
// The count defaults to 10 when the value attribute is absent.
int count = 10;
if (value != null)
{
count = ConditionalFormatTypeParser.aczh(value);
}
MellaRio.Core.Spreadsheet.AutoFilter.Top10Filter top10 = new MellaRio.Core.Spreadsheet.AutoFilter.Top10Filter(isTop, isPercent, count, column, true);
column.Filter = top10;
// Any exception from parsing the criteria is swallowed, leaving Criteria as the Top10Filter
// constructor set it.
try
{
top10.Criteria = ConditionalFormatTypeParser.aczj(filterValue);
}
catch
{
}
reader.Skip();
}
else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, fieldIndex, hiddenButton, showButton);
column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.CustomFilters;
MellaRio.Core.Spreadsheet.AutoFilter.CustomFilterCollection customFilters = new MellaRio.Core.Spreadsheet.AutoFilter.CustomFilterCollection(column);
column.Filter = customFilters;
// ReadCustomFilters consumes the child through its end tag, so no Skip follows; the column is also
// stored in filters under its FieldIndex.
ReadCustomFilters(reader, customFilters);
filters[column.FieldIndex] = column;
}
else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, fieldIndex, hiddenButton, showButton);
column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.MultipleFilters;
MellaRio.Core.Spreadsheet.AutoFilter.MultipleFilterCollection multipleFilters = new MellaRio.Core.Spreadsheet.AutoFilter.MultipleFilterCollection(column);
column.Filter = multipleFilters;
// ReadMultipleFilters likewise consumes the whole child itself.
ReadMultipleFilters(reader, multipleFilters);
}
else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string type = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string maxValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, fieldIndex, hiddenButton, showButton);
column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.DynamicFilter;
MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilter dynamicFilter = new MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilter(column);
column.Filter = dynamicFilter;
dynamicFilter.DynamicFilterType = ConditionalFormatTypeParser.aczk(type);
// Value and MaxValue are set only from present numeric literals; other text leaves them at
// DynamicFilter's defaults.
if (value != null && CellValueParser.IsNumberLiteral(value))
{
dynamicFilter.Value = ConditionalFormatTypeParser.aczj(value);
}
if (maxValue != null && CellValueParser.IsNumberLiteral(maxValue))
{
dynamicFilter.MaxValue = ConditionalFormatTypeParser.aczj(maxValue);
}
// This column is added with alng here and is also passed to alne after the loop.
filters.FilterColumns.alng(column);
reader.Skip();
}
else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string cellColor = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string dxfId = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, fieldIndex, hiddenButton, showButton);
column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.ColorFilter;
MellaRio.Core.Spreadsheet.AutoFilter.ColorFilter colorFilter = new MellaRio.Core.Spreadsheet.AutoFilter.ColorFilter(column);
column.Filter = colorFilter;
// Fill-color filtering is chosen when the attribute is absent or matches; only a different present
// value turns it off.
colorFilter.FilterByFillColor = cellColor == null || cellColor == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
colorFilter.DxfId = ConditionalFormatTypeParser.aczh(dxfId);
// The worksheet is cast to XlsWorksheet, which throws InvalidCastException for any other worksheet
// type.
colorFilter.bdfm((MellaRio.Core.Spreadsheet.XlsWorksheet)filters.Worksheet);
reader.Skip();
}
else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string iconId = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string iconSet = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, fieldIndex, hiddenButton, showButton);
column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.IconFilter;
IconFilterCriteria iconFilter = new IconFilterCriteria(column);
column.Filter = iconFilter;
// Each azuj call runs only for an attribute that is present, and the set is applied before the id.
if (iconSet != null)
{
iconFilter.azuj(ConditionalFormatTypeParser.aczi(iconSet));
}
if (iconId != null)
{
iconFilter.azuj(ConditionalFormatTypeParser.aczh(iconId));
}
reader.Skip();
}
else
{
reader.Skip();
}
}
// Consumes the column's end tag so the caller continues after this element.
reader.ReadEndElement();
if (column != null)
{
filters.FilterColumns.alne(column);
}
}
private static void ReadCustomFilters(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.AutoFilter.CustomFilterCollection customFilters)
{
int key = 6;
// And is true only on an exact match with b's string; a missing attribute gives false.
string andValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), "");
customFilters.And = andValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
if (reader.IsEmptyElement)
{
reader.Skip();
return;
}
reader.Read();
while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType != System.Xml.XmlNodeType.Element)
{
reader.Skip();
continue;
}
// Only children with this one local name become CustomFilter entries; every other element is
// skipped.
if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
reader.Skip();
continue;
}
string operatorName = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
// The filter is added to the collection before its operator and criteria are set.
MellaRio.Core.Spreadsheet.AutoFilter.CustomFilter filter = new MellaRio.Core.Spreadsheet.AutoFilter.CustomFilter(customFilters.bdcr);
customFilters.Add(filter);
filter.FilterOperatorType = ConditionalFormatTypeParser.aczg(operatorName);
// Numeric text is stored as the value aczj parses; anything else is kept as the raw string.
if (CellValueParser.IsNumberLiteral(value))
{
filter.Criteria = ConditionalFormatTypeParser.aczj(value);
}
else
{
filter.Criteria = value;
}
reader.Skip();
}
reader.ReadEndElement();
}
private static void ReadMultipleFilters(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.AutoFilter.MultipleFilterCollection multipleFilters)
{
int key = 7;
string blank = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), "");
// MatchBlank is only ever set to true here, so a value already true is never cleared by this
// method.
if (blank == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
multipleFilters.MatchBlank = true;
}
// bddb receives the raw attribute text, or null when the attribute is absent.
multipleFilters.bddb = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
if (reader.IsEmptyElement)
{
reader.Skip();
return;
}
reader.Read();
while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType != System.Xml.XmlNodeType.Element)
{
reader.Skip();
continue;
}
string name = reader.LocalName;
if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
// Each such child passes its attribute's text, or null if absent, to Add as one filter value.
multipleFilters.Add(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
reader.Skip();
}
else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupItem item = new MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupItem();
// The item is added before its fields are filled, so it is in the collection even when it has no
// attributes.
multipleFilters.Add(item);
if (reader.HasAttributes)
{
// Attributes are matched by local name; unknown ones are ignored, and fields without an attribute
// keep DateTimeGroupItem's defaults.
while (reader.MoveToNextAttribute())
{
string attributeName = reader.LocalName;
if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
item.DateTimeGroupingType = ConditionalFormatTypeParser.aczl(reader.Value);
}
else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
item.Year = ConditionalFormatTypeParser.aczh(reader.Value);
}
else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
item.Month = ConditionalFormatTypeParser.aczh(reader.Value);
}
else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
item.Day = ConditionalFormatTypeParser.aczh(reader.Value);
}
else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
item.Hour = ConditionalFormatTypeParser.aczh(reader.Value);
}
else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
item.Minute = ConditionalFormatTypeParser.aczh(reader.Value);
}
else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
item.Second = ConditionalFormatTypeParser.aczh(reader.Value);
}
}
// MoveToElement returns the reader from the last attribute to the element, so the Skip below
// passes the whole element.
reader.MoveToElement();
}
reader.Skip();
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
}
private void ReadAutoFilter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter autoFilter)
{
int key = 11;
// Both arguments are checked before the reader is advanced, so a null argument throws without
// consuming input.
if (reader == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
}
if (autoFilter == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
}
// The reader advances one node first; if that node's local name or the required attribute does not
// match, the method returns with autoFilter unchanged.
reader.Read();
if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
return;
}
if (!reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
{
return;
}
// A match turns the filter into a simple one whose first condition is a string equality test.
autoFilter.IsSimple1 = true;
MellaRio.Core.Spreadsheet.XlsAutoFilterCondition condition = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition)autoFilter.FirstCondition;
condition.DataType = MellaRio.FilterDataType.String;
condition.ConditionOperator = MellaRio.FilterConditionType.Equal;
// MoveToAttribute left the reader on that attribute, so Value is the attribute's text.
condition.String = reader.Value;
reader.Skip();
}
}
