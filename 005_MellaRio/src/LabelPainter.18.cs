/*
 * Draws an axis's major and minor tick marks on a chart canvas. The line between the plot area's
 * two axis end points is split into equal steps, one per base unit of the axis range, and ticks
 * are placed along it. The axis slope picks the branch: shallow axes get ticks above or below, and
 * steep ones get ticks to the left or right. The side comes from the tick mark setting and from
 * the plot area's direction or rotation. Each tick advance is the base-unit count that one major
 * or minor unit covers from the axis minimum, found through SpanInUnits and OffsetByUnits. A
 * positive offset either moves the drawing by that amount or repeats it once at the shifted
 * position.
 */
using System;
using System.Drawing;

internal partial struct LabelPainter
{
    #region  Members

    /// <summary>
    /// Draws the major and minor tick marks along the axis of the canvas.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="canvas">The canvas holding the axis.</param>
    /// <param name="offset">The vertical offset applied to the axis end points.</param>
    private static void DrawBranch(RenderContext context, ChartCanvas canvas, int offset)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        // Refresh runs before any early return, so the plot area is updated even when no tick is
        // drawn.
        plotArea.Refresh();
        // Nothing is drawn only when both tick kinds are None; either one alone is enough to
        // continue.
        if (canvas.GetMajorTickMark() == LabelPosition.None && canvas.GetMinorTickMark() == LabelPosition.None)
            return;
        // Ticks are drawn through the axis line object, so a hidden axis line also hides its
        // ticks.
        if (!canvas.GetAxisLine().IsVisible())
            return;

        PointF[] endPoints = GeometryHelper.GetAxisEndPoints(plotArea);
        // A zero-length axis has no direction to step along, so there is nothing to draw.
        if (endPoints[0] == endPoints[1])
            return;
        double angle;
        // Abs folds the slope into 0 to PI/2, so angle measures steepness only, not which way the
        // axis runs. Equal X would divide by zero, so an exactly vertical axis gets PI/2 directly.
        if (endPoints[1].X == endPoints[0].X)
            angle = Math.PI / 2;
        else
            angle = Math.Atan((double)Math.Abs((endPoints[0].Y - endPoints[1].Y) / (endPoints[1].X - endPoints[0].X)));

        // Maximum and minimum are truncated to int before the span is counted, so a maximum of 9.7
        // counts as 9.
        int maximum = (int)canvas.GetMaximum();
        int minimum = (int)canvas.GetMinimum();
        DateUnit baseUnit = canvas.GetBaseUnit();
        // Cross-between set on either the canvas or the plot area is enough.
        bool crossBetween = canvas.IsCrossBetween() || plotArea.IsCrossBetween();

        int steps;
        if (crossBetween)
        {
            // Cross-between adds one step, so a span of 10 units divides the axis into 11 equal
            // steps instead of 10.
            steps = SpanInUnits(baseUnit, maximum, minimum, canvas.GetPlotArea().IsDateAxis()) + 1;
        }
        else
        {
            steps = SpanInUnits(baseUnit, maximum, minimum, canvas.GetPlotArea().IsDateAxis());
            // A zero span would make steps zero and the float step sizes infinite or NaN. One step
            // places ticks only at the two end points.
            if (steps == 0)
                steps = 1;
        }

        // With a negative direction, the offset is applied here once and cleared, so the loop
        // below draws only at the shifted position and returns after its first pass.
        if (plotArea.GetDirection() < 0 && offset > 0)
        {
            endPoints[0].Y -= offset;
            endPoints[1].Y -= offset;
            offset = 0;
        }

        // The loop runs at most twice. A second pass happens only when the offset is still
        // positive after the first.
        while (true)
        {
            PointF start;
            PointF end;
            // Angles up to 45 degrees count as horizontal. For example, end points (0,100) and
            // (100,0) give atan(1) = PI/4 and take this branch.
            if (angle <= Math.PI / 4)
            {
                //Horizontal axis: ticks go above and below
                bool majorAbove = false;
                bool majorBelow = false;
                // Cross sets both sides, while Inside and Outside pick opposite sides, swapped
                // when the direction is negative. Any other value, such as None, leaves both
                // false, so the loop below walks the axis without drawing.
                switch (canvas.GetMajorTickMark())
                {
                    case LabelPosition.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case LabelPosition.Inside:
                        if (plotArea.GetDirection() < 0)
                            majorBelow = true;
                        else
                            majorAbove = true;
                        break;
                    case LabelPosition.Outside:
                        if (plotArea.GetDirection() < 0)
                            majorAbove = true;
                        else
                            majorBelow = true;
                        break;
                }

                // Reversal swaps the end points, so stepping starts from the other end and stepX
                // and stepY change sign with it.
                if (canvas.IsReversed())
                {
                    start = endPoints[1];
                    end = endPoints[0];
                }
                else
                {
                    start = endPoints[0];
                    end = endPoints[1];
                }
                // Step sizes are per base unit. For example, an axis from x=0 to x=200 with 10
                // steps gives stepX = 20.
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float x = start.X;
                float y = start.Y;
                // The test accepts x moving in either direction. It also accepts any x that rounds
                // to the same pixel as an end, so float drift just past the end still draws the
                // last tick.
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round((double)x) == Math.Round((double)start.X)
                    || Math.Round((double)x) == Math.Round((double)end.X))
                {
                    if (majorAbove)
                        canvas.GetAxisLine().DrawLine(x, y - canvas.GetMajorTickLength(), x, y);
                    if (majorBelow)
                        canvas.GetAxisLine().DrawLine(x, y, x, y + canvas.GetMajorTickLength());
                    // The step is measured by offsetting the axis minimum by the major unit and
                    // counting the base units between the two, so on a date axis a unit such as
                    // one month adds the real number of base units. If this span is zero or
                    // negative, x would never leave the range, so the loop stops here.
                    int majorSpan = SpanInUnits(baseUnit,
                        OffsetByUnits(canvas.GetBaseUnit(), canvas.GetMajorUnitScale(), (int)canvas.GetMajorUnit(), (int)canvas.GetMinimum(), canvas.GetPlotArea().IsDateAxis()),
                        (int)canvas.GetMinimum(), canvas.GetPlotArea().IsDateAxis());
                    if (majorSpan <= 0)
                        break;
                    // For example, with stepX 20 and a major span of 2, ticks fall at 0, 40, ...
                    // 200, six in all. The next x, 240, fails the test and ends the loop.
                    x += stepX * majorSpan;
                    y += stepY * majorSpan;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (canvas.GetMinorTickMark())
                {
                    case LabelPosition.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case LabelPosition.Inside:
                        if (plotArea.GetDirection() < 0)
                            minorBelow = true;
                        else
                            minorAbove = true;
                        break;
                    case LabelPosition.Outside:
                        if (plotArea.GetDirection() < 0)
                            minorAbove = true;
                        else
                            minorBelow = true;
                        break;
                }

                // The minor pass restarts from the start point, so minor ticks also fall on major
                // tick positions.
                x = start.X;
                y = start.Y;
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round((double)x) == Math.Round((double)start.X)
                    || Math.Round((double)x) == Math.Round((double)end.X))
                {
                    if (minorAbove)
                        canvas.GetAxisLine().DrawLine(x, y - canvas.GetMinorTickLength(), x, y);
                    if (minorBelow)
                        canvas.GetAxisLine().DrawLine(x, y, x, y + canvas.GetMinorTickLength());
                    // Minor ticks are stepped from the axis minimum in the same way as major
                    // ticks, with the minor unit and its scale. A zero span here also stops the
                    // loop.
                    int minorSpan = SpanInUnits(baseUnit,
                        OffsetByUnits(canvas.GetBaseUnit(), canvas.GetMinorUnitScale(), (int)canvas.GetMinorUnit(), (int)canvas.GetMinimum(), canvas.GetPlotArea().IsDateAxis()),
                        (int)canvas.GetMinimum(), canvas.GetPlotArea().IsDateAxis());
                    if (minorSpan <= 0)
                        break;
                    x += stepX * minorSpan;
                    y += stepY * minorSpan;
                }
            }
            else
            {
                //Vertical axis: ticks go to the right and to the left
                bool majorRight = false;
                bool majorLeft = false;
                // Inside and Outside are chosen by rotation bands. Rotations below 90 and from 225
                // to below 270 form one band, and 90 to below 225 and 270 or more form the other.
                // For example, rotation 240 with Inside draws to the right.
                switch (canvas.GetMajorTickMark())
                {
                    case LabelPosition.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case LabelPosition.Inside:
                        if (plotArea.GetRotation() < 90)
                            majorRight = true;
                        else if (plotArea.GetRotation() < 225)
                            majorLeft = true;
                        else if (plotArea.GetRotation() < 270)
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                    case LabelPosition.Outside:
                        if (plotArea.GetRotation() < 90)
                            majorLeft = true;
                        else if (plotArea.GetRotation() < 225)
                            majorRight = true;
                        else if (plotArea.GetRotation() < 270)
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                }

                if (canvas.IsReversed())
                {
                    start = endPoints[1];
                    end = endPoints[0];
                }
                else
                {
                    start = endPoints[0];
                    end = endPoints[1];
                }
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float x = start.X;
                float y = start.Y;
                // This branch tests y instead of x. On an exactly vertical axis x never changes,
                // so a test on x would always hold and the loop would not end.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round((double)y) == Math.Round((double)start.Y)
                    || Math.Round((double)y) == Math.Round((double)end.Y))
                {
                    // Right ticks extend toward larger x from the axis point, and left ticks end
                    // at it.
                    if (majorRight)
                        canvas.GetAxisLine().DrawLine(x, y, x + canvas.GetMajorTickLength(), y);
                    if (majorLeft)
                        canvas.GetAxisLine().DrawLine(x - canvas.GetMajorTickLength(), y, x, y);
                    int majorSpan = SpanInUnits(baseUnit,
                        OffsetByUnits(canvas.GetBaseUnit(), canvas.GetMajorUnitScale(), (int)canvas.GetMajorUnit(), (int)canvas.GetMinimum(), canvas.GetPlotArea().IsDateAxis()),
                        (int)canvas.GetMinimum(), canvas.GetPlotArea().IsDateAxis());
                    if (majorSpan <= 0)
                        break;
                    x += stepX * majorSpan;
                    y += stepY * majorSpan;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (canvas.GetMinorTickMark())
                {
                    case LabelPosition.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LabelPosition.Inside:
                        if (plotArea.GetRotation() < 90)
                            minorRight = true;
                        else if (plotArea.GetRotation() < 225)
                            minorLeft = true;
                        else if (plotArea.GetRotation() < 270)
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                    case LabelPosition.Outside:
                        if (plotArea.GetRotation() < 90)
                            minorLeft = true;
                        else if (plotArea.GetRotation() < 225)
                            minorRight = true;
                        else if (plotArea.GetRotation() < 270)
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                }

                x = start.X;
                y = start.Y;
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round((double)y) == Math.Round((double)start.Y)
                    || Math.Round((double)y) == Math.Round((double)end.Y))
                {
                    if (minorRight)
                        canvas.GetAxisLine().DrawLine(x, y, x + canvas.GetMinorTickLength(), y);
                    if (minorLeft)
                        canvas.GetAxisLine().DrawLine(x - canvas.GetMinorTickLength(), y, x, y);
                    // The date-axis flag is read once here and used for both the offset and the
                    // span calls.
                    bool isDateAxis = canvas.GetPlotArea().IsDateAxis();
                    int minorSpan = SpanInUnits(baseUnit,
                        OffsetByUnits(canvas.GetBaseUnit(), canvas.GetMinorUnitScale(), (int)canvas.GetMinorUnit(), (int)canvas.GetMinimum(), isDateAxis),
                        (int)canvas.GetMinimum(), isDateAxis);
                    // A zero or negative minor span would leave y in range forever, so the pass
                    // stops after drawing one tick.
                    if (minorSpan <= 0)
                        break;
                    x += stepX * minorSpan;
                    y += stepY * minorSpan;
                }
            }

            // A positive offset still left after a pass means the direction was not negative. The
            // end points then move by the offset in Y, and both tick passes are drawn again there.
            // Clearing the offset makes the next pass the last.
            if (offset <= 0)
                return;
            endPoints[0].Y -= offset;
            endPoints[1].Y -= offset;
            offset = 0;
        }
    }

    #endregion
}
