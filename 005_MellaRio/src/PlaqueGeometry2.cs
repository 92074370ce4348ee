/*
 * Builds a 17-point polygon made of an arrow along rect's vertical centre, with a horizontal bar
 * across its far end that carries arrowheads on both sides. Its sizes come from up to three values
 * in hex.armr.mmn, each scaled by rect's shorter side. hex.arme decides whether the single arrow
 * points up (cases 1 and 4) or down (cases 2 and 3).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PlaqueGeometry2 : ShapePainter2
{
	internal PlaqueGeometry2(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
	{
	}
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		float X = rect.X;
		float Y = rect.Y;
		float Width = rect.Width;
		float Height = rect.Height;
		// num is the thickness of both the stem and the bar, num2 is the half-width of each
		// arrowhead, and num3 is the head length measured along its arrow.
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float a = Math.Min(Width, Height);
		if (hex.armr != null)
		{
			// Indexes 0 to 2 are read only when mmn holds at least three values.
			if (hex.armr.mmn.Count > 2)
			{
				num = a * (Convert.ToSingle(hex.armr.mmn[0]) / 100000f);
				num2 = a * Convert.ToSingle(hex.armr.mmn[1]) / 100000f;
				num3 = a * Convert.ToSingle(hex.armr.mmn[2]) / 100000f;
				// A raw mmn[1] of 50000 zeroes the head length, and a raw mmn[1] of 0 zeroes the
				// thickness. Both tests compare the unscaled value, not the computed size.
				if (Convert.ToSingle(hex.armr.mmn[1]) == 50000f)
				{
					num3 = 0f;
				}
				if (Convert.ToSingle(hex.armr.mmn[1]) == 0f)
				{
					num = 0f;
				}
			}
			else
			{
				// With fewer than three values, all three sizes become a quarter of the shorter
				// side, the same as having no armr at all.
				num = a * 0.25f;
				num2 = a * 0.25f;
				num3 = a * 0.25f;
			}
		}
		else
		{
			num = a * 0.25f;
			num2 = a * 0.25f;
			num3 = a * 0.25f;
		}
		// num4 is the gap from each side to the head's base, num6 is half the thickness, num7 is
		// num2 - num/2 so the bar stays centred in the side heads, and x is the distance from the
		// left edge to the stem. For a 200 by 100 rect with defaults, a = 100, all sizes are 25,
		// num4 = 75, num6 = num7 = 12.5 and x = 87.5.
		float num4 = Width / 2f - num2;
		float num5 = num3;
		float num6 = num / 2f;
		float num7 = num2 - num / 2f;
		float x = Width / 2f - num6;
		PointF[] array = new PointF[17];
		switch (hex.arme)
		{
		// Traced with that example: the tip is at (X + 100, Y), the head base runs from X + 75 to
		// X + 125 at Y + 25, and the stem runs from X + 87.5 to X + 112.5. The bar spans Y + 62.5
		// to Y + 87.5, with side tips at X and X + 200 on Y + 75.
		case 1:
		case 4:
			array[0] = new PointF(X + num4, Y + num5);
			array[1] = new PointF(X + Width / 2f, Y);
			array[2] = new PointF(X + Width - num4, Y + num5);
			array[3] = new PointF(X + Width - x, Y + num5);
			array[4] = new PointF(X + Width - x, Y + Height - num7 - 2f * num6);
			array[5] = new PointF(X + Width - num5, Y + Height - num7 - 2f * num6);
			array[6] = new PointF(X + Width - num5, Y + Height - 2f * num7 - 2f * num6);
			array[7] = new PointF(X + Width, Y + Height - num7 - num6);
			array[8] = new PointF(X + Width - num5, Y + Height);
			array[9] = new PointF(X + Width - num5, Y + Height - num7);
			array[10] = new PointF(X + num5, Y + Height - num7);
			array[11] = new PointF(X + num5, Y + Height);
			array[12] = new PointF(X, Y + Height - num7 - num6);
			array[13] = new PointF(X + num5, Y + Height - 2f * num7 - 2f * num6);
			array[14] = new PointF(X + num5, Y + Height - num7 - 2f * num6);
			array[15] = new PointF(X + x, Y + Height - num7 - 2f * num6);
			array[16] = new PointF(X + x, Y + num5);
			break;
		// This is the same outline flipped top to bottom: the tip sits at Y + Height and the bar
		// is centred on Y + num2. Any other arme value leaves all 17 points at (0,0).
		case 2:
		case 3:
			array[0] = new PointF(X + num4, Y + Height - num5);
			array[1] = new PointF(X + Width / 2f, Y + Height);
			array[2] = new PointF(X + Width - num4, Y + Height - num5);
			array[3] = new PointF(X + Width - x, Y + Height - num5);
			array[4] = new PointF(X + Width - x, Y + num7 + num);
			array[5] = new PointF(X + Width - num5, Y + num7 + num);
			array[6] = new PointF(X + Width - num5, Y + 2f * num2);
			array[7] = new PointF(X + Width, Y + num2);
			array[8] = new PointF(X + Width - num5, Y);
			array[9] = new PointF(X + Width - num5, Y + num7);
			array[10] = new PointF(X + num5, Y + num7);
			array[11] = new PointF(X + num5, Y);
			array[12] = new PointF(X, Y + num2);
			array[13] = new PointF(X + num5, Y + 2f * num2);
			array[14] = new PointF(X + num5, Y + 2f * num2 - num7);
			array[15] = new PointF(X + x, Y + 2f * num2 - num7);
			array[16] = new PointF(X + x, Y + Height - num5);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
