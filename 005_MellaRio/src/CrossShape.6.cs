/*
 * Builds the outline of a four-headed arrow as one closed polygon that fits a bounding rectangle.
 * Shaft width, head width and head length are fractions of the rectangle's shorter side. They come
 * from the first three entries of AppState.appw.lsm, read as parts of 100000, when present, and
 * are 0.25 otherwise. The 24 vertices then run around the top, right, bottom and left heads in
 * turn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape : ShapeBase
{
	internal CrossShape(RenderContext3 context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftWidth = 0f;
		float headWidth = 0f;
		float headLength = 0f;
		// Sizes use the shorter side so the heads fit a box that isn't square; e.g. 200 by 100
		// gives minSide 100 and default sizes of 25.
		float minSide = Math.Min(width, height);
		if (AppState.appw != null)
		{
			// The list is read as a whole once it holds three values; fewer use the defaults.
			if (AppState.appw.lsm.Count > 2)
			{
				// Entries are parts of 100000, so 25000 gives a quarter of minSide, the same as
				// the default.
				shaftWidth = minSide * (global::System.Convert.ToSingle(AppState.appw.lsm[0]) / 100000f);
				headWidth = minSide * global::System.Convert.ToSingle(AppState.appw.lsm[1]) / 100000f;
				headLength = minSide * global::System.Convert.ToSingle(AppState.appw.lsm[2]) / 100000f;
			}
			else
			{
				// With fewer than three entries, all three sizes fall back to a quarter of
				// minSide, the same result as when appw is null.
				shaftWidth = minSide * 0.25f;
				headWidth = minSide * 0.25f;
				headLength = minSide * 0.25f;
			}
		}
		else
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
		}
		// For a 100 by 100 box with the defaults: headInset 25, halfShaft 12.5, headOverhang 12.5,
		// shaftInset 37.5. The top head then spans x+25 to x+75 at depth 25, and the shaft spans
		// x+37.5 to x+62.5.
		float headInset = width / 2f - headWidth;
		float headDepth = headLength;
		float halfShaft = shaftWidth / 2f;
		// This is how far each head reaches past the shaft edge on either side.
		float headOverhang = headWidth - shaftWidth / 2f;
		float shaftInset = width / 2f - halfShaft;
		// The points start at the left base of the top head and go clockwise in screen coordinates
		// around every head in turn.
		PointF[] vertexTable = new PointF[]
		{
			new PointF(x + headInset, y + headDepth),
			new PointF(x + width / 2f, y),
			new PointF(x + width - headInset, y + headDepth),
			new PointF(x + width - shaftInset, y + headDepth),
			new PointF(x + width - shaftInset, y + height / 2f - halfShaft),
			new PointF(x + width - headDepth, y + height / 2f - halfShaft),
			new PointF(x + width - headDepth, y + height / 2f - halfShaft - headOverhang),
			new PointF(x + width, y + height / 2f),
			new PointF(x + width - headDepth, y + height / 2f + halfShaft + headOverhang),
			new PointF(x + width - headDepth, y + height / 2f + halfShaft),
			new PointF(x + width - shaftInset, y + height / 2f + halfShaft),
			new PointF(x + width - shaftInset, y + height - headDepth),
			new PointF(x + width - headInset, y + height - headDepth),
			new PointF(x + width / 2f, y + height),
			new PointF(x + headInset, y + height - headDepth),
			new PointF(x + headInset + headOverhang, y + height - headDepth),
			new PointF(x + headInset + headOverhang, y + height / 2f + halfShaft),
			new PointF(x + headDepth, y + height / 2f + halfShaft),
			new PointF(x + headDepth, y + height / 2f + halfShaft + headOverhang),
			new PointF(x, y + height / 2f),
			new PointF(x + headDepth, y + height / 2f - halfShaft - headOverhang),
			new PointF(x + headDepth, y + height / 2f - halfShaft),
			new PointF(x + headInset + headOverhang, y + height / 2f - halfShaft),
			new PointF(x + headInset + headOverhang, y + headDepth)
		};
		GraphicsPath path = new GraphicsPath();
		// AddPolygon closes the figure, so the first point isn't repeated at the end.
		path.AddPolygon(vertexTable);
		// A new path is built on each call, and the caller holds the only reference to it.
		return path;
	}
}
