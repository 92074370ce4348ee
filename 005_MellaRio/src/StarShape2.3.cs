/*
 * Builds a closed 11-point zigzag polygon scaled to the size of A_0 and placed at the inherited
 * hfi and hfj coordinates. GaugeMetrics.atmb selects one of four orientations, each a mirror image
 * of the first, and the points are returned in a new GraphicsPath.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape2 : ShapeBase2 {
	internal StarShape2(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3) : base(A_0, A_1, A_2, A_3) {

	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0) {
		GraphicsPath path = new GraphicsPath();
		// Only the width and height of A_0 are used; its X and Y are ignored in favor of hfi and
		// hfj.
		float left = hfi;
		float top = hfj;
		float width = A_0.Width;
		float height = A_0.Height;
		PointF[] points = new PointF[11];
		// An atmb value outside 1 to 4 leaves all eleven points at (0,0).
		switch (GaugeMetrics.atmb) {
			case 1: {
					// Each point is a fixed fraction of width and height from the origin, running
					// from the left edge at 18% down to the bottom-right corner at point 6. With
					// width 200, height 100, hfi 10 and hfj 20, point 4 lands at (164, 76).
					points[0] = new PointF(left, top + 0.18f * height);
					points[1] = new PointF(left + 0.4f * width, top);
					points[2] = new PointF(left + 0.6f * width, top + 0.28f * height);
					points[3] = new PointF(left + 0.51f * width, top + 0.32f * height);
					points[4] = new PointF(left + 0.77f * width, top + 0.56f * height);
					points[5] = new PointF(left + 0.7f * width, top + 0.6f * height);
					points[6] = new PointF(left + width, top + height);
					points[7] = new PointF(left + 0.47f * width, top + 0.7f * height);
					points[8] = new PointF(left + 0.59f * width, top + 0.65f * height);
					points[9] = new PointF(left + 0.24f * width, top + 0.46f * height);
					points[10] = new PointF(left + 0.35f * width, top + 0.4f * height);
					break;
				}
			case 2: {
					// Case 1 flipped top to bottom, with the points listed in reverse order, so
					// the corner point now sits at top right and comes first.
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
				}
			case 3: {
					// Case 2 flipped left to right: each x fraction f becomes 1 minus f, and the
					// point order is kept.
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
				}
			case 4: {
					// Case 1 flipped left to right, in the same point order.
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
		}

		path.AddPolygon(points);
		path.CloseFigure();
		return path;
	}
}
