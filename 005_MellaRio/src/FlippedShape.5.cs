/*
 * Draws a shape made of a filled rectangle, a callout line running from a tip point through a bend
 * point to an accent point, and a vertical line at the accent's x, then lays out the shape's text
 * inside the rectangle. The constructor mirrors the renderer's transform once by flip type, so
 * every later drawing call goes through that mirror. Draw and DrawOutline each recompute the same
 * points and shift from the adjustment list, so the text box starts from the rectangle Draw fills.
 * Draw finishes by calling DrawOutline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape : ShapeBase
{
	internal FlippedShape(ShapeContext context, float offsetX, float offsetY, DrawingElement element)
		: base(context, offsetX, offsetY, element)
	{
		// Each matrix mirrors about the shape bounds: (-1,0,0,1,W,0) maps x to W - x, so with W =
		// 100 a point at x = 30 lands at 70. Cases 1 and 4 mirror horizontally, 2 vertically and 3
		// both, while any other value leaves the transform unchanged. MultiplyTransform prepends
		// by default, so the mirror acts on coordinates before the existing transform.
		switch (ShapeConfig.FlipType)
		{
		case 1:
			Renderer.MultiplyTransform(new Matrix(-1f, 0f, 0f, 1f, ShapeConfig.GetBounds().Width, 0f));
			break;
		case 2:
			Renderer.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, ShapeConfig.GetBounds().Height));
			break;
		case 4:
			Renderer.MultiplyTransform(new Matrix(-1f, 0f, 0f, 1f, ShapeConfig.GetBounds().Width, 0f));
			break;
		case 3:
			Renderer.MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, ShapeConfig.GetBounds().Width, ShapeConfig.GetBounds().Height));
			break;
		}
	}

	internal override void Draw()
	{
		GraphicsPath fillPath;
		float left = ShapeConfig.GetLeft();
		float top = ShapeConfig.GetTop();
		float width = ShapeConfig.GetWidth();
		float height = ShapeConfig.GetHeight();
		float tipX = 0f;
		float tipY = 0f;
		float accentX = 0f;
		float accentY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		// Adjustment values are in units of 1/100000 of the shape size and come in pairs with Y
		// first: 0/1 give the accent, 2/3 the bend and 4/5 the tip. A value of 50000 on a width of
		// 200 gives 100. Points may fall outside the box, including at negative offsets.
		if (ShapeConfig.Adjustments != null && ShapeConfig.Adjustments.Values.Count > 5)
		{
			tipX = Convert.ToSingle(ShapeConfig.Adjustments.Values[5]) / 100000f * ShapeConfig.GetWidth();
			tipY = Convert.ToSingle(ShapeConfig.Adjustments.Values[4]) / 100000f * ShapeConfig.GetHeight();
			accentX = Convert.ToSingle(ShapeConfig.Adjustments.Values[1]) / 100000f * ShapeConfig.GetWidth();
			accentY = Convert.ToSingle(ShapeConfig.Adjustments.Values[0]) / 100000f * ShapeConfig.GetHeight();
			bendX = Convert.ToSingle(ShapeConfig.Adjustments.Values[3]) / 100000f * ShapeConfig.GetWidth();
			bendY = Convert.ToSingle(ShapeConfig.Adjustments.Values[2]) / 100000f * ShapeConfig.GetHeight();
		}
		else
		{
			// With a 120×80 shape the defaults put the tip at (-56.0, 90), the accent at (-10.0,
			// 15) and the bend at (-20.0, 15), so the tip sits left of and below the box.
			tipX = -0.46667f * ShapeConfig.GetWidth();
			tipY = 1.125f * ShapeConfig.GetHeight();
			accentX = -0.08333f * ShapeConfig.GetWidth();
			accentY = 0.1875f * ShapeConfig.GetHeight();
			bendX = -0.16667f * ShapeConfig.GetWidth();
			bendY = 0.1875f * ShapeConfig.GetHeight();
		}
		// The nested ternaries pick the smallest and largest of the three points on each axis,
		// which gives the extent of the callout line.
		float minX = ((bendX > ((tipX > accentX) ? accentX : tipX)) ? ((tipX > accentX) ? accentX : tipX) : bendX);
		float maxX = ((bendX < ((tipX < accentX) ? accentX : tipX)) ? ((tipX < accentX) ? accentX : tipX) : bendX);
		float minY = ((bendY > ((tipY > accentY) ? accentY : tipY)) ? ((tipY > accentY) ? accentY : tipY) : bendY);
		float maxY = ((bendY < ((tipY < accentY) ? accentY : tipY)) ? ((tipY < accentY) ? accentY : tipY) : bendY);
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		// The shift moves the rectangle right or down by as much as the line reaches past the left
		// or top edge. With the defaults above, shiftX is 56.0 and shiftY is 0, and overflowY is
		// 90 - 80 = 10.
		if (minX < 0f)
		{
			shiftX = 0f - minX;
		}
		if (minY < 0f)
		{
			shiftY = 0f - minY;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		// Mirroring maps each x to width - x inside the box, and the shift switches to the
		// far-edge overflow measured before mirroring. With the defaults, overflowX is 0, so
		// shiftX becomes 0 and the tip ends at x = 176.0.
		if (ShapeConfig.IsFlippedHorizontally())
		{
			tipX = 0f - tipX + width;
			accentX = 0f - accentX + width;
			bendX = 0f - bendX + width;
			shiftX = overflowX;
		}
		if (ShapeConfig.IsFlippedVertically())
		{
			tipY = 0f - tipY + height;
			accentY = 0f - accentY + height;
			bendY = 0f - bendY + height;
			shiftY = overflowY;
		}
		fillPath = new GraphicsPath();
		RectangleF rect = new RectangleF(left + shiftX, top + shiftY, width, height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rect);
		// The brush is built over the shifted rectangle's path, and the rectangle is filled only
		// when the fill is not none.
		Brush brush = GeometryHelper.CreateBrush(ShapeConfig.GetFill(), graphicsPath);
		if (!ShapeConfig.GetFill().IsNone())
		{
			fillPath.AddRectangle(rect);
			Renderer.FillPath(brush, fillPath);
		}
		Pen pen = GeometryHelper.CreatePen(ShapeConfig.GetLine());
		// Each point is taken relative to left/top plus the shift. The third line spans the full
		// rectangle height at the accent's x, whatever accentY is.
		Renderer.DrawLine(pen, left + tipX + shiftX, top + tipY + shiftY, left + bendX + shiftX, top + bendY + shiftY);
		Renderer.DrawLine(pen, left + bendX + shiftX, top + bendY + shiftY, left + accentX + shiftX, top + accentY + shiftY);
		Renderer.DrawLine(pen, left + accentX + shiftX, top + shiftY, left + accentX + shiftX, top + height + shiftY);
		// The text is drawn after the lines, so it paints over them.
		DrawOutline();
	}

	internal override void DrawOutline()
	{
		float left = ShapeConfig.GetLeft();
		float top = ShapeConfig.GetTop();
		float width = ShapeConfig.GetWidth();
		float height = ShapeConfig.GetHeight();
		float tipX = 0f;
		float tipY = 0f;
		float accentX = 0f;
		float accentY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		// As in Draw, a list with fewer than six values takes the defaults.
		if (ShapeConfig.Adjustments != null && ShapeConfig.Adjustments.Values.Count > 5)
		{
			tipX = Convert.ToSingle(ShapeConfig.Adjustments.Values[5]) / 100000f * ShapeConfig.GetWidth();
			tipY = Convert.ToSingle(ShapeConfig.Adjustments.Values[4]) / 100000f * ShapeConfig.GetHeight();
			accentX = Convert.ToSingle(ShapeConfig.Adjustments.Values[1]) / 100000f * ShapeConfig.GetWidth();
			accentY = Convert.ToSingle(ShapeConfig.Adjustments.Values[0]) / 100000f * ShapeConfig.GetHeight();
			bendX = Convert.ToSingle(ShapeConfig.Adjustments.Values[3]) / 100000f * ShapeConfig.GetWidth();
			bendY = Convert.ToSingle(ShapeConfig.Adjustments.Values[2]) / 100000f * ShapeConfig.GetHeight();
		}
		else
		{
			tipX = -0.46667f * ShapeConfig.GetWidth();
			tipY = 1.125f * ShapeConfig.GetHeight();
			accentX = -0.08333f * ShapeConfig.GetWidth();
			accentY = 0.1875f * ShapeConfig.GetHeight();
			bendX = -0.16667f * ShapeConfig.GetWidth();
			bendY = 0.1875f * ShapeConfig.GetHeight();
		}
		float minX = ((bendX > ((tipX > accentX) ? accentX : tipX)) ? ((tipX > accentX) ? accentX : tipX) : bendX);
		float maxX = ((bendX < ((tipX < accentX) ? accentX : tipX)) ? ((tipX < accentX) ? accentX : tipX) : bendX);
		float minY = ((bendY > ((tipY > accentY) ? accentY : tipY)) ? ((tipY > accentY) ? accentY : tipY) : bendY);
		float maxY = ((bendY < ((tipY < accentY) ? accentY : tipY)) ? ((tipY < accentY) ? accentY : tipY) : bendY);
		float shiftX = 0f;
		float shiftY = 0f;
		float overflowX = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			shiftX = 0f - minX;
		}
		if (minY < 0f)
		{
			shiftY = 0f - minY;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		// The points are not mirrored here because only the shift matters, and it comes out the
		// same as in Draw, so the text box matches the filled rectangle.
		if (ShapeConfig.IsFlippedHorizontally())
		{
			shiftX = overflowX;
		}
		if (ShapeConfig.IsFlippedVertically())
		{
			shiftY = overflowY;
		}
		RectangleF crop = new RectangleF(left + shiftX, top + shiftY, width, height);
		if (!ShapeConfig.GetLine().IsNone())
		{
			// Shrinking by half the stroke width on each side keeps the text inside the border. A
			// line of width 4 trims 2 from each edge, so the width drops by 4.
			crop.Inflate(-(ShapeConfig.GetLine().GetWidth() / 2f), -(ShapeConfig.GetLine().GetWidth() / 2f));
		}
		float indent = GeometryHelper.GetIndentWidth(ShapeConfig.GetIndent());
		// Left and Justify move the box right by the indent, General and Right narrow it instead,
		// and any other kind ignores the indent.
		if (ShapeConfig.GetKind() == ShapeKind.Left || ShapeConfig.GetKind() == ShapeKind.Justify)
		{
			crop.X += indent;
		}
		else if (ShapeConfig.GetKind() == ShapeKind.General || ShapeConfig.GetKind() == ShapeKind.Right)
		{
			crop.Width -= indent;
		}
		float groupOffsetX;
		float groupOffsetY;
		// Only a group of kind 0 contributes an offset, which is subtracted from the box position.
		// In every other case the box keeps its place.
		if (ShapeConfig.Group != null && ShapeConfig.Group.GetGroupKind() == 0)
		{
			ShapeBase.GetGroupOffset(ShapeConfig, out groupOffsetX, out groupOffsetY);
		}
		else
		{
			groupOffsetX = 0f;
			groupOffsetY = 0f;
		}
		crop.X -= groupOffsetX;
		crop.Y -= groupOffsetY;
		GeometryHelper.DrawText(Renderer, ShapeConfig, crop, ShapeConfig.GetTextFrame(), ShapeConfig.GetText(), ShapeConfig.GetIndent(), ShapeConfig.GetFont(), ShapeConfig.GetKind(), ShapeConfig.GetVerticalAlignment());
	}
}
