/*
 * Reads one pivot table definition element from an XmlReader into an XlsPivotTable and its options
 * object. ReadPivotTable first checks the workbook parse option. When pivot parsing is turned off,
 * it keeps the cache index and stores the whole element as a stream. Otherwise it copies the root
 * attributes, then walks the child elements and sends each recognised name, through a cached
 * name-to-index dictionary, to a Read helper that parses or a Preserve helper that keeps raw XML.
 * Finally it builds report filters from the page fields. All helpers share one reader position:
 * each starts on its own element, and most consume it so the dispatch loop can move on to the next
 * sibling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal class PivotTableLinker
{
    /// <summary>
    /// Marks a row field entry that stands for the values (data) area rather than a real pivot
    /// field. ReadRowFields turns it into ShowDataFieldInRow = true instead of looking up
    /// PivotFields[-2].
    /// </summary>
    private const int ValuesFieldIndex = -2;

    /// <summary>
    /// Expects the reader on the pivot table element, with its attributes not yet read.
    /// pivotTable.Options must be an spr3908, because the option setters below are called on the
    /// result of the "as" cast. pivotTable.Worksheet.Workbook must be an XlsWorkbook, because its
    /// Options are read at once. The caller must set the cache and pivot fields beforehand: the
    /// report filter step at the end indexes pivotTable.Cache and pivotTable.PivotFields.
    /// </summary>
    public static void ReadPivotTable(XmlReader reader, XlsPivotTable pivotTable)
    {
        spr3908 options = pivotTable.Options as spr3908;
        XlsWorksheet worksheet = pivotTable.Worksheet;
        XlsWorkbook workbook = worksheet.Workbook as XlsWorkbook;

        // Fast path. Only the cache index is parsed, so the table stays linked to its cache, and
        // the element is kept verbatim in the worksheet's PreservePivotTables list. No child
        // helper runs and ReportFilters is not rebuilt.
        if (workbook.Options == MellaRio.ExcelParseOptions.DoNotParsePivotTable)
        {
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            {
                pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
            }
            // MoveToAttribute leaves the reader on an attribute node. MoveToElement returns it to
            // the element, so ReadNodeAsStream serializes the whole element and not just the
            // attribute.
            reader.MoveToElement();
            worksheet.PreservePivotTables.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }

        // Each lookup below moves straight to an attribute by name from the current element, so
        // the lookups work in any order. An attribute that is absent leaves the earlier value on
        // the table or options untouched. XmlConvert.ToBoolean accepts "true", "false", "1" or "0"
        // and throws FormatException for anything else, so one malformed flag stops the whole
        // read.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.Name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsf(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsj(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsn(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsm(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsh(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azso(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__ne629fa6598d732768f7c726b(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.ShowColumnGrand = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azso(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__nd4735e3a265e16eee03f5971(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsr(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__nd4735e3a265e16eee03f5971(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__ne7f6c011776e8db7cd330b54(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsr(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.ShowDataFieldInRow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt16(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            // The parsed boolean is inverted before it is stored: XML "1" stores false and XML "0"
            // stores true.
            options.__nf5ca38f748a1d6eaf726b8a4(!XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__nb17ef6d19c7a5b1ee83b907c(XmlConvert.ToBoolean(reader.Value));
        }
        // This is one of the few root attributes with an explicit fallback: when it is absent,
        // drill-down is switched on rather than left at its earlier value.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.EnableDrilldown = XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            pivotTable.EnableDrilldown = true;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n5f9c4ab08cac7457e9111a30(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.EnableWizard = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.ErrorString = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n2c624232cdd221771294dfbb(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.DisplayErrorString = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.NullString = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.DisplayNullString = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsk(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.RepeatItemsOnEachPrintedPage = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt32(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.IsRowGrand = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            pivotTable.IsColumnGrand = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToBoolean(reader.Value));
        }

        // These two nullables record only whether each attribute exists. The booleans they hold
        // are not used to choose the layout.
        bool? firstLayoutFlag = null;
        bool? secondLayoutFlag = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            firstLayoutFlag = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            secondLayoutFlag = XmlConvert.ToBoolean(reader.Value);
        }
        // Layout is chosen from presence alone. First attribute present and second present gives
        // Outline. First present and second absent gives Compact. First absent gives Tabular,
        // whatever the second holds. ReadPivotField can later change this to Tabular.
        if (firstLayoutFlag.HasValue)
        {
            if (secondLayoutFlag.HasValue)
            {
                pivotTable.Options.RowLayout = MellaRio.PivotTableLayoutType.Outline;
            }
            else
            {
                pivotTable.Options.RowLayout = MellaRio.PivotTableLayoutType.Compact;
            }
        }
        else
        {
            pivotTable.Options.RowLayout = MellaRio.PivotTableLayoutType.Tabular;
        }

        // Only a true value changes the page area order. An explicit false leaves whatever order
        // the options object already holds.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            bool overThenDown = XmlConvert.ToBoolean(reader.Value);
            if (overThenDown)
            {
                options.__n5feceb66ffc86f38d952786c(MellaRio.PivotPageAreaFieldsOrderType.OverThenDown);
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azss(XmlConvert.ToBoolean(reader.Value));
        }
        // When the attribute is absent, the flag is forced to false, so the option never keeps a
        // stale true from an earlier value.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n4fc82b26aecb47d2868c4efb(XmlConvert.ToBoolean(reader.Value));
        }
        else
        {
            options.__n4fc82b26aecb47d2868c4efb(false);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n7902699be42c8a8e46fbbb45(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n4ec9599fc203d176a301536c(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__ne629fa6598d732768f7c726b(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsi(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsw(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            options.azsg(XmlConvert.ToBoolean(reader.Value));
        }

        // The reader is still on an attribute from the last lookup. Read moves to the first node
        // after the root's start tag, which is its first child when the root has content.
        reader.Read();
        // The loop runs until it meets an end tag. It relies on each helper consuming its own
        // element, end tag included, so the end tag it stops on is the root's.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Read();
                continue;
            }
            // The dictionary is built on first use and stored in a static field on LookupTables,
            // so later pivot tables reuse it. Each key's number must match the case of the same
            // number in the switch below. Adding a child element means adding both a key and a
            // case.
            if (LookupTables.bccb == null)
            {
                LookupTables.bccb = new Dictionary<string, int>(16)
                {
                    { RecordTableEnumerator.b("", 17), 0 },
                    { RecordTableEnumerator.b("", 17), 1 },
                    { RecordTableEnumerator.b("", 17), 2 },
                    { RecordTableEnumerator.b("", 17), 3 },
                    { RecordTableEnumerator.b("", 17), 4 },
                    { RecordTableEnumerator.b("", 17), 5 },
                    { RecordTableEnumerator.b("", 17), 6 },
                    { RecordTableEnumerator.b("", 17), 7 },
                    { RecordTableEnumerator.b("", 17), 8 },
                    { RecordTableEnumerator.b("", 17), 9 },
                    { RecordTableEnumerator.b("", 17), 10 },
                    { RecordTableEnumerator.b("", 17), 11 },
                    { RecordTableEnumerator.b("", 17), 12 },
                    { RecordTableEnumerator.b("", 17), 13 },
                    { RecordTableEnumerator.b("", 17), 14 },
                    { RecordTableEnumerator.b("", 17), 15 }
                };
            }
            int elementIndex;
            // Names the table does not know are passed over one node at a time with Read, not
            // Skip, and the loop keeps looking.
            if (!LookupTables.bccb.TryGetValue(localName, out elementIndex))
            {
                reader.Read();
                continue;
            }
            // The dictionary holds only the values 0 to 15, and each has a case, so the default
            // branch is reached only if the table and the switch stop matching.
            switch (elementIndex)
            {
                case 0:
                    ReadLocation(reader, pivotTable);
                    break;
                case 1:
                    ReadPivotFields(reader, pivotTable);
                    break;
                case 2:
                    ReadRowFields(reader, pivotTable);
                    break;
                case 3:
                    ReadRowItems(reader, pivotTable);
                    break;
                case 4:
                    ReadColumnFields(reader, pivotTable);
                    break;
                case 5:
                    ReadColumnItems(reader, pivotTable);
                    break;
                case 6:
                    ReadPageFields(reader, pivotTable);
                    break;
                case 7:
                    ReadDataFields(reader, pivotTable);
                    break;
                case 8:
                    PreserveFormats(reader, pivotTable);
                    break;
                case 9:
                    ReadConditionalFormats(reader, pivotTable);
                    break;
                case 10:
                    PreserveChartFormats(reader, pivotTable);
                    break;
                case 11:
                    PreservePivotHierarchies(reader, pivotTable);
                    break;
                case 12:
                    ReadStyleInfo(reader, pivotTable);
                    break;
                case 13:
                    PreserveFilters(reader, pivotTable);
                    break;
                case 14:
                    PreserveRowHierarchiesUsage(reader, pivotTable);
                    break;
                case 15:
                    ReadExtensionList(reader, pivotTable);
                    break;
                default:
                    reader.Read();
                    break;
            }
        }

        // Report filters are rebuilt from scratch on every full read, one per entry in PageFields,
        // in the same order. Each filter is named after the pivot field that the page field's
        // FieldIndex points to. ReadPageField stores that FieldIndex.
        pivotTable.ReportFilters = new CollectionExtended<PivotReportFilter>();
        for (int i = 0; i < pivotTable.PageFields.Count; i++)
        {
            XlsPivotField pageField = pivotTable.PageFields[i] as MellaRio.PivotField;
            PivotReportFilter filter = new PivotReportFilter(pivotTable.PivotFields[pageField.FieldIndex].Name);
            // Multi-select page fields list every selected item's text. Single-select page fields
            // record one item index and its text.
            if (pivotTable.PivotFields[pageField.FieldIndex].IsMultiSelected)
            {
                filter.IsMultipleSelect = true;
                filter.FieldIndex = pageField.FieldIndex;
                foreach (KeyValuePair<int, PivotItemOptions> option in pageField.ItemOptions)
                {
                    // ReadItem files items with a type attribute under key -1, so negative keys
                    // are never turned into filter text.
                    if (option.Key <= -1)
                    {
                        continue;
                    }
                    // An item whose options exist and whose nky() returns true is left out of the
                    // filter. An item with null options is always included.
                    if (option.Value != null && option.Value.nky())
                    {
                        continue;
                    }
                    // Here the option key is used directly as an index into the cache field's
                    // Items. A null cache item adds an empty string, so the filter list keeps one
                    // entry per included item.
                    if (pivotTable.Cache.CacheFields.nmf(pageField.FieldIndex).Items[option.Key] == null)
                    {
                        filter.FilterItemStrings.Add("");
                    }
                    else
                    {
                        filter.FilterItemStrings.Add(pivotTable.Cache.CacheFields.nmf(pageField.FieldIndex).Items[option.Key].ToString());
                    }
                }
            }
            else
            {
                filter.IsMultipleSelect = false;
                filter.FieldIndex = pageField.FieldIndex;
                // ItemIndex -1 means the page field selects no single item, and FieldString then
                // gets a fixed text instead of a cache value.
                filter.ItemIndex = pageField.ItemIndex;
                if (pageField.ItemIndex != -1)
                {
                    // ItemIndexs maps an item's index attribute to its position in the field's
                    // items list, as filled by ReadItem, and that position then indexes the cache
                    // items. Example: the item at position 3 carries index 7, so ItemIndexs[7] is
                    // 3, and a page field with ItemIndex 7 shows cache Items[3].
                    filter.FieldString = pivotTable.Cache.CacheFields.nmf(pageField.FieldIndex).Items[pivotTable.PivotFields[pageField.FieldIndex].ItemIndexs[pageField.ItemIndex]].ToString();
                }
                else
                {
                    filter.FieldString = RecordTableEnumerator.b("", 17);
                }
            }
            pivotTable.ReportFilters.Add(filter);
        }
    }

    /// <summary>
    /// Parses the extension list child into pivotTable.ExtLst. If the reader is not on that
    /// element, the method returns without moving it. An empty element is skipped whole and ExtLst
    /// is left unchanged.
    /// </summary>
    private static void ReadExtensionList(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 15))
        {
            return;
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        Dictionary<string, object> extensions = new Dictionary<string, object>();
        // The loop advances first and then inspects the node. Any end tag other than the list's
        // own end tag is stepped over by the continue.
        while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 15)))
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                continue;
            }
            string localName = reader.LocalName;
            // Only children with the expected name are parsed. Any other element is passed over
            // whole with Skip, descendants included.
            if (localName == null || localName != RecordTableEnumerator.b("", 15))
            {
                reader.Skip();
            }
            else if (pivotTable.IsHideValueRow)
            {
                reader.Skip();
            }
            else
            {
                extensions.Add(RecordTableEnumerator.b("", 15), ReadExtension(reader, pivotTable));
            }
        }
        // ExtLst is replaced, not merged. ReadEndElement then checks that the reader is on an end
        // tag and moves past it, and throws XmlException if the reader is on anything else.
        pivotTable.ExtLst = extensions;
        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns a dictionary with selected attributes of the extension element and, when the first
    /// child has the expected name, a nested dictionary of that child's attributes under a fixed
    /// key. As a side effect it can set pivotTable.IsHideValueRow, which changes how
    /// ReadExtensionList treats the extensions that follow.
    /// </summary>
    private static object ReadExtension(XmlReader reader, XlsPivotTable pivotTable)
    {
        Dictionary<string, object> extension = new Dictionary<string, object>();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    extension.Add(RecordTableEnumerator.b("", 12), reader.Value);
                }
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    extension.Add(RecordTableEnumerator.b("", 12), reader.Value);
                }
            }
            // Returns from the attribute walk to the element, so the Read below moves to its first
            // child rather than to the next attribute.
            reader.MoveToElement();
        }
        reader.Read();
        // An end tag here means the extension has no child content. The reader is left on that end
        // tag for ReadExtensionList's loop.
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            return extension;
        }
        // When the first child has another name, only the attributes of the extension itself are
        // returned, and the reader stays on that child.
        if (reader.Name != RecordTableEnumerator.b("", 12))
        {
            return extension;
        }
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            attributes.Add(RecordTableEnumerator.b("", 12), reader.Value);
            // One specific attribute value on the child switches IsHideValueRow on for the whole
            // table.
            if (reader.Value == RecordTableEnumerator.b("", 12))
            {
                pivotTable.IsHideValueRow = true;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            attributes.Add(RecordTableEnumerator.b("", 12), reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            attributes.Add(RecordTableEnumerator.b("", 12), reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            attributes.Add(RecordTableEnumerator.b("", 12), reader.Value);
        }
        extension.Add(RecordTableEnumerator.b("", 12), attributes);
        // Steps past the child element. ReadExtensionList's loop then reads on to the closing
        // tags.
        reader.Read();
        return extension;
    }

    /// <summary>
    /// Keeps the whole element as a stream in PreservedElements under a fixed key. The reader moves
    /// only inside ReadNodeAsStream. A name mismatch returns with the reader unmoved.
    /// </summary>
    private static void PreserveChartFormats(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            return;
        }
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 8), stream);
    }

    /// <summary>
    /// Stores the element verbatim in PreservedElements under its own fixed key, the same way
    /// PreserveChartFormats does. Dictionary-style Add means this key is expected only once per
    /// table.
    /// </summary>
    private static void PreserveFormats(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            return;
        }
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 9), stream);
    }

    /// <summary>
    /// Keeps this element unparsed in PreservedElements, like the other Preserve helpers. It
    /// returns without reading when the current name does not match.
    /// </summary>
    private static void PreserveRowHierarchiesUsage(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 7))
        {
            return;
        }
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 7), stream);
    }

    /// <summary>
    /// Reads the location element. The reference attribute is required: without it a plain
    /// Exception is thrown before any other attribute is applied. The page, header and first-data
    /// attributes are copied as integers.
    /// </summary>
    private static void ReadLocation(XmlReader reader, XlsPivotTable pivotTable)
    {
        string reference = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            reference = reader.Value;
        }
        if (reference == null)
        {
            throw new Exception(RecordTableEnumerator.b("", 12));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pivotTable.ColumnsPerPage = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pivotTable.RowsPerPage = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pivotTable.FirstHeaderRow = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pivotTable.FirstDataRow = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pivotTable.FirstDataCol = XmlConvert.ToInt32(reader.Value);
        }
        XlsWorkbook workbook = pivotTable.Workbook;
        // The reference text is run through the workbook's formula tokenizer. The first token is
        // then converted into a CellRange relative to this workbook and worksheet, so the
        // reference must yield at least one token that implements IPtgConvertible.
        FormulaUtil formulaUtil = workbook.DataHolder.allq().asly();
        Ptg[] tokens = formulaUtil.cmq(reference);
        IPtgConvertible rangeToken = tokens[0] as IPtgConvertible;
        IWorksheet sheet = pivotTable.Worksheet;
        pivotTable.Location = (MellaRio.CellRange)rangeToken.__n5feceb66ffc86f38d952786c(workbook, sheet);
        // Moves past the location element, which is read for its attributes only. Child content,
        // if any, is not examined here.
        reader.Read();
    }

    /// <summary>
    /// Fills the table's existing pivot fields by position: the nth matching child updates
    /// InternalFields[n]. InternalFields must already hold at least as many fields as the XML
    /// lists. Other children are skipped, and the final Read consumes the end tag.
    /// </summary>
    private static void ReadPivotFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        MellaRio.PivotTableFields fields = pivotTable.InternalFields;
        reader.Read();
        int index = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                XlsPivotField field = fields[index];
                // ReadPivotField leaves the reader on the next matching start or end tag, which is
                // the node this loop checks next.
                ReadPivotField(reader, field, pivotTable);
                index++;
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Copies the attributes of one pivot field element onto an existing XlsPivotField. It then
    /// reads its items and auto-sort scope children and moves forward to the next matching start or
    /// end tag. A null field throws ArgumentException, not ArgumentNullException.
    /// </summary>
    private static void ReadPivotField(XmlReader reader, XlsPivotField field, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 16));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.Name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.SubtotalCaption = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.IsAutoShow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            // The attribute text is parsed case-sensitively into PivotAxisTypes2007 and then cast
            // to AxisTypes, so the two enums must line up numerically. An unknown name makes
            // Enum.Parse throw ArgumentException.
            field.Axis = (MellaRio.AxisTypes)(MellaRio.PivotAxisTypes2007)Enum.Parse(typeof(MellaRio.PivotAxisTypes2007), reader.Value, false);
        }
        // ReadSubtotals moves the reader between attributes itself. The lookups after it still
        // work because each one moves by name from the element.
        field.Subtotals = ReadSubtotals(reader);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.Compact = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.CanDragOff = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.CanDragToColumn = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.CanDragToData = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.CanDragToPage = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.CanDragToRow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            // Stored inverted: an XML true turns ShowNewItemsOnRefresh off.
            field.ShowNewItemsOnRefresh = !XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ShowNewItemsInFilter = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ShowBlankRow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ShowPageBreak = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ItemsPerPage = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.IsMeasureField = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.IsMultiSelected = XmlConvert.ToBoolean(reader.Value);
        }
        // Only the attribute's presence affects layout. If the table is Outline or still at the
        // enum's default, any field carrying it switches the whole table to Tabular. Example: the
        // root flags gave Outline, so the first field with this attribute makes RowLayout Tabular,
        // whatever its value.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ShowOutline = XmlConvert.ToBoolean(reader.Value);
            if (pivotTable.Options.RowLayout == MellaRio.PivotTableLayoutType.Outline
                || pivotTable.Options.RowLayout == default(MellaRio.PivotTableLayoutType))
            {
                pivotTable.Options.RowLayout = MellaRio.PivotTableLayoutType.Tabular;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.SubtotalTop = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.IsShowAllItems = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ShowDropDown = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ShowPropAsCaption = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.ShowToolTip = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            // Unlike Axis, this parse ignores case, so "Ascending" and "ascending" give the same
            // value. Unknown names still throw.
            field.SortType = (MellaRio.PivotFieldSortType)Enum.Parse(typeof(MellaRio.PivotFieldSortType), reader.Value, true);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.Caption = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.DataField = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.IsDataSourceSorted = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.IsAllDrilled = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            field.IsDefaultDrill = XmlConvert.ToBoolean(reader.Value);
        }

        // Moves from the attributes to the first child. ReadItems and PreserveAutoSortScope each
        // return false without moving when the current node is not theirs, so auto-sort scope is
        // seen only if it comes first or right after the items.
        reader.Read();
        bool hasChildren = ReadItems(reader, field);
        hasChildren |= PreserveAutoSortScope(reader, field);
        // The extra Read runs only when one of the two helpers consumed a child. Otherwise the
        // reader has not moved since the previous Read.
        if (hasChildren)
        {
            reader.Read();
        }

        // Scans forward node by node until it reaches a start or end tag with the given name and
        // namespace, and leaves the reader there for ReadPivotFields. NodeType None means the
        // input ended, and the loop stops.
        while (reader.NodeType != XmlNodeType.None)
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.b("", 16)
                && reader.NamespaceURI == RecordTableEnumerator.b("", 16))
            {
                return;
            }
            if (reader.NodeType == XmlNodeType.EndElement
                && reader.LocalName == RecordTableEnumerator.b("", 16)
                && reader.NamespaceURI == RecordTableEnumerator.b("", 16))
            {
                return;
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Keeps the auto-sort scope element as a raw stream on the field. It returns true only when it
    /// stored something, which tells ReadPivotField to advance once more. The null-field check runs
    /// after the name check, so a null field throws only when the element matches.
    /// </summary>
    private static bool PreserveAutoSortScope(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            return false;
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 10));
        }
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        field.PreservedAutoSort = stream;
        return true;
    }

    /// <summary>
    /// Reads the items child of a pivot field. Positions count matching child elements from 0 in
    /// document order, and each position is passed to ReadItem as the value stored in ItemIndexs.
    /// It returns true once the element, end tag included, has been consumed.
    /// </summary>
    private static bool ReadItems(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 4))
        {
            return false;
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 4));
        }
        reader.Read();
        int position = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                ReadItem(reader, field, position);
                position++;
            }
            reader.Read();
        }
        reader.Read();
        return true;
    }

    /// <summary>
    /// Requires the reader on the expected element and throws ArgumentException otherwise. When its
    /// first child is an empty element, that child's attribute is passed to dataField.bmn and the
    /// reader moves past it. A non-empty child is left for the caller's loop.
    /// </summary>
    private static void ReadDataFieldExtension(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 10));
        }
        reader.Read();
        if (reader.IsEmptyElement)
        {
            reader.MoveToAttribute(RecordTableEnumerator.b("", 10));
            dataField.bmn(reader.Value);
            reader.Read();
        }
    }

    /// <summary>
    /// Walks the data field's extension container. Each matching child goes to
    /// ReadDataFieldExtension and any other node is skipped whole. The final Read consumes the
    /// container's end tag.
    /// </summary>
    private static void ReadDataFieldExtensions(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 5));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                ReadDataFieldExtension(reader, dataField);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Turns one item element into an item option entry on the field, keyed by its index attribute,
    /// which defaults to 0. hasOptions records whether any option attribute was present, which
    /// decides the storage call below.
    /// </summary>
    private static void ReadItem(XmlReader reader, XlsPivotField field, int position)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 15));
        }
        int itemIndex = 0;
        bool hasOptions = false;
        PivotItemOptions itemOptions = new PivotItemOptions();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            itemIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nla(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nlb(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nld(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nlc(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nle(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nla(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nlf(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nkz(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            hasOptions = true;
            itemOptions.nle(XmlConvert.ToBoolean(reader.Value));
        }
        // An item with a type attribute is always stored under key -1, whatever index it gave. For
        // one particular type name a suffix is added before parsing, so the text matches an
        // XLSXPivotItemType member. The parsed value is then cast to PivotItemType.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            itemIndex = -1;
            hasOptions = true;
            string itemType = reader.Value;
            if (itemType == RecordTableEnumerator.b("", 15))
            {
                itemType += RecordTableEnumerator.b("", 15);
            }
            itemOptions.nla((MellaRio.PivotItemType)(MellaRio.XLSXPivotItemType)Enum.Parse(typeof(MellaRio.XLSXPivotItemType), itemType, false));
        }
        // The first item for a key wins. A later item with the same key is dropped entirely and
        // gets no ItemIndexs entry. Example: two items without an index both map to 0, so only the
        // first is kept. Likewise only the first typed item is kept under -1.
        if (field.ItemOptions.ContainsKey(itemIndex))
        {
            return;
        }
        // Items carrying any option go through atz with the filled options object. Items with only
        // an index are registered through AddItemOption.
        if (hasOptions)
        {
            field.atz(itemIndex, itemOptions);
        }
        else
        {
            field.AddItemOption(itemIndex);
        }
        field.ItemIndexs.Add(itemIndex, position);
    }

    /// <summary>
    /// Builds a SubtotalTypes flag set from a pivot field's attributes. It starts at Default and
    /// drops to None when defaultSubtotal is false. Each of the eleven function attributes then ORs
    /// in its flag when true. Example: defaultSubtotal="0" plus a true attribute for Sum and one
    /// for Count gives None | Sum | Count. With defaultSubtotal absent, the same attributes are
    /// ORed onto Default.
    /// </summary>
    public static MellaRio.SubtotalTypes ReadSubtotals(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        MellaRio.SubtotalTypes subtotals = MellaRio.SubtotalTypes.Default;
        if (reader.MoveToAttribute("defaultSubtotal"))
        {
            bool defaultSubtotal = XmlConvert.ToBoolean(reader.Value);
            if (!defaultSubtotal)
            {
                subtotals = MellaRio.SubtotalTypes.None;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Sum, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Counta, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Average, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Max, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Min, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Product, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Count, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Stdev, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Stdevp, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Var, reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            subtotals |= MapSubtotalFlag(MellaRio.SubtotalTypes.Varp, reader.Value);
        }
        return subtotals;
    }

    /// <summary>
    /// Appends the table's existing pivot fields to PivotRowFields in document order, using each
    /// child's index attribute. The index defaults to -1 when absent. Non-matching children are
    /// skipped whole, and the final Read consumes the end tag.
    /// </summary>
    private static void ReadRowFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 1))
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                int fieldIndex = -1;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
                {
                    fieldIndex = XmlConvert.ToInt32(reader.Value);
                }
                // Example: index 3 adds PivotFields[3] as a row field, while index -2 adds nothing
                // and shows the values field on rows.
                if (fieldIndex != ValuesFieldIndex)
                {
                    pivotTable.PivotRowFields.Add(pivotTable.PivotFields[fieldIndex]);
                }
                else
                {
                    pivotTable.ShowDataFieldInRow = true;
                }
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
    /// Row items are not parsed. The whole element is kept as a stream in RowItemsStream, and the
    /// name check returns without moving the reader when it does not match.
    /// </summary>
    private static void ReadRowItems(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
        {
            return;
        }
        pivotTable.RowItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Records column field indexes in document order in ColFieldsOrder. Unlike ReadRowFields, it
    /// resolves no fields and treats -2 like any other value. Convert.ToInt16 throws
    /// OverflowException for values outside the Int16 range.
    /// </summary>
    private static void ReadColumnFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 8)
                && reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            {
                pivotTable.ColFieldsOrder.Add(Convert.ToInt16(reader.Value));
            }
            // Read advances from an attribute or a child to the next node, so each child is
            // visited once. The final Read consumes the end tag.
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Column items are kept unparsed in ColumnItemsStream, the same way ReadRowItems keeps row
    /// items.
    /// </summary>
    private static void ReadColumnItems(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 15))
        {
            return;
        }
        pivotTable.ColumnItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Hands each matching child to ReadPageField and advances one node after each. The final Read
    /// consumes the end tag.
    /// </summary>
    private static void ReadPageFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 9))
            {
                ReadPageField(reader, pivotTable);
            }
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Updates the existing pivot field at the index attribute (0 when absent) in place and records
    /// that index in its FieldIndex for the report filter step. The field is added to
    /// PivotPageFields only when the hierarchy attribute is present.
    /// </summary>
    private static void ReadPageField(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        MellaRio.PivotTableFields fields = pivotTable.PivotFields;
        int fieldIndex = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            fieldIndex = XmlConvert.ToInt32(reader.Value);
        }
        XlsPivotField pageField = fields[fieldIndex];
        pageField.FieldIndex = fieldIndex;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pageField.Name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pageField.Cap = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pageField.ItemIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            pageField.Hierarchy = XmlConvert.ToInt32(reader.Value);
            pivotTable.PivotPageFields.Add(pageField);
        }
    }

    /// <summary>
    /// Parses each matching child into a PivotDataField and appends it to pivotTable.DataFields in
    /// document order. ReadDataField leaves the reader on the child's end tag or, for an empty
    /// child, on the child itself, and the Read below moves past it.
    /// </summary>
    private static void ReadDataFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 0))
        {
            return;
        }
        PivotDataFields dataFields = pivotTable.DataFields;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                PivotDataField dataField = ReadDataField(reader, pivotTable);
                dataFields.Add(dataField);
            }
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Builds a PivotDataField from one data field element. Its field is a new XlsPivotField
    /// wrapping the cache field at the index attribute (0 when absent), not the table's existing
    /// pivot field. The summary function defaults to Default.
    /// </summary>
    private static PivotDataField ReadDataField(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        // Captured before any MoveToAttribute, because IsEmptyElement reports false while the
        // reader is on an attribute node.
        bool isEmptyElement = reader.IsEmptyElement;
        spr6148 cacheFields = pivotTable.Cache.CacheFields;
        string name = null;
        MellaRio.SubtotalTypes subtotal = MellaRio.SubtotalTypes.Default;
        int fieldIndex = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            fieldIndex = XmlConvert.ToInt32(reader.Value);
        }
        XlsPivotField field = new XlsPivotField(cacheFields.nmf(fieldIndex), pivotTable);
        if (reader.MoveToAttribute("name"))
        {
            name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            // The attribute text is parsed case-sensitively as PivotSubtotalTypes2007 and cast to
            // SubtotalTypes, so the two enums must share numeric values.
            subtotal = (MellaRio.SubtotalTypes)(MellaRio.PivotSubtotalTypes2007)Enum.Parse(typeof(MellaRio.PivotSubtotalTypes2007), reader.Value, false);
        }
        PivotDataField dataField = new PivotDataField(name, subtotal, field);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            dataField.ShowDataAs = dataField.bmn(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            dataField.BaseField = XmlConvert.ToInt32(reader.Value);
        }
        // A non-numeric base item falls back to 0 instead of throwing, unlike the base field
        // above, which goes through XmlConvert and throws FormatException.
        if (reader.MoveToAttribute("baseItem"))
        {
            int baseItem;
            if (int.TryParse(reader.Value, out baseItem))
            {
                dataField.BaseItem = baseItem;
            }
            else
            {
                dataField.BaseItem = 0;
            }
        }
        // An empty element has nothing more to read. The reader stays on it for ReadDataFields'
        // loop to advance.
        if (isEmptyElement)
        {
            return dataField;
        }
        // For a non-empty element, children are walked: matching ones go to
        // ReadDataFieldExtensions and others are skipped whole. The final Read moves past the end
        // tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                ReadDataFieldExtensions(reader, dataField);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
        return dataField;
    }

    /// <summary>
    /// Parses each matching child into a PivotConditionalFormat and appends it to
    /// PivotConditionalFormats. Other children are skipped whole, and the final Read consumes the
    /// end tag.
    /// </summary>
    private static void ReadConditionalFormats(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 12))
        {
            return;
        }
        PivotConditionalFormatCollection formats = pivotTable.PivotConditionalFormats;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                PivotConditionalFormat format = ReadConditionalFormat(reader, pivotTable);
                formats.Add(format);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Reads one conditional format element. The first attribute is copied to blf as an integer.
    /// The scope and top-N type strings are lower-cased with ToLower before comparison, so their
    /// case in the XML does not matter.
    /// </summary>
    private static PivotConditionalFormat ReadConditionalFormat(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        bool isEmptyElement = reader.IsEmptyElement;
        PivotConditionalFormat format = new PivotConditionalFormat();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            format.blf = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            string scope = reader.Value.ToLower();
            if (scope == RecordTableEnumerator.b("", 2))
            {
                format.blh = MellaRio.ConditionalFormatScope.DataFields;
            }
            else if (scope == RecordTableEnumerator.b("", 2))
            {
                format.blh = MellaRio.ConditionalFormatScope.Intersections;
            }
            else if (scope == RecordTableEnumerator.b("", 2))
            {
                format.blh = MellaRio.ConditionalFormatScope.Selections;
            }
            else
            {
                format.blh = MellaRio.ConditionalFormatScope.Selections;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            string topNType = reader.Value.ToLower();
            if (topNType == RecordTableEnumerator.b("", 2))
            {
                format.bli = MellaRio.ConditionalTopNType.All;
            }
            else if (topNType == RecordTableEnumerator.b("", 2))
            {
                format.bli = MellaRio.ConditionalTopNType.Column;
            }
            else if (topNType == RecordTableEnumerator.b("", 2))
            {
                format.bli = MellaRio.ConditionalTopNType.Row;
            }
            else
            {
                format.bli = MellaRio.ConditionalTopNType.None;
            }
        }
        else
        {
            format.bli = MellaRio.ConditionalTopNType.None;
        }
        if (!isEmptyElement)
        {
            reader.Read();
            // Children are read only while the reader is on an element. The first non-element
            // node, such as an end tag or whitespace, ends the loop, and the Read after it moves
            // past that node.
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    // A fresh spr5969 is assigned before the areas are read, so a later matching
                    // child replaces the earlier collection rather than adding to it.
                    format.blj = new spr5969();
                    ReadConditionalFormatAreas(reader, format);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    Stream stream = ShapeParser.ReadNodeAsStream(reader);
                    format.blo = stream;
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        reader.Read();
        return format;
    }

    /// <summary>
    /// Fills format.blj, which the caller must have set, from the children of an areas element.
    /// Each matching child is parsed by spr7906.eto into an spr11213 and added. Other children are
    /// skipped, and the final Read consumes the end tag.
    /// </summary>
    private static void ReadConditionalFormatAreas(XmlReader reader, PivotConditionalFormat format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
        {
            return;
        }
        spr5969 areas = format.blj;
        spr11213 area = new spr11213(null);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                spr7906.eto(reader, area);
                areas.Add(area);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Stores the element verbatim under a fixed key. If PreservedElements is null, it returns
    /// without storing or advancing. MoveToElement makes sure the whole element, not an attribute,
    /// is serialized.
    /// </summary>
    private static void PreservePivotHierarchies(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 15))
        {
            return;
        }
        if (pivotTable.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 15), stream);
    }

    /// <summary>
    /// Reads the style info element's attributes. A style name that exactly matches a
    /// PivotBuiltInStyles member is stored as BuiltInStyle, because Enum.IsDefined with a string is
    /// case-sensitive. Any other name goes to CustomTableStyleName. The five display flags are
    /// copied, and Read moves past the element.
    /// </summary>
    private static void ReadStyleInfo(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            string styleName = reader.Value;
            if (Enum.IsDefined(typeof(MellaRio.PivotBuiltInStyles), styleName))
            {
                pivotTable.BuiltInStyle = (MellaRio.PivotBuiltInStyles)Enum.Parse(typeof(MellaRio.PivotBuiltInStyles), styleName, false);
            }
            else
            {
                pivotTable.CustomTableStyleName = styleName;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            pivotTable.ShowRowHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            pivotTable.ShowColHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            pivotTable.ShowRowStripes = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            pivotTable.ShowColStripes = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            pivotTable.ShowLastCol = XmlConvert.ToBoolean(reader.Value);
        }
        reader.Read();
    }

    /// <summary>
    /// Keeps the filters element verbatim in PreservedElements. Like PreservePivotHierarchies, it
    /// returns without storing when the name differs or PreservedElements is null.
    /// </summary>
    private static void PreserveFilters(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 3))
        {
            return;
        }
        if (pivotTable.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 3), stream);
    }

    /// <summary>
    /// Turns one subtotal attribute into the flag to OR in. A true value returns the given flag,
    /// and a false value returns None. Non-boolean text throws FormatException from
    /// XmlConvert.ToBoolean.
    /// </summary>
    public static MellaRio.SubtotalTypes MapSubtotalFlag(MellaRio.SubtotalTypes subtotal, string value)
    {
        if (XmlConvert.ToBoolean(value))
        {
            return subtotal;
        }
        return MellaRio.SubtotalTypes.None;
    }
}
