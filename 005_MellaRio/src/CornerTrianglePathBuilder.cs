/*
 * Builds a closed four-point path for a right triangle with its right-angle corner cut off, and
 * returns it for the caller to fill or stroke. The size of the cut comes from the shape's first
 * adjustment value, applied to both width and height, and cornerIndex picks the corner that holds
 * the right angle. The position comes from originX/originY; only the width and height of the
 * bounds argument are read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerTrianglePathBuilder : ShapeBase
{
    internal CornerTrianglePathBuilder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// insetX and insetY share one fraction, values[0] divided by adjustScale, which defaults to
    /// 0.5. Example: 80 by 40 bounds with no hyperlink give insetX 40 and insetY 20, so case 1 cuts
    /// from (0,20) to (40,0) relative to the origin.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] pointFs = new PointF[4];
        float insetY = 0f;
        float insetX = 0f;
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.values.Count > 0)
            {
                insetY = bounds.Height * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
                insetX = bounds.Width * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
            }
            else
            {
                insetY = bounds.Height * 0.5f;
                insetX = bounds.Width * 0.5f;
            }
        }
        else
        {
            insetY = bounds.Height * 0.5f;
            insetX = bounds.Width * 0.5f;
        }

        // Only insetY is checked here. A zero or negative value returns the uncut triangle with
        // its right angle at the top left, whatever cornerIndex is.
        if (insetY <= 0f)
        {
            pointFs[0] = new PointF(originX, originY);
            pointFs[1] = new PointF(bounds.Width + originX, originY);
            pointFs[2] = new PointF(originX, bounds.Height + originY);
            graphicsPath.AddLine(pointFs[0], pointFs[1]);
            graphicsPath.AddLine(pointFs[1], pointFs[2]);
            graphicsPath.AddLine(pointFs[2], pointFs[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        // Case 1 cuts the top-left corner, case 2 the bottom-left, case 3 the bottom-right, and
        // case 4 the top-right. Any other value leaves all four points at the default (0,0) before
        // they are joined.
        switch (shape.cornerIndex)
        {
            case 1:
                pointFs[0] = new PointF(originX, insetY + originY);
                pointFs[1] = new PointF(insetX + originX, originY);
                pointFs[2] = new PointF(bounds.Width + originX, originY);
                pointFs[3] = new PointF(originX, bounds.Height + originY);
                break;
            case 2:
                pointFs[0] = new PointF(originX, originY);
                pointFs[1] = new PointF(bounds.Width + originX, bounds.Height + originY);
                pointFs[2] = new PointF(insetX + originX, bounds.Height + originY);
                pointFs[3] = new PointF(originX, bounds.Height - insetY + originY);
                break;
            case 3:
                pointFs[0] = new PointF(bounds.Width + originX, originY);
                pointFs[1] = new PointF(bounds.Width + originX, bounds.Height - insetY + originY);
                pointFs[2] = new PointF(bounds.Width - insetX + originX, bounds.Height + originY);
                pointFs[3] = new PointF(originX, bounds.Height + originY);
                break;
            case 4:
                pointFs[0] = new PointF(originX, originY);
                pointFs[1] = new PointF(bounds.Width - insetX + originX, originY);
                pointFs[2] = new PointF(bounds.Width + originX, insetY + originY);
                pointFs[3] = new PointF(bounds.Width + originX, bounds.Height + originY);
                break;
        }

        graphicsPath.AddLine(pointFs[0], pointFs[1]);
        graphicsPath.AddLine(pointFs[1], pointFs[2]);
        graphicsPath.AddLine(pointFs[2], pointFs[3]);
        graphicsPath.AddLine(pointFs[3], pointFs[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
