/*
 * Builds a 12-point star outline whose outer vertices lie on the ellipse filling the bounds and
 * whose inner vertices lie on a smaller concentric ellipse sized by hex.armr.mmn[0] or a default
 * ratio. It also positions a label rectangle inside hex.arok() and draws rotated text there. The
 * two overrides are independent, and both read their inputs from hex.
 */
using System;
internal class NarrowArcPathShape : ShapePainter2
{
	internal NarrowArcPathShape(RenderContext2 context, float x, float y, ShapeStyle5 style)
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
		// Both branches scale the height: with width > height the minimum is the height, and
		// otherwise the maximum is.
		if (hex.armr != null && hex.armr.mmn.Count > 0)
		{
			if (width > height)
			{
				float shortSide = System.Math.Min(width, height);
				inset = shortSide * System.Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
			}
			else
			{
				float longSide = System.Math.Max(width, height);
				inset = longSide * System.Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
			}
		}
		else
		{
			if (width > height)
			{
				float shortSide = System.Math.Min(width, height);
				inset = shortSide * 38541f / 100000f;
			}
			else
			{
				float longSide = System.Math.Max(width, height);
				inset = longSide * 38541f / 100000f;
			}
		}
		// innerHeight equals 2 × inset. For 120×120 bounds with the default ratio, inset is
		// 46.2492, and the inner width and height are both 92.4984.
		float halfGap = bounds.Height / 2f - inset;
		innerHeight = height - 2f * halfGap;
		innerWidth = innerHeight * width / height;
		path = new System.Drawing.Drawing2D.GraphicsPath();
		points = new System.Drawing.PointF[3];
		// 12 steps of 30° close the circle, with each inner vertex a half-step (15°) on. The int
		// casts truncate every point to a whole unit.
		for (int i = 0; i < 12; i++)
		{
			points[0] = new System.Drawing.PointF(
				(float)(int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(i * 30)) * width / 2.0),
				(float)(int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(i * 30)) * height / 2.0));
			points[2] = new System.Drawing.PointF(
				(float)(int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians((i + 1) * 30)) * width / 2.0),
				(float)(int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians((i + 1) * 30)) * height / 2.0));
			points[1] = new System.Drawing.PointF(
				(float)(int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(15 + i * 30)) * innerWidth / 2.0),
				(float)(int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(15 + i * 30)) * innerHeight / 2.0));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}

	internal override void DrawContent()
	{
		// The label area is 48% of hex.arok() in each direction, offset 26% across and 27% down.
		// For a 100×100 box at the origin, that gives (26,27,48,48).
		System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(
			hex.arok().X + hex.arok().Width * 0.26f,
			hex.arok().Y + hex.arok().Height * 0.27f,
			hex.arok().Width * 0.48f,
			hex.arok().Height * 0.48f);
		// Inflating by −akyf()/2 on each side shrinks the width and height by akyf() in total.
		if (!hex.arno().akxz())
		{
			rectangle.Inflate(-(hex.arno().akyf() / 2f), -(hex.arno().akyf() / 2f));
		}
		// The line spacing either moves the left edge right for the indented kinds, or trims the
		// right edge for None and Trimmed. Any other kind leaves the box unchanged.
		float spacing = LabelLayout3.LineSpacing(hex.arnp());
		if (hex.arnr() == ShapeKind2.Indented || hex.arnr() == ShapeKind2.IndentedAlternate)
		{
			rectangle.X += spacing;
		}
		else if (hex.arnr() == ShapeKind2.None || hex.arnr() == ShapeKind2.Trimmed)
		{
			rectangle.Width -= spacing;
		}
		// The armz() offsets are applied after sizing, so they move the box without resizing it.
		rectangle.X += (float)hex.armz().aegp();
		rectangle.Y += (float)hex.armz().aegr();
		LabelLayout3.DrawRotatedText(Graphics, hex, rectangle, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}

}
