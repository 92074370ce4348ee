/*
 * Draws short perpendicular tick lines at even steps along the line between two endpoints taken
 * from the layout, using the timeline's DrawLine. RepeatMode picks which sides get ticks of
 * majorLength, RestartMode picks the sides for ticks of minorLength, and both lengths come from
 * the KeyFrames font size. The endpoints' slope picks one of two branches: ticks above/below for
 * lines at or under 45 degrees, ticks right/left for steeper ones. The outer loop makes one pass,
 * or a second pass with both endpoints shifted up by offset.
 */
using System;
using System.Drawing;

internal partial struct AutoFitLayout
{
    private static void DrawAxisTickMarks(RenderContext context, AnimationEffect6 axis, int offset, int count)
    {
        PrintLayout layout = axis.Slide();
        layout.GetPageOneHost();
        // With no sides selected for either kind of tick there is nothing to draw, so the method
        // leaves before touching the endpoints.
        if (axis.RepeatMode() == Alignment6.None && axis.RestartMode() == Alignment6.None)
        {
            return;
        }
        if (!axis.Timeline().IsVisible())
        {
            return;
        }

        float majorLength = ScaleByZeroPointFour(axis.KeyFrames().GetFont().Size);
        float minorLength = ScaleByZeroPointTwoEight(axis.KeyFrames().GetFont().Size);
        // When true, count is treated as the number of intervals rather than the number of tick
        // positions (see the segments calculation).
        bool betweenPoints = axis.IsCrossBetween() || axis.Slide().IsModified();

        PointF[] points;
        if (axis.Kind() == AxisDirection.Series)
        {
            points = LayoutHelper.GetCategoryPoints(layout);
            // Series axes always place ticks between points, whatever the axis or layout flags
            // say.
            betweenPoints = true;
        }
        else
        {
            points = LayoutHelper.GetAxisPoints(layout);
        }

        double angle;
        // Equal X values mean a vertical line; returning pi/2 directly avoids dividing by zero in
        // the slope below.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            // Absolute values keep the angle in 0..pi/2 for any endpoint order, e.g. (0,0) to
            // (100,100) gives atan(1) = pi/4, which still counts as near-horizontal.
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        int segments;
        if (betweenPoints)
        {
            // For example, count 5 with betweenPoints gives 5 intervals and 6 tick positions,
            // while without it the result is 4 intervals and 5 positions.
            segments = count;
        }
        else
        {
            segments = count - 1;
            if (segments == 0)
            {
                // A single point would give zero intervals, so it is kept at one interval to avoid
                // dividing by zero in the step calculation.
                segments = 1;
            }
        }

        // With a negative margin the shift is applied once up front and offset is cleared, so the
        // pass at the end of the outer loop does not draw a second copy.
        if (layout.MarginValue() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: offset is either cleared before the first pass or cleared after it,
        // and the check at the bottom returns when it is not positive.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;

            // Lines at or under 45 degrees get vertical ticks (above/below); steeper lines go to
            // the else branch for horizontal ticks.
            if (angle <= Math.PI / 4)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                switch (axis.RepeatMode())
                {
                    case Alignment6.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    // Inside and Outside swap sides with the sign of MarginValue, so with a
                    // negative margin Inside draws below and Outside above.
                    case Alignment6.Inside:
                        if (layout.MarginValue() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case Alignment6.Outside:
                        if (layout.MarginValue() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                // IsLooping only reverses the walk direction; the same positions are reached from
                // the other end.
                if (axis.IsLooping())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }

                stepX = (end.X - start.X) / segments;
                stepY = (end.Y - start.Y) / segments;
                // Both steps are zero only when the endpoints coincide; returning here stops the
                // loops below from never advancing.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                // The range test accepts either walk direction, and the rounding test lets the
                // final tick at end.X through despite float drift. For example, start 0, end 100,
                // segments 4, LoopLimit 1 gives ticks at 0, 25, 50, 75 and 100, then stops at 125.
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (majorAbove)
                    {
                        axis.Timeline().DrawLine(x, y - majorLength, x, y);
                    }
                    if (majorBelow)
                    {
                        axis.Timeline().DrawLine(x, y, x, y + majorLength);
                    }
                    // Advancing by LoopLimit intervals puts these ticks every LoopLimit-th
                    // position; with LoopLimit 2 and step 25 they land at 0, 50 and 100.
                    x += axis.LoopLimit() * stepX;
                    y += axis.LoopLimit() * stepY;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (axis.RestartMode())
                {
                    case Alignment6.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case Alignment6.Inside:
                        if (layout.MarginValue() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case Alignment6.Outside:
                        if (layout.MarginValue() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // The shorter ticks start half a major interval in, so they fall midway between
                // the longer ones. With LoopLimit 2 and step 25 they fall at 25 and 75.
                x = start.X + axis.LoopLimit() * stepX / 2f;
                y = start.Y + axis.LoopLimit() * stepY / 2f;
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (minorAbove)
                    {
                        axis.Timeline().DrawLine(x, y - minorLength, x, y);
                    }
                    if (minorBelow)
                    {
                        axis.Timeline().DrawLine(x, y, x, y + minorLength);
                    }
                    // When no longer ticks are drawn, the positions they would occupy are filled
                    // with shorter ticks too. The extra half step is undone afterwards, so the
                    // main walk keeps its midpoints: x goes 25, draws 50, returns to 25, then
                    // moves to 75.
                    if (axis.RepeatMode() == Alignment6.None)
                    {
                        x += axis.LoopLimit() * stepX / 2f;
                        y += axis.LoopLimit() * stepY / 2f;
                        // This check uses X, matching the loop bound on the near-horizontal
                        // branch.
                        if ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                            || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                        {
                            if (minorAbove)
                            {
                                axis.Timeline().DrawLine(x, y - minorLength, x, y);
                            }
                            if (minorBelow)
                            {
                                axis.Timeline().DrawLine(x, y, x, y + minorLength);
                            }
                        }
                        x -= axis.LoopLimit() * stepX / 2f;
                        y -= axis.LoopLimit() * stepY / 2f;
                    }
                    x += axis.LoopLimit() * stepX;
                    y += axis.LoopLimit() * stepY;
                }
            }
            else
            {
                bool majorRight = false;
                bool majorLeft = false;
                // Rotation bands choose the side: below 90 and 225..269 keep one side, while
                // 90..224 and 270 and above use the other, with Outside the mirror of Inside.
                var rotation = layout.SpacingValue();
                switch (axis.RepeatMode())
                {
                    case Alignment6.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case Alignment6.Inside:
                        if (rotation < 90)
                        {
                            majorRight = true;
                        }
                        else if (rotation < 225)
                        {
                            majorLeft = true;
                        }
                        else if (rotation >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case Alignment6.Outside:
                        if (rotation < 90)
                        {
                            majorLeft = true;
                        }
                        else if (rotation < 225)
                        {
                            majorRight = true;
                        }
                        else if (rotation >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                if (axis.IsLooping())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }

                stepX = (end.X - start.X) / segments;
                stepY = (end.Y - start.Y) / segments;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                // On steep lines Y is the coordinate that changes most, so this loop and its
                // rounding tolerance test Y instead of X.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (majorRight)
                    {
                        axis.Timeline().DrawLine(x, y, x + majorLength, y);
                    }
                    if (majorLeft)
                    {
                        axis.Timeline().DrawLine(x - majorLength, y, x, y);
                    }
                    x += axis.LoopLimit() * stepX;
                    y += axis.LoopLimit() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.RestartMode())
                {
                    case Alignment6.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Alignment6.Inside:
                        if (rotation < 90)
                        {
                            minorRight = true;
                        }
                        else if (rotation < 225)
                        {
                            minorLeft = true;
                        }
                        else if (rotation >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case Alignment6.Outside:
                        if (rotation < 90)
                        {
                            minorLeft = true;
                        }
                        else if (rotation < 225)
                        {
                            minorRight = true;
                        }
                        else if (rotation >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // Same half-interval start as the near-horizontal branch, measured along Y.
                x = start.X + axis.LoopLimit() * stepX / 2f;
                y = start.Y + axis.LoopLimit() * stepY / 2f;
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (minorRight)
                    {
                        axis.Timeline().DrawLine(x, y, x + minorLength, y);
                    }
                    if (minorLeft)
                    {
                        axis.Timeline().DrawLine(x - minorLength, y, x, y);
                    }
                    // Fills the unused longer-tick positions with shorter ticks, as in the
                    // near-horizontal branch, testing the extra position against the Y range.
                    if (axis.RepeatMode() == Alignment6.None)
                    {
                        x += axis.LoopLimit() * stepX / 2f;
                        y += axis.LoopLimit() * stepY / 2f;
                        if ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                            || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                        {
                            if (minorRight)
                            {
                                axis.Timeline().DrawLine(x, y, x + minorLength, y);
                            }
                            if (minorLeft)
                            {
                                axis.Timeline().DrawLine(x - minorLength, y, x, y);
                            }
                        }
                        x -= axis.LoopLimit() * stepX / 2f;
                        y -= axis.LoopLimit() * stepY / 2f;
                    }
                    x += axis.LoopLimit() * stepX;
                    y += axis.LoopLimit() * stepY;
                }
            }

            // A positive offset left here means the margin was not negative; the points are moved
            // up and the outer loop draws the same ticks again at the new height.
            if (offset <= 0)
            {
                return;
            }
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }
}
