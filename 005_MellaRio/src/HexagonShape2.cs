/*
 * Builds a path for a six-sided shape with pointed left and right ends, whose inset is set by an
 * adjustment relative to the shorter side of bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape2 : ShapeBase2
{
	internal HexagonShape2(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float inset = 0f;
		if (element.Controller.adjustments.Count > 0)
		{
			// The inset scales with the shorter side: for bounds 200 by 100 and the default 0.24
			// it is 24, so the top edge runs from offsetX + 24 to offsetX + 176.
			inset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((ShapeParameter)element.Controller.adjustments[0]).GetValue()) / adjustScale;
		}
		else
		{
			inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		// With no inset, the path is just the bounds rectangle.
		if (inset <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Points go clockwise from the top-left inset corner, and the two side points sit at half
		// the height; bounds supplies only the size, while offsetX and offsetY set the position.
		PointF[] array = new PointF[6]
		{
			new PointF(inset + offsetX, offsetY),
			new PointF(bounds.Width - inset + offsetX, offsetY),
			new PointF(bounds.Width + offsetX, bounds.Height / 2f + offsetY),
			new PointF(bounds.Width - inset + offsetX, bounds.Height + offsetY),
			new PointF(inset + offsetX, bounds.Height + offsetY),
			new PointF(offsetX, bounds.Height / 2f + offsetY)
		};
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
