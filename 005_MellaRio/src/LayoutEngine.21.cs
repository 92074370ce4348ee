/*
 * Chooses major and minor tick units for a date axis and, when labels auto-rotate, steps the
 * tick-label rotation from 0 to 45 to 90 degrees so the labels fit. It measures the label
 * formatted from the axis minimum once and turns that size into the axis length each label takes.
 * It then counts the labels the date range would produce and compares their total length with the
 * axis length. One of three branches runs: both units automatic, only the major automatic, or the
 * major fixed by the user. Results are written back into the canvas and its tick labels, so the
 * method changes axis state instead of returning values.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
    private static void LayoutRotatedLabels(RenderContext context, Canvas2 canvas, Rectangle bounds, TokenKind kind, bool isVertical, bool keepLayout)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        float padding = 0f;
        // Only the label for the axis minimum is measured; its size is used as the size of every
        // label on the axis.
        string minimumText = LabelLayout.FormatCellValue(canvas, (object)canvas.GetMinimum());
        SizeF available = new SizeF((float)bounds.Width, (float)bounds.Height);
        bool autoRotate = canvas.GetTickLabels().IsAutoRotate();
        Size labelSize = TextLayoutHelper.MeasureTextSize(plotArea.GetRenderContext(), minimumText, 0, canvas.GetTickLabels().GetFont(), available, TextAlignment.Center, TextAlignment.Center);

        float axisLength;
        float labelExtent;
        if (isVertical)
        {
            // On a vertical axis labels stack by height, so rotation plays no part in the extent.
            axisLength = bounds.Height;
            labelExtent = labelSize.Height;
        }
        else
        {
            axisLength = bounds.Width;
            // With auto-rotate the first test uses the unrotated width; the fitting loops below
            // may change the rotation and recompute the extent.
            if (autoRotate || canvas.GetTickLabels().GetRotation() == 0)
            {
                labelExtent = labelSize.Width;
            }
            else if (canvas.GetTickLabels().GetRotation() == 90 || canvas.GetTickLabels().GetRotation() == -90)
            {
                labelExtent = labelSize.Height;
            }
            else
            {
                // A slanted label takes height / sin(angle) along the axis; for example, height 14
                // at 45 degrees gives 14 / 0.707, about 19.8.
                labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(canvas.GetTickLabels().GetRotation()) * Math.PI / 180d));
            }
        }

        // Casting to int drops any fractional part of the axis bounds before the date units are
        // counted.
        int minimum = (int)canvas.GetMinimum();
        int maximum = (int)canvas.GetMaximum();
        ScaleInfo baseUnit = canvas.GetBaseUnit();

        int labelCount;
        if (canvas.IsCrossBetween() || plotArea.HasColumnSeries())
        {
            // In the cross-between or column-series case both ends of the range get a label, hence
            // the +1; for example, minimum 1 and maximum 10 in days gives 10 labels if the helper
            // returns 9.
            labelCount = LabelLayout.CalculateDateDifference(baseUnit, minimum, maximum, canvas.GetPlotArea().IsDate1904()) + 1;
        }
        else
        {
            // When the format code equals the string from RecordTableEnumerator.GetString("", 11),
            // the base unit is forced to Years on the canvas too. The measured width of that same
            // string becomes extra spacing per label.
            if (canvas.GetNumberFormat().GetFormatCode() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11))
            {
                baseUnit = ScaleInfo.Years;
                canvas.SetBaseUnit(ScaleInfo.Years);
                labelCount = LabelLayout.CalculateDateDifference(baseUnit, minimum, maximum, canvas.GetPlotArea().IsDate1904());
                Size formatSize = TextLayoutHelper.MeasureTextSize(plotArea.GetRenderContext(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 0, canvas.GetTickLabels().GetFont(), available, TextAlignment.Center, TextAlignment.Center);
                padding = formatSize.Width;
                padding /= 2f;
                // The result is width - 3: width 40 halves to 20, then 20 + (20 - 3) = 37.
                padding += padding - 3f;
            }
            else
            {
                labelCount = LabelLayout.CalculateDateDifference(baseUnit, minimum, maximum, canvas.GetPlotArea().IsDate1904());
            }
            // A range with no whole units still produces one label, so the fit test and later
            // divisions work on a positive count.
            if (labelCount == 0)
            {
                labelCount = 1;
            }
        }

        if (canvas.IsMajorUnitAuto() && canvas.IsMinorUnitAuto())
        {
            while (true)
            {
                // If every base-unit label fits at the current extent, both units become 1 base
                // unit and nothing else is changed.
                if (labelCount * (labelExtent + padding) < axisLength)
                {
                    canvas.SetMajorUnit(1d);
                    canvas.SetMinorUnit(1d);
                    canvas.SetMajorUnitScale(canvas.GetBaseUnit());
                    canvas.SetMinorUnitScale(canvas.GetBaseUnit());
                    return;
                }
                // Without auto-rotate, or with keepLayout, the rotation stays as it is and the
                // code goes on to thin the labels instead.
                if (!autoRotate || keepLayout)
                {
                    break;
                }
                // Rotation moves 0 to 45 and retests; 45 moves to 90 and stops without retesting;
                // any other angle stops at once.
                if (canvas.GetTickLabels().GetRotation() == 0)
                {
                    canvas.GetTickLabels().SetRotation(45);
                    labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(canvas.GetTickLabels().GetRotation()) * Math.PI / 180d));
                    continue;
                }
                if (canvas.GetTickLabels().GetRotation() == 45)
                {
                    canvas.GetTickLabels().SetRotation(90);
                    labelExtent = labelSize.Height;
                }
                break;
            }

            // After an automatic rotation the extent is doubled, so fewer labels are planned per
            // axis. The exception is the special format code above at 90 degrees.
            if (autoRotate && !keepLayout && canvas.GetTickLabels().GetRotation() > 0
                && (canvas.GetNumberFormat().GetFormatCode() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11) || canvas.GetTickLabels().GetRotation() != 90))
            {
                labelExtent *= 2f;
            }

            // Labels that fit at this extent, truncated and kept at least 1 so the division below
            // cannot be by zero.
            int labelsPerAxis = (int)(axisLength / (labelExtent + padding));
            if (labelsPerAxis == 0)
            {
                labelsPerAxis = 1;
            }
            // Ceiling division gives how many base units one label must span; for example, 100
            // labels over 30 slots gives 4.
            int step = labelCount % labelsPerAxis == 0 ? labelCount / labelsPerAxis : labelCount / labelsPerAxis + 1;

            // Day steps snap to fixed sizes: up to 2 days, one week, two weeks, one month, whole
            // months up to 360 days, then whole years.
            if (canvas.GetBaseUnit() == ScaleInfo.Days)
            {
                if (step <= 2)
                {
                    canvas.SetMajorUnit((double)step);
                    canvas.SetMinorUnit(1d);
                    canvas.SetMajorUnitScale(canvas.GetBaseUnit());
                    canvas.SetMinorUnitScale(canvas.GetBaseUnit());
                    return;
                }
                if (step <= 7)
                {
                    canvas.SetMajorUnit(7d);
                    canvas.SetMinorUnit(1d);
                    canvas.SetMajorUnitScale(canvas.GetBaseUnit());
                    canvas.SetMinorUnitScale(canvas.GetBaseUnit());
                    return;
                }
                if (step <= 14)
                {
                    canvas.SetMajorUnit(14d);
                    canvas.SetMinorUnit(7d);
                    canvas.SetMajorUnitScale(canvas.GetBaseUnit());
                    canvas.SetMinorUnitScale(canvas.GetBaseUnit());
                    return;
                }
                if (step <= 30)
                {
                    canvas.SetMajorUnit(1d);
                    canvas.SetMinorUnit(1d);
                    canvas.SetMajorUnitScale(ScaleInfo.Months);
                    canvas.SetMinorUnitScale(ScaleInfo.Months);
                    return;
                }
                if (step <= 360)
                {
                    // Days are turned into months at 30 per month, rounded up: a step of 75 gives
                    // 3 months, and the minor becomes 3 / 2 truncated, which is 1.
                    canvas.SetMajorUnit((double)(step % 30 == 0 ? step / 30 : step / 30 + 1));
                    // The minor unit is half the major, truncated, and never below 1.
                    canvas.SetMinorUnit((double)((int)(canvas.GetMajorUnit() / 2d) == 0 ? 1 : (int)(canvas.GetMajorUnit() / 2d)));
                    canvas.SetMajorUnitScale(ScaleInfo.Months);
                    canvas.SetMinorUnitScale(ScaleInfo.Months);
                    return;
                }
                canvas.SetMajorUnit((double)(step % 360 == 0 ? step / 360 : step / 360 + 1));
                canvas.SetMinorUnit((double)((int)(canvas.GetMajorUnit() / 2d) == 0 ? 1 : (int)(canvas.GetMajorUnit() / 2d)));
                canvas.SetMajorUnitScale(ScaleInfo.Years);
                canvas.SetMinorUnitScale(ScaleInfo.Years);
                return;
            }

            // For a month base, a step of 12 or more becomes years rounded up: a step of 25 gives
            // 3 years with minor 1.
            if (canvas.GetBaseUnit() == ScaleInfo.Months)
            {
                if (step >= 12)
                {
                    canvas.SetMajorUnit((double)(step % 12 == 0 ? step / 12 : step / 12 + 1));
                    canvas.SetMinorUnit((double)((int)(canvas.GetMajorUnit() / 2d) == 0 ? 1 : (int)(canvas.GetMajorUnit() / 2d)));
                    canvas.SetMajorUnitScale(ScaleInfo.Years);
                    canvas.SetMinorUnitScale(ScaleInfo.Years);
                    return;
                }
                canvas.SetMajorUnit((double)step);
                canvas.SetMinorUnit((double)((int)(canvas.GetMajorUnit() / 2d) == 0 ? 1 : (int)(canvas.GetMajorUnit() / 2d)));
                canvas.SetMajorUnitScale(ScaleInfo.Months);
                canvas.SetMinorUnitScale(ScaleInfo.Months);
                return;
            }

            // Any other base unit is treated as years, with the step used directly as the major
            // unit.
            canvas.SetMajorUnit((double)step);
            canvas.SetMinorUnit((double)((int)(canvas.GetMajorUnit() / 2d) == 0 ? 1 : (int)(canvas.GetMajorUnit() / 2d)));
            canvas.SetMajorUnitScale(ScaleInfo.Years);
            canvas.SetMinorUnitScale(ScaleInfo.Years);
            return;
        }

        // Only the major unit is automatic here, so labels are counted at the user's minor
        // spacing.
        if (canvas.IsMajorUnitAuto())
        {
            // Whole minor-scale units in the range divided by the minor unit, rounded up: 10
            // months with a minor of 3 gives 4.
            int minorCount = MathHelper.CeilingToInt((float)(LabelLayout.CountCompleteDateUnits(canvas.GetMinorUnitScale(), minimum, maximum, canvas.GetPlotArea().IsDate1904()) / canvas.GetMinorUnit()));
            if (canvas.IsCrossBetween() || plotArea.HasColumnSeries())
            {
                labelCount = minorCount + 1;
            }
            else
            {
                labelCount = minorCount;
                if (labelCount == 0)
                {
                    labelCount = 1;
                }
            }

            while (true)
            {
                if (labelCount * (labelExtent + padding) < axisLength)
                {
                    // If labels at minor spacing fit, the major copies the minor unit and its
                    // scale.
                    canvas.SetMajorUnitScale(canvas.GetMinorUnitScale());
                    canvas.SetMajorUnit(canvas.GetMinorUnit());
                    return;
                }
                if (!autoRotate || keepLayout)
                {
                    break;
                }
                if (canvas.GetTickLabels().GetRotation() == 0)
                {
                    canvas.GetTickLabels().SetRotation(45);
                    labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(canvas.GetTickLabels().GetRotation()) * Math.PI / 180d));
                    continue;
                }
                if (canvas.GetTickLabels().GetRotation() == 45)
                {
                    canvas.GetTickLabels().SetRotation(90);
                    labelExtent = labelSize.Height;
                }
                break;
            }

            // Unlike the branch above, the doubling here has no format-code exception.
            if (autoRotate && !keepLayout && canvas.GetTickLabels().GetRotation() > 0)
            {
                labelExtent *= 2f;
            }

            int labelsPerAxis = (int)(axisLength / (labelExtent + padding));
            if (labelsPerAxis == 0)
            {
                labelsPerAxis = 1;
            }
            int step = labelCount % labelsPerAxis == 0 ? labelCount / labelsPerAxis : labelCount / labelsPerAxis + 1;

            if (canvas.GetBaseUnit() == ScaleInfo.Days)
            {
                if (step <= 14)
                {
                    // A minor scale coarser than days takes precedence, and the major copies it.
                    if (canvas.GetMinorUnitScale() > canvas.GetBaseUnit())
                    {
                        canvas.SetMajorUnitScale(canvas.GetMinorUnitScale());
                        canvas.SetMajorUnit(canvas.GetMinorUnit());
                        return;
                    }
                    canvas.SetMajorUnitScale(canvas.GetBaseUnit());
                    // The same 2-day, 7-day and 14-day snapping as above, but kept no smaller than
                    // the user's minor unit.
                    canvas.SetMajorUnit(step <= 2 ? (double)step : (step <= 7 ? 7d : 14d));
                    if (canvas.GetMajorUnit() < canvas.GetMinorUnit())
                    {
                        canvas.SetMajorUnit(canvas.GetMinorUnit());
                    }
                    return;
                }
                if (step <= 360)
                {
                    // A minor unit in years is coarser than any month step, so the major copies
                    // it.
                    if (canvas.GetMinorUnitScale() == ScaleInfo.Years)
                    {
                        canvas.SetMajorUnitScale(canvas.GetMinorUnitScale());
                        canvas.SetMajorUnit(canvas.GetMinorUnit());
                        return;
                    }
                    canvas.SetMajorUnitScale(ScaleInfo.Months);
                    if (step <= 30)
                    {
                        canvas.SetMajorUnit(1d);
                    }
                    else
                    {
                        canvas.SetMajorUnit((double)(step % 30 == 0 ? step / 30 : step / 30 + 1));
                    }
                    // The major is raised to the minor only when both are in months, since
                    // otherwise their values are in different scales.
                    if (canvas.GetMajorUnit() < canvas.GetMinorUnit() && canvas.GetMinorUnitScale() == ScaleInfo.Months)
                    {
                        canvas.SetMajorUnit(canvas.GetMinorUnit());
                    }
                    return;
                }
                // Beyond 360 days the step becomes years, 360 days to a year, rounded up.
                canvas.SetMajorUnit((double)(step % 360 == 0 ? step / 360 : step / 360 + 1));
                canvas.SetMajorUnitScale(ScaleInfo.Years);
                if (canvas.GetMajorUnit() < canvas.GetMinorUnit() && canvas.GetMinorUnitScale() == ScaleInfo.Years)
                {
                    canvas.SetMajorUnit(canvas.GetMinorUnit());
                }
                return;
            }

            if (canvas.GetBaseUnit() == ScaleInfo.Months)
            {
                if (step >= 12)
                {
                    // Months are turned into years rounded up: a step of 18 gives 2.
                    step = step % 12 == 0 ? step / 12 : step / 12 + 1;
                    if (canvas.GetMinorUnitScale() == ScaleInfo.Months)
                    {
                        canvas.SetMajorUnit((double)step);
                    }
                    else
                    {
                        // The minor is not in months here, so the major takes the larger of the
                        // minor value and the computed year count.
                        canvas.SetMajorUnit(canvas.GetMinorUnit() <= step ? (double)step : canvas.GetMinorUnit());
                    }
                    canvas.SetMajorUnitScale(ScaleInfo.Years);
                    return;
                }
                // Under a year of step but with a non-month minor scale, the major copies the
                // minor value and is set in years.
                if (canvas.GetMinorUnitScale() != ScaleInfo.Months)
                {
                    canvas.SetMajorUnit(canvas.GetMinorUnit());
                    canvas.SetMajorUnitScale(ScaleInfo.Years);
                    return;
                }
                canvas.SetMajorUnit(canvas.GetMinorUnit() <= step ? (double)step : canvas.GetMinorUnit());
                canvas.SetMajorUnitScale(ScaleInfo.Months);
                return;
            }

            // For other base units the major is in years and is kept no smaller than the minor
            // unit.
            canvas.SetMajorUnit(canvas.GetMinorUnit() <= step ? (double)step : canvas.GetMinorUnit());
            canvas.SetMajorUnitScale(ScaleInfo.Years);
            return;
        }

        // The major is fixed by the user; an automatic minor gets half the major, at least 1, on
        // the major's scale.
        if (canvas.IsMinorUnitAuto())
        {
            canvas.SetMinorUnit((double)((int)(canvas.GetMajorUnit() / 2d) == 0 ? 1 : (int)(canvas.GetMajorUnit() / 2d)));
            canvas.SetMinorUnitScale(canvas.GetMajorUnitScale());
        }

        // With a user-fixed major the only remaining step is rotation, which is skipped without
        // auto-rotate or when keepLayout is set.
        if (!autoRotate || keepLayout)
        {
            return;
        }

        // Labels are counted at the major spacing, with the same +1 and at-least-one rules as
        // above.
        int majorCount = MathHelper.CeilingToInt((float)(LabelLayout.CountCompleteDateUnits(canvas.GetMajorUnitScale(), minimum, maximum, canvas.GetPlotArea().IsDate1904()) / canvas.GetMajorUnit()));
        if (canvas.IsCrossBetween() || plotArea.HasColumnSeries())
        {
            labelCount = majorCount + 1;
        }
        else
        {
            labelCount = majorCount;
            if (labelCount == 0)
            {
                labelCount = 1;
            }
        }

        // Rotation moves 0 to 45 and retests; at 45 it becomes 90 and the method returns; any
        // other angle returns without changes.
        while (labelCount * (labelExtent + padding) > axisLength)
        {
            if (canvas.GetTickLabels().GetRotation() == 0)
            {
                canvas.GetTickLabels().SetRotation(45);
                labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(canvas.GetTickLabels().GetRotation()) * Math.PI / 180d));
            }
            else
            {
                if (canvas.GetTickLabels().GetRotation() == 45)
                {
                    canvas.GetTickLabels().SetRotation(90);
                }
                return;
            }
        }
    }
}
