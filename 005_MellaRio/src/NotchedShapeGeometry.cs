/*
 * Builds a vertical arrow with a triangular head at both top and bottom, joined by a centred
 * shaft, as a closed ten-point outline. The single override reads ShapeData.armr.mmn for the shaft
 * width and head placement in 1/100000 units. It places points from OriginX and OriginY rather
 * than from bounds.X and bounds.Y. If the shaft width is zero or less, one of two horizontal
 * degenerate figures can be returned first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedShapeGeometry : ShapePainter2
{
    internal NotchedShapeGeometry(RenderContext2 context, float x, float y, ShapeStyle5 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float width = 1f;
        float headSize = 1f;
        PointF[] points = new PointF[10];
        GraphicsPath graphicsPath = new GraphicsPath();

        if (ShapeData.armr == null || ShapeData.armr.mmn.Count <= 0)
        {
            // Defaults: the shaft is half the width, and each head is half the width tall.
            // Example: 100 wide by 300 tall gives width 50, ratio 3 and headSize 300 * (1 -
            // 50000/300000) = 250, so the top head's base sits at y 50 and the bottom head's at y
            // 250. A 100 by 100 square gives headSize 50, and the two heads meet with no shaft
            // between them.
            width = bounds.Width * 0.5f;
            // Floored at 1 for shapes wider than tall, as in the branch below.
            float ratio = Math.Max(1f, bounds.Height / bounds.Width);
            headSize = bounds.Height * (1f - 50000f / (100000f * ratio));
        }
        else
        {
            // Adjustment values are in 1/100000 units; mmn[0] scales the shaft width and mmn[1]
            // the head, which defaults to 50000 when only one entry is stored.
            width = bounds.Width * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
            float ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            headSize = bounds.Height * (1f - (ShapeData.armr.mmn.Count > 1 ? Convert.ToSingle(ShapeData.armr.mmn[1]) : 50000f) / (100000f * ratio));
        }

        // These early figures reuse BracketGeometry's horizontal layouts and test headSize against
        // bounds.Width. A headSize equal to the width gives three open segments, and a headSize of
        // zero or less gives a right-pointing triangle.
        if (width <= 0f)
        {
            if (headSize == bounds.Width)
            {
                points[0] = new PointF(OriginX, bounds.Height / 2f + OriginY);
                points[1] = new PointF(bounds.Width + OriginX, OriginY);
                points[2] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
                points[3] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
                graphicsPath.AddLine(points[0], points[2]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                return graphicsPath;
            }
            if (headSize <= 0f)
            {
                points[0] = new PointF(OriginX, OriginY);
                points[1] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
                points[2] = new PointF(OriginX, bounds.Height + OriginY);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[0]);
                return graphicsPath;
            }
        }

        // All four arme values share one layout. Any other value leaves every point at (0, 0).
        switch (ShapeData.arme)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                // Points 0 to 2 form the upward head with its base at y = Height - headSize,
                // points 3 and 4 the shaft's right side, points 5 to 7 the downward head with its
                // base at y = headSize, and points 8 and 9 the shaft's left side. The shaft spans
                // x from (Width - width) / 2 to that value plus width, for example 25 to 75 for
                // Width 100 and width 50.
                points[0] = new PointF(OriginX, bounds.Height - headSize + OriginY);
                points[1] = new PointF(bounds.Width / 2f + OriginX, OriginY);
                points[2] = new PointF(bounds.Width + OriginX, bounds.Height - headSize + OriginY);
                points[3] = new PointF((bounds.Width - width) / 2f + width + OriginX, bounds.Height - headSize + OriginY);
                points[4] = new PointF((bounds.Width - width) / 2f + width + OriginX, headSize + OriginY);
                points[5] = new PointF(bounds.Width + OriginX, headSize + OriginY);
                points[6] = new PointF(bounds.Width / 2f + OriginX, bounds.Height + OriginY);
                points[7] = new PointF(OriginX, headSize + OriginY);
                points[8] = new PointF((bounds.Width - width) / 2f + OriginX, headSize + OriginY);
                points[9] = new PointF((bounds.Width - width) / 2f + OriginX, bounds.Height - headSize + OriginY);
                break;
        }

        // The ten points are joined in order, and the closing segment together with CloseFigure
        // seals the outline.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[7]);
        graphicsPath.AddLine(points[7], points[8]);
        graphicsPath.AddLine(points[8], points[9]);
        graphicsPath.AddLine(points[9], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
