/*
 * Builds the outline of a four-way arrow: a plus-shaped shaft with an arrowhead on each of its
 * four ends, returned as one closed 24-point polygon in a GraphicsPath. The box comes from the
 * bounds argument. Three sizing adjustments are read from element.arlw.mls. When the adjustment
 * object is missing or too short, each size falls back to a quarter of the shorter side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossPathShape : ShapeElement
{
    internal CrossPathShape(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaftThickness = 0f;
        float headHalfWidth = 0f;
        float headLength = 0f;
        // All three sizes scale with the shorter side. For a 200 by 100 box, minSide is 100 and
        // the defaults give 25 each.
        float minSide = Math.Min(width, height);
        if (element.arlw != null)
        {
            // Adjustments are in 1/100000 units, so 25000 gives a quarter of the shorter side. The
            // list is read to index 2; a list shorter than three entries uses the defaults.
            if (element.arlw.mls.Count > 2)
            {
                shaftThickness = minSide * (Convert.ToSingle(element.arlw.mls[0]) / 100000f);
                headHalfWidth = minSide * Convert.ToSingle(element.arlw.mls[1]) / 100000f;
                headLength = minSide * Convert.ToSingle(element.arlw.mls[2]) / 100000f;
            }
            else
            {
                shaftThickness = minSide * 0.25f;
                headHalfWidth = minSide * 0.25f;
                headLength = minSide * 0.25f;
            }
        }
        else
        {
            shaftThickness = minSide * 0.25f;
            headHalfWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
        }
        // Horizontal offsets are measured from the centre of the width, while headDepth is applied
        // unchanged on both axes. With 200 by 100 and the defaults, headInset is 75, halfShaft
        // 12.5, headOverhang 12.5 and shaftInset 87.5. The top tip then sits at (100, 0), with
        // barbs at x 75 and 125, y 25.
        float headInset = width / 2f - headHalfWidth;
        float headDepth = headLength;
        float halfShaft = shaftThickness / 2f;
        // headOverhang is how far each barb sticks out past the shaft edge. Because halfShaft plus
        // headOverhang equals headHalfWidth, the side heads get the same half-width as the top and
        // bottom ones.
        float headOverhang = headHalfWidth - shaftThickness / 2f;
        float shaftInset = width / 2f - halfShaft;
        // Points run clockwise on screen, starting at the top head's left barb and going through
        // the right, bottom and left arms. headInset plus headOverhang equals shaftInset measured
        // from the left, so the left shaft edges mirror the right ones.
        PointF[] points = new PointF[24]
        {
            new PointF(left + headInset, top + headDepth),
            new PointF(left + width / 2f, top),
            new PointF(left + width - headInset, top + headDepth),
            new PointF(left + width - shaftInset, top + headDepth),
            new PointF(left + width - shaftInset, top + height / 2f - halfShaft),
            new PointF(left + width - headDepth, top + height / 2f - halfShaft),
            new PointF(left + width - headDepth, top + height / 2f - halfShaft - headOverhang),
            new PointF(left + width, top + height / 2f),
            new PointF(left + width - headDepth, top + height / 2f + halfShaft + headOverhang),
            new PointF(left + width - headDepth, top + height / 2f + halfShaft),
            new PointF(left + width - shaftInset, top + height / 2f + halfShaft),
            new PointF(left + width - shaftInset, top + height - headDepth),
            new PointF(left + width - headInset, top + height - headDepth),
            new PointF(left + width / 2f, top + height),
            new PointF(left + headInset, top + height - headDepth),
            new PointF(left + headInset + headOverhang, top + height - headDepth),
            new PointF(left + headInset + headOverhang, top + height / 2f + halfShaft),
            new PointF(left + headDepth, top + height / 2f + halfShaft),
            new PointF(left + headDepth, top + height / 2f + halfShaft + headOverhang),
            new PointF(left, top + height / 2f),
            new PointF(left + headDepth, top + height / 2f - halfShaft - headOverhang),
            new PointF(left + headDepth, top + height / 2f - halfShaft),
            new PointF(left + headInset + headOverhang, top + height / 2f - halfShaft),
            new PointF(left + headInset + headOverhang, top + headDepth)
        };
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
