/*
 * Builds the outline of, and draws the text for, a shape made of a rectangle plus a two-segment
 * leader and a vertical bar. The leader's tip, elbow and anchor points come from six adjustment
 * values or from built-in fractions of the size. The constructor may pass a mirror matrix to the
 * graphics object. The path method and DrawContent then compute the same points and shift the
 * whole shape so no point lies left of or above the bounds. Both reflect the points when aroj() or
 * aroi() is true, and DrawContent uses only the resulting shift to place its text rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NoticeShape : ShapePainter2
{
	internal NoticeShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style)
		: base(context, offsetX, offsetY, style)
	{
		// Values 4, 2 and 3 pass a matrix that mirrors horizontally, vertically or both, about the
		// size from arok(); with width 100, case 4 maps x=10 to 90. Any other value passes no
		// matrix.
		switch (hex.arme)
		{
		case 4:
			Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, 1f, hex.arok().Width, 0f));
			break;
		case 2:
			Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(1f, 0f, 0f, -1f, 0f, hex.arok().Height));
			break;
		case 3:
			Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, -1f, hex.arok().Width, hex.arok().Height));
			break;
		}
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// Each adjustment value is a fraction of width (arnf) or height (arng) in units of 100000,
		// so 50000 on width 200 gives 100. The values are read only when mmn holds at least six
		// items; otherwise each point uses its default fraction. Indices 5/4 give the tip, 1/0 the
		// anchor and 3/2 the elbow.
		float tipX = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf()) : (-0.46667f * hex.arnf());
		float tipY = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng()) : (1.125f * hex.arng());
		float anchorX = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf()) : (-0.08333f * hex.arnf());
		float anchorY = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng()) : (0.1875f * hex.arng());
		float elbowX = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf()) : (-0.16667f * hex.arnf());
		float elbowY = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng()) : (0.1875f * hex.arng());
		// These nested ternaries take the minimum and maximum of the three points on each axis.
		float minX = (elbowX <= ((tipX > anchorX) ? anchorX : tipX)) ? elbowX : ((!(tipX > anchorX)) ? tipX : anchorX);
		float maxX = (elbowX >= ((tipX < anchorX) ? anchorX : tipX)) ? elbowX : ((!(tipX < anchorX)) ? tipX : anchorX);
		float minY = (elbowY <= ((tipY > anchorY) ? anchorY : tipY)) ? elbowY : ((!(tipY > anchorY)) ? tipY : anchorY);
		float maxY = (elbowY >= ((tipY < anchorY) ? anchorY : tipY)) ? elbowY : ((!(tipY < anchorY)) ? tipY : anchorY);
		// A negative minimum moves everything right or down until the farthest point sits on the
		// bounds edge. With the defaults and a size of 100 by 80, tipX -46.667 gives shiftX
		// 46.667, and tipY 90 exceeds 80, so overflowY is 10.
		float shiftX = ((minX < 0f) ? (0f - minX) : 0f);
		float shiftY = ((minY < 0f) ? (0f - minY) : 0f);
		float overflowX = ((maxX > width) ? (maxX - width) : 0f);
		float overflowY = ((maxY > height) ? (maxY - height) : 0f);
		if (hex.aroj())
		{
			// Reflecting x to width - x turns the largest x into the smallest, so the overflow
			// past the right edge becomes the shift needed after the flip.
			tipX = 0f - tipX + width;
			anchorX = 0f - anchorX + width;
			elbowX = 0f - elbowX + width;
			shiftX = overflowX;
		}
		if (hex.aroi())
		{
			tipY = 0f - tipY + height;
			anchorY = 0f - anchorY + height;
			elbowY = 0f - elbowY + height;
			shiftY = overflowY;
		}
		// The rectangle keeps the bounds size and is only moved by the shift.
		RectangleF rect = new RectangleF(x + shiftX, y + shiftY, width, height);
		graphicsPath.AddRectangle(rect);
		graphicsPath.AddLine(x + tipX + shiftX, y + tipY + shiftY, x + elbowX + shiftX, y + elbowY + shiftY);
		// StartFigure keeps each leader segment in its own open figure.
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + elbowX + shiftX, y + elbowY + shiftY, x + anchorX + shiftX, y + anchorY + shiftY);
		graphicsPath.StartFigure();
		// The bar sits at the anchor's x and spans the rectangle's full height, without using
		// anchorY.
		graphicsPath.AddLine(x + anchorX + shiftX, y + shiftY, x + anchorX + shiftX, y + height + shiftY);
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		// Position and size come from hex rather than from bounds. The point and shift math below
		// must match the path method so the text lands inside the drawn rectangle.
		float x = hex.arni();
		float y = hex.arnj();
		float width = hex.arnf();
		float height = hex.arng();
		float tipX = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf()) : (-0.46667f * hex.arnf());
		float tipY = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng()) : (1.125f * hex.arng());
		float anchorX = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf()) : (-0.08333f * hex.arnf());
		float anchorY = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng()) : (0.1875f * hex.arng());
		float elbowX = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf()) : (-0.16667f * hex.arnf());
		float elbowY = (hex.armr != null && hex.armr.mmn.Count > 5) ? (Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng()) : (0.1875f * hex.arng());
		float minX = (elbowX <= ((tipX > anchorX) ? anchorX : tipX)) ? elbowX : ((!(tipX > anchorX)) ? tipX : anchorX);
		float maxX = (elbowX >= ((tipX < anchorX) ? anchorX : tipX)) ? elbowX : ((!(tipX < anchorX)) ? tipX : anchorX);
		float minY = (elbowY <= ((tipY > anchorY) ? anchorY : tipY)) ? elbowY : ((!(tipY > anchorY)) ? tipY : anchorY);
		float maxY = (elbowY >= ((tipY < anchorY) ? anchorY : tipY)) ? elbowY : ((!(tipY < anchorY)) ? tipY : anchorY);
		float shiftX = ((minX < 0f) ? (0f - minX) : 0f);
		float shiftY = ((minY < 0f) ? (0f - minY) : 0f);
		float overflowX = ((maxX > width) ? (maxX - width) : 0f);
		float overflowY = ((maxY > height) ? (maxY - height) : 0f);
		if (hex.aroj())
		{
			tipX = 0f - tipX + width;
			anchorX = 0f - anchorX + width;
			elbowX = 0f - elbowX + width;
			shiftX = overflowX;
		}
		if (hex.aroi())
		{
			tipY = 0f - tipY + height;
			anchorY = 0f - anchorY + height;
			elbowY = 0f - elbowY + height;
			shiftY = overflowY;
		}
		RectangleF rc = new RectangleF(x + shiftX, y + shiftY, width, height);
		if (!hex.arno().akxz())
		{
			// Unless akxz() is true, each side moves inward by half of akyf(), so the width
			// shrinks by akyf() in total.
			rc.Inflate((0f - hex.arno().akyf()) / 2f, (0f - hex.arno().akyf()) / 2f);
		}
		float lineSpacing = LabelLayout3.LineSpacing(hex.arnp());
		// Vertical kinds move the box right by one line spacing while keeping its width;
		// horizontal kinds trim that spacing off the width instead.
		if (hex.arnr() == ShapeKind2.VerticalIn || hex.arnr() == ShapeKind2.VerticalOut)
		{
			rc.X += lineSpacing;
		}
		else if (hex.arnr() == ShapeKind2.HorizontalIn || hex.arnr() == ShapeKind2.HorizontalOut)
		{
			rc.Width -= lineSpacing;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// For a Picture, the offset from ComputeOffset is subtracted from the text position.
		if (hex.armg != null && hex.armg.arnd() == spr10952.Picture)
		{
			ShapePainter2.ComputeOffset(hex, out offsetX, out offsetY);
			rc.X -= offsetX;
			rc.Y -= offsetY;
		}
		// The text is drawn into the rectangle after the shift, inset, spacing and picture
		// adjustments.
		LabelLayout3.DrawRotatedText(Graphics, hex, rc, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}
}
