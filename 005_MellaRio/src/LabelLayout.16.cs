/*
 * Draws major and minor tick strokes along one edge of a plot area. It picks vertical or
 * horizontal strokes from how steep the edge is. DrawStroke gets the edge's two end points from
 * ChartLabelLayout2 and splits the span into equal steps. It walks the span once for major ticks,
 * then again offset by half a step for minor ticks, and hands each stroke as a line (x1, y1, x2,
 * y2) to the object returned by A_1.aruk(). An outer loop can repeat the whole pass once, with the
 * edge moved by A_2.
 */
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// A_3 is the tick count that sets the number of divisions. A_2 is a Y offset: when positive,
    /// the edge is redrawn (or only drawn) that many units lower in Y.
    /// </summary>
    private static void DrawStroke(RenderContext A_0, Canvas2 A_1, int A_2, int A_3)
    {
        PlotArea2 plotArea = A_1.arui();
        plotArea.alem();
        // Nothing can be drawn when both the major and the minor placement are None, so the method
        // returns before any geometry work.
        if (A_1.__n3fdba35f04dc8c462986c992() == LabelPosition4.None && A_1.__n4523540f1504cd17100c4835() == LabelPosition4.None)
        {
            return;
        }
        if (!A_1.aruk().agyb())
        {
            return;
        }
        // When this is true, A_3 counts intervals rather than tick positions, so no division is
        // subtracted below. Bar mode always forces it on.
        bool between = A_1.__n5feceb66ffc86f38d952786c() || A_1.arui().__ne29c9c180c6279b0b02abd6a();
        PointF[] points;
        if (A_1.aruj() != DisplayMode.Bar)
        {
            points = ChartLabelLayout2.GetLabelCorners(plotArea);
        }
        else
        {
            points = ChartLabelLayout2.GetLabelEdgePoints(plotArea);
            between = true;
        }
        // The angle is the edge's slope folded into the range 0 to π/2 by Abs. A vertical edge is
        // given π/2 directly, so the division below never gets a zero denominator. Example: points
        // (0,0) and (100,20) give atan(0.2) ≈ 0.197, below π/4, so the near-horizontal branch
        // runs.
        double angle;
        if (points[1].X == points[0].X)
        {
            angle = System.Math.PI / 2;
        }
        else
        {
            angle = System.Math.Atan((double)System.Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        // Example: with A_3 = 5, the span is cut into 5 steps when between is true, else into 4.
        // Without between, A_3 = 1 would give 0 divisions, so it is raised to 1 to keep the step
        // division finite.
        int divisions;
        if (between)
        {
            divisions = A_3;
        }
        else
        {
            divisions = A_3 - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        // With a negative plot-area value and a positive offset, the edge is moved by A_2 up front
        // and A_2 is cleared. The loop then draws only the moved edge, once, instead of drawing
        // both positions.
        if (plotArea.__n6208ef0f7750c111548cf90b() < 0 && A_2 > 0)
        {
            points[0].Y -= A_2;
            points[1].Y -= A_2;
            A_2 = 0;
        }
        // Runs at most twice: first at the current edge position, then again at the edge moved by
        // A_2 if A_2 is still positive.
        while (true)
        {
            PointF start;
            PointF end;
            // At or under 45 degrees the edge is closer to horizontal, so ticks are vertical
            // strokes and the walk runs along X. Steeper edges use the else branch, with
            // horizontal strokes and a walk along Y.
            if (angle <= System.Math.PI / 4)
            {
                bool majorUp = false;
                bool majorDown = false;
                // Cross draws on both sides. Inside and Outside choose opposite sides, flipped by
                // the sign of the plot-area value. A None placement matches no case and leaves
                // both flags false.
                switch (A_1.__n3fdba35f04dc8c462986c992())
                {
                    case LabelPosition4.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case LabelPosition4.Inside:
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            majorDown = true;
                        }
                        else
                        {
                            majorUp = true;
                        }
                        break;
                    case LabelPosition4.Outside:
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            majorUp = true;
                        }
                        else
                        {
                            majorDown = true;
                        }
                        break;
                }
                // The flag swaps which end the walk starts from, which changes the direction of
                // travel along the edge.
                if (A_1.__n73475cb40a568e8da8a045ce())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                float stepX = (end.X - start.X) / divisions;
                float stepY = (end.Y - start.Y) / divisions;
                // A zero-length edge would never advance the walk below. Returning here also skips
                // any pending second pass.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }
                float x = start.X;
                float y = start.Y;
                // The loop keeps walking while x lies between start and end in either direction.
                // It also keeps going when x rounds to the same whole number as an endpoint, so
                // float drift such as x = 100.00001 against an end of 100 still draws the last
                // tick.
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || System.Math.Round((double)x) == System.Math.Round((double)start.X)
                    || System.Math.Round((double)x) == System.Math.Round((double)end.X))
                {
                    if (majorUp)
                    {
                        // The "up" stroke runs from y minus the major length to y (toward smaller
                        // Y). The "down" stroke runs from y to y plus that length.
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x, y - A_1.arut(), x, y);
                    }
                    if (majorDown)
                    {
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + A_1.arut());
                    }
                    // The step is scaled by the multiplier. Example: with a multiplier of 2 and 4
                    // divisions over X 0..100, major ticks land at 0, 50 and 100.
                    x += A_1.__nb7a56873cd771f2c446d369b() * stepX;
                    y += A_1.__nb7a56873cd771f2c446d369b() * stepY;
                }
                bool minorUp = false;
                bool minorDown = false;
                switch (A_1.__n4523540f1504cd17100c4835())
                {
                    case LabelPosition4.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case LabelPosition4.Inside:
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            minorDown = true;
                        }
                        else
                        {
                            minorUp = true;
                        }
                        break;
                    case LabelPosition4.Outside:
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            minorUp = true;
                        }
                        else
                        {
                            minorDown = true;
                        }
                        break;
                }
                // Minor ticks start half a scaled step in, so they fall midway between major
                // positions. Example: 4 divisions over 0..100 with a multiplier of 1 gives minors
                // at 12.5, 37.5, 62.5 and 87.5.
                x = start.X + A_1.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + A_1.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || System.Math.Round((double)x) == System.Math.Round((double)start.X)
                    || System.Math.Round((double)x) == System.Math.Round((double)end.X))
                {
                    if (minorUp)
                    {
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x, y - A_1.aruu(), x, y);
                    }
                    if (minorDown)
                    {
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + A_1.aruu());
                    }
                    // With no major ticks, the minor stroke is also drawn at the next major
                    // position, half a step further on, so those spots are not left empty. The
                    // guard checks that Y is still within the edge.
                    if (A_1.__n3fdba35f04dc8c462986c992() == LabelPosition4.None)
                    {
                        x += A_1.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += A_1.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                            || System.Math.Round((double)y) == System.Math.Round((double)start.Y)
                            || System.Math.Round((double)y) == System.Math.Round((double)end.Y))
                        {
                            if (minorUp)
                            {
                                A_1.aruk().__n5feceb66ffc86f38d952786c(x, y - A_1.aruu(), x, y);
                            }
                            if (minorDown)
                            {
                                A_1.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + A_1.aruu());
                            }
                        }
                        // Undoing the half step puts x and y back on the midway positions, so the
                        // full step below lands on the next midpoint.
                        x -= A_1.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= A_1.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += A_1.__nb7a56873cd771f2c446d369b() * stepX;
                    y += A_1.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                // The same logic as the near-horizontal branch, but the strokes point left or
                // right. The side is chosen from the plot-area angle value instead of a sign.
                bool majorRight = false;
                bool majorLeft = false;
                switch (A_1.__n3fdba35f04dc8c462986c992())
                {
                    case LabelPosition4.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case LabelPosition4.Inside:
                        // Inside maps the plot-area angle to a side: below 90 and from 225 up to
                        // (but not including) 270 draw on the right; 90 up to 225 and 270 or more
                        // draw on the left. Outside mirrors every range.
                        if (plotArea.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorRight = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case LabelPosition4.Outside:
                        if (plotArea.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorRight = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }
                if (A_1.__n73475cb40a568e8da8a045ce())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                float stepX = (end.X - start.X) / divisions;
                float stepY = (end.Y - start.Y) / divisions;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }
                float x = start.X;
                float y = start.Y;
                // On a steep edge Y changes the most per step, so the walk bounds and the rounding
                // tolerance are taken on Y rather than X.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || System.Math.Round((double)y) == System.Math.Round((double)start.Y)
                    || System.Math.Round((double)y) == System.Math.Round((double)end.Y))
                {
                    if (majorRight)
                    {
                        // Right strokes run from x to x plus the major length. Left strokes run
                        // from x minus that length to x.
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x, y, x + A_1.arut(), y);
                    }
                    if (majorLeft)
                    {
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x - A_1.arut(), y, x, y);
                    }
                    x += A_1.__nb7a56873cd771f2c446d369b() * stepX;
                    y += A_1.__nb7a56873cd771f2c446d369b() * stepY;
                }
                bool minorRight = false;
                bool minorLeft = false;
                switch (A_1.__n4523540f1504cd17100c4835())
                {
                    case LabelPosition4.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LabelPosition4.Inside:
                        if (plotArea.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorRight = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case LabelPosition4.Outside:
                        if (plotArea.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorRight = true;
                        }
                        else if (plotArea.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }
                // The same half-step offset as the near-horizontal minor pass, applied to both
                // coordinates along the steep edge.
                x = start.X + A_1.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + A_1.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || System.Math.Round((double)y) == System.Math.Round((double)start.Y)
                    || System.Math.Round((double)y) == System.Math.Round((double)end.Y))
                {
                    if (minorRight)
                    {
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x, y, x + A_1.aruu(), y);
                    }
                    if (minorLeft)
                    {
                        A_1.aruk().__n5feceb66ffc86f38d952786c(x - A_1.aruu(), y, x, y);
                    }
                    // Fills the major positions with minor strokes when no major ticks are drawn.
                    // The half step is then undone so the walk stays on midpoints.
                    if (A_1.__n3fdba35f04dc8c462986c992() == LabelPosition4.None)
                    {
                        x += A_1.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += A_1.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                            || System.Math.Round((double)y) == System.Math.Round((double)start.Y)
                            || System.Math.Round((double)y) == System.Math.Round((double)end.Y))
                        {
                            if (minorRight)
                            {
                                A_1.aruk().__n5feceb66ffc86f38d952786c(x, y, x + A_1.aruu(), y);
                            }
                            if (minorLeft)
                            {
                                A_1.aruk().__n5feceb66ffc86f38d952786c(x - A_1.aruu(), y, x, y);
                            }
                        }
                        x -= A_1.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= A_1.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += A_1.__nb7a56873cd771f2c446d369b() * stepX;
                    y += A_1.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            // A non-positive offset means no second pass is needed. Otherwise the edge moves by
            // A_2, and clearing A_2 makes the next pass the last.
            if (A_2 <= 0)
            {
                return;
            }
            points[0].Y -= A_2;
            points[1].Y -= A_2;
            A_2 = 0;
        }
    }
}
