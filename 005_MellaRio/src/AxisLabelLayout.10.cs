/*
 * Works out the numeric range a chart axis should cover from its data series, and picks and copies
 * axis settings for charts that use two axes. FindExtent scans each included series' usable points
 * and widens that series' range by its largest visible error bar amounts. CombineBounds merges the
 * group-wise bounds that CollectBounds gathers for two series lists. In both, a minimum or maximum
 * fixed on the axis replaces the computed one, and the returned flag reports on the series
 * themselves rather than on the range. SequencesMatch, PickStartInterval and PickEndInterval
 * decide how stacked series on the primary and secondary axes pair up.
 */
using System;
using System.Collections;

internal partial struct AxisLabelLayout
{
    private static bool FindExtent(IList seriesList, out double minimum, out double maximum, AxisScale axis)
    {
        // Starting from the int extremes lets the first included series replace both bounds; if no
        // series is included, these sentinels are returned unless the axis fixes them.
        minimum = 2147483647.0;
        maximum = -2147483648.0;
        // When AllRowsUnscored is true, a series is kept even though HasScoredCells is false for
        // it.
        bool includeAll = AllRowsUnscored(seriesList);
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            DataPointCollection points = series.GetPoints();
            if (!HasScoredCells(series) && !includeAll)
            {
                continue;
            }

            double low = 2147483647.0;
            double high = -2147483648.0;
            bool noValue = true;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                var point = points.GetPoint(pointIndex);
                // Null, hidden, error, text and empty points carry no plottable number, so they
                // neither set nor stretch the range.
                if (point == null
                    || point.IsHidden()
                    || point.GetResult() == BlockResult.Error
                    || point.GetResult() == BlockResult.Text
                    || point.GetResult() == BlockResult.Empty)
                {
                    continue;
                }

                double value = point.GetValue();
                // The first usable value seeds both low and high, so the sentinels never reach the
                // series range.
                if (noValue)
                {
                    low = value;
                    high = value;
                    noValue = false;
                }
                if (value < low)
                {
                    low = value;
                }
                if (value > high)
                {
                    high = value;
                }
            }

            // A series with no usable point counts as 0..0, which pulls the overall range out to
            // zero; for example, other series spanning 5..10 give 0..10.
            if (noValue)
            {
                low = 0d;
                high = 0d;
            }

            // Only the largest plus and the largest minus among visible error bars matter, for
            // example bars with plus 2 and 5 and minus 1 turn a series range of 3..12 into 2..17.
            double plus = 0d;
            double minus = 0d;
            for (int barIndex = 0; barIndex < series.GetErrorBars().Count; barIndex++)
            {
                CellBorder bar = series.GetErrorBars().GetItem(barIndex);
                if (!bar.GetFormat().IsVisible())
                {
                    continue;
                }
                if (bar.GetPlus() > plus)
                {
                    plus = bar.GetPlus();
                }
                if (bar.GetMinus() > minus)
                {
                    minus = bar.GetMinus();
                }
            }

            low -= minus;
            high += plus;
            if (low < minimum)
            {
                minimum = low;
            }
            if (high > maximum)
            {
                maximum = high;
            }
        }

        // A fixed minimum or maximum replaces the computed value; on a logarithmic axis the stored
        // setting goes through TransformValue first.
        if (!axis.IsMinimumAuto())
        {
            minimum = axis.IsLogarithmic() ? axis.TransformValue(axis.GetMinimum()) : axis.GetMinimum();
        }
        if (!axis.IsMaximumAuto())
        {
            maximum = axis.IsLogarithmic() ? axis.TransformValue(axis.GetMaximum()) : axis.GetMaximum();
        }
        // The result does not depend on the extent: it is true only if every series in the list,
        // skipped ones included, reports IsPlotted, and it is true for an empty list.
        return AllMatch(seriesList);
    }

    private static bool SequencesMatch(ChartModel model, IList firstSeries, IList secondSeries)
    {
        // An empty list on either side never matches.
        if (secondSeries.Count <= 0 || firstSeries.Count <= 0)
        {
            return false;
        }

        AxisScale primary = model.GetPrimaryAxis();
        AxisScale secondary = model.GetSecondaryAxis();
        DataSeries first = (DataSeries)firstSeries[0];
        DataSeries second = (DataSeries)secondSeries[0];
        TokenKind firstKind = first.GetKind();
        TokenKind secondKind = second.GetKind();

        // Only the first series of each list is compared, and both must come from the same stacked
        // family: bar variants, column variants, or pyramid. Any other first kind returns false.
        if (firstKind == TokenKind.StackedBar
            || firstKind == TokenKind.StackedBarPercent
            || firstKind == TokenKind.StackedBar3D
            || firstKind == TokenKind.StackedBar3DPercent)
        {
            if (secondKind != TokenKind.StackedBar
                && secondKind != TokenKind.StackedBarPercent
                && secondKind != TokenKind.StackedBar3D
                && secondKind != TokenKind.StackedBar3DPercent)
            {
                return false;
            }
        }
        else if (firstKind == TokenKind.StackedColumn
            || firstKind == TokenKind.StackedColumnPercent
            || firstKind == TokenKind.StackedColumn3D)
        {
            if (secondKind != TokenKind.StackedColumn
                && secondKind != TokenKind.StackedColumnPercent
                && secondKind != TokenKind.StackedColumn3D)
            {
                return false;
            }
        }
        else if (firstKind == TokenKind.StackedPyramid)
        {
            if (secondKind != TokenKind.StackedPyramid)
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        // Even when the families agree, the lists match only if at least one of the two axes is
        // inactive.
        return !primary.IsActive() || !secondary.IsActive();
    }

    private static AxisScale PickStartInterval(ChartModel model)
    {
        AxisScale primary = model.GetPrimaryAxis();
        AxisScale secondary = model.GetSecondaryAxis();
        // This returns the primary axis unless the primary is inactive and the secondary active;
        // PickEndInterval tests the same condition and returns the other axis.
        if (primary.IsActive() || !secondary.IsActive())
        {
            return primary;
        }
        return secondary;
    }

    private static AxisScale PickEndInterval(ChartModel model)
    {
        AxisScale primary = model.GetPrimaryAxis();
        AxisScale secondary = model.GetSecondaryAxis();
        if (primary.IsActive() || !secondary.IsActive())
        {
            return secondary;
        }
        return primary;
    }

    internal static bool CombineBounds(IList firstList, IList secondList, out double minimum, out double maximum, AxisScale axis)
    {
        double firstMin, firstMax, secondMin, secondMax;
        CollectBounds(firstList, out firstMin, out firstMax);
        CollectBounds(secondList, out secondMin, out secondMax);

        // On a tie either value serves, since both are equal.
        if (firstMin < secondMin)
        {
            minimum = firstMin;
        }
        else
        {
            minimum = secondMin;
        }

        if (firstMax < secondMax)
        {
            maximum = secondMax;
        }
        else
        {
            maximum = firstMax;
        }

        if (!axis.IsMinimumAuto())
        {
            minimum = axis.IsLogarithmic() ? axis.TransformValue(axis.GetMinimum()) : axis.GetMinimum();
        }
        if (!axis.IsMaximumAuto())
        {
            maximum = axis.IsLogarithmic() ? axis.TransformValue(axis.GetMaximum()) : axis.GetMaximum();
        }

        // Validity is tested after the bounds are set; if the first list fails, the second list is
        // not checked.
        if (!AllValid(firstList))
        {
            return false;
        }
        return AllValid(secondList);
    }

    internal static void CollectBounds(IList seriesList, out double minimum, out double maximum)
    {
        // With no groups the bounds stay 0..0; otherwise the first group seeds them, so zero is
        // not forced into the range.
        IList groups = PartitionGroups(seriesList);
        minimum = 0d;
        maximum = 0d;
        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin, groupMax;
            GetBounds((ArrayList)groups[index], out groupMin, out groupMax);
            if (index == 0)
            {
                minimum = groupMin;
                maximum = groupMax;
                continue;
            }
            if (groupMin < minimum)
            {
                minimum = groupMin;
            }
            if (groupMax > maximum)
            {
                maximum = groupMax;
            }
        }
    }

    private static void CopyFrom(AxisScale target, AxisScale source)
    {
        target.Mode = source.Mode;
        target.SetMaximum(source.GetMaximum());
        target.SetMinimum(source.GetMinimum());
        target.SetUnit(source.GetMajorUnit());
        target.SetUnit(source.GetMinorUnit());
        target.SetCrossValue(source.GetCrossValue());
        target.SetLogarithmic(source.GetLogSetting());
    }

    private static void SaveState(AxisScale axis)
    {
        // Only the mode, maximum, minimum, minor unit and log setting are stored in the saved
        // fields.
        axis.SavedMode = axis.Mode;
        axis.SavedMaximum = axis.GetMaximum();
        axis.SavedMinimum = axis.GetMinimum();
        axis.SavedMinorUnit = axis.GetMinorUnit();
        axis.SavedLogSetting = axis.GetLogSetting();
    }

    private static bool AllValid(IList seriesList)
    {
        bool result = true;
        // Every series is visited without stopping early, and an empty list yields true.
        foreach (DataSeries series in seriesList)
        {
            if (!series.IsValid())
            {
                result = false;
            }
        }
        return result;
    }

    private static bool AllMatch(IList seriesList)
    {
        bool result = true;
        foreach (DataSeries series in seriesList)
        {
            if (!series.IsPlotted())
            {
                result = false;
            }
        }
        return result;
    }
}
