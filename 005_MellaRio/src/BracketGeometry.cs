/*
 * Builds a closed seven-point arrow outline inside a bounds rectangle: a vertically centred shaft
 * with a triangular head at one horizontal end. The single override reads ShapeData. armr.mmn
 * gives the shaft thickness and the head position in 1/100000 units, and arme picks which end
 * carries the head. When the shaft thickness is zero or less, one of two degenerate figures can be
 * returned early instead of the arrow.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketGeometry : ShapePainter2
{
    internal BracketGeometry(RenderContext2 context, float x, float y, ShapeStyle5 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float width = 1f;
        float headSize = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath graphicsPath = new GraphicsPath();
        // ratio is width over height, but both branches reset it to 1 for shapes taller than wide,
        // so only wide shapes divide the head term by their aspect ratio.
        float ratio = bounds.Width / bounds.Height;

        if (ShapeData.armr == null || ShapeData.armr.mmn.Count <= 0)
        {
            // Defaults: the shaft is half the height thick and the head's base sits 50000/100000
            // of the height back from the right. Example: a 200 by 100 bounds gives width 50,
            // ratio 2 and headSize 200 * (1 - 50000/200000) = 150, so the head is 50 long. A 50 by
            // 100 bounds gives ratio 1 and headSize 25.
            width = bounds.Height * 0.5f;
            if (bounds.Width < bounds.Height)
            {
                ratio = 1f;
            }
            headSize = bounds.Width * (1f - 50000f / (100000f * ratio));
        }
        else
        {
            width = bounds.Height * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
            if (bounds.Width < bounds.Height)
            {
                ratio = 1f;
            }
            // The head uses mmn[1] in 1/100000 units, or 50000 when only one entry is stored.
            headSize = bounds.Width * (1f - (ShapeData.armr.mmn.Count > 1 ? Convert.ToSingle(ShapeData.armr.mmn[1]) : 50000f) / (100000f * ratio));
        }

        // With no shaft thickness, a headSize equal to the full width (an mmn[1] of 0) yields
        // three unclosed segments, a horizontal midline and the full right edge. A headSize at or
        // below zero yields a closed triangle with its tip at the right middle. Any other headSize
        // falls through to the normal arrow with a zero-thick shaft.
        if (width <= 0f)
        {
            if (headSize == bounds.Width)
            {
                points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
                points[1] = new PointF(bounds.Width + bounds.X, bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                graphicsPath.AddLine(points[0], points[2]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                return graphicsPath;
            }
            if (headSize <= 0f)
            {
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
                points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[0]);
                return graphicsPath;
            }
        }

        // arme values other than 1 to 4 leave every point at the default (0, 0), so the path
        // collapses onto that point.
        switch (ShapeData.arme)
        {
            case 1:
            case 2:
                // Head at the right: the shaft runs from the left edge to x = headSize, between y
                // = (Height - width) / 2 and Height - (Height - width) / 2, and the tip sits at
                // the right middle. Example: Height 100 and width 50 put the shaft between y 25
                // and 75.
                points[0] = new PointF(bounds.X, (bounds.Height - width) / 2f + bounds.Y);
                points[1] = new PointF(headSize + bounds.X, (bounds.Height - width) / 2f + bounds.Y);
                points[2] = new PointF(headSize + bounds.X, bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
                points[4] = new PointF(headSize + bounds.X, bounds.Height + bounds.Y);
                points[5] = new PointF(headSize + bounds.X, bounds.Height - (bounds.Height - width) / 2f + bounds.Y);
                points[6] = new PointF(bounds.X, bounds.Height - (bounds.Height - width) / 2f + bounds.Y);
                break;
            case 3:
            case 4:
                // Mirrored layout: the tip sits at the left middle, the head's base is at x =
                // Width - headSize, and the shaft runs from there to the right edge.
                points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
                points[1] = new PointF(bounds.Width - headSize + bounds.X, bounds.Y);
                points[2] = new PointF(bounds.Width - headSize + bounds.X, (bounds.Height - width) / 2f + bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, (bounds.Height - width) / 2f + bounds.Y);
                points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - width) / 2f + width + bounds.Y);
                points[5] = new PointF(bounds.Width - headSize + bounds.X, bounds.Height - (bounds.Height - width) / 2f + bounds.Y);
                points[6] = new PointF(bounds.Width - headSize + bounds.X, bounds.Height + bounds.Y);
                break;
        }

        // The points are joined in order, and the last segment back to points[0] together with
        // CloseFigure seals the outline.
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
