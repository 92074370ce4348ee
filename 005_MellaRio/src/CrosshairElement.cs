/*
 * Draws an ellipse with an X through it. The rectangle is OriginLeft and OriginTop with the size
 * of Shape.autr(), and it is filled with a brush built on that ellipse path. It is then outlined
 * and crossed by two diagonals, all with antialiasing on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

internal class CrosshairElement : ShapeRenderer3
{
	internal CrosshairElement(RenderContext2 context, float originLeft, float originTop, ShapeStyle style)
		: base(context, originLeft, originTop, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The current smoothing mode is saved first and restored at the very end, so antialiasing
		// does not carry over to later drawing.
		SmoothingMode previousMode = Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		float num = OriginLeft;
		float num2 = OriginTop;
		float width = Shape.autr().Width;
		float height = Shape.autr().Height;
		RectangleF rect = new RectangleF(num, num2, width, height);
		Pen pen = DrawingStyles.CreatePen(Shape.autt());
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddEllipse(rect);
		Brush brush = DrawingStyles.CreatePathBrush(Shape.auts(), graphicsPath);
		if (!Shape.auts().xzt())
		{
			Canvas.__n5feceb66ffc86f38d952786c(brush, rect);
		}
		if (!Shape.autt().ayfa())
		{
			Canvas.__n5feceb66ffc86f38d952786c(pen, num, num2, width, height);
			// Each end point lies on the ellipse at center x + half width × cos a and center y −
			// half height × sin a. Subtracting the sine puts 45 and 135 above the center. The
			// lines join 45 to 225 and 135 to 315, crossing at the center.
			Canvas.__n6b86b273ff34fce19d6b804e(pen, num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.ToRadians(45.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.ToRadians(45.0))), num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.ToRadians(225.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.ToRadians(225.0))));
			Canvas.__n6b86b273ff34fce19d6b804e(pen, num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.ToRadians(135.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.ToRadians(135.0))), num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.ToRadians(315.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.ToRadians(315.0))));
		}
		RenderContent();
		Canvas.__n5feceb66ffc86f38d952786c(previousMode);
	}
}
