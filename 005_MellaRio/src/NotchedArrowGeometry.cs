/*
 * Builds the outline of a horizontal arrow with a pointed head at both ends, joined by a
 * vertically centered shaft. BuildNotchedArrowPath computes two lengths: the shaft height, and
 * headStart, the x where the right head begins, which makes each head Width − headStart long. Two
 * degenerate cases return early with simpler line figures. Otherwise ten points are placed and
 * joined into one closed figure. Positions use float_4 and float_5 as the origin instead of
 * bounds.X and bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedArrowGeometry : ShapeBase2
{
	internal NotchedArrowGeometry(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
		: base(canvas, x, y, parent)
	{
	}

	internal override GraphicsPath BuildNotchedArrowPath(RectangleF bounds)
	{
		// Both lengths start at 1, and every branch below overwrites them.
		float shaftHeight = 1f;
		float headStart = 1f;
		PointF[] points = new PointF[10];
		GraphicsPath graphicsPath = new GraphicsPath();
		// A count of 1 reads one parameter by its code, and a count of 2 reads both by position
		// (slot 0 the head, slot 1 the shaft margin). Any other count uses the built-in fractions.
		int count = Parent.Controller.arrayList_0.Count;
		if (count != 1)
		{
			if (count == 2)
			{
				// headStart is the width minus the parameter's fraction of the width, so that
				// fraction is the length of each head.
				headStart = bounds.Width - Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2 * bounds.Width;
				shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2 * bounds.Height);
			}
			else
			{
				// Built-in values: the shaft is the height minus twice 0.2336574 of it, so H = 100
				// gives 53.27. headStart at 0.74703705 of W = 200 gives 149.41, so each head is
				// 50.59 long.
				shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
				headStart = bounds.Width * 0.74703705f;
			}
		}
		else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327)
		{
			// With one parameter, code 327 sets the head length, and any other code sets the
			// margin above and below the shaft.
			headStart = bounds.Width - Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2 * bounds.Width;
			shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
		}
		else
		{
			headStart = bounds.Width * 0.74703705f;
			shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2 * bounds.Height);
		}
		// No shaft and headStart equal to the width give heads of zero length. The result is three
		// open lines: along the middle, and down the right edge from top to bottom, all meeting at
		// the right middle point.
		if (shaftHeight <= 0f && headStart == bounds.Width)
		{
			points[0] = new PointF(float_4, bounds.Height / 2f + float_5);
			points[1] = new PointF(bounds.Width + float_4, float_5);
			points[2] = new PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
			points[3] = new PointF(bounds.Width + float_4, bounds.Height + float_5);
			graphicsPath.AddLine(points[0], points[2]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			return graphicsPath;
		}
		// No shaft and headStart at or below zero give a single triangle: top-left corner, then
		// the right middle, then the bottom-left corner and back.
		if (shaftHeight <= 0f && headStart <= 0f)
		{
			points[0] = new PointF(float_4, float_5);
			points[1] = new PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
			points[2] = new PointF(float_4, bounds.Height + float_5);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			return graphicsPath;
		}
		// count is reused to hold Parent.zoom. Cases 1 to 4 place identical points.
		count = Parent.zoom;
		switch (count)
		{
		case 1:
			// Left tip, then the left head's top corner at x = Width − headStart. Point 2 is on
			// the shaft's top edge, (Height − shaftHeight) / 2 below the top.
			points[0] = new PointF(float_4, bounds.Height / 2f + float_5);
			points[1] = new PointF(bounds.Width - headStart + float_4, float_5);
			points[2] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			// Points 3 to 7 form the right head, with its base at x = headStart and its tip at the
			// right middle.
			points[3] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			points[4] = new PointF(headStart + float_4, float_5);
			points[5] = new PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
			points[6] = new PointF(headStart + float_4, bounds.Height + float_5);
			// Adding shaftHeight to the top margin gives the shaft's lower edge. With the 53.27
			// shaft on H = 100, that edge is at 76.63.
			points[7] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[8] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[9] = new PointF(bounds.Width - headStart + float_4, bounds.Height + float_5);
			break;
		case 2:
			points[0] = new PointF(float_4, bounds.Height / 2f + float_5);
			points[1] = new PointF(bounds.Width - headStart + float_4, float_5);
			points[2] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			points[3] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			points[4] = new PointF(headStart + float_4, float_5);
			points[5] = new PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
			points[6] = new PointF(headStart + float_4, bounds.Height + float_5);
			points[7] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[8] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[9] = new PointF(bounds.Width - headStart + float_4, bounds.Height + float_5);
			break;
		case 3:
			points[0] = new PointF(float_4, bounds.Height / 2f + float_5);
			points[1] = new PointF(bounds.Width - headStart + float_4, float_5);
			points[2] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			points[3] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			points[4] = new PointF(headStart + float_4, float_5);
			points[5] = new PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
			points[6] = new PointF(headStart + float_4, bounds.Height + float_5);
			points[7] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[8] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[9] = new PointF(bounds.Width - headStart + float_4, bounds.Height + float_5);
			break;
		case 4:
			points[0] = new PointF(float_4, bounds.Height / 2f + float_5);
			points[1] = new PointF(bounds.Width - headStart + float_4, float_5);
			points[2] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			points[3] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + float_5);
			points[4] = new PointF(headStart + float_4, float_5);
			points[5] = new PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
			points[6] = new PointF(headStart + float_4, bounds.Height + float_5);
			points[7] = new PointF(headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[8] = new PointF(bounds.Width - headStart + float_4, (bounds.Height - shaftHeight) / 2f + shaftHeight + float_5);
			points[9] = new PointF(bounds.Width - headStart + float_4, bounds.Height + float_5);
			break;
		}
		// Each consecutive pair is joined, including point 9 back to point 0. CloseFigure then
		// marks the figure as closed.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
