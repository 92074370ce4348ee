/*
 * Reads a pivot table definition from an XmlReader positioned on its root element and fills an
 * XlsPivotTable, its PivotTableOptions and its fields. ReadPivotTable first copies the root
 * attributes onto the table and its options. It then walks the child elements and hands each
 * recognized one to a dedicated reader through a static name-to-index table, and finally builds
 * ReportFilters from the page fields. Some children are parsed into objects, while others are
 * captured whole as streams in PreservedElements, RowItemsStream, ColumnItemsStream or
 * PreservedAutoSort. The field readers index into InternalFields, PivotFields and
 * Cache.CacheFields, so the table's cache and field list must already be populated before reading
 * starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

/// <summary>
/// The reading logic keeps no instance state. Every method outside the nested SortKey is static,
/// and the only shared state is the lazily built name table in LookupTables.
/// </summary>
internal class PivotValueReader
{
    /// <summary>
    /// Marker value for a row field entry that stands for the data field position rather than a
    /// real pivot field. ReadRowFields turns it into ShowDataFieldInRow = true instead of using it
    /// as an index into PivotFields.
    /// </summary>
    private const int DataFieldIndex = -2;

    public PivotValueReader()
    {
    }

    /// <summary>
    /// Expects the reader on the pivot table's root element and leaves it on that element's end
    /// tag, because the child loop stops at the first EndElement and does not consume it.
    /// Attributes are read with MoveToAttribute, which moves and returns true only when the named
    /// attribute exists, so an absent attribute leaves its target at its prior value except where a
    /// default is assigned explicitly.
    /// </summary>
    public static void ReadPivotTable(XmlReader reader, XlsPivotTable pivotTable)
    {
        // The as-cast yields null if Options is not a PivotTableOptions, and every options call
        // below depends on it being one.
        PivotTableOptions options = pivotTable.Options as PivotTableOptions;
        XlsWorksheet worksheet = pivotTable.Worksheet;
        // worksheet.Workbook must be an XlsWorkbook; otherwise the cast gives null and the Options
        // check on the next line throws.
        XlsWorkbook workbook = worksheet.Workbook as XlsWorkbook;
        // In the parse-skipping mode only the cache index is read, and the whole root element is
        // captured as a stream in worksheet.PreservePivotTables before returning. None of the
        // options, fields or filters are filled in this case.
        if (workbook.Options == ExcelParseOptions.DoNotParsePivotTable)
        {
            if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
            {
                pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
            }
            // MoveToAttribute leaves the reader on an attribute node, so it must move back to the
            // element before the capture to make the stream start at the element itself.
            reader.MoveToElement();
            worksheet.PreservePivotTables.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }
        // From here on, each present attribute overwrites one property. Values go through
        // XmlConvert, so a malformed number, or a boolean other than true, false, 1 or 0, throws
        // FormatException and aborts the whole read.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.Name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            // The options setters are overloaded, and several names recur with bool, string, byte,
            // short, int, uint or enum arguments. The static type of the converted value therefore
            // decides which overload each attribute reaches.
            options.azts(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.aztw(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.azua(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.aztz(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.aztu(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.azub(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__ne629fa6598d732768f7c726b(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.ShowColumnGrand = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.azub(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__nd4735e3a265e16eee03f5971(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            // XmlConvert.ToByte accepts only 0 to 255; a value outside that range throws
            // OverflowException instead of being truncated.
            options.azue(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__nd4735e3a265e16eee03f5971(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__ne7f6c011776e8db7cd330b54(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.azue(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.ShowDataFieldInRow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt16(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            // The parsed value is negated before it is passed on, so an attribute of true stores
            // false and an attribute of false stores true.
            options.__nf5ca38f748a1d6eaf726b8a4(!XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__nb17ef6d19c7a5b1ee83b907c(XmlConvert.ToBoolean(reader.Value));
        }
        // Unlike most attributes here, a missing one does not keep the prior value:
        // EnableDrilldown becomes true when the attribute is absent.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.EnableDrilldown = XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            pivotTable.EnableDrilldown = true;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n5f9c4ab08cac7457e9111a30(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.EnableWizard = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.ErrorString = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n2c624232cdd221771294dfbb(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.DisplayErrorString = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.NullString = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.DisplayNullString = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.aztx(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.RepeatItemsOnEachPrintedPage = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            // XmlConvert.ToUInt32 rejects negative text with OverflowException.
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt32(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.IsRowGrand = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            pivotTable.IsColumnGrand = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToBoolean(reader.Value));
        }
        // The two nullable flags only record whether each attribute was present. RowLayout is
        // chosen from that presence and not from the parsed true or false values.
        bool? firstLayoutFlag = null;
        bool? secondLayoutFlag = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            firstLayoutFlag = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            secondLayoutFlag = XmlConvert.ToBoolean(reader.Value);
        }
        // If the first flag is absent, the layout is Tabular whatever the second flag says. If
        // both are present, it is Outline; if only the first is present, it is Compact. For
        // example, a first attribute of "0" with no second attribute still gives Compact, because
        // only HasValue is tested. ReadPivotField may later turn Outline or Compact into Tabular.
        if (!firstLayoutFlag.HasValue)
        {
            pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;
        }
        else if (secondLayoutFlag.HasValue)
        {
            pivotTable.Options.RowLayout = PivotTableLayoutType.Outline;
        }
        else
        {
            pivotTable.Options.RowLayout = PivotTableLayoutType.Compact;
        }
        // Only a true value changes the page field order; false or absent leaves whatever order
        // the options already held.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            bool overThenDown = XmlConvert.ToBoolean(reader.Value);
            if (overThenDown)
            {
                options.__n5feceb66ffc86f38d952786c(PivotPageAreaFieldsOrderType.OverThenDown);
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.azuf(XmlConvert.ToBoolean(reader.Value));
        }
        // A missing attribute explicitly passes false, so this setting never keeps a value from
        // before the call.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n4fc82b26aecb47d2868c4efb(XmlConvert.ToBoolean(reader.Value));
        }
        else
        {
            options.__n4fc82b26aecb47d2868c4efb(false);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n7902699be42c8a8e46fbbb45(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n4ec9599fc203d176a301536c(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__ne629fa6598d732768f7c726b(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.aztv(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.azuj(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ު", 3)))
        {
            options.aztt(XmlConvert.ToBoolean(reader.Value));
        }
        // Steps from the root's start tag into its children; the loop below then runs until the
        // first end tag it reaches.
        reader.Read();
        // A recognized child goes to its reader, and the loop then continues without a Read, so
        // each reader must leave the reader past its own element. Any unrecognized node, including
        // whitespace, text and unknown elements, gets the single Read at the bottom of the loop.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            if (localName != null)
            {
                // The name table is built on first use and cached in the static LookupTables.bcdo,
                // so later calls and other tables reuse the same dictionary. Its 16 entries map
                // child element names to the case numbers of the switch below.
                if (LookupTables.bcdo == null)
                {
                    Dictionary<string, int> elementIndexes = new Dictionary<string, int>(16);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 0);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 1);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 2);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 3);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 4);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 5);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 6);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 7);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 8);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 9);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 10);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 11);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 12);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 13);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 14);
                    elementIndexes.Add(RecordTableEnumerator.b("ު", 3), 15);
                    LookupTables.bcdo = elementIndexes;
                }
                int elementIndex;
                // TryGetValue uses the dictionary's default ordinal, case-sensitive comparer on
                // LocalName, so a namespace prefix does not matter but letter case does.
                if (LookupTables.bcdo.TryGetValue(localName, out elementIndex))
                {
                    switch (elementIndex)
                    {
                        // Cases 8, 10, 11, 13 and 14 only capture their element whole into
                        // PreservedElements, and cases 3 and 5 capture theirs into RowItemsStream
                        // and ColumnItemsStream. The remaining cases parse their element into
                        // table, field or style state.
                        case 0:
                            ReadLocation(reader, pivotTable);
                            continue;
                        case 1:
                            ReadPivotFields(reader, pivotTable);
                            continue;
                        case 2:
                            ReadRowFields(reader, pivotTable);
                            continue;
                        case 3:
                            ReadRowItems(reader, pivotTable);
                            continue;
                        case 4:
                            ReadColumnFields(reader, pivotTable);
                            continue;
                        case 5:
                            ReadColumnItems(reader, pivotTable);
                            continue;
                        case 6:
                            ReadPageFields(reader, pivotTable);
                            continue;
                        case 7:
                            ReadDataFields(reader, pivotTable);
                            continue;
                        case 8:
                            ReadPreservedElementB(reader, pivotTable);
                            continue;
                        case 9:
                            ReadConditionalFormats(reader, pivotTable);
                            continue;
                        case 10:
                            ReadPreservedElementA(reader, pivotTable);
                            continue;
                        case 11:
                            ReadPreservedElementD(reader, pivotTable);
                            continue;
                        case 12:
                            ReadStyleInfo(reader, pivotTable);
                            continue;
                        case 13:
                            ReadPreservedElementE(reader, pivotTable);
                            continue;
                        case 14:
                            ReadPreservedElementC(reader, pivotTable);
                            continue;
                        case 15:
                            ReadExtensionList(reader, pivotTable);
                            continue;
                    }
                }
            }
            reader.Read();
        }
        // The getter is evaluated and its value is discarded; only the property access itself has
        // any effect here.
        _ = pivotTable.InternalFields;
        // ReportFilters is replaced on every call and gets one filter per entry in PageFields, in
        // the same order.
        pivotTable.ReportFilters = new CollectionExtended<PivotReportFilter>();
        for (int i = 0; i < pivotTable.PageFields.Count; i++)
        {
            // Each page field entry must be a PivotField for FieldIndex to be read. The filter's
            // name comes from the pivot field at that FieldIndex, not from the page entry.
            XlsPivotField pageField = pivotTable.PageFields[i] as PivotField;
            PivotReportFilter filter = new PivotReportFilter(pivotTable.PivotFields[pageField.FieldIndex].Name);
            // A multi-select filter lists the captions of the chosen cache items, while a
            // single-select filter records one field index and one item index.
            if (pivotTable.PivotFields[pageField.FieldIndex].IsMultiSelected)
            {
                filter.IsMultipleSelect = true;
                filter.FieldIndex = pageField.FieldIndex;
                // Keys of -1 or below are skipped, because ReadPivotItem files every item that has
                // a type attribute under -1. Options for which nmi() returns true are also
                // skipped. Every remaining key is used directly as an index into the cache field's
                // Items.
                foreach (KeyValuePair<int, PivotItemOptions> option in pageField.ItemOptions)
                {
                    if (option.Key <= -1)
                    {
                        continue;
                    }
                    if (option.Value != null && option.Value.nmi())
                    {
                        continue;
                    }
                    // A null cache item becomes an empty string, so the list still holds one entry
                    // for each item that passed the checks.
                    if (pivotTable.Cache.CacheFields.nnp(pageField.FieldIndex).Items[option.Key] == null)
                    {
                        filter.FilterItemStrings.Add("");
                    }
                    else
                    {
                        filter.FilterItemStrings.Add(pivotTable.Cache.CacheFields.nnp(pageField.FieldIndex).Items[option.Key].ToString());
                    }
                }
            }
            else
            {
                filter.IsMultipleSelect = false;
                filter.FieldIndex = pageField.FieldIndex;
                filter.ItemIndex = pageField.ItemIndex;
                // When ItemIndex is -1, a fixed caption string is used. Otherwise, ItemIndexs on
                // PivotFields[FieldIndex], which ReadPivotItem keys by each item's index attribute
                // and fills with the item's position, turns the page item index into a cache item
                // position. For example, if the item element at position 2 had index 7, then
                // ItemIndexs[7] is 2 and ItemIndex 7 selects cache item 2.
                if (pageField.ItemIndex != -1)
                {
                    filter.FieldString = pivotTable.Cache.CacheFields.nnp(pageField.FieldIndex).Items[pivotTable.PivotFields[pageField.FieldIndex].ItemIndexs[pageField.ItemIndex]].ToString();
                }
                else
                {
                    filter.FieldString = RecordTableEnumerator.b("ު", 3);
                }
            }
            pivotTable.ReportFilters.Add(filter);
        }
    }

    /// <summary>
    /// Collects the matching extension children into a fresh dictionary that replaces
    /// pivotTable.ExtLst. Unlike the ArgumentNullException checks, a reader on a differently named
    /// element just returns.
    /// </summary>
    private static void ReadExtensionList(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݪ", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݪ", 12));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݪ", 12))
        {
            return;
        }
        if (reader.IsEmptyElement)
        {
            // Skip consumes the empty element, and returning before the assignment below leaves
            // ExtLst at its previous value.
            reader.Skip();
            return;
        }
        Dictionary<string, object> extensions = new Dictionary<string, object>();
        // The loop ends only at an end tag with the expected name. Each pass reads one node first,
        // so the first pass moves off the start tag, and end tags of nested elements fall through
        // the continue.
        while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != RecordTableEnumerator.b("ݪ", 12))
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                continue;
            }
            string localName = reader.LocalName;
            // Children with other names are skipped whole. Once an earlier extension has set
            // IsHideValueRow, later matching extensions are skipped instead of being read.
            if (localName == null || localName != RecordTableEnumerator.b("ݪ", 12))
            {
                reader.Skip();
            }
            else if (pivotTable.IsHideValueRow)
            {
                reader.Skip();
            }
            else
            {
                extensions.Add(RecordTableEnumerator.b("ݪ", 12), ReadExtension(reader, pivotTable));
            }
        }
        // ReadEndElement requires the reader to be on an end tag and moves past it; the loop
        // condition above guarantees that position.
        pivotTable.ExtLst = extensions;
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads one extension element into a dictionary of its attributes. When its first child has
    /// the expected qualified name, it adds a nested dictionary of that child's attributes. It sets
    /// pivotTable.IsHideValueRow when the child's first checked attribute equals a fixed value, and
    /// ReadExtensionList uses that flag to skip the extensions after this one.
    /// </summary>
    private static object ReadExtension(XmlReader reader, XlsPivotTable pivotTable)
    {
        Dictionary<string, object> extension = new Dictionary<string, object>();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 0)))
                {
                    extension.Add(RecordTableEnumerator.b("ݪ", 0), reader.Value);
                }
                if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 0)))
                {
                    extension.Add(RecordTableEnumerator.b("ݪ", 0), reader.Value);
                }
            }
            // Moves back from the attribute nodes to the element, so the Read below continues from
            // the element and not from an attribute.
            reader.MoveToElement();
        }
        // Steps to the first child node. An end tag there means the extension has no children, so
        // its dictionary holds only the element's attributes.
        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            return extension;
        }
        // This check uses the qualified Name, prefix included, unlike the LocalName checks
        // elsewhere. A child with a different name is left unread, and the attribute dictionary is
        // returned as it stands.
        if (reader.Name != RecordTableEnumerator.b("ݪ", 0))
        {
            return extension;
        }
        Dictionary<string, string> values = new Dictionary<string, string>();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 0)))
        {
            values.Add(RecordTableEnumerator.b("ݪ", 0), reader.Value);
            // This is the only place in this code that sets IsHideValueRow.
            if (reader.Value == RecordTableEnumerator.b("ݪ", 0))
            {
                pivotTable.IsHideValueRow = true;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 0)))
        {
            values.Add(RecordTableEnumerator.b("ݪ", 0), reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 0)))
        {
            values.Add(RecordTableEnumerator.b("ݪ", 0), reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 0)))
        {
            values.Add(RecordTableEnumerator.b("ݪ", 0), reader.Value);
        }
        extension.Add(RecordTableEnumerator.b("ݪ", 0), values);
        // Moves one node past the child's start tag and leaves the rest of the extension for
        // ReadExtensionList's loop to step through.
        reader.Read();
        return extension;
    }

    /// <summary>
    /// Captures the whole element as a stream and files it in PreservedElements under a fixed key.
    /// Nothing inside it is parsed.
    /// </summary>
    private static void ReadPreservedElementA(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݩ", 3));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݩ", 3));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݩ", 3))
        {
            return;
        }
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("ݩ", 3), value);
    }

    /// <summary>
    /// Same capture pattern as the other preserved elements: the whole element goes into
    /// PreservedElements under its own fixed key without being parsed.
    /// </summary>
    private static void ReadPreservedElementB(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݫ", 2));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݫ", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݫ", 2))
        {
            return;
        }
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("ݫ", 2), value);
    }

    /// <summary>
    /// The whole element is stored in PreservedElements as a stream under a fixed key, so it can be
    /// kept without being interpreted.
    /// </summary>
    private static void ReadPreservedElementC(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݯ", 15));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݯ", 15));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݯ", 15))
        {
            return;
        }
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("ݯ", 15), value);
    }

    /// <summary>
    /// Stores the optional page and offset attributes on the table first. It then parses the
    /// required reference text as a formula and resolves its first token against the workbook and
    /// the table's worksheet into the CellRange stored as Location.
    /// </summary>
    private static void ReadLocation(XmlReader reader, XlsPivotTable pivotTable)
    {
        string reference = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݮ", 11));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݮ", 11));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݮ", 11)))
        {
            reference = reader.Value;
        }
        // Throws a plain Exception rather than an ArgumentException when the reference attribute
        // is missing, so Location is never left unset silently.
        if (reference == null)
        {
            throw new Exception(RecordTableEnumerator.b("ݮ", 11));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݮ", 11)))
        {
            pivotTable.ColumnsPerPage = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݮ", 11)))
        {
            pivotTable.RowsPerPage = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݮ", 11)))
        {
            pivotTable.FirstHeaderRow = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݮ", 11)))
        {
            pivotTable.FirstDataRow = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݮ", 11)))
        {
            pivotTable.FirstDataCol = XmlConvert.ToInt32(reader.Value);
        }
        XlsWorkbook workbook = pivotTable.Workbook;
        MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil = workbook.DataHolder.alnb().asnk();
        // The reference must parse to at least one token, and the first token must implement
        // IRangeResolver. Otherwise the indexing or the null from the as-cast makes the following
        // lines throw.
        Ptg[] tokens = formulaUtil.cmw(reference);
        IRangeResolver rangeToken = tokens[0] as IRangeResolver;
        IWorksheet worksheet = pivotTable.Worksheet;
        pivotTable.Location = (CellRange)rangeToken.__n5feceb66ffc86f38d952786c(workbook, worksheet);
        // A single Read moves past the start tag, and no end tag is consumed, so this assumes the
        // element has no content.
        reader.Read();
    }

    /// <summary>
    /// Gives each matching child, in document order, to the existing field at the same position in
    /// InternalFields. InternalFields must therefore already hold one entry for each child.
    /// </summary>
    private static void ReadPivotFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݪ", 13));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݪ", 13));
        }
        PivotTableFields pivotFields = pivotTable.InternalFields;
        XlsPivotCache cache = pivotTable.Cache;
        // As in ReadPivotTable, the getter runs and its result is discarded.
        _ = cache.CacheFields;
        reader.Read();
        int index = 0;
        // ReadPivotField returns with the reader already moved, so the index advances without an
        // extra Read. Nodes with other names are skipped whole.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݪ", 13))
            {
                XlsPivotField field = pivotFields[index];
                ReadPivotField(reader, field, pivotTable);
                index++;
            }
            else
            {
                reader.Skip();
            }
        }
        // Moves past the container's end tag.
        reader.Read();
    }

    /// <summary>
    /// Copies the field attributes onto the given field, reads the items and auto-sort children,
    /// and then scans forward to a stopping node. A null field throws ArgumentException rather than
    /// ArgumentNullException, and pivotTable is used without a null check.
    /// </summary>
    private static void ReadPivotField(XmlReader reader, XlsPivotField field, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݬ", 7));
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("ݬ", 7));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.Name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.SubtotalCaption = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.IsAutoShow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            // Enum.Parse against PivotAxisTypes2007 is case-sensitive and throws for unknown
            // names. The result is cast to AxisTypes by its numeric value, so the two enums must
            // keep matching numbers.
            field.Axis = (AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, false);
        }
        // ReadSubtotalTypes moves between attributes with MoveToAttribute by name, so calling it
        // between these checks does not disturb the attribute reads that follow.
        field.Subtotals = ReadSubtotalTypes(reader);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.Compact = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.CanDragOff = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.CanDragToColumn = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.CanDragToData = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.CanDragToPage = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.CanDragToRow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            // The value is negated: an attribute of true stores ShowNewItemsOnRefresh = false.
            field.ShowNewItemsOnRefresh = !XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ShowNewItemsInFilter = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ShowBlankRow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ShowPageBreak = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ItemsPerPage = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.IsMeasureField = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.IsMultiSelected = XmlConvert.ToBoolean(reader.Value);
        }
        // Any field that carries this attribute turns an Outline or Compact layout, chosen from
        // the root attributes, back to Tabular, whatever the attribute's value. Fields are read
        // after the root, so this overrides the earlier choice.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ShowOutline = XmlConvert.ToBoolean(reader.Value);
            if (pivotTable.Options.RowLayout == PivotTableLayoutType.Outline || pivotTable.Options.RowLayout == PivotTableLayoutType.Compact)
            {
                pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.SubtotalTop = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.IsShowAllItems = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ShowDropDown = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ShowPropAsCaption = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.ShowToolTip = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            // The parse ignores letter case, but an unknown name still throws ArgumentException.
            // The result is stored as a nullable, so SortType stays null when the attribute is
            // absent.
            field.SortType = new PivotFieldSortType?((PivotFieldSortType)Enum.Parse(typeof(PivotFieldSortType), reader.Value, true));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.Caption = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.DataField = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.IsDataSourceSorted = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.IsAllDrilled = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݬ", 7)))
        {
            field.IsDefaultDrill = XmlConvert.ToBoolean(reader.Value);
        }
        // Steps from the field's start tag to its first child. ReadPivotItems and
        // ReadAutoSortScope each return false without moving when the reader is not on their
        // element, so their order here fixes which child is expected first.
        reader.Read();
        bool hasChildren = ReadPivotItems(reader, field);
        hasChildren |= ReadAutoSortScope(reader, field);
        // One more Read follows when either child was consumed. The scan below then stops at the
        // next start or end tag with the expected local name and namespace, and leaves the reader
        // there for ReadPivotFields.
        if (hasChildren)
        {
            reader.Read();
        }
        // NodeType None means the reader has reached the end of input, which ends the scan without
        // an error.
        while (reader.NodeType != XmlNodeType.None)
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.b("ݬ", 7)
                && reader.NamespaceURI == RecordTableEnumerator.b("ݬ", 7))
            {
                return;
            }
            if (reader.NodeType == XmlNodeType.EndElement
                && reader.LocalName == RecordTableEnumerator.b("ݬ", 7)
                && reader.NamespaceURI == RecordTableEnumerator.b("ݬ", 7))
            {
                return;
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Captures the child whole into field.PreservedAutoSort and returns true. When the reader is
    /// on another element it returns false without moving, and in that case a null field is not
    /// checked.
    /// </summary>
    private static bool ReadAutoSortScope(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݬ", 18));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݬ", 18))
        {
            return false;
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("ݬ", 18));
        }
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        field.PreservedAutoSort = value;
        return true;
    }

    /// <summary>
    /// Reads each matching child, passing its zero-based position among the matching children. It
    /// returns false without moving if the reader is elsewhere; otherwise it ends after the
    /// container's end tag and returns true.
    /// </summary>
    private static bool ReadPivotItems(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݬ", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݬ", 8))
        {
            return false;
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("ݬ", 8));
        }
        reader.Read();
        int position = 0;
        // Every node gets one Read, including item elements, because ReadPivotItem only moves
        // between attributes. A Read from an attribute node continues with the node after the
        // element.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݬ", 8))
            {
                ReadPivotItem(reader, field, position);
                position++;
            }
            reader.Read();
        }
        reader.Read();
        return true;
    }

    /// <summary>
    /// Expects the reader on the extension item element and throws ArgumentException otherwise.
    /// After stepping one node, an empty element found there has an attribute passed to
    /// dataField.bmv and is then consumed.
    /// </summary>
    private static void ReadDataFieldExtensionItem(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != RecordTableEnumerator.b("ݦ", 12))
        {
            throw new ArgumentException(RecordTableEnumerator.b("ݦ", 12));
        }
        reader.Read();
        if (reader.IsEmptyElement)
        {
            reader.MoveToAttribute(RecordTableEnumerator.b("ݦ", 12));
            dataField.bmv(reader.Value);
            reader.Read();
        }
    }

    /// <summary>
    /// Expects the reader on the extensions container and throws ArgumentException otherwise. Each
    /// matching element child goes to ReadDataFieldExtensionItem, every other node is skipped
    /// whole, and the final Read moves past the container's end tag.
    /// </summary>
    private static void ReadDataFieldExtensions(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != RecordTableEnumerator.b("ݤ", 2))
        {
            throw new ArgumentException(RecordTableEnumerator.b("ݤ", 2));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("ݤ", 2))
                {
                    // The continue bypasses the Skip because ReadDataFieldExtensionItem has
                    // already moved the reader.
                    ReadDataFieldExtensionItem(reader, dataField);
                    continue;
                }
            }
            reader.Skip();
        }
        reader.Read();
    }

    /// <summary>
    /// Turns one item element into entries in field.ItemOptions and field.ItemIndexs. The key is
    /// the index attribute, 0 when absent, or -1 whenever a type attribute is present. A
    /// PivotItemOptions is stored through aui only if at least one option attribute was seen;
    /// otherwise AddItemOption registers the bare key.
    /// </summary>
    private static void ReadPivotItem(XmlReader reader, XlsPivotField field, int position)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݪ", 19));
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("ݪ", 19));
        }
        int itemIndex = 0;
        bool hasOptions = false;
        PivotItemOptions itemOptions = new PivotItemOptions();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            itemIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmk(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nml(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmn(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmm(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmo(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmk(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmp(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmj(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            hasOptions = true;
            itemOptions.nmo(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݪ", 19)))
        {
            itemIndex = -1;
            hasOptions = true;
            string itemType = reader.Value;
            // One specific type value gets a fixed suffix appended before the case-sensitive parse
            // against XLSXPivotItemType. The result is cast to PivotItemType by its numeric value,
            // and an unknown name throws ArgumentException.
            if (itemType == RecordTableEnumerator.b("ݪ", 19))
            {
                itemType += RecordTableEnumerator.b("ݪ", 19);
            }
            itemOptions.nmk((PivotItemType)Enum.Parse(typeof(XLSXPivotItemType), itemType, false));
        }
        // The first item under a key wins. A later item with the same key, for example a second
        // typed item under -1, is dropped and gets no ItemIndexs entry, although ReadPivotItems
        // still counts its position.
        if (field.ItemOptions.ContainsKey(itemIndex))
        {
            return;
        }
        if (hasOptions)
        {
            field.aui(itemIndex, itemOptions);
        }
        else
        {
            field.AddItemOption(itemIndex);
        }
        // ItemIndexs maps the item's key to its position among the items. ReadPivotTable uses this
        // map to turn a page field's item index into a cache item position.
        field.ItemIndexs.Add(itemIndex, position);
    }

    /// <summary>
    /// Builds a subtotal flag set from the attributes of the current element. It starts at Default,
    /// and a false master attribute switches it to None. Each function attribute then ORs in its
    /// flag when true, or SubtotalTypes.None when false, through CombineSubtotal. For example, a
    /// false master with sum and count set to true gives None | Sum | Count.
    /// </summary>
    public static SubtotalTypes ReadSubtotalTypes(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݴ", 14));
        }
        SubtotalTypes subtotalTypes = SubtotalTypes.Default;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            bool enabled = XmlConvert.ToBoolean(reader.Value);
            if (!enabled)
            {
                subtotalTypes = SubtotalTypes.None;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Sum, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Counta, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Average, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Max, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Min, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Product, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Count, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Stdev, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Stdevp, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Var, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݴ", 14)))
        {
            subtotalTypes |= CombineSubtotal(SubtotalTypes.Varp, reader.Value);
        }
        return subtotalTypes;
    }

    /// <summary>
    /// Appends the pivot field selected by each child's index attribute to PivotRowFields in
    /// document order. The marker index -2 sets ShowDataFieldInRow instead of adding a field.
    /// </summary>
    private static void ReadRowFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݤ", 4));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݤ", 4));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݤ", 4))
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݤ", 4))
            {
                int index = -1;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("ݤ", 4)))
                {
                    index = XmlConvert.ToInt32(reader.Value);
                }
                if (index != DataFieldIndex)
                {
                    pivotTable.PivotRowFields.Add(pivotTable.PivotFields[index]);
                }
                else
                {
                    pivotTable.ShowDataFieldInRow = true;
                }
                // The Read is needed here because nothing above moves off the entry element; nodes
                // with other names are skipped whole instead.
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Row items are not parsed; the whole element is captured as RowItemsStream.
    /// </summary>
    private static void ReadRowItems(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݰ", 8));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݰ", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݰ", 8))
        {
            return;
        }
        pivotTable.RowItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Records each child's field index in ColFieldsOrder in document order. Convert.ToInt16 parses
    /// with the current culture and throws OverflowException outside -32768 to 32767, unlike the
    /// XmlConvert reads used elsewhere.
    /// </summary>
    private static void ReadColumnFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݎ", 18));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݎ", 18));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݎ", 18))
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToAttribute is tried only for matching children and leaves the reader on the
            // attribute node. The Read below then continues from there to the next node after the
            // element.
            if (reader.LocalName == RecordTableEnumerator.b("ݎ", 18) && reader.MoveToAttribute(RecordTableEnumerator.b("ݎ", 18)))
            {
                pivotTable.ColFieldsOrder.Add((int)Convert.ToInt16(reader.Value));
            }
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Column items are not parsed; the whole element is captured as ColumnItemsStream.
    /// </summary>
    private static void ReadColumnItems(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݫ", 3));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݫ", 3));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݫ", 3))
        {
            return;
        }
        pivotTable.ColumnItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Passes each matching child to ReadPageField. That method only moves between attributes, so
    /// the Read after it moves on to the next node.
    /// </summary>
    private static void ReadPageFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݧ", 17));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݧ", 17));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݧ", 17))
        {
            return;
        }
        // The getter runs and its value is discarded; ReadPageField fetches PivotFields again
        // itself.
        _ = pivotTable.PivotFields;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݧ", 17))
            {
                ReadPageField(reader, pivotTable);
            }
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Applies page data to the pivot field at the entry's field index, which is 0 when the
    /// attribute is missing. It sets FieldIndex, name, caption, item index and hierarchy.
    /// </summary>
    private static void ReadPageField(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݧ", 19));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݧ", 19));
        }
        PivotTableFields pivotFields = pivotTable.PivotFields;
        XlsPivotField field = null;
        int fieldIndex = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݧ", 19)))
        {
            fieldIndex = XmlConvert.ToInt32(reader.Value);
        }
        // The indexer is used before any check, so the field index must be valid for PivotFields.
        field = pivotFields[fieldIndex];
        field.FieldIndex = fieldIndex;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݧ", 19)))
        {
            field.Name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݧ", 19)))
        {
            field.Cap = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݧ", 19)))
        {
            field.ItemIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݧ", 19)))
        {
            field.Hierarchy = XmlConvert.ToInt32(reader.Value);
            // The field is appended to PivotPageFields only inside the check that feeds Hierarchy.
            // An entry without that attribute updates the field but is not listed.
            pivotTable.PivotPageFields.Add(field);
        }
    }

    /// <summary>
    /// Builds one PivotDataField per matching child and appends it to DataFields in document order.
    /// Every node, handled or not, gets a Read after it.
    /// </summary>
    private static void ReadDataFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݬ", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݬ", 12));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݬ", 12))
        {
            return;
        }
        PivotDataFields dataFields = pivotTable.DataFields;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݬ", 12))
            {
                PivotDataField item = ReadDataField(reader, pivotTable);
                dataFields.Add(item);
            }
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Builds a data field that wraps a new XlsPivotField created from the cache field at the index
    /// attribute, or 0 when it is absent. The name and subtotal function go into the constructor,
    /// so they are read first; show-as, base field and base item are set afterwards.
    /// </summary>
    private static PivotDataField ReadDataField(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݲ", 7));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݲ", 7));
        }
        // IsEmptyElement is captured before any MoveToAttribute, because it reports false once the
        // reader sits on an attribute node.
        bool isEmptyElement = reader.IsEmptyElement;
        PivotCacheFieldCollection cacheFields = pivotTable.Cache.CacheFields;
        string name = null;
        SubtotalTypes subtotalType = SubtotalTypes.Default;
        int fieldIndex = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݲ", 7)))
        {
            fieldIndex = XmlConvert.ToInt32(reader.Value);
        }
        XlsPivotField field = new XlsPivotField(cacheFields.nnp(fieldIndex), pivotTable);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݲ", 7)))
        {
            name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݲ", 7)))
        {
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݲ", 7)))
        {
            // The case-sensitive parse against PivotSubtotalTypes2007 is cast to SubtotalTypes by
            // numeric value, and unknown names throw ArgumentException. Without this attribute the
            // function stays Default.
            subtotalType = (SubtotalTypes)Enum.Parse(typeof(PivotSubtotalTypes2007), reader.Value, false);
        }
        PivotDataField dataField = new PivotDataField(name, subtotalType, field);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݲ", 7)))
        {
            dataField.ShowDataAs = dataField.bmv(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݲ", 7)))
        {
            dataField.BaseField = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݲ", 7)))
        {
            // Base item text that does not parse as an int, such as a word or a number beyond the
            // int range, quietly becomes 0 instead of throwing.
            int baseItem = 0;
            if (!int.TryParse(reader.Value, out baseItem))
            {
                dataField.BaseItem = 0;
            }
            else
            {
                dataField.BaseItem = baseItem;
            }
        }
        // An empty element has no children or end tag. Returning here leaves the reader on the
        // last attribute read, or on the element, and the Read in ReadDataFields moves past it.
        if (isEmptyElement)
        {
            return dataField;
        }
        reader.Read();
        // Children other than the extensions container are skipped whole. ReadDataFieldExtensions
        // moves past its own end tag, so the continue bypasses the Skip.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("ݲ", 7))
                {
                    ReadDataFieldExtensions(reader, dataField);
                    continue;
                }
            }
            reader.Skip();
        }
        reader.Read();
        return dataField;
    }

    /// <summary>
    /// Builds one PivotConditionalFormat per matching child and appends it to
    /// PivotConditionalFormats. Other nodes are skipped whole, and ReadConditionalFormat moves past
    /// its own element, so no Read follows it.
    /// </summary>
    private static void ReadConditionalFormats(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݯ", 15));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݯ", 15));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݯ", 15))
        {
            return;
        }
        PivotConditionalFormatCollection pivotConditionalFormats = pivotTable.PivotConditionalFormats;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݯ", 15))
            {
                PivotConditionalFormat item = ReadConditionalFormat(reader, pivotTable);
                pivotConditionalFormats.Add(item);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Reads one conditional format element: an integer attribute into blp, a scope into blt and a
    /// top-N type into blu, then its children. A missing scope attribute leaves blt at whatever
    /// PivotConditionalFormat's constructor set.
    /// </summary>
    private static PivotConditionalFormat ReadConditionalFormat(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݠ", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݠ", 12));
        }
        bool isEmptyElement = reader.IsEmptyElement;
        PivotConditionalFormat pivotConditionalFormat = new PivotConditionalFormat();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݠ", 12)))
        {
            pivotConditionalFormat.blp = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݠ", 12)))
        {
            // Matching is done on the lower-cased text, converted with the current culture, so the
            // attribute's letter case does not matter. An unrecognized scope falls back to
            // Selections, the same result as the last named case.
            string scope = reader.Value.ToLower();
            if (scope == RecordTableEnumerator.b("ݠ", 12))
            {
                pivotConditionalFormat.blt = ConditionalFormatScope.DataFields;
            }
            else if (scope == RecordTableEnumerator.b("ݠ", 12))
            {
                pivotConditionalFormat.blt = ConditionalFormatScope.Intersections;
            }
            else if (scope == RecordTableEnumerator.b("ݠ", 12))
            {
                pivotConditionalFormat.blt = ConditionalFormatScope.Selections;
            }
            else
            {
                pivotConditionalFormat.blt = ConditionalFormatScope.Selections;
            }
        }
        // Unlike the scope, the top-N type is always assigned: missing or unrecognized text gives
        // ConditionalTopNType.None.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݠ", 12)))
        {
            string topNType = reader.Value.ToLower();
            if (topNType == RecordTableEnumerator.b("ݠ", 12))
            {
                pivotConditionalFormat.blu = ConditionalTopNType.All;
            }
            else if (topNType == RecordTableEnumerator.b("ݠ", 12))
            {
                pivotConditionalFormat.blu = ConditionalTopNType.Column;
            }
            else if (topNType == RecordTableEnumerator.b("ݠ", 12))
            {
                pivotConditionalFormat.blu = ConditionalTopNType.Row;
            }
            else
            {
                pivotConditionalFormat.blu = ConditionalTopNType.None;
            }
        }
        else
        {
            pivotConditionalFormat.blu = ConditionalTopNType.None;
        }
        // For an empty element, the single Read moves past it, so the caller needs no further
        // Read.
        if (isEmptyElement)
        {
            reader.Read();
            return pivotConditionalFormat;
        }
        reader.Read();
        // Only element nodes keep the loop going. The first non-element node, such as the end tag
        // or whitespace, stops it, and the final Read moves one node further.
        while (reader.NodeType == XmlNodeType.Element)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݠ", 12))
            {
                // blv must be assigned before ReadPivotAreas runs, because that method adds areas
                // to the style held in blv.
                pivotConditionalFormat.blv = new ConditionalFormatStyle();
                ReadPivotAreas(reader, pivotConditionalFormat);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("ݠ", 12))
            {
                Stream value = ShapeParser.ReadNodeAsStream(reader);
                pivotConditionalFormat.blw = value;
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
        return pivotConditionalFormat;
    }

    /// <summary>
    /// Reads each matching child through PivotCacheXmlReader.ReadPivotAreaSection and adds the area
    /// to conditionalFormat.blv, which the caller must already have set. Other nodes are skipped
    /// whole, and the final Read moves past the container's end tag.
    /// </summary>
    private static void ReadPivotAreas(XmlReader reader, PivotConditionalFormat conditionalFormat)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݳ", 2));
        }
        if (conditionalFormat == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݳ", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݳ", 2))
        {
            return;
        }
        ConditionalFormatStyle style = conditionalFormat.blv;
        PivotAreaInfo area = new PivotAreaInfo(null);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("ݳ", 2))
            {
                PivotCacheXmlReader.ReadPivotAreaSection(reader, area);
                style.Add(area);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Captures the whole element into PreservedElements only when that collection exists.
    /// MoveToElement makes sure the capture starts at the element rather than at an attribute.
    /// </summary>
    private static void ReadPreservedElementD(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݭ", 10));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݭ", 10));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݭ", 10))
        {
            return;
        }
        if (pivotTable.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream value = ShapeParser.ReadNodeAsStream(reader);
            pivotTable.PreservedElements.Add(RecordTableEnumerator.b("ݭ", 10), value);
        }
    }

    /// <summary>
    /// A style name that is a defined PivotBuiltInStyles member sets BuiltInStyle; any other name
    /// is kept as CustomTableStyleName. Enum.IsDefined compares case-sensitively, so a built-in
    /// name that differs only in case is stored as a custom name. A single Read at the end moves
    /// past the start tag.
    /// </summary>
    private static void ReadStyleInfo(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݦ", 19));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݦ", 19));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݦ", 19)))
        {
            string styleName = reader.Value;
            if (Enum.IsDefined(typeof(PivotBuiltInStyles), styleName))
            {
                pivotTable.BuiltInStyle = new PivotBuiltInStyles?((PivotBuiltInStyles)Enum.Parse(typeof(PivotBuiltInStyles), styleName, false));
            }
            else
            {
                pivotTable.CustomTableStyleName = styleName;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݦ", 19)))
        {
            pivotTable.ShowRowHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݦ", 19)))
        {
            pivotTable.ShowColHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݦ", 19)))
        {
            pivotTable.ShowRowStripes = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݦ", 19)))
        {
            pivotTable.ShowColStripes = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ݦ", 19)))
        {
            pivotTable.ShowLastCol = XmlConvert.ToBoolean(reader.Value);
        }
        reader.Read();
    }

    /// <summary>
    /// Same pattern as the other conditional capture: the whole element goes into PreservedElements
    /// only when that collection is not null.
    /// </summary>
    private static void ReadPreservedElementE(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݭ", 1));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ݭ", 1));
        }
        if (reader.LocalName != RecordTableEnumerator.b("ݭ", 1))
        {
            return;
        }
        if (pivotTable.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream value = ShapeParser.ReadNodeAsStream(reader);
            pivotTable.PreservedElements.Add(RecordTableEnumerator.b("ݭ", 1), value);
        }
    }

    /// <summary>
    /// Maps one boolean subtotal attribute to its flag, returning the given flag for true and
    /// SubtotalTypes.None for false. XmlConvert.ToBoolean throws FormatException for anything other
    /// than true, false, 1 or 0.
    /// </summary>
    public static SubtotalTypes CombineSubtotal(SubtotalTypes subtotal, string value)
    {
        if (XmlConvert.ToBoolean(value))
        {
            return subtotal;
        }
        return SubtotalTypes.None;
    }

    /// <summary>
    /// Orders first by Value through the tolerant comparer, then by Order as a tiebreaker, so keys
    /// with equal values sort by their Order numbers.
    /// </summary>
    private class SortKey : IComparable
    {
        public object Value;

        public int Order;

        /// <summary>
        /// Each instance gets its own ValueComparer. It also compares the two Order values, which
        /// are boxed ints and therefore always go through the default comparer without the
        /// fallback.
        /// </summary>
        public IComparer Comparer = new ValueComparer();

        public SortKey()
        {
        }

        /// <summary>
        /// A null or non-SortKey argument makes this instance count as greater, because the method
        /// returns 1 before any comparison.
        /// </summary>
        public int CompareTo(object obj)
        {
            SortKey other = obj as SortKey;
            int result = 1;
            if (other == null)
            {
                return result;
            }
            result = Comparer.Compare(Value, other.Value);
            if (result != 0)
            {
                return result;
            }
            return Comparer.Compare(Order, other.Order);
        }

        /// <summary>
        /// Tries Comparer&lt;object&gt;.Default first, which throws ArgumentException when neither
        /// value implements IComparable. On any exception it falls back to the difference of the
        /// two hash codes, so only the sign of the result carries meaning.
        /// </summary>
        internal class ValueComparer : IComparer
        {
            private IComparer defaultComparer = System.Collections.Generic.Comparer<object>.Default;

            public ValueComparer()
            {
            }

            public int Compare(object a, object b)
            {
                try
                {
                    return defaultComparer.Compare(a, b);
                }
                catch
                {
                    return a.GetHashCode() - b.GetHashCode();
                }
            }
        }
    }
}
