/*
 * Paints a horizontal cylinder at PositionX, PositionY, using the width and height of AppState's
 * bounds. An ellipse in the right third forms the visible end, and the body spans from one sixth
 * to five sixths of the width. Fill and outline are each drawn only when AppState's fill or line
 * is set. Anti-aliasing is on throughout, base.PaintContent runs last, and the previous smoothing
 * mode is then restored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleIconPainter : ShapeBase
{
    internal RectangleIconPainter(RenderContext3 context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override void Paint()
    {
        float left = PositionX;
        float top = PositionY;
        RectangleF widthBounds = AppState.GetBounds();
        float width = widthBounds.Width;
        RectangleF heightBounds = AppState.GetBounds();
        float height = heightBounds.Height;
        RectangleF area = new RectangleF(left, top, width, height);
        SmoothingMode previousMode = Painter.GetSmoothingMode();
        Painter.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath areaPath = new GraphicsPath();
        areaPath.AddRectangle(area);
        Brush brush = DrawingHelper.CreatePathBrush(AppState.GetFill(), areaPath);
        Pen pen = DrawingHelper.CreatePen(AppState.GetLine());

        if (!AppState.GetFill().IsNone())
        {
            // The end ellipse is filled first. The body path then joins the left halves of both
            // ellipses with the top and bottom edges.
            Painter.FillEllipse(brush, left + 2f * width / 3f, top, width / 3f, height);
            GraphicsPath bodyPath = new GraphicsPath();
            bodyPath.AddArc(left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
            bodyPath.AddLine(left + 5f * width / 6f, top + height, left + width / 6f, top + height);
            bodyPath.AddArc(left, top, width / 3f, height, 90f, 180f);
            bodyPath.AddLine(left + width / 6f, top, left + 5f * width / 6f, top);
            bodyPath.CloseFigure();
            Painter.FillPath(brush, bodyPath);
        }

        if (!AppState.GetLine().IsNone())
        {
            // The outline draws the whole end ellipse, the two edges and the left half of the far
            // ellipse, which leaves the far end's right half undrawn.
            Painter.DrawEllipse(pen, left + 2f * width / 3f, top, width / 3f, height);
            Painter.DrawArc(pen, left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
            Painter.DrawLine(pen, left + 5f * width / 6f, top + height, left + width / 6f, top + height);
            Painter.DrawArc(pen, left, top, width / 3f, height, 90f, 180f);
            Painter.DrawLine(pen, left + width / 6f, top, left + 5f * width / 6f, top);
        }

        base.PaintContent();
        Painter.SetSmoothingMode(previousMode);
    }
}
