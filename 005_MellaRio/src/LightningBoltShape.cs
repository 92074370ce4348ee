/*
 * Builds a zigzag outline as one closed polygon of eleven points. CreatePath places each point at
 * a fixed fraction of the rectangle's width and height, measured from offsetX and offsetY rather
 * than from rect.X and rect.Y. The value of element.zoom picks one of four mirrored orientations
 * of the same outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal partial class LightningBoltShape : ShapeBase2
{
	internal LightningBoltShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float left = offsetX;
		float top = offsetY;
		float width = rect.Width;
		float height = rect.Height;
		PointF[] points = new PointF[11];
		// Case 1 is the base layout. Case 4 mirrors it left to right, turning each x fraction f
		// into 1 - f, so 0.77 becomes 0.23. Case 2 mirrors it top to bottom, and case 3 applies
		// both mirrors. Any other value leaves all eleven points at (0, 0).
		switch (element.zoom)
		{
		case 1:
			points[0] = new PointF(left, top + 0.18f * height);
			points[1] = new PointF(left + 0.4f * width, top);
			points[2] = new PointF(left + 0.6f * width, top + 0.28f * height);
			points[3] = new PointF(left + 0.51f * width, top + 0.32f * height);
			// Worked example: width 100, height 200 and offset (10, 20) put this point at (10 +
			// 77, 20 + 112) = (87, 132).
			points[4] = new PointF(left + 0.77f * width, top + 0.56f * height);
			points[5] = new PointF(left + 0.7f * width, top + 0.6f * height);
			// This is the only point at the far corner (left + width, top + height), and point 1
			// is the only one touching the top edge.
			points[6] = new PointF(left + width, top + height);
			points[7] = new PointF(left + 0.47f * width, top + 0.7f * height);
			points[8] = new PointF(left + 0.59f * width, top + 0.65f * height);
			points[9] = new PointF(left + 0.24f * width, top + 0.46f * height);
			points[10] = new PointF(left + 0.35f * width, top + 0.4f * height);
			break;
		case 2:
			// The same outline flipped top to bottom. Case 1's bottom-right point 6 becomes this
			// top-right start, and the list then runs backward through case 1's points.
			points[0] = new PointF(left + width, top);
			points[1] = new PointF(left + 0.7f * width, top + 0.4f * height);
			points[2] = new PointF(left + 0.77f * width, top + 0.44f * height);
			points[3] = new PointF(left + 0.51f * width, top + 0.68f * height);
			points[4] = new PointF(left + 0.6f * width, top + 0.72f * height);
			points[5] = new PointF(left + 0.4f * width, top + height);
			points[6] = new PointF(left, top + 0.82f * height);
			points[7] = new PointF(left + 0.35f * width, top + 0.6f * height);
			points[8] = new PointF(left + 0.24f * width, top + 0.54f * height);
			points[9] = new PointF(left + 0.59f * width, top + 0.35f * height);
			points[10] = new PointF(left + 0.47f * width, top + 0.3f * height);
			break;
		case 3:
			points[0] = new PointF(left, top);
			points[1] = new PointF(left + 0.3f * width, top + 0.4f * height);
			points[2] = new PointF(left + 0.23f * width, top + 0.44f * height);
			points[3] = new PointF(left + 0.49f * width, top + 0.68f * height);
			points[4] = new PointF(left + 0.4f * width, top + 0.72f * height);
			points[5] = new PointF(left + 0.6f * width, top + height);
			points[6] = new PointF(left + width, top + 0.82f * height);
			points[7] = new PointF(left + 0.65f * width, top + 0.6f * height);
			points[8] = new PointF(left + 0.76f * width, top + 0.54f * height);
			points[9] = new PointF(left + 0.41f * width, top + 0.35f * height);
			points[10] = new PointF(left + 0.53f * width, top + 0.3f * height);
			break;
		case 4:
			points[0] = new PointF(left + width, top + 0.18f * height);
			points[1] = new PointF(left + 0.6f * width, top);
			points[2] = new PointF(left + 0.4f * width, top + 0.28f * height);
			points[3] = new PointF(left + 0.49f * width, top + 0.32f * height);
			points[4] = new PointF(left + 0.23f * width, top + 0.56f * height);
			points[5] = new PointF(left + 0.3f * width, top + 0.6f * height);
			points[6] = new PointF(left, top + height);
			points[7] = new PointF(left + 0.53f * width, top + 0.7f * height);
			points[8] = new PointF(left + 0.41f * width, top + 0.65f * height);
			points[9] = new PointF(left + 0.76f * width, top + 0.46f * height);
			points[10] = new PointF(left + 0.65f * width, top + 0.4f * height);
			break;
		}
		graphicsPath.AddPolygon(points);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
