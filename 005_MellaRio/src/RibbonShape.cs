/*
 * Draws a ribbon: two horizontal bands spanning the middle 73% of the width, crossed by a slanted
 * strip that runs from OriginY to OriginY plus the bounds height. The constructor passes a flip or
 * half-turn matrix to Graphics, so CreatePath builds one outline whatever the flip mode.
 * CreatePath takes band height, gap and angle from adjustments or defaults, then traces twenty
 * points.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RibbonShape : ShapePainter2 {
	internal RibbonShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) {
		// With W and H the bounds size, mode 3 maps (x,y) to (W−x, H−y), mode 2 to (x, H−y) and
		// mode 4 to (W−x, y). Mode 1 and other values add no transform.
		switch (ShapeData.FlipMode) {
		case 3: {
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
			Graphics.ApplyTransform(matrix);
			break;
		}
		case 2: {
			Matrix matrix3 = new Matrix(1f, 0f, 0f, -1f, 0f, ShapeData.GetBounds().Height);
			Graphics.ApplyTransform(matrix3);
			break;
		}
		case 4: {
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, ShapeData.GetBounds().Width, 0f);
			Graphics.ApplyTransform(matrix2);
			break;
		}
		}
	}

	internal override GraphicsPath CreatePath(RectangleF bounds) {
		GraphicsPath graphicsPath = new GraphicsPath();
		float bandHeight;
		float angleDegrees;
		float bandGap;
		// Heights are fractions of GetScale() in units of 1/100000, and the angle is in 1/60000 of
		// a degree. The defaults are 23.52% and 11.759% of the scale, and 110 degrees.
		if (ShapeData.Adjustments == null || ShapeData.Adjustments.Values.Count <= 2)
		{
			bandHeight = ShapeData.GetScale() * 23520f / 100000f;
			angleDegrees = 110f;
			bandGap = ShapeData.GetScale() * 11759f / 100000f;
		}
		else
		{
			// The three adjustment values are indexed directly; a list with fewer than three
			// entries uses the defaults.
			bandHeight = ShapeData.GetScale() * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f;
			angleDegrees = Convert.ToSingle(ShapeData.Adjustments.Values[1]) / 60000f;
			bandGap = ShapeData.GetScale() * Convert.ToSingle(ShapeData.Adjustments.Values[2]) / 100000f;
		}

		// Angles of 90 or more are reduced to their supplement, so the trigonometry uses an acute
		// angle; 110 becomes 70. The unreduced angleDegrees still chooses which way the strip
		// leans.
		float angle;
		if (angleDegrees < 90f)
		{
			angle = (float)AngleConversion.DegreesToRadians(angleDegrees);
		}
		else
		{
			angle = (float)AngleConversion.DegreesToRadians(180f - angleDegrees);
		}

		// left and right inset the bands by 13.5% per side. top centres both bands and the gap, so
		// bottom equals top + 2·bandHeight + bandGap, the lower edge of the second band.
		float left = 0.135f * bounds.Width;
		float right = bounds.Width - left;
		float top = (bounds.Height - bandHeight * 2f - bandGap) / 2f;
		float bottom = bounds.Height - top;
		// For example, width and height 1000 with bandHeight 235.2, bandGap 117.59 and 70 degrees
		// give top ≈ 206.0, rise ≈ 80.4, run ≈ 221.0, inset ≈ 125.6, shift ≈ 45.7, lowerShift ≈
		// 289.0 and start ≈ 245.0.
		float slant = bandHeight;
		float rise = (float)(slant * Math.Cos(angle));
		float run = (float)(slant * Math.Sin(angle));
		float inset = top - rise;
		float shift = (float)(inset / Math.Tan(angle));
		float lowerHeight = bounds.Height - top;
		float lowerShift = (float)(lowerHeight / Math.Tan(angle));
		float start = (bounds.Width - run - lowerShift) / 2f;
		float tangent = (float)Math.Tan(angle);

		float x1 = 0f;
		float x2 = 0f;
		float x3 = 0f;
		float x4 = 0f;
		float x5 = 0f;
		float x6 = 0f;
		float x7 = 0f;
		float x8 = 0f;
		float x9 = 0f;
		// x1 to x5 are measured back from the right end of the strip and x6 to x9 forward from
		// start. Each one divides a vertical distance by tangent to find where the strip's edges
		// meet a band edge.
		if (angleDegrees < 90f)
		{
			x1 = bounds.Width - start - (bandHeight * 2f + bandGap + inset) / tangent;
			x2 = bounds.Width - start - (inset + bandHeight + bandGap) / tangent;
			x3 = bounds.Width - start - (inset + bandHeight) / tangent;
			x4 = bounds.Width - start - inset / tangent;
			x5 = bounds.Width - start;
			x6 = (inset + 2f * bandHeight + bandGap) / tangent + start;
			x7 = (inset + bandHeight * 2f + bandGap) / tangent + start;
			x8 = (inset + bandHeight + bandGap) / tangent + start;
			x9 = (inset + bandHeight) / tangent + start;
		}
		else
		{
			x1 = bounds.Width - start - shift;
			x2 = bounds.Width - start - (inset + bandHeight) / tangent;
			x3 = bounds.Width - start - (inset + bandHeight + bandGap) / tangent;
			x4 = bounds.Width - start - (inset + bandHeight * 2f + bandGap) / tangent;
			x5 = bounds.Width - start - (inset + bandHeight * 2f + bandGap + top) / tangent;
			x7 = (inset + bandHeight * 2f + bandGap) / tangent + start;
			x8 = (inset + bandHeight) / tangent + start;
			x9 = (inset + bandHeight + bandGap) / tangent + start;
		}

		// A band height of zero or less returns the empty path.
		if (bandHeight <= 0f)
		{
			return graphicsPath;
		}

		// Both outlines go from the top band's left end up the strip to OriginY, right along the
		// top band, across the gap, and along the second band. They then go down the strip to the
		// bottom, left along the bottom, and back up through the gap.
		PointF[] points;
		if (angleDegrees < 90f)
		{
			points = new PointF[20]
			{
				new PointF(OriginX + left, OriginY + top),
				new PointF(OriginX + start + shift, OriginY + top),
				new PointF(OriginX + start, OriginY + rise),
				new PointF(OriginX + start + run, OriginY),
				new PointF(OriginX + x1 + shift, OriginY + top),
				new PointF(OriginX + right, OriginY + top),
				new PointF(OriginX + right, OriginY + top + bandHeight),
				new PointF(OriginX + x2 + shift, OriginY + top + bandHeight),
				new PointF(OriginX + x3 + shift, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + right, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + right, OriginY + top + 2f * bandHeight + bandGap),
				new PointF(OriginX + x4 + shift, OriginY + top + 2f * bandHeight + bandGap),
				new PointF(OriginX + x5 + shift, OriginY + bounds.Height - rise),
				new PointF(OriginX + bounds.Width - start - run + shift, OriginY + bounds.Height),
				new PointF(OriginX + x6, OriginY + bottom),
				new PointF(OriginX + left, OriginY + bottom),
				new PointF(OriginX + left, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + x8, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + x9, OriginY + top + bandHeight),
				new PointF(OriginX + left, OriginY + top + bandHeight)
			};
		}
		else
		{
			points = new PointF[20]
			{
				new PointF(OriginX + left, OriginY + top),
				new PointF(OriginX + x7 - shift, OriginY + top),
				new PointF(OriginX + start + lowerShift, OriginY),
				new PointF(OriginX + start + lowerShift + run, OriginY + rise),
				new PointF(OriginX + x1, OriginY + top),
				new PointF(OriginX + right, OriginY + top),
				new PointF(OriginX + right, OriginY + top + bandHeight),
				new PointF(OriginX + x2, OriginY + top + bandHeight),
				new PointF(OriginX + x3, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + right, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + right, OriginY + top + 2f * bandHeight + bandGap),
				new PointF(OriginX + x4, OriginY + top + 2f * bandHeight + bandGap),
				new PointF(OriginX + x5, OriginY + bounds.Height),
				new PointF(OriginX + start - shift, OriginY + bounds.Height - rise),
				new PointF(OriginX + start, OriginY + bottom),
				new PointF(OriginX + left, OriginY + bottom),
				new PointF(OriginX + left, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + x8 - shift, OriginY + top + bandHeight + bandGap),
				new PointF(OriginX + x9 - shift, OriginY + top + bandHeight),
				new PointF(OriginX + left, OriginY + top + bandHeight)
			};
		}

		// No call joins points[14] to points[15]. AddLine joins each new line to the previous
		// segment's end, so that edge is still added, and CloseFigure closes the outline.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[10]);
		graphicsPath.AddLine(points[10], points[11]);
		graphicsPath.AddLine(points[11], points[12]);
		graphicsPath.AddLine(points[12], points[13]);
		graphicsPath.AddLine(points[13], points[14]);
		graphicsPath.AddLine(points[15], points[16]);
		graphicsPath.AddLine(points[16], points[17]);
		graphicsPath.AddLine(points[17], points[18]);
		graphicsPath.AddLine(points[18], points[19]);
		graphicsPath.AddLine(points[19], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
