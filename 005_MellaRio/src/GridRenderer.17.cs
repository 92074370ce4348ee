/*
 * Draws the major and minor tick marks of a date axis through the axis's line renderer. The axis
 * line comes from GeometryHelper, and DateDifference measures how many base date units it spans.
 * The code then walks along the line one major or minor unit at a time and draws a short line at
 * each stop. Ticks point up/down or right/left depending on how steep the line is. Their side
 * depends on the tick mark type plus the sign of the area's offset, or on the area's rotation. A
 * positive offset either moves the line once or adds a second, moved pass.
 */
using System;
using System.Drawing;

internal partial struct GridRenderer
{
    /// <summary>
    /// The offset is a vertical shift in drawing units. The ticks are drawn once, or twice when a
    /// shift is still pending after the first pass.
    /// </summary>
    private static void DrawBranch(RenderContext context, AxisRange range, int offset)
    {
        // The area is refreshed before any early return, so the refresh happens even when no ticks
        // get drawn.
        ChartArea area = range.GetChartArea();
        area.Refresh();
        // Nothing to draw when both tick kinds are None or the axis line itself is hidden.
        if (range.MajorTickMark() == Alignment3.None && range.MinorTickMark() == Alignment3.None)
            return;
        if (!range.GetLineRenderer().IsVisible())
            return;

        PointF[] points = GeometryHelper.GetAxisLine(area);
        double angle;
        // A vertical line has no finite slope, so its angle is set to a right angle directly
        // instead of dividing by a zero width. Otherwise the absolute slope keeps the angle
        // between 0 and π/2, whichever way the line runs.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2.0;
        }
        else
        {
            angle = Math.Atan((double) Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        // The range limits are truncated to whole date serials before being compared in base
        // units.
        int minimum = (int) range.MinimumValue();
        int maximum = (int) range.MaximumValue();
        AxisScale scale = range.BaseUnit();
        bool extraInterval = range.IncludesEndInterval() || area.IsBetweenTicks();
        int steps;
        // Without the extra interval, the line is split into as many parts as there are base units
        // between the limits. A zero result is raised to 1 so the step sizes stay finite. With it,
        // one more slot is added; e.g. a difference of 10 gives 11 steps.
        if (!extraInterval)
        {
            steps = DateDifference(scale, minimum, maximum, range.GetChartArea().Use1904DateSystem());
            if (steps == 0)
                steps = 1;
        }
        else
        {
            steps = DateDifference(scale, minimum, maximum, range.GetChartArea().Use1904DateSystem()) + 1;
        }

        // With a negative area offset, a positive offset is applied to the line before the first
        // pass and then cleared. Only one pass is drawn in that case.
        if (area.Offset() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs once, or twice when a positive offset is still pending after the first pass (see
        // the end of the loop).
        while (true)
        {
            PointF start;
            PointF end;
            // At 45° or flatter the axis counts as horizontal, so ticks are vertical and the walk
            // is bounded by X. Steeper lines get horizontal ticks and are bounded by Y.
            if (angle <= Math.PI / 4.0)
            {
                bool upward = false;
                bool downward = false;
                // Inside and Outside swap between up and down when the area offset is negative.
                // Cross draws both halves.
                switch (range.MajorTickMark())
                {
                    case Alignment3.Cross:
                        upward = true;
                        downward = true;
                        break;
                    case Alignment3.Inside:
                        if (area.Offset() < 0)
                            downward = true;
                        else
                            upward = true;
                        break;
                    case Alignment3.Outside:
                        if (area.Offset() < 0)
                            upward = true;
                        else
                            downward = true;
                        break;
                }

                // A reversed axis is walked from the second end point back to the first.
                if (range.IsReversed())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }

                // One base unit's share of the line. E.g. 110 wide over 10 steps moves 11 per
                // unit.
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float x = start.X;
                float y = start.Y;
                // The walk continues while x lies between the end points in either direction. It
                // also continues while x rounds to an end point, so a tick that drifts just past
                // the end through float error, such as 110.0001, is still drawn.
                while (start.X <= x && x <= end.X || start.X >= x && x >= end.X || Math.Round((double) x) == Math.Round((double) start.X) || Math.Round((double) x) == Math.Round((double) end.X))
                {
                    if (upward)
                        range.GetLineRenderer().DrawLine(x, y - range.MajorTickLength(), x, y);
                    if (downward)
                        range.GetLineRenderer().DrawLine(x, y, x, y + range.MajorTickLength());
                    // The major unit is converted to base units by adding it to the maximum value
                    // and measuring the difference back. Because it is measured at the maximum
                    // each time, every step has the same size. E.g. 2 units at 11 each move x by
                    // 22, giving ticks at 0, 22, …, 110.
                    int majorInterval = DateDifference(scale, AddDateInterval(range.BaseUnit(), range.MajorUnitScale(), (int) range.MajorUnit(), (int) range.MaximumValue(), range.GetChartArea().Use1904DateSystem()), (int) range.MaximumValue(), range.GetChartArea().Use1904DateSystem());
                    // A non-positive interval would never advance, so the walk stops after the
                    // first tick.
                    if (majorInterval <= 0)
                        break;
                    x += stepX * majorInterval;
                    y += stepY * majorInterval;
                }

                // Minor ticks repeat the major choice of side, using the minor tick mark and the
                // same offset sign.
                bool minorUpward = false;
                bool minorDownward = false;
                switch (range.MinorTickMark())
                {
                    case Alignment3.Cross:
                        minorUpward = true;
                        minorDownward = true;
                        break;
                    case Alignment3.Inside:
                        if (area.Offset() < 0)
                            minorDownward = true;
                        else
                            minorUpward = true;
                        break;
                    case Alignment3.Outside:
                        if (area.Offset() < 0)
                            minorUpward = true;
                        else
                            minorDownward = true;
                        break;
                }

                // The minor walk restarts from the same start point, so minor ticks overlap major
                // ticks wherever their positions meet.
                x = start.X;
                y = start.Y;
                while (start.X <= x && x <= end.X || start.X >= x && x >= end.X || Math.Round((double) x) == Math.Round((double) start.X) || Math.Round((double) x) == Math.Round((double) end.X))
                {
                    if (minorUpward)
                        range.GetLineRenderer().DrawLine(x, y - range.MinorTickLength(), x, y);
                    if (minorDownward)
                        range.GetLineRenderer().DrawLine(x, y, x, y + range.MinorTickLength());
                    int minorInterval = DateDifference(scale, AddDateInterval(range.BaseUnit(), range.MinorUnitScale(), (int) range.MinorUnit(), (int) range.MaximumValue(), range.GetChartArea().Use1904DateSystem()), (int) range.MaximumValue(), range.GetChartArea().Use1904DateSystem());
                    if (minorInterval <= 0)
                        break;
                    x += stepX * minorInterval;
                    y += stepY * minorInterval;
                }
            }
            else
            {
                // Rotation picks the side. Inside is right below 90 and in 225–269, and left
                // otherwise. Outside is the mirror of that.
                bool right = false;
                bool left = false;
                switch (range.MajorTickMark())
                {
                    case Alignment3.Cross:
                        right = true;
                        left = true;
                        break;
                    case Alignment3.Inside:
                        if (area.Rotation() < 90)
                            right = true;
                        else if (area.Rotation() < 225 || area.Rotation() >= 270)
                            left = true;
                        else
                            right = true;
                        break;
                    case Alignment3.Outside:
                        if (area.Rotation() < 90)
                            left = true;
                        else if (area.Rotation() < 225 || area.Rotation() >= 270)
                            right = true;
                        else
                            left = true;
                        break;
                }

                if (range.IsReversed())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }

                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float x = start.X;
                float y = start.Y;
                // The same walk as the flat case, but bounded by Y, since X may barely change on a
                // steep line.
                while (start.Y <= y && y <= end.Y || start.Y >= y && y >= end.Y || Math.Round((double) y) == Math.Round((double) start.Y) || Math.Round((double) y) == Math.Round((double) end.Y))
                {
                    if (right)
                        range.GetLineRenderer().DrawLine(x, y, x + range.MajorTickLength(), y);
                    if (left)
                        range.GetLineRenderer().DrawLine(x - range.MajorTickLength(), y, x, y);
                    int majorInterval = DateDifference(scale, AddDateInterval(range.BaseUnit(), range.MajorUnitScale(), (int) range.MajorUnit(), (int) range.MaximumValue(), range.GetChartArea().Use1904DateSystem()), (int) range.MaximumValue(), range.GetChartArea().Use1904DateSystem());
                    if (majorInterval <= 0)
                        break;
                    x += stepX * majorInterval;
                    y += stepY * majorInterval;
                }

                // Minor side choice mirrors the major one through the same rotation ranges.
                bool minorRight = false;
                bool minorLeft = false;
                switch (range.MinorTickMark())
                {
                    case Alignment3.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Alignment3.Inside:
                        if (area.Rotation() < 90)
                            minorRight = true;
                        else if (area.Rotation() < 225 || area.Rotation() >= 270)
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                    case Alignment3.Outside:
                        if (area.Rotation() < 90)
                            minorLeft = true;
                        else if (area.Rotation() < 225 || area.Rotation() >= 270)
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                }

                x = start.X;
                y = start.Y;
                while (start.Y <= y && y <= end.Y || start.Y >= y && y >= end.Y || Math.Round((double) y) == Math.Round((double) start.Y) || Math.Round((double) y) == Math.Round((double) end.Y))
                {
                    if (minorRight)
                        range.GetLineRenderer().DrawLine(x, y, x + range.MinorTickLength(), y);
                    if (minorLeft)
                        range.GetLineRenderer().DrawLine(x - range.MinorTickLength(), y, x, y);
                    bool use1904 = range.GetChartArea().Use1904DateSystem();
                    // Same unit conversion as above but with the minor unit and scale. A
                    // non-positive result stops the walk after one tick.
                    int minorInterval = DateDifference(scale, AddDateInterval(range.BaseUnit(), range.MinorUnitScale(), (int) range.MinorUnit(), (int) range.MaximumValue(), use1904), (int) range.MaximumValue(), use1904);
                    if (minorInterval <= 0)
                        break;
                    x += stepX * minorInterval;
                    y += stepY * minorInterval;
                }
            }

            // A remaining positive offset moves both end points up and triggers one more full
            // pass. Clearing it guarantees the loop ends after that pass.
            if (offset <= 0)
                break;
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }
}
