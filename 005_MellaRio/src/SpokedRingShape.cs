/*
 * Builds a zigzag star outline in the bounds from 32 teeth. Each tooth runs from a point on the
 * outer ellipse in to a point on a smaller inner ellipse, then back out. The inner ellipse's size
 * comes from the first adjust value, or from a default ratio.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SpokedRingShape : ShapeBase2
{
	internal SpokedRingShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float innerRadius = 0f;
		if (GaugeMetrics.atmn.aftx.Count <= 0)
		{
			// With no adjust values, the inner radius is 0.7708333 of the half-height: for height
			// 96 that is 48 * 0.7708333 = 37.
			innerRadius = height / 2f * 0.7708333f;
		}
		else
		{
			// An adjust value of 10800 shrinks the radius to 0, and a value of 0 keeps the full
			// half-height.
			innerRadius = height / 2f * (1f - Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 10800f);
		}
		float inset = bounds.Height / 2f - innerRadius;
		float innerHeight = height - 2f * inset;
		// The inner width is scaled by the same factor as the height, so the inner ellipse keeps
		// the bounds' aspect ratio.
		float innerWidth = innerHeight * width / height;
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		// 32 steps of 11.25 cover 360, and each valley sits at the half step, 5.625 past its first
		// tip.
		for (int spoke = 0; spoke < 32; spoke++)
		{
			// Sine is negated because screen y grows downward. Each coordinate is truncated to a
			// whole pixel.
			points[0] = new PointF((float)(int)(left + width / 2f + Math.Cos(spr6480.atpm(spoke * 11.25)) * width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(spr6480.atpm(spoke * 11.25)) * height / 2.0));
			points[2] = new PointF((float)(int)(left + width / 2f + Math.Cos(spr6480.atpm((spoke + 1) * 11.25)) * width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(spr6480.atpm((spoke + 1) * 11.25)) * height / 2.0));
			points[1] = new PointF((float)(int)(left + width / 2f + Math.Cos(spr6480.atpm(5.625 + spoke * 11.25)) * innerWidth / 2.0), (float)(int)(top + height / 2f + -Math.Sin(spr6480.atpm(5.625 + spoke * 11.25)) * innerHeight / 2.0));
			// Successive AddLine calls join into one figure, which is left open.
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
