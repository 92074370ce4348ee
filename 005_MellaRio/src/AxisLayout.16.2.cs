/*
 * Chooses tick spacing and label rotation for a date-scaled category axis so that its tick labels
 * fit inside the given bounds, and writes the results back onto the axis. ComputeLayout measures
 * one sample label and derives how much room a label takes along the axis. It counts the label
 * slots between minimum and maximum, then branches on which of the major unit and major unit scale
 * are automatic. In the automatic cases it first tries rotating labels from 0 to 45 to 90 degrees,
 * then widens the major unit through days, weeks, months or years. CopyBranches separately turns a
 * list of row items into a list of boxed ints.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLayout
{
    /// <summary>
    /// Sets major and minor units, their scales and the tick-label rotation on axis as side effects
    /// and returns nothing. Minimum and maximum are read through the axis and cast to int, so
    /// fractional parts are dropped before units are counted. When keepRotation is true the
    /// rotation is never changed, but units are still computed.
    /// </summary>
    private static void ComputeLayout(RenderContext render,
                          ChartAxis axis,
                          Rectangle bounds,
                          FormatToken format,
                          bool vertical,
                          bool keepRotation)
    {
        // labelExtent is the room one label needs along the axis. Spacing is added to it in every
        // fit test but is never changed from 0 here, so it adds nothing to the sums.
        float labelExtent = 0;
        float available = 0;
        int count = 0;
        LayoutContext layout = axis.GetLayoutContext();
        float spacing = 0;
        // The formatted minimum acts as the sample label, and its measured size stands in for
        // every label on the axis.
        string text = IndexMath.FormatValue(axis, (object)axis.GetMinimum());
        SizeF area = new SizeF(bounds.Width, bounds.Height);
        bool autoRotate = axis.GetTickLabels().IsAutoRotate();
        // Measured against the full bounds, centred both ways; the text is measured once and is
        // not measured again after a rotation change.
        Size labelSize = TextMeasurer2.MeasureString(layout.GetGraphics(), text, 0, axis.GetTickLabels().GetFont(), area, LabelAlignment.Center, LabelAlignment.Center);
        // Stacked labels on a vertical axis take their height along the axis whatever the rotation
        // setting.
        if (vertical)
        {
            available = (float)bounds.Height;
            if (autoRotate)
            {
                labelExtent = (float)labelSize.Height;
            }
            else
            {
                labelExtent = (float)labelSize.Height;
            }
        }
        else
        {
            available = (float)bounds.Width;
            if (autoRotate)
            {
                labelExtent = (float)labelSize.Width;
            }
            else if (axis.GetTickLabels().GetRotation() == 0)
            {
                labelExtent = (float)labelSize.Width;
            }
            else if (axis.GetTickLabels().GetRotation() == 90 || axis.GetTickLabels().GetRotation() == -90)
            {
                labelExtent = (float)labelSize.Height;
            }
            else
            {
                // A slanted label occupies height divided by the sine of its angle along the axis;
                // for a 14-pixel-high label at 30 degrees that is 14 / 0.5 = 28.
                labelExtent = (float)(labelSize.Height /
                    Math.Sin((Math.Abs(axis.GetTickLabels().GetRotation())) * Math.PI / 180));
            }
        }
        int minimum = (int)axis.GetMinimum();
        int maximum = (int)axis.GetMaximum();
        AxisKind2 baseUnit = axis.GetBaseUnit();
        // Between-category placement or an extra category adds one more label slot to the count;
        // only the other branch raises a zero count to 1.
        if (axis.IsBetweenCategories() || layout.HasExtraCategory())
        {
            count = IndexMath.CountUnits(baseUnit, minimum, maximum, axis.GetLayoutContext().IsDate1904()) + 1;
        }
        else
        {
            count = IndexMath.CountUnits(baseUnit, minimum, maximum, axis.GetLayoutContext().IsDate1904());
            if (count == 0)
            {
                count = 1;
            }
        }
        // Four cases follow, decided by whether the major unit and the major unit scale are each
        // automatic.
        if (axis.IsMajorUnitAuto() && axis.IsMajorUnitScaleAuto())
        {
            // Runs at most twice: if the labels fit, one base unit per tick is used and the method
            // returns. Otherwise, when auto-rotation applies and the labels are still flat, they
            // turn to 45 degrees and the fit is tested again. At 45 the rotation is no longer 0,
            // so the next miss breaks out.
            while (true)
            {
                if (count * (labelExtent + spacing) < available)
                {
                    axis.SetMajorUnit(1d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                    return;
                }
                if (!autoRotate || keepRotation || axis.GetTickLabels().GetRotation() != 0)
                {
                    break;
                }
                axis.GetTickLabels().SetRotation(45);
                labelExtent = (float)(labelSize.Height /
                    Math.Sin((Math.Abs(axis.GetTickLabels().GetRotation())) * Math.PI / 180));
            }
            // Labels still too crowded at 45 degrees go to 90, where the extent is just the text
            // height.
            if (autoRotate && !keepRotation && axis.GetTickLabels().GetRotation() == 45)
            {
                axis.GetTickLabels().SetRotation(90);
                labelExtent = (float)labelSize.Height;
            }
            // Any rotated label has its extent doubled before the spacing is computed, so a
            // 14-pixel-high label at 90 degrees counts as 28.
            if (autoRotate && !keepRotation && axis.GetTickLabels().GetRotation() > 0)
            {
                labelExtent = labelExtent * 2;
            }
            // This is truncated, so it can be 0 when one label is wider than the available space;
            // it is then raised to 1 so the modulo below does not divide by zero.
            int perLabel = (int)(available / (labelExtent + spacing));
            if (perLabel == 0)
            {
                perLabel = 1;
            }
            // steps is count divided by labels-per-space, rounded up: count 31, available 300 and
            // extent 28 give perLabel 10 and steps 4.
            int steps;
            if (count % perLabel == 0)
            {
                steps = count / perLabel;
            }
            else
            {
                steps = count / perLabel + 1;
            }
            // Steps in days are mapped to a unit: up to 2 days as is, 3 to 7 to a week, 8 to 14 to
            // two weeks with weekly minor ticks, 15 to 30 to one month. Beyond that the unit is
            // months rounded up from steps/30, and above 360 it is years rounded up from
            // steps/360.
            if (axis.GetBaseUnit() == AxisKind2.Day)
            {
                if (steps <= 2)
                {
                    axis.SetMajorUnit((double)steps);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (steps > 2 && steps <= 7)
                {
                    axis.SetMajorUnit(7d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (steps > 7 && steps <= 14)
                {
                    axis.SetMajorUnit(14d);
                    axis.SetMinorUnit(7d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (steps > 14 && steps <= 30)
                {
                    axis.SetMajorUnit(1d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(AxisKind2.Month);
                    axis.SetMinorUnitScale(AxisKind2.Month);
                }
                else if (steps > 30 && steps <= 360)
                {
                    // For example, 45 steps give 45 % 30 = 15, so the major unit is 45/30 + 1 = 2
                    // months.
                    axis.SetMajorUnit((double)((steps % 30 == 0) ? (steps / 30) : (steps / 30 + 1)));
                    // The minor unit is half the major unit, truncated, but at least 1: major 5
                    // gives minor 2, and major 1 gives 0, which is raised to 1.
                    axis.SetMinorUnit((double)(((int)(axis.GetMajorUnit() / 2d) == 0) ? 1 : ((int)(axis.GetMajorUnit() / 2d))));
                    axis.SetMajorUnitScale(AxisKind2.Month);
                    axis.SetMinorUnitScale(AxisKind2.Month);
                }
                else
                {
                    axis.SetMajorUnit((double)((steps % 360 == 0) ? (steps / 360) : (steps / 360 + 1)));
                    axis.SetMinorUnit((double)(((int)(axis.GetMajorUnit() / 2d) == 0) ? 1 : ((int)(axis.GetMajorUnit() / 2d))));
                    axis.SetMajorUnitScale(AxisKind2.Year);
                    axis.SetMinorUnitScale(AxisKind2.Year);
                }
            }
            else if (axis.GetBaseUnit() == AxisKind2.Month)
            {
                // Under 12 steps stay in months; from 12 on they become years rounded up, so 12
                // gives 1 year and 13 gives 2.
                if (steps < 12)
                {
                    axis.SetMajorUnit((double)steps);
                    axis.SetMinorUnit((double)(((int)(axis.GetMajorUnit() / 2d) == 0) ? 1 : ((int)(axis.GetMajorUnit() / 2d))));
                    axis.SetMajorUnitScale(AxisKind2.Month);
                    axis.SetMinorUnitScale(AxisKind2.Month);
                }
                else
                {
                    axis.SetMajorUnit((double)((steps % 12 == 0) ? (steps / 12) : (steps / 12 + 1)));
                    axis.SetMinorUnit((double)(((int)(axis.GetMajorUnit() / 2d) == 0) ? 1 : ((int)(axis.GetMajorUnit() / 2d))));
                    axis.SetMajorUnitScale(AxisKind2.Year);
                    axis.SetMinorUnitScale(AxisKind2.Year);
                }
            }
            else
            {
                // Any other base unit takes steps directly as a number of years.
                axis.SetMajorUnit((double)steps);
                axis.SetMinorUnit((double)(((int)(axis.GetMajorUnit() / 2d) == 0) ? 1 : ((int)(axis.GetMajorUnit() / 2d))));
                axis.SetMajorUnitScale(AxisKind2.Year);
                axis.SetMinorUnitScale(AxisKind2.Year);
            }
            return;
        }
        else if (axis.IsMajorUnitAuto() && !axis.IsMajorUnitScaleAuto())
        {
            // The slot count is the span in the custom scale divided by the custom unit, rounded
            // up: a 90-day span with a 7-day unit gives 12.86, so 13.
            int customCount = RenderDefaults.CeilingToInt((float)(IndexMath.GetUnitSpan(axis.GetCustomMajorUnitScale(), minimum, maximum, axis.GetLayoutContext().IsDate1904()) / axis.GetCustomMajorUnit()));
            if (axis.IsBetweenCategories() || layout.HasExtraCategory())
            {
                count = customCount + 1;
            }
            else
            {
                count = customCount;
                if (count == 0)
                {
                    count = 1;
                }
            }
            // The same fit-and-rotate loop as the fully automatic case, but a fit keeps the custom
            // scale and unit. No minor unit is set anywhere in this case.
            while (true)
            {
                if (count * (labelExtent + spacing) < available)
                {
                    axis.SetMajorUnitScale(axis.GetCustomMajorUnitScale());
                    axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    return;
                }
                if (!autoRotate || keepRotation || axis.GetTickLabels().GetRotation() != 0)
                {
                    break;
                }
                axis.GetTickLabels().SetRotation(45);
                labelExtent = (float)(labelSize.Height /
                    Math.Sin((Math.Abs(axis.GetTickLabels().GetRotation())) * Math.PI / 180));
            }
            if (autoRotate && !keepRotation && axis.GetTickLabels().GetRotation() == 45)
            {
                axis.GetTickLabels().SetRotation(90);
                labelExtent = (float)labelSize.Height;
            }
            if (autoRotate && !keepRotation && axis.GetTickLabels().GetRotation() > 0)
            {
                labelExtent = labelExtent * 2;
            }
            int perLabel = (int)(available / (labelExtent + spacing));
            if (perLabel == 0)
            {
                perLabel = 1;
            }
            int gap;
            if (count % perLabel == 0)
            {
                gap = count / perLabel;
            }
            else
            {
                gap = count / perLabel + 1;
            }
            int steps = gap;
            // For a day base, the first three buckets let a custom scale above the base scale
            // (compared by enum value) win outright. Otherwise the bucket's day count is used,
            // raised to the custom unit if smaller: 5 steps give 7, but a custom unit of 10 days
            // gives 10.
            if (axis.GetBaseUnit() == AxisKind2.Day)
            {
                if (steps <= 2)
                {
                    if ((int)axis.GetCustomMajorUnitScale() > (int)axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetCustomMajorUnitScale());
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                        return;
                    }
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMajorUnit((double)steps);
                    if (axis.GetMajorUnit() < axis.GetCustomMajorUnit())
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    }
                }
                else if (steps > 2 && steps <= 7)
                {
                    if ((int)axis.GetCustomMajorUnitScale() > (int)axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetCustomMajorUnitScale());
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                        return;
                    }
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMajorUnit(7d);
                    if (axis.GetMajorUnit() < axis.GetCustomMajorUnit())
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    }
                }
                else if (steps > 7 && steps <= 14)
                {
                    if ((int)axis.GetCustomMajorUnitScale() > (int)axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetCustomMajorUnitScale());
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                        return;
                    }
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMajorUnit(14d);
                    if (axis.GetMajorUnit() < axis.GetCustomMajorUnit())
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    }
                }
                else if (steps > 14 && steps <= 30)
                {
                    // From two weeks up a custom year scale wins outright. A month result is
                    // raised to the custom unit only when that unit is also in months.
                    if (axis.GetCustomMajorUnitScale() == AxisKind2.Year)
                    {
                        axis.SetMajorUnitScale(axis.GetCustomMajorUnitScale());
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                        return;
                    }
                    axis.SetMajorUnitScale(AxisKind2.Month);
                    axis.SetMajorUnit(1d);
                    if (axis.GetMajorUnit() < axis.GetCustomMajorUnit() && axis.GetCustomMajorUnitScale() == AxisKind2.Month)
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    }
                }
                else if (steps > 30 && steps <= 360)
                {
                    if (axis.GetCustomMajorUnitScale() == AxisKind2.Year)
                    {
                        axis.SetMajorUnitScale(axis.GetCustomMajorUnitScale());
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                        return;
                    }
                    axis.SetMajorUnitScale(AxisKind2.Month);
                    axis.SetMajorUnit((double)((steps % 30 == 0) ? (steps / 30) : (steps / 30 + 1)));
                    if (axis.GetMajorUnit() < axis.GetCustomMajorUnit() && axis.GetCustomMajorUnitScale() == AxisKind2.Month)
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    }
                }
                else
                {
                    // Above 360 steps the result is in years and is raised to the custom unit only
                    // when that unit is also in years.
                    axis.SetMajorUnit((double)((steps % 360 == 0) ? (steps / 360) : (steps / 360 + 1)));
                    axis.SetMajorUnitScale(AxisKind2.Year);
                    if (axis.GetMajorUnit() < axis.GetCustomMajorUnit() && axis.GetCustomMajorUnitScale() == AxisKind2.Year)
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                    }
                }
            }
            else if (axis.GetBaseUnit() == AxisKind2.Month)
            {
                // With a month base under 12 steps, a custom month unit gives the larger of steps
                // and the custom unit in months. Any other custom scale keeps the custom unit but
                // labels it in years.
                if (steps < 12)
                {
                    if (axis.GetCustomMajorUnitScale() == AxisKind2.Month)
                    {
                        if (axis.GetCustomMajorUnit() <= steps)
                        {
                            axis.SetMajorUnit((double)steps);
                            axis.SetMajorUnitScale(AxisKind2.Month);
                        }
                        else
                        {
                            axis.SetMajorUnit(axis.GetCustomMajorUnit());
                            axis.SetMajorUnitScale(AxisKind2.Month);
                        }
                    }
                    else
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                        axis.SetMajorUnitScale(AxisKind2.Year);
                    }
                }
                else
                {
                    // steps becomes years rounded up. A custom month unit is then ignored in
                    // favour of the computed years, while a custom year unit still acts as a
                    // floor.
                    steps = (steps % 12 == 0) ? (steps / 12) : (steps / 12 + 1);
                    if (axis.GetCustomMajorUnitScale() == AxisKind2.Month)
                    {
                        axis.SetMajorUnit((double)steps);
                        axis.SetMajorUnitScale(AxisKind2.Year);
                    }
                    else if (axis.GetCustomMajorUnit() <= steps)
                    {
                        axis.SetMajorUnit((double)steps);
                        axis.SetMajorUnitScale(AxisKind2.Year);
                    }
                    else
                    {
                        axis.SetMajorUnit(axis.GetCustomMajorUnit());
                        axis.SetMajorUnitScale(AxisKind2.Year);
                    }
                }
            }
            else
            {
                // Other base units take the larger of steps and the custom unit, always in years.
                if (axis.GetCustomMajorUnit() <= steps)
                {
                    axis.SetMajorUnit((double)steps);
                }
                else
                {
                    axis.SetMajorUnit(axis.GetCustomMajorUnit());
                }
                axis.SetMajorUnitScale(AxisKind2.Year);
            }
            return;
        }
        else if (!axis.IsMajorUnitAuto() && axis.IsMajorUnitScaleAuto())
        {
            // With a fixed major unit, the minor unit is derived as half of it (at least 1) and
            // shares its scale; the units are not recomputed.
            axis.SetMinorUnit((double)(((int)(axis.GetMajorUnit() / 2d) == 0) ? 1 : ((int)(axis.GetMajorUnit() / 2d))));
            axis.SetMinorUnitScale(axis.GetMajorUnitScale());
            if (!autoRotate || keepRotation)
            {
                return;
            }
            // The slot count here uses the current major scale and major unit rather than the base
            // unit.
            int unitCount = RenderDefaults.CeilingToInt((float)(IndexMath.GetUnitSpan(axis.GetMajorUnitScale(), minimum, maximum, axis.GetLayoutContext().IsDate1904()) / axis.GetMajorUnit()));
            if (axis.IsBetweenCategories() || layout.HasExtraCategory())
            {
                count = unitCount + 1;
            }
            else
            {
                count = unitCount;
                if (count == 0)
                {
                    count = 1;
                }
            }
            // Only rotation is adjusted here: 0 turns to 45 and the fit is rechecked, 45 turns to
            // 90 and the method returns without rechecking. Any other angle returns unchanged. The
            // extent is not doubled in this case.
            while (count * (labelExtent + spacing) > available)
            {
                if (axis.GetTickLabels().GetRotation() == 0)
                {
                    axis.GetTickLabels().SetRotation(45);
                    labelExtent = (float)(labelSize.Height /
                        Math.Sin((Math.Abs(axis.GetTickLabels().GetRotation())) * Math.PI / 180));
                }
                else if (axis.GetTickLabels().GetRotation() == 45)
                {
                    axis.GetTickLabels().SetRotation(90);
                    return;
                }
                else
                {
                    return;
                }
            }
            return;
        }
        else
        {
            // With both the unit and the scale fixed, only the rotation can change, and the same
            // steps follow as in the fixed-unit case above.
            if (!autoRotate || keepRotation)
            {
                return;
            }
            int unitCount = RenderDefaults.CeilingToInt((float)(IndexMath.GetUnitSpan(axis.GetMajorUnitScale(), minimum, maximum, axis.GetLayoutContext().IsDate1904()) / axis.GetMajorUnit()));
            if (axis.IsBetweenCategories() || layout.HasExtraCategory())
            {
                count = unitCount + 1;
            }
            else
            {
                count = unitCount;
                if (count == 0)
                {
                    count = 1;
                }
            }
            while (count * (labelExtent + spacing) > available)
            {
                if (axis.GetTickLabels().GetRotation() == 0)
                {
                    axis.GetTickLabels().SetRotation(45);
                    labelExtent = (float)(labelSize.Height /
                        Math.Sin((Math.Abs(axis.GetTickLabels().GetRotation())) * Math.PI / 180));
                }
                else if (axis.GetTickLabels().GetRotation() == 45)
                {
                    axis.GetTickLabels().SetRotation(90);
                    return;
                }
                else
                {
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Casts each element to RowItem, so any other element type throws InvalidCastException. flag
    /// is passed on unchanged to ToIntValue, and an empty list gives an empty result.
    /// </summary>
    internal static ArrayList CopyBranches(ArrayList items, bool flag)
    {
        var result = new ArrayList();
        for (int index = 0; index < items.Count; index++)
        {
            // Each converted int is boxed as it is added to the ArrayList, and input order is
            // kept.
            int value = ToIntValue(((RowItem)items[index]).GetValue(), flag);
            result.Add(value);
        }
        return result;
    }
}
