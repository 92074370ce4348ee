/*
 * Draws a rectangle with one corner cut off along a diagonal and fills the cut as a separate
 * triangular facet with its own shaded brush. Draw reads an optional adjustment to size the cut.
 * It builds a five-point outline and a three-point facet for the corner that element.zoom picks.
 * It fills both when the Sizer is not none and strokes both with a pen made from the Spacer. It
 * then draws the text and restores the canvas's previous smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BevelShape : ShapeBase2
{
	internal BevelShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override void Draw()
	{
		float x = offsetX;
		float y = offsetY;
		float width = element.Bounds().Width;
		float height = element.Bounds().Height;
		float ratio = 0f;
		if (element.Controller.adjustments.Count > 0)
		{
			// The adjustment is inverted: a value equal to adjustScale gives ratio 0 and no cut,
			// while a value of zero gives a cut as long as the whole width.
			ratio = 1f - Convert.ToSingle(((ShapeParameter)element.Controller.adjustments[0]).GetValue()) / adjustScale;
		}
		else
		{
			ratio = 0.17f;
		}
		Pen pen = DrawingHelper.CreatePen(element.Spacer());
		// The cut length comes from the width alone but is used on both axes, so the cut is a
		// 45-degree diagonal; with width 100 and the default ratio 0.17 it is 17.
		float bevel = ratio * width;
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		PointF[] outline = new PointF[5];
		PointF[] facet = new PointF[3];
		// Cases 1 to 4 put the cut at the bottom-right, top-right, top-left and bottom-left corner
		// in that order; the two ends of the cut are shared by the outline and the facet.
		switch (element.zoom)
		{
		case 1:
		{
			PointF cornerStart = new PointF(x + width, y + height - bevel);
			PointF cornerEnd = new PointF(x + width - bevel, y + height);
			outline[0] = new PointF(x, y);
			outline[1] = new PointF(x + width, y);
			outline[2] = cornerStart;
			outline[3] = cornerEnd;
			outline[4] = new PointF(x, y + height);
			facet[0] = cornerStart;
			facet[1] = cornerEnd;
			// The facet's third point sits 0.8 of the cut length back toward the interior; for
			// bevel 17 it lands at (x + width - 13.6, y + height - 13.6).
			facet[2] = new PointF(x + width - 0.8f * bevel, y + height - 0.8f * bevel);
			break;
		}
		case 2:
		{
			PointF cornerStart = new PointF(x + width - bevel, y);
			PointF cornerEnd = new PointF(x + width, y + bevel);
			outline[0] = new PointF(x, y);
			outline[1] = cornerStart;
			outline[2] = cornerEnd;
			outline[3] = new PointF(x + width, y + height);
			outline[4] = new PointF(x, y + height);
			facet[0] = cornerStart;
			facet[1] = cornerEnd;
			facet[2] = new PointF(x + width - 0.8f * bevel, y + 0.8f * bevel);
			break;
		}
		case 3:
		{
			PointF cornerStart = new PointF(x + bevel, y);
			PointF cornerEnd = new PointF(x, y + bevel);
			outline[0] = cornerStart;
			outline[1] = new PointF(x + width, y);
			outline[2] = new PointF(x + width, y + height);
			outline[3] = new PointF(x, y + height);
			outline[4] = cornerEnd;
			facet[0] = cornerStart;
			facet[1] = cornerEnd;
			facet[2] = new PointF(x + 0.8f * bevel, y + 0.8f * bevel);
			break;
		}
		case 4:
		{
			PointF cornerStart = new PointF(x + bevel, y + height);
			PointF cornerEnd = new PointF(x, y + height - bevel);
			outline[0] = new PointF(x, y);
			outline[1] = new PointF(x + width, y);
			outline[2] = new PointF(x + width, y + height);
			outline[3] = cornerStart;
			outline[4] = cornerEnd;
			facet[0] = cornerStart;
			facet[1] = cornerEnd;
			facet[2] = new PointF(x + 0.8f * bevel, y + height - 0.8f * bevel);
			break;
		}
		}
		if (!element.Sizer().IsNone())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(outline);
			Brush brush = DrawingHelper.CreatePathBrush(element.Sizer(), graphicsPath);
			canvas.FillPolygonF(brush, outline);
			GraphicsPath graphicsPath2 = new GraphicsPath();
			graphicsPath2.AddPolygon(facet);
			// The facet is filled after the outline, so its shading is painted over that corner of
			// the outline fill.
			Brush brush2 = DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath2, 0.8f, 0f);
			canvas.FillPolygonF(brush2, facet);
		}
		if (!element.Spacer().IsNone())
		{
			canvas.DrawPolygonF(pen, outline);
			canvas.DrawPolygonF(pen, facet);
		}
		base.DrawText();
		canvas.SetSmoothingMode(smoothingMode);
	}
}
