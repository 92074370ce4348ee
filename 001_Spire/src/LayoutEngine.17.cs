/*
 * Draws major and minor tick marks along one chart axis line as short segments in the axis line's
 * own stroke. The method takes the line's two end points from PathBuilder2, splits the line into
 * equal intervals and steps along it by multiples of the axis tick spacing. Lines that lie close
 * to horizontal get vertical ticks placed above or below according to the chart's cross offset.
 * Other lines get horizontal ticks placed left or right according to the chart rotation. A
 * positive offset makes the whole pass run again on a copy of the line shifted toward smaller Y.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// count sets how many intervals the line is split into, and offset, when positive, is the Y
    /// shift used for the extra pass.
    /// </summary>
    private static void DrawDashedPath(RenderContext context, AxisRange axis, int offset, int count)
    {
        ChartModel2 chartData = axis.GetChartData();
        // chartData is prepared before its line points, cross offset and rotation are read below.
        chartData.Prepare();
        // With both tick kinds set to None there is nothing to draw.
        if (axis.GetMajorTickMark() == Alignment6.None && axis.GetMinorTickMark() == Alignment6.None)
        {
            return;
        }
        // Ticks share the axis line's stroke, so a hidden line also hides every tick.
        if (!axis.GetLineStroke().IsVisible())
        {
            return;
        }

        // Both tick lengths are derived from the label font size, so ticks grow with the label
        // text, and minor ticks come out shorter than major ones.
        float minorLength = ScaleTo28Percent(axis.GetLabelFormat().GetFont().Size);
        float majorLength = ScaleTo40Percent(axis.GetLabelFormat().GetFont().Size);

        // When countAll is true the line gets count intervals, so count + 1 tick positions;
        // otherwise it gets count - 1 intervals, so count positions. For example, with count 4 and
        // spacing 1 there are 5 major ticks or 4 major ticks.
        bool countAll = axis.IsValueAxis() || axis.GetChartData().IsBetweenCategories();

        PointF[] points;
        if (axis.GetDirection() != AxisDirection.Depth)
        {
            points = PathBuilder2.GetAxisLine(chartData);
        }
        else
        {
            points = PathBuilder2.GetDepthAxisLine(chartData);
            // A depth axis always uses the count-intervals layout, whatever the axis type.
            countAll = true;
        }

        double slope;
        // A vertical line would divide by zero in the slope, so its angle is set to 90 degrees
        // directly.
        if (points[1].X == points[0].X)
        {
            slope = Math.PI / 2;
        }
        else
        {
            // The absolute value keeps the angle between 0 and 90 degrees whichever way the line
            // runs. For example, points (0,100) and (100,100) give 0 degrees.
            slope = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int angle = GeometryHelper.RoundToInt(180d * slope / Math.PI);
        // The angle in whole degrees is compared with GeometryHelper.PixelMargin to choose between
        // the two tick layouts.
        bool isHorizontal = angle <= GeometryHelper.PixelMargin;

        int intervals;
        if (countAll)
        {
            intervals = count;
        }
        else
        {
            intervals = count - 1;
            // A count of 1 would otherwise give zero intervals and a division by zero below. The
            // clamp lets one interval span the whole line.
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        // With a negative cross offset, the shift is applied before the first pass and offset is
        // cleared. The outer loop then draws only once, on the shifted line.
        if (chartData.GetCrossOffset() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // The outer loop runs at most twice: once on the current line, and once more after the
        // shift at its end while offset is still positive.
        while (true)
        {
            if (isHorizontal)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                // Inside and Outside swap sides with the sign of the cross offset. An unmatched
                // value such as None leaves both flags false, so the loop below steps but draws
                // nothing.
                switch (axis.GetMajorTickMark())
                {
                    case Alignment6.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case Alignment6.Inside:
                        if (chartData.GetCrossOffset() < 0)
                            majorBelow = true;
                        else
                            majorAbove = true;
                        break;
                    case Alignment6.Outside:
                        if (chartData.GetCrossOffset() < 0)
                            majorAbove = true;
                        else
                            majorBelow = true;
                        break;
                }

                PointF start;
                PointF end;
                // A reversed axis swaps the end points, so stepping starts from the other end and
                // the steps change sign.
                if (axis.IsReversed())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                // One step is one interval. For example, a line from X 0 to X 300 with 3 intervals
                // gives stepX 100.
                float stepX = (end.X - start.X) / intervals;
                float stepY = (end.Y - start.Y) / intervals;
                // On a zero-length line the position would never move and the loops below would
                // never end.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float posX = start.X;
                float posY = start.Y;
                // The loop walks while X lies between the end points in either direction. It also
                // continues while X rounds to an end point, so float drift cannot drop the last
                // tick. For example, with stepX 100 and spacing 2, majors fall at 0 and 200, and
                // 400 ends the loop.
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X) || Math.Round(posX) == Math.Round(end.X))
                {
                    // Smaller Y is higher on a System.Drawing surface, so the above segment runs
                    // from posY - majorLength up to the line.
                    if (majorAbove)
                        StrokeDrawing.DrawSegment(context, posX, posY - majorLength, posX, posY, axis.GetLineStroke());
                    if (majorBelow)
                        StrokeDrawing.DrawSegment(context, posX, posY, posX, posY + majorLength, axis.GetLineStroke());
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (axis.GetMinorTickMark())
                {
                    case Alignment6.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case Alignment6.Inside:
                        if (chartData.GetCrossOffset() < 0)
                            minorBelow = true;
                        else
                            minorAbove = true;
                        break;
                    case Alignment6.Outside:
                        if (chartData.GetCrossOffset() < 0)
                            minorAbove = true;
                        else
                            minorBelow = true;
                        break;
                }

                // Minor ticks start half a spacing in, so they fall midway between major ticks.
                // With stepX 100 and spacing 2 they fall at 100 and 300.
                posX = start.X + axis.GetTickSpacing() * stepX / 2f;
                posY = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X) || Math.Round(posX) == Math.Round(end.X))
                {
                    if (minorAbove)
                        StrokeDrawing.DrawSegment(context, posX, posY - minorLength, posX, posY, axis.GetLineStroke());
                    if (minorBelow)
                        StrokeDrawing.DrawSegment(context, posX, posY, posX, posY + minorLength, axis.GetLineStroke());
                    // When there are no major ticks, an extra minor tick is drawn half a spacing
                    // further on, where a major tick would sit. Minor ticks then appear every half
                    // spacing: 100, 200, 300, with 400 skipped as out of range.
                    if (axis.GetMajorTickMark() == Alignment6.None)
                    {
                        posX += axis.GetTickSpacing() * stepX / 2f;
                        posY += axis.GetTickSpacing() * stepY / 2f;
                        // This extra mark is bounded by X, like the enclosing loop.
                        if ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X)
                            || Math.Round(posX) == Math.Round(start.X) || Math.Round(posX) == Math.Round(end.X))
                        {
                            if (minorAbove)
                                StrokeDrawing.DrawSegment(context, posX, posY - minorLength, posX, posY, axis.GetLineStroke());
                            if (minorBelow)
                                StrokeDrawing.DrawSegment(context, posX, posY, posX, posY + minorLength, axis.GetLineStroke());
                        }
                        // Stepping back keeps the regular advance below on the same grid as before
                        // the extra tick.
                        posX -= axis.GetTickSpacing() * stepX / 2f;
                        posY -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }
            }
            else
            {
                // For a steep line the ticks are horizontal. For Inside, rotation below 90 puts
                // them right, 90 to 224 left, 225 to 269 right, and 270 or more left; Outside uses
                // the opposite side in each range.
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.GetMajorTickMark())
                {
                    case Alignment6.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case Alignment6.Inside:
                        if (chartData.GetRotation() < 90)
                            majorRight = true;
                        else if (chartData.GetRotation() < 225)
                            majorLeft = true;
                        else if (chartData.GetRotation() >= 270)
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                    case Alignment6.Outside:
                        if (chartData.GetRotation() < 90)
                            majorLeft = true;
                        else if (chartData.GetRotation() < 225)
                            majorRight = true;
                        else if (chartData.GetRotation() >= 270)
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                }

                PointF start;
                PointF end;
                // The reversal and stepping match the horizontal branch, including the return on a
                // zero-length line.
                if (axis.IsReversed())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                float stepX = (end.X - start.X) / intervals;
                float stepY = (end.Y - start.Y) / intervals;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float posX = start.X;
                float posY = start.Y;
                // Here the walk is bounded by Y, since along a steep line Y changes the most.
                while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y)
                    || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
                {
                    if (majorRight)
                        StrokeDrawing.DrawSegment(context, posX, posY, posX + majorLength, posY, axis.GetLineStroke());
                    if (majorLeft)
                        StrokeDrawing.DrawSegment(context, posX - majorLength, posY, posX, posY, axis.GetLineStroke());
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.GetMinorTickMark())
                {
                    case Alignment6.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Alignment6.Inside:
                        if (chartData.GetRotation() < 90)
                            minorRight = true;
                        else if (chartData.GetRotation() < 225)
                            minorLeft = true;
                        else if (chartData.GetRotation() >= 270)
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                    case Alignment6.Outside:
                        if (chartData.GetRotation() < 90)
                            minorLeft = true;
                        else if (chartData.GetRotation() < 225)
                            minorRight = true;
                        else if (chartData.GetRotation() >= 270)
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                }

                // Minor ticks again start half a spacing in, between the major ticks.
                posX = start.X + axis.GetTickSpacing() * stepX / 2f;
                posY = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y)
                    || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
                {
                    if (minorRight)
                        StrokeDrawing.DrawSegment(context, posX, posY, posX + minorLength, posY, axis.GetLineStroke());
                    if (minorLeft)
                        StrokeDrawing.DrawSegment(context, posX - minorLength, posY, posX, posY, axis.GetLineStroke());
                    // The same extra mid-spacing tick as in the horizontal branch, bounded by Y
                    // this time.
                    if (axis.GetMajorTickMark() == Alignment6.None)
                    {
                        posX += axis.GetTickSpacing() * stepX / 2f;
                        posY += axis.GetTickSpacing() * stepY / 2f;
                        if ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y)
                            || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
                        {
                            if (minorRight)
                                StrokeDrawing.DrawSegment(context, posX, posY, posX + minorLength, posY, axis.GetLineStroke());
                            if (minorLeft)
                                StrokeDrawing.DrawSegment(context, posX - minorLength, posY, posX, posY, axis.GetLineStroke());
                        }
                        posX -= axis.GetTickSpacing() * stepX / 2f;
                        posY -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }
            }

            // The second pass runs only when offset is still positive. Clearing offset after the
            // shift makes the next check return.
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
