/*
 * Builds an eleven-point arrow polygon from a full-height box on one side and a shaft ending in a
 * triangular head that points away from it. Shaft thickness, head half-height and head length
 * scale with the shorter side, and box length scales with the width, all in units of 1/100000 from
 * four adjustment values or from defaults. An arlj of 1 or 2 puts the box on the left and the
 * point on the right, 3 or 4 mirrors this, and any other value returns an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RightArrowShape : ShapeElement
{
    internal RightArrowShape(RenderContext context, float x, float y, ShapeStyle3 style)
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
            boxLength = width * Convert.ToSingle(element.arlw.mls[3]) / 100000f;
        }
        else
        {
            shaftWidth = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            boxLength = width * 0.64616f;
        }

        float boxEdge = boxLength;
        float headBase = width - headLength;
        // headInset is measured from the top edge, so the head spans 2*headWidth in height.
        // shaftInset centres a shaft that is shaftWidth thick.
        float headInset = height / 2f - headWidth;
        float shaftInset = height / 2f - shaftWidth / 2f;
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[11];

        switch (element.arlj)
        {
            case 1:
            case 2:
                // For example, 200 x 100 with defaults gives 25 for shaft, head and head length,
                // boxEdge 129.232, headBase 175, headInset 25 and shaftInset 37.5. Relative to the
                // origin, the outline runs (0,0), (129.232,0), (129.232,37.5), (175,37.5),
                // (175,25), (200,50), then back symmetrically to (0,100).
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + boxEdge, y);
                points[2] = new PointF(x + boxEdge, y + shaftInset);
                points[3] = new PointF(x + headBase, y + shaftInset);
                points[4] = new PointF(x + headBase, y + headInset);
                points[5] = new PointF(x + width, y + height / 2f);
                points[6] = new PointF(x + headBase, y + height - headInset);
                points[7] = new PointF(x + headBase, y + height - shaftInset);
                points[8] = new PointF(x + boxEdge, y + height - shaftInset);
                points[9] = new PointF(x + boxEdge, y + height);
                points[10] = new PointF(x, y + height);
                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                // In the mirror image the box starts at width - boxEdge, and the head base sits
                // headLength from the left edge.
                points[0] = new PointF(x + width - boxEdge, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x + width - boxEdge, y + height);
                points[4] = new PointF(x + width - boxEdge, y + height - shaftInset);
                points[5] = new PointF(x + headLength, y + height - shaftInset);
                points[6] = new PointF(x + headLength, y + height - headInset);
                points[7] = new PointF(x, y + height / 2f);
                points[8] = new PointF(x + headLength, y + headInset);
                points[9] = new PointF(x + headLength, y + shaftInset);
                points[10] = new PointF(x + width - boxEdge, y + shaftInset);
                path.AddPolygon(points);
                break;
        }

        return path;
    }
}
