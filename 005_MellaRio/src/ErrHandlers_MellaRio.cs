/*
 * Orders cell entries by their Position, and draws a side shape as one line whose orientation
 * depends on its size against the parent's gap and on a direction code from 1 to 4.
 * EntryOrderComparer casts both arguments to CellEntry4, so it suits non-generic sorts over
 * collections holding only that type. SidedShape reads all its geometry from DrawingState and
 * draws nothing when its parent is the root.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

class EntryOrderComparer : IComparer
{

    #region IComparer Members

    int IComparer.Compare(object x, object y)
    {
        // Any other argument type throws InvalidCastException; the order follows Position's own
        // CompareTo, so equal positions compare as 0.
        return ((CellEntry4) x).Position.CompareTo(((CellEntry4) y).Position);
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
        // A root parent gets an empty path; UpdateBounds makes the same check and returns early.
        if (DrawingState.GetParent().IsRoot())
        {
            return graphicsPath;
        }

        // A shape no wider than the gap becomes a vertical line at half of pRect.Right past the
        // left edge; directions 1 and 4 draw it downward, the others upward.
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
            // A shape no taller than the gap becomes a horizontal line; directions 1 and 2 draw it
            // left to right.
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
            PointF bottomLeft = new PointF(pRect.X, pRect.Height);
            PointF bottomRight = new PointF(pRect.Width, pRect.Height);
            PointF topRight = new PointF(pRect.Width, pRect.Y);
            // Otherwise the line is a diagonal across pRect: directions 1 and 3 run one diagonal
            // in opposite senses, 2 and 4 the other, and any other code leaves the path empty.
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
        // The bounds take the text's size and sit 18 units below PositionY.
        this.SetBounds(Canvas, PositionX, PositionY + 18, width, heightBounds.Height);
    }
    #endregion
}
