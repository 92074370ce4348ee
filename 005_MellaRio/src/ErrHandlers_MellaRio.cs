using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

class EntryOrderComparer : IComparer
{

    #region IComparer Members

    int IComparer.Compare(object x, object y)
    {
        // Entries are ordered only by Position; both arguments must be CellEntry4 or the cast
        // throws, and equal positions compare as 0, so their relative order is not fixed by this
        // comparer.
        return ((CellEntry4) x).Position.CompareTo(((CellEntry4) y).Position);
    }

    #endregion
}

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
            // radius of 25. Index 1 must exist whenever index 0 does, or this throws.
            val = Math.Min(pRect.Width, pRect.Height) * Convert.ToSingle(DrawingState.Geometry.AdjustValues[0]) / 100000;
            val2 = Math.Min(pRect.Width, pRect.Height) * Convert.ToSingle(DrawingState.Geometry.AdjustValues[1]) / 100000;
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

internal class SidedShape : ShapeBase
{
    #region ClassLifeCycles

    internal SidedShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {

    }
    #endregion

    #region Path

    internal override GraphicsPath GetOutlinePath(RectangleF pRect)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // A shape directly under the root draws nothing, and UpdateBounds likewise leaves its
        // bounds unchanged.
        if (DrawingState.GetParent().IsRoot())
        {
            return graphicsPath;
        }

        // When the width fits within the parent's gap the connector is a vertical line at half of
        // pRect.Right; directions 1 and 4 run top to bottom, the others run bottom to top.
        if (DrawingState.GetWidth() <= DrawingState.GetParent().GetGap())
        {
            PointF start = new PointF(DrawingState.GetLeft() + pRect.Right / 2, DrawingState.GetTop());
            PointF end = new PointF(DrawingState.GetLeft() + pRect.Right / 2, DrawingState.GetTop() + DrawingState.GetHeight());
            if (DrawingState.Direction == 1 || DrawingState.Direction == 4)
            {
                graphicsPath.AddLine(start, end);
            }
            else
            {
                graphicsPath.AddLine(end, start);
            }
        }
        else if (DrawingState.GetHeight() <= DrawingState.GetParent().GetGap())
        {
            PointF start = new PointF(DrawingState.GetLeft(), DrawingState.GetTop() + pRect.Bottom / 2);
            PointF end = new PointF(DrawingState.GetLeft() + DrawingState.GetWidth(), DrawingState.GetTop() + pRect.Bottom / 2);
            if (DrawingState.Direction == 1 || DrawingState.Direction == 2)
            {
                graphicsPath.AddLine(start, end);
            }
            else
            {
                graphicsPath.AddLine(end, start);
            }
        }
        else
        {
            PointF topLeft = new PointF(pRect.X, pRect.Y);
            // Width and Height are used as the far coordinates, which assumes pRect starts at the
            // origin. Each direction draws the diagonal from a different corner, and any other
            // direction leaves the path empty.
            PointF bottomLeft = new PointF(pRect.X, pRect.Height);
            PointF bottomRight = new PointF(pRect.Width, pRect.Height);
            PointF topRight = new PointF(pRect.Width, pRect.Y);
            switch (DrawingState.Direction)
            {
                case 1:
                    graphicsPath.AddLine(topLeft, bottomRight);
                    break;
                case 2:
                    graphicsPath.AddLine(bottomLeft, topRight);
                    break;
                case 3:
                    graphicsPath.AddLine(bottomRight, topLeft);
                    break;
                case 4:
                    graphicsPath.AddLine(topRight, bottomLeft);
                    break;
            }
        }
        return graphicsPath;
    }

    internal override void UpdateBounds()
    {
        if (DrawingState.GetParent().IsRoot())
        {
            return;
        }

        RectangleF textBounds = DrawingState.GetTextBounds();
        float width = textBounds.Width;
        RectangleF heightBounds = DrawingState.GetTextBounds();
        // The bounds sit 18 units below the shape's position, sized to the text bounds.
        this.SetBounds(Canvas, PositionX, PositionY + 18, width, heightBounds.Height);
    }
    #endregion
}
