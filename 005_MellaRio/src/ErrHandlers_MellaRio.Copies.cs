// RoundedCornerShape2, moved unchanged out of ErrHandlers_MellaRio.cs: another version of the RoundedCornerShape2 built from its own file (listed in Copies.props).
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerShape2 : ShapeBase
{
    #region ClassLifeCycles

    internal RoundedCornerShape2(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {

    }
    #endregion

    #region Path

    /// <summary>
    /// Direction 1 or 4 rounds the top corners with the first adjustment and the bottom corners
    /// with the second; directions 2 and 3 swap them. Any other direction with a nonzero radius
    /// returns an empty path.
    /// </summary>
    internal override GraphicsPath GetOutlinePath(RectangleF pRect)
    {
        float val = 0.0F;
        float val2 = 0.0F;
        PointF[] points = new PointF[5];
        GraphicsPath graphicsPath = new GraphicsPath();

        if (DrawingState.Geometry == null || DrawingState.Geometry.AdjustValues.Count <= 0)
        {
            // With no adjustments the top radius defaults to 16% of the shorter side, e.g. a
            // 100x50 rect gives a radius of 8, and the bottom corners stay square.
            val = Math.Min(pRect.Width, pRect.Height) * 0.16F;
            val2 = 0;
        }
        else
        {
            // Adjustments are in 1/100000 of the shorter side, so 50000 on a 100x50 rect gives a
            // radius of 25. A single value keeps the bottom corners square.
            val = Math.Min(pRect.Width, pRect.Height) * Convert.ToSingle(DrawingState.Geometry.AdjustValues[0]) / 100000;
            val2 = Math.Min(pRect.Width, pRect.Height) * (DrawingState.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(DrawingState.Geometry.AdjustValues[1]) : 0) / 100000;
        }

        // A negative first value with a zero second value falls back to a plain rectangle; a
        // negative first value with a nonzero second value still reaches the arc branches.
        if (val <= 0.0F && val2 == 0.0F)
        {
            graphicsPath.AddRectangle(pRect);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        if (val != 0.0F && val2 != 0.0F)
        {
            if (DrawingState.Direction == 1 || DrawingState.Direction == 4)
            {
                RectangleF rect1 = new RectangleF(pRect.Location, new SizeF(val * 2, val * 2));
                RectangleF rect2 = new RectangleF(pRect.Location, new SizeF(val2 * 2, val2 * 2));

                // Arcs are added clockwise from the top-left so that GDI+ joins each arc to the
                // next with a straight edge and CloseFigure completes the left side.
                graphicsPath.AddArc(rect1, 180, 90);

                rect1.X = pRect.Right - val * 2;
                graphicsPath.AddArc(rect1, 270, 90);

                rect2.X = pRect.Right - val2 * 2;
                rect2.Y = pRect.Bottom - val2 * 2;
                graphicsPath.AddArc(rect2, 0, 90);

                rect2.X = pRect.Left;
                graphicsPath.AddArc(rect2, 90, 90);

                graphicsPath.CloseFigure();
            }
            else if (DrawingState.Direction == 2 || DrawingState.Direction == 3)
            {
                RectangleF rect1 = new RectangleF(pRect.Location, new SizeF(val * 2, val * 2));
                RectangleF rect2 = new RectangleF(pRect.Location, new SizeF(val2 * 2, val2 * 2));

                graphicsPath.AddArc(rect2, 180, 90);

                rect2.X = pRect.Right - val2 * 2;
                graphicsPath.AddArc(rect2, 270, 90);

                rect1.X = pRect.Right - val * 2;
                rect1.Y = pRect.Bottom - val * 2;
                graphicsPath.AddArc(rect1, 0, 90);

                rect1.X = pRect.Left;
                graphicsPath.AddArc(rect1, 90, 90);

                graphicsPath.CloseFigure();
            }
        }
        else if (val != 0.0F)
        {
            if (DrawingState.Direction == 1 || DrawingState.Direction == 4)
            {
                RectangleF rect = new RectangleF(pRect.Location, new SizeF(val * 2, val * 2));
                graphicsPath.AddArc(rect, 180, 90);
                rect.X = pRect.Right - val * 2;
                graphicsPath.AddArc(rect, 270, 90);

                // Only the bottom edge is added explicitly; the right side joins from the last
                // arc, and CloseFigure draws the left side back to the first arc.
                points[0] = new PointF(pRect.Right, pRect.Bottom);
                points[1] = new PointF(pRect.X, pRect.Bottom);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
            else if (DrawingState.Direction == 2 || DrawingState.Direction == 3)
            {
                RectangleF rect = new RectangleF(pRect.Location, new SizeF(val * 2, val * 2));
                rect.X = pRect.Right - val * 2;
                rect.Y = pRect.Bottom - val * 2;
                graphicsPath.AddArc(rect, 0, 90);

                rect.X = pRect.Left;
                graphicsPath.AddArc(rect, 90, 90);

                // The top edge is added after the bottom arcs, so the right side is the implicit
                // join from it back to the first arc when the figure closes.
                points[0] = new PointF(pRect.X, pRect.Y);
                points[1] = new PointF(pRect.Right, pRect.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
        }
        else
        {
            if (DrawingState.Direction == 1 || DrawingState.Direction == 4)
            {
                RectangleF rect = new RectangleF(pRect.Location, new SizeF(val2 * 2, val2 * 2));
                rect.X = pRect.Right - val2 * 2;
                rect.Y = pRect.Bottom - val2 * 2;
                graphicsPath.AddArc(rect, 0, 90);

                rect.X = pRect.Left;
                graphicsPath.AddArc(rect, 90, 90);

                points[0] = new PointF(pRect.X, pRect.Y);
                points[1] = new PointF(pRect.Right, pRect.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
            else if (DrawingState.Direction == 2 || DrawingState.Direction == 3)
            {
                RectangleF rect = new RectangleF(pRect.Location, new SizeF(val2 * 2, val2 * 2));
                graphicsPath.AddArc(rect, 180, 90);
                rect.X = pRect.Right - val2 * 2;
                graphicsPath.AddArc(rect, 270, 90);

                points[0] = new PointF(pRect.Right, pRect.Bottom);
                points[1] = new PointF(pRect.X, pRect.Bottom);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
        }

        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    #endregion
}
