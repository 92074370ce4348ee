/*
 * Draws the concentric polygon gridlines or tick marks of a radar-style value axis inside a
 * rectangle, with one vertex per spoke. DrawSpiral first settles the axis range and units. It then
 * walks values from one unit above the minimum up to the maximum, once with the major unit and
 * once with the minor unit. Each value becomes a ring whose radius scales linearly across the
 * range. On each ring it either joins the spoke points into a closed polygon or draws a short tick
 * across every spoke, passing each segment to PenFactory.amig with a format taken from the axis.
 */
using System;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    internal static void DrawSpiral(RenderContext3 context, ValueAxis axis, Rectangle bounds, int spokeCount)
    {
        // Nothing is drawn when MathUtil.avmu rejects the bounds.
        if (MathUtil.avmu(bounds))
        {
            return;
        }
        float majorTickLength = ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        float minorTickLength = fft(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        // Spokes are evenly spaced; with 5 spokes the step is 72 degrees.
        double angleStep = 2 * Math.PI / spokeCount;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Width is an int, so this division truncates: a width of 201 gives a radius of 100, while
        // the centre uses floating division.
        double radius = bounds.Width / 2;

        double maxValue;
        double minValue;
        double majorUnit;
        double minorUnit;
        // When cwz is set and this axis is the one returned by pcx().cxn(), the raw pby, pbz, pca
        // and pcb values are used, each passed through MathUtil.avmt when the axis flag asks for
        // it; otherwise the axis getters supply the range and units.
        if (axis.pcx().cwz && ReferenceEquals(axis, axis.pcx().cxn()))
        {
            maxValue = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.pby) : axis.pby;
            minValue = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.pbz) : axis.pbz;
            majorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.pca) : axis.pca;
            minorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.pcb) : axis.pcb;
        }
        else
        {
            maxValue = axis.__n4a44dc15364204a80fe80e90();
            minValue = axis.pdf();
            majorUnit = axis.pdg();
            minorUnit = axis.pdh();
        }

        // A major unit of zero or less skips the major rings entirely.
        if (majorUnit > 0d)
        {
            // The walk starts one unit above the minimum, so no ring is drawn at the centre. If
            // max equals min, the first value already exceeds max, so the division below is never
            // reached.
            for (double value = minValue + majorUnit; value <= maxValue; value = MathUtil.avmp(value, majorUnit))
            {
                // Scaling is linear: with min 0, max 100 and radius 100, the value 40 lands at
                // radius 40.
                double ringRadius = radius * Math.Abs(value - minValue) / (maxValue - minValue);
                // Spoke 0 points straight up; subtracting angleStep turns clockwise on screen
                // because Y is flipped below.
                double angle = Math.PI / 2;
                PointF previous = PointF.Empty;
                for (int spoke = 0; spoke < spokeCount; spoke++)
                {
                    if (axis.pda().avpg())
                    {
                        PointF current = new PointF(
                            (float)(centerX + ringRadius * Math.Cos(angle)),
                            (float)(centerY - ringRadius * Math.Sin(angle)));
                        // On the first spoke, previous is seeded with the point at
                        // angle+angleStep, which is the last spoke's vertex, so the first segment
                        // closes the polygon.
                        if (spoke == 0)
                        {
                            previous = new PointF(
                                (float)(centerX + ringRadius * Math.Cos(angle + angleStep)),
                                (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        // Segments within a pixel on both axes are skipped and previous is kept,
                        // so the next edge starts from the last drawn vertex.
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            PenFactory.amig(context, current, previous, axis.pda());
                            previous = current;
                        }
                    }
                    else if (axis.__n3fdba35f04dc8c462986c992() != FillKind3.None
                        && !axis.pdb().avpg()
                        && axis.__n19581e27de7ced00ff1ce50b())
                    {
                        // The tick ends lie on either side of the ring point, one tick length away
                        // and perpendicular to the spoke. A ring of 30 and a tick of 4 give a
                        // distance near 30.27 at about ±7.6 degrees, which makes a tick 8 long.
                        double halfAngle = Math.Atan(majorTickLength / ringRadius);
                        double distance = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow((double)majorTickLength, 2d));
                        PointF tickStart = new PointF(
                            (float)(centerX + distance * Math.Cos(angle + halfAngle)),
                            (float)(centerY - distance * Math.Sin(angle + halfAngle)));
                        PointF tickEnd = new PointF(
                            (float)(centerX + distance * Math.Cos(angle - halfAngle)),
                            (float)(centerY - distance * Math.Sin(angle - halfAngle)));
                        PenFactory.amig(context, tickStart, tickEnd, axis.pcz());
                    }
                    angle -= angleStep;
                }
            }
        }

        // Minor rings repeat the same walk using the minor unit, the pdb() gridline format and the
        // minor tick length.
        if (minorUnit > 0d)
        {
            for (double value = minValue + minorUnit; value <= maxValue; value = MathUtil.avmp(value, minorUnit))
            {
                double ringRadius = radius * Math.Abs(value - minValue) / (maxValue - minValue);
                double angle = Math.PI / 2;
                PointF previous = PointF.Empty;
                for (int spoke = 0; spoke < spokeCount; spoke++)
                {
                    if (axis.pdb().avpg())
                    {
                        PointF current = new PointF(
                            (float)(centerX + ringRadius * Math.Cos(angle)),
                            (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (spoke == 0)
                        {
                            previous = new PointF(
                                (float)(centerX + ringRadius * Math.Cos(angle + angleStep)),
                                (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            PenFactory.amig(context, current, previous, axis.pdb());
                            previous = current;
                        }
                    }
                    else if (axis.__n4523540f1504cd17100c4835() != FillKind3.None
                        && axis.__n19581e27de7ced00ff1ce50b())
                    {
                        double halfAngle = Math.Atan(minorTickLength / ringRadius);
                        double distance = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow((double)minorTickLength, 2d));
                        PointF tickStart = new PointF(
                            (float)(centerX + distance * Math.Cos(angle + halfAngle)),
                            (float)(centerY - distance * Math.Sin(angle + halfAngle)));
                        PointF tickEnd = new PointF(
                            (float)(centerX + distance * Math.Cos(angle - halfAngle)),
                            (float)(centerY - distance * Math.Sin(angle - halfAngle)));
                        PenFactory.amig(context, tickStart, tickEnd, axis.pcz());
                    }
                    angle -= angleStep;
                }
            }
        }
    }
}
