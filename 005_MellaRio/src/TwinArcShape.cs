/*
 * Draws a shape lying on its side, like a cylinder. A full ellipse forms the right end and a half
 * arc forms the left end, joined by top and bottom lines. It uses the shape's fill and line styles
 * with anti-aliasing, then renders the content and restores the smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TwinArcShape : ShapeRenderer3
{
	internal TwinArcShape(RenderContext2 parCanvas, float parX, float parY, ShapeStyle parShapeBean)
		: base(parCanvas, parX, parY, parShapeBean)
	{
	}

	internal override void Draw()
	{
		// The position comes from the base renderer's origin; only the width and height are taken
		// from the shape bounds.
		float left = base.OriginLeft;
		float top = base.OriginTop;
		RectangleF rectangleF = Shape.GetBounds();
		float width = rectangleF.Width;
		RectangleF rectangleF2 = Shape.GetBounds();
		float height = rectangleF2.Height;
		RectangleF parRect = new RectangleF(left, top, width, height);
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The brush is built from a path covering the whole bounding rectangle, and the same brush
		// fills both the end ellipse and the body.
		GraphicsPath parPath = new GraphicsPath();
		parPath.AddRectangle(parRect);
		Brush brush = DrawingStyles.CreatePathBrush(Shape.GetFill(), parPath);
		Pen pen = DrawingStyles.CreatePen(Shape.GetLine());
		if (!Shape.GetFill().IsNone())
		{
			// Example: width 300 puts the end ellipse at left+200, 100 wide, and the straight
			// edges run between left+50 and left+250.
			Canvas.FillEllipse(brush, left + 2f * width / 3f, top, width / 3f, height);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddArc(left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
			graphicsPath.AddLine(left + 5f * width / 6f, top + height, left + width / 6f, top + height);
			graphicsPath.AddArc(left, top, width / 3f, height, 90f, 180f);
			graphicsPath.AddLine(left + width / 6f, top, left + 5f * width / 6f, top);
			graphicsPath.CloseFigure();
			Canvas.FillPath(brush, graphicsPath);
		}
		if (!Shape.GetLine().IsNone())
		{
			// The outline is drawn piece by piece, not as one path: the full end ellipse, then the
			// arcs and lines.
			Canvas.DrawEllipse(pen, left + 2f * width / 3f, top, width / 3f, height);
			Canvas.DrawArc(pen, left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
			Canvas.DrawLine(pen, left + 5f * width / 6f, top + height, left + width / 6f, top + height);
			Canvas.DrawArc(pen, left, top, width / 3f, height, 90f, 180f);
			Canvas.DrawLine(pen, left + width / 6f, top, left + 5f * width / 6f, top);
		}
		RenderContent();
		// Smoothing is restored only after RenderContent, so the content is also drawn
		// anti-aliased.
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
