/*
 * Decides whether a category axis should be treated as a date axis. For such an axis, it turns
 * category values into integer serial numbers that become point X values, axis limits, a base unit
 * and tick positions. LoadSeriesItems and HasValidSeries apply the same test to the primary or
 * secondary category list; one stores the outcome as the Date position and the other returns it.
 * RenderChartSeries relies on ToIntValue for every conversion and on DetectDateUnit to pick Days,
 * Months or Years. It then calls PrepareAxisLabels before rebuilding the axis's TickPositions
 * list.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Promotes an Auto axis to Date only when no value arrays exist for its group, the first
    /// category is valid with a name accepted by ContainsKeyword, and each visible category holds a
    /// Boolean, Int32, Double or DateTime value; any other position is left untouched.
    /// </summary>
    private static void LoadSeriesItems(AxisScale axis)
    {
        if (axis.GetPosition() != AxisPosition.Auto)
            return;
        ChartModel2 chart = axis.GetChart();
        ArrayList items;
        ArrayList[] values;
        // Non-primary axes read the secondary lists, so the test runs on the data plotted against
        // this axis.
        if (axis.GetAxisGroup() != AxisGroup.Primary)
        {
            items = chart.GetPlotData().GetSecondaryCategories();
            values = chart.GetPlotData().GetSecondaryValues();
        }
        else
        {
            items = chart.GetPlotData().GetCategories();
            values = chart.GetPlotData().GetValues();
        }
        // A non-null value array keeps the axis non-date; categories are examined only when it is
        // null.
        if (values != null)
            return;
        if (items.Count <= 0)
            return;
        Item first = (Item)items[0];
        if (!first.IsValid())
            return;
        if (!ContainsKeyword(first.GetName()))
            return;
        bool allDates = true;
        for (int i = 0; i < items.Count; i++)
        {
            Item item = (Item)items[i];
            // Hidden categories are skipped, so they cannot block the Date position even if empty
            // or textual.
            if (item.IsHidden())
                continue;
            object value = item.GetValue();
            // One missing or empty-string visible value stops the scan and leaves the axis at
            // Auto.
            if (value == null || value.Equals(""))
            {
                allDates = false;
                break;
            }
            TypeCode code = Type.GetTypeCode(value.GetType());
            bool numeric = code == TypeCode.Boolean || code == TypeCode.Int32
                || code == TypeCode.Double || code == TypeCode.DateTime;
            if (!numeric)
            {
                allDates = false;
                break;
            }
        }
        if (allDates)
            axis.SetPosition(AxisPosition.Date);
    }

    /// <summary>
    /// Lowercases the text and checks five encoded substrings in order: a hit on either of the
    /// first two accepts it, a miss on the third rejects it, a hit on the fourth or fifth rejects
    /// it, and otherwise it is accepted; null is rejected.
    /// </summary>
    private static bool ContainsKeyword(string text)
    {
        int key = 8;
        if (text == null)
            return false;
        text = text.ToLower();
        if (text.IndexOf(TextLineFormatCollection.DecryptString("", key)) != -1)
            return true;
        if (text.IndexOf(TextLineFormatCollection.DecryptString("", key)) != -1)
            return true;
        if (text.IndexOf(TextLineFormatCollection.DecryptString("", key)) == -1)
            return false;
        if (text.IndexOf(TextLineFormatCollection.DecryptString("", key)) != -1)
            return false;
        if (text.IndexOf(TextLineFormatCollection.DecryptString("", key)) != -1)
            return false;
        return true;
    }

    /// <summary>
    /// Same test as LoadSeriesItems but returns the verdict instead of storing it; an axis already
    /// set to a non-Auto position answers true only when that position is Date.
    /// </summary>
    private static bool HasValidSeries(AxisScale axis)
    {
        if (axis.GetPosition() != AxisPosition.Auto)
            return axis.GetPosition() == AxisPosition.Date;
        ChartModel2 chart = axis.GetChart();
        ArrayList items;
        ArrayList[] values;
        if (axis.GetAxisGroup() != AxisGroup.Primary)
        {
            items = chart.GetPlotData().GetSecondaryCategories();
            values = chart.GetPlotData().GetSecondaryValues();
        }
        else
        {
            items = chart.GetPlotData().GetCategories();
            values = chart.GetPlotData().GetValues();
        }
        if (values != null)
            return false;
        if (items.Count <= 0)
            return false;
        Item first = (Item)items[0];
        if (!first.IsValid())
            return false;
        if (!ContainsKeyword(first.GetName()))
            return false;
        bool allDates = true;
        for (int i = 0; i < items.Count; i++)
        {
            Item item = (Item)items[i];
            if (item.IsHidden())
                continue;
            object value = item.GetValue();
            if (value == null || value.Equals(""))
            {
                allDates = false;
                break;
            }
            TypeCode code = Type.GetTypeCode(value.GetType());
            bool numeric = code == TypeCode.Boolean || code == TypeCode.Int32
                || code == TypeCode.Double || code == TypeCode.DateTime;
            if (!numeric)
            {
                allDates = false;
                break;
            }
        }
        return allDates;
    }

    private static void RenderChartSeries(RenderContext2 context, AxisScale axis, Rectangle bounds, ChartType_Chart chartType, ChartBuilder builder, bool flag)
    {
        int key = 9;
        ChartModel2 chart = axis.GetChart();
        ArrayList ticks = axis.TickPositions;
        ArrayList categories;
        if (axis.GetAxisGroup() != AxisGroup.Primary)
            categories = chart.GetPlotData().GetSecondaryCategories();
        else
            categories = chart.GetPlotData().GetCategories();
        int pointCount = ClassifySeries(builder.GetSeriesList());
        bool useDefaults = false;
        if (categories.Count == 0)
            useDefaults = true;
        ArrayList numbers = new ArrayList();
        if (categories.Count > 0)
        {
            // Trailing categories beyond the point count from ClassifySeries are dropped from the
            // plot data's list itself, so the change persists.
            while (categories.Count > pointCount)
                categories.RemoveAt(categories.Count - 1);
            for (int w = 0; w < categories.Count; w++)
            {
                ChartElement2 element = (ChartElement2)categories[w];
                if (element.GetValue() != null
                    && element.GetValue().ToString().Equals(TextLineFormatCollection.DecryptString("", key)))
                {
                    // Categories whose value text matches the encoded marker are removed, and w
                    // steps back so the element shifted into index w is not skipped.
                    categories.RemoveAt(w);
                    w--;
                    continue;
                }
                int number = ToIntValue(element.GetValue(), chart.IsDate1904());
                // ToIntValue signals failure with -10000, so only zero and positive results count;
                // a negative parsed number fails too.
                if (number >= 0)
                {
                    numbers.Add(number);
                    continue;
                }
                // A hidden category that fails conversion stays in categories but adds no number,
                // so numbers can be shorter than categories.
                if (element.IsHidden())
                    continue;
                // Any visible failure discards what was converted so far and switches to
                // placeholder categories.
                useDefaults = true;
                numbers.Clear();
                categories.Clear();
                break;
            }
        }
        if (useDefaults)
        {
            string text;
            if (axis.GetDateUnit() == SeriesRange.Days)
                text = TextLineFormatCollection.DecryptString("", key);
            else if (axis.GetDateUnit() == SeriesRange.Months)
                text = TextLineFormatCollection.DecryptString("", key);
            else
                text = TextLineFormatCollection.DecryptString("", key);
            // Placeholders get numbers 1 to pointCount, so with pointCount 3 numbers is 1, 2, 3
            // and all three items carry the same unit-dependent text.
            for (int index = 1; index <= pointCount; index++)
            {
                Item item = new Item(null, index);
                item.SetLinked(false);
                item.SetValue(text);
                categories.Add(item);
                numbers.Add(index);
            }
        }
        for (int id = 0; id < builder.Count; id++)
        {
            ChartSeries3 series = builder.GetSeries(id);
            // X values come from converting each category's own value again, not from the numbers
            // list, and series without a point at an index are skipped.
            for (int index = 0; index < categories.Count; index++)
            {
                DataPoint3 point = series.GetDataPoints().GetPoint(index);
                if (point == null)
                    continue;
                Item category = (Item)categories[index];
                int number = ToIntValue(category.GetValue(), chart.IsDate1904());
                point.SetXValue(number);
            }
        }
        // Sorting a copy keeps numbers in category order; its first and last entries, aligned to
        // the date unit, become the automatic minimum and maximum.
        ArrayList sorted = new ArrayList();
        sorted.AddRange(numbers);
        sorted.Sort();
        if (axis.IsAutoMaximum())
            axis.SetMaximum(AxisLabelLayout.AlignToDateUnit(axis.GetDateUnit(), (int)sorted[sorted.Count - 1], chart.IsDate1904()));
        if (axis.IsAutoMinimum())
            axis.SetMinimum(AxisLabelLayout.AlignToDateUnit(axis.GetDateUnit(), (int)sorted[0], chart.IsDate1904()));
        if (axis.IsAutoBaseUnit())
        {
            SeriesRange unit = DetectDateUnit(sorted, chart.IsDate1904());
            axis.SetDateUnit(unit);
        }
        // Tick positions below use the minimum, maximum and major unit the axis holds after this
        // call.
        PrepareAxisLabels(context, axis, bounds, chartType, flag, useDefaults);
        int start = (int)axis.GetMinimum();
        int end = (int)axis.GetMaximum();
        int current = start;
        ticks.Clear();
        // The start tick is always added, even if it exceeds the maximum; later ticks are added
        // until one passes the maximum.
        ticks.Add(start);
        current = AxisLabelLayout.NextDateTick(axis.GetDateUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), current, chart.IsDate1904());
        while (end - current >= 0)
        {
            ticks.Add(current);
            current = AxisLabelLayout.NextDateTick(axis.GetDateUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), current, chart.IsDate1904());
        }
    }

    /// <summary>
    /// Walks adjacent sorted values. Any gap under 28 days gives Days, which no later pair can
    /// undo, while a gap under a year at Years gives Months. For 1 Jan, 15 Mar and 1 Apr of the
    /// next year, the first gap yields Months and the second keeps it. Fewer than two values return
    /// Years.
    /// </summary>
    private static SeriesRange DetectDateUnit(IList values, bool date1904)
    {
        SeriesRange unit = SeriesRange.Years;
        int days = 28;
        for (int i = 0; i < values.Count - 1; i++)
        {
            DateTime current = AxisLabelLayout.FromSerialDate((int)values[i], date1904);
            DateTime next = AxisLabelLayout.FromSerialDate((int)values[i + 1], date1904);
            // Current plus 28 days being later than next means a gap under 28 days, e.g. 1 Jan to
            // 20 Jan.
            if (current.AddDays(days) > next)
            {
                unit = SeriesRange.Days;
            }
            else if (current.AddYears(1) > next && unit == SeriesRange.Years)
            {
                unit = SeriesRange.Months;
            }
        }
        return unit;
    }

    [Toggle(true)]
    internal static int ToIntValue(object value, bool date1904)
    {
        // Negative, so callers that accept only non-negative results treat it as failure.
        int invalid = -10000;
        if (value == null)
            return invalid;
        TypeCode code = Type.GetTypeCode(value.GetType());
        int result;
        switch (code)
        {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
                // Booleans give 1 or 0; doubles round to nearest with ties to even, so 2.5 gives 2
                // and 3.5 gives 4.
                return Convert.ToInt32(value);
            case TypeCode.DateTime:
                DateTime date = Convert.ToDateTime(value);
                return AxisLabelLayout.ToSerialDate(date, date1904);
            case TypeCode.String:
                string text = value.ToString();
                if (text == "")
                    return invalid;
                try
                {
                    // Parse failures are logged and mapped to the sentinel instead of propagating.
                    result = int.Parse(text);
                }
                catch (Exception e)
                {
                    ErrorLogger.Log(e);
                    result = invalid;
                }
                return result;
            default:
                try
                {
                    // Other types go through a 16-bit conversion, so values outside Int16 range
                    // fail, are logged and return the sentinel.
                    result = Convert.ToInt16(value);
                }
                catch (Exception e)
                {
                    ErrorLogger.Log(e);
                    result = invalid;
                }
                return result;
        }
    }
}
