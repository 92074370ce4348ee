/*
 * Builds the category labels for a chart series' axis and sets the series' minimum, maximum and
 * units for that axis. FillArrayValues is the entry point: it either lays out value-axis bounds
 * through ApplyChartLayout, hands date categories to CollectRecordGroups, or fills the values list
 * with item text or 1-based numbers. SetCalcMode runs before the category type is checked and may
 * switch the series to Date or Category. SetCalcMode and IsArrayFormulaCandidate both rely on
 * ScanItemsForMode to test whether the axis source items are all plain values.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LayoutEngine
{
    internal static void FillArrayValues(RenderContext context, DataSeries series, ArrayList values, Rectangle bounds, SeriesChartKind kind, ItemCollection4 records, bool flag)
    {
        // The caller's list is cleared first, so the values always describe only this call.
        values.Clear();
        LayoutContext layout = series.GetContext();
        int spanCount = MaxSpanCount(records.GetItems());
        // For kinds accepted by IsLineBreakToken and without secondary values, the axis is laid
        // out from the records' value bounds rather than from category labels.
        if (IsLineBreakToken(kind) && !series.HasSecondaryValues)
        {
            double minimum;
            double maximum;
            TryGetBounds(records.GetItems(), out minimum, out maximum, series);
            // A Blank chart whose overall bounds are both zero gets a major unit of 1, so the axis
            // still has a usable step.
            if (kind == SeriesChartKind.Blank && minimum == 0d && maximum == 0d)
            {
                series.SetMajorUnit(1d);
            }
            // Each record is measured on its own in a one-record collection; a record whose own
            // bounds are both zero gets positions 1, 2, 3... for its points, in point order.
            for (int index = 0; index < records.Count; index++)
            {
                CellRecord5 record = records.GetRecord(index);
                double recordMinimum = 0d;
                double recordMaximum = 0d;
                ItemCollection4 single = new ItemCollection4(layout);
                single.Add(record);
                TryGetBounds(single.GetItems(), out recordMinimum, out recordMaximum, series);
                if (recordMinimum == 0d && recordMaximum == 0d)
                {
                    FormatCollection points = record.GetPoints();
                    for (int position = 0; position < points.Count; position++)
                    {
                        points.PointAt(position).SetPosition((double)(position + 1));
                    }
                }
            }
            // The stored minimum and maximum are reset before the bounds are measured again, so
            // the positions assigned above are included in the result.
            series.ResetMinimum();
            series.ResetMaximum();
            bool found = TryGetBounds(records.GetItems(), out minimum, out maximum, series);
            ApplyChartLayout(context, series, maximum, minimum, found, values, kind, bounds, true, records.GetRecord(0));
            return;
        }

        ItemCollection4 secondary = new ItemCollection4(layout);
        ItemCollection4 primary = new ItemCollection4(layout);
        double secondaryMinimum = 0d;
        double secondaryMaximum = 0d;
        bool secondaryFound = false;
        // With secondary values, records of kind Paired go to the secondary collection and all
        // others to the primary one.
        if (!series.HasSecondaryValues)
        {
            primary = records;
        }
        else
        {
            foreach (CellRecord5 record in records)
            {
                if (record.GetKind() != SeriesChartKind.Paired)
                {
                    primary.Add(record);
                }
                else
                {
                    secondary.Add(record);
                }
            }
            series.ResetMinimum();
            series.ResetMaximum();
            secondaryFound = TryGetBounds(secondary.GetItems(), out secondaryMinimum, out secondaryMaximum, series);
            // Rounds the secondary maximum up to a whole number, for example 4.2 becomes 5, so it
            // can serve as the last category number below.
            secondaryMaximum = Math.Ceiling(secondaryMaximum);
            // When the number format equals string-table entry 6, only the secondary records are
            // laid out, and no category labels are built.
            if (series.GetNumberFormat() == RecordTableEnumerator.GetString("", 6))
            {
                ApplyChartLayout(context, series, secondaryMaximum, secondaryMinimum, secondaryFound, values, SeriesChartKind.Paired, bounds, true, secondary.GetRecord(0));
                return;
            }
        }

        // This must run before the Date check, because it can change the category type that the
        // check reads.
        SetCalcMode(series);
        if (series.GetCategoryType() == Alignment3.Date)
        {
            CollectRecordGroups(context, series, bounds, kind, primary, flag);
            return;
        }

        ArrayList items;
        // A nonzero axis group reads the secondary items; group 0 reads the primary ones.
        if (series.GetAxisGroup() != 0)
        {
            items = layout.GetSource().GetSecondaryItems();
        }
        else
        {
            items = layout.GetSource().GetPrimaryItems();
        }

        if (items.Count > 0)
        {
            bool hasText = IsNumericList(items);
            // At most spanCount labels are taken, even when the source holds more items.
            for (int index = 0; index < items.Count && index < spanCount; index++)
            {
                CellItem item = (CellItem)items[index];
                // When any item value is a string, items with a number format are shown as dates:
                // the value is converted to a double, then to a DateTime in the layout's date
                // system, then formatted as text.
                if (item.HasNumberFormat() && hasText)
                {
                    DateTime date = RoundingHelper.ToDateTime(Convert.ToDouble(item.GetValue()), layout.GetDateSystem());
                    string text = TextFormatter.Format(layout.GetFormatProvider(), date, item.GetNumberFormat());
                    values.Add(text);
                }
                else
                {
                    values.Add(item.GetValue());
                }
            }
            // Each point's category index is its 1-based position in its record, whatever the
            // labels are.
            for (int recordIndex = 0; recordIndex < primary.Count; recordIndex++)
            {
                CellRecord5 record = primary.GetRecord(recordIndex);
                for (int position = 0; position < record.GetPoints().Count; position++)
                {
                    record.GetPoints().GetPoint(position).SetCategoryIndex((double)(position + 1));
                }
            }
        }
        else if (kind == SeriesChartKind.Indexed)
        {
            // Indexed charts number their categories 1..n, where n is the value count of the first
            // primary record.
            for (int number = 1; number <= primary.RecordAt(0).GetValues().Count; number++)
            {
                values.Add(Convert.ToDouble(number));
                items.Add(new CellItem(null, number));
            }
        }
        else
        {
            for (int number = 1; number <= spanCount; number++)
            {
                values.Add(Convert.ToDouble(number));
                items.Add(new CellItem(null, number));
            }
            if (series.HasSecondaryValues)
            {
                // Extends the numbering past spanCount up to the rounded secondary maximum; with
                // spanCount 3 and secondaryMaximum 5, the labels become 1 to 5.
                for (int number = spanCount + 1; number <= secondaryMaximum; number++)
                {
                    values.Add(Convert.ToDouble(number));
                    items.Add(new CellItem(null, number));
                }
            }
            for (int recordIndex = 0; recordIndex < primary.Count; recordIndex++)
            {
                CellRecord5 record = primary.GetRecord(recordIndex);
                for (int position = 0; position < record.GetPoints().Count; position++)
                {
                    record.GetPoints().GetPoint(position).SetCategoryIndex((double)(position + 1));
                }
            }
        }

        // The axis always starts at 1 and ends at the last category number; the major unit is 1
        // and the minor unit is 0.5.
        if (!series.HasSecondaryValues)
        {
            series.SetMinimum(1d);
            series.SetMaximum((double)spanCount);
        }
        else
        {
            series.SetMinimum(1d);
            series.SetMaximum(spanCount > secondaryMaximum ? spanCount : secondaryMaximum);
        }
        series.SetMajorUnit(1d);
        series.SetMinorUnit(series.GetMajorUnit() / 2d);
    }

    /// <summary>
    /// Returns true as soon as any item value has type String, and false when none does, including
    /// for an empty list.
    /// </summary>
    private static bool IsNumericList(ArrayList list)
    {
        for (int index = 0; index < list.Count; index++)
        {
            CellItem item = (CellItem)list[index];
            TypeCode typeCode = Type.GetTypeCode(item.GetValue().GetType());
            if (typeCode == TypeCode.String)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns without change when the source has groups or no items. An explicit category type is
    /// replaced by Category when the items fail the scan. Automatic becomes Date only when the scan
    /// passes.
    /// </summary>
    private static void SetCalcMode(DataSeries series)
    {
        LayoutContext layout = series.GetContext();
        ArrayList items;
        ArrayList[] groups;
        if (series.GetAxisGroup() != 0)
        {
            items = layout.GetSource().GetSecondaryItems();
            groups = layout.GetSource().GetSecondaryGroups();
        }
        else
        {
            items = layout.GetSource().GetPrimaryItems();
            groups = layout.GetSource().GetPrimaryGroups();
        }
        if (groups != null)
        {
            return;
        }
        if (items.Count == 0)
        {
            return;
        }
        bool matches = ScanItemsForMode(items, series.GetCategoryType());
        if (series.GetCategoryType() != Alignment3.Automatic)
        {
            if (matches)
            {
                return;
            }
            if (items.Count <= 0)
            {
                return;
            }
            series.SetCategoryType(Alignment3.Category);
            return;
        }
        if (!matches)
        {
            return;
        }
        series.SetCategoryType(Alignment3.Date);
    }

    /// <summary>
    /// Returns false for a null format; otherwise the lowercased format is tested against
    /// substrings from the string table, and the result depends on which of them are found.
    /// </summary>
    private static bool IsVolatileFormula(string format)
    {
        if (format == null)
        {
            return false;
        }
        format = format.ToLower();
        if (format.IndexOf(RecordTableEnumerator.GetString("", 17)) != -1)
        {
            return true;
        }
        if (format.IndexOf(RecordTableEnumerator.GetString("", 17)) != -1)
        {
            return true;
        }
        if (format.IndexOf(RecordTableEnumerator.GetString("", 17)) == -1)
        {
            return false;
        }
        if (format.IndexOf(RecordTableEnumerator.GetString("", 17)) != -1)
        {
            return false;
        }
        if (format.IndexOf(RecordTableEnumerator.GetString("", 17)) != -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reports the same decision SetCalcMode makes without changing the series: Category or grouped
    /// sources give false. An explicit type gives true when the scan passes or there are no items.
    /// Automatic gives the scan result.
    /// </summary>
    private static bool IsArrayFormulaCandidate(DataSeries series)
    {
        if (series.GetCategoryType() == Alignment3.Category)
        {
            return false;
        }
        LayoutContext layout = series.GetContext();
        ArrayList items;
        ArrayList[] groups;
        if (series.GetAxisGroup() != 0)
        {
            items = layout.GetSource().GetSecondaryItems();
            groups = layout.GetSource().GetSecondaryGroups();
        }
        else
        {
            items = layout.GetSource().GetPrimaryItems();
            groups = layout.GetSource().GetPrimaryGroups();
        }
        if (groups != null)
        {
            return false;
        }
        bool matches = ScanItemsForMode(items, series.GetCategoryType());
        if (series.GetCategoryType() != Alignment3.Automatic)
        {
            if (matches)
            {
                return true;
            }
            if (items.Count <= 0)
            {
                return true;
            }
            return false;
        }
        if (!matches)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes only when every counted item holds a Boolean, Int32, Double or DateTime value and at
    /// least one item was counted. For example, in Date mode the items skipped, 3.0 and a DateTime
    /// pass, while an item holding the text "abc" fails.
    /// </summary>
    private static bool ScanItemsForMode(ArrayList items, Alignment3 mode)
    {
        if (items.Count <= 0)
        {
            return false;
        }
        CellItem first = (CellItem)items[0];
        // Unless the first item has a number format that IsVolatileFormula accepts, the scan goes
        // on only in Date mode.
        if (!(first.HasNumberFormat() && IsVolatileFormula(first.GetNumberFormat())) && mode != Alignment3.Date)
        {
            return false;
        }
        bool allValues = true;
        bool allSkipped = true;
        for (int index = 0; index < items.Count; index++)
        {
            CellItem item = (CellItem)items[index];
            if (item.IsSkipped())
            {
                continue;
            }
            object value = item.GetValue();
            // Items whose text equals string-table entry 6 are not counted, like skipped items.
            if (value != null && value.ToString().Equals(RecordTableEnumerator.GetString("", 6)))
            {
                continue;
            }
            allSkipped = false;
            // A null or empty-string value ends the scan with a failure.
            if (value == null || value.Equals(""))
            {
                allValues = false;
                break;
            }
            bool isValue;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isValue = true;
                    break;
                default:
                    isValue = false;
                    break;
            }
            if (!isValue)
            {
                allValues = false;
                break;
            }
        }
        if (!allValues)
        {
            return false;
        }
        // If every item was skipped or excluded, the scan fails even though no bad value was seen.
        return !allSkipped;
    }

    /// <summary>
    /// Returns true for exactly the six error kinds listed below, and false for every other kind.
    /// </summary>
    private static bool IsErrorKind(SeriesChartKind kind)
    {
        switch (kind)
        {
            case SeriesChartKind.ErrorNull:
            case SeriesChartKind.ErrorDivide:
            case SeriesChartKind.ErrorValue:
            case SeriesChartKind.ErrorReference:
            case SeriesChartKind.ErrorName:
            case SeriesChartKind.ErrorNumber:
                return true;
        }
        return false;
    }
}
