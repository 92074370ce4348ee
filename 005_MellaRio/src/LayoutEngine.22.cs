/*
 * Builds the list of value-axis tick values for a chart and widens the tick step until the labels
 * fit the space available. LayoutRows is the entry point. It seeds a range when min and max are
 * both zero, then asks ComputeBounds for the lower and upper limits, the step and a counting mode.
 * It then has EmitTicks refill the shared ticks list and calls MeasureHeight to total the label
 * sizes. While the labels overflow it raises the step by one and repeats, then writes the first
 * and last ticks back to the canvas.
 */
using System;
using System.Drawing;
internal partial struct LayoutEngine
{
    /// <summary>
    /// Returns a new list with one ToIntValue result per item, in input order, passing flag
    /// unchanged to each call. Every item must be an ArgumentList or the cast throws. An empty
    /// input gives an empty list.
    /// </summary>
    internal static System.Collections.ArrayList Flatten(System.Collections.ArrayList items, System.Boolean flag)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        for (System.Int32 i = 0; i < items.Count; i++)
            result.Add(ToIntValue(((ArgumentList)items[i]).__n5feceb66ffc86f38d952786c(), flag));
        return result;
    }

    /// <summary>
    /// The caller's ticks list is cleared and refilled in place on every pass. bounds is only the
    /// fallback size, used when arui().aleq() is false.
    /// </summary>
    internal static void LayoutRows(RenderContext context, Canvas2 canvas, System.Double maxValue, System.Double minValue, System.Collections.ArrayList ticks, TokenKind kind, System.Drawing.Rectangle bounds, System.Boolean horizontal, Series2 series)
    {
        // These keep the incoming range before ComputeBounds can overwrite minValue and maxValue
        // by ref, so EmitTicks always receives the values as they were on entry.
        System.Double startMaximum, startMinimum;
        startMaximum = maxValue;
        startMinimum = minValue;
        canvas.arui();
        // A range of exactly 0 to 0 has no span, so it becomes 0 to 10. aruj gets 10 and
        // __nef2d127de37b942baad06145 gets 1, and startMaximum is raised as well so EmitTicks sees
        // the same start.
        if (maxValue == minValue && maxValue == 0)
        {
            canvas.aruj(10);
            maxValue = 10;
            startMaximum = 10;
            canvas.__nef2d127de37b942baad06145(1);
        }
        System.Boolean autoMinimum, autoMaximum;
        System.Double step;
        System.Int32 mode;
        System.Boolean autoScale;
        // Both flags are read once here and handed unchanged to EmitTicks on every pass of the
        // fitting loop below.
        autoMinimum = canvas.__n59e19706d51d39f66711c265();
        autoMaximum = canvas.__n670671cd97404156226e5079();
        step = 0;
        mode = 1;
        autoScale = series.agxi();
        // When agxi() is true, which also makes MeasureHeight divide each value by 100, a maximum
        // of exactly 100 passes 100 to aruj, and a minimum of at least 1 passes 1 to
        // __nef2d127de37b942baad06145.
        if (autoScale)
        {
            if (maxValue == 100 && canvas.__n59e19706d51d39f66711c265())
                canvas.aruj(100);
            if (minValue >= 1 && canvas.__n670671cd97404156226e5079())
                canvas.__nef2d127de37b942baad06145(1);
        }
        System.Double upper = 0, lower = 0;
        ComputeBounds(ref upper, ref lower, ref minValue, ref maxValue, ref step, ref mode, canvas, horizontal);
        EmitTicks(canvas, mode, step, lower, upper, ticks, startMaximum, startMinimum, autoMinimum, autoMaximum, autoScale);
        System.Int32 requiredSize = MeasureHeight(context, canvas, horizontal, series, bounds);
        System.Int32 availableSize;
        // When arui().aleq() holds, the length comes from arui().alem(): agud for a horizontal
        // axis, aguf otherwise. Otherwise it is the width or height of bounds.
        if (canvas.arui().aleq())
        {
            if (horizontal)
                availableSize = (System.Int32)canvas.arui().alem().agud();
            else
                availableSize = (System.Int32)canvas.arui().alem().aguf();
        }
        else
        {
            if (horizontal)
                availableSize = bounds.Width;
            else
                availableSize = bounds.Height;
        }
        // Each pass adds 1 to step and rebuilds the ticks. The loop stops when the flag is off,
        // when three or fewer ticks remain, when the labels fit, or when the available length is
        // zero.
        while (canvas.__n35135aaa6cc23891b40cb3f3() && ticks.Count > 3 && requiredSize > availableSize && availableSize != 0)
        {
            step++;
            EmitTicks(canvas, mode, step, lower, upper, ticks, startMaximum, startMinimum, autoMinimum, autoMaximum, autoScale);
            requiredSize = MeasureHeight(context, canvas, horizontal, series, bounds);
        }
        // With fewer than two ticks the canvas keeps its current settings.
        if (ticks.Count < 2)
            return;
        // Ticks are in descending order, so the first one is the highest and goes to aruj, and the
        // last one is the lowest.
        canvas.aruj(canvas.aruc((System.Double)(ticks[0])));
        canvas.__nef2d127de37b942baad06145(canvas.aruc((System.Double)(ticks[ticks.Count - 1])));
        // The grown step is written back only when the flag that allowed the loop to change it is
        // set.
        if (canvas.__n35135aaa6cc23891b40cb3f3())
            canvas.arud(canvas.aruc(step));
        if (canvas.__n624b60c58c9d8bfb6ff1886c())
            canvas.__ne7f6c011776e8db7cd330b54(canvas.__n8527a891e224136950ff32ca());
    }

    /// <summary>
    /// Step starts at 1. With the __n35135aaa6cc23891b40cb3f3 flag set, low and high come from the
    /// two rounding helpers. Otherwise step comes from the canvas and both ends are truncated to
    /// integers, with high extended by one step. The two canvas flags then choose the mode and
    /// which ends the canvas overrides.
    /// </summary>
    private static void ComputeBounds(ref System.Double upper, ref System.Double lower, ref System.Double minValue, ref System.Double maxValue, ref System.Double step, ref System.Int32 mode, Canvas2 canvas, System.Boolean horizontal)
    {
        System.Double low, high;
        step = 1;
        if (canvas.__n35135aaa6cc23891b40cb3f3())
        {
            low = RoundAwayFromZero(minValue);
            high = SnapToGrid(maxValue);
        }
        else
        {
            step = canvas.aruh(canvas.__n8527a891e224136950ff32ca());
            low = (System.Int32)minValue;
            high = (System.Int32)maxValue + step;
        }
        lower = low;
        upper = high;
        if (canvas.__n59e19706d51d39f66711c265() && canvas.__n670671cd97404156226e5079())
        {
            // A range lying wholly at or above zero is pinned to start at 0. For example, low 3
            // and high 17 give lower 0 and upper 17. The early return leaves upper as computed
            // above.
            if (low >= 0 && high >= 0)
            {
                canvas.__nef2d127de37b942baad06145(canvas.aruc(0));
                mode = 2;
                lower = 0;
                return;
            }
            canvas.__nef2d127de37b942baad06145(canvas.aruc(low));
            mode = 2;
            lower = low;
        }
        else if (!canvas.__n59e19706d51d39f66711c265() && canvas.__n670671cd97404156226e5079())
        {
            mode = 1;
            upper = canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c());
            maxValue = upper;
        }
        else if (canvas.__n59e19706d51d39f66711c265() && !canvas.__n670671cd97404156226e5079())
        {
            mode = 2;
            lower = canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4());
            minValue = lower;
        }
        else
        {
            mode = 2;
            lower = canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4());
            upper = canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c());
            minValue = canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4());
            maxValue = canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c());
        }
    }

    /// <summary>
    /// Clears ticks and fills them highest first in every mode. Mode 1 counts down from upper. Mode
    /// 2 counts up from lower and then reverses. Any other mode counts outward from zero: the
    /// positive side is reversed, then the negatives are appended.
    /// </summary>
    private static void EmitTicks(Canvas2 canvas, System.Int32 mode, System.Double step, System.Double lower, System.Double upper, System.Collections.ArrayList ticks, System.Double startMaximum, System.Double startMinimum, System.Boolean autoMinimum, System.Boolean autoMaximum, System.Boolean autoScale)
    {
        ticks.Clear();
        System.Double value;
        switch (mode)
        {
            case 1:
                value = upper;
                while (value >= lower || MathHelper.aevr(lower, value) < step)
                {
                    // When __n670671cd97404156226e5079 is false, any value below aruq() is
                    // recorded as aruq() instead.
                    if (!canvas.__n670671cd97404156226e5079() && value < canvas.aruq())
                        ticks.Add(canvas.aruq());
                    else
                        ticks.Add(value);
                    value -= step;
                }
                break;
            case 2:
                value = lower;
                // The second condition adds one tick past upper when the step does not land on it.
                // With lower 0, upper 10 and step 3 the ticks are 0, 3, 6, 9 and 12, and 15 fails
                // both tests.
                while (value <= upper || value < upper + step)
                {
                    // When __n59e19706d51d39f66711c265 is false, any value above arup() is
                    // recorded as arup() instead.
                    if (!canvas.__n59e19706d51d39f66711c265() && value > canvas.arup())
                        ticks.Add(canvas.arup());
                    else
                        ticks.Add(value);
                    value += step;
                }
                ticks.Reverse();
                break;
            default:
                value = 0;
                while (value <= upper || MathHelper.aevr(value, upper) < step)
                {
                    if (!canvas.__n59e19706d51d39f66711c265() && value > canvas.arup())
                        ticks.Add(canvas.arup());
                    else
                        ticks.Add(value);
                    value += step;
                }
                ticks.Reverse();
                // The negative side starts at one step below zero, so zero, already added by the
                // positive side, is not added again.
                value = 0 - step;
                while (value >= lower || MathHelper.aevr(lower, value) < step)
                {
                    if (!canvas.__n670671cd97404156226e5079() && value < canvas.aruq())
                        ticks.Add(canvas.aruq());
                    else
                        ticks.Add(value);
                    value -= step;
                }
                break;
        }
    }

    /// <summary>
    /// Rounds the magnitude up and keeps the sign, so 2.1 gives 3 and -2.1 gives -3.
    /// </summary>
    private static System.Int32 CeilingToInt(System.Double value)
    {
        if (value >= 0)
            return (System.Int32)System.Math.Ceiling(value);
        return -(System.Int32)System.Math.Ceiling(-value);
    }

    /// <summary>
    /// Returns 0 at once in portrait mode, so LayoutRows then sees the labels as fitting. Otherwise
    /// it adds the width or height of each label in canvas.artn. The first and last labels count
    /// half their size minus 1, and inner labels their full size minus 2. For example, three labels
    /// 20 wide on a horizontal axis give 9 + 18 + 9 = 36.
    /// </summary>
    private static System.Int32 MeasureHeight(RenderContext context, Canvas2 canvas, System.Boolean horizontal, Series2 series, System.Drawing.Rectangle bounds)
    {
        if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.portrait)
            return 0;
        PlotArea2 plotArea = canvas.arui();
        LabelStyle labelStyle = canvas.arun();
        DataPoint2 point = series.agwr().hiz(0);
        // The format and linked flag come from the series' first data point. With no point the
        // format is empty and useFormat stays false.
        System.String numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
        System.Boolean linkedFormat = point != null && point.__n4ec9599fc203d176a301536c();
        System.Boolean useFormat = false;
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && point != null)
            useFormat = true;
        System.Int32 total = 0;
        System.Int32 index = 0;
        System.Double value;
        System.String text;
        while (index < canvas.artn.Count)
        {
            value = canvas.aruc((System.Double)(canvas.artn[index]));
            // In this case each value is divided by 100 and the format is replaced before the
            // label is built.
            if (series.agxi())
            {
                value /= 100;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            // TextFormatter2 is used only when the label style flag is set and a data point
            // exists; otherwise LabelLayout.FormatCellValue builds the text.
            if (useFormat)
                text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), value, numberFormat, linkedFormat);
            else
                text = LabelLayout.FormatCellValue(canvas, value);
            System.Drawing.Size available = new System.Drawing.Size(bounds.Width, bounds.Height);
            System.Drawing.Size size = TextLayoutHelper.MeasureTextSize(canvas.arui().__n5feceb66ffc86f38d952786c(), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), available,
                    TextAlignment.Center, TextAlignment.Center);
            System.Boolean isEdge = index == 0 || index == canvas.artn.Count - 1;
            if (horizontal)
            {
                if (isEdge)
                    total += size.Width / 2;
                else
                    total += size.Width;
            }
            else
            {
                if (isEdge)
                    total += size.Height / 2;
                else
                    total += size.Height;
            }
            if (isEdge)
                total--;
            else
                total -= 2;
            index++;
        }
        return (System.Int32)(total + 0.5);
    }

    /// <summary>
    /// Works on the magnitude. A negative input returns aevo of the magnitude, negated with no
    /// adjustment. A positive result is raised by one whenever aevo changed the value.
    /// </summary>
    private static System.Double SnapToGrid(System.Double value)
    {
        System.Boolean positive = true;
        System.Double result;
        if (value < 0)
            positive = false;
        value = System.Math.Abs(value);
        if (!positive)
        {
            result = MathHelper.aevo(value);
            return -result;
        }
        result = MathHelper.aevo(value);
        if (result != value)
            result++;
        return result;
    }

    /// <summary>
    /// Mirrors SnapToGrid: here the increment applies only on the negative side, and positive input
    /// returns aevo unchanged.
    /// </summary>
    private static System.Double RoundAwayFromZero(System.Double value)
    {
        System.Boolean positive = true;
        System.Double result;
        if (value < 0)
            positive = false;
        value = System.Math.Abs(value);
        if (positive)
        {
            result = MathHelper.aevo(value);
            return result;
        }
        result = MathHelper.aevo(value);
        if (result != value)
            result++;
        return -result;
    }

    /// <summary>
    /// Returns false as soon as any record has kind start_outside, start_middle or start_inside.
    /// Only when none does, it returns true if some record's __n4a44dc15364204a80fe80e90 flag is
    /// set. An empty collection gives false.
    /// </summary>
    private static System.Boolean ContainsSeparator(PlotArea2 plotArea)
    {
        System.Int32 index;
        for (index = 0; index < plotArea.__n4523540f1504cd17100c4835().Count; index++)
        {
            RecordSink record = plotArea.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(index);
            TokenKind recordKind = record.__n8527a891e224136950ff32ca();
            if (recordKind == TokenKind.start_outside || recordKind == TokenKind.start_middle || recordKind == TokenKind.start_inside)
            {
                return false;
            }
        }
        for (index = 0; index < plotArea.__n4523540f1504cd17100c4835().Count; index++)
        {
            RecordSink record = plotArea.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(index);
            if (record.__n4a44dc15364204a80fe80e90())
                return true;
        }
        return false;
    }
}
