/*
 * Works out a numeric axis scale for a chart from a data minimum and maximum, and writes the axis
 * bounds, a major unit and a mode number back through ref parameters. ComputeScale takes one of
 * two paths, chosen by a flag read from the ValueRange. One path takes the major unit from the
 * range and returns early. The other derives the unit from hle results and ends by passing the
 * finished bounds to ComputeTickStep. Both paths branch on the sign of the data and on how far it
 * lies from zero, and both may write new bounds into the range, so the range is shared, mutable
 * state. When checkToken is set, IsSkippableToken decides from a ChartModel2's token kind whether
 * that final tick step runs.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// The first six parameters are read and written in place. The three tickOption/tickFlag values
    /// are only passed on to ComputeTickStep.
    /// </summary>
    private static void ComputeScale(ref double axisMax, ref double axisMin, ref double dataMin, ref double dataMax, ref double majorUnit, ref int fixedMode, ValueRange range, bool checkToken, double tickOption1, double tickOption2, bool tickFlag1, bool tickFlag2, bool tickFlag3)
    {
        // When roundedMax equals roundedMin (see the checks at 20 and 157), all sign-based
        // adjustment is skipped, and only the fixed-mode block below sets the result.
        double roundedMax = MathHelper2.ayir(dataMax, MathHelper2.ayix(dataMax));
        double roundedMin = MathHelper2.ayir(dataMin, MathHelper2.ayix(dataMin));
        double spanUnit, spanBound;

        // This path keeps the range's own major unit and exits at 140, so ComputeTickStep is never
        // reached from here.
        if (!range.__n35135aaa6cc23891b40cb3f3())
        {
            majorUnit = range.__n8527a891e224136950ff32ca();
            axisMin = dataMin;
            axisMax = dataMax;
            if (roundedMax != roundedMin)
            {
                if (dataMax > 0 && dataMin > 0)
                {
                    double span = dataMax - dataMin;
                    hle(span, out spanUnit, out spanBound);
                    // A ratio of 5 or more means the data sits far from zero compared with its
                    // spread, so the axis is not stretched down to zero. For example, dataMin 100
                    // and dataMax 110 give span 10 and a ratio of 10.
                    if (dataMin / span >= 5)
                    {
                        axisMin = dataMin - spanBound / 2;
                        axisMax = dataMin + spanBound;
                        double step = Math.Abs(spanUnit);
                        int digits = MathHelper2.ayix(step);
                        double start = 0;
                        // Counts up from 0 in steps of step until reaching axisMin, which leaves
                        // start at the first step multiple at or above axisMin. If axisMin is 0 or
                        // less, the loop does not run and start stays 0.
                        while (start < axisMin)
                        {
                            start = MathHelper2.ayir(start, digits);
                            start = start + step;
                        }
                        if (range.__n670671cd97404156226e5079() && range.__n59e19706d51d39f66711c265())
                        {
                            int unitDigits = MathHelper2.ayix(majorUnit);
                            double value = 0;
                            // Stops at the first multiple of majorUnit that is strictly above
                            // start, so value - majorUnit is the largest multiple at or below
                            // start. For example, start 95 and majorUnit 10 end with value 100,
                            // and 90 is stored.
                            while (value <= start)
                            {
                                value = MathHelper2.ayir(value, unitDigits);
                                value = value + majorUnit;
                            }
                            range.__nef2d127de37b942baad06145(value - majorUnit);
                            dataMin = range.__nf5ca38f748a1d6eaf726b8a4();
                            axisMin = range.__nf5ca38f748a1d6eaf726b8a4();
                        }
                    }
                    else
                    {
                        if (range.__n670671cd97404156226e5079() && range.__n59e19706d51d39f66711c265())
                        {
                            range.__nef2d127de37b942baad06145(0);
                            dataMin = range.__nf5ca38f748a1d6eaf726b8a4();
                        }
                        axisMin = 0;
                    }
                }
                else if (dataMax < 0 && dataMin < 0)
                {
                    // For two negative values, span is negative, so dataMin / span is positive.
                    // For example, -110 and -100 give span -10 and a ratio of 11.
                    double span = dataMin - dataMax;
                    hle(span, out spanUnit, out spanBound);
                    if (dataMin / span >= 5)
                    {
                        axisMax = dataMax - spanBound / 2;
                        axisMin = dataMax + spanBound;
                        double step = Math.Abs(spanUnit);
                        int digits = MathHelper2.ayix(step);
                        double end = 0;
                        // This mirrors the positive case. It counts down from 0 to the first step
                        // multiple at or below axisMax.
                        while (end > axisMax)
                        {
                            end = MathHelper2.ayir(end, digits);
                            end = end - step;
                        }
                        if (range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
                        {
                            int unitDigits = MathHelper2.ayix(majorUnit);
                            double value = 0;
                            while (value >= end)
                            {
                                value = MathHelper2.ayir(value, unitDigits);
                                value = value - majorUnit;
                            }
                            range.__n4e07408562bedb8b60ce05c1(value + majorUnit);
                            dataMax = range.__nb17ef6d19c7a5b1ee83b907c();
                            axisMax = range.__nb17ef6d19c7a5b1ee83b907c();
                        }
                    }
                    else
                    {
                        if (range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
                        {
                            range.__n4e07408562bedb8b60ce05c1(0);
                            dataMax = range.__nb17ef6d19c7a5b1ee83b907c();
                        }
                        axisMax = 0;
                    }
                }
            }

            // fixedMode ends as 3, 2 or 1. A zero dataMin gives 2, and a zero dataMax gives 1. If
            // both are zero, the second check overwrites the first, and the result is 1.
            if (range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
            {
                fixedMode = 3;
                if (dataMin == 0)
                {
                    range.__nef2d127de37b942baad06145(0);
                    fixedMode = 2;
                    axisMin = 0;
                }
                if (dataMax == 0)
                {
                    range.__n4e07408562bedb8b60ce05c1(0);
                    fixedMode = 1;
                    axisMax = 0;
                }
            }
            else if (range.__n59e19706d51d39f66711c265())
            {
                fixedMode = 2;
                axisMin = range.__nf5ca38f748a1d6eaf726b8a4();
                dataMin = range.__nf5ca38f748a1d6eaf726b8a4();
            }
            else if (range.__n670671cd97404156226e5079())
            {
                fixedMode = 1;
                axisMax = range.__nb17ef6d19c7a5b1ee83b907c();
                dataMax = range.__nb17ef6d19c7a5b1ee83b907c();
            }
            else
            {
                fixedMode = 2;
                axisMin = range.__nf5ca38f748a1d6eaf726b8a4();
                axisMax = range.__nb17ef6d19c7a5b1ee83b907c();
                dataMin = range.__nf5ca38f748a1d6eaf726b8a4();
                dataMax = range.__nb17ef6d19c7a5b1ee83b907c();
            }
            return;
        }

        // The axis bounds widen only outward. Each takes whichever of the raw value and its hle
        // bound lies farther out. The major unit is the larger of the two unit magnitudes.
        double minUnit, minBound, maxUnit, maxBound;
        hle(dataMin, out minUnit, out minBound);
        hle(dataMax, out maxUnit, out maxBound);
        axisMin = dataMin < minBound ? dataMin : minBound;
        axisMax = dataMax > maxBound ? dataMax : maxBound;
        if (Math.Abs(maxUnit) > Math.Abs(minUnit))
        {
            majorUnit = Math.Abs(maxUnit);
        }
        else
        {
            majorUnit = Math.Abs(minUnit);
        }

        if (roundedMax != roundedMin)
        {
            if (dataMax > 0 && dataMin > 0)
            {
                double span = MathHelper2.ayix(dataMax, dataMin);
                hle(span, out spanUnit, out spanBound);
                if (dataMin / span >= 5)
                {
                    axisMin = dataMin - spanBound / 2;
                    axisMax = dataMin + spanBound;
                    majorUnit = Math.Abs(spanUnit);
                    // If the span holds 8 or more units, majorUnit is passed through hle(ref) once
                    // more.
                    if (MathHelper2.ayix(dataMax, dataMin) / majorUnit >= 8)
                    {
                        hle(ref majorUnit);
                    }
                    int digits = MathHelper2.ayix(majorUnit);
                    // (3*dataMin - dataMax)/2 equals dataMin minus half the span, so start is the
                    // largest multiple of majorUnit at or below that point. For example, 100, 110
                    // and unit 2 give floor(190/4)=47, and 47*2=94.
                    double start = MathHelper2.ayir(Math.Floor((3 * dataMin - dataMax) / (2 * majorUnit)) * majorUnit, digits);
                    if (range.__n670671cd97404156226e5079() && range.__n59e19706d51d39f66711c265())
                    {
                        range.__nef2d127de37b942baad06145(start);
                        axisMin = start;
                    }
                }
                else
                {
                    if (range.__n670671cd97404156226e5079() && range.__n59e19706d51d39f66711c265())
                    {
                        range.__nef2d127de37b942baad06145(0);
                    }
                    axisMin = 0;
                }
            }
            else if (dataMax < 0 && dataMin < 0)
            {
                double span = dataMin - dataMax;
                hle(span, out spanUnit, out spanBound);
                if (dataMin / span >= 5)
                {
                    axisMax = dataMax - spanBound / 2;
                    axisMin = dataMax + spanBound;
                    majorUnit = Math.Abs(spanUnit);
                    if ((dataMax - dataMin) / majorUnit >= 8)
                    {
                        hle(ref majorUnit);
                    }
                    int digits = MathHelper2.ayix(majorUnit);
                    double end = 0;
                    // Steps down from 0 until end is within three units above dataMax. For
                    // example, dataMax -100 and unit 5 stop at -85, because -85 - 15 = -100 is not
                    // greater than -100.
                    while (end - 3 * majorUnit > dataMax)
                    {
                        end = MathHelper2.ayir(end, digits);
                        end = end - majorUnit;
                    }
                    if (range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
                    {
                        range.__n4e07408562bedb8b60ce05c1(end);
                        axisMax = end;
                    }
                }
                else
                {
                    if (range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
                    {
                        range.__n4e07408562bedb8b60ce05c1(0);
                    }
                    axisMax = 0;
                }
            }
            else if (dataMax > 0 && dataMin < 0)
            {
                double span = dataMax - dataMin;
                hle(span, out spanUnit, out spanBound);
                majorUnit = Math.Abs(spanUnit);
                if ((dataMax - dataMin) / majorUnit > 8.5)
                {
                    hle(ref majorUnit);
                }
            }
        }

        if (range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
        {
            fixedMode = 3;
            // A flat positive series (dataMax equal to dataMin, above zero) also pins the minimum
            // to 0. A flat negative series pins the maximum to 0 at 245.
            if (dataMin == 0 || (dataMax == dataMin && dataMax > 0))
            {
                range.__nef2d127de37b942baad06145(0);
                fixedMode = 2;
                axisMin = 0;
            }
            if (dataMax == 0 || (dataMax == dataMin && dataMax < 0))
            {
                range.__n4e07408562bedb8b60ce05c1(0);
                fixedMode = 1;
                axisMax = 0;
            }
        }
        else if (range.__n59e19706d51d39f66711c265())
        {
            fixedMode = 2;
            axisMin = range.__nf5ca38f748a1d6eaf726b8a4();
            dataMin = range.__nf5ca38f748a1d6eaf726b8a4();
        }
        else if (range.__n670671cd97404156226e5079())
        {
            fixedMode = 1;
            axisMax = range.__nb17ef6d19c7a5b1ee83b907c();
            dataMax = range.__nb17ef6d19c7a5b1ee83b907c();
        }
        else
        {
            // With neither range check true, both axis and data take the range's stored bounds.
            // The major unit is then recomputed from their span through hle, which replaces the
            // value found above.
            fixedMode = 2;
            axisMin = range.__nf5ca38f748a1d6eaf726b8a4();
            axisMax = range.__nb17ef6d19c7a5b1ee83b907c();
            dataMin = range.__nf5ca38f748a1d6eaf726b8a4();
            dataMax = range.__nb17ef6d19c7a5b1ee83b907c();
            double fixedSpan = MathHelper2.ayix(dataMax, dataMin);
            double fixedUnit, fixedBound;
            hle(fixedSpan, out fixedUnit, out fixedBound);
            majorUnit = fixedUnit;
        }

        // ComputeTickStep runs when checkToken is false, or when the model reached through
        // range.ozg() passes IsSkippableToken.
        if (!checkToken || IsSkippableToken(range.ozg().__n6b51d431df5d7f141cbececc()))
        {
            ComputeTickStep(range, axisMin, axisMax, ref majorUnit, fixedMode, tickOption1, tickOption2, tickFlag1, tickFlag2, tickFlag3);
        }
    }

    /// <summary>
    /// Kinds 5 and 4 return false before ahce is consulted. Otherwise a true ahce result, or a kind
    /// of 57, 58 or 59, gives true, and every other kind gives false.
    /// </summary>
    private static bool IsSkippableToken(ChartModel2 model)
    {
        TokenKind kind = model.__n6b51d431df5d7f141cbececc();
        if (kind == (TokenKind)5 || kind == (TokenKind)4)
        {
            return false;
        }
        if (model.ahce())
        {
            return true;
        }
        return model.__n6b51d431df5d7f141cbececc() == (TokenKind)57
            || model.__n6b51d431df5d7f141cbececc() == (TokenKind)59
            || model.__n6b51d431df5d7f141cbececc() == (TokenKind)58;
    }
}
