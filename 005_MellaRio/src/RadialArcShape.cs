/*
 * Builds a five-pointed star outline sized to a bounding rectangle and returns it as a new
 * GraphicsPath. The inner points' distance from the centre comes from the first value in
 * hex.armr.mmn, or a default when there is none. The outer ellipse is enlarged so the star's
 * points reach the rectangle's edges. hex.arme picks an upright star or one mirrored top to
 * bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RadialArcShape : ShapePainter2
{
	internal RadialArcShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
	{
	}

	/// <summary>
	/// Each call makes a fresh path and keeps no state. hex.arme values outside 1 to 4 match no
	/// case, so the returned path is empty.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float innerHeight;
		float innerWidth;
		GraphicsPath graphicsPath;
		PointF[] points;
		int flip;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float inset = 0f;
		// At least one adjust value is needed, or the default 20040 is used. Both branches of the
		// ternary yield bounds.Height: width 200 and height 100 gives Min = 100, and width 50 and
		// height 100 gives Max = 100.
		if (hex.armr != null && hex.armr.mmn.Count > 0)
		{
			inset = (width > height ? Math.Min(width, height) : Math.Max(width, height)) * Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
		}
		else
		{
			inset = (width > height ? Math.Min(width, height) : Math.Max(width, height)) * 20040f / 100000f;
		}
		// The top point sits at the ellipse top and the lower points sit sin 54° below the centre,
		// so this height makes the star span exactly bounds.Height. Height 100 becomes 200 / 1.809
		// ≈ 110.56.
		height = (float)((double)(2f * height) / (1 + Math.Sin(AngleConversion.DegreesToRadians(54))));
		// Dividing by cos 18° lets the side points at 18° and 162° reach the box edges. Width 100
		// becomes ≈105.15, and the x shift below (≈2.57) recentres it.
		width = (float)((double)width / Math.Cos(AngleConversion.DegreesToRadians(18)));
		// With height 100 and no adjust value: inset = 50 − 20.04 + 6 = 35.96, so innerHeight ≈
		// 110.56 − 71.92 = 38.64. innerWidth keeps the outer aspect ratio.
		inset = bounds.Height / 2f - inset + 6f;
		innerHeight = height - 2f * inset;
		innerWidth = innerHeight * width / height;
		x = (float)((double)x - (double)width * (1 - Math.Cos(AngleConversion.DegreesToRadians(18))) / 2);
		graphicsPath = new GraphicsPath();
		points = new PointF[3];
		flip = hex.arme;
		switch (flip)
		{
			case 1:
			case 4:
			{
				// Each pass adds an outer point, the inner point 36° further on, then the next
				// outer point. Consecutive passes share an outer point, so the ten lines join into
				// one outline. Screen y grows downward, so sine is negated and 18 + 72 = 90° lands
				// at the top. Coordinates are truncated to whole pixels.
				for (int i = 0; i < 5; i++)
				{
					points[0] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians((double)(18 + i * 72))) * (double)width / 2)), (float)((int)(y + height / 2f + -Math.Sin(AngleConversion.DegreesToRadians((double)(18 + i * 72))) * (double)height / 2)));
					points[1] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians((double)(54 + i * 72))) * (double)innerWidth / 2)), (float)((int)(y + height / 2f + -Math.Sin(AngleConversion.DegreesToRadians((double)(54 + i * 72))) * (double)innerHeight / 2)));
					points[2] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians((double)(18 + (i + 1) * 72))) * (double)width / 2)), (float)((int)(y + height / 2f + -Math.Sin(AngleConversion.DegreesToRadians((double)(18 + (i + 1) * 72))) * (double)height / 2)));
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
				}
				break;
			}
			case 2:
			case 3:
			{
				for (int i = 0; i < 5; i++)
				{
					// These are the same points reflected within the enlarged height, so the
					// single point faces down instead of up.
					points[0] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians((double)(18 + i * 72))) * (double)width / 2)), (float)((int)(y + height - (height / 2f + -Math.Sin(AngleConversion.DegreesToRadians((double)(18 + i * 72))) * (double)height / 2))));
					points[1] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians((double)(54 + i * 72))) * (double)innerWidth / 2)), (float)((int)(y + height - (height / 2f + -Math.Sin(AngleConversion.DegreesToRadians((double)(54 + i * 72))) * (double)innerHeight / 2))));
					points[2] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians((double)(18 + (i + 1) * 72))) * (double)width / 2)), (float)((int)(y + height - (height / 2f + -Math.Sin(AngleConversion.DegreesToRadians((double)(18 + (i + 1) * 72))) * (double)height / 2))));
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
				}
				break;
			}
		}
		return graphicsPath;
	}
}
