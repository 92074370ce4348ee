/*
 * Builds, without drawing, the outline of a notched arrow fitted to a given rectangle, as one
 * eight-point polygon whose last point is the notch cut into the tail. Shaft and head sizes come
 * from up to two adjustment values or defaults, and hex.arme chooses whether the head points right
 * or left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class NotchedOutlineBuilder : ShapePainter2
{
	internal NotchedOutlineBuilder(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
		: base(context, originX, originY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftHeight = 0f;
		float headLength = 0f;
		float size = Math.Min(width, height);
		if (hex.armr != null && hex.armr.mmn.Count > 0)
		{
			// Both branches make the shaft the adjustment over 100000 of the full height: for
			// 50x100 with the default 50000, 50 times 50000/50000 gives 50.
			if (height > width)
			{
				shaftHeight = size * (Convert.ToSingle(hex.armr.mmn[0]) / (100000f * width / height));
			}
			else
			{
				shaftHeight = size * (Convert.ToSingle(hex.armr.mmn[0]) / 100000f);
			}
			headLength = hex.armr.mmn.Count > 1 ? size * Convert.ToSingle(hex.armr.mmn[1]) / 100000f : size * 0.5f;
		}
		else
		{
			if (height > width)
			{
				shaftHeight = size * (50000f / (100000f * width / height));
			}
			else
			{
				shaftHeight = size * 0.5f;
			}
			headLength = size * 0.5f;
		}
		GraphicsPath path = new GraphicsPath();
		float shaftTop = (height - shaftHeight) / 2f;
		// shaftTop plus half the shaft is half the height, so this is headLength times shaftHeight
		// over height: 50 times 50/100, or 25, for 200x100 with defaults. A zero height gives 0/0,
		// which is NaN in float arithmetic.
		float notchDepth = shaftHeight / 2f / (shaftTop + shaftHeight / 2f) * headLength;
		System.Drawing.PointF[] array = new System.Drawing.PointF[8];
		// Values 1 and 2 point right, and 3 and 4 point left as a mirror image; any other value
		// leaves all eight points at (0,0).
		switch (hex.arme)
		{
		case 1:
		case 2:
		{
			array[0] = new System.Drawing.PointF(x, y + shaftTop);
			array[1] = new System.Drawing.PointF(x + width - headLength, y + shaftTop);
			array[2] = new System.Drawing.PointF(x + width - headLength, y);
			array[3] = new System.Drawing.PointF(x + width, y + height / 2f);
			array[4] = new System.Drawing.PointF(x + width - headLength, y + height);
			array[5] = new System.Drawing.PointF(x + width - headLength, y + height - shaftTop);
			array[6] = new System.Drawing.PointF(x, y + height - shaftTop);
			array[7] = new System.Drawing.PointF(x + notchDepth, y + shaftTop + shaftHeight / 2f);
			break;
		}
		case 3:
		case 4:
		{
			array[0] = new System.Drawing.PointF(x + width, y + shaftTop);
			array[1] = new System.Drawing.PointF(x + headLength, y + shaftTop);
			array[2] = new System.Drawing.PointF(x + headLength, y);
			array[3] = new System.Drawing.PointF(x, y + height / 2f);
			array[4] = new System.Drawing.PointF(x + headLength, y + height);
			array[5] = new System.Drawing.PointF(x + headLength, y + height - shaftTop);
			array[6] = new System.Drawing.PointF(x + width, y + height - shaftTop);
			array[7] = new System.Drawing.PointF(x + width - notchDepth, y + shaftTop + shaftHeight / 2f);
			break;
		}
		}
		path.AddPolygon(array);
		return path;
	}
}
