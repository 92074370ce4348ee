/*
 * Draws grid lines across a plot rectangle for one axis of a chart series. It first finds the
 * pixel length the axis spans and a pixels-per-unit scale: from the value range on continuous
 * axes, and from category or date counts on category axes. A first pass then draws lines in the
 * paf() style at steps of the __n8527… unit. A second pass uses the pag() style: on log scales it
 * draws multiples within each power, and otherwise it steps by the __n4ec… unit, skipping
 * positions the first pass already drew. Date axes rely on GetDateDifference and AddDateInterval
 * from the same struct for both positions and steps.
 */
using System;
using System.Drawing;

internal partial struct ChartRenderer4 {
    internal static void SolveSplit(RenderContext2 context, ChartSeries2 series, Rectangle bounds, bool isRotated, ChartModel3 model) {
        if (MathHelper.ayjr(bounds)) {
            return;
        }
        // Nothing is drawn unless at least one of the two line styles reports aykw() true.
        if (!series.paf().aykw() && !series.pag().aykw()) {
            return;
        }

        bool isCategoryAxis = series.pac() == AnchorMode2.Category || series.pac() == AnchorMode2.Date;
        bool isLogScale = series.__ne7f6c011776e8db7cd330b54();
        // Lines run horizontally when isRotated equals isCategoryAxis. For example, an unrotated
        // value axis gives false == false, so lines span the width; an unrotated category axis
        // gives vertical lines.
        bool horizontal = isRotated == isCategoryAxis;

        // Rotation swaps which side of the rectangle the values are spread along.
        int length;
        if (isRotated) {
            length = isCategoryAxis ? bounds.Height : bounds.Width;
        } else {
            length = isCategoryAxis ? bounds.Width : bounds.Height;
        }

        double scale = 0d;
        bool useDates = series.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date && isCategoryAxis;

        // On log scales, maximum and majorUnit pass through MathHelper.ayjq, so every later offset
        // is measured in that transformed space.
        double maximum = isLogScale ? MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c()) : series.__nb17ef6d19c7a5b1ee83b907c();
        double majorUnit = isLogScale ? MathHelper.ayjq(series.__n8527a891e224136950ff32ca()) : series.__n8527a891e224136950ff32ca();
        double spanMaximum;
        double minimum;

        // Continuous scale: with length 400, minimum 0 and spanMaximum 100, scale is 4 pixels per
        // unit.
        if (model.mww() || !isCategoryAxis) {
            spanMaximum = isLogScale ? MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c()) : series.__nb17ef6d19c7a5b1ee83b907c();
            minimum = isLogScale ? MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4()) : series.__nf5ca38f748a1d6eaf726b8a4();
            scale = length / (spanMaximum - minimum);
        } else {
            // Category axes truncate the bounds to integers and split the length into equal slots.
            spanMaximum = (int)series.__nb17ef6d19c7a5b1ee83b907c();
            minimum = (int)series.__nf5ca38f748a1d6eaf726b8a4();
            bool betweenCategories = series.pab().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || series.pab().__ne29c9c180c6279b0b02abd6a();
            int count;
            if (!useDates) {
                // Between-category placement adds a slot and raises maximum by one, so a line
                // follows the last category. With minimum 1, maximum 5 and length 500, count is 5,
                // scale is 100 and the loop runs to 6.
                if (betweenCategories) {
                    count = (int)spanMaximum - (int)minimum + 1;
                    maximum++;
                } else {
                    count = (int)spanMaximum - (int)minimum;
                    // A single-category axis would give count 0; forcing 1 keeps the division
                    // below finite.
                    if (count == 0) {
                        count = 1;
                    }
                }
            } else {
                if (betweenCategories) {
                    count = GetDateDifference(series.__nd4735e3a265e16eee03f5971(), (int)spanMaximum, (int)minimum, series.pab().__n7a61b53701befdae0eeeffae()) + 1;
                    // The date form of the same adjustment moves maximum forward by one interval
                    // of the __ne629… unit.
                    maximum = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), 1, (int)maximum, series.pab().__n7a61b53701befdae0eeeffae());
                } else {
                    count = GetDateDifference(series.__nd4735e3a265e16eee03f5971(), (int)spanMaximum, (int)minimum, series.pab().__n7a61b53701befdae0eeeffae());
                    if (count == 0) {
                        count = 1;
                    }
                }
            }
            scale = (double)length / (double)count;
        }

        // Reversed measures horizontal lines down from the top instead of up from the bottom, and
        // vertical lines left from the right edge.
        bool reversed = series.__n44cb730c420480a0477b505a();

        // The pass needs a positive majorUnit; otherwise value would not advance toward maximum.
        if (series.paf().aykw() && majorUnit > 0d) {
            double value = minimum;
            while (value <= maximum) {
                double offset;
                if (useDates) {
                    int steps = GetDateDifference(series.__nd4735e3a265e16eee03f5971(), (int)value, (int)minimum, series.pab().__n7a61b53701befdae0eeeffae());
                    offset = scale * steps;
                } else {
                    offset = scale * (value - minimum);
                }

                // When ahab().aykw() holds, lines exactly at minimum or maximum are left out.
                if (!series.pab().ahct().ahab().aykw() || (value != minimum && value != maximum)) {
                    if (horizontal) {
                        // With Y 10, Bottom 410 and offset 100, the line lands at 310 normally and
                        // at 110 when reversed.
                        float lineY = reversed ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
                        LineRenderer.DrawLine(context, bounds.X, lineY, bounds.Right, lineY, series.paf());
                    } else {
                        float lineX = reversed ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
                        LineRenderer.DrawLine(context, lineX, bounds.Y, lineX, bounds.Bottom, series.paf());
                    }
                }

                if (useDates) {
                    value = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)value, series.pab().__n7a61b53701befdae0eeeffae());
                } else if (!model.mww() && isCategoryAxis) {
                    // Category steps are scaled by the series' __nb7a… factor rather than added
                    // directly.
                    value += majorUnit * series.__nb7a56873cd771f2c446d369b();
                } else {
                    value = MathHelper.ayjm(value, majorUnit);
                }
            }
        }

        if (isLogScale) {
            double logBase = series.__n4ec9599fc203d176a301536c();
            // The base comes from the same getter used as minorUnit below; exponent and step are
            // both derived from it through MathHelper.
            int exponent = MathHelper.ayjm(logBase);
            double step = MathHelper.ayjq(logBase);
            if (!series.pag().aykw() || !(logBase > 0d)) {
                return;
            }
            // Powers run from minimum to one step past maximum. Each candidate is
            // multiplier^exponent × 10^power, transformed by ayjq, and it is kept only if it does
            // not exceed maximum.
            for (double power = minimum; power <= maximum + step; power = MathHelper.ayjm(power, step)) {
                for (int multiplier = 1; multiplier <= 10; multiplier++) {
                    double value = System.Math.Pow((double)multiplier, (double)exponent) * System.Math.Pow(10d, power);
                    value = MathHelper.ayjq(value);
                    // Multiplier 1 is used only at the first power, so each later power
                    // contributes multipliers 2 through 10.
                    if (multiplier == 1 && power != minimum) {
                        continue;
                    }
                    if (!(value <= maximum)) {
                        continue;
                    }
                    double offset = scale * (value - minimum);
                    if (horizontal) {
                        float lineY = reversed ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
                        LineRenderer.DrawLine(context, bounds.X, lineY, bounds.Right, lineY, series.pag());
                    } else {
                        float lineX = reversed ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
                        LineRenderer.DrawLine(context, lineX, bounds.Y, lineX, bounds.Bottom, series.pag());
                    }
                }
            }
            return;
        }

        double minorUnit = series.__n4ec9599fc203d176a301536c();
        if (!series.pag().aykw() || !(minorUnit > 0d)) {
            return;
        }

        // majorSteps counts the date units between minimum and the next major position. If that is
        // 7, steps 0, 7 and 14 count as already drawn.
        int majorSteps = 0;
        if (useDates) {
            int nextMajor = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, series.pab().__n7a61b53701befdae0eeeffae());
            majorSteps = GetDateDifference(series.__nd4735e3a265e16eee03f5971(), nextMajor, (int)minimum, series.pab().__n7a61b53701befdae0eeeffae());
        }

        double current = minimum;
        while (current <= maximum) {
            bool onMajorLine = false;
            double offset;
            if (useDates) {
                int steps = GetDateDifference(series.__nd4735e3a265e16eee03f5971(), (int)current, (int)minimum, series.pab().__n7a61b53701befdae0eeeffae());
                offset = scale * steps;
                // Positions are skipped as coinciding only when the first pass actually drew,
                // since it requires paf().aykw().
                if (majorSteps != 0 && steps % majorSteps == 0 && series.paf().aykw()) {
                    onMajorLine = true;
                }
            } else {
                offset = scale * (current - minimum);
                // On non-date axes, a position coincides with a major line when its distance from
                // minimum, via ayjs, is an exact multiple of majorUnit.
                if (MathHelper.ayjs(current, minimum) % majorUnit == 0d && series.paf().aykw()) {
                    onMajorLine = true;
                }
            }

            // This applies the same edge rule as the first pass.
            bool skipEdge = series.pab().ahct().ahab().aykw() && (current == minimum || current == maximum);
            if (!skipEdge && !onMajorLine) {
                if (horizontal) {
                    float lineY = reversed ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
                    LineRenderer.DrawLine(context, bounds.X, lineY, bounds.Right, lineY, series.pag());
                } else {
                    float lineX = reversed ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
                    LineRenderer.DrawLine(context, lineX, bounds.Y, lineX, bounds.Bottom, series.pag());
                }
            }

            if (useDates) {
                // Minor date steps use the __n9400… interval unit, not the major one.
                current = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)current, series.pab().__n7a61b53701befdae0eeeffae());
            } else if (!model.mww() && isCategoryAxis) {
                current += minorUnit * series.__nb7a56873cd771f2c446d369b();
            } else {
                current = MathHelper.ayjm(current, minorUnit);
            }
        }
    }
}
