internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Chooses a major tick interval and a day, month or year unit for an axis so that its labels
    /// fit along the plot area, and may rotate the labels when that is allowed. It measures one
    /// formatted label, turns the label rotation into the length each label takes along the axis,
    /// and counts the categories between the truncated minimum and maximum. Three branches follow,
    /// chosen by the flags __n35135aaa6cc23891b40cb3f3 and __n624b60c58c9d8bfb6ff1886c. Each branch
    /// first tests whether every label fits and may then turn the labels from 0 to 45 to 90
    /// degrees. The first two branches then convert the needed step into an interval that they
    /// write back through pcs, pcw and __nd4735e3a265e16eee03f5971. In the last branch the fit test
    /// only changes the rotation.
    /// </summary>
    private static void SetAxisMajorUnit(RenderContext3 context, ValueAxis axis, System.Drawing.Rectangle plotArea,
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType, bool isVertical, bool keepRotation)
    {
        var chart = axis.pcx();
        // Stays 0 in every path, but it is still added to labelExtent in every fit test and
        // per-step division.
        float spacing = 0;
        // The only text measured is the axis minimum, which is cast to minValue below. Its size
        // stands in for every category label.
        var text = ChartLabelLayout3.FormatAxisValue(axis, axis.__nb17ef6d19c7a5b1ee83b907c());
        var sizeF = new System.Drawing.SizeF(plotArea.Width, plotArea.Height);
        bool isFixedHW = axis.pdc().__n7902699be42c8a8e46fbbb45();
        var labelSize = TextMeasurer.vcx(chart.__n0b918943df0962bc7a1824c0(), text, 0,
            axis.pdc().__n5feceb66ffc86f38d952786c(), sizeF, TextAlignment.Center, TextAlignment.Center);
        float labelExtent;
        float available;
        // A vertical axis stacks labels by height against the plot height, and the rotation angle
        // is not consulted.
        if (isVertical)
        {
            available = plotArea.Height;
            labelExtent = labelSize.Height;
        }
        else
        {
            available = plotArea.Width;
            // On a horizontal axis, the extent is the width when isFixedHW is set or the angle is
            // 0, and the height at ±90. Any other angle uses height / sin(|angle|): a 12-high
            // label at 30 degrees takes 12 / 0.5 = 24.
            if (isFixedHW)
            {
                labelExtent = labelSize.Width;
            }
            else if (axis.pdc().__nef2d127de37b942baad06145() == 0)
            {
                labelExtent = labelSize.Width;
            }
            else if (axis.pdc().__nef2d127de37b942baad06145() == 90 || axis.pdc().__nef2d127de37b942baad06145() == -90)
            {
                labelExtent = labelSize.Height;
            }
            else
            {
                labelExtent = (float)(labelSize.Height / System.Math.Sin(System.Math.Abs(axis.pdc().__nef2d127de37b942baad06145()) * System.Math.PI / 180.0));
            }
        }
        // Both casts truncate toward zero, so fractional axis bounds lose their fraction before
        // the unit count.
        int minValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int maxValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        var baseUnit = axis.__n4523540f1504cd17100c4835();
        int categoryCount;
        // When either flag is set, both endpoints count. If the date difference is 9, there are 10
        // categories.
        if (axis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            categoryCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, minValue, maxValue, axis.pcx().__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            categoryCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, minValue, maxValue, axis.pcx().__n9f14025af0065b30e47e23eb());
            // Zero is raised to 1 so that the fit test and the step division always work with at
            // least one label.
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }
        // Branch one: both flags set. The base unit read from __n4523540f1504cd17100c4835 drives
        // the bucketing below.
        if (axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c())
        {
            // Runs at most twice. After the first failure with horizontal fixed labels, the angle
            // becomes 45, and the next failure breaks because the angle is then non-zero.
            while (true)
            {
                // The test is strict, so labels that exactly fill the available length count as
                // not fitting.
                if (categoryCount * (labelExtent + spacing) < available)
                {
                    // When everything fits, the interval is one base unit. Both pcs overloads are
                    // called, first with 1.0 and then with the base unit itself.
                    axis.pcs(1.0);
                    axis.pcw(1.0);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.pcs(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (!isFixedHW || keepRotation || axis.pdc().__nef2d127de37b942baad06145() != 0)
                {
                    break;
                }
                axis.pdc().__n5feceb66ffc86f38d952786c(45);
                labelExtent = (float)(labelSize.Height / System.Math.Sin(System.Math.Abs(axis.pdc().__nef2d127de37b942baad06145()) * System.Math.PI / 180.0));
            }
            // This turns labels that are still at 45 after the loop to 90, where the extent
            // becomes the plain height.
            if (isFixedHW && !keepRotation && axis.pdc().__nef2d127de37b942baad06145() == 45)
            {
                axis.pdc().__n5feceb66ffc86f38d952786c(90);
                labelExtent = labelSize.Height;
            }
            // Only positive angles double the extent, so negative rotations are counted at their
            // single size. A 12-high label at 90 is counted as 24.
            if (isFixedHW && !keepRotation && axis.pdc().__nef2d127de37b942baad06145() > 0)
            {
                labelExtent *= 2f;
            }
            // perStep is the number of labels that fit in the available length, rounded down, with
            // a floor of 1. The step count below is categoryCount / perStep, rounded up. For
            // example, 100 categories with 30 labels per step give a step of 4.
            int perStep = System.Math.Max(1, (int)(available / (labelExtent + spacing)));
            int step;
            // perStep is kept at 1 or more, so this modulo cannot throw even when one label, plus
            // spacing, is longer than the whole axis.
            if (categoryCount % perStep == 0)
            {
                step = categoryCount / perStep;
            }
            else
            {
                step = categoryCount / perStep + 1;
            }
            // Day base: a step of up to 2 days is kept, up to 7 becomes 7 days, and up to 14
            // becomes 14 days with pcw 7. Up to 30 becomes 1 month, up to 360 becomes months, and
            // anything above that becomes years.
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Day)
            {
                if (step <= 2)
                {
                    axis.pcs((double)step);
                    axis.pcw(1.0);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.pcs(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (step <= 7)
                {
                    axis.pcs(7.0);
                    axis.pcw(1.0);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.pcs(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (step <= 14)
                {
                    axis.pcs(14.0);
                    axis.pcw(7.0);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.pcs(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (step <= 30)
                {
                    axis.pcs(1.0);
                    axis.pcw(1.0);
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Month);
                    axis.pcs(PairedIndex.Month);
                    return;
                }
                if (step <= 360)
                {
                    // This is step / 30 rounded up. For example, 45 days gives 1 with remainder
                    // 15, so 2 months.
                    axis.pcs((double)((step % 30 == 0) ? (step / 30) : (step / 30 + 1)));
                    // pcw gets half of __n8527a891e224136950ff32ca, truncated, with a floor of 1.
                    // A value of 5 gives 2, and a value of 1 gives 0, which becomes 1.
                    axis.pcw((double)((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2.0))));
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Month);
                    axis.pcs(PairedIndex.Month);
                    return;
                }
                // This is step / 360 rounded up: 400 gives 2 years, and 720 gives exactly 2.
                axis.pcs((double)((step % 360 == 0) ? (step / 360) : (step / 360 + 1)));
                axis.pcw((double)((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2.0))));
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Year);
                axis.pcs(PairedIndex.Year);
                return;
            }
            // Month base: a step below 12 stays in months, and anything larger becomes whole years
            // rounded up, so 30 months becomes 3 years.
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Month)
            {
                if (step < 12)
                {
                    axis.pcs((double)step);
                    axis.pcw((double)((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2.0))));
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Month);
                    axis.pcs(PairedIndex.Month);
                    return;
                }
                axis.pcs((double)((step % 12 == 0) ? (step / 12) : (step / 12 + 1)));
                axis.pcw((double)((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2.0))));
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Year);
                axis.pcs(PairedIndex.Year);
                return;
            }
            // Any other base unit uses the step count directly as years.
            axis.pcs((double)step);
            axis.pcw((double)((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2.0))));
            axis.__nd4735e3a265e16eee03f5971(PairedIndex.Year);
            axis.pcs(PairedIndex.Year);
            return;
        }
        // Branch two: only __n35135aaa6cc23891b40cb3f3 is set. The categories are counted in the
        // unit from __n9400f1b21cb527d7fa3d3eab and divided by __n4ec9599fc203d176a301536c, and
        // the ratio is passed through MathUtil.avmq.
        if (axis.__n35135aaa6cc23891b40cb3f3())
        {
            int unitCount = MathUtil.avmq((float)(ChartLabelLayout3.CountDateUnitsBetween(axis.__n9400f1b21cb527d7fa3d3eab(), minValue, maxValue, axis.pcx().__n9f14025af0065b30e47e23eb()) / axis.__n4ec9599fc203d176a301536c()));
            if (axis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
            {
                categoryCount = unitCount + 1;
            }
            else
            {
                categoryCount = unitCount;
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
            while (true)
            {
                // When all labels fit, the unit from __n9400f1b21cb527d7fa3d3eab and the value
                // __n4ec9599fc203d176a301536c are applied unchanged.
                if (categoryCount * (labelExtent + spacing) < available)
                {
                    axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                    axis.pcs(axis.__n4ec9599fc203d176a301536c());
                    return;
                }
                if (!isFixedHW || keepRotation || axis.pdc().__nef2d127de37b942baad06145() != 0)
                {
                    break;
                }
                axis.pdc().__n5feceb66ffc86f38d952786c(45);
                labelExtent = (float)(labelSize.Height / System.Math.Sin(System.Math.Abs(axis.pdc().__nef2d127de37b942baad06145()) * System.Math.PI / 180.0));
            }
            if (isFixedHW && !keepRotation && axis.pdc().__nef2d127de37b942baad06145() == 45)
            {
                axis.pdc().__n5feceb66ffc86f38d952786c(90);
                labelExtent = labelSize.Height;
            }
            if (isFixedHW && !keepRotation && axis.pdc().__nef2d127de37b942baad06145() > 0)
            {
                labelExtent *= 2f;
            }
            // The same per-step and ceiling arithmetic as in branch one is used, with perStep kept
            // at 1 or more.
            int perStep = System.Math.Max(1, (int)(available / (labelExtent + spacing)));
            int step;
            if (categoryCount % perStep == 0)
            {
                step = categoryCount / perStep;
            }
            else
            {
                step = categoryCount / perStep + 1;
            }
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Day)
            {
                if (step <= 2)
                {
                    // If the unit from __n9400f1b21cb527d7fa3d3eab compares greater than the base
                    // unit, that unit and its value are kept as they are. The same test guards the
                    // 7 and 14 day cases.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__n4523540f1504cd17100c4835())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.pcs((double)step);
                    // This acts as a floor: when the value read back from
                    // __n8527a891e224136950ff32ca is below __n4ec9599fc203d176a301536c, it is
                    // raised to that value.
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                if (step <= 7)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__n4523540f1504cd17100c4835())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.pcs(7.0);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                if (step <= 14)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__n4523540f1504cd17100c4835())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.pcs(14.0);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                if (step <= 30)
                {
                    // From 15 to 30 days, a Year unit from __n9400f1b21cb527d7fa3d3eab is kept.
                    // Otherwise the interval becomes 1 month.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Year)
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Month);
                    axis.pcs(1.0);
                    // The floor applies only when the unit from __n9400f1b21cb527d7fa3d3eab is
                    // Month, so a Day unit stays at 1 month.
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Month)
                    {
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                if (step <= 360)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Year)
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Month);
                    // This is months rounded up from days: 61 days gives 3.
                    axis.pcs((double)((step % 30 == 0) ? (step / 30) : (step / 30 + 1)));
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Month)
                    {
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                // Above 360 days there is no early return for Year. Instead, the year count is
                // raised to __n4ec9599fc203d176a301536c only when that unit is Year.
                axis.pcs((double)((step % 360 == 0) ? (step / 360) : (step / 360 + 1)));
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Year);
                if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Year)
                {
                    axis.pcs(axis.__n4ec9599fc203d176a301536c());
                }
                return;
            }
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Month)
            {
                if (step < 12)
                {
                    // For a Month base and a step below 12, a unit other than Month switches to
                    // Year, using __n4ec9599fc203d176a301536c as the count.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() != PairedIndex.Month)
                    {
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                        axis.__nd4735e3a265e16eee03f5971(PairedIndex.Year);
                        return;
                    }
                    // This keeps the larger of step and __n4ec9599fc203d176a301536c. A step of 3
                    // with a value of 6 gives 6.
                    if (axis.__n4ec9599fc203d176a301536c() <= step)
                    {
                        axis.pcs((double)step);
                    }
                    else
                    {
                        axis.pcs(axis.__n4ec9599fc203d176a301536c());
                    }
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Month);
                    return;
                }
                // This converts months to years, rounded up: 13 gives 2, and 24 gives 2.
                step = (step % 12 == 0) ? (step / 12) : (step / 12 + 1);
                // __n4ec9599fc203d176a301536c replaces the year step only when the unit is not
                // Month and that value is larger than the step.
                if (axis.__n9400f1b21cb527d7fa3d3eab() != PairedIndex.Month && !(axis.__n4ec9599fc203d176a301536c() <= step))
                {
                    axis.pcs(axis.__n4ec9599fc203d176a301536c());
                }
                else
                {
                    axis.pcs((double)step);
                }
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Year);
                return;
            }
            // Any other base unit takes the larger of step and __n4ec9599fc203d176a301536c, in
            // years.
            if (axis.__n4ec9599fc203d176a301536c() <= step)
            {
                axis.pcs((double)step);
            }
            else
            {
                axis.pcs(axis.__n4ec9599fc203d176a301536c());
            }
            axis.__nd4735e3a265e16eee03f5971(PairedIndex.Year);
            return;
        }
        // Branch three: neither of the first two cases applies. With __n624b60c58c9d8bfb6ff1886c
        // set, pcw gets half of __n8527a891e224136950ff32ca (with a floor of 1), and pcs gets the
        // unit from __ne629fa6598d732768f7c726b.
        if (axis.__n624b60c58c9d8bfb6ff1886c())
        {
            axis.pcw((double)((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1 : ((int)(axis.__n8527a891e224136950ff32ca() / 2.0))));
            axis.pcs(axis.__ne629fa6598d732768f7c726b());
        }
        // Without fixed labels, or when rotation must be kept, the interval is left as it is and
        // nothing is rotated.
        if (!isFixedHW || keepRotation)
        {
            return;
        }
        // The categories are counted in the unit from __ne629fa6598d732768f7c726b, divided by
        // __n8527a891e224136950ff32ca, so the existing interval determines how many labels appear.
        int stepCount = MathUtil.avmq((float)(ChartLabelLayout3.CountDateUnitsBetween(axis.__ne629fa6598d732768f7c726b(), minValue, maxValue, axis.pcx().__n9f14025af0065b30e47e23eb()) / axis.__n8527a891e224136950ff32ca()));
        if (axis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            categoryCount = stepCount + 1;
        }
        else
        {
            categoryCount = stepCount;
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }
        // This loop changes only the rotation, never the interval. An angle of 0 goes to 45 and is
        // retested. If the labels still do not fit, 45 goes to 90 and the method returns. Any
        // other non-zero angle returns unchanged.
        while (categoryCount * (labelExtent + spacing) > available)
        {
            if (axis.pdc().__nef2d127de37b942baad06145() != 0)
            {
                if (axis.pdc().__nef2d127de37b942baad06145() == 45)
                {
                    axis.pdc().__n5feceb66ffc86f38d952786c(90);
                }
                return;
            }
            axis.pdc().__n5feceb66ffc86f38d952786c(45);
            // The extent is recomputed at 45 degrees: a 12-high label takes about 12 / 0.707,
            // roughly 17, before the next test.
            labelExtent = (float)(labelSize.Height / System.Math.Sin(System.Math.Abs(axis.pdc().__nef2d127de37b942baad06145()) * System.Math.PI / 180.0));
        }
    }
}
