/*
 * Draws a brace-like outline with two quarter-arc ends on one vertical edge, a straight spine at
 * the horizontal center, and a pointed tip on the opposite edge at a chosen height. Draw works out
 * the arc height and the tip's height from zero, one or two adjustments, then picks the facing
 * from element.zoom. When the Sizer is not none, it fills a closed path made of the same arcs and
 * lines. When the Spacer is not none, it strokes the arcs and lines one by one. Text is drawn
 * last, and the canvas's previous smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape : ShapeBase2
{
	internal CylinderShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override void Draw()
	{
		// This shape is placed from the left and top fields, while the bevel, donut and hexagon
		// shapes read offsetX and offsetY.
		float x = this.left;
		float y = this.top;
		float width = element.Bounds().Width;
		float height = element.Bounds().Height;
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		RectangleF rect = new RectangleF(this.left, this.top, width, height);
		Brush brush = DrawingHelper.CreateRectBrush(element.Sizer(), rect);
		Pen pen = DrawingHelper.CreatePen(element.Spacer());
		float arcHeight = 0f;
		float middle = 0f;
		// With two adjustments, the first sets the arc height and the second sets the tip height,
		// each as a fraction of height divided by adjustScale.
		if (element.Controller.adjustments.Count == 2)
		{
			arcHeight = height * Convert.ToSingle(((ShapeParameter)element.Controller.adjustments[0]).GetValue()) / adjustScale;
			middle = height * Convert.ToSingle(((ShapeParameter)element.Controller.adjustments[1]).GetValue()) / adjustScale;
		}
		else if (element.Controller.adjustments.Count == 1)
		{
			// A single adjustment is matched by its id: 327 sets only the arc height and 328 only
			// the tip height, and the other value falls back to its default.
			if (((ShapeParameter)element.Controller.adjustments[0]).GetId() == 327)
			{
				arcHeight = height * Convert.ToSingle(((ShapeParameter)element.Controller.adjustments[0]).GetValue()) / adjustScale;
			}
			else
			{
				arcHeight = height / 10f;
			}
			if (((ShapeParameter)element.Controller.adjustments[0]).GetId() == 328)
			{
				middle = height * Convert.ToSingle(((ShapeParameter)element.Controller.adjustments[0]).GetValue()) / adjustScale;
			}
			else
			{
				middle = 3f * height / 6f;
			}
		}
		else
		{
			// Defaults: for height 120 the arcs are 12 high and the tip sits at 60, the vertical
			// middle.
			arcHeight = height / 10f;
			middle = 3f * height / 6f;
		}
		switch (element.zoom)
		{
		// Cases 1 and 2 put both ends at the right edge (x + width) and the tip at the left edge
		// x; cases 3 and 4 mirror this.
		case 1:
		case 2:
		{
			if (!element.Sizer().IsNone())
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				// Each arc's ellipse is width wide and 2 * arcHeight high; this one is centered on
				// (x + width, y + arcHeight), so sweeping -90 degrees from 270 runs from the
				// top-right corner down to the spine at x + width / 2.
				graphicsPath2.AddArc(x + width / 2f, y, width, 2f * arcHeight, 270f, -90f);
				graphicsPath2.AddLine(x + width / 2f, y + arcHeight, x + width / 2f, y + middle - arcHeight);
				graphicsPath2.AddArc(x - width / 2f, y + middle - 2f * arcHeight, width, 2f * arcHeight, 0f, 90f);
				graphicsPath2.AddArc(x - width / 2f, y + middle, width, 2f * arcHeight, 270f, 90f);
				graphicsPath2.AddLine(x + width / 2f, y + middle + arcHeight, x + width / 2f, y + height - arcHeight);
				graphicsPath2.AddArc(x + width / 2f, y + height - 2f * arcHeight, width, 2f * arcHeight, 180f, -90f);
				// CloseFigure joins the bottom end back to the top end with a straight line along
				// the right edge, giving the fill a closed region.
				graphicsPath2.CloseFigure();
				canvas.FillPath(brush, graphicsPath2);
			}
			// The stroke draws the four arcs and two lines separately, so the closing edge used by
			// the fill is not outlined.
			if (!element.Spacer().IsNone())
			{
				canvas.DrawArcFloats(pen, x + width / 2f, y, width, 2f * arcHeight, 270f, -90f);
				canvas.DrawArcFloats(pen, x - width / 2f, y + middle - 2f * arcHeight, width, 2f * arcHeight, 0f, 90f);
				canvas.DrawArcFloats(pen, x - width / 2f, y + middle, width, 2f * arcHeight, 270f, 90f);
				canvas.DrawArcFloats(pen, x + width / 2f, y + height - 2f * arcHeight, width, 2f * arcHeight, 180f, -90f);
				canvas.DrawLineFloats(pen, x + width / 2f, y + arcHeight, x + width / 2f, y + middle - arcHeight, -1, -1);
				canvas.DrawLineFloats(pen, x + width / 2f, y + middle + arcHeight, x + width / 2f, y + height - arcHeight, -1, -1);
			}
			break;
		}
		case 3:
		case 4:
		{
			if (!element.Sizer().IsNone())
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				// Mirrored: the ellipse is centered on x, so the top end is at the left corner and
				// the tip reaches x + width.
				graphicsPath.AddArc(x - width / 2f, y, width, 2f * arcHeight, 270f, 90f);
				graphicsPath.AddLine(x + width / 2f, y + arcHeight, x + width / 2f, y + middle - arcHeight);
				graphicsPath.AddArc(x + width / 2f, y + middle - 2f * arcHeight, width, 2f * arcHeight, 180f, -90f);
				graphicsPath.AddArc(x + width / 2f, y + middle, width, 2f * arcHeight, 270f, -90f);
				graphicsPath.AddLine(x + width / 2f, y + middle + arcHeight, x + width / 2f, y + height - arcHeight);
				graphicsPath.AddArc(x - width / 2f, y + height - 2f * arcHeight, width, 2f * arcHeight, 0f, 90f);
				graphicsPath.CloseFigure();
				canvas.FillPath(brush, graphicsPath);
			}
			if (!element.Spacer().IsNone())
			{
				canvas.DrawArcFloats(pen, x - width / 2f, y, width, 2f * arcHeight, 270f, 90f);
				canvas.DrawArcFloats(pen, x + width / 2f, y + middle - 2f * arcHeight, width, 2f * arcHeight, 180f, -90f);
				canvas.DrawArcFloats(pen, x + width / 2f, y + middle, width, 2f * arcHeight, 270f, -90f);
				canvas.DrawArcFloats(pen, x - width / 2f, y + height - 2f * arcHeight, width, 2f * arcHeight, 0f, 90f);
				canvas.DrawLineFloats(pen, x + width / 2f, y + arcHeight, x + width / 2f, y + middle - arcHeight, -1, -1);
				canvas.DrawLineFloats(pen, x + width / 2f, y + middle + arcHeight, x + width / 2f, y + height - arcHeight, -1, -1);
			}
			break;
		}
		}
		base.DrawText();
		canvas.SetSmoothingMode(smoothingMode);
	}
}
