/*
 * Draws major and minor date tick marks along the segment between two points taken from a node's
 * series. It returns early when neither edge kind asks for ticks, when node.oqc().axbj() is false,
 * or when the segment has zero length. Otherwise it measures the segment's slope to choose between
 * vertical strokes for flat segments and horizontal strokes for steep ones. It also turns the
 * node's date range into a step count and walks from one end, spacing ticks by a date interval
 * expressed in those steps. The outer loop can repeat all of this once on a copy of the segment
 * shifted up by offset.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer
{
    /// <summary>
    /// offset is a vertical shift in drawing units; it applies to at most one pass, as set out in
    /// the loop comments below.
    /// </summary>
    private static void QuariRialine(RenderContext context, LayoutNode node, int offset)
    {
        ChartSeries series = node.opz();
        series.agbk();
        // The first edge kind controls major ticks and the second controls minor ticks, so both
        // being None leaves nothing to draw.
        if (node.__n3fdba35f04dc8c462986c992() == EdgeKind.None && node.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }

        if (!node.oqc().axbj())
        {
            return;
        }

        PointF[] points = GeometryHelper.aqpy(series);
        // Identical end points give no direction to step along and no slope, so nothing is drawn.
        if (points[0] == points[1])
        {
            return;
        }
        // angle is the segment's inclination from horizontal, from 0 to pi/2, because the slope is
        // taken as an absolute value.
        double angle;
        // A vertical segment is handled separately so the slope formula never divides by a zero X
        // difference.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        int angleDegrees = MathHelper3.axac(180d * angle / Math.PI);
        // Flat segments, at or below the MathHelper3.awzy threshold, get vertical ticks stepped
        // along X. Steeper ones get horizontal ticks stepped along Y.
        bool isShallow = angleDegrees <= MathHelper3.awzy;

        int origin = (int)node.__nb17ef6d19c7a5b1ee83b907c();
        int reference = (int)node.__nf5ca38f748a1d6eaf726b8a4();
        DateUnit unit = node.__n86e50149658661312a9e0b35();
        // When includeLast is true, both endpoints of the date range count as steps.
        bool includeLast = node.__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a();

        int steps;
        if (includeLast)
        {
            // Example: a date difference of 4 with includeLast gives steps = 5, so each step
            // covers a fifth of the segment.
            steps = GetDateDifference(unit, origin, reference, node.opz().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            steps = GetDateDifference(unit, origin, reference, node.opz().__n7a61b53701befdae0eeeffae());
            // A zero difference would make stepX and stepY infinite; forcing 1 makes a single step
            // span the whole segment.
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // With a negative series value, the shift is applied before drawing and offset is cleared,
        // so the outer loop draws only the shifted copy, once.
        if (series.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // The loop runs at most twice: once at the current position, then, if offset is still
        // positive, once more after shifting up by offset.
        while (true)
        {
            PointF start;
            PointF end;
            if (isShallow)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                // Cross puts ticks on both sides. Inside and Outside pick opposite sides, and the
                // sign of the series value flips which side that is.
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

                // The flag only swaps which end the walk starts from; the step count stays the
                // same, so the ticks are laid out from the other end.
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
                float posX = start.X;
                float posY = start.Y;
                // A position passes while it lies between start and end in either direction. The
                // rounding clauses also accept a position that float accumulation pushed just past
                // an endpoint. Example: start 0, end 100, steps 10, majorSpan 2 gives ticks at 0,
                // 20, 40, 60, 80 and 100; 120 fails every clause.
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X) || Math.Round(posX) == Math.Round(end.X))
                {
                    if (majorAbove)
                    {
                        LineRenderer.xgn(context, posX, posY - node.__nef2d127de37b942baad06145(), posX, posY, node.oqc());
                    }

                    if (majorBelow)
                    {
                        LineRenderer.xgn(context, posX, posY, posX, posY + node.__nef2d127de37b942baad06145(), node.oqc());
                    }

                    // majorSpan is the number of units between reference and the date
                    // AddDateInterval returns from it. It depends only on node settings, not on
                    // posX, so it has the same value on every iteration.
                    int majorSpan = GetDateDifference(unit, AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), (int)node.__nf5ca38f748a1d6eaf726b8a4(), node.opz().__n7a61b53701befdae0eeeffae()), (int)node.__nf5ca38f748a1d6eaf726b8a4(), node.opz().__n7a61b53701befdae0eeeffae());
                    // A zero or negative span would leave the position unchanged or walk it
                    // backwards, so breaking here keeps the loop from running forever.
                    if (majorSpan <= 0)
                    {
                        break;
                    }
                    // Each major tick is majorSpan steps past the previous one.
                    posX += stepX * majorSpan;
                    posY += stepY * majorSpan;
                }

                // Minor sides follow the same rule as the majors but read the second edge kind.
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

                // The minor walk restarts from the same end as the majors, so minor positions line
                // up with the same step grid.
                posX = start.X;
                posY = start.Y;
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X) || Math.Round(posX) == Math.Round(end.X))
                {
                    if (minorAbove)
                    {
                        LineRenderer.xgn(context, posX, posY - node.oqj(), posX, posY, node.oqc());
                    }

                    if (minorBelow)
                    {
                        LineRenderer.xgn(context, posX, posY, posX, posY + node.oqj(), node.oqc());
                    }

                    // This repeats the major spacing calculation with the minor interval settings,
                    // and the same non-positive guard follows.
                    int minorSpan = GetDateDifference(unit, AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__n9400f1b21cb527d7fa3d3eab(), (int)node.__n4ec9599fc203d176a301536c(), (int)node.__nf5ca38f748a1d6eaf726b8a4(), node.opz().__n7a61b53701befdae0eeeffae()), (int)node.__nf5ca38f748a1d6eaf726b8a4(), node.opz().__n7a61b53701befdae0eeeffae());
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
                // In the steep case, the side is chosen by comparing a series value with fixed
                // ranges rather than by its sign.
                bool majorRight = false;
                bool majorLeft = false;
                switch (node.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        // For Inside, a value below 90 or from 225 up to 270 draws on the right,
                        // and a value from 90 up to 225 or from 270 up draws on the left. Outside
                        // mirrors every range.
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

                // The step vector is built exactly as in the flat case; only the loop test
                // switches axes.
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float tickX = start.X;
                float tickY = start.Y;
                // The walk is bounded on Y because Y changes most in a steep segment. For a
                // vertical segment stepX is 0, so a test on X would never end the loop.
                while ((start.Y <= tickY && tickY <= end.Y) || (start.Y >= tickY && tickY >= end.Y)
                    || Math.Round(tickY) == Math.Round(start.Y) || Math.Round(tickY) == Math.Round(end.Y))
                {
                    if (majorRight)
                    {
                        LineRenderer.xgn(context, tickX, tickY, tickX + node.__nef2d127de37b942baad06145(), tickY, node.oqc());
                    }

                    if (majorLeft)
                    {
                        LineRenderer.xgn(context, tickX - node.__nef2d127de37b942baad06145(), tickY, tickX, tickY, node.oqc());
                    }

                    // This is the same constant major spacing as in the flat case.
                    int majorSpan = GetDateDifference(unit, AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), (int)node.__nf5ca38f748a1d6eaf726b8a4(), node.opz().__n7a61b53701befdae0eeeffae()), (int)node.__nf5ca38f748a1d6eaf726b8a4(), node.opz().__n7a61b53701befdae0eeeffae());
                    if (majorSpan <= 0)
                    {
                        break;
                    }
                    // Both coordinates advance, so ticks stay on the segment even when it is not
                    // perfectly vertical.
                    tickX += stepX * majorSpan;
                    tickY += stepY * majorSpan;
                }

                // Minor horizontal sides use the same value ranges as the majors, applied to the
                // second edge kind.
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

                // The minor walk restarts from the chosen starting end.
                tickX = start.X;
                tickY = start.Y;
                while ((start.Y <= tickY && tickY <= end.Y) || (start.Y >= tickY && tickY >= end.Y)
                    || Math.Round(tickY) == Math.Round(start.Y) || Math.Round(tickY) == Math.Round(end.Y))
                {
                    if (minorRight)
                    {
                        LineRenderer.xgn(context, tickX, tickY, tickX + node.oqj(), tickY, node.oqc());
                    }

                    if (minorLeft)
                    {
                        LineRenderer.xgn(context, tickX - node.oqj(), tickY, tickX, tickY, node.oqc());
                    }

                    // The flag is read once here and used for both date calls.
                    bool descending = node.opz().__n7a61b53701befdae0eeeffae();
                    int minorSpan = GetDateDifference(unit, AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__n9400f1b21cb527d7fa3d3eab(), (int)node.__n4ec9599fc203d176a301536c(), (int)node.__nf5ca38f748a1d6eaf726b8a4(), descending), (int)node.__nf5ca38f748a1d6eaf726b8a4(), descending);
                    if (minorSpan <= 0)
                    {
                        break;
                    }
                    tickX += stepX * minorSpan;
                    tickY += stepY * minorSpan;
                }
            }

            // Zero or negative offset means no shifted pass is wanted, or it has already been
            // drawn.
            if (offset <= 0)
            {
                return;
            }

            // The copy is shifted up, and offset is cleared so the next check after this pass
            // returns.
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }
}
