/*
 * Works out tick spacing for a chart value axis and measures tick labels. LayoutSeries is the
 * entry point: it picks a layout mode (1, 2 or 3) from the axis's tick list and its min/max flags,
 * then hands the current unit to LayoutSegment. LayoutSegment compares tick spacing with font
 * size, normalizes the unit and regenerates the ticks, calling itself while spacing stays tight.
 * Afterwards LayoutSeries writes the first and last ticks and the unit back to the axis.
 * LayoutTicks separately fits lower and upper bounds around the data and uses their span to choose
 * how the unit is normalized.
 */
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LayoutCalculator
{
    /// <summary>
    /// Mode 1 walks a cursor down from maxValue to find the lower bound. Mode 2 walks up from
    /// minValue to find the upper bound. Any other mode walks both ways from zero. The bounds stay
    /// local and only feed the span-to-unit ratio at the end, so the caller sees only the updated
    /// unit.
    /// </summary>
    internal static void LayoutTicks(AxisScale axis, double minValue, double maxValue, ref double unit, int mode, double dataMax, double dataMin, bool adjustUpper, bool adjustLower, bool force)
    {
        double lower = minValue;
        double upper = maxValue;
        // Computed once, this flag lets a zero bound still be pushed one unit further in modes 1
        // and 2; mode 3 ignores it.
        bool isPair = IsPairToken(axis.oen().__n6b51d431df5d7f141cbececc()) && axis.oej();
        HasValidCriteria(axis.oen());
        int exponent = MathUtil2.awko(unit);
        if (mode == 1)
        {
            double cursor = maxValue;
            if (axis.__n670671cd97404156226e5079())
            {
                // The loop runs until the cursor is below minValue by at least one unit, so lower
                // holds the last cursor value visited before the exit step.
                while (cursor >= minValue || minValue - cursor < unit)
                {
                    cursor = MathUtil2.ScaleByExponent(cursor, exponent);
                    lower = cursor;
                    cursor = MathUtil2.awko(cursor, unit);
                }
                if ((force || HasValidCriteria(axis.oen())) && lower <= MathUtil2.awko(dataMin, unit) && lower != 0 && adjustLower)
                {
                    lower = MathUtil2.ScaleByExponent(lower, unit);
                }
                // A bound that lands within one unit of the data, or on zero, may be pushed out
                // one more unit when the data fills more than the fixed fraction of the span from
                // maxValue.
                if (!(MathUtil2.awko(dataMin, lower) > unit) || (lower == 0 && !isPair))
                {
                    if ((dataMin - maxValue) / (lower - maxValue) > 0.9523809523809523 && (lower != 0 || isPair))
                        lower = MathUtil2.ScaleByExponent(lower - unit, exponent);
                }
            }
            else
            {
                lower = axis.__nf5ca38f748a1d6eaf726b8a4();
            }
        }
        else if (mode == 2)
        {
            double cursor = minValue;
            if (axis.__n59e19706d51d39f66711c265())
            {
                // This mirrors the downward walk in mode 1: it stops once the cursor passes
                // maxValue by at least one unit.
                while (cursor <= maxValue || cursor < maxValue + unit)
                {
                    cursor = MathUtil2.ScaleByExponent(cursor, exponent);
                    upper = cursor;
                    cursor = MathUtil2.ScaleByExponent(cursor, unit);
                }
                if ((force || HasValidCriteria(axis.oen())) && upper >= dataMax + unit && upper != 0 && adjustUpper)
                {
                    upper = MathUtil2.awko(upper, unit);
                }
                if (!(MathUtil2.awko(upper, dataMax) > unit) || (upper == 0 && !isPair))
                {
                    if ((dataMax - minValue) / (upper - minValue) > 0.9523809523809523 && (upper != 0 || isPair))
                        upper = MathUtil2.ScaleByExponent(upper + unit, exponent);
                }
            }
            else
            {
                upper = axis.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        else
        {
            // Mode 3 anchors both walks at zero, so the bounds fall on whole multiples of the unit
            // counted from the origin.
            double cursor = 0;
            if (axis.__n670671cd97404156226e5079())
            {
                while (cursor >= minValue || minValue - cursor < unit)
                {
                    cursor = MathUtil2.ScaleByExponent(cursor, exponent);
                    lower = cursor;
                    cursor = MathUtil2.awko(cursor, unit);
                }
                if ((force || HasValidCriteria(axis.oen())) && lower <= MathUtil2.awko(dataMin, unit) && lower != 0 && adjustLower)
                {
                    lower = MathUtil2.ScaleByExponent(lower, unit);
                }
                if (!(MathUtil2.awko(dataMin, lower) > unit) || lower == 0)
                {
                    if ((dataMin - maxValue) / (lower - maxValue) > 0.9523809523809523 && lower != 0)
                        lower = MathUtil2.ScaleByExponent(lower - unit, exponent);
                }
            }
            else
            {
                lower = axis.__nf5ca38f748a1d6eaf726b8a4();
            }
            // The cursor is reset because the lower-bound loop left it below minValue.
            cursor = 0;
            if (axis.__n59e19706d51d39f66711c265())
            {
                while (cursor <= maxValue || cursor < maxValue + unit)
                {
                    cursor = MathUtil2.ScaleByExponent(cursor, exponent);
                    upper = cursor;
                    cursor = MathUtil2.ScaleByExponent(cursor, unit);
                }
                if ((force || HasValidCriteria(axis.oen())) && upper >= dataMax + unit && upper != 0 && adjustUpper)
                {
                    upper = MathUtil2.awko(upper, unit);
                }
                if (!(MathUtil2.awko(upper, dataMax) > unit) || upper == 0)
                {
                    if ((dataMax - minValue) / (upper - minValue) > 0.9523809523809523 && upper != 0)
                        upper = MathUtil2.ScaleByExponent(upper + unit, exponent);
                }
            }
            else
            {
                upper = axis.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        // The unit is saved so the fixed normalization can be undone if it would leave more than
        // ten steps.
        double savedUnit = unit;
        double ratio = (upper - lower) / unit;
        // With span 100, lower 0 and unit 10, the ratio is 10: a pair token (threshold 10) takes
        // the scientific path, while any other token (threshold 11) takes the fixed path.
        int threshold = IsPairToken(axis.oen().__n6b51d431df5d7f141cbececc()) ? 10 : 11;
        if (ratio >= threshold)
        {
            NormalizeScientific(ref unit);
            return;
        }
        NormalizeFixed(ref unit);
        // If NormalizeFixed turns unit 20 into 5 over a span of 100, that is 20 steps, which is
        // more than ten, so the saved unit is restored.
        if (upper - lower > 10 * unit)
            unit = savedUnit;
    }
 
    internal static void LayoutSeries(AxisScale axis, double minValue, double maxValue, TokenKind3 kind, float length, bool enabled, ChartSeries2 series, bool hasMin, bool hasMax, bool apply)
    {
        axis.oen();
        ArrayList values = axis.odt;
        // Fixed-layout axes, and axes with two or fewer ticks, keep their current ticks.
        if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Fixed)
            return;
        if (values.Count <= 2)
            return;
        double low = minValue;
        double high = maxValue;
        // When min and max are both zero, the axis is set to 1 and 0 and both flags are cleared,
        // so the mode chosen below becomes 2.
        if (minValue == maxValue && minValue == 0)
        {
            axis.__n4e07408562bedb8b60ce05c1(1d);
            minValue = 1;
            low = 1;
            axis.__nef2d127de37b942baad06145(0d);
            hasMin = false;
            hasMax = false;
        }
        // The zero-range setup above still runs when layout is disabled; only the tick rework is
        // skipped.
        if (!enabled || !apply)
            return;
        bool isKeyword = IsKeywordToken(kind);
        if (isKeyword)
        {
            // For keyword kinds, a min of exactly 100 or a max of exactly -100 is written back to
            // the axis when its flag is set.
            if (minValue == 100 && hasMin)
                axis.__n4e07408562bedb8b60ce05c1(100d);
            if (maxValue == -100 && hasMax)
                axis.__nef2d127de37b942baad06145(-100d);
        }
        double last = (double)axis.odt[axis.odt.Count - 1];
        double first = (double)axis.odt[0];
        int mode;
        // With both flags set, the default is mode 3. A zero last tick selects mode 2 instead, and
        // a zero first tick selects mode 1, which wins when both ticks are zero.
        if (hasMin && hasMax)
        {
            mode = 3;
            if (last == 0)
                mode = 2;
            if (first == 0)
                mode = 1;
        }
        else if (!hasMin && hasMax)
        {
            mode = 1;
        }
        else
        {
            mode = 2;
        }
        double unit = axis.__n8527a891e224136950ff32ca();
        LayoutSegment(ref unit, axis, series, length, mode, last, first, low, high, hasMin, hasMax, isKeyword);
        if (values.Count < 2)
            return;
        // Once LayoutSegment has rebuilt the tick list, its first and last entries and the final
        // unit are pushed back to the axis.
        axis.__n4e07408562bedb8b60ce05c1((double)values[0]);
        axis.__nef2d127de37b942baad06145((double)values[values.Count - 1]);
        axis.oei(unit);
        // When this flag is set, the secondary step is one fifth of the axis's unit, for example 2
        // for a unit of 10.
        if (axis.__n624b60c58c9d8bfb6ff1886c())
            axis.oem(axis.__n8527a891e224136950ff32ca() / 5d);
    }
 
    private static void LayoutSegment(ref double unit, AxisScale axis, ChartSeries2 series, float length, int mode, double last, double first, double low, double high, bool hasMin, bool hasMax, bool isKeyword)
    {
        ChartData2 data = axis.oen();
        ArrayList values = axis.odt;
        if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Fixed)
            return;
        if (values.Count <= 2)
            return;
        float fontSize = axis.oet().hcy();
        // Spacing is the space available per gap between ticks. For example, length 300 with 11
        // ticks gives 30; with font size 2 the ratio is 15, which is above 9, so the wide branch
        // runs.
        float spacing = length / (axis.odt.Count - 1);
        // Wide spacing uses the fixed normalization, unless the first tick exceeds the last by
        // more than eleven units, in which case it falls back to scientific and returns without
        // regenerating ticks.
        if (spacing / fontSize > 9f && (HasValidCriteria(data) || !hasMin || !hasMax))
        {
            NormalizeFixed(ref unit);
            if ((double)values[0] - (double)values[values.Count - 1] > 11d * unit)
            {
                NormalizeScientific(ref unit);
                return;
            }
            GenerateTickValues(axis, mode, unit, last, first, values, low, high, hasMin, hasMax, isKeyword);
            return;
        }
        // Ratios from 3 to 9 leave the ticks and unit unchanged.
        if (spacing / fontSize < 3f)
        {
            NormalizeScientific(ref unit);
            GenerateTickValues(axis, mode, unit, last, first, values, low, high, hasMin, hasMax, isKeyword);
            // The recursion stops only once GenerateTickValues has changed the tick count enough
            // to lift the ratio to 3 or above, or to two or fewer ticks.
            LayoutSegment(ref unit, axis, series, length, mode, last, first, low, high, hasMin, hasMax, isKeyword);
        }
    }
 
    /// <summary>
    /// Formats and measures every tick label and returns the smallest measured width. Because it
    /// starts at int.MaxValue, an empty tick list returns that value.
    /// </summary>
    private static float MeasureMaxLabelWidth(AxisScale axis, ChartSeries2 series, float maxWidth)
    {
        TokenKind3 kind = series.__n4a44dc15364204a80fe80e90();
        TextStyle style = axis.oet();
        DataPoint point = series.mbw().obx(0);
        string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool linked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useFormat = false;
        // The data point's number format is used only when the style flag is set and a first point
        // exists; otherwise LabelLayout formats the value.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
            useFormat = true;
        float width = int.MaxValue;
        for (int index = 0; index < axis.odt.Count; index++)
        {
            double value = (double)axis.odt[index];
            if (IsKeywordToken(kind))
            {
                // Keyword kinds scale the value down by 100 and replace the format for every
                // label.
                value /= 100.0;
                format = RecordTableEnumerator.b("", 18);
            }
            // Each value is multiplied by ten to the axis's integer exponent before formatting.
            value *= System.Math.Pow(10, (int)axis.oei().__n6b86b273ff34fce19d6b804e());
            string text;
            if (useFormat)
                text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), value, format, linked);
            else
                text = LabelLayout.FormatCellValue(axis, value);
            Size bounds = new Size(axis.oen().__nd4735e3a265e16eee03f5971(), axis.oen().__nc6f3ac57944a531490cd3990());
            Size size = TextMeasurer.lyw(axis.oen().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), bounds, TextAlignment.Center, TextAlignment.Center);
            if (size.Width < width)
            {
                width = size.Width;
            }
        }
        return width;
    }
}
