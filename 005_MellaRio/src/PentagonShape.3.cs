/*
 * Builds a closed five-point polygon inside the given bounds and returns it as a GraphicsPath.
 * PresetCatalog.GuideIndex decides whether the polygon points up or down.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonShape : ShapeBase
{
    #region Constructors (1)

    internal PentagonShape(ShapeContext context, float x, float y, DiagramNode node)
        : base(context, x, y, node)
    {
    }
    #endregion Constructors

    #region Methods (1)

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] pts = new PointF[5];
        switch (PresetCatalog.GuideIndex)
        {
            // Values 2 and 3 put a peak at top centre, with the sides starting 20% down. For
            // bounds (0,0,100,50) the points are (0,10), (50,0), (100,10), (100,50) and (0,50).
            case 2:
            case 3:
                pts[0] = new PointF(left, top + bounds.Height * 0.2f);
                pts[1] = new PointF(left + width * 0.5f, top);
                pts[2] = new PointF(left + width, top + 0.2f * height);
                pts[3] = new PointF(left + width, top + height);
                pts[4] = new PointF(left, top + height);
                break;
            // Values 1 and 4 mirror that shape, with the tip at bottom centre and the sides ending
            // 80% down.
            case 1:
            case 4:
                pts[0] = new PointF(left, top);
                pts[1] = new PointF(left + width, top);
                pts[2] = new PointF(left + width, top + 0.8f * height);
                pts[3] = new PointF(left + 0.5f * width, top + height);
                pts[4] = new PointF(left, top + 0.8f * height);
                break;
        }
        // For any other GuideIndex every point stays at (0,0), so the path is degenerate.
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(pts);
        return path;
    }
    #endregion Methods
}
