using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeRenderer6
{
    internal RectangleShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
        : base(context, offsetX, offsetY, style)
    {
    }
    /// <summary>
    /// Returns a closed axis-aligned rectangle path over the bounds.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] corners = new PointF[4];
        corners[0] = new PointF(left, top);
        corners[1] = new PointF(left + width, top);
        // The corners are stored in index order so the polygon runs top-left, top-right,
        // bottom-right, bottom-left rather than crossing itself.
        corners[2] = new PointF(left + width, top + height);
        corners[3] = new PointF(left, top + height);
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(corners);
        return path;
    }
}
