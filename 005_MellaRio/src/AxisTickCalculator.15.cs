/*
 * Works out tick steps for a chart value axis. ComputeSeriesRange handles degenerate and
 * percentage ranges and picks a scale mode from the first and last entries of series.ozh. It then
 * hands off to ApplyScaleLimits, which compares label spacing with label height to make the step
 * finer or coarser and calls CollectSwingLevels. AdjustAxisRange walks candidate bounds by the
 * step and rescales the step when too many ticks would fit. MeasureLabelWidth formats every value
 * in series.ozh and measures the rendered text.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisTickCalculator
{
    /// <summary>
    /// The only result a caller receives is step, passed by ref; low and high are working values
    /// used to count ticks. Mode 1 walks downward from maximum, mode 2 walks upward from minimum,
    /// and any other mode walks both bounds outward from zero.
    /// </summary>
    internal static void AdjustAxisRange(ChartSeries2 series, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool adjustMaximum, bool adjustMinimum, bool force)
    {
        bool zeroBased;
        double unit;
        int digits;
        double cursorDown;
        double cursorUp;
        double cursor;
        double savedStep;
        double tickCount;
        int limit;
        // Both bounds start at the given range, so a side whose flag is false keeps minimum or
        // maximum until the series value replaces it.
        double low = minimum;
        double high = maximum;
        // zeroBased can only be true for this chart kind; elsewhere the zero-bound exceptions in
        // the tests below depend only on the literal zero checks.
        if (IsSpecialPair(series.pab().__n6b51d431df5d7f141cbececc()))
        {
            zeroBased = series.ozx();
        }
        else
        {
            zeroBased = false;
        }
        IsNumberStart(series.pab());
        unit = step;
        // digits is derived from the original step once and reused as the second argument of every
        // MathHelper.ayjm call below.
        digits = MathHelper.ayjs(unit);
        if (1 == mode)
        {
            cursorDown = maximum;
            if (series.__n670671cd97404156226e5079())
            {
                // The loop keeps stepping the cursor while it is at or above minimum, or still
                // within one step below it; low holds the last rounded position reached.
                while (cursorDown >= minimum || minimum - cursorDown < step)
                {
                    cursorDown = MathHelper.ayjm(cursorDown, digits);
                    low = cursorDown;
                    unit = step;
                    cursorDown = MathHelper.ayjs(cursorDown, unit);
                }
                unit = step;
                // This extra move needs force or a number-start chart, adjustMinimum set, a
                // nonzero low, and low at or below the result of MathHelper.ayjs(dataMinimum,
                // step).
                if ((force || IsNumberStart(series.pab())) && low <= MathHelper.ayjs(dataMinimum, unit) && low != 0.0 && adjustMinimum)
                {
                    low = MathHelper.ayjm(low, unit);
                }
                // The middle test passes when the data covers more than 20/21 (about 95.2%) of the
                // span from low to maximum, so very tight data gets one more step of room.
                if ((!(MathHelper.ayjs(dataMinimum, low) > step) || (low == 0.0 && !zeroBased))
                    && (dataMinimum - maximum) / (low - maximum) > 0.9523809523809523
                    && (low != 0.0 || zeroBased))
                {
                    low = MathHelper.ayjm(low - step, digits);
                }
            }
            else
            {
                // With the flag off, the series supplies the lower bound instead of the walk.
                low = series.__nf5ca38f748a1d6eaf726b8a4();
            }
        }
        else if (2 == mode)
        {
            cursorUp = minimum;
            if (series.__n59e19706d51d39f66711c265())
            {
                unit = step;
                while (cursorUp <= maximum || cursorUp < maximum + step)
                {
                    cursorUp = MathHelper.ayjm(cursorUp, digits);
                    high = cursorUp;
                    cursorUp = MathHelper.ayjm(cursorUp, unit);
                }
                // This mirrors the lower-side rule: high must reach at least dataMaximum + step,
                // be nonzero, and have adjustMaximum set.
                if ((force || IsNumberStart(series.pab())) && high >= dataMaximum + step && high != 0.0 && adjustMaximum)
                {
                    high = MathHelper.ayjs(high, unit);
                }
                // Same 20/21 coverage rule as the lower side, measured from minimum up to high.
                if ((!(MathHelper.ayjs(high, dataMaximum) > step) || (high == 0.0 && !zeroBased))
                    && (dataMaximum - minimum) / (high - minimum) > 0.9523809523809523
                    && (high != 0.0 || zeroBased))
                {
                    high = MathHelper.ayjm(high + step, digits);
                }
            }
            else
            {
                high = series.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        else
        {
            // In the two-sided mode each walk starts at zero, so both bounds land on multiples
            // reached from the origin.
            cursor = 0.0;
            if (series.__n670671cd97404156226e5079())
            {
                unit = step;
                while (cursor >= minimum || minimum - cursor < step)
                {
                    cursor = MathHelper.ayjm(cursor, digits);
                    low = cursor;
                    cursor = MathHelper.ayjs(cursor, unit);
                }
                unit = step;
                if ((force || IsNumberStart(series.pab())) && low <= MathHelper.ayjs(dataMinimum, unit) && low != 0.0 && adjustMinimum)
                {
                    low = MathHelper.ayjm(low, unit);
                }
                // Unlike mode 1, there is no zeroBased exception here; a zero low always fails the
                // last condition.
                if ((!(MathHelper.ayjs(dataMinimum, low) > step) || low == 0.0)
                    && (dataMinimum - maximum) / (low - maximum) > 0.9523809523809523
                    && low != 0.0)
                {
                    low = MathHelper.ayjm(low - step, digits);
                }
            }
            else
            {
                low = series.__nf5ca38f748a1d6eaf726b8a4();
            }
            // The cursor is reset so the upper walk also starts from zero, not from where the
            // lower walk ended.
            cursor = 0.0;
            if (series.__n59e19706d51d39f66711c265())
            {
                unit = step;
                while (cursor <= maximum || cursor < maximum + step)
                {
                    cursor = MathHelper.ayjm(cursor, digits);
                    high = cursor;
                    cursor = MathHelper.ayjm(cursor, unit);
                }
                if ((force || IsNumberStart(series.pab())) && high >= dataMaximum + step && high != 0.0 && adjustMaximum)
                {
                    high = MathHelper.ayjs(high, unit);
                }
                if ((!(MathHelper.ayjs(high, dataMaximum) > step) || high == 0.0)
                    && (dataMaximum - minimum) / (high - minimum) > 0.9523809523809523
                    && high != 0.0)
                {
                    high = MathHelper.ayjm(high + step, digits);
                }
            }
            else
            {
                high = series.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        // The step is kept so the shrink below can be undone.
        savedStep = step;
        // Example: low 0, high 100, step 10 gives 10 ticks.
        tickCount = (high - low) / step;
        if (IsSpecialPair(series.pab().__n6b51d431df5d7f141cbececc()))
        {
            limit = 10;
        }
        else
        {
            limit = 11;
        }
        // With the limit at 10, those 10 ticks make the step coarser; with the limit at 11, the
        // step is made finer instead.
        if (tickCount >= limit)
        {
            ScaleUpToDigit(ref step);
            return;
        }
        // After shrinking, a span wider than ten of the new steps restores the old step. For
        // 0..100, any new step under 10 is undone.
        ScaleDownToDigit(ref step);
        if (high - low > 10.0 * step)
        {
            step = savedStep;
        }
    }

    /// <summary>
    /// Returns early for kind yyx, for two or fewer values, and, after the zero-range fix, when
    /// either enabled or autoScale is false.
    /// </summary>
    internal static void ComputeSeriesRange(ChartSeries2 series, double maximum, double minimum, TokenKind kind, float length, bool enabled, ChartModel3 model, bool adjustMaximum, bool adjustMinimum, bool autoScale)
    {
        ArrayList values;
        int scaleMode;
        double lastValue;
        double firstValue;
        series.pab();
        values = series.ozh;
        if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.yyx)
        {
            return;
        }
        if (values.Count <= 2)
        {
            return;
        }
        double upper = maximum;
        double lower = minimum;
        // An all-zero range becomes 0..1, and both adjust flags are cleared so later steps leave
        // those bounds alone.
        if (maximum == minimum && 0.0 == maximum)
        {
            series.__n4e07408562bedb8b60ce05c1(1.0);
            maximum = 1.0;
            upper = 1.0;
            series.__nef2d127de37b942baad06145(0.0);
            adjustMaximum = false;
            adjustMinimum = false;
        }
        if (!enabled || !autoScale)
        {
            return;
        }
        // For closing-token kinds, a bound of exactly ±100 is written back as the series limit
        // when its side may be adjusted.
        bool closing = IsClosingToken(kind);
        if (closing)
        {
            if (100.0 == maximum && adjustMaximum)
            {
                series.__n4e07408562bedb8b60ce05c1(100.0);
            }
            if (-100.0 == minimum && adjustMinimum)
            {
                series.__nef2d127de37b942baad06145(-100.0);
            }
        }
        // The unboxing casts require series.ozh to hold boxed doubles.
        lastValue = (double)series.ozh[series.ozh.Count - 1];
        firstValue = (double)series.ozh[0];
        // Mode 3 means both sides may move. A zero last entry changes it to 2, and a zero first
        // entry wins with 1 because it is checked last. With neither flag set, the mode is 2.
        if (adjustMaximum && adjustMinimum)
        {
            scaleMode = 3;
            if (lastValue == 0.0)
            {
                scaleMode = 2;
            }
            if (firstValue == 0.0)
            {
                scaleMode = 1;
            }
        }
        else if (adjustMinimum)
        {
            scaleMode = 1;
        }
        else
        {
            scaleMode = 2;
        }
        // The current series step seeds the adjustment and is written back with ozw after the
        // limits are applied.
        double step = series.__n8527a891e224136950ff32ca();
        ApplyScaleLimits(ref step, series, model, length, scaleMode, lastValue, firstValue, upper, lower, adjustMaximum, adjustMinimum, closing);
        if (values.Count < 2)
        {
            return;
        }
        // The first entry goes to the setter that received the maximum above, and the last entry
        // goes to the setter that received the minimum.
        series.__n4e07408562bedb8b60ce05c1((double)values[0]);
        series.__nef2d127de37b942baad06145((double)values[values.Count - 1]);
        series.ozw(step);
        // When this flag is set, the secondary interval is one fifth of the step stored in the
        // series.
        if (series.__n624b60c58c9d8bfb6ff1886c())
        {
            series.paa(series.__n8527a891e224136950ff32ca() / 5.0);
        }
    }

    /// <summary>
    /// Repeats the kind and count early exits so it can also be entered through recursion.
    /// </summary>
    private static void ApplyScaleLimits(ref double step, ChartSeries2 series, ChartModel3 model, float length, int mode, double lastValue, double firstValue, double maximum, double minimum, bool adjustMaximum, bool adjustMinimum, bool closing)
    {
        ChartModel4 chart = series.pab();
        ArrayList values = series.ozh;
        if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.yyx)
        {
            return;
        }
        if (values.Count <= 2)
        {
            return;
        }
        // spacing is the length given to each gap between entries. Example: length 300 with 4
        // entries gives 100; with label height 10 the ratio is 10.
        float labelHeight = series.pah().hnj();
        float spacing = length / (float)(series.ozh.Count - 1);
        // Ratios above 9 shrink the step only on number-start charts, or when at least one side is
        // fixed. Ratios from 3 to 9 leave the step unchanged.
        if (spacing / labelHeight > 9f && (IsNumberStart(chart) || !adjustMaximum || !adjustMinimum))
        {
            ScaleDownToDigit(ref step);
            // When the finer step would put more than eleven steps between the first and last
            // entries, the coarser step is restored and no levels are collected.
            if ((double)values[0] - (double)values[values.Count - 1] > 11.0 * step)
            {
                ScaleUpToDigit(ref step);
                return;
            }
            CollectSwingLevels(series, mode, step, lastValue, firstValue, values, maximum, minimum, adjustMaximum, adjustMinimum, closing);
            return;
        }
        if (spacing / labelHeight < 3f)
        {
            ScaleUpToDigit(ref step);
            CollectSwingLevels(series, mode, step, lastValue, firstValue, values, maximum, minimum, adjustMaximum, adjustMinimum, closing);
            // The recursion reads series.ozh again, so it keeps making the step coarser while the
            // spacing ratio stays below 3.
            ApplyScaleLimits(ref step, series, model, length, mode, lastValue, firstValue, maximum, minimum, adjustMaximum, adjustMinimum, closing);
        }
    }

    /// <summary>
    /// Returns the smallest measured label width, not the largest. With no entries in series.ozh,
    /// it returns the starting value.
    /// </summary>
    private static float MeasureLabelWidth(ChartSeries2 series, ChartModel3 model, float fallbackWidth)
    {
        TokenKind kind = model.__n4a44dc15364204a80fe80e90();
        TextStyle style = series.pah();
        DataPoint3 point = model.mvy().oxl(0);
        string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool linked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useFormat = false;
        // The data point's format is used only when the style flag is set and a point exists;
        // otherwise the series' cell formatter builds the text.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useFormat = true;
        }
        // The starting value is int.MaxValue as a float, so the first measurement always replaces
        // it.
        float minWidth = 2.1474836E+09f;
        for (int i = 0; i < series.ozh.Count; i++)
        {
            double value = (double)series.ozh[i];
            // Closing-token kinds show percentages, so each value is divided by 100 and the
            // point's format string is dropped.
            if (IsClosingToken(kind))
            {
                value /= 100.0;
                format = "";
            }
            // The value is scaled by ten to the integer power taken from the series' ozw() object
            // before it is formatted.
            value *= Math.Pow(10.0, (double)((int)series.ozw().__n6b86b273ff34fce19d6b804e()));
            string text;
            if (useFormat)
            {
                text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), value, format, linked);
            }
            else
            {
                text = ChartRenderer4.FormatCellValue(series, value);
            }
            // Text is measured within the chart's width and height limits.
            Size maximumSize = new Size(series.pab().__nd4735e3a265e16eee03f5971(), series.pab().__nc6f3ac57944a531490cd3990());
            Size size = TextMeasurer.msz(series.pab().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), maximumSize, TextAlignment.oqp, TextAlignment.oqp);
            if (size.Width < minWidth)
            {
                minWidth = (float)size.Width;
            }
        }
        return minWidth;
    }
}
