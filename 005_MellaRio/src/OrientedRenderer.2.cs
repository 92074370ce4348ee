/*
 * Describes a rectangle with an attached line segment whose two endpoints come from four
 * adjustment values, and handles mirrored orientations. The constructor sets a mirror transform on
 * ShapeRenderer according to FlipMode. GetPath and Paint then repeat the same endpoint arithmetic
 * to find how far the segment sticks out of the box, and shift the rectangle by that amount.
 * GetPath returns the rectangle plus the segment as a GraphicsPath, reflecting the endpoints
 * itself when flipped. Paint passes the shifted, inset rectangle with its fill, line and arrow
 * settings to GraphicsHelper.DrawShape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class OrientedRenderer : ShapeBase
{
    internal OrientedRenderer(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
        // Only FlipMode values 4, 2 and 3 set a transform; any other value leaves ShapeRenderer's
        // transform untouched. Each matrix negates an axis and translates by the bounds' extent,
        // so a point at 0 maps to the far edge: with width 100, x = 30 becomes 70.
        switch (this.DialSettings.FlipMode)
        {
            case 4:
            {
                float width = this.DialSettings.GetBounds().Width;
                Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, width, 0f);
                this.ShapeRenderer.SetTransform(matrix);
                break;
            }
            case 2:
            {
                float height = this.DialSettings.GetBounds().Height;
                Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, height);
                this.ShapeRenderer.SetTransform(matrix);
                break;
            }
            case 3:
            {
                float w = this.DialSettings.GetBounds().Width;
                float h = this.DialSettings.GetBounds().Height;
                Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, w, h);
                this.ShapeRenderer.SetTransform(matrix);
                break;
            }
        }
    }

    internal override GraphicsPath GetPath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float startY = 0f;
        float startX = 0f;
        float endY = 0f;
        float endX = 0f;
        if (this.DialSettings.Adjustments != null && this.DialSettings.Adjustments.Values.Count > 3)
        {
            // Adjustment values are fractions in units of 1/100000. The first and third scale
            // DialSettings height to give Y coordinates, and the second and fourth scale width to
            // give X, so 50000 on a height of 80 gives 40. Scaling uses the DialSettings size, not
            // the bounds argument, although the overflow checks below compare against the bounds.
            startY = Convert.ToSingle(this.DialSettings.Adjustments.Values[0]) / 100000f * this.DialSettings.GetHeight();
            startX = Convert.ToSingle(this.DialSettings.Adjustments.Values[1]) / 100000f * this.DialSettings.GetWidth();
            endY = Convert.ToSingle(this.DialSettings.Adjustments.Values[2]) / 100000f * this.DialSettings.GetHeight();
            endX = Convert.ToSingle(this.DialSettings.Adjustments.Values[3]) / 100000f * this.DialSettings.GetWidth();
        }
        else
        {
            // With fewer than four adjustment values, fixed fractions apply; for a 100 by 80 shape
            // the segment runs from (-8.333, 15) to (-38.333, 90).
            startY = 0.1875f * this.DialSettings.GetHeight();
            startX = -0.08333f * this.DialSettings.GetWidth();
            endY = 1.125f * this.DialSettings.GetHeight();
            endX = -0.38333f * this.DialSettings.GetWidth();
        }
        // The extremes are taken before any flip. An offset moves the rectangle right or down so a
        // segment end with a negative coordinate lands at zero, and an overflow is how far an end
        // passes the far edge. In the default 100 by 80 case, offsetX is 38.333, overflowY is 10
        // and offsetY stays 0.
        float minX = startX > endX ? endX : startX;
        float maxX = startX < endX ? endX : startX;
        float minY = startY > endY ? endY : startY;
        float maxY = startY < endY ? endY : startY;
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        // When mirrored, the endpoints are reflected across the box (x becomes width - x), and the
        // offset switches to the overflow measured on the unreflected points. In the default case
        // a horizontal flip gives endpoints at x = 108.333 and 138.333, with offsetX 0.
        if (this.DialSettings.IsFlippedHorizontally())
        {
            startX = -startX + width;
            endX = -endX + width;
            offsetX = overflowX;
        }
        if (this.DialSettings.IsFlippedVertically())
        {
            startY = -startY + height;
            endY = -endY + height;
            offsetY = overflowY;
        }
        RectangleF rectangle = new RectangleF(x + offsetX, y + offsetY, width, height);
        graphicsPath.AddRectangle(rectangle);
        // The rectangle and the segment share the same shift, so they keep their relative position
        // inside the returned path.
        graphicsPath.AddLine(x + startX + offsetX, y + startY + offsetY, x + endX + offsetX, y + endY + offsetY);
        return graphicsPath;
    }

    internal override void Paint()
    {
        float left = this.DialSettings.GetLeft();
        float top = this.DialSettings.GetTop();
        float width = this.DialSettings.GetWidth();
        float height = this.DialSettings.GetHeight();
        float startY = 0f;
        float startX = 0f;
        float endY = 0f;
        float endX = 0f;
        if (this.DialSettings.Adjustments != null && this.DialSettings.Adjustments.Values.Count > 3)
        {
            startY = Convert.ToSingle(this.DialSettings.Adjustments.Values[0]) / 100000f * this.DialSettings.GetHeight();
            startX = Convert.ToSingle(this.DialSettings.Adjustments.Values[1]) / 100000f * this.DialSettings.GetWidth();
            endY = Convert.ToSingle(this.DialSettings.Adjustments.Values[2]) / 100000f * this.DialSettings.GetHeight();
            endX = Convert.ToSingle(this.DialSettings.Adjustments.Values[3]) / 100000f * this.DialSettings.GetWidth();
        }
        else
        {
            startY = 0.1875f * this.DialSettings.GetHeight();
            startX = -0.08333f * this.DialSettings.GetWidth();
            endY = 1.125f * this.DialSettings.GetHeight();
            endX = -0.38333f * this.DialSettings.GetWidth();
        }
        float minX = startX > endX ? endX : startX;
        float maxX = startX < endX ? endX : startX;
        float minY = startY > endY ? endY : startY;
        float maxY = startY < endY ? endY : startY;
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        // Paint does not reflect the endpoints; they only feed the offsets, and the mirroring
        // comes from the transform set in the constructor.
        if (this.DialSettings.IsFlippedHorizontally())
        {
            offsetX = overflowX;
        }
        if (this.DialSettings.IsFlippedVertically())
        {
            offsetY = overflowY;
        }
        RectangleF rectangle = new RectangleF(left + offsetX, top + offsetY, width, height);
        if (!this.DialSettings.GetLine().IsNone())
        {
            // Shrinks the box by half the stroke width on every side, so a stroke centred on the
            // edge stays within the computed area.
            rectangle.Inflate(-(this.DialSettings.GetLine().GetWidth() / 2f), -(this.DialSettings.GetLine().GetWidth() / 2f));
        }
        float arrowLength = GraphicsHelper.GetArrowLength(this.DialSettings.GetBeginArrow());
        // The begin arrow's length is taken from the rectangle on the arrow side. Left and
        // LeftDown move its left edge right while keeping the width, Right and RightDown shorten
        // the width, and other directions leave the rectangle unchanged.
        if (this.DialSettings.GetArrowDirection() == ArrowDirection.Left || this.DialSettings.GetArrowDirection() == ArrowDirection.LeftDown)
        {
            rectangle.X += arrowLength;
        }
        else if (this.DialSettings.GetArrowDirection() == ArrowDirection.Right || this.DialSettings.GetArrowDirection() == ArrowDirection.RightDown)
        {
            rectangle.Width -= arrowLength;
        }
        // The adjusted rectangle is the only geometry passed to GraphicsHelper.DrawShape; the
        // segment endpoints are not passed.
        GraphicsHelper.DrawShape(this.ShapeRenderer, this.DialSettings, rectangle, this.DialSettings.GetFill(), this.DialSettings.GetLineFormat(), this.DialSettings.GetBeginArrow(), this.DialSettings.GetEndArrow(), this.DialSettings.GetArrowDirection(), this.DialSettings.GetArrowSize());
    }
}
