/*
 * Builds a 32-point star outline: the outer vertices lie on the ellipse that fills the bounds, and
 * the inner vertices lie on a smaller concentric ellipse. The inner ellipse's size comes from
 * hex.armr.mmn[0] or from a default ratio. The override returns a new GraphicsPath for the given
 * bounds and keeps no state.
 */
using System;
internal class ArcPathShape : ShapePainter2
{
	internal ArcPathShape(RenderContext2 context, float x, float y, ShapeStyle5 style)
		: base(context, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		float innerHeight;
		float innerWidth;
		System.Drawing.Drawing2D.GraphicsPath path;
		System.Drawing.PointF[] points;
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float inset = 0f;
		// The ratio is mmn[0] in hundred-thousandths. Both branches reduce to height times the
		// ratio, because when width > height the minimum is the height, and otherwise the maximum
		// is.
		if (hex.armr != null && hex.armr.mmn.Count > 0)
		{
			if (width > height)
			{
				float shortSide = System.Math.Min(width, height);
				inset = shortSide * System.Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
			}
			else
			{
				inset = System.Math.Max(width, height) * System.Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
			}
		}
		else
		{
			if (width > height)
			{
				float shortSide = System.Math.Min(width, height);
				inset = shortSide * 38542f / 100000f;
			}
			else
			{
				float longSide = System.Math.Max(width, height);
				inset = longSide * 38542f / 100000f;
			}
		}
		// innerHeight works out to 2 × inset, so inset is the inner ellipse's vertical radius. For
		// 200×100 bounds with the default ratio, inset is 38.542, halfGap 11.458, innerHeight
		// 77.084 and innerWidth 154.168, which keeps the bounds' aspect ratio.
		float halfGap = bounds.Height / 2f - inset;
		innerHeight = height - 2f * halfGap;
		innerWidth = innerHeight * width / height;
		path = new System.Drawing.Drawing2D.GraphicsPath();
		points = new System.Drawing.PointF[3];
		// 32 steps of 11.25° cover 360°, and each step's end point equals the next step's start,
		// so the lines join into one outline. The middle vertex sits half a step (5.625°) along on
		// the inner ellipse. Sine is negated so angles run counterclockwise on screen, and the int
		// casts truncate every coordinate.
		for (int i = 0; i < 32; i++)
		{
			points[0] = new System.Drawing.PointF(
				(float)(int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(i * 11.25)) * width / 2.0),
				(float)(int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(i * 11.25)) * height / 2.0));
			points[2] = new System.Drawing.PointF(
				(float)(int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians((i + 1) * 11.25)) * width / 2.0),
				(float)(int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians((i + 1) * 11.25)) * height / 2.0));
			points[1] = new System.Drawing.PointF(
				(float)(int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(5.625 + i * 11.25)) * innerWidth / 2.0),
				(float)(int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(5.625 + i * 11.25)) * innerHeight / 2.0));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
