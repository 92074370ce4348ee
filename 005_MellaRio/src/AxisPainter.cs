/*
 * Computes where an axis's grid lines fall inside a plot rectangle and hands each line's endpoints
 * to the axis's line targets. ResolveGridStep maps the axis range onto the rectangle's pixel
 * length to get a pixels-per-unit scale. It then walks major steps, and then either power-of-ten
 * minor values or evenly stepped minor values, stepping by dates, category slots or plain numbers.
 * GetGridLineEnds turns each offset into a line that spans the rectangle.
 */
using System;
using System.Drawing;

internal partial struct AxisPainter
{
    internal static void ResolveGridStep(RenderContext3 context, AxisRange axis, Rectangle bounds, bool rotated, CellFormat4 format)
    {
        // Stops before any scale is computed when MathUtil.adhg reports true for the rectangle.
        if (MathUtil.adhg(bounds))
        {
            return;
        }
        // Work continues only if at least one target reports afjl: apyl receives the major pass
        // and apym receives the minor passes.
        if (!axis.apyl().afjl() && !axis.apym().afjl())
        {
            return;
        }

        bool categoryLike = axis.apyj() == CellKind2.Category || axis.apyj() == CellKind2.Series;
        // Category and series axes run across from value axes, and rotation flips both. An
        // unrotated value axis therefore yields horizontal lines.
        bool horizontal = rotated == categoryLike;

        // The extent is the pixel length the range is spread over. Rotation swaps which side of
        // the rectangle supplies it.
        int extent;
        if (rotated)
        {
            extent = categoryLike ? bounds.Height : bounds.Width;
        }
        else
        {
            extent = categoryLike ? bounds.Width : bounds.Height;
        }

        double scale = 0d;
        // Date stepping applies only to category-like axes with Date direction. Every other axis
        // steps numerically.
        bool useDates = axis.__n4e07408562bedb8b60ce05c1() == Direction.Date && categoryLike;

        // When the __ne7f6c011776e8db7cd330b54 flag is set, end and majorStep pass through apyh,
        // so the loops compare values in that transformed space.
        double end = axis.__ne7f6c011776e8db7cd330b54()
            ? axis.apyh(axis.__nb17ef6d19c7a5b1ee83b907c())
            : axis.__nb17ef6d19c7a5b1ee83b907c();
        double majorStep = axis.__ne7f6c011776e8db7cd330b54()
            ? axis.apyh(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();

        double max;
        double min;
        // Category-like positions are whole slots, so the bounds are truncated to integers.
        if (!format.afix() && categoryLike)
        {
            max = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
            min = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
            // In inclusive mode both bounds count as slots, and end moves one unit past the last
            // slot so a line closes that slot.
            bool inclusive = axis.apyi().__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c()
                || axis.apyi().__ne29c9c180c6279b0b02abd6a();
            int unitCount;
            if (useDates)
            {
                if (inclusive)
                {
                    unitCount = CalculateDateDifference(axis.__nd4735e3a265e16eee03f5971(), (int)max, (int)min, axis.apyi().__n7a61b53701befdae0eeeffae()) + 1;
                    end = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), 1, (int)end, axis.apyi().__n7a61b53701befdae0eeeffae());
                }
                else
                {
                    unitCount = CalculateDateDifference(axis.__nd4735e3a265e16eee03f5971(), (int)max, (int)min, axis.apyi().__n7a61b53701befdae0eeeffae());
                    // A zero span (min equal to max) is forced to one unit so the scale division
                    // below stays finite.
                    if (unitCount == 0)
                    {
                        unitCount = 1;
                    }
                }
            }
            else
            {
                if (inclusive)
                {
                    // Example: min 1, max 5 and extent 400 give 5 units, a scale of 80 and an end
                    // raised from 5 to 6. The exclusive branch would give 4 units and a scale of
                    // 100.
                    unitCount = (int)max - (int)min + 1;
                    end++;
                }
                else
                {
                    unitCount = (int)max - (int)min;
                    if (unitCount == 0)
                    {
                        unitCount = 1;
                    }
                }
            }
            scale = (double)extent / (double)unitCount;
        }
        else
        {
            // Value axes treat the range as continuous. For example, min 0, max 100 and extent 300
            // give a scale of 3 pixels per unit.
            max = axis.__ne7f6c011776e8db7cd330b54()
                ? axis.apyh(axis.__nb17ef6d19c7a5b1ee83b907c())
                : axis.__nb17ef6d19c7a5b1ee83b907c();
            min = axis.__ne7f6c011776e8db7cd330b54()
                ? axis.apyh(axis.__nf5ca38f748a1d6eaf726b8a4())
                : axis.__nf5ca38f748a1d6eaf726b8a4();
            scale = extent / (max - min);
        }

        float x1;
        float y1;
        float x2;
        float y2;

        // The major pass runs from min while the value is at most end. The positive-step check
        // keeps the loop advancing.
        if (axis.apyl().afjl() && majorStep > 0d)
        {
            double majorValue = min;
            while (majorValue <= end)
            {
                double majorOffset;
                if (useDates)
                {
                    // For date axes the offset counts whole date units between the value and min,
                    // not the raw numeric gap.
                    int units = CalculateDateDifference(axis.__nd4735e3a265e16eee03f5971(), (int)majorValue, (int)min, axis.apyi().__n7a61b53701befdae0eeeffae());
                    majorOffset = scale * units;
                }
                else
                {
                    majorOffset = scale * (majorValue - min);
                }

                // When the flag chained from apyi is set, lines lying exactly on min or end are
                // skipped.
                bool atEdge = axis.apyi().ajmt().ham().afjq() && (majorValue == min || majorValue == end);
                if (!atEdge)
                {
                    GetGridLineEnds(axis, bounds, horizontal, majorOffset, out x1, out y1, out x2, out y2);
                    axis.apyl().__n5feceb66ffc86f38d952786c(x1, y1, x2, y2);
                }

                if (useDates)
                {
                    majorValue = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)majorStep, (int)majorValue, axis.apyi().__n7a61b53701befdae0eeeffae());
                }
                else if (!format.afix() && categoryLike)
                {
                    // Category steps are multiplied by __nb7a56873cd771f2c446d369b, so one step
                    // covers that many slots.
                    majorValue += majorStep * axis.__nb7a56873cd771f2c446d369b();
                }
                else
                {
                    majorValue = MathUtil.adhc(majorValue, majorStep);
                }
            }
        }

        // The flagged branch builds minor values from powers of ten and returns, so the evenly
        // stepped minor pass below never runs for it.
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            double minorUnit = axis.__n4ec9599fc203d176a301536c();
            int basePower = MathUtil.adhh(minorUnit);
            double logStep = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(minorUnit) : minorUnit;
            if (!axis.apym().afjl() || !(minorUnit > 0d) || !(logStep > 0d))
            {
                return;
            }

            // The exponent runs one step past end so that multiples inside the top decade are
            // still visited. Each value is multiplier^basePower × 10^exponent, passed through
            // apyh.
            for (double exponent = min; exponent <= end + logStep; exponent = MathUtil.adhc(exponent, logStep))
            {
                for (int multiplier = 1; multiplier <= 10; multiplier++)
                {
                    double logValue = Math.Pow((double)multiplier, (double)basePower) * Math.Pow(10d, exponent);
                    logValue = axis.apyh(logValue);
                    // Multiplier 1 is kept only at the first exponent. Values beyond end are
                    // dropped.
                    if (multiplier == 1 && exponent != min)
                    {
                        continue;
                    }
                    if (!(logValue <= end))
                    {
                        continue;
                    }

                    double logOffset = scale * (logValue - min);
                    GetGridLineEnds(axis, bounds, horizontal, logOffset, out x1, out y1, out x2, out y2);
                    axis.apym().__n5feceb66ffc86f38d952786c(x1, y1, x2, y2);
                }
            }
            return;
        }

        double minorStep = axis.__n4ec9599fc203d176a301536c();
        if (!axis.apym().afjl() || !(minorStep > 0d))
        {
            return;
        }

        // majorUnitSpan is the number of date units from min to the first major position. It is
        // used to find minor positions that coincide with major lines.
        int majorUnitSpan = 0;
        if (useDates)
        {
            int firstMajor = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)majorStep, (int)min, axis.apyi().__n7a61b53701befdae0eeeffae());
            majorUnitSpan = CalculateDateDifference(axis.__nd4735e3a265e16eee03f5971(), firstMajor, (int)min, axis.apyi().__n7a61b53701befdae0eeeffae());
        }

        double minorValue = min;
        while (minorValue <= end)
        {
            bool onMajor = false;
            double minorOffset;
            if (useDates)
            {
                int units = CalculateDateDifference(axis.__nd4735e3a265e16eee03f5971(), (int)minorValue, (int)min, axis.apyi().__n7a61b53701befdae0eeeffae());
                minorOffset = scale * units;
                // Example: with a span of 3, minor positions at units 0, 3 and 6 count as major
                // and are skipped when major lines are enabled.
                if (majorUnitSpan != 0 && units % majorUnitSpan == 0 && axis.apyl().afjl())
                {
                    onMajor = true;
                }
            }
            else
            {
                minorOffset = scale * (minorValue - min);
                // For numeric axes, a minor value is treated as major when the MathUtil.adhh
                // result for it and min divides evenly by majorStep.
                if (MathUtil.adhh(minorValue, min) % majorStep == 0d && axis.apyl().afjl())
                {
                    onMajor = true;
                }
            }

            bool atEdge = axis.apyi().ajmt().ham().afjl() && (minorValue == min || minorValue == end);
            if (!atEdge && !onMajor)
            {
                GetGridLineEnds(axis, bounds, horizontal, minorOffset, out x1, out y1, out x2, out y2);
                axis.apym().__n5feceb66ffc86f38d952786c(x1, y1, x2, y2);
            }

            if (useDates)
            {
                // Minor date steps use the unit from __n9400f1b21cb527d7fa3d3eab, while major
                // steps used __ne629fa6598d732768f7c726b.
                minorValue = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorStep, (int)minorValue, axis.apyi().__n7a61b53701befdae0eeeffae());
            }
            else if (!format.afix() && categoryLike)
            {
                minorValue += minorStep * axis.__nb7a56873cd771f2c446d369b();
            }
            else
            {
                minorValue = MathUtil.adhc(minorValue, minorStep);
            }
        }
    }

    /// <summary>
    /// Turns an offset along the axis into a line crossing the whole rectangle. The
    /// __n73475cb40a568e8da8a045ce flag picks which edge the offset is measured from.
    /// </summary>
    private static void GetGridLineEnds(AxisRange axis, Rectangle bounds, bool horizontal, double offset, out float x1, out float y1, out float x2, out float y2)
    {
        if (horizontal)
        {
            // Example: with bounds Y 10, Bottom 110 and offset 30, lineY is 40 when the flag is
            // set and 80 otherwise.
            double lineY = axis.__n73475cb40a568e8da8a045ce() ? bounds.Y + offset : bounds.Bottom - offset;
            x1 = (float)bounds.X;
            y1 = (float)lineY;
            x2 = (float)bounds.Right;
            y2 = (float)lineY;
        }
        else
        {
            // For vertical lines the flag measures the offset back from the right edge instead of
            // forward from the left edge.
            double lineX = axis.__n73475cb40a568e8da8a045ce() ? bounds.Right - offset : bounds.X + offset;
            x1 = (float)lineX;
            y1 = (float)bounds.Y;
            x2 = (float)lineX;
            y2 = (float)bounds.Bottom;
        }
    }
}
