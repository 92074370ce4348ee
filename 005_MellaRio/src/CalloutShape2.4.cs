/*
 * Builds the outline of a rectangle with an arrow sticking out of one side, as a single 11-point
 * polygon placed at the client anchor. Four geometry modifiers (or built-in defaults) set the
 * arrow's shaft thickness, head height, head length and the box width. The flip value picks
 * whether the box is on the left with the arrow pointing right, or mirrored.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CalloutShape2 : ShapeBase
{
    internal CalloutShape2(RenderContext context, float offsetX, float offsetY, ShapeStyle style)
        : base(context, offsetX, offsetY, style)
    {
    }
    #region New Render Method

    internal override GraphicsPath DefaultPath(RectangleF rect)
    {
        float x = ClientAnchorX;
        float y = ClientAnchorY;
        float width = DrawingState.GetBounds().Width;
        float height = DrawingState.GetBounds().Height;

        float adj1 = 0;
        float adj2 = 0;
        float adj3 = 0;
        float x1 = 0;

        // The three arrow sizes scale with the smaller side, so the arrow keeps its proportions on
        // long thin shapes.
        float wd2 = Math.Min(width, height);
        // Modifiers are fractions in units of 1/100000; with three or fewer, all four fall back to
        // the defaults below.
        if (DrawingState.Geometry != null && DrawingState.Geometry.Modifiers.Count > 3)
        {
            adj1 = wd2 * (Convert.ToSingle(DrawingState.Geometry.Modifiers[0]) / 100000);
            adj2 = wd2 * Convert.ToSingle(DrawingState.Geometry.Modifiers[1]) / 100000;
            adj3 = wd2 * Convert.ToSingle(DrawingState.Geometry.Modifiers[2]) / 100000;
            x1 = width * Convert.ToSingle(DrawingState.Geometry.Modifiers[3]) / 100000;
        }
        else
        {
            // With width 200 and height 100, each adjustment is 25 and x1 is about 129.2.
            adj1 = wd2 * 0.25f;
            adj2 = wd2 * 0.25f;
            adj3 = wd2 * 0.25f;
            x1 = width * 0.64616f;
        }
        // Continuing the example: x2 = 175 (start of the head), y3 = 25 (head top), y4 = 37.5
        // (shaft top), so the shaft spans 37.5 to 62.5 and the head spans 25 to 75.
        float x2 = width - adj3;
        float y3 = height / 2 - adj2;
        float y4 = height / 2 - adj1 / 2;

        GraphicsPath path = new GraphicsPath();
        PointF[] pts = new PointF[11];
        int flip = DrawingState.Flip;

        // Flip values other than 1 to 4 add no figure, so the returned path is empty.
        switch (flip)
        {
            case 3:
            case 4:
                // The mirrored case puts the box against the right edge, with the arrow tip at the
                // left middle.
                pts[0] = new PointF(x + width - x1, y);
                pts[1] = new PointF(x + width, y);
                pts[2] = new PointF(x + width, y + height);
                pts[3] = new PointF(x + width - x1, y + height);
                pts[4] = new PointF(x + width - x1, y + height - y4);
                pts[5] = new PointF(x + adj3, y + height - y4);
                pts[6] = new PointF(x + adj3, y + height - y3);
                pts[7] = new PointF(x, y + height / 2);
                pts[8] = new PointF(x + adj3, y + y3);
                pts[9] = new PointF(x + adj3, y + y4);
                pts[10] = new PointF(x + width - x1, y + y4);
                path.AddPolygon(pts);
                break;
            case 1:
            case 2:
                pts[0] = new PointF(x, y);
                pts[1] = new PointF(x + x1, y);
                pts[2] = new PointF(x + x1, y + y4);
                pts[3] = new PointF(x + x2, y + y4);
                pts[4] = new PointF(x + x2, y + y3);
                pts[5] = new PointF(x + width, y + height / 2);
                pts[6] = new PointF(x + x2, y + height - y3);
                pts[7] = new PointF(x + x2, y + height - y4);
                pts[8] = new PointF(x + x1, y + height - y4);
                pts[9] = new PointF(x + x1, y + height);
                pts[10] = new PointF(x, y + height);
                path.AddPolygon(pts);
                break;
        }
        
        return path;
    }
    #endregion
}
