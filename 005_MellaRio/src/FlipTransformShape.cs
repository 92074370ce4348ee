/*
 * Paints a rectangle, a chain of three line segments beside it, and text laid out inside it. The
 * constructor may pass a mirroring or half-turn Matrix to Graphics, chosen by hex.arme. CreatePath
 * and DrawContent each take four points from eight adjust values or fixed defaults, scaled by
 * hex.arnf() and hex.arng(). Both work out the same shift, which moves the rectangle so that
 * points beyond its edges still fit. CreatePath builds the outline, and DrawContent places the
 * text box using that shift.
 */
using System;
using System.Drawing;



internal class FlipTransformShape : ShapePainter2 {
internal FlipTransformShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 shape)	:
		base(context, offsetX, offsetY, shape)
	{
		// Any hex.arme other than 2, 3 or 4 passes no matrix here.
		switch (hex.arme)
		{
		case 3:
		{
			// Maps (x, y) to (W − x, H − y), where W and H come from hex.arok(). This is a half
			// turn that keeps that area in place, so for 100 by 50 the point (10, 5) goes to (90,
			// 45).
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, hex.arok().Width, hex.arok().Height);
			Graphics.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		case 2:
		{
			float scaleX = 1f;
			float shearY = 0f;
			float shearX = 0f;
			float scaleY = -1f;
			float translateX = 0f;
			var rectangleF = hex.arok();

			// With scaleY −1 and translateY set to the height, y becomes height − y and x is
			// unchanged.
			float translateY = rectangleF.Height;
			Graphics.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(scaleX, shearY, shearX, scaleY, translateX, translateY));
			break;
		}
		case 4:
		{
			// Flips left to right: x becomes hex.arok().Width − x, and y is unchanged.
			System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, hex.arok().Width, 0f);
			Graphics.__n6b86b273ff34fce19d6b804e(matrix2);
			break;
		}
		}
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// Adjust values are read in y,x pairs scaled by 100000, so index 1 is x1 and index 0 is
		// y1; for example 50000 gives half the width. Fewer than eight values take the
		// defaults.
		if (hex.armr != null && hex.armr.mmn.Count > 7)
		{
			x1 = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
			y1 = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
			x2 = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
			y2 = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
			x3 = Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf();
			y3 = Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng();
			x4 = Convert.ToSingle(hex.armr.mmn[7]) / 100000f * hex.arnf();
			y4 = Convert.ToSingle(hex.armr.mmn[6]) / 100000f * hex.arng();
		}
		else
		{
			x1 = -0.08333f * hex.arnf();
			y1 = 0.1875f * hex.arng();
			x2 = -0.16667f * hex.arnf();
			y2 = 0.1875f * hex.arng();
			x3 = -0.16667f * hex.arnf();
			y3 = 1f * hex.arng();
			x4 = -0.08333f * hex.arnf();
			y4 = 1.12963f * hex.arng();
		}
		// These are the extents of the points relative to the bounds origin. With the defaults and
		// a 120 by 80 shape, x values −10, −20, −20, −10 give minX −20 and maxX −10. The y values
		// 15, 15, 80, 90.37 give minY 15 and maxY 90.37.
		float minX = (x1 > x2) ? x2 : x1;
		if (x3 < minX)
		{
			minX = x3;
		}
		if (x4 < minX)
		{
			minX = x4;
		}
		float maxX = (x1 < x2) ? x2 : x1;
		if (x3 > maxX)
		{
			maxX = x3;
		}
		if (x4 > maxX)
		{
			maxX = x4;
		}
		float minY = (y1 > y2) ? y2 : y1;
		if (y3 < minY)
		{
			minY = y3;
		}
		if (y4 < minY)
		{
			minY = y4;
		}
		float maxY = (y1 < y2) ? y2 : y1;
		if (y3 > maxY)
		{
			maxY = y3;
		}
		if (y4 > maxY)
		{
			maxY = y4;
		}
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		// A negative minimum becomes a shift that moves the rectangle right or down, while a pass
		// beyond the width or height is kept as overflow. In the example, shiftX is 20, overflowX
		// is 0, shiftY is 0 and overflowY is 10.37.
		if (minX < 0f)
		{
			shiftX = -minX;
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
			shiftY = -minY;
		}
		// Mirroring x to width − x sends points past the right edge to negative x, so the shift
		// they need is the earlier overflow and not −minX. In the example x1 becomes 130 and
		// shiftX becomes 0.
		if (hex.aroj())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			shiftX = overflowX;
		}
		// The same swap holds vertically: y becomes height − y, and shiftY takes overflowY.
		if (hex.aroi())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			shiftY = overflowY;
		}
		System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(x + shiftX, y + shiftY, width, height);
		graphicsPath.AddRectangle(rectangle);
		// Segments run from point 1 to 2, 2 to 3 and 3 to 4. StartFigure keeps each segment a
		// separate open figure instead of one joined line.
		graphicsPath.AddLine(x + x1 + shiftX, y + y1 + shiftY, x + x2 + shiftX, y + y2 + shiftY);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + x2 + shiftX, y + y2 + shiftY, x + x3 + shiftX, y + y3 + shiftY);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + x3 + shiftX, y + y3 + shiftY, x + x4 + shiftX, y + y4 + shiftY);
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		float left = hex.arni();
		float top = hex.arnj();
		float width = hex.arnf();
		float height = hex.arng();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// As in CreatePath, fewer than eight adjust values take the defaults.
		if (hex.armr != null && hex.armr.mmn.Count > 7)
		{
			x1 = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
			y1 = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
			x2 = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
			y2 = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
			x3 = Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf();
			y3 = Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng();
			x4 = Convert.ToSingle(hex.armr.mmn[7]) / 100000f * hex.arnf();
			y4 = Convert.ToSingle(hex.armr.mmn[6]) / 100000f * hex.arng();
		}
		else
		{
			x1 = -0.08333f * hex.arnf();
			y1 = 0.1875f * hex.arng();
			x2 = -0.16667f * hex.arnf();
			y2 = 0.1875f * hex.arng();
			x3 = -0.16667f * hex.arnf();
			y3 = 1f * hex.arng();
			x4 = -0.08333f * hex.arnf();
			y4 = 1.12963f * hex.arng();
		}
		float minX = (x1 > x2) ? x2 : x1;
		if (x3 < minX)
		{
			minX = x3;
		}
		if (x4 < minX)
		{
			minX = x4;
		}
		float maxX = (x1 < x2) ? x2 : x1;
		if (x3 > maxX)
		{
			maxX = x3;
		}
		if (x4 > maxX)
		{
			maxX = x4;
		}
		float minY = (y1 > y2) ? y2 : y1;
		if (y3 < minY)
		{
			minY = y3;
		}
		if (y4 < minY)
		{
			minY = y4;
		}
		float maxY = (y1 < y2) ? y2 : y1;
		if (y3 > maxY)
		{
			maxY = y3;
		}
		if (y4 > maxY)
		{
			maxY = y4;
		}
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			shiftX = -minX;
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
			shiftY = -minY;
		}
		// Only the shift is mirrored here, because the points are not used after this, so the text
		// box simply follows the rectangle.
		if (hex.aroj())
		{
			shiftX = overflowX;
		}
		if (hex.aroi())
		{
			shiftY = overflowY;
		}
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left + shiftX, top + shiftY, width, height);
		// When akxz() is false, the box shrinks by half of akyf() on each side; a value of 4 turns
		// a width of 120 into 116.
		if (!hex.arno().akxz())
		{
			rectangleF.Inflate(-(hex.arno().akyf() / 2f), -(hex.arno().akyf() / 2f));
		}
		float lineSpacing = LabelLayout3.LineSpacing(hex.arnp());
		// Left kinds move the box right by the line spacing without narrowing it. Right kinds
		// narrow it by the same amount.
		if (hex.arnr() == ShapeKind2.TopLeft || hex.arnr() == ShapeKind2.BottomLeft)
		{
			rectangleF.X += lineSpacing;
		}
		else if (hex.arnr() == ShapeKind2.TopRight || hex.arnr() == ShapeKind2.BottomRight)
		{
			rectangleF.Width -= lineSpacing;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// The offset is computed only when hex.armg exists and its arnd() is 0. It is then
		// subtracted, which moves the box left and up.
		if (hex.armg != null && hex.armg.arnd() == 0)
		{
			ShapePainter2.ComputeOffset(hex, out offsetX, out offsetY);
		}
		rectangleF.X -= offsetX;
		rectangleF.Y -= offsetY;
		LabelLayout3.DrawRotatedText(Graphics, hex, rectangleF, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}
}
