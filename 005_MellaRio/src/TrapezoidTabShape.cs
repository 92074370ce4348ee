/*
 * Builds a closed trapezoid outline for the given bounds, with every point shifted by hce and hcf.
 * The slant inset defaults to a quarter of the shorter side, or comes from the first entry of
 * DrawingState.aqep.mdr. DrawingState.aqec picks which edge is narrowed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class TrapezoidTabShape : ShapeBase
{
    internal TrapezoidTabShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath_ = new GraphicsPath();
        PointF[] points_;
        // For example, 200x80 bounds give a default inset of 80 * 0.25 = 20.
        float inset = Math.Min(bounds.Width, bounds.Height) * 0.25f;
        if (DrawingState.aqep != null && DrawingState.aqep.mdr.Count > 0)
        {
            // The stored value is scaled by 1/100000, so 50000 on 80x80 bounds gives 0.5 * 80 =
            // 40.
            inset = Math.Min(bounds.Width, bounds.Height) * (Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f);
        }
        // A zero or negative inset would leave no slant, so a plain rectangle is returned instead.
        if (inset <= 0f)
        {
            graphicsPath_.AddRectangle(bounds);
            graphicsPath_.CloseFigure();
            return graphicsPath_;
        }
        points_ = new PointF[4];
        // Values 1 and 4 narrow the top edge: with width 200 and inset 20 it runs from x 20 to
        // 180, while the bottom spans the full width.
        if (DrawingState.aqec == 1 || DrawingState.aqec == 4)
        {
            points_[0] = new PointF(inset + hce, hcf);
            points_[1] = new PointF(bounds.Width - inset + hce, hcf);
            points_[2] = new PointF(bounds.Width + hce, bounds.Height + hcf);
            points_[3] = new PointF(hce, bounds.Height + hcf);
            graphicsPath_.AddLine(points_[0], points_[1]);
            graphicsPath_.AddLine(points_[1], points_[2]);
            graphicsPath_.AddLine(points_[2], points_[3]);
            graphicsPath_.AddLine(points_[3], points_[0]);
        }
        else if (DrawingState.aqec == 2 || DrawingState.aqec == 3)
        {
            points_[0] = new PointF(hce, hcf);
            points_[1] = new PointF(bounds.Width + hce, hcf);
            points_[2] = new PointF(bounds.Width - inset + hce, bounds.Height + hcf);
            points_[3] = new PointF(inset + hce, bounds.Height + hcf);
            graphicsPath_.AddLine(points_[0], points_[1]);
            graphicsPath_.AddLine(points_[1], points_[2]);
            graphicsPath_.AddLine(points_[2], points_[3]);
            graphicsPath_.AddLine(points_[3], points_[0]);
        }
        graphicsPath_.CloseFigure();
        return graphicsPath_;
    }
}
