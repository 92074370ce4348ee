/*
 * Draws a right-pointing block arrow with two thin vertical bars in front of its shaft, using a
 * path brush and pen built from AppState. The shaft thickness and head length come from up to two
 * adjustment entries, each scaled against the shorter side of the box. The method then builds a
 * seven-point polygon for the shaft and head, fills and outlines the bars and polygon unless the
 * style says otherwise, and finishes by calling the base hook.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape2 : ShapeBase
{
	internal ArrowShape2(RenderContext3 context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		float left = guo;
		float top = gup;
		float width = AppState.apqk();
		float height = AppState.apql();
		float shaftThickness;
		float headLength;
		// Both sizes scale from the shorter side, so a 200 by 100 box uses 100.
		float minSide = Math.Min(width, height);
		RectangleF bounds = new RectangleF(left, top, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush brush = DrawingHelper.CreatePathBrush(AppState.apqs(), boundsPath);
		Pen pen = DrawingHelper.CreatePen(AppState.apqt());
		// With no adjustment list both sizes default to half the shorter side. A list with a
		// single entry keeps the default head length.
		if (AppState.appw == null || AppState.appw.lsm.Count <= 0)
		{
			shaftThickness = minSide * 0.5f;
			headLength = minSide * 0.5f;
		}
		else
		{
			// Entries are fractions of 100000, so 25000 on a short side of 100 gives a shaft 25
			// thick.
			shaftThickness = minSide * (Convert.ToSingle(AppState.appw.lsm[0]) / 100000f);
			headLength = AppState.appw.lsm.Count > 1 ? minSide * Convert.ToSingle(AppState.appw.lsm[1]) / 100000f : minSide * 0.5f;
		}
		// Tracing a 200 by 100 box with entries 25000 and 50000 gives a shaft of 25, a head of 50,
		// a headStart of 150, a shaftInset of 37.5 and a shaftHeight of 25. This shows that
		// shaftHeight always equals shaftThickness.
		float headStart = width - headLength;
		float shaftInset = (height - shaftThickness) / 2f;
		float shaftHeight = height - 2f * shaftInset;
		// The bars and the shaft's left end sit at fixed fractions of the shorter side. With a
		// unit of 100, the bars start at 0 and 6.444 and the shaft starts at 15.777.
		float unit = (width > height) ? height : width;
		float firstBarWidth = 0.03333f * unit;
		float secondBarWidth = 0.06065f * unit;
		RectangleF firstBar = new RectangleF(left, top + shaftInset, firstBarWidth, shaftHeight);
		RectangleF secondBar = new RectangleF(left + 0.06444f * unit, top + shaftInset, secondBarWidth, shaftHeight);
		// The points run from the shaft's top-left up to the head base, out to the head's top
		// corner, to the tip at mid-height on the right edge, back to the bottom corner, and along
		// the shaft's bottom.
		PointF[] points = new PointF[7];
		GraphicsPath arrowPath = new GraphicsPath();
		points[0] = new PointF(left + 0.15777f * unit, top + shaftInset);
		points[1] = new PointF(left + headStart, top + shaftInset);
		points[2] = new PointF(left + headStart, top);
		points[3] = new PointF(left + width, top + height / 2f);
		points[4] = new PointF(left + headStart, top + height);
		points[5] = new PointF(left + headStart, top + height - shaftInset);
		points[6] = new PointF(left + 0.15777f * unit, top + height - shaftInset);
		arrowPath.AddPolygon(points);
		// Filling is skipped when apqs().acru() returns true, and outlining when apqt().ajfp()
		// returns true. The bars and the arrow body always share one brush and one pen.
		if (!AppState.apqs().acru())
		{
			Painter.__n6b86b273ff34fce19d6b804e(brush, firstBar);
			Painter.__n6b86b273ff34fce19d6b804e(brush, secondBar);
			Painter.__n5feceb66ffc86f38d952786c(brush, arrowPath);
		}
		if (!AppState.apqt().ajfp())
		{
			Painter.__nd4735e3a265e16eee03f5971(pen, left, top + shaftInset, firstBarWidth, shaftHeight);
			Painter.__nd4735e3a265e16eee03f5971(pen, left + 0.06444f * unit, top + shaftInset, secondBarWidth, shaftHeight);
			Painter.__n5feceb66ffc86f38d952786c(pen, arrowPath);
		}
		base.__n6b86b273ff34fce19d6b804e();
	}
}
