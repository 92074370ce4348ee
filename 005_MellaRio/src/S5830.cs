/*
 * Builds GDI+ outlines for two shape elements and stores text alignment settings. Both shapes read
 * the shared element through their ShapeElement base. NotchedRectShape turns the element into a
 * single straight line whose orientation and start point depend on its size, its line width and
 * Direction. HalfRoundShape builds a closed outline with one side rounded as a half-ellipse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class NotchedRectShape : ShapeElement
{
    internal NotchedRectShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) { }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath;
        PointF start;
        PointF end;

        graphicsPath = new GraphicsPath();
        // With no line style there is nothing to stroke, so an empty path is returned rather than
        // null.
        if (element.GetLine().IsNone())
        {
            return graphicsPath;
        }

        // An element no wider than its line width becomes a vertical line through the horizontal
        // middle. For example, width 2 with line width 3 takes this branch even when the height is
        // 50.
        if (element.GetWidth() <= element.GetLine().GetWidth())
        {
            start = new PointF(element.GetLeft() + bounds.Right / 2f, element.GetTop());
            end = new PointF(element.GetLeft() + bounds.Right / 2f, element.GetTop() + element.GetHeight());
            // Directions 1 and 4 start at the top; 2 and 3 start at the bottom.
            if (element.Direction == 1 || element.Direction == 4)
            {
                graphicsPath.AddLine(start, end);
            }
            else
            {
                graphicsPath.AddLine(end, start);
            }
        }
        else if (element.GetHeight() <= element.GetLine().GetWidth())
        {
            // Reached only when the element is wider than its line. If it is no taller than the
            // line width, it becomes a horizontal line starting left for directions 1 and 2 and
            // right otherwise.
            start = new PointF(element.GetLeft(), element.GetTop() + bounds.Bottom / 2f);
            end = new PointF(element.GetLeft() + element.GetWidth(), element.GetTop() + bounds.Bottom / 2f);
            if (element.Direction == 1 || element.Direction == 2)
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
            // Otherwise the line is a diagonal, using bounds.Width and Height directly as the far
            // coordinates. Any Direction outside 1 to 4 leaves the path empty.
            PointF topLeft = new PointF(bounds.X, bounds.Y);
            PointF bottomLeft = new PointF(bounds.X, bounds.Height);
            PointF bottomRight = new PointF(bounds.Width, bounds.Height);
            PointF topRight = new PointF(bounds.Width, bounds.Y);
            switch (element.Direction)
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

    internal override void Render()
    {
        RectangleF rectangleF;
        RectangleF rectangleF2;

        if (element.GetLine().IsNone())
        {
            return;
        }

        // Draws the border at the stored position, shifted down a fixed 18 units, using the
        // element's current bounds for its size.
        rectangleF = element.GetBounds();
        float width = rectangleF.Width;
        rectangleF2 = element.GetBounds();
        DrawBorder(graphics, positionX, positionY + 18f, width, rectangleF2.Height);
    }
}

internal class HalfRoundShape : ShapeElement
{
    internal HalfRoundShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) { }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float num;
        float num2;
        float width;
        float height;
        GraphicsPath graphicsPath;
        num = bounds.X;
        num2 = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        graphicsPath = new GraphicsPath();
        switch (element.Direction)
        {
            // Directions 1 and 2 keep a flat left edge. The arc starts at 270 degrees, the top,
            // and sweeps 180 degrees clockwise. For bounds 0,0,40,20 it runs from (20,0) through
            // (40,10) to (20,20).
            case 1:
            case 2:
                graphicsPath.AddLine(num, num2, num + 0.5f * width, num2);
                graphicsPath.AddArc(num, num2, width, height, 270f, 180f);
                graphicsPath.AddLine(num + width / 2f, num2 + height, num, num2 + height);
                graphicsPath.AddLine(num, num2 + height, num, num2);
                break;
            // Mirrored case: the arc runs from the bottom over the left side to the top, and
            // straight edges close the right half.
            case 3:
            case 4:
                graphicsPath.AddArc(num, num2, width, height, 90f, 180f);
                graphicsPath.AddLine(num + width / 2f, num2, num + width, num2);
                graphicsPath.AddLine(num + width, num2, num + width, num2 + height);
                graphicsPath.AddLine(num + width, num2 + height, num + width / 2f, num2 + height);
                break;
        }

        // Joins the last point back to the first so the outline can be filled.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}

internal partial class TextLayoutSettings
{
    private StringAlignment alignment;
    private StringAlignment lineAlignment;
    private TextFormat formatting;
    /// <summary>
    /// Kind starts as Center, while Alignment and LineAlignment start at StringAlignment's default,
    /// Near.
    /// </summary>
    private Alignment2 kind = Alignment2.Center;

    public StringAlignment Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    public StringAlignment LineAlignment
    {
        get { return lineAlignment; }
        set { lineAlignment = value; }
    }

    public TextFormat Formatting
    {
        get { return formatting; }
        set { formatting = value; }
    }

    public Alignment2 Kind
    {
        get { return kind; }
        set { kind = value; }
    }
}
