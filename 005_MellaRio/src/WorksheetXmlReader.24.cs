/*
 * Turns the auto filter parts of worksheet XML into filter objects. ReadFilterColumns reads one
 * filter column's attributes, then builds a FilterColumn whose filter type and filter object
 * depend on which child element it finds. For custom and multiple-value filters it hands the
 * reader to ReadCustomFilters or ReadMultipleFilters, and each of these walks its own children.
 * The three static readers share one cursor rule: read the attributes while on the start element,
 * skip it if it is empty, otherwise loop over the children and consume the end tag, so the caller
 * resumes on the next sibling. ReadAutoFilter separately turns a single child filter's val into
 * one string-equality condition.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads auto filter settings from worksheet XML.
/// </summary>
internal partial class WorksheetXmlReader
{
    #region Private static methods
    /// <summary>
    /// Method to read a filter column into the auto filters collection.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="autofilters">XlsAutoFilters.</param>
    private static void ReadFilterColumns(XmlReader reader, XlsAutoFiltersCollection autofilters)
    {
        // The column index falls back to 0 when the val attribute is missing.
        int filterColumnIndex = 0;
        string valsDate = reader.GetAttribute("val", "");
        if (valsDate != null)
            filterColumnIndex = IconTypeParser.ParseInt(valsDate);

        // Only the exact text "1" sets hiddenButton; a missing attribute or any other text leaves
        // it false.
        string buttonValue = reader.GetAttribute("hiddenButton");
        bool hiddenButton = false;
        if (buttonValue != null)
            hiddenButton = buttonValue == "1";

        buttonValue = reader.GetAttribute("showButton");
        // showButton defaults to true when the attribute is absent, but a present value other than
        // "1", such as "0", turns it off.
        bool showButton = true;
        if (buttonValue != null)
            showButton = buttonValue == "1";

        // Each recognised child overwrites f, so when there are several children only the last
        // column reaches the Add at the end element.
        FilterColumn f = null;

        // The attributes above must be read before this point, because Skip and Read move the
        // reader off the element. An empty element adds no column.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while (true)
        {
            // ReadEndElement consumes the closing tag so the caller's loop continues after it. A
            // column is added only if some child built one.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                if (f != null)
                    autofilters.FilterColumns.Add(f);
                return;
            }

            // MoveToContent steps over whitespace, comments and processing instructions. Any
            // remaining non-element node, such as text, is skipped.
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "top10":
                    f = new FilterColumn(autofilters.FilterColumns, filterColumnIndex, hiddenButton, showButton);
                    f.FilterType = FilterType.Top10;
                    string topVal = reader.GetAttribute("top");
                    string countPrecentRes = reader.GetAttribute("percent");
                    string topItemsVal = reader.GetAttribute("val");
                    string filterValRes = reader.GetAttribute("filterVal");
                    // A missing top attribute gives null, which is not "0", so the filter shows
                    // top items unless top is explicitly "0".
                    bool showTopResult = topVal != "0";
                    bool isPercent = countPrecentRes == "1";
                    // Without a val attribute the item count stays at 10.
                    int topItemsInt = 10;
                    if (topItemsVal != null)
                        topItemsInt = IconTypeParser.ParseInt(topItemsVal);
                    Top10Filter top10filter = new Top10Filter(showTopResult, isPercent, topItemsInt, f, true);
                    f.Filter = top10filter;
                    // Any exception thrown while parsing filterVal is caught, and Criteria is then
                    // not assigned here.
                    try
                    {
                        top10filter.Criteria = IconTypeParser.ParseDouble(filterValRes);
                    }
                    catch { }
                    // Skip moves past the whole top10 element, including any children.
                    reader.Skip();
                    break;
                case "customFilters":
                    f = new FilterColumn(autofilters.FilterColumns, filterColumnIndex, hiddenButton, showButton);
                    f.FilterType = FilterType.CustomFilters;
                    CustomFilterCollection customfiltercollection = new CustomFilterCollection(f);
                    f.Filter = customfiltercollection;
                    // ReadCustomFilters consumes the customFilters element through its end tag, so
                    // this case needs no Skip.
                    ReadCustomFilters(reader, customfiltercollection);
                    // The column is also stored through the collection's indexer, keyed by its
                    // FieldIndex.
                    autofilters[f.FieldIndex] = f;
                    break;
                case "filters":
                    f = new FilterColumn(autofilters.FilterColumns, filterColumnIndex, hiddenButton, showButton);
                    f.FilterType = FilterType.MultipleFilters;
                    MultipleFilterCollection multiplefiltercollection = new MultipleFilterCollection(f);
                    f.Filter = multiplefiltercollection;
                    // ReadMultipleFilters consumes the entire filters element, end tag included.
                    ReadMultipleFilters(reader, multiplefiltercollection);
                    break;
                case "dynamicFilter":
                    string valStr = reader.GetAttribute("type");
                    string val = reader.GetAttribute("val");
                    string valForMax = reader.GetAttribute("valIso");
                    f = new FilterColumn(autofilters.FilterColumns, filterColumnIndex, hiddenButton, showButton);
                    f.FilterType = FilterType.DynamicFilter;
                    DynamicFilter dynamicfilter = new DynamicFilter(f);
                    f.Filter = dynamicfilter;
                    dynamicfilter.DynamicFilterType = IconTypeParser.ParseDynamicFilterType(valStr);
                    // val and valIso are stored only when IsCurrencyText accepts them. Otherwise
                    // Value and MaxValue are left unset by this code.
                    if (val != null && CellValueParser.IsCurrencyText(val))
                        dynamicfilter.Value = IconTypeParser.ParseDouble(val);
                    if (valForMax != null && CellValueParser.IsCurrencyText(valForMax))
                        dynamicfilter.MaxValue = IconTypeParser.ParseDouble(valForMax);
                    // The column is registered here at once through AddColumn, apart from the Add
                    // at the end element.
                    autofilters.FilterColumns.AddColumn(f);
                    reader.Skip();
                    break;
                case "colorFilter":
                    string cellColor = reader.GetAttribute("cellColor");
                    string dxf = reader.GetAttribute("dxfId");
                    f = new FilterColumn(autofilters.FilterColumns, filterColumnIndex, hiddenButton, showButton);
                    f.FilterType = FilterType.ColorFilter;
                    ColorFilter cf = new ColorFilter(f);
                    f.Filter = cf;
                    // The filter uses fill colour when cellColor is absent or "1". Any other
                    // value, such as "0", sets FilterByFillColor to false.
                    cf.FilterByFillColor = cellColor == null || cellColor == "1";
                    // dxfId is passed to ParseInt with no null check, unlike the other optional
                    // attributes.
                    cf.DxfId = IconTypeParser.ParseInt(dxf);
                    // The cast throws InvalidCastException if the collection's worksheet is not an
                    // XlsWorksheet.
                    cf.SetWorksheet((XlsWorksheet)autofilters.Worksheet);
                    reader.Skip();
                    break;
                case "iconFilter":
                    string iconIdVal = reader.GetAttribute("iconId");
                    string iconSetVal = reader.GetAttribute("iconSet");
                    f = new FilterColumn(autofilters.FilterColumns, filterColumnIndex, hiddenButton, showButton);
                    f.FilterType = FilterType.IconFilter;
                    IconFilter2 iconfilter = new IconFilter2(f);
                    f.Filter = iconfilter;
                    // The icon set is applied before the icon index, through two SetIcon
                    // overloads. Either step is skipped when its attribute is missing.
                    if (iconSetVal != null)
                        iconfilter.SetIcon(IconTypeParser.ParseIconSetType(iconSetVal));
                    if (iconIdVal != null)
                        iconfilter.SetIcon(IconTypeParser.ParseInt(iconIdVal));
                    reader.Skip();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Method to read custom filters.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="filter">CustomFilterCollection.</param>
    private static void ReadCustomFilters(XmlReader reader, CustomFilterCollection filter)
    {
        string valRes = reader.GetAttribute("and", "");
        // Only "1" means the conditions are joined with And; a missing attribute or any other
        // value gives false.
        filter.And = (valRes == "1");

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                return;
            }

            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "customFilter":
                    string val = reader.GetAttribute("operator");
                    string filterValForUP = reader.GetAttribute("val");
                    // Each customFilter is appended in document order and tied to the collection's
                    // filter column.
                    CustomFilter cf = new CustomFilter(filter.FilterColumn);
                    filter.Add(cf);
                    cf.FilterOperatorType = IconTypeParser.ParseFilterOperator(val);
                    // When IsCurrencyText accepts val, Criteria is stored as a double; otherwise
                    // it keeps the raw string.
                    if (CellValueParser.IsCurrencyText(filterValForUP))
                        cf.Criteria = IconTypeParser.ParseDouble(filterValForUP);
                    else
                        cf.Criteria = filterValForUP;
                    reader.Skip();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Method to read multiple value and date filters
    /// </summary>
    /// <param name="reader">XmlReader</param>
    /// <param name="filter">MultipleFilterCollection</param>
    private static void ReadMultipleFilters(XmlReader reader, MultipleFilterCollection filter)
    {
        string val = reader.GetAttribute("blank", "");
        // MatchBlank is only ever set to true here. Any other value leaves it as it was.
        if (val == "1")
            filter.MatchBlank = true;

        // The calendar type is kept as raw text, and it is null when the attribute is absent.
        filter.CalendarType = reader.GetAttribute("calendarType");

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                return;
            }

            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "filter":
                    string funcVal = reader.GetAttribute("val");
                    // The val text is added as is, with no parsing, and it can be null when the
                    // attribute is missing.
                    filter.Add(funcVal);
                    reader.Skip();

                    break;

                case "dateGroupItem":
                    DateTimeGroupItem item = new DateTimeGroupItem();
                    // The item is added before its attributes are read, so a dateGroupItem with no
                    // attributes still appears in the collection. Unknown attribute names are
                    // ignored.
                    filter.Add(item);
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            switch (reader.LocalName)
                            {
                                case "dateTimeGrouping":
                                    item.DateTimeGroupingType = IconTypeParser.ParseDateTimeGroupingType(reader.Value);
                                    break;

                                case "year":
                                    item.Year = IconTypeParser.ParseInt(reader.Value);
                                    break;

                                case "month":
                                    item.Month = IconTypeParser.ParseInt(reader.Value);
                                    break;

                                case "day":
                                    item.Day = IconTypeParser.ParseInt(reader.Value);
                                    break;

                                case "hour":
                                    item.Hour = IconTypeParser.ParseInt(reader.Value);
                                    break;

                                case "minute":
                                    item.Minute = IconTypeParser.ParseInt(reader.Value);
                                    break;

                                case "second":
                                    item.Second = IconTypeParser.ParseInt(reader.Value);
                                    break;
                            }
                        }
                        // MoveToElement returns the reader from the last attribute to the element,
                        // so the Skip that follows moves past the whole element.
                        reader.MoveToElement();
                    }
                    reader.Skip();
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Method to read a simple equality auto filter
    /// </summary>
    /// <param name="reader">XmlReader</param>
    /// <param name="filter">XlsAutoFilter</param>
    private void ReadAutoFilter(XmlReader reader, XlsAutoFilter filter)
    {
        // Unlike the static readers, this method checks its arguments and handles only a simple
        // equality filter.
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (filter == null)
            throw new ArgumentNullException("filter");

        // Read advances one node with no MoveToContent. If the next node is whitespace, its
        // LocalName is empty, and the check below returns without changes.
        reader.Read();

        if (reader.LocalName != "filter")
            return;

        // With no val attribute the method returns and leaves the filter untouched.
        if (!reader.MoveToAttribute("val"))
            return;

        // The filter is marked simple and its first condition becomes a string Equal test against
        // the val text. The cast requires FirstCondition to be an XlsAutoFilterCondition.
        filter.IsSimple1 = true;
        XlsAutoFilterCondition condition = (XlsAutoFilterCondition)filter.FirstCondition;
        condition.DataType = FilterDataType.String;
        condition.ConditionOperator = FilterConditionType.Equal;
        condition.String = reader.Value;
        reader.Skip();
    }
    #endregion
}
