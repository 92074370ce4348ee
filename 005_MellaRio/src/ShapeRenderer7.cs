/// <summary>
/// Draws the element from paths produced by a new WorkbookModel in Custom mode for the element's
/// rectangle at originX/originY. Each path is filled and stroked, then the base text layout runs
/// and the smoothing mode is restored.
/// </summary>
internal class ShapeRenderer7 : ShapeElement {
    internal ShapeRenderer7(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) {
    }
    internal override void Draw() {
        WorkbookModel model = new WorkbookModel();
        model.Kind = RenderMode2.Custom;
        float left = originX;
        float top = originY;
        float width = element.GetBounds().Width;
        float height = element.GetBounds().Height;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.SmoothingMode previousMode = graphics.GetSmoothingMode();
        graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        System.Drawing.Drawing2D.GraphicsPath[] paths = model.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = paths.Length;
        // With no paths, the method returns before drawing or laying out text.
        if (count == 0) {
            return;
        }
        for (int index = 0; index < count; index++) {
            if (!element.GetFill().IsEmpty()) {
                // Each path gets its own brush built from that path, while one pen serves all
                // paths.
                System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), paths[index]);
                graphics.FillPath(brush, paths[index]);
            }
            if (!element.GetLine().IsEmpty()) {
                graphics.DrawPath(pen, paths[index]);
            }
        }
        base.LayoutContent();
        graphics.SetSmoothingMode(previousMode);
    }
}
