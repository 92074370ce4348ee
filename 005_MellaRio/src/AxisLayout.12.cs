internal partial struct AxisLayout
{
    /// <summary>
    /// Lays out a non-segmented value axis: it settles the min/max range, builds the tick list in
    /// ticks, coarsens the step while the labels do not fit, and then writes the final range and
    /// units back to scale. Scales that use segment layout are handed to LayoutSegments instead.
    /// </summary>
    internal static void LayoutValueAxis(RenderContext context, AxisScale scale, double max
        , double min, bool padZeroRange, System.Collections.ArrayList ticks, TokenKind
        chartKind, System.Drawing.Rectangle bounds, bool horizontal, DataSeries series)
    {
        if (scale.UsesSegmentLayout())
        {
            LayoutSegments(context, scale, max, min, ticks, chartKind, bounds, horizontal, series);
            return;
        }

        // These keep the incoming bounds, because LayoutTicks can change max and min by ref, while
        // later tick passes still need the original values.
        double originalMax = max;

        double originalMin = min;

        scale.GetAxis();

        bool isPercent = IsControlCode(chartKind);

        // When both bounds are zero, the axis gets a range of 0 to 1.2. It drops to 0 to 1 if
        // padding is off or FloorToStep accepts the series' major unit, and percent kinds use 0 to
        // 100. originalMax also takes the default, so later passes see this range and not zero.
        if (max == min && max == 0)
        {
            double defaultMax = 1.2;

            if (!padZeroRange || FloorToStep(series.GetMajorUnit()))
                defaultMax = 1;

            if (isPercent)
                defaultMax = 100;

            scale.SetMax(defaultMax);
            max = defaultMax;
            originalMax = defaultMax;
            scale.SetMin(0);
        }
        else if (max <= min)
        {
            if (!scale.IsAutoMax() && scale.IsAutoMin())
            {
                scale.SetMin(max - 1);

                min = scale.GetMin();
            }
            else if (scale.IsAutoMax() && !scale.IsAutoMin())
            {
                scale.SetMax(min + 1);

                max = scale.GetMax();
            }
        }

        bool autoMax = scale.IsAutoMax();
        bool autoMin = scale.IsAutoMin();
        double step = 0;
        int stepIndex = 1;

        if (isPercent)
        {
            if (max == 100 && scale.IsAutoMax())
                scale.SetMax(100);

            if (min == -100 && scale.IsAutoMin())
                scale.SetMin(-100);

            // This restores the auto flags captured above, so the auto state stays as it was
            // before the ±100 bounds were set.
            scale.SetAutoMax(autoMax);

            scale.SetAutoMin(autoMin);
        }

        double adjustLow = 0;
        double adjustHigh = 0;

        // This first pass computes step, stepIndex and the low/high adjustments that the tick
        // builder below uses.
        LayoutTicks(ref adjustLow, ref adjustHigh, ref min, ref max, ref step, ref stepIndex, scale, horizontal, originalMax, originalMin, autoMax, autoMin);

        if (!scale.IsAutoMinorUnit())
        {
            // With a fixed minor unit, a fixed major unit below it is rejected, and the step is
            // raised to at least the minor unit.
            if (!scale.IsAutoMajorUnit() && scale.GetMajorUnit() < scale.GetMinorUnit())
                throw new System.ArgumentException("Invalid values for either maximum or minimum");

            if (step < scale.GetMinorUnit())
                step = scale.GetMinorUnit();
        }

        LayoutTicks(scale, stepIndex, step, adjustHigh, adjustLow, ticks, originalMax, originalMin, autoMax, autoMin, isPercent);

        int requiredSize = MeasureAxisWidth(context, scale, horizontal, series, bounds);
        int availableSize;

        if (scale.GetAxis().HasCustomPlotArea())
            availableSize = horizontal ? (int)scale.GetAxis().GetPlotArea().GetWidth() : (int)scale.GetAxis().GetPlotArea().GetHeight();
        else
            availableSize = horizontal ? bounds.Width : bounds.Height;

        // Only an automatic major unit is coarsened. Each pass runs step through ComputeNiceRange,
        // multiplies it by 10, rebuilds the ticks and measures again, until the labels fit or 3 or
        // fewer ticks remain.
        while (scale.IsAutoMajorUnit() && ticks.Count > 3 && requiredSize > availableSize && availableSize != 0)
        {
            TokenKind axisKind = scale.GetAxis().GetKind();

            bool limitedKind = axisKind == TokenKind.StackedHorizontalPyramid
                || axisKind == TokenKind.HorizontalCone
                || axisKind == TokenKind.HorizontalCylinder
                || axisKind == TokenKind.HorizontalPyramid
                || axisKind == TokenKind.StackedHorizontalCone
                || axisKind == TokenKind.StackedBar3D;

            // For the listed horizontal and 3D kinds, thinning stops once 12 or fewer ticks
            // remain, even if the labels still overflow.
            if (limitedKind && ticks.Count <= 12)
                break;

            double remainder;

            ComputeNiceRange(step, out step, out remainder);

            step *= 10;

            LayoutTicks(scale, stepIndex, step, adjustHigh, adjustLow, ticks, originalMax, originalMin, autoMax, autoMin, isPercent);

            requiredSize = MeasureAxisWidth(context, scale, horizontal, series, bounds);
        }

        // With fewer than two ticks, the bounds and units set earlier on scale stay as they are.
        if (ticks.Count < 2)
            return;

        // The first tick becomes the maximum and the last tick the minimum.
        scale.SetMax((double)ticks[0]);
        scale.SetMin((double)ticks[ticks.Count - 1]);

        if (scale.IsAutoMajorUnit())
            scale.SetMajorUnit(step);

        // An automatic minor unit is a fifth of the major unit, so a major unit of 10 gives a
        // minor unit of 2.
        if (scale.IsAutoMinorUnit())
            scale.SetMinorUnit(scale.GetMajorUnit() / 5);
    }
}
