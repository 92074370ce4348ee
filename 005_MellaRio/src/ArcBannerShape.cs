/*
 * Traces a banner outline in the given bounds with one convex end and one concave end, each an arc
 * from an ellipse 0.3 of the width wide.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

class ArcBannerShape : ShapeBase {
    internal ArcBannerShape(RenderContext context, float width, float height, ShapeStyle shapeStyle) : base(context, width, height, shapeStyle) {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath path = new GraphicsPath();
        // Values 1 and 2 put the convex end on the left and 3 and 4 mirror it; any other value
        // returns an empty path. Segments left apart are joined by GraphicsPath to the previous
        // end point.
        switch (ShapeHost.aurq) {
        case 1:
        case 2:
            path.AddArc(x, y, 0.3f * width, height, 90, 180);
            path.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
            path.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270, -180);
            path.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
            break;
        case 3:
        case 4:
            path.AddLine(x, y, x + 0.15f * width, y);
            path.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270, 180);
            path.AddLine(x + 0.85f * width, y + height, x, y + height);
            path.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90, -180);
            break;
        }
        return path;
    }
}
