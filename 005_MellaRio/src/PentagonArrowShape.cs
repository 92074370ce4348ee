/*
 * Builds the outline of a corner bracket: two arms lying along two edges of the bounds, meeting at
 * the corner int_3 picks (1 top-left, 2 bottom-left, 3 bottom-right, 4 top-right). The arms' far
 * ends are cut by the diagonal joining the other two corners. Arm thicknesses come from the first
 * two entries, or default to a third of the shorter side. A non-positive horizontal arm gives the
 * bounds rectangle. All polygon points are offset by float_4 and float_5.
 */
using System;

internal class PentagonArrowShape : ShapeBase
{
	internal PentagonArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[6];
		float adjust1 = 0f;
		float adjust2 = 0f;
		float adjustSum = 0f;
		if (class1065_0.hyperlink != null)
		{
			if (class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				// adjust1 is the thickness of the horizontal arm and adjust2 that of the vertical
				// arm; both are scaled from the shorter side. Entry 1 is read only when the list
				// holds it; otherwise adjust2 is a third of the shorter side.
				adjust1 = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2;
				if (class1065_0.hyperlink.arrayList_0.Count > 1)
				{
					adjust2 = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2;
					// adjustSum holds the raw entries, not the scaled lengths, and stays 0 when
					// fewer than two entries are given.
					adjustSum = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) + Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]);
				}
				else
				{
					adjust2 = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
				}
			}
			else
			{
				adjust1 = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
				adjust2 = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
			}
		}
		else
		{
			adjust1 = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
			adjust2 = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
		}
		// The rectangle fallback depends on adjust1 alone; a zero adjust2 still reaches the
		// polygon code.
		if (adjust1 <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// When the two raw entries add up to float_2, the arms meet on the diagonal and the shape
		// collapses to a right triangle over the half at the corner int_3 picks (top-left for 1
		// and any value outside 2 to 4).
		if (adjustSum == float_2)
		{
			points[0] = new System.Drawing.PointF((class1065_0.int_3 == 3 ? bounds.Width : 0f) + float_4, float_5);
			points[1] = new System.Drawing.PointF(bounds.Width + float_4, (class1065_0.int_3 == 2 || class1065_0.int_3 == 3 ? bounds.Height : 0f) + float_5);
			points[2] = new System.Drawing.PointF((class1065_0.int_3 == 4 ? bounds.Width : 0f) + float_4, bounds.Height + float_5);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
		}
		else
		{
			// slantX and slantY are where the inner edges of the horizontal and vertical arms
			// cross the diagonal. E.g. bounds of 100 by 50 with no entries give arms of 16.67,
			// slantX 66.67 and slantY 41.67. Case 1 then runs (0,0), (100,0), (66.67,16.67),
			// (16.67,16.67), (16.67,41.67), (0,50).
			float slantX = (bounds.Height - adjust1) * bounds.Width / bounds.Height;
			float slantY = (bounds.Width - adjust2) * bounds.Height / bounds.Width;
			// Cases 2, 3 and 4 reflect case 1's six points vertically, both ways, and horizontally
			// respectively. For any other int_3 all six points stay at (0,0), without the float_4
			// and float_5 offset.
			switch (class1065_0.int_3)
			{
			case 1:
				points[0] = new System.Drawing.PointF(float_4, float_5);
				points[1] = new System.Drawing.PointF(bounds.Width + float_4, float_5);
				points[2] = new System.Drawing.PointF(slantX + float_4, adjust1 + float_5);
				points[3] = new System.Drawing.PointF(adjust2 + float_4, adjust1 + float_5);
				points[4] = new System.Drawing.PointF(adjust2 + float_4, slantY + float_5);
				points[5] = new System.Drawing.PointF(float_4, bounds.Height + float_5);
				break;
			case 2:
				points[0] = new System.Drawing.PointF(float_4, float_5);
				points[1] = new System.Drawing.PointF(adjust2 + float_4, bounds.Height - slantY + float_5);
				points[2] = new System.Drawing.PointF(adjust2 + float_4, bounds.Height - adjust1 + float_5);
				points[3] = new System.Drawing.PointF(slantX + float_4, bounds.Height - adjust1 + float_5);
				points[4] = new System.Drawing.PointF(bounds.Width + float_4, bounds.Height + float_5);
				points[5] = new System.Drawing.PointF(float_4, bounds.Height + float_5);
				break;
			case 3:
				points[0] = new System.Drawing.PointF(float_4 + bounds.Width, float_5);
				points[1] = new System.Drawing.PointF(bounds.Width + float_4, float_5 + bounds.Height);
				points[2] = new System.Drawing.PointF(float_4, bounds.Height + float_5);
				points[3] = new System.Drawing.PointF(bounds.Width - slantX + float_4, bounds.Height - adjust1 + float_5);
				points[4] = new System.Drawing.PointF(bounds.Width - adjust2 + float_4, bounds.Height - adjust1 + float_5);
				points[5] = new System.Drawing.PointF(float_4 + bounds.Width - adjust2, bounds.Height - slantY + float_5);
				break;
			case 4:
				points[0] = new System.Drawing.PointF(float_4, float_5);
				points[1] = new System.Drawing.PointF(bounds.Width + float_4, float_5);
				points[2] = new System.Drawing.PointF(bounds.Width + float_4, bounds.Height + float_5);
				points[3] = new System.Drawing.PointF(bounds.Width - adjust2 + float_4, slantY + float_5);
				points[4] = new System.Drawing.PointF(bounds.Width - adjust2 + float_4, adjust1 + float_5);
				points[5] = new System.Drawing.PointF(bounds.Width - slantX + float_4, adjust1 + float_5);
				break;
			}
			// The six lines end back at points[0], forming one figure that CloseFigure marks as
			// closed.
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[4]);
			graphicsPath.AddLine(points[4], points[5]);
			graphicsPath.AddLine(points[5], points[0]);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
