using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectShape : ShapeElement
{
    internal RoundedRectShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) { }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float firstRadius = 0f;
        float secondRadius = 0f;
        PointF[] points = new PointF[5];
        GraphicsPath graphicsPath = new GraphicsPath();
        RectangleF corner;
        RectangleF otherCorner;

        if (element.Adjustments == null || element.Adjustments.Values.Count <= 0)
        {
            // With no adjustment values the default radius is 16% of the shorter side, e.g. 12.8
            // for bounds 200x80, and only the first pair of corners is rounded.
            firstRadius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            secondRadius = 0f;
        }
        else
        {
            // Each adjustment value is a fraction of the shorter side scaled by 100000, so 50000
            // gives half of it: with bounds 200x80, a value of 25000 yields a radius of 80 * 25000
            // / 100000 = 20.
            firstRadius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
            // This reads a second adjustment value whenever the list is non-empty, so the list
            // must hold at least two entries here.
            secondRadius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.Adjustments.Values[1]) / 100000f;
        }

        // A negative first radius with no second radius falls back to a plain rectangle instead of
        // building arcs.
        if (firstRadius <= 0f && secondRadius == 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        if (firstRadius != 0f && secondRadius != 0f)
        {
            // Directions 1 and 4 round the top corners with the first radius and the bottom
            // corners with the second; directions 2 and 3 swap the two radii between top and
            // bottom.
            if (element.Direction == 1 || element.Direction == 4)
            {
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                otherCorner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                // Arcs run clockwise from the top-left corner so each AddArc joins the previous
                // segment with a straight edge and the figure closes without crossing itself.
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - firstRadius * 2f;
                graphicsPath.AddArc(corner, 270f, 90f);
                otherCorner.X = bounds.Right - secondRadius * 2f;
                otherCorner.Y = bounds.Bottom - secondRadius * 2f;
                graphicsPath.AddArc(otherCorner, 0f, 90f);
                otherCorner.X = bounds.Left;
                graphicsPath.AddArc(otherCorner, 90f, 90f);
                graphicsPath.CloseFigure();
            }
            else if (element.Direction == 2 || element.Direction == 3)
            {
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                otherCorner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                graphicsPath.AddArc(otherCorner, 180f, 90f);
                otherCorner.X = bounds.Right - secondRadius * 2f;
                graphicsPath.AddArc(otherCorner, 270f, 90f);
                corner.X = bounds.Right - firstRadius * 2f;
                corner.Y = bounds.Bottom - firstRadius * 2f;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
                graphicsPath.CloseFigure();
            }
        }
        else if (firstRadius != 0f)
        {
            if (element.Direction == 1 || element.Direction == 4)
            {
                // Only the first radius is set, so for directions 1 and 4 the top corners are
                // rounded and the bottom edge is drawn square.
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - firstRadius * 2f;
                graphicsPath.AddArc(corner, 270f, 90f);
                points[0] = new PointF(bounds.Right, bounds.Bottom);
                points[1] = new PointF(bounds.X, bounds.Bottom);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
            else if (element.Direction == 2 || element.Direction == 3)
            {
                // For directions 2 and 3 the single radius moves to the bottom corners, and the
                // closing line runs along the top edge.
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                corner.X = bounds.Right - firstRadius * 2f;
                corner.Y = bounds.Bottom - firstRadius * 2f;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.Right, bounds.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
        }
        else if (secondRadius != 0f)
        {
            if (element.Direction == 1 || element.Direction == 4)
            {
                corner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                corner.X = bounds.Right - secondRadius * 2f;
                corner.Y = bounds.Bottom - secondRadius * 2f;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.Right, bounds.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
            else if (element.Direction == 2 || element.Direction == 3)
            {
                corner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - secondRadius * 2f;
                graphicsPath.AddArc(corner, 270f, 90f);
                points[0] = new PointF(bounds.Right, bounds.Bottom);
                points[1] = new PointF(bounds.X, bounds.Bottom);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
        }

        // Any other direction value adds no figure and returns an empty path; closing it again
        // here has no effect on the paths built above.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}

internal class NotchedRectShape : ShapeElement
{
    internal NotchedRectShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) { }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath;
        PointF start;
        PointF end;

        graphicsPath = new GraphicsPath();
        // A shape with no line returns an empty path, and Render draws nothing for the same case.
        if (element.GetLine().IsNone())
        {
            return graphicsPath;
        }

        // A shape no wider than its line width is drawn as a vertical line through its horizontal
        // centre; directions 1 and 4 draw top to bottom, others bottom to top.
        if (element.GetWidth() <= element.GetLine().GetWidth())
        {
            start = new PointF(element.GetLeft() + bounds.Right / 2f, element.GetTop());
            end = new PointF(element.GetLeft() + bounds.Right / 2f, element.GetTop() + element.GetHeight());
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
            PointF topLeft = new PointF(bounds.X, bounds.Y);
            // These corners use Width and Height as coordinates, so they match the bounds only
            // when the bounds start at the origin.
            PointF bottomLeft = new PointF(bounds.X, bounds.Height);
            PointF bottomRight = new PointF(bounds.Width, bounds.Height);
            PointF topRight = new PointF(bounds.Width, bounds.Y);
            // The direction picks which diagonal is drawn and from which end; any value outside 1
            // to 4 leaves the path empty.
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

        rectangleF = element.GetBounds();
        float width = rectangleF.Width;
        rectangleF2 = element.GetBounds();
        // The border is drawn 18 units below the stored vertical position.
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
        // Directions 1 and 2 put the flat side on the left with the round half on the right;
        // directions 3 and 4 mirror it, and any other value yields an empty closed path.
        switch (element.Direction)
        {
            case 1:
            case 2:
                graphicsPath.AddLine(num, num2, num + 0.5f * width, num2);
                // The arc spans the full bounds from 270 to 450 degrees, tracing the right half of
                // the ellipse from top centre to bottom centre.
                graphicsPath.AddArc(num, num2, width, height, 270f, 180f);
                graphicsPath.AddLine(num + width / 2f, num2 + height, num, num2 + height);
                graphicsPath.AddLine(num, num2 + height, num, num2);
                break;
            case 3:
            case 4:
                // This arc traces the left half from bottom centre over to top centre, so the
                // lines that follow run across the top, down the right side and back along the
                // bottom.
                graphicsPath.AddArc(num, num2, width, height, 90f, 180f);
                graphicsPath.AddLine(num + width / 2f, num2, num + width, num2);
                graphicsPath.AddLine(num + width, num2, num + width, num2 + height);
                graphicsPath.AddLine(num + width, num2 + height, num + width / 2f, num2 + height);
                break;
        }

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
    /// Kind starts as Center, while the other settings keep their type defaults until set.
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
