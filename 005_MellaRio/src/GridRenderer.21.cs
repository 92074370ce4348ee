/*
 * Works out grid line segments for one chart axis inside a pixel rectangle and records them on the
 * axis's minor and major grid-line collections through AddLine. DrawTicks first derives a
 * pixels-per-unit scale. For numeric or top/bottom axes the scale comes from the value range, or
 * from its log-scaled form. Otherwise it comes from a count of category or date units. It then
 * walks minor values from the lower bound up to the maximum, and then major values, skipping major
 * lines at plot-area edges or where a minor line already sits. Logarithmic axes use a separate
 * major pass that steps by decade.
 */
using System;
using System.Drawing;

internal partial struct GridRenderer {
    internal static void DrawTicks(RenderContext context, AxisRange range, Rectangle bounds, bool isValueAxis, DataSeries2 series) {
        // Nothing is recorded for an empty rectangle or when both grid-line sets are hidden.
        if (MathHelper.IsEmpty(bounds)) {
            return;
        }
        if (!range.MinorGridLines().IsVisible() && !range.MajorGridLines().IsVisible()) {
            return;
        }
        bool sideAxis = range.GetPosition() == CellKind4.Left || range.GetPosition() == CellKind4.Right;
        // Example: a value axis on the left gives true == true, so lines are horizontal and spaced
        // along the height. A value axis at the bottom gives false, so lines are vertical and
        // spaced along the width.
        bool horizontal = isValueAxis == sideAxis;
        int length = horizontal ? bounds.Height : bounds.Width;
        double scale = 0d;
        // Date stepping applies only to a time-oriented axis placed at the left or right.
        bool isDateAxis = range.GetOrientation() == Orientation3.Time && sideAxis;
        // maximum is the loop limit for both passes and may be pushed one unit further below.
        // Logarithmic axes do all of their arithmetic in log space.
        double maximum = range.IsLogarithmic() ? range.ToLogScale(range.GetMaximum()) : range.GetMaximum();
        double minorStep = range.IsLogarithmic() ? range.ToLogScale(range.GetMinorUnit()) : range.GetMinorUnit();
        double upper;
        double lower;
        // Numeric series and top/bottom axes map the continuous range directly. For example,
        // 0..100 across 400 pixels gives a scale of 4 pixels per unit.
        if (series.HasNumericValues() || !sideAxis) {
            upper = range.IsLogarithmic() ? range.ToLogScale(range.GetMaximum()) : range.GetMaximum();
            lower = range.IsLogarithmic() ? range.ToLogScale(range.GetMinimum()) : range.GetMinimum();
            scale = length / (upper - lower);
        }
        else {
            // Otherwise the bounds are truncated to whole category or date indices, and the scale
            // is pixels per slot.
            upper = (int)range.GetMaximum();
            lower = (int)range.GetMinimum();
            int units;
            if (isDateAxis) {
                // Between-category layouts and bar series reserve one extra slot so the last
                // category gets a full band. The maximum moves one date interval forward so a
                // closing line is drawn.
                if (range.GetAxis().GetLayout().IsBetweenCategories() || range.GetAxis().HasBarSeries()) {
                    units = DateDifference(range.GetBaseUnit(), (int)upper, (int)lower, range.GetAxis().IsDate1904()) + 1;
                    maximum = AddDateInterval(range.GetBaseUnit(), range.GetMinorUnitScale(), 1, (int)maximum, range.GetAxis().IsDate1904());
                }
                else {
                    units = DateDifference(range.GetBaseUnit(), (int)upper, (int)lower, range.GetAxis().IsDate1904());
                    // Forcing one unit avoids a division by zero when the minimum equals the
                    // maximum.
                    if (units == 0) {
                        units = 1;
                    }
                }
            }
            else {
                if (range.GetAxis().GetLayout().IsBetweenCategories() || range.GetAxis().HasBarSeries()) {
                    // Example: categories 1..4 laid out between categories give 4 units and a
                    // maximum of 5. On-category layout gives 3 units and leaves the maximum at 4.
                    units = (int)upper - (int)lower + 1;
                    maximum++;
                }
                else {
                    units = (int)upper - (int)lower;
                    if (units == 0) {
                        units = 1;
                    }
                }
            }
            scale = (double)length / (double)units;
        }

        // A positive step is required, otherwise minorValue would never advance and the loop would
        // not end.
        if (range.MinorGridLines().IsVisible() && minorStep > 0d) {
            double minorValue = lower;
            while (minorValue <= maximum) {
                double minorOffset;
                if (isDateAxis) {
                    // Date positions come from whole base units elapsed since lower, so values
                    // land on whole-unit offsets even when the calendar length of each step
                    // varies.
                    int minorElapsed = DateDifference(range.GetBaseUnit(), (int)minorValue, (int)lower, range.GetAxis().IsDate1904());
                    minorOffset = scale * minorElapsed;
                }
                else {
                    minorOffset = scale * (minorValue - lower);
                }
                // Lines exactly at lower or maximum are dropped when the plot-area border covers
                // the edges.
                bool minorAtEdge = range.GetAxis().GetPlotArea().GetBorder().CoversEdges() && (minorValue == lower || minorValue == maximum);
                if (!minorAtEdge) {
                    // Horizontal lines are measured upward from the bottom and vertical lines
                    // rightward from the left; a reversed axis measures from the opposite side.
                    if (horizontal) {
                        if (!range.IsReversed()) {
                            range.MinorGridLines().AddLine(bounds.X, (float)(bounds.Bottom - minorOffset), bounds.Right, (float)(bounds.Bottom - minorOffset));
                        }
                        else {
                            range.MinorGridLines().AddLine(bounds.X, (float)(bounds.Y + minorOffset), bounds.Right, (float)(bounds.Y + minorOffset));
                        }
                    }
                    else if (!range.IsReversed()) {
                        range.MinorGridLines().AddLine((float)(bounds.X + minorOffset), bounds.Y, (float)(bounds.X + minorOffset), bounds.Bottom);
                    }
                    else {
                        range.MinorGridLines().AddLine((float)(bounds.Right - minorOffset), bounds.Y, (float)(bounds.Right - minorOffset), bounds.Bottom);
                    }
                }
                if (isDateAxis) {
                    minorValue = AddDateInterval(range.GetBaseUnit(), range.GetMinorUnitScale(), (int)minorStep, (int)minorValue, range.GetAxis().IsDate1904());
                }
                else if (series.HasNumericValues() || !sideAxis) {
                    minorValue = MathHelper.Add(minorValue, minorStep);
                }
                else {
                    // Category axes advance by the step multiplied by the range's step factor;
                    // numeric ones advance through MathHelper.Add.
                    minorValue += minorStep * range.GetStepFactor();
                }
            }
        }

        if (!range.IsLogarithmic()) {
            double majorStep = range.GetMajorUnit();
            if (!range.MajorGridLines().IsVisible() || !(majorStep > 0d)) {
                return;
            }
            // On date axes this holds how many base units one minor step spans, measured from
            // lower. It is used below to spot major values that fall on a minor line.
            int unitsPerMinor = 0;
            if (isDateAxis) {
                int firstMinor = AddDateInterval(range.GetBaseUnit(), range.GetMinorUnitScale(), (int)minorStep, (int)lower, range.GetAxis().IsDate1904());
                unitsPerMinor = DateDifference(range.GetBaseUnit(), firstMinor, (int)lower, range.GetAxis().IsDate1904());
            }
            double majorValue = lower;
            while (majorValue <= maximum) {
                bool onMinorLine = false;
                double majorOffset;
                if (isDateAxis) {
                    int elapsed = DateDifference(range.GetBaseUnit(), (int)majorValue, (int)lower, range.GetAxis().IsDate1904());
                    majorOffset = scale * elapsed;
                    // A major date line is skipped when its elapsed units are a multiple of the
                    // minor spacing and minor lines are visible, so the same position is not
                    // recorded twice.
                    if (unitsPerMinor != 0 && elapsed % unitsPerMinor == 0 && range.MinorGridLines().IsVisible()) {
                        onMinorLine = true;
                    }
                }
                else {
                    majorOffset = scale * (majorValue - lower);
                    // Numeric case: with lower 0, minor step 5 and major step 10, each major
                    // offset is a multiple of 5, so no major line is recorded while minor lines
                    // are visible.
                    if (MathHelper.Subtract(majorValue, lower) % minorStep == 0d && range.MinorGridLines().IsVisible()) {
                        onMinorLine = true;
                    }
                }
                // In this pass, border visibility rather than edge coverage decides whether edge
                // lines are dropped.
                bool majorAtEdge = range.GetAxis().GetPlotArea().GetBorder().IsVisible() && (majorValue == lower || majorValue == maximum);
                if (!majorAtEdge && !onMinorLine) {
                    if (horizontal) {
                        if (!range.IsReversed()) {
                            range.MajorGridLines().AddLine(bounds.X, (float)(bounds.Bottom - majorOffset), bounds.Right, (float)(bounds.Bottom - majorOffset));
                        }
                        else {
                            range.MajorGridLines().AddLine(bounds.X, (float)(bounds.Y + majorOffset), bounds.Right, (float)(bounds.Y + majorOffset));
                        }
                    }
                    else if (!range.IsReversed()) {
                        range.MajorGridLines().AddLine((float)(bounds.X + majorOffset), bounds.Y, (float)(bounds.X + majorOffset), bounds.Bottom);
                    }
                    else {
                        range.MajorGridLines().AddLine((float)(bounds.Right - majorOffset), bounds.Y, (float)(bounds.Right - majorOffset), bounds.Bottom);
                    }
                }
                if (isDateAxis) {
                    majorValue = AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)majorStep, (int)majorValue, range.GetAxis().IsDate1904());
                }
                else if (series.HasNumericValues() || !sideAxis) {
                    majorValue = MathHelper.Add(majorValue, majorStep);
                }
                else {
                    majorValue += majorStep * range.GetStepFactor();
                }
            }
        }
        else {
            double majorUnit = range.GetMajorUnit();
            int exponent = MathHelper.Exponent(majorUnit);
            // logStep is the major unit converted to log space and is the amount by which each
            // decade advances.
            double logStep = range.IsLogarithmic() ? range.ToLogScale(majorUnit) : majorUnit;
            if (!range.MajorGridLines().IsVisible() || !(majorUnit > 0d)) {
                return;
            }
            double decade = lower;
            // The loop runs up to one step past maximum so the last decade still gets its factor
            // lines. Values beyond maximum are filtered inside.
            while (decade <= maximum + logStep) {
                for (int factor = 1; factor <= 10; factor++) {
                    // Each factor is raised to the exponent and multiplied by ten to the decade,
                    // then converted to log space. Example: exponent 1 and decade 2 give 100, 200
                    // … 1000 before conversion.
                    double tickValue = Math.Pow((double)factor, (double)exponent) * Math.Pow(10d, decade);
                    tickValue = range.ToLogScale(tickValue);
                    // The factor-1 line is kept only in the first decade; later decades start from
                    // factor 2.
                    if (factor == 1 && decade != lower) {
                        continue;
                    }
                    if (!(tickValue <= maximum)) {
                        continue;
                    }
                    // Offsets use the same scale and lower bound as the minor pass, so log lines
                    // line up with it.
                    double logOffset = scale * (tickValue - lower);
                    if (horizontal) {
                        if (!range.IsReversed()) {
                            range.MajorGridLines().AddLine(bounds.X, (float)(bounds.Bottom - logOffset), bounds.Right, (float)(bounds.Bottom - logOffset));
                        }
                        else {
                            range.MajorGridLines().AddLine(bounds.X, (float)(bounds.Y + logOffset), bounds.Right, (float)(bounds.Y + logOffset));
                        }
                    }
                    else if (!range.IsReversed()) {
                        range.MajorGridLines().AddLine((float)(bounds.X + logOffset), bounds.Y, (float)(bounds.X + logOffset), bounds.Bottom);
                    }
                    else {
                        range.MajorGridLines().AddLine((float)(bounds.Right - logOffset), bounds.Y, (float)(bounds.Right - logOffset), bounds.Bottom);
                    }
                }
                // Decades advance through MathHelper.Add by the log-space major unit.
                decade = MathHelper.Add(decade, logStep);
            }
        }
    }
}
