/*
 * Draws a rectangle and a straight line whose endpoints come from four adjustment values, shifting
 * the rectangle so the line fits inside the drawing area, then lays out the element's text in that
 * rectangle. The constructor mirrors the graphics transform according to the element's flip
 * setting. DrawShape also mirrors the endpoints for flips and takes the offset from the opposite
 * side. LayoutContent repeats the same endpoint and offset arithmetic so its text box lines up
 * with the drawn rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlipShape : ShapeElement
{
	#region .ctor
	
	internal FlipShape(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style)
	{
		// Each matrix mirrors across the outer bounds: with both flags a point (x, y) maps to (W -
		// x, H - y), W and H being the outer width and height; the single-axis cases mirror only x
		// or only y.
		if (FlipOrientation.HorizontalAndVertical == this.element.Flip)
		{
			Matrix bothMatrix = new Matrix(-1, 0, 0, -1, this.element.GetOuterBounds().Width, this.element.GetOuterBounds().Height);
			this.graphics.SetTransform(bothMatrix);
		}
		else if (FlipOrientation.Vertical == this.element.Flip)
		{
			Matrix verticalMatrix = new Matrix(1, 0, 0, -1, 0, this.element.GetOuterBounds().Height);
			this.graphics.SetTransform(verticalMatrix);
		}
		else if (FlipOrientation.Horizontal == this.element.Flip)
		{
			Matrix horizontalMatrix = new Matrix(-1, 0, 0, 1, this.element.GetOuterBounds().Width, 0);
			this.graphics.SetTransform(horizontalMatrix);
		}
	}
	#endregion
	#region methods

	internal override void DrawShape()
	{
		GraphicsPath fillPath = new GraphicsPath();
		float left = this.element.GetLeft();
		float top = this.element.GetTop();
		float width = this.element.GetWidth();
		float height = this.element.GetHeight();
		float startY = 0;
		float startX = 0;
		float endY = 0;
		float endX = 0;

		// At least four adjustment values are needed; otherwise defaults put both endpoints left
		// of the box, e.g. for 120 by 80, start (-10, 15) and end (-46, 90).
		if (this.element.Adjustments == null || this.element.Adjustments.Values.Count <= 3)
		{
			startY = 0.1875F * this.element.GetHeight();
			startX = -0.08333F * this.element.GetWidth();
			endY = 1.125F * this.element.GetHeight();
			endX = -0.38333F * this.element.GetWidth();
		}
		else
		{
			// Each value is a fraction of the element's height or width scaled by 100000, so 50000
			// means half.
			startY = Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000 * this.element.GetHeight();
			startX = Convert.ToSingle(this.element.Adjustments.Values[1]) / 100000 * this.element.GetWidth();
			endY = Convert.ToSingle(this.element.Adjustments.Values[2]) / 100000 * this.element.GetHeight();
			endX = Convert.ToSingle(this.element.Adjustments.Values[3]) / 100000 * this.element.GetWidth();
		}

		float x1 = startX;
		float x2 = endX;
		float y1 = startY;
		float y2 = endY;
		float minX = Math.Min(x1, x2);
		float maxX = Math.Max(x1, x2);
		float minY = Math.Min(y1, y2);
		float maxY = Math.Max(y1, y2);
		float offsetX = 0;
		float overflowRight = 0;
		float offsetY = 0;
		float overflowBottom = 0;

		// offsetX and offsetY move the box right or down by how far the line sticks out left or
		// above; the right and bottom overflows are kept for the flipped cases. With the 120 by 80
		// defaults, offsetX is 46 and overflowBottom is 10.
		if (minX < 0)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowRight = maxX - width;
		}
		if (maxY > height)
		{
			overflowBottom = maxY - height;
		}
		if (minY < 0)
		{
			offsetY = -minY;
		}

		// Mirroring turns a left overhang into a right one, so the pre-flip right overflow becomes
		// the needed left shift; with the defaults x1 and x2 become 130 and 166 and offsetX drops
		// to 0.
		if (this.element.IsFlippedHorizontally())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			offsetX = overflowRight;
		}
		if (this.element.IsFlippedVertically())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			offsetY = overflowBottom;
		}

		RectangleF shapeRectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
		Pen linePen = ShapeGeometry2.CreatePen(this.element.GetLine());
		GraphicsPath shapePath = new GraphicsPath();
		shapePath.AddRectangle(shapeRectangleF);
		Brush fillBrush = ShapeGeometry2.CreatePathBrush(this.element.GetFill(), shapePath);

		if (!this.element.GetFill().IsNone())
		{
			fillPath.AddRectangle(shapeRectangleF);
			this.graphics.FillPath(fillBrush, fillPath);
		}

		// Endpoints are relative to the element's left and top plus the same shift given to the
		// rectangle.
		this.graphics.DrawLine(linePen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);

		LayoutContent();
	}

	internal override void LayoutContent()
	{
		float left = this.element.GetLeft();
		float top = this.element.GetTop();
		float width = this.element.GetWidth();
		float height = this.element.GetHeight();
		float startY = 0;
		float startX = 0;
		float endY = 0;
		float endX = 0;

		// Must stay identical to DrawShape's endpoint and offset code, or the text will not sit in
		// the drawn rectangle.
		if (this.element.Adjustments == null || this.element.Adjustments.Values.Count <= 3)
		{
			startY = 0.1875F * this.element.GetHeight();
			startX = -0.08333F * this.element.GetWidth();
			endY = 1.125F * this.element.GetHeight();
			endX = -0.38333F * this.element.GetWidth();
		}
		else
		{
			startY = Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000 * this.element.GetHeight();
			startX = Convert.ToSingle(this.element.Adjustments.Values[1]) / 100000 * this.element.GetWidth();
			endY = Convert.ToSingle(this.element.Adjustments.Values[2]) / 100000 * this.element.GetHeight();
			endX = Convert.ToSingle(this.element.Adjustments.Values[3]) / 100000 * this.element.GetWidth();
		}

		float minX = Math.Min(startX, endX);
		float maxX = Math.Max(startX, endX);
		float minY = Math.Min(startY, endY);
		float maxY = Math.Max(startY, endY);
		float offsetX = 0;
		float overflowRight = 0;
		float offsetY = 0;
		float overflowBottom = 0;

		if (minX < 0)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowRight = maxX - width;
		}
		if (maxY > height)
		{
			overflowBottom = maxY - height;
		}
		if (minY < 0)
		{
			offsetY = -minY;
		}

		if (this.element.IsFlippedHorizontally())
		{
			offsetX = overflowRight;
		}
		if (this.element.IsFlippedVertically())
		{
			offsetY = overflowBottom;
		}

		RectangleF textRect = new RectangleF(left + offsetX, top + offsetY, width, height);

		if (!this.element.GetLine().IsNone())
		{
			textRect.Inflate(-(this.element.GetLine().GetWidth() / 2f), -(this.element.GetLine().GetWidth() / 2f));
		}

		float padding = ShapeGeometry2.GetFontPadding(this.element.GetFont());

		switch (this.element.GetHorizontalAlignment())
		{
			case ShapeKind2.Left:
			case ShapeKind2.LeftIndent:
				textRect.X += padding;
				break;
			case ShapeKind2.Right:
			case ShapeKind2.RightIndent:
				textRect.Width -= padding;
				break;
		}

		float shiftX = 0;
		float shiftY = 0;
		// The ComputeOffset shift is subtracted only when the element has a container whose anchor
		// type is AnchorType.Default.
		if (this.element.Container != null && this.element.Container.GetAnchorType() == AnchorType.Default)
		{
			ShapeElement.ComputeOffset(this.element, out shiftX, out shiftY);
		}

		textRect.X -= shiftX;
		textRect.Y -= shiftY;

		ShapeGeometry2.DrawRotatedText(this.graphics, this.element, textRect, this.element.GetText(), this.element.GetTextFormat(), this.element.GetFont(), this.element.GetTextColor(), this.element.GetHorizontalAlignment(), this.element.GetVerticalAlignment());
	}

	#endregion
}
