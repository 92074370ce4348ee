/*
 * Builds a shape from a rectangular frame, a diagonal leader line and a vertical line, placed by
 * four adjustment values scaled to the shape's size. The constructor mirrors the canvas once for
 * the flip mode. BuildOutlinePath and LayoutContent each recompute the same leader points and the
 * same shift, which moves leader coordinates lying before the frame back into view. That keeps the
 * outline frame and the content bounds aligned, so the two copies must be changed together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShape : ShapeBase
{
    internal BracketShape(ShapeContext context, float offsetX, float offsetY, ShapeFormat format)
        : base(context, offsetX, offsetY, format)
    {
        // Each matrix mirrors the canvas and then translates by the bounds size, so the drawing
        // stays in the same box; case 3 maps (x, y) to (width - x, height - y). Other values leave
        // the canvas unchanged.
        switch (Context.FlipMode)
        {
            case 3:
                Canvas.MultiplyTransform(new Matrix(-1, 0, 0, -1, Context.GetBounds().Width, Context.GetBounds().Height));
                break;
            case 2:
                Canvas.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, Context.GetBounds().Height));
                break;
            case 4:
                Canvas.MultiplyTransform(new Matrix(-1, 0, 0, 1, Context.GetBounds().Width, 0));
                break;
            default:
                break;
        }
    }

    internal override GraphicsPath BuildOutlinePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float x1 = 0, x2 = 0, y1 = 0, y2 = 0;
        float minX, maxX, minY, maxY;
        float shiftX = 0, overflowX = 0, shiftY = 0, overflowY = 0;

        // Values are hundred-thousandths of the shape size: entries 1 and 3 scale by width and
        // entries 0 and 2 by height, so 50000 means half. Fewer than four entries fall back to the
        // defaults.
        if (Context.Adjustments != null && Context.Adjustments.Values.Count > 3)
        {
            x1 = Convert.ToSingle(Context.Adjustments.Values[1]) / 100000f * Context.GetWidth();
            x2 = Convert.ToSingle(Context.Adjustments.Values[3]) / 100000f * Context.GetWidth();
            y1 = Convert.ToSingle(Context.Adjustments.Values[0]) / 100000f * Context.GetHeight();
            y2 = Convert.ToSingle(Context.Adjustments.Values[2]) / 100000f * Context.GetHeight();
        }
        else
        {
            // For a 120 by 80 shape the defaults give x1 about -10, x2 about -46, y1 15 and y2 90.
            x1 = -0.08333f * Context.GetWidth();
            x2 = -0.38333f * Context.GetWidth();
            y1 = 0.1875f * Context.GetHeight();
            y2 = 1.125f * Context.GetHeight();
        }

        minX = x1 > x2 ? x2 : x1;
        maxX = x1 < x2 ? x2 : x1;
        minY = y1 > y2 ? y2 : y1;
        maxY = y1 < y2 ? y2 : y1;

        // The shifts move the frame right or down by how far the leader reaches before its left or
        // top edge; with the defaults above, shiftX is about 46, shiftY is 0 and overflowY is 10.
        if (minX < 0)
            shiftX = -minX;
        if (maxX > width)
            overflowX = maxX - width;
        if (maxY > height)
            overflowY = maxY - height;
        if (minY < 0)
            shiftY = -minY;

        // After mirroring, whatever overflowed past the right or bottom edge now lies before the
        // left or top edge, so the overflow becomes the shift; flipped defaults give x1 about 130,
        // x2 about 166 and shiftX 0.
        if (Context.IsFlippedHorizontally())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            shiftX = overflowX;
        }
        if (Context.IsFlippedVertically())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            shiftY = overflowY;
        }

        RectangleF frame = new RectangleF(left + shiftX, top + shiftY, width, height);
        path.AddRectangle(frame);
        // StartFigure keeps the full-height vertical line at x1 from being joined to the end of
        // the leader line.
        path.AddLine(left + x1 + shiftX, top + y1 + shiftY, left + x2 + shiftX, top + y2 + shiftY);
        path.StartFigure();
        path.AddLine(left + x1 + shiftX, top + shiftY, left + x1 + shiftX, top + height + shiftY);
        return path;
    }

    internal override void LayoutContent()
    {
        float left = Context.GetLeft();
        float top = Context.GetTop();
        float width = Context.GetWidth();
        float height = Context.GetHeight();
        float x1, x2, y1, y2;
        float minX, maxX, minY, maxY;
        float shiftX = 0, overflowX = 0, shiftY = 0, overflowY = 0;
        RectangleF contentBounds;
        float lineWidth;

        if (Context.Adjustments != null && Context.Adjustments.Values.Count > 3)
        {
            x1 = Convert.ToSingle(Context.Adjustments.Values[1]) / 100000f * Context.GetWidth();
            x2 = Convert.ToSingle(Context.Adjustments.Values[3]) / 100000f * Context.GetWidth();
            y1 = Convert.ToSingle(Context.Adjustments.Values[0]) / 100000f * Context.GetHeight();
            y2 = Convert.ToSingle(Context.Adjustments.Values[2]) / 100000f * Context.GetHeight();
        }
        else
        {
            x1 = -0.08333f * Context.GetWidth();
            x2 = -0.38333f * Context.GetWidth();
            y1 = 0.1875f * Context.GetHeight();
            y2 = 1.125f * Context.GetHeight();
        }

        minX = x1 > x2 ? x2 : x1;
        maxX = x1 < x2 ? x2 : x1;
        minY = y1 > y2 ? y2 : y1;
        maxY = y1 < y2 ? y2 : y1;

        if (minX < 0)
            shiftX = -minX;
        if (maxX > width)
            overflowX = maxX - width;
        if (maxY > height)
            overflowY = maxY - height;
        if (minY < 0)
            shiftY = -minY;

        // Content placement needs only the shift, so the leader points are not reflected here.
        if (Context.IsFlippedHorizontally())
            shiftX = overflowX;
        if (Context.IsFlippedVertically())
            shiftY = overflowY;

        contentBounds = new RectangleF(left + shiftX, top + shiftY, width, height);
        // Keeps content inside the stroke: an outline 4 wide takes 2 from each edge.
        if (!Context.GetOutline().IsEmpty())
            contentBounds.Inflate(-(Context.GetOutline().GetWidth() / 2f), -(Context.GetOutline().GetWidth() / 2f));

        lineWidth = ShapeRenderer.GetLineWidth(Context.GetLineFormat());
        // Left and Both move the left edge right by the line width, while Default and Right
        // shorten the width instead.
        if (Context.GetKind() == ShapeKind.Left || Context.GetKind() == ShapeKind.Both)
            contentBounds.X += lineWidth;
        else if (Context.GetKind() == ShapeKind.Default || Context.GetKind() == ShapeKind.Right)
            contentBounds.Width -= lineWidth;

        ShapeRenderer.Render(Canvas, Context, contentBounds, Context.GetFill(), Context.GetStyle(), Context.GetLineFormat(), Context.GetText(), Context.GetKind(), Context.GetEffects());
    }
}
