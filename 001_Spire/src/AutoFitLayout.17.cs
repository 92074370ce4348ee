/*
 * Draws major and minor tick marks along a two-point axis line taken from an effect's layout,
 * handing each tick to the effect's Timeline object as a segment's endpoint coordinates.
 * DrawAxisTicks picks the tick direction from the line's slope and picks the side or sides of the
 * line from the repeat and restart modes. It then walks from one end of the line to the other in
 * multiples of a per-period displacement. IsWithinRange decides when a walk has passed the far
 * end, with a rounding tolerance at both ends. A positive offset can make the whole drawing run a
 * second time on a copy of the line with the offset subtracted from both Y values.
 */
using System;
using System.Drawing;

internal partial struct AutoFitLayout {
    private static void DrawAxisTicks(RenderContext context, AnimationEffect6 effect, int offset) {
        PrintLayout layout = effect.Slide();
        layout.GetPageOneHost();
        // RepeatMode decides the major ticks and RestartMode the minor ones, so when both are None
        // there is nothing to draw.
        if (effect.RepeatMode() == Alignment6.None && effect.RestartMode() == Alignment6.None) {
            return;
        }
        if (!effect.Timeline().wnh()) {
            return;
        }
        // Both tick lengths are scaled from the same size value, with a different factor for major
        // and minor ticks.
        float majorLength = ScaleByZeroPointFour(effect.KeyFrames().__n7902699be42c8a8e46fbbb45().Size);
        float minorLength = ScaleByZeroPointTwoEight(effect.KeyFrames().__n7902699be42c8a8e46fbbb45().Size);
        // Only the first two points are used, as the two ends of the axis line.
        PointF[] points = LayoutHelper.kfy(layout);
        double angle;
        // A vertical line would divide by zero in the slope, so it gets pi/2 directly. Otherwise
        // the angle is atan of the absolute slope, which lies in 0..pi/2. For example, points
        // (0,0) and (100,50) give atan(0.5), about 0.46 rad.
        if (points[1].X == points[0].X) {
            angle = 1.5707963267948966;
        }
        else {
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int start = (int)effect.StartOffset();
        int distance = (int)effect.MoveDistance();
        CropMode unit = effect.Easing();
        bool inclusive = effect.__n5feceb66ffc86f38d952786c() || layout.IsModified();
        int steps;
        // Steps is the number of divisions the whole line is cut into. The inclusive case counts
        // one extra period.
        if (inclusive) {
            steps = DiffInPeriodUnits(unit, start, distance, effect.Slide().IsModifiedFlag()) + 1;
        }
        else {
            steps = DiffInPeriodUnits(unit, start, distance, effect.Slide().IsModifiedFlag());
            // The count is raised to at least 1 so that the division by steps below can never
            // divide by zero.
            if (steps == 0) {
                steps = 1;
            }
        }
        // With a negative margin the shift is applied before the first pass and offset is cleared,
        // so the loop draws once on the shifted line. Otherwise the original line is drawn first
        // and the shifted copy is drawn afterwards.
        if (layout.MarginValue() < 0 && offset > 0) {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
        // This loop runs at most twice, because the code at its end clears offset before it
        // repeats.
        while (true) {
            PointF from;
            PointF to;
            // At up to 45 degrees the line counts as horizontal. The ticks are drawn vertically
            // and the walk is bounded on X, while Y still advances by stepY so the ticks follow a
            // slanted line.
            if (angle <= 0.7853981633974483) {
                bool majorAbove = false;
                bool majorBelow = false;
                switch (effect.RepeatMode()) {
                    case Alignment6.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case Alignment6.Inside:
                        // Inside and Outside take opposite sides, and the sign of MarginValue
                        // decides which side is above.
                        if (layout.MarginValue() < 0) {
                            majorBelow = true;
                        }
                        else {
                            majorAbove = true;
                        }
                        break;
                    case Alignment6.None:
                        break;
                    case Alignment6.Outside:
                        if (layout.MarginValue() < 0) {
                            majorAbove = true;
                        }
                        else {
                            majorBelow = true;
                        }
                        break;
                }
                // Looping reverses the walk, so the ticks are counted from points[1] back to
                // points[0].
                if (effect.IsLooping()) {
                    from = points[1];
                    to = points[0];
                }
                else {
                    from = points[0];
                    to = points[1];
                }
                // This is the displacement for one period. Example: from.X 0, to.X 100 and steps
                // 10 give stepX 10. A majorStep of 2 then puts ticks at x = 0, 20, …, 100, and
                // IsWithinRange accepts the final 100.
                float stepX = (to.X - from.X) / steps;
                float stepY = (to.Y - from.Y) / steps;
                float x = from.X;
                float y = from.Y;
                while (IsWithinRange(x, from.X, to.X)) {
                    if (majorAbove) {
                        // Above means a smaller y, so the tick runs from y minus the length to the
                        // line.
                        effect.Timeline().wng(x, y - majorLength, x, y);
                    }
                    if (majorBelow) {
                        effect.Timeline().wng(x, y, x, y + majorLength);
                    }
                    // The advance is recomputed each tick from the major interval; if it comes
                    // back as 0 the position would never move, so the walk stops there.
                    int majorStep = DiffInPeriodUnits(unit, AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), (int)effect.MoveDistance(), effect.Slide().IsModifiedFlag()), (int)effect.MoveDistance(), effect.Slide().IsModifiedFlag());
                    if (majorStep == 0)
                        break;
                    x += stepX * majorStep;
                    y += stepY * majorStep;
                }
                bool minorAbove = false;
                bool minorBelow = false;
                switch (effect.RestartMode()) {
                    case Alignment6.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case Alignment6.Inside:
                        if (layout.MarginValue() < 0) {
                            minorBelow = true;
                        }
                        else {
                            minorAbove = true;
                        }
                        break;
                    case Alignment6.None:
                        break;
                    case Alignment6.Outside:
                        if (layout.MarginValue() < 0) {
                            minorAbove = true;
                        }
                        else {
                            minorBelow = true;
                        }
                        break;
                }
                // The minor walk restarts from the same end as the major walk. Minor ticks can
                // therefore land on major positions wherever the two intervals coincide.
                x = from.X;
                y = from.Y;
                while (IsWithinRange(x, from.X, to.X)) {
                    if (minorAbove) {
                        effect.Timeline().wng(x, y - minorLength, x, y);
                    }
                    if (minorBelow) {
                        effect.Timeline().wng(x, y, x, y + minorLength);
                    }
                    // As in the major walk, a zero minor interval stops the walk.
                    int minorStep = DiffInPeriodUnits(unit, AddPeriods(effect.Easing(), effect.MoveEase(), (int)effect.EndOffset(), (int)effect.MoveDistance(), effect.Slide().IsModifiedFlag()), (int)effect.MoveDistance(), effect.Slide().IsModifiedFlag());
                    if (minorStep == 0)
                        break;
                    x += stepX * minorStep;
                    y += stepY * minorStep;
                }
            }
            else {
                // Steeper lines get horizontal ticks, and the walk is bounded on Y because X may
                // barely change.
                bool majorRight = false;
                bool majorLeft = false;
                switch (effect.RepeatMode()) {
                    case Alignment6.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case Alignment6.Inside:
                        // A SpacingValue below 90 or in [225, 270) puts Inside ticks on the right.
                        // Outside ticks take the opposite side.
                        if (layout.SpacingValue() < 90 || (layout.SpacingValue() >= 225 && layout.SpacingValue() < 270)) {
                            majorRight = true;
                        }
                        else {
                            majorLeft = true;
                        }
                        break;
                    case Alignment6.None:
                        break;
                    case Alignment6.Outside:
                        if (layout.SpacingValue() < 90 || (layout.SpacingValue() >= 225 && layout.SpacingValue() < 270)) {
                            majorLeft = true;
                        }
                        else {
                            majorRight = true;
                        }
                        break;
                }
                if (effect.IsLooping()) {
                    from = points[1];
                    to = points[0];
                }
                else {
                    from = points[0];
                    to = points[1];
                }
                float stepX = (to.X - from.X) / steps;
                float stepY = (to.Y - from.Y) / steps;
                float x = from.X;
                float y = from.Y;
                while (IsWithinRange(y, from.Y, to.Y)) {
                    if (majorRight) {
                        effect.Timeline().wng(x, y, x + majorLength, y);
                    }
                    if (majorLeft) {
                        effect.Timeline().wng(x - majorLength, y, x, y);
                    }
                    int majorStep = DiffInPeriodUnits(unit, AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), (int)effect.MoveDistance(), effect.Slide().IsModifiedFlag()), (int)effect.MoveDistance(), effect.Slide().IsModifiedFlag());
                    if (majorStep == 0)
                        break;
                    x += stepX * majorStep;
                    y += stepY * majorStep;
                }
                bool minorRight = false;
                bool minorLeft = false;
                switch (effect.RestartMode()) {
                    case Alignment6.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Alignment6.Inside:
                        if (layout.SpacingValue() < 90 || (layout.SpacingValue() >= 225 && layout.SpacingValue() < 270)) {
                            minorRight = true;
                        }
                        else {
                            minorLeft = true;
                        }
                        break;
                    case Alignment6.None:
                        break;
                    case Alignment6.Outside:
                        if (layout.SpacingValue() < 90 || (layout.SpacingValue() >= 225 && layout.SpacingValue() < 270)) {
                            minorLeft = true;
                        }
                        else {
                            minorRight = true;
                        }
                        break;
                }
                x = from.X;
                y = from.Y;
                while (IsWithinRange(y, from.Y, to.Y)) {
                    if (minorRight) {
                        effect.Timeline().wng(x, y, x + minorLength, y);
                    }
                    if (minorLeft) {
                        effect.Timeline().wng(x - minorLength, y, x, y);
                    }
                    // The flag is read once and passed to both calls. The other branch reads it
                    // separately for each call.
                    bool modified = effect.Slide().IsModifiedFlag();
                    int minorStep = DiffInPeriodUnits(unit, AddPeriods(effect.Easing(), effect.MoveEase(), (int)effect.EndOffset(), (int)effect.MoveDistance(), modified), (int)effect.MoveDistance(), modified);
                    if (minorStep == 0)
                        break;
                    x += stepX * minorStep;
                    y += stepY * minorStep;
                }
            }
            // After a pass the method stops if no offset remains. Otherwise both endpoints in the
            // shared points array are shifted and offset is cleared, and the next pass uses the
            // moved line as its new from and to.
            if (offset <= 0) {
                return;
            }
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Returns true when value lies between from and to in either order, or when it rounds to the
    /// same integer as either end. The rounding absorbs float drift from repeated additions, so
    /// 100.4 still matches an end of 100. Math.Round uses round-half-to-even, so 100.5 matches 100
    /// but 100.6 rounds to 101 and fails.
    /// </summary>
    private static bool IsWithinRange(float value, float from, float to) {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
