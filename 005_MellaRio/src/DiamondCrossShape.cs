/*
 * Draws a rectangle split by a horizontal and a vertical line through its midpoints, then the
 * shape's text, with anti-aliasing switched on only for this call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondCrossShape : ShapeBase
{
	internal DiamondCrossShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}

	internal override void DrawBody()
	{
		// Saved so the canvas smoothing mode can be restored once the text is drawn.
		SmoothingMode smoothingMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		RectangleF rect = new RectangleF(float_0, float_1, class1065_0.Width(), class1065_0.Height());
		// The fill is skipped when TextBody().method_1() is true, and the outline block below
		// depends on Outline().method_3() in the same way.
		if (!class1065_0.TextBody().method_1())
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), path);
			interface83_0.FillRectF(brush, rect);
		}
		if (!class1065_0.Outline().method_3())
		{
			// Midpoints of the left, top, right and bottom edges; the lines join 0 to 2 and 1 to
			// 3.
			PointF[] array = new PointF[4];
			array[0] = new PointF(rect.X, rect.Y + rect.Height / 2f);
			array[1] = new PointF(rect.X + rect.Width / 2f, rect.Y);
			array[2] = new PointF(rect.Right, rect.Y + rect.Height / 2f);
			array[3] = new PointF(rect.X + rect.Width / 2f, rect.Bottom);
			interface83_0.DrawRectangleOutlineF(pen, rect);
			interface83_0.DrawLineF(pen, array[0], array[2], -1, -1);
			interface83_0.DrawLineF(pen, array[1], array[3], -1, -1);
		}
		base.DrawText();
		interface83_0.SetSmoothingMode(smoothingMode);
	}
}
