/*
 * Builds the outline of a horizontal block arrow inside a rectangle as a GraphicsPath. The shaft
 * thickness and head length come from the first two Layout2.Segments values, scaled by 100000,
 * defaulting to 50000 each. Layout2.CornerRadius picks whether the tip points right (1, 2) or left
 * (3, 4). Two degenerate settings return open or triangular outlines before that choice is made.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Windows.Forms;
using System.Xml.Schema;

internal class PolygonShape2 : ShapeBase
{
    internal PolygonShape2(RenderContext cf, float x, float y, ShapeStyle s)
        : base(cf, x, y, s)
    {

    }

    /// <summary>
    ///画区域
    /// </summary>
    /// <param name="Rect"></param>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF Rect)
    {
        float width = 1f, height = 1f;
        PointF[] point = new PointF[7];
        GraphicsPath path = new GraphicsPath();

        // For wide rectangles the head length works out to a fraction of the height; once the
        // width is smaller than the height, ratio becomes 1 and the fraction applies to the width
        // instead.
        float ratio = Rect.Width / Rect.Height;

        if (Layout2.Segments != null && Layout2.Segments.Values2.Count > 0)
        {
            // height is the shaft thickness, so a value of 100000 makes the shaft fill the whole
            // rectangle height.
            height = Rect.Height * Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f;
            if (Rect.Width < Rect.Height)
            {
                ratio = 1f;
            }
            // width is the distance from the shaft end to the rectangle edge. Example with a
            // 200x100 rectangle and no values: ratio is 2, so width is 200*(1-50000/200000)=150,
            // which leaves a 50-unit head.
            width = Rect.Width * (1 - (Layout2.Segments.Values2.Count > 1 ? Convert.ToSingle(Layout2.Segments.Values2[1]) : 50000f) / (100000f * ratio));
        }
        else
        {
            height = Rect.Height * 0.5f;
            if (Rect.Width < Rect.Height)
            {
                ratio = 1f;
            }
            width = Rect.Width * (1 - 50000f / (100000f * ratio));
        }

        // With zero thickness and zero head length, only open lines are added: the horizontal
        // midline plus the right edge. The path is returned without closing it.
        if (height <= 0 && width == Rect.Width)
        {
            point[0] = new PointF(Rect.X, Rect.Height / 2f + Rect.Y);
            point[1] = new PointF(Rect.Width + Rect.X, Rect.Y);
            point[2] = new PointF(Rect.Width + Rect.X, Rect.Height / 2f + Rect.Y);
            point[3] = new PointF(Rect.Width + Rect.X, Rect.Height + Rect.Y);
            path.AddLine(point[0], point[2]);
            path.AddLine(point[1], point[2]);
            path.AddLine(point[2], point[3]);
            return path;
        }
        // With no shaft and a head at least as long as the available span, the whole rectangle
        // becomes a right-pointing triangle.
        if (height <= 0 && width <= 0)
        {
            point[0] = new PointF(Rect.X, Rect.Y);
            point[1] = new PointF(Rect.Width + Rect.X, Rect.Height / 2f + Rect.Y);
            point[2] = new PointF(Rect.X, Rect.Height + Rect.Y);
            path.AddLine(point[0], point[1]);
            path.AddLine(point[1], point[2]);
            path.AddLine(point[2], point[0]);
            return path;
        }

        switch (Layout2.CornerRadius)
        {
            case 1:
            case 2:
                // The shaft is centred vertically, with (Rect.Height - height)/2 of space above
                // and below it.
                point[0] = new PointF(Rect.X, (Rect.Height - height) / 2f + Rect.Y);
                point[1] = new PointF(width + Rect.X, (Rect.Height - height) / 2f + Rect.Y);
                point[2] = new PointF(width + Rect.X, Rect.Y);
                point[3] = new PointF(Rect.Width + Rect.X, Rect.Height / 2f + Rect.Y);
                point[4] = new PointF(width + Rect.X, Rect.Height + Rect.Y);
                point[5] = new PointF(width + Rect.X, Rect.Height - (Rect.Height - height) / 2f + Rect.Y);
                point[6] = new PointF(Rect.X, Rect.Height - (Rect.Height - height) / 2f + Rect.Y);
                break;
            case 3:
            case 4:
                point[0] = new PointF(Rect.X, Rect.Height / 2f + Rect.Y);
                // Rect.Width - width mirrors the right-pointing case, so the head takes the left
                // part of the rectangle.
                point[1] = new PointF(Rect.Width - width + Rect.X, Rect.Y);
                point[2] = new PointF(Rect.Width - width + Rect.X, (Rect.Height - height) / 2f + Rect.Y);
                point[3] = new PointF(Rect.Width + Rect.X, (Rect.Height - height) / 2f + Rect.Y);
                point[4] = new PointF(Rect.Width + Rect.X, (Rect.Height - height) / 2f + height + Rect.Y);
                point[5] = new PointF(Rect.Width - width + Rect.X, Rect.Height - (Rect.Height - height) / 2f + Rect.Y);
                point[6] = new PointF(Rect.Width - width + Rect.X, Rect.Height + Rect.Y);
                break;
        }
        // These seven segments join the points in order and form a single closed outline.
        path.AddLine(point[0], point[1]);
        path.AddLine(point[1], point[2]);
        path.AddLine(point[2], point[3]);
        path.AddLine(point[3], point[4]);
        path.AddLine(point[4], point[5]);
        path.AddLine(point[5], point[6]);
        path.AddLine(point[6], point[0]);
        path.CloseFigure();
        return path;
    }
}
