/*
 * Draws a rectangle with one corner cut off diagonally, plus a small triangle over that cut, using
 * the fill and outline settings read from hex. The cut size comes from an optional adjustment
 * value, and hex.arme selects which of the four corners is cut. The current smoothing mode is
 * saved, anti-aliasing is applied while drawing, and the saved mode is put back after the base
 * content has been drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape4 : ShapePainter2
{
	internal ArrowShape4(RenderContext2 canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		float left = OriginX;
		float top = OriginY;
		float width = hex.arnm().Width;
		float height = hex.arnm().Height;
		// The adjustment is scaled by 100000, so a stored 25000 gives a ratio of 0.25; with no
		// list, or an empty one, the ratio falls back to 0.17.
		float ratio = 0f;
		if (hex.armr == null || hex.armr.mmn.Count <= 0)
		{
			ratio = 0.17f;
		}
		else
		{
			ratio = Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
		}
		RectangleF bounds = new RectangleF(left, top, width, height);
		Pen pen = LabelLayout3.CreatePen(hex.arno());
		// The cut is measured against the shorter side: a 200 by 100 box with the default ratio
		// gives a fold of 17.
		float fold = ratio * (width > height ? height : width);
		SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		PointF[] outline = new PointF[5];
		PointF[] corner = new PointF[3];
		// Each case fills outline with the five corners of the cut rectangle, and fills corner
		// with the two cut points plus a third point 0.8 of the fold in from the removed corner.
		// Case 1 cuts bottom right, 2 top right, 3 top left and 4 bottom left. In the 200 by 100
		// example, case 1 puts the inner point at (left + 186.4, top + 86.4). Any other value
		// leaves every point at (0, 0).
		switch (hex.arme)
		{
		case 1:
			outline[0] = new PointF(left, top);
			outline[1] = new PointF(left + width, top);
			outline[2] = new PointF(left + width, top + height - fold);
			outline[3] = new PointF(left + width - fold, top + height);
			outline[4] = new PointF(left, top + height);
			corner[0] = outline[2];
			corner[1] = outline[3];
			corner[2] = new PointF(left + width - 0.8f * fold, top + height - 0.8f * fold);
			break;
		case 2:
			outline[0] = new PointF(left, top);
			outline[1] = new PointF(left + width - fold, top);
			outline[2] = new PointF(left + width, top + fold);
			outline[3] = new PointF(left + width, top + height);
			outline[4] = new PointF(left, top + height);
			corner[0] = outline[1];
			corner[1] = outline[2];
			corner[2] = new PointF(left + width - 0.8f * fold, top + 0.8f * fold);
			break;
		case 3:
			outline[0] = new PointF(left + fold, top);
			outline[1] = new PointF(left + width, top);
			outline[2] = new PointF(left + width, top + height);
			outline[3] = new PointF(left, top + height);
			outline[4] = new PointF(left, top + fold);
			corner[0] = outline[0];
			corner[1] = outline[4];
			corner[2] = new PointF(left + 0.8f * fold, top + 0.8f * fold);
			break;
		case 4:
			outline[0] = new PointF(left, top);
			outline[1] = new PointF(left + width, top);
			outline[2] = new PointF(left + width, top + height);
			outline[3] = new PointF(left + fold, top + height);
			outline[4] = new PointF(left, top + height - fold);
			corner[0] = outline[3];
			corner[1] = outline[4];
			corner[2] = new PointF(left + 0.8f * fold, top + height - 0.8f * fold);
			break;
		}
		if (!hex.arnn().aeha())
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(bounds);
			// The brush is built over the full bounding rectangle rather than the cut outline, and
			// the same brush fills both polygons.
			Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), path);
			Graphics.__n6b86b273ff34fce19d6b804e(brush, outline);
			Graphics.__n6b86b273ff34fce19d6b804e(brush, corner);
		}
		// The outline is stroked after the fill, so it lies on top of it.
		if (!hex.arno().akxz())
		{
			Graphics.__n4b227777d4dd1fc61c6f884f(pen, outline);
			Graphics.__n4b227777d4dd1fc61c6f884f(pen, corner);
		}
		base.DrawContent();
		Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
