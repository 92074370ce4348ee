/*
 * Builds an eleven-point vertical arrow polygon from a full-width box at one end and a shaft
 * ending in a triangular head that points away from it. Shaft thickness, head half-width and head
 * length scale with the shorter side, and box length scales with the height, in units of 1/100000
 * from four adjustment values or from defaults. An arlj of 1 or 4 puts the box at the bottom with
 * the point at the top, and 2 or 3 turns the arrow downward.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class UpArrowShape : ShapeElement
{
    internal UpArrowShape(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float x = originX;
        float y = originY;
        float width = element.armr().Width;
        float height = element.armr().Height;
        float shaftWidth = 0f;
        float headWidth = 0f;
        float headLength = 0f;
        float boxLength = 0f;
        float minSide = Math.Min(width, height);

        // With fewer than four values none of them is used, and every default applies.
        if (element.arlw != null && element.arlw.mls.Count > 3)
        {
            shaftWidth = minSide * (Convert.ToSingle(element.arlw.mls[0]) / 100000f);
            headWidth = minSide * Convert.ToSingle(element.arlw.mls[1]) / 100000f;
            headLength = minSide * Convert.ToSingle(element.arlw.mls[2]) / 100000f;
            boxLength = height * Convert.ToSingle(element.arlw.mls[3]) / 100000f;
        }
        else
        {
            shaftWidth = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            boxLength = height * 0.66019f;
        }

        float boxEdge = boxLength;
        float headBase = height - headLength;
        // Insets are measured from the left edge, so the head spans 2*headWidth across and the
        // centred shaft is shaftWidth wide.
        float headInset = width / 2f - headWidth;
        float shaftInset = width / 2f - shaftWidth / 2f;
        PointF[] points = new PointF[11];
        GraphicsPath path = new GraphicsPath();

        switch (element.arlj)
        {
            case 1:
            case 4:
                // For example, 100 x 200 with defaults gives 25 for shaft, head and head length,
                // boxEdge 132.038, headInset 25 and shaftInset 37.5. Relative to the origin, the
                // outline starts at (0,67.962), climbs the shaft at x 37.5 to y 25, peaks at
                // (50,0) and comes back down to (0,200).
                points[0] = new PointF(x, y + height - boxEdge);
                points[1] = new PointF(x + shaftInset, y + height - boxEdge);
                points[2] = new PointF(x + shaftInset, y + headLength);
                points[3] = new PointF(x + headInset, y + headLength);
                points[4] = new PointF(x + width / 2f, y);
                points[5] = new PointF(x + width - headInset, y + headLength);
                points[6] = new PointF(x + width - shaftInset, y + headLength);
                points[7] = new PointF(x + width - shaftInset, y + height - boxEdge);
                points[8] = new PointF(x + width, y + height - boxEdge);
                points[9] = new PointF(x + width, y + height);
                points[10] = new PointF(x, y + height);
                break;
            case 2:
            case 3:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x, y + boxEdge);
                points[2] = new PointF(x + shaftInset, y + boxEdge);
                points[3] = new PointF(x + shaftInset, y + headBase);
                points[4] = new PointF(x + headInset, y + headBase);
                points[5] = new PointF(x + width / 2f, y + height);
                points[6] = new PointF(x + width - headInset, y + headBase);
                points[7] = new PointF(x + width - shaftInset, y + headBase);
                points[8] = new PointF(x + width - shaftInset, y + boxEdge);
                points[9] = new PointF(x + width, y + boxEdge);
                points[10] = new PointF(x + width, y);
                break;
        }

        // The polygon is added after the switch, so any other arlj value adds eleven points that
        // all stay at (0,0).
        path.AddPolygon(points);
        return path;
    }
}
