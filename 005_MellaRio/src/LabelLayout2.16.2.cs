/*
 * Draws major and minor tick marks along the straight segment between two points that the chart
 * model computes. The two points come from label corners or, in leader display mode, leader
 * points, and the segment's slope picks one of two branches. Nearly horizontal segments get
 * vertical ticks placed above or below by the sign of the cross offset. Steeper segments get
 * horizontal ticks placed left or right by the model's rotation angle. Ticks are spaced from the
 * segment length divided by a count, and a positive offset causes a second drawing pass shifted
 * toward smaller Y.
 */
#pragma warning disable

internal partial struct LabelLayout2
{
        /// <summary>
        /// Count sets how many equal steps the segment is split into, and offset is how far in Y to
        /// shift for the second pass. Nothing is drawn when both tick kinds are None or the line
        /// format is not visible.
        /// </summary>
        private static void DrawDashedPath(RenderContext context, ValueRange range, int offset, int
            count)
        {
            ChartModel2 model = range.GetChartModel();
            // The segment points and the cross offset used below are read from this model after it
            // is refreshed.
            model.Refresh();
            if (range.GetMajorTickMark() == LabelPosition4.None && range.GetMinorTickMark() == LabelPosition4.None)
            {
                return;
            }

            if (!range.GetLineFormat().IsVisible())
            {
                return;
            }

            // When ticks fall between categories, count steps are used; otherwise the ticks sit on
            // the points themselves, so count points need only count - 1 steps.
            bool between = range.IsBetweenCategories() || range.GetChartModel().IsBetweenCategories();
            System.Drawing.PointF[] array;
            if (range.GetDisplayMode() != DisplayMode.Leader)
            {
                array = ChartLabelLayout.ComputeLabelCorners(model);
            }
            else
            {
                // Leader points always use the between spacing, whatever the range or model says.
                array = ChartLabelLayout.ComputeLeaderPoints(model);
                between = true;
            }

            double angle;
            // A vertical segment would divide by zero in the slope, so it is given 90 degrees
            // directly. Otherwise the absolute slope keeps the angle in the 0 to 90 degree range,
            // whichever way the points run.
            if (array[1].X == array[0].X)
            {
                angle = System.Math.PI / 2;
            }
            else
            {
                angle = System.Math.Atan(System.Math.Abs((array[0].Y -
                    array[1].Y) / (array[1].X - array[0].X)));
            }

            // For example, points (0,0) and (100,10) give atan(0.1), about 0.0997 rad, which
            // rounds to 6 degrees. That counts as horizontal if it does not exceed
            // MaxHorizontalAngle.
            int degrees = MathHelper2.RoundToInt(180d * angle / System.Math.PI);
            bool horizontal = degrees <= MathHelper2.MaxHorizontalAngle;

            // For example, count 4 gives 4 steps when between, or 3 otherwise. Count 1 in the
            // non-between case would give 0 steps, so it is raised to 1 to avoid dividing the
            // segment by zero.
            int divisions;
            if (between)
            {
                divisions = count;
            }
            else
            {
                divisions = count - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }

            // With a negative cross offset, a positive offset is applied up front and then
            // cleared. The loop below then draws only once, at the shifted position, instead of
            // drawing at both positions.
            if (model.GetCrossOffset() < 0 && offset > 0)
            {
                array[0].Y -= offset;
                array[1].Y -= offset;
                offset = 0;
            }

            // Runs once, or twice when offset is still positive after the first pass. The second
            // pass redraws the same ticks with both points moved up by offset.
            while (true)
            {
                System.Drawing.PointF start;
                System.Drawing.PointF end;
                float stepX;
                float stepY;
                if (horizontal)
                {
                    // Cross puts the tick on both sides. Inside and Outside pick opposite sides,
                    // and a negative cross offset swaps both, so Inside is above with a
                    // non-negative cross offset and below with a negative one. None leaves both
                    // flags false, so no major tick is drawn.
                    bool majorAbove = false;
                    bool majorBelow = false;
                    switch (range.GetMajorTickMark())
                    {
                        case LabelPosition4.Cross:
                            majorAbove = true;
                            majorBelow = true;
                            break;
                        case LabelPosition4.Inside:
                            if (model.GetCrossOffset() < 0)
                            {
                                majorBelow = true;
                            }
                            else
                            {
                                majorAbove = true;
                            }

                            break;
                        case LabelPosition4.Outside:
                            if (model.GetCrossOffset() < 0)
                            {
                                majorAbove = true;
                            }
                            else
                            {
                                majorBelow = true;
                            }

                            break;
                    }

                    if (range.IsReversed())
                    {
                        // A reversed range walks the segment from the second point to the first,
                        // so ticks are measured from the other end.
                        start = array[1];
                        end = array[0];
                    }
                    else
                    {
                        start = array[0];
                        end = array[1];
                    }

                    // One step is the segment divided into the divisions. A zero-length segment
                    // gives a zero step, which would never move the position forward, so the
                    // method returns instead.
                    stepX = (end.X - start.X) / divisions;
                    stepY = (end.Y - start.Y) / divisions;
                    if (stepX == 0f && stepY == 0f)
                    {
                        return;
                    }

                    // For example, start (0,100), end (200,100) and 3 divisions with tick spacing
                    // 1 give stepX of about 66.67. Major ticks land at 0, 66.67, 133.33 and 200,
                    // and 266.67 ends the loop.
                    float tickX = start.X;
                    float tickY = start.Y;
                    // The position is inside if it lies between start and end in either direction.
                    // Rounding to the same whole number as either end also counts, so float drift
                    // at the last tick (say 200.00002) still draws it.
                    while ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X) ||
                        System.Math.Round((double)tickX) == System.Math.Round((double)start.X) ||
                        System.Math.Round((double)tickX) == System.Math.Round((double)end.X))
                    {
                        if (majorAbove)
                        {
                            // Y grows downward here in the sense that an above tick spans from Y
                            // minus the tick length to Y.
                            PenFactory.DrawLine(
                                context,
                                tickX,
                                tickY - range.GetMajorTickLength(),
                                tickX,
                                tickY,
                                range.GetLineFormat());
                        }

                        if (majorBelow)
                        {
                            PenFactory.DrawLine(
                                context,
                                tickX,
                                tickY,
                                tickX,
                                tickY + range.GetMajorTickLength(),
                                range.GetLineFormat());
                        }

                        // Tick spacing counts steps per tick, so spacing 2 puts a major tick on
                        // every second step.
                        tickX += range.GetTickSpacing() * stepX;
                        tickY += range.GetTickSpacing() * stepY;
                    }

                    bool minorAbove = false;
                    bool minorBelow = false;
                    // Minor tick sides follow the same Cross, Inside and Outside rule as the major
                    // ticks, using the minor tick mark setting.
                    switch (range.GetMinorTickMark())
                    {
                        case LabelPosition4.Cross:
                            minorAbove = true;
                            minorBelow = true;
                            break;
                        case LabelPosition4.Inside:
                            if (model.GetCrossOffset() < 0)
                            {
                                minorBelow = true;
                            }
                            else
                            {
                                minorAbove = true;
                            }

                            break;
                        case LabelPosition4.Outside:
                            if (model.GetCrossOffset() < 0)
                            {
                                minorAbove = true;
                            }
                            else
                            {
                                minorBelow = true;
                            }

                            break;
                    }

                    // Minor ticks start half a spacing in, midway between major ticks. With the
                    // example above they fall at 33.33, 100 and 166.67, and 233.33 stops the loop.
                    tickX = start.X + range.GetTickSpacing() * stepX / 2f;
                    tickY = start.Y + range.GetTickSpacing() * stepY / 2f;
                    while ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X) ||
                        System.Math.Round((double)tickX) == System.Math.Round((double)start.X) ||
                        System.Math.Round((double)tickX) == System.Math.Round((double)end.X))
                    {
                        if (minorAbove)
                        {
                            PenFactory.DrawLine(
                                context,
                                tickX,
                                tickY - range.GetMinorTickLength(),
                                tickX,
                                tickY,
                                range.GetLineFormat());
                        }

                        if (minorBelow)
                        {
                            PenFactory.DrawLine(
                                context,
                                tickX,
                                tickY,
                                tickX,
                                tickY + range.GetMinorTickLength(),
                                range.GetLineFormat());
                        }

                        // With no major ticks, an extra minor tick is drawn at the next
                        // half-spacing point, where a major tick would have been. This way the
                        // minor ticks cover every half spacing.
                        if (range.GetMajorTickMark() == LabelPosition4.None)
                        {
                            tickX += range.GetTickSpacing() * stepX / 2f;
                            tickY += range.GetTickSpacing() * stepY / 2f;
                            // This bound is tested on X, like the enclosing loop, so a fill-in
                            // tick past the axis end is not drawn.
                            if ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X) ||
                                System.Math.Round((double)tickX) == System.Math.Round((double)start.X) ||
                                System.Math.Round((double)tickX) == System.Math.Round((double)end.X))
                            {
                                if (minorAbove)
                                {
                                    PenFactory.DrawLine(
                                        context,
                                        tickX,
                                        tickY - range.GetMinorTickLength(),
                                        tickX,
                                        tickY,
                                        range.GetLineFormat());
                                }

                                if (minorBelow)
                                {
                                    PenFactory.DrawLine(
                                        context,
                                        tickX,
                                        tickY,
                                        tickX,
                                        tickY + range.GetMinorTickLength(),
                                        range.GetLineFormat());
                                }
                            }

                            // The half step is undone so that the full-spacing step below keeps
                            // the minor ticks on the midpoint grid.
                            tickX -= range.GetTickSpacing() * stepX / 2f;
                            tickY -= range.GetTickSpacing() * stepY / 2f;
                        }

                        tickX += range.GetTickSpacing() * stepX;
                        tickY += range.GetTickSpacing() * stepY;
                    }
                }
                else
                {
                    // In the steep branch, the side depends on the model's rotation angle. Inside
                    // is right below 90 and from 225 up to but not including 270, and left from 90
                    // up to 225 and from 270 on. Outside is the mirror image, and Cross sets both
                    // sides.
                    bool majorRight = false;
                    bool majorLeft = false;
                    switch (range.GetMajorTickMark())
                    {
                        case LabelPosition4.Cross:
                            majorRight = true;
                            majorLeft = true;
                            break;
                        case LabelPosition4.Inside:
                            if (model.GetRotationAngle() < 90)
                            {
                                majorRight = true;
                            }
                            else if (model.GetRotationAngle() < 225)
                            {
                                majorLeft = true;
                            }
                            else if (model.GetRotationAngle() >= 270)
                            {
                                majorLeft = true;
                            }
                            else
                            {
                                majorRight = true;
                            }

                            break;
                        case LabelPosition4.Outside:
                            if (model.GetRotationAngle() < 90)
                            {
                                majorLeft = true;
                            }
                            else if (model.GetRotationAngle() < 225)
                            {
                                majorRight = true;
                            }
                            else if (model.GetRotationAngle() >= 270)
                            {
                                majorRight = true;
                            }
                            else
                            {
                                majorLeft = true;
                            }

                            break;
                    }

                    // The same reversal and step rules as the horizontal branch apply here.
                    if (range.IsReversed())
                    {
                        start = array[1];
                        end = array[0];
                    }
                    else
                    {
                        start = array[0];
                        end = array[1];
                    }

                    stepX = (end.X - start.X) / divisions;
                    stepY = (end.Y - start.Y) / divisions;
                    // A zero step would never advance along Y, so nothing is drawn.
                    if (stepX == 0f && stepY == 0f)
                    {
                        return;
                    }

                    // This loop is bounded on Y rather than X, because a steep segment may hardly
                    // change in X. The same inclusive test and rounding tolerance at the ends
                    // apply.
                    float posX = start.X;
                    float posY = start.Y;
                    while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) ||
                        System.Math.Round((double)posY) == System.Math.Round((double)start.Y) ||
                        System.Math.Round((double)posY) == System.Math.Round((double)end.Y))
                    {
                        if (majorRight)
                        {
                            // A right tick runs from the point toward larger X, and a left tick
                            // ends at the point.
                            PenFactory.DrawLine(
                                context,
                                posX,
                                posY,
                                posX + range.GetMajorTickLength(),
                                posY,
                                range.GetLineFormat());
                        }

                        if (majorLeft)
                        {
                            PenFactory.DrawLine(
                                context,
                                posX - range.GetMajorTickLength(),
                                posY,
                                posX,
                                posY,
                                range.GetLineFormat());
                        }

                        posX += range.GetTickSpacing() * stepX;
                        posY += range.GetTickSpacing() * stepY;
                    }

                    bool minorRight = false;
                    bool minorLeft = false;
                    switch (range.GetMinorTickMark())
                    {
                        case LabelPosition4.Cross:
                            minorRight = true;
                            minorLeft = true;
                            break;
                        case LabelPosition4.Inside:
                            if (model.GetRotationAngle() < 90)
                            {
                                minorRight = true;
                            }
                            else if (model.GetRotationAngle() < 225)
                            {
                                minorLeft = true;
                            }
                            else if (model.GetRotationAngle() >= 270)
                            {
                                minorLeft = true;
                            }
                            else
                            {
                                minorRight = true;
                            }

                            break;
                        case LabelPosition4.Outside:
                            if (model.GetRotationAngle() < 90)
                            {
                                minorLeft = true;
                            }
                            else if (model.GetRotationAngle() < 225)
                            {
                                minorRight = true;
                            }
                            else if (model.GetRotationAngle() >= 270)
                            {
                                minorRight = true;
                            }
                            else
                            {
                                minorLeft = true;
                            }

                            break;
                    }

                    // Minor ticks again start half a spacing along, midway between the major
                    // positions.
                    posX = start.X + range.GetTickSpacing() * stepX / 2f;
                    posY = start.Y + range.GetTickSpacing() * stepY / 2f;
                    while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) ||
                        System.Math.Round((double)posY) == System.Math.Round((double)start.Y) ||
                        System.Math.Round((double)posY) == System.Math.Round((double)end.Y))
                    {
                        if (minorRight)
                        {
                            PenFactory.DrawLine(
                                context,
                                posX,
                                posY,
                                posX + range.GetMinorTickLength(),
                                posY,
                                range.GetLineFormat());
                        }

                        if (minorLeft)
                        {
                            PenFactory.DrawLine(
                                context,
                                posX - range.GetMinorTickLength(),
                                posY,
                                posX,
                                posY,
                                range.GetLineFormat());
                        }

                        // With no major ticks, a fill-in minor tick is drawn at the next
                        // half-spacing point. Its bound is tested on Y like the enclosing loop.
                        if (range.GetMajorTickMark() == LabelPosition4.None)
                        {
                            posX += range.GetTickSpacing() * stepX / 2f;
                            posY += range.GetTickSpacing() * stepY / 2f;
                            if ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) ||
                                System.Math.Round((double)posY) == System.Math.Round((double)start.Y) ||
                                System.Math.Round((double)posY) == System.Math.Round((double)end.Y))
                            {
                                if (minorRight)
                                {
                                    PenFactory.DrawLine(
                                        context,
                                        posX,
                                        posY,
                                        posX + range.GetMinorTickLength(),
                                        posY,
                                        range.GetLineFormat());
                                }

                                if (minorLeft)
                                {
                                    PenFactory.DrawLine(
                                        context,
                                        posX - range.GetMinorTickLength(),
                                        posY,
                                        posX,
                                        posY,
                                        range.GetLineFormat());
                                }
                            }

                            // The half step is undone so that the full-spacing step keeps the
                            // minor ticks on the midpoint grid.
                            posX -= range.GetTickSpacing() * stepX / 2f;
                            posY -= range.GetTickSpacing() * stepY / 2f;
                        }

                        posX += range.GetTickSpacing() * stepX;
                        posY += range.GetTickSpacing() * stepY;
                    }
                }

                // Offset is zero or negative after a completed pass unless a second pass is due.
                // It is also zero when it was already applied before the loop.
                if (offset <= 0)
                {
                    return;
                }

                // For example, offset 10 with a non-negative cross offset draws the ticks at the
                // computed Y and then again 10 units higher. Offset is cleared so the loop ends
                // after that second pass.
                array[0].Y -= offset;
                array[1].Y -= offset;
                offset = 0;
            }
        }
}
