/*
 * Draws a rectangle together with a two-segment line through three points and a vertical line,
 * with optional mirroring, and lays out the shape's text. The constructor mirrors the render
 * context by flip mode. GetShapePath and LayoutContent each decode the same six adjustment values
 * into three points. Each then shifts its rectangle right or down by how far those points fall
 * outside it.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections.Generic;



internal class FlipShapeGeometry : ShapeElement
{
    private const int FlipVertical = 2;
    private const int FlipBoth = 3;
    private const int FlipHorizontal = 4;

    internal FlipShapeGeometry(RenderContext renderContext, float left, float top, ShapeStyle3 style) : base(renderContext, left, top, style)
    {
        // Each matrix mirrors across the element's bounds. With Matrix(-1,0,0,1,w,0), x maps to w
        // - x, so on a 100-wide element x 10 lands at 90. Any other flip mode applies no
        // transform.
        Matrix mtx;
        switch (element.FlipMode)
        {
            case FlipHorizontal:
                mtx = new Matrix(-1, 0, 0, 1, element.GetBounds().Width, 0);
                graphics.Transform(mtx);
                break;
            case FlipVertical:
                mtx = new Matrix(1, 0, 0, -1, 0, element.GetBounds().Height);
                graphics.Transform(mtx);
                break;
            case FlipBoth:
                mtx = new Matrix(-1, 0, 0, -1, element.GetBounds().Width, element.GetBounds().Height);
                graphics.Transform(mtx);
                break;
        }
    }
    
    internal override GraphicsPath GetShapePath(RectangleF layout)
    {
        GraphicsPath path = new GraphicsPath();
        float x = layout.X;
        float y = layout.Y;
        float width = layout.Width;
        float height = layout.Height;
        float adj1 = 0f;
        float adj2 = 0f;
        float adj3 = 0f;
        float adj4 = 0f;
        float adj5 = 0f;
        float adj6 = 0f;
        
        // When there are at least six adjustment values, indices 0 to 5 are all read; a shorter
        // list uses the defaults. Values are in 1/100000 of the shape size, so 50000 on a 200-wide shape
        // gives 100.
        if (this.element.AdjustValues != null)
        {
            if (this.element.AdjustValues.List.Count > 5)
            {
                // The values are read in pairs from the end. Indices 5 and 4 give the first point
                // (adj1, adj2), indices 3 and 2 give the middle point (adj5, adj6), and indices 1
                // and 0 give the last point (adj3, adj4).
                adj1 = (Convert.ToSingle(this.element.AdjustValues.List[5]) / 100000f) * this.element.GetWidth();
                adj2 = (Convert.ToSingle(this.element.AdjustValues.List[4]) / 100000f) * this.element.GetHeight();
                adj3 = (Convert.ToSingle(this.element.AdjustValues.List[1]) / 100000f) * this.element.GetWidth();
                adj4 = (Convert.ToSingle(this.element.AdjustValues.List[0]) / 100000f) * this.element.GetHeight();
                adj5 = (Convert.ToSingle(this.element.AdjustValues.List[3]) / 100000f) * this.element.GetWidth();
                adj6 = (Convert.ToSingle(this.element.AdjustValues.List[2]) / 100000f) * this.element.GetHeight();
            }
            else
            {
                // On a 300x80 shape the defaults give adj1 -140.001, adj2 90, adj3 -24.999, adj4
                // 15, adj5 -50.001 and adj6 15.
                adj1 = -0.46667f * this.element.GetWidth();
                adj2 = 1.125f * this.element.GetHeight();
                adj3 = -0.08333f * this.element.GetWidth();
                adj4 = 0.1875f * this.element.GetHeight();
                adj5 = -0.16667f * this.element.GetWidth();
                adj6 = 0.1875f * this.element.GetHeight();
            }
        }
        else
        {
            adj1 = -0.46667f * this.element.GetWidth();
            adj2 = 1.125f * this.element.GetHeight();
            adj3 = -0.08333f * this.element.GetWidth();
            adj4 = 0.1875f * this.element.GetHeight();
            adj5 = -0.16667f * this.element.GetWidth();
            adj6 = 0.1875f * this.element.GetHeight();
        }
        // offsetX and offsetY are how far the leftmost or topmost point sits before the origin.
        // overflowX and overflowY are how far a point passes the right or bottom edge. With the
        // defaults above, offsetX is 140.001, offsetY is 0, overflowX is 0 and overflowY is 10.
        float minX = Math.Min(adj5, Math.Min(adj1, adj3));
        float maxX = Math.Max(adj5, Math.Max(adj1, adj3));
        float minY = Math.Min(adj6, Math.Min(adj2, adj4));
        float maxY = Math.Max(adj6, Math.Max(adj2, adj4));
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        // Mirroring maps each x to width - x, so a point past the right edge now lies before the
        // left edge. For that reason overflowX replaces offsetX as the shift.
        if (this.element.IsFlipHorizontal())
        {
            adj1 = -adj1 + width;
            adj3 = -adj3 + width;
            adj5 = -adj5 + width;
            offsetX = overflowX;
        }
        if (this.element.IsFlipVertical())
        {
            adj2 = -adj2 + height;
            adj4 = -adj4 + height;
            adj6 = -adj6 + height;
            offsetY = overflowY;
        }
        // The rectangle and every line get the same offset, so the points keep their place
        // relative to the rectangle.
        RectangleF rect = new RectangleF(x + offsetX, y + offsetY, width, height);
        path.AddRectangle(rect);
        // The first line runs from the first point to the middle point, and the second runs from
        // there to the last point. StartFigure keeps each line as its own open figure, so filling
        // the path does not join them into an area.
        path.AddLine(x + adj1 + offsetX, y + adj2 + offsetY, x + adj5 + offsetX, y + adj6 + offsetY);
        path.StartFigure();
        path.AddLine(x + adj5 + offsetX, y + adj6 + offsetY, x + adj3 + offsetX, y + adj4 + offsetY);
        path.StartFigure();
        path.AddLine(x + adj3 + offsetX, y + offsetY, x + adj3 + offsetX, y + height + offsetY);
        return path;
    }
    /// <summary>
    /// This repeats GetShapePath's decoding and offset logic, but with the element's own position
    /// and size. Only the offsets are used here; the points themselves are never mirrored.
    /// </summary>
    internal override void LayoutContent()
    {
        float shapeOffsetX = 0f;
        float shapeOffsetY = 0f;
        float adj1 = 0f;
        float adj2 = 0f;
        float adj3 = 0f;
        float adj4 = 0f;
        float adj5 = 0f;
        float adj6 = 0f;
        float x = element.GetX();
        float y = element.GetY();
        float width = element.GetWidth();
        float height = element.GetHeight();
        if (this.element.AdjustValues != null)
        {
            if (this.element.AdjustValues.List.Count > 5)
            {
                adj1 = (Convert.ToSingle(this.element.AdjustValues.List[5]) / 100000f) * width;
                adj2 = (Convert.ToSingle(this.element.AdjustValues.List[4]) / 100000f) * height;
                adj3 = (Convert.ToSingle(this.element.AdjustValues.List[1]) / 100000f) * width;
                adj4 = (Convert.ToSingle(this.element.AdjustValues.List[0]) / 100000f) * height;
                adj5 = (Convert.ToSingle(this.element.AdjustValues.List[3]) / 100000f) * width;
                adj6 = (Convert.ToSingle(this.element.AdjustValues.List[2]) / 100000f) * height;
            }
            else
            {
                adj1 = -0.46667f * width;
                adj2 = 1.125f * height;
                adj3 = -0.08333f * width;
                adj4 = 0.1875f * height;
                adj5 = -0.16667f * width;
                adj6 = 0.1875f * height;
            }
        }
        else
        {
            adj1 = -0.46667f * width;
            adj2 = 1.125f * height;
            adj3 = -0.08333f * width;
            adj4 = 0.1875f * height;
            adj5 = -0.16667f * width;
            adj6 = 0.1875f * height;
        }
        float minX = Math.Min(adj5, Math.Min(adj1, adj3));
        float maxX = Math.Max(adj5, Math.Max(adj1, adj3));
        float minY = Math.Min(adj6, Math.Min(adj2, adj4));
        float maxY = Math.Max(adj6, Math.Max(adj2, adj4));
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (element.IsFlipHorizontal())
        {
            offsetX = overflowX;
        }
        if (element.IsFlipVertical())
        {
            offsetY = overflowY;
        }
        RectangleF rect = new RectangleF(x + offsetX, y + offsetY, width, height);
        // The box is inset by half the outline weight on each side, so the text stays inside the
        // stroke. A weight of 2 narrows the box by 1 on each edge.
        if (!element.GetOutline().IsNone())
        {
            rect.Inflate(-(element.GetOutline().GetWeight() / 2f), -(element.GetOutline().GetWeight() / 2f));
        }
        // Padding goes on the aligned side. Left and Justify move X right and keep the width,
        // Right and Distributed narrow the width, and any other alignment gets no padding.
        float padding = ShapeGeometry2.GetFontPadding(element.GetFont());
        if (element.GetHorizontalAlignment() == ShapeKind2.Left || element.GetHorizontalAlignment() == ShapeKind2.Justify)
        {
            rect.X += padding;
        }
        else if (element.GetHorizontalAlignment() == ShapeKind2.Right || element.GetHorizontalAlignment() == ShapeKind2.Distributed)
        {
            rect.Width -= padding;
        }
        // The element's offset is subtracted only when its parent's placement is 0. Otherwise both
        // offsets stay 0 and the box is unchanged.
        if (element.Parent != null && element.Parent.GetPlacement() == 0)
        {
            ShapeElement.ComputeOffset(element, out shapeOffsetX, out shapeOffsetY);
        }
        rect.X -= shapeOffsetX;
        rect.Y -= shapeOffsetY;
        ShapeGeometry2.DrawRotatedText(graphics, element, rect, element.GetText(), element.GetTextFrame(), element.GetFont(), element.GetTextColor(), element.GetHorizontalAlignment(), element.GetVerticalAlignment());
    }
}
