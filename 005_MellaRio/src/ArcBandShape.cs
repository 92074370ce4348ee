/*
 * Builds a capsule outline: half-ellipses 0.3 of the width wide at each end, joined by straight
 * top and bottom edges that run between 0.15 and 0.85 of the width.
 */
using System.Drawing.Drawing2D;

internal class ArcBandShape : ShapeBase2 {
	internal ArcBandShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override GraphicsPath BuildPath(System.Drawing.RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath path = new GraphicsPath();
		path.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
		path.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
		path.AddArc(x, y, 0.3f * width, height, 90f, 180f);
		path.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
		return path;
	}
}
