/*
 * Builds a four-corner outline whose top and bottom edges are shifted against each other by an
 * inset of 21% of the smaller side. It slants one way for ausl 1 or 3 and the other way for 2 or
 * 4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape3 : ShapeRenderer3 {
    internal TrapezoidShape3(RenderContext2 context, float originLeft, float originTop, ShapeStyle style) : base(context, originLeft, originTop, style) { }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		var points = new PointF[4];
		// A 200 x 100 rectangle gives an inset of 21. Corners are placed from OriginLeft and
		// OriginTop rather than from bounds.X and bounds.Y.
		var inset = 0.21f * Math.Min(bounds.Width, bounds.Height);
		switch (Shape.ausl) {
		case 1:
		case 3:
			points[0] = new PointF((inset + OriginLeft), OriginTop);
			points[1] = new PointF(bounds.Width + OriginLeft, OriginTop);
			points[2] = new PointF(bounds.Width - inset + OriginLeft, bounds.Height + OriginTop);
			points[3] = new PointF(OriginLeft, bounds.Height + OriginTop);
			break;
		case 2:
		case 4:
			points[0] = new PointF(OriginLeft, OriginTop);
			points[1] = new PointF(bounds.Width - inset + OriginLeft, OriginTop);
			points[2] = new PointF(bounds.Width + OriginLeft, bounds.Height + OriginTop);
			points[3] = new PointF(inset + OriginLeft, bounds.Height + OriginTop);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
    }
}
