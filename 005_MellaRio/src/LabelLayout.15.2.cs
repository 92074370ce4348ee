/*
 * Draws tick marks along one straight segment taken from EdgePoints. DrawDashedPath picks the
 * segment and uses its slope to decide whether to walk it along X or along Y. It then draws major
 * ticks at each step and minor ticks between them through LineDrawer.wtv. The side of the segment
 * each tick set lands on comes from the axis's two EdgeKind values, combined with the sign or
 * range of values read from ChartData2. With a positive offset the segment is drawn twice, the
 * second time shifted up by the offset, unless a negative data value makes the shift happen once
 * before the only pass. IsWithinSpan is the guard of every walk.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Walks the segment in count-derived steps and draws ticks of length axis.ofa() for the first
    /// EdgeKind and axis.ofb() for the second, all with axis.oeq(); nothing is returned and the
    /// only output is the LineDrawer.wtv calls.
    /// </summary>
    private static void DrawDashedPath(RenderContext3 context, AxisScale axis, int offset, int count)
    {
        ChartData2 data = axis.oen();
        // data.afnn() runs before any of data's values are read below.
        data.afnn();
        // With both tick kinds set to None there is nothing to draw, so the method stops before
        // computing any geometry.
        if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None && axis.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }
        if (!axis.oeq().awls())
        {
            return;
        }

        // reversed only changes how many intervals count is split into; the Series branch below
        // forces it to true whatever the axis reports.
        bool reversed = axis.__n5feceb66ffc86f38d952786c() || axis.oen().__ne29c9c180c6279b0b02abd6a();
        PointF[] points;
        if (axis.oeo() != CellKind2.Series)
        {
            points = EdgePoints.aqba(data);
        }
        else
        {
            points = EdgePoints.aqbb(data);
            reversed = true;
        }

        // A vertical segment would divide by zero, so it is given pi/2 directly; otherwise the
        // angle is atan of the absolute slope, always within 0..pi/2. Example: (0,0) to (100,10)
        // gives atan(0.1) ≈ 0.0997 rad ≈ 5.71 degrees before MathUtil2.awkl.
        double angle = points[1].X == points[0].X
            ? Math.PI / 2
            : Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        int degrees = MathUtil2.awkl(180d * angle / Math.PI);
        // Segments at or below the MathUtil2.awkh threshold are walked along X with vertical
        // ticks; steeper ones are walked along Y with horizontal ticks, because X may not change
        // at all on a near-vertical segment.
        bool horizontal = degrees <= MathUtil2.awkh;

        int intervals;
        // Example: count 5 gives 4 intervals when not reversed (5 positions, both ends included)
        // and 5 when reversed; a count of 1 is raised to 1 interval so the step division below
        // never divides by zero.
        if (reversed)
        {
            intervals = count;
        }
        else
        {
            intervals = count - 1;
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        // With a negative value and a positive offset the shift is applied up front and offset is
        // cleared, so the loop below makes one pass only, on the shifted segment.
        if (data.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: a first pass on the current points, then, if offset is still
        // positive, a second pass on points moved up by offset.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;
            float posX;
            float posY;

            if (horizontal)
            {
                bool majorBefore = false;
                bool majorAfter = false;
                // Cross puts major ticks on both sides; Inside and Outside pick opposite sides,
                // and a negative data value swaps which side each one picks.
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorBefore = true;
                        majorAfter = true;
                        break;
                    case EdgeKind.Inside:
                        if (data.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorAfter = true;
                        }
                        else
                        {
                            majorBefore = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (data.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorBefore = true;
                        }
                        else
                        {
                            majorAfter = true;
                        }
                        break;
                }

                // The walk direction only sets where stepping starts; stepX and stepY take their
                // signs from end minus start, so either order moves toward end.
                if (axis.__n44cb730c420480a0477b505a())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                stepX = (end.X - start.X) / intervals;
                stepY = (end.Y - start.Y) / intervals;
                // A zero-length segment gives zero steps and the walk would never leave the start
                // point, so the method returns without drawing.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                posX = start.X;
                posY = start.Y;
                // Walks from start by __nb7a56873cd771f2c446d369b() intervals per tick. Example: X
                // from 0 to 100 with 4 intervals and multiplier 1 draws majors at 0, 25, 50, 75
                // and 100, then stops at 125.
                while (IsWithinSpan(posX, start.X, end.X))
                {
                    if (majorBefore)
                    {
                        LineDrawer.wtv(context, posX, posY - axis.ofa(), posX, posY, axis.oeq());
                    }
                    if (majorAfter)
                    {
                        LineDrawer.wtv(context, posX, posY, posX, posY + axis.ofa(), axis.oeq());
                    }
                    posX += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorBefore = false;
                bool minorAfter = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorBefore = true;
                        minorAfter = true;
                        break;
                    case EdgeKind.Inside:
                        if (data.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorAfter = true;
                        }
                        else
                        {
                            minorBefore = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (data.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorBefore = true;
                        }
                        else
                        {
                            minorAfter = true;
                        }
                        break;
                }

                // Minor ticks start half a stride in, so with the example above they fall at 12.5,
                // 37.5, 62.5 and 87.5.
                posX = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                posY = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinSpan(posX, start.X, end.X))
                {
                    if (minorBefore)
                    {
                        LineDrawer.wtv(context, posX, posY - axis.ofb(), posX, posY, axis.oeq());
                    }
                    if (minorAfter)
                    {
                        LineDrawer.wtv(context, posX, posY, posX, posY + axis.ofb(), axis.oeq());
                    }
                    // When no major ticks are drawn, a minor tick is also drawn half a stride
                    // further on, at the places majors would occupy (25, 50, 75, 100 in the
                    // example). The position is then stepped back so the normal stride below stays
                    // aligned.
                    if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
                    {
                        posX += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsWithinSpan(posX, start.X, end.X))
                        {
                            if (minorBefore)
                            {
                                LineDrawer.wtv(context, posX, posY - axis.ofb(), posX, posY, axis.oeq());
                            }
                            if (minorAfter)
                            {
                                LineDrawer.wtv(context, posX, posY, posX, posY + axis.ofb(), axis.oeq());
                            }
                        }
                        posX -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    posX += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                // Same walk as the horizontal branch but guarded on Y, and the ticks run sideways:
                // "after" extends toward +X and "before" toward -X.
                bool majorAfter = false;
                bool majorBefore = false;
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorAfter = true;
                        majorBefore = true;
                        break;
                    case EdgeKind.Inside:
                        // The side is chosen from __nd029fa3a95e174a19934857f(): values below 90
                        // or in [225, 270) take one side, and every other value takes the opposite
                        // side. Outside swaps the choice made by Inside.
                        if (data.__nd029fa3a95e174a19934857f() < 90
                            || (data.__nd029fa3a95e174a19934857f() >= 225 && data.__nd029fa3a95e174a19934857f() < 270))
                        {
                            majorAfter = true;
                        }
                        else
                        {
                            majorBefore = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (data.__nd029fa3a95e174a19934857f() < 90
                            || (data.__nd029fa3a95e174a19934857f() >= 225 && data.__nd029fa3a95e174a19934857f() < 270))
                        {
                            majorBefore = true;
                        }
                        else
                        {
                            majorAfter = true;
                        }
                        break;
                }

                if (axis.__n44cb730c420480a0477b505a())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                stepX = (end.X - start.X) / intervals;
                stepY = (end.Y - start.Y) / intervals;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                posX = start.X;
                posY = start.Y;
                // Y is the walk coordinate here because on a steep segment it changes faster than
                // X, which keeps IsWithinSpan meaningful.
                while (IsWithinSpan(posY, start.Y, end.Y))
                {
                    if (majorAfter)
                    {
                        LineDrawer.wtv(context, posX, posY, posX + axis.ofa(), posY, axis.oeq());
                    }
                    if (majorBefore)
                    {
                        LineDrawer.wtv(context, posX - axis.ofa(), posY, posX, posY, axis.oeq());
                    }
                    posX += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorAfter = false;
                bool minorBefore = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorAfter = true;
                        minorBefore = true;
                        break;
                    case EdgeKind.Inside:
                        if (data.__nd029fa3a95e174a19934857f() < 90
                            || (data.__nd029fa3a95e174a19934857f() >= 225 && data.__nd029fa3a95e174a19934857f() < 270))
                        {
                            minorAfter = true;
                        }
                        else
                        {
                            minorBefore = true;
                        }
                        break;
                    case EdgeKind.Outside:
                        if (data.__nd029fa3a95e174a19934857f() < 90
                            || (data.__nd029fa3a95e174a19934857f() >= 225 && data.__nd029fa3a95e174a19934857f() < 270))
                        {
                            minorBefore = true;
                        }
                        else
                        {
                            minorAfter = true;
                        }
                        break;
                }

                posX = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                posY = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinSpan(posY, start.Y, end.Y))
                {
                    if (minorAfter)
                    {
                        LineDrawer.wtv(context, posX, posY, posX + axis.ofb(), posY, axis.oeq());
                    }
                    if (minorBefore)
                    {
                        LineDrawer.wtv(context, posX - axis.ofb(), posY, posX, posY, axis.oeq());
                    }
                    // As in the horizontal branch, missing major ticks are filled in by an extra
                    // minor tick at each full-stride point, and the position is then restored.
                    if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
                    {
                        posX += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsWithinSpan(posY, start.Y, end.Y))
                        {
                            if (minorAfter)
                            {
                                LineDrawer.wtv(context, posX, posY, posX + axis.ofb(), posY, axis.oeq());
                            }
                            if (minorBefore)
                            {
                                LineDrawer.wtv(context, posX - axis.ofb(), posY, posX, posY, axis.oeq());
                            }
                        }
                        posX -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        posY -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    posX += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    posY += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }

            // A zero or negative offset, or one already used, ends the method. Otherwise the
            // segment is moved up by offset (Y decreases) and the whole walk repeats once.
            if (offset <= 0)
            {
                return;
            }
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// True when value lies between from and to in either order, or when it rounds to the same
    /// integer as either end. The rounding lets accumulated float error just past an end still
    /// count: value 100.3 with to 100 passes, 101 does not. Math.Round rounds halves to even, so
    /// 100.5 also passes.
    /// </summary>
    private static bool IsWithinSpan(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
