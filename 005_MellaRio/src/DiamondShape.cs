/*
 * Builds a diamond from the midpoints of the four bounding edges. It then adds a horizontal line
 * between the left and right vertices, which splits the outline into upper and lower halves.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape : ShapeBase2 {
	internal DiamondShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.PointF[] points = new System.Drawing.PointF[4];
		points[0] = new PointF(x + width / 2f, y);
		points[1] = new PointF(x + width, y + height / 2f);
		points[2] = new PointF(x + width / 2f, y + height);
		points[3] = new PointF(x, y + height / 2f);
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		// AddPolygon closes the diamond as its own figure, so the middle line that follows is a
		// separate open stroke.
		path.AddPolygon(points);
		path.AddLine(x, y + height / 2f, x + width, y + height / 2f);
		return path;
	}
}
