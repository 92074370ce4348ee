/*
 * Picks tick units and label rotation for a date axis so that its labels fit inside the given
 * bounds. It measures the formatted minimum value as a sample label and works out how much room
 * one label takes along the axis. It then counts date units between the axis minimum and maximum
 * and branches on which of the major and minor units are automatic. With automatic rotation and no
 * keepRotation, labels that do not fit are turned from 0 to 45 to 90 degrees. Results are written
 * back to the axis: major and minor units, their scales, sometimes the base unit, and the text
 * rotation.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Every branch mutates the axis passed in, so callers read the chosen units and rotation from
    /// the axis afterwards; each automatic branch returns on its own, so later branches run only
    /// when at least one unit was set by hand.
    /// </summary>
    private static void LayoutTickLabels(RenderContext renderContext, DataSeries axis, Rectangle bounds, SeriesChartKind valueKind, bool isVertical, bool keepRotation)
    {
        LayoutContext layout = axis.GetLayoutContext();
        float padding = 0f;
        string minimumText = ValueFormatter.FormatValue(axis, (object)axis.GetMinimum());
        SizeF area = new SizeF((float)bounds.Width, (float)bounds.Height);
        bool autoRotate = axis.GetTextFormat().IsRotationAuto();
        // One label size, taken from the minimum value, is used as the size of every label on the
        // axis.
        Size labelSize = TextMeasurer.MeasureString(layout.GetGraphics(), minimumText, 0, axis.GetTextFormat().GetFont(), area, TextAlignment2.Center, TextAlignment2.Center);

        float available;
        float labelExtent;
        // A vertical axis stacks labels by height; a horizontal axis needs the label's footprint
        // along the width, which depends on rotation.
        if (isVertical)
        {
            available = bounds.Height;
            labelExtent = labelSize.Height;
        }
        else
        {
            available = bounds.Width;
            if (autoRotate || axis.GetTextFormat().GetRotation() == 0)
            {
                labelExtent = labelSize.Width;
            }
            else if (axis.GetTextFormat().GetRotation() == 90 || axis.GetTextFormat().GetRotation() == -90)
            {
                labelExtent = labelSize.Height;
            }
            else
            {
                // A slanted label takes height / sin(angle) along the axis, e.g. height 12 at 30
                // degrees gives 12 / 0.5 = 24.
                labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180d));
            }
        }

        int minimum = (int)axis.GetMinimum();
        int maximum = (int)axis.GetMaximum();
        DateUnit baseUnit = axis.GetBaseUnit();
        int count;
        // When labels sit between ticks, one more label slot is counted than the unit count
        // returns.
        if (axis.IsCrossBetween() || layout.IsBetweenTicks())
        {
            count = ValueFormatter.GetUnitCount(baseUnit, minimum, maximum, axis.GetLayoutContext().GetDateSystem()) + 1;
        }
        else
        {
            // With an empty format code the base unit is forced to years on the axis itself, and a
            // padding is added to each label slot.
            if (axis.GetNumberFormat().GetFormatCode() == "")
            {
                baseUnit = DateUnit.Years;
                axis.SetBaseUnit(DateUnit.Years);
                count = ValueFormatter.GetUnitCount(baseUnit, minimum, maximum, axis.GetLayoutContext().GetDateSystem());
                Size formatSize = TextMeasurer.MeasureString(layout.GetGraphics(), "", 0, axis.GetTextFormat().GetFont(), area, TextAlignment2.Center, TextAlignment2.Center);
                padding = formatSize.Width;
                padding /= 2f;
                // Starting from the measured width w, padding ends as w / 2 + (w / 2 - 3), that is
                // w - 3, e.g. w = 10 gives 7.
                padding += padding - 3f;
            }
            else
            {
                count = ValueFormatter.GetUnitCount(baseUnit, minimum, maximum, axis.GetLayoutContext().GetDateSystem());
            }
            // A count of zero is raised to 1 so the later fit and span arithmetic always has at
            // least one label.
            if (count == 0)
            {
                count = 1;
            }
        }

        if (axis.IsMajorUnitAuto() && axis.IsMinorUnitAuto())
        {
            while (true)
            {
                // Fit test: e.g. count 10, extent 20, padding 0 and available 250 give 200 < 250,
                // so every base unit gets a label and both units become 1.
                if (count * (labelExtent + padding) < available)
                {
                    axis.SetMajorUnit(1d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                    return;
                }
                // When rotation may not change, the loop stops and units are widened instead to
                // thin out the labels.
                if (!autoRotate || keepRotation)
                {
                    break;
                }
                // Rotation steps 0 to 45 to 90; after 45 the extent is about 1.41 times the height
                // and the fit is tested again.
                if (axis.GetTextFormat().GetRotation() == 0)
                {
                    axis.GetTextFormat().SetRotation(45);
                    labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180d));
                    continue;
                }
                if (axis.GetTextFormat().GetRotation() == 45)
                {
                    // After turning to 90 the loop breaks without testing the fit again, so units
                    // are always widened from here.
                    axis.GetTextFormat().SetRotation(90);
                    labelExtent = labelSize.Height;
                }
                break;
            }

            // Labels that stayed rotated count double width when spacing them out, except at 90
            // degrees with an empty format code.
            if (autoRotate && !keepRotation && axis.GetTextFormat().GetRotation() > 0
                && (axis.GetNumberFormat().GetFormatCode() != "" || axis.GetTextFormat().GetRotation() != 90))
            {
                labelExtent *= 2f;
            }

            // Clamped to at least 1 so the span division below cannot divide by zero when one
            // label is wider than the whole axis.
            int labelsPerArea = (int)(available / (labelExtent + padding));
            if (labelsPerArea < 1)
            {
                labelsPerArea = 1;
            }
            // Span is a ceiling division, the number of units each label must cover, e.g. count 25
            // and 10 labels per area give 3.
            int span = count % labelsPerArea == 0 ? count / labelsPerArea : count / labelsPerArea + 1;

            // Day spans map to steps: up to 2 days as is, up to 7 weekly, up to 14 fortnightly
            // with weekly minor ticks, up to 30 one month, up to 360 whole months, beyond that
            // whole years.
            if (axis.GetBaseUnit() == DateUnit.Days)
            {
                if (span <= 2)
                {
                    axis.SetMajorUnit((double)span);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (span <= 7)
                {
                    axis.SetMajorUnit(7d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (span <= 14)
                {
                    axis.SetMajorUnit(14d);
                    axis.SetMinorUnit(7d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (span <= 30)
                {
                    axis.SetMajorUnit(1d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(DateUnit.Months);
                    axis.SetMinorUnitScale(DateUnit.Months);
                }
                else if (span <= 360)
                {
                    // Days are turned into months by ceiling division by 30, e.g. span 95 gives 4
                    // months and a minor unit of 2.
                    axis.SetMajorUnit((double)(span % 30 == 0 ? span / 30 : span / 30 + 1));
                    // The minor unit is half the major unit, truncated, and never below 1: major 5
                    // gives 2, major 1 gives 1.
                    axis.SetMinorUnit((double)((int)(axis.GetMajorUnit() / 2d) == 0 ? 1 : (int)(axis.GetMajorUnit() / 2d)));
                    axis.SetMajorUnitScale(DateUnit.Months);
                    axis.SetMinorUnitScale(DateUnit.Months);
                }
                else
                {
                    // Beyond 360 days, years are counted as 360-day blocks, rounded up, e.g. span
                    // 800 gives 3 years.
                    axis.SetMajorUnit((double)(span % 360 == 0 ? span / 360 : span / 360 + 1));
                    axis.SetMinorUnit((double)((int)(axis.GetMajorUnit() / 2d) == 0 ? 1 : (int)(axis.GetMajorUnit() / 2d)));
                    axis.SetMajorUnitScale(DateUnit.Years);
                    axis.SetMinorUnitScale(DateUnit.Years);
                }
            }
            else if (axis.GetBaseUnit() == DateUnit.Months)
            {
                // Month spans under 12 stay in months; larger spans become whole years by ceiling
                // division by 12, e.g. 14 months gives 2 years.
                if (span < 12)
                {
                    axis.SetMajorUnit((double)span);
                    axis.SetMinorUnit((double)((int)(axis.GetMajorUnit() / 2d) == 0 ? 1 : (int)(axis.GetMajorUnit() / 2d)));
                    axis.SetMajorUnitScale(DateUnit.Months);
                    axis.SetMinorUnitScale(DateUnit.Months);
                }
                else
                {
                    axis.SetMajorUnit((double)(span % 12 == 0 ? span / 12 : span / 12 + 1));
                    axis.SetMinorUnit((double)((int)(axis.GetMajorUnit() / 2d) == 0 ? 1 : (int)(axis.GetMajorUnit() / 2d)));
                    axis.SetMajorUnitScale(DateUnit.Years);
                    axis.SetMinorUnitScale(DateUnit.Years);
                }
            }
            else
            {
                // Any other base unit keeps span as a count of years.
                axis.SetMajorUnit((double)span);
                axis.SetMinorUnit((double)((int)(axis.GetMajorUnit() / 2d) == 0 ? 1 : (int)(axis.GetMajorUnit() / 2d)));
                axis.SetMajorUnitScale(DateUnit.Years);
                axis.SetMinorUnitScale(DateUnit.Years);
            }
            return;
        }

        // Major unit automatic, minor fixed: label slots are counted in minor units, the unit span
        // divided by the minor unit and rounded.
        if (axis.IsMajorUnitAuto() && !axis.IsMinorUnitAuto())
        {
            int minorCount = RoundingHelper.Round((float)(ValueFormatter.GetUnitSpan(axis.GetMinorUnitScale(), minimum, maximum, axis.GetLayoutContext().GetDateSystem()) / axis.GetMinorUnit()));
            if (axis.IsCrossBetween() || layout.IsBetweenTicks())
            {
                count = minorCount + 1;
            }
            else
            {
                count = minorCount;
                if (count == 0)
                {
                    count = 1;
                }
            }

            while (true)
            {
                if (count * (labelExtent + padding) < available)
                {
                    // If labels fit at the minor spacing, the major unit and scale simply copy the
                    // minor ones.
                    axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                    axis.SetMajorUnit(axis.GetMinorUnit());
                    return;
                }
                if (!autoRotate || keepRotation)
                {
                    break;
                }
                if (axis.GetTextFormat().GetRotation() == 0)
                {
                    axis.GetTextFormat().SetRotation(45);
                    labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180d));
                    continue;
                }
                if (axis.GetTextFormat().GetRotation() == 45)
                {
                    axis.GetTextFormat().SetRotation(90);
                    labelExtent = labelSize.Height;
                }
                break;
            }

            // Unlike the fully automatic branch, any remaining positive rotation doubles the
            // extent here.
            if (autoRotate && !keepRotation && axis.GetTextFormat().GetRotation() > 0)
            {
                labelExtent *= 2f;
            }

            int labelsPerArea = (int)(available / (labelExtent + padding));
            if (labelsPerArea < 1)
            {
                labelsPerArea = 1;
            }
            int span = count % labelsPerArea == 0 ? count / labelsPerArea : count / labelsPerArea + 1;

            if (axis.GetBaseUnit() == DateUnit.Days)
            {
                if (span <= 2)
                {
                    // This compares the enum values of the minor scale and the base unit; while
                    // the minor scale is not above days, the major unit is in days and kept at
                    // least as large as the minor unit.
                    if ((int)axis.GetMinorUnitScale() <= (int)axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit((double)span);
                        if (axis.GetMajorUnit() < axis.GetMinorUnit())
                        {
                            axis.SetMajorUnit(axis.GetMinorUnit());
                        }
                    }
                    else
                    {
                        // A minor scale coarser than days is kept, and the major unit copies it.
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (span <= 7)
                {
                    if ((int)axis.GetMinorUnitScale() <= (int)axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit(7d);
                        if (axis.GetMajorUnit() < axis.GetMinorUnit())
                        {
                            axis.SetMajorUnit(axis.GetMinorUnit());
                        }
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (span <= 14)
                {
                    if ((int)axis.GetMinorUnitScale() <= (int)axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit(14d);
                        if (axis.GetMajorUnit() < axis.GetMinorUnit())
                        {
                            axis.SetMajorUnit(axis.GetMinorUnit());
                        }
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (span <= 30)
                {
                    // Up to 30 days the major unit becomes one month unless the minor scale is
                    // years, in which case it copies the minor unit.
                    if (axis.GetMinorUnitScale() != DateUnit.Years)
                    {
                        axis.SetMajorUnitScale(DateUnit.Months);
                        axis.SetMajorUnit(1d);
                        // The major unit is only raised to the minor unit when both are in months,
                        // since values in different scales are not comparable.
                        if (axis.GetMajorUnit() < axis.GetMinorUnit() && axis.GetMinorUnitScale() == DateUnit.Months)
                        {
                            axis.SetMajorUnit(axis.GetMinorUnit());
                        }
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (span <= 360)
                {
                    if (axis.GetMinorUnitScale() != DateUnit.Years)
                    {
                        axis.SetMajorUnitScale(DateUnit.Months);
                        axis.SetMajorUnit((double)(span % 30 == 0 ? span / 30 : span / 30 + 1));
                        if (axis.GetMajorUnit() < axis.GetMinorUnit() && axis.GetMinorUnitScale() == DateUnit.Months)
                        {
                            axis.SetMajorUnit(axis.GetMinorUnit());
                        }
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else
                {
                    // Beyond 360 days the major unit is in years and is raised to the minor unit
                    // only when the minor scale is also years.
                    axis.SetMajorUnit((double)(span % 360 == 0 ? span / 360 : span / 360 + 1));
                    axis.SetMajorUnitScale(DateUnit.Years);
                    if (axis.GetMajorUnit() < axis.GetMinorUnit() && axis.GetMinorUnitScale() == DateUnit.Years)
                    {
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
            }
            else if (axis.GetBaseUnit() == DateUnit.Months)
            {
                // With a months base, a minor scale other than months makes the major unit copy
                // the minor value but in years.
                if (span < 12)
                {
                    if (axis.GetMinorUnitScale() != DateUnit.Months)
                    {
                        axis.SetMajorUnit(axis.GetMinorUnit());
                        axis.SetMajorUnitScale(DateUnit.Years);
                    }
                    else if (axis.GetMinorUnit() <= span)
                    {
                        axis.SetMajorUnit((double)span);
                        axis.SetMajorUnitScale(DateUnit.Months);
                    }
                    else
                    {
                        axis.SetMajorUnit(axis.GetMinorUnit());
                        axis.SetMajorUnitScale(DateUnit.Months);
                    }
                }
                else
                {
                    // Spans of 12 or more months become whole years, rounded up, e.g. 25 months
                    // gives 3.
                    span = span % 12 == 0 ? span / 12 : span / 12 + 1;
                    if (axis.GetMinorUnitScale() != DateUnit.Months)
                    {
                        // With a minor scale other than months, the major unit is at least the
                        // minor unit.
                        if (axis.GetMinorUnit() <= span)
                        {
                            axis.SetMajorUnit((double)span);
                        }
                        else
                        {
                            axis.SetMajorUnit(axis.GetMinorUnit());
                        }
                        axis.SetMajorUnitScale(DateUnit.Years);
                    }
                    else
                    {
                        axis.SetMajorUnit((double)span);
                        axis.SetMajorUnitScale(DateUnit.Years);
                    }
                }
            }
            else
            {
                // For other base units the major unit is the larger of span and the minor unit, in
                // years.
                if (axis.GetMinorUnit() <= span)
                {
                    axis.SetMajorUnit((double)span);
                }
                else
                {
                    axis.SetMajorUnit(axis.GetMinorUnit());
                }
                axis.SetMajorUnitScale(DateUnit.Years);
            }
            return;
        }

        // Major fixed, minor automatic: the minor unit is half the major unit, at least 1, in the
        // major unit's scale.
        if (!axis.IsMajorUnitAuto() && axis.IsMinorUnitAuto())
        {
            axis.SetMinorUnit((double)((int)(axis.GetMajorUnit() / 2d) == 0 ? 1 : (int)(axis.GetMajorUnit() / 2d)));
            axis.SetMinorUnitScale(axis.GetMajorUnitScale());
        }

        // With both units fixed or after deriving the minor unit, only automatic rotation remains
        // to be chosen.
        if (!autoRotate || keepRotation)
        {
            return;
        }

        // Slots are counted in major units here, the span divided by the major unit and rounded.
        int majorCount = RoundingHelper.Round((float)(ValueFormatter.GetUnitSpan(axis.GetMajorUnitScale(), minimum, maximum, axis.GetLayoutContext().GetDateSystem()) / axis.GetMajorUnit()));
        if (axis.IsCrossBetween() || layout.IsBetweenTicks())
        {
            count = majorCount + 1;
        }
        else
        {
            count = majorCount;
            if (count == 0)
            {
                count = 1;
            }
        }

        // Labels are turned from 0 to 45 degrees and tested again; from 45 they go to 90 and the
        // method returns, and any other rotation returns unchanged.
        while (count * (labelExtent + padding) > available)
        {
            if (axis.GetTextFormat().GetRotation() == 0)
            {
                axis.GetTextFormat().SetRotation(45);
                labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180d));
                continue;
            }
            if (axis.GetTextFormat().GetRotation() == 45)
            {
                axis.GetTextFormat().SetRotation(90);
            }
            return;
        }
    }
}
