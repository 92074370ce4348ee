/*
 * Builds the outline of a rectangle with one corner cut off diagonally, and draws the shape's
 * label. CreatePath takes the cut length from the first geometry adjust value, or from a default,
 * and uses DrawingState.Orientation to pick the corner. DrawShape passes the text and its
 * formatting from DrawingState to BoundsCalculator.DrawRotatedLabel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
internal class ChamferedShape : ShapeBase
{
    internal ChamferedShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float cut = 0f;
        // Adjust values are hundred-thousandths of the shorter side. For 200x100 bounds, 25000
        // gives a cut of 100 * 25000 / 100000 = 25. With no adjust values the default is 100 *
        // 0.16 = 16.
        if (DrawingState.Geometry == null || DrawingState.Geometry.AdjustValues.Count <= 0)
        {
            cut = Math.Min(bounds.Width, bounds.Height) * 0.16f;
        }
        else
        {
            cut = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(DrawingState.Geometry.AdjustValues[0]) / 100000f;
        }
        // A zero or negative cut, such as an adjust value of 0, gives a plain closed rectangle.
        if (cut <= 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        System.Drawing.PointF[] pts = new System.Drawing.PointF[5];
        // Orientation picks the cut corner: 1 is top-right, 2 bottom-right, 3 bottom-left and 4
        // top-left. Each case lists five vertices clockwise on screen, and the cut corner is
        // replaced by two points set back by cut along its two edges.
        switch (DrawingState.Orientation)
        {
            case 1:
                {
                pts[0] = new PointF(bounds.X, bounds.Y);
                pts[1] = new PointF(bounds.Right - cut, bounds.Y);
                pts[2] = new PointF(bounds.Right, cut + bounds.Y);
                pts[3] = new PointF(bounds.Right, bounds.Bottom);
                pts[4] = new PointF(bounds.X, bounds.Bottom);
                break;
                }
            case 2:
                {
                pts[0] = new PointF(bounds.X, bounds.Y);
                pts[1] = new PointF(bounds.Right, bounds.Y);
                pts[2] = new PointF(bounds.Right, bounds.Bottom - cut);
                pts[3] = new PointF(bounds.Right - cut, bounds.Bottom);
                pts[4] = new PointF(bounds.X, bounds.Bottom);
                break;
                }
            case 3:
                {
                pts[0] = new PointF(bounds.X, bounds.Y);
                pts[1] = new PointF(bounds.Right, bounds.Y);
                pts[2] = new PointF(bounds.Right, bounds.Bottom);
                pts[3] = new PointF(cut + bounds.X, bounds.Bottom);
                pts[4] = new PointF(bounds.X, bounds.Bottom - cut);
                break;
                }
            case 4:
                {
                pts[0] = new PointF(cut + bounds.X, bounds.Y);
                pts[1] = new PointF(bounds.Right, bounds.Y);
                pts[2] = new PointF(bounds.Right, bounds.Bottom);
                pts[3] = new PointF(bounds.X, bounds.Bottom);
                pts[4] = new PointF(bounds.X, cut + bounds.Y);
                break;
                }
        }
        // The fifth line already returns to the first vertex, so the outline is closed before
        // CloseFigure.
        path.AddLine(pts[0], pts[1]);
        path.AddLine(pts[1], pts[2]);
        path.AddLine(pts[2], pts[3]);
        path.AddLine(pts[3], pts[4]);
        path.AddLine(pts[4], pts[0]);
        path.CloseFigure();
        return path;
    }

    internal override void DrawShape()
    {
        // The label box starts 10 units right of the shape's left edge and takes the measured text
        // size, not the shape's size.
        var bounds = new System.Drawing.RectangleF(this.Left + 10f, this.Top, (float)this.DrawingState.GetTextSize().Width, (float)this.DrawingState.GetTextSize().Height);
        BoundsCalculator.DrawRotatedLabel(this.Canvas, this.DrawingState, bounds, this.DrawingState.GetText(), this.DrawingState.GetTextFormat(), this.DrawingState.GetFont(), this.DrawingState.GetTextColor(), this.DrawingState.GetHorizontalAlignment(), this.DrawingState.GetVerticalAlignment());
    }
}
