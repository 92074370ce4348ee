/*
 * Builds a twelve-point polygon: a shaft with one right-angle bend and a triangular head at each
 * end, fitted to the given bounds. Shaft width, head half-base and head length are fractions of
 * the smaller side of the bounds, taken from the adjustment list or defaulting to a quarter. arlj
 * picks which corner holds the bend, and so which way each head points.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ItemPainter94 : ShapeElement
{
    internal ItemPainter94(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaftWidth = 0;
        float headWidth = 0;
        float headLength = 0;
        // All three sizes scale by the smaller side. With bounds of 200 by 100, size is 100 and
        // each default comes to 25.
        float size = Math.Min(width, height);
        // The list is used only if it has entry 0. When it is shorter, entries 1 and 2 fall back
        // to a quarter of size.
        if (element.arlw != null && element.arlw.mls.Count > 0)
        {
            shaftWidth = size * (Convert.ToSingle(element.arlw.mls[0]) / 100000);
            headWidth = element.arlw.mls.Count > 1 ? size * Convert.ToSingle(element.arlw.mls[1]) / 100000 : size * (0.25f);
            headLength = element.arlw.mls.Count > 2 ? size * Convert.ToSingle(element.arlw.mls[2]) / 100000 : size * (0.25f);
        }
        else
        {
            shaftWidth = size * (0.25f);
            headWidth = size * (0.25f);
            headLength = size * (0.25f);
        }

        GraphicsPath path = new GraphicsPath();
        // inset is the gap from the box edge to the shaft's outer edge. The head is centred
        // headWidth in from the edge and the shaft extends shaftWidth / 2 either side, so 25 and
        // 25 give an inset of 12.5.
        float inset = headWidth - shaftWidth / 2;
        PointF[] points = new PointF[12];
        // Any arlj other than 1 to 4 leaves all twelve points at (0, 0).
        switch (element.arlj)
        {
            // Bend at bottom right, with heads pointing up at top right (tip points[1]) and left
            // at bottom left (tip points[7]). For 200 by 100 at the origin, the upper head's base
            // spans x 150 to 200 at y 25 with its tip at (175, 0). The shaft runs between x 162.5
            // and 187.5.
            case 1:
                points[0] = new PointF(left + (width - 2 * headWidth), top + headLength);
                points[1] = new PointF(left + (width - headWidth), top);
                points[2] = new PointF(left + width, top + headLength);
                points[3] = new PointF(left + (width - inset), top + headLength);
                points[4] = new PointF(left + (width - inset), top + (height - inset));
                points[5] = new PointF(left + headLength, top + (height - inset));
                points[6] = new PointF(left + headLength, top + height);
                points[7] = new PointF(left, top + (height - headWidth));
                points[8] = new PointF(left + headLength, top + (height - 2 * headWidth));
                points[9] = new PointF(left + headLength, top + (height - 2 * headWidth + inset));
                points[10] = new PointF(left + (width - 2 * headWidth + inset), top + (height - 2 * headWidth + inset));
                points[11] = new PointF(left + (width - 2 * headWidth + inset), top + headLength);
                break;
            // Bend at top right, with heads pointing down at bottom right and left at top left.
            case 2:
                points[0] = new PointF(left + (width - 2 * headWidth), top + height - headLength);
                points[1] = new PointF(left + (width - headWidth), top + height);
                points[2] = new PointF(left + width, top + height - headLength);
                points[3] = new PointF(left + (width - inset), top + height - headLength);
                points[4] = new PointF(left + (width - inset), top + inset);
                points[5] = new PointF(left + headLength, top + inset);
                points[6] = new PointF(left + headLength, top);
                points[7] = new PointF(left, top + headWidth);
                points[8] = new PointF(left + headLength, top + 2 * headWidth);
                points[9] = new PointF(left + headLength, top + 2 * headWidth - inset);
                points[10] = new PointF(left + (width - 2 * headWidth + inset), top + 2 * headWidth - inset);
                points[11] = new PointF(left + (width - 2 * headWidth + inset), top + height - headLength);
                break;
            // Bend at top left, with heads pointing down at bottom left and right at top right.
            case 3:
                points[0] = new PointF(left + 2 * headWidth, top + height - headLength);
                points[1] = new PointF(left + headWidth, top + height);
                points[2] = new PointF(left, top + height - headLength);
                points[3] = new PointF(left + inset, top + height - headLength);
                points[4] = new PointF(left + inset, top + inset);
                points[5] = new PointF(left + width - headLength, top + inset);
                points[6] = new PointF(left + width - headLength, top);
                points[7] = new PointF(left + width, top + headWidth);
                points[8] = new PointF(left + width - headLength, top + 2 * headWidth);
                points[9] = new PointF(left + width - headLength, top + 2 * headWidth - inset);
                points[10] = new PointF(left + 2 * headWidth - inset, top + 2 * headWidth - inset);
                points[11] = new PointF(left + 2 * headWidth - inset, top + height - headLength);
                break;
            // Bend at bottom left, with heads pointing up at top left and right at bottom right.
            case 4:
                points[0] = new PointF(left + 2 * headWidth, top + headLength);
                points[1] = new PointF(left + headWidth, top);
                points[2] = new PointF(left, top + headLength);
                points[3] = new PointF(left + inset, top + headLength);
                points[4] = new PointF(left + inset, top + height - inset);
                points[5] = new PointF(left + width - headLength, top + height - inset);
                points[6] = new PointF(left + width - headLength, top + height);
                points[7] = new PointF(left + width, top + height - headWidth);
                points[8] = new PointF(left + width - headLength, top + height - 2 * headWidth);
                points[9] = new PointF(left + width - headLength, top + height - 2 * headWidth + inset);
                points[10] = new PointF(left + 2 * headWidth - inset, top + height - 2 * headWidth + inset);
                points[11] = new PointF(left + 2 * headWidth - inset, top + headLength);
                break;
        }

        // AddPolygon closes the outline from points[11] back to points[0], along the first head's
        // base.
        path.AddPolygon(points);
        return path;
    }
}
