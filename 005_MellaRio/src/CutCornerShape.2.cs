/*
 * Builds a right triangle the size of the bounds with its right-angle corner clipped by a
 * diagonal. hex.arme picks the corner: 1 top-left, 2 bottom-left, 3 bottom-right, 4 top-right. The
 * clip lengths are the width and height scaled by hex.armr.mmn[0] in hundred-thousandths, or half
 * of each by default. Vertices are placed from OriginX/OriginY, and bounds supplies only the size.
 */
using System;
internal class CutCornerShape : ShapePainter2
{
	internal CutCornerShape(RenderContext2 context, float x, float y, ShapeStyle5 style)
		: base(context, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[4];
		float cutHeight = 0f;
		float cutWidth = 0f;
		// One ratio scales both sides, so cutWidth and cutHeight keep the bounds' proportions.
		if (hex.armr != null && hex.armr.mmn.Count > 0)
		{
			cutHeight = bounds.Height * System.Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
			cutWidth = bounds.Width * System.Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
		}
		else
		{
			cutHeight = bounds.Height * 0.5f;
			cutWidth = bounds.Width * 0.5f;
		}
		// A zero or negative cut, from a ratio of 0 or less or from a zero height, falls back to
		// the unclipped triangle with its right angle at the top-left.
		if (cutHeight <= 0f)
		{
			points[0] = new System.Drawing.PointF(OriginX, OriginY);
			points[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
			points[2] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		int variant = hex.arme;
		// Each case lists the four vertices in outline order. The clip edge joins the two points
		// that lie cutWidth and cutHeight away from the missing corner.
		switch (variant)
		{
		// Example: 100×60 with the default half cut gives (0,30), (50,0), (100,0), (0,60).
		case 1:
			points[0] = new System.Drawing.PointF(OriginX, cutHeight + OriginY);
			points[1] = new System.Drawing.PointF(cutWidth + OriginX, OriginY);
			points[2] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
			points[3] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
			break;
		case 2:
			points[0] = new System.Drawing.PointF(OriginX, OriginY);
			points[1] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
			points[2] = new System.Drawing.PointF(cutWidth + OriginX, bounds.Height + OriginY);
			points[3] = new System.Drawing.PointF(OriginX, bounds.Height - cutHeight + OriginY);
			break;
		case 3:
			points[0] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
			points[1] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height - cutHeight + OriginY);
			points[2] = new System.Drawing.PointF(bounds.Width - cutWidth + OriginX, bounds.Height + OriginY);
			points[3] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
			break;
		case 4:
			points[0] = new System.Drawing.PointF(OriginX, OriginY);
			points[1] = new System.Drawing.PointF(bounds.Width - cutWidth + OriginX, OriginY);
			points[2] = new System.Drawing.PointF(bounds.Width + OriginX, cutHeight + OriginY);
			points[3] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
