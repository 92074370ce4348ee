/*
 * Reads a nested binary record stream of workbook-level records and writes the results into the
 * workbook model, its settings and generated pivot cache parts. ParseRootRecord expects a type-4
 * record and passes its length to DispatchSheetRecord. DispatchSheetRecord sends each child record
 * to a handler through get_Parser().ParseRecords or ParseSiblingRecords, and those handlers can
 * descend further in the same way. Handlers return Continue for record types they do not handle.
 * Several fields carry state between calls, so stream order matters: CurrentDefinedName,
 * PendingSourceName and PendingSourceValue, currentExtras and currentValueSet are each set by one
 * record and read when a later record is processed.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class SheetRecordParser : RecordParserBase
{
    /// <summary>
    /// Created on demand by ParseDefinedName and filled by ParseDefinedNameAttributes. It is set
    /// back to null after every type-4 record, so each defined name starts from an empty object.
    /// </summary>
    internal DocumentProperties CurrentDefinedName;
    /// <summary>
    /// Set by a FieldIndex record in ParseCacheSourceRange. ContainsBlank and SharedItems records
    /// write to whatever field is stored here, so they must come after a FieldIndex record in the
    /// stream.
    /// </summary>
    private CellExtras currentExtras;
    /// <summary>
    /// Chosen by a type-13 record in ParseSharedItemValue, then filled by the type-14 records that
    /// follow it.
    /// </summary>
    private PivotFieldValueSet currentValueSet;
    /// <summary>
    /// Set by ParsePivotFieldRecord and read by ParsePivotTableRecord once a field list has been
    /// parsed. Neither this field nor PendingSourceValue is reset here, so values from one field
    /// list stay in place for the next one.
    /// </summary>
    internal string PendingSourceName;
    internal string PendingSourceValue;
    /// <summary>
    /// Numbers the generated pivot cache part names. It starts at 1 and goes up once for each
    /// type-8 record handled by ParsePivotCacheDefinition.
    /// </summary>
    internal int PivotCacheCounter = 1;

    public SheetRecordParser()
    {
    }

    /// <summary>
    /// Any status other than Success from ExpectRecord is returned at once, before the length is
    /// read. On success, the length read here bounds every child record passed to
    /// DispatchSheetRecord.
    /// </summary>
    internal int ParseRootRecord()
    {
        int status = get_Reader().ExpectRecord(4);
        if (status != StatusCodes.Success)
        {
            return status;
        }
        long length = get_Reader().ReadRecordLength();
        status = get_Parser().ParseRecords(length, new ValueProcessor(DispatchSheetRecord));
        return status;
    }

    /// <summary>
    /// Routes each top-level record type to its own handler. WorkbookProperties is read with
    /// ParseSiblingRecords, and the other handled types use ParseRecords. ExternalReferences and
    /// CustomViews are passed over by skipping their full length. Unknown types return Continue.
    /// </summary>
    internal int DispatchSheetRecord(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        switch ((SheetRecordType)recordType)
        {
            case SheetRecordType.WorkbookProperties:
                status = get_Parser().ParseSiblingRecords(length, new ValueProcessor(ParseWorkbookViewOptions));
                break;
            case SheetRecordType.WorkbookRecord:
                status = get_Parser().ParseRecords(length, new ValueProcessor(ParseSheetFlags));
                break;
            case SheetRecordType.DefinedNames:
                status = get_Parser().ParseRecords(length, new ValueProcessor(ParseDefinedName));
                break;
            case SheetRecordType.PivotTables:
                status = get_Parser().ParseRecords(length, new ValueProcessor(ParsePivotTableRecord));
                break;
            case SheetRecordType.PivotCaches:
                status = get_Parser().ParseRecords(length, new ValueProcessor(ParsePivotCacheDefinition));
                break;
            case SheetRecordType.ExternalReferences:
                get_Reader().Skip(length);
                break;
            case SheetRecordType.CustomViews:
                get_Reader().Skip(length);
                break;
            case SheetRecordType.SheetViews:
                status = get_Parser().ParseRecords(length, new ValueProcessor(ParseSheetViewOptions));
                break;
            case SheetRecordType.CacheItems:
                // The lists are created only once, so a second CacheItems record adds to the same
                // Entries and Strings rather than replacing them.
                if (get_Context().CacheLists == null)
                {
                    get_Context().CacheLists = new PivotCacheLists();
                }
                status = get_Parser().ParseRecords<ArrayList>(length, new GenericValueHandler<ArrayList>(ParseCacheItemList), get_Context().CacheLists.Entries);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Only type-8 records are handled. Each one collects an offset and up to two byte streams
    /// through ParsePivotCacheContent, then builds a pivot cache part from them. For example, with
    /// PivotCacheCounter at 1 the part is "pivotCache/pivotCacheDefinition1.xml" and its records
    /// file is "pivotCacheRecords1.xml".
    /// </summary>
    internal int ParsePivotCacheDefinition(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        if (recordType == 8)
        {
            StreamSet streams = new StreamSet();
            status = get_Parser().ParseRecords<StreamSet>(length, new GenericValueHandler<StreamSet>(ParsePivotCacheContent), streams);
            string fileName = "pivotCacheDefinition" + PivotCacheCounter.ToString() + ".xml";
            string partPath = "pivotCache/" + fileName;
            ContextWrapper wrapper = ServiceRegistry.GetOrCreateContextWrapper(get_Context());
            // The offset that ParsePivotCacheContent read from an Item0 record is passed to the
            // part as text.
            long offset = streams.Offset();
            PivotCachePart part = new PivotCachePart(wrapper, partPath, offset.ToString(), null, fileName);
            XmlTextReader reader = new XmlTextReader(streams.PrimaryStream());
            // With a null XmlResolver, the XmlTextReader does not fetch external resources such as
            // DTDs or entities that the definition XML refers to.
            reader.XmlResolver = null;
            part.Load(reader);
            part.GetData().Cache = null;
            // A records file is attached only when an Item2 record supplied a second stream.
            if (streams.SecondaryStream() != null)
            {
                part.AddRecords("pivotCacheRecords" + PivotCacheCounter.ToString() + ".xml", streams.SecondaryStream());
            }
            // The counter goes up only after the part is built, so the next definition record gets
            // the next number.
            PivotCacheCounter++;
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Fills the StreamSet for one cache definition. Item1 and Item2 read the whole payload into
    /// memory, with the long length narrowed to int. A repeated record of the same kind passes a
    /// new stream to the StreamSet.
    /// </summary>
    internal int ParsePivotCacheContent(byte recordType, long length, StreamSet streams)
    {
        int status = StatusCodes.Success;
        switch ((PhaseKind)recordType)
        {
            case PhaseKind.Item0:
                streams.Offset(get_Reader().ReadInt32());
                break;
            case PhaseKind.Item1:
                byte[] data = get_Reader().ReadBytes((int)length);
                streams.PrimaryStream(new MemoryStream(data));
                break;
            case PhaseKind.Item2:
                streams.SecondaryStream(new MemoryStream(get_Reader().ReadBytes((int)length)));
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Only record type 0 descends. Its strings go into CacheLists.Strings through
    /// ParseCacheItemString.
    /// </summary>
    internal int ParseCacheItemList(byte recordType, long length, ArrayList items)
    {
        int status = StatusCodes.Success;
        if (recordType == 0)
        {
            status = get_Parser().ParseRecords(length, new ValueProcessor(ParseCacheItemString));
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Each type-25 record appends one string, so positions in Strings follow stream order. This
    /// relies on DispatchSheetRecord having already created CacheLists.
    /// </summary>
    internal int ParseCacheItemString(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        if (recordType == 25)
        {
            string text = get_Reader().ReadString((int)length);
            get_Context().CacheLists.Strings.Add(text);
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Fills ChartFormatSettings from a flat run of records. Integer values are stored as decimal
    /// strings. Cases that read a value without assigning it read the value and drop it. Value21
    /// and Value24 descend into ParseSeriesLabel and ParseLabelOptions, which write into the same
    /// settings object.
    /// </summary>
    internal int ParseChartFormat(byte recordType, long length, ChartFormatSettings settings)
    {
        int status = StatusCodes.Success;
        switch ((CodeRange26)recordType)
        {
            case CodeRange26.Value1:
                settings.Identifier = get_Reader().ReadInt32().ToString();
                break;
            case CodeRange26.Value2:
                settings.Caption = get_Reader().ReadString((int)length);
                break;
            case CodeRange26.Value3:
                settings.FormatId = get_Reader().ReadInt32().ToString();
                break;
            case CodeRange26.Value4:
                get_Reader().ReadInt32();
                break;
            case CodeRange26.Value5:
                settings.IsVisible = get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value6:
                get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value7:
                get_Reader().ReadString((int)length);
                break;
            case CodeRange26.Value8:
                get_Reader().ReadInt32();
                break;
            case CodeRange26.Value9:
                settings.IsCompact = get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value10:
                get_Reader().ReadInt32();
                break;
            case CodeRange26.Value11:
                get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value12:
                settings.Source = get_Reader().ReadString((int)length);
                break;
            case CodeRange26.Value13:
                settings.IsOutline = get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value14:
                get_Reader().ReadInt32();
                break;
            case CodeRange26.Value15:
                settings.ItemCount = get_Reader().ReadInt32().ToString();
                break;
            case CodeRange26.Value16:
                get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value17:
                settings.IsAutoSorted = get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value18:
                get_Reader().ReadBoolean();
                break;
            case CodeRange26.Value19:
                get_Reader().ReadString((int)length);
                break;
            case CodeRange26.Value20:
                get_Reader().ReadString((int)length);
                break;
            case CodeRange26.Value21:
                status = get_Parser().ParseRecords<ChartFormatSettings>(length, new GenericValueHandler<ChartFormatSettings>(ParseSeriesLabel), settings);
                break;
            case CodeRange26.Value22:
                get_Reader().Skip(length);
                break;
            case CodeRange26.Value23:
                get_Reader().Skip(length);
                break;
            case CodeRange26.Value24:
                status = get_Parser().ParseRecords<ChartFormatSettings>(length, new GenericValueHandler<ChartFormatSettings>(ParseLabelOptions), settings);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Sets the label text and the show-value, show-category and show-percent flags on the shared
    /// settings object. The other handled cases read their value and drop it.
    /// </summary>
    internal int ParseLabelOptions(byte recordType, long length, ChartFormatSettings settings)
    {
        int status = StatusCodes.Success;
        switch ((CodeRange13)recordType)
        {
            case CodeRange13.Value0:
                settings.LabelText = get_Reader().ReadString((int)length);
                break;
            case CodeRange13.Value1:
                get_Reader().ReadString((int)length);
                break;
            case CodeRange13.Value2:
                get_Reader().ReadString((int)length);
                break;
            case CodeRange13.Value3:
                get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value4:
                settings.ShowValue = get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value5:
                settings.ShowCategory = get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value6:
                get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value7:
                get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value8:
                get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value9:
                settings.ShowPercent = get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value10:
                get_Reader().ReadBoolean();
                break;
            case CodeRange13.Value11:
                get_Reader().ReadInt32();
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Fills the series name, text and index. The index is stored as a decimal string, and Value3
    /// is read and dropped.
    /// </summary>
    internal int ParseSeriesLabel(byte recordType, long length, ChartFormatSettings settings)
    {
        int status = StatusCodes.Success;
        switch ((CodeRange4)recordType)
        {
            case CodeRange4.Value0:
                settings.SeriesName = get_Reader().ReadString((int)length);
                break;
            case CodeRange4.Value1:
                settings.SeriesText = get_Reader().ReadString((int)length);
                break;
            case CodeRange4.Value2:
                settings.SeriesIndex = get_Reader().ReadInt32().ToString();
                break;
            case CodeRange4.Value3:
                get_Reader().ReadString((int)length);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// PivotCacheSource results are added to the workbook's pivot cache collection. PivotFieldList
    /// results are added there as well, and also recorded in the reference table.
    /// </summary>
    internal int ParsePivotTableRecord(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        switch ((SheetRecordType)recordType)
        {
            case SheetRecordType.PivotCacheSource:
                Cell3 source = new Cell3();
                status = get_Parser().ParseRecords<Cell3>(length, new GenericValueHandler<Cell3>(ParseDataSourceRecord), source);
                get_Context().GetWorkbook().GetPivotCaches().Add(source);
                break;
            case SheetRecordType.PivotFieldDefinition:
                Cell3 definition = new Cell3(CellKind2.Kind4);
                status = get_Parser().ParseRecords<Cell3>(length, new GenericValueHandler<Cell3>(ParseFieldDefinition), definition);
                break;
            case SheetRecordType.PivotFieldList:
                Cell3 field = new Cell3(CellKind2.Kind3);
                status = get_Parser().ParseRecords<Cell3>(length, new GenericValueHandler<Cell3>(ParsePivotFieldRecord), field);
                // A source is applied only when both pending values are non-null. Values left from
                // an earlier field list count here.
                if (PendingSourceName != null && PendingSourceValue != null)
                {
                    field.SetSource(PendingSourceName, PendingSourceValue);
                }
                int index = get_Context().GetWorkbook().GetPivotCaches().Add(field);
                // The collection index that Add returns is narrowed to ushort for the reference
                // table entry.
                get_Context().GetWorkbook().GetReferenceTable().AddEntry((ushort)index, 65534, 65534);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Value0 and Value1 store their strings in the pending fields instead of on the cell.
    /// ParsePivotTableRecord applies them after the whole field list has been read.
    /// </summary>
    internal int ParsePivotFieldRecord(byte recordType, long length, Cell3 cell)
    {
        int status = StatusCodes.Success;
        switch ((SparseCodeRange13)recordType)
        {
            case SparseCodeRange13.Value0:
                PendingSourceName = get_Reader().ReadWideString((int)length);
                break;
            case SparseCodeRange13.Value1:
                PendingSourceValue = get_Reader().ReadWideString((int)length);
                break;
            case SparseCodeRange13.Value2:
                CellFormula3 item = new CellFormula3(cell);
                // Items are parsed with ParsePivotFieldItemRecord, which reads the name and the
                // hidden, show-details and expanded flags.
                status = get_Parser().ParseRecords<CellFormula3>(length, new GenericValueHandler<CellFormula3>(ParsePivotFieldItemRecord), item);
                // Items are appended only after their sub-records are parsed, so the list follows
                // stream order.
                cell.GetItems().Add(item);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Uses the same SparseCodeRange13 enum as its caller, but handles Value3 to Value6 instead.
    /// </summary>
    internal int ParsePivotFieldItemRecord(byte recordType, long length, CellFormula3 item)
    {
        int status = StatusCodes.Success;
        switch ((SparseCodeRange13)recordType)
        {
            case SparseCodeRange13.Value3:
                item.SetName(get_Reader().ReadWideString((int)length));
                break;
            case SparseCodeRange13.Value4:
                item.SetHidden(get_Reader().ReadBoolean());
                break;
            case SparseCodeRange13.Value5:
                item.SetShowDetails(get_Reader().ReadBoolean());
                break;
            case SparseCodeRange13.Value6:
                item.SetExpanded(get_Reader().ReadBoolean());
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Only Value2 produces data. Each Value2 record becomes one CellFormula3 item linked to the
    /// cell. The two string records are read and dropped.
    /// </summary>
    internal int ParseFieldDefinition(byte recordType, long length, Cell3 cell)
    {
        int status = StatusCodes.Success;
        switch ((CodeRange7)recordType)
        {
            case CodeRange7.Value0:
                get_Reader().ReadWideString((int)length);
                break;
            case CodeRange7.Value1:
                get_Reader().ReadWideString((int)length);
                break;
            case CodeRange7.Value2:
                CellFormula3 item = new CellFormula3(cell);
                status = get_Parser().ParseRecords<CellFormula3>(length, new GenericValueHandler<CellFormula3>(ParseFieldItemFlags), item);
                cell.GetItems().Add(item);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Value4 sets the Missing flag here, whereas the matching item parser for field lists sets
    /// Hidden. Value0 is read and dropped.
    /// </summary>
    internal int ParseFieldItemFlags(byte recordType, long length, CellFormula3 item)
    {
        int status = StatusCodes.Success;
        switch ((CodeRange7)recordType)
        {
            case CodeRange7.Value0:
                get_Reader().ReadWideString((int)length);
                break;
            case CodeRange7.Value4:
                item.SetMissing(get_Reader().ReadBoolean());
                break;
            case CodeRange7.Value5:
                item.SetShowDetails(get_Reader().ReadBoolean());
                break;
            case CodeRange7.Value6:
                item.SetExpanded(get_Reader().ReadBoolean());
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// CacheSource and GroupItems descend with the same cell. SourceName descends into
    /// ParseSanitizedText, which sets the cell's name.
    /// </summary>
    internal int ParseDataSourceRecord(byte recordType, long length, Cell3 cell)
    {
        int status = StatusCodes.Success;
        switch ((PivotDataSourceRecordType)recordType)
        {
            case PivotDataSourceRecordType.CacheSource:
                status = get_Parser().ParseRecords<Cell3>(length, new GenericValueHandler<Cell3>(ParseSourceSheetRecord), cell);
                break;
            case PivotDataSourceRecordType.RangeReference:
                // The range text is paired with the sheet name the cell holds at this point,
                // unquoted.
                cell.SetSourceRange(get_Reader().ReadWideString((int)length), cell.GetSheetName(), QuoteMode.None);
                break;
            case PivotDataSourceRecordType.SourceName:
                status = get_Parser().ParseRecords<Cell3>(length, new GenericValueHandler<Cell3>(ParseSanitizedText), cell);
                break;
            case PivotDataSourceRecordType.GroupItems:
                status = get_Parser().ParseRecords<Cell3>(length, new GenericValueHandler<Cell3>(ParseSharedItemGroup), cell);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Only type-9 records descend, into ParseCacheSourceRange.
    /// </summary>
    internal int ParseSourceSheetRecord(byte recordType, long length, Cell3 cell)
    {
        int status = StatusCodes.Success;
        if (recordType == 9)
        {
            status = get_Parser().ParseRecords<Cell3>(length, new GenericValueHandler<Cell3>(ParseCacheSourceRange), cell);
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Unknown record types return Continue so the parser can skip them.
    /// </summary>
    internal int ParseCacheSourceRange(byte recordType, long length, Cell3 cell)
    {
        int status = StatusCodes.Success;
        switch ((PivotDataSourceRecordType)recordType)
        {
            // The 32-bit value picks the field through GetField. That field is used by the records
            // that follow until another FieldIndex record arrives.
            case PivotDataSourceRecordType.FieldIndex:
                currentExtras = cell.GetField(get_Reader().ReadInt32());
                break;
            case PivotDataSourceRecordType.ContainsBlank:
                // The flag is stored as the text "true" or "false", not as a bool.
                currentExtras.GetAttributes().Set(AttributeKind.ContainsBlank, get_Reader().ReadBoolean() ? "true" : "false");
                break;
            case PivotDataSourceRecordType.SharedItems:
                status = get_Parser().ParseRecords<CellExtras>(length, new GenericValueHandler<CellExtras>(ParseSharedItemValue), currentExtras);
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Type 13 selects a value set, and type 14 writes one converted value into it. The stored
    /// index is one less than the value read, so a 1 selects set 0.
    /// </summary>
    internal int ParseSharedItemValue(byte recordType, long length, CellExtras extras)
    {
        int status = StatusCodes.Success;
        if (recordType == 13)
        {
            currentValueSet = extras.GetValueSet(get_Reader().ReadInt32() - 1);
        }
        else if (recordType == 14)
        {
            SharedItemData item = new SharedItemData();
            status = get_Parser().ParseRecords<SharedItemData>(length, new GenericValueHandler<SharedItemData>(ParseSharedItemText), item);
            // Row and column start at -1 and change only when both the value text and the
            // reference are present. So an item that lacks either one is parsed but not stored.
            int column = -1;
            int row = -1;
            object value = null;
            // The type code decides the conversion. A null or "n" code is parsed as a number.
            // "str" keeps the text, "b" is parsed as a boolean, and "e" is parsed as an error
            // code, falling back to the raw text when that fails. Any other code keeps the raw
            // text.
            string cellType = OfficeValueConverters.FormatCellType(item.GetValueType());
            if (item.GetValue() != null && item.GetReference() != null)
            {
                DateConverter.ParseCellReference(item.GetReference(), out row, out column);
                if (cellType != "n" && cellType != null)
                {
                    if (cellType == "str")
                    {
                        value = item.GetValue();
                    }
                    else if (cellType == "b")
                    {
                        value = TextUtil.ParseBoolean(item.GetValue());
                    }
                    else if (cellType == "e")
                    {
                        bool isValid;
                        value = ErrorCodeConverter.Parse(item.GetValue(), out isValid);
                        if (!isValid)
                        {
                            value = item.GetValue();
                        }
                    }
                    else
                    {
                        value = item.GetValue();
                    }
                }
                else
                {
                    value = TextUtil.ParseNumber(item.GetValue());
                }
            }
            // Only the column is used to place the value in the set chosen by the last type-13
            // record.
            if (column != -1)
            {
                currentValueSet.SetValue(column, value);
            }
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Collects the text, type byte and cell reference of one shared item for ParseSharedItemValue
    /// to convert.
    /// </summary>
    internal int ParseSharedItemText(byte recordType, long length, SharedItemData item)
    {
        int status = StatusCodes.Success;
        switch ((PivotDataSourceRecordType)recordType)
        {
            case PivotDataSourceRecordType.ItemValue:
                item.SetValue(get_Reader().ReadWideString((int)length));
                break;
            case PivotDataSourceRecordType.ItemType:
                item.SetValueType(get_Reader().ReadByte());
                break;
            case PivotDataSourceRecordType.ItemReference:
                item.SetReference(get_Reader().ReadWideString((int)length));
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Each type-3 record becomes one CellFormula3 item, added to the cell after its sub-records
    /// are read.
    /// </summary>
    internal int ParseSharedItemGroup(byte recordType, long length, Cell3 cell)
    {
        int status = StatusCodes.Success;
        if (recordType == 3)
        {
            CellFormula3 item = new CellFormula3(cell);
            status = get_Parser().ParseRecords<CellFormula3>(length, new GenericValueHandler<CellFormula3>(ParseGroupItemRecord), item);
            cell.GetItems().Add(item);
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// ItemType and ItemValue are read differently here than in ParseSharedItemText. ItemType
    /// carries formula text, which is parsed against the workbook, and ItemValue carries an Int32
    /// index.
    /// </summary>
    internal int ParseGroupItemRecord(byte recordType, long length, CellFormula3 item)
    {
        int status = StatusCodes.Success;
        switch ((PivotDataSourceRecordType)recordType)
        {
            case PivotDataSourceRecordType.ItemName:
                item.SetName(get_Reader().ReadWideString((int)length));
                break;
            case PivotDataSourceRecordType.ItemType:
                item.SetFormula(get_Context().GetWorkbook(), get_Reader().ReadWideString((int)length));
                break;
            case PivotDataSourceRecordType.ItemValue:
                item.SetIndex(get_Reader().ReadInt32());
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    internal int ParseSanitizedText(byte recordType, long length, Cell3 cell)
    {
        int status = StatusCodes.Success;
        if (recordType == 2)
        {
            string text = get_Reader().ReadWideString((int)length).Replace("&", "").Replace("\u000C", "").Replace("\r", "");
            cell.SetName(Regex.Replace(text, "[^a-zA-Z0-9\\u4e00-\\u9fa5\\s]", ""));
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Only type 2 descends, through ParseSiblingRecords. Other types return Success here rather
    /// than Continue.
    /// </summary>
    internal int ParseSheetFlags(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        if (2 == recordType)
        {
            status = get_Parser().ParseSiblingRecords(length, new ValueProcessor(ParseWorkbookRecord));
        }
        return status;
    }

    internal int ParseWorkbookRecord(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        if (recordType == 0)
        {
            // The active sheet index is taken directly from the 32-bit value.
            get_Context().GetWorkbook().SetActiveSheetIndex(get_Reader().ReadInt32());
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Each type-4 record gathers a name, its reference text (Title), a sheet index (Priority) and
    /// a visibility flag, then applies them. Print_Area becomes a sheet print area, Print_Titles
    /// becomes title rows and columns, and any other name is added to the workbook name list. A
    /// record that has no Name or no Title is dropped, but the shared object is still reset.
    /// </summary>
    internal int ParseDefinedName(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        if (4 == recordType)
        {
            if (CurrentDefinedName == null)
            {
                CurrentDefinedName = new DocumentProperties();
            }
            status = get_Parser().ParseRecords(length, new ValueProcessor(ParseDefinedNameAttributes));
            if (CurrentDefinedName.Name() != null && CurrentDefinedName.Title() != null)
            {
                string upperName = CurrentDefinedName.Name().ToUpper();
                // The check ignores case, so "_xlnm.Print_Area" loses its six-character prefix and
                // becomes "Print_Area".
                bool isBuiltIn = upperName.StartsWith("_XLNM.");
                if (isBuiltIn)
                {
                    CurrentDefinedName.Name(CurrentDefinedName.Name().Substring(6));
                    upperName = CurrentDefinedName.Name().ToUpper();
                }
                // The sheet-count check is part of the else-if chain. A Print_Area or Print_Titles
                // name whose index is not below the sheet count falls through to the last branch
                // and is added as an ordinary name.
                if (upperName.Equals("Print_Area".ToUpper()) && get_Context().GetWorkbook().Count > CurrentDefinedName.Priority())
                {
                    // References containing "#REF" anywhere, and negative sheet indexes, are
                    // dropped without adding a name.
                    if (CurrentDefinedName.Title().ToUpper().IndexOf("#REF") == -1 && CurrentDefinedName.Priority() > -1)
                    {
                        Worksheet4 sheet = get_Context().GetWorkbook().GetWorksheet(CurrentDefinedName.Priority());
                        // When the formula contains OFFSET(, each comma-separated part is handled
                        // on its own. OFFSET parts are copied as they are. Other parts are cut
                        // down to their cell reference only when they have no sheet prefix or the
                        // prefix names this sheet. Parts on other sheets add no reference, but a
                        // comma is still added after every part except the last.
                        if (CurrentDefinedName.Title().IndexOf("OFFSET(") != -1)
                        {
                            ArrayList parts = ValueConverter.SplitFormula(CurrentDefinedName.Title());
                            string printArea = "";
                            for (int i = 0; i < parts.Count; i++)
                            {
                                string part = (string)parts[i];
                                if (part.IndexOf("OFFSET(") == -1)
                                {
                                    int separator = part.IndexOf('!');
                                    if (separator != -1)
                                    {
                                        string sheetName = part.Substring(0, separator);
                                        // Three forms count as this sheet: the quoted name, the
                                        // quoted name with doubled quotes collapsed (so "'It''s'"
                                        // matches a sheet named It's), or the bare name.
                                        if (sheetName.Equals("'" + sheet.GetName() + "'") || sheetName.Replace("''", "'").Equals("'" + sheet.GetName() + "'") || sheetName.Equals(sheet.GetName()))
                                        {
                                            printArea += ExtractCellReference(part);
                                        }
                                    }
                                    else
                                    {
                                        printArea += ExtractCellReference(part);
                                    }
                                }
                                else
                                {
                                    printArea += part;
                                }
                                if (i != parts.Count - 1)
                                {
                                    printArea += ",";
                                }
                            }
                            sheet.GetPageSetup().SetPrintArea(printArea);
                        }
                        else
                        {
                            int nameIndex = get_Context().GetWorkbook().GetNames().Add(CurrentDefinedName.Priority(), CurrentDefinedName.Name());
                            CellFormula2 areaName = get_Context().GetWorkbook().GetNames().GetItem(nameIndex);
                            // RefersTo is set from the full Title before Title is overwritten
                            // below with just its cell reference, so the name keeps its sheet
                            // prefix.
                            areaName.RefersTo = "=" + CurrentDefinedName.Title();
                            areaName.SetVisible(CurrentDefinedName.IsEnabled());
                            int separator = CurrentDefinedName.Title().IndexOf('!');
                            if (separator != -1)
                            {
                                string sheetName = CurrentDefinedName.Title().Substring(0, separator);
                                if (sheetName.Equals("'" + sheet.GetName() + "'") || sheetName.Replace("''", "'").Equals("'" + sheet.GetName() + "'") || sheetName.Equals(sheet.GetName()))
                                {
                                    CurrentDefinedName.Title(ExtractCellReference(CurrentDefinedName.Title()));
                                    sheet.GetPageSetup().SetPrintArea(CurrentDefinedName.Title());
                                }
                            }
                            else
                            {
                                CurrentDefinedName.Title(ExtractCellReference(CurrentDefinedName.Title()));
                                sheet.GetPageSetup().SetPrintArea(CurrentDefinedName.Title());
                            }
                        }
                    }
                }
                else if (upperName.Equals("Print_Titles".ToUpper()) && get_Context().GetWorkbook().Count > CurrentDefinedName.Priority())
                {
                    if (CurrentDefinedName.Title().ToUpper().IndexOf("#REF") == -1 && CurrentDefinedName.Priority() > -1)
                    {
                        Worksheet4 sheet = get_Context().GetWorkbook().GetWorksheet(CurrentDefinedName.Priority());
                        // With a comma, the first part is taken as title columns and the second as
                        // title rows. For example, "Sheet1!$A:$B,Sheet1!$1:$2" gives columns
                        // "$A:$B" and rows "$1:$2". Print_Titles is not added to the name list.
                        int comma = CurrentDefinedName.Title().IndexOf(',');
                        if (comma != -1)
                        {
                            string titlePart = CurrentDefinedName.Title().Substring(0, comma);
                            int start = titlePart.LastIndexOf('!') + 1;
                            sheet.GetPageSetup().SetPrintTitleColumns(titlePart.Substring(start));
                            titlePart = CurrentDefinedName.Title().Substring(comma + 1);
                            start = titlePart.LastIndexOf('!') + 1;
                            sheet.GetPageSetup().SetPrintTitleRows(titlePart.Substring(start));
                        }
                        else
                        {
                            int start = CurrentDefinedName.Title().LastIndexOf('!') + 1;
                            string token = CurrentDefinedName.Title().Substring(start);
                            // A single part goes to columns when ClassifyPrintTitleToken returns 2
                            // and to rows when it returns 1. A result of 0 sets nothing.
                            switch (ClassifyPrintTitleToken(token))
                            {
                                case 2:
                                    sheet.GetPageSetup().SetPrintTitleColumns(token);
                                    break;
                                case 1:
                                    sheet.GetPageSetup().SetPrintTitleRows(token);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    int nameIndex = get_Context().GetWorkbook().GetNames().Add(CurrentDefinedName.Priority(), CurrentDefinedName.Name());
                    CellFormula2 definedName = get_Context().GetWorkbook().GetNames().GetItem(nameIndex);
                    if (isBuiltIn)
                    {
                        // The built-in name is the upper-cased name with its prefix removed, for
                        // example "_xlnm._FilterDatabase" gives "_FILTERDATABASE".
                        definedName.SetBuiltInName(upperName);
                    }
                    definedName.RefersTo = "=" + CurrentDefinedName.Title();
                    definedName.SetVisible(CurrentDefinedName.IsEnabled());
                }
            }
            // Reset for every type-4 record, whether or not it was applied, so attributes never
            // carry over to the next defined name.
            CurrentDefinedName = null;
        }
        else
        {
            status = StatusCodes.Continue;
        }
        return status;
    }

    /// <summary>
    /// Removes the sheet prefix from each comma-separated reference, for example
    /// "Sheet1!$A$1:$C$3,Sheet1!$E$1" gives "$A$1:$C$3,$E$1". When there is no comma, or
    /// SplitReferences returns null, the whole string is handled as one reference.
    /// </summary>
    internal string ExtractCellReference(string reference)
    {
        int separator = 0;
        if (reference.IndexOf(',') != -1)
        {
            string[] parts = ValueConverter.SplitReferences(reference);
            if (parts != null)
            {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < parts.Length; i++)
                {
                    separator = parts[i].LastIndexOf('!');
                    builder.Append(parts[i].Substring(separator + 1));
                    if (i != parts.Length - 1)
                    {
                        builder.Append(',');
                    }
                }
                return builder.ToString();
            }
        }
        // When there is no '!', LastIndexOf returns -1, so Substring(0) returns the whole
        // reference unchanged.
        separator = reference.LastIndexOf('!');
        return reference.Substring(separator + 1);
    }

    /// <summary>
    /// Ignores '$' and ':', then returns 1 for digits only ("$1:$3", rows) and 2 for letters only
    /// ("$A:$C", columns). It returns 0 for a mix such as "$A$1:$B$2", for any other character, or
    /// for a token with no letters or digits. char.IsLetter also accepts non-ASCII letters.
    /// </summary>
    internal int ClassifyPrintTitleToken(string token)
    {
        bool hasDigit = false;
        bool hasLetter = false;
        for (int i = 0; i < token.Length; i++)
        {
            char ch = token[i];
            if (ch == '$' || ch == ':')
            {
                continue;
            }
            if (char.IsDigit(ch))
            {
                hasDigit = true;
            }
            else if (char.IsLetter(ch))
            {
                hasLetter = true;
            }
            else
            {
                return 0;
            }
        }
        if (hasDigit)
        {
            if (hasLetter)
            {
                return 0;
            }
            return 1;
        }
        if (hasLetter)
        {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Writes into CurrentDefinedName, which ParseDefinedName creates before descending. Name and
    /// Title use ReadString, unlike the pivot handlers, which use ReadWideString.
    /// </summary>
    internal int ParseDefinedNameAttributes(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        switch ((ScriptLevel)recordType)
        {
            case ScriptLevel.Zero:
                CurrentDefinedName.Name(get_Reader().ReadString((int)length));
                break;
            case ScriptLevel.One:
                CurrentDefinedName.Title(get_Reader().ReadString((int)length));
                break;
            case ScriptLevel.Two:
                CurrentDefinedName.Priority(get_Reader().ReadInt32());
                break;
            case ScriptLevel.Three:
                CurrentDefinedName.IsEnabled(get_Reader().ReadBoolean());
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Copies workbook settings into the context settings. ActiveIndex, HidePivotFieldList,
    /// PublishItems, UpdateLinks and SaveExternalValues are read and dropped.
    /// </summary>
    internal int ParseSheetViewOptions(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        switch ((SheetViewRecordType)recordType)
        {
            case SheetViewRecordType.ActiveIndex:
                get_Reader().ReadInt32();
                break;
            case SheetViewRecordType.Compression:
                get_Context().GetSettings().SetCompressionMode(OfficeValueConverters.ToCompressionMode(get_Reader().ReadByte()));
                break;
            case SheetViewRecordType.ShowObjects:
                get_Context().GetSettings().SetShowObjects(get_Reader().ReadBoolean());
                break;
            case SheetViewRecordType.AutoRecover:
                // Only a byte value of exactly 1 turns auto-recover on. Every other value,
                // including 2, turns it off.
                get_Context().GetSettings().SetAutoRecover(get_Reader().ReadByte() == 1);
                break;
            case SheetViewRecordType.BackupFile:
                get_Context().GetSettings().SetBackupFile(get_Reader().ReadBoolean());
                break;
            case SheetViewRecordType.ThemeVersion:
                get_Context().GetSettings().SetThemeVersion(get_Reader().ReadInt32());
                break;
            case SheetViewRecordType.CalculationId:
                get_Context().GetSettings().SetCalculationId(get_Reader().ReadUInt32());
                break;
            case SheetViewRecordType.FilterPrivacy:
                get_Context().GetSettings().SetFilterPrivacy(get_Reader().ReadBoolean());
                break;
            case SheetViewRecordType.HidePivotFieldList:
                get_Reader().ReadBoolean();
                break;
            case SheetViewRecordType.RefreshAllConnections:
                get_Context().GetSettings().SetRefreshAllConnections(get_Reader().ReadBoolean());
                break;
            case SheetViewRecordType.PublishItems:
                get_Reader().ReadBoolean();
                break;
            case SheetViewRecordType.UpdateLinks:
                get_Reader().ReadInt32();
                break;
            case SheetViewRecordType.SaveExternalValues:
                get_Reader().ReadBoolean();
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }

    /// <summary>
    /// Value0 sets 1904 date mode, Value2 sets hide-pivot-field-list on the workbook, and Value1 is
    /// read and dropped.
    /// </summary>
    internal int ParseWorkbookViewOptions(byte recordType, long length)
    {
        int status = StatusCodes.Success;
        switch ((ModeRange4)recordType)
        {
            case ModeRange4.Value0:
                get_Context().GetSettings().SetDate1904(get_Reader().ReadBoolean());
                break;
            case ModeRange4.Value1:
                get_Reader().ReadBoolean();
                break;
            case ModeRange4.Value2:
                get_Context().GetWorkbook().SetHidePivotFieldList(get_Reader().ReadBoolean());
                break;
            case ModeRange4.Value3:
                // Extension and its Info are created only the first time. Later Value3 records
                // overwrite just the option value, which is stored as "1" or "0".
                if (get_Context().Extension == null)
                {
                    get_Context().Extension = new ExtendedData(get_Context());
                    get_Context().Extension.Info = new ExtraInfo();
                }
                get_Context().Extension.Options.Value = get_Reader().ReadBoolean() ? "1" : "0";
                break;
            default:
                status = StatusCodes.Continue;
                break;
        }
        return status;
    }
}
