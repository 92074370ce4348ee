/*
 * Chooses major and minor tick units and scales for a date axis so that its labels fit along the
 * axis, and may rotate the label text to make room. It measures the formatted minimum value as a
 * sample label, works out how much axis length one label takes, counts the date slots between
 * minimum and maximum, and compares the total with the axis length. When labels overflow, it
 * either steps the rotation from 0 to 45 to 90 degrees or groups base units into larger steps such
 * as weeks, months or years. Results are written back onto the axis and its text format. Separate
 * branches handle both units automatic, only the major unit automatic, and a fixed major unit.
 */
using System;
using System.Drawing;

internal partial class LayoutEngine2
{
    /// <summary>
    /// The text format's rotation changes only when it reports vertical text and fixedRotation is
    /// false. isVerticalAxis picks the bounds height instead of the width as the axis length.
    /// </summary>
    private static void ArrangeTiles(RenderContext context, ValueAxis axis, Rectangle bounds, ElementKind2 kind, bool isVerticalAxis, bool fixedRotation)
    {
        ChartModel chart = axis.GetChart();
        // Extra space added per label in every fit test; it stays 0 here, so each test compares
        // count * h alone.
        float paddingH = 0f;
        // The minimum value, formatted the same way as the axis labels, is measured as the sample
        // size for every label.
        string label = DashPainter.FormatCellValue(axis, (object)axis.GetMinimum());
        SizeF oldSize = new SizeF((float)bounds.Width, (float)bounds.Height);
        bool bVertical = axis.GetTextFormat().IsVertical();
        Size oldParaSize = TextMeasurer.MeasureText(chart.GetGraphics(), label, 0, axis.GetTextFormat().GetFont(), oldSize, TextAlignment.Center, TextAlignment.Center);
        float totalWidth;
        float h;
        // On a vertical axis labels stack, so each takes its measured height. On a horizontal axis
        // the extent depends on the text direction and the rotation.
        if (isVerticalAxis)
        {
            totalWidth = bounds.Height;
            h = oldParaSize.Height;
        }
        else
        {
            totalWidth = bounds.Width;
            if (bVertical)
            {
                h = oldParaSize.Width;
            }
            else if (axis.GetTextFormat().GetRotation() == 0)
            {
                h = oldParaSize.Width;
            }
            else if (axis.GetTextFormat().GetRotation() == 90 || axis.GetTextFormat().GetRotation() == -90)
            {
                h = oldParaSize.Height;
            }
            else
            {
                // A slanted label takes height / sin(angle) along the axis. For example, a height
                // of 10 at 30 degrees gives 10 / 0.5 = 20, and at 45 degrees about 14.14.
                h = (float)(oldParaSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180));
            }
        }

        // The date serials are truncated to whole numbers before the slots between them are
        // counted.
        int min = (int)axis.GetMinimum();
        int max = (int)axis.GetMaximum();
        AxisScale baseUnit = axis.GetBaseUnit();
        int count;
        // Between categories or on bar charts both endpoints get a slot, so a range of 0 to 6 days
        // gives 7 slots. Otherwise it gives 6, and an empty range is raised to 1.
        if (axis.IsBetweenCategories() || chart.IsBarType())
        {
            count = DashPainter.CalculateDateDifference(baseUnit, min, max, axis.GetChart().Is1904DateSystem()) + 1;
        }
        else
        {
            count = DashPainter.CalculateDateDifference(baseUnit, min, max, axis.GetChart().Is1904DateSystem());
            if (count == 0)
                count = 1;
        }

        if (axis.IsMajorUnitAuto() && axis.IsMinorUnitAuto())
        {
            while (true)
            {
                // If one label per base unit fits, both units become 1 of the base unit and the
                // method returns with the rotation left as it is.
                if (count * (h + paddingH) < totalWidth)
                {
                    axis.SetMajorUnit(1d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                    return;
                }
                // On the first overflow with unrotated text, the text is turned to 45 degrees, h
                // is recomputed and the fit is tested again.
                if (bVertical && !fixedRotation && axis.GetTextFormat().GetRotation() == 0)
                {
                    axis.GetTextFormat().SetRotation(45);
                    h = (float)(oldParaSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180));
                    continue;
                }
                // An overflow at 45 degrees sets 90 degrees with h as the plain height. The loop
                // then exits without retesting and falls through to grouping.
                if (bVertical && !fixedRotation && axis.GetTextFormat().GetRotation() == 45)
                {
                    axis.GetTextFormat().SetRotation(90);
                    h = oldParaSize.Height;
                }
                break;
            }
            // Rotated labels count with twice their extent, so fewer of them are taken to fit per
            // axis length.
            if (bVertical && !fixedRotation && axis.GetTextFormat().GetRotation() > 0)
                h *= 2f;
            // colNum is the number of labels that fit. If one label is wider than the axis, colNum
            // is 0 and is raised to 1 so the modulo below does not throw.
            int colNum = (int)(totalWidth / (h + paddingH));
            if (colNum == 0)
                colNum = 1;
            // listY is count / colNum rounded up, the number of base units each shown label must
            // cover. For example, count 100 and colNum 15 gives 6 remainder 10, so listY is 7.
            int listY = count % colNum == 0 ? count / colNum : count / colNum + 1;
            // With a day base unit, listY is moved up to a tier. Two days or fewer are kept as is,
            // up to 7 become a weekly major with a daily minor, and so on.
            if (axis.GetBaseUnit() == AxisScale.Days)
            {
                if (listY <= 2)
                {
                    axis.SetMajorUnit((double)listY);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (listY <= 7)
                {
                    axis.SetMajorUnit(7d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (listY <= 14)
                {
                    // From 8 to 14 days per label, the major unit is two weeks and the minor unit
                    // is one week.
                    axis.SetMajorUnit(14d);
                    axis.SetMinorUnit(7d);
                    axis.SetMajorUnitScale(axis.GetBaseUnit());
                    axis.SetMinorUnitScale(axis.GetBaseUnit());
                }
                else if (listY <= 30)
                {
                    // From 15 to 30 days per label, both units switch to one month.
                    axis.SetMajorUnit(1d);
                    axis.SetMinorUnit(1d);
                    axis.SetMajorUnitScale(AxisScale.Months);
                    axis.SetMinorUnitScale(AxisScale.Months);
                }
                else if (listY <= 360)
                {
                    // Days are turned into months rounded up, with 30 days counted as a month, and
                    // the minor unit is half the major unit rounded down but at least 1. For
                    // example, listY 95 gives a major of 4 months and a minor of 2 months.
                    axis.SetMajorUnit((double)(listY % 30 == 0 ? listY / 30 : listY / 30 + 1));
                    int half = (int)(axis.GetMajorUnit() / 2d);
                    axis.SetMinorUnit((double)(half == 0 ? 1 : half));
                    axis.SetMajorUnitScale(AxisScale.Months);
                    axis.SetMinorUnitScale(AxisScale.Months);
                }
                else
                {
                    // Beyond 360 days, 360 days count as a year. For example, listY 800 gives a
                    // major of 3 years and a minor of 1 year.
                    axis.SetMajorUnit((double)(listY % 360 == 0 ? listY / 360 : listY / 360 + 1));
                    int half = (int)(axis.GetMajorUnit() / 2d);
                    axis.SetMinorUnit((double)(half == 0 ? 1 : half));
                    axis.SetMajorUnitScale(AxisScale.Years);
                    axis.SetMinorUnitScale(AxisScale.Years);
                }
            }
            else if (axis.GetBaseUnit() == AxisScale.Months)
            {
                // With a month base unit, 12 or more months per label become whole years rounded
                // up. For example, 30 gives 3 years. Fewer than 12 stay as listY months.
                if (listY >= 12)
                {
                    axis.SetMajorUnit((double)(listY % 12 == 0 ? listY / 12 : listY / 12 + 1));
                    int half = (int)(axis.GetMajorUnit() / 2d);
                    axis.SetMinorUnit((double)(half == 0 ? 1 : half));
                    axis.SetMajorUnitScale(AxisScale.Years);
                    axis.SetMinorUnitScale(AxisScale.Years);
                }
                else
                {
                    axis.SetMajorUnit((double)listY);
                    int half = (int)(axis.GetMajorUnit() / 2d);
                    axis.SetMinorUnit((double)(half == 0 ? 1 : half));
                    axis.SetMajorUnitScale(AxisScale.Months);
                    axis.SetMinorUnitScale(AxisScale.Months);
                }
            }
            else
            {
                // Any other base unit uses listY directly in years.
                axis.SetMajorUnit((double)listY);
                int half = (int)(axis.GetMajorUnit() / 2d);
                axis.SetMinorUnit((double)(half == 0 ? 1 : half));
                axis.SetMajorUnitScale(AxisScale.Years);
                axis.SetMinorUnitScale(AxisScale.Years);
            }
        }
        else if (axis.IsMajorUnitAuto() && !axis.IsMinorUnitAuto())
        {
            // With a fixed minor unit, slots are counted in minor steps: the span in the minor
            // scale divided by the minor unit, rounded up. For example, a span of 30 days with a
            // 7-day minor unit gives 4.29, so 5 steps.
            int steps = MathUtil.CeilingToInt((float)(DashPainter.CalculateDateSpan(axis.GetMinorUnitScale(), min, max, axis.GetChart().Is1904DateSystem()) / axis.GetMinorUnit()));
            if (axis.IsBetweenCategories() || chart.IsBarType())
            {
                count = steps + 1;
            }
            else
            {
                count = steps;
                if (count == 0)
                    count = 1;
            }
            while (true)
            {
                // If every minor step fits, the major unit simply copies the minor unit and its
                // scale.
                if (count * (h + paddingH) < totalWidth)
                {
                    axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                    axis.SetMajorUnit(axis.GetMinorUnit());
                    return;
                }
                if (bVertical && !fixedRotation && axis.GetTextFormat().GetRotation() == 0)
                {
                    axis.GetTextFormat().SetRotation(45);
                    h = (float)(oldParaSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180));
                    continue;
                }
                if (bVertical && !fixedRotation && axis.GetTextFormat().GetRotation() == 45)
                {
                    axis.GetTextFormat().SetRotation(90);
                    h = oldParaSize.Height;
                }
                break;
            }
            if (bVertical && !fixedRotation && axis.GetTextFormat().GetRotation() > 0)
                h *= 2f;
            int colNum = (int)(totalWidth / (h + paddingH));
            if (colNum == 0)
                colNum = 1;
            int listY = count % colNum == 0 ? count / colNum : count / colNum + 1;
            // The day tiers match the automatic branch, but the major unit is never left below a
            // fixed minor unit that is in the same scale.
            if (axis.GetBaseUnit() == AxisScale.Days)
            {
                if (listY <= 2)
                {
                    // This relies on the ordering of the AxisScale values. A minor scale at or
                    // below the base unit lets the day tier stand, raised to the minor unit. A
                    // coarser minor scale is copied as the major unit.
                    if (axis.GetMinorUnitScale() <= axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit((double)listY);
                        if (axis.GetMajorUnit() < axis.GetMinorUnit())
                            axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (listY <= 7)
                {
                    if (axis.GetMinorUnitScale() <= axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit(7d);
                        if (axis.GetMajorUnit() < axis.GetMinorUnit())
                            axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (listY <= 14)
                {
                    if (axis.GetMinorUnitScale() <= axis.GetBaseUnit())
                    {
                        axis.SetMajorUnitScale(axis.GetBaseUnit());
                        axis.SetMajorUnit(14d);
                        if (axis.GetMajorUnit() < axis.GetMinorUnit())
                            axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (listY <= 30)
                {
                    // The month tiers apply unless the minor unit is in years. The raise to the
                    // minor unit happens only when the minor unit is also in months, because
                    // numbers in different scales are not compared.
                    if (axis.GetMinorUnitScale() != AxisScale.Years)
                    {
                        axis.SetMajorUnitScale(AxisScale.Months);
                        axis.SetMajorUnit(1d);
                        if (axis.GetMajorUnit() < axis.GetMinorUnit() && axis.GetMinorUnitScale() == AxisScale.Months)
                            axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else if (listY <= 360)
                {
                    if (axis.GetMinorUnitScale() != AxisScale.Years)
                    {
                        axis.SetMajorUnitScale(AxisScale.Months);
                        axis.SetMajorUnit((double)(listY % 30 == 0 ? listY / 30 : listY / 30 + 1));
                        if (axis.GetMajorUnit() < axis.GetMinorUnit() && axis.GetMinorUnitScale() == AxisScale.Months)
                            axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                    else
                    {
                        axis.SetMajorUnitScale(axis.GetMinorUnitScale());
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    }
                }
                else
                {
                    // Beyond 360 days the major unit is in years, raised to the minor unit only
                    // when that is also in years.
                    axis.SetMajorUnit((double)(listY % 360 == 0 ? listY / 360 : listY / 360 + 1));
                    axis.SetMajorUnitScale(AxisScale.Years);
                    if (axis.GetMajorUnit() < axis.GetMinorUnit() && axis.GetMinorUnitScale() == AxisScale.Years)
                        axis.SetMajorUnit(axis.GetMinorUnit());
                }
            }
            else if (axis.GetBaseUnit() == AxisScale.Months)
            {
                // listY is reused as a year count. A month minor unit takes that count as is.
                // Otherwise the larger of the count and the minor unit is used.
                if (listY >= 12)
                {
                    listY = listY % 12 == 0 ? listY / 12 : listY / 12 + 1;
                    if (axis.GetMinorUnitScale() == AxisScale.Months)
                        axis.SetMajorUnit((double)listY);
                    else if (axis.GetMinorUnit() <= listY)
                        axis.SetMajorUnit((double)listY);
                    else
                        axis.SetMajorUnit(axis.GetMinorUnit());
                    axis.SetMajorUnitScale(AxisScale.Years);
                }
                else if (axis.GetMinorUnitScale() != AxisScale.Months)
                {
                    // Below 12 months with a minor unit not in months, the major unit copies the
                    // minor unit's number and is set to years.
                    axis.SetMajorUnit(axis.GetMinorUnit());
                    axis.SetMajorUnitScale(AxisScale.Years);
                }
                else if (axis.GetMinorUnit() <= listY)
                {
                    axis.SetMajorUnit((double)listY);
                    axis.SetMajorUnitScale(AxisScale.Months);
                }
                else
                {
                    axis.SetMajorUnit(axis.GetMinorUnit());
                    axis.SetMajorUnitScale(AxisScale.Months);
                }
            }
            else
            {
                // Any other base unit takes the larger of listY and the minor unit, in years.
                if (axis.GetMinorUnit() <= listY)
                    axis.SetMajorUnit((double)listY);
                else
                    axis.SetMajorUnit(axis.GetMinorUnit());
                axis.SetMajorUnitScale(AxisScale.Years);
            }
        }
        else
        {
            // With a fixed major unit, an automatic minor unit becomes half of it rounded down, at
            // least 1, in the same scale. For example, a major of 5 gives 2 and a major of 1 gives
            // 1.
            if (axis.IsMinorUnitAuto())
            {
                int half = (int)(axis.GetMajorUnit() / 2d);
                axis.SetMinorUnit((double)(half == 0 ? 1 : half));
                axis.SetMinorUnitScale(axis.GetMajorUnitScale());
            }
            // Units are not changed past this point. What follows only adjusts the rotation, and
            // only for vertical-format text that may rotate.
            if (!bVertical || fixedRotation)
                return;
            // Slots are counted in major steps over the span in the major scale, with the same
            // endpoint rule as above.
            int steps = MathUtil.CeilingToInt((float)(DashPainter.CalculateDateSpan(axis.GetMajorUnitScale(), min, max, axis.GetChart().Is1904DateSystem()) / axis.GetMajorUnit()));
            if (axis.IsBetweenCategories() || chart.IsBarType())
            {
                count = steps + 1;
            }
            else
            {
                count = steps;
                if (count == 0)
                    count = 1;
            }
            // Overflow at 0 degrees rotates the text to 45 and retests. Overflow when already
            // rotated moves 45 to 90, leaves any other angle, and returns. A total exactly equal
            // to the axis length counts as fitting here.
            while (count * (h + paddingH) > totalWidth)
            {
                if (axis.GetTextFormat().GetRotation() != 0)
                {
                    if (axis.GetTextFormat().GetRotation() == 45)
                        axis.GetTextFormat().SetRotation(90);
                    return;
                }
                axis.GetTextFormat().SetRotation(45);
                h = (float)(oldParaSize.Height / Math.Sin(Math.Abs(axis.GetTextFormat().GetRotation()) * Math.PI / 180));
            }
        }
    }
}
