using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

// RenderContext: the drawing context that the layout and chart code draws through. GraphicsCanvas implements it
// over a System.Drawing.Graphics. Its callers name it RenderContext, RenderContext2, RenderContext3 and RenderContext5
// (global usings in GlobalUsings.cs) and call its steps by name or by their obfuscated overload-group names:
// __n5feceb66... (= ᜀ) fills/draws paths, ellipses, lines, strings and measures strings, __n6b86b273... (= ᜁ) fills
// rectangles and polygons and draws lines, __nd4735e3a... (= ᜂ) draws rectangles and curves, __n4e074085... (= ᜃ)
// translates, resets the transform, clips and draws lines, __n4b227777... (= ᜄ) saves the state and draws polygons,
// __ne7f6c011... (= ᜆ) resets the clip, __n7902699b... (= ᜇ) is the resolution. Each group member is told apart by
// its argument types, as its callers pass them.
internal interface RenderContext
{
    void DrawCurve(Pen pen, PointF[] points, float tension);
    void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension);
    void DrawEllipse(Pen pen, RectangleF rect);
    void DrawImage(Image image, int x, int y);
    void DrawImage(Image image, int x, int y, int width, int height);
    void DrawLine(Pen pen, PointF pt1, PointF pt2);
    void DrawLine(Pen pen, float x1, float y1, float x2, float y2);
    void DrawPath(Pen pen, GraphicsPath path);
    void DrawPolygon(Pen pen, PointF[] points);
    void DrawRectangle(Pen pen, float x, float y, float width, float height);
    void DrawString(string text, Font font, Brush brush, PointF point);
    void DrawString(string text, Font font, Brush brush, PointF point, StringFormat format);
    void DrawString(string text, Font font, Brush brush, RectangleF layoutRect);
    void DrawString(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format);
    void DrawString(string text, Font font, Brush brush, Rectangle layoutRect, StringFormat format);
    void DrawString(string text, Font font, Brush brush, float x, float y, StringFormat format);
    void FillEllipse(Brush brush, RectangleF rect);
    void FillEllipse(Brush brush, float x, float y, float width, float height);
    void FillPath(Brush brush, GraphicsPath path);
    void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle);
    void FillPolygon(Brush brush, PointF[] points);
    void FillRectangle(Brush brush, RectangleF rect);
    SizeF MeasureString(string text, Font font);
    SizeF MeasureString(string text, Font font, int width, StringFormat format);
    SizeF MeasureString(string text, Font font, PointF origin, StringFormat format);
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format);
    void MultiplyTransform(Matrix matrix);
    void ResetClip();
    void ResetTransform();
    void Restore(GraphicsState state);
    GraphicsState Save();
    void RotateTransform(float angle);
    void SetClip(Rectangle rect);
    void TranslateTransform(float dx, float dy);
    void Initialize();
    void Finish();

    float GetDpi();
    SmoothingMode GetSmoothingMode();
    void SetSmoothingMode(SmoothingMode mode);
    TextRenderingHint GetTextRenderingHint();
    void SetTextRenderingHint(TextRenderingHint hint);
    void SetCompositingQuality(CompositingQuality quality);
    void GraphicSetQuality(CompositingQuality quality);
    GraphicsState SaveState();
    void RestoreState(GraphicsState state);
    RectangleF GetClipBounds();
    RectangleF GetClip();
    void SetTransform(Matrix matrix);
    Bitmap GetBitmap();
    // The System.Drawing surface under the context: the chart label steps measure a font's line height and test a
    // region for emptiness on it (GraphicsMeasure).
    Graphics GetGraphics();

    void __n5feceb66ffc86f38d952786c(Brush brush, GraphicsPath path);
    void __n5feceb66ffc86f38d952786c(Pen pen, GraphicsPath path);
    void __n5feceb66ffc86f38d952786c(Pen pen, PointF pt1, PointF pt2);
    void __n5feceb66ffc86f38d952786c(Brush brush, RectangleF rect);
    void __n5feceb66ffc86f38d952786c(Pen pen, RectangleF rect);
    void __n5feceb66ffc86f38d952786c(Brush brush, float x, float y, float width, float height);
    void __n5feceb66ffc86f38d952786c(Pen pen, float x, float y, float width, float height);
    void __n5feceb66ffc86f38d952786c(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle);
    void __n5feceb66ffc86f38d952786c(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);
    void __n5feceb66ffc86f38d952786c(Pen pen, PointF[] points, float tension);
    void __n5feceb66ffc86f38d952786c(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension);
    void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, PointF point);
    void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, PointF point, StringFormat format);
    void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, RectangleF layoutRect);
    void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format);
    void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, Rectangle layoutRect, StringFormat format);
    void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, StringFormat format);
    SizeF __n5feceb66ffc86f38d952786c(string text, Font font);
    SizeF __n5feceb66ffc86f38d952786c(string text, Font font, SizeF layoutArea);
    SizeF __n5feceb66ffc86f38d952786c(string text, Font font, int width, StringFormat format);
    SizeF __n5feceb66ffc86f38d952786c(string text, Font font, PointF origin, StringFormat format);
    SizeF __n5feceb66ffc86f38d952786c(string text, Font font, SizeF layoutArea, StringFormat format);
    void __n5feceb66ffc86f38d952786c(TextRenderingHint hint);
    void __n5feceb66ffc86f38d952786c(SmoothingMode mode);
    void __n5feceb66ffc86f38d952786c(GraphicsState state);
    void __n5feceb66ffc86f38d952786c(float angle);
    void __n6b86b273ff34fce19d6b804e(Brush brush, float x, float y, float width, float height);
    void __n6b86b273ff34fce19d6b804e(Pen pen, float x1, float y1, float x2, float y2);
    void __n6b86b273ff34fce19d6b804e(Brush brush, PointF[] points);
    void __n6b86b273ff34fce19d6b804e(Brush brush, Rectangle rect);
    void __n6b86b273ff34fce19d6b804e(Pen pen, Rectangle rect);
    void __n6b86b273ff34fce19d6b804e(Matrix matrix);
    void __nd4735e3a265e16eee03f5971(Pen pen, float x, float y, float width, float height);
    void __nd4735e3a265e16eee03f5971(Pen pen, PointF[] points);
    void __n4e07408562bedb8b60ce05c1();
    void __n4e07408562bedb8b60ce05c1(float dx, float dy);
    void __n4e07408562bedb8b60ce05c1(Rectangle rect);
    void __n4e07408562bedb8b60ce05c1(Pen pen, PointF[] points);
    GraphicsState __n4b227777d4dd1fc61c6f884f();
    void __n4b227777d4dd1fc61c6f884f(Pen pen, PointF[] points);
    RectangleF __ne7f6c011776e8db7cd330b54();
    float __n7902699be42c8a8e46fbbb45();
    SmoothingMode __n8527a891e224136950ff32ca();
    TextRenderingHint __ne629fa6598d732768f7c726b();
    TextRenderingHint __n9400f1b21cb527d7fa3d3eab();
    TextRenderingHint __ndaa8f60f065c43639695d66b();

    void ᜀ(Brush brush, GraphicsPath path);
    void ᜀ(Pen pen, GraphicsPath path);
    void ᜀ(Brush brush, RectangleF rect);
    void ᜀ(Pen pen, RectangleF rect);
    void ᜀ(Brush brush, float x, float y, float width, float height);
    void ᜀ(Pen pen, float x, float y, float width, float height);
    void ᜀ(string text, Font font, Brush brush, PointF point);
    void ᜀ(string text, Font font, Brush brush, RectangleF layoutRect);
    void ᜀ(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format);
    void ᜀ(string text, Font font, Brush brush, Rectangle layoutRect, StringFormat format);
    void ᜀ(string text, Font font, Brush brush, float x, float y, StringFormat format);
    SizeF ᜀ(string text, Font font);
    SizeF ᜀ(string text, Font font, SizeF layoutArea);
    SizeF ᜀ(string text, Font font, int width, StringFormat format);
    SizeF ᜀ(string text, Font font, SizeF layoutArea, StringFormat format);
    void ᜀ(TextRenderingHint hint);
    void ᜀ(GraphicsState state);
    void ᜀ(float angle);
    void ᜁ(Brush brush, float x, float y, float width, float height);
    void ᜁ(Pen pen, float x1, float y1, float x2, float y2);
    void ᜁ(Brush brush, PointF[] points);
    void ᜂ(Pen pen, float x, float y, float width, float height);
    void ᜂ(Pen pen, PointF[] points);
    void ᜃ();
    void ᜃ(float dx, float dy);
    void ᜃ(Pen pen, PointF[] points);
    GraphicsState ᜄ();
    void ᜄ(Pen pen, PointF[] points);
    RectangleF ᜆ();
    float ᜇ();
}
