using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape5 : ShapePainter2
{
    internal ArcShape5(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
    {
    }

    /// <summary>
    /// Builds a closed arc inside a box anchored at OriginX/OriginY, not at bounds.X/Y; only the
    /// box size comes from bounds.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // A list holding a single entry leaves the end angle at 270.
        if (ShapeData.armr != null && ShapeData.armr.mmn.Count > 0)
        {
            // Angles are stored in 60000ths of a degree, so 2700000 becomes 45 degrees.
            float startAngle = Convert.ToSingle(ShapeData.armr.mmn[0]) / 60000f;
            float endAngle = ShapeData.armr.mmn.Count > 1 ? Convert.ToSingle(ShapeData.armr.mmn[1]) / 60000f : 270f;
            float originX = OriginX;
            float originY = OriginY;
            float width = bounds.Width;
            float height = bounds.Height;
            GraphicsPath graphicsPath = new GraphicsPath();
            // GDI+ takes a sweep rather than an end angle, so the sweep is end minus start; a
            // negative result wraps through 360, so the arc always runs clockwise.
            float sweepAngle = endAngle - startAngle;
            if (sweepAngle < 0f) sweepAngle += 360f;
            graphicsPath.AddArc(originX, originY, width, height, startAngle, sweepAngle);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        float originX1 = OriginX;
        float originY1 = OriginY;
        float width1 = bounds.Width;
        float height1 = bounds.Height;
        GraphicsPath graphicsPath1 = new GraphicsPath();
        // Without adjustments the arc runs from 38 degrees for a 232-degree sweep, ending at 270.
        graphicsPath1.AddArc(originX1, originY1, width1, height1, 38f, 270f - 38f);
        graphicsPath1.CloseFigure();
        return graphicsPath1;
    }
}
