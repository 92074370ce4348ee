using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Outline of a rectangle whose corners are rounded along the top or the bottom edge,
/// with the radii taken from the shape's adjustment values.
/// </summary>
internal class CornerShapePath : ShapeBase2
{
    internal CornerShapePath(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
        : base(A_0, A_1, A_2, A_3)
    {

    }

    /// <summary>
    /// Returns the bezier points of outline represented the path.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        var xasb = 0f;
        var xasc = 0f;
        var points = new PointF[5];
        var path = new GraphicsPath();
        if (ShapeState.asvn != null && ShapeState.asvn.aksh.Count > 0)
        {
            // Adjustment values are in hundred-thousandths of the shorter side, so 16667 on a 120
            // by 60 box gives a radius of about 10. A list with only one value keeps the second
            // radius at zero.
            xasb = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(ShapeState.asvn.aksh[0]) / 100000;
            xasc = Math.Min(A_0.Width, A_0.Height) * (ShapeState.asvn.aksh.Count > 1 ? Convert.ToSingle(ShapeState.asvn.aksh[1]) : 0) / 100000;
        }
        else
        {
            // Without adjustments the first radius is 16% of the shorter side and the second is
            // zero, so only one edge is rounded.
            xasb = Math.Min(A_0.Width, A_0.Height) * 0.16f;
            xasc = 0;
        }

        // With no usable radius the plain rectangle is returned and the kind is not consulted.
        if (xasb <= 0 && xasc == 0)
        {
            path.AddRectangle(A_0);
            path.CloseFigure();
            return path;
        }

        var isTopKind = ShapeState.asva == 1 || ShapeState.asva == 4;
        // Kinds other than 1 to 4 yield an empty closed path, so nothing is drawn.
        if (!isTopKind && ShapeState.asva != 2 && ShapeState.asva != 3)
        {
            path.CloseFigure();
            return path;
        }

        //mleft mtop =====> mright mtop =====> mright mbottom =====> mleft mbottom
        if (xasb != 0 && xasc != 0)
        {
            // Kinds 1 and 4 put the first radius on the top corners and the second on the bottom;
            // kinds 2 and 3 swap them.
            var topRadius = isTopKind ? xasb : xasc;
            var bottomRadius = isTopKind ? xasc : xasb;
            RectangleF rect1 = new RectangleF(A_0.Location, new SizeF(topRadius * 2, topRadius * 2));
            RectangleF rect2 = new RectangleF(A_0.Location, new SizeF(bottomRadius * 2, bottomRadius * 2));
            // Arcs run clockwise from the top-left, so each arc joins the previous one with an
            // implicit straight edge.
            path.AddArc(rect1, 180, 90);
            rect1.X = A_0.Right - topRadius * 2;
            path.AddArc(rect1, 270, 90);

            rect2.X = A_0.Right - bottomRadius * 2;
            rect2.Y = A_0.Bottom - bottomRadius * 2;
            path.AddArc(rect2, 0, 90);
            rect2.X = A_0.Left;
            path.AddArc(rect2, 90, 90);
        }
        else
        {
            var radius = xasc == 0 ? xasb : xasc;
            // True when the single nonzero radius belongs on the top edge for this kind; otherwise
            // only the bottom corners are rounded.
            if ((xasc == 0) == isTopKind)
            {
                //mleft mtop ======> mright mtop
                RectangleF rect = new RectangleF(A_0.Location, new SizeF(radius * 2, radius * 2));
                path.AddArc(rect, 180, 90);
                rect.X = A_0.Right - radius * 2;
                path.AddArc(rect, 270, 90);

                // The square edge is drawn right to left so the figure stays clockwise before it
                // is closed.
                points[0] = new PointF(A_0.Right, A_0.Bottom);
                points[1] = new PointF(A_0.X, A_0.Bottom);
                path.AddLine(points[0], points[1]);
            }
            else
            {
                //mright mbottom ======> mleft mbottom
                RectangleF rect = new RectangleF(A_0.Location, new SizeF(radius * 2, radius * 2));
                rect.X = A_0.Right - radius * 2;
                rect.Y = A_0.Bottom - radius * 2;
                path.AddArc(rect, 0, 90);
                rect.X = A_0.Left;
                path.AddArc(rect, 90, 90);

                points[0] = new PointF(A_0.X, A_0.Y);
                points[1] = new PointF(A_0.Right, A_0.Y);
                path.AddLine(points[0], points[1]);
            }
        }

        path.CloseFigure();
        return path;
    }
}
