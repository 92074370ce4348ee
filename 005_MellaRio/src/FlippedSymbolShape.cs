/*
 * Draws a filled rectangle plus a two-segment line from a start point through a bend to an anchor,
 * where the points may lie outside the rectangle. The constructor mirrors the Graphics before any
 * drawing. The drawing method and DrawContent each derive the same points and the same shift that
 * pulls them to non-negative coordinates. The drawing method fills the shifted rectangle and
 * strokes the line, then calls DrawContent, which lays text in that same rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class FlippedSymbolShape : ShapePainter2
{
	internal FlippedSymbolShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
		: base(context, originX, originY, style)
	{
		// Values 2, 3 and 4 mirror vertically, both ways, or horizontally within a box of
		// hex.arok()'s size; other values leave the Graphics as is.
		switch (hex.arme)
		{
		case 3:
		{
			Matrix flipBoth = new Matrix(-1f, 0f, 0f, -1f, hex.arok().Width, hex.arok().Height);
			Graphics.__n6b86b273ff34fce19d6b804e(flipBoth);
			break;
		}
		case 2:
		{
			Matrix flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, hex.arok().Height);
			Graphics.__n6b86b273ff34fce19d6b804e(flipVertical);
			break;
		}
		case 4:
		{
			Matrix flipHorizontal = new Matrix(-1f, 0f, 0f, 1f, hex.arok().Width, 0f);
			Graphics.__n6b86b273ff34fce19d6b804e(flipHorizontal);
			break;
		}
		}
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		GraphicsPath fillPath = new GraphicsPath();
		float x = hex.arni();
		float y = hex.arnj();
		float width = hex.arnf();
		float height = hex.arng();
		float startX = 0f;
		float startY = 0f;
		float anchorX = 0f;
		float anchorY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		// Adjustments count only when six or more exist, each as a part of 100000 of width (X) or
		// height (Y); otherwise all six take the defaults below.
		if (hex.armr != null && hex.armr.mmn.Count > 5)
		{
			startX = Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf();
			startY = Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng();
			anchorX = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
			anchorY = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
			bendX = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
			bendY = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
		}
		else
		{
			startX = -0.46667f * hex.arnf();
			startY = 1.125f * hex.arng();
			anchorX = -0.08333f * hex.arnf();
			anchorY = 0.1875f * hex.arng();
			bendX = -0.16667f * hex.arnf();
			bendY = 0.1875f * hex.arng();
		}
		float minX = (bendX > ((startX > anchorX) ? anchorX : startX)) ? ((startX > anchorX) ? anchorX : startX) : bendX;
		float maxX = (bendX < ((startX < anchorX) ? anchorX : startX)) ? ((startX < anchorX) ? anchorX : startX) : bendX;
		float minY = (bendY > ((startY > anchorY) ? anchorY : startY)) ? ((startY > anchorY) ? anchorY : startY) : bendY;
		float maxY = (bendY < ((startY < anchorY) ? anchorY : startY)) ? ((startY < anchorY) ? anchorY : startY) : bendY;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// A negative minimum becomes an offset shifting everything right or down, and overshoot
		// past width or height is kept for mirroring. With the defaults on 120x80 the points are
		// start (-56, 90), anchor (-10, 15) and bend (-20, 15), so offsetX is 56, offsetY 0 and
		// overflowY 10.
		if (minX < 0f)
		{
			offsetX = 0f - minX;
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
			offsetY = 0f - minY;
		}
		// Mirroring maps c to width minus c, which turns overshoot past the far edge into
		// negatives, so the overshoot becomes the offset: a vertical mirror of the example gives
		// startY -10, which offsetY 10 lifts to 0.
		if (hex.aroj())
		{
			startX = 0f - startX + width;
			anchorX = 0f - anchorX + width;
			bendX = 0f - bendX + width;
			offsetX = overflowX;
		}
		if (hex.aroi())
		{
			startY = 0f - startY + height;
			anchorY = 0f - anchorY + height;
			bendY = 0f - bendY + height;
			offsetY = overflowY;
		}
		RectangleF bounds = new RectangleF(x + offsetX, y + offsetY, width, height);
		GraphicsPath brushPath = new GraphicsPath();
		brushPath.AddRectangle(bounds);
		Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), brushPath);
		Pen pen = LabelLayout3.CreatePen(hex.arno());
		// Fill depends on arnn().aeha(), but the two segments are stroked without any test on
		// arno().
		if (!hex.arnn().aeha())
		{
			fillPath.AddRectangle(bounds);
			Graphics.__n5feceb66ffc86f38d952786c(brush, fillPath);
		}
		Graphics.__n6b86b273ff34fce19d6b804e(pen, x + startX + offsetX, y + startY + offsetY, x + bendX + offsetX, y + bendY + offsetY);
		Graphics.__n6b86b273ff34fce19d6b804e(pen, x + bendX + offsetX, y + bendY + offsetY, x + anchorX + offsetX, y + anchorY + offsetY);
		DrawContent();
	}

	/// <summary>
	/// Repeats the drawing method's point and offset computation so text lands in the same shifted
	/// rectangle; both copies must change together.
	/// </summary>
	internal override void DrawContent()
	{
		float x = hex.arni();
		float y = hex.arnj();
		float width = hex.arnf();
		float height = hex.arng();
		float startX = 0f;
		float startY = 0f;
		float anchorX = 0f;
		float anchorY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		if (hex.armr != null && hex.armr.mmn.Count > 5)
		{
			startX = Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf();
			startY = Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng();
			anchorX = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
			anchorY = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
			bendX = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
			bendY = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
		}
		else
		{
			startX = -0.46667f * hex.arnf();
			startY = 1.125f * hex.arng();
			anchorX = -0.08333f * hex.arnf();
			anchorY = 0.1875f * hex.arng();
			bendX = -0.16667f * hex.arnf();
			bendY = 0.1875f * hex.arng();
		}
		float minX = (bendX > ((startX > anchorX) ? anchorX : startX)) ? ((startX > anchorX) ? anchorX : startX) : bendX;
		float maxX = (bendX < ((startX < anchorX) ? anchorX : startX)) ? ((startX < anchorX) ? anchorX : startX) : bendX;
		float minY = (bendY > ((startY > anchorY) ? anchorY : startY)) ? ((startY > anchorY) ? anchorY : startY) : bendY;
		float maxY = (bendY < ((startY < anchorY) ? anchorY : startY)) ? ((startY < anchorY) ? anchorY : startY) : bendY;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = 0f - minX;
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
			offsetY = 0f - minY;
		}
		if (hex.aroj())
		{
			startX = 0f - startX + width;
			anchorX = 0f - anchorX + width;
			bendX = 0f - bendX + width;
			offsetX = overflowX;
		}
		if (hex.aroi())
		{
			startY = 0f - startY + height;
			anchorY = 0f - anchorY + height;
			bendY = 0f - bendY + height;
			offsetY = overflowY;
		}
		RectangleF textBounds = new RectangleF(x + offsetX, y + offsetY, width, height);
		// When an outline is drawn, the box shrinks by half of arno().akyf() on each side.
		if (!hex.arno().akxz())
		{
			textBounds.Inflate(-(hex.arno().akyf() / 2f), -(hex.arno().akyf() / 2f));
		}
		float lineSpacing = LabelLayout3.LineSpacing(hex.arnp());
		// Left and Justify move the box right by the line spacing and keep its width; Right and
		// Distributed narrow it from the right instead.
		if (hex.arnr() == ShapeKind2.Left || hex.arnr() == ShapeKind2.Justify)
		{
			textBounds.X += lineSpacing;
		}
		else if (hex.arnr() == ShapeKind2.Right || hex.arnr() == ShapeKind2.Distributed)
		{
			textBounds.Width -= lineSpacing;
		}
		float shiftX = 0f;
		float shiftY = 0f;
		// The shift from ComputeOffset applies only when hex.armg exists and its arnd() is 0.
		if (hex.armg != null && hex.armg.arnd() == 0)
		{
			ShapePainter2.ComputeOffset(hex, out shiftX, out shiftY);
		}
		textBounds.X -= shiftX;
		textBounds.Y -= shiftY;
		LabelLayout3.DrawRotatedText(Graphics, hex, textBounds, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}
}
