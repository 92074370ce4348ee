/*
 * Draws a filled rectangle, a single line segment whose endpoints come from four adjustment
 * values, and the shape's text label. The constructor mirrors the canvas according to FlipMode
 * before anything is drawn. Render works out the segment endpoints, shifts the rectangle so the
 * segment's extent is accounted for, fills the rectangle, draws the segment and then calls
 * RenderDecoration. RenderDecoration repeats the same endpoint and shift arithmetic so the label
 * rectangle lines up with the filled one.
 */
using System;

internal partial class OrientedRenderer : ShapeBase {
	internal OrientedRenderer(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style) {

		// Mode 3 mirrors both axes, 2 only vertically and 4 only horizontally, each translated by
		// the bounds size so the image stays inside the bounds; for example mode 2 maps y to
		// Height - y. Mode 1 and any other value leave the transform unchanged.
		switch (DrawingState.FlipMode) {
			case 3:
				var matrix1 = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, DrawingState.GetBounds().Width, DrawingState.GetBounds().Height);
				Canvas.MultiplyTransform(matrix1);
				break;
			case 2:
				var matrix = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, DrawingState.GetBounds().Height);
				Canvas.MultiplyTransform(matrix);
				break;
			case 4:
				var matrix2 = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, DrawingState.GetBounds().Width, 0);
				Canvas.MultiplyTransform(matrix2);
				break;
			case 1:
				break;
		}
	}

	internal override void Render() {

		var fillPath = new System.Drawing.Drawing2D.GraphicsPath();
		float left = DrawingState.GetLeft();
		float top = DrawingState.GetTop();
		float width = DrawingState.GetWidth();
		float height = DrawingState.GetHeight();
		float startY;
		float startX;
		float endY;
		float endX;
		// With no geometry or fewer than four adjustments, fixed fractions are used; otherwise
		// each adjustment is read as a fraction scaled by 100000. For width 120 and height 80 the
		// defaults give startY 15, startX about -10, endY 90 and endX about -46.
		if (DrawingState.Geometry == null || DrawingState.Geometry.Adjustments.Count <= 3) {
			startY = 0.1875f * DrawingState.GetHeight();
			startX = -0.08333f * DrawingState.GetWidth();
			endY = 1.125f * DrawingState.GetHeight();
			endX = -0.38333f * DrawingState.GetWidth();
		} else {
			startY = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[0]) / 100000f * DrawingState.GetHeight();
			startX = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[1]) / 100000f * DrawingState.GetWidth();
			endY = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[2]) / 100000f * DrawingState.GetHeight();
			endX = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[3]) / 100000f * DrawingState.GetWidth();
		}
		float x1 = startX;
		float x2 = endX;
		float y1 = startY;
		float y2 = endY;
		float minX = x1 > x2 ? x2 : x1;
		float maxX = x1 < x2 ? x2 : x1;
		float minY = y1 > y2 ? y2 : y1;
		float maxY = y1 < y2 ? y2 : y1;
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		// Continuing that example, minX is -46 so shiftX is 46, maxY is 90 so overflowY is 10, and
		// minY is 15 so shiftY stays 0.
		if (minX < 0f) {
			shiftX = -minX;
		}
		if (maxX > width) {
			overflowX = maxX - width;
		}
		if (maxY > height) {
			overflowY = maxY - height;
		}
		if (minY < 0f) {
			shiftY = -minY;
		}
		// Mirroring x to width - x turns the part past the right edge into the part left of zero,
		// so the shift becomes the right-hand overflow; the vertical case swaps in the same way.
		if (DrawingState.IsFlippedHorizontally()) {
			x1 = -x1 + width;
			x2 = -x2 + width;
			shiftX = overflowX;
		}
		if (DrawingState.IsFlippedVertically()) {
			y1 = -y1 + height;
			y2 = -y2 + height;
			shiftY = overflowY;
		}
		// The same shift is added to the rectangle here and to both segment endpoints below,
		// keeping them aligned.
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left + shiftX, top + shiftY, width, height);
		System.Drawing.Pen pen = BoundsCalculator.CreatePen(DrawingState.GetLine());
		var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		System.Drawing.Brush brush = BoundsCalculator.CreatePathBrush(DrawingState.GetFill(), graphicsPath);
		// The pen and brush are always created, but the rectangle is filled only when the fill is
		// not empty.
		if (!DrawingState.GetFill().IsEmpty()) {
			fillPath.AddRectangle(rectangleF);
			Canvas.FillPath(brush, fillPath);
		}
		// The segment is drawn after the fill so it is not covered by it.
		Canvas.DrawLine(pen, left + x1 + shiftX, top + y1 + shiftY, left + x2 + shiftX, top + y2 + shiftY);
		RenderDecoration();
	}

	internal override void RenderDecoration() {

		float left = DrawingState.GetLeft();
		float top = DrawingState.GetTop();
		float width = DrawingState.GetWidth();
		float height = DrawingState.GetHeight();
		float startY;
		float startX;
		float endY;
		float endX;
		if (DrawingState.Geometry == null || DrawingState.Geometry.Adjustments.Count <= 3) {
			startY = 0.1875f * DrawingState.GetHeight();
			startX = -0.08333f * DrawingState.GetWidth();
			endY = 1.125f * DrawingState.GetHeight();
			endX = -0.38333f * DrawingState.GetWidth();
		} else {
			startY = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[0]) / 100000f * DrawingState.GetHeight();
			startX = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[1]) / 100000f * DrawingState.GetWidth();
			endY = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[2]) / 100000f * DrawingState.GetHeight();
			endX = System.Convert.ToSingle(DrawingState.Geometry.Adjustments[3]) / 100000f * DrawingState.GetWidth();
		}
		// Endpoints are not mirrored here because only the resulting shifts are needed for the
		// label rectangle.
		float minX = startX > endX ? endX : startX;
		float maxX = startX < endX ? endX : startX;
		float minY = startY > endY ? endY : startY;
		float maxY = startY < endY ? endY : startY;
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		if (minX < 0f) {
			shiftX = -minX;
		}
		if (maxX > width) {
			overflowX = maxX - width;
		}
		if (maxY > height) {
			overflowY = maxY - height;
		}
		if (minY < 0f) {
			shiftY = -minY;
		}
		if (DrawingState.IsFlippedHorizontally()) {
			shiftX = overflowX;
		}
		if (DrawingState.IsFlippedVertically()) {
			shiftY = overflowY;
		}
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left + shiftX, top + shiftY, width, height);
		// Insets the rectangle by half the line width on every side; a 4-unit line narrows it by 4
		// in total.
		if (!DrawingState.GetLine().IsEmpty()) {
			rectangleF.Inflate(-(DrawingState.GetLine().GetWidth() / 2f), -(DrawingState.GetLine().GetWidth() / 2f));
		}
		float padding = BoundsCalculator.GetFontPadding(DrawingState.GetFont());
		// Left and Justify move the start right by the font padding, Right and Distributed shorten
		// the width, and other alignments leave the rectangle unchanged.
		if (DrawingState.GetHorizontalAlignment() == ShapeKind3.Left || DrawingState.GetHorizontalAlignment() == ShapeKind3.Justify) {
			rectangleF.X += padding;
		} else if (DrawingState.GetHorizontalAlignment() == ShapeKind3.Right || DrawingState.GetHorizontalAlignment() == ShapeKind3.Distributed) {
			rectangleF.Width -= padding;
		}
		float parentOffsetX = 0f;
		float parentOffsetY = 0f;
		// Only a parent whose shape type is 0 contributes an offset, which is subtracted from the
		// label position.
		if (DrawingState.Parent != null && DrawingState.Parent.GetShapeType() == 0) {
			ShapeBase.GetParentOffset(DrawingState, out parentOffsetX, out parentOffsetY);
		}
		rectangleF.X -= parentOffsetX;
		rectangleF.Y -= parentOffsetY;
		BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, rectangleF, DrawingState.GetText(), DrawingState.GetTextOrientation(), DrawingState.GetFont(), DrawingState.GetFontColor(), DrawingState.GetHorizontalAlignment(), DrawingState.GetVerticalAlignment());
	}
}
