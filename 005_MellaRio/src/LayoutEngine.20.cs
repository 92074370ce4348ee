internal partial struct LayoutEngine
{
    /// <summary>
    /// Builds a date category axis from the category list of the axis group the canvas is on,
    /// writes each category's serial value into the matching data point of every series, settles
    /// the automatic minimum, maximum and base unit, lays out the labels, and then rebuilds the
    /// canvas's tick list from minimum to maximum.
    /// </summary>
    private static void FillCellRange(RenderContext A_0,
        Canvas2 A_1,
        System.Drawing.Rectangle A_2,
        TokenKind A_3,
        SeriesCollection2 A_4,
        bool A_5)
    {
        PlotArea2 plotArea = A_1.GetPlotArea();

        // The canvas's own tick list is cleared and refilled in place at the end, so callers that
        // keep this list see the new ticks.
        System.Collections.ArrayList tickPositions = A_1.TickPositions;

        System.Collections.ArrayList categories;

        if ((int)A_1.GetAxisGroup() != 0)
        {
            categories = plotArea.GetChartData().GetSecondaryCategories();
        }
        else
        {
            categories = plotArea.GetChartData().GetPrimaryCategories();
        }

        // Categories beyond the largest column count across the series rows are trimmed off the
        // end of the list, so no category exists without a possible data point.
        int maxCount = MaxColumnCount(A_4.GetRows());

        bool invalid = false;

        if (categories.Count == 0)
        {
            invalid = true;
        }

        System.Collections.ArrayList values = new System.Collections.ArrayList();

        if (categories.Count > 0)
        {
            while (categories.Count > maxCount)
            {
                categories.RemoveAt(categories.Count - 1);
            }

            for (int i = 0; i < categories.Count; i++)
            {
                ArgumentList item = (ArgumentList)categories[i];

                if (item.GetValue() != null)
                {
                    // Items whose value reads exactly "CALLED_FROM_RECALC" are removed, and the
                    // index steps back so that the item shifted into slot i is still checked.
                    if (item.GetValue().ToString().Equals("CALLED_FROM_RECALC"))
                    {
                        categories.RemoveAt(i);
                        i--;
                        continue;
                    }
                }

                // ToIntValue returns -10000 for null or unconvertible values, so any negative
                // result marks a category that is not a usable date serial.
                int value = ToIntValue(item.GetValue(),
                    A_1.GetPlotArea().IsDate1904());

                // A negative value from an empty item is simply skipped, but a negative value from
                // a non-empty item discards every collected category and value and falls back to
                // plain numbering.
                if (value >= 0)
                {
                    values.Add(value);
                }
                else if (!item.IsEmpty())
                {
                    invalid = true;

                    values.Clear();

                    categories.Clear();

                    break;
                }
            }
        }

        if (invalid)
        {
            string format;

            // The fallback label format depends on the current base unit, which is read before any
            // automatic base unit is chosen further down.
            if (A_1.GetBaseUnit() == ScaleInfo.Days)
            {
                format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 4);
            }
            else if (A_1.GetBaseUnit() == ScaleInfo.Months)
            {
                format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 4);
            }
            else
            {
                format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 4);
            }

            // The fallback numbers categories 1 through maxCount, so with a maximum of 3 columns
            // the categories and values are 1, 2 and 3.
            for (int index = 1; index <= maxCount; index++)
            {
                CellValue4 cell = new CellValue4(null, (object)index);

                cell.SetNumeric(false);

                cell.SetFormat(format);

                categories.Add(cell);

                values.Add(index);
            }
        }

        for (int seriesIndex = 0; seriesIndex < A_4.Count; seriesIndex++)
        {
            Series2 series = A_4.GetSeries(seriesIndex);

            // Points are matched to categories by position, and a series with fewer points than
            // categories just leaves the missing positions out.
            for (int pointIndex = 0; pointIndex < categories.Count; pointIndex++)
            {
                DataPoint2 point = series.GetPoints().GetPoint(pointIndex);

                if (point == null)
                {
                    continue;
                }

                CellValue4 category = (CellValue4)categories[pointIndex];

                int categoryValue = ToIntValue(category.GetValue(),
                    A_1.GetPlotArea().IsDate1904());

                point.SetCategoryValue((double)categoryValue);
            }
        }

        System.Collections.ArrayList sortedValues = new System.Collections.ArrayList();

        sortedValues.AddRange((System.Collections.ICollection)values);

        // Sorting a copy leaves values in category order, while the copy supplies the extremes and
        // the gaps that GetPeriodKind measures.
        sortedValues.Sort();

        if (A_1.IsMaximumAuto())
        {
            // The largest value, rounded down to the base unit by TruncateDateToUnit, becomes the
            // automatic maximum; the smallest becomes the automatic minimum.
            A_1.SetMaximum((double)LabelLayout.TruncateDateToUnit(A_1.GetBaseUnit(),
                (int)sortedValues[sortedValues.Count - 1],
                plotArea.IsDate1904()));
        }

        if (A_1.IsMinimumAuto())
        {
            A_1.SetMinimum((double)LabelLayout.TruncateDateToUnit(A_1.GetBaseUnit(),
                (int)sortedValues[0],
                plotArea.IsDate1904()));
        }

        if (A_1.IsBaseUnitAuto())
        {
            ScaleInfo baseUnit = GetPeriodKind((System.Collections.IList)sortedValues,
                plotArea.IsDate1904());

            A_1.SetBaseUnit(baseUnit);
        }

        // Label layout runs after minimum, maximum and base unit are settled, and it is told
        // whether the fallback numbering was used.
        LayoutRotatedLabels(A_0, A_1, A_2, A_3, A_5, invalid);

        int minimum = (int)A_1.GetMinimum();
        int maximum = (int)A_1.GetMaximum();
        int position = minimum;

        tickPositions.Clear();
        tickPositions.Add(minimum);

        position = LabelLayout.AddDateInterval(A_1.GetBaseUnit(),
            A_1.GetMajorUnitScale(),
            (int)A_1.GetMajorUnit(),
            position,
            plotArea.IsDate1904());

        // Ticks run from the minimum and stay at or below the maximum: with minimum 10, maximum 30
        // and a step that adds 7 days, the ticks are 10, 17 and 24, and 31 ends the loop.
        while (maximum - position >= 0)
        {
            tickPositions.Add(position);

            position = LabelLayout.AddDateInterval(A_1.GetBaseUnit(),
                A_1.GetMajorUnitScale(),
                (int)A_1.GetMajorUnit(),
                position,
                plotArea.IsDate1904());
        }
    }

    /// <summary>
    /// Picks the finest period that the gaps between neighbouring sorted serials need: any gap
    /// under 28 days gives Days, which no later gap can undo, and any gap under one year gives
    /// Months unless Days is already set.
    /// </summary>
    private static ScaleInfo GetPeriodKind(System.Collections.IList A_0,
        bool A_1)
    {
        ScaleInfo periodKind = ScaleInfo.Years;

        int dayLimit = 28;

        // With fewer than two values no gap is checked and the result stays Years; gaps of 10 days
        // anywhere give Days, and gaps of two months alone give Months.
        for (int i = 0; i < A_0.Count - 1; i++)
        {
            System.DateTime current = LabelLayout.ToDateTime((double)(int)A_0[i],
                A_1);

            System.DateTime next = LabelLayout.ToDateTime((double)(int)A_0[i + 1],
                A_1);

            if (current.AddDays((double)dayLimit) > next)
            {
                periodKind = ScaleInfo.Days;
            }
            else if (current.AddYears(1) > next)
            {
                if (periodKind == ScaleInfo.Years)
                {
                    periodKind = ScaleInfo.Months;
                }
            }
        }

        return periodKind;
    }

    /// <summary>
    /// Turns a category value into an integer serial, with -10000 for null or anything
    /// MathHelper.ConvertToInt cannot convert.
    /// </summary>
    internal static int ToIntValue(object A_0,
        bool A_1)
    {
        int invalidValue = -10000;

        System.TypeCode typeCode;

        if (A_0 != null)
        {
            typeCode = System.Type.GetTypeCode(A_0.GetType());
        }
        else
        {
            return invalidValue;
        }

        switch (typeCode)
        {
            case System.TypeCode.Int32:
                {

                    return System.Convert.ToInt32(A_0);
                }
            case System.TypeCode.Double:
                {
                    // Convert.ToInt32 rounds a double to the nearest integer, with halves going to
                    // the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                    return System.Convert.ToInt32(A_0);
                }
            case System.TypeCode.Boolean:
                {
                    // Booleans map to 1 for true and 0 for false, so both count as valid serials
                    // in FillCellRange.
                    return ((bool)A_0 == true) ? 1 : 0;
                }
            case System.TypeCode.DateTime:
                {
                    // Dates become serial numbers counted from the 1900 or the 1904 base, as the
                    // second argument selects.
                    System.DateTime date = System.Convert.ToDateTime(A_0);

                    return LabelLayout.ToSerialDate(date,
                        A_1);
                }
            case System.TypeCode.String:
                {
                    return MathHelper.ConvertToInt(A_0, invalidValue);
                }
        }

        return MathHelper.ConvertToInt(A_0, invalidValue);
    }

    /// <summary>
    /// Checks the canvas's fixed scale settings and throws ArgumentException on the first one that
    /// does not fit; it also turns off the automatic flag of a major or minor unit that already has
    /// a positive size.
    /// </summary>
    private static void ValidateSettings(Canvas2 A_0)
    {
        // A fixed minimum must not be negative, and when the maximum is fixed too the minimum must
        // not exceed it.
        if (!A_0.IsMinimumAuto())
        {
            if (A_0.GetMinimum() < 0)
            {
                throw new System.ArgumentException("RelativeFirstColumn");
            }

            if (!A_0.IsMaximumAuto())
            {
                if (A_0.GetMinimum() > A_0.GetMaximum())
                {
                    throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
                }
            }
        }

        if (!A_0.IsMaximumAuto())
        {
            if (A_0.GetMaximum() < 0)
            {
                throw new System.ArgumentException("RelativeFirstRow");
            }
        }

        // A positive major unit whose scale is at or above the base unit in enum order is treated
        // as fixed, so the fixed-unit checks below apply to it.
        if (A_0.GetMajorUnit() > 0)
        {
            if (A_0.GetMajorUnitScale() >= A_0.GetBaseUnit())
            {
                A_0.SetMajorUnitAuto(false);
            }
        }

        if (A_0.GetMinorUnit() > 0)
        {
            if (A_0.GetMinorUnitScale() >= A_0.GetBaseUnit())
            {
                A_0.SetMinorUnitAuto(false);
            }
        }

        // A fixed major unit must be positive, and its scale may not be finer than the base unit:
        // Days under a Months base, or Days or Months under a Years base, are rejected.
        if (!A_0.IsMajorUnitAuto())
        {
            if (A_0.GetMajorUnit() <= 0)
            {
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            }

            if (A_0.GetBaseUnit() == ScaleInfo.Months)
            {
                if (A_0.GetMajorUnitScale() == ScaleInfo.Days)
                {
                    throw new System.ArgumentException("FirstRowFirstColumn");
                }
            }
            else if (A_0.GetBaseUnit() == ScaleInfo.Years)
            {
                if (A_0.GetMajorUnitScale() == ScaleInfo.Days)
                {
                    throw new System.ArgumentException("FirstRowFirstColumn");
                }
                else if (A_0.GetMajorUnitScale() == ScaleInfo.Months)
                {
                    throw new System.ArgumentException("FirstRowFirstColumn");
                }
            }
        }

        // The fixed minor unit passes the same checks as the major unit, with different exception
        // messages.
        if (!A_0.IsMinorUnitAuto())
        {
            if (A_0.GetMinorUnit() <= 0)
            {
                throw new System.ArgumentException("RelativeLastColumn");
            }

            if (A_0.GetBaseUnit() == ScaleInfo.Months)
            {
                if (A_0.GetMinorUnitScale() == ScaleInfo.Days)
                {
                    throw new System.ArgumentException("LastRowFirstColumn");
                }
            }
            else if (A_0.GetBaseUnit() == ScaleInfo.Years)
            {
                if (A_0.GetMinorUnitScale() == ScaleInfo.Days)
                {
                    throw new System.ArgumentException("LastRowFirstColumn");
                }
                else if (A_0.GetMinorUnitScale() == ScaleInfo.Months)
                {
                    throw new System.ArgumentException("LastRowFirstColumn");
                }
            }
        }

        // When both units are fixed, each interval is added to serial 1 and the two results are
        // compared, so a major unit of 1 month with a minor unit of 2 months throws, as the major
        // step would be shorter than the minor step.
        if (!A_0.IsMajorUnitAuto())
        {
            if (!A_0.IsMinorUnitAuto())
            {
                if (LabelLayout.AddDateInterval(A_0.GetBaseUnit(),
                           A_0.GetMajorUnitScale(),
                           (int)A_0.GetMajorUnit(),
                           1,
                           A_0.GetPlotArea().IsDate1904()) <
                           LabelLayout.AddDateInterval(A_0.GetBaseUnit(),
                           A_0.GetMinorUnitScale(),
                           (int)A_0.GetMinorUnit(),
                           1,
                           A_0.GetPlotArea().IsDate1904()))
                {
                    throw new System.ArgumentException("RelativeFirstColumn");
                }
            }
        }
    }
}
