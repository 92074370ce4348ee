/*
 * Builds the outline of a vertical block arrow as a GraphicsPath without drawing it. The shaft
 * width and length come from zero, one or two guide entries on a 0–21600 scale, or otherwise from
 * fixed fractions of the bounds. Degenerate sizes produce an open T-shape or a triangle. Otherwise
 * GameApi.asul picks whether the head points up or down. Only the size of bounds is read, and the
 * origin comes from gvk and gvl.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutPathShape : AdjustableShapeBase
{
	internal CalloutPathShape(RenderContext3 context, float width, float height, ShapeStyle3 style) : base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float shaftWidth = 1f;
		float shaftLength = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		int count = GameApi.asux.afec.Count;
		// With one guide, id 327 sets the shaft length, any other id sets the width, and the other
		// dimension uses its fixed fraction. For 100 by 200 bounds and id 327 with a value of
		// 5400, the length is 200 − 50 = 150 and the width is 100 − 49.37 = 50.63.
		if (count == 1)
		{
			if (((GuideEntry)GameApi.asux.afec[0]).wqz() != 327)
			{
				shaftWidth = bounds.Width - 2f * (Convert.ToSingle(((GuideEntry)GameApi.asux.afec[0]).wqy()) / 21600f) * bounds.Width;
				shaftLength = bounds.Height - bounds.Height * 0.24615741f;
			}
			else
			{
				shaftLength = bounds.Height - Convert.ToSingle(((GuideEntry)GameApi.asux.afec[0]).wqy()) / 21600f * bounds.Height;
				shaftWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
			}
		}
		else if (count == 2)
		{
			// With two guides, position decides rather than id: index 0 sets the length and index
			// 1 the width. The width value is an inset taken from each side, which is why it is
			// doubled.
			shaftWidth = bounds.Width - 2f * (Convert.ToSingle(((GuideEntry)GameApi.asux.afec[1]).wqy()) / 21600f) * bounds.Width;
			shaftLength = bounds.Height - Convert.ToSingle(((GuideEntry)GameApi.asux.afec[0]).wqy()) / 21600f * bounds.Height;
		}
		else
		{
			// Any guide count other than one or two falls back to both fixed fractions.
			shaftLength = bounds.Height - bounds.Height * 0.24615741f;
			shaftWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
		}
		// When the width is zero or less and the length spans the full height, the result is open
		// lines: across the top, and from the top midpoint down to the bottom centre.
		if (shaftWidth <= 0f && shaftLength == bounds.Height)
		{
			points[0] = new PointF(gvk, gvl);
			points[1] = new PointF(gvk + bounds.Width / 2f, gvl);
			points[2] = new PointF(gvk + bounds.Width, gvl);
			points[3] = new PointF(gvk + bounds.Width / 2f, bounds.Height + gvl);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[1], points[3]);
			return graphicsPath;
		}
		// When both sizes are zero or less, the result is a closed triangle with its apex at the
		// top centre.
		if (shaftWidth <= 0f && shaftLength <= 0f)
		{
			points[0] = new PointF(gvk + bounds.Width / 2f, gvl);
			points[1] = new PointF(gvk + bounds.Width, bounds.Height + gvl);
			points[2] = new PointF(gvk, bounds.Height + gvl);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			return graphicsPath;
		}
		// Values 1 and 4 put the head at the top and measure shaftLength up from the bottom.
		// Values 2 and 3 run the shaft down from the top by shaftLength, with the head pointing to
		// the bottom centre.
		int direction = GameApi.asul;
		switch (direction)
		{
			case 1:
			case 4:
				points[0] = new PointF(gvk, bounds.Height - shaftLength + gvl);
				points[1] = new PointF(gvk + bounds.Width / 2f, gvl);
				points[2] = new PointF(gvk + bounds.Width, bounds.Height - shaftLength + gvl);
				points[3] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height - shaftLength + gvl);
				points[4] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height + gvl);
				points[5] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f, bounds.Height + gvl);
				points[6] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f, bounds.Height - shaftLength + gvl);
				break;
			case 2:
			case 3:
				points[0] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f, gvl);
				points[1] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f + shaftWidth, gvl);
				points[2] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f + shaftWidth, shaftLength + gvl);
				points[3] = new PointF(gvk + bounds.Width, shaftLength + gvl);
				points[4] = new PointF(gvk + bounds.Width / 2f, bounds.Height + gvl);
				points[5] = new PointF(gvk, shaftLength + gvl);
				points[6] = new PointF(gvk + (bounds.Width - shaftWidth) / 2f, shaftLength + gvl);
				break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
