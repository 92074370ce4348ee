internal partial class WorksheetReader2
{
    /// <summary>
    /// Reads one filter-column element of an auto-filter into filters. The reader must sit on the
    /// element's start tag, and on return it sits after the element's end tag. The column index and
    /// both button flags come from the element's own attributes. Each recognised child element
    /// builds a new FilterColumn with a matching filter object. An empty element is skipped and
    /// adds nothing to filters.
    /// </summary>
    private static void ReadAutoFilters(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsAutoFiltersCollection filters)
    {
        // Stays 0 when the index attribute is absent, so such a column is taken as the first
        // field.
        int columnIndex = 0;
        string columnValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("a449b30420cdc27d8fadfc4570a549ff", 2), "");
        if (columnValue != null)
        {
            columnIndex = SpreadsheetEnumConverter.ParseInt(columnValue);
        }
        string flagValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ea6c228150fd89f38fc857dd46c4f72c", 2));
        // hiddenButton defaults to false and showButton to true when their attributes are missing.
        // When an attribute is present, its flag is true only if the text equals the same marker
        // string, so any other text gives false.
        bool hiddenButton = false;
        if (flagValue != null)
        {
            hiddenButton = flagValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e74656713ab6781d2f1b0a5eff283966", 2);
        }
        flagValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0a78caef2c2c4fdd5ad2d75f0e6519b8", 2));
        bool showButton = true;
        if (flagValue != null)
        {
            showButton = flagValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e74656713ab6781d2f1b0a5eff283966", 2);
        }
        // Holds the most recently built column. After the loop only this last one is passed to
        // alop, so if several recognised children appear, earlier columns keep only what their own
        // branch did with them.
        MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn column = null;
        // An empty element has no children and no end tag, so Skip is used instead of Read and
        // ReadEndElement. The method then returns before any column exists.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves onto the first child; the loop then runs until the parent's end tag comes up.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent steps past whitespace, comments and processing instructions. Any other
            // non-element node is skipped, so only child elements reach the dispatch below.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            // The name-to-code table is built on first use and kept in LookupTables for all later
            // calls, so each child name costs one dictionary lookup. Codes 0 to 5 select the
            // branches of the switch below.
            if (name != null && LookupTables.FilterTypeCodes == null)
            {
                System.Collections.Generic.Dictionary<string, int> codes = new System.Collections.Generic.Dictionary<string, int>(6);
                codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0c9e4b7a2d5f8e1b3a6c9d2f5e8b1a4c", 2), 0);
                codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("1d0f5c8b3e6a9f2c4b7d0e3a6f9c2b5d", 2), 1);
                codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2e1a6d9c4f7b0a3d5c8e1f4b7a0d3c6e", 2), 2);
                codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("3f2b7e0d5a8c1b4e6d9f2a5c8b1e4d7f", 2), 3);
                codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("4a3c8f1e6b9d2c5f7e0a3b6d9c2f5e8a", 2), 4);
                codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("5b4d9a2f7c0e3d6a8f1b4c7e0d3a6f9b", 2), 5);
                LookupTables.FilterTypeCodes = codes;
            }
            int code;
            // Names not in the table fall to the else branch and are skipped whole, as are codes
            // without a case.
            if (name != null && LookupTables.FilterTypeCodes.TryGetValue(name, out code))
            {
                switch (code)
                {
                    // Top-10 filter: every attribute is read while the reader is still on the
                    // child, before the child is skipped.
                    case 0:
                        column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                        column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.Top10;
                        string topValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("3f1e23e1cc2ab27fac896897189f01eb", 2));
                        string percentValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("edc0bba42499be095aa8f937718cdc36", 2));
                        string countValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("aac23eaf12ed0f90bb1c7b66977ebbc0", 2));
                        string criteriaValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("9552071220c563fa8fb02fa2663409f5", 2));
                        // top is true unless the attribute equals one specific string, so a
                        // missing attribute (null) means top. percent is true only on an exact
                        // match, so a missing attribute means false.
                        bool top = topValue != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("5d1c7e0b9a3f4e2d8c6b1a0f9e8d7c6b", 2);
                        bool percent = percentValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("7a2b9c4d1e6f3a8b5c0d2e7f4a9b1c6d", 2);
                        // Ten is used when the count attribute is absent. For example, a child
                        // with no count attribute gives new Top10Filter(top, percent, 10, column,
                        // true).
                        int count = 10;
                        if (countValue != null)
                        {
                            count = SpreadsheetEnumConverter.ParseInt(countValue);
                        }
                        MellaRio.Core.Spreadsheet.AutoFilter.Top10Filter top10Filter = new MellaRio.Core.Spreadsheet.AutoFilter.Top10Filter(top, percent, count, column, true);
                        column.Filter = top10Filter;
                        // A parse failure of the criteria text is swallowed here. Criteria then
                        // keeps whatever value it already had, and the column with its other
                        // settings is still kept.
                        try
                        {
                            top10Filter.Criteria = SpreadsheetEnumConverter.ParseDouble(criteriaValue);
                        }
                        catch
                        {
                        }
                        reader.Skip();

                        break;

                    // No Skip follows ReadCustomFilters because that method consumes the child
                    // element up to and including its end tag. An extra Skip here would drop the
                    // next sibling unread.
                    case 1:
                        column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                        column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.CustomFilters;
                        MellaRio.Core.Spreadsheet.AutoFilter.CustomFilterCollection customFilters = new MellaRio.Core.Spreadsheet.AutoFilter.CustomFilterCollection(column);
                        column.Filter = customFilters;
                        ReadCustomFilters(reader, customFilters);
                        // Of all the branches, this one alone also stores the column in filters
                        // under its FieldIndex.
                        filters[column.FieldIndex] = column;

                        break;

                    case 2:
                        column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                        column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.MultipleFilters;
                        MellaRio.Core.Spreadsheet.AutoFilter.MultipleFilterCollection multipleFilters = new MellaRio.Core.Spreadsheet.AutoFilter.MultipleFilterCollection(column);
                        column.Filter = multipleFilters;
                        // As with custom filters, ReadMultipleFilters consumes the whole child
                        // element itself, so no Skip follows.
                        ReadMultipleFilters(reader, multipleFilters);

                        break;

                    case 3:
                        string dynamicType = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("985d9b5b95baed8c1d125e9c74afe620", 2));
                        string dynamicValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b3cb831442b53b320c90a21d7af7d814", 2));
                        string dynamicMaxValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("1663d9d30fe546aaf1eaff2fae999ccc", 2));
                        column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                        column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.DynamicFilter;
                        MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilter dynamicFilter =
                            new MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilter(column);
                        column.Filter = dynamicFilter;
                        dynamicFilter.DynamicFilterType = SpreadsheetEnumConverter.ParseDynamicFilterType(dynamicType);
                        // Value and MaxValue are set only when their attribute exists and passes
                        // IsFormattedNumber. Otherwise they keep their prior values, so a
                        // non-numeric attribute is ignored.
                        if (dynamicValue != null && CellValueConverter.IsFormattedNumber(dynamicValue))
                        {
                            dynamicFilter.Value = SpreadsheetEnumConverter.ParseDouble(dynamicValue);
                        }
                        if (dynamicMaxValue != null && CellValueConverter.IsFormattedNumber(dynamicMaxValue))
                        {
                            dynamicFilter.MaxValue = SpreadsheetEnumConverter.ParseDouble(dynamicMaxValue);
                        }
                        filters.FilterColumns.alor(column);
                        reader.Skip();

                        break;

                    case 4:
                        string cdxfId = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("bcae1669b0afb2416f0a55f798c0dc5c", 2));
                        string colorId = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("dcb019c1e6b96fc1a2ab0a0ea77cf618", 2));
                        column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                        column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.ColorFilter;
                        MellaRio.Core.Spreadsheet.AutoFilter.ColorFilter colorFilter =
                            new MellaRio.Core.Spreadsheet.AutoFilter.ColorFilter(column);
                        column.Filter = colorFilter;
                        // Fill colour is chosen when the attribute is missing or equals one
                        // specific string; any other value turns FilterByFillColor off.
                        colorFilter.FilterByFillColor = cdxfId == null || cdxfId == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e3dca72add0a3ba09e20ddbca48c1a5c", 2);
                        colorFilter.DxfId = SpreadsheetEnumConverter.ParseInt(colorId);
                        // The cast throws InvalidCastException if the collection's Worksheet is
                        // not an XlsWorksheet.
                        colorFilter.bdhh((MellaRio.Core.Spreadsheet.XlsWorksheet)filters.Worksheet);
                        reader.Skip();

                        break;

                    case 5:
                        string iconId = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("69cd22fea1acbb5f5e7e123b50ded2b1", 2));
                        string iconSet = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("bf23e57a8f26fd6b4166a35d3bad1ea7", 2));
                        column = new MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn(filters.FilterColumns, columnIndex, hiddenButton, showButton);
                        column.FilterType = MellaRio.Core.Spreadsheet.AutoFilter.FilterType.IconFilter;
                        IconFilterCriteria iconFilter = new IconFilterCriteria(column);
                        column.Filter = iconFilter;
                        // The icon set and the icon id are each applied only when their attribute
                        // is present, through the two azvw overloads. A missing attribute leaves
                        // that setting unchanged.
                        if (iconSet != null)
                        {
                            iconFilter.azvw(SpreadsheetEnumConverter.ParseIconSetType(iconSet));
                        }
                        if (iconId != null)
                        {
                            iconFilter.azvw(SpreadsheetEnumConverter.ParseInt(iconId));
                        }
                        reader.Skip();

                        break;

                    default:
                        reader.Skip();

                        break;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the parent's end tag so the caller resumes at the next sibling.
        reader.ReadEndElement();
        // No column exists when no recognised child appeared, and alop is then not called.
        if (column != null)
        {
            filters.FilterColumns.alop(column);
        }
    }

    /// <summary>
    /// Reads one custom-filters element into customFilters: first the combining flag from the
    /// element, then one CustomFilter per matching child element. The reader must be on the
    /// element's start tag and ends just after its end tag, which is why the caller does not skip
    /// afterwards.
    /// </summary>
    private static void ReadCustomFilters(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.AutoFilter.CustomFilterCollection customFilters)
    {
        string andValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e65f58bdc1d27079876345226bb312a3", 4), "");
        // And is false unless the attribute equals one specific string, so a missing attribute
        // also leaves it false.
        bool isAnd = false;
        if (andValue != null)
        {
            isAnd = andValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("8b57b9fe3b59129c36e281270fb98fbb", 4);
        }
        customFilters.And = isAnd;
        // And is already set before this check, so an empty element still updates it but adds no
        // filters.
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
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e1a1fc4d51cb7e654bbf8ea1426fc432", 4))
            {
                string operatorValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("361358f33ee6daf6f2090c581bd7965a", 4));
                string criteriaValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("a506d69d60fbc33ff739a47fe7eefc27", 4));
                MellaRio.Core.Spreadsheet.AutoFilter.CustomFilter filter =
                    new MellaRio.Core.Spreadsheet.AutoFilter.CustomFilter(customFilters.bdee);
                customFilters.Add(filter);
                filter.FilterOperatorType = SpreadsheetEnumConverter.ParseFilterOperator(operatorValue);
                // Criteria becomes a double when the text reads as a number and stays the raw
                // string otherwise. For example, "42" becomes 42.0, while "abc" stays the text
                // "abc".
                if (CellValueConverter.IsFormattedNumber(criteriaValue))
                {
                    filter.Criteria = SpreadsheetEnumConverter.ParseDouble(criteriaValue);
                }
                else
                {
                    filter.Criteria = criteriaValue;
                }
                // Skip steps past the child element so the loop moves on to its next sibling.
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads one multiple-filters element. The element itself supplies a match-blank flag and a raw
    /// attribute string, and its children supply plain values and date-group items. As with
    /// ReadCustomFilters, the reader is on the start tag on entry and just past the end tag on
    /// return.
    /// </summary>
    private static void ReadMultipleFilters(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.AutoFilter.MultipleFilterCollection multipleFilters)
    {
        string blankValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("a449b30420cdc27d8fadfc4570a549ff", 1), "");
        // MatchBlank is only ever set to true here, never to false. A collection that already had
        // it true keeps it when the attribute is missing or has other text.
        if (blankValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("dadf62f549e163f7f6ee1fe5349daa05", 1))
        {
            multipleFilters.MatchBlank = true;
        }
        // Stored exactly as read, and null when the attribute is absent; no parsing is applied.
        multipleFilters.bden = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6c5e0b3a8d1f4e7b9a2c5d8f1e4b7a0c", 1));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        // Declared outside the loop and reassigned for each date-group child, so each child fills
        // only its own item.
        MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupItem groupItem;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("8d639e1fe96bdae817fa3e0cca16324b", 1))
            {
                // Adds one value per matching child, taking the attribute text as read without
                // parsing.
                multipleFilters.Add(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("cb28c41cc1e94aa5c4ad5203b754fdb1", 1)));
                reader.Skip();
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e67b2029b341355662d00c53ec659da4", 1))
            {
                groupItem = new MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupItem();
                multipleFilters.Add(groupItem);
                // Walks every attribute of the date-group child. While the reader sits on an
                // attribute, reader.LocalName and reader.Value give that attribute's name and
                // text.
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string attributeName = reader.LocalName;
                        if (attributeName == null)
                        {
                            continue;
                        }
                        // Built on first use and shared through LookupTables, like the filter-type
                        // table. Codes 0 to 6 pick which field is set below.
                        if (LookupTables.DateGroupingCodes == null)
                        {
                            System.Collections.Generic.Dictionary<string, int> codes = new System.Collections.Generic.Dictionary<string, int>(7);
                            codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("849ac27aae87cc5540b9bb79f4647ccd", 1), 0);
                            codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0f340a1cd0e35b7a8b16b1f04c8e769c", 1), 1);
                            codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("f6b8f8d0614ce291bd7f0962fc29b62f", 1), 2);
                            codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("db66f08f2148ce15d6eac48580a6c945", 1), 3);
                            codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6b3c262b9b54d8029c3b6de69428d8ff", 1), 4);
                            codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e55eb2ea82f9c4719f16182ea4a4eb4b", 1), 5);
                            codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("dc082cd8b69bf14854bf5d349331258b", 1), 6);
                            LookupTables.DateGroupingCodes = codes;
                        }
                        int code;
                        // Attributes outside the table are ignored. An item with two recognised
                        // attributes gets exactly two fields set, and the rest keep their
                        // defaults.
                        if (!LookupTables.DateGroupingCodes.TryGetValue(attributeName, out code))
                        {
                            continue;
                        }
                        switch (code)
                        {
                            // Code 0 sets the grouping type. Codes 1 to 6 each parse the attribute
                            // as an integer into one date or time part.
                            case 0:
                                groupItem.DateTimeGroupingType = SpreadsheetEnumConverter.ParseDateTimeGrouping(reader.Value);
                                break;
                            case 1:
                                groupItem.Year = SpreadsheetEnumConverter.ParseInt(reader.Value);
                                break;
                            case 2:
                                groupItem.Month = SpreadsheetEnumConverter.ParseInt(reader.Value);
                                break;
                            case 3:
                                groupItem.Day = SpreadsheetEnumConverter.ParseInt(reader.Value);
                                break;
                            case 4:
                                groupItem.Hour = SpreadsheetEnumConverter.ParseInt(reader.Value);
                                break;
                            case 5:
                                groupItem.Minute = SpreadsheetEnumConverter.ParseInt(reader.Value);
                                break;
                            case 6:
                                groupItem.Second = SpreadsheetEnumConverter.ParseInt(reader.Value);
                                break;
                        }
                    }
                    // Returns the reader from the last attribute to the element node, so the Skip
                    // that follows passes over the whole element rather than starting from an
                    // attribute position.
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

    /// <summary>
    /// Reads the next node and checks whether it is an element of one expected name that carries
    /// one expected attribute. If so, it makes the auto-filter a simple one whose first condition
    /// is a string equality against that attribute's text. Otherwise autoFilter is left unchanged,
    /// though the reader has still moved one node.
    /// </summary>
    void ReadAutoFilter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter autoFilter)
    {
        // Both arguments are checked before the reader is touched, so a null argument leaves the
        // reader where it was.
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("1bf1e3e8a789ed75c9ae7bf0503b525e", 18));
        }
        if (autoFilter == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("1bf1e3e8a789ed75c9ae7bf0503b525e", 18));
        }
        reader.Read();
        // When MoveToAttribute succeeds it leaves the reader on the attribute, which lets
        // reader.Value below return the attribute's text.
        if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("9467a8b28e03ce9b6a3851da5b5cce54", 18)
            && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e7180b45c39f96309b70dc116d048320", 18)))
        {
            autoFilter.IsSimple1 = true;
            // The cast throws InvalidCastException if FirstCondition is of another type.
            MellaRio.Core.Spreadsheet.XlsAutoFilterCondition condition = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition)autoFilter.FirstCondition;
            condition.DataType = MellaRio.FilterDataType.String;
            condition.ConditionOperator = MellaRio.FilterConditionType.Equal;
            condition.String = reader.Value;
            reader.Skip();
        }
    }
}
