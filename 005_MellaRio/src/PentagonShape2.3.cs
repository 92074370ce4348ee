/*
 * Builds a closed five-sided path inside a box at X, Y sized by the bounds, pointing up for
 * orientations 1 and 4 and down for 2 and 3; any other orientation leaves all five points at the
 * origin.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
internal class PentagonShape2 : ShapeBase{
	internal PentagonShape2(RenderContext context, float x, float y, ShapeStyle style):base(context,x,y,style){}

	internal override GraphicsPath CreatePath(RectangleF bounds) {
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[5];
		switch (ShapeHost.Orientation) {
			case 1:
			case 4:
				// For a 100 by 100 box: apex at (50,0), side vertices at height 38, base from x 19
				// to 81.
				points[0] = new PointF(bounds.Width / 2f + X, Y);
				points[1] = new PointF(bounds.Width + X, bounds.Height / 2f - bounds.Height / 2f * 0.24f + Y);
				points[2] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + X, bounds.Height + Y);
				points[3] = new PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + X, bounds.Height + Y);
				points[4] = new PointF(X, bounds.Height / 2f - bounds.Height / 2f * 0.24f + Y);
				break;
			case 2:
			case 3:
				// Mirror of the upright case: top edge from x 19 to 81, side vertices at height
				// 62, tip at the bottom centre.
				points[0] = new PointF(X + bounds.Width / 2f * 0.38f, Y);
				points[1] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + X, Y);
				points[2] = new PointF(bounds.Width + X, bounds.Height / 2f + bounds.Height / 2f * 0.24f + Y);
				points[3] = new PointF(bounds.Width / 2f + X, Y + bounds.Height);
				points[4] = new PointF(X, bounds.Height / 2f + bounds.Height / 2f * 0.24f + Y);
				break;
		}
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[0]);
		path.CloseFigure();
		return path;
	}
}
