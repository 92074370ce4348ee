/*
 * Measures one sample axis label and decides how densely labels can sit along a chart axis. It
 * counts the labels the axis range yields and compares their total length with the room the axis
 * has. From that it picks the interval and PairedIndex unit (Days, Months or Years) to step by,
 * and may turn the label angle on axis.ahxw() to 45 or 90 degrees. The single method takes one of
 * three branches chosen by the flags __n35135aaa6cc23891b40cb3f3() and
 * __n624b60c58c9d8bfb6ff1886c(), and writes every result back through setters on the axis. When
 * neither flag is set, only the label angle can change.
 */
using System;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// isVertical makes bounds.Height the room along the axis, else bounds.Width. fixedRotation
    /// keeps the label angle as it is, since each change of angle below is guarded by
    /// !fixedRotation. Nothing is returned: the axis is both input and output.
    /// </summary>
    private static void LayoutAxisLabels(RenderContext3 context, AxisScale2 axis, Rectangle bounds, ChartType_Chart chartType, bool isVertical, bool fixedRotation)
    {
        float ratio;
        float ceg;
        int count1;
        int start, end;
        PairedIndex unit;
        int div;
        int number, step, startPos, z;
        ChartModel rt;
        float space;
        string text;
        SizeF sf;
        bool val;
        Size size;

        // rt is the model from axis.ahxq(). It provides the value used for measuring, and its
        // __n624b60c58c9d8bfb6ff1886c() flag adds one extra label to every count below.
        rt = axis.ahxq();
        // space is the gap added after each label. It stays 0 here, so each label's footprint
        // along the axis is just ratio.
        space = 0;
        // Only the text produced for the axis start value is measured, and its size is used for
        // all labels in the counts below.
        text = ChartLabelLayout.pad(axis, (object)axis.__nb17ef6d19c7a5b1ee83b907c());
        sf = new SizeF(bounds.Width, bounds.Height);
        // val gates the automatic rotation further down. When it is true, a horizontal label is
        // measured by its width whatever the current angle.
        val = axis.ahxw().__n7902699be42c8a8e46fbbb45();
        size = TextMeasurer2.aemo(rt.__n0b918943df0962bc7a1824c0(), text, 0, axis.ahxw().__n5feceb66ffc86f38d952786c(), sf, TextAlignment.Center, TextAlignment.Center);

        // ceg is the room along the axis and ratio the room one label takes along it. On a
        // vertical axis the labels stack, so their height counts.
        if (isVertical)
        {
            ceg = bounds.Height;
            ratio = size.Height;
        }
        else
        {
            ceg = bounds.Width;
            // Flat labels take their width along the axis; labels at plus or minus 90 degrees take
            // their height.
            if (val || axis.ahxw().__nef2d127de37b942baad06145() == 0)
            {
                ratio = size.Width;
            }
            else if (axis.ahxw().__nef2d127de37b942baad06145() == 90 || axis.ahxw().__nef2d127de37b942baad06145() == -90)
            {
                ratio = size.Height;
            }
            else
            {
                // At other angles the label height is stretched along the axis by 1/sin of the
                // angle. Height 12 at 30 degrees gives 12 / 0.5 = 24; at 45 degrees it gives about
                // 17.
                ratio = (float)(size.Height / System.Math.Sin(Math.Abs(axis.ahxw().__nef2d127de37b942baad06145()) * System.Math.PI / 180));
            }
        }

        // The range ends are truncated to int before counting.
        start = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        end = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        unit = axis.__n4523540f1504cd17100c4835();
        // count1 is the number of labels. With either flag set, one extra label is counted;
        // otherwise the count is raised to at least 1 so that the fit test has something to
        // measure.
        if (axis.__n5feceb66ffc86f38d952786c() || rt.__n624b60c58c9d8bfb6ff1886c())
        {
            count1 = ChartLabelLayout.pac(unit, start, end, axis.ahxq().__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            count1 = ChartLabelLayout.pac(unit, start, end, axis.ahxq().__n9f14025af0065b30e47e23eb());
            if (count1 == 0)
            {
                count1 = 1;
            }
        }

        // Both flags set: the base unit from __n4523540f1504cd17100c4835() is kept with interval 1
        // if all labels fit. Otherwise a coarser interval and unit are picked from how many labels
        // must share one slot.
        if (axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c())
        {
            // Fit loop. If count1 labels fit strictly inside ceg, the axis gets interval 1 in its
            // base unit and the method ends. When rotation is allowed, a flat label is turned to
            // 45 degrees and retested. A 45 degree label is turned to 90 and the loop leaves
            // without a retest, and any other angle leaves at once.
            while (true)
            {
                // Example: 20 labels 30 wide need 600, so they do not fit on a 500 wide axis.
                if ((double)(count1 * (ratio + space)) < ceg)
                {
                    axis.__nd4735e3a265e16eee03f5971(1);
                    axis.__n7902699be42c8a8e46fbbb45(1);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.ahxl(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (val && !fixedRotation)
                {
                    if (axis.ahxw().__nef2d127de37b942baad06145() == 0)
                    {
                        axis.ahxw().__n5feceb66ffc86f38d952786c(45);
                        ratio = (float)(size.Height / System.Math.Sin(Math.Abs(axis.ahxw().__nef2d127de37b942baad06145()) * System.Math.PI / 180));
                        continue;
                    }
                    if (axis.ahxw().__nef2d127de37b942baad06145() == 45)
                    {
                        axis.ahxw().__n5feceb66ffc86f38d952786c(90);
                        ratio = size.Height;
                    }
                }
                break;
            }
            // When rotation is allowed and the angle is positive, including an angle set in the
            // loop, the footprint is doubled. This halves how many labels get room. Negative
            // angles are not doubled.
            if (val && !fixedRotation && axis.ahxw().__nef2d127de37b942baad06145() > 0)
            {
                ratio *= 2;
            }
            // div is how many labels fit along the axis. It is kept at least one, even when one
            // label is longer than the axis.
            div = Math.Max(1, (int)(ceg / (ratio + space)));
            // number is count1 / div rounded up, the labels per slot: 25 labels with div 10 give
            // 3.
            if (count1 % div != 0)
            {
                number = count1 / div + 1;
            }
            else
            {
                number = count1 / div;
            }

            // Days are mapped by number: up to 2 keeps that many days, and up to 7 uses 7 days. Up
            // to 14 uses 14 days with 7 as the second value. Up to 30 gives one month, up to 360
            // whole months, and beyond that whole years.
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Days)
            {
                if (number <= 2)
                {
                    axis.__nd4735e3a265e16eee03f5971(number);
                    axis.__n7902699be42c8a8e46fbbb45(1);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.ahxl(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (number <= 7)
                {
                    axis.__nd4735e3a265e16eee03f5971(7);
                    axis.__n7902699be42c8a8e46fbbb45(1);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.ahxl(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (number <= 14)
                {
                    axis.__nd4735e3a265e16eee03f5971(14);
                    axis.__n7902699be42c8a8e46fbbb45(7);
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.ahxl(axis.__n4523540f1504cd17100c4835());
                    return;
                }
                if (number <= 30)
                {
                    axis.__nd4735e3a265e16eee03f5971(1);
                    axis.__n7902699be42c8a8e46fbbb45(1);
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Months);
                    axis.ahxl(PairedIndex.Months);
                    return;
                }
                if (number <= 360)
                {
                    // Months are rounded up: number 45 gives 45 / 30 + 1 = 2.
                    axis.__nd4735e3a265e16eee03f5971((number % 30 == 0) ? number / 30 : number / 30 + 1);
                    // The second value is half of __n8527a891e224136950ff32ca(), truncated to int
                    // and raised to 1 when that comes to 0. So 5 gives 2, and 1 gives 1.
                    axis.__n7902699be42c8a8e46fbbb45((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2));
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Months);
                    axis.ahxl(PairedIndex.Months);
                    return;
                }
                // Beyond 360 the same rounding is done in years: 400 gives 2.
                axis.__nd4735e3a265e16eee03f5971((number % 360 == 0) ? number / 360 : number / 360 + 1);
                axis.__n7902699be42c8a8e46fbbb45((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2));
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
                axis.ahxl(PairedIndex.Years);
                return;
            }
            // Months base: fewer than 12 per slot stays in months; otherwise the count is rounded
            // up to years, so 13 gives 2.
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Months)
            {
                if (number < 12)
                {
                    axis.__nd4735e3a265e16eee03f5971(number);
                    axis.__n7902699be42c8a8e46fbbb45((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2));
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Months);
                    axis.ahxl(PairedIndex.Months);
                    return;
                }
                axis.__nd4735e3a265e16eee03f5971((number % 12 == 0) ? number / 12 : number / 12 + 1);
                axis.__n7902699be42c8a8e46fbbb45((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2));
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
                axis.ahxl(PairedIndex.Years);
                return;
            }
            // Any other base unit takes number directly as years.
            axis.__nd4735e3a265e16eee03f5971(number);
            axis.__n7902699be42c8a8e46fbbb45((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2));
            axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
            axis.ahxl(PairedIndex.Years);
            return;
        }

        // Only the first flag set: labels are counted from the axis unit
        // __n9400f1b21cb527d7fa3d3eab() divided by its interval __n4ec9599fc203d176a301536c(),
        // passed through MathHelper3.rcc. The same fit loop and slot count follow, but the choices
        // below often keep that existing unit or interval.
        if (axis.__n35135aaa6cc23891b40cb3f3() && !axis.__n624b60c58c9d8bfb6ff1886c())
        {
            z = (int)MathHelper3.rcc((float)(ChartLabelLayout.pad(axis.__n9400f1b21cb527d7fa3d3eab(), start, end, axis.ahxq().__n9f14025af0065b30e47e23eb()) / axis.__n4ec9599fc203d176a301536c()));
            if (axis.__n5feceb66ffc86f38d952786c() || rt.__n624b60c58c9d8bfb6ff1886c())
            {
                count1 = z + 1;
            }
            else
            {
                count1 = z;
                if (count1 == 0)
                {
                    count1 = 1;
                }
            }
            while (true)
            {
                // If all labels fit, the existing unit and interval are written back unchanged.
                if ((double)(count1 * (ratio + space)) < ceg)
                {
                    axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                    return;
                }
                if (val && !fixedRotation)
                {
                    if (axis.ahxw().__nef2d127de37b942baad06145() == 0)
                    {
                        axis.ahxw().__n5feceb66ffc86f38d952786c(45);
                        ratio = (float)(size.Height / System.Math.Sin(Math.Abs(axis.ahxw().__nef2d127de37b942baad06145()) * System.Math.PI / 180));
                        continue;
                    }
                    if (axis.ahxw().__nef2d127de37b942baad06145() == 45)
                    {
                        axis.ahxw().__n5feceb66ffc86f38d952786c(90);
                        ratio = size.Height;
                    }
                }
                break;
            }
            if (val && !fixedRotation && axis.ahxw().__nef2d127de37b942baad06145() > 0)
            {
                ratio *= 2;
            }
            // step and startPos play the roles of div and number above: startPos is count1 / step
            // rounded up.
            step = Math.Max(1, (int)(ceg / (ratio + space)));
            if (count1 % step != 0)
            {
                startPos = count1 / step + 1;
            }
            else
            {
                startPos = count1 / step;
            }

            // Days base with small slot counts: if the existing unit ranks above the base unit,
            // the existing unit and interval stay. Otherwise the base unit is set with interval
            // startPos, 7 or 14, and the existing interval is written again when
            // __n8527a891e224136950ff32ca() is below it.
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Days)
            {
                if (startPos <= 2)
                {
                    // This compares the numeric values of the two PairedIndex members.
                    if ((int)axis.__n9400f1b21cb527d7fa3d3eab() > (int)axis.__n4523540f1504cd17100c4835())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.__nd4735e3a265e16eee03f5971(startPos);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                if (startPos <= 7)
                {
                    if ((int)axis.__n9400f1b21cb527d7fa3d3eab() > (int)axis.__n4523540f1504cd17100c4835())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.__nd4735e3a265e16eee03f5971(7);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                if (startPos <= 14)
                {
                    if ((int)axis.__n9400f1b21cb527d7fa3d3eab() > (int)axis.__n4523540f1504cd17100c4835())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4523540f1504cd17100c4835());
                    axis.__nd4735e3a265e16eee03f5971(14);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                    }
                    return;
                }
                // Up to 30 per slot: an existing Years unit is kept. Otherwise one month is set,
                // and the existing interval replaces it only when the existing unit is Months.
                if (startPos <= 30)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Years)
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Months);
                    axis.__nd4735e3a265e16eee03f5971(1);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Months)
                        {
                            axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        }
                    }
                    return;
                }
                if (startPos <= 360)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Years)
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Months);
                    // startPos 45 gives 2 months, as in the first branch.
                    axis.__nd4735e3a265e16eee03f5971((startPos % 30 == 0) ? startPos / 30 : startPos / 30 + 1);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                    {
                        if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Months)
                        {
                            axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        }
                    }
                    return;
                }
                // Beyond 360: whole years rounded up, with the existing interval applied only when
                // the existing unit is Years.
                axis.__nd4735e3a265e16eee03f5971((startPos % 360 == 0) ? startPos / 360 : startPos / 360 + 1);
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
                if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Years)
                    {
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                return;
            }
            // Months base under 12 per slot: an existing Months unit gets the larger of startPos
            // and its interval. Any other existing unit gets its own interval in Years.
            if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Months)
            {
                if (startPos < 12)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Months)
                    {
                        if (axis.__n4ec9599fc203d176a301536c() <= startPos)
                        {
                            axis.__nd4735e3a265e16eee03f5971(startPos);
                            axis.__nd4735e3a265e16eee03f5971(PairedIndex.Months);
                            return;
                        }
                        axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                        axis.__nd4735e3a265e16eee03f5971(PairedIndex.Months);
                        return;
                    }
                    axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
                    return;
                }
                // From 12 up, startPos becomes years rounded up, so 30 gives 3. An existing Months
                // unit takes that count directly; other units take the larger of it and their
                // interval.
                if (startPos % 12 != 0)
                {
                    startPos = startPos / 12 + 1;
                }
                else
                {
                    startPos = startPos / 12;
                }
                if (axis.__n9400f1b21cb527d7fa3d3eab() == PairedIndex.Months)
                {
                    axis.__nd4735e3a265e16eee03f5971(startPos);
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
                    return;
                }
                if (axis.__n4ec9599fc203d176a301536c() <= startPos)
                {
                    axis.__nd4735e3a265e16eee03f5971(startPos);
                    axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
                    return;
                }
                axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
                axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
                return;
            }
            // Other base units: the larger of startPos and the existing interval, in years.
            if (axis.__n4ec9599fc203d176a301536c() <= startPos)
            {
                axis.__nd4735e3a265e16eee03f5971(startPos);
            }
            else
            {
                axis.__nd4735e3a265e16eee03f5971(axis.__n4ec9599fc203d176a301536c());
            }
            axis.__nd4735e3a265e16eee03f5971(PairedIndex.Years);
            return;
        }

        // Only the second flag set: __n7902699be42c8a8e46fbbb45 gets half of
        // __n8527a891e224136950ff32ca() (at least 1) and the unit comes from
        // __ne629fa6598d732768f7c726b(). Control then falls through to the rotation check shared
        // with the case where neither flag is set.
        if (!axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c())
        {
            axis.__n7902699be42c8a8e46fbbb45((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2));
            axis.ahxl(axis.__ne629fa6598d732768f7c726b());
        }
        // Without val, or with fixedRotation, the label angle is left alone and nothing more is
        // done.
        if (!val || fixedRotation)
        {
            return;
        }
        // This count uses the unit __ne629fa6598d732768f7c726b() and the divisor
        // __n8527a891e224136950ff32ca().
        z = (int)MathHelper3.rcc((float)(ChartLabelLayout.pad(axis.__ne629fa6598d732768f7c726b(), start, end, axis.ahxq().__n9f14025af0065b30e47e23eb()) / axis.__n8527a891e224136950ff32ca()));
        if (axis.__n5feceb66ffc86f38d952786c() || rt.__n624b60c58c9d8bfb6ff1886c())
        {
            count1 = z + 1;
        }
        else
        {
            count1 = z;
            if (count1 == 0)
            {
                count1 = 1;
            }
        }
        // Unlike the fit loops above, a total equal to ceg counts as fitting here. A flat label is
        // turned to 45 degrees and rechecked; at 45 it becomes 90 and the method ends. Any other
        // angle ends the method unchanged, so the angle turns at most twice.
        while ((double)(count1 * (ratio + space)) > ceg)
        {
            if (axis.ahxw().__nef2d127de37b942baad06145() != 0)
            {
                if (axis.ahxw().__nef2d127de37b942baad06145() == 45)
                {
                    axis.ahxw().__n5feceb66ffc86f38d952786c(90);
                }
                return;
            }
            axis.ahxw().__n5feceb66ffc86f38d952786c(45);
            ratio = (float)(size.Height / System.Math.Sin(Math.Abs(axis.ahxw().__nef2d127de37b942baad06145()) * System.Math.PI / 180));
        }
    }
}
