/*
 * Works out the axis bounds, the tick step and a mode code for one chart axis from a data minimum
 * and maximum. The results go back through ref parameters and, in some cases, into the LayoutNode
 * itself. LayoutSegments takes one of two paths depending on node.__n35135aaa6cc23891b40cb3f3().
 * When that returns false, the node's own step is kept and the method returns early. Otherwise a
 * step is derived with NormalizeToMantissa and the bounds are handed on to ComputeAxisScale. Both
 * paths treat all-positive or all-negative data lying far from zero differently from data near
 * zero.
 */
using System;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Each ref parameter is an output, and minValue and maxValue are also inputs that may be
    /// replaced by values read back from the node. innerMin, innerMax and the three option flags
    /// are only forwarded to ComputeAxisScale.
    /// </summary>
    private static void LayoutSegments(ref double upper, ref double lower, ref double minValue, ref double maxValue, ref double step, ref int mode, LayoutNode node, bool checkKind, double innerMin, double innerMax, bool optionA, bool optionB, bool optionC)
    {
        // roundedMax and roundedMin only decide whether the sign-specific adjustments run; if they
        // compare equal after awzz, those adjustments are skipped.
        double roundedMax = MathHelper3.awzz(maxValue, MathHelper3.axaf(maxValue));
        double roundedMin = MathHelper3.awzz(minValue, MathHelper3.axaf(minValue));

        // Fixed-step path: the node supplies step, and lower and upper start as the raw data
        // bounds.
        if (!node.__n35135aaa6cc23891b40cb3f3())
        {
            step = node.__n8527a891e224136950ff32ca();
            lower = minValue;
            upper = maxValue;

            if (roundedMax != roundedMin && maxValue > 0d && minValue > 0d)
            {
                double range = maxValue - minValue;
                double rangeStep, rangeOffset;
                NormalizeToMantissa(range, out rangeStep, out rangeOffset);
                // This ratio decides whether the axis keeps zero. Min 100 and max 110 give 100 /
                // 10 = 10, so the axis is fitted around the data. Min 10 and max 110 give about
                // 0.09, so lower becomes 0.
                if (minValue / range >= 5d)
                {
                    lower = minValue - rangeOffset / 2d;
                    upper = minValue + rangeOffset;
                    double tick = Math.Abs(rangeStep);
                    int digits = MathHelper3.axaf(tick);
                    double start = 0d;
                    // Walks up from 0 in tick increments, applying awzz on each pass, and stops at
                    // the first multiple at or above lower.
                    while (start < lower)
                    {
                        start = MathHelper3.awzz(start, digits);
                        start += tick;
                    }
                    if (node.__n670671cd97404156226e5079() && node.__n59e19706d51d39f66711c265())
                    {
                        digits = MathHelper3.axaf(step);
                        double current = 0d;
                        // Finds the last multiple of the node's step that is not above start. With
                        // start 96 and step 5, current stops at 100, so 95 is written to the node.
                        while (current <= start)
                        {
                            current = MathHelper3.awzz(current, digits);
                            current += step;
                        }
                        node.__n4e07408562bedb8b60ce05c1(current - step);
                        // The value is read back from the node rather than taken from what was
                        // passed, so minValue and lower follow whatever the node keeps.
                        minValue = node.__nf5ca38f748a1d6eaf726b8a4();
                        lower = node.__nf5ca38f748a1d6eaf726b8a4();
                    }
                }
                else
                {
                    if (node.__n670671cd97404156226e5079() && node.__n59e19706d51d39f66711c265())
                    {
                        node.__n4e07408562bedb8b60ce05c1(0d);
                        minValue = node.__nf5ca38f748a1d6eaf726b8a4();
                    }
                    lower = 0d;
                }
            }
            else if (roundedMax != roundedMin && maxValue < 0d && minValue < 0d)
            {
                // For negative data the range is taken as minValue minus maxValue, and the same
                // five-times test follows.
                double range = minValue - maxValue;
                double rangeStep, rangeOffset;
                NormalizeToMantissa(range, out rangeStep, out rangeOffset);
                if (minValue / range >= 5d)
                {
                    upper = maxValue - rangeOffset / 2d;
                    lower = maxValue + rangeOffset;
                    double tick = Math.Abs(rangeStep);
                    int digits = MathHelper3.axaf(tick);
                    double end = 0d;
                    // Mirrors the upward walk: descends from 0 to the first tick multiple at or
                    // below upper.
                    while (end > upper)
                    {
                        end = MathHelper3.awzz(end, digits);
                        end -= tick;
                    }
                    if (node.__n59e19706d51d39f66711c265() && node.__n670671cd97404156226e5079())
                    {
                        digits = MathHelper3.axaf(step);
                        double current = 0d;
                        // With end -96 and step 5, current stops at -100, so -95 goes to the node
                        // through opu and maxValue is read back from it.
                        while (current >= end)
                        {
                            current = MathHelper3.awzz(current, digits);
                            current -= step;
                        }
                        node.opu(current + step);
                        maxValue = node.__nb17ef6d19c7a5b1ee83b907c();
                        upper = node.__nb17ef6d19c7a5b1ee83b907c();
                    }
                }
                else
                {
                    if (node.__n59e19706d51d39f66711c265() && node.__n670671cd97404156226e5079())
                    {
                        node.opu(0d);
                        maxValue = node.__nb17ef6d19c7a5b1ee83b907c();
                    }
                    upper = 0d;
                }
            }

            // Mode is 3 when both flags hold. A zero minimum pins lower to 0 (mode 2) and a zero
            // maximum pins upper (mode 1). If both are zero, the later check wins with mode 1.
            if (node.__n59e19706d51d39f66711c265() && node.__n670671cd97404156226e5079())
            {
                mode = 3;
                if (minValue == 0d)
                {
                    node.__n4e07408562bedb8b60ce05c1(0d);
                    mode = 2;
                    lower = 0d;
                }
                if (maxValue == 0d)
                {
                    node.opu(0d);
                    mode = 1;
                    upper = 0d;
                }
            }
            else if (node.__n59e19706d51d39f66711c265())
            {
                mode = 2;
                lower = node.__nf5ca38f748a1d6eaf726b8a4();
                minValue = node.__nf5ca38f748a1d6eaf726b8a4();
            }
            else if (node.__n670671cd97404156226e5079())
            {
                mode = 1;
                upper = node.__nb17ef6d19c7a5b1ee83b907c();
                maxValue = node.__nb17ef6d19c7a5b1ee83b907c();
            }
            else
            {
                mode = 2;
                lower = node.__nf5ca38f748a1d6eaf726b8a4();
                upper = node.__nb17ef6d19c7a5b1ee83b907c();
                minValue = node.__nf5ca38f748a1d6eaf726b8a4();
                maxValue = node.__nb17ef6d19c7a5b1ee83b907c();
            }
            // This path returns before ComputeAxisScale, so only the derived-step path reaches
            // that call.
            return;
        }

        // Derived-step path: each bound is normalized on its own and the wider of data value and
        // normalized bound is kept. step becomes the larger magnitude of the two steps.
        double lowerStep, lowerBound, upperStep, upperBound;
        NormalizeToMantissa(minValue, out lowerStep, out lowerBound);
        NormalizeToMantissa(maxValue, out upperStep, out upperBound);
        lower = minValue < lowerBound ? minValue : lowerBound;
        upper = maxValue > upperBound ? maxValue : upperBound;
        step = Math.Abs(upperStep) > Math.Abs(lowerStep) ? Math.Abs(upperStep) : Math.Abs(lowerStep);

        if (roundedMax != roundedMin && maxValue > 0d && minValue > 0d)
        {
            // Here span comes from the two-argument axaf overload.
            double span = MathHelper3.axaf(maxValue, minValue);
            double spanStep, spanOffset;
            NormalizeToMantissa(span, out spanStep, out spanOffset);
            if (minValue / span >= 5d)
            {
                lower = minValue - spanOffset / 2d;
                upper = minValue + spanOffset;
                step = Math.Abs(spanStep);
                // When eight or more steps would cover the data, ScaleUpToRange changes step in
                // place before the snapped start uses it.
                if (MathHelper3.axaf(maxValue, minValue) / step >= 8d)
                    ScaleUpToRange(ref step);
                int digits = MathHelper3.axaf(step);
                // Places start half a span below minValue and snaps it down to a step multiple.
                // Min 100, max 110 and step 2 give floor(190 / 4) = 47, so 94 before awzz.
                double start = MathHelper3.awzz(Math.Floor((3d * minValue - maxValue) / (2d * step)) * step, digits);
                if (node.__n670671cd97404156226e5079() && node.__n59e19706d51d39f66711c265())
                {
                    node.__n4e07408562bedb8b60ce05c1(start);
                    lower = start;
                }
            }
            else
            {
                if (node.__n670671cd97404156226e5079() && node.__n59e19706d51d39f66711c265())
                    node.__n4e07408562bedb8b60ce05c1(0d);
                lower = 0d;
            }
        }
        else if (roundedMax != roundedMin && maxValue < 0d && minValue < 0d)
        {
            double span = minValue - maxValue;
            double spanStep, spanOffset;
            NormalizeToMantissa(span, out spanStep, out spanOffset);
            if (minValue / span >= 5d)
            {
                upper = maxValue - spanOffset / 2d;
                lower = maxValue + spanOffset;
                step = Math.Abs(spanStep);
                if ((maxValue - minValue) / step >= 8d)
                    ScaleUpToRange(ref step);
                int digits = MathHelper3.axaf(step);
                double end = 0d;
                // Descends from 0 until end is no more than three steps above maxValue; with
                // maxValue -100 and step 2 it stops at -94.
                while (end - 3d * step > maxValue)
                {
                    end = MathHelper3.awzz(end, digits);
                    end -= step;
                }
                if (node.__n59e19706d51d39f66711c265() && node.__n670671cd97404156226e5079())
                {
                    node.opu(end);
                    upper = end;
                }
            }
            else
            {
                if (node.__n59e19706d51d39f66711c265() && node.__n670671cd97404156226e5079())
                    node.opu(0d);
                upper = 0d;
            }
        }
        else if (roundedMax != roundedMin && maxValue > 0d && minValue < 0d)
        {
            double spanStep, spanOffset;
            // Mixed signs: only step is recomputed, from the full span, and the normalized bounds
            // stay. The threshold here is 8.5 rather than 8.
            NormalizeToMantissa(maxValue - minValue, out spanStep, out spanOffset);
            step = Math.Abs(spanStep);
            if ((maxValue - minValue) / step > 8.5)
                ScaleUpToRange(ref step);
        }

        if (node.__n59e19706d51d39f66711c265() && node.__n670671cd97404156226e5079())
        {
            mode = 3;
            // Besides a zero bound, equal positive min and max also pin lower to 0, and equal
            // negative ones pin upper.
            if (minValue == 0d || (maxValue == minValue && maxValue > 0d))
            {
                node.__n4e07408562bedb8b60ce05c1(0d);
                mode = 2;
                lower = 0d;
            }
            if (maxValue == 0d || (maxValue == minValue && maxValue < 0d))
            {
                node.opu(0d);
                mode = 1;
                upper = 0d;
            }
        }
        else if (node.__n59e19706d51d39f66711c265())
        {
            mode = 2;
            lower = node.__nf5ca38f748a1d6eaf726b8a4();
            minValue = node.__nf5ca38f748a1d6eaf726b8a4();
        }
        else if (node.__n670671cd97404156226e5079())
        {
            mode = 1;
            upper = node.__nb17ef6d19c7a5b1ee83b907c();
            maxValue = node.__nb17ef6d19c7a5b1ee83b907c();
        }
        else
        {
            mode = 2;
            lower = node.__nf5ca38f748a1d6eaf726b8a4();
            upper = node.__nb17ef6d19c7a5b1ee83b907c();
            minValue = node.__nf5ca38f748a1d6eaf726b8a4();
            maxValue = node.__nb17ef6d19c7a5b1ee83b907c();
            // With neither flag set, step is recomputed from the node's bounds and replaces the
            // value chosen above.
            double mantissaStep, mantissaOffset;
            NormalizeToMantissa(MathHelper3.axaf(maxValue, minValue), out mantissaStep, out mantissaOffset);
            step = mantissaStep;
        }

        // lower and upper are passed by value, so only step can come back changed. The call is
        // skipped when checkKind holds and IsLineBreakKind rejects the kind taken from node.opz().
        if (!checkKind || IsLineBreakKind(node.opz().__n6b51d431df5d7f141cbececc()))
            ComputeAxisScale(node, lower, upper, ref step, mode, innerMin, innerMax, optionA, optionB, optionC);
    }

    private static bool IsNumericStart(ChartSeries series)
    {
        CellKind4 kind = series.__n6b51d431df5d7f141cbececc();
        // Kinds 4 and 5 are rejected before agbl() is consulted, so they give false even when
        // agbl() would be true. Any other kind gives true through agbl() or by being 57, 58 or 59.
        if (kind == (CellKind4)5 || kind == (CellKind4)4)
            return false;
        return series.agbl() || kind == (CellKind4)57 || kind == (CellKind4)59 || kind == (CellKind4)58;
    }
}
