/*
 * Grows a rectangle in place, one axis at a time, until it contains a given point; a coordinate
 * already inside leaves it unchanged.
 */
using System.Drawing;

internal struct RectangleExpander
{
    #region Methods (3)

    public static void IncludePoint(ref RectangleF rect, PointF point)
    {
        RectangleExpander.IncludeX(ref rect, point.X);
        RectangleExpander.IncludeY(ref rect, point.Y);
    }

    public static void IncludeX(ref RectangleF rect, float x)
    {
        if (x < rect.X)
        {
            // Width is computed before X moves because Right depends on X. With X=10, Width=5 and
            // x=4, Width becomes 11 and X becomes 4, so Right stays at 15.
            rect.Width = rect.Right - x;
            rect.X = x;
        }
        else if (x > rect.Right)
            rect.Width = x - rect.X;
    }

    public static void IncludeY(ref RectangleF rect, float y)
    {
        if (y < rect.Y)
        {
            rect.Height = rect.Bottom - y;
            rect.Y = y;
        }
        else if (y > rect.Bottom)
            rect.Height = y - rect.Y;
    }

    #endregion Methods
}
