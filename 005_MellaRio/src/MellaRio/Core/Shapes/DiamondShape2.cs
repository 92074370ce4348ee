/*
 * Builds a closed diamond whose four corners are the midpoints of the sides of a box with the
 * given width and height, placed at offsetX and offsetY.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio.Core.Shapes;

internal class DiamondShape2 : ShapeBase2
{
	internal DiamondShape2(IGraphicsCanvas graphics, float x, float y, DiagramElement owner)
		: base(graphics, x, y, owner)
	{
	}

	internal override GraphicsPath CreateDiamondPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[4];
		// Corners run top, right, bottom, left and use only the size of bounds, so a 40 by 20 box
		// gives (20,0), (40,10), (20,20) and (0,10) plus the offsets.
		array[0] = new PointF(bounds.Width / 2f + offsetX, offsetY);
		array[1] = new PointF(bounds.Width + offsetX, bounds.Height / 2f + offsetY);
		array[2] = new PointF(bounds.Width / 2f + offsetX, bounds.Height + offsetY);
		array[3] = new PointF(offsetX, bounds.Height / 2f + offsetY);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
