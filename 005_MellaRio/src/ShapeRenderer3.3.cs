/// <summary>
/// Draws a text shape's rectangular frame and then its text. LayoutShape calls DrawFrame first and
/// passes the element as the style. It then builds the text box from the element's bounds in steps
/// (line weight, font height, alignment padding, text offset, rotation) and passes it to
/// ShapeGeometry2.DrawRotatedText. When the element is rotated and RotateWithShape is set, the
/// frame and the text box each go through the same corner rotation.
/// </summary>
internal class TextFramePainter : ShapeElement
{
    internal TextFramePainter(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
    }

    private void DrawFrame(RenderContext context, ShapeStyle3 style)
    {
        var bounds = element.GetBounds();
        var rotated = false;
        // When rotation applies, the four corners are turned about the box centre. The box then
        // becomes the one spanned by the points from FindTopLeftPoint and FindBottomRightPoint,
        // and rotated makes the outline use that box.
        if (element.GetRotation() != 0 && element.RotateWithShape)
        {
            var centerX = bounds.X + bounds.Width / 2f;
            var centerY = bounds.Y + bounds.Height / 2f;
            var value = new System.Drawing.PointF[4]
            {
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X, bounds.Y), new System.Drawing.PointF(centerX, centerY)),
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y), new System.Drawing.PointF(centerX, centerY)),
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY)),
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY))
            };
            var min = ShapeRenderer5.FindTopLeftPoint(value);
            var max = ShapeRenderer5.FindBottomRightPoint(value);
            bounds = new System.Drawing.RectangleF(min.X, min.Y, max.X - min.X, max.Y - min.Y);
            rotated = true;
        }
        // The brush is built over style.GetBounds() but fills the possibly rotated bounds.
        if (!style.GetFill().IsEmpty())
        {
            var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(style.GetBounds());
            context.FillRectangle(ShapeGeometry2.CreatePathBrush(style.GetFill(), graphicsPath), bounds);
        }
        if (style.GetLine().IsEmpty())
        {
            return;
        }
        // Arrow ends are saved and set to None so the pen draws the rectangle without arrow caps,
        // and they are restored at the end. An exception before that point leaves both ends at
        // None.
        var beginArrow = style.GetLine().GetBeginArrow();
        var endArrow = style.GetLine().GetEndArrow();
        style.GetLine().SetBeginArrow(EdgeKind.None);
        style.GetLine().SetEndArrow(EdgeKind.None);
        var pen = ShapeGeometry2.CreatePen(style.GetLine());
        // Unrotated frames take their corner from GetFrameBounds() at weights up to 1 and from
        // GetLeft and GetTop above that; rotated frames use the computed box in both branches.
        if (style.GetLine().GetWeight() <= 1f)
        {
            if (rotated)
            {
                context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            else
            {
                context.DrawRectangle(pen, style.GetFrameBounds().X, style.GetFrameBounds().Y, style.GetWidth(), style.GetHeight());
            }
        }
        else
        {
            if (rotated)
            {
                context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            else
            {
                context.DrawRectangle(pen, style.GetLeft(), style.GetTop(), style.GetWidth(), style.GetHeight());
            }
        }
        style.GetLine().SetBeginArrow(beginArrow);
        style.GetLine().SetEndArrow(endArrow);
    }

    internal override void LayoutShape()
    {
        DrawFrame(graphics, element);
        var bounds = element.GetBounds();
        if (!element.GetLine().IsEmpty())
        {
            // Steps each edge in by half the line weight so text stays inside the stroke: a weight
            // of 2 moves each edge in by 1.
            bounds.Inflate((0f - element.GetLine().GetWeight()) / 2f, (0f - element.GetLine().GetWeight()) / 2f);
        }
        // A box shorter than one font line grows about its middle: height 10 with font height 16
        // gives a shift of 3, so Y moves up 3 and the height becomes 16.
        if (bounds.Height < element.GetFont().Height)
        {
            var shift = (element.GetFont().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, element.GetFont().Height);
        }
        var padding = ShapeGeometry2.GetFontPadding(element.GetFont());
        // Left and justified text moves the box right by the padding without narrowing it. General
        // and right text narrows the box from the right, and other alignments leave it unchanged.
        if (element.GetHorizontalAlignment() == ShapeKind2.Left || element.GetHorizontalAlignment() == ShapeKind2.Justify)
        {
            bounds.X += padding;
        }
        else if (element.GetHorizontalAlignment() == ShapeKind2.General || element.GetHorizontalAlignment() == ShapeKind2.Right)
        {
            bounds.Width -= padding;
        }
        bounds.X += (float)element.GetTextOffset().GetX();
        bounds.Y += (float)element.GetTextOffset().GetY();
        // Applies the same rotation as DrawFrame, about the centre of the padded and offset text
        // box.
        if (element.GetRotation() != 0 && element.RotateWithShape)
        {
            var centerX = bounds.X + bounds.Width / 2f;
            var centerY = bounds.Y + bounds.Height / 2f;
            var value = new System.Drawing.PointF[4]
            {
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X, bounds.Y), new System.Drawing.PointF(centerX, centerY)),
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y), new System.Drawing.PointF(centerX, centerY)),
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY)),
                ShapeRenderer5.RotatePointAround((float)element.GetRotation(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY))
            };
            var min = ShapeRenderer5.FindTopLeftPoint(value);
            var max = ShapeRenderer5.FindBottomRightPoint(value);
            bounds = new System.Drawing.RectangleF(min.X, min.Y, max.X - min.X, max.Y - min.Y);
        }
        ShapeGeometry2.DrawRotatedText(graphics, element, bounds, element.GetText(), element.GetTextOptions(), element.GetFont(), element.GetFontColor(), element.GetHorizontalAlignment(), element.GetVerticalAlignment());
    }
}
