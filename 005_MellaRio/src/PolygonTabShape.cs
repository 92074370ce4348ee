/*
 * Builds a seven-point block-arrow outline, placed at the inherited baseX and baseY rather than at
 * bounds.X and bounds.Y. Shaft length and thickness come from zero, one or two adjust values in
 * element.atkk.afru, each scaled as a fraction of 21600 of the bounds; fixed fractions fill in
 * where no value is given. Two collapsed sizes return early with simpler paths. Otherwise
 * element.atjy chooses whether the head is on the left (1, 2) or the right (3, 4).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonTabShape : ShapePainter2
{
    internal PolygonTabShape(RenderContext renderContext, float x, float y, ShapeStyle2 style)
        : base(renderContext, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // Both start at 1 and are overwritten by every branch of the switch below.
        float shaftThickness = 1f;
        float shaftLength = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath graphicsPath = new GraphicsPath();
        // The number of adjust values decides which sizes come from the element and which from
        // fixed fractions.
        int adjustCount = element.atkk.afru.Count;

        switch (adjustCount)
        {
        // With a single value, xdr() decides what it sets: unless xdr() is 327 it sets the
        // thickness, otherwise the length. Example with Height 100 and xdq() 5400: thickness = 100
        // - 2 * (5400 / 21600 * 100) = 50.
        case 1:
            if (((AdjustValue)element.atkk.afru[0]).xdr() != 327)
            {
                shaftLength = bounds.Width * 0.74703705f;
                shaftThickness = bounds.Height - 2f * (Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f * bounds.Height);
            }
            else
            {
                // Example with Width 200 and xdq() 5400: length = 200 - 0.25 * 200 = 150, leaving
                // 50 for the head.
                shaftLength = bounds.Width - Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f * bounds.Width;
                shaftThickness = bounds.Height - 2f * (bounds.Height * 0.2336574f);
            }
            break;
        // The first value sets the length and the second the thickness, in that order.
        case 2:
            shaftLength = bounds.Width - Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f * bounds.Width;
            shaftThickness = bounds.Height - 2f * (Convert.ToSingle(((AdjustValue)element.atkk.afru[1]).xdq()) / 21600f * bounds.Height);
            break;
        // Defaults: thickness is about 0.533 of the height and length about 0.747 of the width.
        default:
            shaftThickness = bounds.Height - 2f * (bounds.Height * 0.2336574f);
            shaftLength = bounds.Width * 0.74703705f;
            break;
        }

        // Reached when the thickness has collapsed and the length equals the full width, which
        // happens when xdq() is 0 in the length formula. It adds lines from the left middle across
        // to the right edge and down that edge, and returns without CloseFigure.
        if (shaftThickness <= 0f && shaftLength == bounds.Width)
        {
            points[0] = new PointF(baseX, bounds.Height / 2f + baseY);
            points[1] = new PointF(bounds.Width + baseX, baseY);
            points[2] = new PointF(bounds.Width + baseX, bounds.Height / 2f + baseY);
            points[3] = new PointF(bounds.Width + baseX, bounds.Height + baseY);
            graphicsPath.AddLine(points[0], points[2]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[3]);
            return graphicsPath;
        }

        // Both sizes collapsed: returns a right-pointing triangle spanning bounds, whatever atjy
        // holds.
        if (shaftThickness <= 0f && shaftLength <= 0f)
        {
            points[0] = new PointF(baseX, baseY);
            points[1] = new PointF(bounds.Width + baseX, bounds.Height / 2f + baseY);
            points[2] = new PointF(baseX, bounds.Height + baseY);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[0]);
            return graphicsPath;
        }

        // Points run round the outline. Y offsets of (Height - thickness) / 2 centre the shaft
        // vertically within the height.
        switch (element.atjy)
        {
        // Head on the left: the tip is at the left middle, the head's base at x = Width - length,
        // and the shaft runs to the right edge.
        case 1:
        case 2:
            points[0] = new PointF(baseX, bounds.Height / 2f + baseY);
            points[1] = new PointF(bounds.Width - shaftLength + baseX, baseY);
            points[2] = new PointF(bounds.Width - shaftLength + baseX, (bounds.Height - shaftThickness) / 2f + baseY);
            points[3] = new PointF(bounds.Width + baseX, (bounds.Height - shaftThickness) / 2f + baseY);
            points[4] = new PointF(bounds.Width + baseX, (bounds.Height - shaftThickness) / 2f + shaftThickness + baseY);
            points[5] = new PointF(bounds.Width - shaftLength + baseX, bounds.Height - (bounds.Height - shaftThickness) / 2f + baseY);
            points[6] = new PointF(bounds.Width - shaftLength + baseX, bounds.Height + baseY);
            break;
        // Head on the right: the shaft runs from the left edge to x = length, and the tip is at
        // the right middle.
        case 3:
        case 4:
            points[0] = new PointF(baseX, (bounds.Height - shaftThickness) / 2f + baseY);
            points[1] = new PointF(shaftLength + baseX, (bounds.Height - shaftThickness) / 2f + baseY);
            points[2] = new PointF(shaftLength + baseX, baseY);
            points[3] = new PointF(bounds.Width + baseX, bounds.Height / 2f + baseY);
            points[4] = new PointF(shaftLength + baseX, bounds.Height + baseY);
            points[5] = new PointF(shaftLength + baseX, bounds.Height - (bounds.Height - shaftThickness) / 2f + baseY);
            points[6] = new PointF(baseX, bounds.Height - (bounds.Height - shaftThickness) / 2f + baseY);
            break;
        }

        // Seven edges link consecutive points, and the last one returns to points[0].
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
