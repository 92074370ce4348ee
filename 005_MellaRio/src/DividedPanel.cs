/// <summary>
/// Draws a rectangle at the shape's origin, sized to the element's bounds. It fills the rectangle
/// when there is a fill. When there is a line, it strokes the outline and two vertical dividers at
/// one eighth and seven eighths of the width; for example, an 80-wide panel gets dividers 10 and 70
/// from its left. Anti-aliasing stays on through drawing and LayoutContent, and the earlier
/// smoothing mode is restored at the end.
/// </summary>
internal class DividedPanel : ShapeElement
{
    internal DividedPanel(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }

    internal override void Render()
    {
        float left = originX;
        float top = originY;
        float width = element.GetBounds().Width;
        float height = element.GetBounds().Height;
        System.Drawing.RectangleF area = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.SmoothingMode previousMode = graphics.GetSmoothingMode();
        graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddRectangle(area);
        // The brush and pen are created before the fill and line checks, so both exist even when
        // neither is drawn.
        System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        if (!element.GetFill().IsNoFill())
        {
            graphics.FillRectangle(brush, area);
        }

        if (!element.GetLine().IsNoLine())
        {
            graphics.DrawRectangle(pen, left, top, width, height);
            graphics.DrawLine(pen, left + width / 8f, top, left + width / 8f, top + height);
            graphics.DrawLine(pen, left + 7f * width / 8f, top, left + 7f * width / 8f, top + height);
        }

        base.LayoutContent();
        graphics.SetSmoothingMode(previousMode);
    }
}
