/*
 * Builds an 11-point arrow that runs from a full-width block at one end, through a narrow shaft,
 * to a triangular head at the other, and returns it as a GraphicsPath. Four adjustments in
 * element.arlw.mls set the sizes, with defaults when they are absent. element.arlj picks the
 * direction: 2 or 3 puts the head at the top and the block at the bottom, and 1 or 4 does the
 * reverse. The box comes from originX, originY and element.armr() rather than the bounds argument.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedPathShape : ShapeElement
{
    internal NotchedPathShape(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = originX;
        float top = originY;
        float width = element.armr().Width;
        float height = element.armr().Height;
        float shaftThickness = 0f;
        float headHalfWidth = 0f;
        float headLength = 0f;
        float bodyLength = 0f;
        float headInset = 0f;
        float bodyEdge = 0f;
        float headBase = 0f;
        float shaftInset = 0f;
        float minSide = Math.Min(width, height);
        if (element.arlw != null)
        {
            // Adjustments are in 1/100000 units. The fourth value scales the height, not the
            // shorter side. A list with fewer than four entries uses the defaults.
            if (element.arlw.mls.Count > 3)
            {
                shaftThickness = minSide * (Convert.ToSingle(element.arlw.mls[0]) / 100000f);
                headHalfWidth = minSide * Convert.ToSingle(element.arlw.mls[1]) / 100000f;
                headLength = minSide * Convert.ToSingle(element.arlw.mls[2]) / 100000f;
                bodyLength = height * Convert.ToSingle(element.arlw.mls[3]) / 100000f;
            }
            else
            {
                shaftThickness = minSide * 0.25f;
                headHalfWidth = minSide * 0.25f;
                headLength = minSide * 0.25f;
                bodyLength = height * 0.66019f;
            }
        }
        else
        {
            shaftThickness = minSide * 0.25f;
            headHalfWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            bodyLength = height * 0.66019f;
        }
        // bodyEdge is how far the block reaches from its end of the box, and headBase is the y
        // offset where a downward head starts. With 100 by 200 and the defaults, minSide is 100,
        // the shaft is 25, the head half-width and length are each 25, and bodyLength is about
        // 132.04. That gives headInset 25, shaftInset 37.5 and headBase 175.
        bodyEdge = bodyLength;
        headBase = height - headLength;
        headInset = width / 2f - headHalfWidth;
        shaftInset = width / 2f - shaftThickness / 2f;
        PointF[] points = new PointF[11];
        GraphicsPath graphicsPath = new GraphicsPath();
        switch (element.arlj)
        {
            // In the upward case the block spans from top + height - bodyEdge (about 67.96 in the
            // example) down to the bottom. The shaft rises from there to headLength, and the tip
            // sits at the top centre.
            case 2:
            case 3:
                points[0] = new PointF(left, top + height - bodyEdge);
                points[1] = new PointF(left + shaftInset, top + height - bodyEdge);
                points[2] = new PointF(left + shaftInset, top + headLength);
                points[3] = new PointF(left + headInset, top + headLength);
                points[4] = new PointF(left + width / 2f, top);
                points[5] = new PointF(left + width - headInset, top + headLength);
                points[6] = new PointF(left + width - shaftInset, top + headLength);
                points[7] = new PointF(left + width - shaftInset, top + height - bodyEdge);
                points[8] = new PointF(left + width, top + height - bodyEdge);
                points[9] = new PointF(left + width, top + height);
                points[10] = new PointF(left, top + height);
                break;
            // In the downward case the block spans from the top to bodyEdge. The shaft runs down
            // to headBase, and the tip sits at the bottom centre.
            case 1:
            case 4:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left, top + bodyEdge);
                points[2] = new PointF(left + shaftInset, top + bodyEdge);
                points[3] = new PointF(left + shaftInset, top + headBase);
                points[4] = new PointF(left + headInset, top + headBase);
                points[5] = new PointF(left + width / 2f, top + height);
                points[6] = new PointF(left + width - headInset, top + headBase);
                points[7] = new PointF(left + width - shaftInset, top + headBase);
                points[8] = new PointF(left + width - shaftInset, top + bodyEdge);
                points[9] = new PointF(left + width, top + bodyEdge);
                points[10] = new PointF(left + width, top);
                break;
        }
        // Any other arlj value matches no case, so all eleven points keep their default (0, 0).
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
