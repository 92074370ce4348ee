/*
 * Builds the outline of a five-sided arrow, a rectangle with one end drawn to a point at
 * mid-height, fitted to the given bounds. It points right or left depending on the shape's kind
 * code. Where the point begins comes from the first adjustment value, or from a fixed default when
 * there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

class ArrowShape3 : ShapeRenderer3 {
	internal ArrowShape3(RenderContext2 context, float left, float top, ShapeStyle style):base(context, left, top, style) {
	}
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		GraphicsPath path = null;
		PointF[] points = null;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float headOffset = 0;
		// The adjustment is on a 0–21600 scale and gives where the point starts as a fraction of
		// width; headOffset is the width left over. For example, width 100 with no adjustment
		// gives headOffset = 100 − 73.58 = 26.42, so the point spans x+73.58 to x+100.
		if(Shape.ausx.agtn.Count > 0) {
			headOffset = width - width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) /
				21600f);
		}
		else {
			headOffset = width - width * 0.73583335f;
		}
		path = new GraphicsPath();
		points = new PointF[5];
		switch(Shape.ausl) {
			case 1 :
			case 2 :
			//right arrow
			{
				points[0] = new PointF(x, y);
				points[1] = new PointF(x + width - headOffset, y);
				points[2] = new PointF(x + width, y + height / 2);
				points[3] = new PointF(x + width - headOffset, y + height);
				points[4] = new PointF(x, y + height);
				path.AddPolygon(points);
				return path;
			}

			case 3 :
			case 4 :
			//left arrow
			{
				points[0] = new PointF(x + width, y);
				points[1] = new PointF(x + headOffset, y);
				points[2] = new PointF(x, y + height / 2);
				points[3] = new PointF(x + headOffset, y + height);
				points[4] = new PointF(x + width, y + height);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[3]);
				path.AddLine(points[3], points[4]);
				path.AddLine(points[4], points[0]);
				return path;
			}

			// Any other kind code returns an empty path.
			default :
			return path;
		}
	}
}
