/*
 * Builds a closed GraphicsPath outline for the shape inside the given bounds, with every point
 * shifted by hcu and hcv. One setting, meg[0] of ShapeConfig.aqfg, scales both inset offsets, and
 * ShapeConfig.aqet picks which four-point outline is traced. A height offset of zero or less gives
 * a triangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BeveledRectShape : ShapeBase
{
	internal BeveledRectShape(ShapeContext context, float x, float y, DrawingElement element) : base(context, x, y, element)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[4];
		float heightOffset = 0f;
		float widthOffset = 0f;
		// With no setting object, both offsets default to half of each side.
		if (ShapeConfig.aqfg == null)
		{
			heightOffset = bounds.Height * 0.5f;
			widthOffset = bounds.Width * 0.5f;
		}
		else
		{
			if (ShapeConfig.aqfg.meg.Count > 0)
			{
				// The value is in hundred-thousandths of each side, and the same value scales both
				// sides: with width 200 and meg[0] of 25000, widthOffset is 200 × 25000 / 100000 =
				// 50.
				heightOffset = bounds.Height * Convert.ToSingle(ShapeConfig.aqfg.meg[0]) / 100000f;
				widthOffset = bounds.Width * Convert.ToSingle(ShapeConfig.aqfg.meg[0]) / 100000f;
			}
			else
			{
				heightOffset = bounds.Height * 0.5f;
				widthOffset = bounds.Width * 0.5f;
			}
		}
		// Only heightOffset is tested. A setting of 0 or below gives a triangle through the
		// top-left, top-right and bottom-left corners.
		if (heightOffset <= 0f)
		{
			points[0] = new PointF(hcu, hcv);
			points[1] = new PointF(bounds.Width + hcu, hcv);
			points[2] = new PointF(hcu, bounds.Height + hcv);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Each case joins two corners of bounds with one inset point on a vertical edge and one on
		// a horizontal edge. For case 1 with 200×100 bounds and default offsets, the points are
		// (0,50), (100,0), (200,0) and (0,100).
		switch (ShapeConfig.aqet)
		{
			case 1:
			{
				points[0] = new PointF(hcu, heightOffset + hcv);
				points[1] = new PointF(widthOffset + hcu, hcv);
				points[2] = new PointF(bounds.Width + hcu, hcv);
				points[3] = new PointF(hcu, bounds.Height + hcv);
				break;
			}
			case 2:
			{
				points[0] = new PointF(hcu, hcv);
				points[1] = new PointF(bounds.Width + hcu, bounds.Height + hcv);
				points[2] = new PointF(widthOffset + hcu, bounds.Height + hcv);
				points[3] = new PointF(hcu, bounds.Height - heightOffset + hcv);
				break;
			}
			case 3:
			{
				points[0] = new PointF(bounds.Width + hcu, hcv);
				points[1] = new PointF(bounds.Width + hcu, bounds.Height - heightOffset + hcv);
				points[2] = new PointF(bounds.Width - widthOffset + hcu, bounds.Height + hcv);
				points[3] = new PointF(hcu, bounds.Height + hcv);
				break;
			}
			case 4:
			{
				points[0] = new PointF(hcu, hcv);
				points[1] = new PointF(bounds.Width - widthOffset + hcu, hcv);
				points[2] = new PointF(bounds.Width + hcu, heightOffset + hcv);
				points[3] = new PointF(bounds.Width + hcu, bounds.Height + hcv);
				break;
			}
			default:
			{
				break;
			}
		}
		// The four lines are drawn in array order, so the order of points within each case sets
		// the outline.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
