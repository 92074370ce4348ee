/*
 * Builds the outline of a bent arrow as one nine-point polygon: an arrowhead on a shaft whose foot
 * turns into a bar. Shape adjustments on a 0–21600 scale set the head's left edge, the shaft's
 * outer edge and the head height, with fixed fractions for any missing. Shape.ausl picks one of
 * four mirrored layouts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShapeGeometry : ShapeRenderer3
{
	internal PolygonShapeGeometry(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float adjustX1;
		float adjustX2;
		float adjustY;
		// Adjustments fill from the front: three set all values, two set the shaft edge and head
		// height, one sets only the head's left edge.
		if (Shape.ausx.agtn.Count == 3)
		{
			adjustX1 = width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
			adjustX2 = width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
			adjustY = height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600f;
		}
		else if (Shape.ausx.agtn.Count == 2)
		{
			adjustX1 = width * 0.41351852f;
			adjustX2 = width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
			adjustY = height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
		}
		else if (Shape.ausx.agtn.Count == 1)
		{
			adjustX1 = width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
			adjustX2 = width * 0.8565278f;
			adjustY = height * 0.33185184f;
		}
		else
		{
			adjustX1 = width * 0.41351852f;
			adjustX2 = width * 0.8565278f;
			adjustY = height * 0.33185184f;
		}
		// With the defaults and width 100, adjustX1 = 41.35 and adjustX2 = 85.65, so thickness =
		// 100 - 41.35 - 2 * 14.35 = 29.95.
		float thickness = width - adjustX1 - 2f * (width - adjustX2);
		// In that example center = 14.35 + 14.975 = 29.325, so the head spans 2 * center = 58.65
		// and starts at 41.35, which equals adjustX1.
		float center = width - adjustX2 + thickness / 2f;
		float headHeight = adjustY;
		GraphicsPath graphicsPath = new GraphicsPath();
		// offset always works out to width - adjustX2, the gap between the shaft's outer edge and
		// the bounding edge.
		float offset = center - thickness / 2f;
		PointF[] points = new PointF[9];
		switch (Shape.ausl)
		{
		// Tip at the top, shaft near the right edge, bar along the bottom; the bar is thickness
		// tall, a value taken from width, not height.
		case 1:
			points[0] = new PointF(left + (width - 2f * center), top + headHeight);
			points[1] = new PointF(left + (width - center), top);
			points[2] = new PointF(left + width, top + headHeight);
			points[3] = new PointF(left + (width - offset), top + headHeight);
			points[4] = new PointF(left + (width - offset), top + height);
			points[5] = new PointF(left, top + height);
			points[6] = new PointF(left, top + (height - thickness));
			points[7] = new PointF(left + (width - thickness - offset), top + (height - thickness));
			points[8] = new PointF(left + (width - thickness - offset), top + headHeight);
			break;
		// Mirrors case 1 top to bottom.
		case 2:
			points[0] = new PointF(left + (width - 2f * center), top + height - headHeight);
			points[1] = new PointF(left + (width - center), top + height);
			points[2] = new PointF(left + width, top + height - headHeight);
			points[3] = new PointF(left + (width - offset), top + height - headHeight);
			points[4] = new PointF(left + (width - offset), top);
			points[5] = new PointF(left, top);
			points[6] = new PointF(left, top + thickness);
			points[7] = new PointF(left + (width - thickness - offset), top + thickness);
			points[8] = new PointF(left + (width - thickness - offset), top + height - headHeight);
			break;
		// Cases 3 and 4 mirror cases 2 and 1 left to right by measuring from left instead of from
		// width.
		case 3:
			points[0] = new PointF(left + 2f * center, top + height - headHeight);
			points[1] = new PointF(left + center, top + height);
			points[2] = new PointF(left, top + height - headHeight);
			points[3] = new PointF(left + offset, top + height - headHeight);
			points[4] = new PointF(left + offset, top);
			points[5] = new PointF(left + width, top);
			points[6] = new PointF(left + width, top + thickness);
			points[7] = new PointF(left + thickness + offset, top + thickness);
			points[8] = new PointF(left + thickness + offset, top + height - headHeight);
			break;
		case 4:
			points[0] = new PointF(left + 2f * center, top + headHeight);
			points[1] = new PointF(left + center, top);
			points[2] = new PointF(left, top + headHeight);
			points[3] = new PointF(left + offset, top + headHeight);
			points[4] = new PointF(left + offset, top + height);
			points[5] = new PointF(left + width, top + height);
			points[6] = new PointF(left + width, top + height - thickness);
			points[7] = new PointF(left + thickness + offset, top + height - thickness);
			points[8] = new PointF(left + thickness + offset, top + headHeight);
			break;
		}
		// Points run round the outline, head first, then down the shaft, along the bar and back up
		// the inner edge; the polygon closes from the last point to the first.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
