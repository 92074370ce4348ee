/// <summary>
/// Draws a brace-like outline from quarter-ellipse arcs at top and bottom, two vertical lines at
/// the horizontal centre, and two arcs meeting in a point at the middle height. The arc radius and
/// the height of that point come from the shape's adjustments or from defaults. The fill is one
/// closed path, and the stroke is drawn piece by piece. FlipMode 1 or 2 puts the point on the right
/// edge, 3 or 4 mirrors it to the left edge, and any other mode draws no geometry. Smoothing is set
/// to antialiasing for the drawing and for base.Render, then put back.
/// </summary>
internal class BraceShape : ShapeBase {
    internal BraceShape(RenderContext context, float x, float y, ShapeData data) : base(context, x, y, data) {
    }
    internal override void DrawShape() {
        float left = PositionX;
        float top = PositionY;
        System.Drawing.RectangleF frame = ShapeContext.GetFrame();
        float width = frame.Width;
        System.Drawing.RectangleF frameForHeight = ShapeContext.GetFrame();
        float height = frameForHeight.Height;
        // Saved so the caller's mode can be restored after everything, including base.Render, has
        // been drawn.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = GraphicsCanvas.GetSmoothingMode();
        GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = BrushFactory2.CreatePen(ShapeContext.GetLine());
        float radius;
        float middle;
        // The second adjustment is in 1/100000 of the height: 50000 on a 120-high shape puts the
        // middle point at 60. Without a second entry, the middle sits at half the height.
        if (ShapeContext.Adjustments != null && ShapeContext.Adjustments.Values.Count > 0) {
            radius = height * System.Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 209999.98f;
            middle = ShapeContext.Adjustments.Values.Count > 1 ? height * System.Convert.ToSingle(ShapeContext.Adjustments.Values[1]) / 100000f : 3f * height / 6f;
        } else {
            // Defaults: a 140-high shape gets radius 4 and middle 70.
            radius = height / 35f;
            middle = 3f * height / 6f;
        }
        switch (ShapeContext.FlipMode) {
        case 1:
        case 2:
            if (!ShapeContext.GetFill().IsNone()) {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                // The top arc runs from (left, top) to (left + width/2, top + radius), and the two
                // middle arcs meet at (left + width, top + middle), which puts the point on the
                // right edge.
                path.AddArc(left - width / 2f, top, width, 2f * radius, 270f, 90f);
                path.AddLine(left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
                path.AddArc(left + width / 2f, top + middle - 2f * radius, width, 2f * radius, 180f, -90f);
                path.AddArc(left + width / 2f, top + middle, width, 2f * radius, 270f, -90f);
                path.AddLine(left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
                path.AddArc(left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
                // Closing joins the bottom end (left, top + height) back to the start (left, top),
                // so the filled area has a straight edge at x = left.
                path.CloseFigure();
                System.Drawing.Brush brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), path);
                GraphicsCanvas.FillPath(brush, path);
            }
            if (!ShapeContext.GetLine().IsNone()) {
                // Arcs and lines are stroked separately instead of drawing the path, so the
                // closing edge used for the fill gets no line.
                GraphicsCanvas.DrawArc(pen, left - width / 2f, top, width, 2f * radius, 270f, 90f);
                GraphicsCanvas.DrawArc(pen, left + width / 2f, top + middle - 2f * radius, width, 2f * radius, 180f, -90f);
                GraphicsCanvas.DrawArc(pen, left + width / 2f, top + middle, width, 2f * radius, 270f, -90f);
                GraphicsCanvas.DrawArc(pen, left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
                GraphicsCanvas.DrawLine(pen, left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
                GraphicsCanvas.DrawLine(pen, left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
            }
            break;
        case 3:
        case 4:
            if (!ShapeContext.GetFill().IsNone()) {
                System.Drawing.Drawing2D.GraphicsPath mirroredPath = new System.Drawing.Drawing2D.GraphicsPath();
                // Mirror of the other path: the ends lie at x = left + width, the arcs meet at
                // (left, top + middle), and closing makes the straight edge at x = left + width.
                mirroredPath.AddArc(left + width / 2f, top, width, 2f * radius, 270f, -90f);
                mirroredPath.AddLine(left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
                mirroredPath.AddArc(left - width / 2f, top + middle - 2f * radius, width, 2f * radius, 0f, 90f);
                mirroredPath.AddArc(left - width / 2f, top + middle, width, 2f * radius, 270f, 90f);
                mirroredPath.AddLine(left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
                mirroredPath.AddArc(left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
                mirroredPath.CloseFigure();
                System.Drawing.Brush mirroredBrush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), mirroredPath);
                GraphicsCanvas.FillPath(mirroredBrush, mirroredPath);
            }
            if (!ShapeContext.GetLine().IsNone()) {
                GraphicsCanvas.DrawArc(pen, left + width / 2f, top, width, 2f * radius, 270f, -90f);
                GraphicsCanvas.DrawArc(pen, left - width / 2f, top + middle - 2f * radius, width, 2f * radius, 0f, 90f);
                GraphicsCanvas.DrawArc(pen, left - width / 2f, top + middle, width, 2f * radius, 270f, 90f);
                GraphicsCanvas.DrawArc(pen, left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
                GraphicsCanvas.DrawLine(pen, left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
                GraphicsCanvas.DrawLine(pen, left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
            }
            break;
        }
        base.Render();
        GraphicsCanvas.SetSmoothingMode(smoothingMode);
    }
}
