/*
 * Paints a box at the painter's offset, sized by hex.arnf() by hex.arng(). It saves the current
 * smoothing mode and switches to anti-aliasing. It can fill the box through a path brush and draw
 * it with a pen plus two lines through its centre. It then calls DrawContent and restores the
 * saved mode.
 */
using System.Drawing;



internal class DiamondSymbol : ShapePainter2 {
internal DiamondSymbol(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 shape)	:
		base(context, offsetX, offsetY, shape)
	{
	}

	internal override void Render()
	{
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Pen pen = LabelLayout3.CreatePen(hex.arno());
		System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(OffsetX, OffsetY, hex.arnf(), hex.arng());
		if (!hex.arnn().aeha())
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			graphicsPath.AddRectangle(rectangle);
			System.Drawing.Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), graphicsPath);
			Graphics.__n5feceb66ffc86f38d952786c(brush, rectangle);
		}
		if (!hex.arno().akxz())
		{
			float centerX = rectangle.X + rectangle.Width / 2f;
			float centerY = rectangle.Y + rectangle.Height / 2f;
			// Edge midpoints in order left, top, right, bottom. For a box at (10, 20) sized 40 by
			// 30 they are (10, 35), (30, 20), (50, 35), (30, 50). Pairing 0 with 2 and 1 with 3
			// gives a horizontal and a vertical line through (30, 35).
			System.Drawing.PointF[] points = new System.Drawing.PointF[4];
			points[0] = new System.Drawing.PointF(rectangle.X, centerY);
			points[1] = new System.Drawing.PointF(centerX, rectangle.Y);
			points[2] = new System.Drawing.PointF(rectangle.Right, centerY);
			points[3] = new System.Drawing.PointF(centerX, rectangle.Bottom);
			Graphics.__n5feceb66ffc86f38d952786c(pen, rectangle);
			Graphics.__n5feceb66ffc86f38d952786c(pen, points[0], points[2]);
			Graphics.__n5feceb66ffc86f38d952786c(pen, points[1], points[3]);
		}
		base.DrawContent();
		Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
