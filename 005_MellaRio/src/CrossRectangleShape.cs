/// <summary>
/// Draws a rectangle crossed by its horizontal and vertical centre lines, then the element's own
/// content, all with anti-aliasing switched on. The fill is painted only when the fill setting is
/// not empty. The outline and the cross are drawn only when the line setting is not empty. The
/// previous smoothing mode is put back once drawing ends.
/// </summary>
internal class CrossRectangleShape : ShapeBase {
    internal CrossRectangleShape(ImageConverter converter, float left, float top, ElementItem item) : base(converter, left, top, item) {
    }
    internal override void Draw() {
        // Saved so the final step can restore it, leaving later drawing on the shared graphics
        // unaffected by the anti-aliasing set here.
        System.Drawing.Drawing2D.SmoothingMode previousMode = GraphicsWrapper.GetSmoothingMode();
        GraphicsWrapper.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = GraphicsFactory.CreatePen(ShapeProperties.GetLine());
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(Left, Top, ShapeProperties.GetWidth(), ShapeProperties.GetHeight());
        if (!ShapeProperties.GetFill().IsEmpty()) {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(bounds);
            // The brush factory is handed a path covering exactly the same bounds that are then
            // filled.
            System.Drawing.Brush brush = GraphicsFactory.CreateBrush(ShapeProperties.GetFill(), path);
            GraphicsWrapper.FillRectangle(brush, bounds);
        }
        if (!ShapeProperties.GetLine().IsEmpty()) {
            // With bounds at (10, 20) sized 100 by 40, the centre is (60, 40): the horizontal line
            // runs from (10, 40) to (110, 40) and the vertical one from (60, 20) to (60, 60).
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            System.Drawing.PointF[] points = new System.Drawing.PointF[4];
            points[0] = new System.Drawing.PointF(bounds.X, centerY);
            points[1] = new System.Drawing.PointF(centerX, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Right, centerY);
            points[3] = new System.Drawing.PointF(centerX, bounds.Bottom);
            GraphicsWrapper.DrawRectangle(pen, bounds);
            GraphicsWrapper.DrawLine(pen, points[0], points[2]);
            GraphicsWrapper.DrawLine(pen, points[1], points[3]);
        }
        // Content comes after the fill and lines so it is drawn on top of them, still under
        // anti-aliasing.
        base.DrawContent();
        GraphicsWrapper.SetSmoothingMode(previousMode);
    }
}
