/*
 * Reads one worksheet's record stream and loads what it finds into the sheet, worksheet and
 * workbook model objects. ReadRecord binds the shared fields (records, sheet, worksheet, stream)
 * and then loops: it reads a record type, hands the record to a handler, and stops at type 130,
 * while types it does not handle are skipped by their declared size. Nested handlers follow the
 * same pattern with their own child types and their own closing type, so the stream only ever
 * moves forward one record at a time. Each handler reads the current record body into the shared
 * data_ buffer and decodes fields at fixed offsets with BitConverter. A few values carry from one
 * record to a later one: the fit-to-page flag, the current row, and the most recently created cell
 * or rule.
 */
using System;
using System.Collections;

internal partial class SheetRecordParser
{
    /// <summary>
    /// Taken from the part reader's Context. Used for book-level lookups such as defined names,
    /// differential formats, the palette and column width metrics.
    /// </summary>
    private Workbook2 workbook_;
    /// <summary>
    /// Supplies record bodies through ExtractPartBytes, called from ReadRecordData.
    /// </summary>
    private BinaryPartReader part_reader_;
    private RecordStream stream_;
    /// <summary>
    /// Set at the start of each ReadRecord call from the record collection's ParentBook. Every
    /// handler writes sheet-level settings through it.
    /// </summary>
    private SheetContext3 sheet_;
    private RecordCollection records_;
    /// <summary>
    /// Taken from the part reader's Model. Its StyleMap turns the style numbers stored in cell, row
    /// and column records into the style indexes set on the model objects.
    /// </summary>
    private WorkbookContext context_;
    /// <summary>
    /// Holds the type most recently returned by ReadNextRecordType.
    /// </summary>
    private int record_type_;
    /// <summary>
    /// Body of the record most recently read by ReadRecordData. Each call replaces it, so a handler
    /// must take every field it needs from a record before it reads the next one.
    /// </summary>
    private byte[] data_;
    private int record_size_;
    /// <summary>
    /// Set by ReadSheetProperties and read by ReadWorksheetSettings. Whether scale or fit-to-pages
    /// values are applied therefore depends on the properties record coming first. The field is not
    /// reset between ReadRecord calls.
    /// </summary>
    private bool fit_to_page_;
    /// <summary>
    /// Set by ReadSheetProperties from bit 0 of byte 2.
    /// </summary>
    private bool cond_fmt_calc_;
    /// <summary>
    /// Obtained from sheet_.GetWorksheet() in ReadRecord. It holds the cells, rows, columns, page
    /// breaks, merged ranges and shared strings that the handlers fill.
    /// </summary>
    private Workbook3 worksheet_;

    /// <summary>
    /// Captures the part reader and takes its Context and Model once. The stream and the target
    /// sheet are supplied later, with each ReadRecord call.
    /// </summary>
    internal SheetRecordParser(BinaryPartReader part_reader)
    {
        part_reader_ = part_reader;
        workbook_ = part_reader.Context;
        context_ = part_reader.Model;
    }

    /// <summary>
    /// Binds this call's record collection, sheet and stream to the fields that every handler uses.
    /// It then dispatches records until type 130. The only normal exit is that type; any other way
    /// out is an exception thrown by a handler or by the stream.
    /// </summary>
    internal void ReadRecord(RecordCollection records, RecordStream stream)
    {
        // Receives the relationship value looked up for types 550 and 551.
        string target = null;
        records_ = records;
        sheet_ = records.ParentBook;
        worksheet_ = sheet_.GetWorksheet();
        stream_ = stream;
        while (true)
        {
            int record_code = ReadNextRecordType();
            switch (record_code)
            {
                case 60:
                    ReadColumnInfo();
                    break;
                case 130:
                    // One byte after the closing type is skipped instead of a size being read. The
                    // closing records of the nested handlers are passed over the same way.
                    stream_.Skip(1L);
                    return;
                case 133:
                    ReadViews();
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
                    ReadPaletteEntries();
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
                    ReadDoubleMetrics();
                    break;
                case 477:
                    ReadDataFlags();
                    break;
                case 478:
                    ReadWorksheetSettings();
                    break;
                case 479:
                    ReadHeaderFooter();
                    break;
                case 485:
                    ReadSheetFormat();
                    break;
                case 494:
                    ReadHyperlink();
                    break;
                case 535:
                    ReadSheetProtection();
                    break;
                // The string at offset 0 names a relationship entry. A null string throws
                // FormulaException. Otherwise the entry's value, minus its first two characters,
                // becomes the drawing path.
                case 550:
                    ReadRecordData();
                    records.Prefix = BiffTextReader.ReadNullableString(data_, 0);
                    if (records.Prefix == null)
                        throw new FormulaException(ErrorCode2.InvalidRelation, "");
                    target = records.GetEntryValue(records.Prefix);
                    sheet_.Relations.DrawingPath = "" + target.Substring(2);
                    break;
                case 551:
                    // Same lookup as 550, but the stored path is trimmed differently depending on
                    // its first character.
                    ReadRecordData();
                    records.Label = BiffTextReader.ReadNullableString(data_, 0);
                    if (records.Label == null)
                        throw new FormulaException(ErrorCode2.InvalidRelation, "");
                    target = records.GetEntryValue(records.Label);
                    // A target that starts with '/' loses three leading characters; any other
                    // target loses two. For example, "abc/d" becomes "c/d".
                    if (target[0] != '/')
                        sheet_.Relations.VmlDrawingPath = "" + target.Substring(2);
                    else
                        sheet_.Relations.VmlDrawingPath = "" + target.Substring(3);
                    break;
                case 552:
                    // Types 552 and 562 store their string with no null check, so a null string is
                    // kept as null.
                    ReadRecordData();
                    records.Title = BiffTextReader.ReadNullableString(data_, 0);
                    break;
                case 562:
                    ReadRecordData();
                    records.Suffix = BiffTextReader.ReadNullableString(data_, 0);
                    break;
                case 573:
                    ReadDataValidations();
                    break;
                case 639:
                    ReadOleObject();
                    break;
                case 644:
                    ReadActiveXControl();
                    break;
                case 1054:
                    ReadExtendedDataValidations();
                    break;
                default:
                    // Any type not listed is passed over by its size, so newer or unhandled
                    // records do not break the loop.
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the type in record_type_ before returning it. Handlers then call either
    /// ReadRecordData or SkipRecord to consume the body.
    /// </summary>
    private int ReadNextRecordType()
    {
        record_type_ = stream_.ReadRecordType();
        return record_type_;
    }

    /// <summary>
    /// Reads the size that follows the type and advances past the body. data_ is left as it was, so
    /// it still holds the last record that was actually read.
    /// </summary>
    private void SkipRecord()
    {
        record_size_ = stream_.ReadRecordSize();
        stream_.Skip((long)record_size_);
    }

    /// <summary>
    /// Replaces data_ with the body of the record whose type has just been read. Calling it without
    /// first reading a type would misalign the stream.
    /// </summary>
    private void ReadRecordData()
    {
        data_ = part_reader_.ExtractPartBytes(stream_);
    }

    /// <summary>
    /// Checks that size + extra bytes, starting at start, fit inside data_, and returns that total
    /// as the array length to allocate. It throws ArgumentException for a negative size or start,
    /// or when the record is too short.
    /// </summary>
    private int CheckedLength(int start, int size, int extra)
    {
        // The sum is done in long so that a very large declared size plus extra cannot wrap around
        // int and slip past the check. With a 20-byte record, start 10, size 4 and extra 8, the
        // need is 12 bytes but only 10 remain, so it throws.
        if (size < 0 || start < 0 || (long)size + extra > (long)data_.Length - start)
            throw new ArgumentException("Record data is shorter than the length it declares.");
        return size + extra;
    }

    /// <summary>
    /// Builds a CellRecord from one record and appends it to records_.Records. It is added whether
    /// or not its relationship is found.
    /// </summary>
    private void ReadOleObject()
    {
        ReadRecordData();
        CellRecord ole_object = new CellRecord();
        // The fixed fields fill bytes 0–13: an int at 0, a flag in byte 4, an int at 8 and a flag
        // in byte 12. The variable part starts at 14, and offset advances as each string is read.
        int offset = 14;
        ole_object.Aspect = ValueConverter2.Convert(BitConverter.ToInt32(data_, 0));
        ole_object.AutoUpdate = (data_[4] & 1) == 1;
        ole_object.ShapeId = ValueConverter2.Convert(BitConverter.ToInt32(data_, 8));
        ole_object.IsLinked = (data_[12] & 1) == 1;
        ole_object.ProgId = BiffTextReader.ReadString(data_, ref offset);
        // An embedded object names a relationship. Its target and content type are copied only
        // when FindEntry returns an entry, and otherwise stay unset.
        if (!ole_object.IsLinked)
        {
            string relation_id = BiffTextReader.ReadString(data_, ref offset);
            PartEntry entry = records_.FindEntry(relation_id);
            if (entry != null)
            {
                ole_object.Target = entry.Target;
                ole_object.ContentType = entry.ContentType;
            }
        }
        else
        {
            // A linked object carries a size at offset. The array is size + 8 bytes copied from
            // the size field onward, so the stored link formula begins with that size.
            // CheckedLength throws if the record is shorter.
            int size = BitConverter.ToInt32(data_, offset);
            ole_object.LinkFormula = new byte[CheckedLength(offset, size, 8)];
            Array.Copy(data_, offset, ole_object.LinkFormula, 0, ole_object.LinkFormula.Length);
        }
        records_.Records.Add(ole_object);
    }

    /// <summary>
    /// Reads the shape id at 0, then two strings from offset 4: the relationship id, which
    /// GetEntryValue resolves to the target, and the name. The control is added to the sheet
    /// relations' Controls.
    /// </summary>
    private void ReadActiveXControl()
    {
        MergeRecord control = new MergeRecord();
        ReadRecordData();
        int offset = 4;
        control.ShapeId = ValueConverter2.Convert(BitConverter.ToInt32(data_, 0));
        control.RelationId = BiffTextReader.ReadString(data_, ref offset);
        control.Target = records_.GetEntryValue(control.RelationId);
        control.Name = BiffTextReader.ReadString(data_, ref offset);
        sheet_.Relations.Controls.Add(control);
    }

    /// <summary>
    /// The record body is read and then replaced by the child records. Each child of type 396 adds
    /// one horizontal break, until type 393 closes the list.
    /// </summary>
    private void ReadRowBreaks()
    {
        ReadRecordData();
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 393)
            {
                stream_.Skip(1L);
                return;
            }
            if (record_code == 396)
                ReadPageBreak(false);
            else
                SkipRecord();
        }
    }

    /// <summary>
    /// Same loop as ReadRowBreaks, but it closes on type 395 and its 396 children become vertical
    /// breaks.
    /// </summary>
    private void ReadColumnBreaks()
    {
        ReadRecordData();
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 395)
            {
                stream_.Skip(1L);
                return;
            }
            if (record_code == 396)
                ReadPageBreak(true);
            else
                SkipRecord();
        }
    }

    /// <summary>
    /// Reads three ints at 0, 4 and 8. If the range is reversed it swaps the bounds so that first
    /// never exceeds last; for example, first 10 and last 3 become 3 and 10.
    /// </summary>
    private void ReadPageBreak(bool vertical)
    {
        ReadRecordData();
        int index = BitConverter.ToInt32(data_, 0);
        int first = BitConverter.ToInt32(data_, 4);
        int last = BitConverter.ToInt32(data_, 8);
        if (last < first)
        {
            int swap = first;
            first = last;
            last = swap;
        }
        // The two Add calls take their arguments in different orders: vertical breaks get (first,
        // last, index) and horizontal breaks get (index, first, last). Keep that order when
        // changing either call.
        if (vertical)
            worksheet_.GetVerticalBreaks().Add(first, last, index);
        else
            worksheet_.GetHorizontalBreaks().Add(index, first, last);
    }

    /// <summary>
    /// Fills the sheet's auto filter with its name, its range and one entry per filter column, read
    /// from child type 163 records until type 162.
    /// </summary>
    private void ReadAutoFilter()
    {
        ReadRecordData();
        ExtendedFormat filter = sheet_.GetAutoFilter();
        // The defined name is looked up by this sheet's index and attached only when one is found.
        Cell name = workbook_.GetBook().GetNames().Find("", sheet_.GetIndex());
        if (name != null)
            filter.SetName(name);
        // The first row is read at 0 and the first and last columns at 8 and 12. SetRange receives
        // only these three values.
        int first_row = BitConverter.ToInt32(data_, 0);
        int first_column = BitConverter.ToInt32(data_, 8);
        int last_column = BitConverter.ToInt32(data_, 12);
        filter.SetRange(first_row, first_column, last_column);
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 162)
            {
                stream_.Skip(1L);
                return;
            }
            if (record_code == 163)
                ReadFilterColumn(filter);
            else
                SkipRecord();
        }
    }

    /// <summary>
    /// Reads one filter column. The column and button flags are captured before the loop because
    /// child records overwrite data_. Each child from 165 to 172 builds a new FilterColumn and
    /// replaces the previous one. Only the last one built is added at type 164, and nothing is
    /// added when no child built one.
    /// </summary>
    private void ReadFilterColumn(ExtendedFormat filter)
    {
        ReadRecordData();
        int column = BitConverter.ToInt32(data_, 0);
        bool hide_arrow = (data_[4] & 1) == 1;
        // Unlike hide_arrow, this bit is inverted: the button is shown when bit value 2 is clear.
        bool show_button = (data_[4] & 2) == 0;
        FilterColumn filter_column = null;
        while (true)
        {
            switch (ReadNextRecordType())
            {
                case 164:
                    stream_.Skip(1L);
                    if (filter_column != null)
                        filter.GetFilterColumns().Add(filter_column);
                    return;
                // Type 165 holds a list of values. ReadFilterValues reads this record's own body
                // and its child records.
                case 165:
                {
                    filter_column = new FilterColumn(filter.GetFilterColumns(), column, hide_arrow, show_button);
                    filter_column.SetKind(BoundaryKind.Number2);
                    FontRecord values = new FontRecord();
                    filter_column.SetFilter(values);
                    ReadFilterValues(values);
                    break;
                }
                // Type 168 holds a colour filter: the format index is an int at 0, and the
                // cell-colour flag is true only when byte 4 equals 1.
                case 168:
                {
                    ReadRecordData();
                    filter_column = new FilterColumn(filter.GetFilterColumns(), column, hide_arrow, show_button);
                    filter_column.SetKind(BoundaryKind.Blank2);
                    BoolFlagHolder color_filter = new BoolFlagHolder(filter_column);
                    filter_column.SetFilter(color_filter);
                    color_filter.SetCellColor(data_[4] == 1);
                    color_filter.SetFormatIndex(BitConverter.ToInt32(data_, 0));
                    break;
                }
                // Type 169 holds an icon filter: the icon set is an int at 0 and the icon index an
                // int at 4. The set goes through TypeMapper and the index is stored unchanged.
                case 169:
                {
                    ReadRecordData();
                    int icon_set = BitConverter.ToInt32(data_, 0);
                    int icon_index = BitConverter.ToInt32(data_, 4);
                    filter_column = new FilterColumn(filter.GetFilterColumns(), column, hide_arrow, show_button);
                    filter_column.SetKind(BoundaryKind.Missing);
                    ConditionalFormat icon_filter = new ConditionalFormat(filter_column);
                    filter_column.SetFilter(icon_filter);
                    icon_filter.SetIconSet(TypeMapper.ToIconSetType(icon_set));
                    icon_filter.SetIconIndex(icon_index);
                    break;
                }
                // Type 170 holds a top-N filter. Byte 0 carries three flags in bit values 1, 2 and
                // 4: top, percent, and has-count. It is followed by doubles at 1 and 9.
                case 170:
                {
                    ReadRecordData();
                    filter_column = new FilterColumn(filter.GetFilterColumns(), column, hide_arrow, show_button);
                    filter_column.SetKind(BoundaryKind.Formula3);
                    bool top = (data_[0] & 1) != 0;
                    bool percent = (data_[0] & 2) != 0;
                    bool has_count = (data_[0] & 4) != 0;
                    double count = BitConverter.ToDouble(data_, 1);
                    double value = BitConverter.ToDouble(data_, 9);
                    // The item count defaults to 10. When the has-count bit is set, the double at
                    // 1 is truncated toward zero instead, so 5.7 gives 5.
                    int item_count = 10;
                    if (has_count)
                        item_count = (int)count;
                    RenderState top_ten = new RenderState(top, percent, item_count);
                    filter_column.SetFilter(top_ten);
                    // Any exception from SetValue is discarded, so the filter stays attached with
                    // its top, percent and count settings even when the value is rejected.
                    try
                    {
                        top_ten.SetValue(value);
                    }
                    catch
                    {
                    }
                    break;
                }
                // Type 171 holds a dynamic filter: the type is an int at 0 and the value a double
                // at 5. The double at 13 is applied as the maximum only when byte 4 equals 1.
                case 171:
                {
                    ReadRecordData();
                    filter_column = new FilterColumn(filter.GetFilterColumns(), column, hide_arrow, show_button);
                    filter_column.SetKind(BoundaryKind.Error2);
                    LineStyle2 dynamic_filter = new LineStyle2();
                    filter_column.SetFilter(dynamic_filter);
                    int type = BitConverter.ToInt32(data_, 0);
                    dynamic_filter.SetType(TypeMapper.ToDynamicFilterType(type));
                    bool has_maximum = data_[4] == 1;
                    double value = BitConverter.ToDouble(data_, 5);
                    double maximum = BitConverter.ToDouble(data_, 13);
                    if (has_maximum)
                        dynamic_filter.SetMaximum(maximum);
                    dynamic_filter.SetValue(value);
                    break;
                }
                // Type 172 holds custom conditions. ReadCustomFilters reads this record's body
                // itself, so there is no ReadRecordData call here.
                case 172:
                {
                    filter_column = new FilterColumn(filter.GetFilterColumns(), column, hide_arrow, show_button);
                    filter_column.SetKind(BoundaryKind.Text2);
                    ListHolder custom_filters = new ListHolder();
                    filter_column.SetFilter(custom_filters);
                    ReadCustomFilters(custom_filters);
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Byte 0 equal to 1 means all conditions must match; any other value means any one may match.
    /// Each child of type 174 adds one condition, until type 173 closes the list.
    /// </summary>
    private void ReadCustomFilters(ListHolder filters)
    {
        ReadRecordData();
        bool match_all = data_[0] == 1;
        filters.SetAnd(match_all);
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 173)
            {
                stream_.Skip(1L);
                return;
            }
            if (record_code == 174)
            {
                ReadRecordData();
                byte value_type = data_[0];
                byte operator_code = data_[1];
                // The condition joins the list before its operator and value are set. If a later
                // step throws, it stays in the list half-filled.
                CellFlags condition = new CellFlags();
                filters.Add(condition);
                condition.SetOperator(TypeMapper.ToFilterOperator(operator_code));
                // Byte 0 chooses how the value is stored. For 6 it is a string at offset 10; for
                // any other value it is a double in bytes 2–9.
                if (value_type != 6)
                {
                    condition.SetValue(BitConverter.ToDouble(data_, 2));
                }
                else
                {
                    string text = BiffTextReader.ReadNullableString(data_, 10);
                    condition.SetValue(text);
                }
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Sets the blank flag only when byte 0 equals 1, and never clears it. The calendar type is
    /// read from the int at 4. Child records add plain values (167) and date groups (175) until
    /// type 166.
    /// </summary>
    private void ReadFilterValues(FontRecord values)
    {
        ReadRecordData();
        bool blank = data_[0] == 1;
        if (blank)
            values.SetBlank(true);
        int calendar = BitConverter.ToInt32(data_, 4);
        values.Calendar = TypeMapper.ToCalendarType(calendar);
        while (true)
        {
            int record_code = ReadNextRecordType();
            switch (record_code)
            {
                case 166:
                    stream_.Skip(1L);
                    return;
                case 167:
                {
                    ReadRecordData();
                    string text = BiffTextReader.ReadNullableString(data_, 0);
                    values.AddValue(text);
                    break;
                }
                case 175:
                {
                    ReadRecordData();
                    // Six 16-bit fields at offsets 0 to 10 fill year, month, day, hour, minute and
                    // second, and the int at 20 gives the grouping. Bytes 12–19 are not read.
                    DateGroupItem item = new DateGroupItem();
                    values.AddDateGroup(item);
                    item.SetYear((int)BitConverter.ToInt16(data_, 0));
                    item.SetMonth((int)BitConverter.ToInt16(data_, 2));
                    item.SetDay((int)BitConverter.ToInt16(data_, 4));
                    item.SetHour((int)BitConverter.ToInt16(data_, 6));
                    item.SetMinute((int)BitConverter.ToInt16(data_, 8));
                    item.SetSecond((int)BitConverter.ToInt16(data_, 10));
                    item.SetGrouping(TypeMapper.ToDateGrouping(BitConverter.ToInt32(data_, 20)));
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Each record creates a new block of conditional formats, takes the pivot flag from byte 4 and
    /// its range list from offset 8. Child type 463 appends a rule. Types 465, 467 and 469 extend
    /// the most recent rule, which is still null if none came before them.
    /// </summary>
    private void ReadConditionalFormatting()
    {
        ReadRecordData();
        int index = sheet_.GetConditionalFormats().AddBlock();
        Row2 block = sheet_.GetConditionalFormats().GetBlock(index);
        block.IsPivot = data_[4] == 1;
        FormatRule rule = null;
        block.Ranges = BiffTextReader.ReadRangeList(data_, 8);
        while (true)
        {
            switch (ReadNextRecordType())
            {
                case 462:
                    stream_.Skip(1L);
                    return;
                case 463:
                {
                    // A rule record holds: type in byte 0, template as an int at 4, differential
                    // format index at 8, priority as an int16 at 12, parameter at 16, flags in
                    // byte 28, formula sizes at 30 and 34, and the text at 42.
                    ReadRecordData();
                    rule = new FormatRule(block);
                    block.AddRule(rule);
                    int type = data_[0];
                    int template = BitConverter.ToInt32(data_, 4);
                    int parameter = BitConverter.ToInt32(data_, 16);
                    TypeMapper.ApplyRuleType(data_, type, template, parameter, rule);
                    // The operator is converted from the same int at 16 that was passed as the
                    // parameter to ApplyRuleType.
                    rule.SetOperator(TypeMapper.ToOperator(BitConverter.ToInt32(data_, 16)));
                    int dxf_index = BitConverter.ToInt32(data_, 8);
                    // An index of -1, or one beyond the book's differential formats, leaves the
                    // rule's own format unchanged. Any other index copies that format into the
                    // rule.
                    if (dxf_index != -1 && dxf_index < workbook_.GetBook().GetDifferentialFormats().Count)
                        rule.GetFormat().CopyFrom(workbook_.GetBook().GetDifferentialFormats().Get(dxf_index));
                    rule.SetStopIfTrue((data_[28] & 2) != 0);
                    rule.SetPriority((int)BitConverter.ToInt16(data_, 12));
                    int formula1_size = BitConverter.ToInt32(data_, 30);
                    int formula2_size = BitConverter.ToInt32(data_, 34);
                    rule.SetText(BiffTextReader.ReadNullableString(data_, 42));
                    // The offset assumes the text takes a 4-byte length at 42 plus two bytes per
                    // character. A null text gives 46, and the text "ab" gives 50.
                    int offset;
                    if (rule.GetText() == null)
                        offset = 46;
                    else
                        offset = 46 + rule.GetText().Length * 2;
                    // The header sizes at 30 and 34 only signal that a formula is present. The
                    // real size is read again at the current offset. The array spans the size
                    // field, the size, and 4 more bytes (extra 8). The offset then moves by the
                    // whole array, so formula 2 starts right after it.
                    if (formula1_size != 0)
                    {
                        formula1_size = BitConverter.ToInt32(data_, offset);
                        rule.SetFormula1(new byte[CheckedLength(offset, formula1_size, 8)]);
                        Array.Copy(data_, offset, rule.GetFormula1(), 0, rule.GetFormula1().Length);
                        offset += rule.GetFormula1().Length;
                    }
                    if (formula2_size != 0)
                    {
                        formula2_size = BitConverter.ToInt32(data_, offset);
                        rule.SetFormula2(new byte[CheckedLength(offset, formula2_size, 8)]);
                        Array.Copy(data_, offset, rule.GetFormula2(), 0, rule.GetFormula2().Length);
                        offset += rule.GetFormula2().Length;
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
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Visibility is true when bit value 2 of byte 4 is clear. Bit value 4 can set reversed but
    /// never clears it. The icon set is attached to the rule first, and each type 471 child then
    /// adds one threshold, in record order, until type 466.
    /// </summary>
    private void ReadIconSet(FormatRule rule)
    {
        StepSettings icon_set = new StepSettings(rule);
        ReadRecordData();
        int type = BitConverter.ToInt32(data_, 0);
        icon_set.SetIconSetType(TypeMapper.ToIconSetType(type));
        icon_set.IsVisible((data_[4] & 2) == 0);
        if ((data_[4] & 4) != 0)
            icon_set.IsReversed(true);
        rule.SetIconSet(icon_set);
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 466)
            {
                stream_.Skip(1L);
                return;
            }
            if (record_code != 471)
            {
                SkipRecord();
            }
            else
            {
                CellItem value = ReadValueObject(rule);
                icon_set.Entries().Add(value);
            }
        }
    }

    /// <summary>
    /// Reads a threshold: the type as an int at 0 and the value as a double at 4. The
    /// greater-or-equal flag, from byte 16, is set only when byte 12 equals 1. The int at 20 is
    /// only tested for being positive; the formula then runs from byte 24 to the end of the record,
    /// whatever that int says.
    /// </summary>
    private CellItem ReadValueObject(FormatRule rule)
    {
        CellItem item = new CellItem(rule);
        ReadRecordData();
        int type = BitConverter.ToInt32(data_, 0);
        item.SetType(TypeMapper.ToValueType(type));
        double value = BitConverter.ToDouble(data_, 4);
        item.SetValue(value);
        if (data_[12] == 1)
            item.SetGreaterOrEqual(data_[16] == 1);
        int offset = 20;
        int formula_size = BitConverter.ToInt32(data_, offset);
        if (formula_size > 0)
        {
            item.SetFormula(new byte[data_.Length - 24]);
            Array.Copy(data_, 24, item.GetFormula(), 0, item.GetFormula().Length);
        }
        return item;
    }

    /// <summary>
    /// Takes the minimum and maximum lengths from bytes 0 and 1 and the show-value flag from byte
    /// 2. The first type 471 child becomes the minimum, and every later one overwrites the maximum.
    /// Type 564 sets the colour. The bar is attached to the rule only at type 468, so an exception
    /// partway leaves the rule without it.
    /// </summary>
    private void ReadDataBar(FormatRule rule)
    {
        CellItem value = null;
        CellInfo3 data_bar = new CellInfo3(workbook_, rule);
        ReadRecordData();
        data_bar.SetMinimumLength((int)data_[0]);
        data_bar.SetMaximumLength((int)data_[1]);
        data_bar.SetShowValue(data_[2] == 1);
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 468)
            {
                stream_.Skip(1L);
                rule.SetDataBar(data_bar);
                return;
            }
            if (record_code == 471)
            {
                value = ReadValueObject(rule);
                if (data_bar.MinimumValue != null)
                    data_bar.MaximumValue = value;
                else
                    data_bar.MinimumValue = value;
            }
            else if (record_code == 564)
            {
                int offset = 0;
                bool is_unknown = false;
                ReadRecordData();
                data_bar.SetColor(ContentTypesLoader.ReadColor(data_, offset, out is_unknown));
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Collects thresholds (471) and colours (564) in record order and pairs them by position when
    /// type 470 arrives. The body read first supplies no fields.
    /// </summary>
    private void ReadColorScale(FormatRule rule)
    {
        FormulaRecord2 color_scale = new FormulaRecord2(workbook_, rule);
        RowList values = new RowList(rule);
        ArrayList colors = new ArrayList(3);
        ReadRecordData();
        while (true)
        {
            int record_code = ReadNextRecordType();
            switch (record_code)
            {
                case 470:
                    stream_.Skip(1L);
                    // With two thresholds, the first colour goes to LowColor and the second to the
                    // maximum. With three, they go to minimum, midpoint and maximum in order. Any
                    // other count assigns nothing, but the scale is still set on the rule. Having
                    // fewer colours than thresholds makes the ArrayList indexer throw.
                    if (values.Count == 2)
                    {
                        color_scale.MinimumValue = values.Get(0);
                        color_scale.MaximumValue = values.Get(1);
                        color_scale.LowColor = (ColorRecord)colors[0];
                        color_scale.SetMaximumColor((ColorRecord)colors[1]);
                    }
                    else if (values.Count == 3)
                    {
                        color_scale.MinimumValue = values.Get(0);
                        color_scale.MidpointValue = values.Get(1);
                        color_scale.MaximumValue = values.Get(2);
                        color_scale.SetMinimumColor((ColorRecord)colors[0]);
                        color_scale.SetMidpointColor((ColorRecord)colors[1]);
                        color_scale.SetMaximumColor((ColorRecord)colors[2]);
                    }
                    rule.SetColorScale(color_scale);
                    return;
                case 471:
                    values.Add(ReadValueObject(rule));
                    break;
                case 564:
                {
                    int offset = 0;
                    bool is_unknown = false;
                    ReadRecordData();
                    ColorRecord color = ContentTypesLoader.ReadColor(data_, offset, out is_unknown);
                    colors.Add(color);
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Each child of type 64 appends a validation, until type 574. The child layout is: flags at 0,
    /// range count at 4, 16-byte ranges from 8, then four strings. These are followed by the first
    /// formula's length and bytes, 4 skipped bytes, and the second formula's length and bytes.
    /// </summary>
    private void ReadDataValidations()
    {
        ReadRecordData();
        ListNode validations = sheet_.GetValidations();
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 64)
            {
                ReadRecordData();
                CellRecord6 validation = new CellRecord6(validations);
                validations.Add(validation);
                ReadValidationFlags(0, validation);
                int offset = 4;
                int range_count = BitConverter.ToInt32(data_, offset);
                offset += 4;
                ReadValidationRanges(validation, ref offset, range_count);
                validation.SetErrorTitle(BiffTextReader.ReadString(data_, ref offset));
                validation.SetErrorMessage(BiffTextReader.ReadString(data_, ref offset));
                validation.SetPromptTitle(BiffTextReader.ReadString(data_, ref offset));
                validation.SetPromptMessage(BiffTextReader.ReadString(data_, ref offset));
                int length = BitConverter.ToInt32(data_, offset);
                // The check covers the bytes after the 4-byte length field, and the array is
                // exactly length bytes, matching the copy that follows.
                validation.SetFormula1Bytes(new byte[CheckedLength(offset + 4, length, 0)]);
                offset += 4;
                Array.Copy(data_, offset, validation.GetFormula1Bytes(), 0, length);
                // Moves past the formula and four more bytes to reach the second length.
                offset += length + 4;
                length = BitConverter.ToInt32(data_, offset);
                validation.SetFormula2Bytes(new byte[CheckedLength(offset + 4, length, 0)]);
                offset += 4;
                Array.Copy(data_, offset, validation.GetFormula2Bytes(), 0, length);
                offset += length + 4;
                // The validation type has already been set from byte 0, so the formula conversion
                // can use it.
                ResolveValidationFormulas(validation);
            }
            else if (record_code == 574)
            {
                stream_.Skip(1L);
                return;
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Each child of type 1053 appends a validation, until type 1154. Bit value 4 of byte 0 says
    /// whether formulas are present. The range count sits at 12, after two skipped 4-byte fields.
    /// The flag bytes read at the end come from wherever the offset stops: after the formulas, or
    /// straight after the ranges.
    /// </summary>
    private void ReadExtendedDataValidations()
    {
        ReadRecordData();
        ListNode validations = sheet_.GetValidations();
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 1053)
            {
                ReadRecordData();
                CellRecord6 validation = new CellRecord6(validations);
                validations.Add(validation);
                byte flags = data_[0];
                bool has_formulas = (flags & 4) != 0;
                int offset = 4;
                offset += 4;
                offset += 4;
                int range_count = BitConverter.ToInt32(data_, offset);
                offset += 4;
                ReadValidationRanges(validation, ref offset, range_count);
                if (has_formulas)
                {
                    // When formulas are present, two more 4-byte fields are skipped. Then both
                    // lengths are read, followed by both formula bodies back to back.
                    offset += 4;
                    offset += 4;
                    int length1 = BitConverter.ToInt32(data_, offset);
                    // The first formula starts after both lengths, hence offset + 8, and the
                    // second starts length1 bytes later. With offset 40 and length1 6, the lengths
                    // sit at 40 and 44, formula 1 covers bytes 48–53, and formula 2 starts at 54.
                    validation.SetFormula1Bytes(new byte[CheckedLength(offset + 8, length1, 0)]);
                    offset += 4;
                    int length2 = BitConverter.ToInt32(data_, offset);
                    validation.SetFormula2Bytes(new byte[CheckedLength(offset + 4 + length1, length2, 0)]);
                    offset += 4;
                    Array.Copy(data_, offset, validation.GetFormula1Bytes(), 0, length1);
                    offset += length1;
                    Array.Copy(data_, offset, validation.GetFormula2Bytes(), 0, length2);
                    offset += length2;
                    ResolveValidationFormulas(validation);
                }
                ReadValidationFlags(offset, validation);
            }
            else if (record_code == 1154)
            {
                stream_.Skip(1L);
                return;
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Each range takes 16 bytes, in this order: first row, last row, first column, last column.
    /// The shared offset moves 16 bytes per range so the caller continues after the list; a count
    /// of 0 leaves it unchanged.
    /// </summary>
    private void ReadValidationRanges(CellRecord6 validation, ref int offset, int count)
    {
        for (int i = 0; i < count; i++)
        {
            CellRange range = default(CellRange);
            range.FirstRow = BitConverter.ToInt32(data_, offset);
            range.LastRow = BitConverter.ToInt32(data_, offset + 4);
            range.FirstColumn = BitConverter.ToInt32(data_, offset + 8);
            range.LastColumn = BitConverter.ToInt32(data_, offset + 12);
            validation.GetRanges().Add(range);
            offset += 16;
        }
    }

    /// <summary>
    /// Finds the range with the smallest first row and converts both formulas relative to that row
    /// and that range's first column. The scan runs from the last range to the first and replaces
    /// only on a strictly smaller row, so on a tie the later range in the list supplies the column.
    /// For ranges at (row 5, column 2) and (row 5, column 7), the result is row 5, column 7. If no
    /// range has a first row below the starting value, the starting row is kept with column 0.
    /// </summary>
    private void ResolveValidationFormulas(CellRecord6 validation)
    {
        int top_row = 1048575;
        int left_column = 0;
        for (int i = validation.GetRanges().Count - 1; i >= 0; i--)
        {
            CellRange range = (CellRange)validation.GetRanges()[i];
            if (range.FirstRow < top_row)
            {
                top_row = range.FirstRow;
                left_column = range.FirstColumn;
            }
        }
        string formula1 = CellRecord6.FormulaToString(workbook_.GetBook(), validation.GetFormula1Bytes(), 0, validation.GetValidationType(), top_row, left_column);
        string formula2 = CellRecord6.FormulaToString(workbook_.GetBook(), validation.GetFormula2Bytes(), 0, validation.GetValidationType(), top_row, left_column);
        validation.SetFormula1(formula1);
        validation.SetFormula2(formula2);
    }

    /// <summary>
    /// The low four bits of the first byte give the validation type (0–7); values 8–15 leave the
    /// type as it was. Bits 4–6 give the error style, and values of 48 and above match no case, so
    /// the style is left unset.
    /// </summary>
    private void ReadValidationFlags(int offset, CellRecord6 validation)
    {
        switch (data_[offset] & 15)
        {
            case 0:
                validation.SetValidationType(ViewKind.Any);
                break;
            case 1:
                validation.SetValidationType(ViewKind.WholeNumber);
                break;
            case 2:
                validation.SetValidationType(ViewKind.Decimal);
                break;
            case 3:
                validation.SetValidationType(ViewKind.List);
                break;
            case 4:
                validation.SetValidationType(ViewKind.Date);
                break;
            case 5:
                validation.SetValidationType(ViewKind.Time);
                break;
            case 6:
                validation.SetValidationType(ViewKind.TextLength);
                break;
            case 7:
                validation.SetValidationType(ViewKind.Custom);
                break;
        }
        switch (data_[offset] & 112)
        {
            case 0:
                validation.SetErrorStyle(ErrorStyle.Stop);
                break;
            case 16:
                validation.SetErrorStyle(ErrorStyle.Warning);
                break;
            case 32:
                validation.SetErrorStyle(ErrorStyle.Information);
                break;
        }
        // In byte offset+1, bit value 1 allows blanks, and a clear bit value 2 shows the
        // drop-down.
        validation.SetAllowBlank((data_[offset + 1] & 1) != 0);
        validation.SetShowDropDown((data_[offset + 1] & 2) == 0);
        // The mode takes the upper six bits of byte offset+1 as its low bits and the two low bits
        // of byte offset+2 as its high bits. Byte offset+1 = 4 gives 1 (On) and 8 gives 2 (Off).
        // The results 0, 3 and anything above 10 give NoControl, while 4 to 10 leave the mode as
        // it was.
        int ime_mode = ((data_[offset + 2] & 3) << 6) + ((data_[offset + 1] & 252) >> 2);
        switch (ime_mode)
        {
            case 1:
                validation.SetImeMode(RecordTypeD.On);
                break;
            case 2:
                validation.SetImeMode(RecordTypeD.Off);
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
                validation.SetImeMode(RecordTypeD.NoControl);
                break;
        }
        // Bit values 4 and 8 of byte offset+2 control the input prompt and the error alert.
        validation.SetShowInput((data_[offset + 2] & 4) != 0);
        validation.SetShowError((data_[offset + 2] & 8) != 0);
        // The high four bits of byte offset+2 choose the operator in steps of 16 from 0 to 112.
        // Values of 128 and above leave the operator as it was.
        switch (data_[offset + 2] & 240)
        {
            case 0:
                validation.SetOperator(CellKind.Between);
                break;
            case 16:
                validation.SetOperator(CellKind.NotBetween);
                break;
            case 32:
                validation.SetOperator(CellKind.Equal);
                break;
            case 48:
                validation.SetOperator(CellKind.NotEqual);
                break;
            case 64:
                validation.SetOperator(CellKind.GreaterThan);
                break;
            case 80:
                validation.SetOperator(CellKind.LessThan);
                break;
            case 96:
                validation.SetOperator(CellKind.GreaterOrEqual);
                break;
            case 112:
                validation.SetOperator(CellKind.LessOrEqual);
                break;
        }
    }

    /// <summary>
    /// Byte 0 holds the option flags and byte 1 is not read. Six strings follow from offset 2 in a
    /// fixed order. The index passed with each string is the part number that ApplyHeaderFooter
    /// switches on.
    /// </summary>
    private void ReadHeaderFooter()
    {
        ReadRecordData();
        CellReader page_setup = sheet_.GetPageSetup();
        page_setup.SetHeaderFooterOptions(data_[0]);
        int offset = 2;
        ApplyHeaderFooter(page_setup, 0, BiffTextReader.ReadString(data_, ref offset));
        ApplyHeaderFooter(page_setup, 1, BiffTextReader.ReadString(data_, ref offset));
        ApplyHeaderFooter(page_setup, 2, BiffTextReader.ReadString(data_, ref offset));
        ApplyHeaderFooter(page_setup, 3, BiffTextReader.ReadString(data_, ref offset));
        ApplyHeaderFooter(page_setup, 4, BiffTextReader.ReadString(data_, ref offset));
        ApplyHeaderFooter(page_setup, 5, BiffTextReader.ReadString(data_, ref offset));
    }

    /// <summary>
    /// Null or empty text is ignored. Otherwise the text is split into sections, and each non-null
    /// section is stored under its own position, so section i of part 1 goes to SetFooter(i, ...).
    /// Part numbers outside 0–5 store nothing.
    /// </summary>
    private void ApplyHeaderFooter(CellReader page_setup, int part, string text)
    {
        if (text == null || text == "")
            return;
        string[] sections = ReferenceAdjuster.SplitSections(text);
        for (int i = 0; i < sections.Length; i++)
        {
            if (sections[i] == null)
                continue;
            switch (part)
            {
                case 0:
                    page_setup.SetHeader(i, sections[i]);
                    break;
                case 1:
                    page_setup.SetFooter(i, sections[i]);
                    break;
                case 2:
                    page_setup.SetEvenHeader(i, sections[i]);
                    break;
                case 3:
                    page_setup.SetEvenFooter(i, sections[i]);
                    break;
                case 4:
                    page_setup.SetFirstHeader(i, sections[i]);
                    break;
                case 5:
                    page_setup.SetFirstFooter(i, sections[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// The range occupies the first 16 bytes, and four strings follow from offset 16: relationship
    /// id, address, tooltip, and one more.
    /// </summary>
    private void ReadHyperlink()
    {
        ReadRecordData();
        CellRange range = BiffTextReader.ReadRange(data_, 0);
        int offset = 16;
        string relation_id = BiffTextReader.ReadString(data_, ref offset);
        string address = BiffTextReader.ReadString(data_, ref offset);
        string tooltip = BiffTextReader.ReadString(data_, ref offset);
        // This string is read only to move the offset forward; its value is discarded.
        BiffTextReader.ReadString(data_, ref offset);
        if (relation_id != null)
        {
            Hashtable entries = records_.EntryMap;
            if (entries != null && entries.ContainsKey(relation_id))
            {
                PartEntry entry = (PartEntry)entries[relation_id];
                // The relationship's target replaces the address only when the address is null or
                // empty. A null entry map or an unknown id keeps whatever address was read.
                if (address == null || address == "")
                    address = entry.Target;
            }
        }
        // The inclusive bounds become counts: rows 2–4 and columns 1–1 give 3 rows and 1 column.
        int index = sheet_.GetHyperlinks().Add(range.FirstRow, range.FirstColumn, range.LastRow - range.FirstRow + 1, range.LastColumn - range.FirstColumn + 1, address);
        CellFormatting link = sheet_.GetHyperlinks().Get(index);
        // A screen tip is set only for a non-empty tooltip.
        if (tooltip != null && tooltip.Length != 0)
            link.SetScreenTip(tooltip);
    }

    /// <summary>
    /// Byte 32 gates most settings. When bit value 4 is clear, paper size, then either scale or the
    /// fit-to-pages counts (chosen by fit_to_page_), then print quality and vertical quality are
    /// applied.
    /// </summary>
    internal void ReadWorksheetSettings()
    {
        ReadRecordData();
        CellReader page_setup = sheet_.GetPageSetup();
        if ((data_[32] & 4) == 0)
        {
            page_setup.SetPaperSize((CellKind4)BitConverter.ToInt32(data_, 0));
            if (!fit_to_page_)
            {
                page_setup.SetScale(BitConverter.ToInt32(data_, 4));
            }
            else
            {
                page_setup.SetFitToPagesWide(BitConverter.ToInt32(data_, 24));
                page_setup.SetFitToPagesTall(BitConverter.ToInt32(data_, 28));
            }
            page_setup.SetPrintQuality(BitConverter.ToInt32(data_, 8));
            page_setup.SetVerticalQuality(BitConverter.ToInt32(data_, 12));
            // Orientation is applied only when bit value 64 is clear; bit value 2 then selects
            // landscape.
            if ((data_[32] & 64) == 0)
                page_setup.SetOrientation((data_[32] & 2) != 0 ? RowFlags.Landscape : RowFlags.Portrait);
        }
        // Bit value 128 supplies an explicit first page number from the int at 20 and turns off
        // automatic numbering. When the bit is clear, neither is changed.
        if ((data_[32] & 128) != 0)
        {
            page_setup.SetFirstPageNumber(BitConverter.ToInt32(data_, 20));
            page_setup.SetAutoFirstPageNumber(false);
        }
        page_setup.SetPageOrder((data_[32] & 1) == 0 ? ChangeMode.DownThenOver : ChangeMode.OverThenDown);
        page_setup.SetBlackAndWhite((data_[32] & 8) != 0);
        page_setup.SetDraft((data_[32] & 16) != 0);
        // Bit value 32 of byte 32 and bit value 1 of byte 33 both set the comment mode. When both
        // are set, AtEnd wins because it is applied last.
        if ((data_[32] & 32) != 0)
            page_setup.SetPrintComments(RowKind.AsDisplayed);
        if ((data_[33] & 1) != 0)
            page_setup.SetPrintComments(RowKind.AtEnd);
        // Bits 1–2 of byte 33 give a value from 0 to 3, and all four are mapped.
        switch ((data_[33] & 6) >> 1)
        {
            case 0:
                page_setup.SetPrintErrors(FormulaKind.Displayed);
                break;
            case 1:
                page_setup.SetPrintErrors(FormulaKind.Blank);
                break;
            case 2:
                page_setup.SetPrintErrors(FormulaKind.Dash);
                break;
            case 3:
                page_setup.SetPrintErrors(FormulaKind.NotAvailable);
                break;
        }
    }

    internal void ReadDataFlags()
    {
        ReadRecordData();
        CellReader page_setup = sheet_.GetPageSetup();
        // Byte 0 holds the flags. Gridlines are printed only when both bit values 8 and 16 are
        // set; either one alone gives false.
        page_setup.SetCenterHorizontally((data_[0] & 1) != 0);
        page_setup.SetCenterVertically((data_[0] & 2) != 0);
        page_setup.SetPrintHeadings((data_[0] & 4) != 0);
        page_setup.SetPrintGridlines((data_[0] & 24) == 24);
    }

    /// <summary>
    /// Six consecutive 8-byte doubles: left, right, top, bottom, header and footer margin.
    /// </summary>
    internal void ReadDoubleMetrics()
    {
        ReadRecordData();
        CellReader page_setup = sheet_.GetPageSetup();
        page_setup.SetLeftMargin(BitConverter.ToDouble(data_, 0));
        page_setup.SetRightMargin(BitConverter.ToDouble(data_, 8));
        page_setup.SetTopMargin(BitConverter.ToDouble(data_, 16));
        page_setup.SetBottomMargin(BitConverter.ToDouble(data_, 24));
        page_setup.SetHeaderMargin(BitConverter.ToDouble(data_, 32));
        page_setup.SetFooterMargin(BitConverter.ToDouble(data_, 40));
    }

    /// <summary>
    /// The int at 0 gives a count. Up to that many records of type 176 follow, and each one's range
    /// is added to the worksheet's merged cells. The loop stops early when a different type
    /// appears.
    /// </summary>
    internal void ReadPaletteEntries()
    {
        ReadRecordData();
        int count = BitConverter.ToInt32(data_, 0);
        CellRangeList merges = worksheet_.GetMergedCells();
        for (int i = 0; i < count; i++)
        {
            if (ReadNextRecordType() != 176)
                return;
            ReadRecordData();
            merges.Add(BiffTextReader.ReadRange(data_, 0));
        }
    }

    /// <summary>
    /// The 16-bit value at 0 is passed to Code. Byte 2 gives true when it is zero. Sixteen more
    /// flags then sit four bytes apart, from byte 6 to byte 62, and each is true only when its byte
    /// equals 1.
    /// </summary>
    private void ReadSheetProtection()
    {
        ReadRecordData();
        FlagRecord protection = sheet_.GetProtection();
        protection.Code(BitConverter.ToUInt16(data_, 0));
        protection.Selected(data_[2] == 0);
        protection.Ready(data_[6] == 1);
        protection.Active(data_[10] == 1);
        protection.Pinned(data_[14] == 1);
        protection.Archived(data_[18] == 1);
        protection.Shared(data_[22] == 1);
        protection.Starred(data_[26] == 1);
        protection.Hidden(data_[30] == 1);
        protection.Muted(data_[34] == 1);
        protection.Enabled(data_[38] == 1);
        protection.Visible(data_[42] == 1);
        protection.Marked(data_[46] == 1);
        protection.ReadOnly(data_[50] == 1);
        protection.Locked(data_[54] == 1);
        protection.Expanded(data_[58] == 1);
        protection.Dirty(data_[62] == 1);
    }

    /// <summary>
    /// row holds the latest row header, and cell holds the latest cell. Types 1–11 carry the column
    /// at 0, the style at 4 and the value from 8. Types 12–18 carry only the style at 0 and the
    /// value from 4, and place the cell one column right of the previous one. Types 426 and 427
    /// attach a shared formula to the latest cell. Type 146 ends the data.
    /// </summary>
    private void ReadSheetData()
    {
        stream_.Skip(1L);
        int row = 0;
        EvaluationContext cell = null;
        while (true)
        {
            int record_code = ReadNextRecordType();
            switch (record_code)
            {
                case 0:
                    row = ReadRowHeader();
                    break;
                case 1:
                    ReadRecordData();
                    // Type 1 creates a styled cell with no value.
                    cell = CreateCell(data_, 0, row);
                    break;
                case 2:
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    cell.SetValue(DecodeRk(data_, 8));
                    break;
                case 3:
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    cell.SetValue(ErrorConverter.FromCode(data_[8]));
                    break;
                case 4:
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    // Any non-zero byte means true here, whereas type 10 below accepts only 1.
                    cell.SetValue(data_[8] != 0 ? AngleScale.TrueValue : AngleScale.FalseValue);
                    break;
                case 5:
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    cell.SetValue(BitConverter.ToDouble(data_, 8));
                    break;
                case 6:
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    cell.SetText(BiffTextReader.ReadNullableString(data_, 8));
                    break;
                case 7:
                {
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    int index = BitConverter.ToInt32(data_, 8);
                    // The shared-string index is only checked against the count. An index at or
                    // above it leaves the cell styled but without a value.
                    if (index < worksheet_.GetSharedStrings().GetCount())
                        worksheet_.GetSharedStrings().Apply(cell, index);
                    break;
                }
                case 8:
                {
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    // The offset reached after the string must match the computed length. It does
                    // if the string took four bytes plus two per character: a 3-character string
                    // in a 30-byte record puts the offset at 20 and gives 30 - 10 - 4 - 6 = 10
                    // formula bytes.
                    int offset = 8;
                    string text = BiffTextReader.ReadString(data_, ref offset);
                    offset += 2;
                    byte[] formula = new byte[data_.Length - 10 - 4 - text.Length * 2];
                    Array.Copy(data_, offset, formula, 0, formula.Length);
                    cell.SetFormulaBytes(formula);
                    cell.SetValue(text);
                    break;
                }
                case 9:
                {
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    // The value is the double at 8 and the formula runs from byte 18 to the end,
                    // so bytes 16–17 are not read.
                    int offset = 18;
                    byte[] formula = new byte[data_.Length - 18];
                    Array.Copy(data_, offset, formula, 0, data_.Length - 18);
                    cell.SetFormulaBytes(formula);
                    cell.SetValue(BitConverter.ToDouble(data_, 8));
                    break;
                }
                case 10:
                {
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    // Types 10 and 11 keep their one-byte value at 8 and their formula from byte
                    // 11 to the end.
                    int offset = 11;
                    byte[] formula = new byte[data_.Length - 11];
                    Array.Copy(data_, offset, formula, 0, data_.Length - 11);
                    cell.SetFormulaBytes(formula);
                    cell.SetValue(data_[8] == 1 ? AngleScale.TrueValue : AngleScale.FalseValue);
                    break;
                }
                case 11:
                {
                    ReadRecordData();
                    cell = CreateCell(data_, 0, row);
                    int offset = 11;
                    byte[] formula = new byte[data_.Length - 11];
                    Array.Copy(data_, offset, formula, 0, data_.Length - 11);
                    cell.SetFormulaBytes(formula);
                    cell.SetValue(ErrorConverter.FromCode(data_[8]));
                    break;
                }
                case 12:
                    ReadRecordData();
                    // The chained types need an earlier cell in this call. Before any cell record,
                    // previous is null and CreateNextCell cannot place the new cell.
                    cell = CreateNextCell(data_, 0, cell);
                    break;
                case 13:
                    ReadRecordData();
                    cell = CreateNextCell(data_, 0, cell);
                    cell.SetValue(DecodeRk(data_, 4));
                    break;
                case 14:
                    ReadRecordData();
                    cell = CreateNextCell(data_, 0, cell);
                    cell.SetValue(ErrorConverter.FromCode(data_[4]));
                    break;
                case 15:
                    ReadRecordData();
                    cell = CreateNextCell(data_, 0, cell);
                    cell.SetValue(data_[4] != 0 ? AngleScale.TrueValue : AngleScale.FalseValue);
                    break;
                case 16:
                    ReadRecordData();
                    cell = CreateNextCell(data_, 0, cell);
                    cell.SetValue(BitConverter.ToDouble(data_, 4));
                    break;
                case 17:
                    ReadRecordData();
                    cell = CreateNextCell(data_, 0, cell);
                    cell.SetText(BiffTextReader.ReadNullableString(data_, 4));
                    break;
                case 18:
                {
                    ReadRecordData();
                    cell = CreateNextCell(data_, 0, cell);
                    int index = BitConverter.ToInt32(data_, 4);
                    if (index < worksheet_.GetSharedStrings().GetCount())
                        worksheet_.GetSharedStrings().Apply(cell, index);
                    break;
                }
                case 146:
                    stream_.Skip(1L);
                    return;
                case 426:
                {
                    // The range is followed by one byte that is not read, so the formula starts at
                    // 17. The block is attached to the latest cell and marked as an array.
                    ReadRecordData();
                    CellRange range = BiffTextReader.ReadRange(data_, 0);
                    byte[] formula = new byte[data_.Length - 17];
                    Array.Copy(data_, 17, formula, 0, formula.Length);
                    cell.SetSharedFormula(new CellStyleBlock(range, true, formula));
                    cell.GetSharedFormula().SetArray(true);
                    break;
                }
                case 427:
                {
                    // Same as type 426, except the formula starts right after the range at 16 and
                    // the block is not marked as an array.
                    ReadRecordData();
                    CellRange range = BiffTextReader.ReadRange(data_, 0);
                    byte[] formula = new byte[data_.Length - 16];
                    Array.Copy(data_, 16, formula, 0, formula.Length);
                    cell.SetSharedFormula(new CellStyleBlock(range, false, formula));
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Bit value 2 selects how the 32-bit value is read. If it is set, the value is an integer in
    /// the upper 30 bits, taken with an arithmetic shift. If it is clear, the value with its low
    /// two bits cleared becomes the upper half of a double whose lower half is zero. Bit value 1
    /// then divides by 100. For raw 403 (binary 110010011), bit 2 is set, 403 &gt;&gt; 2 = 100, and
    /// bit 1 gives 1.0.
    /// </summary>
    private double DecodeRk(byte[] data, int offset)
    {
        int raw = BitConverter.ToInt32(data, offset);
        double value = 0d;
        if ((raw & 2) == 0)
        {
            int high = raw - (raw & 3);
            byte[] bytes = new byte[8];
            // The copy places high in bytes 4–7. On a little-endian platform those bytes are the
            // high half of the double, so high = 0x3FF00000 yields 1.0.
            Array.Copy(BitConverter.GetBytes(high), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        }
        else
        {
            value = raw >> 2;
        }
        if ((raw & 1) != 0)
            value /= 100d;
        return value;
    }

    /// <summary>
    /// Uses the same row as the previous cell and the next column. The style comes from the low 24
    /// bits of the int at offset, so its top byte is ignored.
    /// </summary>
    private EvaluationContext CreateNextCell(byte[] data, int offset, EvaluationContext previous)
    {
        int style = (int)context_.StyleMap[BitConverter.ToInt32(data, offset) & 0xFFFFFF];
        EvaluationContext cell = worksheet_.GetCells().GetOrCreate(previous.GetRow(), previous.GetColumn() + 1, false, false, false);
        cell.SetStyleIndex(style);
        return cell;
    }

    /// <summary>
    /// The column is the int at offset, and the style is the low 24 bits of the int at offset + 4,
    /// mapped through StyleMap.
    /// </summary>
    private EvaluationContext CreateCell(byte[] data, int offset, int row)
    {
        int column = BitConverter.ToInt32(data, offset);
        int style = (int)context_.StyleMap[BitConverter.ToInt32(data, offset + 4) & 0xFFFFFF];
        EvaluationContext cell = worksheet_.GetCells().GetOrCreate(row, column, false, false, false);
        cell.SetStyleIndex(style);
        return cell;
    }

    /// <summary>
    /// The row number is the int at 0 and the height the 16-bit value at 8. Byte 11 holds the
    /// flags: the outline level in bits 0–2, then collapsed (8), hidden (16), and has-style (64).
    /// Auto height is true when bit value 32 is clear. The row number is returned so that later
    /// cell records know their row.
    /// </summary>
    private int ReadRowHeader()
    {
        ReadRecordData();
        int row = BitConverter.ToInt32(data_, 0);
        RowRecord record = worksheet_.GetCells().GetRow(row, false, false);
        record.SetHeight(BitConverter.ToUInt16(data_, 8));
        record.SetOutlineLevel((byte)(data_[11] & 7));
        record.SetCollapsed((data_[11] & 8) != 0);
        record.SetHidden((data_[11] & 16) != 0);
        record.SetAutoHeight((data_[11] & 32) == 0);
        record.SetHasStyle((data_[11] & 64) != 0);
        if (record.HasStyle())
            record.SetStyleIndex((int)context_.StyleMap[BitConverter.ToInt32(data_, 4)]);
        return row;
    }

    /// <summary>
    /// Applies one record's settings to every column from first to last. The style is mapped once
    /// for the whole range, hidden is only ever set to true, and the outline level comes from bits
    /// 0–2 of byte 17.
    /// </summary>
    private void ReadColumnInfo()
    {
        ReadRecordData();
        int first_column = BitConverter.ToInt32(data_, 0);
        int last_column = BitConverter.ToInt32(data_, 4);
        int width = BitConverter.ToInt32(data_, 8);
        int style = BitConverter.ToInt32(data_, 12);
        style = (int)context_.StyleMap[style];
        bool hidden = (data_[16] & 1) != 0;
        bool collapsed = (data_[17] & 16) != 0;
        int outline_level = data_[17] & 7;
        BlockList columns = worksheet_.GetColumns();
        int column = first_column;
        while (column <= last_column)
        {
            CellContext info;
            // Below 16383, each column in the range gets its own entry. At 16383 or above, the
            // default column takes the first column's index and the method returns after one pass.
            if (last_column < 16383)
            {
                info = columns.GetColumn(column);
            }
            else
            {
                info = columns.GetDefaultColumn();
                info.SetIndex(column);
            }
            info.SetStyleIndex(style);
            int width_offset = workbook_.GetBook().GetWidthOffset();
            workbook_.GetBook().GetPadding();
            // The width is the stored value minus the book's width offset, divided by 256. For
            // example, 2560 with an offset of 0 gives 10.0.
            info.SetWidth((width - width_offset) / 256d);
            if (hidden)
                info.SetHidden(true);
            info.SetOutlineLevel((byte)outline_level);
            info.SetCollapsed(collapsed);
            if (last_column >= 16383)
                return;
            column++;
        }
    }

    /// <summary>
    /// Byte 1 supplies fit-to-page (bit value 1), which is stored for ReadWorksheetSettings, and
    /// outline symbols (bit value 4). Byte 2 bit value 1 is kept in cond_fmt_calc_. The code name
    /// is the string at 19.
    /// </summary>
    private void ReadSheetProperties()
    {
        bool is_unknown = false;
        ReadRecordData();
        fit_to_page_ = (data_[1] & 1) != 0;
        sheet_.SetShowOutlineSymbols((data_[1] & 4) != 0);
        cond_fmt_calc_ = (data_[2] & 1) != 0;
        // The tab colour starts at offset 3. It is applied only when its kind is recognised and
        // the colour is not automatic.
        ColorRecord tab_color = ReadColorReference(data_, 3, out is_unknown);
        if (!is_unknown && !tab_color.IsAutomatic())
            sheet_.SetTabColor(tab_color.ToColor(workbook_));
        int value = BitConverter.ToInt32(data_, 11);
        // A value of -1 leaves the top row, or the left column, unchanged.
        if (value != -1)
            sheet_.SetTopRow(value);
        value = BitConverter.ToInt32(data_, 15);
        if (value != -1)
            sheet_.SetLeftColumn(value);
        sheet_.SetCodeName(BiffTextReader.ReadNullableString(data_, 19));
    }

    /// <summary>
    /// The views object is attached to the sheet before the children are read, so each selection
    /// record (152) adds to it. Type 137 can overwrite the outline symbols, top row and left column
    /// already set by ReadSheetProperties, and the record read last wins. Type 134 closes the
    /// views.
    /// </summary>
    private void ReadViews()
    {
        stream_.Skip(1L);
        CollectionLink views = new CollectionLink(sheet_);
        sheet_.SetViews(views);
        while (true)
        {
            int record_code = ReadNextRecordType();
            if (record_code == 134)
            {
                stream_.Skip(1L);
                return;
            }
            switch (record_code)
            {
                case 137:
                    ReadRecordData();
                    sheet_.SetShowFormulas((data_[0] & 2) != 0);
                    sheet_.SetShowGridLines((data_[0] & 4) != 0);
                    sheet_.SetShowHeaders((data_[0] & 8) != 0);
                    sheet_.SetShowZeros((data_[0] & 16) != 0);
                    sheet_.SetRightToLeft((data_[0] & 32) != 0);
                    sheet_.SetSelected((data_[0] & 64) != 0);
                    sheet_.SetShowOutlineSymbols((data_[1] & 1) != 0);
                    sheet_.SetTopRow(BitConverter.ToInt32(data_, 6));
                    sheet_.SetLeftColumn(BitConverter.ToInt32(data_, 10));
                    sheet_.SetGridColorIndex(BitConverter.ToInt32(data_, 14));
                    sheet_.SetZoom((int)BitConverter.ToInt16(data_, 18));
                    break;
                case 151:
                {
                    ReadRecordData();
                    HeaderInfo pane = sheet_.GetPane();
                    // The two splits are stored as doubles and truncated toward zero. The active
                    // pane is the low byte of the int at 24.
                    pane.SetHorizontalSplit((int)BitConverter.ToDouble(data_, 0));
                    pane.SetVerticalSplit((int)BitConverter.ToDouble(data_, 8));
                    pane.SetTopRow(BitConverter.ToInt32(data_, 16));
                    pane.SetLeftColumn(BitConverter.ToInt32(data_, 20));
                    pane.SetActivePane((byte)BitConverter.ToInt32(data_, 24));
                    sheet_.SetFrozen((data_[28] & 1) != 0);
                    break;
                }
                case 152:
                {
                    ReadRecordData();
                    // The int at 0 goes to the constructor. The ints at 4, 8 and 12 give the
                    // active cell and its index, and the range list starts at 16.
                    RowHeader selection = new RowHeader(BitConverter.ToInt32(data_, 0));
                    selection.SetActiveRow(BitConverter.ToInt32(data_, 4));
                    selection.SetActiveColumn(BitConverter.ToInt32(data_, 8));
                    selection.SetActiveCellIndex(BitConverter.ToInt32(data_, 12));
                    selection.SetRanges(BiffTextReader.ReadRangeList(data_, 16));
                    views.Add(selection);
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// The 16-bit value at 4 gives a base width, the one at 6 the default row height, and bytes 10
    /// and 11 the row and column outline levels. A row height is forced to 0 when bit value 2 of
    /// byte 8 is set.
    /// </summary>
    private void ReadSheetFormat()
    {
        ReadRecordData();
        ushort base_width = BitConverter.ToUInt16(data_, 4);
        // A value of 8 leaves the base column width untouched. Otherwise the value is scaled by 8:
        // 10 gives 80 and (80 - 5) / 7 ≈ 10.71, while 1 gives 8, which is below 12, so 8 / 12 ≈
        // 0.67.
        if (base_width != 8)
        {
            int pixels = base_width * 8;
            double value = 0d;
            if (pixels < 12)
                value = pixels / 12d;
            else
                value = (pixels - 5) / 7d;
            worksheet_.SetBaseColumnWidth(value);
        }
        // The default width is computed from the book's metrics alone, using integer arithmetic.
        // With a maximum digit width of 7 and padding of 5: (56 + 5) / 8 = 7, then (7 + 1) × 8 =
        // 64, and (64 - 5) / 7 ≈ 8.43.
        int default_width = ((workbook_.GetBook().GetMaxDigitWidth() * 8 + workbook_.GetBook().GetPadding()) / 8 + 1) * 8;
        double width = ((double)default_width - (double)workbook_.GetBook().GetPadding()) / workbook_.GetBook().GetMaxDigitWidth();
        worksheet_.GetColumns().SetDefaultWidth(width);
        int row_height = BitConverter.ToUInt16(data_, 6);
        if ((data_[8] & 2) != 0)
            row_height = 0;
        worksheet_.DefaultRowHeight = row_height;
        worksheet_.SetRowOutlineLevel(data_[10]);
        worksheet_.SetColumnOutlineLevel(data_[11]);
    }

    /// <summary>
    /// The kind byte at offset decides the colour. Kinds 0 and 3 give automatic. Kind 1 gives a
    /// palette entry if the next byte is below 64, and automatic otherwise. Kind 2 gives a direct
    /// value. Any other kind sets is_unknown and also returns an automatic colour, so callers must
    /// check is_unknown to tell the cases apart.
    /// </summary>
    internal ColorRecord ReadColorReference(byte[] data, int offset, out bool is_unknown)
    {
        ColorChannel channel = ColorChannel.Rgb;
        is_unknown = false;
        ColorRecord color = new ColorRecord(false);
        byte kind = data[offset];
        switch (kind)
        {
            case 0:
                color.SetAutomatic(true);
                break;
            case 1:
                if (data[offset + 1] < 64)
                    color.SetColor(channel, workbook_.GetBook().GetPalette().GetColor(data[offset + 1]));
                else
                    color.SetAutomatic(true);
                break;
            case 2:
                offset += 4;
                // The value starts four bytes after the kind, and its three bytes form one 24-bit
                // number with the first byte highest: 0x12, 0x34, 0x56 give 0x123456. Bytes
                // offset+1 to offset+3 are not read for this kind.
                color.SetColor(channel, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
                break;
            case 3:
                color.SetAutomatic(true);
                break;
            default:
                is_unknown = true;
                color.SetAutomatic(true);
                break;
        }
        return color;
    }
}
