/*
 * Draws a stacked-sheets icon: a front sheet with a curved lower edge and two sheets showing
 * behind it above and to the right, then places the shape's text over the front sheet. The draw
 * override first sets the step sizes _pDeltaWidth and _pDeltaHeight from hex.arnm(). It fills the
 * three outlines with one brush unless hex.arnn().aeha() is true, strokes them with one pen unless
 * hex.arno().akxz() is true, and then calls DrawContent. DrawContent reads both step fields, so it
 * depends on the draw override having set them first.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

#region class BinIconPainter

internal class BinIconPainter : ShapePainter2
{
	/// <summary>
	/// Horizontal step between sheets, 7.4% of hex.arnm().Width. It is recomputed on every draw and
	/// reused by DrawContent.
	/// </summary>
	private float _pDeltaWidth;
	/// <summary>
	/// Vertical step, 9.2% of hex.arnm().Height. A 100-high box gives 9.2, so the front sheet
	/// starts 18.4 below OriginY.
	/// </summary>
	private float _pDeltaHeight;

	internal BinIconPainter(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style)
		: base(context, offsetX, offsetY, style)
	{
	}

	#region ShapePainter2.__n5feceb66ffc86f38d952786c注释
	/// <summary>
	/// 画出图形,特殊要求
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		_pDeltaWidth = 0.074f * hex.arnm().Width;
		_pDeltaHeight = 0.092f * hex.arnm().Height;
		// The current smoothing mode is saved here and restored as the last step, so the
		// anti-aliasing switched on below applies only to this drawing.
		SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

		// The front sheet sits two vertical steps down and is shrunk by two steps in each
		// direction. For a 100 by 100 box it is 85.2 wide and 81.6 high, starting at OriginY +
		// 18.4.
		RectangleF rectangleF = new RectangleF(OriginX, OriginY + 2 * _pDeltaHeight, hex.arnm().Width - 2 * _pDeltaWidth,
		hex.arnm().Height - 2 * _pDeltaHeight);
		Pen pen = LabelLayout3.CreatePen(hex.arno());

		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		// The brush is built from the front sheet's rectangle and reused for all three fills.
		Brush baseInteriorBrush = LabelLayout3.CreatePathBrush(hex.arnn(), graphicsPath);

		if (!hex.arnn().aeha())
		{
			GraphicsPath fillPath1 = new GraphicsPath();
			PointF[] fillPoints = new PointF[4];
			fillPoints[0] = new PointF(rectangleF.X, rectangleF.Y);
			fillPoints[1] = new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y);
			fillPoints[2] = new PointF(rectangleF.X + rectangleF.Width,
				rectangleF.Y + 0.8f * rectangleF.Height);
			fillPoints[3] = new PointF(rectangleF.X,
				rectangleF.Y + 0.93f * rectangleF.Height);
			// The lower edge is a Bezier from the right side at 80% of the height to the left side
			// at 93%. Both control points sit on the centre line, at 80% and 113%, so the edge
			// bows downward instead of running straight.
			PointF fillBezier1 = new PointF(rectangleF.X + rectangleF.Width / 2,
				rectangleF.Y + rectangleF.Height * 1.13f);
			PointF fillBezier2 = new PointF(rectangleF.X + rectangleF.Width / 2,
				rectangleF.Y + 0.8f * rectangleF.Height);

			fillPath1.AddLine(fillPoints[0], fillPoints[1]);
			fillPath1.AddLine(fillPoints[1], fillPoints[2]);
			fillPath1.AddBezier(fillPoints[2], fillBezier2, fillBezier1, fillPoints[3]);
			fillPath1.AddLine(fillPoints[3], fillPoints[0]);
			fillPath1.CloseFigure();
			Graphics.__n5feceb66ffc86f38d952786c(baseInteriorBrush, fillPath1);

			// The middle sheet is traced as a six-point L-shaped band, one step below OriginY and
			// one step in from hex.arnf() on the right. Its inner edges are at two steps, and its
			// right arm reaches 0.66 of hex.arng() below its top.
			GraphicsPath fillPath2 = new GraphicsPath();
			PointF[] fillPoints2 = new PointF[6];
			fillPoints2[0] = new PointF(OriginX + _pDeltaWidth, OriginY + 2 * _pDeltaHeight);
			fillPoints2[1] = new PointF(OriginX + _pDeltaWidth, OriginY + _pDeltaHeight);
			fillPoints2[2] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + _pDeltaHeight);
			fillPoints2[3] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + _pDeltaHeight + 0.66f * hex.arng());
			fillPoints2[4] = new PointF(OriginX + hex.arnf() - 2 * _pDeltaWidth,
				OriginY + _pDeltaHeight + 0.66f * hex.arng());
			fillPoints2[5] = new PointF(OriginX + hex.arnf() - 2 * _pDeltaWidth,
				OriginY + 2 * _pDeltaHeight);
			fillPath2.AddPolygon(fillPoints2);
			Graphics.__n5feceb66ffc86f38d952786c(baseInteriorBrush, fillPath2);

			// The back sheet is the same L shape moved up and right by one step, with its outer
			// corner at OriginY and OriginX + hex.arnf().
			GraphicsPath fillPath3 = new GraphicsPath();
			PointF[] fillPoints3 = new PointF[6];
			fillPoints3[0] = new PointF(OriginX + 2 * _pDeltaWidth, OriginY + _pDeltaHeight);
			fillPoints3[1] = new PointF(OriginX + 2 * _pDeltaWidth, OriginY);
			fillPoints3[2] = new PointF(OriginX + hex.arnf(), OriginY);
			fillPoints3[3] = new PointF(OriginX + hex.arnf(),
				OriginY + 0.66f * hex.arng());
			fillPoints3[4] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + 0.66f * hex.arng());
			fillPoints3[5] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + _pDeltaHeight);
			fillPath3.AddPolygon(fillPoints3);
			Graphics.__n5feceb66ffc86f38d952786c(baseInteriorBrush, fillPath3);
		}

		// The outline pass rebuilds the same three shapes and strokes them after all the fills.
		if (!hex.arno().akxz())
		{
			GraphicsPath graphicsPath1 = new GraphicsPath();
			PointF[] _pPoints = new PointF[4];
			_pPoints[0] = new PointF(rectangleF.X, rectangleF.Y);
			_pPoints[1] = new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y);
			_pPoints[2] = new PointF(rectangleF.X + rectangleF.Width,
				rectangleF.Y + 0.8f * rectangleF.Height);
			_pPoints[3] = new PointF(rectangleF.X,
				rectangleF.Y + 0.93f * rectangleF.Height);
			PointF _pBezier1 = new PointF(rectangleF.X + rectangleF.Width / 2,
				rectangleF.Y + rectangleF.Height * 1.13f);
			PointF _pBezier2 = new PointF(rectangleF.X + rectangleF.Width / 2,
				rectangleF.Y + 0.8f * rectangleF.Height);

			graphicsPath1.AddLine(_pPoints[0], _pPoints[1]);
			graphicsPath1.AddLine(_pPoints[1], _pPoints[2]);
			graphicsPath1.AddBezier(_pPoints[2], _pBezier2, _pBezier1, _pPoints[3]);
			graphicsPath1.AddLine(_pPoints[3], _pPoints[0]);
			graphicsPath1.CloseFigure();
			Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath1);

			GraphicsPath graphicsPath2 = new GraphicsPath();
			PointF[] _pointFs = new PointF[6];
			_pointFs[0] = new PointF(OriginX + _pDeltaWidth, OriginY + 2 * _pDeltaHeight);
			_pointFs[1] = new PointF(OriginX + _pDeltaWidth, OriginY + _pDeltaHeight);
			_pointFs[2] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + _pDeltaHeight);
			_pointFs[3] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + _pDeltaHeight + 0.66f * hex.arng());
			_pointFs[4] = new PointF(OriginX + hex.arnf() - 2 * _pDeltaWidth,
				OriginY + _pDeltaHeight + 0.66f * hex.arng());
			_pointFs[5] = new PointF(OriginX + hex.arnf() - 2 * _pDeltaWidth,
				OriginY + 2 * _pDeltaHeight);

			graphicsPath2.AddPolygon(_pointFs);
			Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath2);

			GraphicsPath graphicsPath3 = new GraphicsPath();
			PointF[] _pPoints2 = new PointF[6];
			_pPoints2[0] = new PointF(OriginX + 2 * _pDeltaWidth, OriginY + _pDeltaHeight);
			_pPoints2[1] = new PointF(OriginX + 2 * _pDeltaWidth, OriginY);
			_pPoints2[2] = new PointF(OriginX + hex.arnf(), OriginY);
			_pPoints2[3] = new PointF(OriginX + hex.arnf(),
				OriginY + 0.66f * hex.arng());
			_pPoints2[4] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + 0.66f * hex.arng());
			_pPoints2[5] = new PointF(OriginX + hex.arnf() - _pDeltaWidth,
				OriginY + _pDeltaHeight);
			graphicsPath3.AddPolygon(_pPoints2);
			Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath3);
		}
		// The text is drawn last, over the shapes, before the smoothing mode is put back.
		DrawContent();
		Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
	#endregion
	#region ShapePainter2.DrawContent注释
	/// <summary>
	/// 画出文本
	/// </summary>
	internal override void DrawContent()
	{
		RectangleF rectangleF = hex.arnm();

		if (!hex.arno().akxz())
		{
			// When an outline is drawn, the text box shrinks by half of hex.arno().akyf() on each
			// side; for example, a value of 4 takes 2 off each side.
			rectangleF.Inflate(-hex.arno().akyf() / 2,
				-hex.arno().akyf() / 2);
		}
		// The line-spacing amount is taken from the left for kinds arox and aroz (by moving X) and
		// from the right for aoru and aroy (by cutting Width). Other kinds keep the box as it is.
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

		// The box is then shifted by hex.armz()'s two offsets, moved down to the front sheet's top
		// at two vertical steps, and narrowed by three horizontal steps. Height is left unchanged.
		rectangleF.X += (float)hex.armz().aegp();
		rectangleF.Y += (float)hex.armz().aegr() + _pDeltaHeight * 2;
		rectangleF.Width -= _pDeltaWidth * 3;
		// A box shorter than hex.arnp().Height is grown to that height about its own middle. For
		// example, a box 10 high with 16 needed gives deltaY 3, so Y moves up 3 and Height becomes
		// 16.
		if (rectangleF.Height < hex.arnp().Height)
		{
			float deltaY = (hex.arnp().Height - rectangleF.Height) / 2;
			rectangleF = new RectangleF(rectangleF.X,
				rectangleF.Y - deltaY, rectangleF.Width,
				hex.arnp().Height);
		}

		LabelLayout3.DrawRotatedText(Graphics, hex, rectangleF, hex.arob(),
			hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}
	#endregion
}
#endregion
