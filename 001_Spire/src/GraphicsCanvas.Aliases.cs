using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

// The steps of RenderContext that its callers name beside the Graphics-named ones: the state accessors, and the
// obfuscated overload-group names (see RenderContext.cs), each handing on to the step it stands for.
internal abstract partial class GraphicsCanvas
{
    public float GetDpi() => Surface.DpiX;
    public SmoothingMode GetSmoothingMode() => Surface.SmoothingMode;
    public void SetSmoothingMode(SmoothingMode mode) => Surface.SmoothingMode = mode;
    public TextRenderingHint GetTextRenderingHint() => Surface.TextRenderingHint;
    public void SetTextRenderingHint(TextRenderingHint hint) => Surface.TextRenderingHint = hint;
    public void SetCompositingQuality(CompositingQuality quality) => Surface.CompositingQuality = quality;
    public void GraphicSetQuality(CompositingQuality quality) => Surface.CompositingQuality = quality;
    public GraphicsState SaveState() => Surface.Save();
    public void RestoreState(GraphicsState state) => Surface.Restore(state);
    public RectangleF GetClipBounds() => Surface.ClipBounds;
    public RectangleF GetClip() => Surface.ClipBounds;
    public void SetTransform(Matrix matrix) => Surface.Transform = matrix;
    public Bitmap GetBitmap() => ToBitmap();

    public void __n5feceb66ffc86f38d952786c(Brush brush, GraphicsPath path) => FillPath(brush, path);
    public void __n5feceb66ffc86f38d952786c(Pen pen, GraphicsPath path) => DrawPath(pen, path);
    public void __n5feceb66ffc86f38d952786c(Pen pen, PointF pt1, PointF pt2) => DrawLine(pen, pt1, pt2);
    public void __n5feceb66ffc86f38d952786c(Brush brush, RectangleF rect) => FillEllipse(brush, rect);
    public void __n5feceb66ffc86f38d952786c(Pen pen, RectangleF rect) => DrawEllipse(pen, rect);
    public void __n5feceb66ffc86f38d952786c(Brush brush, float x, float y, float width, float height) => FillEllipse(brush, x, y, width, height);
    public void __n5feceb66ffc86f38d952786c(Pen pen, float x, float y, float width, float height) => DrawEllipse(pen, x, y, width, height);
    public void __n5feceb66ffc86f38d952786c(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) => FillPie(brush, x, y, width, height, startAngle, sweepAngle);
    public void __n5feceb66ffc86f38d952786c(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) => DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
    public void __n5feceb66ffc86f38d952786c(Pen pen, PointF[] points, float tension) => DrawCurve(pen, points, tension);
    public void __n5feceb66ffc86f38d952786c(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) => DrawCurve(pen, points, offset, numberOfSegments, tension);
    public void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, PointF point) => DrawString(text, font, brush, point);
    public void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, PointF point, StringFormat format) => DrawString(text, font, brush, point, format);
    public void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, RectangleF layoutRect) => DrawString(text, font, brush, layoutRect);
    public void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format) => DrawString(text, font, brush, layoutRect, format);
    public void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, Rectangle layoutRect, StringFormat format) => DrawString(text, font, brush, layoutRect, format);
    public void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, StringFormat format) => DrawString(text, font, brush, x, y, format);
    public SizeF __n5feceb66ffc86f38d952786c(string text, Font font) => MeasureString(text, font);
    public SizeF __n5feceb66ffc86f38d952786c(string text, Font font, SizeF layoutArea) => MeasureString(text, font, layoutArea);
    public SizeF __n5feceb66ffc86f38d952786c(string text, Font font, int width, StringFormat format) => MeasureString(text, font, width, format);
    public SizeF __n5feceb66ffc86f38d952786c(string text, Font font, PointF origin, StringFormat format) => MeasureString(text, font, origin, format);
    public SizeF __n5feceb66ffc86f38d952786c(string text, Font font, SizeF layoutArea, StringFormat format) => MeasureString(text, font, layoutArea, format);
    public void __n5feceb66ffc86f38d952786c(TextRenderingHint hint) => SetTextRenderingHint(hint);
    public void __n5feceb66ffc86f38d952786c(SmoothingMode mode) => SetSmoothingMode(mode);
    public void __n5feceb66ffc86f38d952786c(GraphicsState state) => Restore(state);
    public void __n5feceb66ffc86f38d952786c(float angle) => RotateTransform(angle);
    public void __n6b86b273ff34fce19d6b804e(Brush brush, float x, float y, float width, float height) => FillRectangle(brush, x, y, width, height);
    public void __n6b86b273ff34fce19d6b804e(Pen pen, float x1, float y1, float x2, float y2) => DrawLine(pen, x1, y1, x2, y2);
    public void __n6b86b273ff34fce19d6b804e(Brush brush, PointF[] points) => FillPolygon(brush, points);
    public void __n6b86b273ff34fce19d6b804e(Brush brush, Rectangle rect) => FillRectangle(brush, rect);
    public void __n6b86b273ff34fce19d6b804e(Pen pen, Rectangle rect) => DrawRectangle(pen, rect);
    public void __n6b86b273ff34fce19d6b804e(Matrix matrix) => MultiplyTransform(matrix);
    public void __nd4735e3a265e16eee03f5971(Pen pen, float x, float y, float width, float height) => DrawRectangle(pen, x, y, width, height);
    public void __nd4735e3a265e16eee03f5971(Pen pen, PointF[] points) => DrawCurve(pen, points);
    public void __n4e07408562bedb8b60ce05c1() => ResetTransform();
    public void __n4e07408562bedb8b60ce05c1(float dx, float dy) => TranslateTransform(dx, dy);
    public void __n4e07408562bedb8b60ce05c1(Rectangle rect) => SetClip(rect);
    public void __n4e07408562bedb8b60ce05c1(Pen pen, PointF[] points) => DrawLines(pen, points);
    public GraphicsState __n4b227777d4dd1fc61c6f884f() => Save();
    public void __n4b227777d4dd1fc61c6f884f(Pen pen, PointF[] points) => DrawPolygon(pen, points);
    /// <summary>Resets the clip and returns the area that is then visible (the whole surface).</summary>
    public RectangleF __ne7f6c011776e8db7cd330b54()
    {
        ResetClip();
        return VisibleClipBounds;
    }
    public float __n7902699be42c8a8e46fbbb45() => GetDpi();
    public SmoothingMode __n8527a891e224136950ff32ca() => GetSmoothingMode();
    public TextRenderingHint __ne629fa6598d732768f7c726b() => GetTextRenderingHint();
    public TextRenderingHint __n9400f1b21cb527d7fa3d3eab() => GetTextRenderingHint();
    public TextRenderingHint __ndaa8f60f065c43639695d66b() => GetTextRenderingHint();

    public void ᜀ(Brush brush, GraphicsPath path) => FillPath(brush, path);
    public void ᜀ(Pen pen, GraphicsPath path) => DrawPath(pen, path);
    public void ᜀ(Brush brush, RectangleF rect) => FillEllipse(brush, rect);
    public void ᜀ(Pen pen, RectangleF rect) => DrawEllipse(pen, rect);
    public void ᜀ(Brush brush, float x, float y, float width, float height) => FillEllipse(brush, x, y, width, height);
    public void ᜀ(Pen pen, float x, float y, float width, float height) => DrawEllipse(pen, x, y, width, height);
    public void ᜀ(string text, Font font, Brush brush, PointF point) => DrawString(text, font, brush, point);
    public void ᜀ(string text, Font font, Brush brush, RectangleF layoutRect) => DrawString(text, font, brush, layoutRect);
    public void ᜀ(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format) => DrawString(text, font, brush, layoutRect, format);
    public void ᜀ(string text, Font font, Brush brush, Rectangle layoutRect, StringFormat format) => DrawString(text, font, brush, layoutRect, format);
    public void ᜀ(string text, Font font, Brush brush, float x, float y, StringFormat format) => DrawString(text, font, brush, x, y, format);
    public SizeF ᜀ(string text, Font font) => MeasureString(text, font);
    public SizeF ᜀ(string text, Font font, SizeF layoutArea) => MeasureString(text, font, layoutArea);
    public SizeF ᜀ(string text, Font font, int width, StringFormat format) => MeasureString(text, font, width, format);
    public SizeF ᜀ(string text, Font font, SizeF layoutArea, StringFormat format) => MeasureString(text, font, layoutArea, format);
    public void ᜀ(TextRenderingHint hint) => SetTextRenderingHint(hint);
    public void ᜀ(GraphicsState state) => Restore(state);
    public void ᜀ(float angle) => RotateTransform(angle);
    public void ᜁ(Brush brush, float x, float y, float width, float height) => FillRectangle(brush, x, y, width, height);
    public void ᜁ(Pen pen, float x1, float y1, float x2, float y2) => DrawLine(pen, x1, y1, x2, y2);
    public void ᜁ(Brush brush, PointF[] points) => FillPolygon(brush, points);
    public void ᜂ(Pen pen, float x, float y, float width, float height) => DrawRectangle(pen, x, y, width, height);
    public void ᜂ(Pen pen, PointF[] points) => DrawCurve(pen, points);
    public void ᜃ() => ResetTransform();
    public void ᜃ(float dx, float dy) => TranslateTransform(dx, dy);
    public void ᜃ(Pen pen, PointF[] points) => DrawLines(pen, points);
    public GraphicsState ᜄ() => Save();
    public void ᜄ(Pen pen, PointF[] points) => DrawPolygon(pen, points);
    public RectangleF ᜆ() => __ne7f6c011776e8db7cd330b54();
    public float ᜇ() => GetDpi();
}
