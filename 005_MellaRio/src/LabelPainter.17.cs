/*
 * Draws short stroke segments at even steps along a straight edge whose two end points
 * GeometryHelper derives from the canvas's plot area. The segment count and a step multiplier from
 * the canvas set the spacing. The edge's slope decides whether strokes run vertically or
 * horizontally. Two LabelPosition settings on the canvas pick the sides for a pass at whole steps
 * and for a pass offset by half a step. A positive offset repeats the drawing once with the edge
 * moved to smaller Y. IsWithinSpan bounds every walk along the edge.
 */
using System;
using System.Drawing;

internal partial struct LabelPainter
{
    private static void DrawStrokeSegments(RenderContext context, ChartCanvas canvas, int offset, int segmentCount)
    {
        // akah() is called on the area before any early return, so it runs even when nothing ends
        // up drawn.
        PlotArea2 area = canvas.aqmc();
        area.akah();
        // Nothing is drawn when both settings are None, because each pass draws only when its own
        // setting is Cross, Inside or Outside.
        if (canvas.__n3fdba35f04dc8c462986c992() == LabelPosition.None
            && canvas.__n4523540f1504cd17100c4835() == LabelPosition.None)
        {
            return;
        }
        if (!canvas.aqme().afwh())
        {
            return;
        }

        // A true flag divides the edge into segmentCount steps instead of segmentCount - 1; the
        // DateTime branch below forces it.
        bool useFullCount = canvas.__n5feceb66ffc86f38d952786c() || canvas.aqmc().__ne29c9c180c6279b0b02abd6a();
        PointF[] points;
        if (canvas.aqmd() == CellValueType.DateTime)
        {
            // DateTime values take their end points from ajwc and every other type from ajwb; only
            // indices 0 and 1 are read, so the array needs at least two points.
            points = GeometryHelper.ajwc(area);
            useFullCount = true;
        }
        else
        {
            points = GeometryHelper.ajwb(area);
        }

        // The angle is the edge's slope folded into 0..π/2 by the absolute value, so direction
        // does not matter; equal X values would divide by zero, so they map straight to π/2.
        // Example: (0,0) to (100,50) gives atan(0.5) ≈ 0.46, which is under π/4, so strokes run
        // vertically.
        double angle = points[1].X == points[0].X
            ? Math.PI / 2
            : Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));

        int steps;
        if (useFullCount)
        {
            steps = segmentCount;
        }
        else
        {
            // Without the full count, five segments give four steps and so five whole-step
            // positions counting both ends at multiplier 1; a count of 1 would give zero steps, so
            // it is raised to 1.
            steps = segmentCount - 1;
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // With a negative area value the shift to smaller Y is applied before the first drawing,
        // and offset is cleared so the outer loop runs once.
        if (area.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: once at the current edge and, if offset is still positive, once more
        // with both points moved to smaller Y by offset.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;

            // Edges at most 45° from the X axis get vertical strokes and the walk is bounded by X;
            // steeper edges get horizontal strokes bounded by Y.
            if (angle <= Math.PI / 4)
            {
                // Cross marks both sides. Inside uses the larger-Y side when the area value is
                // negative and the smaller-Y side otherwise, and Outside does the reverse. None
                // leaves both false, so that pass walks but draws nothing.
                bool majorAbove = false;
                bool majorBelow = false;
                switch (canvas.__n3fdba35f04dc8c462986c992())
                {
                    case LabelPosition.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case LabelPosition.Inside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case LabelPosition.Outside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                // The canvas flag reverses the walk so stepping begins at points[1]; the stroke
                // positions stay the same unless the multiplier is above 1.
                if (canvas.__n2c624232cdd221771294dfbb())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;
                // A zero step means start equals end; returning here keeps the walk from repeating
                // forever at one position, which IsWithinSpan would always accept.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                while (IsWithinSpan(x, start.X, end.X))
                {
                    // A stroke of length aqmf() is passed to afwg as two end points, ending at the
                    // edge point from the smaller-Y side or starting there toward larger Y.
                    if (majorAbove)
                    {
                        canvas.aqme().afwg(x, y - canvas.aqmf(), x, y);
                    }
                    if (majorBelow)
                    {
                        canvas.aqme().afwg(x, y, x, y + canvas.aqmf());
                    }
                    // Each advance is one step scaled by the canvas multiplier; with a multiplier
                    // of 2 only every other step position is visited.
                    x += canvas.__nb7a56873cd771f2c446d369b() * stepX;
                    y += canvas.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (canvas.__n4523540f1504cd17100c4835())
                {
                    case LabelPosition.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case LabelPosition.Inside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case LabelPosition.Outside:
                        if (area.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // The second pass starts half a scaled step in, so its strokes of length aqmm()
                // fall midway between the first pass's positions.
                x = start.X + canvas.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + canvas.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinSpan(x, start.X, end.X))
                {
                    if (minorAbove)
                    {
                        canvas.aqme().afwg(x, y - canvas.aqmm(), x, y);
                    }
                    if (minorBelow)
                    {
                        canvas.aqme().afwg(x, y, x, y + canvas.aqmm());
                    }
                    // With the first pass set to None, a stroke is also placed at the next
                    // whole-step position, and x and y are then moved back. Positions go half,
                    // one, one and a half and so on, but never the start itself.
                    if (canvas.__n3fdba35f04dc8c462986c992() == LabelPosition.None)
                    {
                        x += canvas.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += canvas.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsWithinSpan(y, start.Y, end.Y))
                        {
                            if (minorAbove)
                            {
                                canvas.aqme().afwg(x, y - canvas.aqmm(), x, y);
                            }
                            if (minorBelow)
                            {
                                canvas.aqme().afwg(x, y, x, y + canvas.aqmm());
                            }
                        }
                        x -= canvas.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= canvas.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += canvas.__nb7a56873cd771f2c446d369b() * stepX;
                    y += canvas.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                bool majorRight = false;
                bool majorLeft = false;
                switch (canvas.__n3fdba35f04dc8c462986c992())
                {
                    case LabelPosition.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    // For Inside, area values below 90 give the right side, 90 up to 225 the left,
                    // 270 and above the left, and 225 up to 270 the right; Outside mirrors each
                    // range.
                    case LabelPosition.Inside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorRight = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case LabelPosition.Outside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorRight = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                if (canvas.__n2c624232cdd221771294dfbb())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                // Steep edges are walked by Y, because X may barely change or stay constant along
                // them.
                while (IsWithinSpan(y, start.Y, end.Y))
                {
                    // Right strokes start at the edge point and extend by aqmf() toward larger X;
                    // left strokes end at the edge point.
                    if (majorRight)
                    {
                        canvas.aqme().afwg(x, y, x + canvas.aqmf(), y);
                    }
                    if (majorLeft)
                    {
                        canvas.aqme().afwg(x - canvas.aqmf(), y, x, y);
                    }
                    x += canvas.__nb7a56873cd771f2c446d369b() * stepX;
                    y += canvas.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (canvas.__n4523540f1504cd17100c4835())
                {
                    case LabelPosition.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LabelPosition.Inside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorRight = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case LabelPosition.Outside:
                        if (area.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorRight = true;
                        }
                        else if (area.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // As in the other branch, the second pass runs at half-step offsets with length
                // aqmm(), and fills whole-step positions too when the first setting is None.
                x = start.X + canvas.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + canvas.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinSpan(y, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        canvas.aqme().afwg(x, y, x + canvas.aqmm(), y);
                    }
                    if (minorLeft)
                    {
                        canvas.aqme().afwg(x - canvas.aqmm(), y, x, y);
                    }
                    if (canvas.__n3fdba35f04dc8c462986c992() == LabelPosition.None)
                    {
                        x += canvas.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += canvas.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsWithinSpan(y, start.Y, end.Y))
                        {
                            if (minorRight)
                            {
                                canvas.aqme().afwg(x, y, x + canvas.aqmm(), y);
                            }
                            if (minorLeft)
                            {
                                canvas.aqme().afwg(x - canvas.aqmm(), y, x, y);
                            }
                        }
                        x -= canvas.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= canvas.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += canvas.__nb7a56873cd771f2c446d369b() * stepX;
                    y += canvas.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }

            // Offset is zero here after a pre-shift or a second drawing, which ends the outer
            // loop.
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
    /// The span is inclusive in either direction, so a reversed walk from larger to smaller values
    /// passes too.
    /// </summary>
    private static bool IsWithinSpan(float value, float from, float to)
    {
        // Rounding accepts a value that float drift carries just past an end. Example: from 0 to
        // 100, a walk reaching 100.0001 rounds to 100 and still draws, while 100.6 rounds to 101
        // and stops. Math.Round rounds halves to even, so 100.5 counts as 100.
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
