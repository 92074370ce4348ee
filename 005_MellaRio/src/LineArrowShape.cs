/*
 * Builds a closed single-headed horizontal arrow from bounds, shifted by float_4 and float_5. It
 * uses the same thickness and offset rules as the block arrow: the shaft comes from the first
 * value of class1065_0.hyperlink.arrayList_0 and the head offset from the second. Two
 * zero-thickness cases return bare line sets early. Otherwise int_3 1 or 2 points the head left, 3
 * or 4 points it right, and the seven points are joined and closed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineArrowShape : ShapeBase
{
	internal LineArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float thickness = 1f;
		float offset = 1f;
		PointF[] array = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		if (this.class1065_0.hyperlink != null)
		{
			// The first value over float_2 sets the shaft's share of the height; a missing second
			// value falls back to 50000f.
			if (this.class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				thickness = bounds.Height * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[0]) / this.float_2;
				float ratio;
				if (bounds.Width > bounds.Height)
				{
					ratio = bounds.Width / bounds.Height;
				}
				else
				{
					ratio = 1f;
				}
				// The head is Width - offset long in both directions. Example: a 300 by 100 frame
				// gives ratio 3, and a second value equal to float_2 gives offset = 300 * (1 - 1 /
				// 3) = 200, so the head is 100 long, the same as the height.
				offset = bounds.Width * (1f - (this.class1065_0.hyperlink.arrayList_0.Count > 1 ? Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[1]) : 50000f) / (this.float_2 * ratio));
			}
			else
			{
				thickness = bounds.Height * 0.5f;
				float ratio = bounds.Width / bounds.Height;
				// Tall frames keep the ratio at 1, so the head value is taken against the width
				// alone.
				if (bounds.Width < bounds.Height)
				{
					ratio = 1f;
				}
				offset = bounds.Width * (1f - 50000f / (this.float_2 * ratio));
			}
		}
		else
		{
			thickness = bounds.Height * 0.5f;
			float ratio = bounds.Width / bounds.Height;
			if (bounds.Width < bounds.Height)
			{
				ratio = 1f;
			}
			offset = bounds.Width * (1f - 50000f / (this.float_2 * ratio));
		}
		// A zero-height shaft with a zero head value returns lines through the left middle, the
		// right middle and the right edge's corners, with no CloseFigure.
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
		// With no shaft and an offset at or below zero, reached once the head value hits float_2
		// times ratio, a triangle from the left corners to the right middle is returned.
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
		switch (this.class1065_0.int_3)
		{
		case 1:
			// This is the left-pointing head, with its tip at the left middle and its base at x
			// Width - offset; the shaft runs on to the right edge. Height - (Height - thickness) /
			// 2 is the same lower shaft edge as (Height - thickness) / 2 + thickness.
			array[0] = new PointF(this.float_4, bounds.Height / 2f + this.float_5);
			array[1] = new PointF(bounds.Width - offset + this.float_4, this.float_5);
			array[2] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[3] = new PointF(bounds.Width + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[4] = new PointF(bounds.Width + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[5] = new PointF(bounds.Width - offset + this.float_4, bounds.Height - (bounds.Height - thickness) / 2f + this.float_5);
			array[6] = new PointF(bounds.Width - offset + this.float_4, bounds.Height + this.float_5);
			break;
		case 2:
			array[0] = new PointF(this.float_4, bounds.Height / 2f + this.float_5);
			array[1] = new PointF(bounds.Width - offset + this.float_4, this.float_5);
			array[2] = new PointF(bounds.Width - offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[3] = new PointF(bounds.Width + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[4] = new PointF(bounds.Width + this.float_4, (bounds.Height - thickness) / 2f + thickness + this.float_5);
			array[5] = new PointF(bounds.Width - offset + this.float_4, bounds.Height - (bounds.Height - thickness) / 2f + this.float_5);
			array[6] = new PointF(bounds.Width - offset + this.float_4, bounds.Height + this.float_5);
			break;
		case 3:
			// This is the right-pointing head: the shaft runs from the left edge to the head base
			// at x offset, and the tip is at the right middle.
			array[0] = new PointF(this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[1] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[2] = new PointF(offset + this.float_4, this.float_5);
			array[3] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[4] = new PointF(offset + this.float_4, bounds.Height + this.float_5);
			array[5] = new PointF(offset + this.float_4, bounds.Height - (bounds.Height - thickness) / 2f + this.float_5);
			array[6] = new PointF(this.float_4, bounds.Height - (bounds.Height - thickness) / 2f + this.float_5);
			break;
		case 4:
			array[0] = new PointF(this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[1] = new PointF(offset + this.float_4, (bounds.Height - thickness) / 2f + this.float_5);
			array[2] = new PointF(offset + this.float_4, this.float_5);
			array[3] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + this.float_5);
			array[4] = new PointF(offset + this.float_4, bounds.Height + this.float_5);
			array[5] = new PointF(offset + this.float_4, bounds.Height - (bounds.Height - thickness) / 2f + this.float_5);
			array[6] = new PointF(this.float_4, bounds.Height - (bounds.Height - thickness) / 2f + this.float_5);
			break;
		}
		// The points are joined in array order and closed; an int_3 outside 1 to 4 leaves all
		// seven at (0,0).
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
