/*
 * Supplies an ellipse path inscribed in the given rectangle, placed by rect.X and rect.Y rather
 * than by the offset fields.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class EllipseShape2 : ShapeBase2
{
	internal EllipseShape2(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
		return graphicsPath;
	}
}
