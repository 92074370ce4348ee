/*
 * Builds the outline of a horizontal double-headed arrow inside bounds, offset by hce and hcf, as
 * a closed ten-point polygon with a tip at the middle of each side edge. Shaft thickness and head
 * length come from the first and second entries of DrawingState.aqep.mdr, read as parts of 100000.
 * A 50% shaft and a head adjustment of 50000 are used when those entries are missing. A shaft of
 * zero or less, combined with a head of zero or full width, instead returns a few open lines or a
 * single triangle.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ArrowShape : ShapeBase
{
	internal ArrowShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float shaftHeight = 1f;
		float headOffset = 1f;
		PointF[] array = new PointF[10];
		GraphicsPath graphicsPath = new GraphicsPath();
		if (DrawingState.aqep == null || DrawingState.aqep.mdr.Count <= 0)
		{
			shaftHeight = bounds.Height * 0.5f;
			// The head length is capped by the height: when the box is wider than tall, W -
			// headOffset works out to adj*H/100000. For example, 200x100 bounds with the default
			// 50000 give headOffset 150, so each head is 50 wide and the shaft is 50 tall.
			float ratio = (bounds.Width > bounds.Height) ? (bounds.Width / bounds.Height) : 1f;
			headOffset = bounds.Width * (1f - 50000f / (100000f * ratio));
		}
		else
		{
			shaftHeight = bounds.Height * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f;
			float ratio = (bounds.Width > bounds.Height) ? (bounds.Width / bounds.Height) : 1f;
			// With only one entry present, the head keeps the default adjustment of 50000.
			float headAdjust = (DrawingState.aqep.mdr.Count > 1) ? Convert.ToSingle(DrawingState.aqep.mdr[1]) : 50000f;
			headOffset = bounds.Width * (1f - headAdjust / (100000f * ratio));
		}
		// With no shaft the ten-point outline would collapse, so the two extreme head lengths
		// return their own shapes early. A zero head gives a midline with a bar at the right edge,
		// and a full-width head gives one triangle pointing right.
		if (shaftHeight <= 0f)
		{
			if (headOffset == bounds.Width)
			{
				array[0] = new PointF(hce, bounds.Height / 2f + hcf);
				array[1] = new PointF(bounds.Width + hce, hcf);
				array[2] = new PointF(bounds.Width + hce, bounds.Height / 2f + hcf);
				array[3] = new PointF(bounds.Width + hce, bounds.Height + hcf);
				graphicsPath.AddLine(array[0], array[2]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[3]);
				return graphicsPath;
			}
			if (headOffset <= 0f)
			{
				array[0] = new PointF(hce, hcf);
				array[1] = new PointF(bounds.Width + hce, bounds.Height / 2f + hcf);
				array[2] = new PointF(hce, bounds.Height + hcf);
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[0]);
				return graphicsPath;
			}
		}
		switch (DrawingState.aqec)
		{
		case 1:
		case 2:
		case 3:
		case 4:
		{
			// The shaft is centred vertically. The points run clockwise from the left tip, over
			// the left head, along the shaft top, around the right head and back along the shaft
			// bottom.
			float shaftTop = (bounds.Height - shaftHeight) / 2f;
			array[0] = new PointF(hce, bounds.Height / 2f + hcf);
			array[1] = new PointF(bounds.Width - headOffset + hce, hcf);
			array[2] = new PointF(bounds.Width - headOffset + hce, shaftTop + hcf);
			array[3] = new PointF(headOffset + hce, shaftTop + hcf);
			array[4] = new PointF(headOffset + hce, hcf);
			array[5] = new PointF(bounds.Width + hce, bounds.Height / 2f + hcf);
			array[6] = new PointF(headOffset + hce, bounds.Height + hcf);
			array[7] = new PointF(headOffset + hce, shaftTop + shaftHeight + hcf);
			array[8] = new PointF(bounds.Width - headOffset + hce, shaftTop + shaftHeight + hcf);
			array[9] = new PointF(bounds.Width - headOffset + hce, bounds.Height + hcf);
			break;
		}
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[7]);
		graphicsPath.AddLine(array[7], array[8]);
		graphicsPath.AddLine(array[8], array[9]);
		graphicsPath.AddLine(array[9], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
