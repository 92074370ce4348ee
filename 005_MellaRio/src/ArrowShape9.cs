/*
 * Paints a right-pointing block arrow whose tail is two thin vertical bars left of the shaft,
 * sized from the shape's width, height and up to two adjustment values. The bars and the arrow
 * polygon share one brush, built over the bounding rectangle, and one pen. Fill runs before
 * outline so outlines sit on top, and base.DrawContent runs last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class ArrowShape9 : ShapePainter2
{
	internal ArrowShape9(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
		: base(context, originX, originY, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		float x = OriginX;
		float y = OriginY;
		float width = hex.arnf();
		float height = hex.arng();
		float shaftHeight = 0f;
		float headLength = 0f;
		float size = Math.Min(width, height);
		RectangleF bounds = new RectangleF(x, y, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), boundsPath);
		Pen pen = LabelLayout3.CreatePen(hex.arno());
		if (hex.armr != null && hex.armr.mmn.Count > 0)
		{
			// Adjustments are parts of 100000 of the shorter side: mmn[0] of 50000 on a 200x100
			// shape gives a shaft 50 high, and a missing mmn[1] gives a head half the shorter
			// side.
			shaftHeight = size * (Convert.ToSingle(hex.armr.mmn[0]) / 100000f);
			headLength = hex.armr.mmn.Count > 1 ? size * Convert.ToSingle(hex.armr.mmn[1]) / 100000f : size * 0.5f;
		}
		else
		{
			shaftHeight = size * 0.5f;
			headLength = size * 0.5f;
		}
		// With the defaults on 200x100, headStart is 150, shaftTop 25, shaftSpan 50 and scale 100,
		// so the bars are 3.333 and 6.065 wide at offsets 0 and 6.444 and the shaft begins at
		// 15.777.
		float headStart = width - headLength;
		float shaftTop = (height - shaftHeight) / 2f;
		float shaftSpan = height - 2f * shaftTop;
		float scale = (width > height) ? height : width;
		float firstStripeWidth = 0.03333f * scale;
		float secondStripeWidth = 0.06065f * scale;
		RectangleF firstStripe = new RectangleF(x, y + shaftTop, firstStripeWidth, shaftSpan);
		RectangleF secondStripe = new RectangleF(x + 0.06444f * scale, y + shaftTop, secondStripeWidth, shaftSpan);
		System.Drawing.PointF[] points = new System.Drawing.PointF[7];
		GraphicsPath arrowPath = new GraphicsPath();
		points[0] = new System.Drawing.PointF(x + 0.15777f * scale, y + shaftTop);
		points[1] = new System.Drawing.PointF(x + headStart, y + shaftTop);
		points[2] = new System.Drawing.PointF(x + headStart, y);
		points[3] = new System.Drawing.PointF(x + width, y + height / 2f);
		points[4] = new System.Drawing.PointF(x + headStart, y + height);
		points[5] = new System.Drawing.PointF(x + headStart, y + height - shaftTop);
		points[6] = new System.Drawing.PointF(x + 0.15777f * scale, y + height - shaftTop);
		arrowPath.AddPolygon(points);
		// Each flag governs all three parts at once: fill is skipped when arnn().aeha() is true,
		// and outline when arno().akxz() is true.
		if (!hex.arnn().aeha())
		{
			Graphics.__n6b86b273ff34fce19d6b804e(brush, firstStripe);
			Graphics.__n6b86b273ff34fce19d6b804e(brush, secondStripe);
			Graphics.__n5feceb66ffc86f38d952786c(brush, arrowPath);
		}
		if (!hex.arno().akxz())
		{
			Graphics.__nd4735e3a265e16eee03f5971(pen, x, y + shaftTop, firstStripeWidth, shaftSpan);
			Graphics.__nd4735e3a265e16eee03f5971(pen, x + 0.06444f * scale, y + shaftTop, secondStripeWidth, shaftSpan);
			Graphics.__n5feceb66ffc86f38d952786c(pen, arrowPath);
		}
		base.DrawContent();
	}
}
