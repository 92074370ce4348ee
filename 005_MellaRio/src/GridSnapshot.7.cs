/*
 * Holds part of a grid snapshot's behaviour for a pivot-table layout. ResolveDirection checks
 * whether a region spans the snapshot's full width or height before shifting rows or columns.
 * Several boolean properties are stored as bits, either in the formatter, the metrics, the
 * hyperlink data or the local Flags byte. The grouping methods check that a field is a row or
 * column field, then replace the field cache's range grouping, rebuild its group items and call
 * ClearItems followed by Update on the field.
 */
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using System;
using System.Collections;

internal partial class GridSnapshot
{
    /// <summary>
    /// Returns false unless the region covers the whole span across the shift direction. For Down
    /// and Up, FirstColumn must be at or before ColLeft and LastColumn at or after ColRight. For
    /// example, columns 0..10 against ColLeft 2 and ColRight 8 pass. The shift result is returned;
    /// any other mode returns false.
    /// </summary>
    internal bool ResolveDirection(Bounds2 A_0, int A_1, MergeMode A_2)
    {
        switch (A_2)
        {
            case MergeMode.Down:
                if ((A_0.FirstColumn > this.ColLeft) || (A_0.LastColumn < this.ColRight))
                {
                    return false;
                }
                return this.TryShiftRows(A_0.FirstRow, A_1);

            case MergeMode.Left:
                // Left and Right compare the region's rows with OriginX and EndX rather than with
                // ColLeft and ColRight.
                if ((A_0.FirstRow > this.OriginX) || (A_0.LastRow < this.EndX))
                {
                    return false;
                }
                // Left passes the count negated, so a count of 3 shifts columns from FirstColumn
                // by -3.
                return this.TryShiftColumns(A_0.FirstColumn, -A_1);

            case MergeMode.Right:
                if ((A_0.FirstRow > this.OriginX) || (A_0.LastRow < this.EndX))
                {
                    return false;
                }
                return this.TryShiftColumns(A_0.FirstColumn, A_1);

            case MergeMode.Up:
                if ((A_0.FirstColumn > this.ColLeft) || (A_0.LastColumn < this.ColRight))
                {
                    return false;
                }
                return this.TryShiftRows(A_0.FirstRow, -A_1);
        }
        return false;
    }

    public bool IsExpanded2()
    {
        // Reads the formatter flag with mask 32; SetExpanded writes the same mask.
        return this.Formatter.Flag(32);
    }

    public void SetExpanded(bool A_0)
    {
        this.Formatter.Flag(A_0, 32);
    }

    public bool IsSelected3()
    {
        return this.Formatter.Flag(2);
    }

    public void ApplySelection(bool A_0)
    {
        // Builds two title strings. The row text joins the one-based first row of Bounds with the
        // one-based first row of VisibleBounds. The column text repeats the name of the visible
        // first column.
        Bounds2 bounds = this.Bounds();
        Bounds2 visible = this.VisibleBounds();
        EntryHash titles = this.Book.Settings.Titles();
        string str = string.Concat(new object[] { "", bounds.FirstRow + 1, "", visible.FirstRow + 1 });
        string str2 = "" + DateConverter.ColumnName(visible.FirstColumn) + "" + DateConverter.ColumnName(visible.FirstColumn);
        if (A_0)
        {
            // When enabling, existing row titles are kept unless they are null or empty. Both
            // titles are then written together.
            if ((titles.RowTitles() == null) || titles.RowTitles().Equals(""))
            {
                titles.SetRowTitles(str);
                titles.SetColumnTitles(str2);
            }
        }
        else if (this.IsSelected3() && (titles.RowTitles() != null) && titles.RowTitles().Equals(str))
        {
            titles.SetRowTitles(null);
            titles.SetColumnTitles(null);
        }
        // The flag is written last so that the IsSelected3 check above still sees the previous
        // state.
        this.Formatter.Flag(A_0, 2);
    }

    public bool IsSorted()
    {
        return this.Metrics.GetSorted();
    }

    public void SetSorted(bool A_0)
    {
        this.Metrics.SetSorted(A_0);
    }

    public bool HasFilter()
    {
        return this.Hyperlinks.Filtered();
    }

    /// <summary>
    /// Passing true makes this the only filtered snapshot in the Book: it sets this one and clears
    /// every other. Passing false clears only this snapshot and leaves the others as they are.
    /// </summary>
    public void ApplyFilterToChildren(bool A_0)
    {
        if (A_0)
        {
            foreach (GridSnapshot snapshot in this.Book)
            {
                if ((object) snapshot == (object) this)
                {
                    snapshot.Hyperlinks.Filtered(true);
                }
                else
                {
                    snapshot.Hyperlinks.Filtered(false);
                }
            }
        }
        else
        {
            this.Hyperlinks.Filtered(A_0);
        }
    }

    internal byte GetFlags()
    {
        return this.Flags;
    }

    internal void SetFlags(byte A_0)
    {
        this.Flags = A_0;
    }

    public bool IsHidden3()
    {
        // Flags keeps five independent bits: 1 hidden, 2 collapsed, 4 auto sort, 8 data field and
        // 16 grand total. Each setter ORs its bit in, or ANDs with the mask that clears only that
        // bit, such as 254 for bit 1.
        return ((this.Flags & 1) != 0);
    }

    public void SetHidden(bool A_0)
    {
        if (A_0)
        {
            this.Flags = (byte) (this.Flags | 1);
        }
        else
        {
            this.Flags = (byte) (this.Flags & 254);
        }
    }

    public bool IsCollapsed()
    {
        return ((this.Flags & 2) != 0);
    }

    public void SetCollapsed(bool A_0)
    {
        if (A_0)
        {
            this.Flags = (byte) (this.Flags | 2);
        }
        else
        {
            this.Flags = (byte) (this.Flags & 0xfd);
        }
    }

    public bool IsAutoSort()
    {
        return ((this.Flags & 4) != 0);
    }

    public void SetAutoSort(bool A_0)
    {
        if (A_0)
        {
            this.Flags = (byte) (this.Flags | 4);
        }
        else
        {
            this.Flags = (byte) (this.Flags & 0xfb);
        }
    }

    public bool IsDataField()
    {
        return ((this.Flags & 8) != 0);
    }

    public void SetDataField(bool A_0)
    {
        if (A_0)
        {
            this.Flags = (byte) (this.Flags | 8);
        }
        else
        {
            this.Flags = (byte) (this.Flags & 0xf7);
        }
    }

    public bool IsGrandTotal()
    {
        return ((this.Flags & 0x10) != 0);
    }

    public void SetGrandTotal(bool A_0)
    {
        if (A_0)
        {
            this.Flags = (byte) (this.Flags | 0x10);
        }
        else
        {
            this.Flags = (byte) (this.Flags & 0xef);
        }
    }

    public void ApplyItemKind(int A_0)
    {
        // A null field, or one whose source type is neither Row nor Column, is rejected with
        // ArgumentException.
        ItemEntry field = this.MainRange().FieldAt(A_0);
        if ((field == null) || ((field.SourceType != PivotCacheSourceType.Row) && (field.SourceType != PivotCacheSourceType.Column)))
        {
            throw new ArgumentException("value");
        }
        this.ApplyItem(field);
    }

    public void ApplyItem(ItemEntry A_0)
    {
        if ((A_0 == null) || ((A_0.SourceType != PivotCacheSourceType.Row) && (A_0.SourceType != PivotCacheSourceType.Column)))
        {
            throw new ArgumentException("value");
        }
        PivotFieldCache cache = A_0.Cache;
        // Replaces any earlier range grouping on the cache with a new automatic one whose start
        // and end come from the data.
        cache.RangeGrouping = new SxRng(cache);
        cache.Options |= 16;
        SxRng range = cache.RangeGrouping;
        range.AutoStart = true;
        range.AutoEnd = true;
        range.BaseField = A_0.BaseField;
        if (cache.IsNumeric())
        {
            string[] limits = cache.GetMinMax();
            range.StepValue = 1.0;
            range.RangeBegin = ValueFormatter.ParseDouble(limits[0]);
            range.RangeEnd = ValueFormatter.ParseDouble(limits[1]);
            range.GroupItemList = new ArrayList();
            // A blank in the cache adds a null-valued entry ahead of the generated group items.
            if (cache.HasBlank())
            {
                RecordEntry2 blank = new RecordEntry2();
                blank.Value = null;
                range.GroupItemList.Add(blank);
            }
            foreach (object value in cache.CreateGroupItems(range))
            {
                RecordEntry2 item = new RecordEntry2();
                item.Value = value;
                range.GroupItemList.Add(item);
            }
            // ClearItems then Update runs only in the numeric and date branches. For other caches
            // the new grouping stays attached, but items are not rebuilt.
            A_0.ClearItems();
            A_0.Update();
        }
        else if (cache.IsDate())
        {
            string[] limits = cache.GetMinMax();
            range.GroupBy = PivotGroupingLevel.Months;
            // A parse failure is swallowed, leaving whichever dates the new SxRng already held.
            try
            {
                range.StartDate = DateTime.Parse(limits[0]);
                range.EndDate = DateTime.Parse(limits[1]);
            }
            catch (Exception)
            {
            }
            range.StepValue = 1.0;
            range.GroupItemList = new ArrayList();
            foreach (object value in cache.CreateGroupItems(range))
            {
                RecordEntry2 item = new RecordEntry2();
                item.Value = value;
                range.GroupItemList.Add(item);
            }
            A_0.ClearItems();
            A_0.Update();
        }
    }

    public void AddNumericRange(int A_0, double A_1, double A_2, ArrayList A_3, double A_4)
    {
        ItemEntry field = this.MainRange().FieldAt(A_0);
        if ((field == null) || ((field.SourceType != PivotCacheSourceType.Row) && (field.SourceType != PivotCacheSourceType.Column)))
        {
            throw new ArgumentException("value");
        }
        this.AddNumericRangeItem(field, A_1, A_2, A_3, A_4);
    }

    public void AddNumericRangeItem(ItemEntry A_0, double A_1, double A_2, ArrayList A_3, double A_4)
    {
        if ((A_0 == null) || ((A_0.SourceType != PivotCacheSourceType.Row) && (A_0.SourceType != PivotCacheSourceType.Column)))
        {
            throw new ArgumentException("value");
        }
        // A null level list returns before the cache is touched.
        if (A_3 == null)
        {
            return;
        }
        PivotFieldCache cache = A_0.Cache;
        // The cache is marked grouped and given a new range before the arguments below are
        // checked. An exception therefore leaves that new, unfilled range in place.
        cache.SetGrouped(true);
        cache.RangeGrouping = new SxRng(cache);
        SxRng range = cache.RangeGrouping;
        range.AutoEnd = false;
        range.AutoStart = false;
        range.BaseField = A_0.BaseField;
        // Written as a negation so that a NaN bound also fails; an end equal to the begin is
        // accepted.
        if (!(A_2 >= A_1))
        {
            throw new ArgumentException("value");
        }
        // Only a list holding exactly one Range level is allowed.
        if ((A_3.Count != 1) || ((PivotGroupingLevel) A_3[0] != PivotGroupingLevel.Range))
        {
            throw new ArgumentException("value");
        }
        // The step must be strictly positive, so zero, negative values and NaN are rejected. For
        // example, begin 0, end 100 and step 25 pass all three checks.
        if (!(A_4 > 0.0))
        {
            throw new ArgumentException("value");
        }
        range.RangeBegin = A_1;
        range.RangeEnd = A_2;
        range.StepValue = A_4;
        range.GroupBy = PivotGroupingLevel.Range;
        range.GroupItemList = new ArrayList();
        // The bounds go to CreateGroupItems as strings formatted with ToString, together with the
        // step and the Range level.
        foreach (object value in cache.CreateGroupItems(A_1.ToString(), A_2.ToString(), A_3, A_4, PivotGroupingLevel.Range))
        {
            RecordEntry2 item = new RecordEntry2();
            item.Value = value;
            range.GroupItemList.Add(item);
        }
        A_0.ClearItems();
        A_0.Update();
    }

    public void AddDateRange(int A_0, DateTime A_1, DateTime A_2, ArrayList A_3, int A_4)
    {
        // Same field check as the numeric version; the date bounds, levels and integer step are
        // passed on unchanged.
        ItemEntry field = this.MainRange().FieldAt(A_0);
        if ((field == null) || ((field.SourceType != PivotCacheSourceType.Row) && (field.SourceType != PivotCacheSourceType.Column)))
        {
            throw new ArgumentException("value");
        }
        this.AppendDateItems(field, A_1, A_2, A_3, A_4);
    }
}
