/// <summary>
/// Draws a rectangle with two strokes: one from a start point to an end point, and one vertical at
/// the start X. The points come from four adjust values or fixed defaults, and they may lie outside
/// the rectangle. At construction the canvas transform is multiplied by a mirror matrix chosen by
/// FlipMode. Render and RenderDecorations each rebuild the same points and shift, so the strokes,
/// fill and text box stay aligned, and a change to that computation must be made in both. Render
/// ends by calling RenderDecorations, which fits the text box inside the shifted rectangle and
/// draws the text.
/// </summary>
internal class FlipTransformShape : ShapeBase
{
    internal FlipTransformShape(RenderContext context, float left, float top, ShapeStyle2 style)
        : base(context, left, top, style)
    {
        System.Drawing.Drawing2D.Matrix verticalFlip;
        System.Drawing.Drawing2D.Matrix bothFlip;
        System.Drawing.Drawing2D.Matrix horizontalFlip;
        // Each case mirrors within the shape bounds: mode 3 maps (x, y) to (W - x, H - y), mode 2
        // to (x, H - y) and mode 4 to (W - x, y). With W 100 and H 50, mode 3 sends (10, 5) to
        // (90, 45). Any other mode leaves the transform unchanged.
        switch (ShapeModel.FlipMode)
        {
        case 3:
            bothFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, ShapeModel.GetBounds().Width, ShapeModel.GetBounds().Height);
            Canvas.MultiplyTransform(bothFlip);
            break;
        case 2:
            System.Drawing.RectangleF bounds = ShapeModel.GetBounds();
            verticalFlip = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, bounds.Height);
            Canvas.MultiplyTransform(verticalFlip);
            break;
        case 4:
            horizontalFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, ShapeModel.GetBounds().Width, 0f);
            Canvas.MultiplyTransform(horizontalFlip);
            break;
        default:
            return;
        }
    }

    internal override void Render()
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        float x = ShapeModel.GetX();
        float y = ShapeModel.GetY();
        float width = ShapeModel.GetWidth();
        float height = ShapeModel.GetHeight();
        float startX;
        float endX;
        float startY;
        float endY;
        // Adjust values are read as fractions of 100000, with index 1 and 3 along X and 0 and 2
        // along Y; a list with fewer than four entries uses the defaults.
        if (ShapeModel.Geometry != null && ShapeModel.Geometry.AdjustValues.Count > 3)
        {
            startX = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[1]) / 100000f * ShapeModel.GetWidth();
            endX = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[3]) / 100000f * ShapeModel.GetWidth();
            startY = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[0]) / 100000f * ShapeModel.GetHeight();
            endY = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[2]) / 100000f * ShapeModel.GetHeight();
        }
        else
        {
            startX = -0.08333f * ShapeModel.GetWidth();
            endX = -0.38333f * ShapeModel.GetWidth();
            startY = 0.1875f * ShapeModel.GetHeight();
            endY = 1.125f * ShapeModel.GetHeight();
        }
        // Taking the min and max lets the shift work whichever of the two points lies further out.
        float minX = startX > endX ? endX : startX;
        float maxX = startX < endX ? endX : startX;
        float minY = startY > endY ? endY : startY;
        float maxY = startY < endY ? endY : startY;
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        // A point left of or above the rectangle gives a shift that moves the whole drawing right
        // or down by that amount; overflow past the right or bottom is kept only for the flipped
        // case. With the defaults, width 120 and height 80, startX is about -10 and endX about
        // -46, so offsetX is about 46, while startY 15 and endY 90 give offsetY 0 and overflowY
        // 10.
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
        // Mirroring swaps which side sticks out, so the shift becomes the old overflow. Flipped
        // vertically, the example's startY 15 and endY 90 become 65 and -10, and offsetY becomes
        // 10, which moves -10 down to 0.
        if (ShapeModel.IsFlippedHorizontally())
        {
            startX = -startX + width;
            endX = -endX + width;
            offsetX = overflowX;
        }
        if (ShapeModel.IsFlippedVertically())
        {
            startY = -startY + height;
            endY = -endY + height;
            offsetY = overflowY;
        }
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x + offsetX, y + offsetY, width, height);
        System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
        fillPath.AddRectangle(bounds);
        System.Drawing.Brush brush = DrawingHelper2.CreateBrush(ShapeModel.GetFill(), fillPath);
        System.Drawing.Pen pen = DrawingHelper2.CreatePen(ShapeModel.GetLine());
        if (!ShapeModel.GetFill().IsNoFill())
        {
            path.AddRectangle(bounds);
            Canvas.FillPath(brush, path);
        }
        // The first stroke joins the start and end points; the second runs the full height of the
        // shifted rectangle at the start X.
        Canvas.DrawLine(pen, x + startX + offsetX, y + startY + offsetY, x + endX + offsetX, y + endY + offsetY);
        Canvas.DrawLine(pen, x + startX + offsetX, y + offsetY, x + startX + offsetX, y + height + offsetY);
        RenderDecorations();
    }

    internal override void RenderDecorations()
    {
        float x = ShapeModel.GetX();
        float y = ShapeModel.GetY();
        float width = ShapeModel.GetWidth();
        float height = ShapeModel.GetHeight();
        float startX;
        float endX;
        float startY;
        float endY;
        // The points and shift are worked out exactly as in Render, so the text box lines up with
        // the drawn rectangle.
        if (ShapeModel.Geometry != null && ShapeModel.Geometry.AdjustValues.Count > 3)
        {
            startX = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[1]) / 100000f * ShapeModel.GetWidth();
            endX = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[3]) / 100000f * ShapeModel.GetWidth();
            startY = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[0]) / 100000f * ShapeModel.GetHeight();
            endY = System.Convert.ToSingle(ShapeModel.Geometry.AdjustValues[2]) / 100000f * ShapeModel.GetHeight();
        }
        else
        {
            startX = -0.08333f * ShapeModel.GetWidth();
            endX = -0.38333f * ShapeModel.GetWidth();
            startY = 0.1875f * ShapeModel.GetHeight();
            endY = 1.125f * ShapeModel.GetHeight();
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
        if (ShapeModel.IsFlippedHorizontally())
        {
            startX = -startX + width;
            endX = -endX + width;
            offsetX = overflowX;
        }
        if (ShapeModel.IsFlippedVertically())
        {
            startY = -startY + height;
            endY = -endY + height;
            offsetY = overflowY;
        }
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(x + offsetX, y + offsetY, width, height);
        // Shrinking each side by half the line width keeps the text inside the stroke; a 4-unit
        // line takes 2 off every edge, so width 120 becomes 116.
        if (!ShapeModel.GetLine().IsNoLine())
        {
            textBounds.Inflate(-(ShapeModel.GetLine().GetWidth() / 2f), -(ShapeModel.GetLine().GetWidth() / 2f));
        }
        float borderWidth = DrawingHelper2.GetBorderWidth(ShapeModel.GetTextBorder());
        // Accent kinds move the box right by the border width while keeping its width, so its
        // right edge also moves out by that amount. Kind 0 and BorderCallout instead narrow the
        // box by the border width from the right.
        if (ShapeModel.GetShapeKind() == ShapeKind2.AccentCallout || ShapeModel.GetShapeKind() == ShapeKind2.AccentBorderCallout)
        {
            textBounds.X += borderWidth;
        }
        else if (ShapeModel.GetShapeKind() == 0 || ShapeModel.GetShapeKind() == ShapeKind2.BorderCallout)
        {
            textBounds.Width -= borderWidth;
        }
        float textOffsetX = 0f;
        float textOffsetY = 0f;
        // Offsets are applied only when there is a text frame with anchor 0; otherwise they stay
        // zero and the subtraction below leaves the box as it is.
        if (ShapeModel.TextFrame != null && ShapeModel.TextFrame.GetAnchor() == 0)
        {
            ShapeBase.GetTextOffsets(ShapeModel, out textOffsetX, out textOffsetY);
        }
        textBounds.X -= textOffsetX;
        textBounds.Y -= textOffsetY;
        DrawingHelper2.DrawShapeText(Canvas, ShapeModel, textBounds, ShapeModel.GetTextBody(), ShapeModel.GetTextFormat(), ShapeModel.GetTextBorder(), ShapeModel.GetTextMargins(), ShapeModel.GetShapeKind(), ShapeModel.GetTextRotation());
    }
}
