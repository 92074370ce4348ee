/*
 * Builds a rectangle whose one short side is replaced by a half-ellipse. The arc's bounding box is
 * the whole rect, so the curve takes half of the width and the straight part the other half.
 * FlipModes 1 and 2 round the right side and 3 and 4 round the left; any other value leaves the
 * path with no points.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SideRoundedRectangle : ShapeRenderer3
{
    internal SideRoundedRectangle(RenderContext2 super, float x, float y, ShapeStyle shapetype)
        : base(super, x, y, shapetype)
    {
    }


    internal override GraphicsPath GetPath(RectangleF rect)
    {
        float X1, Y1, W, H;
        X1 = rect.X;
        Y1 = rect.Y;
        W = rect.Width;
        H = rect.Height;
        GraphicsPath path = new GraphicsPath();

        switch (Shape.FlipMode)
        {
            case 1:
            case 2:
                path.AddLine(X1, Y1, X1 + 0.5f * W, Y1);
                // The sweep goes from 270 degrees (top centre) clockwise through 0 to bottom
                // centre, giving the right half of the ellipse.
                path.AddArc(X1, Y1, W, H, 270, 180);
                path.AddLine(X1 + W / 2.0f, Y1 + H, X1, Y1 + H);
                path.AddLine(X1, Y1 + H, X1, Y1);
                break;
            case 3:
            case 4:
                // The sweep goes from 90 degrees (bottom centre) through 180 to top centre,
                // drawing the left half; the lines then run along the top, down the right side and
                // back along the bottom.
                path.AddArc(X1, Y1, W, H, 90, 180);
                path.AddLine(X1 + W / 2.0f, Y1, X1 + W, Y1);
                path.AddLine(X1 + W, Y1, X1 + W, Y1 + H);
                path.AddLine(X1 + W, Y1 + H, X1 + W / 2.0f, Y1 + H);
                break;
        }

        path.CloseFigure();
        return path;


    }
}
