/*
 * Turns a date axis's category cells into integer date serials, or into the positions 1..n when
 * any cell is not a date. It stamps those values onto each series' data points, fills in any
 * automatic minimum, maximum and base unit, and rebuilds the major tick list. ConvertToInt
 * produces every serial and returns -10000 for values it cannot read. ResolveGrouping picks the
 * base unit from the gaps between sorted serials. ValidateCellArguments checks user-set bounds and
 * units, and may switch a unit's auto flag off.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ValueConverter
{
    private static void FormatCellRange(RenderContext2 context, ChartAxisScale axis, Rectangle bounds,
        TokenKind tokenKind, ChartDataCollection seriesList, bool layoutFlag)
    {
        DataSeriesSource source = axis.GetSource();
        ArrayList ticks = axis.MajorTickValues;
        ArrayList categories;

        // A nonzero axis group reads the secondary category list; group zero reads the primary
        // one.
        if ((int)axis.GetAxisGroup() != 0)
            categories = source.GetCategoryData().GetSecondaryCategories();
        else
            categories = source.GetCategoryData().GetPrimaryCategories();

        // This size caps the number of categories kept and sets how many positions the fallback
        // numbering creates.
        int maxCount = LargestGroupSize(seriesList.GetGroups());
        bool useIndices = false;

        // No categories - fall back to plain positions
        if (categories.Count == 0)
            useIndices = true;

        ArrayList dates = new ArrayList();

        if (categories.Count > 0)
        {
            // Drops trailing categories beyond the largest group, so no category is left without a
            // point to receive it.
            while (categories.Count > maxCount)
                categories.RemoveAt(categories.Count - 1);

            for (int i = 0; i < categories.Count; i++)
            {
                CellValue8 cell = (CellValue8)categories[i];

                // A cell whose value text is empty is removed from the list rather than treated as
                // blank.
                if (cell.GetCellValue() != null && cell.GetCellValue().ToString().Equals(""))
                {
                    categories.RemoveAt(i);
                    // Stepping back re-examines slot i, which now holds the next cell after the
                    // removal.
                    i--;
                    continue;
                }

                int serial = ConvertToInt(cell.GetCellValue(), source.IsDate1904());

                // The -10000 sentinel and any other negative result fail this test. A blank cell
                // is then skipped without ending the date pass.
                if (serial >= 0)
                {
                    dates.Add(serial);
                }
                else if (!cell.IsBlank())
                {
                    // Not a date - use positions instead
                    useIndices = true;
                    // One non-date cell abandons the date path entirely, so partial date lists are
                    // never mixed with positions.
                    dates.Clear();
                    categories.Clear();
                    break;
                }
            }
        }

        if (useIndices)
        {
            string format;

            if (axis.GetBaseUnit() == LegendPosition.Days)
                format = "";
            else if (axis.GetBaseUnit() == LegendPosition.Months)
                format = "";
            else
                format = "";

            // Positions start at 1, so three points get the values 1, 2 and 3 as both labels and
            // date values.
            for (int index = 1; index <= maxCount; index++)
            {
                CategoryValue label = new CategoryValue(null, index);
                label.SetIsText(false);
                label.SetNumberFormat(format);
                categories.Add(label);
                dates.Add(index);
            }
        }

        // Assign category values to the data points
        for (int t = 0; t < seriesList.Count; t++)
        {
            ChartData series = seriesList.GetSeries(t);

            for (int y = 0; y < categories.Count; y++)
            {
                // Point y takes category y's value, and slots with no point are skipped.
                DataPoint point = series.GetPoints().GetPoint(y);

                if (point == null)
                    continue;

                CategoryValue category = (CategoryValue)categories[y];
                int value = ConvertToInt(category.GetValue(), source.IsDate1904());
                point.SetCategoryValue(value);
            }
        }

        // ResolveGrouping compares neighbours, so it needs ascending order. After sorting, the
        // minimum is at index 0 and the maximum at the end.
        ArrayList sorted = new ArrayList();
        sorted.AddRange(dates);
        sorted.Sort();

        if (axis.IsMaxAuto())
            axis.SetMaximum(FormatHelper.ToAxisValue(axis.GetBaseUnit(), (int)sorted[sorted.Count - 1], source.IsDate1904()));

        if (axis.IsMinAuto())
            axis.SetMinimum(FormatHelper.ToAxisValue(axis.GetBaseUnit(), (int)sorted[0], source.IsDate1904()));

        if (axis.IsBaseUnitAuto())
            axis.SetBaseUnit(ResolveGrouping(sorted, source.IsDate1904()));

        // This runs after the automatic bounds and base unit are stored. The tick loop reads the
        // axis values only after it returns.
        FitPagesToView(context, axis, bounds, tokenKind, layoutFlag, useIndices);

        // Build the major tick values
        int first = (int)axis.GetMinimum();
        int last = (int)axis.GetMaximum();
        int current = first;

        ticks.Clear();
        ticks.Add(first);
        // Ticks step from the minimum by the major unit while they stay at or below the maximum.
        // With minimum 1, maximum 10 and a step of 3 the ticks are 1, 4, 7 and 10.
        current = FormatHelper.AddInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(),
            current, source.IsDate1904());

        while (last - current >= 0)
        {
            ticks.Add(current);
            current = FormatHelper.AddInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(),
                current, source.IsDate1904());
        }
    }

    /// <summary>
    /// The result is the smallest unit any neighbouring gap needs. It starts at Years, and a gap
    /// under a year lowers it to Months. A gap under 28 days lowers it to Days, which later gaps
    /// never raise. January 1 and January 15 give Days, and fewer than two values leave Years.
    /// </summary>
    private static LegendPosition ResolveGrouping(IList values, bool date1904)
    {
        LegendPosition unit = LegendPosition.Years;
        int days = 28;

        for (int i = 0; i < values.Count - 1; i++)
        {
            DateTime current = FormatHelper.ToDateTime((int)values[i], date1904);
            DateTime next = FormatHelper.ToDateTime((int)values[i + 1], date1904);

            if (current.AddDays(days) > next)
                unit = LegendPosition.Days;
            else if (current.AddYears(1) > next && unit == LegendPosition.Years)
                unit = LegendPosition.Months;
        }

        return unit;
    }

    internal static int ConvertToInt(object value, bool date1904)
    {
        int invalid = -10000;

        if (value == null)
            return invalid;

        // Boolean, Int32 and Double go through Convert.ToInt32, which turns true into 1 and rounds
        // a double to the nearest integer. A DateTime becomes a serial under the chosen date
        // system. Any other value goes to MathHelper with -10000 as its fallback.
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
                return Convert.ToInt32(value);
            case TypeCode.DateTime:
                DateTime date = Convert.ToDateTime(value);
                return FormatHelper.ToSerialNumber(date, date1904);
            default:
                return MathHelper.ToInt32(value, invalid);
        }
    }

    /// <summary>
    /// A manual minimum or maximum must not be negative, and a manual minimum must not exceed a
    /// manual maximum.
    /// </summary>
    private static void ValidateCellArguments(ChartAxisScale axis)
    {
        if (!axis.IsMinAuto())
        {
            if (axis.GetMinimum() < 0d)
                throw new ArgumentException("");

            if (!axis.IsMaxAuto() && axis.GetMinimum() > axis.GetMaximum())
                throw new ArgumentException("");
        }

        if (!axis.IsMaxAuto() && axis.GetMaximum() < 0d)
            throw new ArgumentException("");

        // A positive unit whose scale is at least the base unit, in enum order, marks that unit as
        // manual, so the checks below apply to it.
        if (axis.GetMajorUnit() > 0d && axis.GetMajorUnitScale() >= axis.GetBaseUnit())
            axis.SetMajorUnitAuto(false);

        if (axis.GetMinorUnit() > 0d && axis.GetMinorUnitScale() >= axis.GetBaseUnit())
            axis.SetMinorUnitAuto(false);

        if (!axis.IsMajorUnitAuto())
        {
            if (axis.GetMajorUnit() <= 0d)
                throw new ArgumentException("");

            // A manual unit may not be counted in days on a month axis, nor in days or months on a
            // year axis.
            if (axis.GetBaseUnit() == LegendPosition.Months && axis.GetMajorUnitScale() == LegendPosition.Days)
                throw new ArgumentException("");

            if (axis.GetBaseUnit() == LegendPosition.Years &&
                (axis.GetMajorUnitScale() == LegendPosition.Days || axis.GetMajorUnitScale() == LegendPosition.Months))
                throw new ArgumentException("");
        }

        if (!axis.IsMinorUnitAuto())
        {
            if (axis.GetMinorUnit() <= 0d)
                throw new ArgumentException("");

            if (axis.GetBaseUnit() == LegendPosition.Months && axis.GetMinorUnitScale() == LegendPosition.Days)
                throw new ArgumentException("");

            if (axis.GetBaseUnit() == LegendPosition.Years &&
                (axis.GetMinorUnitScale() == LegendPosition.Days || axis.GetMinorUnitScale() == LegendPosition.Months))
                throw new ArgumentException("");
        }

        if (!axis.IsMajorUnitAuto() && !axis.IsMinorUnitAuto())
        {
            // Major unit must not be smaller than minor unit
            bool date1904 = axis.GetSource().IsDate1904();
            // Both steps are measured by adding each unit to serial 1, so units of different
            // scales compare on one number line.
            int majorStep = FormatHelper.AddInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), 1, date1904);
            int minorStep = FormatHelper.AddInterval(axis.GetBaseUnit(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), 1, date1904);

            if (majorStep < minorStep)
                throw new ArgumentException("");
        }
    }
}
