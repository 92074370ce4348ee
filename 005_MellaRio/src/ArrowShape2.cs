/*
 * Builds the outline of a horizontal arrow with a head at each end, sized to the given box but
 * placed at OriginX/OriginY rather than at bounds.X/Y. Values in hex.armr.mmn, scaled by 100000,
 * set the shaft thickness and how far each head reaches in. Two edge cases return simple fallback
 * figures; otherwise ten points are traced into a closed outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class ArrowShape2 : ShapePainter2
{
	internal ArrowShape2(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float num2;
		float num;
		PointF[] array;
		GraphicsPath graphicsPath;
		num2 = (num = 1f);
		array = new PointF[10];
		graphicsPath = new GraphicsPath();
		if (hex.armr != null)
		{
			if (hex.armr.mmn.Count > 0)
			{
				float num5 = 1f;
				// Shaft thickness is the height times the first value over 100000, so 50000 on a
				// box 100 high gives 50.
				num = bounds.Height * Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
				if (bounds.Width > bounds.Height)
				{
					num5 = bounds.Width / bounds.Height;
				}
				// num2 is the x of the right head's base. The second value (50000 if absent) is
				// divided by the width-to-height ratio, which stays 1 unless the box is wider than
				// tall. Example: a 200x100 box gives 200*(1-50000/200000)=150, so the heads span x
				// 0-50 and 150-200.
				num2 = bounds.Width * (1f - (hex.armr.mmn.Count > 1 ? Convert.ToSingle(hex.armr.mmn[1]) : 50000f) / (100000f * num5));
			}
			else
			{
				num = bounds.Height * 0.5f;
				float num8 = Math.Max(1f, bounds.Width / bounds.Height);
				num2 = bounds.Width * (1f - 50000f / (100000f * num8));
			}
		}
		else
		{
			float num9;
			num = bounds.Height * 0.5f;
			num9 = Math.Max(1f, bounds.Width / bounds.Height);
			num2 = bounds.Width * (1f - 50000f / (100000f * num9));
		}
		// Zero thickness with num2 at full width gives open lines from the left middle to the
		// right middle and down the right edge.
		if (num <= 0f && num2 == bounds.Width)
		{
			array[0] = new PointF(OriginX, bounds.Height / 2f + OriginY);
			array[1] = new PointF(bounds.Width + OriginX, OriginY);
			array[2] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
			array[3] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
			graphicsPath.AddLine(array[0], array[2]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			return graphicsPath;
		}
		// Zero thickness and a non-positive num2 give a right-pointing triangle filling the box.
		if (num <= 0f && num2 <= 0f)
		{
			array[0] = new PointF(OriginX, OriginY);
			array[1] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
			array[2] = new PointF(OriginX, bounds.Height + OriginY);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[0]);
			return graphicsPath;
		}
		// Points are set only for hex.arme 1 to 4. They run from the left tip across the top to
		// the right tip and back along the bottom, with the shaft between y=(H-num)/2 and that
		// plus num.
		switch (hex.arme)
		{
		case 1:
		case 2:
		case 3:
		case 4:
			array[0] = new PointF(OriginX, bounds.Height / 2f + OriginY);
			array[1] = new PointF(bounds.Width - num2 + OriginX, OriginY);
			array[2] = new PointF(bounds.Width - num2 + OriginX, (bounds.Height - num) / 2f + OriginY);
			array[3] = new PointF(num2 + OriginX, (bounds.Height - num) / 2f + OriginY);
			array[4] = new PointF(num2 + OriginX, OriginY);
			array[5] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
			array[6] = new PointF(num2 + OriginX, bounds.Height + OriginY);
			array[7] = new PointF(num2 + OriginX, (bounds.Height - num) / 2f + num + OriginY);
			array[8] = new PointF(bounds.Width - num2 + OriginX, (bounds.Height - num) / 2f + num + OriginY);
			array[9] = new PointF(bounds.Width - num2 + OriginX, bounds.Height + OriginY);
			break;
		}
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
