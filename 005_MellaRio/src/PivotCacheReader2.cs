/*
 * Parses an Open XML pivot cache definition into an XlsPivotCache by walking a forward-only
 * XmlReader. ReadPivotCacheDefinition reads the root attributes, then sends each child element to
 * a matching reader method. Cache fields, with their shared items and grouping, become
 * XlsPivotCacheField entries, and calculated items become builders attached to fields. Source,
 * OLAP and extension elements this code does not model are kept as raw streams in
 * PreservedElements or ExtStream. Each method expects the reader on the element it handles and
 * moves it past that element, so the order of Read calls is part of every method's contract.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Stateless static helpers; the only state passed between them is the reader's position and the
/// pivot cache being filled.
/// </summary>
internal class PivotCacheReader2
{
    #region ReadByExcel

    /// <summary>
    /// Expects the reader on the pivotCacheDefinition root element. On return, relId holds the
    /// relationship id found on the root, or null.
    /// </summary>
    public static void ReadPivotCacheDefinition(XmlReader reader, XlsPivotCache pivotCache, IWorkbook book, string filePath, RelationsCollection relations, out string relId)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");
        if (book == null)
            throw new ArgumentNullException("book");

        // Set before the early return below, so a skipped parse still returns relId as null.
        relId = null;
        XlsWorkbook workBook = book as XlsWorkbook;
        // When the workbook is told not to parse pivot tables, the whole definition element is
        // captured as a stream and nothing is put on the cache.
        if (workBook.Options == ExcelParseOptions.DoNotParsePivotTable)
        {
            workBook.PreservesPivotCache.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }

        // The r:id attribute lives in the relationships namespace, so the two-argument
        // MoveToAttribute overload is needed.
        if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
        {
            pivotCache.RelationId = reader.Value;
            relId = reader.Value;
        }
        if (reader.MoveToAttribute("refreshedDate"))
        {
            double refreshDate = XmlConvert.ToDouble(reader.Value);
            pivotCache.RefreshDate = UtilityMethods.ConvertNumberToDateTime(refreshDate);
        }
        // Absent boolean attributes read as false; saveData below is the one that defaults to true
        // when absent.
        pivotCache.IsBackgroundQuery = ReadAttributeAsBool(reader, "backgroundQuery");
        pivotCache.CreatedVersion = ReadAttributeAsInt(reader, "createdVersion");
        pivotCache.EnableRefresh = ReadAttributeAsBool(reader, "enableRefresh");
        pivotCache.IsInvalidData = ReadAttributeAsBool(reader, "invalid");
        pivotCache.MinRefreshableVersion = ReadAttributeAsInt(reader, "minRefreshableVersion");
        pivotCache.IsOptimizedCache = ReadAttributeAsBool(reader, "optimizeMemory");
        if (reader.MoveToAttribute("refreshedBy"))
        {
            pivotCache.RefreshedBy = reader.Value;
        }
        if (reader.MoveToAttribute("refreshedDate"))
        {
            double oaDate = XmlConvert.ToDouble(reader.Value);
            pivotCache.RefreshDate = DateTime.FromOADate(oaDate);
        }
        pivotCache.RefreshedVersion = ReadAttributeAsInt(reader, "refreshedVersion");
        pivotCache.IsRefreshOnLoad = ReadAttributeAsBool(reader, "refreshOnLoad");
        pivotCache.IsSaveData = ReadAttributeAsBool(reader, "saveData", true);
        pivotCache.SupportAdvancedDrill = ReadAttributeAsBool(reader, "supportAdvancedDrill");
        pivotCache.IsSupportSubQuery = ReadAttributeAsBool(reader, "supportSubquery");
        pivotCache.IsUpgradeOnRefresh = ReadAttributeAsBool(reader, "upgradeOnRefresh");
        // After the MoveToAttribute calls the reader sits on an attribute, and Read moves it to
        // the first node after the root's start tag.
        reader.Read();

        // Each case must leave the reader on the next sibling or on the root end tag, or the loop
        // would stall or skip elements.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            switch (reader.LocalName)
            {
                case "cacheSource":
                    ReadPivotSource(reader, pivotCache, book, relations);
                    break;
                case "cacheFields":
                    ReadCacheFieldDefinitions(reader, pivotCache);
                    break;
                case "calculatedItems":
                    ReadCalculatedItems(reader, pivotCache.CacheFields);
                    break;
                case "cacheHierarchies":
                    ReadCacheHierarchies(reader, pivotCache);
                    break;
                case "kpis":
                    ReadKpis(reader, pivotCache);
                    break;
                case "dimensions":
                    ReadDimensions(reader, pivotCache);
                    break;
                case "measureGroups":
                    ReadMeasureGroups(reader, pivotCache);
                    break;
                case "maps":
                    ReadMaps(reader, pivotCache);
                    break;
                // WriteNode copies the whole extLst subtree into the stream and advances the
                // reader past it.
                case "extLst":
                    {
                        MemoryStream stream = new MemoryStream();
                        XmlWriter writer = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
                        writer.WriteNode(reader, false);
                        writer.Flush();
                        pivotCache.ExtStream = stream;
                    }
                    break;
                default:
                    // Unknown children are skipped whole, so later siblings are still reached.
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Expects the reader on cacheSource. If the type attribute is absent, SourceType keeps
    /// whatever value the cache already had.
    /// </summary>
    private static void ReadPivotSource(XmlReader reader, XlsPivotCache pivotCache, IWorkbook book, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");
        if (book == null)
            throw new ArgumentNullException("book");

        if (reader.MoveToAttribute("type"))
        {
            pivotCache.SourceType = ParseDataSourceType(reader.Value);
        }

        switch (pivotCache.SourceType)
        {
            case DataSourceType.Worksheet:
                // For worksheet sources, Read steps from the cacheSource attribute to its
                // worksheetSource child, which ReadRange parses.
                reader.Read();
                ReadRange(reader, pivotCache, book, relations);
                break;
            case DataSourceType.ExternalData:
                // No Read here: the reader is still on cacheSource, so the helper captures the
                // whole cacheSource element, not just its child.
                ReadExternalDataRelation(reader, pivotCache, book, relations);
                break;
            case DataSourceType.Consolidation:
                ReadConsolidation(reader, pivotCache, book, relations);
                break;
            case DataSourceType.ScenarioPivotTable:
                // Scenario sources carry no parsed content; one Read steps inside cacheSource so
                // the check below can finish it.
                reader.Read();
                break;
        }

        // Returns from any attribute to the element. If the reader is then on a cacheSource node,
        // typically its end tag after a worksheet source, one Read moves past it to the next
        // sibling.
        reader.MoveToElement();
        if (reader.LocalName == "cacheSource")
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Keeps the consolidation source raw under the "consolidation" key. Nothing is stored when
    /// PreservedElements is null.
    /// </summary>
    private static void ReadConsolidation(XmlReader reader, XlsPivotCache pivotCache, IWorkbook book, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");
        if (book == null)
            throw new ArgumentNullException("book");

        if (pivotCache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("consolidation", stream);
        }
    }

    /// <summary>
    /// Keeps the external source raw under the "externalData" key. Nothing is stored when
    /// PreservedElements is null.
    /// </summary>
    private static void ReadExternalDataRelation(XmlReader reader, XlsPivotCache pivotCache, IWorkbook book, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");
        if (book == null)
            throw new ArgumentNullException("book");

        if (pivotCache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("externalData", stream);
        }
    }

    /// <summary>
    /// Expects the reader on worksheetSource. Handles three forms in priority order: a relationship
    /// id, a defined name, or a ref plus sheet pair.
    /// </summary>
    private static void ReadRange(XmlReader reader, XlsPivotCache pivotCache, IWorkbook book, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");
        if (book == null)
            throw new ArgumentNullException("book");

        XlsWorkbook workBook = book as XlsWorkbook;
        IXLSRange range = null;
        string relationId = null;
        string reference = null;
        string name = null;
        string sheetName = null;

        if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
        {
            relationId = reader.Value;
        }
        if (reader.MoveToAttribute("ref"))
        {
            reference = reader.Value;
        }
        if (reader.MoveToAttribute("name"))
        {
            name = reader.Value;
        }
        if (reader.MoveToAttribute("sheet"))
        {
            sheetName = reader.Value;
        }

        // A relationship id points the source at another part, so the relation and the raw element
        // are kept for saving back, and SourceRange stays null.
        if (relationId != null)
        {
            pivotCache.RelationId = relationId;
            pivotCache.PreservedExtenalRelation = relations[relationId];
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("worksheetSource", stream);
        }
        else if (name != null)
        {
            // An unknown name leaves range null, but RangeName is still recorded so the name
            // survives.
            INamedRange namedRange = book.Names[name];
            if (namedRange != null)
            {
                range = namedRange.RefersToRange;
            }
            pivotCache.RangeName = name;
        }
        else
        {
            // A reference such as "A1:D10" is parsed with the chart formula parser, and its first
            // token is turned into a range on the named sheet.
            FormulaUtil fUtil = workBook.DataHolder.GetParsedFormulaHolder().GetFormulaUtil();
            Ptg[] ptgs = fUtil.ParseChart(reference);
            FormulaToken2 token = ptgs[0] as FormulaToken2;
            IWorksheet sheet = book.Worksheets[sheetName];
            if (sheet != null)
            {
                range = token.GetRange(book, sheet);
            }
            else
            {
                reader.MoveToElement();
                Stream stream = ShapeParser.ReadNodeAsStream(reader);
                pivotCache.PreservedElements.Add("worksheetSource", stream);
            }
        }

        pivotCache.SourceRange = range;
        // worksheetSource is normally empty, so one Read from its attribute lands on the
        // cacheSource end tag. ReadPivotSource relies on this.
        if (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Fields are added to CacheFields in document order, so a field's index equals its position in
    /// cacheFields; fieldGroup base indexes depend on this.
    /// </summary>
    private static void ReadCacheFieldDefinitions(XmlReader reader, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");
        if (reader.LocalName != "cacheFields")
            throw new XmlException("Unexpected xml tag.");

        // An empty cacheFields element has no end tag, so one Read steps past it.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "cacheField")
                {
                    XlsPivotCacheField field = new XlsPivotCacheField();
                    // The field is added only after ReadCacheField returns. While its fieldGroup
                    // is parsed, CacheFields.GetCount() therefore equals this field's own index.
                    ReadCacheField(reader, field, pivotCache);
                    pivotCache.CacheFields.Add(field);
                }
                // Moves past the cacheField end tag, or past an empty cacheField, which
                // ReadCacheField leaves unread.
                reader.Read();
            }
        }
        // Steps past the cacheFields end tag.
        reader.Read();
    }

    /// <summary>
    /// Reads one cacheField element. Absent optional attributes leave the field's properties
    /// unchanged, and an absent databaseField reads as false.
    /// </summary>
    private static void ReadCacheField(XmlReader reader, XlsPivotCacheField field, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (field == null)
            throw new ArgumentNullException("field");

        if (reader.MoveToAttribute("name"))
        {
            field.Name = reader.Value;
        }
        field.IsDataBaseField = ReadAttributeAsBool(reader, "databaseField");
        if (reader.MoveToAttribute("formula"))
        {
            field.Formula = reader.Value;
        }
        if (reader.MoveToAttribute("numFmtId"))
        {
            // numFmtId is stored as a 16-bit value, so ids above 32767 make XmlConvert throw.
            field.NumFormatIndex = XmlConvert.ToInt16(reader.Value);
        }
        if (reader.MoveToAttribute("memberPropertyField"))
        {
            field.MemberPropertyField = ReadAttributeAsInt(reader, "memberPropertyField");
        }
        if (reader.MoveToAttribute("caption"))
        {
            field.Caption = reader.Value;
        }
        if (reader.MoveToAttribute("hierarchy"))
        {
            field.Hierarchy = ReadAttributeAsInt(reader, "hierarchy");
        }
        if (reader.MoveToAttribute("level"))
        {
            field.Level = ReadAttributeAsInt(reader, "level");
        }
        reader.MoveToElement();

        // An empty cacheField is left under the reader; the caller's Read moves past it.
        if (reader.IsEmptyElement)
            return;

        // Children are taken in schema order: sharedItems, then fieldGroup. Each helper returns at
        // once if the reader is not on its element.
        reader.Read();
        ReadSharedItems(reader, field);
        ReadCacheFieldItem(reader, field, pivotCache);
        // Any other child still under the reader, such as an extension element, is skipped so the
        // caller can reach the cacheField end tag.
        if (reader.LocalName != "cacheField")
        {
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds the field's PivotDataType flags from the contains* attributes, then loads each shared
    /// item in order. For example, containsNumber="1" with containsInteger="1" gives Number |
    /// Integer.
    /// </summary>
    private static void ReadSharedItems(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (field == null)
            throw new ArgumentNullException("field");
        if (reader.LocalName != "sharedItems")
            return;

        PivotDataType dataType = default(PivotDataType);
        if (ReadAttributeAsBool(reader, "containsBlank"))
            dataType |= PivotDataType.Blank;
        if (ReadAttributeAsBool(reader, "containsNumber"))
            dataType |= PivotDataType.Number;
        if (ReadAttributeAsBool(reader, "containsDate"))
            dataType |= PivotDataType.Date;
        if (ReadAttributeAsBool(reader, "containsString"))
            dataType |= PivotDataType.String;
        if (ReadAttributeAsBool(reader, "containsInteger"))
            dataType |= PivotDataType.Integer;
        if (ReadAttributeAsBool(reader, "containsLongText"))
            dataType |= PivotDataType.LongText;

        field.DataType = dataType;
        reader.MoveToElement();
        // Steps inside only when there are children. An empty element leaves the reader on
        // sharedItems, and the check below catches that.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
        }

        string value = null;
        field.IsParsed = false;
        // Still on a sharedItems node means there are no items, either an empty element or an
        // immediate end tag, so one Read moves past it.
        if (reader.LocalName == "sharedItems")
        {
            reader.Read();
            return;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string itemType = reader.LocalName;
            if (reader.MoveToAttribute("v"))
            {
                value = reader.Value;
                field.IsParsed = true;
            }

            switch (itemType)
            {
                case "n":
                    // A combined flags value prints as a list such as "Number, Integer", so the
                    // text check spots the Integer flag. For example, "5" is stored as int 5 and
                    // "2.5" falls back to double 2.5.
                    if (field.DataType.ToString().Contains(PivotDataType.Integer.ToString()))
                    {
                        int intValue;
                        double doubleValue;
                        if (int.TryParse(value, out intValue))
                            field.AddItem(intValue);
                        else if (double.TryParse(value, out doubleValue))
                            field.AddItem(doubleValue);
                        else
                            field.AddItem(value);
                    }
                    else
                    {
                        // Without the Integer flag, numbers are parsed with the
                        // culture-independent XmlConvert and stored as double.
                        field.AddItem(XmlConvert.ToDouble(value));
                    }
                    break;
                case "s":
                    field.AddItem(value);
                    break;
                case "d":
                    DateTime date;
                    // reader.Value is the v attribute here, because the reader was moved onto it
                    // above.
                    if (DateTime.TryParse(reader.Value, out date))
                        field.AddItem(date);
                    else
                        field.AddItem(value);
                    break;
                case "b":
                    field.AddItem(XmlConvert.ToBoolean(value));
                    break;
                case "m":
                    // A missing-value item adds null and still counts as parsed.
                    field.IsParsed = true;
                    field.AddItem(null);
                    break;
                case "e":
                    field.AddItem(value);
                    break;
                default:
                    reader.Skip();
                    break;
            }
            reader.Read();
        }
        // Steps past the sharedItems end tag.
        reader.Read();
    }

    /// <summary>
    /// Reads a fieldGroup element, if present, into field.FieldGroup. par names a parent group
    /// field and base names the field this group is built on.
    /// </summary>
    public static void ReadCacheFieldItem(XmlReader reader, XlsPivotCacheField field, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "fieldGroup")
            return;
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        XlsPivotCacheField baseField = null;
        int parentIndex = -1;
        int baseIndex = -1;

        if (reader.MoveToAttribute("par"))
        {
            parentIndex = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute("base"))
        {
            baseIndex = XmlConvert.ToInt32(reader.Value);
            // Valid base values run from 0 to the current field count. For example, while the
            // third field (index 2) is read the count is 2: base="0" picks the first field,
            // base="2" means the field itself, and base="3" throws.
            if (baseIndex < 0 || baseIndex > pivotCache.CacheFields.GetCount())
                throw new XmlException("Unexpected xml tag.");
            if (baseIndex != pivotCache.CacheFields.GetCount())
                baseField = pivotCache.CacheFields.GetField(baseIndex);
            else
                baseField = field;
        }

        // With no par, the group is built on the base field, which is null when base is absent.
        // With par and base, the parent index is recorded as well. With par only, the field just
        // keeps the parent index, and no group or children are read.
        if (parentIndex == -1)
        {
            field.FieldGroup = new FieldGroupInfo(baseField);
        }
        else if (baseIndex != -1)
        {
            field.FieldGroup = new FieldGroupInfo(baseField, parentIndex);
        }
        else
        {
            field.ParentFeildGroupIndex = parentIndex;
            reader.Read();
            return;
        }

        // Children are read in schema order: discretePr, then rangePr, then groupItems.
        // ReadFieldGroup needs the FieldGroup created above.
        reader.Read();
        int[] fieldItems = ReadIndexArray(reader, field);
        ReadFieldGroup(reader, field);
        string[] groupItems = ReadStringArray(reader, field);
        // With both arrays, each discrete index is mapped to a group item. Otherwise only the
        // group item names are set.
        if (fieldItems != null && groupItems != null)
            field.FieldGroup.SetGroupItems(fieldItems, groupItems);
        else
            field.FieldGroup.SetGroupItems(groupItems);

        // ReadStringArray leaves the reader on the groupItems end tag. The first Read passes it
        // and the second passes the fieldGroup end tag.
        reader.Read();
        reader.Read();
    }

    /// <summary>
    /// Collects the v values of the x children of discretePr, for example x v="0" and x v="2" give
    /// [0, 2]. Returns null and does not move the reader when discretePr is absent.
    /// </summary>
    public static int[] ReadIndexArray(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader.LocalName != "discretePr")
            return null;

        List<int> fieldItem = new List<int>();
        // The loop starts on discretePr itself, whose name is not "x", so the first pass only
        // advances.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "x" && reader.MoveToAttribute("v"))
            {
                fieldItem.Add(XmlConvert.ToInt32(reader.Value));
            }
            reader.Read();
        }
        // Steps past the discretePr end tag.
        reader.Read();
        return fieldItem.ToArray();
    }

    /// <summary>
    /// Collects the v values of the s children of groupItems. It stops on the groupItems end tag
    /// without passing it, so the caller must Read past it.
    /// </summary>
    public static string[] ReadStringArray(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader.LocalName != "groupItems")
            return null;

        reader.Read();
        List<string> items = new List<string>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "s" && reader.MoveToAttribute("v"))
            {
                items.Add(reader.Value);
            }
            reader.Read();
        }
        return items.ToArray();
    }

    /// <summary>
    /// Copies the rangePr attributes into the field's group. Only attributes that are present are
    /// set, and the final Read assumes rangePr has no children.
    /// </summary>
    public static void ReadFieldGroup(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader.LocalName != "rangePr")
            return;

        FieldGroupInfo group = field.FieldGroup;
        if (reader.MoveToAttribute("autoStart"))
        {
            group.SetAutoStart(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("startDate"))
        {
            group.SetStartDate(Convert.ToDateTime(reader.Value));
        }
        if (reader.MoveToAttribute("startNum"))
        {
            group.SetStartNumber(XmlConvert.ToDouble(reader.Value));
        }
        if (reader.MoveToAttribute("groupBy"))
        {
            // groupBy is matched to the enum names ignoring case.
            group.SetGroupBy((PivotFieldGroupType)Enum.Parse(typeof(PivotFieldGroupType), reader.Value, true));
        }
        if (reader.MoveToAttribute("groupInterval"))
        {
            group.SetGroupInterval(XmlConvert.ToDouble(reader.Value));
        }
        if (reader.MoveToAttribute("endDate"))
        {
            group.SetEndDate(Convert.ToDateTime(reader.Value));
        }
        if (reader.MoveToAttribute("endNum"))
        {
            group.SetEndNumber(XmlConvert.ToDouble(reader.Value));
        }
        reader.Read();
    }

    /// <summary>
    /// Entry point for a records part; it reads from field position 0.
    /// </summary>
    public static void ReadCacheFields(XmlReader reader, XlsPivotCache pivotCache)
    {
        ReadCacheFieldList(reader, pivotCache, 0);
    }

    /// <summary>
    /// Expects the reader on the records root. fieldCount comes from the cache fields already
    /// loaded, so the definition must be parsed before the records.
    /// </summary>
    public static void ReadCacheFieldList(XmlReader reader, XlsPivotCache pivotCache, int startIndex)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        reader.Read();
        int fieldCount = pivotCache.CacheFields.GetCount();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "r")
            {
                ReadRecordValues(reader, pivotCache, startIndex, fieldCount);
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Encodes one r record as one byte per cache field, in child order. A record with more values
    /// than fields throws. For example, x v="1" followed by n v="3.5" with two fields gives [1,
    /// EncodeRecordValue(1, 3.5)].
    /// </summary>
    public static byte[] ReadRecordValues(XmlReader reader, XlsPivotCache pivotCache, int startIndex, int fieldCount)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        int index = 0;
        string value = null;
        byte[] datas = new byte[fieldCount];
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string itemType = reader.LocalName;
            if (index >= datas.Length)
                throw new XmlException("Unexpected xml tag.");
            if (reader.MoveToAttribute("v"))
            {
                value = reader.Value;
            }

            switch (itemType)
            {
                case "x":
                    // An x child holds an index into the field's shared items and is stored
                    // directly.
                    datas[index] = (byte)XmlConvert.ToUInt32(value);
                    break;
                case "n":
                    datas[index] = pivotCache.EncodeRecordValue(index, XmlConvert.ToDouble(value));
                    break;
                case "s":
                    datas[index] = pivotCache.EncodeRecordValue(index, value);
                    break;
                case "d":
                    // Unspecified mode keeps the date as written, with no time zone conversion.
                    DateTime date = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Unspecified);
                    datas[index] = pivotCache.EncodeRecordValue(index, date);
                    break;
                case "b":
                    datas[index] = pivotCache.EncodeRecordValue(index, XmlConvert.ToBoolean(value));
                    break;
                case "m":
                    datas[index] = pivotCache.EncodeRecordValue(index, null);
                    break;
            }

            index++;
            reader.Read();
        }
        return datas;
    }

    /// <summary>
    /// Attaches each calculatedItem to a cache field as a CalculatedItemBuilder holding its formula
    /// and pivot area. Returns without moving the reader when the element is absent.
    /// </summary>
    private static void ReadCalculatedItems(XmlReader reader, CastProxyBase cacheFields)
    {
        if (reader.LocalName != "calculatedItems")
            return;
        if (cacheFields == null)
            throw new ArgumentNullException("cacheFields");

        reader.Read();
        string formulaInXml = null;
        int field = -1;
        // The first field is the default target until an item resolves another field.
        XlsPivotCacheField cacheField = cacheFields.GetField(0);

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "calculatedItem")
            {
                // An absent field attribute yields -1, which starts the name-based lookup below.
                field = ReadAttributeAsInt(reader, "field", -1);
                if (reader.MoveToAttribute("formula"))
                {
                    formulaInXml = reader.Value;
                }

                if (field == -1)
                {
                    // With no field index, the field name is taken from the formula text and
                    // looked up by name.
                    string name = ReadInString(formulaInXml);
                    cacheField = cacheFields.GetField(name);
                    field = cacheField.Index;
                }

                CalculatedItemBuilder formula = new CalculatedItemBuilder(cacheField);
                PivotFieldSettings pivotArea = formula.GetPivotArea();
                if (formulaInXml != null)
                {
                    formula.SetFormula(formulaInXml);
                }

                // Fills the builder's pivot area, which the fallback below reads.
                ReadPivotAreaAxis(reader, pivotArea);

                // If the index is still -1 after the name lookup, the field index of the first
                // pivot-area reference decides the target field.
                if (field == -1)
                {
                    int index = pivotArea.FieldItems()[0].GetFieldIndex();
                    cacheField = cacheFields.GetField(index);
                    formula.SetFieldIndex(index);
                }

                cacheField.CalculatedItems.Add(formula);
                // Moves past the calculatedItem end tag.
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Fills a PivotFieldSettings from a pivotArea element. If the reader is on the parent's
    /// attribute instead, one Read steps onto the pivotArea child.
    /// </summary>
    internal static void ReadPivotAreaAxis(XmlReader reader, PivotFieldSettings settings)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (settings == null)
            throw new ArgumentNullException("settings");

        if (reader.LocalName != "pivotArea")
        {
            reader.Read();
        }

        if (reader.MoveToAttribute("axis"))
        {
            // The axis text is parsed against PivotAxisTypes2007, ignoring case, and cast to
            // AxisTypes, which relies on the two enums sharing numeric values.
            settings.Axis((AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, true));
        }
        settings.IsVisible(ReadAttributeAsBool(reader, "labelOnly"));
        settings.IsCollapsed(ReadAttributeAsBool(reader, "grandRow"));
        settings.ItemCount(ReadAttributeAsInt(reader, "field", -1));
        settings.ItemIndex(ReadAttributeAsInt(reader, "fieldPosition", -1));
        settings.IsFiltered(ReadAttributeAsBool(reader, "grandCol"));
        settings.IsDefault(ReadAttributeAsBool(reader, "cacheIndex"));
        settings.IsSelected(ReadAttributeAsBool(reader, "collapsedLevelsAreSubtotals"));
        // dataOnly and outline default to true when absent; the other flags default to false and
        // the ints to -1.
        settings.IsEnabled(ReadAttributeAsBool(reader, "dataOnly", true));
        settings.IsHidden(ReadAttributeAsBool(reader, "outline", true));
        if (reader.MoveToAttribute("type"))
        {
            // The area type is parsed case-sensitively, so the text must match the enum member
            // names exactly.
            settings.AreaType((PivotAreaType)Enum.Parse(typeof(PivotAreaType), reader.Value, false));
        }

        // The first Read moves onto the references child, and the Read after the references pass
        // the pivotArea end tag.
        reader.Read();
        ReadPivotAreaReferences(reader, settings);
        reader.Read();
    }

    /// <summary>
    /// Starts on the references element, collects each reference child into settings.FieldItems(),
    /// and then steps past the references end tag.
    /// </summary>
    private static void ReadPivotAreaReferences(XmlReader reader, PivotFieldSettings settings)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (settings == null)
            throw new ArgumentNullException("settings");

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "reference")
            {
                PivotAreaReference reference = new PivotAreaReference();
                ReadPivotAreaReference(reader, reference);
                settings.FieldItems().Add(reference);
                // Passes the end of the reference element, or the empty element, that
                // ReadPivotAreaReference leaves under the reader.
                reader.Read();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Copies one reference's attributes and its x v item indexes. An absent field reads as -1 and
    /// an x without v adds 0.
    /// </summary>
    private static void ReadPivotAreaReference(XmlReader reader, PivotAreaReference reference)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reference == null)
            throw new ArgumentNullException("reference");

        reference.SetFieldIndex(ReadAttributeAsInt(reader, "field", -1));
        reference.SetSubtotals(PivotTableXmlReader.ReadSubtotals(reader));
        reference.SetSelected(ReadAttributeAsBool(reader, "selected"));
        reference.SetByPosition(ReadAttributeAsBool(reader, "byPosition"));
        reference.SetRelative(ReadAttributeAsBool(reader, "relative"));
        reader.MoveToElement();

        // An empty reference is left under the reader for the caller's Read.
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        // A non-empty reference must start with an x child, or an XmlException is thrown.
        if (reader.LocalName != "x")
            throw new XmlException("Unexpected xml tag.");

        // Stops on the reference end tag and leaves it for the caller to pass.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            int index = ReadAttributeAsInt(reader, "v");
            reference.GetItemIndexes().Add(index);
            reader.Read();
        }
    }

    /// <summary>
    /// Keeps the cacheHierarchies element raw under its own name. ReadNodeAsStream consumes the
    /// element and moves the reader past it.
    /// </summary>
    private static void ReadCacheHierarchies(XmlReader reader, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "cacheHierarchies")
            return;
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        if (pivotCache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("cacheHierarchies", stream);
        }
    }

    /// <summary>
    /// Keeps the kpis element raw under its own name, in the same way as the other preserved
    /// elements.
    /// </summary>
    private static void ReadKpis(XmlReader reader, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "kpis")
            return;
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        if (pivotCache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("kpis", stream);
        }
    }

    /// <summary>
    /// Keeps the dimensions element raw under its own name.
    /// </summary>
    private static void ReadDimensions(XmlReader reader, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "dimensions")
            return;
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        if (pivotCache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("dimensions", stream);
        }
    }

    /// <summary>
    /// Keeps the measureGroups element raw under its own name.
    /// </summary>
    private static void ReadMeasureGroups(XmlReader reader, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "measureGroups")
            return;
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        if (pivotCache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("measureGroups", stream);
        }
    }

    /// <summary>
    /// Keeps the maps element raw under its own name.
    /// </summary>
    private static void ReadMaps(XmlReader reader, XlsPivotCache pivotCache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "maps")
            return;
        if (pivotCache == null)
            throw new ArgumentNullException("pivotCache");

        if (pivotCache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            pivotCache.PreservedElements.Add("maps", stream);
        }
    }

    /// <summary>
    /// Maps the schema's source type text to DataSourceType. For example, "external" gives
    /// ExternalData, and unknown or null text falls back to Worksheet.
    /// </summary>
    internal static DataSourceType ParseDataSourceType(string sourceType)
    {
        DataSourceType result = DataSourceType.Worksheet;
        switch (sourceType)
        {
            case "worksheet":
                result = DataSourceType.Worksheet;
                break;
            case "consolidation":
                result = DataSourceType.Consolidation;
                break;
            case "external":
                result = DataSourceType.ExternalData;
                break;
            case "scenario":
                result = DataSourceType.ScenarioPivotTable;
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns the attribute as a signed int, or 0 when absent. It leaves the reader on the
    /// attribute when found.
    /// </summary>
    private static int ReadAttributeAsInt(XmlReader reader, string name)
    {
        if (reader.MoveToAttribute(name))
        {
            return XmlConvert.ToInt32(reader.Value);
        }
        return 0;
    }

    /// <summary>
    /// Returns defaultValue when absent. A present value is parsed as unsigned and then cast to
    /// int.
    /// </summary>
    private static int ReadAttributeAsInt(XmlReader reader, string name, int defaultValue)
    {
        if (reader.MoveToAttribute(name))
        {
            return (int)XmlConvert.ToUInt32(reader.Value);
        }
        return defaultValue;
    }

    /// <summary>
    /// XmlConvert accepts "true", "false", "1" and "0"; other text throws. An absent attribute
    /// gives false.
    /// </summary>
    private static bool ReadAttributeAsBool(XmlReader reader, string name)
    {
        if (reader.MoveToAttribute(name))
        {
            return XmlConvert.ToBoolean(reader.Value);
        }
        return false;
    }

    /// <summary>
    /// Same as the overload above, but an absent attribute gives defaultValue.
    /// </summary>
    private static bool ReadAttributeAsBool(XmlReader reader, string name, bool defaultValue)
    {
        if (reader.MoveToAttribute(name))
        {
            return XmlConvert.ToBoolean(reader.Value);
        }
        return defaultValue;
    }

    /// <summary>
    /// Takes the text before the first '[', and if it contains a quote, the text between the first
    /// two quotes. For example, "'Region'[East]" gives "Region" and "Region[East]" also gives
    /// "Region".
    /// </summary>
    private static string ReadInString(string formulaInXml)
    {
        string name = formulaInXml.Split(new Char[] { '[' })[0];
        if (name.Contains("'"))
        {
            name = name.Split(new Char[] { '\'' })[1];
        }
        return name;
    }

    #endregion
}
