/*
 * Picks tick spacing for a date axis so its labels fit inside the given bounds. It writes the
 * chosen major and minor units and their date scales back onto the node, and can also change the
 * node's tick label rotation. One sample label (the formatted minimum) is measured and turned into
 * a footprint along the axis. That footprint is compared against the number of base-unit positions
 * between minimum and maximum. Which branch runs depends on which units are auto: both auto, only
 * minor auto (working around the custom major unit), or neither, where only rotation is adjusted.
 * With auto rotation on and keepRotation false, rotation steps from 0 to 45 to 90 degrees while
 * labels overflow.
 */
using System;
using System.Drawing;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Returns nothing; every result lands on node, and the node's tick label rotation may change
    /// even when its units stay custom.
    /// </summary>
    private static void ComputeLayout(RenderContext context, LayoutNode node, Rectangle bounds, CellKind4 kind, bool isVertical, bool keepRotation)
    {
        ChartSeries chart = node.GetChart();
        float spacing = 0f;
        // Only the minimum value's label is measured, and its size stands in for every label on
        // the axis.
        string text = LabelRenderer.FormatCellText(node, node.GetMinimum());
        SizeF area = new SizeF(bounds.Width, bounds.Height);
        bool autoRotate = node.GetTickLabelFormat().IsAutoRotation();
        Size textSize = TextMeasure.MeasureText(chart.GetTextRenderer(), text, 0, node.GetTickLabelFormat().GetFont(), area, Alignment4.Center, Alignment4.Center);

        float available;
        float labelSize;
        // A vertical axis stacks labels, so label height is the footprint; a horizontal axis uses
        // width unless the labels are rotated.
        if (isVertical)
        {
            available = bounds.Height;
            labelSize = textSize.Height;
        }
        else
        {
            available = bounds.Width;
            int rotation = node.GetTickLabelFormat().GetRotation();
            // Under auto rotation the stored angle is ignored and the unrotated width is the
            // starting point, because the loops below pick the angle.
            if (autoRotate || rotation == 0)
            {
                labelSize = textSize.Width;
            }
            else if (rotation == 90 || rotation == -90)
            {
                labelSize = textSize.Height;
            }
            else
            {
                // A slanted label's footprint along the axis is height / sin(angle), e.g. height
                // 10 at 45 degrees gives 10 / 0.7071 ≈ 14.1, and at 30 degrees gives 20.
                labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(rotation) * Math.PI / 180d));
            }
        }

        // Casting to int drops any fraction before date differences are taken.
        int minimum = (int)node.GetMinimum();
        int maximum = (int)node.GetMaximum();
        DateUnit baseUnit = node.GetBaseUnit();
        bool is1904 = chart.IsDate1904();

        int count;
        // Between-categories layout labels both end positions, so the count is difference + 1;
        // otherwise a zero difference (minimum and maximum in the same unit) is floored to 1 so
        // the fit test never sees an empty axis.
        if (node.IsCrossBetween() || chart.IsBetweenCategories())
        {
            count = LabelRenderer.GetDateDifference(baseUnit, minimum, maximum, is1904) + 1;
        }
        else
        {
            count = LabelRenderer.GetDateDifference(baseUnit, minimum, maximum, is1904);
            if (count == 0)
            {
                count = 1;
            }
        }

        // Both units auto: label every base unit if that fits, else rotate, then thin labels into
        // larger steps.
        if (node.IsMinorUnitAuto() && node.IsMajorUnitAuto())
        {
            while (true)
            {
                // Fits only when the total is strictly less than the available length.
                if (count * (labelSize + spacing) < available)
                {
                    node.SetMajorUnit(1d);
                    node.SetMinorUnit(1d);
                    node.SetMajorUnitScale(baseUnit);
                    node.SetMinorUnitScale(baseUnit);
                    return;
                }
                // Without auto rotation, or when rotation must be kept, the angle stays and the
                // code goes straight to thinning labels.
                if (!autoRotate || keepRotation)
                {
                    break;
                }
                int rotation = node.GetTickLabelFormat().GetRotation();
                if (rotation == 0)
                {
                    // First retry at 45 degrees with the slanted footprint, then re-run the fit
                    // test.
                    node.GetTickLabelFormat().SetRotation(45);
                    labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(node.GetTickLabelFormat().GetRotation()) * Math.PI / 180d));
                    continue;
                }
                if (rotation == 45)
                {
                    // At 90 degrees the footprint is the label height; the loop exits without
                    // re-testing, so thinning always follows.
                    node.GetTickLabelFormat().SetRotation(90);
                    labelSize = textSize.Height;
                }
                break;
            }

            // Any positive angle chosen here doubles the footprint, halving how many labels fit
            // per span.
            if (autoRotate && !keepRotation && node.GetTickLabelFormat().GetRotation() > 0)
            {
                labelSize *= 2f;
            }

            // perLabel is floored to 1 so the division below never divides by zero, e.g. available
            // 400 / footprint 20 = 20.
            int perLabel = (int)(available / (labelSize + spacing));
            if (perLabel == 0)
            {
                perLabel = 1;
            }
            // Rounds count / perLabel up, giving base units per label, e.g. count 100, perLabel 30
            // gives 3 remainder 10, so 4.
            int steps = count % perLabel == 0 ? count / perLabel : count / perLabel + 1;
            int half;

            // Day ladder: up to 2 days as is, up to 7 weekly, up to 14 fortnightly with weekly
            // minor, up to 30 monthly, up to 360 in months, beyond that in years.
            if (baseUnit == DateUnit.Days)
            {
                if (steps <= 2)
                {
                    node.SetMajorUnit(steps);
                    node.SetMinorUnit(1d);
                    node.SetMajorUnitScale(baseUnit);
                    node.SetMinorUnitScale(baseUnit);
                    return;
                }
                if (steps <= 7)
                {
                    node.SetMajorUnit(7d);
                    node.SetMinorUnit(1d);
                    node.SetMajorUnitScale(baseUnit);
                    node.SetMinorUnitScale(baseUnit);
                    return;
                }
                if (steps <= 14)
                {
                    node.SetMajorUnit(14d);
                    node.SetMinorUnit(7d);
                    node.SetMajorUnitScale(baseUnit);
                    node.SetMinorUnitScale(baseUnit);
                    return;
                }
                if (steps <= 30)
                {
                    node.SetMajorUnit(1d);
                    node.SetMinorUnit(1d);
                    node.SetMajorUnitScale(DateUnit.Months);
                    node.SetMinorUnitScale(DateUnit.Months);
                    return;
                }
                if (steps <= 360)
                {
                    // A month is counted as 30 days and rounded up: steps 75 gives 3 months, minor
                    // 75 / 30 halved → 1 month.
                    node.SetMajorUnit(steps % 30 == 0 ? steps / 30 : steps / 30 + 1);
                    half = (int)(node.GetMajorUnit() / 2d);
                    node.SetMinorUnit(half == 0 ? 1 : half);
                    node.SetMajorUnitScale(DateUnit.Months);
                    node.SetMinorUnitScale(DateUnit.Months);
                    return;
                }
                // A year is counted as 360 days: steps 800 gives 2 remainder 80, so 3 years, minor
                // 1 year.
                node.SetMajorUnit(steps % 360 == 0 ? steps / 360 : steps / 360 + 1);
                half = (int)(node.GetMajorUnit() / 2d);
                node.SetMinorUnit(half == 0 ? 1 : half);
                node.SetMajorUnitScale(DateUnit.Years);
                node.SetMinorUnitScale(DateUnit.Years);
                return;
            }

            if (baseUnit == DateUnit.Months)
            {
                // Under 12 months, steps stay months with minor half of major, e.g. steps 6 gives
                // major 6, minor 3; steps 1 gives minor 1.
                if (steps < 12)
                {
                    node.SetMajorUnit(steps);
                    half = (int)(node.GetMajorUnit() / 2d);
                    node.SetMinorUnit(half == 0 ? 1 : half);
                    node.SetMajorUnitScale(DateUnit.Months);
                    node.SetMinorUnitScale(DateUnit.Months);
                    return;
                }
                // Converts to years rounded up, e.g. steps 30 gives 3 years with minor 1.
                node.SetMajorUnit(steps % 12 == 0 ? steps / 12 : steps / 12 + 1);
                half = (int)(node.GetMajorUnit() / 2d);
                node.SetMinorUnit(half == 0 ? 1 : half);
                node.SetMajorUnitScale(DateUnit.Years);
                node.SetMinorUnitScale(DateUnit.Years);
                return;
            }

            // Any other base unit takes steps directly as years.
            node.SetMajorUnit(steps);
            half = (int)(node.GetMajorUnit() / 2d);
            node.SetMinorUnit(half == 0 ? 1 : half);
            node.SetMajorUnitScale(DateUnit.Years);
            node.SetMinorUnitScale(DateUnit.Years);
            return;
        }
        else if (node.IsMinorUnitAuto() && !node.IsMajorUnitAuto())
        {
            // Custom major, auto minor: the count becomes the number of custom major intervals,
            // rounded up, rather than base-unit positions.
            int units = MathHelper3.CeilingToInt((float)(LabelRenderer.GetCompleteYearsBetween(node.GetCustomMajorUnitScale(), minimum, maximum, is1904) / node.GetCustomMajorUnit()));
            if (node.IsCrossBetween() || chart.IsBetweenCategories())
            {
                count = units + 1;
            }
            else
            {
                count = units;
                if (count == 0)
                {
                    count = 1;
                }
            }

            while (true)
            {
                // If the custom interval fits, it is applied as given; the minor unit is not set
                // in this branch.
                if (count * (labelSize + spacing) < available)
                {
                    node.SetMajorUnitScale(node.GetCustomMajorUnitScale());
                    node.SetMajorUnit(node.GetCustomMajorUnit());
                    return;
                }
                if (!autoRotate || keepRotation)
                {
                    break;
                }
                int rotation = node.GetTickLabelFormat().GetRotation();
                if (rotation == 0)
                {
                    node.GetTickLabelFormat().SetRotation(45);
                    labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(node.GetTickLabelFormat().GetRotation()) * Math.PI / 180d));
                    continue;
                }
                if (rotation == 45)
                {
                    node.GetTickLabelFormat().SetRotation(90);
                    labelSize = textSize.Height;
                }
                break;
            }

            if (autoRotate && !keepRotation && node.GetTickLabelFormat().GetRotation() > 0)
            {
                labelSize *= 2f;
            }

            int perLabel = (int)(available / (labelSize + spacing));
            if (perLabel == 0)
            {
                perLabel = 1;
            }
            int steps = count % perLabel == 0 ? count / perLabel : count / perLabel + 1;
            DateUnit customScale = node.GetCustomMajorUnitScale();
            double customMajor = node.GetCustomMajorUnit();

            if (baseUnit == DateUnit.Days)
            {
                // The three tests reduce to steps <= 14; customScale <= baseUnit compares the enum
                // values.
                if (steps <= 2 || steps <= 7 || steps <= 14)
                {
                    if (customScale <= baseUnit)
                    {
                        node.SetMajorUnitScale(baseUnit);
                        // Same 2/7/14 ladder as the auto branch, but never smaller than the custom
                        // major number.
                        node.SetMajorUnit(steps <= 2 ? steps : (steps <= 7 ? 7d : 14d));
                        if (node.GetMajorUnit() < customMajor)
                        {
                            node.SetMajorUnit(customMajor);
                        }
                        return;
                    }
                    node.SetMajorUnitScale(customScale);
                    node.SetMajorUnit(customMajor);
                    return;
                }
                if (steps <= 360)
                {
                    // A custom year scale wins outright in this range.
                    if (customScale == DateUnit.Years)
                    {
                        node.SetMajorUnitScale(customScale);
                        node.SetMajorUnit(customMajor);
                        return;
                    }
                    node.SetMajorUnitScale(DateUnit.Months);
                    if (steps <= 30)
                    {
                        node.SetMajorUnit(1d);
                    }
                    else
                    {
                        node.SetMajorUnit(steps % 30 == 0 ? steps / 30 : steps / 30 + 1);
                    }
                    // The custom number only raises the result when it is also in months, since
                    // mixed units cannot be compared.
                    if (node.GetMajorUnit() < customMajor && customScale == DateUnit.Months)
                    {
                        node.SetMajorUnit(customMajor);
                    }
                    return;
                }
                node.SetMajorUnit(steps % 360 == 0 ? steps / 360 : steps / 360 + 1);
                node.SetMajorUnitScale(DateUnit.Years);
                // Likewise the custom number only raises the year result when the custom scale is
                // years.
                if (node.GetMajorUnit() < customMajor && customScale == DateUnit.Years)
                {
                    node.SetMajorUnit(customMajor);
                }
                return;
            }

            if (baseUnit == DateUnit.Months)
            {
                if (steps < 12)
                {
                    // A custom major not in months is applied by its number with the year scale.
                    if (customScale != DateUnit.Months)
                    {
                        node.SetMajorUnit(customMajor);
                        node.SetMajorUnitScale(DateUnit.Years);
                        return;
                    }
                    // Takes the larger of steps and the custom major, both in months.
                    node.SetMajorUnit(customMajor <= steps ? steps : customMajor);
                    node.SetMajorUnitScale(DateUnit.Months);
                    return;
                }
                // Rounds steps up to years, e.g. 30 months gives 3; a custom months value is then
                // ignored because units differ.
                steps = steps % 12 == 0 ? steps / 12 : steps / 12 + 1;
                if (customScale == DateUnit.Months)
                {
                    node.SetMajorUnit(steps);
                    node.SetMajorUnitScale(DateUnit.Years);
                    return;
                }
                node.SetMajorUnit(customMajor <= steps ? steps : customMajor);
                node.SetMajorUnitScale(DateUnit.Years);
                return;
            }

            // For other base units the larger of steps and the custom major is used, in years.
            node.SetMajorUnit(customMajor <= steps ? steps : customMajor);
            node.SetMajorUnitScale(DateUnit.Years);
            return;
        }
        else
        {
            // Remaining case, custom minor: with auto major, minor becomes half the current major,
            // at least 1, e.g. major 5 gives minor 2, in the custom minor scale.
            if (node.IsMajorUnitAuto())
            {
                int half = (int)(node.GetMajorUnit() / 2d);
                node.SetMinorUnit(half == 0 ? 1 : half);
                node.SetMinorUnitScale(node.GetCustomMinorUnitScale());
            }

            // Units are settled, so only rotation is left to decide, and only under auto rotation.
            if (!autoRotate || keepRotation)
            {
                return;
            }

            // Counts spans of the custom minor scale divided by the current major unit, rounded
            // up.
            int units = MathHelper3.CeilingToInt((float)(LabelRenderer.GetCompleteYearsBetween(node.GetCustomMinorUnitScale(), minimum, maximum, is1904) / node.GetMajorUnit()));
            if (node.IsCrossBetween() || chart.IsBetweenCategories())
            {
                count = units + 1;
            }
            else
            {
                count = units;
                if (count == 0)
                {
                    count = 1;
                }
            }

            // This loop uses >, so a total exactly equal to the available length counts as
            // fitting.
            while (count * (labelSize + spacing) > available)
            {
                int rotation = node.GetTickLabelFormat().GetRotation();
                // Labels that are already rotated escalate from 45 to 90 degrees, and any other
                // angle is kept; either way the method ends without re-testing.
                if (rotation != 0)
                {
                    if (rotation == 45)
                    {
                        node.GetTickLabelFormat().SetRotation(90);
                    }
                    return;
                }
                // From 0 degrees it tries 45, and the loop re-tests with the slanted footprint.
                node.GetTickLabelFormat().SetRotation(45);
                labelSize = (float)(textSize.Height / Math.Sin(Math.Abs(node.GetTickLabelFormat().GetRotation()) * Math.PI / 180d));
            }
        }
    }
}
