/*
 * Builds the tick values for a chart value axis. LayoutAxisTicks checks the axis, picks a grid
 * mode from which ends are automatic, and hands the current step to RefineTickValue. That method
 * compares the width of one tick slot with a label width and rebuilds the ticks through
 * FillTickValues, possibly more than once. All of them work on the same ArrayList, axis.trq, which
 * FillTickValues clears and refills and which is kept highest-first. The refined step comes back
 * through a ref parameter and is written to the axis together with the new first and last ticks.
 */
using MellaRio;
using System;
using System.Collections;
using System.Globalization;

internal partial struct sprᵣ
{
    /// <summary>
    /// Callers pass a tick list in axis.trq that already has its highest value first and lowest
    /// last. On return, that list may have been rebuilt in place.
    /// </summary>
    internal static void LayoutAxisTicks(sprᤵ axis, double maximum, double minimum, TokenKind chartType, float axisLength, bool applyScaling, ChartData chartData, bool autoMaximum, bool autoMinimum, bool isValueAxis)
    {
        double _ActualMinimum = default(double);
        double _ActualMaximum = default(double);
        bool _ExplicitNedded = default(bool);
        int _GridSize = default(int);
        double _LowestValue = default(double);
        double _HighestValue = default(double);
        double _ScaleStep = default(double);
        DataSeriesSource workbookImpl = axis.tsh();
        ArrayList arrayList = axis.trq;

        if (axis.__n6235e2d6b703075f237d6e78() == AxisKind.Horizontal2)
        {
            return;
        }
        // Two or fewer existing ticks leave the axis untouched; RefineTickValue applies the same
        // test.
        if (arrayList.Count <= 2)
        {
            return;
        }
        _ActualMaximum = maximum;
        _ActualMinimum = minimum;
        // An all-zero range becomes 0 to 1 with both ends fixed, so the automatic padding further
        // down cannot act on it.
        if (maximum == minimum && maximum == 0.0)
        {
            axis.ᜁ(1.0);
            maximum = 1.0;
            _ActualMaximum = 1.0;
            axis.ᜀ(0.0);
            autoMaximum = false;
            autoMinimum = false;
        }
        // The zero-range fix above still applies to axes that return here; only the step
        // refinement is skipped.
        if (!applyScaling || !isValueAxis)
        {
            return;
        }
        _ExplicitNedded = false;
        if (chartType == TokenKind.ᜈ
            || chartType == TokenKind.ᜐ
            || workbookImpl.__n8b3ded6986c981496ff2e029() == TokenKind.StackedPercent
            || workbookImpl.__n8b3ded6986c981496ff2e029() == TokenKind.ᜋ)
        {
            _ExplicitNedded = true;
        }
        // For these chart kinds, an automatic end that lands exactly on 100 or -100 is written
        // back to the axis.
        if (_ExplicitNedded)
        {
            if (maximum == 100.0 && autoMaximum)
            {
                axis.ᜁ(100.0);
            }
            if (minimum == -100.0 && autoMinimum)
            {
                axis.ᜀ(-100.0);
            }
        }

        // Grid mode decides where FillTickValues anchors ticks. Mode 1 starts from the highest
        // tick and mode 2 from the lowest; mode 3 builds outward from zero. With both ends
        // automatic and ticks from 0 to 50, the lowest is 0, so mode 2 is used. A highest tick of
        // 0 forces mode 1 even if the lowest is also 0, because that test runs last.
        _GridSize = 1;
        // These reads depend on the list order: the last entry is the lowest value and the first
        // is the highest.
        _LowestValue = (double)axis.trq[axis.trq.Count - 1];
        _HighestValue = (double)axis.trq[0];
        if (autoMaximum && autoMinimum)
        {
            _GridSize = 3;
            if (_LowestValue == 0.0)
            {
                _GridSize = 2;
            }
            if (_HighestValue == 0.0)
            {
                _GridSize = 1;
            }
        }
        else if (!autoMaximum && autoMinimum)
        {
            _GridSize = 1;
        }
        else
        {
            _GridSize = 2;
        }

        _ScaleStep = axis.ᜈ();
        // The step is passed by reference, so the value written to the axis below is the one the
        // refinement settled on.
        RefineTickValue(ref _ScaleStep, axis, chartData, axisLength, _GridSize, _LowestValue, _HighestValue, _ActualMaximum, _ActualMinimum, autoMaximum, autoMinimum, _ExplicitNedded);
        // After a refill, fewer than two ticks leaves the axis settings as they were.
        if (arrayList.Count < 2)
        {
            return;
        }
        // The first and last entries of the refilled shared list set the new ends, and the refined
        // step is stored.
        axis.ᜁ((double)arrayList[0]);
        axis.ᜀ((double)arrayList[arrayList.Count - 1]);
        axis.ᜆ(_ScaleStep);
        if (axis.__n7e6de8310002e8a3b1672ab1())
        {
            axis.ᜈ(axis.ᜈ() / 5.0);
        }
    }

    /// <summary>
    /// Recurses while labels are too crowded, coarsening the step and refilling the ticks each
    /// time. A slot-to-label ratio between 3 and 9 ends the process with nothing changed.
    /// </summary>
    private static void RefineTickValue(ref double step, sprᤵ axis, ChartData chartData, float axisLength, int gridMode, double lowestValue, double highestValue, double maximum, double minimum, bool autoMaximum, bool autoMinimum, bool explicitNeeded)
    {
        float labelWidth = default(float);
        float slotWidth = default(float);
        DataSeriesSource _Workbook = axis.tsh();
        ArrayList _DataValues = axis.trq;
        if (axis.__n6235e2d6b703075f237d6e78() == AxisKind.Horizontal2)
        {
            return;
        }
        if (_DataValues.Count <= 2)
        {
            return;
        }
        labelWidth = 0f;
        labelWidth = axis.ᜆ().ᜊ();
        // Example: an axis 300 long with 11 ticks gives slots of 30. A label width of 20 gives a
        // ratio of 1.5, which takes the crowded branch; a width of 10 gives exactly 3, so neither
        // branch runs.
        slotWidth = axisLength / (float)(axis.trq.Count - 1);
        // The roomy branch runs only for a delimiter-token workbook or when an end is fixed by
        // hand.
        if (slotWidth / labelWidth > 9f && (IsDelimiterToken(_Workbook) || !autoMaximum || !autoMinimum))
        {
            DenormalizeMantissa(ref step);
            // If the span covers more than 11 of the smaller steps, the step goes back through
            // NormalizeMantissa and the ticks are not rebuilt.
            if ((double)_DataValues[0] - (double)_DataValues[_DataValues.Count - 1] > 11.0 * step)
            {
                NormalizeMantissa(ref step);
                return;
            }
            double newStep = step;
            FillTickValues(axis, gridMode, newStep, lowestValue, highestValue, _DataValues, maximum, minimum, autoMaximum, autoMinimum, explicitNeeded);
            return;
        }
        if (slotWidth / labelWidth < 3f)
        {
            NormalizeMantissa(ref step);
            double newStep = step;
            FillTickValues(axis, gridMode, newStep, lowestValue, highestValue, _DataValues, maximum, minimum, autoMaximum, autoMinimum, explicitNeeded);
            // The recursion reads the rebuilt list, so each pass measures the new tick count
            // against the same axis length.
            RefineTickValue(ref step, axis, chartData, axisLength, gridMode, lowestValue, highestValue, maximum, minimum, autoMaximum, autoMinimum, explicitNeeded);
        }
    }

    /// <summary>
    /// Formats every tick as its label text and returns the smallest measured width. An empty tick
    /// list returns the starting value.
    /// </summary>
    private static float MeasureLabelWidth(sprᤵ axis, ChartData chartData, float axisLength)
    {
        TokenKind chartKind = chartData.oyq();
        DataSeriesSource _Workbook = axis.tsh();
        sprⱸ _SpreadsheetPart = axis.ᜆ();
        DataPoint format = chartData.ᜏ().ᜁ(0);
        string formatStr = format != null ? format.ᜆ() : "";
        bool Is1904DateSystem = format != null && format.__n01485efd6a05ab365aec7ee8();
        bool useNumberFormat = false;
        // Number-format text is used only when the spreadsheet part flag is set and the chart has
        // a first data point.
        if (_SpreadsheetPart.ᜆ() && format != null)
        {
            useNumberFormat = true;
        }
        float minWidth = 2.14748365E+09f;
        for (int i = 0; i < axis.trq.Count; i++)
        {
            double value = (double)axis.trq[i];
            // For these chart kinds, each value is divided by 100 and formatted with a fixed
            // format string instead of the data point's own.
            if (chartKind == TokenKind.ᜈ || chartKind == TokenKind.ᜐ)
            {
                value /= 100.0;
                formatStr = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            }
            string text = "";
            // Each value is scaled by a power of ten taken from the axis, truncated to an integer
            // exponent, before it is formatted.
            value *= Math.Pow(10.0, (int)axis.ᜄ().ᜉ());
            if (useNumberFormat)
            {
                text = NumberFormatter.ᜀ(_Workbook.__ne2b4ca2484e9486a5fed8934(), (object)value, formatStr, Is1904DateSystem);
            }
            else
            {
                text = FormatHelper.ᜀ(axis, (object)value);
            }
            System.Drawing.Size size = new System.Drawing.Size(axis.tsh().ᜢ(), axis.tsh().__n353581f5e56762bc03effb33());
            System.Drawing.Size size2 = TextMeasurer.ᜀ(axis.tsh().ᝅ(), text, _SpreadsheetPart.ᜈ(), _SpreadsheetPart.ᜉ(), size, sprἄ.ᜁ, sprἄ.ᜁ);
            if ((float)size2.Width < minWidth)
            {
                minWidth = size2.Width;
            }
        }

        return minWidth;
    }

    /// <summary>
    /// Clears the shared list and rebuilds it with the given step, highest value first in every
    /// mode. Any gridMode other than 1 or 2 takes the zero-anchored branch.
    /// </summary>
    private static void FillTickValues(sprᤵ axis, int gridMode, double step, double lowestValue, double highestValue, ArrayList values, double maximum, double minimum, bool autoMaximum, bool autoMinimum, bool explicitNeeded)
    {
        DataSeriesSource _Workbook = axis.tsh();
        IsDelimiterToken(axis.tsh());
        Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        values.Clear();
        if (gridMode == 1)
        {
            double tick = highestValue;
            int digits = MathHelper.ᜂ(step);
            // The loop continues while the tick is above lowestValue minus one step, so the list
            // reaches one grid line past the lowest value. Example: highest 10, lowest 3 and step
            // 2 give 10, 8, 6, 4, 2.
            while (tick >= lowestValue || lowestValue - tick < step)
            {
                tick = MathHelper.ᜀ(tick, digits);
                // With a fixed minimum, ticks below the axis value are replaced by that value, and
                // the loop still runs to the end.
                if (!autoMinimum && tick < axis.__n9ba8e90e2376b82eff7294a5())
                {
                    values.Add(axis.__n9ba8e90e2376b82eff7294a5());
                }
                else
                {
                    values.Add(tick);
                }
                tick -= step;
            }
            if (autoMinimum)
            {
                double boundTick = 2147483647.0;
                if (values.Count > 0)
                {
                    boundTick = (double)values[values.Count - 1];
                }
                // When the last tick overshoots by more than a step, it is dropped unless the
                // range would still fill more than about 0.952 of the shorter axis. When it does
                // not overshoot and that fill ratio is exceeded, one more tick is added as
                // headroom.
                if (minimum - boundTick > step && boundTick != 0.0)
                {
                    boundTick += step;
                    if ((minimum - highestValue) / (boundTick - highestValue) <= 0.95238095238095233)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((minimum - highestValue) / (boundTick - highestValue) > 0.95238095238095233 && boundTick != 0.0)
                {
                    tick = MathHelper.ᜀ(boundTick - step, digits);
                    values.Add(tick);
                }
            }
        }
        else if (gridMode == 2)
        {
            double tick = lowestValue;
            int digits = MathHelper.ᜂ(step);
            // Ascending from the lowest value, the loop ends one step past highestValue.
            while (tick <= highestValue || tick < highestValue + step)
            {
                tick = MathHelper.ᜀ(tick, digits);
                if (!autoMaximum && tick > axis.__n353581f5e56762bc03effb33())
                {
                    values.Add(axis.__n353581f5e56762bc03effb33());
                }
                else
                {
                    values.Add(tick);
                }
                tick += step;
            }
            if (autoMaximum)
            {
                double boundTick = -2147483648.0;
                if (values.Count > 0)
                {
                    boundTick = (double)values[values.Count - 1];
                }
                // Example: lowest 0, step 2 and ticks up to 10. A maximum of 9.7 gives 9.7 / 10 =
                // 0.97, which is above the threshold, so 12 is appended; a maximum of 9.5 gives
                // 0.95, so nothing is added.
                if (boundTick - maximum > step && boundTick != 0.0)
                {
                    boundTick -= step;
                    if ((maximum - lowestValue) / (boundTick - lowestValue) <= 0.95238095238095233)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((maximum - lowestValue) / (boundTick - lowestValue) > 0.95238095238095233 && boundTick != 0.0)
                {
                    tick = MathHelper.ᜀ(boundTick + step, digits);
                    values.Add(tick);
                }
            }
            // The list is built ascending in this mode and reversed to keep the highest-first
            // order.
            values.Reverse();
        }
        else
        {
            // Zero is always a tick in this mode. The positive side is built and padded first,
            // then reversed, and the negative side is appended below it.
            double tick = 0.0;
            int digits = MathHelper.ᜂ(step);
            while (tick <= highestValue || tick - highestValue < step)
            {
                tick = MathHelper.ᜀ(tick, digits);
                values.Add(tick);
                tick += step;
            }
            if (autoMaximum)
            {
                double boundTick = -2147483648.0;
                if (values.Count > 0)
                {
                    boundTick = (double)values[values.Count - 1];
                }
                if (boundTick - maximum > step)
                {
                    boundTick -= step;
                    if ((maximum - minimum) / (boundTick - minimum) <= 0.95238095238095233)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((maximum - minimum) / (boundTick - minimum) > 0.95238095238095233)
                {
                    tick = MathHelper.ᜀ(boundTick + step, digits);
                    values.Add(tick);
                }
            }
            values.Reverse();
            // Negative ticks start one step below zero, so zero is not added twice.
            tick = 0.0 - step;
            while (tick >= lowestValue || lowestValue - tick < step)
            {
                tick = MathHelper.ᜀ(tick, digits);
                values.Add(tick);
                tick -= step;
            }
            if (autoMinimum)
            {
                double boundTick = 2147483647.0;
                if (values.Count > 0)
                {
                    boundTick = (double)values[values.Count - 1];
                }
                if (minimum - boundTick > step)
                {
                    boundTick += step;
                    if ((minimum - maximum) / (boundTick - maximum) <= 0.95238095238095233)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((minimum - maximum) / (boundTick - maximum) > 0.95238095238095233)
                {
                    tick = MathHelper.ᜀ(boundTick - step, digits);
                    values.Add(tick);
                }
            }
        }

        // The end trimming needs at least two ticks, and each removal requires more than three.
        if (values.Count < 2)
        {
            return;
        }
        // An automatic top tick a full step or more above the maximum is removed, unless it is
        // zero.
        if ((explicitNeeded || IsDelimiterToken(_Workbook))
            && (double)values[0] >= maximum + step
            && (double)values[0] != 0.0
            && autoMaximum
            && values.Count > 3)
        {
            values.RemoveAt(0);
        }
        // The same rule applies at the bottom against the minimum.
        if ((explicitNeeded || IsDelimiterToken(_Workbook))
            && (double)values[values.Count - 1] <= minimum - step
            && (double)values[values.Count - 1] != 0.0
            && autoMinimum
            && values.Count > 3)
        {
            values.RemoveAt(values.Count - 1);
        }
    }
}
