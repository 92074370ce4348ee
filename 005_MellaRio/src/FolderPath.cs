/*
 * Supplies this shape's outline as a five-point polygon: the given rectangle with one corner cut
 * off diagonally, the cut running from 80% along one side to 80% along the adjacent side.
 * ShapeContext.FolderStyle picks which corner is cut, and a new GraphicsPath is built on each
 * call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FolderPath : ShapeBase
{
    #region Fields

    #endregion

    #region Constructors

    internal FolderPath(RenderContext context, float left, float top, ShapeData data)
        : base(context, left, top, data)
    {
    }

    #endregion

    #region Methods

    internal override GraphicsPath CreateOutline(RectangleF a_rectangle)
    {
        float x = a_rectangle.X;
        float y = a_rectangle.Y;
        float w = a_rectangle.Width;
        float h = a_rectangle.Height;

        PointF[] points = new PointF[5];
        int foldStyle = ShapeContext.FolderStyle;

        // Style 1 cuts the top-left corner, 2 the bottom-left, 3 the bottom-right and 4 the
        // top-right; any other value leaves all five points at the default (0, 0).
        switch (foldStyle)
        {
            // For a 100 x 50 rectangle at the origin this gives (0,0), (100,0), (100,40), (80,50),
            // (0,50).
            case 3:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + w, y);
                points[2] = new PointF(x + w, y + 0.8f * h);
                points[3] = new PointF(x + 0.8f * w, y + h);
                points[4] = new PointF(x, y + h);
                break;
            case 2:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + w, y);
                points[2] = new PointF(x + w, y + h);
                points[3] = new PointF(x + 0.2f * w, y + h);
                points[4] = new PointF(x, y + 0.8f * h);
                break;
            case 4:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + 0.8f * w, y);
                points[2] = new PointF(x + w, y + 0.2f * h);
                points[3] = new PointF(x + w, y + h);
                points[4] = new PointF(x, y + h);
                break;
            case 1:
                points[0] = new PointF(x + 0.2f * w, y);
                points[1] = new PointF(x + w, y);
                points[2] = new PointF(x + w, y + h);
                points[3] = new PointF(x, y + h);
                points[4] = new PointF(x, y + 0.2f * h);
                break;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
    #endregion
}
