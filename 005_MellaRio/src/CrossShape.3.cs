/*
 * Draws a boxed cross with anti-aliasing turned on. It fills the element's rectangle with a brush
 * built from the element's fill settings, then outlines that rectangle and draws two diagonals
 * across the ellipse inscribed in it. It then runs the base layout step and puts back the
 * smoothing mode it saved at the start.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class CrossShape : ShapeElement
{
	internal CrossShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
	{
	}
	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The current smoothing mode is saved first so it can be put back at the very end, which
		// keeps the anti-aliasing from leaking into later drawing on the same graphics.
		SmoothingMode previousMode = this.graphics.__n8527a891e224136950ff32ca();
		this.graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		float left = this.originX;
		float top = this.originY;
		float width = this.element.armr().Width;
		float height = this.element.armr().Height;
		RectangleF bounds = new RectangleF(left, top, width, height);
		Pen pen = ShapeGeometry2.CreatePen(this.element.armt());
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(bounds);
		Brush brush = ShapeGeometry2.CreatePathBrush(this.element.arms(), path);
		// The fill is skipped when the fill settings report aegf(); the outline below is handled
		// separately, so a shape can be outlined without being filled.
		if(!this.element.arms().aegf())
		{
			this.graphics.__n5feceb66ffc86f38d952786c(brush, bounds);
		}
		if(!this.element.armt().akxe())
		{
			this.graphics.__n5feceb66ffc86f38d952786c(pen, left, top, width, height);
			float centerX = left + width / 2f;
			float centerY = top + height / 2f;
			float radiusX = width / 2f;
			float radiusY = height / 2f;
			// Endpoints lie on the inscribed ellipse, not on the rectangle's corners. Sine is
			// subtracted because screen y grows downward. With bounds 100x60 at the origin, the
			// 45° point is (50+35.4, 30-21.2) = (85.4, 8.8).
			this.graphics.__n6b86b273ff34fce19d6b804e(pen,
				centerX + (float)(radiusX * Math.Cos(AngleMath.agsk(45d))),
				centerY - (float)(radiusY * Math.Sin(AngleMath.agsk(45d))),
				centerX + (float)(radiusX * Math.Cos(AngleMath.agsk(225d))),
				centerY - (float)(radiusY * Math.Sin(AngleMath.agsk(225d))));
			this.graphics.__n6b86b273ff34fce19d6b804e(pen,
				centerX + (float)(radiusX * Math.Cos(AngleMath.agsk(135d))),
				centerY - (float)(radiusY * Math.Sin(AngleMath.agsk(135d))),
				centerX + (float)(radiusX * Math.Cos(AngleMath.agsk(315d))),
				centerY - (float)(radiusY * Math.Sin(AngleMath.agsk(315d))));
		}
		// Called while anti-aliasing is still on, before the saved mode is restored.
		base.LayoutContent();
		this.graphics.__n5feceb66ffc86f38d952786c(previousMode);
	}
}
