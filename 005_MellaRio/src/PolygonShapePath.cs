/*
 * Builds the outline of an arrow-like polygon whose size comes from hRect and whose position comes
 * from OriginX/OriginY. The first adjustment sets the stem width as a fraction of the width, in
 * units of 100000. The second adjustment sets the head length, which is measured against the width
 * when the box is taller than it is wide. Two degenerate settings return an open line figure or a
 * triangle instead. Otherwise ShapeData.Direction chooses which way the seven-point outline
 * points.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Arrow-like polygon shape.
/// </summary>
internal class PolygonShapePath : ShapePainter2
{
    internal PolygonShapePath(RenderContext2 shape, float x,float y, ShapeStyle5 parent)
        : base(shape,x,y, parent)
    {
    }
    #region ShapePath
    /// <summary>
    /// Get path.
    /// </summary>
    /// <returns></returns>
    internal override GraphicsPath GetPath(RectangleF hRect)
    {
        // Seven points for the full outline; the degenerate branches use only three or four of
        // them.
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();

        // Stem width defaults to half the box width; a stored value is divided by 100000, so 25000
        // gives a quarter of the width.
        float width = hRect.Width * 0.5f;

        if (ShapeData.Adjustments != null)
        {
            if (ShapeData.Adjustments.Values.Count > 0)
                width = hRect.Width * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000;
        }

        // v is at least 1 and only grows when the box is taller than wide, so the head length is
        // taken against the width on tall boxes.
        float v = 1;
        if (hRect.Height > hRect.Width)
            v = hRect.Height / hRect.Width;

        // h is the stem's length and Height - h is the head's. Example: a 100x200 box gives v = 2,
        // so h = 200 * (1 - 50000/200000) = 150, leaving a 50-unit head, half the width.
        float h = hRect.Height * (1 - 50000 / (100000 * v));

        if (ShapeData.Adjustments != null)
        {
            // This needs at least two values; with only one stored, the width uses it while h
            // keeps the default above.
            if (ShapeData.Adjustments.Values.Count > 1)
                h = hRect.Height * (1 - Convert.ToSingle(ShapeData.Adjustments.Values[1]) / (100000 * v));
        }

        // No stem width and a zero-length head: three open lines are returned, the top edge plus a
        // centre line down to the bottom, with no closed figure.
        if (width <= 0 && h == hRect.Height)
        {
            points[0] = new PointF(OriginX, OriginY);
            points[1] = new PointF(OriginX + hRect.Width / 2, OriginY);
            points[2] = new PointF(OriginX + hRect.Width, OriginY);
            points[3] = new PointF(OriginX + hRect.Width / 2, hRect.Height + OriginY);

            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[1], points[3]);
            return path;
        }

        // No stem width and a head filling the whole height (the second adjustment at or above
        // 100000 * v): a closed triangle with its tip at top centre.
        if (width <= 0 && h <= 0)
        {
            points[0] = new PointF(OriginX + hRect.Width / 2, OriginY);
            points[1] = new PointF(OriginX + hRect.Width, hRect.Height + OriginY);
            points[2] = new PointF(OriginX, hRect.Height + OriginY);

            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }

        int rot = ShapeData.Direction;
        // Directions 1 and 4 put the tip at top centre with the stem below it; directions 2 and 3
        // build the same figure flipped, with the stem running down from the top to h and the tip
        // at bottom centre.
        switch (rot)
        {
            case 1:
                points[0] = new PointF(OriginX + 0, hRect.Height - h + OriginY);
                points[1] = new PointF(hRect.Width / 2 + OriginX, OriginY);
                points[2] = new PointF(hRect.Width + OriginX, hRect.Height - h + OriginY);
                points[3] = new PointF((hRect.Width - width) / 2 + width + OriginX, hRect.Height - h + OriginY);
                points[4] = new PointF((hRect.Width - width) / 2 + width + OriginX, hRect.Height + OriginY);
                points[5] = new PointF((hRect.Width - width) / 2 + OriginX, hRect.Height + OriginY);
                points[6] = new PointF((hRect.Width - width) / 2 + OriginX, hRect.Height - h + OriginY);
                break;
            case 2:
                points[0] = new PointF((hRect.Width - width) / 2 + OriginX, OriginY);
                points[1] = new PointF((hRect.Width - width) / 2 + width + OriginX, OriginY);
                points[2] = new PointF((hRect.Width - width) / 2 + width + OriginX, h + OriginY);
                points[3] = new PointF(hRect.Width + OriginX, h + OriginY);
                points[4] = new PointF(hRect.Width / 2 + OriginX, hRect.Height + OriginY);
                points[5] = new PointF(OriginX, h + OriginY);
                points[6] = new PointF((hRect.Width - width) / 2 + OriginX, h + OriginY);
                break;
            case 3:
                points[0] = new PointF(OriginX + (hRect.Width - width) / 2, OriginY);
                points[1] = new PointF(OriginX + (hRect.Width - width) / 2 + width, OriginY);
                points[2] = new PointF(OriginX + (hRect.Width - width) / 2 + width, h + OriginY);
                points[3] = new PointF(OriginX + hRect.Width, h + OriginY);
                points[4] = new PointF(OriginX + hRect.Width / 2, hRect.Height + OriginY);
                points[5] = new PointF(OriginX, h + OriginY);
                points[6] = new PointF(OriginX + (hRect.Width - width) / 2, h + OriginY);
                break;
            case 4:
                points[0] = new PointF(OriginX, hRect.Height - h + OriginY);
                points[1] = new PointF(OriginX + hRect.Width / 2, OriginY);
                points[2] = new PointF(OriginX + hRect.Width, hRect.Height - h + OriginY);
                points[3] = new PointF(OriginX + (hRect.Width - width) / 2 + width, hRect.Height - h + OriginY);
                points[4] = new PointF(OriginX + (hRect.Width - width) / 2 + width, hRect.Height + OriginY);
                points[5] = new PointF(OriginX + (hRect.Width - width) / 2, hRect.Height + OriginY);
                points[6] = new PointF(OriginX + (hRect.Width - width) / 2, hRect.Height - h + OriginY);
                break;
        }
        // The seven segments run through the points in order and end back at points[0], so
        // consecutive AddLine calls join into one figure.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);

        path.CloseFigure();

        path.CloseFigure();

        return path;
    }
    #endregion
}
