/*
 * Builds a ring path of two ellipses, the outer one filling the element's box and the inner one
 * shrunk by an adjustment ratio, 0.25 by default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DonutShape : ShapeBase2
{
	internal DonutShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		// The bounds argument is not read; position comes from offsetX and offsetY and size from
		// element.Bounds().
		float x = offsetX;
		float y = offsetY;
		float width = element.Bounds().Width;
		float height = element.Bounds().Height;
		float ratio = 0f;
		if (element.Controller.adjustments.Count > 0)
		{
			ratio = Convert.ToSingle(((ShapeParameter)element.Controller.adjustments[0]).GetValue()) / adjustScale;
		}
		else
		{
			ratio = 0.25f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		RectangleF rect = new RectangleF(x, y, width, height);
		graphicsPath.AddEllipse(rect);
		// A negative inflate shrinks every side, so the inner ellipse is width * (1 - 2 * ratio)
		// wide; for width 100 and ratio 0.25 it is 50 wide and stays centered. Under
		// GraphicsPath's default alternate fill mode, the inner ellipse is a hole when the path is
		// filled.
		rect.Inflate((0f - ratio) * width, (0f - ratio) * height);
		graphicsPath.AddEllipse(rect);
		return graphicsPath;
	}
}
