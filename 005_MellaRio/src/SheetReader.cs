/*
 * Rebuilds a list object, its columns, formatting and auto filter from a stream of typed records,
 * where each type number is read with the stream's method_0. Read dispatches on the type until it
 * reaches type 344. Each handler loads a record body through the source's method_0 and decodes
 * values at fixed byte offsets with BitConverter. Nested handlers loop over their own child
 * records until a closing type, then call method_8(1) on the stream. All handlers share the
 * recordType, data and listObject fields, so the column, formatting and auto filter handlers write
 * into whichever list object was read last.
 */
using System;

internal partial class SheetReader
{
    private Workbook2 workbook;

    private RecordSource source;

    private RecordStream stream;

    private Worksheet4 sheet;

    private BindingWrapper binding;

    private ContextWrapper contextWrapper;

    /// <summary>
    /// Type of the record being handled. Every nested loop overwrites it and leaves it at its own
    /// closing type, so callers always read a fresh type after a handler returns.
    /// </summary>
    private int recordType;

    /// <summary>
    /// Body of the most recent record. Each nested read replaces it, so a handler must take every
    /// value it needs from it before calling another handler.
    /// </summary>
    private byte[] data;

    private int recordLength;

    private Worksheet3 worksheet;

    /// <summary>
    /// Set by each type 343 record or through CurrentMethod. Types 345, 513 and 161 write into this
    /// object, so one of those two must set it first.
    /// </summary>
    private ListObject2 listObject;

    public ListObject2 CurrentMethod
    {
        get
        {
            return listObject;
        }
        set
        {
            listObject = value;
        }
    }

    internal SheetReader(RecordSource recordSource)
    {
        source = recordSource;
        workbook = recordSource.class1580_0;
        contextWrapper = recordSource.class2779_0;
    }

    /// <summary>
    /// Takes the sheet from the binding and the first record type, then handles records until type
    /// 344. At that point it calls method_8(1) and returns. Nothing else ends the loop.
    /// </summary>
    internal void Read(BindingWrapper bindingWrapper, RecordStream recordStream)
    {
        binding = bindingWrapper;
        sheet = bindingWrapper.class1583_0;
        worksheet = sheet.method_10();
        stream = recordStream;
        recordType = stream.method_0();
        while (true)
        {
            switch (recordType)
            {
                case 343:
                    ReadListObject();
                    break;
                case 345:
                    ReadColumns();
                    break;
                case 344:
                    stream.method_8(1L);
                    return;
                case 513:
                    ReadFormatting();
                    break;
                case 161:
                    ReadAutoFilter();
                    break;
                default:
                    // An unhandled type is stepped over: method_1 gives the body length and
                    // method_8 advances by it.
                    recordLength = stream.method_1();
                    stream.method_8(recordLength);
                    break;
            }
            recordType = stream.method_0();
        }
    }
    /// <summary>
    /// Decodes a list object record: a cell area at offset 0, ints at offsets 16 to 60, a flag byte
    /// at 32, then three strings from offset 64. The new object is added to the sheet's method_50
    /// collection before most of its fields are filled.
    /// </summary>
    private void ReadListObject()
    {
        data = source.method_0(stream);
        CellArea2 area = BinaryHelper.smethod_1(data, 0);
        listObject = new ListObject2(sheet.method_50());
        listObject.SetTop(area.StartRow);
        listObject.SetLeft(area.StartColumn);
        listObject.SetBottom(area.EndRow);
        listObject.SetRight(area.EndColumn);
        sheet.method_50().method_12(listObject);
        int sourceKind = BitConverter.ToInt32(data, 16);
        listObject.SetSourceKind(EnumConverter.smethod_26(sourceKind));
        int index = BitConverter.ToInt32(data, 20);
        listObject.UpdateIndex(index);
        int outlineState = BitConverter.ToInt32(data, 24);
        // A zero outline state leaves the object's existing value unchanged.
        if (outlineState != 0)
        {
            listObject.SetOutlineState(outlineState);
        }
        // Bits 0x01, 0x02, 0x08 and 0x10 of byte 32 each map to one flag. Bit 0x04 is not read.
        byte flags = data[32];
        listObject.SetSorted((flags & 1) != 0);
        listObject.SetDirty((flags & 2) != 0);
        listObject.SetExpanded((flags & 8) != 0);
        listObject.SetCalculated((flags & 0x10) != 0);
        int pendingState = BitConverter.ToInt32(data, 28);
        // A zero pending state clears the sorted flag that bit 0x01 set above, so this check must
        // run after the flags. For example, flags 0x01 with pending state 0 ends with sorted
        // false.
        if (pendingState != 0)
        {
            listObject.SetPendingState(pendingState);
        }
        else
        {
            listObject.SetSorted(false);
        }
        // Six ints, four bytes apart at offsets 36 to 56, fill slots 0 to 5 of the array from
        // GetNeighborIndexes.
        listObject.GetNeighborIndexes()[0] = BitConverter.ToInt32(data, 36);
        listObject.GetNeighborIndexes()[1] = BitConverter.ToInt32(data, 40);
        listObject.GetNeighborIndexes()[2] = BitConverter.ToInt32(data, 44);
        listObject.GetNeighborIndexes()[3] = BitConverter.ToInt32(data, 48);
        listObject.GetNeighborIndexes()[4] = BitConverter.ToInt32(data, 52);
        listObject.GetNeighborIndexes()[5] = BitConverter.ToInt32(data, 56);
        listObject.SetCacheIndex(BitConverter.ToInt32(data, 60));
        // The strings begin right after the cache index at 60. Each smethod_5 call moves offset
        // past the string it read, so the three reads must stay in this order.
        int offset = 64;
        string name = BinaryHelper.smethod_5(data, ref offset);
        // A null or empty name or display name leaves the object's current value alone. The
        // caption below is always assigned, even when it is null or empty.
        if (name != null && name.Length > 0)
        {
            listObject.SetName(name);
        }
        string displayName = BinaryHelper.smethod_5(data, ref offset);
        if (displayName != null && displayName.Length > 0)
        {
            listObject.SetDisplayName(displayName);
        }
        listObject.SetCaption(BinaryHelper.smethod_5(data, ref offset));
    }
    /// <summary>
    /// Replaces the list object's columns with a new AttributeList. It then reads child records
    /// until type 346. Each type 347 child becomes a column numbered from 0 in the order read, and
    /// other children are skipped by length.
    /// </summary>
    private void ReadColumns()
    {
        data = source.method_0(stream);
        BitConverter.ToInt32(data, 0);
        listObject.SetColumns(new AttributeList(listObject));
        int columnIndex = 0;
        recordType = stream.method_0();
        while (recordType != 346)
        {
            switch (recordType)
            {
                case 347:
                    ReadColumn(columnIndex);
                    columnIndex++;
                    break;
                default:
                    recordLength = stream.method_1();
                    stream.method_8(recordLength);
                    break;
            }
            recordType = stream.method_0();
        }
        // Consumes the closing record with method_8(1), the same step Read takes for 344.
        stream.method_8(1L);
    }
    /// <summary>
    /// Builds one column. The name is read first, from offset 24, and the column is added to the
    /// collection before its fixed fields at offsets 0 to 20 are set. The caption and the formula
    /// follow the name, continuing from the offset the name left. Child records up to type 348 may
    /// carry byte payloads.
    /// </summary>
    private void ReadColumn(int columnIndex)
    {
        data = source.method_0(stream);
        int offset = 24;
        string name = BinaryHelper.smethod_5(data, ref offset);
        AttributeItem column = new AttributeItem(listObject.GetColumns(), name, columnIndex);
        listObject.GetColumns().method_6(column);
        column.int_5 = BitConverter.ToInt32(data, 0);
        ImageFormat2 format = EnumConverter.smethod_28(BitConverter.ToInt32(data, 4));
        column.method_12(format);
        column.int_3[0] = BitConverter.ToInt32(data, 8);
        column.int_3[1] = BitConverter.ToInt32(data, 12);
        column.int_3[2] = BitConverter.ToInt32(data, 16);
        column.method_31(BitConverter.ToInt32(data, 20));
        string caption = BinaryHelper.smethod_5(data, ref offset);
        // The same caption string is passed to both method_6 and method_5.
        column.method_6(caption);
        column.method_5(caption);
        string formula = BinaryHelper.smethod_5(data, ref offset);
        column.method_26(formula);
        recordType = stream.method_0();
        while (recordType != 348)
        {
            switch (recordType)
            {
                case 352:
                    data = source.method_0(stream);
                    // The payload is an int length at offset 1 followed by the bytes from offset
                    // 5. The check keeps the copy inside the body. For example, with a 20-byte
                    // body a length of 15 is copied, while 16 or any negative length throws
                    // ArgumentOutOfRangeException.
                    int length = BitConverter.ToInt32(data, 1);
                    if (length < 0 || length > data.Length - 5)
                    {
                        throw new ArgumentOutOfRangeException(nameof(length));
                    }
                    // Type 352 fills byte_1 and type 351 fills byte_0. A repeated record of either
                    // type replaces the earlier array.
                    column.byte_1 = new byte[length];
                    Array.Copy(data, 5, column.byte_1, 0, length);
                    break;
                case 351:
                    data = source.method_0(stream);
                    length = BitConverter.ToInt32(data, 1);
                    if (length < 0 || length > data.Length - 5)
                    {
                        throw new ArgumentOutOfRangeException(nameof(length));
                    }
                    column.byte_0 = new byte[length];
                    Array.Copy(data, 5, column.byte_0, 0, length);
                    break;
                default:
                    recordLength = stream.method_1();
                    stream.method_8(recordLength);
                    break;
            }
            recordType = stream.method_0();
        }
        stream.method_8(1L);
    }
    /// <summary>
    /// Sets four flags from the low four bits of byte 0. It reads the number format text with
    /// smethod_9 from offset 2, so byte 1 is not used.
    /// </summary>
    private void ReadFormatting()
    {
        data = source.method_0(stream);
        byte flags = data[0];
        listObject.SetReadOnly((flags & 1) != 0);
        listObject.SetHighlighted((flags & 2) != 0);
        listObject.SetCollapsed((flags & 4) != 0);
        listObject.SetProtected((flags & 8) != 0);
        listObject.SetNumberFormatText(BinaryHelper.smethod_9(data, 2));
    }
    /// <summary>
    /// Gets the list object's auto filter and passes it the ints at offsets 0, 8 and 12 through
    /// method_5. It then reads each type 163 child as a filter item until type 162, and skips other
    /// children by length.
    /// </summary>
    private void ReadAutoFilter()
    {
        data = source.method_0(stream);
        AutoFilter2 autoFilter = listObject.GetAutoFilter();
        int first = BitConverter.ToInt32(data, 0);
        BitConverter.ToInt32(data, 4);
        int second = BitConverter.ToInt32(data, 8);
        int third = BitConverter.ToInt32(data, 12);
        autoFilter.method_5(first, second, third);
        recordType = stream.method_0();
        while (recordType != 162)
        {
            if (recordType == 163)
            {
                ReadFilterItem(autoFilter);
            }
            else
            {
                recordLength = stream.method_1();
                stream.method_8(recordLength);
            }
            recordType = stream.method_0();
        }
        stream.method_8(1L);
    }
    /// <summary>
    /// Reads one filter column: the column number at offset 0 and two flags from byte 4. Child
    /// records follow until type 164, and each recognized child builds a fresh AutoFilterItem with
    /// a matching AutoFilterType. Only the item from the last such child is added to the filter's
    /// method_32 collection. If no child builds one, nothing is added.
    /// </summary>
    private void ReadFilterItem(AutoFilter2 autoFilter)
    {
        data = source.method_0(stream);
        int column = BitConverter.ToInt32(data, 0);
        bool firstFlag = (data[4] & 1) == 1;
        // The second flag is inverted and is true when bit 0x02 is clear. So a byte of 0x01 gives
        // true for both flags, and 0x02 gives false for both.
        bool secondFlag = (data[4] & 2) == 0;
        AutoFilterItem item = null;
        recordType = stream.method_0();
        while (recordType != 164)
        {
            switch (recordType)
            {
                // Types 172 and 165 read no body here, because ReadConditions and ReadFilterList
                // load their own header record from the stream.
                case 172:
                    {
                        item = new AutoFilterItem(autoFilter.method_32(), column, firstFlag, secondFlag);
                        item.method_9(AutoFilterType.const_1);
                        FilterConditionCollection conditions = new FilterConditionCollection();
                        item.method_7(conditions);
                        ReadConditions(conditions);
                        break;
                    }
                case 171:
                    {
                        data = source.method_0(stream);
                        item = new AutoFilterItem(autoFilter.method_32(), column, firstFlag, secondFlag);
                        item.method_9(AutoFilterType.const_2);
                        ConstantInstruction instruction = new ConstantInstruction();
                        item.method_7(instruction);
                        int operation = BitConverter.ToInt32(data, 0);
                        instruction.method_2(EnumConverter.smethod_17(operation));
                        // When byte 4 is 1, the double at offset 13 is also applied. The double at
                        // offset 5 is always applied.
                        bool hasSecondValue = data[4] == 1;
                        double firstValue = BitConverter.ToDouble(data, 5);
                        double secondValue = BitConverter.ToDouble(data, 13);
                        if (hasSecondValue)
                        {
                            instruction.method_6(secondValue);
                        }
                        instruction.method_4(firstValue);
                        break;
                    }
                case 170:
                    {
                        data = source.method_0(stream);
                        item = new AutoFilterItem(autoFilter.method_32(), column, firstFlag, secondFlag);
                        item.method_9(AutoFilterType.const_5);
                        bool top = (data[0] & 1) != 0;
                        bool percent = (data[0] & 2) != 0;
                        bool hasCount = (data[0] & 4) != 0;
                        double countValue = BitConverter.ToDouble(data, 1);
                        double filterValue = BitConverter.ToDouble(data, 9);
                        // The count defaults to 10 unless bit 0x04 of byte 0 is set. In that case
                        // the double at offset 1 is truncated by the cast, so 7.9 becomes 7.
                        int count = 10;
                        if (hasCount)
                        {
                            count = (int)countValue;
                        }
                        ErrorCellValue topItems = new ErrorCellValue(top, percent, count);
                        item.method_7(topItems);
                        // Any exception from applying the double at offset 9 is swallowed, so the
                        // item keeps its top, percent and count settings.
                        try
                        {
                            topItems.method_9(filterValue);
                        }
                        catch
                        {
                        }
                        break;
                    }
                case 169:
                    {
                        data = source.method_0(stream);
                        int kind = BitConverter.ToInt32(data, 0);
                        int value = BitConverter.ToInt32(data, 4);
                        item = new AutoFilterItem(autoFilter.method_32(), column, firstFlag, secondFlag);
                        item.method_9(AutoFilterType.const_4);
                        CallInstruction call = new CallInstruction(item);
                        item.method_7(call);
                        call.method_2(EnumConverter.smethod_14(kind));
                        call.method_4(value);
                        break;
                    }
                case 168:
                    {
                        data = source.method_0(stream);
                        item = new AutoFilterItem(autoFilter.method_32(), column, firstFlag, secondFlag);
                        item.method_9(AutoFilterType.const_0);
                        BooleanCellValue colorValue = new BooleanCellValue(item);
                        item.method_7(colorValue);
                        // The boolean is true only when byte 4 is 1. The int at offset 0 goes to
                        // method_5.
                        colorValue.method_3(data[4] == 1);
                        colorValue.method_5(BitConverter.ToInt32(data, 0));
                        break;
                    }
                case 165:
                    {
                        item = new AutoFilterItem(autoFilter.method_32(), column, firstFlag, secondFlag);
                        item.method_9(AutoFilterType.const_3);
                        FilterList list = new FilterList();
                        item.method_7(list);
                        ReadFilterList(list);
                        break;
                    }
                default:
                    recordLength = stream.method_1();
                    stream.method_8(recordLength);
                    break;
            }
            recordType = stream.method_0();
        }
        // Steps past the 164 closing record and then adds the last item built, if there is one.
        stream.method_8(1L);
        if (item != null)
        {
            autoFilter.method_32().method_4(item);
        }
    }
    /// <summary>
    /// The header byte sets MatchAll, which is true only for the value 1. Each type 174 record up
    /// to type 173 becomes one FilterCondition, added to the collection before its operator and
    /// value are set.
    /// </summary>
    private void ReadConditions(FilterConditionCollection conditions)
    {
        data = source.method_0(stream);
        bool matchAll = data[0] == 1;
        conditions.MatchAll = matchAll;
        recordType = stream.method_0();
        while (recordType != 173)
        {
            if (recordType == 174)
            {
                data = source.method_0(stream);
                byte valueType = data[0];
                byte operation = data[1];
                FilterCondition condition = new FilterCondition();
                conditions.Add(condition);
                condition.Operator = EnumConverter.smethod_19(operation);
                // Value type 6 means a text value, read with smethod_9 from offset 10. Any other
                // type takes the double at offset 2.
                if (valueType == 6)
                {
                    string text = BinaryHelper.smethod_9(data, 10);
                    condition.Value = text;
                }
                else
                {
                    condition.Value = BitConverter.ToDouble(data, 2);
                }
            }
            recordType = stream.method_0();
        }
        stream.method_8(1L);
    }
    /// <summary>
    /// The header sets AllowNull only when byte 0 is 1 and never clears it. The description comes
    /// from the int at offset 4. Children up to type 166 follow: type 167 adds a string read from
    /// offset 0, and type 175 adds a date and time entry.
    /// </summary>
    private void ReadFilterList(FilterList list)
    {
        data = source.method_0(stream);
        if (data[0] == 1)
        {
            list.AllowNull = true;
        }
        int kind = BitConverter.ToInt32(data, 4);
        list.description = EnumConverter.smethod_16(kind);
        recordType = stream.method_0();
        while (recordType != 166)
        {
            switch (recordType)
            {
                case 167:
                    {
                        data = source.method_0(stream);
                        int offset = 0;
                        string text = BinaryHelper.smethod_5(data, ref offset);
                        list.AddString(text);
                        break;
                    }
                case 175:
                    {
                        data = source.method_0(stream);
                        DateTimeCondition condition = new DateTimeCondition();
                        list.AddEntry(condition);
                        // Six 16-bit parts sit at offsets 0 to 10, and the precision is an int at
                        // offset 20, so bytes 12 to 19 are not read.
                        condition.Year = BitConverter.ToInt16(data, 0);
                        condition.Month = BitConverter.ToInt16(data, 2);
                        condition.Day = BitConverter.ToInt16(data, 4);
                        condition.Hour = BitConverter.ToInt16(data, 6);
                        condition.Minute = BitConverter.ToInt16(data, 8);
                        condition.Second = BitConverter.ToInt16(data, 10);
                        condition.Precision = EnumConverter.smethod_21(BitConverter.ToInt32(data, 20));
                        break;
                    }
                default:
                    recordLength = stream.method_1();
                    stream.method_8(recordLength);
                    break;
            }
            recordType = stream.method_0();
        }
        stream.method_8(1L);
    }
}
