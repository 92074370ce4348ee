/*
 * Builds an eleven-point closed polygon whose corners are fixed fractions of the bounds' width and
 * height, placed from OriginLeft and OriginTop. Shape.ausl chooses one of four layouts, and these
 * are mirror or half-turn copies of each other. A change to one point set has to be carried to the
 * matching points in the other three. The finished path is returned for the caller to fill or
 * stroke.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarOutlineShape2 : ShapeRenderer3
{
    internal StarOutlineShape2(RenderContext2 canvas, float left, float top, ShapeStyle shape) : base(canvas, left, top, shape)
    {

    }


    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath;
        float left;
        float top;
        float width;
        float height;
        PointF[] array;
        int num;

        graphicsPath = new GraphicsPath();
        left = OriginLeft;
        top = OriginTop;
        width = bounds.Width;
        height = bounds.Height;
        array = new PointF[11];
        // Values other than 1 to 4 leave every entry at the default (0, 0), so the polygon
        // collapses onto a single point at (0, 0).
        num = Shape.ausl;

        switch (num)
        {
            case 1:
                // Fractions scale with the box: for a 200 × 100 box, array[4] lands at left + 154,
                // top + 56. This outline starts on the left edge, touches the top 40% of the way
                // across and reaches its far corner at the bottom right.
                array[0] = new PointF(left, top + 0.18f * height);
                array[1] = new PointF(left + 0.4f * width, top);
                array[2] = new PointF(left + 0.6f * width, top + 0.28f * height);
                array[3] = new PointF(left + 0.51f * width, top + 0.32f * height);
                array[4] = new PointF(left + 0.77f * width, top + 0.56f * height);
                array[5] = new PointF(left + 0.7f * width, top + 0.6f * height);
                array[6] = new PointF(left + width, top + height);
                array[7] = new PointF(left + 0.47f * width, top + 0.7f * height);
                array[8] = new PointF(left + 0.59f * width, top + 0.65f * height);
                array[9] = new PointF(left + 0.24f * width, top + 0.46f * height);
                array[10] = new PointF(left + 0.35f * width, top + 0.4f * height);
                break;
            // Case 3 is case 1 turned a half turn (x → 1 − x, y → 1 − y) with the points listed in
            // reverse. For example, case 1's array[4] at (0.77, 0.56) becomes array[2] here at
            // (0.23, 0.44).
            case 3:
                array[0] = new PointF(left, top);
                array[1] = new PointF(left + 0.3f * width, top + 0.4f * height);
                array[2] = new PointF(left + 0.23f * width, top + 0.44f * height);
                array[3] = new PointF(left + 0.49f * width, top + 0.68f * height);
                array[4] = new PointF(left + 0.4f * width, top + 0.72f * height);
                array[5] = new PointF(left + 0.6f * width, top + height);
                array[6] = new PointF(left + width, top + 0.82f * height);
                array[7] = new PointF(left + 0.65f * width, top + 0.6f * height);
                array[8] = new PointF(left + 0.76f * width, top + 0.54f * height);
                array[9] = new PointF(left + 0.41f * width, top + 0.35f * height);
                array[10] = new PointF(left + 0.53f * width, top + 0.3f * height);
                break;
            // Case 2 mirrors case 3 left to right (x → 1 − x, with the same y and index order).
            // For example, case 3's (0.3, 0.4) becomes (0.7, 0.4).
            case 2:
                array[0] = new PointF(left + width, top);
                array[1] = new PointF(left + 0.7f * width, top + 0.4f * height);
                array[2] = new PointF(left + 0.77f * width, top + 0.44f * height);
                array[3] = new PointF(left + 0.51f * width, top + 0.68f * height);
                array[4] = new PointF(left + 0.6f * width, top + 0.72f * height);
                array[5] = new PointF(left + 0.4f * width, top + height);
                array[6] = new PointF(left, top + 0.82f * height);
                array[7] = new PointF(left + 0.35f * width, top + 0.6f * height);
                array[8] = new PointF(left + 0.24f * width, top + 0.54f * height);
                array[9] = new PointF(left + 0.59f * width, top + 0.35f * height);
                array[10] = new PointF(left + 0.47f * width, top + 0.3f * height);
                break;
            // Case 4 mirrors case 1 left to right in the same way, so its far corner sits at the
            // bottom left and its first point on the right edge.
            case 4:
                array[0] = new PointF(left + width, top + 0.18f * height);
                array[1] = new PointF(left + 0.6f * width, top);
                array[2] = new PointF(left + 0.4f * width, top + 0.28f * height);
                array[3] = new PointF(left + 0.49f * width, top + 0.32f * height);
                array[4] = new PointF(left + 0.23f * width, top + 0.56f * height);
                array[5] = new PointF(left + 0.3f * width, top + 0.6f * height);
                array[6] = new PointF(left, top + height);
                array[7] = new PointF(left + 0.53f * width, top + 0.7f * height);
                array[8] = new PointF(left + 0.41f * width, top + 0.65f * height);
                array[9] = new PointF(left + 0.76f * width, top + 0.46f * height);
                array[10] = new PointF(left + 0.65f * width, top + 0.4f * height);
                break;
        }

        // AddPolygon joins the last point back to the first, so array[10] connects to array[0]
        // without an explicit line.
        graphicsPath.AddPolygon(array);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
