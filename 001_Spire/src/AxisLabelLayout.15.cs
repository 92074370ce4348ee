/*
 * Decides whether a category axis should be treated as a date axis. For such axes, it turns the
 * category values into integer serial numbers that drive point X values, axis bounds, the base
 * unit and tick positions. UpdateSeriesItems and ShouldSkipSeries run the same test: Auto label
 * position, single-level categories, a first item whose number format passes ContainsMarker, and
 * every non-ignored value of Boolean, Int32, Double or DateTime type. The first switches the axis
 * to Date, while the second only reports the result. RenderChart relies on ConvertToInt, where
 * -10000 marks an unconvertible value, and on GetDateUnit to choose days, months or years from the
 * sorted serials.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Acts only on Auto axes, so a label position that was already set is never overwritten; it
    /// returns without change at the first condition that fails.
    /// </summary>
    private static void UpdateSeriesItems(AxisScale2 axis)
    {
        if (axis.GetLabelPosition() != LabelPosition.Auto)
        {
            return;
        }
        ChartModel model = axis.GetChartModel();
        ArrayList items;
        ArrayList[] levels;
        // Axis group 0 reads the primary category lists, and any other group reads the secondary
        // ones.
        if (axis.GetAxisGroup() != 0)
        {
            items = model.GetCategoryData().GetSecondaryCategories();
            levels = model.GetCategoryData().GetSecondaryCategoryLevels();
        }
        else
        {
            items = model.GetCategoryData().GetPrimaryCategories();
            levels = model.GetCategoryData().GetPrimaryCategoryLevels();
        }
        // A non-null level array means multi-level categories, which never qualify as dates.
        if (levels != null)
        {
            return;
        }
        if (items.Count <= 0)
        {
            return;
        }
        ListItem first = (ListItem)items[0];
        if (!first.GetHasNumberFormat())
        {
            return;
        }
        // Only the first item's number format is checked; the remaining items are judged by value
        // type alone.
        if (!ContainsMarker(first.GetNumberFormat()))
        {
            return;
        }
        bool isDateAxis = true;
        for (int index = 0; index < items.Count; index++)
        {
            ListItem item = (ListItem)items[index];
            // Ignored items count neither way, so a list whose items are all ignored still
            // qualifies.
            if (item.GetIsIgnored())
            {
                continue;
            }
            if (item.GetValue() == null || item.GetValue().Equals(""))
            {
                isDateAxis = false;
                break;
            }
            bool isNumeric;
            // Only these four type codes pass, so a string such as "5" fails here even though
            // ConvertToInt could parse it.
            switch (Type.GetTypeCode(item.GetValue().GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
                default:
                    isNumeric = false;
                    break;
            }
            if (!isNumeric)
            {
                isDateAxis = false;
                break;
            }
        }
        if (isDateAxis)
        {
            axis.SetLabelPosition(LabelPosition.Date);
        }
    }

    /// <summary>
    /// Searches the lowercased format for strings returned by VersionChoice lookups with key 18. It
    /// returns false for a null format, so a first item without one never qualifies.
    /// </summary>
    private static bool ContainsMarker(string originalString)
    {
        int length = 18;
        if (originalString == null)
        {
            return false;
        }
        originalString = originalString.ToLower();
        if (originalString.IndexOf(VersionChoice.GetAssemblyDefaultVersion(ArceliaValues.BasePathString, length)) != -1)
        {
            return true;
        }
        if (originalString.IndexOf(VersionChoice.GetAssemblyDefaultVersion(ArceliaValues.BasePathString, length)) != -1)
        {
            return true;
        }
        if (originalString.IndexOf(VersionChoice.GetAssemblyDefaultVersion(ArceliaValues.BasePathString, length)) == -1)
        {
            return false;
        }
        if (originalString.IndexOf(VersionChoice.GetAssemblyDefaultVersion(ArceliaValues.BasePathString, length)) != -1)
        {
            return false;
        }
        if (originalString.IndexOf(VersionChoice.GetAssemblyDefaultVersion(ArceliaValues.BasePathString, length)) != -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs the same test as UpdateSeriesItems but leaves the axis unchanged; a non-Auto axis
    /// reports true only if it is already set to Date.
    /// </summary>
    private static bool ShouldSkipSeries(AxisScale2 axis)
    {
        if (axis.GetLabelPosition() != LabelPosition.Auto)
        {
            return axis.GetLabelPosition() == LabelPosition.Date;
        }
        ChartModel model = axis.GetChartModel();
        ArrayList items;
        ArrayList[] levels;
        if (axis.GetAxisGroup() != 0)
        {
            items = model.GetCategoryData().GetSecondaryCategories();
            levels = model.GetCategoryData().GetSecondaryCategoryLevels();
        }
        else
        {
            items = model.GetCategoryData().GetPrimaryCategories();
            levels = model.GetCategoryData().GetPrimaryCategoryLevels();
        }
        if (levels != null)
        {
            return false;
        }
        if (items.Count <= 0)
        {
            return false;
        }
        ListItem first = (ListItem)items[0];
        if (!first.GetHasNumberFormat())
        {
            return false;
        }
        if (!ContainsMarker(first.GetNumberFormat()))
        {
            return false;
        }
        bool isDateAxis = true;
        for (int index = 0; index < items.Count; index++)
        {
            ListItem item = (ListItem)items[index];
            if (item.GetIsIgnored())
            {
                continue;
            }
            if (item.GetValue() == null || item.GetValue().Equals(""))
            {
                isDateAxis = false;
                break;
            }
            bool isNumeric;
            switch (Type.GetTypeCode(item.GetValue().GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
                default:
                    isNumeric = false;
                    break;
            }
            if (!isNumeric)
            {
                isDateAxis = false;
                break;
            }
        }
        return isDateAxis;
    }

    private static void RenderChart(RenderContext3 context, AxisScale2 axis, Rectangle bounds, ChartType_Chart chartType, ChartBuilder builder, bool flag)
    {
        int stringKey = 16;
        ChartModel model = axis.GetChartModel();
        ArrayList ticks = axis.TickPositions;
        ArrayList categories;
        if (axis.GetAxisGroup() != 0)
        {
            categories = model.GetCategoryData().GetSecondaryCategories();
        }
        else
        {
            categories = model.GetCategoryData().GetPrimaryCategories();
        }
        // Categories beyond the point count from GetMaxWidth are dropped from the end; for
        // example, 7 categories with 5 points leaves 5.
        int maxPoints = GetMaxWidth(builder.GetSeriesList());
        bool useDefaults = false;
        if (categories.Count == 0)
        {
            useDefaults = true;
        }
        ArrayList serials = new ArrayList();
        if (categories.Count > 0)
        {
            while (categories.Count > maxPoints)
            {
                categories.RemoveAt(categories.Count - 1);
            }
            for (int index = 0; index < categories.Count; index++)
            {
                IValueHolder holder = (IValueHolder)categories[index];
                // Entries whose text equals the looked-up string are removed, and index steps back
                // so that the item sliding into this slot is examined too.
                if (holder.GetValue() != null && holder.GetValue().ToString().Equals(VersionChoice.GetAssemblyDefaultVersion("", stringKey)))
                {
                    categories.RemoveAt(index);
                    index--;
                    continue;
                }
                // Values converting to 0 or more become serials; the -10000 sentinel and any other
                // negative result fall through to the checks below.
                int serial = ConvertToInt(holder.GetValue(), axis.GetChartModel().GetDate1904());
                if (serial >= 0)
                {
                    serials.Add(serial);
                    continue;
                }
                // An ignored item without a usable serial stays in the category list but adds no
                // serial, so serials can end up shorter than categories.
                if (holder.GetIsIgnored())
                {
                    continue;
                }
                // Any other unconvertible value abandons the real categories entirely and switches
                // to generated ones.
                useDefaults = true;
                serials.Clear();
                categories.Clear();
                break;
            }
        }
        if (useDefaults)
        {
            string label = "";
            // The shared label is chosen by base unit from a lookup with key 16.
            if (axis.GetBaseUnit() == PairedIndex.Days)
            {
                label = VersionChoice.GetAssemblyDefaultVersion("", stringKey);
            }
            else if (axis.GetBaseUnit() == PairedIndex.Months)
            {
                label = VersionChoice.GetAssemblyDefaultVersion("", stringKey);
            }
            else
            {
                label = VersionChoice.GetAssemblyDefaultVersion("", stringKey);
            }
            // Generates categories numbered 1 to maxPoints; for example, maxPoints 3 gives serials
            // 1, 2 and 3, all showing the same label.
            for (int number = 1; number <= maxPoints; number++)
            {
                ListItem item = new ListItem(null, number);
                item.SetIsLinked(false);
                item.SetValue(label);
                categories.Add(item);
                serials.Add(number);
            }
        }
        // Point i of every series takes category i converted the same way as its X value; indexes
        // with no point are skipped.
        for (int seriesIndex = 0; seriesIndex < builder.Count; seriesIndex++)
        {
            ChartSeries2 series = builder.GetSeries(seriesIndex);
            for (int pointIndex = 0; pointIndex < categories.Count; pointIndex++)
            {
                DataPoint point = series.GetDataPoints().GetPoint(pointIndex);
                if (point == null)
                {
                    continue;
                }
                ListItem category = (ListItem)categories[pointIndex];
                int serial = ConvertToInt(category.GetValue(), axis.GetChartModel().GetDate1904());
                point.SetXValue((double)serial);
            }
        }
        // Sorting a copy keeps serials in category order, while the minimum and maximum come from
        // the first and last sorted entries.
        ArrayList sorted = new ArrayList();
        sorted.AddRange(serials);
        sorted.Sort();
        if (axis.GetAutoMaximum())
        {
            // Only bounds and base unit flagged as automatic are replaced, each aligned to the
            // current base unit; a base unit chosen at 289 does not affect the alignment done
            // here.
            axis.SetMaximum((double)ChartLabelLayout.AlignToUnit(axis.GetBaseUnit(), (int)sorted[sorted.Count - 1], model.GetDate1904()));
        }
        if (axis.GetAutoMinimum())
        {
            axis.SetMinimum((double)ChartLabelLayout.AlignToUnit(axis.GetBaseUnit(), (int)sorted[0], model.GetDate1904()));
        }
        if (axis.GetAutoBaseUnit())
        {
            PairedIndex baseUnit = GetDateUnit(sorted, model.GetDate1904());
            axis.SetBaseUnit(baseUnit);
        }
        // The minimum and maximum are read only after LayoutAxisLabels has run.
        LayoutAxisLabels(context, axis, bounds, chartType, flag, useDefaults);
        int minimum = (int)axis.GetMinimum();
        int maximum = (int)axis.GetMaximum();
        int current = minimum;
        // Ticks start at the minimum and advance by the major unit through AddTimeUnits; for
        // example, minimum 10, maximum 30 and a step of 10 days give ticks 10, 20 and 30.
        ticks.Clear();
        ticks.Add(minimum);
        current = ChartLabelLayout.AddTimeUnits(axis.GetBaseUnit(), axis.GetMajorTimeUnit(), (int)axis.GetMajorUnit(), current, model.GetDate1904());
        // The loop runs while current is at most maximum, so a step landing exactly on the maximum
        // adds a final tick there.
        while (maximum - current >= 0)
        {
            ticks.Add(current);
            current = ChartLabelLayout.AddTimeUnits(axis.GetBaseUnit(), axis.GetMajorTimeUnit(), (int)axis.GetMajorUnit(), current, model.GetDate1904());
        }
    }

    /// <summary>
    /// Compares each adjacent pair of sorted serials and returns the finest gap class found. With
    /// fewer than two values, the loop never runs and Years is returned.
    /// </summary>
    private static PairedIndex GetDateUnit(IList values, bool date1904)
    {
        PairedIndex unit = PairedIndex.Years;
        int dayLimit = 28;
        for (int index = 0; index < values.Count - 1; index++)
        {
            DateTime current = ChartLabelLayout.FromSerialDate((double)(int)values[index], date1904);
            DateTime next = ChartLabelLayout.FromSerialDate((double)(int)values[index + 1], date1904);
            // A gap under 28 days forces Days. Because Months is set only while the unit is still
            // Years, Days is never downgraded; for example, serials 100 and 110 give Days.
            if (current.AddDays(dayLimit) > next)
            {
                unit = PairedIndex.Days;
            }
            else if (current.AddYears(1) > next && unit == PairedIndex.Years)
            {
                unit = PairedIndex.Months;
            }
        }
        return unit;
    }

    /// <summary>
    /// Returns -10000 for null, empty or unparsable input, which callers treat as no serial because
    /// they accept only results of 0 or more.
    /// </summary>
    [ToggleAttribute(true)]
    internal static int ConvertToInt(object originalValue, bool makeDate)
    {
        int defaultValue = -10000;
        int res;
        if (originalValue == null)
        {
            return defaultValue;
        }
        TypeCode tCode = Type.GetTypeCode(originalValue.GetType());
        switch (tCode)
        {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
                // Convert.ToInt32 rounds doubles to the nearest integer with halves going to even,
                // so 2.5 gives 2, 3.5 gives 4, and true gives 1.
                return Convert.ToInt32(originalValue);
            case TypeCode.DateTime:
                {
                    DateTime date = Convert.ToDateTime(originalValue);
                    // Dates become serial day numbers through ToSerialDate, using the 1904 date
                    // system when the flag is set.
                    return ChartLabelLayout.ToSerialDate(date, makeDate);
                }
            case TypeCode.String:
                {
                    string value = originalValue.ToString();
                    if (value == "")
                    {
                        return defaultValue;
                    }
                    try
                    {
                        // int.Parse accepts only whole numbers, so "12" gives 12, while "1.5"
                        // throws, is logged, and yields -10000.
                        res = int.Parse(value);
                    }
                    catch (Exception ex1)
                    {
                        ErrorLogger.Log(ex1);
                        res = defaultValue;
                    }
                    return res;
                }
            default:
                try
                {
                    // Convert.ToInt16 limits the result to -32768 through 32767; a larger value or
                    // a non-convertible type throws, is logged, and yields -10000.
                    res = Convert.ToInt16(originalValue);
                }
                catch (Exception ex1)
                {
                    ErrorLogger.Log(ex1);
                    res = defaultValue;
                }
                return res;
        }
    }
}
