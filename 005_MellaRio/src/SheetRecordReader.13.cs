/*
 * Reads a sheet from a stream of typed binary records and fills the workbook model held by a
 * BookBuilder. ReadRecord stores the builder, workbook, sheet and stream in fields, then loops on
 * record types and sends each one to a reader method. Each reader fetches its bytes with
 * source.ᜀ(stream) into the shared data field and decodes fixed offsets with BitConverter, which
 * uses the host byte order. Container readers run their own loop over child records until their
 * closing type, and pass over unknown types using the size from stream.ᜃ(). The fields recordType,
 * data and fitToPage are shared, so the order of records and of calls matters.
 */
using System;
using System.Collections;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Taken from the record source's fmh in the constructor; every omn() lookup below (styles,
    /// formula conversion, colour table, width values) goes through it.
    /// </summary>
    private ash context;
    /// <summary>
    /// Supplies the byte buffer for the current record whenever a reader calls source.ᜀ(stream);
    /// its fmh and fmi values are also copied into context and pivotCache.
    /// </summary>
    private sprᶄ source;
    /// <summary>
    /// Set by ReadRecord; every loop reads the next record type from it and advances it with ᜀ(1L)
    /// or ᜀ(recordSize), so all readers share one read position.
    /// </summary>
    private sprụ stream;
    /// <summary>
    /// Set from target.ᜃ at the start of ReadRecord; most readers write their results into it, so
    /// it is null until ReadRecord has run.
    /// </summary>
    private Workbook4 workbook;
    private BookBuilder builder;
    /// <summary>
    /// Its wkt table turns the stored style numbers of cells, rows and columns into the style index
    /// applied to the model.
    /// </summary>
    private PivotCache pivotCache;
    /// <summary>
    /// One field shared by all nested loops, so each nested reader overwrites it; after a child
    /// reader returns, the caller's switch has already finished and reads the next type afresh.
    /// </summary>
    private int recordType;
    /// <summary>
    /// Holds the current record's bytes and is replaced by every fetch; CheckRange and
    /// ReadValidationOptions read this field rather than a parameter, so they must run before the
    /// next fetch.
    /// </summary>
    private byte[] data;
    private int recordSize;
    /// <summary>
    /// Set by ReadSheetProperties and read by ReadCellFormat; it stays false unless the properties
    /// record (147) is read before the format record (478).
    /// </summary>
    private bool fitToPage;
    /// <summary>
    /// Set from bit 0 of data[2] in ReadSheetProperties.
    /// </summary>
    private bool extraPropertyFlag;
    /// <summary>
    /// The object returned by workbook.gxf() when ReadRecord starts; page breaks, cells, rows and
    /// string-list items are added to it.
    /// </summary>
    private Workbook2 sheet;

    /// <summary>
    /// Only captures context and pivotCache; builder, workbook, sheet and stream stay null until
    /// ReadRecord is called, so every other method depends on that call coming first.
    /// </summary>
    internal SheetRecordReader(sprᶄ recordSource)
    {
        source = recordSource;
        context = recordSource.fmh;
        pivotCache = recordSource.fmi;
    }

    /// <summary>
    /// Main dispatch loop: it keeps reading record types and calling the matching reader until type
    /// 130 arrives, then advances the stream with ᜀ(1L) and returns. Exceptions from a reader end
    /// the loop early.
    /// </summary>
    internal void ReadRecord(BookBuilder target, sprụ input)
    {
        string name;
        // These assignments must come before the loop because every reader uses builder, workbook,
        // sheet and stream; a second call rebinds them to the new target.
        builder = target;
        workbook = target.ᜃ;
        sheet = workbook.gxf();
        stream = input;
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                // Types not listed here go to the default branch, so an unknown record never stops
                // the loop.
                case 60:
                    ReadColumnInfo();
                    break;
                // The only normal way out of ReadRecord.
                case 130:
                    stream.ᜀ(1L);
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
                    ReadDoubleRecord();
                    break;
                case 477:
                    ReadProtectionRecord();
                    break;
                case 478:
                    ReadCellFormat();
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
                    ReadSheetProtection();
                    break;
                // The string at offset 0 is stored on target.ᜇ and must not be null, otherwise a
                // FormulaException is thrown; the name derived from it through target.ᜂ then loses
                // its first two characters before being prefixed and stored on workbook.gwi.ᜂ.
                case 550:
                    data = source.ᜀ(stream);
                    target.ᜇ = PrimitiveReader.ᜁ(data, 0);
                    if (target.ᜇ == null)
                    {
                        throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 19));
                    }

                    name = target.ᜂ(target.ᜇ);
                    // Substring(2) throws if the derived name is shorter than two characters.
                    workbook.gwi.ᜂ = RecordTableEnumerator.b("", 19) + name.Substring(2);
                    break;
                // Same as type 550, but the name loses three characters when it starts with '/'
                // and two otherwise; for example "/abc" keeps "c" while "xyabc" keeps "abc".
                case 551:
                    data = source.ᜀ(stream);
                    target.ᜅ = PrimitiveReader.ᜁ(data, 0);
                    if (target.ᜅ == null)
                    {
                        throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 19));
                    }

                    name = target.ᜂ(target.ᜅ);
                    if (name[0] != '/')
                    {
                        workbook.gwi.ᜃ = RecordTableEnumerator.b("", 19) + name.Substring(2);
                    }
                    else
                    {
                        workbook.gwi.ᜃ = RecordTableEnumerator.b("", 19) + name.Substring(3);
                    }

                    break;
                // Types 552 and 562 only store the string from offset 0 on the builder, with no
                // null check.
                case 552:
                    data = source.ᜀ(stream);
                    target.ᜆ = PrimitiveReader.ᜁ(data, 0);
                    break;
                case 562:
                    data = source.ᜀ(stream);
                    target.ᜈ = PrimitiveReader.ᜁ(data, 0);
                    break;
                case 573:
                    ReadDataValidations();
                    break;
                case 639:
                    ReadDataBlock();
                    break;
                case 644:
                    ReadExtEntry();
                    break;
                case 1054:
                    ReadExtendedDataValidations();
                    break;
                // recordSize from stream.ᜃ() is handed to stream.ᜀ(long) so the loop can go on to
                // the next record.
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a DataBlock from fixed offsets: a converted int at 0, a flag in bit 0 of byte 4, a
    /// converted int at 8, a flag in bit 0 of byte 12 and a string from offset 14. The block goes
    /// to builder.ᜌ whichever branch runs.
    /// </summary>
    private void ReadDataBlock()
    {
        data = source.ᜀ(stream);
        DataBlock block = new DataBlock();
        int offset = 14;
        block.ᜆ = ValueConverter2.ᜅ(BitConverter.ToInt32(data, 0));
        block.ᜈ = (data[4] & 1) == 1;
        block.ᜁ = ValueConverter2.ᜅ(BitConverter.ToInt32(data, 8));
        block.ᜇ = (data[12] & 1) == 1;
        block.ᜀ = PrimitiveReader.ᜂ(data, ref offset);
        // When the flag at byte 12 is clear, the next string is a part name resolved through
        // builder.ᜁ; if no entry is found, ᜂ and ᜃ stay unset but the block is still added.
        if (!block.ᜇ)
        {
            string partName = PrimitiveReader.ᜂ(data, ref offset);
            PartEntry entry = builder.ᜁ(partName);
            if (entry != null)
            {
                block.ᜂ = entry.ᜃ;
                block.ᜃ = entry.ᜂ;
            }
        }
        else
        {
            // The copy starts at the length field itself and takes length + 8 bytes, so the 4-byte
            // length is part of the stored bytes; for length 100 it copies 108 bytes, and
            // CheckRange throws first if the buffer is shorter.
            int length = BitConverter.ToInt32(data, offset);
            CheckRange(offset, (long)length + 8);
            block.ᜉ = new byte[length + 8];
            Array.Copy(data, offset, block.ᜉ, 0, block.ᜉ.Length);
        }

        builder.ᜌ.Add(block);
    }

    /// <summary>
    /// Reads a converted int at 0 and two strings from offset 4. entry.ᜂ is resolved from the first
    /// string through builder.ᜂ, and the entry is added to workbook.gwi.ᜊ.
    /// </summary>
    private void ReadExtEntry()
    {
        ExtEntry entry = new ExtEntry();
        data = source.ᜀ(stream);
        int offset = 4;
        entry.ᜀ = ValueConverter2.ᜅ(BitConverter.ToInt32(data, 0));
        entry.ᜄ = PrimitiveReader.ᜂ(data, ref offset);
        entry.ᜂ = builder.ᜂ(entry.ᜄ);
        entry.ᜁ = PrimitiveReader.ᜂ(data, ref offset);
        workbook.gwi.ᜊ.Add(entry);
    }

    /// <summary>
    /// Reads the outer record, then handles child records until type 393; each type-396 child is
    /// read as a row break.
    /// </summary>
    private void ReadRowBreaks()
    {
        data = source.ᜀ(stream);
        // The int at offset 0 is read and discarded; the number of breaks comes only from the
        // child records that follow.
        BitConverter.ToInt32(data, 0);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 393:
                    stream.ᜀ(1L);
                    return;
                case 396:
                    ReadPageBreak(false);
                    break;
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Mirrors ReadRowBreaks, but closes on type 395 and reads its 396 children as column breaks.
    /// </summary>
    private void ReadColumnBreaks()
    {
        data = source.ᜀ(stream);
        BitConverter.ToInt32(data, 0);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 395:
                    stream.ᜀ(1L);
                    return;
                case 396:
                    ReadPageBreak(true);
                    break;
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads three ints (position at 0, first at 4, last at 8) and adds the break to the sheet's
    /// column or row collection.
    /// </summary>
    private void ReadPageBreak(bool isColumnBreak)
    {
        data = source.ᜀ(stream);
        int position = BitConverter.ToInt32(data, 0);
        int first = BitConverter.ToInt32(data, 4);
        int last = BitConverter.ToInt32(data, 8);
        // Reversed bounds are swapped so first ≤ last; first 10 and last 2 become 2 and 10.
        if (last < first)
        {
            int swap = first;
            first = last;
            last = swap;
        }

        // The argument order differs between the two collections: the column side takes (first,
        // last, position), the row side (position, first, last).
        if (isColumnBreak)
        {
            sprᶾ columnBreaks = sheet.ᜏ();
            columnBreaks.ᜀ(first, last, position);
        }
        else
        {
            wd rowBreaks = sheet.ᜠ();
            rowBreaks.ᜀ(position, first, last);
        }
    }

    /// <summary>
    /// Gets the workbook's filter node, applies a range looked up by a name string and
    /// workbook.gyc() when one is found, sets the row and columns from the record, then reads
    /// filter-column children until type 162.
    /// </summary>
    private void ReadAutoFilter()
    {
        data = source.ᜀ(stream);
        ElementNode filter = workbook.ᝃ();
        ArrayData range = context.omn().ᜇ().ᜀ("Unhanled Record type is met:", workbook.gyc());
        if (range != null)
        {
            filter.ᜀ(range);
        }

        // Offset 0 gives firstRow, the int at 4 is read and ignored, and offsets 8 and 12 give the
        // first and last columns.
        int firstRow = BitConverter.ToInt32(data, 0);
        BitConverter.ToInt32(data, 4);
        int firstColumn = BitConverter.ToInt32(data, 8);
        int lastColumn = BitConverter.ToInt32(data, 12);
        filter.ᜀ(firstRow, firstColumn, lastColumn);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 162:
                    stream.ᜀ(1L);
                    return;
                case 163:
                    ReadFilterColumn(filter);
                    break;
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the column number and two flags, then child records until type 164. Each filter child
    /// (165, 168–172) creates a new node with the same column and flags.
    /// </summary>
    private void ReadFilterColumn(ElementNode filter)
    {
        data = source.ᜀ(stream);
        int column = BitConverter.ToInt32(data, 0);
        // Bit 0 of byte 4 sets hideArrow directly, while showButton is true when bit 1 is clear.
        bool hideArrow = (data[4] & 1) == 1;
        bool showButton = (data[4] & 2) == 0;
        // Each filter child replaces node, so when several appear only the last one is added at
        // the closing record; if none appears, nothing is added.
        sprᭁ node = null;
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 164:
                    stream.ᜀ(1L);
                    if (node != null)
                    {
                        filter.ᜎ().ᜀ(node);
                    }

                    return;
                // A value-list filter: an ItemGroup is attached to the node and filled by
                // ReadFilterValues from the records that follow.
                case 165:
                {
                    node = new sprᭁ(filter.ᜎ(), column, hideArrow, showButton);
                    node.ᜀ(NodeKind2.ᜃ);
                    ItemGroup group = new ItemGroup();
                    node.ᜁ(group);
                    ReadFilterValues(group);
                    break;
                }
                // A colour filter, with the bool from byte 4 (equal to 1) and the int at offset 0.
                case 168:
                {
                    data = source.ᜀ(stream);
                    node = new sprᭁ(filter.ᜎ(), column, hideArrow, showButton);
                    node.ᜀ(NodeKind2.ᜀ);
                    StyleNode colorFilter = new StyleNode(node);
                    node.ᜁ(colorFilter);
                    colorFilter.ᜀ(data[4] == 1);
                    colorFilter.ᜀ(BitConverter.ToInt32(data, 0));
                    break;
                }
                // An icon filter: the int at 0 is converted with EnumConverter.ᜌ, the same
                // converter ReadIconSet uses, and the int at 4 is stored as-is.
                case 169:
                {
                    data = source.ᜀ(stream);
                    int iconSet = BitConverter.ToInt32(data, 0);
                    int iconIndex = BitConverter.ToInt32(data, 4);
                    node = new sprᭁ(filter.ᜎ(), column, hideArrow, showButton);
                    node.ᜀ(NodeKind2.ᜄ);
                    RangeNode iconFilter = new RangeNode(node);
                    node.ᜁ(iconFilter);
                    iconFilter.ᜀ(EnumConverter.ᜌ(iconSet));
                    iconFilter.ᜀ(iconIndex);
                    break;
                }
                // A top/bottom filter; byte 0 holds three flags, and doubles at 1 and 9 hold the
                // count value and the filter value.
                case 170:
                {
                    data = source.ᜀ(stream);
                    node = new sprᭁ(filter.ᜎ(), column, hideArrow, showButton);
                    node.ᜀ(NodeKind2.ᜅ);
                    bool isTop = (data[0] & 1) != 0;
                    bool isPercent = (data[0] & 2) != 0;
                    bool useTopValue = (data[0] & 4) != 0;
                    double topValue = BitConverter.ToDouble(data, 1);
                    double filterValue = BitConverter.ToDouble(data, 9);
                    // Defaults to 10 unless bit 2 is set, in which case topValue is truncated to
                    // an int, so 5.9 gives 5.
                    int count = 10;
                    if (useTopValue)
                    {
                        count = (int)topValue;
                    }

                    ListNode topFilter = new ListNode(isTop, isPercent, count);
                    node.ᜁ(topFilter);
                    // Any exception from storing the filter value is swallowed, so the node is
                    // kept without that value.
                    try
                    {
                        topFilter.ᜀ((object)filterValue);
                    }
                    catch
                    {
                    }

                    break;
                }
                // A dynamic filter: the type is the int at 0, the maximum (double at 13) is stored
                // only when byte 4 equals 1, and the minimum (double at 5) is always stored.
                case 171:
                {
                    data = source.ᜀ(stream);
                    node = new sprᭁ(filter.ᜎ(), column, hideArrow, showButton);
                    node.ᜀ(NodeKind2.ᜂ);
                    FilterNode dynamicFilter = new FilterNode();
                    node.ᜁ(dynamicFilter);
                    int filterType = BitConverter.ToInt32(data, 0);
                    dynamicFilter.ᜀ(EnumConverter.ᜊ(filterType));
                    bool hasMaximum = data[4] == 1;
                    double minimum = BitConverter.ToDouble(data, 5);
                    double maximum = BitConverter.ToDouble(data, 13);
                    if (hasMaximum)
                    {
                        dynamicFilter.ᜀ((object)maximum);
                    }

                    dynamicFilter.ᜁ((object)minimum);
                    break;
                }
                // A custom filter: a NodeCollection is attached and filled by ReadCustomFilters
                // from the records that follow.
                case 172:
                {
                    node = new sprᭁ(filter.ᜎ(), column, hideArrow, showButton);
                    node.ᜀ(NodeKind2.ᜁ);
                    NodeCollection customFilters = new NodeCollection();
                    node.ᜁ(customFilters);
                    ReadCustomFilters(customFilters);
                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a flag from byte 0, then one condition per type-174 record until type 173.
    /// </summary>
    private void ReadCustomFilters(NodeCollection filters)
    {
        data = source.ᜀ(stream);
        filters.ᜀ(data[0] == 1);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 173:
                    stream.ᜀ(1L);
                    return;
                case 174:
                {
                    data = source.ᜀ(stream);
                    byte valueType = data[0];
                    byte operation = data[1];
                    ElementRef condition = new ElementRef();
                    filters.ᜀ(condition);
                    condition.ᜀ(EnumConverter.ᜉ(operation));
                    // Value type 6 means a string read from offset 10; any other value type reads
                    // a double at offset 2, and the operator byte at 1 is converted in both cases.
                    if (valueType != 6)
                    {
                        condition.ᜀ((object)BitConverter.ToDouble(data, 2));
                    }
                    else
                    {
                        string text = PrimitiveReader.ᜁ(data, 10);
                        condition.ᜀ((object)text);
                    }

                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets a flag only when byte 0 equals 1 and converts the int at 4 with EnumConverter.ᜋ, then
    /// collects plain values (167) and date items (175) until type 166.
    /// </summary>
    private void ReadFilterValues(ItemGroup group)
    {
        data = source.ᜀ(stream);
        if (data[0] == 1)
        {
            group.ᜀ(true);
        }

        int calendarType = BitConverter.ToInt32(data, 4);
        group.wfy = EnumConverter.ᜋ(calendarType);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 166:
                    stream.ᜀ(1L);
                    return;
                case 167:
                {
                    data = source.ᜀ(stream);
                    string value = PrimitiveReader.ᜁ(data, 0);
                    group.ᜁ(value);
                    break;
                }
                case 175:
                {
                    data = source.ᜀ(stream);
                    // Six Int16 values are read from offsets 0 to 10; bytes 12 to 19 are not read,
                    // and the int at 20 is converted with EnumConverter.ᜈ.
                    spr᫅ dateItem = new spr᫅();
                    group.ᜀ(dateItem);
                    dateItem.ᜃ(BitConverter.ToInt16(data, 0));
                    dateItem.ᜁ(BitConverter.ToInt16(data, 2));
                    dateItem.ᜄ(BitConverter.ToInt16(data, 4));
                    dateItem.ᜀ(BitConverter.ToInt16(data, 6));
                    dateItem.ᜂ(BitConverter.ToInt16(data, 8));
                    dateItem.ᜅ(BitConverter.ToInt16(data, 10));
                    dateItem.ᜀ(EnumConverter.ᜈ(BitConverter.ToInt32(data, 20)));
                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a new entry through workbook.gyl() and reads its flag (byte 4 equal to 1) and the value
    /// from offset 8, then handles rule records (463) and their child visual records until type
    /// 462.
    /// </summary>
    private void ReadConditionalFormatting()
    {
        data = source.ᜀ(stream);
        int index = workbook.gyl().ᜁ();
        CellRecord2 formatting = workbook.gyl().ᜀ(index);
        formatting.xlb = data[4] == 1;
        // Holds the most recent rule; records 465, 467 and 469 attach to it, so they rely on a 463
        // record coming before them in the same block.
        sprₖ rule = null;
        formatting.xkz = PrimitiveReader.ᜃ(data, 8);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 462:
                    stream.ᜀ(1L);
                    return;
                // Creates the rule and adds it to the formatting first, then decodes it; the rule
                // type byte at 0, the int at 4 and the int at 16 are passed with the raw bytes to
                // EnumConverter.ᜀ.
                case 463:
                {
                    data = source.ᜀ(stream);
                    rule = new sprₖ(formatting);
                    formatting.ᜀ(rule);
                    int ruleType = data[0];
                    int template = BitConverter.ToInt32(data, 4);
                    int ruleOperator = BitConverter.ToInt32(data, 16);
                    EnumConverter.ᜀ(data, ruleType, template, ruleOperator, rule);
                    // The int at 16 is read again and converted a second time with
                    // EnumConverter.xmv.
                    rule.ᜀ(EnumConverter.xmv(BitConverter.ToInt32(data, 16)));
                    int styleIndex = BitConverter.ToInt32(data, 8);
                    // A style index of -1, or one past the end of the style list, leaves the rule
                    // without a style instead of throwing.
                    if (styleIndex != -1 && styleIndex < context.omn().ᝌ().Count)
                    {
                        rule.ᜄ().ᜀ(context.omn().ᝌ().ᜀ(styleIndex));
                    }

                    rule.ᜀ((data[28] & 2) != 0);
                    rule.ᜀ(BitConverter.ToInt16(data, 12));
                    // Two block lengths at 30 and 34; the int at 38 is read and ignored.
                    int firstLength = BitConverter.ToInt32(data, 30);
                    int secondLength = BitConverter.ToInt32(data, 34);
                    BitConverter.ToInt32(data, 38);
                    rule.ᜄ(PrimitiveReader.ᜁ(data, 42));
                    // When rule.ᜏ() is non-null after the string at 42 has been stored, the byte
                    // blocks are not read.
                    if (rule.ᜏ() != null)
                    {
                        break;
                    }

                    int offset = 46;
                    // Each block is length + 8 bytes copied in turn from offset 46; a first length
                    // of 20 copies bytes 46–73 and the second block starts at 74. CheckRange
                    // throws when a block runs past the buffer.
                    if (firstLength != 0)
                    {
                        CheckRange(offset, (long)firstLength + 8);
                        rule.ᜁ(new byte[firstLength + 8]);
                        Array.Copy(data, offset, rule.ᜑ(), 0, rule.ᜑ().Length);
                        offset += rule.ᜑ().Length;
                    }

                    if (secondLength != 0)
                    {
                        CheckRange(offset, (long)secondLength + 8);
                        rule.ᜀ(new byte[secondLength + 8]);
                        Array.Copy(data, offset, rule.ᜎ(), 0, rule.ᜎ().Length);
                        offset += rule.ᜎ().Length;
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
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Creates the icon set on the given rule, converts the int at 0, sets flags from byte 4,
    /// attaches it to the rule, then adds one threshold per type-471 record until type 466.
    /// </summary>
    private void ReadIconSet(sprₖ rule)
    {
        sprᮁ iconSet = new sprᮁ(rule);
        data = source.ᜀ(stream);
        int iconSetType = BitConverter.ToInt32(data, 0);
        iconSet.ᜁ(EnumConverter.ᜌ(iconSetType));
        // The first flag is true when bit 1 is clear; bit 2 only ever turns the second setting on
        // and never clears it.
        iconSet.ᜂ((data[4] & 2) == 0);
        if ((data[4] & 4) != 0)
        {
            iconSet.ᜁ(true);
        }

        rule.ᜀ(iconSet);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 466:
                    stream.ᜀ(1L);
                    return;
                case 471:
                {
                    CellValue2 threshold = ReadThreshold(rule);
                    iconSet.ᜀ().ᜀ(threshold);
                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one threshold: the type from the int at 0 and a double at 4; the bool at byte 16 is
    /// read only when byte 12 equals 1.
    /// </summary>
    private CellValue2 ReadThreshold(sprₖ rule)
    {
        CellValue2 threshold = new CellValue2(rule);
        data = source.ᜀ(stream);
        int valueType = BitConverter.ToInt32(data, 0);
        threshold.ᜀ(EnumConverter.ᜇ(valueType));
        double number = BitConverter.ToDouble(data, 4);
        threshold.SetNumber(number);
        if (data[12] == 1)
        {
            threshold.ᜀ(data[16] == 1);
        }

        int formulaLength = BitConverter.ToInt32(data, 20);
        // The length at 20 only decides whether to copy; the copy always takes every byte from
        // offset 24 to the end of the buffer.
        if (formulaLength > 0)
        {
            threshold.ᜀ(new byte[data.Length - 24]);
            Array.Copy(data, 24, threshold.Bytes(), 0, threshold.Bytes().Length);
        }

        return threshold;
    }

    /// <summary>
    /// Reads three header bytes, then collects thresholds and a colour until type 468; only then is
    /// the data bar attached to the rule, so it is never attached if the block is cut short.
    /// </summary>
    private void ReadDataBar(sprₖ rule)
    {
        CellValue2 threshold = null;
        CellContent dataBar = new CellContent(context, rule);
        data = source.ᜀ(stream);
        dataBar.ᜁ((int)data[0]);
        dataBar.ᜀ((int)data[1]);
        dataBar.ᜀ(data[2] == 1);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 468:
                    stream.ᜀ(1L);
                    rule.ᜀ(dataBar);
                    return;
                case 471:
                    threshold = ReadThreshold(rule);
                    // The first threshold goes to jaa and every later one to jab, so a third
                    // threshold replaces the second.
                    if (dataBar.jaa != null)
                    {
                        dataBar.jab = threshold;
                    }
                    else
                    {
                        dataBar.jaa = threshold;
                    }

                    break;
                // A colour record decoded by BitReader.ᜀ from offset 0 is stored on the data bar;
                // a later colour record replaces an earlier one.
                case 564:
                {
                    int offset = 0;
                    bool isAutomatic = false;
                    data = source.ᜀ(stream);
                    dataBar.ᜁ(BitReader.ᜀ(data, offset, out isAutomatic));
                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Collects thresholds (471) and colours (564) in order until type 470, then assigns them by
    /// count and attaches the colour scale to the rule.
    /// </summary>
    private void ReadColorScale(sprₖ rule)
    {
        Section2 colorScale = new Section2(context, rule);
        CriteriaCollection thresholds = new CriteriaCollection(rule);
        ArrayList colors = new ArrayList(3);
        data = source.ᜀ(stream);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 470:
                    stream.ᜀ(1L);
                    // With two thresholds the first and last slots are filled; with three the
                    // middle slot is used too. The colour list must hold at least as many entries
                    // as there are thresholds, or the ArrayList index throws.
                    if (thresholds.Count == 2)
                    {
                        colorScale.wfo = thresholds.ᜀ(0);
                        colorScale.wfq = thresholds.ᜀ(1);
                        colorScale.wfr = (ColorSpec)colors[0];
                        colorScale.ᜁ((ColorSpec)colors[1]);
                    }
                    else if (thresholds.Count == 3)
                    {
                        colorScale.wfo = thresholds.ᜀ(0);
                        colorScale.wfp = thresholds.ᜀ(1);
                        colorScale.wfq = thresholds.ᜀ(2);
                        colorScale.ᜀ((ColorSpec)colors[0]);
                        colorScale.ᜂ((ColorSpec)colors[1]);
                        colorScale.ᜁ((ColorSpec)colors[2]);
                    }

                    // The scale is attached even when the threshold count is neither 2 nor 3; in
                    // that case none of its thresholds or colours are set.
                    rule.ᜀ(colorScale);
                    return;
                case 471:
                {
                    CellValue2 threshold = ReadThreshold(rule);
                    thresholds.ᜀ(threshold);
                    break;
                }
                case 564:
                {
                    int offset = 0;
                    bool isAutomatic = false;
                    data = source.ᜀ(stream);
                    ColorSpec color = BitReader.ᜀ(data, offset, out isAutomatic);
                    colors.Add(color);
                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// After the outer record, each type-64 record becomes a new validation, which is added to the
    /// workbook's collection before it is decoded; type 574 ends the loop.
    /// </summary>
    private void ReadDataValidations()
    {
        data = source.ᜀ(stream);
        SelectionRanges validations = workbook.gyd();
        while (true)
        {
            recordType = stream.ᜀ();
            if (recordType == 64)
            {
                data = source.ᜀ(stream);
                Cell validation = new Cell(validations);
                validations.ᜁ(validation);
                // The low 4 bits of byte 0 choose one of eight types; the values 8 to 15 leave the
                // type unset.
                switch (data[0] & 0xF)
                {
                    case 0:
                        validation.ᜀ(CellDataType3.ᜀ);
                        break;
                    case 1:
                        validation.ᜀ(CellDataType3.ᜁ);
                        break;
                    case 2:
                        validation.ᜀ(CellDataType3.ᜂ);
                        break;
                    case 3:
                        validation.ᜀ(CellDataType3.ᜃ);
                        break;
                    case 4:
                        validation.ᜀ(CellDataType3.ᜄ);
                        break;
                    case 5:
                        validation.ᜀ(CellDataType3.ᜅ);
                        break;
                    case 6:
                        validation.ᜀ(CellDataType3.ᜆ);
                        break;
                    case 7:
                        validation.ᜀ(CellDataType3.ᜇ);
                        break;
                }

                // Bits 4–6 of byte 0 are compared as a whole, so only 0, 16 and 32 are mapped and
                // other values leave the setting unchanged.
                switch (data[0] & 0x70)
                {
                    case 0:
                        validation.ᜀ(CellFormulaType.ᜁ);
                        break;
                    case 16:
                        validation.ᜀ(CellFormulaType.ᜂ);
                        break;
                    case 32:
                        validation.ᜀ(CellFormulaType.ᜀ);
                        break;
                }

                // Bit 0 of byte 1 sets one flag directly, and the second flag is true when bit 1
                // is clear.
                validation.ᜃ((data[1] & 1) != 0);
                validation.ᜀ((data[1] & 2) == 0);
                // An 8-bit value is built from the low 2 bits of byte 2 as the top bits and the
                // upper 6 bits of byte 1 as the lower bits; byte 1 equal to 0x08 with byte 2 equal
                // to 0 gives 2. Values 4 to 10 leave the font kind unchanged, 1 and 2 have their
                // own kinds, and every other value gets FontKind.ᜀ.
                switch (((data[2] & 3) << 6) + ((data[1] & 0xFC) >> 2))
                {
                    case 1:
                        validation.ᜀ(FontKind.ᜁ);
                        break;
                    case 2:
                        validation.ᜀ(FontKind.ᜂ);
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
                        validation.ᜀ(FontKind.ᜀ);
                        break;
                }

                // Bits 2 and 3 of byte 2 are two flags, and its high nibble (0, 16, …, 112) picks
                // one of eight block kinds.
                validation.ᜁ((data[2] & 4) != 0);
                validation.ᜂ((data[2] & 8) != 0);
                switch (data[2] & 0xF0)
                {
                    case 0:
                        validation.ᜀ(BlockKind.ᜀ);
                        break;
                    case 16:
                        validation.ᜀ(BlockKind.ᜇ);
                        break;
                    case 32:
                        validation.ᜀ(BlockKind.ᜁ);
                        break;
                    case 48:
                        validation.ᜀ(BlockKind.ᜈ);
                        break;
                    case 64:
                        validation.ᜀ(BlockKind.ᜂ);
                        break;
                    case 80:
                        validation.ᜀ(BlockKind.ᜄ);
                        break;
                    case 96:
                        validation.ᜀ(BlockKind.ᜃ);
                        break;
                    case 112:
                        validation.ᜀ(BlockKind.ᜅ);
                        break;
                }

                // A count at offset 4 is followed by that many 16-byte ranges of four ints each;
                // two ranges move the offset from 8 to 40.
                int offset = 4;
                int rangeCount = BitConverter.ToInt32(data, offset);
                offset += 4;
                for (int i = 0; i < rangeCount; i++)
                {
                    CellBounds range = default(CellBounds);
                    range.nxq = BitConverter.ToInt32(data, offset);
                    range.ᜁ = BitConverter.ToInt32(data, offset + 4);
                    range.ᜂ = BitConverter.ToInt32(data, offset + 8);
                    range.ᜃ = BitConverter.ToInt32(data, offset + 12);
                    validation.ᜄ().Add(range);
                    offset += 16;
                }

                // Four strings follow the ranges in a fixed order, each advancing offset.
                validation.ᜅ(PrimitiveReader.ᜂ(data, ref offset));
                validation.ᜇ(PrimitiveReader.ᜂ(data, ref offset));
                validation.ᜆ(PrimitiveReader.ᜂ(data, ref offset));
                validation.ᜂ(PrimitiveReader.ᜂ(data, ref offset));
                // Two byte blocks follow, each a 4-byte length and that many bytes; CheckRange
                // throws before allocating when a block overruns, and offset += length + 4 also
                // skips 4 bytes after each block.
                int length = BitConverter.ToInt32(data, offset);
                CheckRange((long)offset + 4, length);
                validation.ᜁ(new byte[length]);
                offset += 4;
                Array.Copy(data, offset, validation.ᜎ(), 0, length);
                offset += length + 4;
                length = BitConverter.ToInt32(data, offset);
                CheckRange((long)offset + 4, length);
                validation.ᜀ(new byte[length]);
                offset += 4;
                Array.Copy(data, offset, validation.ᜋ(), 0, length);
                offset += length + 4;
                // The anchor for formula text is the range with the smallest nxq. It starts at
                // 1048575 with column 0, so an empty range list keeps those values.
                int topRow = 1048575;
                int leftColumn = 0;
                // The scan runs backwards with a strict comparison, so on a tie the later range in
                // the list wins; for ranges (5, ᜂ 2) then (5, ᜂ 7) the left column is 7.
                for (int index = validation.ᜄ().Count - 1; index >= 0; index--)
                {
                    CellBounds bounds = (CellBounds)validation.ᜄ()[index];
                    if (bounds.nxq < topRow)
                    {
                        topRow = bounds.nxq;
                        leftColumn = bounds.ᜂ;
                    }
                }

                // Both byte blocks are turned into formula text relative to the anchor and stored
                // back on the validation.
                string firstFormula = Cell.ᜀ(context.omn(), validation.ᜎ(), 0, validation.ᜅ(), topRow, leftColumn);
                string secondFormula = Cell.ᜀ(context.omn(), validation.ᜋ(), 0, validation.ᜅ(), topRow, leftColumn);
                validation.ᜁ(firstFormula);
                validation.ᜃ(secondFormula);
            }
            else if (recordType == 574)
            {
                stream.ᜀ(1L);
                return;
            }
            else
            {
                recordSize = stream.ᜃ();
                stream.ᜀ((long)recordSize);
            }
        }
    }

    /// <summary>
    /// Like ReadDataValidations, but each type-1053 record puts its flag bits after the ranges and
    /// formulas, and type 1154 ends the loop.
    /// </summary>
    private void ReadExtendedDataValidations()
    {
        data = source.ᜀ(stream);
        SelectionRanges validations = workbook.gyd();
        while (true)
        {
            recordType = stream.ᜀ();
            if (recordType == 1053)
            {
                data = source.ᜀ(stream);
                Cell validation = new Cell(validations);
                validations.ᜁ(validation);
                byte flags = data[0];
                // Bit 2 of byte 0 decides whether the two formula blocks are present.
                bool hasFormulas = (flags & 4) != 0;
                int offset = 4;
                // The int at 4 and the four bytes after it are skipped, so the range count sits at
                // offset 12.
                BitConverter.ToInt32(data, offset);
                offset += 4;
                offset += 4;
                int rangeCount = BitConverter.ToInt32(data, offset);
                offset += 4;
                for (int i = 0; i < rangeCount; i++)
                {
                    CellBounds range = default(CellBounds);
                    range.nxq = BitConverter.ToInt32(data, offset);
                    range.ᜁ = BitConverter.ToInt32(data, offset + 4);
                    range.ᜂ = BitConverter.ToInt32(data, offset + 8);
                    range.ᜃ = BitConverter.ToInt32(data, offset + 12);
                    validation.ᜄ().Add(range);
                    offset += 16;
                }

                // Eight bytes are skipped, then both lengths are read before both blocks; the
                // checks place the first block right after the two length fields and the second
                // right after the first.
                if (hasFormulas)
                {
                    offset += 4;
                    offset += 4;
                    int firstLength = BitConverter.ToInt32(data, offset);
                    CheckRange((long)offset + 8, firstLength);
                    validation.ᜁ(new byte[firstLength]);
                    offset += 4;
                    int secondLength = BitConverter.ToInt32(data, offset);
                    CheckRange((long)offset + 4 + firstLength, secondLength);
                    validation.ᜀ(new byte[secondLength]);
                    offset += 4;
                    Array.Copy(data, offset, validation.ᜎ(), 0, firstLength);
                    offset += firstLength;
                    Array.Copy(data, offset, validation.ᜋ(), 0, secondLength);
                    offset += secondLength;
                    // The anchor is chosen as in ReadDataValidations: smallest nxq, later range
                    // winning ties.
                    int topRow = 1048575;
                    int leftColumn = 0;
                    for (int index = validation.ᜄ().Count - 1; index >= 0; index--)
                    {
                        CellBounds bounds = (CellBounds)validation.ᜄ()[index];
                        if (bounds.nxq < topRow)
                        {
                            topRow = bounds.nxq;
                            leftColumn = bounds.ᜂ;
                        }
                    }

                    string firstFormula = Cell.ᜀ(context.omn(), validation.ᜎ(), 0, validation.ᜅ(), topRow, leftColumn);
                    string secondFormula = Cell.ᜀ(context.omn(), validation.ᜋ(), 0, validation.ᜅ(), topRow, leftColumn);
                    validation.ᜁ(firstFormula);
                    validation.ᜃ(secondFormula);
                }

                // Whether or not formulas are present, the three flag bytes are read from the
                // current offset, which is where the ranges or the formula blocks ended.
                ReadValidationOptions(offset, validation);
            }
            else if (recordType == 1154)
            {
                stream.ᜀ(1L);
                return;
            }
            else
            {
                recordSize = stream.ᜃ();
                stream.ᜀ((long)recordSize);
            }
        }
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException unless offset and length are both non-negative and the
    /// span fits inside data. The long parameters keep offset + length from overflowing; with a
    /// 50-byte buffer, offset 46 and length 8 reach 54 and throw.
    /// </summary>
    private void CheckRange(long offset, long length)
    {
        if (offset < 0 || length < 0 || offset + length > data.Length)
        {
            throw new ArgumentOutOfRangeException("length");
        }
    }

    /// <summary>
    /// Decodes the same three flag bytes as ReadDataValidations, but from offset, offset + 1 and
    /// offset + 2 of the shared data buffer, with the same mapping and the same values left
    /// unchanged.
    /// </summary>
    private void ReadValidationOptions(int offset, Cell validation)
    {
        switch (data[offset] & 0xF)
        {
            case 0:
                validation.ᜀ(CellDataType3.ᜀ);
                break;
            case 1:
                validation.ᜀ(CellDataType3.ᜁ);
                break;
            case 2:
                validation.ᜀ(CellDataType3.ᜂ);
                break;
            case 3:
                validation.ᜀ(CellDataType3.ᜃ);
                break;
            case 4:
                validation.ᜀ(CellDataType3.ᜄ);
                break;
            case 5:
                validation.ᜀ(CellDataType3.ᜅ);
                break;
            case 6:
                validation.ᜀ(CellDataType3.ᜆ);
                break;
            case 7:
                validation.ᜀ(CellDataType3.ᜇ);
                break;
        }

        switch (data[offset] & 0x70)
        {
            case 0:
                validation.ᜀ(CellFormulaType.ᜁ);
                break;
            case 16:
                validation.ᜀ(CellFormulaType.ᜂ);
                break;
            case 32:
                validation.ᜀ(CellFormulaType.ᜀ);
                break;
        }

        validation.ᜃ((data[offset + 1] & 1) != 0);
        validation.ᜀ((data[offset + 1] & 2) == 0);
        switch (((data[offset + 2] & 3) << 6) + ((data[offset + 1] & 0xFC) >> 2))
        {
            case 1:
                validation.ᜀ(FontKind.ᜁ);
                break;
            case 2:
                validation.ᜀ(FontKind.ᜂ);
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
                validation.ᜀ(FontKind.ᜀ);
                break;
        }

        validation.ᜁ((data[offset + 2] & 4) != 0);
        validation.ᜂ((data[offset + 2] & 8) != 0);
        switch (data[offset + 2] & 0xF0)
        {
            case 0:
                validation.ᜀ(BlockKind.ᜀ);
                break;
            case 16:
                validation.ᜀ(BlockKind.ᜇ);
                break;
            case 32:
                validation.ᜀ(BlockKind.ᜁ);
                break;
            case 48:
                validation.ᜀ(BlockKind.ᜈ);
                break;
            case 64:
                validation.ᜀ(BlockKind.ᜂ);
                break;
            case 80:
                validation.ᜀ(BlockKind.ᜄ);
                break;
            case 96:
                validation.ᜀ(BlockKind.ᜃ);
                break;
            case 112:
                validation.ᜀ(BlockKind.ᜅ);
                break;
        }
    }

    /// <summary>
    /// Reads byte 0 into the format, then six strings from offset 2. Each non-empty string is split
    /// by ReferenceFormatter.ᜁ and its non-null sections are stored by index with a different
    /// setter for each of the six strings, in the order shown.
    /// </summary>
    private void ReadHeaderFooter()
    {
        data = source.ᜀ(stream);
        FormatRecord format = workbook.ᝇ();
        format.ᜀ(data[0]);
        int offset = 2;
        string[] sections;
        // The string reads must all run in order, because each one advances offset to the start of
        // the next; an empty or null string is skipped without affecting the next read.
        string text = PrimitiveReader.ᜂ(data, ref offset);
        if (!string.IsNullOrEmpty(text))
        {
            sections = ReferenceFormatter.ᜁ(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    format.ᜄ(i, sections[i]);
                }
            }
        }

        text = PrimitiveReader.ᜂ(data, ref offset);
        if (!string.IsNullOrEmpty(text))
        {
            sections = ReferenceFormatter.ᜁ(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    format.ᜀ(i, sections[i]);
                }
            }
        }

        text = PrimitiveReader.ᜂ(data, ref offset);
        if (!string.IsNullOrEmpty(text))
        {
            sections = ReferenceFormatter.ᜁ(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    format.ᜃ(i, sections[i]);
                }
            }
        }

        text = PrimitiveReader.ᜂ(data, ref offset);
        if (!string.IsNullOrEmpty(text))
        {
            sections = ReferenceFormatter.ᜁ(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    format.ᜅ(i, sections[i]);
                }
            }
        }

        text = PrimitiveReader.ᜂ(data, ref offset);
        if (!string.IsNullOrEmpty(text))
        {
            sections = ReferenceFormatter.ᜁ(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    format.ᜁ(i, sections[i]);
                }
            }
        }

        text = PrimitiveReader.ᜂ(data, ref offset);
        if (!string.IsNullOrEmpty(text))
        {
            sections = ReferenceFormatter.ᜁ(text);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                {
                    format.ᜂ(i, sections[i]);
                }
            }
        }
    }

    /// <summary>
    /// Reads a 16-byte range at offset 0 and four strings from offset 16, then registers the link
    /// on workbook.gxr() and sets its tooltip.
    /// </summary>
    private void ReadHyperlink()
    {
        data = source.ᜀ(stream);
        CellBounds bounds = PrimitiveReader.ᜄ(data, 0);
        int offset = 16;
        string relationId = PrimitiveReader.ᜂ(data, ref offset);
        string location = PrimitiveReader.ᜂ(data, ref offset);
        string tooltip = PrimitiveReader.ᜂ(data, ref offset);
        // The fourth string is read only to keep the offset in step; its value is discarded.
        PrimitiveReader.ᜂ(data, ref offset);
        // When the first string is a key in builder.ᜄ and the location string is empty, the
        // location is taken from that part's ᜃ.
        if (relationId != null)
        {
            Hashtable parts = builder.ᜄ;
            if (parts != null && parts.ContainsKey(relationId))
            {
                PartEntry part = (PartEntry)parts[relationId];
                if (string.IsNullOrEmpty(location))
                {
                    location = part.ᜃ;
                }
            }
        }

        // The spans are inclusive, so nxq 2 with ᜁ 4 passes a height of 3, and ᜂ equal to ᜃ passes
        // a width of 1.
        int index = workbook.gxr().ᜁ(bounds.nxq, bounds.ᜂ, bounds.ᜁ - bounds.nxq + 1, bounds.ᜃ - bounds.ᜂ + 1, location);
        CellRange2 link = workbook.gxr().ᜁ(index);
        // An empty or null tooltip leaves the link unchanged.
        if (tooltip != null && tooltip.Length != 0)
        {
            link.ᜂ(tooltip);
        }
    }

    /// <summary>
    /// Byte 32 holds the flags that control this record. When bit 2 is clear, the int fields are
    /// applied, and fitToPage chooses between the int at 4 and the pair at 24 and 28.
    /// </summary>
    internal void ReadCellFormat()
    {
        data = source.ᜀ(stream);
        FormatRecord format = workbook.ᝇ();
        if ((data[32] & 4) == 0)
        {
            format.ᜀ((ValueKind3)BitConverter.ToInt32(data, 0));
            if (!fitToPage)
            {
                format.kwc(BitConverter.ToInt32(data, 4));
            }
            else
            {
                format.ᜍ(BitConverter.ToInt32(data, 24));
                format.ᜉ(BitConverter.ToInt32(data, 28));
            }

            format.ᜆ(BitConverter.ToInt32(data, 8));
            format.ᜏ(BitConverter.ToInt32(data, 12));
            // When bit 6 is clear, the FlagKind follows bit 1 inverted: bit 1 set gives 0, clear
            // gives 1.
            if ((data[32] & 0x40) == 0)
            {
                format.ᜀ((FlagKind)((data[32] & 2) != 0 ? 0 : 1));
            }
        }

        // Bit 7 applies the int at 20 and turns ᜆ off, whether or not bit 2 was set.
        if ((data[32] & 0x80) != 0)
        {
            format.kwi(BitConverter.ToInt32(data, 20));
            format.ᜆ(false);
        }

        // Bit 0 selects FormatKind 1 when set and 0 when clear.
        format.ᜀ((FormatKind)((data[32] & 1) == 0 ? 0 : 1));
        format.ᜐ((data[32] & 8) != 0);
        format.ᜏ((data[32] & 0x10) != 0);
        if ((data[32] & 0x20) != 0)
        {
            format.ᜀ(BorderStyle3.ᜀ);
        }

        // If bit 5 of byte 32 and bit 0 of byte 33 are both set, this second call runs last, so
        // BorderStyle3.ᜂ is the value left.
        if ((data[33] & 1) != 0)
        {
            format.ᜀ(BorderStyle3.ᜂ);
        }

        // Bits 1–2 of byte 33 give a value from 0 to 3, and each value maps to its own
        // AttributeKind.
        switch ((data[33] & 6) >> 1)
        {
            case 0:
                format.ᜀ(AttributeKind.ᜂ);
                break;
            case 1:
                format.ᜀ(AttributeKind.ᜀ);
                break;
            case 2:
                format.ᜀ(AttributeKind.ᜁ);
                break;
            case 3:
                format.ᜀ(AttributeKind.ᜃ);
                break;
        }
    }

    /// <summary>
    /// Bits 0–2 of byte 0 are three flags; the fourth is true only when bits 3 and 4 are both set
    /// (0x18, which is 24).
    /// </summary>
    internal void ReadProtectionRecord()
    {
        data = source.ᜀ(stream);
        FormatRecord format = workbook.ᝇ();
        format.ᜁ((data[0] & 1) != 0);
        format.ᜈ((data[0] & 2) != 0);
        format.ᜎ((data[0] & 4) != 0);
        format.ᜅ((data[0] & 0x18) == 24);
    }

    /// <summary>
    /// Six doubles at 8-byte steps from offset 0 are passed to six setters in order.
    /// </summary>
    internal void ReadDoubleRecord()
    {
        data = source.ᜀ(stream);
        FormatRecord format = workbook.ᝇ();
        format.ᜋ(BitConverter.ToDouble(data, 0));
        format.ᜊ(BitConverter.ToDouble(data, 8));
        format.ᜁ(BitConverter.ToDouble(data, 16));
        format.ᜃ(BitConverter.ToDouble(data, 24));
        format.ᜇ(BitConverter.ToDouble(data, 32));
        format.ᜀ(BitConverter.ToDouble(data, 40));
    }

    /// <summary>
    /// The count at offset 0 is an upper bound: the loop stops as soon as a record type other than
    /// 176 is read, and each 176 record adds one item from a range read at offset 0.
    /// </summary>
    internal void ReadStringList()
    {
        data = source.ᜀ(stream);
        int count = BitConverter.ToInt32(data, 0);
        ItemCollection items = workbook.gxf().oww();
        for (int i = 0; i < count; i++)
        {
            recordType = stream.ᜀ();
            if (recordType != 176)
            {
                return;
            }

            data = source.ᜀ(stream);
            items.ᜀ(PrimitiveReader.ᜄ(data, 0));
        }
    }

    /// <summary>
    /// The ushort at 0 is stored, byte 2 sets a flag when it is zero, and each byte at a 4-byte
    /// step from 6 to 62 sets a flag when it equals 1.
    /// </summary>
    private void ReadSheetProtection()
    {
        data = source.ᜀ(stream);
        StyleFlags protection = workbook.gxd();
        protection.ᜀ(BitConverter.ToUInt16(data, 0));
        protection.ᜃ(data[2] == 0);
        protection.irz(data[6] == 1);
        protection.iro(data[10] == 1);
        protection.iru(data[14] == 1);
        protection.ᜎ(data[18] == 1);
        protection.irp(data[22] == 1);
        protection.ᜑ(data[26] == 1);
        protection.ᜀ(data[30] == 1);
        protection.ᜅ(data[34] == 1);
        protection.ᜁ(data[38] == 1);
        protection.ᜇ(data[42] == 1);
        protection.irx(data[46] == 1);
        protection.isa(data[50] == 1);
        protection.irr(data[54] == 1);
        protection.ᜊ(data[58] == 1);
        protection.irv(data[62] == 1);
    }

    /// <summary>
    /// Reads cell records until type 146. Type 0 sets the current row; types 1–11 name their column
    /// at offset 0 and a style at 4, with any value from offset 8. Types 12–18 place the cell one
    /// column right of the previous cell and keep their value at offset 4.
    /// </summary>
    private void ReadSheetData()
    {
        // No byte buffer is fetched for the opening record; the stream is only advanced with
        // ᜀ(1L), as closing records are.
        stream.ᜀ(1L);
        int row = 0;
        int offset = 0;
        // The last cell created; types 12–18, 426 and 427 use it, so they must follow a cell
        // record, or the null reference throws.
        EvaluationContext cell = null;
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 0:
                    // Cells read before any row header go to row 0.
                    row = ReadRowHeader();
                    break;
                case 1:
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    break;
                case 2:
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    // Value types: RK-coded number (2), an error byte through BoolErrorFormatter
                    // (3), a boolean byte (4), a double (5) and an inline string (6).
                    cell.ᜁ((object)DecodeRkNumber(data, 8));
                    break;
                case 3:
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    cell.ᜁ((object)BoolErrorFormatter.ᜁ(data[8]));
                    break;
                case 4:
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    cell.ᜁ(data[8] != 0 ? sprⱠ.heq : sprⱠ.her);
                    break;
                case 5:
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    cell.ᜁ((object)BitConverter.ToDouble(data, 8));
                    break;
                case 6:
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    cell.ᜂ(PrimitiveReader.ᜁ(data, 8));
                    break;
                case 7:
                {
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    int stringIndex = BitConverter.ToInt32(data, 8);
                    // A shared-string index is applied only when it is below the string table's
                    // ᜄ() count; otherwise the cell keeps no value.
                    if (stringIndex < sheet.ᜯ().ᜄ())
                    {
                        sheet.ᜯ().ᜀ(cell, stringIndex);
                    }

                    break;
                }
                // A formula cell with a string result: the string starts at offset 8 and two bytes
                // after it are skipped; the formula length subtracts 14 bytes and two bytes per
                // string character, so a 30-byte buffer with text "ab" gives 12 formula bytes.
                case 8:
                {
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    offset = 8;
                    string text = PrimitiveReader.ᜂ(data, ref offset);
                    offset += 2;
                    byte[] formula = new byte[data.Length - 10 - 4 - text.Length * 2];
                    Array.Copy(data, offset, formula, 0, formula.Length);
                    cell.ᜂ(formula);
                    cell.ᜁ((object)text);
                    break;
                }
                // A formula cell with a double result at offset 8; the formula bytes run from
                // offset 18 to the end.
                case 9:
                {
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    offset = 18;
                    byte[] formula = new byte[data.Length - 18];
                    Array.Copy(data, offset, formula, 0, data.Length - 18);
                    cell.ᜂ(formula);
                    cell.ᜁ((object)BitConverter.ToDouble(data, 8));
                    break;
                }
                // Types 10 and 11 keep a boolean or error byte at 8, and the formula bytes run
                // from offset 11 to the end.
                case 10:
                {
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    offset = 11;
                    byte[] formula = new byte[data.Length - 11];
                    Array.Copy(data, offset, formula, 0, data.Length - 11);
                    cell.ᜂ(formula);
                    cell.ᜁ(data[8] == 1 ? sprⱠ.heq : sprⱠ.her);
                    break;
                }
                case 11:
                {
                    data = source.ᜀ(stream);
                    cell = CreateCell(data, 0, row);
                    offset = 11;
                    byte[] formula = new byte[data.Length - 11];
                    Array.Copy(data, offset, formula, 0, data.Length - 11);
                    cell.ᜂ(formula);
                    cell.ᜁ((object)BoolErrorFormatter.ᜁ(data[8]));
                    break;
                }
                // Same value layouts as types 1–7, shifted four bytes earlier, since these records
                // store only the style word before the value.
                case 12:
                    data = source.ᜀ(stream);
                    cell = CreateNextCell(data, 0, cell);
                    break;
                case 13:
                    data = source.ᜀ(stream);
                    cell = CreateNextCell(data, 0, cell);
                    cell.ᜁ((object)DecodeRkNumber(data, 4));
                    break;
                case 14:
                    data = source.ᜀ(stream);
                    cell = CreateNextCell(data, 0, cell);
                    cell.ᜁ((object)BoolErrorFormatter.ᜁ(data[4]));
                    break;
                case 15:
                    data = source.ᜀ(stream);
                    cell = CreateNextCell(data, 0, cell);
                    cell.ᜁ(data[4] != 0 ? sprⱠ.heq : sprⱠ.her);
                    break;
                case 16:
                    data = source.ᜀ(stream);
                    cell = CreateNextCell(data, 0, cell);
                    cell.ᜁ((object)BitConverter.ToDouble(data, 4));
                    break;
                case 17:
                    data = source.ᜀ(stream);
                    cell = CreateNextCell(data, 0, cell);
                    cell.ᜂ(PrimitiveReader.ᜁ(data, 4));
                    break;
                case 18:
                {
                    data = source.ᜀ(stream);
                    cell = CreateNextCell(data, 0, cell);
                    int stringIndex = BitConverter.ToInt32(data, 4);
                    if (stringIndex < sheet.ᜯ().ᜄ())
                    {
                        sheet.ᜯ().ᜀ(cell, stringIndex);
                    }

                    break;
                }
                case 146:
                    stream.ᜀ(1L);
                    return;
                // Attaches an array formula to the previous cell: the range is read at offset 0,
                // the formula bytes start at 17, and the extra flag on cell.ᝂ() is set afterwards.
                case 426:
                {
                    data = source.ᜀ(stream);
                    CellBounds arrayRange = PrimitiveReader.ᜄ(data, 0);
                    byte[] arrayFormula = new byte[data.Length - 17];
                    Array.Copy(data, 17, arrayFormula, 0, arrayFormula.Length);
                    cell.ᜀ(new RecordSet(arrayRange, true, arrayFormula));
                    cell.ᝂ().ᜁ(true);
                    break;
                }
                // Attaches a shared formula to the previous cell, with the formula bytes starting
                // at 16 and no extra flag set.
                case 427:
                {
                    data = source.ᜀ(stream);
                    CellBounds sharedRange = PrimitiveReader.ᜄ(data, 0);
                    byte[] sharedFormula = new byte[data.Length - 16];
                    Array.Copy(data, 16, sharedFormula, 0, sharedFormula.Length);
                    cell.ᜀ(new RecordSet(sharedRange, false, sharedFormula));
                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes a 32-bit RK value. Bit 1 selects an integer stored in the upper 30 bits, otherwise
    /// those bits are the high half of a double; bit 0 divides the result by 100.
    /// </summary>
    private double DecodeRkNumber(byte[] buffer, int index)
    {
        int rk = BitConverter.ToInt32(buffer, index);
        double value;
        if ((rk & 2) == 0)
        {
            // Clearing the two flag bits and placing the word in bytes 4–7 makes it the double's
            // high word on a little-endian host, with the low word zero.
            int bits = rk - (rk & 3);
            byte[] bytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        }
        else
        {
            // An arithmetic shift keeps the sign; rk 503 (125 shifted left by 2, plus 3) gives
            // 125, and bit 0 then turns it into 1.25.
            value = rk >> 2;
        }

        if ((rk & 1) != 0)
        {
            value /= 100d;
        }

        return value;
    }

    /// <summary>
    /// Places the cell in previous's row (kdy()) at column previous.ᜧ() + 1; the style comes from
    /// the word at index, so previous must not be null.
    /// </summary>
    private EvaluationContext CreateNextCell(byte[] buffer, int index, EvaluationContext previous)
    {
        // Only the low 24 bits of the style word index wkt; the top byte is ignored.
        int styleIndex = (int)pivotCache.wkt[BitConverter.ToInt32(buffer, index) & 0xFFFFFF];
        EvaluationContext cell = sheet.ᜇ().ᜀ(previous.kdy(), previous.ᜧ() + 1, false, false, false);
        cell.ᜀ(styleIndex);
        return cell;
    }

    /// <summary>
    /// Reads the column at index and the style word at index + 4, masked to 24 bits like in
    /// CreateNextCell, and creates the cell in the given row.
    /// </summary>
    private EvaluationContext CreateCell(byte[] buffer, int index, int row)
    {
        int column = BitConverter.ToInt32(buffer, index);
        int styleIndex = (int)pivotCache.wkt[BitConverter.ToInt32(buffer, index + 4) & 0xFFFFFF];
        EvaluationContext cell = sheet.ᜇ().ᜀ(row, column, false, false, false);
        cell.ᜀ(styleIndex);
        return cell;
    }

    /// <summary>
    /// Reads the row number at 0, the ushort at 8 and flag bits from byte 11, and returns the row
    /// so later cell records use it.
    /// </summary>
    private int ReadRowHeader()
    {
        data = source.ᜀ(stream);
        int row = BitConverter.ToInt32(data, 0);
        sprᴟ rowInfo = sheet.ᜇ().ᜀ(row, false, false);
        rowInfo.ᜀ(BitConverter.ToUInt16(data, 8));
        rowInfo.ᜀ((byte)(data[11] & 7));
        rowInfo.ᜀ((data[11] & 8) != 0);
        rowInfo.ᜄ((data[11] & 0x10) != 0);
        // Bits 0–2 of byte 11 are a 3-bit value and bits 3, 4 and 6 set flags directly, but this
        // flag is true when bit 5 is clear.
        rowInfo.ᜂ((data[11] & 0x20) == 0);
        rowInfo.ᜃ((data[11] & 0x40) != 0);
        // The style at offset 4 is remapped only when qrn() reports true after the flags are set;
        // unlike cells, the whole int is used as the wkt index without masking.
        if (rowInfo.qrn())
        {
            rowInfo.ᜁ((int)pivotCache.wkt[BitConverter.ToInt32(data, 4)]);
        }

        return row;
    }

    /// <summary>
    /// Applies width, style, hidden, outline level and collapsed state to each column from
    /// firstColumn to lastColumn; if firstColumn exceeds lastColumn, no column is touched.
    /// </summary>
    private void ReadColumnInfo()
    {
        data = source.ᜀ(stream);
        int firstColumn = BitConverter.ToInt32(data, 0);
        int lastColumn = BitConverter.ToInt32(data, 4);
        int width = BitConverter.ToInt32(data, 8);
        int styleIndex = BitConverter.ToInt32(data, 12);
        // The whole int at 12 indexes wkt, so an index outside the table throws.
        styleIndex = (int)pivotCache.wkt[styleIndex];
        bool isHidden = (data[16] & 1) != 0;
        bool collapsed = (data[17] & 0x10) != 0;
        int outlineLevel = data[17] & 7;
        RowList columns = workbook.gxf().ᜰ();
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            Track track;
            // Below 16383 each column gets its own track from columns.ᜇ; otherwise one track is
            // created with columns.ᜀ(), placed at the first column, and the method returns after
            // that one pass.
            if (lastColumn < 16383)
            {
                track = columns.ᜇ(column);
            }
            else
            {
                track = columns.ᜀ();
                track.SetSlot(column);
            }

            track.SetCode(styleIndex);
            int padding = context.omn().jwt();
            context.omn().ᝃ();
            // The stored width minus context.omn().jwt() is divided by 256, so 2560 with a result
            // of 0 gives 10.
            track.SetRatio((width - padding) / 256d);
            if (isHidden)
            {
                track.Activate(true);
            }

            track.SetMode((byte)outlineLevel);
            track.SetLocked(collapsed);
            if (lastColumn >= 16383)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Reads sheet-level flags, a colour, two positions and a string, and stores fitToPage for the
    /// later call to ReadCellFormat.
    /// </summary>
    private void ReadSheetProperties()
    {
        bool isAutomaticColor = false;
        data = source.ᜀ(stream);
        fitToPage = (data[1] & 1) != 0;
        workbook.ᜃ((data[1] & 4) != 0);
        extraPropertyFlag = (data[2] & 1) != 0;
        // The colour at offset 3 is applied only when ReadCellValue does not report it as
        // automatic and tabColor.ᜁ() is false.
        ColorSpec tabColor = ReadCellValue(data, 3, out isAutomaticColor);
        if (!isAutomaticColor && !tabColor.ᜁ())
        {
            workbook.ᜁ(tabColor.ᜂ(context));
        }

        // Ints at 11 and 15 are applied only when they differ from -1.
        int syncPosition = BitConverter.ToInt32(data, 11);
        if (syncPosition != -1)
        {
            workbook.ᜁ(syncPosition);
        }

        syncPosition = BitConverter.ToInt32(data, 15);
        if (syncPosition != -1)
        {
            workbook.ᜇ(syncPosition);
        }

        workbook.ᜅ(PrimitiveReader.ᜁ(data, 19));
    }

    /// <summary>
    /// Creates a PropertyRecord and registers it on the workbook, then reads view (137), pane (151)
    /// and selection (152) records until type 134.
    /// </summary>
    private void ReadSheetViews()
    {
        // As in ReadSheetData, no byte buffer is fetched for the opening record; the stream is
        // only advanced.
        stream.ᜀ(1L);
        PropertyRecord views = new PropertyRecord(workbook);
        workbook.ᜀ(views);
        while (true)
        {
            recordType = stream.ᜀ();
            switch (recordType)
            {
                case 134:
                    stream.ᜀ(1L);
                    return;
                // Bits 1–6 of byte 0 and bit 0 of byte 1 become seven flags, followed by ints at
                // 6, 10 and 14 and an Int16 at 18.
                case 137:
                    data = source.ᜀ(stream);
                    workbook.ᜊ((data[0] & 2) != 0);
                    workbook.ᜌ((data[0] & 4) != 0);
                    workbook.ᜋ((data[0] & 8) != 0);
                    workbook.ᜄ((data[0] & 0x10) != 0);
                    workbook.ᜂ((data[0] & 0x20) != 0);
                    workbook.ᜍ((data[0] & 0x40) != 0);
                    workbook.ᜃ((data[1] & 1) != 0);
                    workbook.ᜁ(BitConverter.ToInt32(data, 6));
                    workbook.ᜇ(BitConverter.ToInt32(data, 10));
                    workbook.ᜉ(BitConverter.ToInt32(data, 14));
                    workbook.ᜈ((int)BitConverter.ToInt16(data, 18));
                    break;
                // The doubles at 0 and 8 are truncated to ints, and the int at 24 is cut down to a
                // byte.
                case 151:
                {
                    data = source.ᜀ(stream);
                    CellFont pane = workbook.ᜁ();
                    pane.ᜂ((int)BitConverter.ToDouble(data, 0));
                    pane.ᜅ((int)BitConverter.ToDouble(data, 8));
                    pane.ᜄ(BitConverter.ToInt32(data, 16));
                    pane.ᜃ(BitConverter.ToInt32(data, 20));
                    pane.ᜀ((byte)BitConverter.ToInt32(data, 24));
                    workbook.ᜁ((data[28] & 1) != 0);
                    break;
                }
                // Each selection record adds a new entry to views, so they keep the order in which
                // they appear in the stream.
                case 152:
                {
                    data = source.ᜀ(stream);
                    ChartPoint selection = new ChartPoint(BitConverter.ToInt32(data, 0));
                    selection.ᜀ(BitConverter.ToInt32(data, 4));
                    selection.ᜁ(BitConverter.ToInt32(data, 8));
                    selection.ᜂ(BitConverter.ToInt32(data, 12));
                    selection.ᜀ(PrimitiveReader.ᜃ(data, 16));
                    views.Add(selection);
                    break;
                }
                default:
                    recordSize = stream.ᜃ();
                    stream.ᜀ((long)recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the default column width from the ushort at 4, then a width derived from two context
    /// values, then the row height and the bytes at 10 and 11.
    /// </summary>
    private void ReadFormatInfo()
    {
        data = source.ᜀ(stream);
        ushort defaultColumnChars = BitConverter.ToUInt16(data, 4);
        // A value of 8 leaves the sheet's width setting untouched; any other value, 0 included, is
        // converted.
        if (defaultColumnChars != 8)
        {
            // The count times 8 gives pixels; below 12 the width is pixels / 12, otherwise (pixels
            // − 5) / 7, so 10 gives 80 pixels and 75 / 7 ≈ 10.71.
            int pixels = defaultColumnChars * 8;
            double columnWidth;
            if (pixels < 12)
            {
                columnWidth = pixels / 12d;
            }
            else
            {
                columnWidth = (pixels - 5) / 7d;
            }

            workbook.gxf().ᜃ(columnWidth);
        }

        // Integer division rounds up to the next multiple of 8: with ᝎ() = 7 and ᝃ() = 5, (56 + 5)
        // / 8 = 7, plus 1, times 8 is 64, and (64 − 5) / 7 ≈ 8.43.
        int defaultPixels = ((context.omn().ᝎ() * 8 + context.omn().ᝃ()) / 8 + 1) * 8;
        double defaultWidth = ((double)defaultPixels - (double)context.omn().ᝃ()) / context.omn().ᝎ();
        workbook.gxf().ᜰ().ᜀ(defaultWidth);
        // When bit 1 of byte 8 is set, the row height is forced to 0.
        int rowHeight = BitConverter.ToUInt16(data, 6);
        if ((data[8] & 2) != 0)
        {
            rowHeight = 0;
        }

        workbook.gxf().ovs = rowHeight;
        workbook.gxf().ᜀ(data[10]);
        workbook.gxf().ᜂ(data[11]);
    }

    /// <summary>
    /// Decodes a colour whose type is in buffer[index]. Types 0, 3 and 1 with an index of 64 or
    /// more return the result with ᜁ(true). Type 1 below 64 is looked up through
    /// context.omn().jvz(), type 2 builds an RGB int, and any other type also sets isAutomatic.
    /// </summary>
    internal ColorSpec ReadCellValue(byte[] buffer, int index, out bool isAutomatic)
    {
        CellHorizontalAlign kind = CellHorizontalAlign.ᜀ;
        isAutomatic = false;
        ColorSpec result = new ColorSpec(false);
        byte colorType = buffer[index];
        switch (colorType)
        {
            case 0:
                result.ᜁ(true);
                return result;
            case 1:
                if (buffer[index + 1] < 64)
                {
                    result.ᜀ(kind, context.omn().jvz().ᜂ(buffer[index + 1]));
                    return result;
                }

                result.ᜁ(true);
                return result;
            case 2:
                // The three colour bytes start four bytes after the type byte and are combined
                // high byte first, so 0x12, 0x34, 0x56 give 0x123456.
                index += 4;
                result.ᜀ(kind, (buffer[index] << 16) + (buffer[index + 1] << 8) + buffer[index + 2]);
                return result;
            case 3:
                result.ᜁ(true);
                return result;
            // Only this branch reports isAutomatic; types 0 to 3 leave it false even when ᜁ(true)
            // is set.
            default:
                isAutomatic = true;
                result.ᜁ(true);
                return result;
        }
    }
}
