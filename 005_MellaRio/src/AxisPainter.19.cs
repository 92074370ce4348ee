/*
 * Draws the major and minor tick marks of a date-scaled axis line, spacing them by how many base
 * units each major or minor unit spans. The line between its two end points is cut into count
 * equal base-unit slots. count is the date difference from the minimum date to the maximum, plus
 * one for an offset or cross-between axis. Lines at most 45 degrees from horizontal get vertical
 * ticks, with the side taken from the text direction. Steeper lines get horizontal ticks, with the
 * side taken from the text rotation. A positive offset moves the line by decreasing its Y, either
 * once before drawing or as a second drawing pass afterwards.
 */
using System;
using System.Drawing;

internal partial struct AxisPainter
{
    /// <summary>
    /// Draws nothing when neither tick kind is set, the axis line is hidden or its end points
    /// coincide. The outer loop runs at most twice, because offset is zeroed before any repeat
    /// pass.
    /// </summary>
    private static void DrawCurve(RenderContext3 context, AxisRange axis, int offset)
    {
        TextMetrics metrics = axis.GetTextMetrics();
        // Update runs before the end points, direction and cross-between flag are read from the
        // metrics, so all later geometry uses the refreshed values.
        metrics.Update();
        if (axis.MajorTickMark() == EdgeKind.None && axis.MinorTickMark() == EdgeKind.None)
            return;
        if (!axis.GetLine().IsVisible())
            return;

        PointF[] points = CurveGeometry.GetEndPoints(metrics);
        // A line with coincident end points has no length to place ticks along.
        if (points[0] == points[1])
            return;
        // This is the angle of the line from horizontal, kept within 0 to π/2 by the absolute
        // value. It decides whether ticks are spaced along x or along y.
        double lineRad;
        // A vertical line is given a right angle directly rather than through a division by its
        // zero width.
        if (points[1].X == points[0].X)
            lineRad = Math.PI / 2;
        else
            lineRad = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));

        int maximum = (int)axis.MaximumValue();
        int baseUnit = (int)axis.BaseUnit();
        Affine2D minimum = axis.MinimumDate();

        // count is the number of equal slots the line is split into. An offset or cross-between
        // axis gets one extra slot, so 5 base units from minimum to maximum give 6 slots.
        // Otherwise a difference of zero is raised to 1, which keeps the step sizes below finite.
        bool extraTick = axis.HasOffset() || metrics.IsCrossBetween();
        int count;
        if (extraTick)
            count = CalculateDateDifference(minimum, maximum, baseUnit, axis.GetTextMetrics().IsDate1904()) + 1;
        else
        {
            count = CalculateDateDifference(minimum, maximum, baseUnit, axis.GetTextMetrics().IsDate1904());
            if (count == 0)
                count = 1;
        }

        // With a negative direction the offset is applied once, before drawing. It is then zeroed,
        // so the check at the end of the loop stops after a single pass.
        if (metrics.Direction() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        while (true)
        {
            PointF from;
            PointF to;
            float stepX, stepY;

            // Lines within 45 degrees of horizontal get vertical ticks. Inside puts a major tick
            // above the line for a non-negative direction and below it for a negative one, Outside
            // does the opposite, and Cross draws both.
            if (lineRad <= Math.PI / 4)
            {
                bool majorUp = false, majorDown = false;
                switch (axis.MajorTickMark())
                {
                    case EdgeKind.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case EdgeKind.Inside:
                        if (metrics.Direction() < 0)
                            majorDown = true;
                        else
                            majorUp = true;
                        break;
                    case EdgeKind.Outside:
                        if (metrics.Direction() < 0)
                            majorUp = true;
                        else
                            majorDown = true;
                        break;
                }

                // A reversed axis walks from the second end point to the first, so the ticks are
                // laid out from the other end.
                if (axis.IsReversed())
                {
                    from = points[1];
                    to = points[0];
                }
                else
                {
                    from = points[0];
                    to = points[1];
                }
                // This is one base unit in pixels: for end points at x 0 and 300 with count 10,
                // stepX is 30.
                stepX = (to.X - from.X) / count;
                stepY = (to.Y - from.Y) / count;

                float x = from.X, y = from.Y;
                // The two range tests accept either walking direction. The rounding tests still
                // draw a tick at a position that float error pushed slightly past an end point,
                // such as x 300.0001 with to.X at 300.
                while ((from.X <= x && x <= to.X) || (from.X >= x && x >= to.X) || Math.Round(x) == Math.Round(from.X) || Math.Round(x) == Math.Round(to.X))
                {
                    if (majorUp)
                        axis.GetLine().DrawLine(x, y - axis.MajorTickLength(), x, y);
                    if (majorDown)
                        axis.GetLine().DrawLine(x, y, x, y + axis.MajorTickLength());
                    // step is how many base units one major unit spans, found as the date
                    // difference from the minimum to the minimum plus one major unit. With stepX
                    // 30 and a step of 2, ticks fall at x 0, 60, 120, 180, 240 and 300.
                    int step = CalculateDateDifference(minimum, AddDateInterval(axis.MinimumDate(), axis.MajorUnitDate(), (int)axis.MajorUnit(), (int)axis.BaseUnit(), axis.GetTextMetrics().IsDate1904()), (int)axis.BaseUnit(), axis.GetTextMetrics().IsDate1904());
                    // A step of zero or less would never advance the position, so the walk stops
                    // after the first tick.
                    if (step <= 0)
                        break;
                    x = x + stepX * step;
                    y = y + stepY * step;
                }

                bool minorUp = false, minorDown = false;
                switch (axis.MinorTickMark())
                {
                    case EdgeKind.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case EdgeKind.Inside:
                        if (metrics.Direction() < 0)
                            minorDown = true;
                        else
                            minorUp = true;
                        break;
                    case EdgeKind.Outside:
                        if (metrics.Direction() < 0)
                            minorUp = true;
                        else
                            minorDown = true;
                        break;
                }

                // The minor walk restarts from the same end point with the same slot size, using
                // the minor unit and minor tick length instead.
                x = from.X;
                y = from.Y;
                while ((from.X <= x && x <= to.X) || (from.X >= x && x >= to.X) || Math.Round(x) == Math.Round(from.X) || Math.Round(x) == Math.Round(to.X))
                {
                    if (minorUp)
                        axis.GetLine().DrawLine(x, y - axis.MinorTickLength(), x, y);
                    if (minorDown)
                        axis.GetLine().DrawLine(x, y, x, y + axis.MinorTickLength());
                    int step = CalculateDateDifference(minimum, AddDateInterval(axis.MinimumDate(), axis.MinorUnitDate(), (int)axis.MinorUnit(), (int)axis.BaseUnit(), axis.GetTextMetrics().IsDate1904()), (int)axis.BaseUnit(), axis.GetTextMetrics().IsDate1904());
                    if (step <= 0)
                        break;
                    x = x + stepX * step;
                    y = y + stepY * step;
                }
            }
            else
            {
                // Steeper lines get horizontal ticks, with the side taken from the rotation.
                // Inside draws right for rotations below 90 or from 225 up to 270, and left
                // otherwise; Outside is the reverse.
                bool majorRight = false, majorLeft = false;
                switch (axis.MajorTickMark())
                {
                    case EdgeKind.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (metrics.Rotation() < 90 || (metrics.Rotation() >= 225 && metrics.Rotation() < 270))
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                    case EdgeKind.Outside:
                        if (metrics.Rotation() < 90 || (metrics.Rotation() >= 225 && metrics.Rotation() < 270))
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                }

                if (axis.IsReversed())
                {
                    from = points[1];
                    to = points[0];
                }
                else
                {
                    from = points[0];
                    to = points[1];
                }
                stepX = (to.X - from.X) / count;
                stepY = (to.Y - from.Y) / count;

                float x = from.X, y = from.Y;
                // Here the walk is bounded by y instead of x, because x may not change along a
                // vertical line.
                while ((from.Y <= y && y <= to.Y) || (from.Y >= y && y >= to.Y) || Math.Round(y) == Math.Round(from.Y) || Math.Round(y) == Math.Round(to.Y))
                {
                    if (majorRight)
                        axis.GetLine().DrawLine(x, y, x + axis.MajorTickLength(), y);
                    if (majorLeft)
                        axis.GetLine().DrawLine(x - axis.MajorTickLength(), y, x, y);
                    int step = CalculateDateDifference(minimum, AddDateInterval(axis.MinimumDate(), axis.MajorUnitDate(), (int)axis.MajorUnit(), (int)axis.BaseUnit(), axis.GetTextMetrics().IsDate1904()), (int)axis.BaseUnit(), axis.GetTextMetrics().IsDate1904());
                    if (step <= 0)
                        break;
                    x = x + stepX * step;
                    y = y + stepY * step;
                }

                bool minorRight = false, minorLeft = false;
                switch (axis.MinorTickMark())
                {
                    case EdgeKind.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (metrics.Rotation() < 90 || (metrics.Rotation() >= 225 && metrics.Rotation() < 270))
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                    case EdgeKind.Outside:
                        if (metrics.Rotation() < 90 || (metrics.Rotation() >= 225 && metrics.Rotation() < 270))
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                }

                x = from.X;
                y = from.Y;
                // The minor walk uses the same y bounds and end-point rounding as the major walk
                // above.
                while ((from.Y <= y && y <= to.Y) || (from.Y >= y && y >= to.Y) || Math.Round(y) == Math.Round(from.Y) || Math.Round(y) == Math.Round(to.Y))
                {
                    if (minorRight)
                        axis.GetLine().DrawLine(x, y, x + axis.MinorTickLength(), y);
                    if (minorLeft)
                        axis.GetLine().DrawLine(x - axis.MinorTickLength(), y, x, y);
                    bool isDate1904 = axis.GetTextMetrics().IsDate1904();
                    int step = CalculateDateDifference(minimum, AddDateInterval(axis.MinimumDate(), axis.MinorUnitDate(), (int)axis.MinorUnit(), (int)axis.BaseUnit(), isDate1904), (int)axis.BaseUnit(), isDate1904);
                    if (step <= 0)
                        break;
                    x = x + stepX * step;
                    y = y + stepY * step;
                }
            }

            // A positive offset still left here, which means a non-negative direction, repeats all
            // drawing with the line's Y decreased by offset. Zeroing offset makes that second pass
            // the last one.
            if (offset <= 0)
                return;

            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }
}
