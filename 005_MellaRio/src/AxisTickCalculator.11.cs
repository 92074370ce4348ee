internal partial class AxisTickCalculator {
    /// <summary>
    /// Only the first element of each list decides the chart kind, and both lists must be
    /// non-empty. The kinds must fall in the same family (line variants, bar variants, or scatter),
    /// and any other kind gives false. A matching pair is still rejected when both the primary and
    /// secondary axes are visible.
    /// </summary>
    private static bool AreRangesCompatible(ChartModel4 chart, System.Collections.IList first, System.Collections.IList second) {
        if (second.Count <= 0)
        {
            return false;
        }
        if (first.Count <= 0)
        {
            return false;
        }
        ChartSeries2 primary = chart.GetPrimaryAxis();
        ChartSeries2 secondary = chart.GetSecondaryAxis();
        ChartModel3 firstItem = (ChartModel3)first[0];
        ChartModel3 secondItem = (ChartModel3)second[0];
        TokenKind firstKind = firstItem.GetKind();
        TokenKind secondKind = secondItem.GetKind();
        bool matches;
        if (firstKind == TokenKind.Line || firstKind == TokenKind.LineStacked || firstKind == TokenKind.LineStacked100 || firstKind == TokenKind.LineMarkers)
        {
            matches = secondKind == TokenKind.Line || secondKind == TokenKind.LineStacked || secondKind == TokenKind.LineStacked100 || secondKind == TokenKind.LineMarkers;
        }
        else if (firstKind == TokenKind.Bar || firstKind == TokenKind.BarStacked || firstKind == TokenKind.BarStacked100)
        {
            matches = secondKind == TokenKind.Bar || secondKind == TokenKind.BarStacked || secondKind == TokenKind.BarStacked100;
        }
        else if (firstKind == TokenKind.Scatter)
        {
            matches = secondKind == TokenKind.Scatter;
        }
        else
        {
            return false;
        }
        if (!matches)
        {
            return false;
        }
        if (primary.IsVisible() && secondary.IsVisible())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the visible axis, checking primary before secondary, and falls back to primary when
    /// neither is visible. FindTrailingCell mirrors this by returning the other axis.
    /// </summary>
    private static ChartSeries2 FindLeadingCell(ChartModel4 chart) {
        ChartSeries2 primary = chart.GetPrimaryAxis();
        ChartSeries2 secondary = chart.GetSecondaryAxis();
        if (primary.IsVisible())
        {
            return primary;
        }
        if (secondary.IsVisible())
        {
            return secondary;
        }
        return primary;
    }

    private static ChartSeries2 FindTrailingCell(ChartModel4 chart) {
        ChartSeries2 primary = chart.GetPrimaryAxis();
        ChartSeries2 secondary = chart.GetSecondaryAxis();
        if (primary.IsVisible())
        {
            return secondary;
        }
        if (secondary.IsVisible())
        {
            return primary;
        }
        return secondary;
    }

    /// <summary>
    /// Merges the bounds of both lists, then replaces either end with the axis's manual value when
    /// it is not automatic. On a log axis the manual value is converted to its base-10 logarithm,
    /// so a manual max of 1000 becomes 3. Bounds are written even when the result is false, which
    /// happens if any item in either list is invalid.
    /// </summary>
    internal static bool TryGetSpanBounds(System.Collections.ArrayList first, System.Collections.ArrayList second, out double min, out double max, ChartSeries2 axis) {
        double firstMin, firstMax, secondMin, secondMax;
        ComputeSpanBounds(first, out firstMin, out firstMax, axis);
        ComputeSpanBounds(second, out secondMin, out secondMax, axis);
        min = firstMin < secondMin ? firstMin : secondMin;
        max = firstMax < secondMax ? secondMax : firstMax;
        if (!axis.IsMinAuto())
        {
            min = axis.IsLogScale() ? MathHelper.Log10(axis.GetMin()) : axis.GetMin();
        }
        if (!axis.IsMaxAuto())
        {
            max = axis.IsLogScale() ? MathHelper.Log10(axis.GetMax()) : axis.GetMax();
        }
        if (!AllValuesValid(first))
        {
            return false;
        }
        return AllValuesValid(second);
    }

    /// <summary>
    /// The first group seeds min and max, so the result is not biased toward zero; an empty list
    /// yields 0 and 0.
    /// </summary>
    internal static void ComputeSpanBounds(System.Collections.ArrayList values, out double min, out double max, ChartSeries2 axis) {
        System.Collections.ArrayList groups = SplitIntoGroups(values);
        min = 0d;
        max = 0d;
        for (int i = 0; i < groups.Count; i++)
        {
            double groupMin, groupMax;
            TryComputeBounds((System.Collections.ArrayList)groups[i], out groupMin, out groupMax, axis);
            if (i == 0)
            {
                min = groupMin;
                max = groupMax;
            }
            else
            {
                if (groupMin < min)
                {
                    min = groupMin;
                }
                if (groupMax > max)
                {
                    max = groupMax;
                }
            }
        }
    }

    /// <summary>
    /// Copies the settings object and the scale values from source onto target.
    /// </summary>
    private static void CopyStyle(ChartSeries2 target, ChartSeries2 source) {
        target.Settings = source.Settings;
        target.SetMax(source.GetMax());
        target.SetMin(source.GetMin());
        target.SetBaseValue(source.GetBaseValue());
        target.SetMajorUnit(source.GetMajorUnit());
        target.SetMajorUnit(source.GetMajorUnitSetting());
        target.SetMinorUnit(source.GetMinorUnit());
    }

    /// <summary>
    /// Snapshots the current settings, limits and units into the axis's Saved fields.
    /// </summary>
    private static void SyncStyleFields(ChartSeries2 axis) {
        axis.SavedSettings = axis.Settings;
        axis.SavedMax = axis.GetMax();
        axis.SavedMin = axis.GetMin();
        axis.SavedMajorUnit = axis.GetMajorUnit();
        axis.SavedMinorUnit = axis.GetMinorUnit();
    }

    /// <summary>
    /// Visits every item without stopping early, and an empty list counts as valid. Each item is
    /// cast to ChartModel3, so any other element type throws.
    /// </summary>
    private static bool AllValuesValid(System.Collections.IList items) {
        bool ret = true;
        foreach (ChartModel3 item in items) {
            if (!item.IsValid())
            {
                ret = false;
            }
        }
        return ret;
    }

    /// <summary>
    /// Same scan as AllValuesValid, but tests HasSingleValue on each item.
    /// </summary>
    private static bool IsSingleValueList(System.Collections.IList items) {
        bool ret = true;
        foreach (ChartModel3 item in items) {
            if (!item.HasSingleValue())
            {
                ret = false;
            }
        }
        return ret;
    }

    internal static void ApplyRangeLayout(RenderContext2 context, ChartSeries2 axis, double max, double min, bool fitAll, System.Collections.ArrayList results, TokenKind kind, System.Drawing.Rectangle area, bool horizontal, ChartModel3 labelModel) {
        // Log-scale axes skip all linear range handling below.
        if (axis.IsLogScale())
        {
            ComputeTickPositions(context, axis, max, min, results, kind, area, horizontal, labelModel);
            return;
        }
        // These unadjusted bounds are passed to ComputeLayout and LayoutAxisTicks separately from
        // the working min and max.
        double originalMax = max;
        double originalMin = min;
        ChartModel4 chart = axis.GetChart();
        bool closing = IsClosingToken(kind);
        // An all-zero range gets a default max of 1.2 and a min of 0. The default drops to 1 for
        // binary-operator, closing or terminal kinds, for charts with manual layout, or when
        // fitAll is false.
        if (max == min && max == 0d)
        {
            double defaultMax = 1.2;
            if (IsBinaryOperator(kind) || closing || chart.HasManualLayout() || IsTerminalValue(kind) || !fitAll)
            {
                defaultMax = 1d;
            }
            axis.SetMax(defaultMax);
            max = defaultMax;
            originalMax = defaultMax;
            axis.SetMin(0d);
            if (closing && axis.GetTitle().GetText() == "")
            {
                axis.GetTitle().SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13));
                axis.GetTitle().SetAutoText(false);
            }
        }
        else if (max <= min)
        {
            if (!axis.IsMaxAuto())
            {
                if (axis.IsMinAuto())
                {
                    axis.SetMin(max - 1d);
                    min = axis.GetMin();
                }
            }
            else if (!axis.IsMinAuto())
            {
                axis.SetMax(min + 1d);
                max = axis.GetMax();
            }
        }
        bool maxAuto = axis.IsMaxAuto();
        bool minAuto = axis.IsMinAuto();
        double majorUnit = 0d;
        int unitCount = 1;
        // For closing kinds, a data max of exactly 100 or min of exactly -100 is written to the
        // axis while that end is automatic.
        if (closing)
        {
            if (max == 100d && axis.IsMaxAuto())
            {
                axis.SetMax(100d);
            }
            if (min == -100d && axis.IsMinAuto())
            {
                axis.SetMin(-100d);
            }
        }
        double rangeStart = 0d;
        double rangeEnd = 0d;
        ComputeLayout(ref rangeStart, ref rangeEnd, ref min, ref max, ref majorUnit, ref unitCount, axis, horizontal, originalMax, originalMin, maxAuto, minAuto, closing);
        // A manual minor unit larger than a manual major unit is rejected with an exception.
        // Otherwise the computed major unit is raised to at least the minor unit, so a computed
        // 0.5 with a minor unit of 2 becomes 2.
        if (!axis.IsMinorUnitAuto())
        {
            if (!axis.IsMajorUnitAuto() && axis.GetMajorUnit() < axis.GetMinorUnit())
            {
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13));
            }
            if (majorUnit < axis.GetMinorUnit())
            {
                majorUnit = axis.GetMinorUnit();
            }
        }
        LayoutAxisTicks(axis, unitCount, majorUnit, rangeEnd, rangeStart, results, originalMax, originalMin, maxAuto, minAuto, closing);
        int extent = MeasureLabelExtent2(context, axis, horizontal, labelModel, area);
        int available;
        // Available space comes from the manual layout size when the chart has one, otherwise from
        // the plot area along the axis direction.
        if (chart.HasManualLayout())
        {
            available = horizontal ? (int)chart.GetManualLayout().GetWidth() : (int)chart.GetManualLayout().GetHeight();
        }
        else
        {
            available = horizontal ? area.Width : area.Height;
        }
        // A short area, 15 pixels or less or no taller than the primary axis title, may be thinned
        // down to two ticks instead of three.
        bool compact = area.Height <= 15 || area.Height <= chart.GetPrimaryAxis().GetTitle().GetSize().Height;
        int minCount = compact ? 2 : 3;
        // Each pass rescales the major unit through NormalizeToDecimalRange and multiplies it by
        // ten, then relays out and remeasures the ticks. The loop ends once the labels fit, the
        // tick count reaches the minimum, or the available size is zero. It never runs for a
        // manual major unit.
        while (axis.IsMajorUnitAuto() && results.Count > minCount && extent > available && available != 0)
        {
            double remainder;
            NormalizeToDecimalRange(majorUnit, out majorUnit, out remainder);
            majorUnit *= 10d;
            LayoutAxisTicks(axis, unitCount, majorUnit, rangeEnd, rangeStart, results, originalMax, originalMin, maxAuto, minAuto, closing);
            extent = MeasureLabelExtent2(context, axis, horizontal, labelModel, area);
        }
        // With fewer than two ticks, the axis keeps the limits and units set earlier.
        if (results.Count < 2)
        {
            return;
        }
        // The first tick becomes the max and the last becomes the min, so this relies on results
        // holding the highest value first.
        axis.SetMax((double)results[0]);
        axis.SetMin((double)results[results.Count - 1]);
        if (axis.IsMajorUnitAuto())
        {
            axis.SetMajorUnit(majorUnit);
        }
        if (axis.IsMinorUnitAuto())
        {
            // An automatic minor unit is one fifth of the axis's major unit, whether that unit was
            // computed or manual, so a major unit of 10 gives 2.
            axis.SetMinorUnit(axis.GetMajorUnit() / 5d);
        }
    }
}
