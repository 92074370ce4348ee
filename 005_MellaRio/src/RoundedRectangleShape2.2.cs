/*
 * Builds a rectangle outline whose four corners are quarter-circle arcs. The radius is the shorter
 * side times the first adjust value in 1/100000 units, or times 0.2 when there is none; a radius
 * of zero or less yields a plain rectangle.
 */
using System.Runtime;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;   

internal class RoundedRectangleShape2 : ShapeBase2
{

    internal RoundedRectangleShape2(RenderContext2 context, float left, float top, spr័ shape)
        : base(context, left, top, shape)
    {

    }



    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        float minSize;

        // Example: a 100 by 50 rectangle with no adjust gives radius 10 and 20 by 20 corner boxes;
        // an adjust of 16667 gives radius about 8.33.
        if (transform.tnk == null)
        {
            minSize = Math.Min(rect.Width, rect.Height) * 0.2f;
        }
        else if (transform.tnk.ᜀ.Count > 0)
        {
            minSize = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f;
        }
        else
        {
            minSize = Math.Min(rect.Width, rect.Height) * 0.2f;
        }

        if (minSize <= 0)
        {
            path.AddRectangle(rect);
            path.CloseFigure();
            return path;
        }


        float curveSize = minSize * 2;

        SizeF cornerSize = new SizeF(curveSize, curveSize);
        RectangleF corner = new RectangleF(rect.Location, cornerSize);

        path.AddArc(corner, 180, 90);

        // The corner box is moved in place, so the order matters: each move keeps the other
        // coordinate from the previous corner, going clockwise from top-left.
        corner.X = rect.Right - curveSize;
        path.AddArc(corner, 270, 90);

        corner.Y = rect.Bottom - curveSize;
        path.AddArc(corner, 0, 90);

        corner.X = rect.Left;
        path.AddArc(corner, 90, 90);

        path.CloseFigure();
        return path;
    }

}
