/*
 * Builds and draws the outline of a straight-line shape from its transform. CreateOutline returns
 * an empty path for a hidden line. When the shape is no wider or no taller than the line weight,
 * it returns a vertical or horizontal segment through the middle. Otherwise it returns a diagonal
 * across rect whose endpoint order follows lineDirection.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeGraphics : ShapeBase2
{
    internal ShapeGraphics(RenderContext2 context, float x, float y, ShapeFormat format)
        : base(context, x, y, format)
    {
    }

    internal override GraphicsPath CreateOutline(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        if (transform.GetLine().IsHidden())
        {
            return path;
        }

        // For example, width 0.5 with weight 1 gives a vertical segment at x = left + rect.Right /
        // 2; directions 1 and 4 run top to bottom, and any other value runs bottom to top.
        if (transform.GetWidth() <= transform.GetLine().GetWeight())
        {
            PointF start = new PointF(transform.GetLeft() + rect.Right / 2f, transform.GetTop());
            PointF end = new PointF(transform.GetLeft() + rect.Right / 2f, transform.GetTop() + transform.GetHeight());
            if (transform.lineDirection == 1 || transform.lineDirection == 4)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        if (transform.GetHeight() <= transform.GetLine().GetWeight())
        {
            PointF start = new PointF(transform.GetLeft(), transform.GetTop() + rect.Bottom / 2f);
            PointF end = new PointF(transform.GetLeft() + transform.GetWidth(), transform.GetTop() + rect.Bottom / 2f);
            // Directions 1 and 2 run left to right; any other value reverses the segment.
            if (transform.lineDirection == 1 || transform.lineDirection == 2)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        PointF topLeft = new PointF(rect.X, rect.Y);
        // The far corners take rect.Width and rect.Height directly as their x and y; a direction
        // outside 1 to 4 leaves the path empty.
        PointF bottomLeft = new PointF(rect.X, rect.Height);
        PointF bottomRight = new PointF(rect.Width, rect.Height);
        PointF topRight = new PointF(rect.Width, rect.Y);
        switch (transform.lineDirection)
        {
            case 1:
                path.AddLine(topLeft, bottomRight);
                break;
            case 2:
                path.AddLine(bottomLeft, topRight);
                break;
            case 3:
                path.AddLine(bottomRight, topLeft);
                break;
            case 4:
                path.AddLine(topRight, bottomLeft);
                break;
        }
        return path;
    }

    internal override void Draw()
    {
        if (transform.GetLine().IsHidden())
        {
            return;
        }
        RectangleF bounds = transform.GetBounds();
        float width = bounds.Width;
        RectangleF heightBounds = transform.GetBounds();
        // Width and height come from the transform's bounds, and the outline is drawn at left with
        // top offset by 18.
        this.DrawOutline(canvas, left, top + 18f, width, heightBounds.Height);
    }
}
