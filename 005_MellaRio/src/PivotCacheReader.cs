/*
 * Parses the XML of a pivot cache definition into an XlsPivotCache object.
 * ReadPivotCacheDefinition reads the root attributes and then hands each child element to a reader
 * for the cache source, the cache fields, the calculated items, a raw copy, or the extLst stream.
 * The cache-field path reads shared items and then the field group, which is built from index
 * lists, settings and group item strings. A separate record path packs each record's values into
 * bytes through the cache. All methods are static and move one shared XmlReader forward, so each
 * expects the reader on a given node and leaves it just after that node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Conditionals;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Charts.Formatting;

internal partial class PivotCacheReader
{
    /// <summary>
    /// Entry point for the definition element. The reader must sit on the start tag, and the method
    /// returns when its loop reaches the definition's end tag. relationId is set only when the
    /// relation attribute is present and the pivot cache is actually parsed.
    /// </summary>
    public static void ReadPivotCacheDefinition(XmlReader reader, XlsPivotCache cache, IWorkbook iwb, string sheetName, RelationsCollection releationsCollection, out string relationId)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");
        if (iwb == null)
            throw new ArgumentNullException("iwb");

        relationId = null;
        // Options and PreservesPivotCache exist only on XlsWorkbook, so the workbook passed in has
        // to be of that type for the next lines to work.
        XlsWorkbook book = iwb as XlsWorkbook;

        // When pivot tables are not to be parsed, the whole definition node is copied as a stream
        // into the workbook's list and nothing is set on the cache. relationId then stays null.
        if (book.Options == ExcelParseOptions.DoNotParsePivotTable)
        {
            book.PreservesPivotCache.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }

        // The two-argument overload matches both local name and namespace. The value is stored on
        // the cache and also returned to the caller through the out parameter.
        if (reader.MoveToAttribute("", ""))
        {
            cache.RelationId = reader.Value;
            relationId = reader.Value;
        }

        // XmlConvert parses with the invariant culture, so the number must use a dot as its
        // decimal separator. A non-numeric value throws FormatException.
        if (reader.MoveToAttribute(""))
        {
            double refreshDate = XmlConvert.ToDouble(reader.Value);
            cache.RefreshDate = UtilityMethods.ConvertNumberToDateTime(refreshDate);
        }

        // Each helper returns false or 0 when its attribute is absent, so a missing attribute
        // resets the property rather than leaving its earlier value.
        cache.IsBackgroundQuery = ReadBoolean(reader, "");
        cache.CreatedVersion = ReadInt32Value(reader, "");
        cache.EnableRefresh = ReadBoolean(reader, "");
        cache.IsInvalidData = ReadBoolean(reader, "");
        cache.MinRefreshableVersion = ReadInt32Value(reader, "");
        cache.IsOptimizedCache = ReadBoolean(reader, "");

        if (reader.MoveToAttribute(""))
            cache.RefreshedBy = reader.Value;

        // DateTime.FromOADate treats the number as an OLE Automation date, where the fraction is
        // the time of day (for example, .5 is noon). If both date attributes are present, this
        // assignment is the one that remains.
        if (reader.MoveToAttribute(""))
        {
            double refreshDate = XmlConvert.ToDouble(reader.Value);
            cache.RefreshDate = DateTime.FromOADate(refreshDate);
        }

        cache.RefreshedVersion = ReadInt32Value(reader, "");
        cache.IsRefreshOnLoad = ReadBoolean(reader, "");
        // This flag is the only one here that defaults to true when its attribute is missing.
        cache.IsSaveData = ReadBoolean(reader, "", true);
        cache.SupportAdvancedDrill = ReadBoolean(reader, "");
        cache.IsSupportSubQuery = ReadBoolean(reader, "");
        cache.IsUpgradeOnRefresh = ReadBoolean(reader, "");
        // The reader is still on an attribute, and Read from there moves to the first node inside
        // the definition element.
        reader.Read();

        // Every branch below must move the reader past the child it handles. The loop ends only
        // when it reaches an end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string elementName = reader.LocalName;

            if (elementName == "")
                ReadCacheSource(reader, cache, iwb, releationsCollection);
            else if (elementName == "")
                ReadCacheFields(reader, cache);
            else if (elementName == "")
                ReadCalculatedItems(reader, cache.CacheFields);
            else if (elementName == "")
                PreserveElement(reader, cache, "");
            else if (elementName == "")
                PreserveElement(reader, cache, "");
            else if (elementName == "")
                PreserveElement(reader, cache, "");
            else if (elementName == "")
                PreserveElement(reader, cache, "");
            else if (elementName == "")
                PreserveElement(reader, cache, "");
            else if (elementName == "extLst")
            {
                // WriteNode copies the extLst element with all of its children and moves the
                // reader past it, so the loop goes on with the next sibling. The stream is stored
                // as written and is not rewound here.
                MemoryStream stream = new MemoryStream();
                XmlWriter writer = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
                writer.WriteNode(reader, false);
                writer.Flush();
                cache.ExtStream = stream;
            }
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Looks up the relation stored under the sheet key, loads it, and asks the workbook's data
    /// holder for a reader over the given range of that external source. The workbook's path comes
    /// back through workbookPath.
    /// </summary>
    private static XmlReader GetSourceData(string sourceSheet, string sourceRange, XlsWorkbook iwb, RelationsCollection releationsCollection, out string workbookPath)
    {
        if (sourceSheet == null)
            throw new ArgumentNullException("sourceSheet");
        if (iwb == null)
            throw new ArgumentNullException("iwb");
        if(releationsCollection==null)
            throw new ArgumentNullException("releationsCollection");
        RelationEntry xgLink = releationsCollection[sourceSheet]; 
        xgLink.Load();

        return iwb.DataHolder.GetExternalSourceReader(xgLink, sourceRange, out workbookPath);
    }

    #region Read Cache Part

    /// <summary>
    /// Sets SourceType from its attribute. If the attribute is missing, SourceType keeps whatever
    /// value the cache already had. The method then branches on that type, and each branch consumes
    /// the source's content differently.
    /// </summary>
    private static void ReadCacheSource(XmlReader reader, XlsPivotCache cache, IWorkbook iwb, RelationsCollection releationsCollection)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");
        if (iwb == null)
            throw new ArgumentNullException("iwb");

        if (reader.MoveToAttribute(""))
            cache.SourceType = ParseDataSourceType(reader.Value);

        // There is no default branch, so any other source type reads no content here.
        switch (cache.SourceType)
        {
            case DataSourceType.Worksheet:
                // Read from the attribute position moves the reader to the first child node, which
                // is where ReadWorksheetSource expects to start.
                reader.Read();
                ReadWorksheetSource(reader, cache, iwb, releationsCollection);
                break;

            case DataSourceType.ExternalData:
                ReadExternalSource(reader, cache, iwb, releationsCollection);
                break;

            case DataSourceType.Consolidation:
                ReadConsolidationSource(reader, cache, iwb, releationsCollection);
                break;

            case DataSourceType.ScenarioPivotTable:
                reader.Read();
                break;
        }

        // The readers above can leave the reader on an attribute. While it is there, LocalName
        // reports the attribute's name, so MoveToElement is needed before the name check.
        reader.MoveToElement();
        if (reader.LocalName == "")
            reader.Read();
    }

    /// <summary>
    /// Copies the whole source element, with its attributes and children, into a stream. The stream
    /// is kept in PreservedElements under a fixed key. Nothing is parsed from it.
    /// </summary>
    private static void ReadConsolidationSource(XmlReader reader, XlsPivotCache cache, IWorkbook iwb, RelationsCollection releationsCollection)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");
        if (iwb == null)
            throw new ArgumentNullException("iwb");

        if (cache.PreservedElements == null)
            return;

        // ParseDataSourceType left the reader on an attribute, and the node has to be read from
        // its element for the copy to include the start tag.
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add("", stream);
    }

    /// <summary>
    /// Handles an external source the same way as a consolidation source: the element is kept as a
    /// raw stream under a fixed key.
    /// </summary>
    private static void ReadExternalSource(XmlReader reader, XlsPivotCache cache, IWorkbook iwb, RelationsCollection releationsCollection)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");
        if (iwb == null)
            throw new ArgumentNullException("iwb");

        if (cache.PreservedElements == null)
            return;

        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add("", stream);
    }

    /// <summary>
    /// Resolves the worksheet source in a fixed order of precedence. A relation id comes first,
    /// then a defined name, and only then a sheet and address pair. SourceRange is null whenever no
    /// range could be resolved.
    /// </summary>
    private static void ReadWorksheetSource(XmlReader reader, XlsPivotCache cache, IWorkbook iwb, RelationsCollection releationsCollection)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");
        if (iwb == null)
            throw new ArgumentNullException("iwb");

        XlsWorkbook book = iwb as XlsWorkbook;
        IXLSRange sourceRange = null;
        string relationId = null;
        string rangeAddress = null;
        string rangeName = null;
        string sourceSheet = null;

        if (reader.MoveToAttribute("", ""))
            relationId = reader.Value;

        if (reader.MoveToAttribute(""))
            rangeAddress = reader.Value;

        if (reader.MoveToAttribute(""))
            rangeName = reader.Value;

        if (reader.MoveToAttribute(""))
            sourceSheet = reader.Value;

        // With a relation id, the source lives outside the workbook. The relation entry and the
        // raw element are therefore kept so they can be written back out, and no range is
        // resolved.
        if (relationId != null)
        {
            cache.RelationId = relationId;
            cache.PreservedExtenalRelation = releationsCollection[relationId];
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add("", stream);
        }
        else if (rangeName != null)
        {
            // If the name is not defined in the workbook, sourceRange stays null, but RangeName is
            // still recorded.
            INamedRange namedRange = iwb.Names[rangeName];
            if (namedRange != null)
                sourceRange = namedRange.RefersToRange;
            cache.RangeName = rangeName;
        }
        else
        {
            // The address text is parsed into formula tokens, and the first token is taken as the
            // reference that names the range.
            FormulaUtil formulaUtil = book.DataHolder.GetParser().CreateFormulaConverter();
            Ptg[] ptgs = formulaUtil.ParseRPNExpression(rangeAddress);
            FormulaReference reference = ptgs[0] as FormulaReference;
            IWorksheet sheet = iwb.Worksheets[sourceSheet];

            // If the named sheet is not in the workbook, the raw element is kept in its place and
            // SourceRange ends up null.
            if (sheet == null)
            {
                reader.MoveToElement();
                Stream stream = ShapeParser.ReadNodeAsStream(reader);
                cache.PreservedElements.Add("", stream);
            }
            else
            {
                sourceRange = reference.GetRange(iwb, sheet);
            }
        }

        cache.SourceRange = sourceRange;

        // Steps forward unless already on an end tag, so the end tag is left for ReadCacheSource
        // to see.
        if (reader.NodeType != XmlNodeType.EndElement)
            reader.Read();
    }

    /// <summary>
    /// Keeps an element as a raw stream under its own name. If the name does not match, or
    /// PreservedElements is null, the reader is left unmoved.
    /// </summary>
    private static void PreserveElement(XmlReader reader, XlsPivotCache cache, string elementName)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != elementName)
            return;
        if (cache == null)
            throw new ArgumentNullException("cache");
        if (cache.PreservedElements == null)
            return;

        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(elementName, stream);
    }

    /// <summary>
    /// The reader must be on the cache fields container, otherwise XmlException is thrown. Fields
    /// are appended in document order, so a field's position in the collection matches its order in
    /// the XML.
    /// </summary>
    private static void ReadCacheFields(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");
        if (reader.LocalName != "")
            throw new XmlException("");

        // An empty container holds no fields, so one Read moves past it and the collection stays
        // as it was.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Non-element nodes, such as whitespace, are skipped so that only elements are
            // compared by name.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "")
            {
                XlsPivotCacheField cacheField = new XlsPivotCacheField();
                ReadCacheField(reader, cacheField, cache);
                cache.CacheFields.AddField(cacheField);
            }

            // Moves past the end tag or the empty tag of the field that was just read.
            reader.Read();
        }

        // Consumes the container's end tag before control returns to the definition loop.
        reader.Read();
    }

    /// <summary>
    /// Fills one field from its attributes and then reads its nested shared items and field group.
    /// When the element is empty, the reader is left on it, and the caller's Read moves past it.
    /// </summary>
    private static void ReadCacheField(XmlReader reader, XlsPivotCacheField cacheField, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cacheField == null)
            throw new ArgumentNullException("cacheField");

        if (reader.MoveToAttribute("name"))
            cacheField.Name = reader.Value;

        cacheField.IsDataBaseField = ReadBoolean(reader, "");

        if (reader.MoveToAttribute("formula"))
            cacheField.Formula = reader.Value;

        // XmlConvert.ToInt16 throws OverflowException for values outside the Int16 range, for
        // example 40000.
        if (reader.MoveToAttribute(""))
            cacheField.NumFormatIndex = XmlConvert.ToInt16(reader.Value);

        if (reader.MoveToAttribute("memberPropertyField"))
            cacheField.MemberPropertyField = ReadInt32Value(reader, "memberPropertyField");

        if (reader.MoveToAttribute(""))
            cacheField.Caption = reader.Value;

        if (reader.MoveToAttribute("hierarchy"))
            cacheField.Hierarchy = ReadInt32Value(reader, "hierarchy");

        if (reader.MoveToAttribute("level"))
            cacheField.Level = ReadInt32Value(reader, "level");

        // IsEmptyElement is false while the reader sits on an attribute, so the reader must return
        // to the element first.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();
        // Both readers return at once if the current element's name does not match. This means
        // shared items must come before the field group for both to be read.
        ReadSharedItems(reader, cacheField);
        ReadCacheFieldGroup(reader, cacheField, cache);

        if (reader.LocalName != "")
            reader.Skip();
    }

    /// <summary>
    /// Builds DataType by OR-ing one flag for each boolean attribute that is true. It then reads
    /// the item children in order and adds each one to the field as a typed value.
    /// </summary>
    private static void ReadSharedItems(XmlReader reader, XlsPivotCacheField cacheField)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cacheField == null)
            throw new ArgumentNullException("cacheField");
        if (reader.LocalName != "")
            return;

        PivotDataType dataType = default(PivotDataType);

        if (ReadBoolean(reader, ""))
            dataType |= PivotDataType.Blank;
        if (ReadBoolean(reader, ""))
            dataType |= PivotDataType.Number;
        if (ReadBoolean(reader, ""))
            dataType |= PivotDataType.Date;
        if (ReadBoolean(reader, ""))
            dataType |= PivotDataType.String;
        if (ReadBoolean(reader, ""))
            dataType |= PivotDataType.Integer;
        if (ReadBoolean(reader, ""))
            dataType |= PivotDataType.LongText;

        cacheField.DataType = dataType;
        reader.MoveToElement();

        // Steps inside only when the element has children. An empty element leaves the reader on
        // itself.
        if (!reader.IsEmptyElement)
            reader.Read();

        string value = null;
        double doubleValue = 0d;
        // IsParsed starts false and becomes true once any item carries a value attribute or a
        // missing-value item is met.
        cacheField.IsParsed = false;

        if (reader.LocalName == "")
        {
            reader.Read();
            return;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string itemType = reader.LocalName;

            // value is declared outside the loop, so an item without this attribute reuses the
            // previous item's text.
            if (reader.MoveToAttribute(""))
            {
                value = reader.Value;
                cacheField.IsParsed = true;
            }

            if (itemType == "")
            {
                // When the Integer flag's name appears in the text form of DataType, the value is
                // tried as int, then as double, and then kept as a string. For example, "42"
                // becomes int 42, "4.5" becomes a double, and "n/a" stays a string.
                if (cacheField.DataType.ToString().Contains(PivotDataType.Integer.ToString()))
                {
                    int intValue = 0;
                    if (int.TryParse(value, out intValue))
                        cacheField.AddItem(intValue);
                    else if (double.TryParse(value, out doubleValue))
                        cacheField.AddItem(doubleValue);
                    else
                        cacheField.AddItem(value);
                }
                else
                {
                    // On this path the text must be a number in invariant form, otherwise
                    // XmlConvert throws FormatException.
                    doubleValue = XmlConvert.ToDouble(value);
                    cacheField.AddItem(doubleValue);
                }
            }
            else if (itemType == "")
            {
                cacheField.AddItem(value);
            }
            else if (itemType == "")
            {
                DateTime dateValue;
                // reader.Value is read while the reader still sits on the value attribute, if one
                // was found. Text that DateTime.TryParse rejects is added as a string instead.
                if (DateTime.TryParse(reader.Value, out dateValue))
                    cacheField.AddItem(dateValue);
                else
                    cacheField.AddItem(value);
            }
            else if (itemType == "")
            {
                bool boolValue = XmlConvert.ToBoolean(value);
                cacheField.AddItem(boolValue);
            }
            else if (itemType == "")
            {
                // A missing-value item adds a null entry, which keeps the positions of later items
                // unchanged.
                cacheField.IsParsed = true;
                cacheField.AddItem(null);
            }
            else if (itemType == "")
            {
                cacheField.AddItem(value);
            }
            else
            {
                reader.Skip();
            }

            // Items are expected to be empty elements, so one Read moves to the next sibling or to
            // the container's end tag.
            reader.Read();
        }

        // Consumes the shared items end tag so that the field group, if any, is next.
        reader.Read();
    }

    /// <summary>
    /// Builds the field's group information from its parent and base attributes, and then from its
    /// index list, settings and group item strings. Both index variables are -1 while their
    /// attributes are absent.
    /// </summary>
    public static void ReadCacheFieldGroup(XmlReader reader, XlsPivotCacheField cacheField, XlsPivotCache cache)
    {
        XlsPivotCacheField baseField = null;
        int parentGroupIndex = -1;
        int baseIndex = -1;
        int[] fieldGroupItem = null;
        string[] values = null;

        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "fieldGroup")
            return;
        if (cache == null)
            throw new ArgumentNullException("cahce");

        if (reader.MoveToAttribute(""))
            parentGroupIndex = XmlConvert.ToInt32(reader.Value);

        if (reader.MoveToAttribute("base"))
        {
            baseIndex = XmlConvert.ToInt32(reader.Value);
            // The current field is added to the collection only after ReadCacheField returns. A
            // base index equal to the current count therefore refers to the field being read. For
            // example, with three fields already added, base 3 means this field.
            if (baseIndex != cache.CacheFields.Count)
                baseField = cache.CacheFields.GetField(baseIndex);
            else
                baseField = cacheField;
        }

        // A field that has only a parent index records that index and reads no group items.
        if (parentGroupIndex != -1 && baseIndex == -1)
        {
            cacheField.ParentFeildGroupIndex = parentGroupIndex;
            reader.Read();
            return;
        }

        if (parentGroupIndex != -1)
            cacheField.FieldGroup = new FieldGroupInfo(baseField, parentGroupIndex);
        else
            cacheField.FieldGroup = new FieldGroupInfo(baseField);

        reader.Read();
        // The three readers run in this fixed order. Each returns null, or does nothing, when the
        // current element is not the one it handles.
        fieldGroupItem = ReadIndexList(reader, cacheField);
        ReadFieldGroupSettings(reader, cacheField);
        values = ReadStringItems(reader, cacheField);

        // With both lists, the indices are paired with the strings. Otherwise only the strings are
        // set, and they may be null.
        if (fieldGroupItem != null && values != null)
            cacheField.FieldGroup.SetGroupItems(fieldGroupItem, values);
        else
            cacheField.FieldGroup.SetGroupItems(values);

        // The first Read moves past the group items' end tag, which ReadStringItems leaves in
        // place. The second moves past the fieldGroup end tag.
        reader.Read();
        reader.Read();
    }

    /// <summary>
    /// Reads the group items indices.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="cacheField">The cache field.</param>
    public static int[] ReadIndexList(XmlReader reader, XlsPivotCacheField cacheField)
    {
        // Returns null unless the reader is on the index list. Otherwise it gathers the v
        // attribute of each x child until the first end tag and then consumes that tag.
        if (reader.LocalName != "")
            return null;

        List<int> values = new List<int>();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "x")
            {
                if (reader.MoveToAttribute("v"))
                {
                    // XmlConvert.ToByte throws OverflowException for values above 255, so indices
                    // from 0 to 255 are accepted here.
                    values.Add((int)XmlConvert.ToByte(reader.Value));
                }
            }

            reader.Read();
        }

        reader.Read();
        return values.ToArray();
    }

    /// <summary>
    /// Reads the group value.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="cacheField">The cache field.</param>
    public static string[] ReadStringItems(XmlReader reader, XlsPivotCacheField cacheField)
    {
        // Collects the v attribute of each matching child, in order. It stops on the container's
        // end tag without consuming it.
        if (reader.LocalName != "groupItems")
            return null;

        reader.Read();
        List<string> values = new List<string>();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "")
            {
                if (reader.MoveToAttribute("v"))
                {
                    values.Add(reader.Value);
                }
            }

            reader.Read();
        }

        return values.ToArray();
    }

    /// <summary>
    /// Reads the field group.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="cacheField">The cache field.</param>
    public static void ReadFieldGroupSettings(XmlReader reader, XlsPivotCacheField cacheField)
    {
        // Applies each setting whose attribute is present and leaves the others untouched.
        if (reader.LocalName != "")
            return;

        FieldGroupInfo fieldGroup = cacheField.FieldGroup;

        if (reader.MoveToAttribute("range"))
        {
            fieldGroup.SetAutoRange(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("endDate"))
        {
            // Convert.ToDateTime parses using the current culture, so the same text can give
            // different dates on machines with different settings.
            fieldGroup.SetEndDate(Convert.ToDateTime(reader.Value));
        }

        if (reader.MoveToAttribute("min"))
        {
            fieldGroup.SetStartValue(XmlConvert.ToDouble(reader.Value));
        }

        if (reader.MoveToAttribute("groupBy"))
        {
            // The group type name is matched case-insensitively. An unknown name throws
            // ArgumentException.
            fieldGroup.SetGroupBy((PivotFieldGroupType)Enum.Parse(typeof(PivotFieldGroupType), reader.Value, true));
        }

        if (reader.MoveToAttribute("max"))
        {
            fieldGroup.SetEndValue(XmlConvert.ToDouble(reader.Value));
        }

        if (reader.MoveToAttribute("startDate"))
        {
            fieldGroup.SetStartDate(Convert.ToDateTime(reader.Value));
        }

        if (reader.MoveToAttribute("groupInterval"))
        {
            fieldGroup.SetGroupInterval(XmlConvert.ToDouble(reader.Value));
        }

        // A single Read moves past the settings element, assuming it has no children.
        reader.Read();
    }

    #region Read Record Calls

    /// <summary>
    /// Reads every record of the section with a record rank of 0.
    /// </summary>
    public static void ReadCacheFieldsSection(XmlReader reader, XlsPivotCache cache)
    {
        ReadCacheFieldCollection(reader, cache, 0);
    }

    public static void ReadCacheFieldCollection(XmlReader reader, XlsPivotCache cache, int recordRank)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");

        reader.Read();
        // Each record's byte array is sized to the number of regular cache fields, so this count
        // must be taken after the cache fields have been read.
        int fieldCount = cache.CacheFields.CountRegularFields();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "r")
            {
                ReadCacheItemValues(reader, cache, recordRank, fieldCount);
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Converts one record's children, one per field position i, into a byte array of valueCount
    /// entries. Slots that get no value stay 0.
    /// </summary>
    public static byte[] ReadCacheItemValues(XmlReader reader, XlsPivotCache cache, int recordRank, int valueCount)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException("cache");

        int i = 0;
        string innerText = null;
        byte[] rawValues = new byte[valueCount];
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;

            // Children beyond valueCount are stepped over, which keeps the index inside the array.
            if (i >= rawValues.Length)
            {
                reader.Read();
                continue;
            }

            // innerText is kept between children, so a child without this attribute reuses the
            // previous value.
            if (reader.MoveToAttribute(""))
                innerText = reader.Value;

            switch (localName)
            {
                case "x":
                    uint intValue = XmlConvert.ToUInt32(innerText);
                    // A shared-item index is stored directly. All other kinds of value are packed
                    // through the cache for position i.
                    rawValues[i] = (byte)intValue;
                    break;

                case "n":
                    double doubleValue = XmlConvert.ToDouble(innerText);
                    rawValues[i] = cache.PackValue(i, doubleValue);
                    break;

                case "s":
                    rawValues[i] = cache.PackValue(i, innerText);
                    break;

                case "d":
                    // reader.Value is read while the reader sits on the value attribute, and the
                    // date is parsed in XML format without time zone conversion.
                    DateTime dateValue = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Unspecified);
                    rawValues[i] = cache.PackValue(i, dateValue);
                    break;

                case "b":
                    bool boolValue = XmlConvert.ToBoolean(innerText);
                    rawValues[i] = cache.PackValue(i, boolValue);
                    break;

                case "m":
                    rawValues[i] = cache.PackValue(i, null);
                    break;

                // An unknown child name leaves its slot at 0, but still uses up a position.
                default:
                    break;
            }
            i++;
            reader.Read();
        }

        return rawValues;
    }
    #endregion

    #region Read Calculated Items
    /// <summary>
    /// Reads each calculated item, finds the cache field it belongs to, and builds the item with
    /// its formula and pivot area. The item is then added to that field's CalculatedItems. Other
    /// children are skipped.
    /// </summary>
    private static void ReadCalculatedItems(XmlReader reader, PivotCacheFieldCollection cacheFields)
    {
        if (reader.LocalName != "")
            return;
        if (cacheFields == null)
            throw new ArgumentNullException("cacheFields");

        reader.Read();

        string formula = null;
        int fieldIndex = -1;
        XlsPivotCacheField cacheField = cacheFields.GetField(0);
        CalculatedItemBuilder calculatedItem = null;
        PivotAreaTarget pivotArea = null;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName != "calculatedItem")
            {
                reader.Skip();
                continue;
            }

            // A negative number is rejected by ToUInt32, so -1 here means only that the field
            // attribute is absent.
            fieldIndex = ReadUInt32Value(reader, "field", -1);

            if (reader.MoveToAttribute("formula"))
                formula = reader.Value;

            if (fieldIndex == -1)
            {
                // Without a field index, the field is found by the name at the start of the
                // formula.
                string fieldName = ReadFieldReference(formula);
                cacheField = cacheFields.GetField(fieldName);
                fieldIndex = cacheField.Index;
            }
            else
            {
                cacheField = cacheFields.GetField(fieldIndex);
            }

            calculatedItem = new CalculatedItemBuilder(cacheField);
            pivotArea = calculatedItem.GetPivotArea();

            if (formula != null)
                calculatedItem.SetFormula(formula);

            // The pivot area is filled after the builder is created, because the area object comes
            // from the builder.
            ReadPivotAreaProperties(reader, pivotArea);

            if (fieldIndex == -1)
            {
                int index = pivotArea.GetReferences()[0].GetFieldIndex();
                cacheField = cacheFields.GetField(index);
                calculatedItem.SetFieldIndex(index);
            }

            cacheField.CalculatedItems.Add(calculatedItem);
            reader.Read();
        }
    }

    /// <summary>
    /// Copies the pivot area's attributes onto info through its setters, then reads its references.
    /// Boolean settings default to false, and the last two default to true. Index settings default
    /// to -1.
    /// </summary>
    internal static void ReadPivotAreaProperties(XmlReader reader, PivotAreaTarget info)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (info == null)
            throw new ArgumentNullException("info");

        if (reader.LocalName != "")
            reader.Read();

        if (reader.MoveToAttribute("t"))
            info.SetAxis((AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, true));
        info.SetLabelOnly(ReadBoolean(reader, "r"));
        info.SetGrandRow(ReadBoolean(reader, "i"));
        info.SetField(ReadUInt32Value(reader, "x", -1));
        info.SetFieldPosition(ReadUInt32Value(reader, "d", -1));
        info.SetGrandColumn(ReadBoolean(reader, "rStyle"));
        info.SetCacheIndex(ReadBoolean(reader, "fld"));
        info.SetCollapsedLevelsAreSubtotals(ReadBoolean(reader, "custom"));
        info.SetDataOnly(ReadBoolean(reader, "t", true));
        info.SetOutline(ReadBoolean(reader, "s", true));

        if (reader.MoveToAttribute(""))
            info.SetAreaType((PivotAreaType)Enum.Parse(typeof(PivotAreaType), reader.Value, false));

        // Steps inside the area, reads the references, and then steps past the area's end.
        reader.Read();
        ReadReferences(reader, info);
        reader.Read();
    }

    /// <summary>
    /// Adds one FormatEntry for each matching child to the area's references and skips any other
    /// child. The final Read consumes the end tag.
    /// </summary>
    private static void ReadReferences(XmlReader reader, PivotAreaTarget itemArea)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (itemArea == null)
            throw new ArgumentNullException("itemArea");

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "")
            {
                var reference = new FormatEntry();
                ReadReference(reader, reference);
                itemArea.GetReferences().Add(reference);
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
    /// Sets the field index (default -1), subtotals and flags from attributes, then collects the
    /// item indices of the x children. An empty element has no indices.
    /// </summary>
    private static void ReadReference(XmlReader reader, FormatEntry reference)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reference == null)
            throw new ArgumentNullException("reference");

        reference.SetField(ReadUInt32Value(reader, "i", -1));
        reference.SetSubtotals(PivotAreaParser.ReadSubtotals(reader));
        reference.SetSelected(ReadBoolean(reader, "r"));
        reference.SetByPosition(ReadBoolean(reader, "x"));
        reference.SetRelative(ReadBoolean(reader, "t"));

        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();

        // The first child must be an x element, otherwise XmlException is thrown.
        if (reader.LocalName != "x")
            throw new XmlException("");

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // An x child without the attribute adds 0, because ReadInt32Value returns 0 when the
            // attribute is missing.
            int vector = ReadInt32Value(reader, "x");
            reference.GetItemIndices().Add(vector);
            reader.Read();
        }
    }
    #endregion

    #endregion

    #region PivotDataSource
    /// <summary>
    /// Maps the source type text to DataSourceType. An unknown or null value falls back to
    /// Worksheet.
    /// </summary>
    internal static DataSourceType ParseDataSourceType(string type)
    {
        DataSourceType returnType = DataSourceType.Worksheet;
        switch (type)
        {
            case "worksheet": returnType = DataSourceType.Worksheet;
                break;

            case "consolidation": returnType = DataSourceType.Consolidation;
                break;

            case "external": returnType = DataSourceType.ExternalData;
                break;

            case "scenario": returnType = DataSourceType.ScenarioPivotTable;
                break;

            default:
                break;
        }
        return returnType;
    }
    #endregion

    #region Extension Methods
    /// <summary>
    /// Returns 0 when the attribute is absent. When it is present, the reader is left on the
    /// attribute, as it is by the other helpers here.
    /// </summary>
    private static int ReadInt32Value(XmlReader reader, string name)
    {
        if (!reader.MoveToAttribute(name)) return 0;
        string value = reader.Value;
        return XmlConvert.ToInt32(value);
    }

    /// <summary>
    /// Returns defaultValue when the attribute is absent. Negative text throws OverflowException in
    /// ToUInt32.
    /// </summary>
    private static int ReadUInt32Value(XmlReader reader, string name, int defaultValue)
    {
        if (!reader.MoveToAttribute(name)) return defaultValue;
        string value = reader.Value;
        return (int)XmlConvert.ToUInt32(value);
    }

    /// <summary>
    /// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws FormatException for
    /// anything else.
    /// </summary>
    private static bool ReadBoolean(XmlReader reader, string name)
    {
        if (!reader.MoveToAttribute(name)) return false;
        string value = reader.Value;
        return XmlConvert.ToBoolean(value);
    }

    private static bool ReadBoolean(XmlReader reader, string name, bool defaultValue)
    {
        if (!reader.MoveToAttribute(name)) return defaultValue;
        string value = reader.Value;
        return XmlConvert.ToBoolean(value);
    }

    private static string ReadString(XmlReader reader, string name)
    {
        if (!reader.MoveToAttribute(name)) return null;
        return reader.Value;
    }

    /// <summary>
    /// Takes the text before the first '['. If that text contains a quote, the part between the
    /// first pair of quotes is used. For example, "'Sales Total'[North]" gives "Sales Total", and
    /// "Region[East]" gives "Region".
    /// </summary>
    private static string ReadFieldReference(string formula)
    {
        char tickMark = '[';
        char[] delchar = new char[] { tickMark };
        string fieldName = formula.Split(delchar)[0];
        if (fieldName.Contains("'"))
        {
            char[] dels = new char[] { '\'' };
            fieldName = fieldName.Split(dels)[1];
        }
        return fieldName;
    }
    #endregion
}
