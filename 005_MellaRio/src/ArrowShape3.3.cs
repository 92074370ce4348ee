/*
 * Draws a rectangle with a two-segment bent connector, and places its text label in the same
 * rectangle. The constructor mirrors the shared render context according to the style's
 * orientation. CreatePath turns three points (tip, bend and start) into the rectangle, a line from
 * tip to bend and a line from bend to start. The points come from six adjustment values, or from
 * fixed fractions of the size when there are fewer. When a point falls left of or above the box,
 * CreatePath moves the whole figure by that amount. DrawShape repeats the same point and shift
 * arithmetic and then draws the label in the shifted rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape3 : ShapeBase
{
	internal ArrowShape3(RenderContext context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
		// Orientation 2 mirrors vertically, 3 mirrors on both axes and 4 mirrors horizontally,
		// each within the style's bounds; any other value leaves the transform as it is.
		switch (Style.Orientation)
		{
		case 2:
		{
			// This matrix maps y to Height − y, so the top and bottom edges trade places and x
			// stays the same.
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Style.GetBounds().Height);
			Context.MultiplyTransform(matrix);
			break;
		}
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Style.GetBounds().Width, Style.GetBounds().Height);
			Context.MultiplyTransform(matrix);
			break;
		}
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Style.GetBounds().Width, 0f);
			Context.MultiplyTransform(matrix);
			break;
		}
		}
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float tipX = 0f;
		float tipY = 0f;
		float startX = 0f;
		float startY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		// Each adjustment is a fraction scaled by 100000 of the width or height: a value of 50000
		// with width 120 gives 0.5 × 120 = 60.
		if (Style.Adjustments != null && Style.Adjustments.Values.Count >= 6)
		{
			tipX = Convert.ToSingle(Style.Adjustments.Values[5]) / 100000f * Style.GetWidth();
			tipY = Convert.ToSingle(Style.Adjustments.Values[4]) / 100000f * Style.GetHeight();
			startX = Convert.ToSingle(Style.Adjustments.Values[1]) / 100000f * Style.GetWidth();
			startY = Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f * Style.GetHeight();
			bendX = Convert.ToSingle(Style.Adjustments.Values[3]) / 100000f * Style.GetWidth();
			bendY = Convert.ToSingle(Style.Adjustments.Values[2]) / 100000f * Style.GetHeight();
		}
		else
		{
			// With width 120, these defaults give tipX ≈ −56, startX ≈ −10 and bendX = −20, all
			// left of the box.
			tipX = -0.46667f * Style.GetWidth();
			tipY = 1.125f * Style.GetHeight();
			startX = -0.08333f * Style.GetWidth();
			startY = 0.1875f * Style.GetHeight();
			bendX = -0.16667f * Style.GetWidth();
			bendY = 0.1875f * Style.GetHeight();
		}
		// These nested conditionals give the smallest and largest of the three x values and of the
		// three y values; with the defaults above, minX ≈ −56.
		float minX = ((bendX > ((tipX > startX) ? startX : tipX)) ? ((tipX <= startX) ? tipX : startX) : bendX);
		float maxX = ((bendX < ((tipX < startX) ? startX : tipX)) ? ((tipX < startX) ? startX : tipX) : bendX);
		float minY = ((bendY > ((tipY > startY) ? startY : tipY)) ? ((tipY <= startY) ? tipY : startY) : bendY);
		float maxY = ((bendY < ((tipY < startY) ? startY : tipY)) ? ((tipY < startY) ? startY : tipY) : bendY);
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		// A negative minimum becomes a positive shift that moves the figure right or down, so the
		// leftmost point lands on the box edge: minX ≈ −56 gives shiftX ≈ 56.
		if (minX < 0f)
		{
			shiftX = 0f - minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = 0f - minY;
		}
		// Mirroring maps x to width − x, so the point that overflowed past the right edge becomes
		// the one that sticks out left; the shift therefore switches to that overflow.
		if (Style.IsFlipHorizontal())
		{
			tipX = 0f - tipX + width;
			startX = 0f - startX + width;
			bendX = 0f - bendX + width;
			shiftX = overflowX;
		}
		if (Style.IsFlipVertical())
		{
			tipY = 0f - tipY + height;
			startY = 0f - startY + height;
			bendY = 0f - bendY + height;
			shiftY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(left + shiftX, top + shiftY, width, height);
		graphicsPath.AddRectangle(rectangleF);
		graphicsPath.AddLine(left + tipX + shiftX, top + tipY + shiftY, left + bendX + shiftX, top + bendY + shiftY);
		// Starting a new figure keeps bend-to-start as its own open segment instead of joining it
		// to the tip-to-bend line.
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left + bendX + shiftX, top + bendY + shiftY, left + startX + shiftX, top + startY + shiftY);
		return graphicsPath;
	}

	internal override void DrawShape()
	{
		float left = Style.GetLeft();
		float top = Style.GetTop();
		float width = Style.GetWidth();
		float height = Style.GetHeight();
		float tipX = 0f;
		float tipY = 0f;
		float startX = 0f;
		float startY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		if (Style.Adjustments != null && Style.Adjustments.Values.Count >= 6)
		{
			tipX = Convert.ToSingle(Style.Adjustments.Values[5]) / 100000f * Style.GetWidth();
			tipY = Convert.ToSingle(Style.Adjustments.Values[4]) / 100000f * Style.GetHeight();
			startX = Convert.ToSingle(Style.Adjustments.Values[1]) / 100000f * Style.GetWidth();
			startY = Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f * Style.GetHeight();
			bendX = Convert.ToSingle(Style.Adjustments.Values[3]) / 100000f * Style.GetWidth();
			bendY = Convert.ToSingle(Style.Adjustments.Values[2]) / 100000f * Style.GetHeight();
		}
		else
		{
			tipX = -0.46667f * Style.GetWidth();
			tipY = 1.125f * Style.GetHeight();
			startX = -0.08333f * Style.GetWidth();
			startY = 0.1875f * Style.GetHeight();
			bendX = -0.16667f * Style.GetWidth();
			bendY = 0.1875f * Style.GetHeight();
		}
		// Only the shift values are used here, so the mirrored points themselves are never
		// recomputed.
		float minX = ((bendX > ((tipX > startX) ? startX : tipX)) ? ((tipX <= startX) ? tipX : startX) : bendX);
		float maxX = ((bendX < ((tipX < startX) ? startX : tipX)) ? ((tipX < startX) ? startX : tipX) : bendX);
		float minY = ((bendY > ((tipY > startY) ? startY : tipY)) ? ((tipY <= startY) ? tipY : startY) : bendY);
		float maxY = ((bendY < ((tipY < startY) ? startY : tipY)) ? ((tipY < startY) ? startY : tipY) : bendY);
		float shiftX = 0f;
		float overflowX = 0f;
		float overflowY = 0f;
		float shiftY = 0f;
		if (minX < 0f)
		{
			shiftX = 0f - minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = 0f - minY;
		}
		if (Style.IsFlipHorizontal())
		{
			shiftX = overflowX;
		}
		if (Style.IsFlipVertical())
		{
			shiftY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(left + shiftX, top + shiftY, width, height);
		if (!Style.GetLine().IsNone())
		{
			// Shrinking by half the line weight on each side keeps the text inside the stroke.
			rectangleF.Inflate(-(Style.GetLine().GetWeight() / 2f), -(Style.GetLine().GetWeight() / 2f));
		}
		float padding = BoundsCalculator.GetFontPadding(Style.GetFont());
		// Left alignments move the start edge in by the font padding, and right alignments shorten
		// the width by the same amount.
		if (Style.GetHorizontalAlignment() == ShapeKind3.Left || Style.GetHorizontalAlignment() == ShapeKind3.BottomLeft)
		{
			rectangleF.X += padding;
		}
		else if (Style.GetHorizontalAlignment() == ShapeKind3.Right || Style.GetHorizontalAlignment() == ShapeKind3.BottomRight)
		{
			rectangleF.Width -= padding;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// Parent offsets are removed only when the parent's anchor type is None.
		if (Style.Parent != null && Style.Parent.GetAnchorType() == AnchorType.None)
		{
			ShapeBase.GetParentOffset(Style, out offsetX, out offsetY);
		}
		rectangleF.X -= offsetX;
		rectangleF.Y -= offsetY;
		BoundsCalculator.DrawRotatedLabel(Context, Style, rectangleF, Style.GetText(), Style.GetTextFormat(), Style.GetFont(), Style.GetFontColor(), Style.GetHorizontalAlignment(), Style.GetVerticalAlignment());
	}
}
