/*
 * Draws major and minor tick marks along an axis segment whose two endpoints come from the chart
 * layout engine. The segment's slope picks between two branches: at 45 degrees or less, ticks are
 * vertical strokes and the walk is bounded by X; otherwise ticks are horizontal strokes and it is
 * bounded by Y. Each branch first walks whole steps for major ticks, then walks from a half-step
 * in for minor ticks. Which side of the line each tick goes on comes from the axis layout modes
 * plus a model value: its sign in the first branch, its angle range in the second. A positive
 * offset makes the outer loop run a second pass with both endpoints moved up by that offset.
 */
using System;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    private static void DrawStrokedPath(RenderContext2 context, AxisScale axis, int offset, int divisions)
    {
        ChartModel2 model = axis.ahxw();
        model.aghk();
        // With both major and minor modes None there is nothing to stroke, so the method leaves
        // before any geometry is computed.
        if (axis.__n3fdba35f04dc8c462986c992() == LayoutMode.None && axis.__n4523540f1504cd17100c4835() == LayoutMode.None)
        {
            return;
        }
        if (!axis.ahxy().tde())
        {
            return;
        }

        float majorLength = ScaleByPointFour(axis.ahyc().__n5feceb66ffc86f38d952786c().Size);
        float minorLength = ScaleByPointTwoEight(axis.ahyc().__n5feceb66ffc86f38d952786c().Size);
        // This flag decides whether the segment is split into all divisions or one fewer; a depth
        // axis forces it true below.
        bool includeLast = axis.__n5feceb66ffc86f38d952786c() || axis.ahxw().__n624b60c58c9d8bfb6ff1886c();

        PointF[] ends;
        if (axis.ahxx() != AxisKind.Depth)
        {
            ends = ChartLayoutEngine.GetCornerPoints(model);
        }
        else
        {
            ends = ChartLayoutEngine.GetRotatedCorners(model);
            includeLast = true;
        }

        double angle;
        // A vertical segment would divide by zero in the slope, so it is given a right angle
        // directly, which sends it to the Y-bounded branch. Otherwise Atan of the absolute slope
        // yields an angle from 0 to PI/2.
        if (ends[1].X == ends[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((ends[0].Y - ends[1].Y) / (ends[1].X - ends[0].X)));
        }

        // For example, 5 divisions give 5 steps when the last one is included and 4 when it is
        // not. A single division without the last becomes 0, which is raised to 1 so the step
        // sizes below are never divided by zero.
        int steps;
        if (includeLast)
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

        // With a negative model value the offset is applied once up front and then cleared, so the
        // outer loop makes only one pass.
        if (model.__n5f9c4ab08cac7457e9111a30() < 0 && offset > 0)
        {
            ends[0].Y -= offset;
            ends[1].Y -= offset;
            offset = 0;
        }

        // The loop ends at the bottom once offset is zero, so it runs at most twice: once at the
        // original endpoints and once shifted up by offset.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;
            float x;
            float y;

            if (angle <= Math.PI / 4)
            {
                // Cross puts ticks on both sides, and Inside and Outside pick opposite sides by
                // the sign of the model value. Any other mode leaves both flags false, so the
                // major walk below advances without stroking anything.
                bool majorAbove = false;
                bool majorBelow = false;
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case LayoutMode.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case LayoutMode.Inside:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case LayoutMode.Outside:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                // The axis flag reverses the walking direction by swapping which endpoint is the
                // start.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    start = ends[1];
                    end = ends[0];
                }
                else
                {
                    start = ends[0];
                    end = ends[1];
                }
                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;
                // A zero step would never move x away from start, so IsInSpan would stay true and
                // the walk would not end; returning here stops that.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                x = start.X;
                y = start.Y;
                // Each pass advances by the step times the value from __nb7a56873cd771f2c446d369b,
                // so with that value at 2 only every other division gets a tick.
                while (IsInSpan(x, start.X, end.X))
                {
                    if (majorAbove)
                    {
                        // Y grows downward in System.Drawing coordinates, so subtracting the
                        // length places this stroke above the line and adding it places the next
                        // one below.
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x, y - majorLength, x, y);
                    }
                    if (majorBelow)
                    {
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x, y, x, y + majorLength);
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case LayoutMode.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case LayoutMode.Inside:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case LayoutMode.Outside:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // Minor ticks start half of the scaled step from the start, so they fall midway
                // between major positions.
                x = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsInSpan(x, start.X, end.X))
                {
                    if (minorAbove)
                    {
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x, y - minorLength, x, y);
                    }
                    if (minorBelow)
                    {
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x, y, x, y + minorLength);
                    }
                    // When no major ticks are drawn, an extra minor tick is placed a further
                    // half-step on, and x and y are then restored. For example, with start 0, step
                    // 10 and a factor of 1, minors land at 5, 10, 15, 20 and so on.
                    if (axis.__n3fdba35f04dc8c462986c992() == LayoutMode.None)
                    {
                        x += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        // This check tests X, as this branch is bounded by X.
                        if (IsInSpan(x, start.X, end.X))
                        {
                            if (minorAbove)
                            {
                                axis.ahxy().__n5feceb66ffc86f38d952786c(x, y - minorLength, x, y);
                            }
                            if (minorBelow)
                            {
                                axis.ahxy().__n5feceb66ffc86f38d952786c(x, y, x, y + minorLength);
                            }
                        }
                        x -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                // In the steep branch the side comes from the model's angle value instead of its
                // sign. For Inside, below 90 or from 225 up to but not including 270 gives right,
                // and 90 to 224 or 270 and above gives left. Outside is the mirror, so for example
                // 180 gives left for Inside and right for Outside.
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case LayoutMode.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case LayoutMode.Inside:
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            majorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case LayoutMode.Outside:
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            majorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                if (axis.__n2c624232cdd221771294dfbb())
                {
                    start = ends[1];
                    end = ends[0];
                }
                else
                {
                    start = ends[0];
                    end = ends[1];
                }
                // Steps are computed in both axes even though only Y bounds this walk, so the
                // ticks still follow the slant of the segment.
                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                x = start.X;
                y = start.Y;
                // Y bounds this walk because a near-vertical segment may have no X extent, which
                // would make an X bound useless.
                while (IsInSpan(y, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x, y, x + majorLength, y);
                    }
                    if (majorLeft)
                    {
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x - majorLength, y, x, y);
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case LayoutMode.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LayoutMode.Inside:
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            minorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case LayoutMode.Outside:
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            minorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // Minor ticks again start a half scaled step in, mirroring the X-bounded branch
                // with horizontal strokes.
                x = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsInSpan(y, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x, y, x + minorLength, y);
                    }
                    if (minorLeft)
                    {
                        axis.ahxy().__n5feceb66ffc86f38d952786c(x - minorLength, y, x, y);
                    }
                    // With major mode None, the extra half-step minor tick is added here too,
                    // bounded by Y, and then the position is restored before the full step.
                    if (axis.__n3fdba35f04dc8c462986c992() == LayoutMode.None)
                    {
                        x += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsInSpan(y, start.Y, end.Y))
                        {
                            if (minorRight)
                            {
                                axis.ahxy().__n5feceb66ffc86f38d952786c(x, y, x + minorLength, y);
                            }
                            if (minorLeft)
                            {
                                axis.ahxy().__n5feceb66ffc86f38d952786c(x - minorLength, y, x, y);
                            }
                        }
                        x -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }

            // After the first pass, a remaining offset moves both endpoints up and the loop
            // redraws. Clearing offset makes the second pass return here.
            if (offset <= 0)
            {
                return;
            }
            ends[0].Y -= offset;
            ends[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Accepts a value lying between the two bounds in either order, so reversed start and end
    /// still work. It also accepts a value that rounds to the same integer as either bound, which
    /// tolerates float drift. For example, stepping 0 to 100 in thirds can land at 100.00001, which
    /// fails both range tests but rounds to 100, so the last tick is kept.
    /// </summary>
    private static bool IsInSpan(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
