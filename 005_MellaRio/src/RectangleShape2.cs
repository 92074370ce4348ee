/*
 * Only BuildPath is overridden: the outline is the bounds rectangle, added unchanged to a new
 * path.
 */
using System.Drawing.Drawing2D;

internal class RectangleShape2 : ShapeBase2 {
	internal RectangleShape2(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override GraphicsPath BuildPath(System.Drawing.RectangleF bounds) {
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(bounds);
		return path;
	}
}
