/*
 * Builds a closed ten-point zigzag outline inside the given bounds by alternating outer and inner
 * vertices around an ellipse, for ShapeBase callers that ask for the shape's GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcRingShape : ShapeBase
{
	internal ArcRingShape(RenderContext context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float innerOffset = 0f;
		if (ChartContext.aqeu != null)
		{
			if (ChartContext.aqeu.mdt.Count > 0)
			{
				// Both branches reduce to height × adjustment / 100000; e.g. height 100 with the
				// default 42533 gives 42.533.
				innerOffset = (width > height) ? (Math.Min(width, height) * Convert.ToSingle(ChartContext.aqeu.mdt[0]) / 100000f) : (Math.Max(width, height) * Convert.ToSingle(ChartContext.aqeu.mdt[0]) / 100000f);
			}
			else
			{
				innerOffset = (width > height) ? (Math.Min(width, height) * 42533f / 100000f) : (Math.Max(width, height) * 42533f / 100000f);
			}
		}
		else
		{
			innerOffset = (width > height) ? (Math.Min(width, height) * 42533f / 100000f) : (Math.Max(width, height) * 42533f / 100000f);
		}
		width = (float)((double)width / Math.Cos(AngleHelper.afrm(18.0)));
		float halfGap = bounds.Height / 2f - innerOffset;
		// Continuing that example, halfGap is 7.467 and innerHeight is about 85.07.
		float innerHeight = height - 2f * halfGap;
		float innerWidth = innerHeight * width / height;
		// Width is stretched and left shifted by half the added width, so the stretched ellipse
		// stays centred.
		left = (float)((double)left - (double)width * (1.0 - Math.Cos(AngleHelper.afrm(18.0))) / 2.0);
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[3];
		// Outer points sit at angles 18+36i and inner points at 36+36i, so ten iterations close
		// the ring; coordinates are truncated to whole pixels.
		for (int i = 0; i < 10; i++)
		{
			points[0] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleHelper.afrm(18 + i * 36)) * (double)width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(AngleHelper.afrm(18 + i * 36)) * (double)height / 2.0));
			points[2] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleHelper.afrm(18 + (i + 1) * 36)) * (double)width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(AngleHelper.afrm(18 + (i + 1) * 36)) * (double)height / 2.0));
			points[1] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleHelper.afrm(36 + i * 36)) * (double)innerWidth / 2.0), (float)(int)(top + height / 2f + -Math.Sin(AngleHelper.afrm(36 + i * 36)) * (double)innerHeight / 2.0));
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		return graphicsPath;
	}
}
