/*
 * Draws major and minor tick marks along one chart axis line for a series. DrawStyledPath gets the
 * two axis endpoints from GeometryHelper and measures the line's slope to pick a near-horizontal
 * or a steeper branch. It then splits the line into equal steps based on count and walks it,
 * drawing short perpendicular segments through LineRenderer.DrawLine with the value from
 * series.pae(). IsWithinRange ends each walk. A positive offset can make the whole pass run a
 * second time with both endpoints moved by -offset in Y.
 */
using System;
using System.Drawing;

internal partial struct ChartRenderer4
{
    /// <summary>
    /// Draws the ticks for one series along its axis line. count sets how the line is divided into
    /// steps, and a positive offset asks for a second copy of the ticks, shifted in Y.
    /// </summary>
    private static void DrawStyledPath(RenderContext2 context, ChartSeries2 series, int offset, int count)
    {
        ChartModel4 model = series.pab();
        model.ahcy();

        // Nothing is drawn when both the major style and the minor style are None, or when
        // series.pae().aykw() is false.
        if (series.__n3fdba35f04dc8c462986c992() == BorderStyle8.None && series.__n4523540f1504cd17100c4835() == BorderStyle8.None)
            return;
        if (!series.pae().aykw())
            return;

        // Decides whether count is the number of steps or the number of tick positions. The series
        // flag wins, and the model flag is used only when the series flag is false.
        bool betweenTicks;
        if (series.__n5feceb66ffc86f38d952786c())
            betweenTicks = true;
        else
            betweenTicks = series.pab().__ne29c9c180c6279b0b02abd6a();

        PointF[] points;
        // Depth anchoring takes its endpoints from arxw instead and always counts steps as count.
        if (series.pac() != AnchorMode2.Depth)
        {
            points = GeometryHelper.arxv(model);
        }
        else
        {
            points = GeometryHelper.arxw(model);
            betweenTicks = true;
        }

        // This is the line's angle from the horizontal, in the range 0 to π/2, because the slope
        // is taken as an absolute value. Equal X values skip the division and count as vertical.
        // For example, (0,0) to (100,100) gives atan(1) = π/4, which is 45 degrees.
        double angle;
        if (points[1].X == points[0].X)
            angle = Math.PI / 2;
        else
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));

        int degrees = MathHelper.ayjp(180d * angle / Math.PI);
        // If the rounded degrees are at or below MathHelper.ayjl, ticks are drawn vertically along
        // a horizontal-style walk. Otherwise they are drawn sideways along a walk in Y.
        bool horizontal = !(degrees > MathHelper.ayjl);

        // When betweenTicks is false, ticks sit on both ends of the line. For example, count 5
        // gives 4 steps and 5 tick positions. A count of 1 is raised to 1 step, so the step
        // division does not use zero.
        int steps;
        if (betweenTicks)
        {
            steps = count;
        }
        else
        {
            steps = count - 1;
            if (steps == 0)
                steps = 1;
        }

        // When the model value is negative, the shift is applied before drawing and offset is
        // cleared. The loop below then makes a single pass at the shifted position.
        if (model.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs once, or twice when offset is still positive after the first pass.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;
            float x;
            float y;

            if (horizontal)
            {
                // Cross marks both sides. Inside and Outside pick the side above or below the line
                // by the sign of the same model value, and Outside picks the opposite side from
                // Inside.
                bool minusMajor = false;
                bool plusMajor = false;
                switch (series.__n3fdba35f04dc8c462986c992())
                {
                    case BorderStyle8.Cross:
                        minusMajor = true;
                        plusMajor = true;
                        break;
                    case BorderStyle8.Inside:
                        if (model.__n59e19706d51d39f66711c265() < 0)
                            plusMajor = true;
                        else
                            minusMajor = true;
                        break;
                    case BorderStyle8.Outside:
                        if (model.__n59e19706d51d39f66711c265() < 0)
                            minusMajor = true;
                        else
                            plusMajor = true;
                        break;
                }

                // The flag reverses the walking direction by swapping the endpoints.
                if (series.__n44cb730c420480a0477b505a())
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
                // A zero-length line gives a zero step, and x would never move past the range.
                // Returning here stops that.
                if (stepX == 0f && stepY == 0f)
                    return;

                x = start.X;
                y = start.Y;
                // Major ticks start at the start point and move by step times the series
                // multiplier. For example, X from 0 to 100 with 4 steps and a multiplier of 1
                // gives ticks at 0, 25, 50, 75 and 100.
                while (IsWithinRange(x, start.X, end.X))
                {
                    if (minusMajor)
                        LineRenderer.DrawLine(context, x, y - series.pao(), x, y, series.pae());
                    if (plusMajor)
                        LineRenderer.DrawLine(context, x, y, x, y + series.pao(), series.pae());
                    x += series.__nb7a56873cd771f2c446d369b() * stepX;
                    y += series.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minusMinor = false;
                bool plusMinor = false;
                switch (series.__n4523540f1504cd17100c4835())
                {
                    case BorderStyle8.Cross:
                        minusMinor = true;
                        plusMinor = true;
                        break;
                    case BorderStyle8.Inside:
                        if (model.__n59e19706d51d39f66711c265() < 0)
                            plusMinor = true;
                        else
                            minusMinor = true;
                        break;
                    case BorderStyle8.Outside:
                        if (model.__n59e19706d51d39f66711c265() < 0)
                            minusMinor = true;
                        else
                            plusMinor = true;
                        break;
                }

                // Minor ticks start half a stride in, so they fall between the major positions.
                // With the example above, that is at 12.5, 37.5 and so on.
                x = start.X + series.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + series.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinRange(x, start.X, end.X))
                {
                    if (minusMinor)
                        LineRenderer.DrawLine(context, x, y - series.pap(), x, y, series.pae());
                    if (plusMinor)
                        LineRenderer.DrawLine(context, x, y, x, y + series.pap(), series.pae());

                    // When there are no major ticks, a minor tick is also drawn half a stride
                    // further on, at each major position such as 25 or 50. The start point itself
                    // gets no tick.
                    if (series.__n3fdba35f04dc8c462986c992() == BorderStyle8.None)
                    {
                        x += series.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += series.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        // The extra tick is kept only while y is still inside the endpoint range.
                        if (IsWithinRange(y, start.Y, end.Y))
                        {
                            if (minusMinor)
                                LineRenderer.DrawLine(context, x, y - series.pap(), x, y, series.pae());
                            if (plusMinor)
                                LineRenderer.DrawLine(context, x, y, x, y + series.pap(), series.pae());
                        }
                        // Undoes the half-stride move so the main stride below still lands on the
                        // midpoints.
                        x -= series.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= series.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }

                    x += series.__nb7a56873cd771f2c446d369b() * stepX;
                    y += series.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                // In this branch the ticks point sideways. The side is chosen from the model's
                // angle value instead of the sign used above.
                bool rightMajor = false;
                bool leftMajor = false;
                switch (series.__n3fdba35f04dc8c462986c992())
                {
                    case BorderStyle8.Cross:
                        rightMajor = true;
                        leftMajor = true;
                        break;
                    case BorderStyle8.Inside:
                        // For Inside, values below 90 and values from 225 up to but not including
                        // 270 go right. Values from 90 up to but not including 225, and from 270
                        // up, go left. Outside is the mirror image.
                        if (model.__nd029fa3a95e174a19934857f() < 90)
                            rightMajor = true;
                        else if (model.__nd029fa3a95e174a19934857f() < 225)
                            leftMajor = true;
                        else if (model.__nd029fa3a95e174a19934857f() >= 270)
                            leftMajor = true;
                        else
                            rightMajor = true;
                        break;
                    case BorderStyle8.Outside:
                        if (model.__nd029fa3a95e174a19934857f() < 90)
                            leftMajor = true;
                        else if (model.__nd029fa3a95e174a19934857f() < 225)
                            rightMajor = true;
                        else if (model.__nd029fa3a95e174a19934857f() >= 270)
                            rightMajor = true;
                        else
                            leftMajor = true;
                        break;
                }

                if (series.__n44cb730c420480a0477b505a())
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
                    return;

                x = start.X;
                y = start.Y;
                // The walk follows Y, since X may barely change on a steep line.
                while (IsWithinRange(y, start.Y, end.Y))
                {
                    if (rightMajor)
                        LineRenderer.DrawLine(context, x, y, x + series.pao(), y, series.pae());
                    if (leftMajor)
                        LineRenderer.DrawLine(context, x - series.pao(), y, x, y, series.pae());
                    x += series.__nb7a56873cd771f2c446d369b() * stepX;
                    y += series.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool rightMinor = false;
                bool leftMinor = false;
                switch (series.__n4523540f1504cd17100c4835())
                {
                    case BorderStyle8.Cross:
                        rightMinor = true;
                        leftMinor = true;
                        break;
                    case BorderStyle8.Inside:
                        if (model.__nd029fa3a95e174a19934857f() < 90)
                            rightMinor = true;
                        else if (model.__nd029fa3a95e174a19934857f() < 225)
                            leftMinor = true;
                        else if (model.__nd029fa3a95e174a19934857f() >= 270)
                            leftMinor = true;
                        else
                            rightMinor = true;
                        break;
                    case BorderStyle8.Outside:
                        if (model.__nd029fa3a95e174a19934857f() < 90)
                            leftMinor = true;
                        else if (model.__nd029fa3a95e174a19934857f() < 225)
                            rightMinor = true;
                        else if (model.__nd029fa3a95e174a19934857f() >= 270)
                            rightMinor = true;
                        else
                            leftMinor = true;
                        break;
                }

                // The minor ticks use the same half-stride placement and the same extra tick when
                // there are no majors as in the horizontal branch, with the segments drawn
                // sideways.
                x = start.X + series.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + series.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithinRange(y, start.Y, end.Y))
                {
                    if (rightMinor)
                        LineRenderer.DrawLine(context, x, y, x + series.pap(), y, series.pae());
                    if (leftMinor)
                        LineRenderer.DrawLine(context, x - series.pap(), y, x, y, series.pae());

                    if (series.__n3fdba35f04dc8c462986c992() == BorderStyle8.None)
                    {
                        x += series.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += series.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsWithinRange(y, start.Y, end.Y))
                        {
                            if (rightMinor)
                                LineRenderer.DrawLine(context, x, y, x + series.pap(), y, series.pae());
                            if (leftMinor)
                                LineRenderer.DrawLine(context, x - series.pap(), y, x, y, series.pae());
                        }
                        x -= series.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= series.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }

                    x += series.__nb7a56873cd771f2c446d369b() * stepX;
                    y += series.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }

            // After a pass, a remaining positive offset moves both endpoints and loops once more.
            // Clearing offset makes the next check end the method.
            if (offset <= 0)
                return;

            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// True when value lies between from and to in either order, or rounds to the same whole number
    /// as either end. The rounding check lets float steps that build up past an endpoint still draw
    /// the last tick. For example, with from 0 and to 100, the value 100.3 rounds to 100 and counts
    /// as inside, while 100.6 rounds to 101 and does not.
    /// </summary>
    private static bool IsWithinRange(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
