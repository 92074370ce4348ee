/*
 * Builds a closed eleven-point polygon whose corners are fixed fractions of the bounds' width and
 * height. GameApi.asul picks one of four layouts. The top-left origin comes from the fields gvk
 * and gvl, not from the bounds' X and Y.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class PolygonShape : AdjustableShapeBase 
{ 
	internal PolygonShape(RenderContext3 context, float left, float top, ShapeStyle3 style)
	 : base(context, left, top, style) 
	{ 
	} 
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		// The bounds supply only the size; with gvk 10, gvl 20, width 100 and height 50, case 1
		// gives points[1] = (50, 20) and points[6] = (110, 70).
		float x = gvk;
		float y = gvl;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = default(PointF[]);

		switch (GameApi.asul)
		{
			case 1:
				points = new PointF[11];

				points[0] = new PointF(x, y + 0.18f * height);
				points[1] = new PointF(x + 0.4f * width, y);
				points[2] = new PointF(x + 0.6f * width, y + 0.28f * height);
				points[3] = new PointF(x + 0.51f * width, y + 0.32f * height);
				points[4] = new PointF(x + 0.77f * width, y + 0.56f * height);
				points[5] = new PointF(x + 0.7f * width, y + 0.6f * height);
				points[6] = new PointF(x + width, y + height);
				points[7] = new PointF(x + 0.47f * width, y + 0.7f * height);
				points[8] = new PointF(x + 0.59f * width, y + 0.65f * height);
				points[9] = new PointF(x + 0.24f * width, y + 0.46f * height);
				points[10] = new PointF(x + 0.35f * width, y + 0.4f * height);

				break;
			// Case 4 is case 1 mirrored left to right: each x fraction f becomes 1 - f, for
			// example 0.51 to 0.49, and y stays the same.
			case 4:
				points = new PointF[11];

				points[0] = new PointF(x + width, y + 0.18f * height);
				points[1] = new PointF(x + 0.6f * width, y);
				points[2] = new PointF(x + 0.4f * width, y + 0.28f * height);
				points[3] = new PointF(x + 0.49f * width, y + 0.32f * height);
				points[4] = new PointF(x + 0.23f * width, y + 0.56f * height);
				points[5] = new PointF(x + 0.3f * width, y + 0.6f * height);
				points[6] = new PointF(x, y + height);
				points[7] = new PointF(x + 0.53f * width, y + 0.7f * height);
				points[8] = new PointF(x + 0.41f * width, y + 0.65f * height);
				points[9] = new PointF(x + 0.76f * width, y + 0.46f * height);
				points[10] = new PointF(x + 0.65f * width, y + 0.4f * height);

				break;
			case 3:
				points = new PointF[11];

				points[0] = new PointF(x, y);
				points[1] = new PointF(x + 0.3f * width, y + 0.4f * height);
				points[2] = new PointF(x + 0.23f * width, y + 0.44f * height);
				points[3] = new PointF(x + 0.49f * width, y + 0.68f * height);
				points[4] = new PointF(x + 0.4f * width, y + 0.72f * height);
				points[5] = new PointF(x + 0.6f * width, y + height);
				points[6] = new PointF(x + width, y + 0.82f * height);
				points[7] = new PointF(x + 0.65f * width, y + 0.6f * height);
				points[8] = new PointF(x + 0.76f * width, y + 0.54f * height);
				points[9] = new PointF(x + 0.41f * width, y + 0.35f * height);
				points[10] = new PointF(x + 0.53f * width, y + 0.3f * height);

				break;
			// Case 2 is case 3 mirrored left to right in the same way, for example 0.3 to 0.7 and
			// 0.23 to 0.77.
			case 2:
				points = new PointF[11];

				points[0] = new PointF(x + width, y);
				points[1] = new PointF(x + 0.7f * width, y + 0.4f * height);
				points[2] = new PointF(x + 0.77f * width, y + 0.44f * height);
				points[3] = new PointF(x + 0.51f * width, y + 0.68f * height);
				points[4] = new PointF(x + 0.6f * width, y + 0.72f * height);
				points[5] = new PointF(x + 0.4f * width, y + height);
				points[6] = new PointF(x, y + 0.82f * height);
				points[7] = new PointF(x + 0.35f * width, y + 0.6f * height);
				points[8] = new PointF(x + 0.24f * width, y + 0.54f * height);
				points[9] = new PointF(x + 0.59f * width, y + 0.35f * height);
				points[10] = new PointF(x + 0.47f * width, y + 0.3f * height);

				break;
			// Any other asul value leaves all eleven points at (0, 0), so the polygon has no area.
			default:
				points = new PointF[11];

				break;
		}
		// AddPolygon joins the last point back to the first, so points[10] connects to points[0].
		path.AddPolygon(points);
		path.CloseFigure();

		return path;
	}
}
