using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectanglePath : ShapePainter2
{
    internal RoundedRectanglePath(RenderContext2 shape, float x, float y, ShapeStyle5 parent)
        : base(shape, x,y, parent)
    {

    }

    #region ShapePath
    /// <summary>
    /// Overrided method.
    /// Path a string of points.
    /// </summary>
    /// <returns></returns>
    internal override GraphicsPath GetPath(RectangleF hRect)
    {
        // Builds a rounded-rectangle outline. The corner radius is the first adjustment's fraction
        // (over 100000) of the shorter side, or 13% of the height when no adjustment value is
        // stored.
        GraphicsPath path = new GraphicsPath();

        PointF[] p = new PointF[8];
        float r = 0;
        RectangleF arcRect;
        SizeF size;
        if (ShapeData.Adjustments != null)
        {
            if (ShapeData.Adjustments.Values.Count > 0)
                r = Math.Min(hRect.Width, hRect.Height) * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000;
            else
                r = hRect.Height * 0.13f;
        }
        else
        {
            r = hRect.Height * 0.13f;
        }
        // A zero or negative radius returns hRect as a plain rectangle at its own location, not at
        // OriginX/OriginY.
        if (r <= 0)
        {
            path.AddRectangle(hRect);
            path.CloseFigure();
            return path;
        }
        float diameter = r * 2;
        size = new SizeF(diameter, diameter);
        // hRect is moved to (OriginX - r, OriginY - r) so its Right and Bottom are offset by r;
        // each arc square built from it is centred on a corner. Example: with r = 10 and width
        // 100, arcRect.X becomes OriginX + 90.
        hRect.X = -r + OriginX;
        hRect.Y = -r + OriginY;
        arcRect = new RectangleF(hRect.Location, size);

        p[0] = new PointF(r + OriginX, OriginY);
        p[1] = new PointF(hRect.Width - r + OriginX, OriginY);

        p[2] = new PointF(hRect.Width + OriginX, r + OriginY);
        p[3] = new PointF(hRect.Width + OriginX, hRect.Height - r + OriginY);

        p[4] = new PointF(hRect.Width - r + OriginX, hRect.Height + OriginY);
        p[5] = new PointF(r + OriginX, hRect.Height + OriginY);

        p[6] = new PointF(OriginX, hRect.Height - r + OriginY);
        p[7] = new PointF(OriginX, r + OriginY);

        // The outline starts on the left edge, then alternates a corner arc and an edge around the
        // box, and repeats the left edge at the end instead of calling CloseFigure.
        path.AddLine(p[6], p[7]);
        path.AddArc(arcRect, 90, -90);  //Draw Topleft Arc
        path.AddLine(p[0], p[1]);
        arcRect.X = hRect.Right;
        path.AddArc(arcRect, 180, -90); //Draw Topright Arc
        path.AddLine(p[2], p[3]);
        arcRect.Y = hRect.Bottom;
        path.AddArc(arcRect, 270, -90);   //Draw Bottomright Arc
        path.AddLine(p[4], p[5]);
        arcRect.X = hRect.Left;
        path.AddArc(arcRect, 360, -90);   //Draw Bottonleft Arc
        path.AddLine(p[6], p[7]);
        return path;
    }

    #endregion
}
