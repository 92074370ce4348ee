/*
 * Computes lower and upper bounds, a step size and a mode code for a numeric range from its data
 * minimum and maximum, returning them all through ref parameters and writing some bounds back to
 * the series. A series check picks one of two paths: one keeps the series' own step and returns
 * early, and the other derives the step with NormalizeToDecimalRange and ScaleUpToDigit and may
 * end by calling AdjustAxisRange. Both paths handle all-positive and all-negative ranges alike:
 * when the magnitude of dataMin is at least five times the spread, the bounds are moved away from
 * zero; otherwise zero becomes a bound. IsNumberStart separately classifies a model's current
 * token kind.
 */
using System;

internal partial class AxisTickCalculator
{
    /// <summary>
    /// dataMin and dataMax come in as the data extremes and may be overwritten with values read
    /// back from the series, so the caller sees the adjusted range. Every path sets mode to 1, 2 or
    /// 3. Only the second path can reach AdjustAxisRange, because every exit of the first path
    /// returns before it.
    /// </summary>
    private static void ComputeLayout(ref double max, ref double min, ref double dataMin, ref double dataMax, ref double majorUnit, ref int mode, ChartSeries2 series, bool requirePair, double lowerHint, double upperHint, bool optionA, bool optionB, bool optionC)
    {
        // These two values are only compared with each other. Extremes that become equal after
        // MathHelper.ayjm therefore skip every spread-based branch.
        double roundedMax = MathHelper.ayjm(dataMax, MathHelper.ayjs(dataMax));
        double roundedMin = MathHelper.ayjm(dataMin, MathHelper.ayjs(dataMin));

        // When this call returns false, the step comes from the series and only the bounds are
        // placed here.
        if (!series.__n35135aaa6cc23891b40cb3f3())
        {
            majorUnit = series.__n8527a891e224136950ff32ca();
            min = dataMin;
            max = dataMax;

            // Both extremes are positive. The ratio test picks between an offset range and a zero
            // floor. For example, dataMin 100 and dataMax 110 give span 10 and ratio 10, so the
            // lower bound moves off zero. dataMin 20 and dataMax 30 give ratio 2, so min becomes
            // 0.
            if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
            {
                double span = dataMax - dataMin;
                double spanUnit;
                double spanExtent;
                NormalizeToDecimalRange(span, out spanUnit, out spanExtent);
                if (dataMin / span >= 5.0)
                {
                    // The bounds use the normalized spanExtent, not the raw span: half an extent
                    // below dataMin and one full extent above it.
                    min = dataMin - spanExtent / 2.0;
                    max = dataMin + spanExtent;
                    double unit = Math.Abs(spanUnit);
                    int unitDigits = MathHelper.ayjs(unit);
                    double low = 0.0;
                    // Walks up from zero in steps of unit until low reaches min. A min at or below
                    // zero leaves low at 0.
                    while (low < min)
                    {
                        low = MathHelper.ayjm(low, unitDigits);
                        low += unit;
                    }
                    if (series.__n670671cd97404156226e5079() && series.__n59e19706d51d39f66711c265())
                    {
                        int stepDigits = MathHelper.ayjs(majorUnit);
                        double start = 0.0;
                        // Steps by majorUnit until start passes low, so start - majorUnit is the
                        // last step at or below low. That value is written to the series, and both
                        // dataMin and min are read back afterwards.
                        while (start <= low)
                        {
                            start = MathHelper.ayjm(start, stepDigits);
                            start += majorUnit;
                        }
                        series.__nef2d127de37b942baad06145(start - majorUnit);
                        dataMin = series.__nf5ca38f748a1d6eaf726b8a4();
                        min = series.__nf5ca38f748a1d6eaf726b8a4();
                    }
                }
                else
                {
                    // The data is close to zero relative to its spread. Zero is written to the
                    // series only when both series checks hold, but min is set to 0 either way.
                    if (series.__n670671cd97404156226e5079() && series.__n59e19706d51d39f66711c265())
                    {
                        series.__nef2d127de37b942baad06145(0.0);
                        dataMin = series.__nf5ca38f748a1d6eaf726b8a4();
                    }
                    min = 0.0;
                }
            }
            else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
            {
                double span = dataMin - dataMax;
                double spanUnit;
                double spanExtent;
                NormalizeToDecimalRange(span, out spanUnit, out spanExtent);
                if (dataMin / span >= 5.0)
                {
                    max = dataMax - spanExtent / 2.0;
                    min = dataMax + spanExtent;
                    double unit = Math.Abs(spanUnit);
                    int unitDigits = MathHelper.ayjs(unit);
                    double high = 0.0;
                    // Walks down from zero by unit while high is above max. A max at or above zero
                    // leaves high at 0.
                    while (high > max)
                    {
                        high = MathHelper.ayjm(high, unitDigits);
                        high -= unit;
                    }
                    if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
                    {
                        int stepDigits = MathHelper.ayjs(majorUnit);
                        double end = 0.0;
                        // end stops once it is below high, so end + majorUnit is the last step at
                        // or above high. That value becomes the upper bound written to the series.
                        while (end >= high)
                        {
                            end = MathHelper.ayjm(end, stepDigits);
                            end -= majorUnit;
                        }
                        series.__n4e07408562bedb8b60ce05c1(end + majorUnit);
                        dataMax = series.__nb17ef6d19c7a5b1ee83b907c();
                        max = series.__nb17ef6d19c7a5b1ee83b907c();
                    }
                }
                else
                {
                    if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
                    {
                        series.__n4e07408562bedb8b60ce05c1(0.0);
                        dataMax = series.__nb17ef6d19c7a5b1ee83b907c();
                    }
                    max = 0.0;
                }
            }

            // When both series checks hold, mode is 3. It drops to 2 if dataMin is zero and to 1
            // if dataMax is zero. If both are zero, the later check wins and mode ends as 1.
            if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
            {
                mode = 3;
                if (dataMin == 0.0)
                {
                    series.__nef2d127de37b942baad06145(0.0);
                    mode = 2;
                    min = 0.0;
                }
                if (dataMax == 0.0)
                {
                    series.__n4e07408562bedb8b60ce05c1(0.0);
                    mode = 1;
                    max = 0.0;
                }
                return;
            }
            // Only the second check holds: mode is 1, and the upper bound and dataMax are replaced
            // by the series value.
            if (!series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
            {
                mode = 1;
                max = series.__nb17ef6d19c7a5b1ee83b907c();
                dataMax = series.__nb17ef6d19c7a5b1ee83b907c();
                return;
            }
            if (series.__n59e19706d51d39f66711c265() && !series.__n670671cd97404156226e5079())
            {
                mode = 2;
                min = series.__nf5ca38f748a1d6eaf726b8a4();
                dataMin = series.__nf5ca38f748a1d6eaf726b8a4();
                return;
            }
            // Neither check holds: both bounds come from the series, and majorUnit keeps the value
            // read from the series at the start of this block.
            mode = 2;
            min = series.__nf5ca38f748a1d6eaf726b8a4();
            max = series.__nb17ef6d19c7a5b1ee83b907c();
            dataMin = series.__nf5ca38f748a1d6eaf726b8a4();
            dataMax = series.__nb17ef6d19c7a5b1ee83b907c();
            return;
        }

        // Each extreme is normalized on its own. min takes the lower of dataMin and its bound, max
        // takes the higher of dataMax and its bound, and majorUnit takes the larger unit
        // magnitude. These values stand whenever no case below replaces them, for example when the
        // rounded extremes are equal.
        double minUnit;
        double minBound;
        double maxUnit;
        double maxBound;
        NormalizeToDecimalRange(dataMin, out minUnit, out minBound);
        NormalizeToDecimalRange(dataMax, out maxUnit, out maxBound);
        min = dataMin < minBound ? dataMin : minBound;
        max = dataMax > maxBound ? dataMax : maxBound;
        majorUnit = Math.Abs(maxUnit) > Math.Abs(minUnit) ? Math.Abs(maxUnit) : Math.Abs(minUnit);

        if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
        {
            double span = MathHelper.ayjs(dataMax, dataMin);
            double spanUnit;
            double spanExtent;
            NormalizeToDecimalRange(span, out spanUnit, out spanExtent);
            if (dataMin / span >= 5.0)
            {
                min = dataMin - spanExtent / 2.0;
                max = dataMin + spanExtent;
                majorUnit = Math.Abs(spanUnit);
                // A spread covering eight or more steps passes the step to ScaleUpToDigit. The
                // mixed-sign case below uses a strict 8.5 instead.
                if (MathHelper.ayjs(dataMax, dataMin) / majorUnit >= 8.0)
                {
                    ScaleUpToDigit(ref majorUnit);
                }
                int unitDigits = MathHelper.ayjs(majorUnit);
                // For example, with dataMin 100, dataMax 110 and majorUnit 2: (300 - 110) / 4 =
                // 47.5, floored to 47, times 2 gives 94. In general this is dataMin minus half the
                // spread, floored to a multiple of majorUnit before MathHelper.ayjm is applied.
                double start = MathHelper.ayjm(Math.Floor((3.0 * dataMin - dataMax) / (2.0 * majorUnit)) * majorUnit, unitDigits);
                if (series.__n670671cd97404156226e5079() && series.__n59e19706d51d39f66711c265())
                {
                    series.__nef2d127de37b942baad06145(start);
                    min = start;
                }
            }
            else
            {
                if (series.__n670671cd97404156226e5079() && series.__n59e19706d51d39f66711c265())
                {
                    series.__nef2d127de37b942baad06145(0.0);
                }
                min = 0.0;
            }
        }
        else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
        {
            double span = dataMin - dataMax;
            double spanUnit;
            double spanExtent;
            NormalizeToDecimalRange(span, out spanUnit, out spanExtent);
            if (dataMin / span >= 5.0)
            {
                max = dataMax - spanExtent / 2.0;
                min = dataMax + spanExtent;
                majorUnit = Math.Abs(spanUnit);
                if ((dataMax - dataMin) / majorUnit >= 8.0)
                {
                    ScaleUpToDigit(ref majorUnit);
                }
                int unitDigits = MathHelper.ayjs(majorUnit);
                double top = 0.0;
                // Walks down from zero until top is no more than three steps above dataMax. For
                // example, with dataMax -100 and majorUnit 5, the loop runs while top > -85 and
                // stops at -85 when the steps are exact.
                while (top - 3.0 * majorUnit > dataMax)
                {
                    top = MathHelper.ayjm(top, unitDigits);
                    top -= majorUnit;
                }
                if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
                {
                    series.__n4e07408562bedb8b60ce05c1(top);
                    max = top;
                }
            }
            else
            {
                if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
                {
                    series.__n4e07408562bedb8b60ce05c1(0.0);
                }
                max = 0.0;
            }
        }
        else if (roundedMax != roundedMin && dataMax > 0.0 && dataMin < 0.0)
        {
            // Mixed signs: the bounds from the separate normalization are kept, and only the step
            // is recomputed from the full spread.
            double span = dataMax - dataMin;
            double spanUnit;
            double spanExtent;
            NormalizeToDecimalRange(span, out spanUnit, out spanExtent);
            majorUnit = Math.Abs(spanUnit);
            if ((dataMax - dataMin) / majorUnit > 8.5)
            {
                ScaleUpToDigit(ref majorUnit);
            }
        }

        if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
        {
            mode = 3;
            // A single positive value (dataMax equal to dataMin) also pins the lower bound to
            // zero. The matching check below pins the upper bound for a single negative value.
            if (dataMin == 0.0 || (dataMax == dataMin && dataMax > 0.0))
            {
                series.__nef2d127de37b942baad06145(0.0);
                mode = 2;
                min = 0.0;
            }
            if (dataMax == 0.0 || (dataMax == dataMin && dataMax < 0.0))
            {
                series.__n4e07408562bedb8b60ce05c1(0.0);
                mode = 1;
                max = 0.0;
            }
        }
        else if (!series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
        {
            mode = 1;
            max = series.__nb17ef6d19c7a5b1ee83b907c();
            dataMax = series.__nb17ef6d19c7a5b1ee83b907c();
        }
        else if (series.__n59e19706d51d39f66711c265() && !series.__n670671cd97404156226e5079())
        {
            mode = 2;
            min = series.__nf5ca38f748a1d6eaf726b8a4();
            dataMin = series.__nf5ca38f748a1d6eaf726b8a4();
        }
        else
        {
            mode = 2;
            min = series.__nf5ca38f748a1d6eaf726b8a4();
            max = series.__nb17ef6d19c7a5b1ee83b907c();
            dataMin = series.__nf5ca38f748a1d6eaf726b8a4();
            dataMax = series.__nb17ef6d19c7a5b1ee83b907c();
            double span = MathHelper.ayjs(dataMax, dataMin);
            double spanUnit;
            double spanExtent;
            NormalizeToDecimalRange(span, out spanUnit, out spanExtent);
            // Unlike every other case, this one takes spanUnit without Math.Abs.
            majorUnit = spanUnit;
        }

        // AdjustAxisRange receives the final min, max and mode. majorUnit is passed by ref, so the
        // step can still change there. The call runs when requirePair is false, or when
        // IsSpecialPair accepts the value from series.pab().
        if (!requirePair || IsSpecialPair(series.pab().__n6b51d431df5d7f141cbececc()))
        {
            AdjustAxisRange(series, min, max, ref majorUnit, mode, lowerHint, upperHint, optionA, optionB, optionC);
        }
    }

    private static bool IsNumberStart(ChartModel4 model)
    {
        // Text and Space are rejected before model.ahcz() is consulted, so ahcz cannot make those
        // kinds return true. After ahcz, Digit, Sign and DecimalSeparator are accepted, and every
        // other kind returns false.
        if (model.__n6b51d431df5d7f141cbececc() == TokenKind.Text)
        {
            return false;
        }
        if (model.__n6b51d431df5d7f141cbececc() == TokenKind.Space)
        {
            return false;
        }
        if (model.ahcz())
        {
            return true;
        }
        if (model.__n6b51d431df5d7f141cbececc() == TokenKind.Digit)
        {
            return true;
        }
        if (model.__n6b51d431df5d7f141cbececc() == TokenKind.Sign)
        {
            return true;
        }
        return model.__n6b51d431df5d7f141cbececc() == TokenKind.DecimalSeparator;
    }
}
