/*
 * Builds a band outline with one convex rounded end and one concave end, each an elliptical
 * half-arc 0.3 of the width wide and the full height tall. InitialState 1 or 2 puts the convex end
 * on the left, 3 or 4 on the right, and any other value returns an empty path.
 */
using System.Drawing.Drawing2D;

internal class ScrollEdgePath : ShapeBase2
{
    internal ScrollEdgePath(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath path = new GraphicsPath();
        int state = ShapeContext.InitialState;
        switch (state)
        {
            case 1:
            case 2:
                // GDI+ joins each segment to the end of the previous one with a straight line, so
                // the arcs and lines form one connected figure, which is left open.
                path.AddArc(x, y, 0.3f * width, height, 90f, 180f);
                path.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
                path.AddArc((x + 0.85f * width), y, 0.3f * width, height, 270f, -180f);
                path.AddLine((x + 0.85f * width), (y + height), x + 0.15f * width, y + height);
                break;
            case 3:
            case 4:
                path.AddLine(x, y, x + 0.15f * width, y);
                path.AddArc((x + bounds.Width * 0.7f), y, 0.3f * width, height, 270f, 180f);
                path.AddLine((x + 0.85f * width), (y + height), x, y + height);
                path.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
                break;
        }
        return path;
    }
}
