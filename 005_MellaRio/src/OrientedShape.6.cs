/// <summary>
/// Lays out a rectangle with a three-segment polyline through four adjustable points, which may lie
/// outside the rectangle. The constructor first applies a mirroring transform to the canvas
/// according to FlipMode. CreateOutline and Render derive the same four points and offsets, and
/// shift the rectangle so that points left of or above it still land at or after the given left and
/// top. CreateOutline turns the result into a path, while Render uses only the shifted rectangle to
/// place text. Smaller and Larger give the minimum and maximum used for the shift.
/// </summary>
internal class OrientedShape : ShapeBase {
    internal OrientedShape(RenderContext context, float x, float y, ShapeData data) : base(context, x, y, data) {
        // Mode 3 maps (x, y) to (width - x, height - y) within the bounds' size, mode 2 flips only
        // y, and mode 4 flips only x. Any other mode leaves the transform alone. MultiplyTransform
        // combines with the canvas's current transform, so the change applies to everything drawn
        // on it afterward.
        switch (ShapeContext.FlipMode) {
        case 3:
            GraphicsCanvas.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, ShapeContext.GetBounds().Width, ShapeContext.GetBounds().Height));
            break;
        case 2:
            GraphicsCanvas.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, ShapeContext.GetBounds().Height));
            break;
        case 4:
            GraphicsCanvas.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, ShapeContext.GetBounds().Width, 0f));
            break;
        }
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float x1, y1, x2, y2, x3, y3, x4, y4;
        // Adjustment values are read in pairs, y before x, in units of 1/100000 of the shape size;
        // the branch is taken only with at least eight entries. For example 50000 on a
        // 200-wide shape gives x = 100.
        if (ShapeContext.Adjustments != null && ShapeContext.Adjustments.Values.Count > 7) {
            x1 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[1]) / 100000f * ShapeContext.GetWidth();
            y1 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 100000f * ShapeContext.GetHeight();
            x2 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[3]) / 100000f * ShapeContext.GetWidth();
            y2 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[2]) / 100000f * ShapeContext.GetHeight();
            x3 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[5]) / 100000f * ShapeContext.GetWidth();
            y3 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[4]) / 100000f * ShapeContext.GetHeight();
            x4 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[7]) / 100000f * ShapeContext.GetWidth();
            y4 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[6]) / 100000f * ShapeContext.GetHeight();
        } else {
            // The defaults put the points left of the rectangle, with the last one below it. For a
            // 120 by 80 shape: x1 ≈ -10, x2 = x3 ≈ -20, x4 ≈ -10.7, y1 = y2 = 15, y3 = 80, y4 ≈
            // 90.4.
            x1 = -0.08333f * ShapeContext.GetWidth();
            y1 = 0.1875f * ShapeContext.GetHeight();
            x2 = -0.16667f * ShapeContext.GetWidth();
            y2 = 0.1875f * ShapeContext.GetHeight();
            x3 = -0.16667f * ShapeContext.GetWidth();
            y3 = 1f * ShapeContext.GetHeight();
            x4 = -0.08918f * ShapeContext.GetWidth();
            y4 = 1.12963f * ShapeContext.GetHeight();
        }
        // The points are scaled by ShapeContext's width and height, while the comparisons below
        // use the size of the bounds argument. The offsets track spill left of and above zero, and
        // the overflows track spill past the right and bottom.
        float minX = Smaller(x4, Smaller(x3, Smaller(x1, x2)));
        float maxX = Larger(x4, Larger(x3, Larger(x1, x2)));
        float minY = Smaller(y4, Smaller(y3, Smaller(y1, y2)));
        float maxY = Larger(y4, Larger(y3, Larger(y1, y2)));
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        // With the default 120 by 80 points, minX ≈ -20 gives offsetX ≈ 20. maxY ≈ 90.4 gives
        // overflowY ≈ 10.4. offsetY stays 0 because minY is 15.
        if (minX < 0f) {
            offsetX = -minX;
        }
        if (maxX > width) {
            overflowX = maxX - width;
        }
        if (maxY > height) {
            overflowY = maxY - height;
        }
        if (minY < 0f) {
            offsetY = -minY;
        }
        // Mirroring x to width - x turns a spill past the right edge into a spill of the same size
        // left of zero, so the shift switches to overflowX. In the default case, the points move
        // to about 130 to 140 and overflowX is 0, which leaves the rectangle unshifted.
        if (ShapeContext.IsFlippedHorizontally()) {
            x1 = -x1 + width;
            x2 = -x2 + width;
            x3 = -x3 + width;
            x4 = -x4 + width;
            offsetX = overflowX;
        }
        if (ShapeContext.IsFlippedVertically()) {
            y1 = -y1 + height;
            y2 = -y2 + height;
            y3 = -y3 + height;
            y4 = -y4 + height;
            offsetY = overflowY;
        }
        // The rectangle keeps its size and moves by the offsets. Every point gets the same shift,
        // so their position relative to it is preserved.
        System.Drawing.RectangleF box = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
        path.AddRectangle(box);
        path.AddLine(left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
        // StartFigure between segments keeps each line in its own open figure instead of joining
        // them into one.
        path.StartFigure();
        path.AddLine(left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
        path.StartFigure();
        path.AddLine(left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
        path.StartFigure();
        // Full-height vertical line at x1, which uses the rectangle's top and bottom rather than
        // y1.
        path.AddLine(left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
        return path;
    }
    internal override void Render() {
        float left = ShapeContext.GetLeft();
        float top = ShapeContext.GetTop();
        float width = ShapeContext.GetWidth();
        float height = ShapeContext.GetHeight();
        float x1, y1, x2, y2, x3, y3, x4, y4;
        // Same points and offsets as CreateOutline, but the points are never mirrored here,
        // because only the offsets affect the text box.
        if (ShapeContext.Adjustments != null && ShapeContext.Adjustments.Values.Count > 7) {
            x1 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[1]) / 100000f * ShapeContext.GetWidth();
            y1 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 100000f * ShapeContext.GetHeight();
            x2 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[3]) / 100000f * ShapeContext.GetWidth();
            y2 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[2]) / 100000f * ShapeContext.GetHeight();
            x3 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[5]) / 100000f * ShapeContext.GetWidth();
            y3 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[4]) / 100000f * ShapeContext.GetHeight();
            x4 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[7]) / 100000f * ShapeContext.GetWidth();
            y4 = System.Convert.ToSingle(ShapeContext.Adjustments.Values[6]) / 100000f * ShapeContext.GetHeight();
        } else {
            x1 = -0.08333f * ShapeContext.GetWidth();
            y1 = 0.1875f * ShapeContext.GetHeight();
            x2 = -0.16667f * ShapeContext.GetWidth();
            y2 = 0.1875f * ShapeContext.GetHeight();
            x3 = -0.16667f * ShapeContext.GetWidth();
            y3 = 1f * ShapeContext.GetHeight();
            x4 = -0.08918f * ShapeContext.GetWidth();
            y4 = 1.12963f * ShapeContext.GetHeight();
        }
        float minX = Smaller(x4, Smaller(x3, Smaller(x1, x2)));
        float maxX = Larger(x4, Larger(x3, Larger(x1, x2)));
        float minY = Smaller(y4, Smaller(y3, Smaller(y1, y2)));
        float maxY = Larger(y4, Larger(y3, Larger(y1, y2)));
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f) {
            offsetX = -minX;
        }
        if (maxX > width) {
            overflowX = maxX - width;
        }
        if (maxY > height) {
            overflowY = maxY - height;
        }
        if (minY < 0f) {
            offsetY = -minY;
        }
        if (ShapeContext.IsFlippedHorizontally()) {
            offsetX = overflowX;
        }
        if (ShapeContext.IsFlippedVertically()) {
            offsetY = overflowY;
        }
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
        if (!ShapeContext.GetLine().IsNone()) {
            // Shrinks each side by half the line width. For example, a 4-wide line turns a
            // 120-wide box into 116 and moves its left edge right by 2.
            textBounds.Inflate(-(ShapeContext.GetLine().GetWidth() / 2f), -(ShapeContext.GetLine().GetWidth() / 2f));
        }
        float indent = BrushFactory2.GetTextIndent(ShapeContext.GetTextFormat());
        // Start or Both moves the box right by the indent and keeps its width. None or End takes
        // the indent off the width. Any other arrow kind leaves the box as is.
        if (ShapeContext.GetArrowKind() == ArrowKind.Start || ShapeContext.GetArrowKind() == ArrowKind.Both) {
            textBounds.X += indent;
        } else if (ShapeContext.GetArrowKind() == ArrowKind.None || ShapeContext.GetArrowKind() == ArrowKind.End) {
            textBounds.Width -= indent;
        }
        BrushFactory2.DrawText(GraphicsCanvas, ShapeContext, textBounds, ShapeContext.GetTextContent(), ShapeContext.GetTextFont(), ShapeContext.GetTextFormat(), ShapeContext.GetTextAlignment(), ShapeContext.GetArrowKind(), ShapeContext.GetTextRotation());
    }
    /// <summary>
    /// Returns first on ties and whenever either value is NaN, since the comparison is then false.
    /// </summary>
    private static float Smaller(float first, float second) {
        return first > second ? second : first;
    }
    /// <summary>
    /// Same rule as Smaller: first is returned on ties and whenever either value is NaN.
    /// </summary>
    private static float Larger(float first, float second) {
        return first < second ? second : first;
    }
}
