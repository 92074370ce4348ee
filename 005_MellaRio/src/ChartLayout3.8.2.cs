/*
 * Draws one data point as a three-dimensional shape. RenderStates picks a top and bottom scale
 * from the series phase and its stacking mode, then hands them to DrawFaces for box and pyramid
 * phases or to RenderArc for cylinder and cone phases. DrawFaces builds eight corners from two
 * rows, scaled by the bottom and top factors, and fills and outlines the front, cap and side
 * faces. Both methods take the same geometry arguments, and the scales are the only values that
 * RenderStates adds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Phases not named in the switch draw nothing. The scales start at 1, so Box and Cylinder get
    /// an unscaled shape, and a zero bound below keeps the scale at 1.
    /// </summary>
    static void RenderStates(RenderContext context, DataPoint point,
        Worksheet3 sheet, float x, float height,
        float width, float start,
        float step, double value)
    {
        // The series is reached through the point's owner, so all stacking tests below read
        // series-level flags rather than flags on the point.
        DataSeries series = point.GetOwner().GetSeries();
        double top = 1f;
        double bottom = 1f;
        switch (series.Phase())
        {
            case RenderPhase.Box:
            {
                DrawFaces(context, point, sheet, x, height, width, start, step, (float)top, (float)bottom);
                break;
            }
            case RenderPhase.PyramidToPoint:

                // Stacked points taper along the stack. With upper = 10, value = 6 and a positive
                // offset of 4, top = (10 - 6) / 10 = 0.4 and bottom = (10 - 2) / 10 = 0.8, so this
                // segment is narrower at its upper end.
                if (series.IsStacked() || series.IsPercentStacked())
                {
                    double upper, lower;
                    AnchorCalculator.GetPointBounds(series.Points(), point.Index(), out upper, out lower);
                    // The sign of the offset chooses the bound. A positive offset uses the upper
                    // bound and any other offset uses the lower one.
                    if (point.Offset() > 0.0d)
                    {
                        if (upper != 0.0)
                            top = (upper - value) / upper;
                        if (upper != 0.0)
                            bottom = (upper - (value - point.Offset())) / upper;
                    }
                    else
                    {
                        if (lower != 0.0)
                            top = (lower - value) / lower;
                        if (lower != 0.0)
                            bottom = (lower - (value - point.Offset())) / lower;
                    }
                }
                else
                {
                    // An unstacked pyramid narrows to a point: the top scale is 0 and the bottom
                    // scale stays 1.
                    top = 0.0d;
                }
                DrawFaces(context, point, sheet, x, height, width, start, step, (float)top, (float)bottom);
                break;
            case RenderPhase.PyramidToMax:

                // Stacked series use GetMaxBounds here, while percent-stacked series use
                // GetPointBounds, as the to-point cases do. The ratio formula is the same in both
                // branches.
                if (series.IsStacked())
                {
                    double upper, lower;
                    AnchorCalculator.GetMaxBounds(series.Points(), point.Index(), out upper, out lower);
                    if (point.Offset() > 0.0d)
                    {
                        if (upper != 0.0)
                            top = (upper - value) / upper;
                        if (upper != 0.0)
                            bottom = (upper - (value - point.Offset())) / upper;
                    }
                    else
                    {
                        if (lower != 0.0)
                            top = (lower - value) / lower;
                        if (lower != 0.0)
                            bottom = (lower - (value - point.Offset())) / lower;
                    }
                }
                else if (series.IsPercentStacked())
                {
                    double upper, lower;
                    AnchorCalculator.GetPointBounds(series.Points(), point.Index(), out upper, out lower);
                    if (point.Offset() > 0.0d)
                    {
                        if (upper != 0.0)
                            top = (upper - value) / upper;
                        if (upper != 0.0)
                            bottom = (upper - (value - point.Offset())) / upper;
                    }
                    else
                    {
                        if (lower != 0.0)
                            top = (lower - value) / lower;
                        if (lower != 0.0)
                            bottom = (lower - (value - point.Offset())) / lower;
                    }
                }
                else
                {
                    // Unstacked to-max shapes take their top scale from GetScale and keep a
                    // full-size base.
                    top = (float)AnchorCalculator.GetScale(point);
                    bottom = 1f;
                }
                DrawFaces(context, point, sheet, x, height, width, start, step, (float)top, (float)bottom);
                break;
            case RenderPhase.Cylinder:
                RenderArc(context, point, sheet, x, height, width, start, step, (float)top, (float)bottom);
                break;
            // This case and the next repeat the pyramid scale logic but draw through RenderArc.
            case RenderPhase.ConeToPoint:

                if (series.IsStacked() || series.IsPercentStacked())
                {
                    double upper, lower;
                    AnchorCalculator.GetPointBounds(series.Points(), point.Index(), out upper, out lower);
                    if (point.Offset() > 0.0d)
                    {
                        if (upper != 0.0)
                            top = (upper - value) / upper;
                        if (upper != 0.0)
                            bottom = (upper - (value - point.Offset())) / upper;
                    }
                    else
                    {
                        if (lower != 0.0)
                            top = (lower - value) / lower;
                        if (lower != 0.0)
                            bottom = (lower - (value - point.Offset())) / lower;
                    }
                }
                else
                {
                    top = 0.0d;
                }
                RenderArc(context, point, sheet, x, height, width, start, step, (float)top, (float)bottom);
                break;
            case RenderPhase.ConeToMax:

                if (series.IsStacked())
                {
                    double upper, lower;
                    AnchorCalculator.GetMaxBounds(series.Points(), point.Index(), out upper, out lower);
                    if (point.Offset() > 0.0d)
                    {
                        if (upper != 0.0)
                            top = (upper - value) / upper;
                        if (upper != 0.0)
                            bottom = (upper - (value - point.Offset())) / upper;
                    }
                    else
                    {
                        if (lower != 0.0)
                            top = (lower - value) / lower;
                        if (lower != 0.0)
                            bottom = (lower - (value - point.Offset())) / lower;
                    }
                }
                else if (series.IsPercentStacked())
                {
                    double upper, lower;
                    AnchorCalculator.GetPointBounds(series.Points(), point.Index(), out upper, out lower);
                    if (point.Offset() > 0.0d)
                    {
                        if (upper != 0.0)
                            top = (upper - value) / upper;
                        if (upper != 0.0)
                            bottom = (upper - (value - point.Offset())) / upper;
                    }
                    else
                    {
                        if (lower != 0.0)
                            top = (lower - value) / lower;
                        if (lower != 0.0)
                            bottom = (lower - (value - point.Offset())) / lower;
                    }
                }
                else
                {
                    top = (float)AnchorCalculator.GetScale(point);
                    bottom = 1f;
                }
                RenderArc(context, point, sheet, x, height, width, start, step, (float)top, (float)bottom);
                break;
        }
    }

    static void DrawFaces(RenderContext context, DataPoint point,
        Worksheet3 sheet, float x, float height,
        float width, float start,
        float step, float topScale, float bottomScale)
    {
        ColorModel fill = point.Fill();
        LineFormat border = point.Border();
        // Corners 0 to 3 lie on the base rows and corners 4 to 7 are the same points moved up by
        // the row height. Row 0 fills slots 0 and 3 (and 4 and 7), and row 1 fills slots 1 and 2
        // (and 5 and 6).
        System.Drawing.PointF[] corners = new System.Drawing.PointF[8];
        float size
            , origin = sheet.ValueAxis().CrossesAt()
            , current = start;
        // The second corner of row 0 goes to slot row + 3 = 3. The loop sets the offset to 1 so
        // that row 1 writes to slot 2.
        int offset = 3;
        // The first row uses bottomScale. rowLeft shifts the shape in by half of what the scale
        // removes, computed from height, so the shape stays centred on x.
        float rowWidth = width * bottomScale
            , rowHeight = height * bottomScale
            , rowLeft = x - height * (1.0f - bottomScale) / 2.0f;
        int row = 0;
        while (row < 2)
        {
            // The size is twice the distance from the axis crossing value. The side of the
            // crossing decides which GetCorner kinds are requested: 0 and 3 at or below it, 1 and
            // 2 above it. For example, start = 2, step = 3 and origin = 0 give size 4 for row 0
            // and size 10 for row 1, both using kinds 1 and 2.
            if (current <= origin)
            {
                size = 2 * (origin - current);
                corners[row] = AnchorCalculator.GetCorner(sheet, rowLeft, size, rowWidth, 0);
                corners[row + 4].X = corners[row].X;
                // The raised copy keeps X and subtracts the height from Y, which places it above
                // the base corner in screen coordinates.
                corners[row + 4].Y = corners[row].Y - rowHeight;
                corners[row + offset] = AnchorCalculator.GetCorner(sheet, rowLeft, size, rowWidth, 3);
                corners[row + offset + 4].X = corners[row + offset].X;
                corners[row + offset + 4].Y = corners[row + offset].Y - rowHeight;
            }
            else
            {
                size = 2 * (current - origin);
                corners[row] = AnchorCalculator.GetCorner(sheet, rowLeft, size, rowWidth, 1);
                corners[row + 4].X = corners[row].X;
                corners[row + 4].Y = corners[row].Y - rowHeight;
                corners[row + offset] = AnchorCalculator.GetCorner(sheet, rowLeft, size, rowWidth, 2);
                corners[row + offset + 4].X = corners[row + offset].X;
                corners[row + offset + 4].Y = corners[row + offset].Y - rowHeight;
            }
            // After the first row, the position advances by step and the sizes switch to topScale.
            // The second pass therefore uses the top scaling.
            offset = 1;
            current += step;
            rowLeft = x - height * (1.0f - topScale) / 2.0f;
            rowWidth = width * topScale;
            rowHeight = height * topScale;
            row++;
        }
        // The front face (0, 1, 5, 4) and the cap (4, 5, 6, 7) are drawn only for a nonzero step.
        // With a zero step, only the side face below is produced.
        if (step != 0)
        {
            GraphicsPath front, cap;
            front = new GraphicsPath();
            front.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
            fill.FillPath(front);
            cap = new GraphicsPath();
            cap.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
            fill.FillPath(cap, 2.0f / 3.0f);
            border.DrawPath(front);
            border.DrawPath(cap);
        }
        // The sign of step picks the visible side. A positive step draws face 1, 2, 6, 5. A
        // negative or zero step draws face 0, 3, 7, 4. These differ only in the fill factor
        // passed: 0 for a negative step and 0.5 for a zero step.
        if (step > 0)
        {
            GraphicsPath side;
            side = new GraphicsPath();
            side.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
            fill.FillPath(side, 0.5f);
            border.DrawPath(side);
        }
        else if (step < 0)
        {
            GraphicsPath side;
            side = new GraphicsPath();
            side.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
            fill.FillPath(side, 0.0f);
            border.DrawPath(side);
        }
        else
        {
            GraphicsPath side;
            side = new GraphicsPath();
            side.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
            fill.FillPath(side, 0.5f);
            border.DrawPath(side);
        }
    }
}
