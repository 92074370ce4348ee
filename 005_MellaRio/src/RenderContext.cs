// The painters of shapes and charts name this drawing surface RenderContext2 (the formula-side class of
// that name is CalcEngine2, another version of CalcEngine).
global using RenderContext2 = RenderContext;
// So do some 90 other painter and renderer files under RenderContext3 (the page export that stood
// under that name is PageExportContext).
global using RenderContext3 = RenderContext;
// The cell, text and shape painters name the same drawing surface ShapeContext (they draw and measure
// text, fill and transform on it); the sheet's shape list built as "new ShapeContext(sheet)" is another class.
global using ShapeContext = RenderContext;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

/// <summary>
/// The drawing surface the chart, shape and cell renderers paint on: a wrapper over one
/// <see cref="System.Drawing.Graphics"/>. Each member hands on to the Graphics member of the same
/// name. Some callers reach it under numbered names (__n...): those whose meaning reads from their
/// arguments and use are written below (a brush and a rectangle: a fill; the page unit; the
/// resolution); the other numbered names are not written, as their meaning cannot be read yet.
/// </summary>
internal partial class RenderContext
{
    private readonly Graphics graphics;

    internal RenderContext(Graphics graphics)
    {
        this.graphics = graphics;
    }

    internal Graphics Graphics
    {
        get { return graphics; }
    }

    internal SmoothingMode GetSmoothingMode() { return graphics.SmoothingMode; }
    internal void SetSmoothingMode(SmoothingMode mode) { graphics.SmoothingMode = mode; }
    internal TextRenderingHint GetTextRenderingHint() { return graphics.TextRenderingHint; }
    internal void SetTextRenderingHint(TextRenderingHint hint) { graphics.TextRenderingHint = hint; }
    internal Matrix GetTransform() { return graphics.Transform; }
    internal void SetTransform(Matrix matrix) { graphics.Transform = matrix; }

    // A brush and a rectangle: the rectangle is filled.
    internal void __n6b86b273ff34fce19d6b804e(Brush brush, RectangleF rect) { graphics.FillRectangle(brush, rect); }
    // The page unit.
    internal GraphicsUnit __n4fc82b26aecb47d2868c4efb() { return graphics.PageUnit; }
    internal GraphicsUnit __ne629fa6598d732768f7c726b() { return graphics.PageUnit; }
    // The horizontal and vertical resolution.
    internal float __n7902699be42c8a8e46fbbb45() { return graphics.DpiX; }
    internal float __n2c624232cdd221771294dfbb() { return graphics.DpiY; }
    // The other numbered names stand for several Graphics members each; the arguments tell which one
    // (a smoothing mode is set, an angle rotates, a matrix multiplies the transform ...).
    internal void __n5feceb66ffc86f38d952786c(SmoothingMode mode) { graphics.SmoothingMode = mode; }
    internal void __n5feceb66ffc86f38d952786c(float angle) { graphics.RotateTransform(angle); }
    internal void __n5feceb66ffc86f38d952786c(GraphicsState state) { graphics.Restore(state); }
    internal void __n5feceb66ffc86f38d952786c(Brush brush, GraphicsPath path) { graphics.FillPath(brush, path); }
    internal void __n5feceb66ffc86f38d952786c(Pen pen, GraphicsPath path) { graphics.DrawPath(pen, path); }
    internal void __n5feceb66ffc86f38d952786c(Pen pen, PointF pt1, PointF pt2) { graphics.DrawLine(pen, pt1, pt2); }
    internal void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, RectangleF rect, StringFormat format) { graphics.DrawString(text, font, brush, rect, format); }
    internal SizeF __n5feceb66ffc86f38d952786c(string text, Font font, int width, StringFormat format) { return graphics.MeasureString(text, font, width, format); }
    internal void __n6b86b273ff34fce19d6b804e(Matrix matrix) { graphics.MultiplyTransform(matrix); }
    internal void __n6b86b273ff34fce19d6b804e(float sx, float sy) { graphics.ScaleTransform(sx, sy); }
    internal void __n6b86b273ff34fce19d6b804e(Pen pen, float x1, float y1, float x2, float y2) { graphics.DrawLine(pen, x1, y1, x2, y2); }
    internal void __n6b86b273ff34fce19d6b804e(Brush brush, PointF[] points) { graphics.FillPolygon(brush, points); }
    internal void __nd4735e3a265e16eee03f5971(Pen pen, float x, float y, float width, float height) { graphics.DrawRectangle(pen, x, y, width, height); }
    internal void __nd4735e3a265e16eee03f5971(Pen pen, int x, int y, int width, int height) { graphics.DrawRectangle(pen, x, y, width, height); }
    internal void __n4e07408562bedb8b60ce05c1(float dx, float dy) { graphics.TranslateTransform(dx, dy); }
    internal void __n4e07408562bedb8b60ce05c1(Rectangle clip) { graphics.SetClip(clip); }
    // The painters call this, under three names, before they lay out a shape's text: the shape's
    // flip and rotation matrix, set when the painter was made, is dropped, so the text box (in page
    // coordinates) is not drawn mirrored.
    internal void __n4e07408562bedb8b60ce05c1() { graphics.ResetTransform(); }
    internal void Reset() { graphics.ResetTransform(); }
    internal void ResetState() { graphics.ResetTransform(); }
    internal GraphicsState __n4b227777d4dd1fc61c6f884f() { return graphics.Save(); }
    internal void __n4b227777d4dd1fc61c6f884f(Pen pen, PointF[] points) { graphics.DrawPolygon(pen, points); }
    internal SmoothingMode __n8527a891e224136950ff32ca() { return graphics.SmoothingMode; }

    internal void DrawLine(Pen pen, PointF pt1, PointF pt2) { graphics.DrawLine(pen, pt1, pt2); }
    internal void DrawLine(Pen pen, Point pt1, Point pt2) { graphics.DrawLine(pen, pt1, pt2); }
    internal void DrawLine(Pen pen, int x1, int y1, int x2, int y2) { graphics.DrawLine(pen, x1, y1, x2, y2); }
    internal void DrawLine(Pen pen, float x1, float y1, float x2, float y2) { graphics.DrawLine(pen, x1, y1, x2, y2); }
    internal void DrawLines(Pen pen, PointF[] points) { graphics.DrawLines(pen, points); }
    internal void DrawLines(Pen pen, Point[] points) { graphics.DrawLines(pen, points); }
    internal void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle) { graphics.DrawString(s, font, brush, layoutRectangle); }
    internal void DrawString(string s, Font font, Brush brush, PointF point) { graphics.DrawString(s, font, brush, point); }
    internal void DrawString(string s, Font font, Brush brush, PointF point, StringFormat format) { graphics.DrawString(s, font, brush, point, format); }
    internal void DrawString(string s, Font font, Brush brush, float x, float y) { graphics.DrawString(s, font, brush, x, y); }
    internal void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format) { graphics.DrawString(s, font, brush, layoutRectangle, format); }
    internal void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format) { graphics.DrawString(s, font, brush, x, y, format); }
    internal SizeF MeasureString(string text, Font font) { return graphics.MeasureString(text, font); }
    internal SizeF MeasureString(string text, Font font, SizeF layoutArea) { return graphics.MeasureString(text, font, layoutArea); }
    internal SizeF MeasureString(string text, Font font, int width) { return graphics.MeasureString(text, font, width); }
    internal SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat) { return graphics.MeasureString(text, font, layoutArea, stringFormat); }
    internal SizeF MeasureString(string text, Font font, int width, StringFormat format) { return graphics.MeasureString(text, font, width, format); }
    internal SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat) { return graphics.MeasureString(text, font, origin, stringFormat); }
    internal void FillPath(Brush brush, GraphicsPath path) { graphics.FillPath(brush, path); }
    internal void DrawPath(Pen pen, GraphicsPath path) { graphics.DrawPath(pen, path); }
    internal void FillRectangle(Brush brush, RectangleF rect) { graphics.FillRectangle(brush, rect); }
    internal void FillRectangle(Brush brush, Rectangle rect) { graphics.FillRectangle(brush, rect); }
    internal void FillRectangle(Brush brush, int x, int y, int width, int height) { graphics.FillRectangle(brush, x, y, width, height); }
    internal void FillRectangle(Brush brush, float x, float y, float width, float height) { graphics.FillRectangle(brush, x, y, width, height); }
    internal void DrawRectangle(Pen pen, Rectangle rect) { graphics.DrawRectangle(pen, rect); }
    internal void DrawRectangle(Pen pen, float x, float y, float width, float height) { graphics.DrawRectangle(pen, x, y, width, height); }
    internal void DrawRectangle(Pen pen, int x, int y, int width, int height) { graphics.DrawRectangle(pen, x, y, width, height); }
    internal void FillEllipse(Brush brush, Rectangle rect) { graphics.FillEllipse(brush, rect); }
    internal void FillEllipse(Brush brush, RectangleF rect) { graphics.FillEllipse(brush, rect); }
    internal void FillEllipse(Brush brush, float x, float y, float width, float height) { graphics.FillEllipse(brush, x, y, width, height); }
    internal void FillEllipse(Brush brush, int x, int y, int width, int height) { graphics.FillEllipse(brush, x, y, width, height); }
    internal void DrawEllipse(Pen pen, Rectangle rect) { graphics.DrawEllipse(pen, rect); }
    internal void DrawEllipse(Pen pen, RectangleF rect) { graphics.DrawEllipse(pen, rect); }
    internal void DrawEllipse(Pen pen, int x, int y, int width, int height) { graphics.DrawEllipse(pen, x, y, width, height); }
    internal void DrawEllipse(Pen pen, float x, float y, float width, float height) { graphics.DrawEllipse(pen, x, y, width, height); }
    internal void DrawCurve(Pen pen, Point[] points) { graphics.DrawCurve(pen, points); }
    internal void DrawCurve(Pen pen, PointF[] points) { graphics.DrawCurve(pen, points); }
    internal void DrawCurve(Pen pen, PointF[] points, float tension) { graphics.DrawCurve(pen, points, tension); }
    internal void DrawCurve(Pen pen, Point[] points, float tension) { graphics.DrawCurve(pen, points, tension); }
    internal void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments) { graphics.DrawCurve(pen, points, offset, numberOfSegments); }
    internal void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension) { graphics.DrawCurve(pen, points, offset, numberOfSegments, tension); }
    internal void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) { graphics.DrawCurve(pen, points, offset, numberOfSegments, tension); }
    internal void FillPolygon(Brush brush, PointF[] points) { graphics.FillPolygon(brush, points); }
    internal void FillPolygon(Brush brush, Point[] points) { graphics.FillPolygon(brush, points); }
    internal void FillPolygon(Brush brush, Point[] points, FillMode fillMode) { graphics.FillPolygon(brush, points, fillMode); }
    internal void FillPolygon(Brush brush, PointF[] points, FillMode fillMode) { graphics.FillPolygon(brush, points, fillMode); }
    internal void DrawPolygon(Pen pen, Point[] points) { graphics.DrawPolygon(pen, points); }
    internal void DrawPolygon(Pen pen, PointF[] points) { graphics.DrawPolygon(pen, points); }
    internal void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle) { graphics.DrawArc(pen, rect, startAngle, sweepAngle); }
    internal void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle) { graphics.DrawArc(pen, rect, startAngle, sweepAngle); }
    internal void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) { graphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle); }
    internal void DrawArc(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle) { graphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle); }
    internal void FillPie(Brush brush, Rectangle rect, float startAngle, float sweepAngle) { graphics.FillPie(brush, rect, startAngle, sweepAngle); }
    internal void FillPie(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle) { graphics.FillPie(brush, x, y, width, height, startAngle, sweepAngle); }
    internal void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) { graphics.FillPie(brush, x, y, width, height, startAngle, sweepAngle); }
    internal void DrawPie(Pen pen, Rectangle rect, float startAngle, float sweepAngle) { graphics.DrawPie(pen, rect, startAngle, sweepAngle); }
    internal void DrawPie(Pen pen, RectangleF rect, float startAngle, float sweepAngle) { graphics.DrawPie(pen, rect, startAngle, sweepAngle); }
    internal void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) { graphics.DrawPie(pen, x, y, width, height, startAngle, sweepAngle); }
    internal void DrawPie(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle) { graphics.DrawPie(pen, x, y, width, height, startAngle, sweepAngle); }
    internal void DrawBezier(Pen pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4) { graphics.DrawBezier(pen, pt1, pt2, pt3, pt4); }
    internal void DrawBezier(Pen pen, Point pt1, Point pt2, Point pt3, Point pt4) { graphics.DrawBezier(pen, pt1, pt2, pt3, pt4); }
    internal void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4) { graphics.DrawBezier(pen, x1, y1, x2, y2, x3, y3, x4, y4); }
    internal void DrawImage(Image image, RectangleF rect) { graphics.DrawImage(image, rect); }
    internal void DrawImage(Image image, PointF point) { graphics.DrawImage(image, point); }
    internal void DrawImage(Image image, Point[] destPoints) { graphics.DrawImage(image, destPoints); }
    internal void DrawImage(Image image, Point point) { graphics.DrawImage(image, point); }
    internal void DrawImage(Image image, Rectangle rect) { graphics.DrawImage(image, rect); }
    internal void DrawImage(Image image, PointF[] destPoints) { graphics.DrawImage(image, destPoints); }
    internal void DrawImage(Image image, int x, int y) { graphics.DrawImage(image, x, y); }
    internal void DrawImage(Image image, float x, float y) { graphics.DrawImage(image, x, y); }
    internal void DrawImage(Image image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit) { graphics.DrawImage(image, destRect, srcRect, srcUnit); }
    internal void DrawImage(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit) { graphics.DrawImage(image, destRect, srcRect, srcUnit); }
    internal void DrawImage(Image image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit) { graphics.DrawImage(image, destPoints, srcRect, srcUnit); }
    internal void DrawImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit) { graphics.DrawImage(image, destPoints, srcRect, srcUnit); }
    internal void DrawImage(Image image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr) { graphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr); }
    internal void DrawImage(Image image, float x, float y, float width, float height) { graphics.DrawImage(image, x, y, width, height); }
    internal void DrawImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr) { graphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr); }
    internal void DrawImage(Image image, int x, int y, Rectangle srcRect, GraphicsUnit srcUnit) { graphics.DrawImage(image, x, y, srcRect, srcUnit); }
    internal void DrawImage(Image image, int x, int y, int width, int height) { graphics.DrawImage(image, x, y, width, height); }
    internal void DrawImage(Image image, float x, float y, RectangleF srcRect, GraphicsUnit srcUnit) { graphics.DrawImage(image, x, y, srcRect, srcUnit); }
    internal void DrawImage(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit) { graphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit); }
    internal void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit) { graphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit); }
    internal void DrawImage(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttrs) { graphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttrs); }
    internal void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr) { graphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttr); }
    internal void TranslateTransform(float dx, float dy) { graphics.TranslateTransform(dx, dy); }
    internal void TranslateTransform(float dx, float dy, MatrixOrder order) { graphics.TranslateTransform(dx, dy, order); }
    internal void RotateTransform(float angle) { graphics.RotateTransform(angle); }
    internal void RotateTransform(float angle, MatrixOrder order) { graphics.RotateTransform(angle, order); }
    internal void ScaleTransform(float sx, float sy) { graphics.ScaleTransform(sx, sy); }
    internal void ScaleTransform(float sx, float sy, MatrixOrder order) { graphics.ScaleTransform(sx, sy, order); }
    internal void ResetTransform() { graphics.ResetTransform(); }
    internal void MultiplyTransform(Matrix matrix) { graphics.MultiplyTransform(matrix); }
    internal void MultiplyTransform(Matrix matrix, MatrixOrder order) { graphics.MultiplyTransform(matrix, order); }
    internal void SetClip(RectangleF rect) { graphics.SetClip(rect); }
    internal void SetClip(GraphicsPath path) { graphics.SetClip(path); }
    internal void SetClip(Rectangle rect) { graphics.SetClip(rect); }
    internal void SetClip(Graphics g) { graphics.SetClip(g); }
    internal void SetClip(Graphics g, CombineMode combineMode) { graphics.SetClip(g, combineMode); }
    internal void SetClip(Rectangle rect, CombineMode combineMode) { graphics.SetClip(rect, combineMode); }
    internal void SetClip(RectangleF rect, CombineMode combineMode) { graphics.SetClip(rect, combineMode); }
    internal void SetClip(Region region, CombineMode combineMode) { graphics.SetClip(region, combineMode); }
    internal void SetClip(GraphicsPath path, CombineMode combineMode) { graphics.SetClip(path, combineMode); }
    internal void ResetClip() { graphics.ResetClip(); }
    internal GraphicsState Save() { return graphics.Save(); }
    // Saved states also stack here, for the painters that restore the last one without naming it.
    private readonly System.Collections.Generic.Stack<GraphicsState> savedStates = new System.Collections.Generic.Stack<GraphicsState>();
    internal GraphicsState SaveState() { GraphicsState state = graphics.Save(); savedStates.Push(state); return state; }
    internal void RestoreState() { if (savedStates.Count > 0) graphics.Restore(savedStates.Pop()); }
    internal void RestoreState(GraphicsState state) { if (savedStates.Count > 0 && savedStates.Peek() == state) savedStates.Pop(); graphics.Restore(state); }
    internal float GetDpi() { return graphics.DpiX; }
    internal RectangleF GetClipBounds() { return graphics.ClipBounds; }
    internal Graphics GetGraphics() { return graphics; }
    internal void Restore(GraphicsState gstate) { graphics.Restore(gstate); }
    internal void Dispose() { graphics.Dispose(); }
}
