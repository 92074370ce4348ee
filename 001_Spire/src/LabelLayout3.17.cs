/*
 * Draws an axis's tick marks. It returns early when no tick marks are set or the axis line is
 * hidden. Tick lengths come from the axis text font size, and the angle of the axis segment
 * decides whether ticks are vertical strokes on a flat axis or horizontal strokes on a steep one.
 * It then walks from one endpoint to the other, major ticks first and then minor ticks, with a
 * step length set by GetStepCount and a per-tick multiplier from GetMajorAdvance or
 * GetMinorAdvance. A positive shift either moves the endpoints up before a single pass, when
 * direction is negative, or adds a second pass with the endpoints moved up.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Works on a copy of the endpoints from GeometryHelper2, moving it by shift, and draws every
    /// stroke with the axis line format.
    /// </summary>
    private static void DrawOutline(RenderContext2 context, ValueAxis axis, int shift)
    {
        ChartModel2 dataSource = axis.GetDataSource();
        dataSource.GetChartType();
        // Both marks must be None to skip drawing; one active kind is enough to continue.
        if (axis.GetMajorTickMark() == LayoutMode.None && axis.GetMinorTickMark() == LayoutMode.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }

        // Both lengths are taken from the font size of the axis text, so changing the label font
        // also changes tick size.
        float minorLength = ScaleTo28Percent(axis.GetTextFormat().GetFont().Size);
        float majorLength = ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
        PointF[] points = GeometryHelper2.GetAxisEndpoints(dataSource);

        // Calculate the axis angle
        double slope;
        // A vertical segment would divide by zero in the slope, so the angle is set straight to
        // pi/2, which is 90 degrees.
        if (points[1].X == points[0].X)
        {
            slope = Math.PI / 2;
        }
        else
        {
            // Abs folds every direction into 0 to pi/2; endpoints (0,0) and (10,10) give atan(1) =
            // pi/4, which rounds to 45 degrees.
            slope = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int angle = MathUtil.RoundToInt(180d * slope / Math.PI);
        // Axes at or below the threshold get vertical strokes and are walked along x; steeper ones
        // are walked along y.
        bool horizontal = angle <= MathUtil.MaxHorizontalAngle;

        int firstIndex = (int)axis.GetFirstIndex();
        int lastIndex = (int)axis.GetLastIndex();
        SeriesRange range = axis.GetSeriesRange();
        bool betweenCategories = axis.IsBetweenCategories() || dataSource.IsBetweenCategories();
        int steps;
        if (betweenCategories)
        {
            // With ticks between categories the span is cut into one more segment; a count of 4
            // becomes 5 steps, so a 100-pixel axis has 20-pixel steps.
            steps = GetStepCount(range, firstIndex, lastIndex, axis.GetDataSource().IsReversed()) + 1;
        }
        else
        {
            steps = GetStepCount(range, firstIndex, lastIndex, axis.GetDataSource().IsReversed());
            // A zero count would make the float division below give infinity or NaN, so at least
            // one step is used.
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // In this case the shift is applied up front and cleared, so only one pass runs at the
        // moved position and the check at the end of the loop returns.
        if (dataSource.GetDirection() < 0 && shift > 0)
        {
            points[0].Y -= shift;
            points[1].Y -= shift;
            shift = 0;
        }

        // Runs once, or twice when a positive shift remains after the first pass.
        while (true)
        {
            PointF start;
            PointF end;
            if (horizontal)
            {
                bool majorUp = false;
                bool majorDown = false;
                // Cross draws on both sides, and a negative direction swaps the sides for Inside
                // and Outside. Any other value leaves both flags false, so the walk runs but draws
                // nothing.
                switch (axis.GetMajorTickMark())
                {
                    case LayoutMode.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case LayoutMode.Inside:
                        if (dataSource.GetDirection() < 0)
                            majorDown = true;
                        else
                            majorUp = true;
                        break;
                    case LayoutMode.Outside:
                        if (dataSource.GetDirection() < 0)
                            majorUp = true;
                        else
                            majorDown = true;
                        break;
                }

                // Swapping the endpoints flips the sign of stepX and stepY, so the walk still goes
                // from start toward end.
                if (axis.IsReverseOrder())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                // For example, start.X 0, end.X 100 and 4 steps give stepX 25, so an advance of 2
                // moves x by 50.
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;

                float x = start.X;
                float y = start.Y;
                // A flat axis is bounded by x alone, so y follows along without its own limit
                // check.
                while (IsWithinTickSpan(x, start.X, end.X))
                {
                    // Up subtracts the length from y, because y grows downward in System.Drawing
                    // coordinates.
                    if (majorUp)
                        LineDrawer.DrawLine(context, x, y - majorLength, x, y, axis.GetLineFormat());
                    if (majorDown)
                        LineDrawer.DrawLine(context, x, y, x, y + majorLength, axis.GetLineFormat());
                    // The advance is recomputed on every tick and multiplies the step, so one tick
                    // can skip several category positions. If the advance is zero, x would never
                    // move, so the walk stops there.
                    int advance = GetMajorAdvance(axis, range);
                    if (advance == 0)
                        break;
                    x += stepX * advance;
                    y += stepY * advance;
                }

                bool minorUp = false;
                bool minorDown = false;
                switch (axis.GetMinorTickMark())
                {
                    case LayoutMode.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case LayoutMode.Inside:
                        if (dataSource.GetDirection() < 0)
                            minorDown = true;
                        else
                            minorUp = true;
                        break;
                    case LayoutMode.Outside:
                        if (dataSource.GetDirection() < 0)
                            minorUp = true;
                        else
                            minorDown = true;
                        break;
                }

                // The minor walk restarts at the same start point, so minor ticks can land on the
                // same spots as major ticks.
                x = start.X;
                y = start.Y;
                while (IsWithinTickSpan(x, start.X, end.X))
                {
                    if (minorUp)
                        LineDrawer.DrawLine(context, x, y - minorLength, x, y, axis.GetLineFormat());
                    if (minorDown)
                        LineDrawer.DrawLine(context, x, y, x, y + minorLength, axis.GetLineFormat());
                    int advance = GetMinorAdvance(axis, range);
                    if (advance == 0)
                        break;
                    x += stepX * advance;
                    y += stepY * advance;
                }
            }
            else
            {
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.GetMajorTickMark())
                {
                    case LayoutMode.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case LayoutMode.Inside:
                        // On steep axes the side for Inside and Outside comes from the chart
                        // rotation instead of the direction sign.
                        if (PointsRight(dataSource.GetRotation()))
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                    case LayoutMode.Outside:
                        if (PointsRight(dataSource.GetRotation()))
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                }

                if (axis.IsReverseOrder())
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
                // A steep axis is bounded by y alone, so x is not checked.
                while (IsWithinTickSpan(y, start.Y, end.Y))
                {
                    if (majorRight)
                        LineDrawer.DrawLine(context, x, y, x + majorLength, y, axis.GetLineFormat());
                    if (majorLeft)
                        LineDrawer.DrawLine(context, x - majorLength, y, x, y, axis.GetLineFormat());
                    int advance = GetMajorAdvance(axis, range);
                    if (advance == 0)
                        break;
                    x += stepX * advance;
                    y += stepY * advance;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.GetMinorTickMark())
                {
                    case LayoutMode.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LayoutMode.Inside:
                        if (PointsRight(dataSource.GetRotation()))
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                    case LayoutMode.Outside:
                        if (PointsRight(dataSource.GetRotation()))
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                }

                x = start.X;
                y = start.Y;
                while (IsWithinTickSpan(y, start.Y, end.Y))
                {
                    if (minorRight)
                        LineDrawer.DrawLine(context, x, y, x + minorLength, y, axis.GetLineFormat());
                    if (minorLeft)
                        LineDrawer.DrawLine(context, x - minorLength, y, x, y, axis.GetLineFormat());
                    int advance = GetMinorAdvance(axis, range);
                    if (advance == 0)
                        break;
                    x += stepX * advance;
                    y += stepY * advance;
                }
            }

            // A second pass runs only while shift is still positive. Clearing it below guarantees
            // the loop ends after that pass.
            if (shift <= 0)
            {
                return;
            }
            // Both endpoints move by the same amount, so the angle and step length stay the same
            // for the repeated pass.
            points[0].Y -= shift;
            points[1].Y -= shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Accepts a value between start and end in either order, or one that rounds to the same
    /// integer as an endpoint. This tolerance lets float drift still draw the last tick: with start
    /// 0 and end 100, a value of 100.3 rounds to 100 and counts.
    /// </summary>
    private static bool IsWithinTickSpan(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round((double)value) == Math.Round((double)start)
            || Math.Round((double)value) == Math.Round((double)end);
    }

    /// <summary>
    /// True below 90 and in [225, 270); for example 45 and 250 give true, while 90 and 180 give
    /// false.
    /// </summary>
    private static bool PointsRight(int rotation)
    {
        return rotation < 90 || (rotation >= 225 && rotation < 270);
    }

    /// <summary>
    /// Builds a start index from the axis series range, major unit, major interval and last index,
    /// then counts steps from it to the last index. That count multiplies the step length in the
    /// walk.
    /// </summary>
    private static int GetMajorAdvance(ValueAxis axis, SeriesRange range)
    {
        bool reversed = axis.GetDataSource().IsReversed();
        int lastIndex = (int)axis.GetLastIndex();
        return GetStepCount(range, GetStartIndex(axis.GetSeriesRange(), axis.GetMajorUnit(), (int)axis.GetMajorInterval(), lastIndex, reversed), lastIndex, reversed);
    }

    /// <summary>
    /// Same as the major version but uses the minor unit and interval. A zero result ends the minor
    /// walk after its first tick.
    /// </summary>
    private static int GetMinorAdvance(ValueAxis axis, SeriesRange range)
    {
        bool reversed = axis.GetDataSource().IsReversed();
        int lastIndex = (int)axis.GetLastIndex();
        return GetStepCount(range, GetStartIndex(axis.GetSeriesRange(), axis.GetMinorUnit(), (int)axis.GetMinorInterval(), lastIndex, reversed), lastIndex, reversed);
    }
}
