/*
 * Parses the binary record stream of one worksheet into the sheet model. ParseRecords reads a
 * record type, hands it to a reader for that type, and skips the body of any type it does not
 * handle, until record type 130 ends the sheet. Each reader pulls its payload through the record
 * source into the shared data buffer and decodes fields at fixed byte offsets. It then writes them
 * into the sheet, its blocks, its page setup or the book context. Several readers run their own
 * loop over child records until a matching end type, so every branch must leave the stream exactly
 * at the next record. State carried between records includes the current row and previous cell in
 * ReadCells, and the fit-to-page flag that ReadSheetProperties leaves for the page setup reader.
 */
using System;
using System.Collections;

/// <summary>
/// The workbook, source and workbook context are fixed at construction. The sheet, blocks, stream
/// and book context are replaced on every ParseRecords call, so one instance can read several
/// sheets one after another but not two at once.
/// </summary>
internal class RecordReader3 {
    private Workbook3 workbook;
    /// <summary>
    /// Supplies the payload of each record through ReadData, and the workbook and workbook context
    /// captured in the constructor.
    /// </summary>
    private RecordSource source;
    /// <summary>
    /// Stream positioned at record boundaries; readers take the type from it and pass it to the
    /// source to get the body, or skip the body by its length.
    /// </summary>
    private RecordStream stream;
    /// <summary>
    /// Sheet being filled, taken from the book context at the start of ParseRecords.
    /// </summary>
    private SheetModel sheet;
    /// <summary>
    /// Book context for the current sheet; it resolves relationship ids to targets and collects
    /// drawing ids and OLE objects.
    /// </summary>
    private BookContext context;
    /// <summary>
    /// Holds StyleMap, which turns the style numbers found in cell, row and column records into the
    /// style indexes stored on the model.
    /// </summary>
    private WorkbookContext3 workbookContext;
    /// <summary>
    /// Type of the record being dispatched. Nested loops overwrite it, so it only describes the
    /// innermost record read last.
    /// </summary>
    private int recordType;
    /// <summary>
    /// Scratch buffer that every ReadData call replaces. A reader must take all the fields it needs
    /// before it calls another reader, because the callee overwrites this buffer.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Body length of a skipped record, read only on the paths that skip unhandled types.
    /// </summary>
    private int recordLength;
    /// <summary>
    /// Set by ReadSheetProperties and read by ReadFontStyle to choose between a print scale and fit
    /// width/height. It keeps its earlier value if the page setup record arrives before the sheet
    /// properties record.
    /// </summary>
    private bool fitToPage;
    private bool filterMode;
    /// <summary>
    /// Block table of the current sheet, cached in ParseRecords so that cell, break and
    /// shared-string lookups all reach the same store.
    /// </summary>
    private BlockTable blocks;
    /// <summary>
    /// Captures the workbook and workbook context from the source once; they are shared by every
    /// sheet this reader parses.
    /// </summary>
    internal RecordReader3(RecordSource source) {
        this.source = source;
        this.workbook = source.Workbook;
        this.workbookContext = source.Context;
    }
    /// <summary>
    /// Main dispatch loop for one sheet. It binds the context, sheet, blocks and stream fields
    /// first, because every reader below depends on them. Unknown record types are skipped by
    /// length, so only the listed types change the model.
    /// </summary>
    internal void ParseRecords(BookContext context, RecordStream stream)
    {
        // Holds the relationship target resolved for the drawing cases below.
        string target;
        this.context = context;
        this.sheet = context.Sheet;
        this.blocks = this.sheet.GetBlocks();
        this.stream = stream;
        // Runs until record type 130. Each case must consume its whole record, or the next
        // ReadRecordType call would start in the middle of a body.
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 60:
                    this.ReadColumnInfo();
                    break;

                case 130:
                    // Skips one byte after the end type before returning, so the caller resumes at
                    // the record that follows the sheet.
                    this.stream.Skip(1L);
                    return;

                case 133:
                    this.ReadViews();
                    break;

                case 145:
                    this.ReadCells();
                    break;

                case 147:
                    this.ReadSheetProperties();
                    break;

                case 161:
                    this.ReadAutoFilter();
                    break;

                case 177:
                    this.ReadBookLinks();
                    break;

                case 392:
                    this.ReadRowBreaks();
                    break;

                case 394:
                    this.ReadColumnBreaks();
                    break;

                case 461:
                    this.ReadConditionalFormatting();
                    break;

                case 476:
                    this.ReadDoubleRecord();
                    break;

                case 477:
                    this.ReadFontFlags();
                    break;

                case 478:
                    this.ReadFontStyle();
                    break;

                case 479:
                    this.ReadHeaderFooter();
                    break;

                case 485:
                    this.ReadDefaultSize();
                    break;

                case 494:
                    this.ReadHyperlink();
                    break;

                case 535:
                    this.ReadProtection();
                    break;

                // Drawing reference: a string at offset 0 names a relationship. A null id throws,
                // because no drawing path can be built from it.
                case 550:
                    this.data = this.source.ReadData(this.stream);
                    context.DrawingId = ByteReader.ReadString(this.data, 0);
                    if (context.DrawingId == null)
                    {
                        throw new SpreadsheetException2(ErrorCode2.InvalidData, PartPaths.Root);
                    }
                    target = context.ResolveTarget(context.DrawingId);
                    // Drops the first two characters of the resolved target and prefixes
                    // PartPaths.Root. For example, a target of "../x" becomes Root + "/x".
                    this.sheet.Parts.DrawingPath = PartPaths.Root + target.Substring(2);
                    break;

                case 551:
                    // Legacy drawing reference, read like the drawing case but with a second path
                    // form for targets that start with a slash.
                    this.data = this.source.ReadData(this.stream);
                    context.LegacyDrawingId = ByteReader.ReadString(this.data, 0);
                    if (context.LegacyDrawingId == null)
                    {
                        throw new SpreadsheetException2(ErrorCode2.InvalidData, PartPaths.Root);
                    }
                    target = context.ResolveTarget(context.LegacyDrawingId);
                    // A target such as "../x" loses two characters and "/ab/x" loses three. Both
                    // leave "/x" to append to PartPaths.Root. Only the first character chooses the
                    // branch.
                    if (target[0] != '/')
                    {
                        this.sheet.Parts.LegacyDrawingPath = PartPaths.Root + target.Substring(2);
                    }
                    else
                    {
                        this.sheet.Parts.LegacyDrawingPath = PartPaths.Root + target.Substring(3);
                    }
                    break;

                case 552:
                    // Header/footer drawing and background ids are only stored on the context;
                    // unlike the two cases above, no path is resolved and a null id is accepted.
                    this.data = this.source.ReadData(this.stream);
                    context.HeaderFooterDrawingId = ByteReader.ReadString(this.data, 0);
                    break;

                case 562:
                    this.data = this.source.ReadData(this.stream);
                    context.BackgroundId = ByteReader.ReadString(this.data, 0);
                    break;

                case 573:
                    this.ReadDataValidations();
                    break;

                case 639:
                    this.ReadOleObject();
                    break;

                case 644:
                    this.ReadControl();
                    break;

                case 1054:
                    this.ReadDataValidationsExt();
                    break;

                default:
                    // Any other type: read its length and skip that many bytes, keeping the stream
                    // aligned for the next type.
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Builds one OLE object description from fixed offsets. Aspect is at 0, the auto-update flag
    /// is bit 0 of byte 4, the shape id is at 8, the linked flag is bit 0 of byte 12, and the
    /// ProgId string starts at 14. The result is appended to the context's OLE object list.
    /// </summary>
    private void ReadOleObject()
    {
        this.data = this.source.ReadData(this.stream);
        OleObjectInfo info = new OleObjectInfo();
        // Strings are read with a ref offset, so after the ProgId the offset points at whatever
        // follows it: the link block or the relationship id.
        int offset = 14;
        info.Aspect = ValueFormatter.FromInt(BitConverter.ToInt32(this.data, 0));
        info.AutoUpdate = (this.data[4] & 1) == 1;
        info.ShapeId = ValueFormatter.FromInt(BitConverter.ToInt32(this.data, 8));
        info.IsLinked = (this.data[12] & 1) == 1;
        info.ProgId = ByteReader.ReadNextString(this.data, ref offset);
        if (info.IsLinked)
        {
            // The linked block starts with a 32-bit length. The copy takes that length plus 8
            // bytes starting at the length field itself, so the stored data keeps its 8-byte
            // header. EnsureAvailable checks that the body after those 8 bytes fits in the buffer.
            int length = BitConverter.ToInt32(this.data, offset);
            this.EnsureAvailable(offset + 8, length);
            info.LinkData = new byte[length + 8];
            Array.Copy(this.data, offset, info.LinkData, 0, info.LinkData.Length);
        }
        else
        {
            string relationId = ByteReader.ReadNextString(this.data, ref offset);
            // An embedded object refers to a relationship; when no relationship matches, Target
            // and TargetMode stay unset, but the object is still added.
            Relationship relation = this.context.FindRelationship(relationId);
            if (relation != null)
            {
                info.Target = relation.Target;
                info.TargetMode = relation.TargetMode;
            }
        }
        this.context.OleObjects.Add(info);
    }
    /// <summary>
    /// Reads a control record into a DataRange: the shape id at 0, then a relationship id and a
    /// name as consecutive strings from offset 4. The relationship id is resolved to a target
    /// before the name is read.
    /// </summary>
    private void ReadControl()
    {
        DataRange control = new DataRange();
        this.data = this.source.ReadData(this.stream);
        int offset = 4;
        control.ShapeId = ValueFormatter.FromInt(BitConverter.ToInt32(this.data, 0));
        control.RelationId = ByteReader.ReadNextString(this.data, ref offset);
        control.Target = this.context.ResolveTarget(control.RelationId);
        control.Name = ByteReader.ReadNextString(this.data, ref offset);
        this.sheet.Parts.Controls.Add(control);
    }
    /// <summary>
    /// Walks the row break list. Each child record of type 396 becomes a row break, and type 393
    /// ends the list. The header record is read only to consume it.
    /// </summary>
    private void ReadRowBreaks()
    {
        this.data = this.source.ReadData(this.stream);
        BitConverter.ToInt32(this.data, 0);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            if (this.recordType == 393)
            {
                this.stream.Skip(1L);
                return;
            }
            if (this.recordType == 396)
            {
                this.ReadBreak(false);
            }
            else
            {
                this.recordLength = this.stream.ReadRecordLength();
                this.stream.Skip(this.recordLength);
            }
        }
    }
    /// <summary>
    /// Same loop as ReadRowBreaks for column breaks, ending at type 395. Both share ReadBreak and
    /// differ only in the flag passed to it.
    /// </summary>
    private void ReadColumnBreaks()
    {
        this.data = this.source.ReadData(this.stream);
        BitConverter.ToInt32(this.data, 0);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 395:
                    this.stream.Skip(1L);
                    return;

                case 396:
                    this.ReadBreak(true);
                    break;

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Reads one break record with an id at 0 and two bounds at 4 and 8.
    /// </summary>
    private void ReadBreak(bool isColumn)
    {
        this.data = this.source.ReadData(this.stream);
        int id = BitConverter.ToInt32(this.data, 0);
        int first = BitConverter.ToInt32(this.data, 4);
        int last = BitConverter.ToInt32(this.data, 8);
        // Orders the bounds so first never exceeds last; for example first 10 and last 3 become 3
        // and 10.
        if (last < first)
        {
            int swap = first;
            first = last;
            last = swap;
        }
        if (isColumn)
        {
            BorderEntry columnBreaks = this.blocks.GetColumnBreaks();
            // The two break collections take their arguments in different orders: column breaks
            // get (first, last, id) and row breaks get (id, first, last).
            columnBreaks.Add(first, last, id);
        }
        else
        {
            ColorEntry2 rowBreaks = this.blocks.GetRowBreaks();
            rowBreaks.Add(id, first, last);
        }
    }
    /// <summary>
    /// Fills the sheet's auto filter: it attaches a defined name when one is found and sets the
    /// range, then reads filter column children until type 162.
    /// </summary>
    private void ReadAutoFilter()
    {
        this.data = this.source.ReadData(this.stream);
        ElementNode filter = this.sheet.GetAutoFilter();
        // Looks up a defined name by this literal string, scoped to the sheet's index; the filter
        // keeps its previous name when none is found.
        CellRecord2 name = this.workbook.GetCore().GetNames().Find("PixelsPerInch", this.sheet.GetIndex());
        if (name != null)
        {
            filter.SetName(name);
        }
        // Only the first row at 0 and the column bounds at 8 and 12 are read; bytes 4 to 7 are not
        // used for the range.
        int firstRow = BitConverter.ToInt32(this.data, 0);
        int firstColumn = BitConverter.ToInt32(this.data, 8);
        int lastColumn = BitConverter.ToInt32(this.data, 12);
        filter.SetRange(firstRow, firstColumn, lastColumn);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 162:
                    this.stream.Skip(1L);
                    return;

                case 163:
                    this.ReadFilterColumn(filter);
                    break;

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Reads the settings of one filter column, then its children. Bit 0 of byte 4 hides the arrow,
    /// and bit 1 of byte 4 being clear means the button is shown.
    /// </summary>
    private void ReadFilterColumn(ElementNode filter)
    {
        this.data = this.source.ReadData(this.stream);
        int columnId = BitConverter.ToInt32(this.data, 0);
        bool hideArrow = (this.data[4] & 1) == 1;
        bool showButton = (this.data[4] & 2) == 0;
        // Each filter child creates a new column object, so if several appear, the last one
        // replaces the earlier ones. Only that last one is added when the end record arrives.
        ItemModel column = null;
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 164:
                    this.stream.Skip(1L);
                    // A column with no filter child is never added to the filter's columns.
                    if (column != null)
                    {
                        filter.GetColumns().Add(column);
                    }
                    return;

                case 165:
                    {
                        // Value-list filter: ReadFilters consumes the nested child records itself,
                        // so control returns here only after that nested list has ended.
                        column = new ItemModel(filter.GetColumns(), columnId, hideArrow, showButton);
                        column.SetFilterType(HorizontalAlignment2.Right);
                        DataBlock values = new DataBlock();
                        column.SetFilter(values);
                        this.ReadFilters(values);
                        break;
                    }

                case 168:
                    {
                        this.data = this.source.ReadData(this.stream);
                        column = new ItemModel(filter.GetColumns(), columnId, hideArrow, showButton);
                        column.SetFilterType(HorizontalAlignment2.General);
                        PatternInfo colorFilter = new PatternInfo(column);
                        column.SetFilter(colorFilter);
                        // Color filter: byte 4 equal to 1 means cell color, and the 32-bit value
                        // at 0 is stored as the format id.
                        colorFilter.SetCellColor(this.data[4] == 1);
                        colorFilter.SetFormatId(BitConverter.ToInt32(this.data, 0));
                        break;
                    }

                case 169:
                    {
                        this.data = this.source.ReadData(this.stream);
                        // Icon filter: the icon set number at 0 is translated by ColorPalette, and
                        // the icon id at 4 is stored as read.
                        int iconSet = BitConverter.ToInt32(this.data, 0);
                        int iconId = BitConverter.ToInt32(this.data, 4);
                        column = new ItemModel(filter.GetColumns(), columnId, hideArrow, showButton);
                        column.SetFilterType(HorizontalAlignment2.Fill);
                        BorderItem iconFilter = new BorderItem(column);
                        column.SetFilter(iconFilter);
                        iconFilter.SetIconSet(ColorPalette.ToIconSet(iconSet));
                        iconFilter.SetIconId(iconId);
                        break;
                    }

                case 170:
                    {
                        this.data = this.source.ReadData(this.stream);
                        column = new ItemModel(filter.GetColumns(), columnId, hideArrow, showButton);
                        column.SetFilterType(HorizontalAlignment2.Justify);
                        // Top filter flags in byte 0: bit 0 is top, bit 1 is percent, and bit 2
                        // says the double at offset 1 holds the count. The double at offset 9 is a
                        // result value.
                        bool top = (this.data[0] & 1) != 0;
                        bool percent = (this.data[0] & 2) != 0;
                        bool useValue = (this.data[0] & 4) != 0;
                        double value = BitConverter.ToDouble(this.data, 1);
                        double result = BitConverter.ToDouble(this.data, 9);
                        // The count defaults to 10. With the value flag set, the double is
                        // truncated, so 5.9 gives 5.
                        int count = 10;
                        if (useValue)
                        {
                            count = (int) value;
                        }
                        CellStyleItem topFilter = new CellStyleItem(top, percent, count);
                        column.SetFilter(topFilter);
                        // Errors from SetResult are discarded so that a result value it rejects
                        // does not stop the sheet from loading; the filter keeps its type and
                        // count.
                        try
                        {
                            topFilter.SetResult(result);
                        }
                        catch
                        {
                        }
                        break;
                    }

                case 171:
                    {
                        this.data = this.source.ReadData(this.stream);
                        column = new ItemModel(filter.GetColumns(), columnId, hideArrow, showButton);
                        column.SetFilterType(HorizontalAlignment2.Center);
                        ColorItem dynamicFilter = new ColorItem();
                        column.SetFilter(dynamicFilter);
                        int type = BitConverter.ToInt32(this.data, 0);
                        dynamicFilter.SetType(ColorPalette.ToDynamicType(type));
                        // Dynamic filter: the type at 0 is translated by ColorPalette. The maximum
                        // at 13 is applied only when byte 4 equals 1, while the value at 5 is
                        // always applied.
                        bool hasMaximum = this.data[4] == 1;
                        double value = BitConverter.ToDouble(this.data, 5);
                        double maximum = BitConverter.ToDouble(this.data, 13);
                        if (hasMaximum)
                        {
                            dynamicFilter.SetMaximum(maximum);
                        }
                        dynamicFilter.SetValue(value);
                        break;
                    }

                case 172:
                    {
                        column = new ItemModel(filter.GetColumns(), columnId, hideArrow, showButton);
                        column.SetFilterType(HorizontalAlignment2.Left);
                        // Custom filters are read by ReadCustomFilters, which consumes children
                        // until type 173 before control comes back here.
                        RecordCollection customFilters = new RecordCollection();
                        column.SetFilter(customFilters);
                        this.ReadCustomFilters(customFilters);
                        break;
                    }

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Byte 0 equal to 1 joins the conditions with AND. Each type-174 child adds one condition, and
    /// type 173 ends the list.
    /// </summary>
    private void ReadCustomFilters(RecordCollection filters)
    {
        this.data = this.source.ReadData(this.stream);
        filters.SetAnd(this.data[0] == 1);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 173:
                    this.stream.Skip(1L);
                    return;

                case 174:
                    {
                        this.data = this.source.ReadData(this.stream);
                        byte valueType = this.data[0];
                        byte filterOperator = this.data[1];
                        FormulaItem item = new FormulaItem();
                        // The item is added to the collection before its operator and value are
                        // set, so the collection holds the same object that is filled in next.
                        filters.Add(item);
                        item.SetOperator(ColorPalette.ToFilterOperator(filterOperator));
                        // Value type 6 stores a string read from offset 10; any other value type
                        // stores the double at offset 2.
                        if (valueType != 6)
                        {
                            item.SetValue(BitConverter.ToDouble(this.data, 2));
                        }
                        else
                        {
                            item.SetValue(ByteReader.ReadString(this.data, 10));
                        }
                        break;
                    }
                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Reads a value-list filter. Byte 0 equal to 1 marks that blanks are included, and the 32-bit
    /// value at 4 selects the calendar type. The children are plain values (167) and date groups
    /// (175), ending at 166.
    /// </summary>
    private void ReadFilters(DataBlock filters)
    {
        this.data = this.source.ReadData(this.stream);
        if (this.data[0] == 1)
        {
            filters.SetBlank(true);
        }
        filters.CalendarType = ColorPalette.ToCalendarType(BitConverter.ToInt32(this.data, 4));
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 166:
                    this.stream.Skip(1L);
                    return;

                case 167:
                    this.data = this.source.ReadData(this.stream);
                    filters.AddValue(ByteReader.ReadString(this.data, 0));
                    break;

                case 175:
                    {
                        this.data = this.source.ReadData(this.stream);
                        // A date group stores six 16-bit parts from offsets 0 to 10 in two-byte
                        // steps, and the grouping level from the 32-bit value at 20.
                        FormatRecord dateGroup = new FormatRecord();
                        filters.AddDateGroup(dateGroup);
                        dateGroup.SetYear(BitConverter.ToInt16(this.data, 0));
                        dateGroup.SetMonth(BitConverter.ToInt16(this.data, 2));
                        dateGroup.SetDay(BitConverter.ToInt16(this.data, 4));
                        dateGroup.SetHour(BitConverter.ToInt16(this.data, 6));
                        dateGroup.SetMinute(BitConverter.ToInt16(this.data, 8));
                        dateGroup.SetSecond(BitConverter.ToInt16(this.data, 10));
                        dateGroup.SetGrouping(ColorPalette.ToDateGrouping(BitConverter.ToInt32(this.data, 20)));
                        break;
                    }

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Creates one conditional format block at the next free index. Byte 4 equal to 1 marks it as
    /// pivot, and the range list starts at 8. Its rules and their icon set, data bar and color
    /// scale children are read until type 462.
    /// </summary>
    private void ReadConditionalFormatting()
    {
        this.data = this.source.ReadData(this.stream);
        int index = this.sheet.GetConditionalFormats().NextIndex();
        CellRange2 formats = this.sheet.GetConditionalFormats().Create(index);
        formats.IsPivot = this.data[4] == 1;
        // The most recent rule. Icon set, data bar and color scale records attach to it, so they
        // must follow a rule record in the stream.
        CellCursor rule = null;
        formats.Ranges = ByteReader.ReadRangeList(this.data, 8);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 462:
                    this.stream.Skip(1L);
                    return;

                case 463:
                    {
                        this.data = this.source.ReadData(this.stream);
                        rule = new CellCursor(formats);
                        formats.AddRule(rule);
                        // Rule type in byte 0, a template at 4 and a parameter at 16 are handed
                        // together to ColorPalette.ApplyRuleType, which sets up the rule from
                        // them.
                        int type = this.data[0];
                        int template = BitConverter.ToInt32(this.data, 4);
                        int parameter = BitConverter.ToInt32(this.data, 16);
                        ColorPalette.ApplyRuleType(this.data, type, template, parameter, rule);
                        // The operator is read from the same 32-bit value at offset 16 that was
                        // passed above as the parameter.
                        rule.SetOperator(ColorPalette.ToRuleOperator(BitConverter.ToInt32(this.data, 16)));
                        int formatIndex = BitConverter.ToInt32(this.data, 8);
                        // Format index -1, or an index at or past the count of differential
                        // formats, leaves the rule's format as created.
                        if (formatIndex != -1 && formatIndex < this.workbook.GetCore().GetDifferentialFormats().Count)
                        {
                            rule.GetFormat().CopyFrom(this.workbook.GetCore().GetDifferentialFormats().Get(formatIndex));
                        }
                        // Bit 1 of byte 28 is stop-if-true, and the 16-bit value at 12 is the
                        // priority.
                        rule.SetStopIfTrue((this.data[28] & 2) != 0);
                        rule.SetPriority(BitConverter.ToInt16(this.data, 12));
                        // The two formula lengths at 30 and 34 only decide whether each formula is
                        // present. The actual lengths are read again from the formula blocks
                        // further on.
                        int firstLength = BitConverter.ToInt32(this.data, 30);
                        int secondLength = BitConverter.ToInt32(this.data, 34);
                        rule.SetText(ByteReader.ReadString(this.data, 42));
                        // Formulas are read only when the text string at 42 is null; a rule with
                        // text keeps no formula bytes.
                        if (rule.GetText() == null)
                        {
                            // Each formula block is copied together with its 8-byte header, length
                            // plus 8 bytes, and the offset then moves past the whole block. The
                            // second block therefore starts right after the first.
                            int offset = 46;
                            if (firstLength != 0)
                            {
                                firstLength = BitConverter.ToInt32(this.data, offset);
                                this.EnsureAvailable(offset + 8, firstLength);
                                rule.SetFirstFormula(new byte[firstLength + 8]);
                                Array.Copy(this.data, offset, rule.GetFirstFormula(), 0, rule.GetFirstFormula().Length);
                                offset += rule.GetFirstFormula().Length;
                            }
                            if (secondLength != 0)
                            {
                                secondLength = BitConverter.ToInt32(this.data, offset);
                                this.EnsureAvailable(offset + 8, secondLength);
                                rule.SetSecondFormula(new byte[secondLength + 8]);
                                Array.Copy(this.data, offset, rule.GetSecondFormula(), 0, rule.GetSecondFormula().Length);
                                offset += rule.GetSecondFormula().Length;
                            }
                        }
                        break;
                    }

                case 465:
                    this.ReadIconSet(rule);
                    break;

                case 467:
                    this.ReadDataBar(rule);
                    break;

                case 469:
                    this.ReadColorScale(rule);
                    break;

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Builds an icon set for the rule. Bit 1 of byte 4 hides the value and bit 2 reverses the
    /// order. Every type-471 child adds a threshold in stream order, and type 466 ends the list.
    /// </summary>
    private void ReadIconSet(CellCursor rule)
    {
        RowData iconSet = new RowData(rule);
        this.data = this.source.ReadData(this.stream);
        int type = BitConverter.ToInt32(this.data, 0);
        iconSet.SetIconSet(ColorPalette.ToIconSet(type));
        if ((this.data[4] & 2) != 0)
        {
            iconSet.SetShowValue(false);
        }
        else
        {
            iconSet.SetShowValue(true);
        }
        // Reverse is set only when the bit is on; when it is off, the icon set keeps its own
        // default.
        if ((this.data[4] & 4) != 0)
        {
            iconSet.SetReverse(true);
        }
        rule.SetIconSet(iconSet);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            if (this.recordType == 466)
            {
                this.stream.Skip(1L);
                return;
            }
            if (this.recordType == 471)
            {
                CellData valueObject = this.ReadValueObject(rule);
                iconSet.GetValueObjects().Add(valueObject);
            }
            else
            {
                this.recordLength = this.stream.ReadRecordLength();
                this.stream.Skip(this.recordLength);
            }
        }
    }
    /// <summary>
    /// Reads one threshold: its type at 0 and a double value at 4. Later callers decide what the
    /// threshold means by its position in their list.
    /// </summary>
    private CellData ReadValueObject(CellCursor rule)
    {
        CellData valueObject = new CellData(rule);
        this.data = this.source.ReadData(this.stream);
        int type = BitConverter.ToInt32(this.data, 0);
        valueObject.SetType(ColorPalette.ToValueType(type));
        double value = BitConverter.ToDouble(this.data, 4);
        valueObject.SetValue(value);
        // The greater-or-equal setting is applied only when byte 12 equals 1, and then byte 16
        // equal to 1 means true. Otherwise the default stays.
        if (this.data[12] == 1)
        {
            if (this.data[16] != 1)
            {
                valueObject.SetGreaterOrEqual(false);
            }
            else
            {
                valueObject.SetGreaterOrEqual(true);
            }
        }
        int formulaLength = BitConverter.ToInt32(this.data, 20);
        // A positive length at 20 copies every byte from offset 24 to the end of the record, not
        // just the length given. A length of zero or less leaves the formula unset.
        if (formulaLength > 0)
        {
            valueObject.SetFormula(new byte[this.data.Length - 24]);
            Array.Copy(this.data, 24, valueObject.GetFormula(), 0, valueObject.GetFormula().Length);
        }
        return valueObject;
    }
    /// <summary>
    /// Builds a data bar from minimum length, maximum length and the show-value flag in bytes 0 to
    /// 2. The bar is attached to the rule only when the end record 468 arrives.
    /// </summary>
    private void ReadDataBar(CellCursor rule)
    {
        CellData valueObject = null;
        CellModel dataBar = new CellModel(this.workbook, rule);
        this.data = this.source.ReadData(this.stream);
        dataBar.SetMinLength(this.data[0]);
        dataBar.SetMaxLength(this.data[1]);
        dataBar.SetShowValue(this.data[2] == 1);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 468:
                    this.stream.Skip(1L);
                    rule.SetDataBar(dataBar);
                    return;

                case 471:
                    valueObject = this.ReadValueObject(rule);
                    // The first threshold becomes the minimum. Every later one is stored as the
                    // maximum, so with three thresholds the third replaces the second.
                    if (dataBar.MinValue != null)
                    {
                        dataBar.MaxValue = valueObject;
                    }
                    else
                    {
                        dataBar.MinValue = valueObject;
                    }
                    break;

                case 564:
                    {
                        int offset = 0;
                        bool isAutomatic = false;
                        this.data = this.source.ReadData(this.stream);
                        // Color record: the color is decoded from offset 0, and its automatic flag
                        // is read but not used.
                        dataBar.SetColor(ColorDecoder.Read(this.data, offset, out isAutomatic));
                        break;
                    }

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Collects thresholds and colors in stream order, then assigns them when type 470 ends the
    /// scale. Two thresholds give a minimum/maximum scale, and three add a midpoint.
    /// </summary>
    private void ReadColorScale(CellCursor rule)
    {
        FormulaRecord4 colorScale = new FormulaRecord4(this.workbook, rule);
        ValueObjectList values = new ValueObjectList(rule);
        ArrayList colors = new ArrayList(3);
        this.data = this.source.ReadData(this.stream);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 470:
                    this.stream.Skip(1L);
                    // Any other count of thresholds leaves the scale's values and colors unset,
                    // but the scale is still attached to the rule.
                    if (values.Count == 2)
                    {
                        colorScale.MinimumValue = values.Get(0);
                        colorScale.MaximumValue = values.Get(1);
                        colorScale.MinimumColor = (ColorValue) colors[0];
                        colorScale.SetMaximumColor((ColorValue) colors[1]);
                    }
                    else if (values.Count == 3)
                    {
                        colorScale.MinimumValue = values.Get(0);
                        colorScale.MidpointValue = values.Get(1);
                        colorScale.MaximumValue = values.Get(2);
                        colorScale.SetMinimumColor((ColorValue) colors[0]);
                        colorScale.SetMidpointColor((ColorValue) colors[1]);
                        colorScale.SetMaximumColor((ColorValue) colors[2]);
                    }
                    rule.SetColorScale(colorScale);
                    return;

                case 471:
                    {
                        CellData valueObject = this.ReadValueObject(rule);
                        values.Add(valueObject);
                        break;
                    }

                case 564:
                    {
                        int offset = 0;
                        bool isAutomatic = false;
                        this.data = this.source.ReadData(this.stream);
                        ColorValue color = ColorDecoder.Read(this.data, offset, out isAutomatic);
                        colors.Add(color);
                        break;
                    }

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Reads the sheet's data validations: each type-64 child adds one validation, and type 574
    /// ends the list. The flags, ranges, four strings and two formulas are read in the order in
    /// which they follow each other in the record.
    /// </summary>
    private void ReadDataValidations()
    {
        this.data = this.source.ReadData(this.stream);
        NodeCollection validations = this.sheet.GetDataValidations();
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            if (this.recordType == 64)
            {
                this.data = this.source.ReadData(this.stream);
                ExtendedFormat2 validation = new ExtendedFormat2(validations);
                validations.AddNodeTree(validation);
                // The low four bits of byte 0 give the kind. Values 8 to 15 match no case and
                // leave the kind as created.
                switch (this.data[0] & 15)
                {
                    case 0:
                        validation.SetNodeKind(NodeKind2.Any);
                        break;

                    case 1:
                        validation.SetNodeKind(NodeKind2.WholeNumber);
                        break;

                    case 2:
                        validation.SetNodeKind(NodeKind2.Decimal);
                        break;

                    case 3:
                        validation.SetNodeKind(NodeKind2.List);
                        break;

                    case 4:
                        validation.SetNodeKind(NodeKind2.Date);
                        break;

                    case 5:
                        validation.SetNodeKind(NodeKind2.Time);
                        break;

                    case 6:
                        validation.SetNodeKind(NodeKind2.TextLength);
                        break;

                    case 7:
                        validation.SetNodeKind(NodeKind2.Custom);
                        break;
                }
                // Bits 4 to 6 of byte 0 give the error style; 48 and above match no case and leave
                // the default.
                switch (this.data[0] & 112)
                {
                    case 0:
                        validation.SetErrorKind(ErrorKind2.Stop);
                        break;

                    case 16:
                        validation.SetErrorKind(ErrorKind2.Warning);
                        break;

                    case 32:
                        validation.SetErrorKind(ErrorKind2.Information);
                        break;
                }
                if ((this.data[1] & 1) == 0)
                {
                    validation.SetAllowBlank(false);
                }
                else
                {
                    validation.SetAllowBlank(true);
                }
                // A set bit 1 in byte 1 turns the dropdown off, so the bit works as a hide flag.
                if ((this.data[1] & 2) != 0)
                {
                    validation.SetShowDropDown(false);
                }
                else
                {
                    validation.SetShowDropDown(true);
                }
                // The IME mode joins bits 2 to 7 of byte 1 (low six bits) with bits 0 to 1 of byte
                // 2 (top two bits). For example, byte 1 = 0x04 with byte 2 = 0 gives 1 (Off), and
                // 0x08 gives 2 (On). Values 4 to 10 leave the mode unchanged, and 0, 3 and 11 and
                // above set NoControl.
                switch (((this.data[2] & 3) << 6) + ((this.data[1] & 252) >> 2))
                {
                    case 1:
                        validation.SetImeMode(ImeModeKind.Off);
                        break;

                    case 2:
                        validation.SetImeMode(ImeModeKind.On);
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
                        validation.SetImeMode(ImeModeKind.NoControl);
                        break;
                }
                if ((this.data[2] & 4) != 0)
                {
                    validation.SetShowInput(true);
                }
                else
                {
                    validation.SetShowInput(false);
                }
                if ((this.data[2] & 8) != 0)
                {
                    validation.SetShowError(true);
                }
                else
                {
                    validation.SetShowError(false);
                }
                // The high nibble of byte 2 selects the comparison operator, from 0 (between) to
                // 112 (less or equal) in steps of 16.
                switch (this.data[2] & 240)
                {
                    case 0:
                        validation.SetOperator(DataType2.Between);
                        break;

                    case 16:
                        validation.SetOperator(DataType2.NotBetween);
                        break;

                    case 32:
                        validation.SetOperator(DataType2.Equal);
                        break;

                    case 48:
                        validation.SetOperator(DataType2.NotEqual);
                        break;

                    case 64:
                        validation.SetOperator(DataType2.Greater);
                        break;

                    case 80:
                        validation.SetOperator(DataType2.Less);
                        break;

                    case 96:
                        validation.SetOperator(DataType2.GreaterOrEqual);
                        break;

                    case 112:
                        validation.SetOperator(DataType2.LessOrEqual);
                        break;
                }
                // A 32-bit range count at 4 is followed by 16 bytes per range: first row, last
                // row, first column, last column.
                int offset = 4;
                int count = BitConverter.ToInt32(this.data, offset);
                offset += 4;
                for (int i = 0; i < count; i++)
                {
                    Bounds2 bounds = default(Bounds2);
                    bounds.FirstRow = BitConverter.ToInt32(this.data, offset);
                    bounds.LastRow = BitConverter.ToInt32(this.data, offset + 4);
                    bounds.FirstColumn = BitConverter.ToInt32(this.data, offset + 8);
                    bounds.LastColumn = BitConverter.ToInt32(this.data, offset + 12);
                    validation.GetRanges().Add(bounds);
                    offset += 16;
                }
                // The four strings are read one after another; each call moves the offset past the
                // string it read.
                validation.SetErrorTitle(ByteReader.ReadNextString(this.data, ref offset));
                validation.SetErrorMessage(ByteReader.ReadNextString(this.data, ref offset));
                validation.SetPromptTitle(ByteReader.ReadNextString(this.data, ref offset));
                validation.SetPromptMessage(ByteReader.ReadNextString(this.data, ref offset));
                // Each formula is a 32-bit length followed by its bytes. After copying, the offset
                // skips the bytes plus 4 more before the next length is read.
                int length = BitConverter.ToInt32(this.data, offset);
                this.EnsureAvailable(offset + 4, length);
                validation.SetFirstFormulaData(new byte[length]);
                offset += 4;
                Array.Copy(this.data, offset, validation.GetFirstFormulaData(), 0, length);
                offset += length + 4;
                length = BitConverter.ToInt32(this.data, offset);
                this.EnsureAvailable(offset + 4, length);
                validation.SetSecondFormulaData(new byte[length]);
                offset += 4;
                Array.Copy(this.data, offset, validation.GetSecondFormulaData(), 0, length);
                offset += length + 4;
                // The anchor for decoding the formulas is the range with the smallest first row.
                // With equal first rows, the range found first when scanning from the end of the
                // list wins. With no ranges, the anchor stays at row 1048575, column 0.
                int firstRow = 1048575;
                int firstColumn = 0;
                for (int i = validation.GetRanges().Count - 1; i >= 0; i--)
                {
                    Bounds2 bounds = (Bounds2) validation.GetRanges()[i];
                    if (bounds.FirstRow < firstRow)
                    {
                        firstRow = bounds.FirstRow;
                        firstColumn = bounds.FirstColumn;
                    }
                }
                // Both formulas are decoded against the same anchor cell and the validation's
                // sheet name, turning the stored bytes into formula text.
                string firstFormula = ExtendedFormat2.DecodeFormula(this.workbook.GetCore(), validation.GetFirstFormulaData(), 0, validation.GetSheetName(), firstRow, firstColumn);
                string secondFormula = ExtendedFormat2.DecodeFormula(this.workbook.GetCore(), validation.GetSecondFormulaData(), 0, validation.GetSheetName(), firstRow, firstColumn);
                validation.SetFirstFormula(firstFormula);
                validation.SetSecondFormula(secondFormula);
            }
            else if (this.recordType == 574)
            {
                this.stream.Skip(1L);
                return;
            }
            else
            {
                this.recordLength = this.stream.ReadRecordLength();
                this.stream.Skip(this.recordLength);
            }
        }
    }
    /// <summary>
    /// Reads the extended form of the validation list: each type-1053 child adds one validation,
    /// and type 1154 ends the list. The range count sits at 12, and the flag bytes come after the
    /// optional formulas instead of at the start.
    /// </summary>
    private void ReadDataValidationsExt()
    {
        this.data = this.source.ReadData(this.stream);
        NodeCollection validations = this.sheet.GetDataValidations();
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            if (this.recordType == 1053)
            {
                this.data = this.source.ReadData(this.stream);
                ExtendedFormat2 validation = new ExtendedFormat2(validations);
                validations.AddNodeTree(validation);
                byte flags = this.data[0];
                // Bit 2 of the first byte says whether formula data follows the ranges. Without
                // it, no formulas are set and the flags are read right after the ranges.
                bool hasFormulas = (flags & 4) != 0;
                int offset = 12;
                int count = BitConverter.ToInt32(this.data, offset);
                offset += 4;
                for (int i = 0; i < count; i++)
                {
                    Bounds2 bounds = default(Bounds2);
                    bounds.FirstRow = BitConverter.ToInt32(this.data, offset);
                    bounds.LastRow = BitConverter.ToInt32(this.data, offset + 4);
                    bounds.FirstColumn = BitConverter.ToInt32(this.data, offset + 8);
                    bounds.LastColumn = BitConverter.ToInt32(this.data, offset + 12);
                    validation.GetRanges().Add(bounds);
                    offset += 16;
                }
                if (hasFormulas)
                {
                    // Skips eight bytes, then reads both formula lengths before either body. The
                    // two bodies then follow back to back, first then second.
                    offset += 4;
                    offset += 4;
                    int firstLength = BitConverter.ToInt32(this.data, offset);
                    this.EnsureAvailable(offset + 8, firstLength);
                    validation.SetFirstFormulaData(new byte[firstLength]);
                    offset += 4;
                    int secondLength = BitConverter.ToInt32(this.data, offset);
                    // The second check starts past the first body, so together the two checks make
                    // sure both formulas fit in the buffer before anything is copied.
                    this.EnsureAvailable(offset + 4 + firstLength, secondLength);
                    validation.SetSecondFormulaData(new byte[secondLength]);
                    offset += 4;
                    Array.Copy(this.data, offset, validation.GetFirstFormulaData(), 0, firstLength);
                    offset += firstLength;
                    Array.Copy(this.data, offset, validation.GetSecondFormulaData(), 0, secondLength);
                    offset += secondLength;
                    int firstRow = 1048575;
                    int firstColumn = 0;
                    for (int i = validation.GetRanges().Count - 1; i >= 0; i--)
                    {
                        Bounds2 bounds = (Bounds2) validation.GetRanges()[i];
                        if (bounds.FirstRow < firstRow)
                        {
                            firstRow = bounds.FirstRow;
                            firstColumn = bounds.FirstColumn;
                        }
                    }
                    string firstFormula = ExtendedFormat2.DecodeFormula(this.workbook.GetCore(), validation.GetFirstFormulaData(), 0, validation.GetSheetName(), firstRow, firstColumn);
                    string secondFormula = ExtendedFormat2.DecodeFormula(this.workbook.GetCore(), validation.GetSecondFormulaData(), 0, validation.GetSheetName(), firstRow, firstColumn);
                    validation.SetFirstFormula(firstFormula);
                    validation.SetSecondFormula(secondFormula);
                }
                // The flag bytes are decoded at whatever offset the ranges and formulas left, so
                // any change in the layout above shifts them.
                this.ApplyValidationFlags(offset, validation);
            }
            else if (this.recordType == 1154)
            {
                this.stream.Skip(1L);
                return;
            }
            else
            {
                this.recordLength = this.stream.ReadRecordLength();
                this.stream.Skip(this.recordLength);
            }
        }
    }
    /// <summary>
    /// Throws InvalidData when a length or offset is negative, the offset is past the buffer, or
    /// the length exceeds the bytes that remain. Comparing against Length minus offset avoids the
    /// overflow that offset plus length could cause. For example, a 50-byte buffer with offset 46
    /// and length 8 throws because only 4 bytes remain.
    /// </summary>
    private void EnsureAvailable(int offset, int length)
    {
        if (length < 0 || offset < 0 || offset > this.data.Length || length > this.data.Length - offset)
        {
            throw new SpreadsheetException2(ErrorCode2.InvalidData, PartPaths.Root);
        }
    }
    /// <summary>
    /// Decodes the three flag bytes starting at offset with the same bit layout that
    /// ReadDataValidations reads from bytes 0 to 2. Changes to one decoder need to be matched in
    /// the other.
    /// </summary>
    private void ApplyValidationFlags(int offset, ExtendedFormat2 validation)
    {
        switch (this.data[offset] & 15)
        {
            case 0:
                validation.SetNodeKind(NodeKind2.Any);
                break;

            case 1:
                validation.SetNodeKind(NodeKind2.WholeNumber);
                break;

            case 2:
                validation.SetNodeKind(NodeKind2.Decimal);
                break;

            case 3:
                validation.SetNodeKind(NodeKind2.List);
                break;

            case 4:
                validation.SetNodeKind(NodeKind2.Date);
                break;

            case 5:
                validation.SetNodeKind(NodeKind2.Time);
                break;

            case 6:
                validation.SetNodeKind(NodeKind2.TextLength);
                break;

            case 7:
                validation.SetNodeKind(NodeKind2.Custom);
                break;
        }
        switch (this.data[offset] & 112)
        {
            case 0:
                validation.SetErrorKind(ErrorKind2.Stop);
                break;

            case 16:
                validation.SetErrorKind(ErrorKind2.Warning);
                break;

            case 32:
                validation.SetErrorKind(ErrorKind2.Information);
                break;
        }
        if ((this.data[offset + 1] & 1) == 0)
        {
            validation.SetAllowBlank(false);
        }
        else
        {
            validation.SetAllowBlank(true);
        }
        if ((this.data[offset + 1] & 2) != 0)
        {
            validation.SetShowDropDown(false);
        }
        else
        {
            validation.SetShowDropDown(true);
        }
        switch (((this.data[offset + 2] & 3) << 6) + ((this.data[offset + 1] & 252) >> 2))
        {
            case 1:
                validation.SetImeMode(ImeModeKind.Off);
                break;

            case 2:
                validation.SetImeMode(ImeModeKind.On);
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
                validation.SetImeMode(ImeModeKind.NoControl);
                break;
        }
        if ((this.data[offset + 2] & 4) != 0)
        {
            validation.SetShowInput(true);
        }
        else
        {
            validation.SetShowInput(false);
        }
        if ((this.data[offset + 2] & 8) != 0)
        {
            validation.SetShowError(true);
        }
        else
        {
            validation.SetShowError(false);
        }
        switch (this.data[offset + 2] & 240)
        {
            case 0:
                validation.SetOperator(DataType2.Between);
                break;

            case 16:
                validation.SetOperator(DataType2.NotBetween);
                break;

            case 32:
                validation.SetOperator(DataType2.Equal);
                break;

            case 48:
                validation.SetOperator(DataType2.NotEqual);
                break;

            case 64:
                validation.SetOperator(DataType2.Greater);
                break;

            case 80:
                validation.SetOperator(DataType2.Less);
                break;

            case 96:
                validation.SetOperator(DataType2.GreaterOrEqual);
                break;

            case 112:
                validation.SetOperator(DataType2.LessOrEqual);
                break;
        }
    }
    /// <summary>
    /// Byte 0 holds the header/footer flags. Six strings from offset 2 are read in a fixed order:
    /// odd header, odd footer, even header, even footer, first header, first footer.
    /// </summary>
    private void ReadHeaderFooter()
    {
        string[] sections;
        this.data = this.source.ReadData(this.stream);
        EntryHash setup = this.sheet.GetPageSetup();
        setup.SetHeaderFooterFlags(this.data[0]);
        int offset = 2;
        // Every string is read even when empty or null, so the offset always advances in step with
        // the layout. Empty text just sets nothing.
        string text = ByteReader.ReadNextString(this.data, ref offset);
        if (text != null && text != "")
        {
            // The text is split into sections, and each section goes to its index position. Null
            // sections leave that position as it was.
            sections = PartPaths.SplitSections(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    setup.SetOddHeader(i, sections[i]);
                }
            }
        }
        text = ByteReader.ReadNextString(this.data, ref offset);
        if (text != null && text != "")
        {
            sections = PartPaths.SplitSections(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    setup.SetOddFooter(i, sections[i]);
                }
            }
        }
        text = ByteReader.ReadNextString(this.data, ref offset);
        if (text != null && text != "")
        {
            sections = PartPaths.SplitSections(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    setup.SetEvenHeader(i, sections[i]);
                }
            }
        }
        text = ByteReader.ReadNextString(this.data, ref offset);
        if (text != null && text != "")
        {
            sections = PartPaths.SplitSections(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    setup.SetEvenFooter(i, sections[i]);
                }
            }
        }
        text = ByteReader.ReadNextString(this.data, ref offset);
        if (text != null && text != "")
        {
            sections = PartPaths.SplitSections(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    setup.SetFirstHeader(i, sections[i]);
                }
            }
        }
        text = ByteReader.ReadNextString(this.data, ref offset);
        if (text != null && text != "")
        {
            sections = PartPaths.SplitSections(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    setup.SetFirstFooter(i, sections[i]);
                }
            }
        }
    }
    /// <summary>
    /// Reads the cell range from the first 16 bytes, followed by three strings: relationship id,
    /// location and tooltip.
    /// </summary>
    private void ReadHyperlink()
    {
        this.data = this.source.ReadData(this.stream);
        Bounds2 bounds = ByteReader.ReadBounds(this.data, 0);
        int offset = 16;
        string relationId = ByteReader.ReadNextString(this.data, ref offset);
        string location = ByteReader.ReadNextString(this.data, ref offset);
        string tooltip = ByteReader.ReadNextString(this.data, ref offset);
        if (relationId != null)
        {
            Hashtable relationships = this.context.Relationships;
            if (relationships != null && relationships.ContainsKey(relationId))
            {
                Relationship relation = (Relationship) relationships[relationId];
                // An empty or null location falls back to the relationship's target when the id is
                // known; otherwise the location passes through as read.
                if (location == null || location == "")
                {
                    location = relation.Target;
                }
            }
        }
        // The range is passed as its first cell plus a height and width, each last minus first
        // plus 1. For example, rows 2 to 4 give a height of 3.
        int index = this.sheet.GetHyperlinks().Add(bounds.FirstRow, bounds.FirstColumn, bounds.LastRow - bounds.FirstRow + 1, bounds.LastColumn - bounds.FirstColumn + 1, location);
        BoundedRange link = this.sheet.GetHyperlinks().Get(index);
        if (tooltip != null && tooltip.Length != 0)
        {
            link.SetTooltip(tooltip);
        }
    }
    /// <summary>
    /// Despite its name, this decodes page setup. The flag bytes are 32 and 33, and bit 2 of byte
    /// 32 set skips the paper size, scaling, resolution and orientation fields.
    /// </summary>
    internal void ReadFontStyle()
    {
        this.data = this.source.ReadData(this.stream);
        EntryHash setup = this.sheet.GetPageSetup();
        if ((this.data[32] & 4) == 0)
        {
            setup.SetPaperSize((PageOrientation) BitConverter.ToInt32(this.data, 0));
            // Fit-to-page, set earlier by ReadSheetProperties, chooses between the scale at 4 and
            // the fit width and height at 24 and 28. Only one of them is applied.
            if (!this.fitToPage)
            {
                setup.SetScale(BitConverter.ToInt32(this.data, 4));
            }
            else
            {
                setup.SetFitWidth(BitConverter.ToInt32(this.data, 24));
                setup.SetFitHeight(BitConverter.ToInt32(this.data, 28));
            }
            setup.SetHorizontalResolution(BitConverter.ToInt32(this.data, 8));
            setup.SetVerticalResolution(BitConverter.ToInt32(this.data, 12));
            // Bit 6 set leaves the orientation unchanged; otherwise bit 1 picks landscape over
            // portrait.
            if ((this.data[32] & 64) == 0)
            {
                setup.SetOrientation((this.data[32] & 2) != 0 ? ToggleState2.Landscape : ToggleState2.Portrait);
            }
        }
        // Bit 7 sets an explicit first page number from offset 20 and turns off the automatic
        // number.
        if ((this.data[32] & 128) != 0)
        {
            setup.SetFirstPageNumber(BitConverter.ToInt32(this.data, 20));
            setup.SetAutoFirstPageNumber(false);
        }
        setup.SetPageOrder((this.data[32] & 1) == 0 ? CellVisibility.DownThenOver : CellVisibility.OverThenDown);
        setup.SetBlackAndWhite((this.data[32] & 8) != 0);
        setup.SetDraft((this.data[32] & 16) != 0);
        // Bit 5 of byte 32 prints comments in place. Bit 0 of byte 33, checked second, sets
        // printing at the sheet end and wins when both are set.
        if ((this.data[32] & 32) != 0)
        {
            setup.SetPrintComments(PrintScaling2.InPlace);
        }
        if ((this.data[33] & 1) != 0)
        {
            setup.SetPrintComments(PrintScaling2.SheetEnd);
        }
        // Bits 1 and 2 of byte 33 choose how errors print. For example, 0x04 gives (4 & 6) >> 1 =
        // 2, which is Dash.
        switch ((this.data[33] & 6) >> 1)
        {
            case 0:
                setup.SetPrintErrors(PaperSizeKind.Displayed);
                break;

            case 1:
                setup.SetPrintErrors(PaperSizeKind.Blank);
                break;

            case 2:
                setup.SetPrintErrors(PaperSizeKind.Dash);
                break;

            case 3:
                setup.SetPrintErrors(PaperSizeKind.NotAvailable);
                break;
        }
    }
    /// <summary>
    /// Despite its name, this sets print options from byte 0. Bits 0 to 2 control centering and
    /// headings. Gridlines print only when bits 3 and 4 are both set, so 0x08 alone gives false.
    /// </summary>
    internal void ReadFontFlags()
    {
        this.data = this.source.ReadData(this.stream);
        EntryHash setup = this.sheet.GetPageSetup();
        setup.SetCenterHorizontally((this.data[0] & 1) != 0);
        setup.SetCenterVertically((this.data[0] & 2) != 0);
        setup.SetPrintHeadings((this.data[0] & 4) != 0);
        setup.SetPrintGridlines((this.data[0] & 24) == 24);
    }
    /// <summary>
    /// Reads six doubles at 8-byte steps into the left, right, top, bottom, header and footer
    /// margins.
    /// </summary>
    internal void ReadDoubleRecord()
    {
        this.data = this.source.ReadData(this.stream);
        EntryHash setup = this.sheet.GetPageSetup();
        setup.SetLeftMargin(BitConverter.ToDouble(this.data, 0));
        setup.SetRightMargin(BitConverter.ToDouble(this.data, 8));
        setup.SetTopMargin(BitConverter.ToDouble(this.data, 16));
        setup.SetBottomMargin(BitConverter.ToDouble(this.data, 24));
        setup.SetHeaderMargin(BitConverter.ToDouble(this.data, 32));
        setup.SetFooterMargin(BitConverter.ToDouble(this.data, 40));
    }
    /// <summary>
    /// Reads a count at 0, then up to that many type-176 records, each adding one range to the
    /// blocks' recorder. The loop stops at the first record of another type.
    /// </summary>
    internal void ReadBookLinks()
    {
        this.data = this.source.ReadData(this.stream);
        int count = BitConverter.ToInt32(this.data, 0);
        ChangeNotifier notifier = this.sheet.GetBlocks().Recorder();
        for (int i = 0; i < count; i++)
        {
            this.recordType = this.stream.ReadRecordType();
            if (this.recordType != 176)
            {
                return;
            }
            this.data = this.source.ReadData(this.stream);
            notifier.AddRange(ByteReader.ReadBounds(this.data, 0));
        }
    }
    /// <summary>
    /// The 16-bit password hash is at 0. The protection flags follow in 4-byte steps from byte 2,
    /// and a flag byte of 1 means locked. Byte 2 is the exception: 0 there marks the sheet as
    /// unlocked.
    /// </summary>
    private void ReadProtection()
    {
        this.data = this.source.ReadData(this.stream);
        OptionFlags protection = this.sheet.GetProtection();
        protection.SetPasswordHash(BitConverter.ToUInt16(this.data, 0));
        protection.SetUnlocked(this.data[2] == 0);
        protection.SetObjectsLocked(this.data[6] == 1);
        protection.SetScenariosLocked(this.data[10] == 1);
        protection.SetFormatCellsLocked(this.data[14] == 1);
        protection.SetFormatColumnsLocked(this.data[18] == 1);
        protection.SetFormatRowsLocked(this.data[22] == 1);
        protection.SetInsertColumnsLocked(this.data[26] == 1);
        protection.SetInsertRowsLocked(this.data[30] == 1);
        protection.SetInsertHyperlinksLocked(this.data[34] == 1);
        protection.SetDeleteColumnsLocked(this.data[38] == 1);
        protection.SetDeleteRowsLocked(this.data[42] == 1);
        protection.SetSelectLockedCellsLocked(this.data[46] == 1);
        protection.SetSortLocked(this.data[50] == 1);
        protection.SetAutoFilterLocked(this.data[54] == 1);
        protection.SetPivotTablesLocked(this.data[58] == 1);
        protection.SetSelectUnlockedCellsLocked(this.data[62] == 1);
    }
    /// <summary>
    /// Reads cells until type 146. Type 0 sets the current row. Types 1 to 11 carry a column at 0
    /// and a style at 4, with the value from 8. Types 12 to 18 carry only a style at 0 and a value
    /// from 4, and go one column right of the previous cell.
    /// </summary>
    private void ReadCells()
    {
        this.stream.Skip(1L);
        // Carried across records: the row comes from the last row record, and the cell from the
        // last cell record. Compact cells and payload records depend on it.
        int row = 0;
        int offset = 0;
        Cell2 cell = null;
        int index;
        string text;
        byte[] formula;
        Bounds2 bounds;
        byte[] payload;
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 0:
                    row = this.ReadRow();
                    break;

                case 1:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    break;

                case 2:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    cell.SetValue(this.ReadNumber(this.data, 8));
                    break;

                case 3:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    // Error value: the single byte at 8 is turned into a value by ByteText.Parse.
                    cell.SetValue(ByteText.Parse(this.data[8]));
                    break;

                case 4:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    cell.SetBoolean(this.data[8] != 0 ? FormatMarkers.On : FormatMarkers.Off);
                    break;

                case 5:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    cell.SetValue(BitConverter.ToDouble(this.data, 8));
                    break;

                case 6:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    cell.SetText(ByteReader.ReadString(this.data, 8));
                    break;

                case 7:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    index = BitConverter.ToInt32(this.data, 8);
                    // An index beyond the shared string count leaves the cell without text rather
                    // than failing.
                    if (index < this.blocks.GetSharedStrings().Count())
                    {
                        this.blocks.GetSharedStrings().Assign(cell, index);
                    }
                    break;

                case 8:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    // The cached string comes first, then two bytes are skipped. The formula size
                    // is the record length minus 14 and minus two bytes per character. For
                    // example, a 30-byte record with 3 characters gives 30 - 14 - 6 = 10 formula
                    // bytes.
                    offset = 8;
                    text = ByteReader.ReadNextString(this.data, ref offset);
                    offset += 2;
                    formula = new byte[this.data.Length - 10 - 4 - text.Length * 2];
                    Array.Copy(this.data, offset, formula, 0, formula.Length);
                    cell.SetFormulaData(formula);
                    cell.SetValue(text);
                    break;

                case 9:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    // The cached double is at 8, and the formula bytes run from 18 to the end of
                    // the record.
                    offset = 18;
                    formula = new byte[this.data.Length - 18];
                    Array.Copy(this.data, offset, formula, 0, this.data.Length - 18);
                    cell.SetFormulaData(formula);
                    cell.SetValue(BitConverter.ToDouble(this.data, 8));
                    break;

                case 10:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    // Boolean and error formula cells keep a one-byte value at 8, and the formula
                    // runs from 11 to the end of the record.
                    offset = 11;
                    formula = new byte[this.data.Length - 11];
                    Array.Copy(this.data, offset, formula, 0, this.data.Length - 11);
                    cell.SetFormulaData(formula);
                    cell.SetBoolean(this.data[8] == 1 ? FormatMarkers.On : FormatMarkers.Off);
                    break;

                case 11:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateCell(this.data, 0, row);
                    offset = 11;
                    formula = new byte[this.data.Length - 11];
                    Array.Copy(this.data, offset, formula, 0, this.data.Length - 11);
                    cell.SetFormulaData(formula);
                    cell.SetValue(ByteText.Parse(this.data[8]));
                    break;

                case 12:
                    this.data = this.source.ReadData(this.stream);
                    // Compact records have no column: the new cell goes right after the previous
                    // one, so each needs a cell record before it.
                    cell = this.CreateNextCell(this.data, 0, cell);
                    break;

                case 13:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateNextCell(this.data, 0, cell);
                    cell.SetValue(this.ReadNumber(this.data, 4));
                    break;

                case 14:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateNextCell(this.data, 0, cell);
                    cell.SetValue(ByteText.Parse(this.data[4]));
                    break;

                case 15:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateNextCell(this.data, 0, cell);
                    cell.SetBoolean(this.data[4] != 0 ? FormatMarkers.On : FormatMarkers.Off);
                    break;

                case 16:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateNextCell(this.data, 0, cell);
                    cell.SetValue(BitConverter.ToDouble(this.data, 4));
                    break;

                case 17:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateNextCell(this.data, 0, cell);
                    cell.SetText(ByteReader.ReadString(this.data, 4));
                    break;

                case 18:
                    this.data = this.source.ReadData(this.stream);
                    cell = this.CreateNextCell(this.data, 0, cell);
                    index = BitConverter.ToInt32(this.data, 4);
                    if (index < this.blocks.GetSharedStrings().Count())
                    {
                        this.blocks.GetSharedStrings().Assign(cell, index);
                    }
                    break;

                case 146:
                    this.stream.Skip(1L);
                    return;

                case 426:
                    // Attaches a payload to the most recent cell. Bounds come from the first 16
                    // bytes, and one more byte is skipped before the payload. The cell's owner is
                    // marked as holding an array formula.
                    this.data = this.source.ReadData(this.stream);
                    bounds = ByteReader.ReadBounds(this.data, 0);
                    payload = new byte[this.data.Length - 17];
                    Array.Copy(this.data, 17, payload, 0, payload.Length);
                    cell.SetPayload(new Payload(bounds, true, payload));
                    cell.GetOwner().SetArrayFormula(true);
                    break;

                case 427:
                    this.data = this.source.ReadData(this.stream);
                    // Same as above, but the payload starts right after the 16 bytes of bounds and
                    // the owner is not marked.
                    bounds = ByteReader.ReadBounds(this.data, 0);
                    payload = new byte[this.data.Length - 16];
                    Array.Copy(this.data, 16, payload, 0, payload.Length);
                    cell.SetPayload(new Payload(bounds, false, payload));
                    break;

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Decodes a packed 32-bit number. If bit 1 is set, the value is the integer in the upper 30
    /// bits: 402 gives 402 &gt;&gt; 2 = 100. If not, the two low bits are cleared and the rest
    /// becomes the high half of a double whose low half is zero. If bit 0 is set, the result is
    /// divided by 100, so 403 gives 1.0.
    /// </summary>
    private double ReadNumber(byte[] buffer, int offset)
    {
        double value;
        int raw = BitConverter.ToInt32(buffer, offset);
        if ((raw & 2) == 0)
        {
            int bits = raw - (raw & 3);
            byte[] bytes = new byte[8];
            // GetBytes uses machine byte order, so on a little-endian machine bytes 4 to 7 are the
            // high half of the double. For example, 0x3FF00000 placed there reads as 1.0.
            Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        }
        else
        {
            value = raw >> 2;
        }
        if ((raw & 1) != 0)
        {
            value /= 100.0;
        }
        return value;
    }
    private Cell2 CreateNextCell(byte[] buffer, int offset, Cell2 previous)
    {
        // Only the low 24 bits of the style word go through StyleMap; for example, 0x01000005
        // looks up style 5.
        int style = (int) this.workbookContext.StyleMap[BitConverter.ToInt32(buffer, offset) & 0xFFFFFF];
        // Placed at the previous cell's row, one column to the right. A null previous cell makes
        // this throw.
        Cell2 cell = this.blocks.GetCellStore().GetCell(previous.Row(), previous.Column() + 1, false, false, false);
        cell.SetStyleIndex(style);
        return cell;
    }
    private Cell2 CreateCell(byte[] buffer, int offset, int row)
    {
        int column = BitConverter.ToInt32(buffer, offset);
        // The column is the 32-bit value at offset, and the style is the low 24 bits of the next
        // word, mapped through StyleMap.
        int style = (int) this.workbookContext.StyleMap[BitConverter.ToInt32(buffer, offset + 4) & 0xFFFFFF];
        Cell2 cell = this.blocks.GetCellStore().GetCell(row, column, false, false, false);
        cell.SetStyleIndex(style);
        return cell;
    }
    /// <summary>
    /// Reads the row index at 0 and the height at 8, and decodes byte 11. Bits 0 to 2 are the
    /// outline level, 0x08 collapsed, 0x10 hidden, 0x20 a custom height and 0x40 row style. For
    /// example, 0x2A gives level 2, collapsed, not hidden and a fixed height. The index is returned
    /// so ReadCells can place the row's cells.
    /// </summary>
    private int ReadRow()
    {
        this.data = this.source.ReadData(this.stream);
        int index = BitConverter.ToInt32(this.data, 0);
        Row2 row = this.blocks.GetCellStore().GetRow(index, false, false);
        row.SetHeight(BitConverter.ToUInt16(this.data, 8));
        row.SetOutlineLevel((byte) (this.data[11] & 7));
        row.SetCollapsed((this.data[11] & 8) != 0);
        row.SetHidden((this.data[11] & 0x10) != 0);
        // Auto height is on only when bit 5 is clear.
        row.SetAutoHeight((this.data[11] & 0x20) >> 5 != 1);
        row.SetHasStyle((this.data[11] & 0x40) != 0);
        if (row.HasStyle())
        {
            // Unlike the cell readers, the row style word at 4 goes into StyleMap without masking.
            row.SetStyleIndex((int) this.workbookContext.StyleMap[BitConverter.ToInt32(this.data, 4)]);
        }
        return index;
    }
    /// <summary>
    /// Applies width, style, hidden, outline level and collapsed from one record to each column
    /// from first to last.
    /// </summary>
    private void ReadColumnInfo()
    {
        this.data = this.source.ReadData(this.stream);
        int first = BitConverter.ToInt32(this.data, 0);
        int last = BitConverter.ToInt32(this.data, 4);
        int width = BitConverter.ToInt32(this.data, 8);
        int style = BitConverter.ToInt32(this.data, 12);
        // The stored style number is translated through StyleMap once and shared by every column
        // in the range.
        style = (int) this.workbookContext.StyleMap[style];
        bool hidden = (this.data[16] & 1) != 0;
        bool collapsed = (this.data[17] & 0x10) != 0;
        int outlineLevel = this.data[17] & 7;
        BlockIndex columns = this.sheet.GetBlocks().Cells();
        for (int index = first; index <= last; index++)
        {
            Cursor column;
            // A range whose last column is below 16383 updates each column in turn. A range
            // reaching 16383 builds one default column with index first and stops after it,
            // instead of creating every column up to that point.
            if (last < 16383)
            {
                column = columns.GetColumn(index);
            }
            else
            {
                column = columns.CreateDefaultColumn();
                column.SetIndex(index);
            }
            column.SetStyleIndex(style);
            int widthOffset = this.workbook.GetCore().GetWidthOffset();
            this.workbook.GetCore().GetPadding();
            // The width is stored in 1/256 units after subtracting the workbook's width offset.
            // For example, 2560 with an offset of 0 gives 10.0.
            column.SetWidth((width - widthOffset) / 256.0);
            if (hidden)
            {
                column.SetHidden(true);
            }
            column.SetOutlineLevel((byte) outlineLevel);
            column.SetCollapsed(collapsed);
            if (last >= 16383)
            {
                return;
            }
        }
    }
    /// <summary>
    /// Reads sheet flags from bytes 1 and 2, a tab color from offset 3, the top row at 11, the left
    /// column at 15 and the code name at 19.
    /// </summary>
    private void ReadSheetProperties()
    {
        bool isAutomatic = false;
        this.data = this.source.ReadData(this.stream);
        // Kept in a field instead of applied, because ReadFontStyle reads it when the page setup
        // record arrives.
        this.fitToPage = (this.data[1] & 1) != 0;
        this.sheet.SetShowOutline((this.data[1] & 4) != 0);
        this.filterMode = (this.data[2] & 1) != 0;
        ColorValue tabColor = this.ReadColorValue(this.data, 3, out isAutomatic);
        // The tab color is set only when neither the decoder's flag nor the color itself is
        // automatic.
        if (!isAutomatic && !tabColor.IsAutomatic())
        {
            this.sheet.SetTabColor(tabColor.ToColor(this.workbook));
        }
        int position = BitConverter.ToInt32(this.data, 11);
        // A value of -1 leaves the current top row or left column unchanged.
        if (position != -1)
        {
            this.sheet.SetTopRow(position);
        }
        position = BitConverter.ToInt32(this.data, 15);
        if (position != -1)
        {
            this.sheet.SetLeftColumn(position);
        }
        this.sheet.SetCodeName(ByteReader.ReadString(this.data, 19));
    }
    /// <summary>
    /// Installs a new selection list on the sheet before reading, so each view replaces earlier
    /// selections. It reads window settings (137), pane (151) and selection (152) records until
    /// type 134.
    /// </summary>
    private void ReadViews()
    {
        this.stream.Skip(1L);
        SheetRecordHandler selections = new SheetRecordHandler(this.sheet);
        this.sheet.SetSelections(selections);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 134:
                    this.stream.Skip(1L);
                    return;

                case 137:
                    this.data = this.source.ReadData(this.stream);
                    // Window flags in byte 0: 0x02 formulas, 0x04 gridlines, 0x08 headers, 0x10
                    // zeros, 0x20 right to left, 0x40 selected. Bit 0 of byte 1 sets outline
                    // display again, overriding the value from ReadSheetProperties when this
                    // record comes later.
                    this.sheet.SetShowFormulas((this.data[0] & 2) != 0);
                    this.sheet.SetShowGridlines((this.data[0] & 4) != 0);
                    this.sheet.SetShowHeaders((this.data[0] & 8) != 0);
                    this.sheet.SetShowZeros((this.data[0] & 16) != 0);
                    this.sheet.SetRightToLeft((this.data[0] & 0x20) != 0);
                    this.sheet.SetSelected((this.data[0] & 0x40) != 0);
                    this.sheet.SetShowOutline((this.data[1] & 1) != 0);
                    this.sheet.SetTopRow(BitConverter.ToInt32(this.data, 6));
                    this.sheet.SetLeftColumn(BitConverter.ToInt32(this.data, 10));
                    this.sheet.SetGridColor(BitConverter.ToInt32(this.data, 14));
                    this.sheet.SetZoom(BitConverter.ToInt16(this.data, 18));
                    break;

                case 151:
                    {
                        this.data = this.source.ReadData(this.stream);
                        ViewportSettings pane = this.sheet.GetPane();
                        // The split positions are stored as doubles and truncated to whole
                        // numbers. The active pane is the low byte of the value at 24, and bit 0
                        // of byte 28 freezes the panes.
                        pane.SetSplitX((int) BitConverter.ToDouble(this.data, 0));
                        pane.SetSplitY((int) BitConverter.ToDouble(this.data, 8));
                        pane.SetTopRow(BitConverter.ToInt32(this.data, 16));
                        pane.SetLeftColumn(BitConverter.ToInt32(this.data, 20));
                        pane.SetActivePane((byte) BitConverter.ToInt32(this.data, 24));
                        this.sheet.SetFrozen((this.data[28] & 1) != 0);
                        break;
                    }

                case 152:
                    {
                        this.data = this.source.ReadData(this.stream);
                        // The pane id at 0 goes to the constructor, followed by the active row,
                        // column and index and a range list from offset 16.
                        StyleRecord2 selection = new StyleRecord2(BitConverter.ToInt32(this.data, 0));
                        selection.SetActiveRow(BitConverter.ToInt32(this.data, 4));
                        selection.SetActiveColumn(BitConverter.ToInt32(this.data, 8));
                        selection.SetActiveIndex(BitConverter.ToInt32(this.data, 12));
                        selection.SetRanges(ByteReader.ReadRangeList(this.data, 16));
                        selections.Add(selection);
                        break;
                    }

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Sets the default column width and row height. The 16-bit base width at 4 is committed only
    /// when it is not 8: 10 gives (80 - 5) / 7, about 10.71, and 1 gives 8 / 12, about 0.67.
    /// </summary>
    private void ReadDefaultSize()
    {
        this.data = this.source.ReadData(this.stream);
        ushort baseWidth = BitConverter.ToUInt16(this.data, 4);
        if (baseWidth != 8)
        {
            int width = baseWidth * 8;
            double value;
            if (width < 12)
            {
                value = width / 12.0;
            }
            else
            {
                value = (width - 5) / 7.0;
            }
            this.sheet.GetBlocks().Commit(value);
        }
        // Rounds the digit width times 8 plus padding up to a multiple of 8 pixels in integer
        // arithmetic. With digit width 7 and padding 5: (56 + 5) / 8 = 7, plus 1, times 8 = 64
        // pixels. The default width is then (64 - 5) / 7, about 8.43.
        int pixels = ((this.workbook.GetCore().GetDigitWidth() * 8 + this.workbook.GetCore().GetPadding()) / 8 + 1) * 8;
        double defaultWidth = ((double) pixels - this.workbook.GetCore().GetPadding()) / this.workbook.GetCore().GetDigitWidth();
        this.sheet.GetBlocks().Cells().SetDefaultWidth(defaultWidth);
        int rowHeight = BitConverter.ToUInt16(this.data, 6);
        // Bit 1 of byte 8 forces the default row height to 0; otherwise the 16-bit value at 6 is
        // used.
        if ((this.data[8] & 2) != 0)
        {
            rowHeight = 0;
        }
        this.sheet.GetBlocks().DefaultRowHeight = rowHeight;
        this.sheet.GetBlocks().SetVerticalAlignment(this.data[10]);
        this.sheet.GetBlocks().SetHorizontalAlignment(this.data[11]);
    }
    /// <summary>
    /// Decodes a color by its type byte. Type 0 and type 3 are automatic. Type 1 is a palette
    /// index, with 64 and above treated as automatic. Type 2 is RGB.
    /// </summary>
    internal ColorValue ReadColorValue(byte[] buffer, int offset, out bool isAutomatic)
    {
        ValueKind4 kind = ValueKind4.Rgb;
        isAutomatic = false;
        ColorValue color = new ColorValue(false);
        byte type = buffer[offset];
        switch (type)
        {
            case 0:
                color.SetAutomatic(true);
                break;

            case 1:
                if (buffer[offset + 1] < 64)
                {
                    color.SetColor(kind, this.workbook.GetCore().GetPalette().GetColor(buffer[offset + 1]));
                }
                else
                {
                    color.SetAutomatic(true);
                }
                break;

            case 2:
                offset += 4;
                // RGB bytes start four bytes after the type: bytes 0x12, 0x34, 0x56 give 0x123456.
                color.SetColor(kind, (buffer[offset] << 16) + (buffer[offset + 1] << 8) + buffer[offset + 2]);
                break;

            case 3:
                color.SetAutomatic(true);
                break;

            default:
                // Only an unknown type sets the out flag as well; the other automatic cases mark
                // only the returned color.
                isAutomatic = true;
                color.SetAutomatic(true);
                break;
        }
        return color;
    }
}
