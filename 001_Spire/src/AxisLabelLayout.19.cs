/*
 * Draws an axis's major and minor gridlines inside a plot rectangle by turning axis values into
 * pixel offsets from one edge. A single pixels-per-unit factor is worked out first, from category
 * cells, date base units or the plain or logarithmic value range, and then shared by every drawing
 * loop. Major lines are drawn first, then minor lines, which skip positions already taken by a
 * major line or by the axis line at either end. Logarithmic scales use their own minor loop and
 * return before the linear and date minor loop.
 */
using System;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Does nothing for empty bounds or when both gridline sets are hidden. The orientation comes
    /// from the axis kind and the chart kind together, and the reversed flag decides which edge
    /// offsets are measured from.
    /// </summary>
    internal static void DrawBorders(RenderContext2 context, AxisScale scale, Rectangle bounds, bool isBar, ChartSeries3 series)
    {
        if (MathHelper.IsEmpty(bounds))
        {
            return;
        }

        if (!scale.GetMajorGridLines().IsVisible() && !scale.GetMinorGridLines().IsVisible())
        {
            return;
        }

        bool categoryKind = scale.GetKind() == AxisKind.Category || scale.GetKind() == AxisKind.Date;
        // A category or date axis on a non-bar chart gives vertical lines, and so does a value
        // axis on a bar chart. A category axis on a bar chart gives horizontal lines.
        bool verticalLines = categoryKind != isBar;
        // Only this span is divided into units: the rectangle's width for vertical lines and its
        // height for horizontal ones.
        int length = verticalLines ? bounds.Width : bounds.Height;

        double pixelsPerUnit = 0d;
        // The date path needs both a date position and a category or date kind. It steps through
        // time units instead of adding plain numbers.
        bool isDateScale = scale.GetPosition() == AxisPosition.Date && categoryKind;
        // On a logarithmic scale, the maximum and the major step are mapped with ToLogValue so
        // that they share units with the mapped minimum used below.
        double maximum = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMaximum()) : scale.GetMaximum();
        double majorUnit = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMajorUnit()) : scale.GetMajorUnit();
        bool usesCategories = !series.IsScatter() && categoryKind;

        double top;
        double minimum;
        // Scatter series always take the numeric branch, even on a category axis.
        if (usesCategories)
        {
            top = (int)scale.GetMaximum();
            minimum = (int)scale.GetMinimum();

            int cellCount;
            if (!isDateScale)
            {
                // Between-category layout adds one extra cell and pushes the maximum out by one,
                // so the last category gets its own band. For example, with categories 1 to 5 and
                // a width of 500, this gives 5 cells, a maximum of 6 and 100 px per cell. Without
                // it there are 4 cells and 125 px per cell.
                if (scale.GetAxis().GetPlotOptions().IsCrossBetween() || scale.GetAxis().IsBetweenCategories())
                {
                    cellCount = (int)top - (int)minimum + 1;
                    maximum++;
                }
                else
                {
                    cellCount = (int)top - (int)minimum;
                    // If the minimum equals the maximum, the cell count is forced to 1 so the
                    // division below never divides by zero.
                    if (cellCount == 0)
                    {
                        cellCount = 1;
                    }
                }
            }
            else
            {
                if (scale.GetAxis().GetPlotOptions().IsCrossBetween() || scale.GetAxis().IsBetweenCategories())
                {
                    cellCount = CountTimeUnits(scale.GetBaseTimeUnit(), (int)top, (int)minimum, scale.GetAxis().IsDate1904()) + 1;
                    // In between-category date layout, the maximum is moved forward by one major
                    // time unit rather than by one.
                    maximum = AddTimeUnits(scale.GetBaseTimeUnit(), scale.GetMajorTimeUnit(), 1, (int)maximum, scale.GetAxis().IsDate1904());
                }
                else
                {
                    cellCount = CountTimeUnits(scale.GetBaseTimeUnit(), (int)top, (int)minimum, scale.GetAxis().IsDate1904());
                    if (cellCount == 0)
                    {
                        cellCount = 1;
                    }
                }
            }

            pixelsPerUnit = (double)length / (double)cellCount;
        }
        else
        {
            top = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMaximum()) : scale.GetMaximum();
            minimum = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMinimum()) : scale.GetMinimum();
            // For value axes, pixels per unit is the span over the range. For example, a minimum
            // of 0, a maximum of 100 and a height of 200 give 2 px per unit, so a value of 30 sits
            // 60 px from the start edge.
            pixelsPerUnit = length / (top - minimum);
        }

        if (scale.GetMajorGridLines().IsVisible() && majorUnit > 0d)
        {
            double majorValue = minimum;
            while (majorValue <= maximum)
            {
                double majorOffset;
                if (!isDateScale)
                {
                    majorOffset = pixelsPerUnit * (majorValue - minimum);
                }
                else
                {
                    // On date scales, the offset comes from the count of base time units since the
                    // minimum, not from the raw value difference, because time units can differ in
                    // length.
                    int majorIndex = CountTimeUnits(scale.GetBaseTimeUnit(), (int)majorValue, (int)minimum, scale.GetAxis().IsDate1904());
                    majorOffset = pixelsPerUnit * majorIndex;
                }

                // When the offset truncates to zero, an extra horizontal line is drawn across the
                // top edge of the bounds, whatever the orientation.
                if ((int)majorOffset == 0)
                {
                    scale.GetMajorGridLines().DrawLine((float)bounds.X, (float)(bounds.Y - majorOffset), (float)bounds.Right, (float)(bounds.Y - majorOffset));
                }

                // A major line that falls exactly on the minimum or the maximum is left out while
                // the axis format's line is enabled, so that edge shows only the axis line.
                bool atEdge = scale.GetAxis().GetFormat().GetLine().IsEnabled() && (majorValue == minimum || majorValue == maximum);
                if (!atEdge)
                {
                    if (verticalLines)
                    {
                        if (!scale.IsReversed())
                        {
                            // In the normal direction, vertical offsets run right from X.
                            // Reversed, they run left from Right.
                            scale.GetMajorGridLines().DrawLine((float)(bounds.X + majorOffset), (float)bounds.Y, (float)(bounds.X + majorOffset), (float)bounds.Bottom);
                        }
                        else
                        {
                            scale.GetMajorGridLines().DrawLine((float)(bounds.Right - majorOffset), (float)bounds.Y, (float)(bounds.Right - majorOffset), (float)bounds.Bottom);
                        }
                    }
                    else
                    {
                        if (!scale.IsReversed())
                        {
                            // In the normal direction, horizontal offsets run up from Bottom.
                            // Reversed, they run down from Y.
                            scale.GetMajorGridLines().DrawLine((float)bounds.X, (float)(bounds.Bottom - majorOffset), (float)bounds.Right, (float)(bounds.Bottom - majorOffset));
                        }
                        else
                        {
                            scale.GetMajorGridLines().DrawLine((float)bounds.X, (float)(bounds.Y + majorOffset), (float)bounds.Right, (float)(bounds.Y + majorOffset));
                        }
                    }
                }

                if (isDateScale)
                {
                    majorValue = AddTimeUnits(scale.GetBaseTimeUnit(), scale.GetMajorTimeUnit(), (int)majorUnit, (int)majorValue, scale.GetAxis().IsDate1904());
                }
                else if (usesCategories)
                {
                    // Category steps are multiplied by the scale's unit scale. Numeric steps use
                    // MathHelper.Add.
                    majorValue += majorUnit * scale.GetUnitScale();
                }
                else
                {
                    majorValue = MathHelper.Add(majorValue, majorUnit);
                }
            }
        }

        if (scale.IsLogarithmic())
        {
            double logMinorUnit = scale.GetMinorUnit();
            // The exponent comes from the raw minor unit, while the step between decades is that
            // unit after ToLogValue. The minor lines are drawn only if both values are positive.
            int exponent = MathHelper.ToExponent(logMinorUnit);
            double logStep = scale.ToLogValue(logMinorUnit);

            if (!scale.GetMinorGridLines().IsVisible() || !(logMinorUnit > 0d) || !(logStep > 0d))
            {
                return;
            }

            // The loop runs one step past the maximum so values inside the last partial decade are
            // still tried. Any value above the maximum is dropped inside the loop.
            for (double decade = minimum; decade <= maximum + logStep; decade = MathHelper.Add(decade, logStep))
            {
                for (int multiplier = 1; multiplier <= 10; multiplier++)
                {
                    double logValue = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
                    logValue = scale.ToLogValue(logValue);

                    // Multiplier 1 is drawn only in the first decade. In later decades it is
                    // skipped.
                    if (multiplier == 1 && decade != minimum)
                    {
                        continue;
                    }

                    if (!(logValue <= maximum))
                    {
                        continue;
                    }

                    // Log positions are converted to pixels with the same factor and minimum as
                    // the major lines.
                    double logOffset = pixelsPerUnit * (logValue - minimum);
                    if (verticalLines)
                    {
                        if (!scale.IsReversed())
                        {
                            scale.GetMinorGridLines().DrawLine((float)(bounds.X + logOffset), (float)bounds.Y, (float)(bounds.X + logOffset), (float)bounds.Bottom);
                        }
                        else
                        {
                            scale.GetMinorGridLines().DrawLine((float)(bounds.Right - logOffset), (float)bounds.Y, (float)(bounds.Right - logOffset), (float)bounds.Bottom);
                        }
                    }
                    else
                    {
                        if (!scale.IsReversed())
                        {
                            scale.GetMinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Bottom - logOffset), (float)bounds.Right, (float)(bounds.Bottom - logOffset));
                        }
                        else
                        {
                            scale.GetMinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Y + logOffset), (float)bounds.Right, (float)(bounds.Y + logOffset));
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

        // On date scales, this counts the base units in one major step after the minimum. A minor
        // index that is a multiple of this count lands on a major line.
        int minorsPerMajor = 0;
        if (isDateScale)
        {
            int firstMajor = AddTimeUnits(scale.GetBaseTimeUnit(), scale.GetMajorTimeUnit(), (int)majorUnit, (int)minimum, scale.GetAxis().IsDate1904());
            minorsPerMajor = CountTimeUnits(scale.GetBaseTimeUnit(), firstMajor, (int)minimum, scale.GetAxis().IsDate1904());
        }

        double minorValue = minimum;
        while (minorValue <= maximum)
        {
            bool onMajorLine = false;
            double minorOffset;
            if (!isDateScale)
            {
                minorOffset = pixelsPerUnit * (minorValue - minimum);
                // Where major lines are visible, a numeric minor whose distance from the minimum
                // is an exact multiple of the major unit is skipped, because a major line is
                // already drawn there.
                if (MathHelper.Subtract(minorValue, minimum) % majorUnit == 0d && scale.GetMajorGridLines().IsVisible())
                {
                    onMajorLine = true;
                }
            }
            else
            {
                int minorIndex = CountTimeUnits(scale.GetBaseTimeUnit(), (int)minorValue, (int)minimum, scale.GetAxis().IsDate1904());
                minorOffset = pixelsPerUnit * minorIndex;
                // A count of zero turns off the overlap check, which also keeps the modulo from
                // dividing by zero.
                if (minorsPerMajor > 0 && minorIndex % minorsPerMajor == 0 && scale.GetMajorGridLines().IsVisible())
                {
                    onMajorLine = true;
                }
            }

            // Unlike the major loop, this end check uses the visibility of the axis line, not
            // whether it is enabled.
            bool atEdge = scale.GetAxis().GetFormat().GetLine().IsVisible() && (minorValue == minimum || minorValue == maximum);
            if (!atEdge && !onMajorLine)
            {
                if (verticalLines)
                {
                    if (!scale.IsReversed())
                    {
                        scale.GetMinorGridLines().DrawLine((float)(bounds.X + minorOffset), (float)bounds.Y, (float)(bounds.X + minorOffset), (float)bounds.Bottom);
                    }
                    else
                    {
                        scale.GetMinorGridLines().DrawLine((float)(bounds.Right - minorOffset), (float)bounds.Y, (float)(bounds.Right - minorOffset), (float)bounds.Bottom);
                    }
                }
                else
                {
                    if (!scale.IsReversed())
                    {
                        scale.GetMinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Bottom - minorOffset), (float)bounds.Right, (float)(bounds.Bottom - minorOffset));
                    }
                    else
                    {
                        scale.GetMinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Y + minorOffset), (float)bounds.Right, (float)(bounds.Y + minorOffset));
                    }
                }
            }

            if (isDateScale)
            {
                // Date minors advance by the minor unit in minor time units. The other cases
                // advance the same way as the major loop.
                minorValue = AddTimeUnits(scale.GetBaseTimeUnit(), scale.GetMinorTimeUnit(), (int)minorUnit, (int)minorValue, scale.GetAxis().IsDate1904());
            }
            else if (usesCategories)
            {
                minorValue += minorUnit * scale.GetUnitScale();
            }
            else
            {
                minorValue = MathHelper.Add(minorValue, minorUnit);
            }
        }
    }
}
