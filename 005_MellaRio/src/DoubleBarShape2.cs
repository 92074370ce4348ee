/*
 * Draws a right-pointing arrow preceded by two thin vertical bars, painting them straight onto the
 * canvas. Draw sizes the shaft and head from the shorter side and places both bars and a
 * seven-point arrow polygon. It fills all three with a brush built from shape.TextBody() unless
 * that is none, outlines them with a pen from shape.Outline() unless that is none, and ends with
 * base.FinishDraw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DoubleBarShape2 : ShapeBase
{
	internal DoubleBarShape2(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override void Draw()
	{
		float x = offsetX;
		float y = offsetY;
		float width = shape.Width();
		float height = shape.Height();
		float shaftHeight = 0f;
		float headLength = 0f;
		float minSide = Math.Min(width, height);
		RectangleF bounds = new RectangleF(x, y, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		// The brush and pen are created before the fill and outline checks, even when neither gets
		// used.
		Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), boundsPath);
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		if (shape.hyperlink != null)
		{
			// Both adjustment values are read once the count exceeds 0; a single-value list keeps
			// the default head length.
			if (shape.hyperlink.values.Count > 0)
			{
				shaftHeight = minSide * (Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale);
				headLength = shape.hyperlink.values.Count > 1 ? minSide * Convert.ToSingle(shape.hyperlink.values[1]) / adjustScale : minSide * 0.5f;
			}
			else
			{
				shaftHeight = minSide * 0.5f;
				headLength = minSide * 0.5f;
			}
		}
		else
		{
			shaftHeight = minSide * 0.5f;
			headLength = minSide * 0.5f;
		}
		// Example with width 200, height 100 and defaults: minSide is 100 and shaft and head are
		// each 50. The head starts at x 150, the shaft top is at 25, and the bars are 50 tall,
		// matching the shaft.
		float headStart = width - headLength;
		float shaftTop = (height - shaftHeight) / 2f;
		float barHeight = height - 2f * shaftTop;
		float side = ((width <= height) ? width : height);
		// Bar widths and positions are fixed fractions of the shorter side. For side 100, the bars
		// span 0 to 3.333 and 6.444 to 12.509, and the arrow starts at 15.777.
		float firstBarWidth = 0.03333f * side;
		float secondBarWidth = 0.06065f * side;
		RectangleF firstBar = new RectangleF(x, y + shaftTop, firstBarWidth, barHeight);
		RectangleF secondBar = new RectangleF(x + 0.06444f * side, y + shaftTop, secondBarWidth, barHeight);
		PointF[] points = new PointF[7];
		GraphicsPath arrowPath = new GraphicsPath();
		points[0] = new PointF(x + 0.15777f * side, y + shaftTop);
		points[1] = new PointF(x + headStart, y + shaftTop);
		points[2] = new PointF(x + headStart, y);
		points[3] = new PointF(x + width, y + height / 2f);
		points[4] = new PointF(x + headStart, y + height);
		points[5] = new PointF(x + headStart, y + height - shaftTop);
		points[6] = new PointF(x + 0.15777f * side, y + height - shaftTop);
		arrowPath.AddPolygon(points);
		if (!shape.TextBody().IsNone())
		{
			// Fills run before outlines, so the strokes land on top of the filled area.
			canvas.FillRectangleFSpan(brush, firstBar, -1f);
			canvas.FillRectangleFSpan(brush, secondBar, -1f);
			canvas.FillPath(brush, arrowPath);
		}
		if (!shape.Outline().IsNone())
		{
			canvas.DrawRectOutlineFloats(pen, x, y + shaftTop, firstBarWidth, barHeight);
			canvas.DrawRectOutlineFloats(pen, x + 0.06444f * side, y + shaftTop, secondBarWidth, barHeight);
			canvas.DrawPathSimple(pen, arrowPath);
		}
		base.FinishDraw();
	}
}
