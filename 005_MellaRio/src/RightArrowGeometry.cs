/*
 * Builds an 18-point polygon: a horizontal double-headed arrow through rect's vertical centre,
 * crossed by a full-height strip of width num4 centred horizontally. The shape does not depend on
 * hex.arme; only hex.armr.mmn changes its proportions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RightArrowGeometry : ShapePainter2
{
	internal RightArrowGeometry(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
	{
	}
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// num is the shaft thickness, num2 is the half-height of each head, num3 is the head
		// length along x, and num4 is the width of the strip.
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		PointF[] array = new PointF[18];
		float a = Math.Min(rect.Width, rect.Height);
		// Indexes 0 to 3 are read only when mmn holds at least four values. The first
		// three scale with the shorter side, but mmn[3] scales with the full width.
		if (hex.armr != null && hex.armr.mmn.Count > 3)
		{
			num = a * (Convert.ToSingle(hex.armr.mmn[0]) / 100000f);
			num2 = a * Convert.ToSingle(hex.armr.mmn[1]) / 100000f;
			num3 = a * Convert.ToSingle(hex.armr.mmn[2]) / 100000f;
			num4 = rect.Width * Convert.ToSingle(hex.armr.mmn[3]) / 100000f;
		}
		else
		{
			// For a 200 by 100 rect, the defaults give num = num2 = num3 = 25 and num4 ≈ 96.25.
			num = a * 0.25f;
			num2 = a * 25000f / 100000f;
			num3 = a * 25000f / 100000f;
			num4 = rect.Width * 48123f / 100000f;
		}
		// Points start at the left tip and run over the top, and the strip's left edge sits at
		// (Width - num4) / 2. Continuing the example at origin (0,0): the left tip is (0, 50), the
		// head base is at x = 25 from y = 25 to 75, the shaft runs from y = 37.5 to 62.5, the
		// strip runs from x ≈ 51.88 to 148.12, and the right tip is (200, 50).
		array[0] = new PointF(rect.X, rect.Y + rect.Height / 2f);
		array[1] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f - num2);
		array[2] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f - num / 2f);
		array[3] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y + rect.Height / 2f - num / 2f);
		array[4] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y);
		array[5] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y);
		array[6] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y + rect.Height / 2f - num / 2f);
		array[7] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f - num / 2f);
		array[8] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f - num2);
		array[9] = new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2f);
		array[10] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f + num2);
		// Height/2 - num/2 + num works out to Height/2 + num/2, which is the lower edge of the
		// shaft.
		array[11] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f - num / 2f + num);
		array[12] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y + rect.Height / 2f - num / 2f + num);
		array[13] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y + rect.Height);
		array[14] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y + rect.Height);
		array[15] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y + rect.Height / 2f - num / 2f + num);
		array[16] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f - num / 2f + num);
		array[17] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f + num2);
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
