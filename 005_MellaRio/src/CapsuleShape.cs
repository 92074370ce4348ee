/*
 * Builds the outline of a capsule-like band: CreatePath picks one of two arc-and-line figures from
 * ShapeData.Variant and scales it to the bounds rectangle it is given.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CapsuleShape : ShapePainter2
{
    internal CapsuleShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
        : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        int variant = ShapeData.Variant;
        // Variants 1 and 2 give a rounded left end and an inward-curving right end, and 3 and 4
        // mirror this; any other variant returns an empty path. Each end ellipse is 0.3 of the
        // width, so with width 100 it is 30 wide, centred 15 in for a rounded end and on the edge
        // itself for an inward curve.
        switch (variant)
        {
            case 1:
            case 2:
                graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
                graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
                graphicsPath.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270f, -180f);
                graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
                break;
            case 3:
            case 4:
                graphicsPath.AddLine(x, y, x + 0.15f * width, y);
                // GDI+ joins an arc to the end of the previous segment with a straight line, so
                // the top edge from 0.15 to 0.85 of the width is completed by that joining line.
                graphicsPath.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
                graphicsPath.AddLine(x + 0.85f * width, y + height, x, y + height);
                graphicsPath.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
                break;
        }
        return graphicsPath;
    }
}
