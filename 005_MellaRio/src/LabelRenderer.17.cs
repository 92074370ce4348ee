/*
 * Draws major and minor tick marks along a straight segment taken from a chart series. DrawDashes
 * gets the segment's two endpoints and uses its slope to decide whether ticks stand up from a
 * mostly horizontal line or sideways from a mostly vertical one. It cuts the segment into equal
 * steps and walks it twice: major ticks at whole steps, then minor ticks half a step later. Which
 * side of the line a tick goes on comes from the node's two edge kinds and from the series' sign
 * or angle. IsWithinSpan ends each walk, with a rounding tolerance at both ends.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer
{
    /// <summary>
    /// Draws all ticks for one node. divisions sets how many equal parts the segment is cut into. A
    /// positive offset draws the whole tick set a second time, with both endpoints moved up (Y
    /// reduced) by offset.
    /// </summary>
    private static void DrawDashes(RenderContext context, LayoutNode node, int offset, int divisions)
    {
        ChartSeries series = node.opz();
        // agbk() runs on every call, before any of the early returns below.
        series.agbk();
        // The first edge kind places major ticks and the second places minor ticks; with both None
        // there is nothing to draw.
        if (node.__n3fdba35f04dc8c462986c992() == EdgeKind.None && node.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }
        // The same oqc() value is passed to every line draw below; when its axbj() is false no
        // tick is drawn at all.
        if (!node.oqc().axbj())
        {
            return;
        }

        // wholeSpan decides whether the step count is divisions or divisions - 1 (see the steps
        // choice below).
        bool wholeSpan = node.__n5feceb66ffc86f38d952786c() || node.opz().__ne29c9c180c6279b0b02abd6a();
        PointF[] points;
        // Depth nodes take their endpoints from aqpz and always use the full division count.
        if (node.oqa() != NodeKind2.Depth)
        {
            points = GeometryHelper.aqpy(series);
        }
        else
        {
            points = GeometryHelper.aqpz(series);
            wholeSpan = true;
        }

        double angle;
        // A vertical segment would divide by zero, so it is given 90 degrees directly. Because of
        // Math.Abs the angle is always between 0 and 90 degrees, whatever the direction: (0,0) to
        // (10,10) gives atan(1) = 45 degrees.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathHelper3.axac(180d * angle / Math.PI);
        // Segments at or below the MathHelper3.awzy angle get vertical ticks; steeper ones get
        // horizontal ticks.
        bool horizontal = degrees <= MathHelper3.awzy;

        int steps;
        // With divisions = 5: wholeSpan gives 5 steps, otherwise 4. Only a result of exactly 0 is
        // raised to 1.
        if (wholeSpan)
        {
            steps = divisions;
        }
        else
        {
            steps = divisions - 1;
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // For a negative series value the shift is applied before the first pass and offset is
        // cleared, so only the shifted set is drawn.
        if (series.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs once, or twice when offset is still positive after the first pass; see the end of
        // the loop.
        while (true)
        {
            PointF start;
            PointF end;
            if (horizontal)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                // Cross puts major ticks on both sides. Inside and Outside pick opposite sides,
                // and a negative series value swaps the side again.
                switch (node.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case EdgeKind.Inside:
                        if (series.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (series.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                // When this flag is set the walk runs from points[1] back to points[0], so ticks
                // are laid out from the other end.
                if (node.__n2c624232cdd221771294dfbb())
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
                // A zero-length segment would never move posX, and the walk below would never end,
                // so the method stops here.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                // Example: from (0,0) to (100,0) with 4 steps and a stride factor of 1, stepX is
                // 25, so major ticks fall at X = 0, 25, 50, 75 and 100. At 125 the walk ends.
                float posX = start.X;
                float posY = start.Y;
                while (IsWithinSpan(posX, start.X, end.X))
                {
                    if (majorAbove)
                    {
                        // Major ticks have length __nef2d127de37b942baad06145(); the "above" tick
                        // ends on the line at posY and the "below" tick starts there.
                        LineRenderer.xgn(context, posX, posY - node.__nef2d127de37b942baad06145(), posX, posY, node.oqc());
                    }
                    if (majorBelow)
                    {
                        LineRenderer.xgn(context, posX, posY, posX, posY + node.__nef2d127de37b942baad06145(), node.oqc());
                    }
                    // __nb7a56873cd771f2c446d369b() scales the stride, so a factor of 2 places
                    // ticks on every other step.
                    posX += node.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += node.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (node.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case EdgeKind.Inside:
                        if (series.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (series.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // Minor ticks start half a stride in. In the example above they fall at 12.5,
                // 37.5, 62.5 and 87.5, and 112.5 is out of range.
                posX = start.X + node.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                posY = start.Y + node.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinSpan(posX, start.X, end.X))
                {
                    if (minorAbove)
                    {
                        // Minor ticks use the shorter length from oqj() rather than the major tick
                        // length.
                        LineRenderer.xgn(context, posX, posY - node.oqj(), posX, posY, node.oqc());
                    }
                    if (minorBelow)
                    {
                        LineRenderer.xgn(context, posX, posY, posX, posY + node.oqj(), node.oqc());
                    }
                    // When there are no major ticks, a minor tick is also drawn at each full-step
                    // point. The example then gets ticks every 12.5 from 12.5 to 100, with none at
                    // the start point.
                    if (node.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
                    {
                        posX += node.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY += node.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        // This extra tick is range-checked on Y. On a flat segment start.Y equals
                        // end.Y, so the check always passes.
                        if (IsWithinSpan(posY, start.Y, end.Y))
                        {
                            if (minorAbove)
                            {
                                LineRenderer.xgn(context, posX, posY - node.oqj(), posX, posY, node.oqc());
                            }
                            if (minorBelow)
                            {
                                LineRenderer.xgn(context, posX, posY, posX, posY + node.oqj(), node.oqc());
                            }
                        }
                        // The half step is undone so that the main stride stays on the half-step
                        // positions.
                        posX -= node.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY -= node.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    posX += node.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += node.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                bool majorRight = false;
                bool majorLeft = false;
                // Here the side is chosen from the series angle in degrees. For Inside, below 90
                // and from 225 to 269 go right, while 90 to 224 and 270 and above go left. Outside
                // uses the opposite sides.
                switch (node.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (series.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorRight = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (series.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorRight = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                // The walk direction is chosen exactly as in the horizontal branch.
                if (node.__n2c624232cdd221771294dfbb())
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
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float posX = start.X;
                float posY = start.Y;
                // This walk is bounded by Y, since a steep segment may hardly change in X.
                while (IsWithinSpan(posY, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        // The right tick starts at the line and the left tick ends there, each
                        // __nef2d127de37b942baad06145() long.
                        LineRenderer.xgn(context, posX, posY, posX + node.__nef2d127de37b942baad06145(), posY, node.oqc());
                    }
                    if (majorLeft)
                    {
                        LineRenderer.xgn(context, posX - node.__nef2d127de37b942baad06145(), posY, posX, posY, node.oqc());
                    }
                    posX += node.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += node.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (node.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (series.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorRight = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (series.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorRight = true;
                        }
                        else if (series.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // Minor ticks again start half a stride in, with the same extra full-step ticks
                // when there are no major ticks.
                posX = start.X + node.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                posY = start.Y + node.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinSpan(posY, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        LineRenderer.xgn(context, posX, posY, posX + node.oqj(), posY, node.oqc());
                    }
                    if (minorLeft)
                    {
                        LineRenderer.xgn(context, posX - node.oqj(), posY, posX, posY, node.oqc());
                    }
                    if (node.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
                    {
                        posX += node.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY += node.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsWithinSpan(posY, start.Y, end.Y))
                        {
                            if (minorRight)
                            {
                                LineRenderer.xgn(context, posX, posY, posX + node.oqj(), posY, node.oqc());
                            }
                            if (minorLeft)
                            {
                                LineRenderer.xgn(context, posX - node.oqj(), posY, posX, posY, node.oqc());
                            }
                        }
                        posX -= node.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY -= node.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    posX += node.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += node.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }

            // After the second pass offset is 0, so the loop cannot run more than twice.
            if (offset <= 0)
            {
                return;
            }
            // Both endpoints move up by offset. The next pass rebuilds start, end and the steps
            // from these shifted points.
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Returns true when value lies between start and end in either order. It is also true when
    /// value rounds to the same whole number as either end, so float drift on the last tick does
    /// not drop it: 100.3 against an end of 100 still counts. Math.Round rounds halves to even by
    /// default, so 100.5 becomes 100 and counts too.
    /// </summary>
    private static bool IsWithinSpan(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round((double)value) == Math.Round((double)start)
            || Math.Round((double)value) == Math.Round((double)end);
    }
}
