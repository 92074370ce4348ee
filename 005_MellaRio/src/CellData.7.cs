/*
 * Adds to CellData a directional bounds check that shifts the cell by an offset, and boolean
 * options stored in Cell option bits, in Bindings, in Style, or in the local flagBits byte. It
 * also adds operations that group a row or column field's items. Fields are taken either by index
 * through Records.GetField or as a Record2, and each must have Axis Row or Column. ApplyFieldItems
 * and SetNumericFilter replace the binding's Range with a new SxRng and fill its Items with
 * ValueHolder wrappers from the binding. They then call MarkDirty before Recalculate on the
 * record.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class CellData
{
    /// <summary>
    /// Returns false for an unknown kind or when the cell falls outside bounds on the compared
    /// axis. Otherwise the result comes from TryShiftLeft for Down and Up, or TryShiftUp for Left
    /// and Right, starting at the bounds' first row or column. Up and Left negate offset; Down and
    /// Right pass it unchanged.
    /// </summary>
    internal bool CanAdvance(CellBounds bounds, int offset, ComparisonKind kind)
    {
        switch (kind)
        {
            case ComparisonKind.Down:
                // Requires Top..Bottom to lie inside FirstColumn..LastColumn: with FirstColumn 2
                // and LastColumn 5, Top 3 and Bottom 4 pass, while Top 1 fails.
                if (bounds.FirstColumn > this.Top || bounds.LastColumn < this.Bottom)
                {
                    return false;
                }
                return this.TryShiftLeft(bounds.FirstRow, offset);
            case ComparisonKind.Left:
                if (bounds.FirstRow > this.Left || bounds.LastRow < this.Right)
                {
                    return false;
                }
                return this.TryShiftUp(bounds.FirstColumn, -offset);
            case ComparisonKind.Right:
                if (bounds.FirstRow > this.Left || bounds.LastRow < this.Right)
                {
                    return false;
                }
                return this.TryShiftUp(bounds.FirstColumn, offset);
            case ComparisonKind.Up:
                if (bounds.FirstColumn > this.Top || bounds.LastColumn < this.Bottom)
                {
                    return false;
                }
                return this.TryShiftLeft(bounds.FirstRow, -offset);
            default:
                return false;
        }
    }

    public bool AutoRefresh
    {
        get
        {
            // Kept as option 32 on Cell; the getter and setter must use the same number.
            return this.Cell.GetOption(32);
        }
        set
        {
            this.Cell.SetOption(value, 32);
        }
    }

    public bool Selected
    {
        get
        {
            return this.Cell.GetOption(2);
        }
        set
        {
            // Both strings are built before any state changes, so they can be compared against the
            // record's current Name.
            CellBounds bounds = this.Bounds;
            CellBounds clip = this.ClipBounds;
            FieldRecord record = this.Host.Table.GetFieldRecord();
            string rows = "" + (bounds.FirstRow + 1).ToString() + "" + (clip.FirstRow + 1).ToString();
            string columns = "" + AddressFormatter.IntToColumn(clip.FirstColumn) + "" + AddressFormatter.IntToColumn(clip.FirstColumn);
            if (value)
            {
                // An existing non-empty Name is kept; the record is filled only when it has no
                // name yet.
                if (record.Name == null || record.Name.Equals(""))
                {
                    record.Name = rows;
                    record.CacheName = columns;
                }
            }
            else if (this.Selected && record.Name != null && record.Name.Equals(rows))
            {
                // Reached only when the cell was selected and Name still equals the string this
                // cell would have written, so a name set elsewhere is left alone.
                record.Name = null;
                record.CacheName = null;
            }
            // The option bit is written last so that the this.Selected check above still reads the
            // previous state.
            this.Cell.SetOption(value, 2);
        }
    }

    public bool Grouped
    {
        get
        {
            return this.Bindings.Grouped;
        }
        set
        {
            this.Bindings.Grouped = value;
        }
    }

    public bool Expanded
    {
        get
        {
            // Expanded is stored as the Style's HasDefaultStyle flag.
            return this.Style.HasDefaultStyle;
        }
        set
        {
            if (value)
            {
                // Setting true makes this the only CellData yielded by Host with HasDefaultStyle
                // set, clearing every other one. Setting false touches only this cell.
                foreach (CellData current in this.Host)
                {
                    if (current != this)
                    {
                        current.Style.HasDefaultStyle = false;
                    }
                    else
                    {
                        current.Style.HasDefaultStyle = true;
                    }
                }
            }
            else
            {
                this.Style.HasDefaultStyle = value;
            }
        }
    }

    /// <summary>
    /// Raw access to flagBits; the five properties below each own one bit, with values 1, 2, 4, 8
    /// and 16.
    /// </summary>
    internal byte Flags
    {
        get
        {
            return this.flagBits;
        }
        set
        {
            this.flagBits = value;
        }
    }

    public bool ShowRowTotals
    {
        get
        {
            return (this.flagBits & 1) != 0;
        }
        set
        {
            if (value)
            {
                this.flagBits |= 1;
                return;
            }
            // 254 is every bit except 1, so clearing leaves the other options untouched: flagBits
            // 5 becomes 4.
            this.flagBits &= 254;
        }
    }

    public bool ShowColumnTotals
    {
        get
        {
            return (this.flagBits & 2) != 0;
        }
        set
        {
            if (value)
            {
                this.flagBits |= 2;
                return;
            }
            this.flagBits &= 253;
        }
    }

    public bool Compact
    {
        get
        {
            return (this.flagBits & 4) != 0;
        }
        set
        {
            if (value)
            {
                this.flagBits |= 4;
                return;
            }
            this.flagBits &= 251;
        }
    }

    public bool Outline
    {
        get
        {
            return (this.flagBits & 8) != 0;
        }
        set
        {
            if (value)
            {
                this.flagBits |= 8;
                return;
            }
            this.flagBits &= 247;
        }
    }

    public bool Tabular
    {
        get
        {
            return (this.flagBits & 16) != 0;
        }
        set
        {
            if (value)
            {
                this.flagBits |= 16;
                return;
            }
            this.flagBits &= 239;
        }
    }

    public void SelectItem(int index)
    {
        Record2 record = this.Records.GetField(index);
        if (record == null)
        {
            // A null record means Records has no field at that index.
            throw new ArgumentException(string.Empty);
        }
        if (record.Axis != LayoutMode.Row && record.Axis != LayoutMode.Column)
        {
            throw new ArgumentException(string.Empty);
        }
        this.ApplyFieldItems(record);
    }

    public void ApplyFieldItems(Record2 record)
    {
        // Repeats SelectItem's checks because this method is public and can be called directly
        // with a record.
        if (record == null)
        {
            throw new ArgumentException(string.Empty);
        }
        if (record.Axis != LayoutMode.Row && record.Axis != LayoutMode.Column)
        {
            throw new ArgumentException(string.Empty);
        }
        BindingRef binding = record.Binding;
        // Any previous range is discarded, and bit 16 is set on the binding's flags.
        binding.Range = new SxRng(binding);
        binding.Flags |= 16;
        SxRng range = binding.Range;
        // Both ends are automatic, so start and end come from the binding's data.
        range.AutoStart = true;
        range.AutoEnd = true;
        range.FieldIndex = record.Index;
        if (binding.IsNumeric())
        {
            // GetBounds supplies the start at index 0 and the end at index 1, parsed as numbers
            // with a step of 1.
            string[] limits = binding.GetBounds();
            range.Interval = 1d;
            range.Start = ValueFormatter.ParseNumber(limits[0]);
            range.End = ValueFormatter.ParseNumber(limits[1]);
            range.Items = new ArrayList();
            if (binding.HasBlank())
            {
                // The blank entry is added first as a ValueHolder with a null value, ahead of the
                // generated items.
                ValueHolder blank = new ValueHolder();
                blank.Value = null;
                range.Items.Add(blank);
            }
            foreach (object item in binding.GetItems(range))
            {
                ValueHolder holder = new ValueHolder();
                holder.Value = item;
                range.Items.Add(holder);
            }
            record.MarkDirty();
            record.Recalculate();
            return;
        }
        // Dates are grouped by month. If the binding is neither numeric nor date, the fresh range
        // keeps no items and the record is not recalculated.
        if (binding.IsDate())
        {
            string[] dates = binding.GetBounds();
            range.GroupBy = AxisType.Month;
            try
            {
                // A parse failure is caught here, so items are still built from whatever StartDate
                // and EndDate then hold.
                range.StartDate = DateTime.Parse(dates[0]);
                range.EndDate = DateTime.Parse(dates[1]);
            }
            catch (Exception)
            {
            }
            range.Interval = 1d;
            range.Items = new ArrayList();
            foreach (object item in binding.GetItems(range))
            {
                ValueHolder holder = new ValueHolder();
                holder.Value = item;
                range.Items.Add(holder);
            }
            record.MarkDirty();
            record.Recalculate();
        }
    }

    public void SetNumericItems(int index, double start, double end, ArrayList groupBy, double interval)
    {
        Record2 record = this.Records.GetField(index);
        if (record == null)
        {
            throw new ArgumentException(string.Empty);
        }
        if (record.Axis != LayoutMode.Row && record.Axis != LayoutMode.Column)
        {
            throw new ArgumentException(string.Empty);
        }
        this.SetNumericFilter(record, start, end, groupBy, interval);
    }

    public void SetNumericFilter(Record2 record, double start, double end, ArrayList groupBy, double interval)
    {
        if (record == null)
        {
            throw new ArgumentException(string.Empty);
        }
        if (record.Axis != LayoutMode.Row && record.Axis != LayoutMode.Column)
        {
            throw new ArgumentException(string.Empty);
        }
        if (groupBy == null)
        {
            // A null groupBy returns before the binding is touched.
            return;
        }
        BindingRef binding = record.Binding;
        // The binding is marked grouped and given a fresh range before start, end and interval are
        // checked, so a call rejected below still leaves these changes in place.
        binding.SetGrouped(true);
        binding.Range = new SxRng(binding);
        SxRng range = binding.Range;
        range.AutoEnd = false;
        range.AutoStart = false;
        range.FieldIndex = record.Index;
        // Written as a negated >= so that NaN in either bound is also rejected; equal bounds are
        // allowed.
        if (!(end >= start))
        {
            throw new ArgumentException(string.Empty);
        }
        // groupBy must hold exactly one entry, AxisType.Numeric, and interval must be above zero,
        // which also excludes NaN. For example, start 0, end 100 and interval 10 pass.
        if (groupBy.Count != 1 || (AxisType)groupBy[0] != AxisType.Numeric || !(interval > 0d))
        {
            throw new ArgumentException(string.Empty);
        }
        range.Start = start;
        range.End = end;
        range.Interval = interval;
        range.GroupBy = AxisType.Numeric;
        range.Items = new ArrayList();
        // The bounds are passed as strings produced by double.ToString, which uses the current
        // culture.
        object[] items = binding.GetItems(start.ToString(), end.ToString(), groupBy, interval, AxisType.Numeric);
        foreach (object item in items)
        {
            ValueHolder holder = new ValueHolder();
            holder.Value = item;
            range.Items.Add(holder);
        }
        record.MarkDirty();
        record.Recalculate();
    }

    public void SetDateItems(int index, DateTime start, DateTime end, ArrayList groupBy, int interval)
    {
        // Validates the index and axis the same way as SetNumericItems, then hands the date range
        // to ApplyDateFilter.
        Record2 record = this.Records.GetField(index);
        if (record == null)
        {
            throw new ArgumentException(string.Empty);
        }
        if (record.Axis != LayoutMode.Row && record.Axis != LayoutMode.Column)
        {
            throw new ArgumentException(string.Empty);
        }
        this.ApplyDateFilter(record, start, end, groupBy, interval);
    }
}
