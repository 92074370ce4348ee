/*
 * Builds the outline of a seven-point block arrow inside the given rectangle. A shaft length and a
 * shaft thickness come from the shape's adjustment values, scaled out of 21600 against the width
 * or height, or else from fixed fractions. Shape.ausl then puts the tip at the right edge (1 or 2)
 * or at the left edge (3 or 4).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape10 : ShapeRenderer3 {
    internal ArrowShape10(RenderContext2 context, float originLeft, float originTop, ShapeStyle style) : base(context, originLeft, originTop, style) { }

    /// <summary>
    /// headOffset ends up as the shaft length measured along the width, and shaftHeight as the
    /// shaft thickness.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		float shaftHeight = 1f;
		float headOffset = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		// With one adjustment, id 327 makes it set the shaft length, and any other id makes it set
		// the inset of the shaft from the top and bottom edges. The other value keeps its default.
		if (Shape.ausx.agtn.Count == 1) {
			if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) {
				headOffset = Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Width;
				shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			}
			else {
				headOffset = bounds.Width * 0.74703705f;
				shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Height);
			}
		}
		else if (Shape.ausx.agtn.Count == 2) {
			headOffset = Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Width;
			shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f * bounds.Height);
		}
		else {
			// Defaults on a 100 x 50 rectangle give a thickness of 50 - 2 * 11.68 ≈ 26.6 and a
			// shaft length of about 74.7.
			shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			headOffset = bounds.Width * 0.74703705f;
		}

		// An inset of half the height or more leaves no shaft. A length equal to the full width
		// then gives three open strokes, and a length of zero or less gives a triangle pointing
		// right. Any other length falls through.
		if (shaftHeight <= 0f) {
			if (headOffset == bounds.Width) {
				points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
				points[3] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[2]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				return graphicsPath;
			}
			if (headOffset <= 0f) {
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[0]);
				return graphicsPath;
			}
		}

		// (Height - shaftHeight) / 2 is the inset, which keeps the shaft centred vertically.
		if (Shape.ausl == 1 || Shape.ausl == 2) {
			points[0] = new PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[1] = new PointF(headOffset + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[2] = new PointF(headOffset + bounds.X, bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[4] = new PointF(headOffset + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(headOffset + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
		}
		else if (Shape.ausl == 3 || Shape.ausl == 4) {
			// The tip sits at the left middle and the head's base at Width - headOffset, so
			// headOffset is still the shaft length.
			points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
			points[1] = new PointF(bounds.Width - headOffset + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width - headOffset + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
			points[5] = new PointF(bounds.Width - headOffset + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.Width - headOffset + bounds.X, bounds.Height + bounds.Y);
		}

		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
    }
}
