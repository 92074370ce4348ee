/*
 * Draws a rectangle filled with the shape's fill and outlined with its line. Inside the outline it
 * adds one vertical line at one-eighth of the width and one horizontal line at one-eighth of the
 * height. It uses anti-aliasing and then restores the previous smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RECTANGLE : ShapeBase2
{
	internal RECTANGLE(RenderContext context, float x, float y, ShapeProperties properties) : base(context, x, y, properties)
	{
	}

	internal override void DrawGeometry()
	{
		float x, y, width, height;
		RectangleF rect;
		GraphicsPath path;
		Brush brush;
		SmoothingMode former;
		Pen pen;
		x = (float)left;
		y = (float)top;
		// The position comes from the left and top fields, while the size comes from the shape's
		// rectangle.
		RectangleF widthBounds = Shape.GetRectangle();
		width = widthBounds.Width;
		RectangleF heightBounds = Shape.GetRectangle();
		height = heightBounds.Height;
		rect = new RectangleF(x, y, width, height);
		path = new GraphicsPath();
		path.AddRectangle(rect);
		brush = PenBrushUtils.GetBrush(Shape.Fill, path);
		former = emfGraph.SmoothingMode;
		emfGraph.SmoothingMode = SmoothingMode.AntiAlias;
		pen = PenBrushUtils.GetPen(Shape.Line);
		if (!Shape.Fill.IsEmpty)
		{
			emfGraph.FillRectangle(brush, rect);
		}
		if (!Shape.Line.IsEmpty)
		{
			emfGraph.DrawRectangle(pen, x, y, width, height);
			// With x = 0 and width = 80, the vertical line runs at x = 10.
			emfGraph.DrawLine(pen, x + width / 8, y, x + width / 8, y + height);
			emfGraph.DrawLine(pen, x, y + height / 8, x + width, y + height / 8);
		}
		FinishBuilder();
		// The restore follows FinishBuilder, so that step still runs under anti-aliasing.
		emfGraph.SmoothingMode = former;
	}
}
