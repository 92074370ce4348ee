/*
 * Reads a pivotTableDefinition element from an XmlReader positioned on its start tag into an
 * existing XlsPivotTable. ReadPivotTable is the entry point: when the workbook's options say not
 * to parse pivot tables it keeps the whole element as a stream on the worksheet. Otherwise it
 * copies the root attributes into the table and its PivotTableOptions, then hands each child
 * element, chosen by local name, to a dedicated reader. Those readers either parse attributes and
 * nested items into pivot fields, data fields and conditional formats, or keep whole subtrees as
 * streams for later output. The dispatch loop resumes wherever each reader leaves the XmlReader,
 * and once all children are read the collected page fields are turned into report filters using
 * the pivot cache.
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
/// PivotTable2007/12 reader
/// </summary>
internal class PivotTableXmlReader
{
    /// <summary>
    /// Sentinel that ReadRowFields compares against a rowFields entry's x attribute: a match sets
    /// ShowDataFieldInRow instead of adding a row field, and any other value is used as a position
    /// in PivotFields.
    /// </summary>
    private const int DataFieldIndex = -2;

    #region PivotTableDefinition

    /// <summary>
    /// Read pivotTableDefinition
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    public static void ReadPivotTable(XmlReader reader, XlsPivotTable table)
    {
        // Nullable so the row-layout decision below can tell a missing attribute apart from one
        // that is present; they are reset to null again just before that decision.
        bool? outline = null;
        bool? outlineData = null;

        // The option setters below go through this typed view, while RowLayout is set through
        // table.Options directly.
        PivotTableOptions options = table.Options as PivotTableOptions;
        XlsWorksheet sheet = table.Worksheet;
        // Only used to read the workbook's parse options in the check below.
        XlsWorkbook workbook = sheet.Workbook as XlsWorkbook;

        // Keep the pivot table as it is, without parsing it.
        if (workbook.Options == ExcelParseOptions.DoNotParsePivotTable)
        {
            // In preserve mode only cacheId is read, so the table still knows which pivot cache it
            // belongs to.
            if (reader.MoveToAttribute("cacheId"))
            {
                table.CacheIndex = XmlConvert.ToInt32(reader.Value);
            }

            // MoveToAttribute leaves the reader on an attribute node; moving back to the element
            // lets the stream helper start from the element itself.
            reader.MoveToElement();
            // The whole element goes to the sheet's PreservePivotTables list and the method
            // returns at once, so no other table property or option is set in this mode.
            sheet.PreservePivotTables.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }

        // Attributes
        if (reader.MoveToAttribute("name"))
        {
            // Every root attribute is looked up by name with MoveToAttribute, so their order in
            // the document does not matter, and an absent attribute leaves the current table or
            // option value as it was, except for enableDrilldown and showDataDropDown, which get
            // explicit defaults below.
            table.Name = reader.Value;
        }

        if (reader.MoveToAttribute("cacheId"))
        {
            table.CacheIndex = XmlConvert.ToInt32(reader.Value);
        }

        // Format the cells of pivot table
        if (reader.MoveToAttribute("applyNumberFormats"))
        {
            // XmlConvert.ToBoolean accepts only true, false, 1 or 0 (surrounding whitespace
            // allowed) and throws FormatException on anything else, which ends the whole read.
            options.SetApplyNumberFormats(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("applyBorderFormats"))
        {
            options.SetApplyBorderFormats(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("applyFontFormats"))
        {
            options.SetApplyFontFormats(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("applyPatternFormats"))
        {
            options.SetApplyPatternFormats(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("applyAlignmentFormats"))
        {
            options.SetApplyAlignmentFormats(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("applyWidthHeightFormats"))
        {
            options.SetApplyWidthHeightFormats(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("useAutoFormatting"))
        {
            options.SetAutoFormatting(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("showHeaders"))
        {
            // The showHeaders value is kept in ShowColumnGrand; colGrandTotals further down writes
            // IsColumnGrand, a separate property.
            table.ShowColumnGrand = XmlConvert.ToBoolean(reader.Value);
        }

        // Display caption
        if (reader.MoveToAttribute("dataCaption"))
        {
            options.SetDataCaption(reader.Value);
        }

        if (reader.MoveToAttribute("grandTotalCaption"))
        {
            options.SetGrandTotalCaption(reader.Value);
        }

        // Compatibility options.
        if (reader.MoveToAttribute("updatedVersion"))
        {
            // Version attributes are read as bytes, so a value outside 0 to 255 or a non-integer
            // makes XmlConvert.ToByte throw.
            options.SetUpdatedVersion(XmlConvert.ToByte(reader.Value));
        }

        if (reader.MoveToAttribute("minRefreshableVersion"))
        {
            options.SetMinRefreshableVersion(XmlConvert.ToByte(reader.Value));
        }

        if (reader.MoveToAttribute("createdVersion"))
        {
            options.SetCreatedVersion(XmlConvert.ToByte(reader.Value));
        }

        if (reader.MoveToAttribute("showItems"))
        {
            options.SetShowItems(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("tag"))
        {
            options.SetTag(reader.Value);
        }

        if (reader.MoveToAttribute("dataOnRows"))
        {
            table.ShowDataFieldInRow = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("dataPosition"))
        {
            // Parsed as a 16-bit integer; values beyond the Int16 range throw OverflowException.
            options.SetDataPosition(XmlConvert.ToInt16(reader.Value));
        }

        if (reader.MoveToAttribute("mergeLabels"))
        {
            // Stored inverted: mergeLabels="1" calls SetHideLabelMerging(false), and
            // mergeLabels="0" calls SetHideLabelMerging(true).
            options.SetHideLabelMerging(!XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("showDrill"))
        {
            options.SetShowDrill(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("enableDrilldown"))
        {
            // Unlike most attributes here, enableDrilldown has an explicit default: when the
            // attribute is missing the table is set to allow drill-down rather than keeping an
            // earlier value.
            table.EnableDrilldown = XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            table.EnableDrilldown = true;
        }

        if (reader.MoveToAttribute("showDataTips"))
        {
            options.SetShowDataTips(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("enableWizard"))
        {
            table.EnableWizard = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("errorCaption"))
        {
            table.ErrorString = reader.Value;
        }

        if (reader.MoveToAttribute("showCalcMbrs"))
        {
            options.SetShowCalculatedMembers(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("showError"))
        {
            table.DisplayErrorString = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("missingCaption"))
        {
            table.NullString = reader.Value;
        }

        if (reader.MoveToAttribute("showMissing"))
        {
            table.DisplayNullString = XmlConvert.ToBoolean(reader.Value);
        }

        // Display options
        if (reader.MoveToAttribute("preserveFormatting"))
        {
            options.SetPreserveFormatting(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("itemPrintTitles"))
        {
            table.RepeatItemsOnEachPrintedPage = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("autoFormatId"))
        {
            // Read as an unsigned 32-bit value, so a negative autoFormatId makes
            // XmlConvert.ToUInt32 throw.
            options.SetAutoFormatId(XmlConvert.ToUInt32(reader.Value));
        }

        if (reader.MoveToAttribute("rowGrandTotals"))
        {
            table.IsRowGrand = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("colGrandTotals"))
        {
            table.IsColumnGrand = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("visualTotals"))
        {
            options.SetVisualTotals(XmlConvert.ToBoolean(reader.Value));
        }

        // Row layout
        outline = null;
        // Both flags are cleared again right before they are read, so the layout below depends
        // only on this element's outline and outlineData attributes.
        outlineData = null;

        if (reader.MoveToAttribute("outline"))
        {
            outline = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("outlineData"))
        {
            outlineData = XmlConvert.ToBoolean(reader.Value);
        }

        // Only whether each attribute is present is tested, not its value. No outline gives
        // Tabular; outline plus outlineData gives Outline; outline alone gives Compact. For
        // example outline="1" outlineData="1" gives Outline, and outline="0" on its own still
        // gives Compact. ReadPivotField can later change an Outline or Compact layout back to
        // Tabular.
        if (!outline.HasValue)
        {
            table.Options.RowLayout = PivotTableLayoutType.Tabular;
        }
        else if (outlineData.HasValue)
        {
            table.Options.RowLayout = PivotTableLayoutType.Outline;
        }
        else
        {
            table.Options.RowLayout = PivotTableLayoutType.Compact;
        }

        if (reader.MoveToAttribute("pageOverThenDown"))
        {
            // Only a true value changes the page order; pageOverThenDown="0" leaves whatever order
            // the options already hold.
            bool pageOverThenDown = XmlConvert.ToBoolean(reader.Value);
            if (pageOverThenDown)
            {
                options.SetPageOrder(PivotPageAreaFieldsOrderType.OverThenDown);
            }
        }

        if (reader.MoveToAttribute("showMemberPropertyTips"))
        {
            options.SetShowMemberPropertyTips(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("showDataDropDown"))
        {
            // showDataDropDown defaults to false when the attribute is missing, so an earlier
            // value is always overwritten.
            options.SetShowDataDropDown(XmlConvert.ToBoolean(reader.Value));
        }
        else
        {
            options.SetShowDataDropDown(false);
        }

        if (reader.MoveToAttribute("showMultipleLabel"))
        {
            options.SetShowMultipleLabel(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("mdxSubqueries"))
        {
            options.SetMdxSubqueries(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("immersive"))
        {
            // The immersive flag feeds the same SetAutoFormatting setter as useAutoFormatting;
            // being read later, it wins when both attributes are present.
            options.SetAutoFormatting(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("fieldListSortAscending"))
        {
            options.SetFieldListSortAscending(XmlConvert.ToBoolean(reader.Value));
        }

        // New attributes
        if (reader.MoveToAttribute("chartFormat"))
        {
            // chartFormat is read as a 32-bit integer; customListSort and published below are
            // booleans.
            options.SetChartFormat(XmlConvert.ToInt32(reader.Value));
        }

        if (reader.MoveToAttribute("customListSort"))
        {
            options.SetCustomListSort(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("published"))
        {
            options.SetPublished(XmlConvert.ToBoolean(reader.Value));
        }

        // Moves off the start tag to the first child node. The loop then runs until it meets an
        // EndElement, so it depends on every handler leaving the reader past the child it was
        // given, with the closing definition tag the next EndElement it sees.
        reader.Read();

        // Child elements
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Whitespace and other nameless nodes have an empty LocalName, which is not found in
            // the table and falls through to a single Read.
            string localName = reader.LocalName;
            if (localName != null)
            {
                // The name-to-number table is built on the first call and then reused from
                // LookupTables.PivotTableChildElements; the numbers only select the switch cases
                // below, so a new child element needs both an entry here and a matching case.
                if (LookupTables.PivotTableChildElements == null)
                {
                    Dictionary<string, int> elementDict = new Dictionary<string, int>(16);
                    elementDict.Add("location", 0);
                    elementDict.Add("pivotFields", 1);
                    elementDict.Add("rowFields", 2);
                    elementDict.Add("rowItems", 3);
                    elementDict.Add("colFields", 4);
                    elementDict.Add("colItems", 5);
                    elementDict.Add("pageFields", 6);
                    elementDict.Add("dataFields", 7);
                    elementDict.Add("formats", 8);
                    elementDict.Add("conditionalFormats", 9);
                    elementDict.Add("chartFormats", 10);
                    elementDict.Add("pivotHierarchies", 11);
                    elementDict.Add("pivotTableStyleInfo", 12);
                    elementDict.Add("filters", 13);
                    elementDict.Add("rowHierarchiesUsage", 14);
                    elementDict.Add("extLst", 15);
                    LookupTables.PivotTableChildElements = elementDict;
                }

                int curIndex;
                // Names missing from the table, including names from other namespaces that share
                // no local name with these, go to the else branch below.
                if (LookupTables.PivotTableChildElements.TryGetValue(localName, out curIndex))
                {
                    switch (curIndex)
                    {
                        case 0:
                            {
                                ReadLocation(reader, table);
                                break;
                            }
                        case 1:
                            {
                                ReadPivotFields(reader, table);
                                break;
                            }
                        case 2:
                            {
                                ReadRowFields(reader, table);
                                break;
                            }
                        case 3:
                            {
                                ReadRowItems(reader, table);
                                break;
                            }
                        case 4:
                            {
                                ReadColFields(reader, table);
                                break;
                            }
                        case 5:
                            {
                                ReadColItems(reader, table);
                                break;
                            }
                        case 6:
                            {
                                ReadPageFields(reader, table);
                                break;
                            }
                        case 7:
                            {
                                ReadDataFields(reader, table);
                                break;
                            }
                        case 8:
                            {
                                ReadFormats(reader, table);
                                break;
                            }
                        case 9:
                            {
                                ReadConditionalFormats(reader, table);
                                break;
                            }
                        case 10:
                            {
                                ReadChartFormats(reader, table);
                                break;
                            }
                        case 11:
                            {
                                ReadPivotHierarchies(reader, table);
                                break;
                            }
                        case 12:
                            {
                                ReadStyleInfo(reader, table);
                                break;
                            }
                        case 13:
                            {
                                ReadFilters(reader, table);
                                break;
                            }
                        case 14:
                            {
                                ReadRowHierarchiesUsage(reader, table);
                                break;
                            }
                        case 15:
                            {
                                ReadExtensionList(reader, table);
                                break;
                            }
                        default:
                            {
                                reader.Read();
                                break;
                            }
                    }
                }
                else
                {
                    // An unknown element is stepped over one node at a time rather than skipped as
                    // a whole, so the loop walks into its children and looks each of their names
                    // up in the same table.
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
        }

        // Build the report filters from the page fields.
        table.ReportFilters = new CollectionExtended<PivotReportFilter>();
        // Runs only after every child has been read, because it needs PageFields, PivotFields with
        // their ItemIndexs, and the pivot cache to be filled; the ReportFilters collection is
        // replaced with a new one just before this loop.
        for (int i = 0; i < table.PageFields.Count; i++)
        {
            XlsPivotField pageField = table.PageFields[i] as XlsPivotField;
            // The filter takes its name from the pivot field at the page field's FieldIndex, which
            // ReadPageField stores from the fld attribute.
            PivotReportFilter filter = new PivotReportFilter(table.PivotFields[pageField.FieldIndex].Name);

            // A multi-select field lists the text of every visible item; a single-select field
            // records one item, or "(All)".
            if (table.PivotFields[pageField.FieldIndex].IsMultiSelected)
            {
                filter.IsMultipleSelect = true;
                filter.FieldIndex = pageField.FieldIndex;

                foreach (KeyValuePair<int, PivotItemOptions> itemOption in pageField.ItemOptions)
                {
                    // Negative keys are skipped: ReadPivotItem stores items that have a t
                    // attribute under the index -1, so subtotal and default rows never become
                    // filter strings.
                    if (itemOption.Key <= -1)
                    {
                        continue;
                    }

                    // Items with no stored options (a null value) count as visible; only items
                    // whose options report hidden are left out.
                    if (itemOption.Value != null && itemOption.Value.IsHidden())
                    {
                        continue;
                    }

                    // The item key indexes the cache field's Items directly. For example key 2
                    // with Items[2] holding the string East adds East, while a null cache item
                    // adds an empty string so the list keeps one entry per visible item.
                    if (table.Cache.CacheFields.GetField(pageField.FieldIndex).Items[itemOption.Key] == null)
                    {
                        filter.FilterItemStrings.Add("");
                    }
                    else
                    {
                        filter.FilterItemStrings.Add(table.Cache.CacheFields.GetField(pageField.FieldIndex).Items[itemOption.Key].ToString());
                    }
                }
            }
            else
            {
                filter.IsMultipleSelect = false;
                filter.FieldIndex = pageField.FieldIndex;
                // ItemIndex comes from the pageField item attribute; -1 means no single item is
                // chosen and the filter shows "(All)".
                filter.ItemIndex = pageField.ItemIndex;

                if (pageField.ItemIndex != -1)
                {
                    // The page item value is used as a key into the field's ItemIndexs map, which
                    // ReadPivotItem fills from cache index to item position, and the mapped number
                    // then indexes the cache field's Items. For example with ItemIndexs {5: 0, 3:
                    // 1} and ItemIndex 3, the lookup gives 1 and the text of Items[1] is used.
                    filter.FieldString = table.Cache.CacheFields.GetField(pageField.FieldIndex).Items[table.PivotFields[pageField.FieldIndex].ItemIndexs[pageField.ItemIndex]].ToString();
                }
                else
                {
                    filter.FieldString = "(All)";
                }
            }

            table.ReportFilters.Add(filter);
        }
    }

    /// <summary>
    /// Read pivotTableDefinition:extLst
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadExtensionList(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // A guard that returns without moving the reader when it is not on extLst.
        if (reader.LocalName != "extLst")
        {
            return;
        }

        // An empty extLst is skipped whole and ExtLst is left unchanged, since no dictionary is
        // built.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        Dictionary<string, object> extensions = new Dictionary<string, object>();
        // Each pass first calls Read, so the first pass moves from the extLst start tag to its
        // first child, and the loop ends on the closing extLst tag that ReadEndElement below
        // consumes.
        while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "extLst"))
        {
            reader.Read();
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == "ext")
                {
                    // IsHideValueRow is set by ReadExtension when an x14 definition has
                    // hideValuesRow="1"; once it is true, any further ext element reaching this
                    // point is skipped whole.
                    if (table.IsHideValueRow)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        // Every extension is stored under the same key "ext", and Dictionary.Add
                        // throws ArgumentException if a second one reaches this line for the same
                        // list.
                        extensions.Add("ext", ReadExtension(reader, table));
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // ExtLst is replaced rather than merged, and ReadEndElement requires the reader to sit on
        // the closing extLst tag, which the loop condition ensures.
        table.ExtLst = extensions;
        reader.ReadEndElement();
    }

    /// <summary>
    /// Read pivotTableDefinition:extLst:ext
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    /// <returns></returns>
    private static object ReadExtension(XmlReader reader, XlsPivotTable table)
    {
        // Builds a dictionary holding the uri and xmlns:x14 attribute values and, when the first
        // child is x14:pivotTableDefinition, a nested string dictionary with its four known
        // attributes.
        Dictionary<string, object> extension = new Dictionary<string, object>();

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.MoveToAttribute("uri"))
                {
                    extension.Add("uri", reader.Value);
                }

                if (reader.MoveToAttribute("xmlns:x14"))
                {
                    extension.Add("xmlns:x14", reader.Value);
                }
            }

            // Returns from the attribute nodes to the ext element, so the Read below moves to its
            // first child rather than to the node after an attribute.
            reader.MoveToElement();
        }

        reader.Read();
        // Landing on an EndElement straight after the start tag means ext has no child nodes, and
        // only the attributes are returned.
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            return extension;
        }

        // Compares the qualified Name, so the child must be written with exactly the x14 prefix;
        // any other first child returns the attributes only.
        if (reader.Name != "x14:pivotTableDefinition")
        {
            return extension;
        }

        Dictionary<string, string> definition = new Dictionary<string, string>();

        if (reader.MoveToAttribute("hideValuesRow"))
        {
            definition.Add("hideValuesRow", reader.Value);
            // Only the literal string 1 marks the table as hiding the values row; the raw
            // attribute text is stored in every case, so a value of true is kept but does not set
            // IsHideValueRow.
            if (reader.Value == "1")
            {
                table.IsHideValueRow = true;
            }
        }

        if (reader.MoveToAttribute("fillDownLabelsDefault"))
        {
            definition.Add("fillDownLabelsDefault", reader.Value);
        }

        if (reader.MoveToAttribute("visualTotalsForSets"))
        {
            definition.Add("visualTotalsForSets", reader.Value);
        }

        if (reader.MoveToAttribute("calculatedMembersInFilters"))
        {
            definition.Add("calculatedMembersInFilters", reader.Value);
        }

        extension.Add("x14:pivotTableDefinition", definition);
        // A single Read moves off the definition start tag, onto its first child if it has any.
        reader.Read();

        return extension;
    }

    /// <summary>
    /// Read chartFormats
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadChartFormats(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // A guard that returns without moving the reader when it is not on chartFormats.
        if (reader.LocalName != "chartFormats")
        {
            return;
        }

        // chartFormats is not interpreted: the stream returned by ShapeParser.ReadNodeAsStream is
        // kept under the key chartFormats, and the dispatcher carries on from wherever that call
        // leaves the reader.
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        table.PreservedElements.Add("chartFormats", stream);
    }

    /// <summary>
    /// Read formats
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadFormats(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "formats")
        {
            return;
        }

        // Like chartFormats, formats is kept as a stream under its own name in PreservedElements
        // instead of being parsed.
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        table.PreservedElements.Add("formats", stream);
    }

    /// <summary>
    /// Read rowHierarchiesUsage
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadRowHierarchiesUsage(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "rowHierarchiesUsage")
        {
            return;
        }

        // rowHierarchiesUsage is likewise kept as an unparsed stream keyed by its element name.
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        table.PreservedElements.Add("rowHierarchiesUsage", stream);
    }

    /// <summary>
    /// Read pivotTable:location
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadLocation(XmlReader reader, XlsPivotTable table)
    {
        string refString = null;

        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // Attributes
        if (reader.MoveToAttribute("ref"))
        {
            // ref is the only required attribute; the page counts and first header, data row and
            // data column offsets below are optional and keep their earlier values when absent.
            refString = reader.Value;
        }

        if (refString == null)
        {
            // A missing ref throws a plain Exception, which stops the whole pivot table read.
            throw new Exception("Some mandatory items are not parsed.");
        }

        // Number of pages
        if (reader.MoveToAttribute("colPageCount"))
        {
            table.ColumnsPerPage = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("rowPageCount"))
        {
            table.RowsPerPage = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("firstHeaderRow"))
        {
            table.FirstHeaderRow = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("firstDataRow"))
        {
            table.FirstDataRow = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("firstDataCol"))
        {
            table.FirstDataCol = XmlConvert.ToInt32(reader.Value);
        }

        XlsWorkbook book = table.Workbook;
        // The ref text is parsed with the workbook's own formula parser and only the first token
        // is kept; it is cast to FormulaToken2 and turned into a CellRange on this table's
        // worksheet. For example a ref of A3:D20 yields a range over those cells.
        FormulaUtil formulaUtil = book.DataHolder.GetParser().GetFormulaUtil();

        Ptg[] _ptgs = formulaUtil.ParseString(refString);
        FormulaToken2 _locationRange = _ptgs[0] as FormulaToken2;

        IWorksheet sheet = table.Worksheet;
        // The single Read afterwards moves past the location start tag, which is enough only when
        // location has no child nodes.
        table.Location = (CellRange)_locationRange.ToCellRange(book, sheet);

        // Finished read.
        reader.Read();
    }

    /// <summary>
    /// Read pivotTableDefinition:pivotFields
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadPivotFields(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // Fields are filled by position: the n-th pivotField element writes into fields[n], so the
        // collection must already hold an entry for each pivotField in the document.
        MellaRio.PivotTableFields fields = table.InternalFields;

        // Steps from the pivotFields start tag to its first child; the loop ends at the next
        // EndElement, and the final Read consumes it.
        reader.Read();
        int index = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "pivotField")
            {
                XlsPivotField field = fields[index];
                // ReadPivotField returns with the reader on the next pivotField start or end tag,
                // or at end of input, so the loop carries on from there.
                ReadPivotField(reader, field, table);
                index++;
            }
            else
            {
                // Whitespace and any element other than pivotField are skipped whole, and they do
                // not advance the position counter.
                reader.Skip();
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Read pivotField
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="field"></param>
    /// <param name="table"></param>
    private static void ReadPivotField(XmlReader reader, XlsPivotField field, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (field == null)
        {
            throw new ArgumentException("field is null");
        }

        if (reader.MoveToAttribute("name"))
        {
            field.Name = reader.Value;
        }

        if (reader.MoveToAttribute("subtotalCaption"))
        {
            field.SubtotalCaption = reader.Value;
        }

        if (reader.MoveToAttribute("autoShow"))
        {
            field.IsAutoShow = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("axis"))
        {
            // The axis text is parsed by name through PivotAxisTypes2007, case-sensitively, and
            // the resulting number is cast to AxisTypes; an unknown name makes Enum.Parse throw
            // ArgumentException.
            field.Axis = (MellaRio.AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, false);
        }

        // ReadSubtotals moves through the subtotal attributes itself; the lookups below are by
        // name, so moving the attribute cursor does not disturb them.
        field.Subtotals = ReadSubtotals(reader);

        if (reader.MoveToAttribute("compact"))
        {
            field.Compact = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("dragOff"))
        {
            field.CanDragOff = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("dragToColumn"))
        {
            field.CanDragToColumn = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("dragToData"))
        {
            field.CanDragToData = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("dragToPage"))
        {
            field.CanDragToPage = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("dragToRow"))
        {
            field.CanDragToRow = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showNewItemsOnRefresh"))
        {
            // Stored inverted: showNewItemsOnRefresh="1" sets ShowNewItemsOnRefresh to false, and
            // "0" sets it to true.
            field.ShowNewItemsOnRefresh = !XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("includeNewItemsInFilter"))
        {
            field.ShowNewItemsInFilter = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("insertBlankRow"))
        {
            field.ShowBlankRow = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("insertPageBreak"))
        {
            field.ShowPageBreak = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("itemPageCount"))
        {
            field.ItemsPerPage = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("measureFilter"))
        {
            field.IsMeasureField = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("multipleItemSelectionAllowed"))
        {
            field.IsMultiSelected = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("outline"))
        {
            // Any pivot field carrying an outline attribute, whatever its value, turns an Outline
            // or Compact table layout into Tabular. Because pivotFields are read after the root
            // attributes, this overrides the choice made in ReadPivotTable; a table with
            // outline="1" and one field with outline="0" ends up Tabular.
            field.ShowOutline = XmlConvert.ToBoolean(reader.Value);
            if (table.Options.RowLayout == PivotTableLayoutType.Outline || table.Options.RowLayout == PivotTableLayoutType.Compact)
            {
                table.Options.RowLayout = PivotTableLayoutType.Tabular;
            }
        }

        if (reader.MoveToAttribute("subtotalTop"))
        {
            field.SubtotalTop = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showAll"))
        {
            field.IsShowAllItems = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showDropDowns"))
        {
            field.ShowDropDown = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showPropAsCaption"))
        {
            field.ShowPropAsCaption = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showPropTip"))
        {
            field.ShowToolTip = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("sortType"))
        {
            // sortType is parsed with ignoreCase true, so ascending and Ascending both match a
            // PivotFieldSortType member of that name; an unknown name throws.
            field.SortType = (PivotFieldSortType)Enum.Parse(typeof(PivotFieldSortType), reader.Value, true);
        }

        if (reader.MoveToAttribute("caption"))
        {
            field.Caption = reader.Value;
        }

        if (reader.MoveToAttribute("dataField"))
        {
            field.DataField = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("numFmtId"))
        {
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("dataSourceSort"))
        {
            field.IsDataSourceSorted = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("allDrilled"))
        {
            field.IsAllDrilled = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("defaultAttributeDrillState"))
        {
            field.IsDefaultDrill = XmlConvert.ToBoolean(reader.Value);
        }

        // Analysis child elements.
        reader.Read();
        // After the Read onto the first child, items must come before autoSortScope to be read:
        // each helper returns false without moving the reader when it is not on its own element.
        bool hasChildren = ReadPivotItems(reader, field);
        hasChildren |= ReadAutoSortScope(reader, field);
        if (hasChildren)
        {
            // The extra Read runs only when one of the two helpers consumed an element.
            reader.Read();
        }

        // Read remaining elements.
        while (reader.NodeType != XmlNodeType.None)
        {
            // Scans forward node by node and returns on the next pivotField start tag or a
            // pivotField end tag in the SpreadsheetML main namespace, so same-named elements from
            // extension namespaces do not stop it; NodeType None ends the scan at the end of
            // input.
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "pivotField" && reader.NamespaceURI == @"http://schemas.openxmlformats.org/spreadsheetml/2006/main")
                {
                    return;
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (reader.LocalName == "pivotField" && reader.NamespaceURI == @"http://schemas.openxmlformats.org/spreadsheetml/2006/main")
                {
                    return;
                }
            }

            reader.Read();
        }
    }

    /// <summary>
    /// Read pivotField:autoSortScope
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="field"></param>
    /// <returns></returns>
    private static bool ReadAutoSortScope(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }

        // A guard that returns false without moving the reader, so ReadPivotField can try the next
        // element at the same position.
        if (reader.LocalName != "autoSortScope")
        {
            return false;
        }

        if (field == null)
        {
            throw new ArgumentException("field is null");
        }

        // autoSortScope is not parsed; the field keeps the returned stream in PreservedAutoSort.
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        field.PreservedAutoSort = stream;
        return true;
    }

    /// <summary>
    /// Read pivotField:items
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="field"></param>
    /// <returns></returns>
    private static bool ReadPivotItems(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }

        // Returns false without moving the reader when the current node is not items, as with
        // ReadAutoSortScope.
        if (reader.LocalName != "items")
        {
            return false;
        }

        if (field == null)
        {
            throw new ArgumentException("field is null");
        }

        reader.Read();
        // position counts only item elements, starting at 0 in document order; it becomes the
        // value side of the field's ItemIndexs map.
        int index = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "item")
            {
                ReadPivotItem(reader, field, index);
                index++;
            }

            // ReadPivotItem only moves between attributes, so this Read steps past each item start
            // tag, as well as past whitespace and other nodes.
            reader.Read();
        }

        // Consumes the closing items tag and reports to ReadPivotField that a child element was
        // read.
        reader.Read();
        return true;
    }

    /// <summary>
    /// Read items:item
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="field"></param>
    /// <param name="position"></param>
    private static void ReadPivotItem(XmlReader reader, XlsPivotField field, int position)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (field == null)
        {
            throw new ArgumentException("field is null");
        }

        // An item with no x attribute is recorded under index 0, and hasOptions stays false unless
        // at least one option attribute is present.
        int itemIndex = 0;
        bool hasOptions = false;
        PivotItemOptions itemOptions = new PivotItemOptions();

        if (reader.MoveToAttribute("x"))
        {
            itemIndex = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("sd"))
        {
            hasOptions = true;
            itemOptions.SetShowDetails(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("f"))
        {
            hasOptions = true;
            itemOptions.SetCalculated(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("m"))
        {
            hasOptions = true;
            itemOptions.SetMissing(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("c"))
        {
            hasOptions = true;
            itemOptions.SetHasChildItems(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("d"))
        {
            hasOptions = true;
            // Both d and e call SetExpanded; e is read later, so it wins when both are present.
            itemOptions.SetExpanded(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("n"))
        {
            hasOptions = true;
            itemOptions.SetName(reader.Value);
        }

        if (reader.MoveToAttribute("s"))
        {
            hasOptions = true;
            itemOptions.SetHasStringValue(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("h"))
        {
            hasOptions = true;
            itemOptions.SetHidden(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("e"))
        {
            hasOptions = true;
            itemOptions.SetExpanded(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("t"))
        {
            // A t attribute overrides x and stores the item under -1, which the report-filter code
            // in ReadPivotTable skips.
            itemIndex = -1;
            hasOptions = true;
            string itemType = reader.Value;
            if (itemType == "default")
            {
                // default is turned into defaultValue before parsing, so that value maps to the
                // XLSXPivotItemType member named defaultValue; other values such as sum are parsed
                // unchanged. Parsing is case-sensitive and the result is cast to PivotItemType by
                // number.
                itemType += "Value";
            }

            itemOptions.SetItemType((PivotItemType)Enum.Parse(typeof(XLSXPivotItemType), itemType, false));
        }

        // The first item with a given index wins and later duplicates are dropped completely,
        // including their ItemIndexs entry. For example when t="sum" and t="default" items both
        // map to -1, only the sum item is recorded.
        if (field.ItemOptions.ContainsKey(itemIndex))
        {
            return;
        }

        if (hasOptions)
        {
            // Items with option attributes keep a PivotItemOptions object; plain items get an
            // entry through AddItemOption with no options of their own.
            field.SetItemOption(itemIndex, itemOptions);
        }
        else
        {
            field.AddItemOption(itemIndex);
        }

        // Maps the cache index to the item's position in the items list; <item x="3"/> as the
        // first item gives ItemIndexs[3] = 0.
        field.ItemIndexs.Add(itemIndex, position);
    }

    /// <summary>
    /// Read the subtotal attributes of a pivot field.
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    public static SubtotalTypes ReadSubtotals(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }

        // Starts from Default; defaultSubtotal="0" switches to None, while defaultSubtotal="1" or
        // no attribute keeps Default.
        SubtotalTypes subtotals = SubtotalTypes.Default;

        if (reader.MoveToAttribute("defaultSubtotal"))
        {
            bool defaultSubtotal = XmlConvert.ToBoolean(reader.Value);
            if (!defaultSubtotal)
            {
                subtotals = SubtotalTypes.None;
            }
        }

        if (reader.MoveToAttribute("sumSubtotal"))
        {
            // Each flag is ORed into the result, and a false value ORs in SubtotalTypes.None. For
            // example defaultSubtotal="0" sumSubtotal="1" countSubtotal="1" gives None | Sum |
            // Count, while sumSubtotal="1" alone gives Default | Sum.
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Sum, reader.Value);
        }

        if (reader.MoveToAttribute("countASubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Counta, reader.Value);
        }

        if (reader.MoveToAttribute("avgSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Average, reader.Value);
        }

        if (reader.MoveToAttribute("maxSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Max, reader.Value);
        }

        if (reader.MoveToAttribute("minSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Min, reader.Value);
        }

        if (reader.MoveToAttribute("productSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Product, reader.Value);
        }

        if (reader.MoveToAttribute("countSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Count, reader.Value);
        }

        if (reader.MoveToAttribute("stdDevSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Stdev, reader.Value);
        }

        if (reader.MoveToAttribute("stdDevPSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Stdevp, reader.Value);
        }

        if (reader.MoveToAttribute("varSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Var, reader.Value);
        }

        if (reader.MoveToAttribute("varPSubtotal"))
        {
            subtotals |= ApplySubtotalFlag(SubtotalTypes.Varp, reader.Value);
        }

        return subtotals;
    }

    /// <summary>
    /// Read subtotal, if the subtotal is true, returns given type, otherwise returns SubtotalTypes.None.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static SubtotalTypes ApplySubtotalFlag(SubtotalTypes type, string value)
    {
        // Uses XmlConvert.ToBoolean, so only true, false, 1 or 0 are accepted and any other text
        // throws FormatException.
        if (System.Xml.XmlConvert.ToBoolean(value))
        {
            return type;
        }
        else
        {
            return SubtotalTypes.None;
        }
    }

    #endregion

    #region RRPivotTableDefinition

    /// <summary>
    /// Read rowFields
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadRowFields(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // A guard that returns without moving the reader when it is not on rowFields.
        if (reader.LocalName != "rowFields")
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "field")
            {
                // -1 is kept when x is absent; any value other than DataFieldIndex is used as a
                // position in PivotFields, so row fields are added in document order.
                int value = -1;
                if (reader.MoveToAttribute("x"))
                {
                    value = XmlConvert.ToInt32(reader.Value);
                }

                if (value != DataFieldIndex)
                {
                    table.PivotRowFields.Add(table.PivotFields[value]);
                }
                else
                {
                    table.ShowDataFieldInRow = true;
                }

                // field elements have no children here, so one Read moves past each; other nodes
                // are skipped whole.
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the closing rowFields tag.
        reader.Read();
    }

    /// <summary>
    /// Read rowItems
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadRowItems(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "rowItems")
        {
            return;
        }

        // rowItems is not parsed; the table keeps the returned stream in RowItemsStream.
        table.RowItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Read colFields
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadColFields(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "colFields")
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "field")
            {
                if (reader.MoveToAttribute("x"))
                {
                    // Column field indexes are stored in document order as Int16 through
                    // Convert.ToInt16. Unlike rowFields, DataFieldIndex gets no special handling
                    // here and is stored like any other index.
                    table.ColFieldsOrder.Add(Convert.ToInt16(reader.Value));
                }
            }

            // Every node, whether field or not, is stepped over with a single Read, so a non-empty
            // child element would be walked into.
            reader.Read();
        }

        reader.Read();
    }

    /// <summary>
    /// Read colItems
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadColItems(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "colItems")
        {
            return;
        }

        // colItems is kept unparsed in ColumnItemsStream, in the same way as rowItems.
        table.ColumnItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Read pageFields
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadPageFields(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "pageFields")
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "pageField")
            {
                // ReadPageField only moves between attributes, so the Read below steps past the
                // pageField start tag.
                ReadPageField(reader, table);
            }

            reader.Read();
        }

        reader.Read();
    }

    /// <summary>
    /// Read pageField
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadPageField(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        PivotTableFields fields = table.PivotFields;
        XlsPivotField field = null;
        // fld defaults to 0 when absent, so such a page field updates the first pivot field.
        int fieldIndex = 0;

        if (reader.MoveToAttribute("fld"))
        {
            fieldIndex = XmlConvert.ToInt32(reader.Value);
        }

        field = fields[fieldIndex];
        // Writes the index back onto the existing pivot field; ReadPivotTable later uses
        // FieldIndex to look the field up again when building report filters.
        field.FieldIndex = fieldIndex;

        if (reader.MoveToAttribute("name"))
        {
            field.Name = reader.Value;
        }

        if (reader.MoveToAttribute("cap"))
        {
            field.Cap = reader.Value;
        }

        if (reader.MoveToAttribute("item"))
        {
            // ItemIndex is set only when item is present; ReadPivotTable treats -1 as no single
            // item, showing "(All)".
            field.ItemIndex = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("hier"))
        {
            // The field is added to PivotPageFields only when a hier attribute is present; name,
            // cap and item are written onto the pivot field either way.
            field.Hierarchy = XmlConvert.ToInt32(reader.Value);
            table.PivotPageFields.Add(field);
        }
    }

    /// <summary>
    /// Read pivotTableStyleInfo
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadStyleInfo(XmlReader reader, XlsPivotTable table)
    {
        string styleValue = null;

        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.MoveToAttribute("name"))
        {
            styleValue = reader.Value;
            // Enum.IsDefined is case-sensitive, so only an exact member name becomes BuiltInStyle;
            // any other name, including a built-in name in different case, is kept as
            // CustomTableStyleName.
            if (Enum.IsDefined(typeof(PivotBuiltInStyles), styleValue))
            {
                table.BuiltInStyle = (PivotBuiltInStyles)Enum.Parse(typeof(PivotBuiltInStyles), styleValue, false);
            }
            else
            {
                table.CustomTableStyleName = styleValue;
            }
        }

        if (reader.MoveToAttribute("showRowHeaders"))
        {
            table.ShowRowHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showColHeaders"))
        {
            table.ShowColHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showRowStripes"))
        {
            table.ShowRowStripes = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showColStripes"))
        {
            table.ShowColStripes = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showLastColumn"))
        {
            table.ShowLastCol = XmlConvert.ToBoolean(reader.Value);
        }

        // pivotTableStyleInfo carries only attributes, so one Read moves past it.
        reader.Read();
    }

    /// <summary>
    /// Read pivotHierarchies
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadPivotHierarchies(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // A guard that returns without moving the reader when it is not on pivotHierarchies.
        if (reader.LocalName != "pivotHierarchies")
        {
            return;
        }

        // PreservedElements
        if (table.PreservedElements != null)
        {
            // When PreservedElements exists, the element is kept as a stream under
            // pivotHierarchies; MoveToElement is a precaution in case the reader sits on an
            // attribute node.
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            table.PreservedElements.Add("pivotHierarchies", stream);
        }
    }

    /// <summary>
    /// Read filters
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadFilters(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "filters")
        {
            return;
        }

        // PreservedElements
        if (table.PreservedElements != null)
        {
            // filters is handled like pivotHierarchies: kept unparsed under its element name, and
            // only when PreservedElements exists.
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            table.PreservedElements.Add("filters", stream);
        }
    }

    #endregion

    #region RRPivotRecords

    /// <summary>
    /// Read dataFields
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadDataFields(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "dataFields")
        {
            return;
        }

        // Parsed data fields are appended to the table's existing DataFields collection in
        // document order.
        PivotDataFields dataFields = table.DataFields;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "dataField")
            {
                PivotDataField dataField = ReadDataField(reader, table);
                dataFields.Add(dataField);
            }

            // Steps on after each node; for a dataField this follows whatever position
            // ReadDataField left the reader in.
            reader.Read();
        }

        // Consumes the closing dataFields tag.
        reader.Read();
    }

    /// <summary>
    /// Read dataField
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    /// <returns></returns>
    private static PivotDataField ReadDataField(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // Read before the attribute lookups, since IsEmptyElement is only meaningful while the
        // reader sits on the element node itself.
        bool isEmptyElement = reader.IsEmptyElement;

        // Attributes
        CastProxyBase cacheFieldCollection = table.Cache.CacheFields;
        string strFormlua = null;
        SubtotalTypes subtotalType = SubtotalTypes.Default;
        int index = 0;

        if (reader.MoveToAttribute("fld"))
        {
            // fld defaults to 0, and the value selects the cache field that the data field is
            // built on.
            index = XmlConvert.ToInt32(reader.Value);
        }

        // Each data field gets a fresh XlsPivotField wrapping the cache field rather than sharing
        // the table's pivot field, so numFmtId below sets the format on this new object only.
        XlsPivotField field = new XlsPivotField(cacheFieldCollection.GetField(index), table);

        if (reader.MoveToAttribute("name"))
        {
            // The name attribute is passed as the first PivotDataField constructor argument.
            strFormlua = reader.Value;
        }

        if (reader.MoveToAttribute("numFmtId"))
        {
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("subtotal"))
        {
            // subtotal is parsed by name through PivotSubtotalTypes2007, case-sensitively, and
            // cast to SubtotalTypes by number; without the attribute it stays Default.
            subtotalType = (SubtotalTypes)Enum.Parse(typeof(PivotSubtotalTypes2007), reader.Value, false);
        }

        PivotDataField dataField = new PivotDataField(strFormlua, subtotalType, field);

        if (reader.MoveToAttribute("showDataAs"))
        {
            dataField.ShowDataAs = dataField.ParseShowDataAs(reader.Value);
        }

        if (reader.MoveToAttribute("baseField"))
        {
            dataField.BaseField = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("baseItem"))
        {
            int baseItem = 0;
            // A baseItem that is not a valid 32-bit integer is stored as 0 instead of throwing.
            if (int.TryParse(reader.Value, out baseItem))
            {
                dataField.BaseItem = baseItem;
            }
            else
            {
                dataField.BaseItem = 0;
            }
        }

        if (isEmptyElement)
        {
            // An empty dataField returns with the reader still on its attributes; ReadDataFields'
            // next Read moves past it.
            return dataField;
        }

        // Analysis elements.
        reader.Read();
        // Only extLst child elements are read; every other child is skipped whole, and the loop
        // stops at the closing dataField tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            if (reader.NodeType == XmlNodeType.Element && localName != null && localName == "extLst")
            {
                ReadDataFieldExtensionList(reader, dataField);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the closing dataField tag.
        reader.Read();
        return dataField;
    }

    /// <summary>
    /// Read dataField:extLst
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="dataField"></param>
    private static void ReadDataFieldExtensionList(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != "extLst")
        {
            // Throws when called off an extLst element; ReadDataField only calls it after checking
            // the name.
            throw new ArgumentException("reader");
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            if (reader.NodeType == XmlNodeType.Element && localName != null && localName == "ext")
            {
                // Only ext elements are read; other children are skipped whole.
                ReadDataFieldExtension(reader, dataField);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the closing tag that ended the loop.
        reader.Read();
    }

    /// <summary>
    /// Read dataField:extLst:ext
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="dataField"></param>
    private static void ReadDataFieldExtension(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != "ext")
        {
            throw new ArgumentException("reader");
        }

        // Moves from ext to its first child; only when that child is self-closing is its
        // pivotShowAs attribute passed to ParseShowDataAs and the reader stepped past it.
        reader.Read();
        if (reader.IsEmptyElement)
        {
            reader.MoveToAttribute("pivotShowAs");
            dataField.ParseShowDataAs(reader.Value);
            reader.Read();
        }
    }

    /// <summary>
    /// Read conditionalFormats
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    private static void ReadConditionalFormats(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        if (reader.LocalName != "conditionalFormats")
        {
            return;
        }

        // Parsed formats are appended to the table's existing conditional format collection.
        PivotConditionalFormatCollection conditionalFormats = table.PivotConditionalFormats;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "conditionalFormat")
            {
                PivotConditionalFormat conditionalFormat = ReadConditionalFormat(reader, table);

                // Add to pivot table conditional format.
                conditionalFormats.Add(conditionalFormat);
            }
            else
            {
                // Whitespace and elements other than conditionalFormat are skipped whole.
                reader.Skip();
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Parse conditional format.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="table"></param>
    /// <returns></returns>
    private static PivotConditionalFormat ReadConditionalFormat(XmlReader reader, XlsPivotTable table)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (table == null)
        {
            throw new ArgumentNullException("table is null");
        }

        // Read before the attribute lookups, since IsEmptyElement is only meaningful while the
        // reader is on the element node.
        bool isEmptyElement = reader.IsEmptyElement;

        PivotConditionalFormat conditionalFormat = new PivotConditionalFormat();

        // Priority
        if (reader.MoveToAttribute("priority"))
        {
            conditionalFormat.Priority = XmlConvert.ToInt32(reader.Value);
        }

        // Scope - attribute
        if (reader.MoveToAttribute("scope"))
        {
            // Compared in lower case: data maps to DataFields, field to Intersections, and any
            // other value to Selections.
            string scope = reader.Value.ToLower();
            if (scope == "data")
            {
                conditionalFormat.Scope = ConditionalFormatScope.DataFields;
            }
            else if (scope == "field")
            {
                conditionalFormat.Scope = ConditionalFormatScope.Intersections;
            }
            else
            {
                conditionalFormat.Scope = ConditionalFormatScope.Selections;
            }
        }

        // Type - attribute
        if (reader.MoveToAttribute("type"))
        {
            // all, column and row map to their TopNType; any other value, or a missing type
            // attribute, gives None.
            string type = reader.Value.ToLower();
            if (type == "all")
            {
                conditionalFormat.TopNType = ConditionalTopNType.All;
            }
            else if (type == "column")
            {
                conditionalFormat.TopNType = ConditionalTopNType.Column;
            }
            else if (type == "row")
            {
                conditionalFormat.TopNType = ConditionalTopNType.Row;
            }
            else
            {
                conditionalFormat.TopNType = ConditionalTopNType.None;
            }
        }
        else
        {
            conditionalFormat.TopNType = ConditionalTopNType.None;
        }

        if (!isEmptyElement)
        {
            reader.Read();
            // Reads child elements only while the reader sits on an element, so the loop stops at
            // the first whitespace node or the closing tag.
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "extLst")
                {
                    // A new rule collection is attached before the extension list is read,
                    // replacing any collection from an earlier extLst in the same format.
                    conditionalFormat.PivotConditionalFormatExtensionList = new ConditionalFormatRuleCollection();
                    ReadConditionalFormatExtendChildren(reader, conditionalFormat);
                }
                else if (reader.LocalName == "pivotAreas")
                {
                    // pivotAreas is kept on the format as an unparsed stream.
                    Stream stream = ShapeParser.ReadNodeAsStream(reader);
                    conditionalFormat.PivotAreas = stream;
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // Moves past the closing conditionalFormat tag, or past the start tag of an empty element.
        reader.Read();
        return conditionalFormat;
    }

    /// <summary>
    /// PivotConditionalFormat:extLst
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="format"></param>
    private static void ReadConditionalFormatExtendChildren(XmlReader reader, PivotConditionalFormat format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader is null");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format is null");
        }

        // A guard that returns without moving the reader when it is not on extLst.
        if (reader.LocalName != "extLst")
        {
            return;
        }

        ConditionalFormatRuleCollection extensions = format.PivotConditionalFormatExtensionList;
        // The settings object is created before the loop and filled by
        // PivotCacheReader2.ReadPivotAreaAxis for ext elements, then added to the format's
        // extension list.
        PivotFieldSettings extension = new PivotFieldSettings(null);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "ext")
            {
                PivotCacheReader2.ReadPivotAreaAxis(reader, extension);
                extensions.Add(extension);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the closing extLst tag.
        reader.Read();
    }

    #endregion

    #region supporting

    /// <summary>
    /// Sort key that orders by Key first and uses Rank only to break ties, both compared with the
    /// instance's KeyComparer.
    /// </summary>
    private class SortKey : IComparable
    {
        public object Key;
        public int Rank;

        /// <summary>
        /// Each instance starts with its own FallbackComparer, which can be replaced per key.
        /// </summary>
        public IComparer KeyComparer = new SortKey.FallbackComparer();

        public int CompareTo(object obj)
        {
            SortKey other = obj as SortKey;
            // Starts at 1, so comparing against null or a non-SortKey object reports this key as
            // greater.
            int result = 1;

            if (other != null)
            {
                result = KeyComparer.Compare(Key, other.Key);
                if (result == 0)
                {
                    // Rank is boxed and compared with the same comparer, giving numeric order;
                    // keys "A" with ranks 2 and 5 compare as less than zero.
                    result = KeyComparer.Compare(Rank, other.Rank);
                }
            }

            return result;
        }

        internal class FallbackComparer : IComparer
        {
            /// <summary>
            /// Comparer&lt;object&gt;.Default orders null before any value and otherwise uses
            /// IComparable on the first argument.
            /// </summary>
            private IComparer defaultComparer = Comparer<object>.Default;

            public int Compare(object x, object y)
            {
                int result;
                try
                {
                    // Throws ArgumentException when the values cannot be compared, for example a
                    // string against a number or two objects without IComparable.
                    result = defaultComparer.Compare(x, y);
                }
                catch
                {
                    // On failure the difference of the two hash codes is used, which gives an
                    // order not related to the values themselves.
                    result = x.GetHashCode() - y.GetHashCode();
                }

                return result;
            }
        }
    }

    #endregion
}
