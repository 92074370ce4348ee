/*
 * Parses one worksheet's binary record stream into the worksheet model. Each record starts with a
 * compressed type, and ReadCellRecord dispatches on it until type 130 ends the sheet. Most
 * handlers read a payload through parseContext.ReadRecordData, decode fixed byte offsets, and
 * write into the worksheet, its page setup or its record table. Nested handlers run their own
 * loops until their own end type, and unknown types are skipped by their length. The buffer,
 * recordType and recordLength fields are scratch space shared by every handler, and fitToPage
 * carries state between records, so record order in the stream matters.
 */
using System;
using System.Collections;

internal class BiffCellReader {
    WorkbookContext3 workbookContext;
    ParseContext3 parseContext;
    ByteStreamReader reader;
    Worksheet2 worksheet;
    FileIndex fileIndex;
    /// <summary>
    /// Its IndexTable maps raw style ids from cell, row and column records to style positions. Cell
    /// lookups mask the id to its low 24 bits first; row and column lookups use it unmasked.
    /// </summary>
    RecordTable6 styleLookup;
    int recordType;
    /// <summary>
    /// Holds the payload of the current record. Every handler overwrites it, so a handler must pull
    /// what it needs into locals before it calls a nested handler.
    /// </summary>
    byte[] buffer;
    int recordLength;
    /// <summary>
    /// Set by ReadSheetProperties and read by ReadXfRecord to choose between scale and fit width
    /// and height. It keeps its last value and is false until a properties record has been read.
    /// </summary>
    bool fitToPage;
    bool conditionalCalc;
    RecordTable3 cells;

    /// <summary>
    /// Only caches the context objects. ReadCellRecord must run before any other reader method,
    /// because it sets the reader, worksheet, cells and file index that they all use.
    /// </summary>
    internal BiffCellReader(ParseContext3 context) {
        parseContext = context;
        workbookContext = context.WorkbookContext;
        styleLookup = context.StyleLookup;
    }

    /// <summary>
    /// Binds the sheet, its record table and the stream to fields, then reads records until type
    /// 130, which returns after one byte is skipped. Every other known type goes to its handler,
    /// and control comes back here when that handler reaches its end type.
    /// </summary>
    internal void ReadCellRecord(FileIndex index, ByteStreamReader stream) {
        fileIndex = index;
        worksheet = index.RootNode;
        cells = worksheet.Records();
        reader = stream;
        string path;
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 60:
                    ReadColumnInfo();
                    break;
                case 130:
                    reader.Skip(1L);
                    return;
                case 133:
                    ReadSheetViews();
                    break;
                case 145:
                    ReadSheetData();
                    break;
                case 147:
                    ReadSheetProperties();
                    break;
                case 161:
                    ReadAutoFilter();
                    break;
                case 177:
                    ReadStringList();
                    break;
                case 392:
                    ReadRowBreaks();
                    break;
                case 394:
                    ReadColumnBreaks();
                    break;
                case 461:
                    ReadConditionalFormatting();
                    break;
                case 476:
                    ReadPageMargins();
                    break;
                case 477:
                    ReadGridFlags();
                    break;
                case 478:
                    ReadXfRecord();
                    break;
                case 479:
                    ReadHeaderFooter();
                    break;
                case 485:
                    ReadFormatInfo();
                    break;
                case 494:
                    ReadHyperlink();
                    break;
                case 535:
                    ReadProtection();
                    break;
                // Cases 550 and 551 read a sized string key, resolve it to a path through the file
                // index, and store that path without its leading characters. A null key throws
                // MissingReference before any lookup is made.
                case 550:
                    buffer = parseContext.ReadRecordData(reader);
                    index.FifthPart = BinarySerializer.ReadSizedString(buffer, 0);
                    if (index.FifthPart == null) {
                        throw new FormulaException(ErrorCode3.MissingReference, "");
                    }
                    path = index.GetPathByKey(index.FifthPart);
                    // Drops the first two characters of the resolved path, so "abcd" becomes "cd".
                    worksheet.Properties.SecondaryPath = "" + path.Substring(2);
                    break;
                case 551:
                    buffer = parseContext.ReadRecordData(reader);
                    index.ThirdPart = BinarySerializer.ReadSizedString(buffer, 0);
                    if (index.ThirdPart == null) {
                        throw new FormulaException(ErrorCode3.MissingReference, "");
                    }
                    path = index.GetPathByKey(index.ThirdPart);
                    // Paths that start with '/' lose three characters and all others lose two, so
                    // "/abcd" gives "cd" and "xyabcd" gives "abcd".
                    if (path[0] != '/') {
                        worksheet.Properties.PrimaryPath = "" + path.Substring(2);
                    } else {
                        worksheet.Properties.PrimaryPath = "" + path.Substring(3);
                    }
                    break;
                // Cases 552 and 562 store their keys with no null check and no path lookup.
                case 552:
                    buffer = parseContext.ReadRecordData(reader);
                    index.FourthPart = BinarySerializer.ReadSizedString(buffer, 0);
                    break;
                case 562:
                    buffer = parseContext.ReadRecordData(reader);
                    index.SixthPart = BinarySerializer.ReadSizedString(buffer, 0);
                    break;
                case 573:
                    ReadDataValidations();
                    break;
                case 639:
                    ReadPartReference();
                    break;
                case 644:
                    ReadTextReference();
                    break;
                case 1054:
                    ReadExtendedDataValidations();
                    break;
                // For an unknown record, reads its length as a variable-length value and skips
                // that many bytes, which leaves the stream at the next record type.
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one attribute entry and always appends it to fileIndex.Keys, whether the target is
    /// embedded in the record or referenced through a key.
    /// </summary>
    void ReadPartReference() {
        buffer = parseContext.ReadRecordData(reader);
        CellAttributes attributes = new CellAttributes();
        // The name string starts at byte 14, after the fields read at 0, 4, 8 and 12. ReadString
        // moves offset past the name.
        int offset = 14;
        attributes.Kind = CodeTranslator.FromCode(BitConverter.ToInt32(buffer, 0));
        attributes.IsLinked = (buffer[4] & 1) == 1;
        attributes.SecondaryKind = CodeTranslator.FromCode(BitConverter.ToInt32(buffer, 8));
        attributes.IsEmbedded = (buffer[12] & 1) == 1;
        attributes.Name = BinarySerializer.ReadString(buffer, ref offset);
        if (attributes.IsEmbedded) {
            // The embedded block is copied starting at its own length field and spans length + 8
            // bytes, so a stored length of 16 copies 24 bytes. CheckLength throws if that span
            // runs past the buffer.
            int length = BitConverter.ToInt32(buffer, offset);
            attributes.Data = new byte[CheckLength(buffer, offset, length + 8)];
            Array.Copy(buffer, offset, attributes.Data, 0, attributes.Data.Length);
        } else {
            // Otherwise the next string is a key into the file index. An unknown key leaves Target
            // and ContentType unset, but the entry is still added.
            string key = BinarySerializer.ReadString(buffer, ref offset);
            PartInfo part = fileIndex.FindItem(key);
            if (part != null) {
                attributes.Target = part.Target;
                attributes.ContentType = part.ContentType;
            }
        }
        fileIndex.Keys.Add(attributes);
    }

    /// <summary>
    /// Reads a code at byte 0, then two strings from byte 4. The first string is also resolved to a
    /// path through the file index before the holder is added to the sheet.
    /// </summary>
    void ReadTextReference() {
        TextHolder holder = new TextHolder();
        buffer = parseContext.ReadRecordData(reader);
        int offset = 4;
        holder.TextOne = CodeTranslator.FromCode(BitConverter.ToInt32(buffer, 0));
        holder.TextFive = BinarySerializer.ReadString(buffer, ref offset);
        holder.TextThree = fileIndex.GetPathByKey(holder.TextFive);
        holder.TextTwo = BinarySerializer.ReadString(buffer, ref offset);
        worksheet.Properties.TextReferences.Add(holder);
    }

    /// <summary>
    /// Consumes the begin record's payload, then reads each type 396 record as a row break until
    /// type 393. Any other type is skipped by its length.
    /// </summary>
    void ReadRowBreaks() {
        buffer = parseContext.ReadRecordData(reader);
        while (true) {
            recordType = reader.ReadCompressedInt();
            if (recordType == 393) {
                reader.Skip(1L);
                return;
            }
            if (recordType == 396) {
                ReadBreak(false);
            } else {
                recordLength = reader.ReadVarLong();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Same loop as ReadRowBreaks, but the breaks are column breaks and the end type is 395.
    /// </summary>
    void ReadColumnBreaks() {
        buffer = parseContext.ReadRecordData(reader);
        while (true) {
            recordType = reader.ReadCompressedInt();
            if (recordType == 395) {
                reader.Skip(1L);
                return;
            }
            if (recordType == 396) {
                ReadBreak(true);
            } else {
                recordLength = reader.ReadVarLong();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Reads the id at byte 0, the start at 4 and the end at 8. It swaps reversed bounds so that
    /// start is never greater than end; for example, 9 and 3 become 3 and 9.
    /// </summary>
    void ReadBreak(bool isColumn) {
        buffer = parseContext.ReadRecordData(reader);
        int id = BitConverter.ToInt32(buffer, 0);
        int start = BitConverter.ToInt32(buffer, 4);
        int end = BitConverter.ToInt32(buffer, 8);
        if (end < start) {
            int swap = start;
            start = end;
            end = swap;
        }
        if (isColumn) {
            // Column breaks take (start, end, id) while row breaks take (id, start, end). The two
            // collections have different Add signatures, so keep these argument orders when
            // editing.
            AltEntryList columnBreaks = cells.ColumnBreaks();
            columnBreaks.Add(start, end, id);
        } else {
            EntryCollection2 rowBreaks = cells.RowBreaks();
            rowBreaks.Add(id, start, end);
        }
    }

    /// <summary>
    /// Fills the sheet's auto filter from the begin payload, then reads a filter column for each
    /// type 163 record until type 162.
    /// </summary>
    void ReadAutoFilter() {
        buffer = parseContext.ReadRecordData(reader);
        SheetRangeModel filter = worksheet.AutoFilter();
        // Looks up the sheet's filter name by this sheet's index. When none exists, the filter
        // gets no reference and only the range below is set.
        CellReference4 reference = workbookContext.Workbook().Names().Find("", worksheet.Index());
        if (reference != null) {
            filter.SetReference(reference);
        }
        // Bytes 4 to 7 are not read. The range comes from the first row at byte 0 and the first
        // and last columns at bytes 8 and 12.
        int firstRow = BitConverter.ToInt32(buffer, 0);
        int firstColumn = BitConverter.ToInt32(buffer, 8);
        int lastColumn = BitConverter.ToInt32(buffer, 12);
        filter.SetRange(firstRow, firstColumn, lastColumn);
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 162:
                    reader.Skip(1L);
                    return;
                case 163:
                    ReadFilterColumn(filter);
                    break;
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the column header first, then one child record that sets the filter kind. Each kind
    /// builds a CellEntry4 with the same column and button flags.
    /// </summary>
    void ReadFilterColumn(SheetRangeModel filter) {
        buffer = parseContext.ReadRecordData(reader);
        int column = BitConverter.ToInt32(buffer, 0);
        // In flag byte 4, bit 0 set hides the arrow and bit 1 clear shows the button. A value of 3
        // gives hideArrow true and showButton false.
        bool hideArrow = (buffer[4] & 1) == 1;
        bool showButton = (buffer[4] & 2) == 0;
        // Each filter record below replaces entry, so only the last one built before end type 164
        // reaches the format store. When no filter record appears, nothing is added.
        CellEntry4 entry = null;
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 164:
                    reader.Skip(1L);
                    if (entry != null) {
                        filter.FormatStore().Add(entry);
                    }
                    return;
                case 165: {
                    entry = new CellEntry4(filter.FormatStore(), column, hideArrow, showButton);
                    entry.SetType(ChartType.ValueFilter);
                    ColumnBuilder values = new ColumnBuilder();
                    entry.SetFilter(values);
                    ReadFilterValues(values);
                    break;
                }
                case 168: {
                    buffer = parseContext.ReadRecordData(reader);
                    entry = new CellEntry4(filter.FormatStore(), column, hideArrow, showButton);
                    entry.SetType(ChartType.ColorFilter);
                    CellCursor colorFilter = new CellCursor(entry);
                    entry.SetFilter(colorFilter);
                    colorFilter.SetActive(buffer[4] == 1);
                    colorFilter.SetIndex(BitConverter.ToInt32(buffer, 0));
                    break;
                }
                case 169: {
                    buffer = parseContext.ReadRecordData(reader);
                    int iconSet = BitConverter.ToInt32(buffer, 0);
                    int iconIndex = BitConverter.ToInt32(buffer, 4);
                    entry = new CellEntry4(filter.FormatStore(), column, hideArrow, showButton);
                    entry.SetType(ChartType.IconFilter);
                    NodeState2 iconFilter = new NodeState2(entry);
                    entry.SetFilter(iconFilter);
                    iconFilter.Binding(NumericHelper.ToIconSetType(iconSet));
                    iconFilter.Position(iconIndex);
                    break;
                }
                case 170: {
                    buffer = parseContext.ReadRecordData(reader);
                    entry = new CellEntry4(filter.FormatStore(), column, hideArrow, showButton);
                    entry.SetType(ChartType.TopFilter);
                    // Byte 0 holds the top, percent and count flags, and the doubles at 1 and 9
                    // are unaligned. items stays 10 unless bit 2 is set, in which case the count
                    // is truncated, so 5.9 gives 5.
                    bool isTop = (buffer[0] & 1) != 0;
                    bool isPercent = (buffer[0] & 2) != 0;
                    bool hasCount = (buffer[0] & 4) != 0;
                    double count = BitConverter.ToDouble(buffer, 1);
                    double threshold = BitConverter.ToDouble(buffer, 9);
                    int items = 10;
                    if (hasCount) {
                        items = (int)count;
                    }
                    SheetOptions options = new SheetOptions(isTop, isPercent, items);
                    entry.SetFilter(options);
                    // Any exception from Tag is swallowed, and the options stay attached to the
                    // entry whether or not Tag succeeded.
                    try {
                        options.Tag(threshold);
                    } catch {
                    }
                    break;
                }
                case 171: {
                    buffer = parseContext.ReadRecordData(reader);
                    entry = new CellEntry4(filter.FormatStore(), column, hideArrow, showButton);
                    entry.SetType(ChartType.DynamicFilter);
                    ErrorCell dynamicFilter = new ErrorCell();
                    entry.SetFilter(dynamicFilter);
                    int kind = BitConverter.ToInt32(buffer, 0);
                    dynamicFilter.SetDynamicType(NumericHelper.ToDynamicFilterType(kind));
                    // The maximum at byte 13 is applied only when byte 4 is 1. The value at byte 5
                    // is always applied.
                    bool hasMaximum = buffer[4] == 1;
                    double value = BitConverter.ToDouble(buffer, 5);
                    double maximum = BitConverter.ToDouble(buffer, 13);
                    if (hasMaximum) {
                        dynamicFilter.SetMaximum(maximum);
                    }
                    dynamicFilter.SetValue(value);
                    break;
                }
                case 172: {
                    entry = new CellEntry4(filter.FormatStore(), column, hideArrow, showButton);
                    entry.SetType(ChartType.CustomFilters);
                    RuleCollection2 rules = new RuleCollection2();
                    entry.SetFilter(rules);
                    ReadCustomFilters(rules);
                    break;
                }
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the join mode from the begin payload, where byte 0 equal to 1 means all conditions
    /// must match. It then adds one condition for each type 174 record until type 173.
    /// </summary>
    void ReadCustomFilters(RuleCollection2 rules) {
        buffer = parseContext.ReadRecordData(reader);
        bool matchAll = buffer[0] == 1;
        rules.SetMatchAll(matchAll);
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 173:
                    reader.Skip(1L);
                    return;
                case 174: {
                    buffer = parseContext.ReadRecordData(reader);
                    byte valueType = buffer[0];
                    byte comparison = buffer[1];
                    CellValue5 condition = new CellValue5();
                    rules.Add(condition);
                    condition.SetOperator(NumericHelper.ToFilterOperator(comparison));
                    // Value type 6 marks a text operand, read as a sized string at byte 10. Any
                    // other type reads a double at byte 2, and the comparison code at byte 1
                    // applies in both cases.
                    if (valueType != 6) {
                        condition.SetValue(BitConverter.ToDouble(buffer, 2));
                    } else {
                        string text = BinarySerializer.ReadSizedString(buffer, 10);
                        condition.SetValue(text);
                    }
                    break;
                }
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the blank flag and calendar code from the begin payload. It then collects text values
    /// from type 167 records and date groups from type 175 records until type 166.
    /// </summary>
    void ReadFilterValues(ColumnBuilder values) {
        buffer = parseContext.ReadRecordData(reader);
        bool includeBlank = buffer[0] == 1;
        // This only ever switches blanks on. A 0 leaves the builder's existing setting unchanged.
        if (includeBlank) {
            values.SetIncludeBlank(true);
        }
        int calendar = BitConverter.ToInt32(buffer, 4);
        values.CalendarType = NumericHelper.ToCalendarType(calendar);
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 166:
                    reader.Skip(1L);
                    return;
                case 167: {
                    buffer = parseContext.ReadRecordData(reader);
                    string text = BinarySerializer.ReadSizedString(buffer, 0);
                    values.AddValue(text);
                    break;
                }
                case 175: {
                    buffer = parseContext.ReadRecordData(reader);
                    AttributeItem dateGroup = new AttributeItem();
                    values.AddDateGroup(dateGroup);
                    // Six 16-bit fields at bytes 0 to 10 give year through second. The grouping is
                    // a 32-bit code at byte 20, and bytes 12 to 19 are not read.
                    dateGroup.SetYear(BitConverter.ToInt16(buffer, 0));
                    dateGroup.SetMonth(BitConverter.ToInt16(buffer, 2));
                    dateGroup.SetDay(BitConverter.ToInt16(buffer, 4));
                    dateGroup.SetHour(BitConverter.ToInt16(buffer, 6));
                    dateGroup.SetMinute(BitConverter.ToInt16(buffer, 8));
                    dateGroup.SetSecond(BitConverter.ToInt16(buffer, 10));
                    dateGroup.SetGrouping(NumericHelper.ToDateGroupType(BitConverter.ToInt32(buffer, 20)));
                    break;
                }
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a new conditional format block with its pivot flag and ranges, then reads its rules and
    /// their visual parts until type 462.
    /// </summary>
    void ReadConditionalFormatting() {
        buffer = parseContext.ReadRecordData(reader);
        int index = worksheet.ConditionalFormats().Add();
        RecordTable formats = worksheet.ConditionalFormats().GetItem(index);
        formats.IsPivot = buffer[4] == 1;
        // Holds the latest type 463 rule, so the icon set, data bar and color scale records that
        // follow attach to it.
        CellRecord11 rule = null;
        formats.Ranges = BinarySerializer.ReadBoundsList(buffer, 8);
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 462:
                    reader.Skip(1L);
                    return;
                case 463: {
                    buffer = parseContext.ReadRecordData(reader);
                    rule = new CellRecord11(formats);
                    formats.AppendRecord(rule);
                    // The rule header has the type byte at 0, template at 4, format index at 8,
                    // priority at 12, parameter at 16, flags at 28, formula lengths at 30 and 34,
                    // and text at 42.
                    int type = buffer[0];
                    int template = BitConverter.ToInt32(buffer, 4);
                    int parameter = BitConverter.ToInt32(buffer, 16);
                    NumericHelper.ApplyRuleType(buffer, type, template, parameter, rule);
                    rule.SetTemplate(NumericHelper.ToTemplateType(BitConverter.ToInt32(buffer, 16)));
                    int formatIndex = BitConverter.ToInt32(buffer, 8);
                    // A format index of -1, or one at or past the end of the workbook's
                    // differential format list, leaves the rule's format untouched.
                    if (formatIndex != -1 && formatIndex < workbookContext.Workbook().DifferentialFormats().Count) {
                        rule.Format().Apply(workbookContext.Workbook().DifferentialFormats().GetItem(formatIndex));
                    }
                    rule.SetStopIfTrue((buffer[28] & 2) != 0);
                    rule.SetPriority(BitConverter.ToInt16(buffer, 12));
                    // These lengths are used only as zero or non-zero flags. The actual size is
                    // read again at each formula's own position.
                    int firstLength = BitConverter.ToInt32(buffer, 30);
                    int secondLength = BitConverter.ToInt32(buffer, 34);
                    rule.SetText(BinarySerializer.ReadSizedString(buffer, 42));
                    // The formula area starts after the text: at 46 bytes when there is no text,
                    // plus two bytes per character otherwise. A three-character text puts the
                    // first formula at 52.
                    int offset;
                    if (rule.Text() == null) {
                        offset = 46;
                    } else {
                        offset = 46 + rule.Text().Length * 2;
                    }
                    if (firstLength != 0) {
                        // The copied block includes its own length field and spans eight bytes
                        // beyond the stated length. offset then moves past it, so the second
                        // formula is read right after.
                        firstLength = BitConverter.ToInt32(buffer, offset);
                        rule.SetFirstFormula(new byte[CheckLength(buffer, offset, firstLength + 8)]);
                        Array.Copy(buffer, offset, rule.FirstFormula(), 0, rule.FirstFormula().Length);
                        offset += rule.FirstFormula().Length;
                    }
                    if (secondLength != 0) {
                        secondLength = BitConverter.ToInt32(buffer, offset);
                        rule.SetSecondFormula(new byte[CheckLength(buffer, offset, secondLength + 8)]);
                        Array.Copy(buffer, offset, rule.SecondFormula(), 0, rule.SecondFormula().Length);
                        offset += rule.SecondFormula().Length;
                    }
                    break;
                }
                case 465:
                    ReadIconSet(rule);
                    break;
                case 467:
                    ReadDataBar(rule);
                    break;
                case 469:
                    ReadColorScale(rule);
                    break;
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds an icon set from the begin payload and attaches it to the rule at once. It then adds
    /// a value object for each type 471 record until type 466.
    /// </summary>
    void ReadIconSet(CellRecord11 rule) {
        ReportSession iconSet = new ReportSession(rule);
        buffer = parseContext.ReadRecordData(reader);
        int type = BitConverter.ToInt32(buffer, 0);
        iconSet.SetLayoutSilently(NumericHelper.ToIconSetType(type));
        // Bit 1 of byte 4 clear makes the icons visible. Bit 2 set freezes the set; when it is
        // clear, Frozen keeps its default.
        iconSet.Visible((buffer[4] & 2) == 0);
        if ((buffer[4] & 4) != 0) {
            iconSet.Frozen(true);
        }
        rule.SetIconSet(iconSet);
        while (true) {
            recordType = reader.ReadCompressedInt();
            if (recordType == 466) {
                reader.Skip(1L);
                return;
            }
            if (recordType != 471) {
                recordLength = reader.ReadVarLong();
                reader.Skip(recordLength);
            } else {
                ChildNode2 valueObject = ReadValueObject(rule);
                iconSet.Entries().AddChecked(valueObject);
            }
        }
    }

    /// <summary>
    /// Reads the type at byte 0 and the number at byte 4. The inclusive flag at byte 16 is read
    /// only when byte 12 is 1, and the formula length sits at byte 20.
    /// </summary>
    ChildNode2 ReadValueObject(CellRecord11 rule) {
        ChildNode2 valueObject = new ChildNode2(rule);
        buffer = parseContext.ReadRecordData(reader);
        int type = BitConverter.ToInt32(buffer, 0);
        valueObject.SetType(NumericHelper.ToValueObjectType(type));
        double number = BitConverter.ToDouble(buffer, 4);
        valueObject.SetNumber(number);
        if (buffer[12] == 1) {
            valueObject.SetInclusive(buffer[16] == 1);
        }
        int length = BitConverter.ToInt32(buffer, 20);
        // A positive length copies everything from byte 24 to the end of the buffer, not just
        // length bytes. A zero length leaves the object without formula bytes.
        if (length > 0) {
            valueObject.SetFormulaBytes(new byte[buffer.Length - 24]);
            Array.Copy(buffer, 24, valueObject.Bytes(), 0, valueObject.Bytes().Length);
        }
        return valueObject;
    }

    /// <summary>
    /// Reads the bar's length limits and value flag from bytes 0 to 2, then collects value objects
    /// and a color from child records.
    /// </summary>
    void ReadDataBar(CellRecord11 rule) {
        ChildNode2 valueObject = null;
        ArrayCell dataBar = new ArrayCell(workbookContext, rule);
        buffer = parseContext.ReadRecordData(reader);
        dataBar.SetMinimumLength(buffer[0]);
        dataBar.SetMaximumLength(buffer[1]);
        dataBar.SetShowValue(buffer[2] == 1);
        while (true) {
            recordType = reader.ReadCompressedInt();
            if (recordType == 468) {
                reader.Skip(1L);
                // The bar is attached to the rule only when end type 468 is reached.
                rule.SetDataBar(dataBar);
                return;
            }
            if (recordType == 471) {
                valueObject = ReadValueObject(rule);
                // The first value object becomes the minimum and each later one becomes the
                // maximum, so with three objects the third overwrites the second.
                if (dataBar.MinValue != null) {
                    dataBar.MaxValue = valueObject;
                } else {
                    dataBar.MinValue = valueObject;
                }
            } else if (recordType == 564) {
                int offset = 0;
                bool isDefault = false;
                buffer = parseContext.ReadRecordData(reader);
                // The default flag from ReadColor is ignored, and the color is applied either way.
                dataBar.SetBarColor(BitCodec.ReadColor(buffer, offset, out isDefault));
            } else {
                recordLength = reader.ReadVarLong();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Collects value objects and colors in stream order, then pairs them by position when end type
    /// 470 arrives.
    /// </summary>
    void ReadColorScale(CellRecord11 rule) {
        BorderSetting colorScale = new BorderSetting(workbookContext, rule);
        RecordCollection3 values = new RecordCollection3(rule);
        ArrayList colors = new ArrayList(3);
        buffer = parseContext.ReadRecordData(reader);
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 470:
                    reader.Skip(1L);
                    // Two values give a two-stop scale with low and maximum colors, and three give
                    // minimum, midpoint and maximum. Any other count leaves the scale without
                    // stops, but it is still attached to the rule.
                    if (values.Count == 2) {
                        colorScale.MinimumValue = values.GetItem(0);
                        colorScale.MaximumValue = values.GetItem(1);
                        colorScale.LowColor = (ColorValue)colors[0];
                        colorScale.SetMaximumColor((ColorValue)colors[1]);
                    } else if (values.Count == 3) {
                        colorScale.MinimumValue = values.GetItem(0);
                        colorScale.MidpointValue = values.GetItem(1);
                        colorScale.MaximumValue = values.GetItem(2);
                        colorScale.SetMinimumColor((ColorValue)colors[0]);
                        colorScale.SetMidpointColor((ColorValue)colors[1]);
                        colorScale.SetMaximumColor((ColorValue)colors[2]);
                    }
                    rule.SetColorScale(colorScale);
                    return;
                case 471: {
                    ChildNode2 valueObject = ReadValueObject(rule);
                    values.AddChecked(valueObject);
                    break;
                }
                case 564: {
                    int offset = 0;
                    bool isDefault = false;
                    buffer = parseContext.ReadRecordData(reader);
                    ColorValue color = BitCodec.ReadColor(buffer, offset, out isDefault);
                    colors.Add(color);
                    break;
                }
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds one validation for each type 64 record until type 574, decoding its flags, ranges,
    /// texts and two formulas.
    /// </summary>
    void ReadDataValidations() {
        buffer = parseContext.ReadRecordData(reader);
        RecordCollection5 validations = worksheet.DataValidations();
        while (true) {
            recordType = reader.ReadCompressedInt();
            if (recordType == 64) {
                buffer = parseContext.ReadRecordData(reader);
                BoolValue validation = new BoolValue(validations);
                validations.Add(validation);
                // ReadValidationFlags reads the buffer field, so it must run after that field
                // holds this record. In this record the flags occupy bytes 0 to 2.
                ReadValidationFlags(0, validation);
                int offset = 4;
                // The range count is at byte 4, followed by 16 bytes per range read as left,
                // right, top and bottom. With two ranges, the strings start at byte 40.
                int count = BitConverter.ToInt32(buffer, offset);
                offset += 4;
                for (int i = 0; i < count; i++) {
                    CellBounds bounds = default(CellBounds);
                    bounds.Left = BitConverter.ToInt32(buffer, offset);
                    bounds.Right = BitConverter.ToInt32(buffer, offset + 4);
                    bounds.Top = BitConverter.ToInt32(buffer, offset + 8);
                    bounds.Bottom = BitConverter.ToInt32(buffer, offset + 12);
                    validation.Ranges().Add(bounds);
                    offset += 16;
                }
                // Four strings follow in this order: input title, error title, input message and
                // error message. Each ReadString call moves offset past its string.
                validation.SetInputTitle(BinarySerializer.ReadString(buffer, ref offset));
                validation.SetErrorTitle(BinarySerializer.ReadString(buffer, ref offset));
                validation.SetInputMessage(BinarySerializer.ReadString(buffer, ref offset));
                validation.SetErrorMessage(BinarySerializer.ReadString(buffer, ref offset));
                // Each formula is a 4-byte length, then the body, then four more bytes that are
                // skipped. With offset 100 and length 10, the body spans bytes 104 to 113 and the
                // next length is read at 118.
                int length = BitConverter.ToInt32(buffer, offset);
                validation.SetFirstFormulaBytes(new byte[CheckLength(buffer, offset + 4, length)]);
                offset += 4;
                Array.Copy(buffer, offset, validation.FirstFormulaBytes(), 0, length);
                offset += length + 4;
                length = BitConverter.ToInt32(buffer, offset);
                validation.SetSecondFormulaBytes(new byte[CheckLength(buffer, offset + 4, length)]);
                offset += 4;
                Array.Copy(buffer, offset, validation.SecondFormulaBytes(), 0, length);
                offset += length + 4;
                // The anchor is the range with the smallest Left. The scan runs from the end with
                // a strict comparison, so ties go to the later range, and that range's Top is
                // used. With no ranges, left keeps its start value and top stays 0.
                int left = 1048575;
                int top = 0;
                for (int i = validation.Ranges().Count - 1; i >= 0; i--) {
                    CellBounds range = (CellBounds)validation.Ranges()[i];
                    if (range.Left < left) {
                        left = range.Left;
                        top = range.Top;
                    }
                }
                // Both formulas are decoded relative to that anchor cell, so their text depends on
                // the ranges read above.
                string first = BoolValue.DecodeFormula(workbookContext.Workbook(), validation.FirstFormulaBytes(), 0, validation.FormulaContext(), left, top);
                string second = BoolValue.DecodeFormula(workbookContext.Workbook(), validation.SecondFormulaBytes(), 0, validation.FormulaContext(), left, top);
                validation.SetFirstFormula(first);
                validation.SetSecondFormula(second);
            } else if (recordType == 574) {
                reader.Skip(1L);
                return;
            } else {
                recordLength = reader.ReadVarLong();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Adds one validation for each type 1053 record until type 1154. This layout puts the ranges
    /// at byte 12 and the flags after any formulas.
    /// </summary>
    void ReadExtendedDataValidations() {
        buffer = parseContext.ReadRecordData(reader);
        RecordCollection5 validations = worksheet.DataValidations();
        while (true) {
            recordType = reader.ReadCompressedInt();
            if (recordType == 1053) {
                buffer = parseContext.ReadRecordData(reader);
                BoolValue validation = new BoolValue(validations);
                validations.Add(validation);
                byte flags = buffer[0];
                // Flag bit 2 marks that formulas follow the ranges. Without it, the validation
                // gets no formula bytes and its flags are read right after the ranges.
                bool hasFormulas = (flags & 4) != 0;
                int offset = 12;
                int count = BitConverter.ToInt32(buffer, offset);
                offset += 4;
                for (int i = 0; i < count; i++) {
                    CellBounds bounds = default(CellBounds);
                    bounds.Left = BitConverter.ToInt32(buffer, offset);
                    bounds.Right = BitConverter.ToInt32(buffer, offset + 4);
                    bounds.Top = BitConverter.ToInt32(buffer, offset + 8);
                    bounds.Bottom = BitConverter.ToInt32(buffer, offset + 12);
                    validation.Ranges().Add(bounds);
                    offset += 16;
                }
                if (hasFormulas) {
                    // Eight bytes are skipped. Both lengths then come before both bodies, in the
                    // order first length, second length, first body, second body.
                    offset += 4;
                    offset += 4;
                    int firstLength = BitConverter.ToInt32(buffer, offset);
                    // The bounds checks follow that layout. The first body starts 8 bytes after
                    // the first length; the second body starts 4 bytes past the second length plus
                    // the first body's size.
                    validation.SetFirstFormulaBytes(new byte[CheckLength(buffer, offset + 8, firstLength)]);
                    offset += 4;
                    int secondLength = BitConverter.ToInt32(buffer, offset);
                    validation.SetSecondFormulaBytes(new byte[CheckLength(buffer, offset + 4 + firstLength, secondLength)]);
                    offset += 4;
                    Array.Copy(buffer, offset, validation.FirstFormulaBytes(), 0, firstLength);
                    offset += firstLength;
                    Array.Copy(buffer, offset, validation.SecondFormulaBytes(), 0, secondLength);
                    offset += secondLength;
                    int left = 1048575;
                    int top = 0;
                    for (int i = validation.Ranges().Count - 1; i >= 0; i--) {
                        CellBounds range = (CellBounds)validation.Ranges()[i];
                        if (range.Left < left) {
                            left = range.Left;
                            top = range.Top;
                        }
                    }
                    string first = BoolValue.DecodeFormula(workbookContext.Workbook(), validation.FirstFormulaBytes(), 0, validation.FormulaContext(), left, top);
                    string second = BoolValue.DecodeFormula(workbookContext.Workbook(), validation.SecondFormulaBytes(), 0, validation.FormulaContext(), left, top);
                    validation.SetFirstFormula(first);
                    validation.SetSecondFormula(second);
                }
                // Validation flags come after the ranges and any formulas here, unlike the type 64
                // record, where they sit at byte 0.
                ReadValidationFlags(offset, validation);
            } else if (recordType == 1154) {
                reader.Skip(1L);
                return;
            } else {
                recordLength = reader.ReadVarLong();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Returns length unchanged when the span from offset to offset + length fits in data, so
    /// callers can size an array inline; otherwise it throws ArgumentOutOfRangeException. With 20
    /// bytes and offset 12, length 8 passes and 9 throws. Comparing against data.Length - offset
    /// avoids overflow in offset + length.
    /// </summary>
    static int CheckLength(byte[] data, int offset, int length) {
        if (length < 0 || offset < 0 || offset > data.Length || length > data.Length - offset) {
            throw new ArgumentOutOfRangeException("length");
        }
        return length;
    }

    /// <summary>
    /// Decodes three flag bytes starting at offset in the buffer field. A field whose bits match no
    /// case is left as it was.
    /// </summary>
    void ReadValidationFlags(int offset, BoolValue validation) {
        // The low four bits pick the validation type, and values 8 to 15 leave it unchanged.
        switch (buffer[offset] & 15) {
            case 0:
                validation.SetValidationType(CellKind3.AnyValue);
                break;
            case 1:
                validation.SetValidationType(CellKind3.WholeNumber);
                break;
            case 2:
                validation.SetValidationType(CellKind3.Decimal);
                break;
            case 3:
                validation.SetValidationType(CellKind3.List);
                break;
            case 4:
                validation.SetValidationType(CellKind3.Date);
                break;
            case 5:
                validation.SetValidationType(CellKind3.Time);
                break;
            case 6:
                validation.SetValidationType(CellKind3.TextLength);
                break;
            case 7:
                validation.SetValidationType(CellKind3.Custom);
                break;
        }
        // Bits 4 to 6 give the error style, and values 48 and above leave it unchanged.
        switch (buffer[offset] & 112) {
            case 0:
                validation.SetErrorStyle(AlignKind.Stop);
                break;
            case 16:
                validation.SetErrorStyle(AlignKind.Warning);
                break;
            case 32:
                validation.SetErrorStyle(AlignKind.Information);
                break;
        }
        validation.SetStringLookup((buffer[offset + 1] & 1) != 0);
        validation.SetNotBlank((buffer[offset + 1] & 2) == 0);
        // The IME mode takes the top six bits of byte offset+1 as bits 0 to 5 and the low two bits
        // of byte offset+2 as bits 6 and 7. Byte values 4 and 0 give 1, which means On. Codes 4 to
        // 10 leave the mode unchanged; 0, 3 and anything above 10 give NoControl.
        int imeMode = ((buffer[offset + 2] & 3) << 6) + ((buffer[offset + 1] & 252) >> 2);
        switch (imeMode) {
            case 1:
                validation.SetImeMode(ColorScheme.On);
                break;
            case 2:
                validation.SetImeMode(ColorScheme.Off);
                break;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                break;
            default:
                validation.SetImeMode(ColorScheme.NoControl);
                break;
        }
        validation.SetSuppressDropDown((buffer[offset + 2] & 4) != 0);
        validation.SetShowInput((buffer[offset + 2] & 8) != 0);
        // The high four bits give the operator in steps of 16, and values 128 and above leave it
        // unchanged.
        switch (buffer[offset + 2] & 240) {
            case 0:
                validation.SetOperator(ValueKind.Between);
                break;
            case 16:
                validation.SetOperator(ValueKind.NotBetween);
                break;
            case 32:
                validation.SetOperator(ValueKind.Equal);
                break;
            case 48:
                validation.SetOperator(ValueKind.NotEqual);
                break;
            case 64:
                validation.SetOperator(ValueKind.GreaterThan);
                break;
            case 80:
                validation.SetOperator(ValueKind.LessThan);
                break;
            case 96:
                validation.SetOperator(ValueKind.GreaterOrEqual);
                break;
            case 112:
                validation.SetOperator(ValueKind.LessOrEqual);
                break;
        }
    }

    void ReadHeaderFooter() {
        string[] sections;
        buffer = parseContext.ReadRecordData(reader);
        CellFormat11 setup = worksheet.PageSetup();
        setup.SetHeaderFooterFlags(buffer[0]);
        // Six strings from byte 2 are read in a fixed order: header, footer, even header, even
        // footer, first header and first footer. offset moves through each in turn, so the calls
        // cannot be reordered. Null or empty strings are skipped, and so is any null section from
        // the splitter.
        int offset = 2;
        string text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "") {
            sections = TokenSplitter.Split(text);
            for (int i = 0; i < sections.Length; i++) {
                if (sections[i] != null) {
                    setup.SetHeaderSection(i, sections[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "") {
            sections = TokenSplitter.Split(text);
            for (int i = 0; i < sections.Length; i++) {
                if (sections[i] != null) {
                    setup.SetFooterSection(i, sections[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "") {
            sections = TokenSplitter.Split(text);
            for (int i = 0; i < sections.Length; i++) {
                if (sections[i] != null) {
                    setup.SetEvenHeaderSection(i, sections[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "") {
            sections = TokenSplitter.Split(text);
            for (int i = 0; i < sections.Length; i++) {
                if (sections[i] != null) {
                    setup.SetEvenFooterSection(i, sections[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "") {
            sections = TokenSplitter.Split(text);
            for (int i = 0; i < sections.Length; i++) {
                if (sections[i] != null) {
                    setup.SetFirstHeaderSection(i, sections[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "") {
            sections = TokenSplitter.Split(text);
            for (int i = 0; i < sections.Length; i++) {
                if (sections[i] != null) {
                    setup.SetFirstFooterSection(i, sections[i]);
                }
            }
        }
    }

    /// <summary>
    /// Reads the bounds at byte 0, then three strings from byte 16: relation id, location and
    /// screen tip. It adds a hyperlink covering those bounds.
    /// </summary>
    void ReadHyperlink() {
        buffer = parseContext.ReadRecordData(reader);
        CellBounds bounds = BinarySerializer.ReadBounds(buffer, 0);
        int offset = 16;
        string relationId = BinarySerializer.ReadString(buffer, ref offset);
        string location = BinarySerializer.ReadString(buffer, ref offset);
        string screenTip = BinarySerializer.ReadString(buffer, ref offset);
        // When the location is empty and the relation id names a known part, the part's target
        // becomes the link location. An unknown id keeps the location as read.
        if (relationId != null) {
            Hashtable parts = fileIndex.ItemsByPath;
            if (parts != null && parts.ContainsKey(relationId)) {
                PartInfo part = (PartInfo)parts[relationId];
                if (location == null || location == "") {
                    location = part.Target;
                }
            }
        }
        // Bounds are inclusive, so width and height add one: Left 2 and Right 4 cover three
        // columns.
        int index = worksheet.Hyperlinks().Add(bounds.Left, bounds.Top, bounds.Right - bounds.Left + 1, bounds.Bottom - bounds.Top + 1, location);
        CellAddress2 link = worksheet.Hyperlinks().GetItem(index);
        if (screenTip != null && screenTip.Length != 0) {
            link.SetScreenTip(screenTip);
        }
    }

    internal void ReadXfRecord() {
        buffer = parseContext.ReadRecordData(reader);
        CellFormat11 setup = worksheet.PageSetup();
        // Bit 2 of byte 32 clear enables paper size, scaling and resolutions. fitToPage decides
        // between the scale at byte 4 and the fit width and height at 24 and 28, so the
        // sheet-properties record must come first for fit to take effect.
        if ((buffer[32] & 4) == 0) {
            setup.SetPaperSize((AlignmentKind)BitConverter.ToInt32(buffer, 0));
            if (!fitToPage) {
                setup.SetScale(BitConverter.ToInt32(buffer, 4));
            } else {
                setup.SetFitWidth(BitConverter.ToInt32(buffer, 24));
                setup.SetFitHeight(BitConverter.ToInt32(buffer, 28));
            }
            setup.SetHorizontalResolution(BitConverter.ToInt32(buffer, 8));
            setup.SetVerticalResolution(BitConverter.ToInt32(buffer, 12));
            // Orientation is set only when bit 6 is clear, and then bit 1 selects landscape.
            if ((buffer[32] & 64) == 0) {
                setup.SetOrientation((buffer[32] & 2) != 0 ? HorizontalAlign2.Landscape : HorizontalAlign2.Portrait);
            }
        }
        // Bit 7 supplies an explicit first page number from byte 20 and turns automatic numbering
        // off. When the bit is clear, both settings keep their current values.
        if ((buffer[32] & 128) != 0) {
            setup.SetFirstPageNumber(BitConverter.ToInt32(buffer, 20));
            setup.SetAutoFirstPageNumber(false);
        }
        setup.SetPageOrder((buffer[32] & 1) == 0 ? ValueKind3.DownThenOver : ValueKind3.OverThenDown);
        setup.SetBlackAndWhite((buffer[32] & 8) != 0);
        setup.SetDraft((buffer[32] & 16) != 0);
        // When bit 5 of byte 32 and bit 0 of byte 33 are both set, AtEnd wins because it is set
        // last. When neither is set, the comments mode is left as it was.
        if ((buffer[32] & 32) != 0) {
            setup.SetCommentsMode(UnderlineKind.AsDisplayed);
        }
        if ((buffer[33] & 1) != 0) {
            setup.SetCommentsMode(UnderlineKind.AtEnd);
        }
        // Bits 1 and 2 of byte 33 give the errors mode, and all four values are covered. For
        // example, byte 33 equal to 4 gives 2, which is Dash.
        switch ((buffer[33] & 6) >> 1) {
            case 0:
                setup.SetErrorsMode(BorderStyle3.Displayed);
                break;
            case 1:
                setup.SetErrorsMode(BorderStyle3.Blank);
                break;
            case 2:
                setup.SetErrorsMode(BorderStyle3.Dash);
                break;
            case 3:
                setup.SetErrorsMode(BorderStyle3.NotAvailable);
                break;
        }
    }

    /// <summary>
    /// Gridlines print only when bits 3 and 4 are both set, so a value of 8 alone gives false.
    /// </summary>
    internal void ReadGridFlags() {
        buffer = parseContext.ReadRecordData(reader);
        CellFormat11 setup = worksheet.PageSetup();
        setup.SetHorizontalCentered((buffer[0] & 1) != 0);
        setup.SetVerticalCentered((buffer[0] & 2) != 0);
        setup.SetPrintHeadings((buffer[0] & 4) != 0);
        setup.SetPrintGridlines((buffer[0] & 24) == 24);
    }

    /// <summary>
    /// Six doubles at 8-byte steps give the left, right, top, bottom, header and footer margins.
    /// </summary>
    internal void ReadPageMargins() {
        buffer = parseContext.ReadRecordData(reader);
        CellFormat11 setup = worksheet.PageSetup();
        setup.SetLeftMargin(BitConverter.ToDouble(buffer, 0));
        setup.SetRightMargin(BitConverter.ToDouble(buffer, 8));
        setup.SetTopMargin(BitConverter.ToDouble(buffer, 16));
        setup.SetBottomMargin(BitConverter.ToDouble(buffer, 24));
        setup.SetHeaderMargin(BitConverter.ToDouble(buffer, 32));
        setup.SetFooterMargin(BitConverter.ToDouble(buffer, 40));
    }

    /// <summary>
    /// Reads a count, then up to that many type 176 records, adding each one's bounds to the
    /// sheet's range list. A record of another type stops the loop and returns early.
    /// </summary>
    internal void ReadStringList() {
        buffer = parseContext.ReadRecordData(reader);
        int count = BitConverter.ToInt32(buffer, 0);
        RangeList ranges = worksheet.Records().Sheet();
        for (int i = 0; i < count; i++) {
            recordType = reader.ReadCompressedInt();
            if (recordType != 176) {
                return;
            }
            buffer = parseContext.ReadRecordData(reader);
            ranges.AddItem(BinarySerializer.ReadBounds(buffer, 0));
        }
    }

    /// <summary>
    /// The hash is a 16-bit value at byte 0. Each flag is the low byte of a 4-byte field starting
    /// at byte 2, so the flags sit at 2, 6, 10 and so on up to 62.
    /// </summary>
    void ReadProtection() {
        buffer = parseContext.ReadRecordData(reader);
        SheetOptions2 protection = worksheet.Protection();
        protection.SetPasswordHash(BitConverter.ToUInt16(buffer, 0));
        // This flag is inverted: 0 at byte 2 marks the sheet unlocked. The flags below are true
        // only when their byte is exactly 1.
        protection.SetUnlocked(buffer[2] == 0);
        protection.SetProtectObjects(buffer[6] == 1);
        protection.SetProtectScenarios(buffer[10] == 1);
        protection.SetAllowFormatCells(buffer[14] == 1);
        protection.SetAllowFormatColumns(buffer[18] == 1);
        protection.SetAllowFormatRows(buffer[22] == 1);
        protection.SetAllowInsertColumns(buffer[26] == 1);
        protection.SetAllowInsertRows(buffer[30] == 1);
        protection.SetAllowInsertHyperlinks(buffer[34] == 1);
        protection.SetAllowDeleteColumns(buffer[38] == 1);
        protection.SetAllowDeleteRows(buffer[42] == 1);
        protection.SetAllowSelectLocked(buffer[46] == 1);
        protection.SetAllowSort(buffer[50] == 1);
        protection.SetAllowAutoFilter(buffer[54] == 1);
        protection.SetAllowPivotTables(buffer[58] == 1);
        protection.SetAllowSelectUnlocked(buffer[62] == 1);
    }

    /// <summary>
    /// Reads cell records until type 146. Row header records set row for the cells after them. cell
    /// persists across records, so array and shared formula records attach to the most recent cell.
    /// </summary>
    void ReadSheetData() {
        reader.Skip(1L);
        int row = 0;
        int offset;
        int stringIndex;
        string text;
        byte[] formula;
        Cell4 cell = null;
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 0:
                    row = ReadRowHeader();
                    break;
                case 1:
                    buffer = parseContext.ReadRecordData(reader);
                    // Types 1 to 11 carry a column at byte 0 and a style at byte 4, with any value
                    // starting at byte 8.
                    cell = ReadCell(buffer, 0, row);
                    break;
                case 2:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    // The number is packed in RK form at byte 8.
                    cell.StoreValue(ReadRkNumber(buffer, 8));
                    break;
                case 3:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    // The error code byte is converted through CodeConverter.
                    cell.StoreValue(CodeConverter.FormatByteKind(buffer[8]));
                    break;
                case 4:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    cell.StoreValue(buffer[8] != 0 ? AngleUnits.TrueValue : AngleUnits.FalseValue);
                    break;
                case 5:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    cell.StoreValue(BitConverter.ToDouble(buffer, 8));
                    break;
                case 6:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    cell.SetStringValue(BinarySerializer.ReadSizedString(buffer, 8));
                    break;
                case 7:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    stringIndex = BitConverter.ToInt32(buffer, 8);
                    // A shared string index at or past the table's count leaves the cell without a
                    // value.
                    if (stringIndex < cells.SharedStrings().Count()) {
                        cells.SharedStrings().Assign(cell, stringIndex);
                    }
                    break;
                case 8:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    // For a string-result formula, the cached text is read first and two bytes are
                    // skipped. The formula is the remainder, sized as the buffer length minus 14
                    // minus two bytes per text character.
                    offset = 8;
                    text = BinarySerializer.ReadString(buffer, ref offset);
                    offset += 2;
                    formula = new byte[buffer.Length - 10 - 4 - text.Length * 2];
                    Array.Copy(buffer, offset, formula, 0, formula.Length);
                    cell.SetEncodedBytes(formula);
                    cell.StoreValue(text);
                    break;
                case 9:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    // For a numeric-result formula, the value is at byte 8 and the formula bytes
                    // run from byte 18 to the end.
                    offset = 18;
                    formula = new byte[buffer.Length - 18];
                    Array.Copy(buffer, offset, formula, 0, buffer.Length - 18);
                    cell.SetEncodedBytes(formula);
                    cell.StoreValue(BitConverter.ToDouble(buffer, 8));
                    break;
                case 10:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    // Boolean and error results keep a one-byte value at byte 8, with formula
                    // bytes from byte 11.
                    offset = 11;
                    formula = new byte[buffer.Length - 11];
                    Array.Copy(buffer, offset, formula, 0, buffer.Length - 11);
                    cell.SetEncodedBytes(formula);
                    cell.StoreValue(buffer[8] == 1 ? AngleUnits.TrueValue : AngleUnits.FalseValue);
                    break;
                case 11:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadCell(buffer, 0, row);
                    offset = 11;
                    formula = new byte[buffer.Length - 11];
                    Array.Copy(buffer, offset, formula, 0, buffer.Length - 11);
                    cell.SetEncodedBytes(formula);
                    cell.StoreValue(CodeConverter.FormatByteKind(buffer[8]));
                    break;
                case 12:
                    buffer = parseContext.ReadRecordData(reader);
                    // Types 12 to 18 omit the column and take their style at byte 0, with values
                    // from byte 4. Each one moves one column right of the previous cell, so three
                    // in a row after column 4 fill columns 5, 6 and 7.
                    cell = ReadNextCell(buffer, 0, cell);
                    break;
                case 13:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadNextCell(buffer, 0, cell);
                    cell.StoreValue(ReadRkNumber(buffer, 4));
                    break;
                case 14:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadNextCell(buffer, 0, cell);
                    cell.StoreValue(CodeConverter.FormatByteKind(buffer[4]));
                    break;
                case 15:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadNextCell(buffer, 0, cell);
                    cell.StoreValue(buffer[4] != 0 ? AngleUnits.TrueValue : AngleUnits.FalseValue);
                    break;
                case 16:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadNextCell(buffer, 0, cell);
                    cell.StoreValue(BitConverter.ToDouble(buffer, 4));
                    break;
                case 17:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadNextCell(buffer, 0, cell);
                    cell.SetStringValue(BinarySerializer.ReadSizedString(buffer, 4));
                    break;
                case 18:
                    buffer = parseContext.ReadRecordData(reader);
                    cell = ReadNextCell(buffer, 0, cell);
                    stringIndex = BitConverter.ToInt32(buffer, 4);
                    if (stringIndex < cells.SharedStrings().Count()) {
                        cells.SharedStrings().Assign(cell, stringIndex);
                    }
                    break;
                case 146:
                    reader.Skip(1L);
                    return;
                case 426: {
                    buffer = parseContext.ReadRecordData(reader);
                    // For an array formula, the range is at byte 0 and the data starts at byte 17.
                    // It attaches to the latest cell, which is also marked as an array.
                    CellBounds arrayRange = BinarySerializer.ReadBounds(buffer, 0);
                    byte[] arrayData = new byte[buffer.Length - 17];
                    Array.Copy(buffer, 17, arrayData, 0, arrayData.Length);
                    cell.Binding(new ShapeRecord(arrayRange, true, arrayData));
                    cell.GetCell().SetIsArray(true);
                    break;
                }
                case 427: {
                    buffer = parseContext.ReadRecordData(reader);
                    // For a shared formula, the range is at byte 0 and the data starts at byte 16.
                    // It attaches to the latest cell without the array mark.
                    CellBounds sharedRange = BinarySerializer.ReadBounds(buffer, 0);
                    byte[] sharedData = new byte[buffer.Length - 16];
                    Array.Copy(buffer, 16, sharedData, 0, sharedData.Length);
                    cell.Binding(new ShapeRecord(sharedRange, false, sharedData));
                    break;
                }
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    double ReadRkNumber(byte[] data, int offset) {
        int rk = BitConverter.ToInt32(data, offset);
        double value = 0d;
        // When bit 1 is clear, the value with its low two bits cleared becomes the high 32 bits of
        // a double with zero low bits, so 0x3FF00000 gives 1.0 on a little-endian platform. When
        // bit 1 is set, the value shifted right by two is a signed integer, so 402 gives 100.
        if ((rk & 2) == 0) {
            int bits = rk - (rk & 3);
            byte[] bytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        } else {
            value = rk >> 2;
        }
        // Bit 0 divides the result by 100, so 403 gives 1.0.
        if ((rk & 1) != 0) {
            value /= 100d;
        }
        return value;
    }

    /// <summary>
    /// Masks the style id to its low 24 bits, so 0x01000005 maps entry 5. The cell goes on the
    /// previous cell's row, one column to the right, so a previous cell is required.
    /// </summary>
    Cell4 ReadNextCell(byte[] data, int offset, Cell4 previous) {
        int style = (int)styleLookup.IndexTable[BitConverter.ToInt32(data, offset) & 0xFFFFFF];
        Cell4 cell = cells.Rows().GetOrCreateCell(previous.Row(), previous.Column() + 1, false, false, false);
        cell.SetPosition(style);
        return cell;
    }

    /// <summary>
    /// Takes the column from the record and the row from the caller. The style id at offset + 4 is
    /// masked to its low 24 bits before lookup.
    /// </summary>
    Cell4 ReadCell(byte[] data, int offset, int row) {
        int column = BitConverter.ToInt32(data, offset);
        int style = (int)styleLookup.IndexTable[BitConverter.ToInt32(data, offset + 4) & 0xFFFFFF];
        Cell4 cell = cells.Rows().GetOrCreateCell(row, column, false, false, false);
        cell.SetPosition(style);
        return cell;
    }

    /// <summary>
    /// Creates or fetches the row, applies its height and its outline, collapse, hidden and format
    /// bits from byte 11, and returns the row number for the cells that follow.
    /// </summary>
    int ReadRowHeader() {
        buffer = parseContext.ReadRecordData(reader);
        int row = BitConverter.ToInt32(buffer, 0);
        CellRow rowInfo = cells.Rows().GetOrCreateRow(row, false, false);
        rowInfo.SetHeight(BitConverter.ToUInt16(buffer, 8));
        rowInfo.SetOutlineLevel((byte)(buffer[11] & 7));
        rowInfo.SetCollapsed((buffer[11] & 8) != 0);
        rowInfo.SetHidden((buffer[11] & 16) != 0);
        // A row counts as formatted when bit 5 is clear. Only then is the style at byte 4 mapped,
        // and unlike cell styles it is not masked.
        rowInfo.SetFormatted((buffer[11] & 32) == 0);
        rowInfo.SetCustomFormat((buffer[11] & 64) != 0);
        if (rowInfo.IsFormatted()) {
            rowInfo.SetStyleIndex((int)styleLookup.IndexTable[BitConverter.ToInt32(buffer, 4)]);
        }
        return row;
    }

    void ReadColumnInfo() {
        buffer = parseContext.ReadRecordData(reader);
        int first = BitConverter.ToInt32(buffer, 0);
        int last = BitConverter.ToInt32(buffer, 4);
        int width = BitConverter.ToInt32(buffer, 8);
        int style = BitConverter.ToInt32(buffer, 12);
        style = (int)styleLookup.IndexTable[style];
        bool hidden = (buffer[16] & 1) != 0;
        bool collapsed = (buffer[17] & 16) != 0;
        int outlineLevel = buffer[17] & 7;
        ColumnPlan columns = worksheet.Records().Styles();
        for (int index = first; index <= last; index++) {
            CellRecord5 column;
            // When last is 16383 or more, only the first index of the span is written, through
            // CreateDefault with an explicit index, and the method then returns. Smaller spans get
            // one entry per column through GetOrCreate.
            if (last < 16383) {
                column = columns.GetOrCreate(index);
            } else {
                column = columns.CreateDefault();
                column.SetIndex(index);
            }
            column.SetStyleIndex(style);
            int widthOffset = workbookContext.Workbook().StandardWidthOffset();
            // Width is stored in units of 256, less the workbook's standard offset, so 2560 with
            // offset 0 gives 10.0.
            column.SetWidth((width - widthOffset) / 256d);
            // This only switches hidden on; a clear bit leaves any existing setting.
            if (hidden) {
                column.SetHidden(true);
            }
            column.SetOutlineLevel((byte)outlineLevel);
            column.SetCollapsed(collapsed);
            if (last >= 16383) {
                return;
            }
        }
    }

    /// <summary>
    /// Reads sheet-level flags, the tab color, the first visible row and column, and the code name.
    /// </summary>
    void ReadSheetProperties() {
        bool isDefault = false;
        buffer = parseContext.ReadRecordData(reader);
        // Kept in a field so that ReadXfRecord can read it.
        fitToPage = (buffer[1] & 1) != 0;
        worksheet.SetShowOutlineSymbols((buffer[1] & 4) != 0);
        conditionalCalc = (buffer[2] & 1) != 0;
        // The tab color is read from byte 3. A default or transparent result leaves the tab color
        // unset.
        ColorValue tabColor = ReadOperandToken(buffer, 3, out isDefault);
        if (!isDefault && !tabColor.Transparent()) {
            worksheet.SetTabColor(tabColor.GetColor(workbookContext));
        }
        // A value of -1 at byte 11 or byte 15 keeps the current top row or left column.
        int position = BitConverter.ToInt32(buffer, 11);
        if (position != -1) {
            worksheet.SetTopRow(position);
        }
        position = BitConverter.ToInt32(buffer, 15);
        if (position != -1) {
            worksheet.SetLeftColumn(position);
        }
        worksheet.SetCodeName(BinarySerializer.ReadSizedString(buffer, 19));
    }

    /// <summary>
    /// Creates the sheet's selection list, then reads view flags, panes and selections until type
    /// 134.
    /// </summary>
    void ReadSheetViews() {
        reader.Skip(1L);
        LayerSet selections = new LayerSet(worksheet);
        worksheet.SetViews(selections);
        while (true) {
            recordType = reader.ReadCompressedInt();
            switch (recordType) {
                case 134:
                    reader.Skip(1L);
                    return;
                case 137:
                    buffer = parseContext.ReadRecordData(reader);
                    // The view flags in byte 0 are applied here. This record also sets outline
                    // symbols, top row and left column, overwriting the values from the
                    // sheet-properties record when it is read later.
                    worksheet.SetShowFormulas((buffer[0] & 2) != 0);
                    worksheet.SetShowGridlines((buffer[0] & 4) != 0);
                    worksheet.SetShowHeaders((buffer[0] & 8) != 0);
                    worksheet.SetShowZeros((buffer[0] & 16) != 0);
                    worksheet.SetRightToLeft((buffer[0] & 32) != 0);
                    worksheet.SetSelected((buffer[0] & 64) != 0);
                    worksheet.SetShowOutlineSymbols((buffer[1] & 1) != 0);
                    worksheet.SetTopRow(BitConverter.ToInt32(buffer, 6));
                    worksheet.SetLeftColumn(BitConverter.ToInt32(buffer, 10));
                    worksheet.SetHeaderColor(BitConverter.ToInt32(buffer, 14));
                    worksheet.SetZoom(BitConverter.ToInt16(buffer, 18));
                    break;
                case 151: {
                    buffer = parseContext.ReadRecordData(reader);
                    Bounds3 pane = worksheet.Pane();
                    // Split positions are doubles truncated to int, so 2.9 gives 2.
                    pane.SetHorizontalSplit((int)BitConverter.ToDouble(buffer, 0));
                    pane.SetVerticalSplit((int)BitConverter.ToDouble(buffer, 8));
                    pane.SetTopRow(BitConverter.ToInt32(buffer, 16));
                    pane.SetLeftColumn(BitConverter.ToInt32(buffer, 20));
                    pane.SetActivePane((byte)BitConverter.ToInt32(buffer, 24));
                    worksheet.SetFrozen((buffer[28] & 1) != 0);
                    break;
                }
                case 152: {
                    buffer = parseContext.ReadRecordData(reader);
                    // Each selection takes its pane from byte 0 and its ranges from byte 16. All
                    // of them go into the selection list created above.
                    DrawingAnchor selection = new DrawingAnchor(BitConverter.ToInt32(buffer, 0));
                    selection.SetActiveRow(BitConverter.ToInt32(buffer, 4));
                    selection.SetActiveColumn(BitConverter.ToInt32(buffer, 8));
                    selection.SetActiveIndex(BitConverter.ToInt32(buffer, 12));
                    selection.SetRanges(BinarySerializer.ReadBoundsList(buffer, 16));
                    selections.Add(selection);
                    break;
                }
                default:
                    recordLength = reader.ReadVarLong();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    void ReadFormatInfo() {
        buffer = parseContext.ReadRecordData(reader);
        ushort defaultWidth = BitConverter.ToUInt16(buffer, 4);
        // A default width other than 8 is converted to a raw width. For example, 10 gives 80
        // pixels and (80 - 5) / 7 ≈ 10.71, while 1 gives 8 pixels and 8 / 12 ≈ 0.67.
        if (defaultWidth != 8) {
            int pixels = defaultWidth * 8;
            double width;
            if (pixels < 12) {
                width = pixels / 12d;
            } else {
                width = (pixels - 5) / 7d;
            }
            worksheet.Records().SetRawWidth(width);
        }
        // The default column width always comes from the workbook's digit width and padding, not
        // from this record. With digit width 7 and padding 5, (56 + 5) / 8 is 7 in integer math;
        // adding 1 and multiplying by 8 gives 64, and (64 - 5) / 7 ≈ 8.43.
        int charWidth = ((workbookContext.Workbook().MaxDigitWidth() * 8 + workbookContext.Workbook().CellPadding()) / 8 + 1) * 8;
        double columnWidth = ((double)charWidth - (double)workbookContext.Workbook().CellPadding()) / workbookContext.Workbook().MaxDigitWidth();
        worksheet.Records().Styles().SetDefaultWidth(columnWidth);
        int rowHeight = BitConverter.ToUInt16(buffer, 6);
        // Bit 1 of byte 8 forces the default row height to 0.
        if ((buffer[8] & 2) != 0) {
            rowHeight = 0;
        }
        worksheet.Records().DefaultRowHeight = rowHeight;
        worksheet.Records().ThemeIndex(buffer[10]);
        worksheet.Records().OutlineLevel(buffer[11]);
    }

    /// <summary>
    /// Decodes a color whose type byte is at offset. The out flag tells callers when the type is
    /// not one of the four handled kinds.
    /// </summary>
    internal ColorValue ReadOperandToken(byte[] data, int offset, out bool isDefault) {
        BorderLineStyle kind = BorderLineStyle.Rgb;
        isDefault = false;
        ColorValue color = new ColorValue(false);
        byte type = data[offset];
        switch (type) {
            case 0:
                color.Transparent(true);
                break;
            case 1:
                // Palette indexes below 64 resolve to RGB, and higher indexes become transparent.
                if (data[offset + 1] < 64) {
                    color.SetKind(kind, workbookContext.Workbook().Palette().GetRgb(data[offset + 1]));
                } else {
                    color.Transparent(true);
                }
                break;
            case 2:
                // The RGB bytes sit four bytes after the type, high byte first, so 0x12, 0x34,
                // 0x56 gives 0x123456.
                offset += 4;
                color.SetKind(kind, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
                break;
            case 3:
                color.Transparent(true);
                break;
            // Unknown types set isDefault so that callers can skip the color. Types 0 and 3 are
            // transparent but do not set isDefault.
            default:
                isDefault = true;
                color.Transparent(true);
                break;
        }
        return color;
    }
}
