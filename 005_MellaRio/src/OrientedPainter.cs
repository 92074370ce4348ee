/*
 * Paints a rectangle with a straight line whose two ends come from adjustment values, then draws
 * its text. The constructor passes a reflection matrix to Graphics according to hex.arme. The draw
 * override and DrawContent each compute the same line ends and the same shift of the rectangle,
 * which keeps the text box on the drawn rectangle, so a change to that computation has to be made
 * in both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#region class OrientedPainter

internal class OrientedPainter : ShapePainter2
{
	#region 构造函数
	/// <summary>
	/// Create an instance
	/// </summary>
	/// <param name="context">context</param>
	/// <param name="offsetX">offsetX</param>
	/// <param name="offsetY">offsetY</param>
	/// <param name="style">style</param>
	internal OrientedPainter(RenderContext2 context, float offsetX, float offsetY,
		ShapeStyle5 style)
		: base(context, offsetX, offsetY, style)
	{
		// Each matrix works within a hex.arok() box. (-1,0,0,-1,W,H) sends (x,y) to (W-x,H-y), a
		// half turn, while the other two mirror only y or only x. With a 100 by 50 box and value
		// 3, (10,5) becomes (90,45). Value 1 and any unlisted value add no matrix.
		switch (hex.arme)
		{
			case 3:
				Matrix matrix = new Matrix(-1, 0, 0, -1, hex.arok().Width,
					hex.arok().Height);
				Graphics.__n6b86b273ff34fce19d6b804e(matrix);
				break;
			case 2:
				Matrix matrix1 = new Matrix(1, 0, 0, -1, 0, hex.arok().Height);
				Graphics.__n6b86b273ff34fce19d6b804e(matrix1);
				break;
			case 4:
				Matrix matrix2 = new Matrix(-1, 0, 0, 1, hex.arok().Width, 0);
				Graphics.__n6b86b273ff34fce19d6b804e(matrix2);
				break;
			case 1:
			default:
				break;
		}
	}
	#endregion

	#region ShapePainter2.__n5feceb66ffc86f38d952786c注释
	/// <summary>
	/// 画出图形,特殊要求
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float baseX = hex.arni();
		float baseY = hex.arnj();
		float width = hex.arnf();
		float height = hex.arng();
		float num1 = 0;
		float num2 = 0;
		float num3 = 0;
		float num4 = 0;
		if (hex.armr != null && hex.armr.mmn.Count > 3)
		{
			// Adjustment values are in 1/100000 of the shape size, so 18750 on a 200-high shape
			// puts the start at y = 37.5. All four entries must be present.
			num1 = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
			num2 = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
			num3 = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
			num4 = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
		}
		else
		{
			// Without four adjustments, the defaults place the line partly outside the box: on a
			// 120 by 80 shape it runs from (-10, 15) to (-46, 90).
			num1 = 0.1875f * hex.arng();
			num2 = -0.08333f * hex.arnf();
			num3 = 1.125f * hex.arng();
			num4 = -0.38333f * hex.arnf();
		}
		float startX = num2;
		float endX = num4;
		float startY = num1;
		float endY = num3;
		float minX = startX > endX ? endX : startX;
		float maxX = startX < endX ? endX : startX;
		float minY = startY > endY ? endY : startY;
		float maxY = startY < endY ? endY : startY;
		float offsetX = 0;
		float offsetY = 0;
		float overflowX = 0;
		float overflowY = 0;
		// Negative ends push the rectangle right or down so the whole line starts at or after
		// baseX and baseY. Ends past the width or height are kept in overflowX and overflowY for
		// the mirrored case. In the example, offsetX is 46 and overflowY is 10, giving a box at
		// baseX + 46 and a line from (baseX + 36, baseY + 15) to (baseX, baseY + 90).
		if (minX < 0)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0)
		{
			offsetY = -minY;
		}
		// When hex.aroj() or hex.aroi() is true, the ends are mirrored across the box and the
		// overflow replaces the shift on that axis. In the example with aroi(), startY becomes 65,
		// endY becomes -10 and offsetY becomes 10, so the line runs from baseY + 75 up to baseY.
		if (hex.aroj())
		{
			startX = -startX + width;
			endX = -endX + width;
			offsetX = overflowX;
		}
		if (hex.aroi())
		{
			startY = -startY + height;
			endY = -endY + height;
			offsetY = overflowY;
		}

		RectangleF rectangle = new RectangleF(baseX + offsetX, baseY + offsetY, width, height);
		Pen pen = LabelLayout3.CreatePen(hex.arno());
		GraphicsPath brushPath = new GraphicsPath();
		brushPath.AddRectangle(rectangle);
		Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), brushPath);
		// The fill is skipped when hex.arnn().aeha() is true, but the line is drawn either way.
		if (!hex.arnn().aeha())
		{
			graphicsPath.AddRectangle(rectangle);
			Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
		}
		Graphics.__n6b86b273ff34fce19d6b804e(pen, baseX + startX + offsetX, baseY + startY + offsetY,
			baseX + endX + offsetX, baseY + endY + offsetY);
		DrawContent();
	}
	#endregion

	#region ShapePainter2.DrawContent注释
	/// <summary>
	/// 画出文本
	/// </summary>
	internal override void DrawContent()
	{
		float baseX = hex.arni();
		float baseY = hex.arnj();
		float width = hex.arnf();
		float height = hex.arng();
		float num1 = 0;
		float num2 = 0;
		float num3 = 0;
		float num4 = 0;
		// This repeats the draw override's line-end and shift computation so the text box matches
		// the filled rectangle.
		if (hex.armr != null && hex.armr.mmn.Count > 3)
		{
			num1 = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
			num2 = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
			num3 = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
			num4 = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
		}
		else
		{
			num1 = 0.1875f * hex.arng();
			num2 = -0.08333f * hex.arnf();
			num3 = 1.125f * hex.arng();
			num4 = -0.38333f * hex.arnf();
		}
		float startX = num2;
		float endX = num4;
		float startY = num1;
		float endY = num3;
		float minX = startX > endX ? endX : startX;
		float maxX = startX < endX ? endX : startX;
		float minY = startY > endY ? endY : startY;
		float maxY = startY < endY ? endY : startY;
		float offsetX = 0;
		float offsetY = 0;
		float overflowX = 0;
		float overflowY = 0;
		if (minX < 0)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0)
		{
			offsetY = -minY;
		}
		if (hex.aroj())
		{
			startX = -startX + width;
			endX = -endX + width;
			offsetX = overflowX;
		}
		if (hex.aroi())
		{
			startY = -startY + height;
			endY = -endY + height;
			offsetY = overflowY;
		}

		RectangleF rectangleF = new RectangleF(baseX + offsetX, baseY + offsetY, width, height);
		// When an outline is set, half of hex.arno().akyf() is taken off each side. The
		// line-spacing amount is then removed from the left or right according to hex.arnr().
		if (!hex.arno().akxz())
		{
			rectangleF.Inflate(-(hex.arno().akyf() / 2f), -(hex.arno().akyf() / 2f));
		}
		float deltaX = LabelLayout3.LineSpacing(hex.arnp());
		switch (hex.arnr())
		{
			case ShapeKind2.arox:
			case ShapeKind2.aroz:
				rectangleF.X += deltaX;
				break;
			case ShapeKind2.aoru:
			case ShapeKind2.aroy:
				rectangleF.Width -= deltaX;
				break;
			default:
				break;
		}

		float shiftX = 0f;
		float shiftY = 0f;
		// ComputeOffset runs only when hex.armg is set and its arnd() is 0. The shifts it returns
		// are subtracted from the box; otherwise both stay 0 and the box stays where it is.
		if (hex.armg != null && hex.armg.arnd() == 0)
		{
			ShapePainter2.ComputeOffset(hex, out shiftX, out shiftY);
		}
		rectangleF.X -= shiftX;
		rectangleF.Y -= shiftY;
		LabelLayout3.DrawRotatedText(Graphics, hex, rectangleF, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}
	#endregion
}
#endregion
