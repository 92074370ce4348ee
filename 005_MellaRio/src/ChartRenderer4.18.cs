/*
 * Draws major and minor tick marks along a chart axis line whose two end points come from the
 * model, spaced by date-based intervals. DrawDashedEdge splits the line into count equal units
 * from the series minimum to maximum. It then walks from one end in whole-unit steps from
 * GetMajorTickStep and GetMinorTickStep, and IsTickInRange ends each walk. ResolveTickSides turns
 * a border style into the sides of the line that get a tick. A positive offset draws all ticks a
 * second time with Y reduced by offset.
 */
using System;
using System.Drawing;

internal partial struct ChartRenderer4
{
    /// <summary>
    /// Each tick is drawn with series.pae(). Major ticks are series.pao() long and minor ticks
    /// series.pap() long.
    /// </summary>
    private static void DrawDashedEdge(RenderContext2 context, ChartSeries2 series, int offset)
    {
        ChartModel4 model = series.pab();
        model.ahcy();

        if (series.__n3fdba35f04dc8c462986c992() == BorderStyle8.None && series.__n4523540f1504cd17100c4835() == BorderStyle8.None)
        {
            return;
        }
        if (!series.pae().aykw())
        {
            return;
        }

        PointF[] points = GeometryHelper.arxv(model);
        double slope;
        // Equal X means a vertical line, where the else branch would divide by zero, so the slope
        // is set to 90 degrees directly. Example: (0,0) to (100,100) gives atan(1) = PI/4, which
        // is 45 degrees.
        if (points[1].X == points[0].X)
        {
            slope = Math.PI / 2;
        }
        else
        {
            slope = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int angle = MathHelper.ayjp(180d * slope / Math.PI);
        // Lines at or below this angle get vertical ticks; steeper lines get horizontal ones.
        bool horizontal = angle <= MathHelper.ayjl;

        int minimum = (int)series.__nb17ef6d19c7a5b1ee83b907c();
        int maximum = (int)series.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 baseUnit = series.__nd4735e3a265e16eee03f5971();
        bool inclusive = series.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();

        // count is the number of base units from minimum to maximum. Inclusive adds one; otherwise
        // a zero is raised to one so stepX and stepY never divide by zero.
        int count = GetDateDifference(baseUnit, minimum, maximum, series.pab().__n7a61b53701befdae0eeeffae());
        if (inclusive)
        {
            count++;
        }
        else if (count == 0)
        {
            count = 1;
        }

        // With a negative model value, the points move by offset before the only pass, and zeroing
        // offset stops the shift at the loop's end. Otherwise ticks are drawn in place first and,
        // if offset is positive, again shifted.
        if (model.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs once, or twice when offset is still positive after the first pass.
        while (true)
        {
            bool reversed = series.__n44cb730c420480a0477b505a();
            PointF start = reversed ? points[1] : points[0];
            PointF end = reversed ? points[0] : points[1];
            // One count unit on screen. Example: start.X 0, end.X 120 and count 12 give stepX 10,
            // so a step of 3 units moves x by 30.
            float stepX = (end.X - start.X) / count;
            float stepY = (end.Y - start.Y) / count;

            if (horizontal)
            {
                // A negative model value swaps which side Inside and Outside put ticks on.
                bool below = model.__n59e19706d51d39f66711c265() < 0;
                bool majorUp, majorDown;
                ResolveTickSides(series.__n3fdba35f04dc8c462986c992(), below, out majorUp, out majorDown);

                float x = start.X;
                float y = start.Y;
                while (IsTickInRange(x, start.X, end.X))
                {
                    if (majorUp)
                    {
                        // An up tick ends on the line at y, and a down tick starts there.
                        LineRenderer.DrawLine(context, x, y - series.pao(), x, y, series.pae());
                    }
                    if (majorDown)
                    {
                        LineRenderer.DrawLine(context, x, y, x, y + series.pao(), series.pae());
                    }
                    // The step is recomputed on each tick from the series intervals. A step of
                    // zero would never advance x, so it ends the loop.
                    int step = GetMajorTickStep(series, baseUnit);
                    if (step <= 0)
                    {
                        break;
                    }
                    x += stepX * step;
                    y += stepY * step;
                }

                bool minorUp, minorDown;
                ResolveTickSides(series.__n4523540f1504cd17100c4835(), below, out minorUp, out minorDown);

                // Minor ticks restart from start, independent of the major walk, so they can land
                // on major tick positions.
                x = start.X;
                y = start.Y;
                while (IsTickInRange(x, start.X, end.X))
                {
                    if (minorUp)
                    {
                        LineRenderer.DrawLine(context, x, y - series.pap(), x, y, series.pae());
                    }
                    if (minorDown)
                    {
                        LineRenderer.DrawLine(context, x, y, x, y + series.pap(), series.pae());
                    }
                    int step = GetMinorTickStep(series, baseUnit);
                    if (step <= 0)
                    {
                        break;
                    }
                    x += stepX * step;
                    y += stepY * step;
                }
            }
            else
            {
                int rotation = model.__nd029fa3a95e174a19934857f();
                // Example: rotations 180 and 300 flip; 45 and 240 do not.
                bool flip = rotation >= 90 && (rotation < 225 || rotation >= 270);
                bool majorRight, majorLeft;
                ResolveTickSides(series.__n3fdba35f04dc8c462986c992(), flip, out majorRight, out majorLeft);

                float x = start.X;
                float y = start.Y;
                while (IsTickInRange(y, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        LineRenderer.DrawLine(context, x, y, x + series.pao(), y, series.pae());
                    }
                    if (majorLeft)
                    {
                        LineRenderer.DrawLine(context, x - series.pao(), y, x, y, series.pae());
                    }
                    int step = GetMajorTickStep(series, baseUnit);
                    if (step <= 0)
                    {
                        break;
                    }
                    x += stepX * step;
                    y += stepY * step;
                }

                bool minorRight, minorLeft;
                ResolveTickSides(series.__n4523540f1504cd17100c4835(), flip, out minorRight, out minorLeft);

                x = start.X;
                y = start.Y;
                while (IsTickInRange(y, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        LineRenderer.DrawLine(context, x, y, x + series.pap(), y, series.pae());
                    }
                    if (minorLeft)
                    {
                        LineRenderer.DrawLine(context, x - series.pap(), y, x, y, series.pae());
                    }
                    int step = GetMinorTickStep(series, baseUnit);
                    if (step <= 0)
                    {
                        break;
                    }
                    x += stepX * step;
                    y += stepY * step;
                }
            }

            // Stops after the shifted pass, or right away when there is no offset.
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
    /// Cross sets both sides. Inside sets first and Outside sets second, each swapped when flip is
    /// true. Any other style, None included, leaves both false.
    /// </summary>
    private static void ResolveTickSides(BorderStyle8 style, bool flip, out bool first, out bool second)
    {
        first = false;
        second = false;
        switch (style)
        {
            case BorderStyle8.Cross:
                first = true;
                second = true;
                break;
            case BorderStyle8.Inside:
                if (flip)
                {
                    second = true;
                }
                else
                {
                    first = true;
                }
                break;
            case BorderStyle8.Outside:
                if (flip)
                {
                    first = true;
                }
                else
                {
                    second = true;
                }
                break;
        }
    }

    /// <summary>
    /// Both directions are checked because start can lie past end when reversed. Rounding keeps an
    /// endpoint tick that float stepping overshot: with to 100, a value of 100.4 rounds to 100 and
    /// still counts.
    /// </summary>
    private static bool IsTickInRange(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }

    /// <summary>
    /// Gives the major interval in count units, the multiplier for stepX and stepY.
    /// GetDateDifference measures from the value AddDateInterval returns to maximum, the same way
    /// count measures minimum to maximum.
    /// </summary>
    private static int GetMajorTickStep(ChartSeries2 series, AxisScale2 baseUnit)
    {
        bool flag = series.pab().__n7a61b53701befdae0eeeffae();
        int maximum = (int)series.__nf5ca38f748a1d6eaf726b8a4();
        return GetDateDifference(baseUnit, AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), maximum, flag), maximum, flag);
    }

    /// <summary>
    /// Same as the major step, but built from the minor interval fields.
    /// </summary>
    private static int GetMinorTickStep(ChartSeries2 series, AxisScale2 baseUnit)
    {
        bool flag = series.pab().__n7a61b53701befdae0eeeffae();
        int maximum = (int)series.__nf5ca38f748a1d6eaf726b8a4();
        return GetDateDifference(baseUnit, AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__n9400f1b21cb527d7fa3d3eab(), (int)series.__n4ec9599fc203d176a301536c(), maximum, flag), maximum, flag);
    }
}
