/*
 * Draws a rectangle with one corner cut off along a diagonal, plus a small triangular fold laid
 * over that cut. The cut size comes from the shape's first adjustment value if there is one, and
 * which corner is cut comes from Shape.ausl. It fills both polygons, then strokes them with one
 * pen under antialiasing, renders the shape's content, and restores the canvas's earlier smoothing
 * mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutShape2 : ShapeRenderer3
{
	internal CornerCutShape2(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		float left = OriginLeft;
		float top = OriginTop;
		float width = Shape.autr().Width;
		float height = Shape.autr().Height;
		float cutRatio;
		// With no adjustments the ratio is 0.17. Otherwise it is one minus the adjustment over
		// 21600, so an adjustment of 18000 gives about 0.167.
		if (Shape.ausx.ShapeAdjustments.Count <= 0)
		{
			cutRatio = 0.17f;
		}
		else
		{
			cutRatio = 1f - Convert.ToSingle(((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).xzz()) / 21600f;
		}
		Pen pen = DrawingStyles.CreatePen(Shape.autt());
		// The cut length is scaled by width only and is used on both axes, so the diagonal is
		// always at 45 degrees. For example, 0.17 of a width of 120 gives 20.4.
		float cut = cutRatio * width;
		// The current smoothing mode is saved here so it can be put back at the end, after the
		// content has been rendered too.
		SmoothingMode previousMode = Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		PointF[] outline = new PointF[5];
		PointF[] fold = new PointF[3];
		// Cases 1 to 4 cut the bottom-right, top-right, top-left and bottom-left corner. In each
		// case the fold's third point sits 0.8 of the cut inward from the removed corner along the
		// diagonal.
		switch (Shape.ausl)
		{
		case 1:
			outline[0] = new PointF(left, top);
			outline[1] = new PointF(left + width, top);
			outline[2] = new PointF(left + width, top + height - cut);
			outline[3] = new PointF(left + width - cut, top + height);
			outline[4] = new PointF(left, top + height);
			fold[0] = outline[2];
			fold[1] = outline[3];
			fold[2] = new PointF(left + width - 0.8f * cut, top + height - 0.8f * cut);
			break;
		case 2:
			outline[0] = new PointF(left, top);
			outline[1] = new PointF(left + width - cut, top);
			outline[2] = new PointF(left + width, top + cut);
			outline[3] = new PointF(left + width, top + height);
			outline[4] = new PointF(left, top + height);
			fold[0] = outline[1];
			fold[1] = outline[2];
			fold[2] = new PointF(left + width - 0.8f * cut, top + 0.8f * cut);
			break;
		case 3:
			outline[0] = new PointF(left + cut, top);
			outline[1] = new PointF(left + width, top);
			outline[2] = new PointF(left + width, top + height);
			outline[3] = new PointF(left, top + height);
			outline[4] = new PointF(left, top + cut);
			fold[0] = outline[0];
			fold[1] = outline[4];
			fold[2] = new PointF(left + 0.8f * cut, top + 0.8f * cut);
			break;
		case 4:
			outline[0] = new PointF(left, top);
			outline[1] = new PointF(left + width, top);
			outline[2] = new PointF(left + width, top + height);
			outline[3] = new PointF(left + cut, top + height);
			outline[4] = new PointF(left, top + height - cut);
			fold[0] = outline[3];
			fold[1] = outline[4];
			fold[2] = new PointF(left + 0.8f * cut, top + height - 0.8f * cut);
			break;
		}
		if (!Shape.auts().xzt())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(outline);
			Brush brush = DrawingStyles.CreatePathBrush(Shape.auts(), graphicsPath);
			Canvas.__n6b86b273ff34fce19d6b804e(brush, outline);
			GraphicsPath graphicsPath2 = new GraphicsPath();
			graphicsPath2.AddPolygon(fold);
			// The fold gets its own brush, built from the same fill with the extra 0.8f and 0f
			// arguments, so it can be shaded apart from the body.
			Brush brush2 = DrawingStyles.CreatePathBrushSized(Shape.auts(), graphicsPath2, 0.8f, 0f);
			Canvas.__n6b86b273ff34fce19d6b804e(brush2, fold);
		}
		if (!Shape.autt().ayfa())
		{
			// Stroking runs after both fills so the outline and the fold edges are drawn on top of
			// them.
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, outline);
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, fold);
		}
		base.RenderContent();
		Canvas.__n5feceb66ffc86f38d952786c(previousMode);
	}
}
