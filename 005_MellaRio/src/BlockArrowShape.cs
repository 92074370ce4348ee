/*
 * Builds a closed GraphicsPath for a horizontal arrow with a head at each end. It works from the
 * frame in bounds and up to two values read from class1065_0.hyperlink.arrayList_0. The values
 * become a shaft thickness and a head-base offset. Two zero-thickness cases return bare line sets
 * early. Otherwise ten corner points, shifted by float_4 and float_5, are joined in order and the
 * figure is closed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArrowShape : ShapeBase
{
	internal BlockArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float thickness = 1f;
		float offset = 1f;
		PointF[] array = new PointF[10];
		GraphicsPath graphicsPath = new GraphicsPath();
		// With no hyperlink, or an empty value list, the fallback branches use half the height for
		// the shaft and 50000f as the head value.
		if (this.class1065_0.hyperlink != null)
		{
			if (this.class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				// The first value, divided by float_2, is the shaft's share of the height. For
				// example, a value equal to half of float_2 on a 100-high frame gives a 50-high
				// shaft.
				thickness = bounds.Height * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[0]) / this.float_2;
				float ratio;
				// On wide frames the head value is divided by the width-to-height ratio, so the
				// head length follows the height rather than the width.
				if (bounds.Width > bounds.Height)
				{
					ratio = bounds.Width / bounds.Height;
				}
				else
				{
					ratio = 1f;
				}
				// offset is the x of the right head's base, measured from the left; the left
				// head's base sits at Width - offset. Example: a 200 by 100 frame gives ratio 2,
				// and a second value of half of float_2 gives offset = 200 * (1 - 0.5 / 2) = 150,
				// so the heads' bases sit at x 50 and x 150. A missing second value falls back to
				// 50000f.
				offset = bounds.Width * (1f - (this.class1065_0.hyperlink.arrayList_0.Count > 1 ? Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[1]) : 50000f) / (this.float_2 * ratio));
			}
			else
			{
				// As in the explicit-value branch, the ratio is floored at 1 on tall frames.
				thickness = bounds.Height * 0.5f;
				float ratio = Math.Max(1f, bounds.Width / bounds.Height);
				offset = bounds.Width * (1f - 50000f / (this.float_2 * ratio));
			}
		}
		else
		{
			thickness = bounds.Height * 0.5f;
			float ratio = Math.Max(1f, bounds.Width / bounds.Height);
			offset = bounds.Width * (1f - 50000f / (this.float_2 * ratio));
		}
		// offset equals the width when the head value is zero. With no shaft as well, only lines
		// through the left middle, the right middle and the right edge's corners are returned,
		// with no CloseFigure.
		if (thickness <= 0f && offset == bounds.Width)
		{
			array[0] = new PointF(this.float_4, bounds.Height / 2f + this.float_5);
			array[1] = new PointF(bounds.Width + this.float_4, this.float_5);
			array[2] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[3] = new PointF(bounds.Width + this.float_4, bounds.Height + this.float_5);
			graphicsPath.AddLine(array[0], array[2]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			return graphicsPath;
		}
		// offset drops to zero or below once the head value reaches float_2 times ratio. With no
		// shaft, a triangle from the left corners to the right middle is returned instead.
		if (thickness <= 0f && offset <= 0f)
		{
			array[0] = new PointF(this.float_4, this.float_5);
			array[1] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[2] = new PointF(this.float_4, bounds.Height + this.float_5);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[0]);
			return graphicsPath;
		}
		// int_3 values 1 to 4 all build the same ten points; any other value leaves every point at
		// (0,0).
		switch (this.class1065_0.int_3)
		{
		case 1:
			// From the left tip, the points go up to the left head's top corner, in to the shaft
			// top, and across to the right head's base. They then go out to its top corner and the
			// right tip, and mirror back along the bottom. The shaft spans y (Height - thickness)
			// / 2 to that plus thickness.
			array[0] = new PointF(this.float_4, bounds.Height / 2f + this.float_5);
			array[1] = new PointF(bounds.Width - offset + this.float_4, this.float_5);
			array[2] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[3] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[4] = new PointF(offset + this.float_4, this.float_5);
			array[5] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[6] = new PointF(offset + this.float_4, bounds.Height + this.float_5);
			array[7] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[8] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[9] = new PointF(bounds.Width - offset + this.float_4, bounds.Height + this.float_5);
			break;
		case 2:
			array[0] = new PointF(this.float_4, bounds.Height / 2f + this.float_5);
			array[1] = new PointF(bounds.Width - offset + this.float_4, this.float_5);
			array[2] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[3] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[4] = new PointF(offset + this.float_4, this.float_5);
			array[5] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[6] = new PointF(offset + this.float_4, bounds.Height + this.float_5);
			array[7] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[8] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[9] = new PointF(bounds.Width - offset + this.float_4, bounds.Height + this.float_5);
			break;
		case 3:
			array[0] = new PointF(this.float_4, bounds.Height / 2f + this.float_5);
			array[1] = new PointF(bounds.Width - offset + this.float_4, this.float_5);
			array[2] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[3] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[4] = new PointF(offset + this.float_4, this.float_5);
			array[5] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[6] = new PointF(offset + this.float_4, bounds.Height + this.float_5);
			array[7] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[8] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[9] = new PointF(bounds.Width - offset + this.float_4, bounds.Height + this.float_5);
			break;
		case 4:
			array[0] = new PointF(this.float_4, bounds.Height / 2f + this.float_5);
			array[1] = new PointF(bounds.Width - offset + this.float_4, this.float_5);
			array[2] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[3] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[4] = new PointF(offset + this.float_4, this.float_5);
			array[5] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[6] = new PointF(offset + this.float_4, bounds.Height + this.float_5);
			array[7] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[8] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[9] = new PointF(bounds.Width - offset + this.float_4, bounds.Height + this.float_5);
			break;
		}
		// The ten points are joined in array order, so reordering the assignments above would make
		// edges cross.
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[7]);
		graphicsPath.AddLine(array[7], array[8]);
		graphicsPath.AddLine(array[8], array[9]);
		graphicsPath.AddLine(array[9], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
