/*
 * Builds a four-point trapezoid path inside the bounds. Two corners are inset horizontally by an
 * amount taken from the element's first adjust value, or by a default fraction of the width.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShape2 : ShapePainter2
{
	internal PolygonShape2(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] array = new PointF[4];
		float num = 0f;
		if (element.atkk.afru.Count <= 0)
		{
			num = bounds.Width * 0.2549537f;
		}
		else
		{
			// The adjust value is on a 21600 scale, so a width of 100 with a value of 5400 gives
			// an inset of 25.
			num = bounds.Width * (Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f);
		}
		// Values 1 and 4 inset the bottom corners and 2 and 3 the top ones. Any other value leaves
		// all four points at (0,0).
		switch (element.atjy)
		{
		case 1:
		case 4:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width - num, y + height);
			array[3] = new PointF(x + num, y + height);
			break;
		case 2:
		case 3:
			array[0] = new PointF(x + num, y);
			array[1] = new PointF(x + width - num, y);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x, y + height);
			break;
		}
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(array);
		return path;
	}
}
