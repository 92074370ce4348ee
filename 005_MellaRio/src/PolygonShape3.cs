/// <summary>
/// Draws a bevelled rectangle directly rather than through a path: four trapezoid faces around an
/// inner rectangle. All faces are filled with one brush and outlined with one pen. Anti-aliasing is
/// switched on for the drawing, and the previous smoothing mode is restored after the base text
/// layout runs.
/// </summary>
internal class PolygonShape3 : ShapeElement {
    internal PolygonShape3(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) {
    }
    internal override void Draw() {
        System.Drawing.Drawing2D.SmoothingMode previousMode = graphics.GetSmoothingMode();
        graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        float left = originX;
        float top = originY;
        float width = element.GetBounds().Width;
        float height = element.GetBounds().Height;
        float bevel;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
        boundsPath.AddRectangle(bounds);
        // The brush is built from the whole bounding rectangle and reused for every face, so no
        // face gets a brush fitted to its own shape.
        System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), boundsPath);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        // The bevel is a fraction of both width and height, with a default of 0.14; an adjustment
        // of 25000 gives 0.25.
        if (element.Adjustments == null) {
            bevel = 0.14f;
        } else if (element.Adjustments.Values.Count <= 0) {
            bevel = 0.14f;
        } else {
            bevel = System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
        }
        System.Drawing.PointF topLeft = new System.Drawing.PointF(left, top);
        System.Drawing.PointF topRight = new System.Drawing.PointF(left + width, top);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(left + width, top + height);
        System.Drawing.PointF bottomLeft = new System.Drawing.PointF(left, top + height);
        // Inner corners sit bevel * size in from each outer corner. For example, 100x50 with bevel
        // 0.14 puts the inner top-left at (14, 7) from the origin.
        System.Drawing.PointF innerTopLeft = new System.Drawing.PointF(left + bevel * width, top + bevel * height);
        System.Drawing.PointF innerTopRight = new System.Drawing.PointF(left + (1f - bevel) * width, top + bevel * height);
        System.Drawing.PointF innerBottomRight = new System.Drawing.PointF(left + (1f - bevel) * width, top + (1f - bevel) * height);
        System.Drawing.PointF innerBottomLeft = new System.Drawing.PointF(left + bevel * width, top + (1f - bevel) * height);
        // Each face lists its outer edge, then the matching inner edge in reverse, so the four
        // points form a simple quadrilateral.
        System.Drawing.PointF[] topFace = new System.Drawing.PointF[] { topLeft, topRight, innerTopRight, innerTopLeft };
        System.Drawing.PointF[] rightFace = new System.Drawing.PointF[] { topRight, bottomRight, innerBottomRight, innerTopRight };
        System.Drawing.PointF[] bottomFace = new System.Drawing.PointF[] { bottomRight, bottomLeft, innerBottomLeft, innerBottomRight };
        System.Drawing.PointF[] leftFace = new System.Drawing.PointF[] { bottomLeft, topLeft, innerTopLeft, innerBottomLeft };
        System.Drawing.PointF[] centerFace = new System.Drawing.PointF[] { innerTopLeft, innerTopRight, innerBottomRight, innerBottomLeft };
        // Fills run before outlines so the strokes are drawn over the filled faces.
        if (!element.GetFill().IsEmpty()) {
            graphics.FillPolygon(brush, topFace);
            graphics.FillPolygon(brush, rightFace);
            graphics.FillPolygon(brush, bottomFace);
            graphics.FillPolygon(brush, leftFace);
            graphics.FillPolygon(brush, centerFace);
        }
        if (!element.GetLine().IsEmpty()) {
            graphics.DrawPolygon(pen, topFace);
            graphics.DrawPolygon(pen, rightFace);
            graphics.DrawPolygon(pen, bottomFace);
            graphics.DrawPolygon(pen, leftFace);
            graphics.DrawPolygon(pen, centerFace);
        }
        base.LayoutContent();
        graphics.SetSmoothingMode(previousMode);
    }
}
