/*
 * Computes where an axis's major and minor gridlines fall inside a plot rectangle and adds each
 * one as a line segment to the scale's major or minor gridline collection; no drawing happens
 * here. DrawGrid first picks the line direction from the axis anchor and the transposed flag. It
 * then finds pixels per value unit: category axes of non-XY series are split into integer slots or
 * date base units, and other axes map the minimum-to-maximum range, log-transformed on logarithmic
 * scales. It walks the major values, then either per-decade logarithmic minor ticks or linear
 * minor values, skipping minor lines that land on visible major lines or on the axis edges.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Results build up in scale's gridline objects; bounds is the plot area, and transposed swaps
    /// the screen direction the axis runs along.
    /// </summary>
    internal static void DrawGrid(RenderContext2 context, AxisScale scale, Rectangle bounds, bool transposed, DataSeries series)
    {
        if (ShapeGeometry2.IsEmptyRect(bounds))
        {
            return;
        }
        // Each later section still checks its own visibility flag, so a single visible kind is
        // enough to continue.
        if (!scale.GetMajorGridLines().IsVisible() && !scale.GetMinorGridLines().IsVisible())
        {
            return;
        }

        AnchorMode2 anchor = scale.GetAnchorMode();
        bool horizontalAxis = anchor == AnchorMode2.Bottom || anchor == AnchorMode2.Top;
        // Lines run across the axis: a bottom or top axis without transposition gives false ==
        // true, so vertical lines spread across the width; any other anchor, untransposed, gives
        // horizontal lines spread across the height.
        bool drawHorizontal = transposed == horizontalAxis;
        int length = drawHorizontal ? bounds.Height : bounds.Width;

        double step = 0d;
        bool isDateAxis = scale.GetAxisKind() == LabelPosition2.Date && horizontalAxis;
        bool isLog = scale.IsLogScale();
        bool date1904 = scale.GetAxis().IsDate1904();

        // limit is the last value the loops may reach; on a log scale it and the major unit are
        // moved into transformed space so they compare with the transformed minimum and maximum.
        double limit = isLog ? scale.TransformValue(scale.GetMaximum()) : scale.GetMaximum();
        double majorUnit = isLog ? scale.TransformValue(scale.GetMajorUnit()) : scale.GetMajorUnit();
        double maximum;
        double minimum;

        // Category axes are split into whole slots: minimum 1, maximum 5, length 500, between
        // ticks gives count 5, limit 6, step 100, so with unit 1 the lines sit at offsets 0
        // through 500; on ticks, count is 4 and step 125.
        if (!series.IsXYSeries() && horizontalAxis)
        {
            maximum = (int)scale.GetMaximum();
            minimum = (int)scale.GetMinimum();
            int count;
            bool betweenTicks = scale.GetAxis().GetChartGroup().IsBetweenTicks() || scale.GetAxis().IsCrossBetween();
            if (isDateAxis)
            {
                if (betweenTicks)
                {
                    // Between ticks the data take one extra slot, so the count gains one and limit
                    // moves one major time unit past the maximum so the closing line is still
                    // reached.
                    count = DateDifference(scale.GetBaseUnit(), (int)maximum, (int)minimum, date1904) + 1;
                    limit = AddDateInterval(scale.GetBaseUnit(), scale.GetMajorTimeUnit(), 1, (int)limit, date1904);
                }
                else
                {
                    count = DateDifference(scale.GetBaseUnit(), (int)maximum, (int)minimum, date1904);
                    // Equal minimum and maximum would give a zero count, so it is raised to one
                    // before dividing length by it.
                    if (count == 0)
                    {
                        count = 1;
                    }
                }
            }
            else
            {
                if (betweenTicks)
                {
                    count = (int)maximum - (int)minimum + 1;
                    limit++;
                }
                else
                {
                    count = (int)maximum - (int)minimum;
                    if (count == 0)
                    {
                        count = 1;
                    }
                }
            }
            step = (double)length / (double)count;
        }
        else
        {
            // Value axes map the whole range onto length, giving pixels per unit; 0 to 50 over 400
            // pixels gives a step of 8.
            maximum = isLog ? scale.TransformValue(scale.GetMaximum()) : scale.GetMaximum();
            minimum = isLog ? scale.TransformValue(scale.GetMinimum()) : scale.GetMinimum();
            step = length / (maximum - minimum);
        }

        // A zero or negative major unit would not move value toward limit, so the major pass is
        // skipped then.
        if (scale.GetMajorGridLines().IsVisible() && majorUnit > 0d)
        {
            double value = minimum;
            while (value <= limit)
            {
                double offset;
                if (isDateAxis)
                {
                    // Date offsets use the count of base units since the minimum, which matches
                    // how step was derived from the same kind of count.
                    int span = DateDifference(scale.GetBaseUnit(), (int)value, (int)minimum, date1904);
                    offset = step * span;
                }
                else
                {
                    offset = step * (value - minimum);
                }

                // With a bordered axis line, lines at minimum and limit are left out; these fall
                // on the rectangle's edges at offset 0 and at the end of the range.
                if (!scale.GetAxis().GetAppearance().GetAxisLine().HasBorder() || (value != minimum && value != limit))
                {
                    if (drawHorizontal)
                    {
                        // Reversed scales measure offsets down from the top edge; normal ones
                        // measure up from the bottom, so larger values sit higher.
                        if (scale.IsReversed())
                        {
                            scale.GetMajorGridLines().AddLine((float)bounds.X, (float)(bounds.Y + offset), (float)bounds.Right, (float)(bounds.Y + offset));
                        }
                        else
                        {
                            scale.GetMajorGridLines().AddLine((float)bounds.X, (float)(bounds.Bottom - offset), (float)bounds.Right, (float)(bounds.Bottom - offset));
                        }
                    }
                    else
                    {
                        // Reversed scales measure from the right edge, normal ones from the left.
                        if (scale.IsReversed())
                        {
                            scale.GetMajorGridLines().AddLine((float)(bounds.Right - offset), (float)bounds.Y, (float)(bounds.Right - offset), (float)bounds.Bottom);
                        }
                        else
                        {
                            scale.GetMajorGridLines().AddLine((float)(bounds.X + offset), (float)bounds.Y, (float)(bounds.X + offset), (float)bounds.Bottom);
                        }
                    }
                }

                // The three ways of advancing match the three ways of positioning: whole major
                // time intervals for dates, major unit times unit scale for categories, and
                // AddRounded for other values.
                if (isDateAxis)
                {
                    value = AddDateInterval(scale.GetBaseUnit(), scale.GetMajorTimeUnit(), (int)majorUnit, (int)value, date1904);
                }
                else if (!series.IsXYSeries() && horizontalAxis)
                {
                    value += majorUnit * scale.GetUnitScale();
                }
                else
                {
                    value = ShapeGeometry2.AddRounded(value, majorUnit);
                }
            }
        }

        // Log scales get minor ticks decade by decade instead of by a fixed added unit, and this
        // branch returns, so the linear minor loop below never runs for them.
        if (scale.IsLogScale())
        {
            double logUnit = scale.GetMinorUnit();
            int exponent = ShapeGeometry2.GetOrderOfMagnitude(logUnit);
            double logStep = scale.TransformValue(logUnit);
            if (!scale.GetMinorGridLines().IsVisible() || !(logUnit > 0d) || !(logStep > 0d))
            {
                return;
            }
            // The outer loop runs one log step past limit so the last decade's ticks are still
            // produced; any tick beyond limit is dropped inside.
            for (double decade = minimum; decade <= limit + logStep; decade = ShapeGeometry2.AddRounded(decade, logStep))
            {
                for (int multiplier = 1; multiplier <= 10; multiplier++)
                {
                    // Each tick is the multiplier raised to exponent times ten to the decade, then
                    // transformed into axis space so it can be compared with minimum and limit.
                    double tickValue = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
                    tickValue = scale.TransformValue(tickValue);
                    // Multiplier 1 is kept only in the first decade; every later decade skips it.
                    if (multiplier == 1 && decade != minimum)
                    {
                        continue;
                    }
                    if (!(tickValue <= limit))
                    {
                        continue;
                    }
                    double tickOffset = step * (tickValue - minimum);
                    if (drawHorizontal)
                    {
                        if (scale.IsReversed())
                        {
                            scale.GetMinorGridLines().AddLine((float)bounds.X, (float)(bounds.Y + tickOffset), (float)bounds.Right, (float)(bounds.Y + tickOffset));
                        }
                        else
                        {
                            scale.GetMinorGridLines().AddLine((float)bounds.X, (float)(bounds.Bottom - tickOffset), (float)bounds.Right, (float)(bounds.Bottom - tickOffset));
                        }
                    }
                    else
                    {
                        if (scale.IsReversed())
                        {
                            scale.GetMinorGridLines().AddLine((float)(bounds.Right - tickOffset), (float)bounds.Y, (float)(bounds.Right - tickOffset), (float)bounds.Bottom);
                        }
                        else
                        {
                            scale.GetMinorGridLines().AddLine((float)(bounds.X + tickOffset), (float)bounds.Y, (float)(bounds.X + tickOffset), (float)bounds.Bottom);
                        }
                    }
                }
            }
            return;
        }

        double minorUnit = scale.GetMinorUnit();
        if (!scale.GetMinorGridLines().IsVisible() || !(minorUnit > 0d))
        {
            return;
        }

        // majorSpan is the number of base units from the minimum to the next major date and is
        // used to test whether a minor date falls on a major line.
        int majorSpan = 0;
        if (isDateAxis)
        {
            int nextMajor = AddDateInterval(scale.GetBaseUnit(), scale.GetMajorTimeUnit(), (int)majorUnit, (int)minimum, date1904);
            majorSpan = DateDifference(scale.GetBaseUnit(), nextMajor, (int)minimum, date1904);
        }

        double minorValue = minimum;
        while (minorValue <= limit)
        {
            bool onMajorLine = false;
            double minorOffset;
            if (isDateAxis)
            {
                int minorSpan = DateDifference(scale.GetBaseUnit(), (int)minorValue, (int)minimum, date1904);
                minorOffset = step * minorSpan;
                // With majors every 7 base units, minor spans 0, 7 and 14 fall on major lines and
                // are skipped while majors are visible; a zero majorSpan turns the test off.
                if (majorSpan != 0 && minorSpan % majorSpan == 0 && scale.GetMajorGridLines().IsVisible())
                {
                    onMajorLine = true;
                }
            }
            else
            {
                minorOffset = step * (minorValue - minimum);
                // With minimum 0, major unit 10 and minor unit 2, values 0, 10 and 20 are left to
                // the major lines, while 2, 4, 6 and 8 get minor lines.
                if (ShapeGeometry2.SubtractRounded(minorValue, minimum) % majorUnit == 0d && scale.GetMajorGridLines().IsVisible())
                {
                    onMajorLine = true;
                }
            }

            // Unlike the major pass, which checks the axis line's border, minor lines at minimum
            // and limit are dropped whenever the axis line is visible.
            bool atEdge = scale.GetAxis().GetAppearance().GetAxisLine().IsVisible() && (minorValue == minimum || minorValue == limit);
            if (!atEdge && !onMajorLine)
            {
                if (drawHorizontal)
                {
                    if (scale.IsReversed())
                    {
                        scale.GetMinorGridLines().AddLine((float)bounds.X, (float)(bounds.Y + minorOffset), (float)bounds.Right, (float)(bounds.Y + minorOffset));
                    }
                    else
                    {
                        scale.GetMinorGridLines().AddLine((float)bounds.X, (float)(bounds.Bottom - minorOffset), (float)bounds.Right, (float)(bounds.Bottom - minorOffset));
                    }
                }
                else
                {
                    if (scale.IsReversed())
                    {
                        scale.GetMinorGridLines().AddLine((float)(bounds.Right - minorOffset), (float)bounds.Y, (float)(bounds.Right - minorOffset), (float)bounds.Bottom);
                    }
                    else
                    {
                        scale.GetMinorGridLines().AddLine((float)(bounds.X + minorOffset), (float)bounds.Y, (float)(bounds.X + minorOffset), (float)bounds.Bottom);
                    }
                }
            }

            if (isDateAxis)
            {
                minorValue = AddDateInterval(scale.GetBaseUnit(), scale.GetMinorTimeUnit(), (int)minorUnit, (int)minorValue, date1904);
            }
            else if (!series.IsXYSeries() && horizontalAxis)
            {
                minorValue += minorUnit * scale.GetUnitScale();
            }
            else
            {
                minorValue = ShapeGeometry2.AddRounded(minorValue, minorUnit);
            }
        }
    }
}
