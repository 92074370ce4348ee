/*
 * Draws the major and minor gridlines of one chart axis inside a plot rectangle. DrawCellBorders
 * turns the axis range into a pixels-per-unit scale, walks the axis values from the minimum to the
 * maximum, and passes each pixel offset to DrawGridLine, which places a full-width or full-height
 * line. Category and date axes outside scatter charts are scaled by slot count, and other axes by
 * value span. Logarithmic axes work in log10 space and draw their minor lines for each decade.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
    internal static float ScaleFactor;

    /// <summary>
    /// Returns value times 0.4, so 50 becomes 20; ScaleTo28Percent below works the same way with
    /// 0.28.
    /// </summary>
    internal static float ScaleTo40Percent(float value)
    {
        return value*0.4F;
    }

    internal static float ScaleTo28Percent(float value)
    {
        return value*0.28F;
    }

    /// <summary>
    /// Returns without drawing when the bounds are empty or when neither the major nor the minor
    /// gridlines are visible.
    /// </summary>
    internal static void DrawCellBorders(RenderContext2 context, ValueAxis axis, Rectangle bounds, bool transposed, ChartSeries2 series)
    {
        if (MathUtil.IsEmpty(bounds))
        {
            return;
        }
        if (!axis.MajorGridLines().IsVisible() && !axis.MinorGridLines().IsVisible())
        {
            return;
        }

        // Date axes count as category-like here, so both are measured along the category direction
        // of the plot.
        bool categoryLike = axis.Kind() == AxisKind.Category || axis.Kind() == AxisKind.Date;
        int length;
        if (transposed)
        {
            length = categoryLike ? bounds.Height : bounds.Width;
        }
        else
        {
            length = categoryLike ? bounds.Width : bounds.Height;
        }

        double scale = 0d;
        // Date stepping applies only when the axis is category-like and also has Date as its
        // position.
        bool isDateAxis = axis.Position == AxisPosition.Date && categoryLike;
        bool logarithmic = axis.IsLogarithmic();
        double max = logarithmic ? MathUtil.Log10(axis.MaxValue) : axis.MaxValue;
        double majorUnit = logarithmic ? MathUtil.Log10(axis.MajorUnit()) : axis.MajorUnit();
        // Scatter charts treat even category axes as continuous values, so only non-scatter
        // category axes are scaled by slot count.
        bool steppedByCount = !series.IsScatter() && categoryLike;

        double lower;
        double upper;
        if (steppedByCount)
        {
            // The casts truncate, so fractional limits are dropped before the categories are
            // counted.
            upper = (int)axis.MaxValue;
            lower = (int)axis.MinValue;
            int count;
            // When categories sit between tick marks, or the chart has bar series, one extra slot
            // is counted and max moves one step further so the loops reach the far edge of that
            // slot.
            bool extend = axis.Chart().Layout().IsBetweenCategories() || axis.Chart().HasBarSeries();
            if (isDateAxis)
            {
                if (extend)
                {
                    count = CountDateUnits(axis.DateOrigin(), (int)upper, (int)lower, axis.Chart().DateSystem()) + 1;
                    max = AddDateUnits(axis.DateOrigin(), axis.MajorUnitType(), 1, (int)max, axis.Chart().DateSystem());
                }
                else
                {
                    count = CountDateUnits(axis.DateOrigin(), (int)upper, (int)lower, axis.Chart().DateSystem());
                    if (count == 0)
                    {
                        count = 1;
                    }
                }
            }
            else if (extend)
            {
                // For example, with min 1, max 5 and a length of 400 px, the extended count is 5
                // and the scale is 80 px per slot. Without extension the count is 4 and the scale
                // is 100 px.
                count = (int)upper - (int)lower + 1;
                max++;
            }
            else
            {
                count = (int)upper - (int)lower;
                // A single category would give a count of 0, so the count is forced to 1 to avoid
                // dividing by zero.
                if (count == 0)
                {
                    count = 1;
                }
            }
            scale = (double)length / (double)count;
        }
        else
        {
            upper = logarithmic ? MathUtil.Log10(axis.MaxValue) : axis.MaxValue;
            lower = logarithmic ? MathUtil.Log10(axis.MinValue) : axis.MinValue;
            // For example, with min 0, max 100 and a length of 200, the scale is 2, so the value
            // 25 lies at an offset of 50 px.
            scale = length / (upper - lower);
        }

        // A value axis that is not transposed gives true, which means horizontal lines. A category
        // axis that is not transposed gives false, which means vertical lines.
        bool horizontal = transposed == categoryLike;

        if (axis.MajorGridLines().IsVisible() && majorUnit > 0d)
        {
            double value = lower;
            while (value <= max)
            {
                double offset;
                if (isDateAxis)
                {
                    int units = CountDateUnits(axis.DateOrigin(), (int)value, (int)lower, axis.Chart().DateSystem());
                    offset = scale * units;
                }
                else
                {
                    offset = scale * (value - lower);
                }

                // When the plot-area border is visible, lines at the first and last value are
                // skipped so they do not overlap the border.
                bool atEdge = axis.Chart().PlotArea().Border().IsVisible() && (value == lower || value == max);
                if (!atEdge)
                {
                    DrawGridLine(context, axis, bounds, horizontal, offset, true);
                }

                // Each axis kind advances in its own way: date axes step by date units, value and
                // scatter axes go through MathUtil.Normalize, and category axes step by the unit
                // times StepFactor.
                if (isDateAxis)
                {
                    value = AddDateUnits(axis.DateOrigin(), axis.MajorUnitType(), (int)majorUnit, (int)value, axis.Chart().DateSystem());
                }
                else if (series.IsScatter() || !categoryLike)
                {
                    value = MathUtil.Normalize(value, majorUnit);
                }
                else
                {
                    value += majorUnit * axis.StepFactor();
                }
            }
        }

        if (!logarithmic)
        {
            double minorUnit = axis.MinorUnit;
            if (!axis.MinorGridLines().IsVisible() || !(minorUnit > 0d))
            {
                return;
            }

            // For a date axis, this counts how many date units lie between the minimum and the
            // first major tick. Minor positions at a multiple of that count are treated as major.
            int majorStepCount = 0;
            if (isDateAxis)
            {
                int firstMajor = AddDateUnits(axis.DateOrigin(), axis.MajorUnitType(), (int)majorUnit, (int)lower, axis.Chart().DateSystem());
                majorStepCount = CountDateUnits(axis.DateOrigin(), firstMajor, (int)lower, axis.Chart().DateSystem());
            }

            double value = lower;
            while (value <= max)
            {
                bool onMajor = false;
                double offset;
                if (isDateAxis)
                {
                    int units = CountDateUnits(axis.DateOrigin(), (int)value, (int)lower, axis.Chart().DateSystem());
                    offset = scale * units;
                    if (majorStepCount > 0 && units % majorStepCount == 0 && axis.MajorGridLines().IsVisible())
                    {
                        onMajor = true;
                    }
                }
                else
                {
                    offset = scale * (value - lower);
                    // A minor position whose distance from lower divides evenly by majorUnit
                    // already has a major line, so it is skipped while the major lines are
                    // visible.
                    if (MathUtil.Subtract(value, lower) % majorUnit == 0d && axis.MajorGridLines().IsVisible())
                    {
                        onMajor = true;
                    }
                }

                bool atEdge = axis.Chart().PlotArea().Border().IsVisible() && (value == lower || value == max);
                if (!atEdge && !onMajor)
                {
                    DrawGridLine(context, axis, bounds, horizontal, offset, false);
                }

                if (isDateAxis)
                {
                    value = AddDateUnits(axis.DateOrigin(), axis.MinorUnitType(), (int)minorUnit, (int)value, axis.Chart().DateSystem());
                }
                else if (series.IsScatter() || !categoryLike)
                {
                    value = MathUtil.Normalize(value, minorUnit);
                }
                else
                {
                    value += minorUnit * axis.StepFactor();
                }
            }
        }
        else
        {
            // On a logarithmic axis, MinorUnit serves as a base. Its log10 gives the step between
            // decades, and MathUtil.Normalize of it gives the exponent applied to each multiplier.
            double logBase = axis.MinorUnit;
            int exponent = MathUtil.Normalize(logBase);
            double decadeStep = MathUtil.Log10(logBase);
            if (!axis.MinorGridLines().IsVisible() || !(logBase > 0d) || !(decadeStep > 0d))
            {
                return;
            }

            // The loop runs one decade step past max so that minor lines in the last partial
            // decade are still reached. Values above max are filtered out below.
            for (double decade = lower; decade <= max + decadeStep; decade = MathUtil.Normalize(decade, decadeStep))
            {
                for (int multiplier = 1; multiplier <= 10; multiplier++)
                {
                    double value = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
                    value = MathUtil.Log10(value);
                    // Multiplier 1 falls on the start of a decade, so it is drawn only in the
                    // first decade.
                    if (multiplier == 1 && decade != lower)
                    {
                        continue;
                    }
                    if (!(value <= max))
                    {
                        continue;
                    }
                    double offset = scale * (value - lower);
                    DrawGridLine(context, axis, bounds, horizontal, offset, false);
                }
            }
        }
    }

    /// <summary>
    /// Offsets are measured from the bottom edge for horizontal lines and from the left edge for
    /// vertical lines. A reversed axis measures them from the top or the right instead. The major
    /// flag selects which gridline format is used.
    /// </summary>
    private static void DrawGridLine(RenderContext2 context, ValueAxis axis, Rectangle bounds, bool horizontal, double offset, bool major)
    {
        if (horizontal)
        {
            float y = (float)(axis.IsReversed() ? bounds.Y + offset : bounds.Bottom - offset);
            if (major)
            {
                LineDrawer.DrawLine(context, bounds.X, y, bounds.Right, y, axis.MajorGridLines());
            }
            else
            {
                LineDrawer.DrawLine(context, bounds.X, y, bounds.Right, y, axis.MinorGridLines());
            }
        }
        else
        {
            float x = (float)(axis.IsReversed() ? bounds.Right - offset : bounds.X + offset);
            if (major)
            {
                LineDrawer.DrawLine(context, x, bounds.Y, x, bounds.Bottom, axis.MajorGridLines());
            }
            else
            {
                LineDrawer.DrawLine(context, x, bounds.Y, x, bounds.Bottom, axis.MinorGridLines());
            }
        }
    }
}
