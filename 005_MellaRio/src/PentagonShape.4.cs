/*
 * Builds a closed five-sided outline for a bounds size, placing points relative to the offsets
 * this.fgo and this.ᜈ rather than bounds.X and bounds.Y. The value of LayoutConstants.uwa chooses
 * between two orientations, and the points are then joined in order and closed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonShape : FreeformShapeBase
{
    internal PentagonShape(ShapeContext context, float x, float y, LineStyle style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath GetPath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[5];
        int mode = LayoutConstants.uwa;
        // Modes 2 and 3 give a flat top edge and a lower point; modes 1 and 4 give an apex at the
        // top and a flat bottom edge. Any other value leaves all five points at (0, 0).
        switch (mode)
        {
            case 2:
            case 3:
                points[0] = new PointF(this.fgo + bounds.Width / 2f * 0.38f, this.ᜈ);
                points[1] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + this.fgo, this.ᜈ);
                points[2] = new PointF(bounds.Width + this.fgo, bounds.Height / 2f + bounds.Height / 2f * 0.24f + this.ᜈ);
                points[3] = new PointF(bounds.Width / 2f + this.fgo, this.ᜈ + bounds.Height);
                points[4] = new PointF(this.fgo, bounds.Height / 2f + bounds.Height / 2f * 0.24f + this.ᜈ);
                break;
            case 1:
            case 4:
                // For a 100 by 100 bounds and zero offsets this gives (50, 0), (100, 38), (81,
                // 100), (19, 100) and (0, 38), since 50 - 50 * 0.24 = 38 and 50 ± 50 * 0.62 gives
                // 81 or 19.
                points[0] = new PointF(bounds.Width / 2f + this.fgo, this.ᜈ);
                points[1] = new PointF(bounds.Width + this.fgo, bounds.Height / 2f - bounds.Height / 2f * 0.24f + this.ᜈ);
                points[2] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + this.fgo, bounds.Height + this.ᜈ);
                points[3] = new PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + this.fgo, bounds.Height + this.ᜈ);
                points[4] = new PointF(this.fgo, bounds.Height / 2f - bounds.Height / 2f * 0.24f + this.ᜈ);
                break;
        }
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
