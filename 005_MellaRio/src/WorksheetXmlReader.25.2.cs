/*
 * Reads the filter part of a worksheet's autofilter XML into the library's filter objects.
 * ReadFilterColumns takes one column element: it reads the column's attributes, maps each child
 * element's name to a kind through a static table in LookupTables that is built on first use, and
 * builds a FilterColumn with a matching filter object for each recognized child. Custom and
 * multiple-value children are handed to ReadCustomFilters and ReadMultipleFilters, which read
 * their own child elements. Each reader method expects to start on its element and, on the paths
 * shown, returns after moving past that element, so the caller's loop can go on. ReadSimpleFilter
 * is separate and sets only the first condition of an XlsAutoFilter.
 */
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Any element name not in the lookup table is skipped. After the end element, only the
    /// FilterColumn built for the last recognized child is passed to akkr, because each recognized
    /// child replaces the column variable.
    /// </summary>
    private static void ReadFilterColumns(XmlReader reader, XlsAutoFiltersCollection filters)
    {
        // Stays 0 when the column attribute is missing.
        int columnIndex = 0;
        string columnId = reader.GetAttribute(RecordTableEnumerator.b("", 4), "");
        if (columnId != null)
        {
            columnIndex = IconTypeParser.abzk(columnId);
        }
        string buttonValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
        // hiddenButton starts false and showButton starts true. Each is replaced only when its
        // attribute is present, by comparing the attribute with a fixed text.
        bool hiddenButton = false;
        if (buttonValue != null)
        {
            hiddenButton = buttonValue == RecordTableEnumerator.b("", 4);
        }
        buttonValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
        bool showButton = true;
        if (buttonValue != null)
        {
            showButton = buttonValue == RecordTableEnumerator.b("", 4);
        }
        FilterColumn column = null;
        // The attributes have already been read, but an empty column element builds no
        // FilterColumn, because there are no children to give it a filter type.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions, so only
            // element nodes reach the name lookup. Any other node is skipped.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
                continue;
            }
            // The name-to-kind table is built on the first call and kept in LookupTables.bbnu for
            // all later calls. Its six entries give the numbers 0 to 5 that the switch below uses.
            if (LookupTables.bbnu == null)
            {
                Dictionary<string, int> dictionary1 = new Dictionary<string, int>(6);
                dictionary1.Add(RecordTableEnumerator.b("", 4), 0);
                dictionary1.Add(RecordTableEnumerator.b("", 4), 1);
                dictionary1.Add(RecordTableEnumerator.b("", 4), 2);
                dictionary1.Add(RecordTableEnumerator.b("", 4), 3);
                dictionary1.Add(RecordTableEnumerator.b("", 4), 4);
                dictionary1.Add(RecordTableEnumerator.b("", 4), 5);
                LookupTables.bbnu = dictionary1;
            }
            int kind;
            if (!LookupTables.bbnu.TryGetValue(localName, out kind))
            {
                reader.Skip();
                continue;
            }
            switch (kind)
            {
                case 0:
                {
                    // Every case builds a fresh FilterColumn from the same column attributes.
                    // Cases 0, 3, 4 and 5 end with reader.Skip to pass over their child element,
                    // while cases 1 and 2 leave that work to the helper they call.
                    column = new FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                    column.FilterType = FilterType.Top10;
                    string topValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    string percentValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    string countValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    string criteriaValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    // isTop is computed with != and isPercent with ==, so the two flags read their
                    // attributes in opposite senses against the compared text.
                    bool isTop = topValue != RecordTableEnumerator.b("", 4);
                    bool isPercent = percentValue == RecordTableEnumerator.b("", 4);
                    // The count defaults to 10 when the attribute is absent. For example, a
                    // top-ten child with no count attribute yields Top10Filter(isTop, isPercent,
                    // 10, ...).
                    int count = 10;
                    if (countValue != null)
                    {
                        count = IconTypeParser.abzk(countValue);
                    }
                    Top10Filter top10 = new Top10Filter(isTop, isPercent, count, column, true);
                    column.Filter = top10;
                    // Any exception while converting the criteria is discarded, so the Top10Filter
                    // is kept even when its criteria text can't be converted.
                    try
                    {
                        top10.Criteria = IconTypeParser.abzm(criteriaValue);
                    }
                    catch
                    {
                    }
                    reader.Skip();
                    break;
                }
                case 1:
                {
                    column = new FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                    column.FilterType = FilterType.CustomFilters;
                    CustomFilterCollection customFilters = new CustomFilterCollection(column);
                    column.Filter = customFilters;
                    // ReadCustomFilters consumes the child element up to and past its end tag, so
                    // no Skip follows here.
                    ReadCustomFilters(reader, customFilters);
                    // This case also stores the column in the collection's indexer under its
                    // FieldIndex, in addition to the akkr call made after the loop.
                    filters[column.FieldIndex] = column;
                    break;
                }
                case 2:
                {
                    column = new FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                    column.FilterType = FilterType.MultipleFilters;
                    MultipleFilterCollection multipleFilters = new MultipleFilterCollection(column);
                    column.Filter = multipleFilters;
                    // ReadMultipleFilters consumes the child element itself, as in the custom
                    // case.
                    ReadMultipleFilters(reader, multipleFilters);
                    break;
                }
                case 3:
                {
                    string typeValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    string value = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    string maxValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    column = new FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                    column.FilterType = FilterType.DynamicFilter;
                    DynamicFilter dynamicFilter = new DynamicFilter(column);
                    column.Filter = dynamicFilter;
                    // Value and MaxValue are set only when their attribute is present and
                    // StringHelper.ariv accepts it. Otherwise they keep whatever the DynamicFilter
                    // constructor gave them.
                    dynamicFilter.DynamicFilterType = IconTypeParser.abzn(typeValue);
                    if (value != null && StringHelper.ariv(value))
                    {
                        dynamicFilter.Value = IconTypeParser.abzm(value);
                    }
                    if (maxValue != null && StringHelper.ariv(maxValue))
                    {
                        dynamicFilter.MaxValue = IconTypeParser.abzm(maxValue);
                    }
                    // The dynamic-filter column is also passed to akkt here, before the akkr call
                    // made after the loop.
                    filters.FilterColumns.akkt(column);
                    reader.Skip();
                    break;
                }
                case 4:
                {
                    string cellColorValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    string dxfIdValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    column = new FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                    column.FilterType = FilterType.ColorFilter;
                    ColorFilter colorFilter = new ColorFilter(column);
                    column.Filter = colorFilter;
                    // FilterByFillColor is true when the attribute is missing or equals the
                    // compared text, and false for any other value.
                    colorFilter.FilterByFillColor = cellColorValue == null || cellColorValue == RecordTableEnumerator.b("", 4);
                    colorFilter.DxfId = IconTypeParser.abzk(dxfIdValue);
                    // The cast throws InvalidCastException if filters.Worksheet is not an
                    // XlsWorksheet.
                    colorFilter.bnr((MellaRio.Core.Spreadsheet.XlsWorksheet)filters.Worksheet);
                    reader.Skip();
                    break;
                }
                case 5:
                {
                    string iconIdValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    string iconSetValue = reader.GetAttribute(RecordTableEnumerator.b("", 4));
                    column = new FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                    column.FilterType = FilterType.IconFilter;
                    IconFilter2 iconFilter = new IconFilter2(column);
                    column.Filter = iconFilter;
                    // Each ayml call is made only when its attribute is present, and the icon-set
                    // value is applied before the icon id.
                    if (iconSetValue != null)
                    {
                        iconFilter.ayml(IconTypeParser.abzl(iconSetValue));
                    }
                    if (iconIdValue != null)
                    {
                        iconFilter.ayml(IconTypeParser.abzk(iconIdValue));
                    }
                    reader.Skip();
                    break;
                }
                default:
                    reader.Skip();
                    break;
            }
        }
        // ReadEndElement moves past the column's end tag, which leaves the caller positioned after
        // this column.
        reader.ReadEndElement();
        if (column != null)
        {
            filters.FilterColumns.akkr(column);
        }
    }

    /// <summary>
    /// Reads a custom-filter container. It sets the collection's And flag from one attribute, then
    /// adds one CustomFilter for each child with the expected name and skips all other children.
    /// </summary>
    private static void ReadCustomFilters(XmlReader reader, CustomFilterCollection filters)
    {
        string attribute = reader.GetAttribute(RecordTableEnumerator.b("\x00ca\x00b0\x00c6", 13), "");
        filters.And = attribute == RecordTableEnumerator.b("\x00ca\x00b0\x00c6", 13);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (!(reader.LocalName == RecordTableEnumerator.b("\x00c7\x00b7\x00b1\x00c4\x00bc\x00cd", 13)))
            {
                reader.Skip();
                continue;
            }
            string operatorName = reader.GetAttribute(RecordTableEnumerator.b("\x00c7\x00b7\x00b1\x00c4\x00bc\x00cd", 13));
            string str = reader.GetAttribute(RecordTableEnumerator.b("\x00c7\x00b7\x00b1\x00c4\x00bc\x00cd", 13));
            // Each filter is built from filters.bkq and added to the collection before its
            // operator and criteria are set.
            CustomFilter filter = new CustomFilter(filters.bkq);
            filters.Add(filter);
            filter.FilterOperatorType = IconTypeParser.abzj(operatorName);
            // When StringHelper.ariv accepts the text, the criteria is the converted value from
            // abzm. Otherwise the raw attribute string is stored, which is null if the attribute
            // was absent.
            if (StringHelper.ariv(str))
            {
                filter.Criteria = IconTypeParser.abzm(str);
            }
            else
            {
                filter.Criteria = str;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a multiple-value filter container. Children with one name add a plain string value,
    /// and children with another name add a DateTimeGroupItem built from their attributes.
    /// </summary>
    private static void ReadMultipleFilters(XmlReader reader, MultipleFilterCollection filters)
    {
        string attribute = reader.GetAttribute(RecordTableEnumerator.b("\x00cc\x00b1\x00bc\x00cd", 6), "");
        // MatchBlank is only ever set to true here, never reset to false.
        if (attribute == RecordTableEnumerator.b("\x00cc\x00b1\x00bc\x00cd", 6))
        {
            filters.MatchBlank = true;
        }
        // The attribute is stored as read, so bla is null when the attribute is missing.
        filters.bla = reader.GetAttribute(RecordTableEnumerator.b("\x00cc\x00b1\x00bc\x00cd", 6));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
                continue;
            }
            if (localName == RecordTableEnumerator.b("", 6))
            {
                filters.Add(reader.GetAttribute(RecordTableEnumerator.b("", 6)));
                reader.Skip();
                continue;
            }
            if (!(localName == RecordTableEnumerator.b("\x00c8\x00b8\x00c3\x00d8", 6)))
            {
                reader.Skip();
                continue;
            }
            // The item is added first and then filled in as its attributes are read.
            DateTimeGroupItem item = new DateTimeGroupItem();
            filters.Add(item);
            if (reader.HasAttributes)
            {
                // Attributes are walked one by one. Names not in the table leave the item's fields
                // unchanged, so a date group that has only the grouping attribute and a year sets
                // just DateTimeGroupingType and Year.
                while (reader.MoveToNextAttribute())
                {
                    string str2 = reader.LocalName;
                    if (str2 == null)
                    {
                        continue;
                    }
                    // Built on first use like bbnu. Its seven entries give the numbers 0 to 6 for
                    // the switch below.
                    if (LookupTables.bbnv == null)
                    {
                        Dictionary<string, int> dictionary1 = new Dictionary<string, int>(7);
                        dictionary1.Add(RecordTableEnumerator.b("\x00cb\x00bd", 6), 0);
                        dictionary1.Add(RecordTableEnumerator.b("\x00c2\x00b6\x00c7", 6), 1);
                        dictionary1.Add(RecordTableEnumerator.b("\x00c6\x00ba", 6), 2);
                        dictionary1.Add(RecordTableEnumerator.b("\x00c2\x00b1\x00c7", 6), 3);
                        dictionary1.Add(RecordTableEnumerator.b("\x00c7\x00ba", 6), 4);
                        dictionary1.Add(RecordTableEnumerator.b("\x00cc\x00b7\x00c0", 6), 5);
                        dictionary1.Add(RecordTableEnumerator.b("\x00ca\x00bb\x00c5", 6), 6);
                        LookupTables.bbnv = dictionary1;
                    }
                    int num;
                    if (!LookupTables.bbnv.TryGetValue(str2, out num))
                    {
                        continue;
                    }
                    switch (num)
                    {
                        case 0:
                            item.DateTimeGroupingType = IconTypeParser.abzo(reader.Value);
                            break;
                        case 1:
                            item.Year = IconTypeParser.abzk(reader.Value);
                            break;
                        case 2:
                            item.Month = IconTypeParser.abzk(reader.Value);
                            break;
                        case 3:
                            item.Day = IconTypeParser.abzk(reader.Value);
                            break;
                        case 4:
                            item.Hour = IconTypeParser.abzk(reader.Value);
                            break;
                        case 5:
                            item.Minute = IconTypeParser.abzk(reader.Value);
                            break;
                        case 6:
                            item.Second = IconTypeParser.abzk(reader.Value);
                            break;
                    }
                }
                // MoveToElement puts the reader back on the element that owns the attributes, so
                // the Skip below passes over the whole child element.
                reader.MoveToElement();
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Both arguments are checked first. The method then reads exactly one node and changes the
    /// filter only when that node has the expected name and carries the expected attribute. On
    /// either early return the reader has still moved forward by that one node.
    /// </summary>
    private void ReadSimpleFilter(XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter filter)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\x00c7\x00b7\x00b1\x00c4\x00bc\x00cd", 7));
        }
        if (filter == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\x00c7\x00b7\x00b1\x00c4\x00bc\x00cd", 7));
        }
        reader.Read();
        if (!(reader.LocalName == RecordTableEnumerator.b("\x00c7\x00b7\x00b1\x00c4\x00bc\x00cd", 7)))
        {
            return;
        }
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("\x00c7\x00b7\x00b1\x00c4\x00bc\x00cd", 7)))
        {
            return;
        }
        filter.IsSimple1 = true;
        // The cast throws InvalidCastException if FirstCondition is not an XlsAutoFilterCondition.
        MellaRio.Core.Spreadsheet.XlsAutoFilterCondition firstCondition = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition) filter.FirstCondition;
        firstCondition.DataType = MellaRio.FilterDataType.String;
        firstCondition.ConditionOperator = MellaRio.FilterConditionType.Equal;
        // reader.Value is the attribute's value here, because MoveToAttribute left the reader on
        // that attribute.
        firstCondition.String = reader.Value;
        reader.Skip();
    }
}
