/*
 * Draws the faces of a three-dimensional bar and finds edge points for a curved band.
 * FillSideGradients takes eight corner points and fills two four-point faces in an order set by
 * elevation and screen position. When rotation is at most 360 it then fills a connecting side
 * face. FillCurvedBand joins a front or back curve with its opposite into one closed polygon,
 * chosen by rotation. InterpolateCurve picks two edge points on one side of the plot center. Each
 * drawing method makes its own border pen and disposes of it in a finally block.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

#pragma warning disable 1591

internal partial struct BarChartLayout
{
    static void FillSideGradients(RenderContext graphics, LayoutContext renderInfo, DataPoint2 thisObject, PointF[] point)
    {
        CellBorder2 fill = thisObject.GetFill();
        Pen shapePen = ShapeDrawer.CreatePen(thisObject.GetBorder());
        try
        {
            // In GDI+ Y grows downward, so a larger Y sum means points 0–3 sit lower on screen
            // than points 4–7.
            bool firstQuadLower = point[0].Y + point[1].Y + point[2].Y + point[3].Y > point[4].Y + point[5].Y + point[6].Y + point[7].Y;
            PointF[] firstFace;
            PointF[] secondFace;
            // The face filled second is painted over the first, so this picks which quad shows on
            // top. With elevation 0 or less and points 0–3 lower, points 4–7 are drawn first. A
            // positive elevation flips the choice.
            if (renderInfo.GetElevation() <= 0 ? firstQuadLower : !firstQuadLower)
            {
                firstFace = new PointF[] { point[4], point[5], point[6], point[7] };
                secondFace = new PointF[] { point[0], point[1], point[2], point[3] };
            }
            else
            {
                firstFace = new PointF[] { point[0], point[1], point[2], point[3] };
                secondFace = new PointF[] { point[4], point[5], point[6], point[7] };
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(firstFace);
            // Both end faces use scale 0.6666667, while the side face at 58 uses 0.5, so the side
            // gets its own shade from the same fill.
            Brush brush = BrushFactory.CreateScaledBrush(fill, PathBounds.GetBounds(path), 0.6666667f);
            try
            {
                graphics.FillPath(brush, path);
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
            graphics.DrawPath(shapePen, path);
            path = new GraphicsPath();
            path.AddPolygon(secondFace);
            brush = BrushFactory.CreateScaledBrush(fill, PathBounds.GetBounds(path), 0.6666667f);
            try
            {
                graphics.FillPath(brush, path);
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
            graphics.DrawPath(shapePen, path);
            // The side face joins corners 1 and 2 of the first quad with corners 6 and 5 of the
            // second.
            if (renderInfo.GetRotation() <= 360)
            {
                path = new GraphicsPath();
                path.AddPolygon(new PointF[] { point[1], point[2], point[6], point[5] });
                brush = BrushFactory.CreateScaledBrush(fill, PathBounds.GetBounds(path), 0.5f);
                try
                {
                    graphics.FillPath(brush, path);
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }
                graphics.DrawPath(shapePen, path);
            }
        }
        finally
        {
            if (shapePen != null)
                shapePen.Dispose();
        }
    }
    static void FillCurvedBand(RenderContext graphics, LayoutContext renderInfo, DataPoint2 thisObject, PointF[] front, PointF[] back, PointF[] frontOpposite, PointF[] backOpposite)
    {
        int i;
        PointF[] side;
        CellBorder2 fill = thisObject.GetFill();
        Pen shapePen = ShapeDrawer.CreatePen(thisObject.GetBorder());
        try
        {
            // Rotation up to 90, or above 270 up to 360, uses the front curves, and above 90 up to
            // 270 uses the back ones. For example, 180 selects back. Anything above 360 returns
            // without drawing, and the finally still disposes of the pen.
            if (renderInfo.GetRotation() <= 90 || (renderInfo.GetRotation() > 270 && renderInfo.GetRotation() <= 360))
            {
                // The first curve is written forward and the opposite curve backward, so the
                // outline walks out along one and returns along the other. With three points this
                // gives f0, f1, f2, o2, o1, o0. The opposite array must have at least as many
                // points as the front.
                side = new PointF[front.Length * 2];
                for (i = 0; i < front.Length; i++)
                {
                    side[i] = front[i];
                    side[side.Length - 1 - i] = frontOpposite[i];
                }
            }
            else if (renderInfo.GetRotation() <= 270)
            {
                side = new PointF[back.Length * 2];
                for (i = 0; i < back.Length; i++)
                {
                    side[i] = back[i];
                    side[side.Length - 1 - i] = backOpposite[i];
                }
            }
            else
            {
                return;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(side);
            Brush brush = BrushFactory.CreateBrush(fill, PathBounds.GetBounds(path));
            try
            {
                graphics.FillPath(brush, path);
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
            graphics.DrawPath(shapePen, path);
        }
        finally
        {
            if (shapePen != null)
                shapePen.Dispose();
        }
    }
    static PointF[] InterpolateCurve(LayoutContext renderInfo, float width, float height, float gap, RenderContext graphics)
    {
        PointF[] bottomSidePoint = new PointF[2];
        float middle;
        // The width value is compared with the plot center, and x is twice their distance. With
        // center 100, a width of 80 gives x = 40 and edge indices 0 and 3. A width of 130 gives x
        // = 60 and indices 1 and 2.
        if (width <= (middle = renderInfo.GetPlotArea().GetCenter()))
        {
            float x = 2 * (middle - width);
            bottomSidePoint[0] = Painter.GetEdgePoint(renderInfo, gap, x, height, 0);
            bottomSidePoint[1] = Painter.GetEdgePoint(renderInfo, gap, x, height, 3);
        }
        else
        {
            float x = 2 * (width - middle);
            bottomSidePoint[0] = Painter.GetEdgePoint(renderInfo, gap, x, height, 1);
            bottomSidePoint[1] = Painter.GetEdgePoint(renderInfo, gap, x, height, 2);
        }
        return bottomSidePoint;
    }
}

#pragma warning restore 1591
