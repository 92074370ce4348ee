/// <summary>
/// Builds a hexagon with flat top and bottom edges and points at mid height on the left and right,
/// then lays text into the band between the slanted sides. CreatePath stores the horizontal inset
/// in a field that LayoutContent reads. The path must therefore be created before the content is
/// laid out.
/// </summary>
internal class HexagonShape2 : ShapeElement {
    /// <summary>
    /// Horizontal distance from each side to the start of the flat edges. It is set only by
    /// CreatePath and is zero until CreatePath runs.
    /// </summary>
    private float inset;
    internal HexagonShape2(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        if (element.Adjustments == null) {
            // The default inset is 24% of the shorter side. With an adjustment value v it is
            // min(width, height) * v / 100000, e.g. 60 * 25000 / 100000 = 15 for a 100x60 box.
            inset = System.Math.Min(bounds.Width, bounds.Height) * 0.24f;
        } else if (element.Adjustments.Values.Count <= 0) {
            inset = System.Math.Min(bounds.Width, bounds.Height) * 0.24f;
        } else {
            inset = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
        }
        // A zero or negative inset gives a plain rectangle built from bounds as passed, including
        // its own X and Y.
        if (inset <= 0f) {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        System.Drawing.PointF[] points = new System.Drawing.PointF[6];
        points[0] = new System.Drawing.PointF(inset + originX, originY);
        points[1] = new System.Drawing.PointF(bounds.Width - inset + originX, originY);
        points[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height / 2f + originY);
        points[3] = new System.Drawing.PointF(bounds.Width - inset + originX, bounds.Height + originY);
        points[4] = new System.Drawing.PointF(inset + originX, bounds.Height + originY);
        points[5] = new System.Drawing.PointF(originX, bounds.Height / 2f + originY);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[0]);
        path.CloseFigure();
        return path;
    }
    internal override void LayoutContent() {
        System.Drawing.RectangleF textBounds = element.GetBounds();
        if (!element.GetLine().IsEmpty()) {
            textBounds.Inflate(-(element.GetLine().GetWidth() / 2f), -(element.GetLine().GetWidth() / 2f));
        }
        float padding = ShapeGeometry2.GetFontPadding(element.GetFont());
        if (element.GetHorizontalAlignment() == ShapeKind2.Left) {
            textBounds.X += padding;
        } else if (element.GetHorizontalAlignment() == ShapeKind2.BottomLeft) {
            textBounds.X += padding;
        } else if (element.GetHorizontalAlignment() == ShapeKind2.Right) {
            textBounds.Width -= padding;
        } else if (element.GetHorizontalAlignment() == ShapeKind2.BottomRight) {
            textBounds.Width -= padding;
        }
        // The inset is removed from both sides so text stays within the flat edges. For example,
        // width 100 with inset 14.4 leaves 71.2 before padding.
        textBounds.X += (float)element.GetMargins().GetLeft() + inset;
        textBounds.Y += (float)element.GetMargins().GetTop();
        textBounds.Width -= inset * 2f;
        // A box shorter than one font line grows to the font height around the same centre. For
        // example, height 10 with font 16 moves Y up by 3.
        if (textBounds.Height < element.GetFont().Height) {
            float offset = (element.GetFont().Height - textBounds.Height) / 2f;
            textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, (float)element.GetFont().Height);
        }
        ShapeGeometry2.DrawRotatedText(graphics, element, textBounds, element.GetText(), element.GetTextFormat(), element.GetFont(), element.GetTextColor(), element.GetHorizontalAlignment(), element.GetVerticalAlignment());
    }
}
