/*
 * Grows a rectangle in place to cover given coordinates; SetLeft and SetTop each extend one axis
 * only when the value falls outside it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct RectangleHelper
{
    public static void IncludePoint(ref RectangleF rect, PointF point)
    {
        SetLeft(ref rect, point.X);
        SetTop(ref rect, point.Y);
    }

    public static void SetLeft(ref RectangleF rect, float x)
    {
        if (x < rect.X)
        {
            // Width must change before X, since Right depends on X: X 10, Width 5, x 4 gives Width
            // 11, X 4.
            rect.Width = rect.Right - x;
            rect.X = x;
        }
        else if (x > rect.Right)
        {
            rect.Width = x - rect.X;
        }
    }

    public static void SetTop(ref RectangleF rect, float y)
    {
        if (y < rect.Y)
        {
            rect.Height = rect.Bottom - y;
            rect.Y = y;
        }
        else if (y > rect.Bottom)
        {
            rect.Height = y - rect.Y;
        }
    }
}
