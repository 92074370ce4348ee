/*
 * Builds a six-point chevron outline inside a bounding rectangle and places the shape's text so it
 * stays clear of the pointed and notched ends. CreatePath sizes the notch from the first shape
 * adjustment, read as a fraction of 21600, and picks the point order from Shape.Direction.
 * RenderContent narrows the text rectangle by the line width and by a third of the text area, then
 * hands it to DrawingStyles.DrawTextInRect.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
class ChevronShape3 : ShapeRenderer3 {
	internal ChevronShape3(RenderContext2 context, float width, float height, ShapeStyle style) : base(context, width, height, style) {
	}
	internal override GraphicsPath CreatePath(RectangleF bounds) {
		GraphicsPath path = default(GraphicsPath);
		PointF[] points = default(PointF[]);
		int direction = default(int);
		float x;
		float y;
		float width;
		float height;
		float indent;
		x = bounds.X;
		y = bounds.Y;
		width = bounds.Width;
		height = bounds.Height;
		indent = 0f;
		// The first adjustment is scaled by 21600: for example, 16200 gives 0.75, so indent =
		// width - 0.75 * width = 0.25 * width. With no adjustments, the factor 0.7343981 gives an
		// indent of about 26.56 for a width of 100.
		if (Shape.Data.ShapeAdjustments.Count > 0) {
			indent = width - width * (Convert.ToSingle(((ShapeAdjustment)Shape.Data.ShapeAdjustments[0]).GetValue()) / 21600f);
		}
		else {
			indent = width - width * 0.7343981f;
		}
		path = new GraphicsPath();
		points = new PointF[6];
		direction = Shape.Direction;
		// Directions 1 and 2 put the tip on the right and the notch on the left. Directions 3 and
		// 4 mirror this. Any other direction returns an empty path.
		switch (direction) {
			case 1:
			case 2: {
				points[0] = new PointF(x, y);
				points[1] = new PointF(x + width - indent, y);
				points[2] = new PointF(x + width, y + height / 2f);
				points[3] = new PointF(x + width - indent, y + height);
				points[4] = new PointF(x, y + height);
				points[5] = new PointF(x + indent, y + height / 2f);
				path.AddPolygon(points);
				break;
			}
			case 3:
			case 4: {
				points[0] = new PointF(x + width, y);
				points[1] = new PointF(x + indent, y);
				points[2] = new PointF(x, y + height / 2f);
				points[3] = new PointF(x + indent, y + height);
				points[4] = new PointF(x + width, y + height);
				points[5] = new PointF(x + width - indent, y + height / 2f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[3]);
				path.AddLine(points[3], points[4]);
				path.AddLine(points[4], points[5]);
				path.AddLine(points[5], points[0]);
				break;
			}
		}
		return path;
	}
	internal override void RenderContent() {
		float third;
		float spacing;
		RectangleF textBounds;
		RectangleF fullBounds;
		textBounds = Shape.GetTextBounds();
		// Half the stroke width comes off each side so text does not overlap the outline. An
		// invisible line keeps the full rectangle.
		if (!Shape.GetLine().IsInvisible()) {
			textBounds.Inflate(-(Shape.GetLine().GetWidth() / 2f), -(Shape.GetLine().GetWidth() / 2f));
		}
		fullBounds = Shape.GetTextBounds();
		// The third is taken from the bounds before they are narrowed. A 90-wide text area with
		// font spacing 4 therefore loses 30 + 4 = 34 units, whatever the line width.
		third = (float)(fullBounds.Width / 3f);
		spacing = DrawingStyles.GetFontSpacing(Shape.GetFont());
		// Right and Distributed cut the space from the left edge, while Left and Justify cut it
		// from the right. Any other alignment leaves the rectangle unchanged.
		if (Shape.GetHorizontalAlignment() == ShapeKind2.Right || Shape.GetHorizontalAlignment() == ShapeKind2.Distributed) {
			textBounds.X += spacing + third;
			textBounds.Width -= spacing + third;
		}
		else if (Shape.GetHorizontalAlignment() == ShapeKind2.Left || Shape.GetHorizontalAlignment() == ShapeKind2.Justify) {
			textBounds.Width -= spacing + third;
		}
		DrawingStyles.DrawTextInRect(Canvas, Shape, textBounds, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}
