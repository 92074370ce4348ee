/*
 * Builds a five-sided marker outline inside the given bounds, with the point at the bottom or at
 * the top depending on ShapeData.FlipMode. CreatePath returns a new GraphicsPath holding that
 * polygon in bounds coordinates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MarkerShape : ShapePainter2 {
	internal MarkerShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
		: base(context, originX, originY, style) {
	}

	internal override GraphicsPath CreatePath(RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[5];
		int flipMode = ShapeData.FlipMode;
		switch (flipMode)
		{
		// For example, bounds (0,0,100,50) give (0,0), (100,0), (100,40), (50,50) and (0,40);
		// modes 2 and 3 move the apex to (50,0) with the shoulders at y 10.
		case 1:
		case 4:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x + width, y);
			points[2] = new PointF(x + width, y + 0.8f * height);
			points[3] = new PointF(x + 0.5f * width, y + height);
			points[4] = new PointF(x, y + 0.8f * height);
			break;
		case 2:
		case 3:
			points[0] = new PointF(x, y + height * 0.2f);
			points[1] = new PointF(x + width * 0.5f, y);
			points[2] = new PointF(x + width, y + 0.2f * height);
			points[3] = new PointF(x + width, y + height);
			points[4] = new PointF(x, y + height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
