/// <summary>
/// Draws a callout made of a rectangle, a leader line and a vertical accent bar, with a border that
/// can carry arrowheads. The constructor mirrors the canvas once for the context's flip mode. Draw
/// places the leader from the adjustment values and shifts the box so that a leader sticking out on
/// the negative side still fits. It then fills the box, strokes both lines and calls DrawOutline.
/// DrawOutline repeats the same placement math on its own, so the two methods must be kept in step
/// or the border will not line up with the fill.
/// </summary>
internal class AccentCalloutShape : ShapeBase2
{
    internal AccentCalloutShape(ShapeContext context, float offsetX, float offsetY, ShapeOptions options) : base(context, offsetX, offsetY, options)
    {
        // Each matrix maps the shape's bounds onto itself. With width W and height H, Both sends
        // (x, y) to (W - x, H - y), Vertical sends it to (x, H - y) and Horizontal sends it to (W
        // - x, y). Any other flip value leaves the canvas unchanged.
        switch (this.Context.Flip)
        {
            case FlipMode.Both:
                {
                    System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, this.Context.GetBounds().Width, this.Context.GetBounds().Height);
                    this.Canvas.ApplyTransform(matrix);
                    break;
                }
            case FlipMode.Vertical:
                {
                    System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, this.Context.GetBounds().Height);
                    this.Canvas.ApplyTransform(matrix2);
                    break;
                }
            case FlipMode.Horizontal:
                {
                    System.Drawing.Drawing2D.Matrix matrix3 = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, this.Context.GetBounds().Width, 0f);
                    this.Canvas.ApplyTransform(matrix3);
                    break;
                }
        }
    }

    internal override void Draw()
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        float left = this.Context.GetLeft();
        float top = this.Context.GetTop();
        float width = this.Context.GetWidth();
        float height = this.Context.GetHeight();
        float startX = 0f;
        float endX = 0f;
        float startY = 0f;
        float endY = 0f;
        // Adjustment values are in 1/100000 units of width or height, with y at index 0 and 2 and
        // x at index 1 and 3. Without all four adjustments the leader starts left of the box (x at -0.08333
        // of the width) and ends below it (y at 1.125 of the height).
        if (this.Context.Adjustments != null && this.Context.Adjustments.Values.Count > 3)
        {
            startX = System.Convert.ToSingle(this.Context.Adjustments.Values[1]) / 100000f * this.Context.GetWidth();
            endX = System.Convert.ToSingle(this.Context.Adjustments.Values[3]) / 100000f * this.Context.GetWidth();
            startY = System.Convert.ToSingle(this.Context.Adjustments.Values[0]) / 100000f * this.Context.GetHeight();
            endY = System.Convert.ToSingle(this.Context.Adjustments.Values[2]) / 100000f * this.Context.GetHeight();
        }
        else
        {
            startX = -0.08333f * this.Context.GetWidth();
            endX = -0.38333f * this.Context.GetWidth();
            startY = 0.1875f * this.Context.GetHeight();
            endY = 1.125f * this.Context.GetHeight();
        }
        // The leader's extent, taken so that min and max do not depend on which end lies further
        // out.
        float minX = (startX > endX) ? endX : startX;
        float maxX = (startX < endX) ? endX : startX;
        float minY = (startY > endY) ? endY : startY;
        float maxY = (startY < endY) ? endY : startY;
        float shiftX = 0f;
        float flippedShiftX = 0f;
        float shiftY = 0f;
        float flippedShiftY = 0f;
        // A leader reaching past the left or top edge gives a positive shift that moves the box
        // right or down by the overhang. With the defaults and width 120, startX is -10 and endX
        // is -46, so shiftX is 46: the box starts at left + 46 and the leader runs from left + 36
        // to left + 0.
        if (minX < 0f)
        {
            shiftX = -minX;
        }
        // Overhang past the right or bottom edge is kept apart, because it only matters once the
        // leader is mirrored below.
        if (maxX > width)
        {
            flippedShiftX = maxX - width;
        }
        if (maxY > height)
        {
            flippedShiftY = maxY - height;
        }
        if (minY < 0f)
        {
            shiftY = -minY;
        }
        // Mirroring maps x to width - x, so a point that stuck out past the right edge now lies at
        // negative x, and the shift switches to the right-side overhang to match. The vertical
        // case does the same with height.
        if (this.Context.IsFlippedHorizontally())
        {
            startX = -startX + width;
            endX = -endX + width;
            shiftX = flippedShiftX;
        }
        if (this.Context.IsFlippedVertically())
        {
            startY = -startY + height;
            endY = -endY + height;
            shiftY = flippedShiftY;
        }
        // The brush is built over the same shifted rectangle that gets filled, so a gradient spans
        // the box and not the leader.
        System.Drawing.RectangleF shapeBounds = new System.Drawing.RectangleF(left + shiftX, top + shiftY, width, height);
        System.Drawing.Drawing2D.GraphicsPath brushPath = new System.Drawing.Drawing2D.GraphicsPath();
        brushPath.AddRectangle(shapeBounds);
        System.Drawing.Brush brush = PathHelper.CreateBrush(this.Context.GetFill(), brushPath);
        System.Drawing.Pen pen = PathHelper.CreatePen(this.Context.GetLine());
        // An empty fill skips painting, but the lines and border are still drawn.
        if (!this.Context.GetFill().IsEmpty())
        {
            graphicsPath.AddRectangle(shapeBounds);
            this.Canvas.FillPath(brush, graphicsPath);
        }
        this.Canvas.DrawLine(pen, left + startX + shiftX, top + startY + shiftY, left + endX + shiftX, top + endY + shiftY);
        // The accent bar is a vertical line at the leader's start x that runs the full height of
        // the box.
        this.Canvas.DrawLine(pen, left + startX + shiftX, top + shiftY, left + startX + shiftX, top + height + shiftY);
        this.DrawOutline();
    }

    internal override void DrawOutline()
    {
        float left = this.Context.GetLeft();
        float top = this.Context.GetTop();
        float width = this.Context.GetWidth();
        float height = this.Context.GetHeight();
        float startX = 0f;
        float endX = 0f;
        float startY = 0f;
        float endY = 0f;
        if (this.Context.Adjustments != null && this.Context.Adjustments.Values.Count > 3)
        {
            startX = System.Convert.ToSingle(this.Context.Adjustments.Values[1]) / 100000f * this.Context.GetWidth();
            endX = System.Convert.ToSingle(this.Context.Adjustments.Values[3]) / 100000f * this.Context.GetWidth();
            startY = System.Convert.ToSingle(this.Context.Adjustments.Values[0]) / 100000f * this.Context.GetHeight();
            endY = System.Convert.ToSingle(this.Context.Adjustments.Values[2]) / 100000f * this.Context.GetHeight();
        }
        else
        {
            startX = -0.08333f * this.Context.GetWidth();
            endX = -0.38333f * this.Context.GetWidth();
            startY = 0.1875f * this.Context.GetHeight();
            endY = 1.125f * this.Context.GetHeight();
        }
        float minX = (startX > endX) ? endX : startX;
        float maxX = (startX < endX) ? endX : startX;
        float minY = (startY > endY) ? endY : startY;
        float maxY = (startY < endY) ? endY : startY;
        float shiftX = 0f;
        float flippedShiftX = 0f;
        float shiftY = 0f;
        float flippedShiftY = 0f;
        if (minX < 0f)
        {
            shiftX = -minX;
        }
        if (maxX > width)
        {
            flippedShiftX = maxX - width;
        }
        if (maxY > height)
        {
            flippedShiftY = maxY - height;
        }
        if (minY < 0f)
        {
            shiftY = -minY;
        }
        if (this.Context.IsFlippedHorizontally())
        {
            startX = -startX + width;
            endX = -endX + width;
            shiftX = flippedShiftX;
        }
        if (this.Context.IsFlippedVertically())
        {
            startY = -startY + height;
            endY = -endY + height;
            shiftY = flippedShiftY;
        }
        // Placement matches Draw. The rectangle is then pulled in by half the line width on each
        // side, so a stroke centred on the edge stays within the box.
        System.Drawing.RectangleF outline = new System.Drawing.RectangleF(left + shiftX, top + shiftY, width, height);
        if (!this.Context.GetLine().IsNone())
        {
            outline.Inflate(-(this.Context.GetLine().GetWidth() / 2f), -(this.Context.GetLine().GetWidth() / 2f));
        }
        float arrowLength = PathHelper.GetArrowLength(this.Context.GetArrowStyle());
        // This leaves room for an arrowhead. Left and LeftAlt move the rectangle right by the
        // arrow length without narrowing it, None and Right narrow it from the right, and other
        // kinds keep it as is.
        if (this.Context.GetKind() == ShapeKind2.Left || this.Context.GetKind() == ShapeKind2.LeftAlt)
        {
            outline.X += arrowLength;
        }
        else if (this.Context.GetKind() == ShapeKind2.None || this.Context.GetKind() == ShapeKind2.Right)
        {
            outline.Width -= arrowLength;
        }
        PathHelper.DrawBorder(this.Canvas, this.Context, outline, this.Context.GetOutlinePath(), this.Context.GetOutlineFormat(), this.Context.GetArrowStyle(), this.Context.GetArrowSize(), this.Context.GetKind(), this.Context.GetArrowOptions());
    }
}
