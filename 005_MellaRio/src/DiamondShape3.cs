/// <summary>
/// Draws a diamond whose four corners sit at the midpoints of the element's edges, and lays its
/// text into the central part of the content area. CreatePath supplies the outline. LayoutContent
/// sizes the text box, adjusts it for line width, alignment padding and margins, then draws the
/// text.
/// </summary>
internal class DiamondShape3 : ShapeElement {
    internal DiamondShape3(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[4];
        // Corners go top, right, bottom, left and are offset by originX/originY; bounds.X and
        // bounds.Y are not used.
        points[0] = new System.Drawing.PointF(bounds.Width / 2f + originX, originY);
        points[1] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height / 2f + originY);
        points[2] = new System.Drawing.PointF(bounds.Width / 2f + originX, bounds.Height + originY);
        points[3] = new System.Drawing.PointF(originX, bounds.Height / 2f + originY);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }
    internal override void LayoutContent() {
        // The text box is the middle 40% of the content bounds in each direction. For example,
        // content 100x50 at (0,0) gives the box (30, 15, 40, 20).
        float left = element.GetContentBounds().X + element.GetContentBounds().Width * 0.3f;
        float top = element.GetContentBounds().Y + element.GetContentBounds().Height * 0.3f;
        float width = element.GetContentBounds().Width * 0.4f;
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(left, top, width, element.GetContentBounds().Height * 0.4f);
        if (!element.GetLine().IsEmpty()) {
            // Each side shrinks by half the line width, so the box pulls in from the stroke.
            textBounds.Inflate(-(element.GetLine().GetWidth() / 2f), -(element.GetLine().GetWidth() / 2f));
        }
        float padding = ShapeGeometry2.GetFontPadding(element.GetFont());
        // Left alignments shift the box right by the font padding; right alignments trim the same
        // amount off its width.
        if (element.GetHorizontalAlignment() == ShapeKind2.Left) {
            textBounds.X += padding;
        } else if (element.GetHorizontalAlignment() == ShapeKind2.BottomLeft) {
            textBounds.X += padding;
        } else if (element.GetHorizontalAlignment() == ShapeKind2.Right) {
            textBounds.Width -= padding;
        } else if (element.GetHorizontalAlignment() == ShapeKind2.BottomRight) {
            textBounds.Width -= padding;
        }
        textBounds.X += (float)element.GetMargins().GetLeft();
        textBounds.Y += (float)element.GetMargins().GetTop();
        ShapeGeometry2.DrawRotatedText(graphics, element, textBounds, element.GetText(), element.GetTextFormat(), element.GetFont(), element.GetTextColor(), element.GetHorizontalAlignment(), element.GetVerticalAlignment());
    }
}
