/*
 * Builds a closed diamond path joining the midpoints of the four edges of a box placed at X, Y
 * with the given bounds' size; for X=10, Y=20 and a 100 by 60 box the vertices are (60,20),
 * (110,50), (60,80) and (10,50).
 */
using System.Drawing.Drawing2D;
using System.Drawing;
internal class DiamondShape2 : ShapeBase{
	internal DiamondShape2(RenderContext context, float x, float y, ShapeStyle style):base(context,x,y,style){}


	internal override GraphicsPath CreatePath(RectangleF bounds) {
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[4];
		points[0] = new PointF(bounds.Width / 2f + X, Y);
		points[1] = new PointF(bounds.Width + X, bounds.Height / 2f + Y);
		points[2] = new PointF(bounds.Width / 2f + X, bounds.Height + Y);
		points[3] = new PointF(X, bounds.Height / 2f + Y);
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[0]);
		path.CloseFigure();
		return path;
	}
}
