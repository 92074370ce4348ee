/*
 * Builds a diamond path through the midpoints of the four sides of the bounds, and draws the label
 * in a smaller box at the centre. CreatePath places the figure at originX/originY and uses only
 * the width and height of the bounds, while DrawLabel works from shape.LayoutBounds(), so the two
 * are laid out separately.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondPathBuilder : ShapeBase
{
    internal DiamondPathBuilder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] pointFs = new PointF[4];
        pointFs[0] = new PointF(bounds.Width / 2f + originX, originY);
        pointFs[1] = new PointF(bounds.Width + originX, bounds.Height / 2f + originY);
        pointFs[2] = new PointF(bounds.Width / 2f + originX, bounds.Height + originY);
        pointFs[3] = new PointF(originX, bounds.Height / 2f + originY);
        graphicsPath.AddLine(pointFs[0], pointFs[1]);
        graphicsPath.AddLine(pointFs[1], pointFs[2]);
        graphicsPath.AddLine(pointFs[2], pointFs[3]);
        graphicsPath.AddLine(pointFs[3], pointFs[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    internal override void DrawLabel()
    {
        // The label box is the middle 40% of the layout bounds in each direction. For example, a
        // 200 by 100 layout gives an 80 by 40 box that starts 60 units right and 30 units down.
        RectangleF rect = new RectangleF(shape.LayoutBounds().X + shape.LayoutBounds().Width * 0.3f, shape.LayoutBounds().Y + shape.LayoutBounds().Height * 0.3f, shape.LayoutBounds().Width * 0.4f, shape.LayoutBounds().Height * 0.4f);
        if (!shape.Outline().IsNone())
        {
            // A visible outline shrinks the box by half the pen width on every side, keeping text
            // clear of the stroke.
            rect.Inflate(-(shape.Outline().Width() / 2f), -(shape.Outline().Width() / 2f));
        }

        float fontHeight = GraphicsHelper.GetFontEmHeight(shape.Font());
        // Right or Distributed moves the box right by one em height without narrowing it; Left or
        // Justify narrows it by that amount instead. Any other value leaves the box as it is.
        if (shape.FillMode() == TextAlignment2.Right || shape.FillMode() == TextAlignment2.Distributed)
        {
            rect.X += fontHeight;
        }
        else if (shape.FillMode() == TextAlignment2.Left || shape.FillMode() == TextAlignment2.Justify)
        {
            rect.Width -= fontHeight;
        }

        rect.X += (float)shape.Geometry().OffsetX();
        rect.Y += (float)shape.Geometry().OffsetY();
        GraphicsHelper.DrawTextBody(canvas, shape, rect, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
    }
}
