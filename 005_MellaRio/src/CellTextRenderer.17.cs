/*
 * Draws two sets of short marks, major and minor, at even spacing along a two-point segment from
 * Geometry. Each set goes on one side of the segment, the other side, or both. The segment's slope
 * decides whether marks are vertical strokes (near-horizontal segment) or horizontal strokes
 * (steeper segment). Minor marks sit half a stride after the major grid. Every stroke is drawn
 * through cell.aqnk().afxi with two endpoints. When yOffset stays positive, the whole pass runs a
 * second time on the same points moved by yOffset toward smaller y.
 */
using System;
using System.Drawing;

internal partial struct CellTextRenderer
{
    private static void DrawHatching(RenderContext renderContext, CellContext2 cell, int yOffset, int tickCount)
    {
        // area.akbk() runs before any check, so it runs even when the method then returns without
        // drawing.
        ChartArea area = cell.aqni();
        area.akbk();

        // Nothing can be drawn when both edge kinds are None, because these two values alone
        // switch the major and minor strokes on.
        if (cell.__n3fdba35f04dc8c462986c992() == EdgeKind.None && cell.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }

        // Every stroke goes through cell.aqnk(), so a false afxj() ends the method before any
        // geometry is worked out.
        if (!cell.aqnk().afxj())
        {
            return;
        }

        // includeLast decides whether the segment is cut into tickCount intervals or tickCount -
        // 1.
        bool includeLast = cell.__n5feceb66ffc86f38d952786c() || cell.aqni().__ne29c9c180c6279b0b02abd6a();

        PointF[] points;
        // Radar cells take their points from ajxf and always use tickCount intervals; other kinds
        // use ajxe.
        if (cell.aqnj() == NodeKind2.Radar)
        {
            points = Geometry.ajxf(area);
            includeLast = true;
        }
        else
        {
            points = Geometry.ajxe(area);
        }

        double angle;
        // A vertical segment would divide by zero, so it gets π/2 directly. Otherwise the absolute
        // slope gives an angle from 0 to π/2. For example, (0,0) to (100,50) gives atan(0.5) ≈
        // 0.46, which is below π/4, so the near-horizontal branch is taken.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        int steps;
        // With tickCount 5 and includeLast false, there are 4 intervals, and a 100-unit run gives
        // a step of 25. With tickCount 1, zero intervals are raised to 1 so the step is not a
        // division by zero.
        if (includeLast)
        {
            steps = tickCount;
        }
        else
        {
            steps = tickCount - 1;
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // When __n59e19706d51d39f66711c265 is negative, the shift is applied before drawing and
        // yOffset is cleared, so only one pass is drawn, on the moved points.
        if (area.__n59e19706d51d39f66711c265() < 0 && yOffset > 0)
        {
            points[0].Y -= yOffset;
            points[1].Y -= yOffset;
            yOffset = 0;
        }

        // The loop runs once, or twice when yOffset is still positive after the first pass (see
        // the end of the loop).
        while (true)
        {
            PointF start;
            PointF end;

            // At π/4 or less, the segment is closer to horizontal, so each stroke keeps x fixed
            // and extends toward smaller y, larger y, or both.
            if (angle <= Math.PI / 4)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                // Cross marks both sides. Inside and Outside pick opposite sides, flipped by the
                // sign of __n59e19706d51d39f66711c265. Any other value leaves both flags false and
                // draws no major strokes.
                switch (cell.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case EdgeKind.Inside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                            majorBelow = true;
                        else
                            majorAbove = true;
                        break;
                    case EdgeKind.Outside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                            majorAbove = true;
                        else
                            majorBelow = true;
                        break;
                }

                // __n2c624232cdd221771294dfbb reverses the walk, so counting starts from
                // points[1].
                if (cell.__n2c624232cdd221771294dfbb())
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
                // A zero step means a zero-length segment. It would never advance x, so the method
                // returns.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                // x inside the start-to-end range in either direction, or rounding to an endpoint,
                // keeps the loop going, so float drift cannot drop the end mark. Start 0, end 100,
                // step 25 and stride 1 give marks at 0, 25, 50, 75 and 100. Stride 2 gives 0, 50
                // and 100.
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (majorAbove)
                        cell.aqnk().afxi(x, y - cell.aqnl(), x, y);
                    if (majorBelow)
                        cell.aqnk().afxi(x, y, x, y + cell.aqnl());
                    x += cell.__nb7a56873cd771f2c446d369b() * stepX;
                    y += cell.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (cell.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case EdgeKind.Inside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                            minorBelow = true;
                        else
                            minorAbove = true;
                        break;
                    case EdgeKind.Outside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                            minorAbove = true;
                        else
                            minorBelow = true;
                        break;
                }

                // Minor strokes start half a stride in. With step 25 and stride 1, they fall at
                // 12.5, 37.5, 62.5 and 87.5, between the majors.
                x = start.X + cell.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + cell.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (minorAbove)
                        cell.aqnk().afxi(x, y - cell.aqns(), x, y);
                    if (minorBelow)
                        cell.aqnk().afxi(x, y, x, y + cell.aqns());

                    // With no major marks, a minor mark is also drawn half a stride further on, at
                    // the major position. Its range check uses x, like the loop.
                    if (cell.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
                    {
                        x += cell.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += cell.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                            || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                        {
                            if (minorAbove)
                                cell.aqnk().afxi(x, y - cell.aqns(), x, y);
                            if (minorBelow)
                                cell.aqnk().afxi(x, y, x, y + cell.aqns());
                        }
                        // Undoing the half stride keeps x and y on the half-offset grid for the
                        // regular advance below.
                        x -= cell.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= cell.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }

                    x += cell.__nb7a56873cd771f2c446d369b() * stepX;
                    y += cell.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                // Above π/4, strokes keep y fixed and extend in x. The loop tests y, since x may
                // not change on a vertical segment. Values of __nc2356069e9d1e79ca9243781 below 90
                // or in [225, 270) put Inside on the right. Values in [90, 225) or 270 and up put
                // it on the left. Outside is always the mirror. For example, 240 with Inside sets
                // majorRight.
                bool majorRight = false;
                bool majorLeft = false;
                switch (cell.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                            majorRight = true;
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                            majorLeft = true;
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                    case EdgeKind.Outside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                            majorLeft = true;
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                            majorRight = true;
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                }

                // Same direction swap as in the other branch.
                if (cell.__n2c624232cdd221771294dfbb())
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
                // Same zero-length exit as in the near-horizontal branch.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                // The range test on y mirrors the x test above, including the rounding tolerance
                // at both ends.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (majorRight)
                        cell.aqnk().afxi(x, y, x + cell.aqnl(), y);
                    if (majorLeft)
                        cell.aqnk().afxi(x - cell.aqnl(), y, x, y);
                    x += cell.__nb7a56873cd771f2c446d369b() * stepX;
                    y += cell.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (cell.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                            minorRight = true;
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                            minorLeft = true;
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                    case EdgeKind.Outside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                            minorLeft = true;
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                            minorRight = true;
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                }

                // The half-stride offset places minor strokes between the major ones, as in the
                // other branch.
                x = start.X + cell.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + cell.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (minorRight)
                        cell.aqnk().afxi(x, y, x + cell.aqns(), y);
                    if (minorLeft)
                        cell.aqnk().afxi(x - cell.aqns(), y, x, y);

                    // As above, the extra minor stroke at the major position is drawn only when
                    // there are no major marks, and its range check uses y.
                    if (cell.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
                    {
                        x += cell.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += cell.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                            || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                        {
                            if (minorRight)
                                cell.aqnk().afxi(x, y, x + cell.aqns(), y);
                            if (minorLeft)
                                cell.aqnk().afxi(x - cell.aqns(), y, x, y);
                        }
                        // Restores the half-offset position before the full-stride step.
                        x -= cell.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= cell.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }

                    x += cell.__nb7a56873cd771f2c446d369b() * stepX;
                    y += cell.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }

            // A yOffset of zero or less, including one cleared by the earlier shift, ends the
            // method after this pass.
            if (yOffset <= 0)
            {
                return;
            }

            // Both points move by yOffset and yOffset is cleared, so the repeated pass is the last
            // one.
            points[0].Y -= yOffset;
            points[1].Y -= yOffset;
            yOffset = 0;
        }
    }
}
