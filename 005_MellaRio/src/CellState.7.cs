/*
 * Groups a row or column pivot field by date parts, undoes that grouping, and serializes the pivot
 * cache as a sequence of binary records. BuildRecords turns the field's cache definition into a
 * ranged group and, for each extra date part, adds a hidden companion field with its own grouped
 * definition; ResetView strips the range again. WriteCache emits either stored raw blobs or, in a
 * fixed order, the definition, per-field items, shared value tables, arrays, format rules, source
 * and extra info, then the FormulaHost records. CriterionFilter compares a number, or a value
 * converted to one, against a fixed threshold.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class CellState
{
    /// <summary>
    /// Precondition: record is on the row or column axis. A null groupTypes leaves everything
    /// untouched, but a non-null list is changed in place, with Range removed and the rest sorted.
    /// Days alone uses step as the interval; any other set makes the smallest remaining part the
    /// record's own grouping and builds one companion field for each further part.
    /// </summary>
    public void BuildRecords(CellRecord9 record, DateTime start, DateTime end, ArrayList groupTypes, int step)
    {
        if (record == null)
        {
            throw new ArgumentException("");
        }
        if (record.Axis != FlagSet.Column && record.Axis != FlagSet.Row)
        {
            throw new ArgumentException("");
        }
        if (groupTypes == null)
        {
            return;
        }

        CacheDefinition definition = record.Definition;
        definition.SetGrouped(true);
        // range and definition.Range are the same new SxRng, so later writes through
        // record.Definition.Range and through range reach one object.
        definition.Range = new SxRng(definition);
        SxRng range = definition.Range;
        range.AutoStart = false;
        range.AutoEnd = false;
        range.FieldIndex = record.Index;
        // Both bounds go through the same invariant-culture text, which feeds the order check, the
        // parsed Start and End, and every BuildGroupItems call.
        string startText = start.ToString("", CultureInfo.InvariantCulture);
        string endText = end.ToString("", CultureInfo.InvariantCulture);
        // The end must not sort before the start when the two texts are compared; equal texts
        // pass.
        if (endText.CompareTo(startText) < 0)
        {
            throw new ArgumentException("");
        }
        // If parsing fails, Start and End keep the values the SxRng constructor gave them, and
        // grouping still continues.
        try
        {
            record.Definition.Range.Start = DateTime.Parse(startText);
            record.Definition.Range.End = DateTime.Parse(endText);
        }
        catch (Exception)
        {
        }

        // Range is removed so it is never treated as a date part; after Sort the list is ordered
        // by enum value and groupTypes[0] is the smallest.
        if (groupTypes.Contains(FieldType2.Range))
        {
            groupTypes.Remove(FieldType2.Range);
        }
        groupTypes.Sort();

        object[] values;
        if (groupTypes.Count == 1 && (FieldType2)groupTypes[0] == FieldType2.Days)
        {
            // Step must lie in 1..32767, so 7 passes while 0 and 32768 are rejected.
            if (step <= 0)
            {
                throw new ArgumentException("");
            }
            if (step >= 32768)
            {
                throw new ArgumentException("");
            }
            record.Definition.Range.Step = step;
            range.GroupBy = FieldType2.Days;
            range.Items = new ArrayList();
            // A fresh RecordSetBuilder replaces the old record set before the items are rebuilt,
            // and RefreshItems then UpdateLayout run only after Items is filled.
            record.Records = new RecordSetBuilder(record);
            values = definition.BuildGroupItems(startText, endText, groupTypes, step, FieldType2.Days);
            foreach (object value in values)
            {
                CacheValue item = new CacheValue();
                item.Value = value;
                range.Items.Add(item);
            }
            record.RefreshItems();
            record.UpdateLayout();
            return;
        }

        FieldType2 groupType = (FieldType2)groupTypes[0];
        range.GroupBy = groupType;
        range.Items = new ArrayList();
        record.Records = new RecordSetBuilder(record);
        // Step 0 is passed here, so only the Days-alone branch carries the caller's step.
        values = definition.BuildGroupItems(startText, endText, groupTypes, 0d, groupType);
        foreach (object value in values)
        {
            CacheValue item = new CacheValue();
            item.Value = value;
            range.Items.Add(item);
        }
        record.RefreshItems();
        record.UpdateLayout();

        // Each further part gets a new field appended to Values(), with Index set to its position,
        // then inserted at position 0 of the record's axis; because every insert goes to the
        // front, sorted parts A, B, C leave the axis starting with C, then B, then what was there
        // before.
        for (int index = 1; index < groupTypes.Count; index++)
        {
            CellRecord9 field = new CellRecord9(Values());
            Values().Add(field);
            field.Index = Values().Count() - 1;
            field.SetAutoShow(true);
            field.SetOutline(true);
            field.SetCompact(true);
            if (record.Axis != FlagSet.Column)
            {
                Rows().Insert(field, 0);
            }
            else
            {
                Columns().Insert(field, 0);
            }

            field.SetVisible(false);
            field.Axis = record.Axis;
            CacheDefinition fieldDefinition = new CacheDefinition(Container);
            fieldDefinition.SetGrouped(true);
            field.Definition = fieldDefinition;
            groupType = (FieldType2)groupTypes[index];
            SxRng fieldRange = new SxRng(fieldDefinition);
            fieldDefinition.Range = fieldRange;
            fieldRange.GroupBy = groupType;
            // FieldIndex points back at the source record, not at the new field, so every
            // companion range refers to the same base field.
            fieldRange.FieldIndex = record.Index;
            try
            {
                fieldRange.Start = DateTime.Parse(startText);
                fieldRange.End = DateTime.Parse(endText);
            }
            catch (Exception)
            {
            }
            // Companion ranges always use step 1, unlike the Days-alone branch.
            fieldRange.Step = 1d;
            string name = BitHelper.GetGroupName(groupType);
            // Subtracting 32 turns an ASCII lowercase letter into uppercase, so a name like
            // "months" becomes "Months"; Replace changes every occurrence of that first character,
            // not only the first.
            fieldDefinition.Name = name.Replace(name[0], (char)(name[0] - 32));
            fieldDefinition.IsGroupField = true;
            fieldRange.Items = new ArrayList();
            values = fieldDefinition.BuildGroupItems(startText, endText, groupTypes, 0d, groupType);
            foreach (object value in values)
            {
                CacheValue item = new CacheValue();
                item.Value = value;
                fieldRange.Items.Add(item);
            }
            // Source is cleared and the definition is registered in Container.CacheDefinitions
            // only after its items are built.
            fieldDefinition.Source = null;
            field.UpdateLayout();
            Container.CacheDefinitions.Add(fieldDefinition);
        }
    }

    /// <summary>
    /// Looks the field up by position in Values() and applies the same axis checks before handing
    /// it to ResetView.
    /// </summary>
    public void ResolveView(int index)
    {
        CellRecord9 record = Values().Get(index);
        if (record == null)
        {
            throw new ArgumentException("");
        }
        if (record.Axis != FlagSet.Column && record.Axis != FlagSet.Row)
        {
            throw new ArgumentException("");
        }
        ResetView(record);
    }

    /// <summary>
    /// Turns grouping off by dropping the Range and clearing the grouped flag, then refreshes and
    /// clears the field's items, in that order.
    /// </summary>
    public void ResetView(CellRecord9 record)
    {
        if (record == null)
        {
            throw new ArgumentException("");
        }
        if (record.Axis != FlagSet.Column && record.Axis != FlagSet.Row)
        {
            throw new ArgumentException("");
        }
        record.Definition.Range = null;
        record.Definition.SetGrouped(false);
        record.RefreshItems();
        record.ClearItems();
    }

    /// <summary>
    /// Each entry must be a byte[]; the arrays are written back to back with no framing added.
    /// </summary>
    private void WriteRecordList(ArrayList records, BinaryRecordWriter writer)
    {
        foreach (byte[] data in records)
        {
            writer.WriteBytes(data);
        }
    }

    /// <summary>
    /// When Blobs is set, the stored records are written verbatim and nothing else is written;
    /// otherwise the sections below are emitted in this order.
    /// </summary>
    internal void WriteCache(BinaryRecordWriter writer)
    {
        if (Blobs != null)
        {
            WriteRecordList(Blobs, writer);
            return;
        }

        CacheDefinitionWriter definitionWriter = new CacheDefinitionWriter(CellStore);
        definitionWriter.Write(writer);
        WriteDefinitions(writer);
        WriteCacheFields(writer);
        ArrayRecordWriter arrayWriter = new ArrayRecordWriter();
        arrayWriter.WriteRecords(ColumnGroups);
        arrayWriter.Write(writer);
        arrayWriter.WriteRecords(ColumnList);
        arrayWriter.Write(writer);
        // FieldCount is set to the full FormatRules.Count before writing, including items the loop
        // below skips.
        Dependents.FieldCount = (short)FormatRules.Count;
        CacheFieldsWriter fieldsWriter = new CacheFieldsWriter(Dependents);
        fieldsWriter.Write(writer);

        for (int index = 0; index < FormatRules.Count; index++)
        {
            FieldItem item = FormatRules.GetItem(index);
            // Items with Kind 1 and no parent (ParentIndex -1) produce no records.
            if (item.Kind == 1 && item.ParentIndex == -1)
            {
                continue;
            }
            FieldInfoWriter infoWriter = new FieldInfoWriter(item);
            CellFormat7 format = item.GetFormat();
            // The header writer is built from the item's format. Its header is handed to the info
            // writer, and the header writer itself is written last, after the item list and each
            // field's item and non-empty record set.
            RecordHeaderWriter headerWriter = new RecordHeaderWriter(format);
            infoWriter.SetHeader(headerWriter.GetHeader());
            infoWriter.Write(writer);
            CacheSettings settings = item.Settings;
            ItemListWriter listWriter = new ItemListWriter(settings);
            listWriter.Write(writer);
            for (int fieldIndex = 0; fieldIndex < settings.Fields.Count; fieldIndex++)
            {
                CacheFieldItem field = (CacheFieldItem)settings.Fields[fieldIndex];
                RecordItemWriter itemWriter = new RecordItemWriter(field);
                itemWriter.Write(writer);
                if (field.Records.Count > 0)
                {
                    RecordSetWriter setWriter = new RecordSetWriter(field.Records);
                    setWriter.Write(writer);
                }
            }
            headerWriter.Write(writer);
        }

        if (Dependents.Extensions != null)
        {
            WriteRecordList(Dependents.Extensions, writer);
        }
        // A failure while writing the source is ignored, and writing continues with the extra
        // info.
        try
        {
            CacheSourceWriter sourceWriter = new CacheSourceWriter();
            sourceWriter.SetSource(Activation);
            sourceWriter.Write(writer);
        }
        catch (Exception)
        {
        }
        ExtraInfoWriter extraWriter = new ExtraInfoWriter(Computer);
        extraWriter.Write(writer);

        // With no FormulaHost records, only the closing element from ElementWriter.WriteEnd is
        // written.
        if (FormulaHost.Count <= 0)
        {
            ElementWriter.WriteEnd(writer, this);
            return;
        }

        // target carries over between records: a record whose first two bytes are 23 and 0 sets it
        // from a name stored in the record, and a later 23, 25 record is written with it. Records
        // starting 0 then 30, or 0 then 2, are regenerated from this state; every other record is
        // copied unchanged.
        CellRecord9 target = null;
        for (int index = 0; index < FormulaHost.Count; index++)
        {
            byte[] data = FormulaHost.GetData(index);
            if (data[0] == 0)
            {
                if (data[1] == 30)
                {
                    ElementWriter.WriteElement(writer, 0, 30, this, null, null);
                }
                else if (data[1] == 2)
                {
                    ElementWriter.WriteElement(writer, 0, 2, this, null, null);
                }
                else
                {
                    ElementWriter.WriteElement(writer, FormulaHost.GetData(index));
                }
            }
            else if (data[0] == 23)
            {
                if (data[1] == 0)
                {
                    // The name length is a 16-bit value at byte 8 and the text starts at byte 10;
                    // a zero length leaves target as it was.
                    int offset = 8;
                    int length = BitConverter.ToInt16(data, offset);
                    if (length > 0)
                    {
                        offset += 2;
                        string name = BitHelper.ReadString(ref offset, length, data);
                        target = Values().Find(name);
                    }
                    ElementWriter.WriteElement(writer, FormulaHost.GetData(index));
                }
                else if (data[1] == 25)
                {
                    ElementWriter.WriteElement(writer, 23, 25, this, null, target);
                }
                else
                {
                    ElementWriter.WriteElement(writer, FormulaHost.GetData(index));
                }
            }
            else
            {
                ElementWriter.WriteElement(writer, FormulaHost.GetData(index));
            }
        }
    }

    /// <summary>
    /// For every field in Values(), writes its item data, then its record set only when it exists
    /// and is not empty, then its field data.
    /// </summary>
    internal void WriteDefinitions(BinaryRecordWriter writer)
    {
        foreach (CellRecord9 record in Values().Items)
        {
            CacheItemWriter itemWriter = new CacheItemWriter();
            itemWriter.SetItems(record.ItemData);
            itemWriter.Write(writer);
            if (record.Records != null && record.Records.Count() != 0)
            {
                record.Records.Write(writer);
            }
            ItemWriter fieldWriter = new ItemWriter();
            fieldWriter.SetFields(record.FieldData);
            fieldWriter.Write(writer);
        }
    }

    /// <summary>
    /// Strings and numbers share one StringTableWriter, which SetValues reloads before each write.
    /// Each section is skipped when its collection is empty, and every formula value becomes its
    /// own record.
    /// </summary>
    internal void WriteCacheFields(BinaryRecordWriter writer)
    {
        CellCollection2 strings = CellStore.strings;
        CellCollection2 numbers = CellStore.numbers;
        CellCollection2 booleans = CellStore.booleans;
        CellCollection2 formulas = CellStore.formulas;
        int stringCount = strings.Count();
        int numberCount = numbers.Count();
        StringTableWriter tableWriter = new StringTableWriter();
        if (stringCount != 0)
        {
            tableWriter.SetValues(strings);
            tableWriter.Write(writer);
        }
        if (numberCount != 0)
        {
            tableWriter.SetValues(numbers);
            tableWriter.Write(writer);
        }
        if (booleans.Count() != 0)
        {
            CacheFieldWriter fieldWriter = new CacheFieldWriter();
            fieldWriter.SetValues(booleans);
            fieldWriter.Write(writer);
        }
        if (formulas.Count() == 0)
        {
            return;
        }
        RecordWriter3 recordWriter = new RecordWriter3();
        for (int index = 0; index < formulas.Count(); index++)
        {
            recordWriter.SetValue(formulas.Get(index).Value);
            recordWriter.Write(writer);
        }
    }
}

/// <summary>
/// Holds one comparison operator and one threshold, both fixed at construction, and tests values
/// against them.
/// </summary>
internal class CriterionFilter
{
    private CriterionOperator criterionOperator;
    private double threshold;

    internal CriterionFilter(CriterionOperator criterionOperator, double threshold)
    {
        this.criterionOperator = criterionOperator;
        this.threshold = threshold;
    }

    internal CriterionOperator Operator
    {
        get { return criterionOperator; }
    }

    internal double Threshold
    {
        get { return threshold; }
    }

    /// <summary>
    /// An operator outside the six listed never matches. Comparisons use exact double equality, so
    /// 0.1 + 0.2 does not Equal a threshold of 0.3.
    /// </summary>
    internal bool Matches(double value)
    {
        switch (criterionOperator)
        {
            case CriterionOperator.Equal:
                return value == threshold;
            case CriterionOperator.GreaterThan:
                return value > threshold;
            case CriterionOperator.GreaterOrEqual:
                return value >= threshold;
            case CriterionOperator.LessThan:
                return value < threshold;
            case CriterionOperator.LessOrEqual:
                return value <= threshold;
            case CriterionOperator.NotEqual:
                return value != threshold;
            default:
                return false;
        }
    }

    /// <summary>
    /// Booleans and strings always match whatever the operator. Int32 is widened to double, and
    /// DateTime becomes an OLE Automation date using the 1904 flag. Any other type code, such as
    /// Int64 or Decimal, never matches.
    /// </summary>
    internal bool Matches(TypeCode typeCode, object value, bool use1904)
    {
        switch (typeCode)
        {
            case TypeCode.Boolean:
            case TypeCode.String:
                return true;
            case TypeCode.Int32:
                return Matches((double)(int)value);
            case TypeCode.Double:
                return Matches((double)value);
            case TypeCode.DateTime:
                return Matches(DateConverter.ToOADate((DateTime)value, use1904));
            default:
                return false;
        }
    }

    /// <summary>
    /// The type code comes from the runtime type of value, so a boxed int takes the Int32 path; a
    /// null value throws at GetType.
    /// </summary>
    internal bool Matches(object value, bool use1904)
    {
        return Matches(Type.GetTypeCode(value.GetType()), value, use1904);
    }
}
