/*
 * Turns a pivot cache definition in XML into an XlsPivotCache, and reads cache records against the
 * fields that definition sets up. ReadPivotCacheDefinition copies the root attributes, then walks
 * the child elements and hands each one to a section reader, using a name-to-case table that is
 * built on the first call and kept in LocalTables. Sections that the class does not model are
 * copied whole as streams into the cache's PreservedElements or ExtStream, so they can be written
 * back unchanged. Each reader expects the XmlReader to sit on a given node and moves it on by a
 * fixed number of Reads. That makes the order of elements and of calls part of the contract: field
 * groups are read after shared items, and calculated items and records look fields up in
 * CacheFields.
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
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Stateless reader; its only shared state is the lookup tables cached in static fields of
/// LookupTables.
/// </summary>
internal class PivotCacheXmlReader
{
    /// <summary>
    /// Checks its arguments, then takes one of two paths. If the workbook's options say not to
    /// parse pivot tables, the whole element is kept raw. Otherwise the root attributes are copied
    /// into cache and each child element is sent to its section reader until the closing tag.
    /// cString gets the relation id attribute when one is present, and null otherwise.
    /// </summary>
    public static void ReadPivotCacheDefinition(XmlReader reader, XlsPivotCache cache, IWorkbook wk, string relationId, RelationsCollection relations, out string cString)
    {
        int num2 = 9;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num2));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num2));
        }
        if (wk == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num2));
        }
        // Set before the early return, so callers that skip parsing still see a definite null.
        cString = null;
        XlsWorkbook book = wk as XlsWorkbook;
        if (book.Options == ExcelParseOptions.DoNotParsePivotTable)
        {
            // The entire element and its children are captured as a stream, and no cache property
            // is set on this path.
            book.PreservesPivotCache.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }
        // This overload matches on local name plus namespace, so an id attribute in any other
        // namespace is ignored.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", num2), RecordTableEnumerator.b("", num2)))
        {
            cache.RelationId = reader.Value;
            cString = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", num2)))
        {
            cache.RefreshDate = UtilityMethods.bur(XmlConvert.ToDouble(reader.Value));
        }
        // ReadBoolAttribute gives false when the attribute is absent and throws for text other
        // than the XML boolean forms "true", "false", "1" and "0".
        cache.IsBackgroundQuery = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.CreatedVersion = ReadIntAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.EnableRefresh = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.IsInvalidData = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.MinRefreshableVersion = ReadIntAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.IsOptimizedCache = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", num2)))
        {
            cache.RefreshedBy = reader.Value;
        }
        // When this attribute is present it replaces the RefreshDate set above. The double is an
        // OLE Automation date, so for example 1.5 becomes 31 December 1899 at 12:00.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", num2)))
        {
            double oi = XmlConvert.ToDouble(reader.Value);
            cache.RefreshDate = DateTime.FromOADate(oi);
        }
        cache.RefreshedVersion = ReadIntAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.IsRefreshOnLoad = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        // Unlike the other flags, IsSaveData defaults to true when its attribute is missing.
        cache.IsSaveData = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2), true);
        cache.SupportAdvancedDrill = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.IsSupportSubQuery = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        cache.IsUpgradeOnRefresh = ReadBoolAttribute(reader, RecordTableEnumerator.b("", num2));
        // From an attribute position, Read moves to the node after the element's start tag, which
        // is its first child. The loop then runs until it meets an end tag.
        reader.Read();
        // Every branch must move the reader forward, or the loop would not end. Unknown names and
        // text or whitespace nodes go through Skip.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Built once and then shared by all later calls; it maps element local names to the
            // case numbers of the switch below.
            if (LookupTables.bbwr == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(9);
                table.Add(RecordTableEnumerator.b("", num2), 0);
                table.Add(RecordTableEnumerator.b("", num2), 1);
                table.Add(RecordTableEnumerator.b("", num2), 2);
                table.Add(RecordTableEnumerator.b("", num2), 3);
                table.Add(RecordTableEnumerator.b("", num2), 4);
                table.Add(RecordTableEnumerator.b("", num2), 5);
                table.Add(RecordTableEnumerator.b("", num2), 6);
                table.Add(RecordTableEnumerator.b("", num2), 7);
                table.Add(RecordTableEnumerator.b("", num2), 8);
                LookupTables.bbwr = table;
            }
            string localName = reader.LocalName;
            int num;
            // The null check is needed because Dictionary.TryGetValue throws on a null key.
            if (localName == null || !LookupTables.bbwr.TryGetValue(localName, out num))
            {
                reader.Skip();
                continue;
            }
            switch (num)
            {
                case 0:
                    ReadCacheSource(reader, cache, wk, relations);
                    break;

                case 1:
                    ReadCacheFields(reader, cache);
                    break;

                case 2:
                    // Calculated items look their fields up in cache.CacheFields, so they resolve
                    // only when the fields element came earlier in the document (case 1).
                    ReadCalculatedItems(reader, cache.CacheFields);
                    break;

                case 3:
                    PreserveUnparsedSectionA(reader, cache);
                    break;

                case 4:
                    PreserveUnparsedSectionB(reader, cache);
                    break;

                case 5:
                    PreserveUnparsedSectionC(reader, cache);
                    break;

                case 6:
                    PreserveUnparsedSectionD(reader, cache);
                    break;

                case 7:
                    PreserveUnparsedSectionE(reader, cache);
                    break;

                case 8:
                    {
                        // WriteNode with defattr false copies the extension element and its
                        // subtree and moves the reader past it. Flush pushes the buffered UTF-8
                        // output into the MemoryStream, whose position is then left at its end.
                        MemoryStream stream = new MemoryStream();
                        XmlWriter writer = UtilityMethods.bur(stream, Encoding.UTF8);
                        writer.WriteNode(reader, false);
                        writer.Flush();
                        cache.ExtStream = stream;
                        break;
                    }

                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Checks belongSheet, book and relations for null; id is not checked. It looks up the relation
    /// entry keyed by belongSheet and calls its afei. It then returns the reader that
    /// book.DataHolder.alnm produces for that entry and id, and cString is filled by that same
    /// call.
    /// </summary>
    private static XmlReader OpenRelatedReader(string belongSheet, string id, XlsWorkbook book, RelationsCollection relations, out string cString)
    {
        RelationEntry relation;
        if (belongSheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (relations == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        relation = relations[belongSheet];
        relation.afei();
        return book.DataHolder.alnm(relation, id, out cString);
    }

    /// <summary>
    /// Sets SourceType from the type attribute, keeping the cache's existing value when the
    /// attribute is absent. It then chooses a reader for the source. Worksheet sources need one
    /// Read to reach the child element. External and consolidation sources are handed over while
    /// the reader is still on the source element, so they capture all of it. Scenario sources are
    /// stepped into and not read further.
    /// </summary>
    private static void ReadCacheSource(XmlReader reader, XlsPivotCache cache, IWorkbook wk, RelationsCollection rels)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (wk == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            cache.SourceType = ParseDataSourceType(reader.Value);
        }
        DataSourceType sourceType = cache.SourceType;
        switch (sourceType)
        {
            case DataSourceType.Worksheet:
                reader.Read();
                ReadWorksheetSource(reader, cache, wk, rels);
                break;

            case DataSourceType.ExternalData:
                ReadExternalSource(reader, cache, wk, rels);
                break;

            case DataSourceType.Consolidation:
                ReadConsolidationSource(reader, cache, wk, rels);
                break;

            case DataSourceType.ScenarioPivotTable:
                reader.Read();
                break;
        }
        // MoveToElement brings the reader back from any attribute, so LocalName names an element.
        // The Read below consumes the closing tag only when the reader is on it, so the dispatcher
        // loop resumes at the next sibling.
        reader.MoveToElement();
        if (reader.LocalName == RecordTableEnumerator.b("", 5))
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Keeps the whole consolidation source element as a stream under a fixed key, because the
    /// class does not model it. When PreservedElements is null nothing is stored and the reader
    /// stays where it was.
    /// </summary>
    private static void ReadConsolidationSource(XmlReader reader, XlsPivotCache cache, IWorkbook wk, RelationsCollection rels)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (wk == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (cache.PreservedElements == null)
        {
            return;
        }
        // Returns from the type attribute read by ReadCacheSource to the element itself, so the
        // whole element, not an attribute, is streamed.
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(RecordTableEnumerator.b("", 16), stream);
    }

    /// <summary>
    /// Tries three sources in priority order. First, a relation id: the external relation is
    /// recorded and the element is kept raw. Second, a range name, resolved through wk.Names.
    /// Third, a reference formula with a sheet name. SourceRange ends up null in the relation case,
    /// when the name does not resolve, and when the sheet is not found.
    /// </summary>
    private static void ReadWorksheetSource(XmlReader reader, XlsPivotCache cache, IWorkbook wk, RelationsCollection rels)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (wk == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        XlsWorkbook book = wk as XlsWorkbook;
        IXLSRange wbRange = null;
        string relationId = null;
        string formula = null;
        string rangeName = null;
        string sheetName = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)))
        {
            relationId = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            formula = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            rangeName = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            sheetName = reader.Value;
        }
        bool flag = relationId != null;
        bool flag2 = rangeName != null;
        if (flag)
        {
            cache.RelationId = relationId;
            // The relation is looked up in rels by the same id, so the external link can be
            // written back alongside the preserved element.
            cache.PreservedExtenalRelation = rels[relationId];
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.b("", 4), stream);
        }
        else if (flag2)
        {
            // RefersToRange is taken only when the name exists. RangeName is stored either way, so
            // an unresolved name still survives.
            INamedRange range = wk.Names[rangeName];
            if (range != null)
            {
                wbRange = range.RefersToRange;
            }
            cache.RangeName = rangeName;
        }
        else
        {
            // The formula text is turned into tokens by the workbook's FormulaUtil. Only the first
            // token is used, and it is expected to act as an IRangeResolver.
            FormulaUtil formulaUtil = book.DataHolder.alnb().asnk();
            Ptg[] tokens = formulaUtil.cmw(formula);
            IRangeResolver resolver = tokens[0] as IRangeResolver;
            IWorksheet sheet = wk.Worksheets[sheetName];
            if (sheet != null)
            {
                // The first token is resolved against the workbook and the sheet found by
                // sheetName, which gives the cache's source range.
                wbRange = resolver.__n5feceb66ffc86f38d952786c(wk, sheet);
            }
            else
            {
                // When the sheet named in the attribute does not exist, the reference cannot be
                // resolved, so the element is kept raw instead of being dropped.
                reader.MoveToElement();
                Stream stream = ShapeParser.ReadNodeAsStream(reader);
                cache.PreservedElements.Add(RecordTableEnumerator.b("", 4), stream);
            }
        }
        cache.SourceRange = wbRange;
        // The reader moves on only when it is not already on an end tag. This leaves the closing
        // tag of the enclosing source element for ReadCacheSource to consume.
        if (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Same approach as ReadConsolidationSource, under its own key: the external source element is
    /// kept as a stream and not interpreted.
    /// </summary>
    private static void ReadExternalSource(XmlReader reader, XlsPivotCache cache, IWorkbook wk, RelationsCollection rels)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (wk == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (cache.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(RecordTableEnumerator.b("", 4), stream);
    }

    /// <summary>
    /// Requires the reader to be on the fields container and throws XmlException otherwise. An
    /// empty container is consumed with one Read. Otherwise each matching child becomes a new
    /// XlsPivotCacheField and is added in document order. Records and group base references later
    /// depend on that order.
    /// </summary>
    private static void ReadCacheFields(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            throw new XmlException(RecordTableEnumerator.b("", 8));
        }
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Non-element nodes such as whitespace are passed over with Skip. Element children get
            // one Read after being handled.
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    XlsPivotCacheField field = new XlsPivotCacheField();
                    ReadCacheField(reader, field, cache);
                    cache.CacheFields.AddField(field);
                }
                // For an empty field element this Read moves to the next sibling. For a field with
                // children, ReadCacheField has left the reader on the field's end tag, and this
                // Read consumes it.
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the container's end tag, where the loop stopped.
        reader.Read();
    }

    /// <summary>
    /// Copies the field's attributes and then reads its optional shared items and field group, in
    /// that order. It returns on the field element when that element is empty and otherwise tries
    /// to end on the field's end tag, which ReadCacheFields then consumes.
    /// </summary>
    private static void ReadCacheField(XmlReader reader, XlsPivotCacheField field, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (field == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            field.Name = reader.Value;
        }
        field.IsDataBaseField = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 0));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            field.Formula = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            // ToInt16 throws OverflowException for values outside -32768 to 32767.
            field.NumFormatIndex = XmlConvert.ToInt16(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            field.MemberPropertyField = ReadIntAttribute(reader, RecordTableEnumerator.b("", 0));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            field.Caption = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            field.Hierarchy = ReadIntAttribute(reader, RecordTableEnumerator.b("", 0));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            field.Level = ReadIntAttribute(reader, RecordTableEnumerator.b("", 0));
        }
        // MoveToAttribute leaves the reader on the last attribute it found. The reader must return
        // to the element before IsEmptyElement can answer for the element.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        // Both calls return immediately when the current element is not theirs, so fields without
        // shared items or without a group still parse.
        ReadSharedItems(reader, field);
        ReadFieldGroup(reader, field, cache);
        if (reader.LocalName != RecordTableEnumerator.b("", 0))
        {
            reader.Skip();
        }
    }

    /// <summary>
    /// Does nothing unless the reader is on the shared-items element. Each boolean attribute that
    /// is true adds one PivotDataType flag: if only the second and fifth are true, DataType becomes
    /// Number | Integer. Each item child is then added to the field through bjm, with a value type
    /// chosen by the child's name.
    /// </summary>
    private static void ReadSharedItems(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (field == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            return;
        }
        // The literal 0 converts implicitly to any enum and here means no flags set.
        PivotDataType dataType = 0;
        bool flag = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 9));
        if (flag)
        {
            dataType |= PivotDataType.Blank;
        }
        bool flag2 = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 9));
        if (flag2)
        {
            dataType |= PivotDataType.Number;
        }
        bool flag3 = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 9));
        if (flag3)
        {
            dataType |= PivotDataType.Date;
        }
        bool flag4 = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 9));
        if (flag4)
        {
            dataType |= PivotDataType.String;
        }
        bool flag5 = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 9));
        if (flag5)
        {
            dataType |= PivotDataType.Integer;
        }
        bool flag6 = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 9));
        if (flag6)
        {
            dataType |= PivotDataType.LongText;
        }
        field.DataType = dataType;
        reader.MoveToElement();
        // The reader steps inside only when there are children. For an empty element it stays put,
        // the name check below skips the loop, and the final Read moves past the element.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
        }
        string str = null;
        double number = 0.0;
        // IsParsed starts false and becomes true once an item carries the value attribute, or an
        // item of kind 4 is met.
        field.IsParsed = false;
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                string localName = reader.LocalName;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                {
                    str = reader.Value;
                    field.IsParsed = true;
                }
                // Built once and cached like the table in ReadPivotCacheDefinition; it maps item
                // element names to kinds 0 through 5.
                if (LookupTables.bbws == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(6);
                    table.Add(RecordTableEnumerator.b("", 9), 0);
                    table.Add(RecordTableEnumerator.b("", 9), 1);
                    table.Add(RecordTableEnumerator.b("", 9), 2);
                    table.Add(RecordTableEnumerator.b("", 9), 3);
                    table.Add(RecordTableEnumerator.b("", 9), 4);
                    table.Add(RecordTableEnumerator.b("", 9), 5);
                    LookupTables.bbws = table;
                }
                int kind;
                if (localName == null || !LookupTables.bbws.TryGetValue(localName, out kind))
                {
                    reader.Skip();
                }
                else
                {
                    switch (kind)
                    {
                        case 0:
                            if (field.DataType.ToString().Contains(PivotDataType.Integer.ToString()))
                            {
                                int result = 0;
                                if (int.TryParse(str, out result))
                                {
                                    field.bjm(result);
                                }
                                else if (double.TryParse(str, out number))
                                {
                                    field.bjm(number);
                                }
                                else
                                {
                                    field.bjm(str);
                                }
                            }
                            else
                            {
                                number = XmlConvert.ToDouble(str);
                                field.bjm(number);
                            }
                            break;

                        case 1:
                            field.bjm(str);
                            break;

                        case 2:
                            {
                                DateTime time;
                                // reader.Value is the attribute value when the reader moved onto
                                // it above. If parsing fails, the string is added instead and the
                                // element is skipped.
                                if (DateTime.TryParse(reader.Value, out time))
                                {
                                    field.bjm(time);
                                }
                                else
                                {
                                    field.bjm(str);
                                    reader.Skip();
                                }
                                break;
                            }

                        case 3:
                            {
                                // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0",
                                // and throws otherwise.
                                bool flag8 = XmlConvert.ToBoolean(str);
                                field.bjm(flag8);
                                break;
                            }

                        case 4:
                            field.IsParsed = true;
                            // This kind carries no value, so null is added and the field is marked
                            // parsed.
                            field.bjm(null);
                            break;

                        case 5:
                            field.bjm(str);
                            break;

                        default:
                            reader.Skip();
                            break;
                    }
                }
                // From an attribute, Read moves to the node after the item's start tag, which is
                // the next item or the container's end tag.
                reader.Read();
            }
        }
        // Consumes the shared-items end tag, or the empty shared-items element itself.
        reader.Read();
    }

    /// <summary>
    /// Does nothing unless the reader is on the group element. The second integer attribute is an
    /// index into CacheFields. When it equals CacheFields.Count, the index points to the field
    /// being read, which is not yet added. For example, while reading the third field Count is 2,
    /// so an index of 2 makes the field its own base.
    /// </summary>
    public static void ReadFieldGroup(XmlReader reader, XlsPivotCacheField field, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            return;
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        XlsPivotCacheField baseField = null;
        int baseItem = -1;
        int num2 = -1;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
        {
            baseItem = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
        {
            num2 = XmlConvert.ToInt32(reader.Value);
            if (num2 != cache.CacheFields.Count)
            {
                baseField = cache.CacheFields.nnp(num2);
            }
            else
            {
                baseField = field;
            }
        }
        // Three cases. If the first attribute is missing, only the base field is used. If both
        // attributes are present, both are used. If only the first is present, it is stored as
        // ParentFeildGroupIndex and the list children are not read.
        if (baseItem == -1)
        {
            field.FieldGroup = new FieldGroupInfo(baseField);
        }
        else if (num2 != -1)
        {
            field.FieldGroup = new FieldGroupInfo(baseField, baseItem);
        }
        else
        {
            field.ParentFeildGroupIndex = baseItem;
            reader.Read();
            return;
        }
        // The children are read in a fixed order: integer list, group items, string list. Each
        // reader returns without moving when its element is absent, so missing parts are allowed
        // but reordered ones are not.
        reader.Read();
        int[] intArray = ReadIntegerList(reader, field);
        ReadFieldGroupItems(reader, field);
        string[] stringArray = ReadStringList(reader, field);
        // When no integer list was read, only the string array, which may be null, is passed on.
        if (intArray != null && stringArray != null)
        {
            field.FieldGroup.awmv(intArray, stringArray);
        }
        else
        {
            field.FieldGroup.awmv(stringArray);
        }
        // ReadStringList stops on its container's end tag without consuming it. The two Reads
        // consume that tag and then the group's end tag.
        reader.Read();
        reader.Read();
    }

    /// <summary>
    /// Returns null without moving the reader when it is not on the list element. Each matching
    /// node's attribute is parsed with ToByte, so values must be 0 to 255 or an OverflowException
    /// is thrown. The result is widened to int. The first end tag ends the loop and is consumed,
    /// and an empty list gives an empty array.
    /// </summary>
    public static int[] ReadIntegerList(XmlReader reader, XlsPivotCacheField field)
    {
        List<int> intArray;
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
        {
            return null;
        }
        intArray = new List<int>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 13) && reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            {
                intArray.Add(XmlConvert.ToByte(reader.Value));
            }
            reader.Read();
        }
        reader.Read();
        return intArray.ToArray();
    }

    /// <summary>
    /// Returns null when the reader is not on the list element. Otherwise it steps inside and
    /// collects the attribute of each matching child in document order. It stops on the end tag
    /// without consuming it, which ReadFieldGroup relies on.
    /// </summary>
    public static string[] ReadStringList(XmlReader reader, XlsPivotCacheField field)
    {
        List<string> stringArray;
        if (reader.LocalName != RecordTableEnumerator.b("", 16))
        {
            return null;
        }
        reader.Read();
        stringArray = new List<string>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            {
                stringArray.Add(reader.Value);
            }
            reader.Read();
        }
        return stringArray.ToArray();
    }

    /// <summary>
    /// Uses field.FieldGroup, so it must run after ReadFieldGroup has assigned one. Each attribute
    /// is optional. Booleans and doubles go through XmlConvert. Dates go through
    /// Convert.ToDateTime, which follows the current culture. The group type is parsed with
    /// Enum.Parse, ignoring case, and unknown text throws ArgumentException.
    /// </summary>
    public static void ReadFieldGroupItems(XmlReader reader, XlsPivotCacheField field)
    {
        FieldGroupInfo fieldGroup;
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
        {
            return;
        }
        fieldGroup = field.FieldGroup;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
        {
            fieldGroup.awnh(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
        {
            fieldGroup.awnb(Convert.ToDateTime(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
        {
            fieldGroup.awmv(XmlConvert.ToDouble(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
        {
            fieldGroup.awmv((PivotFieldGroupType)Enum.Parse(typeof(PivotFieldGroupType), reader.Value, true));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
        {
            fieldGroup.awnb(XmlConvert.ToDouble(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
        {
            fieldGroup.awmv(Convert.ToDateTime(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
        {
            fieldGroup.awnd(XmlConvert.ToDouble(reader.Value));
        }
        // One Read moves the reader past this element so that ReadStringList sees the next
        // sibling.
        reader.Read();
    }

    /// <summary>
    /// Entry point for a records document; it starts reading with 0 as the parent value.
    /// </summary>
    public static void ReadCacheRecords(XmlReader reader, XlsPivotCache cache)
    {
        int propertyOrder = 0;
        ReadFieldIndexes(reader, cache, propertyOrder);
    }

    /// <summary>
    /// Walks the record elements. Each one is decoded against the number of plain fields in
    /// CacheFields, so the definition must already be loaded. The byte array returned for each
    /// record is not kept here.
    /// </summary>
    public static void ReadFieldIndexes(XmlReader reader, XlsPivotCache cache, int parentRecord)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        reader.Read();
        // Counted once, before the loop, so every record is sized the same.
        int num = cache.CacheFields.CountPlainFields();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 9))
            {
                ReadRecordValues(reader, cache, parentRecord, num);
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Returns one byte per plain field, filled by the position of each child node. The first name
    /// branch stores the unsigned attribute truncated to a byte: 300 becomes 44. The other branches
    /// store the byte that cache.tx returns for the column index and a typed value. Children past
    /// count are ignored, and columns that are not matched stay 0.
    /// </summary>
    public static byte[] ReadRecordValues(XmlReader reader, XlsPivotCache cache, int parentField, int count)
    {
        byte[] specialIndexArray;
        int index;
        string str2;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        index = 0;
        str2 = null;
        specialIndexArray = new byte[count];
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            // str2 is kept from earlier children when a child lacks the attribute.
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
            {
                str2 = reader.Value;
            }
            if (localName != null && index < specialIndexArray.Length)
            {
                if (localName == RecordTableEnumerator.b("", 0))
                {
                    uint num4 = XmlConvert.ToUInt32(str2);
                    specialIndexArray[index] = (byte)num4;
                }
                else if (localName == RecordTableEnumerator.b("", 0))
                {
                    double number = XmlConvert.ToDouble(str2);
                    specialIndexArray[index] = cache.tx(index, number);
                }
                else if (localName == RecordTableEnumerator.b("", 0))
                {
                    specialIndexArray[index] = cache.tx(index, str2);
                }
                else if (localName == RecordTableEnumerator.b("", 0))
                {
                    // Unspecified mode parses the date without any time zone conversion.
                    DateTime parsedTime = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Unspecified);
                    specialIndexArray[index] = cache.tx(index, parsedTime);
                }
                else if (localName == RecordTableEnumerator.b("", 0))
                {
                    bool parsedValue = XmlConvert.ToBoolean(str2);
                    specialIndexArray[index] = cache.tx(index, parsedValue);
                }
                else if (localName == RecordTableEnumerator.b("", 0))
                {
                    specialIndexArray[index] = cache.tx(index, null);
                }
            }
            // The index moves once for every node read, so column i is the i-th child node.
            index++;
            reader.Read();
        }
        return specialIndexArray;
    }

    /// <summary>
    /// Does nothing unless the reader is on the calculated-items container. For each item, the
    /// field is found by the unsigned index attribute. Failing that, it is found by the field part
    /// of the name attribute through GetFieldName. Failing that too, it is found from the first
    /// reference in the item's pivot area. A builder is then added to that field's CalculatedItems.
    /// </summary>
    private static void ReadCalculatedItems(XmlReader reader, PivotCacheFieldCollection fields)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
        {
            return;
        }
        if (fields == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        reader.Read();
        string fieldName = null;
        int fieldIndex = -1;
        // field starts as the first cache field and is replaced only on the name or reference
        // paths. An item with an explicit index is therefore attached to whatever field is
        // current.
        XlsPivotCacheField field = fields.nnp(0);
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                fieldIndex = ReadUIntAttribute(reader, RecordTableEnumerator.b("", 13), -1);
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
                {
                    fieldName = reader.Value;
                }
                if (fieldIndex == -1)
                {
                    field = fields.nnp(GetFieldName(fieldName));
                    fieldIndex = field.Index;
                }
                CalculatedItemBuilder calculatedItem = new CalculatedItemBuilder(field);
                PivotAreaInfo pivotArea = calculatedItem.eyv();
                if (fieldName != null)
                {
                    calculatedItem.eyv(fieldName);
                }
                ReadPivotAreaSection(reader, pivotArea);
                // fieldIndex is still -1 only when the field found by name reports index -1. The
                // field is then taken from the first pivot-area reference, so at least one
                // reference must have been read.
                if (fieldIndex == -1)
                {
                    int referenceField = pivotArea.ezp()[0].ley();
                    field = fields.nnp(referenceField);
                    calculatedItem.eyv(referenceField);
                }
                field.CalculatedItems.iml(calculatedItem);
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Accepts being called either on the area element or one node before it, in which case a
    /// single Read reaches it. Attributes are read with their own defaults: two boolean flags
    /// default to true and two unsigned values default to -1. Then come the references and the
    /// closing tag.
    /// </summary>
    internal static void ReadPivotAreaSection(XmlReader reader, PivotAreaInfo asr)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (asr == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 15))
        {
            reader.Read();
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            // The text is parsed as PivotAxisTypes2007 and then cast to AxisTypes. The cast keeps
            // the numeric value, so the two enums must agree number for number.
            asr.ezn((AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, true));
        }
        asr.ezp(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 15)));
        asr.ezo(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 15)));
        asr.ezn(ReadUIntAttribute(reader, RecordTableEnumerator.b("", 15), -1));
        asr.ezo(ReadUIntAttribute(reader, RecordTableEnumerator.b("", 15), -1));
        asr.ezu(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 15)));
        asr.ezt(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 15)));
        asr.ezw(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 15)));
        asr.ezm(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 15), true));
        asr.ezn(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 15), true));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            // Unlike the axis, the area type is parsed case-sensitively.
            asr.ezn((PivotAreaType)Enum.Parse(typeof(PivotAreaType), reader.Value, false));
        }
        reader.Read();
        ReadPivotAreaReferences(reader, asr);
        reader.Read();
    }

    /// <summary>
    /// Expects to be on the references container. The first Read enters it, each matching child
    /// becomes an EntryItem added to the area, and the last Read consumes the container's end tag.
    /// </summary>
    private static void ReadPivotAreaReferences(XmlReader reader, PivotAreaInfo asr)
    {
        EntryItem fgri;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (asr == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                fgri = new EntryItem();
                ReadPivotAreaReference(reader, fgri);
                asr.ezp().Add(fgri);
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
    /// Copies the reference's attributes into ofgri. An empty element ends here. Otherwise the
    /// first child must have the expected name or an XmlException is thrown, and each child adds
    /// its integer attribute, 0 when missing. The loop stops on the end tag, which the caller's
    /// Read consumes.
    /// </summary>
    private static void ReadPivotAreaReference(XmlReader reader, EntryItem ofgri)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (ofgri == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        ofgri.lev(ReadUIntAttribute(reader, RecordTableEnumerator.b("", 19), -1));
        ofgri.lew(PivotValueReader.nig(reader));
        ofgri.ley(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 19)));
        ofgri.lev(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 19)));
        ofgri.lew(ReadBoolAttribute(reader, RecordTableEnumerator.b("", 19)));
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
        {
            throw new XmlException(RecordTableEnumerator.b("", 19));
        }
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            int id = ReadIntAttribute(reader, RecordTableEnumerator.b("", 19));
            ofgri.lew().Add(id);
            reader.Read();
        }
    }

    /// <summary>
    /// Keeps the whole section element as a stream under its own key, for the sections the cache
    /// does not model. Sections B to E below follow the same steps, each under its own key.
    /// </summary>
    private static void PreserveUnparsedSectionA(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
        {
            return;
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (cache.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(RecordTableEnumerator.b("", 18), stream);
    }

    /// <summary>
    /// Same as PreserveUnparsedSectionA, with a different element name and storage key.
    /// </summary>
    private static void PreserveUnparsedSectionB(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
        {
            return;
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (cache.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(RecordTableEnumerator.b("", 18), stream);
    }

    /// <summary>
    /// Same as PreserveUnparsedSectionA, with a different element name and storage key.
    /// </summary>
    private static void PreserveUnparsedSectionC(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 17))
        {
            return;
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (cache.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(RecordTableEnumerator.b("", 17), stream);
    }

    /// <summary>
    /// Same as PreserveUnparsedSectionA, with a different element name and storage key.
    /// </summary>
    private static void PreserveUnparsedSectionD(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            return;
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (cache.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(RecordTableEnumerator.b("", 9), stream);
    }

    /// <summary>
    /// Same as PreserveUnparsedSectionA, with a different element name and storage key.
    /// </summary>
    private static void PreserveUnparsedSectionE(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            return;
        }
        if (cache == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (cache.PreservedElements == null)
        {
            return;
        }
        reader.MoveToElement();
        Stream stream = ShapeParser.ReadNodeAsStream(reader);
        cache.PreservedElements.Add(RecordTableEnumerator.b("", 8), stream);
    }

    /// <summary>
    /// Maps the source type text to DataSourceType. Null and unrecognised text both fall back to
    /// Worksheet, so this method never throws.
    /// </summary>
    internal static DataSourceType ParseDataSourceType(string type)
    {
        string str = type;
        if (str == null)
        {
            return DataSourceType.Worksheet;
        }
        if (str == RecordTableEnumerator.b("", 12))
        {
            return DataSourceType.Worksheet;
        }
        if (str == RecordTableEnumerator.b("", 12))
        {
            return DataSourceType.Consolidation;
        }
        if (str == RecordTableEnumerator.b("", 12))
        {
            return DataSourceType.ExternalData;
        }
        if (str == RecordTableEnumerator.b("", 12))
        {
            return DataSourceType.ScenarioPivotTable;
        }
        return DataSourceType.Worksheet;
    }

    /// <summary>
    /// Returns 0 when the attribute is absent. Non-numeric or out-of-range text makes
    /// XmlConvert.ToInt32 throw. When the attribute is found, the reader is left on it.
    /// </summary>
    private static int ReadIntAttribute(XmlReader reader, string name)
    {
        if (reader.MoveToAttribute(name))
        {
            string count = reader.Value;
            return XmlConvert.ToInt32(count);
        }
        return 0;
    }

    /// <summary>
    /// The value is parsed as unsigned and then cast, so values above int.MaxValue wrap: 4294967295
    /// becomes -1, which cannot be told apart from the default -1. Negative text throws
    /// OverflowException.
    /// </summary>
    private static int ReadUIntAttribute(XmlReader reader, string name, int defalutValue)
    {
        if (reader.MoveToAttribute(name))
        {
            string count = reader.Value;
            return (int)XmlConvert.ToUInt32(count);
        }
        return defalutValue;
    }

    private static bool ReadBoolAttribute(XmlReader reader, string name)
    {
        if (reader.MoveToAttribute(name))
        {
            string lengrh = reader.Value;
            return XmlConvert.ToBoolean(lengrh);
        }
        return false;
    }

    /// <summary>
    /// Same as the two-argument overload, except that absence returns defalutValue instead of
    /// false.
    /// </summary>
    private static bool ReadBoolAttribute(XmlReader reader, string name, bool defalutValue)
    {
        if (reader.MoveToAttribute(name))
        {
            string lengrh = reader.Value;
            return XmlConvert.ToBoolean(lengrh);
        }
        return defalutValue;
    }

    /// <summary>
    /// Returns null when the attribute is absent.
    /// </summary>
    private static string ReadStringAttribute(XmlReader reader, string name)
    {
        if (reader.MoveToAttribute(name))
        {
            return reader.Value;
        }
        return null;
    }

    /// <summary>
    /// Keeps the text before the first '[', for example "'Sales Data'" from "'Sales Data'[Item]".
    /// If that part contains the marker, it takes the piece after the first apostrophe: splitting
    /// gives "", "Sales Data" and "", so index 1 is "Sales Data". Text without '[' passes through
    /// whole, and fieldName must not be null.
    /// </summary>
    private static string GetFieldName(string fieldName)
    {
        char[] semicolon = new char[] { '[' };
        string refersTo = fieldName.Split(semicolon)[0];
        if (refersTo.Contains(RecordTableEnumerator.b("", 0)))
        {
            char[] splitArray = new char[] { '\'' };
            refersTo = refersTo.Split(splitArray)[1];
        }
        return refersTo;
    }
}
