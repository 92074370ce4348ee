/*
 * Derives an axis's displayed minimum, maximum and major unit, plus an anchor code, from the data
 * extremes. Results go back through ref parameters and, when the scale's bounds are automatic,
 * into the scale through SetMinimum/SetMaximum. LayoutTicks first branches on whether the major
 * unit is automatic. It then branches on whether the data is all positive, all negative or spans
 * zero. When positive or negative data lies far from zero compared with its spread, the bound is
 * pulled toward the data instead of zero. A closing block applies user-fixed bounds and sets the
 * anchor, and only the automatic-unit path then hands the results to ComputeAxisTicks.
 */
using System;


internal partial struct AxisLayout {

    /// <summary>
    /// min, max, majorUnit and anchor are outputs, while dataMin and dataMax are inputs that may be
    /// replaced by scale values. anchor ends as 1 when the maximum is pinned (fixed or zero), 2
    /// when the minimum is, and 3 when neither is. Apart from being passed on to ComputeAxisTicks,
    /// lowerReference and upperReference are read only when both bounds are automatic and the
    /// crosses mode is Default or Maximum.
    /// </summary>
    private static void LayoutTicks(ref double max, ref double min, ref double dataMin, ref double dataMax, ref double majorUnit, ref int anchor, AxisScale scale, bool checkKind, double lowerReference, double upperReference, bool firstTickFlag, bool secondTickFlag) {
        // The rounded copies only decide whether the data is effectively a single value; all
        // arithmetic below uses the unrounded extremes.
        double roundedMax=DrawingHelper.RoundToSignificantDigits(dataMax, DrawingHelper.GetDisplayDigitCount(dataMax));
        double roundedMin=DrawingHelper.RoundToSignificantDigits(dataMin, DrawingHelper.GetDisplayDigitCount(dataMin));
        if(scale.IsMajorUnitAuto()) {
            double minStep;
            double minBound;
            double maxStep;
            double maxBound;
            // Seeds min, max and the unit from the nice ranges of each extreme, and the sign cases
            // below may overwrite them. min takes the lower and max the higher of data and bound,
            // so the seed never cuts off data.
            ComputeNiceRange(dataMin, out minStep, out minBound);
            ComputeNiceRange(dataMax, out maxStep, out maxBound);
            min=dataMin < minBound ? dataMin : minBound;
            max=dataMax > maxBound ? dataMax : maxBound;
            // The larger absolute step of the two extremes becomes the unit.
            if(Math.Abs(maxStep) > Math.Abs(minStep)) {
                majorUnit=Math.Abs(maxStep);
            }
            else {
                majorUnit=Math.Abs(minStep);
            }
            double range=DrawingHelper.SubtractRounded(dataMax, dataMin);
            int rangeDigits=DrawingHelper.GetDisplayDigitCount(range);
            // All-positive data. When the range has 15 or more display digits, this case also
            // requires the range scaled by 10^(digits-1) to exceed 2. The fixed-unit branch has no
            // such test.
            if(roundedMax != roundedMin && dataMax > 0 && dataMin > 0 && (rangeDigits < 15 || range * Math.Pow(10, rangeDigits - 1) > 2)) {
                double span=DrawingHelper.SubtractRounded(dataMax, dataMin);
                double step;
                double bound;
                ComputeNiceRange(span, out step, out bound);
                // A ratio of at least 5 means the data sits far from zero compared with its spread
                // (100..110 gives 10), so the axis starts near the data. Otherwise the else branch
                // pins the minimum to 0.
                if(dataMin / span >= 5) {
                    min=dataMin - bound / 2;
                    max=dataMin + bound;
                    majorUnit=Math.Abs(step);
                    double low=dataMin - majorUnit;
                    double high=dataMax + majorUnit;
                    // Counts unit steps across the data padded by one unit on each side, and
                    // coarsens the unit when that exceeds 10.
                    int count=(int)(DrawingHelper.SubtractRounded(high, low) / majorUnit);
                    if(count > 10) {
                        NormalizeToNiceStep(ref majorUnit);
                    }
                    int digits=DrawingHelper.GetDisplayDigitCount(majorUnit);
                    double start=0;
                    // For these display kinds, start is the last multiple of the unit, counted up
                    // from 0, that lies below dataMin minus 5% of the data range.
                    if(scale.GetOwner().GetKind() == TokenKind.Scientific
                        || scale.GetOwner().GetKind() == TokenKind.Currency
                        || scale.GetOwner().GetKind() == TokenKind.Percent
                        || scale.GetOwner().GetKind() == TokenKind.Fraction
                        || scale.GetOwner().GetKind() == TokenKind.Accounting
                        || scale.GetOwner().GetKind() == TokenKind.Date) {
                        double limit=dataMin - (dataMax - dataMin) * 0.05;
                        while(start < limit) {
                            // Rounding to the unit's display digits before each addition keeps
                            // floating-point drift from building up over many steps.
                            start=DrawingHelper.RoundToSignificantDigits(start, digits);
                            start=start + majorUnit;
                        }
                        start=start - majorUnit;
                    }
                    else {
                        // (3*dataMin - dataMax)/2 is dataMin less half the range, floored to a
                        // unit multiple. E.g. 100..110 with unit 2 gives (300-110)/4 = 47.5, which
                        // floors to 47 and gives start 94.
                        start=DrawingHelper.RoundToSignificantDigits(Math.Floor((3 * dataMin - dataMax) / (2 * majorUnit)) * majorUnit, digits);
                    }
                    if(scale.IsMinimumAuto() && scale.IsMaximumAuto()) {
                        if(scale.GetCrossesMode() == AlignmentMode3.Default || scale.GetCrossesMode() == AlignmentMode3.Maximum) {
                            // Raises start one unit at a time until it is within one unit of
                            // upperReference, stopping early if start is exactly zero.
                            while(DrawingHelper.SubtractRounded(upperReference, start) > majorUnit && start != 0) {
                                start=start + majorUnit;
                            }
                        }
                        // The computed start is stored only when neither bound is user-fixed.
                        scale.SetMinimum(start);
                        min=start;
                    }
                }
                else {
                    if(scale.IsMinimumAuto() && scale.IsMaximumAuto()) {
                        scale.SetMinimum(0);
                    }
                    min=0;
                }
            }
            else if(roundedMax != roundedMin && dataMax < 0 && dataMin < 0) {
                // All-negative data. span is negative here, so dataMin/span is positive and the
                // same far-from-zero ratio test applies.
                double span=dataMin - dataMax;
                double step;
                double bound;
                ComputeNiceRange(span, out step, out bound);
                if(dataMin / span >= 5) {
                    max=dataMax - bound / 2;
                    min=dataMax + bound;
                    majorUnit=Math.Abs(step);
                    if((dataMax - dataMin) / majorUnit >= 8) {
                        NormalizeToNiceStep(ref majorUnit);
                    }
                    int digits=DrawingHelper.GetDisplayDigitCount(majorUnit);
                    double end=0;
                    // end steps down from 0 until it is no more than three units above dataMax.
                    // E.g. dataMax -100 with unit 2 stops the loop at end -94.
                    while(end - 3 * majorUnit > dataMax) {
                        end=DrawingHelper.RoundToSignificantDigits(end, digits);
                        end=end - majorUnit;
                    }
                    if(scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                        if(scale.GetCrossesMode() == AlignmentMode3.Default || scale.GetCrossesMode() == AlignmentMode3.Maximum) {
                            // Mirrors the positive case by lowering end one unit at a time until
                            // it is within one unit of lowerReference, or until it is exactly
                            // zero.
                            while(DrawingHelper.SubtractRounded(end, lowerReference) > majorUnit && end != 0) {
                                end=end - majorUnit;
                            }
                        }
                        scale.SetMaximum(end);
                        max=end;
                    }
                }
                else {
                    if(scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                        scale.SetMaximum(0);
                    }
                    max=0;
                }
            }
            else if(roundedMax != roundedMin && dataMax > 0 && dataMin < 0) {
                double span=dataMax - dataMin;
                double step;
                double bound;
                ComputeNiceRange(span, out step, out bound);
                majorUnit=Math.Abs(step);
                if((dataMax - dataMin) / majorUnit > 8.5) {
                    NormalizeToNiceStep(ref majorUnit);
                }
            }

            // User-fixed bounds are applied last, so they override everything above. With both
            // bounds automatic, a zero extreme or single-value data of one sign pins that bound to
            // 0. If both extremes are 0, the second test runs last and anchor ends as 1.
            if(scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                anchor=3;
                if(dataMin == 0 || (dataMax == dataMin && dataMax > 0)) {
                    scale.SetMinimum(0);
                    anchor=2;
                    min=0;
                }
                if(dataMax == 0 || (dataMax == dataMin && dataMax < 0)) {
                    scale.SetMaximum(0);
                    anchor=1;
                    max=0;
                }
            }
            else if(!scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                anchor=1;
                max=scale.GetMaximum();
                dataMax=scale.GetMaximum();
            }
            else if(scale.IsMaximumAuto() && !scale.IsMinimumAuto()) {
                anchor=2;
                min=scale.GetMinimum();
                dataMin=scale.GetMinimum();
            }
            else {
                anchor=2;
                min=scale.GetMinimum();
                max=scale.GetMaximum();
                dataMin=scale.GetMinimum();
                dataMax=scale.GetMaximum();

                double fixedRange=DrawingHelper.SubtractRounded(dataMax, dataMin);
                double fixedStep;
                double fixedBound;
                // With both bounds fixed, the unit is the nice step of the fixed range, and unlike
                // the other cases it is not passed through Math.Abs.
                ComputeNiceRange(fixedRange, out fixedStep, out fixedBound);
                majorUnit=fixedStep;
            }

            // Ticks are computed only when checkKind is false or the owner's kind passes
            // IsNewlineKey.
            if(!checkKind || IsNewlineKey(scale.GetOwner().GetKind())) {
                ComputeAxisTicks(scale, min, max, ref majorUnit, anchor, lowerReference, upperReference, firstTickFlag, secondTickFlag);
            }
        }
        else {
            // Fixed major unit: the user's unit is kept and only the bounds move, and this path
            // never calls ComputeAxisTicks. Data straddling zero leaves min and max at the data
            // extremes.
            majorUnit=scale.GetMajorUnit();
            min=dataMin;
            max=dataMax;
            if(roundedMax != roundedMin && dataMax > 0 && dataMin > 0) {
                double span=dataMax - dataMin;
                double step;
                double bound;
                ComputeNiceRange(span, out step, out bound);
                if(dataMin / span >= 5) {
                    min=dataMin - bound / 2;
                    max=dataMin + bound;
                    // unit is the nice step used only to locate start, and the user's majorUnit is
                    // left unchanged.
                    double unit=Math.Abs(step);
                    int digits=DrawingHelper.GetDisplayDigitCount(unit);
                    double start=0;
                    if(scale.GetOwner().GetKind() == TokenKind.Scientific
                        || scale.GetOwner().GetKind() == TokenKind.Currency
                        || scale.GetOwner().GetKind() == TokenKind.Percent
                        || scale.GetOwner().GetKind() == TokenKind.Fraction
                        || scale.GetOwner().GetKind() == TokenKind.Accounting
                        || scale.GetOwner().GetKind() == TokenKind.Date) {
                        // For these kinds, min itself becomes dataMin minus 5% of the range, and
                        // start is the last unit multiple below it. For other kinds, start is the
                        // first multiple at or above dataMin - bound/2.
                        min=dataMin - (dataMax - dataMin) * 0.05;
                        while(start < min) {
                            start=DrawingHelper.RoundToSignificantDigits(start, digits);
                            start=start + unit;
                        }
                        start=start - unit;
                    }
                    else {
                        while(start < min) {
                            start=DrawingHelper.RoundToSignificantDigits(start, digits);
                            start=start + unit;
                        }
                    }
                    if(scale.IsMinimumAuto() && scale.IsMaximumAuto()) {
                        digits=DrawingHelper.GetDisplayDigitCount(majorUnit);
                        double tick=0;
                        // Snaps start down onto the user's unit: tick climbs from 0 past start,
                        // and one step back gives the largest multiple of majorUnit not above
                        // start. E.g. start 95 with majorUnit 10 stops tick at 100 and sets the
                        // minimum to 90.
                        while(tick <= start) {
                            tick=DrawingHelper.RoundToSignificantDigits(tick, digits);
                            tick=tick + majorUnit;
                        }
                        scale.SetMinimum(tick - majorUnit);
                        // dataMin is replaced as well, so the anchor checks below see the snapped
                        // bound.
                        dataMin=scale.GetMinimum();
                        min=scale.GetMinimum();
                    }
                }
                else {
                    if(scale.IsMinimumAuto() && scale.IsMaximumAuto()) {
                        scale.SetMinimum(0);
                        dataMin=scale.GetMinimum();
                    }
                    min=0;
                }
            }
            else if(roundedMax != roundedMin && dataMax < 0 && dataMin < 0) {
                double span=dataMin - dataMax;
                double step;
                double bound;
                ComputeNiceRange(span, out step, out bound);
                if(dataMin / span >= 5) {
                    max=dataMax - bound / 2;
                    min=dataMax + bound;
                    double unit=Math.Abs(step);
                    int digits=DrawingHelper.GetDisplayDigitCount(unit);
                    double end=0;
                    // end steps down by the nice unit to the first multiple at or below max.
                    while(end > max) {
                        end=DrawingHelper.RoundToSignificantDigits(end, digits);
                        end=end - unit;
                    }
                    if(scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                        digits=DrawingHelper.GetDisplayDigitCount(majorUnit);
                        double tick=0;
                        // Snaps end up onto the user's unit, giving the smallest multiple of
                        // majorUnit not below end. E.g. end -95 with majorUnit 10 stops tick at
                        // -100 and sets the maximum to -90.
                        while(tick >= end) {
                            tick=DrawingHelper.RoundToSignificantDigits(tick, digits);
                            tick=tick - majorUnit;
                        }
                        scale.SetMaximum(tick + majorUnit);
                        dataMax=scale.GetMaximum();
                        max=scale.GetMaximum();
                    }
                }
                else {
                    if(scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                        scale.SetMaximum(0);
                        dataMax=scale.GetMaximum();
                    }
                    max=0;
                }
            }

            // Uses the same anchor rules as the automatic-unit path but without the single-value
            // checks, and fixed bounds never alter the user's unit.
            if(scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                anchor=3;
                if(dataMin == 0) {
                    scale.SetMinimum(0);
                    anchor=2;
                    min=0;
                }
                if(dataMax == 0) {
                    scale.SetMaximum(0);
                    anchor=1;
                    max=0;
                }
            }
            else if(!scale.IsMaximumAuto() && scale.IsMinimumAuto()) {
                anchor=1;
                max=scale.GetMaximum();
                dataMax=scale.GetMaximum();
            }
            else if(scale.IsMaximumAuto() && !scale.IsMinimumAuto()) {
                anchor=2;
                min=scale.GetMinimum();
                dataMin=scale.GetMinimum();
            }
            else {
                anchor=2;
                min=scale.GetMinimum();
                max=scale.GetMaximum();
                dataMin=scale.GetMinimum();
                dataMax=scale.GetMaximum();
            }
        }
    }
    /// <summary>
    /// True for Decimal, Float and Integer kinds, or for any token whose IsNumeric reports true.
    /// </summary>
    private static bool IsNumberToken(Worksheet3 token) {
        if(token.GetKind() == TokenKind.Decimal || token.GetKind() == TokenKind.Float || token.GetKind() == TokenKind.Integer || token.IsNumeric()) {
            return true;
        }
        return false;
    }
}
