/*
 * Builds a block-arrow outline as a GraphicsPath, taking its size from the given bounds and its
 * position from OriginX/OriginY. Two lengths set the shape: the shaft thickness and the head
 * offset. Each comes from a fixed default or from the adjustment list ShapeData.armr.mmn, scaled
 * against 100000. Degenerate values give a bare line figure or a triangle; otherwise
 * ShapeData.arme chooses a seven-point outline with the tip on the left or the right edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArrowShape : ShapePainter2
{
	internal BlockArrowShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		// Vertical thickness of the shaft, which is always centred on the middle of the bounds.
		float shaftHeight;
		// In the right-pointing case, the x offset where the head starts; in the left-pointing
		// case, Width minus this value is the head length.
		float headStart;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		// Default case: the shaft is half the height and the head length is half the height.
		// Example: 200 by 100 gives ratio 2 and headStart 200 * (1 - 0.25) = 150, so the head is
		// 50 wide. A box narrower than tall keeps ratio 1, so its head takes half the width.
		if (ShapeData.armr == null || ShapeData.armr.mmn.Count <= 0)
		{
			shaftHeight = bounds.Height * 0.5f;
			float ratio = bounds.Width / bounds.Height;
			if (bounds.Width < bounds.Height)
			{
				ratio = 1f;
			}
			headStart = bounds.Width * (1f - 50000f / (100000f * ratio));
		}
		else
		{
			// Adjusted case: the first value sets shaft thickness as a fraction of height, and the
			// second (50000 when absent) sets head length relative to height. Example: height 100,
			// width 300 and values 40000 and 25000 give shaftHeight 40 and headStart 300 * (1 -
			// 25000/300000) = 275.
			shaftHeight = bounds.Height * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
			float ratio = 1f;
			if (bounds.Width > bounds.Height)
			{
				ratio = bounds.Width / bounds.Height;
			}
			headStart = bounds.Width * (1f - (ShapeData.armr.mmn.Count > 1 ? Convert.ToSingle(ShapeData.armr.mmn[1]) : 50000f) / (100000f * ratio));
		}
		// Zero shaft with zero head length: three open lines are returned without closing. One
		// runs from the left middle to the right middle; two run down the right edge in halves.
		if (shaftHeight <= 0f && headStart == bounds.Width)
		{
			points[0] = new PointF(OriginX, bounds.Height / 2f + OriginY);
			points[1] = new PointF(bounds.Width + OriginX, OriginY);
			points[2] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
			points[3] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
			graphicsPath.AddLine(points[0], points[2]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			return graphicsPath;
		}
		// Zero shaft with a head at least as long as the width: three lines form a triangle from
		// both left corners to the middle of the right edge.
		if (shaftHeight <= 0f && headStart <= 0f)
		{
			points[0] = new PointF(OriginX, OriginY);
			points[1] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
			points[2] = new PointF(OriginX, bounds.Height + OriginY);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			return graphicsPath;
		}
		// Values 1 and 2 put the tip on the left edge, and 3 and 4 put it on the right edge; any
		// other value leaves all seven points at (0,0).
		int direction = ShapeData.arme;
		switch (direction)
		{
		case 1:
		case 2:
			points[0] = new PointF(OriginX, bounds.Height / 2f + OriginY);
			points[1] = new PointF(bounds.Width - headStart + OriginX, OriginY);
			// (Height - shaftHeight) / 2 is the gap above the shaft, which keeps the shaft
			// centred; height 100 with shaft 40 spans y 30 to 70.
			points[2] = new PointF(bounds.Width - headStart + OriginX, (bounds.Height - shaftHeight) / 2f + OriginY);
			points[3] = new PointF(bounds.Width + OriginX, (bounds.Height - shaftHeight) / 2f + OriginY);
			points[4] = new PointF(bounds.Width + OriginX, (bounds.Height - shaftHeight) / 2f + shaftHeight + OriginY);
			points[5] = new PointF(bounds.Width - headStart + OriginX, bounds.Height - (bounds.Height - shaftHeight) / 2f + OriginY);
			points[6] = new PointF(bounds.Width - headStart + OriginX, bounds.Height + OriginY);
			break;
		case 3:
		case 4:
			points[0] = new PointF(OriginX, (bounds.Height - shaftHeight) / 2f + OriginY);
			points[1] = new PointF(headStart + OriginX, (bounds.Height - shaftHeight) / 2f + OriginY);
			points[2] = new PointF(headStart + OriginX, OriginY);
			points[3] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
			points[4] = new PointF(headStart + OriginX, bounds.Height + OriginY);
			points[5] = new PointF(headStart + OriginX, bounds.Height - (bounds.Height - shaftHeight) / 2f + OriginY);
			points[6] = new PointF(OriginX, bounds.Height - (bounds.Height - shaftHeight) / 2f + OriginY);
			break;
		}
		// Seven lines trace the points in order and CloseFigure ends the figure, so the arrow
		// fills as one closed polygon.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
