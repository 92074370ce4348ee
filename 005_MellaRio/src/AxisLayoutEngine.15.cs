/*
 * Chooses the major tick unit for a numeric chart axis and writes the resulting scale back to the
 * axis. UpdateAxisScale is the entry point. It skips Horizontal2 axes and tick lists of two or
 * fewer values, and picks a walk mode from which ends are automatic and whether the end ticks are
 * zero. It then calls RefineMajorUnit and copies the first tick, last tick and unit onto the axis.
 * RefineMajorUnit compares the room each tick gets with the label width, calls NormalizeMantissa
 * or DenormalizeMantissa, rebuilds the ticks through ComputeTickValues, and calls itself again
 * while the labels are crowded. AdjustMajorUnit steps along gridlines to trial bounds but changes
 * only majorUnit, and MeasureMinLabelWidth returns the narrowest formatted tick label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisLayoutEngine {
    /// <summary>
    /// The trial bounds lower and upper are locals, so majorUnit is the only result the caller gets
    /// back. Mode 1 walks down from maxValue, mode 2 walks up from minValue, and any other mode
    /// walks both ways from zero.
    /// </summary>
    internal static void AdjustMajorUnit(sprᩩ axis, double minValue, double maxValue, ref double majorUnit, int mode, double dataMax, double dataMin, bool autoMax, bool autoMin, bool forceAdjust) {
        bool stacked;
        double unit;
        int digits;
        double step;
        double savedUnit;
        double intervalCount;
        int limit;
        // A side whose walk is not run keeps its input value, so mode 1 leaves upper at maxValue
        // and mode 2 leaves lower at minValue.
        double lower = minValue;
        double upper = maxValue;
        if (IsQuoteChar(axis.icw().__n595c7b38217c1132528da2a7())) {
            stacked = axis.ᜣ();
        }
        else {
            stacked = false;
        }
        IsTokenTerminator(axis.icw());
        unit = majorUnit;
        digits = ChartRenderer.CountDigits(unit);
        if (mode == 1) {
            step = maxValue;
            if (axis.__n31947bfb9e0da96472aaac41()) {
                // lower records each step before the subtraction, so it ends at the last step less
                // than one unit below minValue. For maxValue 100, minValue 23 and unit 20, lower
                // goes 100, 80, 60, 40, 20, and the loop stops at step 0 because 23 - 0 is not
                // below 20.
                while (step >= minValue || minValue - step < majorUnit) {
                    step = ChartRenderer.RoundToPrecision(step, digits);
                    lower = step;
                    unit = majorUnit;
                    step = ChartRenderer.SubtractRounded(step, unit);
                }
                unit = majorUnit;
                if (forceAdjust || IsTokenTerminator(axis.icw())) {
                    // For an automatic minimum, lower moves back up one unit when it sits a full
                    // unit or more below dataMin, but never when lower is zero.
                    if (lower <= ChartRenderer.SubtractRounded(dataMin, unit) && lower != 0d && autoMin) {
                        lower = ChartRenderer.AddRounded(lower, unit);
                    }
                }
                if (!(ChartRenderer.SubtractRounded(dataMin, lower) > majorUnit) || (lower == 0d && !stacked)) {
                    // Adds one unit of room when the data would fill more than 20/21 of the span
                    // from lower to maxValue. With dataMin 23, maxValue 100 and lower 20, the
                    // ratio is 77/80 = 0.9625, so lower drops to 0. A zero lower is extended only
                    // when stacked.
                    if ((dataMin - maxValue) / (lower - maxValue) > 0.9523809523809523 && (lower != 0d || stacked)) {
                        lower = ChartRenderer.RoundToPrecision(lower - majorUnit, digits);
                    }
                }
            }
            else {
                lower = axis.__n9ba8e90e2376b82eff7294a5();
            }
        }
        else if (mode == 2) {
            step = minValue;
            if (axis.__n844e20388dd97f9e974f1348()) {
                unit = majorUnit;
                // This mirrors the downward walk: upper ends at the last step less than one unit
                // above maxValue.
                while (step <= maxValue || step < maxValue + majorUnit) {
                    step = ChartRenderer.RoundToPrecision(step, digits);
                    upper = step;
                    step = ChartRenderer.AddRounded(step, unit);
                }
                if (forceAdjust || IsTokenTerminator(axis.icw())) {
                    if (upper >= dataMax + majorUnit && upper != 0d && autoMax) {
                        upper = ChartRenderer.SubtractRounded(upper, unit);
                    }
                }
                if (!(ChartRenderer.SubtractRounded(upper, dataMax) > majorUnit) || (upper == 0d && !stacked)) {
                    if ((dataMax - minValue) / (upper - minValue) > 0.9523809523809523 && (upper != 0d || stacked)) {
                        upper = ChartRenderer.RoundToPrecision(upper + majorUnit, digits);
                    }
                }
            }
            else {
                upper = axis.__n7d47d6f177ecfcc035affa0d();
            }
        }
        else {
            // Mode 3 starts both walks at zero so that the gridlines pass through 0. Here the
            // padding step requires lower != 0, so zero is never padded past.
            step = 0d;
            if (axis.__n31947bfb9e0da96472aaac41()) {
                unit = majorUnit;
                while (step >= minValue || minValue - step < majorUnit) {
                    step = ChartRenderer.RoundToPrecision(step, digits);
                    lower = step;
                    step = ChartRenderer.SubtractRounded(step, unit);
                }
                unit = majorUnit;
                if (forceAdjust || IsTokenTerminator(axis.icw())) {
                    if (lower <= ChartRenderer.SubtractRounded(dataMin, unit) && lower != 0d && autoMin) {
                        lower = ChartRenderer.AddRounded(lower, unit);
                    }
                }
                if (lower != 0d && !(ChartRenderer.SubtractRounded(dataMin, lower) > majorUnit) && (dataMin - maxValue) / (lower - maxValue) > 0.9523809523809523) {
                    lower = ChartRenderer.RoundToPrecision(lower - majorUnit, digits);
                }
            }
            else {
                lower = axis.__n9ba8e90e2376b82eff7294a5();
            }
            // The step is reset because the downward walk left it below lower.
            step = 0d;
            if (axis.__n844e20388dd97f9e974f1348()) {
                unit = majorUnit;
                while (step <= maxValue || step < maxValue + majorUnit) {
                    step = ChartRenderer.RoundToPrecision(step, digits);
                    upper = step;
                    step = ChartRenderer.AddRounded(step, unit);
                }
                if (forceAdjust || IsTokenTerminator(axis.icw())) {
                    if (upper >= dataMax + majorUnit && upper != 0d && autoMax) {
                        upper = ChartRenderer.SubtractRounded(upper, unit);
                    }
                }
                if (upper != 0d && !(ChartRenderer.SubtractRounded(upper, dataMax) > majorUnit) && (dataMax - minValue) / (upper - minValue) > 0.9523809523809523) {
                    upper = ChartRenderer.RoundToPrecision(upper + majorUnit, digits);
                }
            }
            else {
                upper = axis.__n7d47d6f177ecfcc035affa0d();
            }
        }
        savedUnit = majorUnit;
        // The interval count of the trial bounds sets the direction. The limit is 10 when
        // IsQuoteChar holds for the source's value and 11 otherwise.
        intervalCount = (upper - lower) / majorUnit;
        if (IsQuoteChar(axis.icw().__n595c7b38217c1132528da2a7())) {
            limit = 10;
        }
        else {
            limit = 11;
        }
        if (intervalCount >= limit) {
            NormalizeMantissa(ref majorUnit);
            return;
        }
        // DenormalizeMantissa is tried and then undone when the trial span would need more than
        // ten of the new units.
        DenormalizeMantissa(ref majorUnit);
        if (upper - lower > 10d * majorUnit) {
            majorUnit = savedUnit;
        }
    }

    internal static void UpdateAxisScale(sprᩩ axis, double minValue, double maxValue, TokenKind chartType, float plotLength, bool isValueAxis, sprᾪ context, bool autoMax, bool autoMin, bool autoUnit) {
        double lower;
        double upper;
        bool isPercent;
        int mode;
        double lastValue;
        double firstValue;
        double unit;
        axis.icw();
        // values and axis.icg are the same list object, so the later reads of either one see the
        // same ticks.
        ArrayList values = axis.icg;
        if (axis.__n6235e2d6b703075f237d6e78() == AxisKind.Horizontal2) {
            return;
        }
        if (!(values.Count > 2)) {
            return;
        }
        lower = minValue;
        upper = maxValue;
        // An all-zero range passes 1 to ᜀ and 0 to ᜃ and turns off both automatic ends, so the
        // mode chosen below becomes 2.
        if (minValue == maxValue && minValue == 0d) {
            axis.ᜀ(1d);
            minValue = 1d;
            lower = 1d;
            axis.ᜃ(0d);
            autoMax = false;
            autoMin = false;
        }
        // Only an automatic unit on a value axis is refined; any other axis keeps what was set
        // above.
        if (!isValueAxis || !autoUnit) {
            return;
        }
        isPercent = IsKeywordChar(chartType);
        if (isPercent) {
            if (minValue == 100d && autoMax) {
                axis.ᜀ(100d);
            }
            if (maxValue == -100d && autoMin) {
                axis.ᜃ(-100d);
            }
        }
        lastValue = (double)axis.icg[axis.icg.Count - 1];
        firstValue = (double)axis.icg[0];
        // A zero last tick switches the mode to 2 and a zero first tick switches it to 1. The
        // first-tick test wins because it runs last. With neither end automatic, the else branch
        // still gives mode 2.
        if (autoMax && autoMin) {
            mode = 3;
            if (lastValue == 0d) {
                mode = 2;
            }
            if (firstValue == 0d) {
                mode = 1;
            }
        }
        else if (!autoMax && autoMin) {
            mode = 1;
        }
        else {
            mode = 2;
        }
        unit = axis.ᜈ();
        // lower and upper carry the original minValue and maxValue, except that the all-zero case
        // set lower to 1.
        RefineMajorUnit(ref unit, axis, context, plotLength, mode, lastValue, firstValue, lower, upper, autoMax, autoMin, isPercent);
        if (values.Count < 2) {
            return;
        }
        axis.ᜀ((double)values[0]);
        axis.ᜃ((double)values[values.Count - 1]);
        axis.ᜄ(unit);
        // The value passed to ᜆ is a fifth of the unit read back from ᜈ, so a unit of 20 gives 4.
        if (axis.__n7e6de8310002e8a3b1672ab1()) {
            axis.ᜆ(axis.ᜈ() / 5d);
        }
    }

    /// <summary>
    /// Example: plotLength 300 over 11 ticks gives a spacing of 30. With a labelWidth of 12 the
    /// ratio is 2.5, which is under 3, so NormalizeMantissa runs, the ticks are recomputed, and the
    /// method calls itself to measure again from axis.icg.
    /// </summary>
    private static void RefineMajorUnit(ref double majorUnit, sprᩩ axis, sprᾪ context, float plotLength, int mode, double lastValue, double firstValue, double minValue, double maxValue, bool autoMax, bool autoMin, bool isPercent) {
        float labelWidth;
        float spacing;
        SeriesSource source = axis.icw();
        ArrayList values = axis.icg;
        if (axis.__n6235e2d6b703075f237d6e78() == AxisKind.Horizontal2) {
            return;
        }
        if (!(values.Count > 2)) {
            return;
        }
        labelWidth = axis.ᜆ().ᜊ();
        spacing = plotLength / (axis.icg.Count - 1);
        if (spacing / labelWidth > 9f) {
            // Above a ratio of 9, DenormalizeMantissa is tried only when IsTokenTerminator holds
            // for the source or an end is fixed. It is reverted when the first tick minus the last
            // exceeds eleven units. Otherwise nothing changes, because the ratio cannot also be
            // below 3.
            if (IsTokenTerminator(source) || !autoMax || !autoMin) {
                DenormalizeMantissa(ref majorUnit);
                if ((double)values[0] - (double)values[values.Count - 1] > 11d * majorUnit) {
                    NormalizeMantissa(ref majorUnit);
                    return;
                }
                ComputeTickValues(axis, mode, majorUnit, lastValue, firstValue, values, minValue, maxValue, autoMax, autoMin, isPercent);
                return;
            }
        }
        if (spacing / labelWidth < 3f) {
            NormalizeMantissa(ref majorUnit);
            ComputeTickValues(axis, mode, majorUnit, lastValue, firstValue, values, minValue, maxValue, autoMax, autoMin, isPercent);
            RefineMajorUnit(ref majorUnit, axis, context, plotLength, mode, lastValue, firstValue, minValue, maxValue, autoMax, autoMin, isPercent);
        }
    }

    /// <summary>
    /// Formats each value in axis.icg as it would be labelled and returns the smallest width
    /// measured. With an empty list, the large starting value is returned unchanged.
    /// </summary>
    private static float MeasureMinLabelWidth(sprᩩ axis, sprᾪ context, float availableWidth) {
        TokenKind chartType = context.hiq();
        CellFormat5 format = axis.ᜆ();
        ChartElement2 firstLabel = context.ᜐ().ᜁ(0);
        string numberFormat = firstLabel != null ? firstLabel.GetAxisInfoExplicit() : "";
        bool linked = firstLabel != null && firstLabel.GetLocked();
        bool useNumberFormat = false;
        // The first element's number format is used only when format.ᜆ() holds and that element
        // exists; otherwise ValueFormatter formats the value.
        if (format.ᜆ() && firstLabel != null) {
            useNumberFormat = true;
        }
        float minWidth = 2.1474836E+09f;
        for (int index = 0; index < axis.icg.Count; index++) {
            double value = (double)axis.icg[index];
            // For chart types where IsKeywordChar holds, the value is divided by 100 and the
            // format string is replaced on every pass.
            if (IsKeywordChar(chartType)) {
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            }
            string text = "";
            // The exponent is axis.ᜄ().ᜉ() truncated to int, so an exponent of -3 turns 2500 into
            // 2.5.
            value *= Math.Pow(10d, (double)(int)axis.ᜄ().ᜉ());
            if (useNumberFormat) {
                text = NumberFormatter3.ᜀ(axis.icw().__n353581f5e56762bc03effb33(), (object)value, numberFormat, linked);
            }
            else {
                text = ValueFormatter.ᜀ(axis, (object)value);
            }
            Size area = new Size(axis.icw().ᜟ(), axis.icw().__nf1d07b80994e46a0992108fb());
            Size size = TextMeasurer2.ᜀ(axis.icw().ᜢ(), text, format.ᜈ(), format.ᜉ(), area, sprἄ.ᜁ, sprἄ.ᜁ);
            if (size.Width < minWidth) {
                minWidth = size.Width;
            }
        }
        return minWidth;
    }
}
