/*
 * Draws the major and minor tick marks of a chart axis as short line segments along the edge given
 * by the first two rotated plot corners. StrokeSegment finds whether that edge is horizontal or
 * vertical and splits it into steps counted in the axis base unit. It then walks the edge once for
 * major and once for minor ticks. MajorUnits and MinorUnits supply how many steps each tick
 * advances. IsWithin ends each walk, and FacesFirstSide picks the tick side on vertical edges.
 */
using System;
using System.Drawing;

internal partial struct DashPainter
{
    private static void StrokeSegment(RenderContext context, ValueAxis axis, int offset)
    {
        ChartModel chart = axis.opx();
        chart.agbh();

        // The first alignment drives the major-tick switch and the second drives the minor one.
        // When both are None no tick could be drawn, so nothing is done.
        if (axis.__n3fdba35f04dc8c462986c992() == Alignment3.None && axis.__n4523540f1504cd17100c4835() == Alignment3.None)
        {
            return;
        }
        // The line format from oqa() is passed to every DrawLineSegment call below, so its axbb()
        // check gates all output.
        if (!axis.oqa().axbb())
        {
            return;
        }

        PointF[] corners = PageLayout2.GetRotatedCorners(chart);
        double angle;
        // An edge with equal X values would divide by zero in the arctangent, so it is given a
        // right angle directly. A flat edge such as (0,0) to (100,0) gives an arctangent of 0.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int degrees = MathUtil.awzu(180d * angle / Math.PI);
        // The edge counts as horizontal unless its rounded angle in degrees exceeds MathUtil.awzq.
        // Horizontal edges get vertical ticks, and other edges get sideways ticks.
        bool horizontal = !(degrees > MathUtil.awzq);

        int type = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int baseUnit = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale scale = axis.__n86e50149658661312a9e0b35();

        bool betweenCategories = axis.__n5feceb66ffc86f38d952786c() ? true : chart.__ne29c9c180c6279b0b02abd6a();
        int steps;
        if (betweenCategories)
        {
            steps = CalculateDateDifference(scale, type, baseUnit, axis.opx().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            steps = CalculateDateDifference(scale, type, baseUnit, axis.opx().__n7a61b53701befdae0eeeffae());
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // With a negative chart value the corners are shifted before drawing and offset is
        // cleared. The loop then ends after a single pass at the shifted position.
        if (chart.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }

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
                bool majorUp = false;
                bool majorDown = false;
                // Cross puts the tick on both sides. Inside and Outside pick above or below, and a
                // negative chart value swaps which side each one means. Any other value draws no
                // major ticks.
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case Alignment3.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case Alignment3.Inside:
                        if (chart.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorDown = true;
                        }
                        else
                        {
                            majorUp = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (chart.__n59e19706d51d39f66711c265() < 0)
                        {
                            majorUp = true;
                        }
                        else
                        {
                            majorDown = true;
                        }
                        break;
                }

                // When this axis flag is set the walk runs from corners[1] back to corners[0]. The
                // same step size then lays ticks out in reverse order.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }

                // Each step is the edge length divided by steps. For example, X from 0 to 300 with
                // 6 steps gives stepX 50, and a major span of 2 places ticks at 0, 100, 200 and
                // 300.
                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;
                posX = start.X;
                posY = start.Y;
                // Adding float steps can overshoot the end slightly. IsWithin's rounding check
                // still lets the tick at the last endpoint be drawn.
                while (IsWithin(posX, start.X, end.X))
                {
                    if (majorUp)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX, posY - axis.__nef2d127de37b942baad06145(), posX, posY, axis.oqa());
                    }
                    if (majorDown)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX, posY, posX, posY + axis.__nef2d127de37b942baad06145(), axis.oqa());
                    }
                    int majorSpan = MajorUnits(axis, scale);
                    // A span of zero or less would never move the position, so the walk stops
                    // instead of looping forever.
                    if (majorSpan <= 0)
                    {
                        break;
                    }
                    posX += stepX * majorSpan;
                    posY += stepY * majorSpan;
                }

                bool minorUp = false;
                bool minorDown = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case Alignment3.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case Alignment3.Inside:
                        if (chart.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorDown = true;
                        }
                        else
                        {
                            minorUp = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (chart.__n59e19706d51d39f66711c265() < 0)
                        {
                            minorUp = true;
                        }
                        else
                        {
                            minorDown = true;
                        }
                        break;
                }

                // The minor walk restarts at the same start point and uses the same step size,
                // just with the minor span.
                posX = start.X;
                posY = start.Y;
                while (IsWithin(posX, start.X, end.X))
                {
                    if (minorUp)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX, posY - axis.oqh(), posX, posY, axis.oqa());
                    }
                    if (minorDown)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX, posY, posX, posY + axis.oqh(), axis.oqa());
                    }
                    int minorSpan = MinorUnits(axis, scale);
                    if (minorSpan <= 0)
                    {
                        break;
                    }
                    posX += stepX * minorSpan;
                    posY += stepY * minorSpan;
                }
            }
            else
            {
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case Alignment3.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case Alignment3.Inside:
                        // On vertical edges the side comes from the chart rotation through
                        // FacesFirstSide rather than the sign used on horizontal edges.
                        if (FacesFirstSide(chart.__nc2356069e9d1e79ca9243781()))
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (FacesFirstSide(chart.__nc2356069e9d1e79ca9243781()))
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                }

                if (axis.__n2c624232cdd221771294dfbb())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }

                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;
                posX = start.X;
                posY = start.Y;
                // Vertical edges are walked by their Y coordinate, since X may barely change along
                // them.
                while (IsWithin(posY, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX, posY, posX + axis.__nef2d127de37b942baad06145(), posY, axis.oqa());
                    }
                    if (majorLeft)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX - axis.__nef2d127de37b942baad06145(), posY, posX, posY, axis.oqa());
                    }
                    int majorSpan = MajorUnits(axis, scale);
                    if (majorSpan <= 0)
                    {
                        break;
                    }
                    posX += stepX * majorSpan;
                    posY += stepY * majorSpan;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case Alignment3.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Alignment3.Inside:
                        if (FacesFirstSide(chart.__nc2356069e9d1e79ca9243781()))
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (FacesFirstSide(chart.__nc2356069e9d1e79ca9243781()))
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                }

                posX = start.X;
                posY = start.Y;
                while (IsWithin(posY, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX, posY, posX + axis.oqh(), posY, axis.oqa());
                    }
                    if (minorLeft)
                    {
                        StrokeDrawer.DrawLineSegment(context, posX - axis.oqh(), posY, posX, posY, axis.oqa());
                    }
                    int minorSpan = MinorUnits(axis, scale);
                    if (minorSpan <= 0)
                    {
                        break;
                    }
                    posX += stepX * minorSpan;
                    posY += stepY * minorSpan;
                }
            }

            // After the first pass a positive offset moves both corners up and is cleared. The
            // next loop iteration draws once more and then returns here.
            if (offset <= 0)
            {
                return;
            }
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Holds when value lies between from and to in either direction, so reversed walks work. It
    /// also holds when value rounds to the same whole number as either end. For example, from 10,
    /// to 50, value 50.3 passes because both round to 50.
    /// </summary>
    private static bool IsWithin(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }

    /// <summary>
    /// Returns true for rotations below 90 and for 225 up to but not including 270. Returns false
    /// for 90 up to 225 and for 270 or more.
    /// </summary>
    private static bool FacesFirstSide(double rotation)
    {
        if (rotation < 90)
        {
            return true;
        }
        if (rotation < 225)
        {
            return false;
        }
        return !(rotation >= 270);
    }

    /// <summary>
    /// Counts, in the base unit, how far the axis scale moves when AddDateUnits adds the major
    /// interval count in the major unit. The inputs do not change between ticks, so every major
    /// step has the same stride.
    /// </summary>
    private static int MajorUnits(ValueAxis axis, AxisScale scale)
    {
        bool flag = axis.opx().__n7a61b53701befdae0eeeffae();
        return CalculateDateDifference(scale, AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), flag), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), flag);
    }

    /// <summary>
    /// Same as MajorUnits but with the minor interval count and minor unit, so minor ticks share
    /// the major walk's step size.
    /// </summary>
    private static int MinorUnits(ValueAxis axis, AxisScale scale)
    {
        bool flag = axis.opx().__n7a61b53701befdae0eeeffae();
        return CalculateDateDifference(scale, AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), flag), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), flag);
    }
}
