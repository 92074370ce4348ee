/*
 * Draws a box with a straight line attached, the line placed from four adjustment values, and
 * draws its text label. The constructor can flip the canvas with a matrix chosen by
 * DrawingState.aqec. The path method and DrawContent compute the same line endpoints and offsets
 * from DrawingState, so the label moves with the outline when the line reaches past the box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape : ShapeBase
{
	internal MirroredShape(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
		// Matrix (-1, 0, 0, 1, W, 0) maps x to W - x, mirroring across the aqgh width. Case 2
		// mirrors y across the height, case 3 does both, and any other value leaves the canvas as
		// it is.
		switch (DrawingState.aqec)
		{
		case 4:
		{
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, DrawingState.aqgh().Width, 0f);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix2);
			break;
		}
		case 2:
		{
			Matrix matrix3 = new Matrix(1f, 0f, 0f, -1f, 0f, DrawingState.aqgh().Height);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix3);
			break;
		}
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, DrawingState.aqgh().Width, DrawingState.aqgh().Height);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		}
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		// Defaults are used when fewer than four adjustment values exist. Stored values are
		// hundred-thousandths of the aqff or aqfd size, so 18750 gives 0.1875.
		if (DrawingState.aqep == null || DrawingState.aqep.mdr.Count <= 3)
		{
			num = 0.1875f * DrawingState.aqff();
			num2 = -0.08333f * DrawingState.aqfd();
			num3 = 1.125f * DrawingState.aqff();
			num4 = -0.38333f * DrawingState.aqfd();
		}
		else
		{
			num = Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f * DrawingState.aqff();
			num2 = Convert.ToSingle(DrawingState.aqep.mdr[1]) / 100000f * DrawingState.aqfd();
			num3 = Convert.ToSingle(DrawingState.aqep.mdr[2]) / 100000f * DrawingState.aqff();
			num4 = Convert.ToSingle(DrawingState.aqep.mdr[3]) / 100000f * DrawingState.aqfd();
		}
		// The pairs cross over here: num2 and num4 become x coordinates, and num and num3 become y
		// coordinates.
		float lineX1 = num2;
		float lineX2 = num4;
		float lineY1 = num;
		float lineY2 = num3;
		float minX = (lineX1 > lineX2) ? lineX2 : lineX1;
		float maxX = (lineX1 < lineX2) ? lineX2 : lineX1;
		float minY = (lineY1 > lineY2) ? lineY2 : lineY1;
		float maxY = (lineY1 < lineY2) ? lineY2 : lineY1;
		float offsetX = 0f;
		float offsetY = 0f;
		float overflowX = 0f;
		float overflowY = 0f;
		// With defaults, aqfd 100 and aqff 40 matching the bounds, the line runs from (-8.333,
		// 7.5) to (-38.333, 45). That gives offsetX 38.333, overflowY 5 and offsetY 0, so the box
		// shifts right and the line ends at (30, 7.5) and (0, 45).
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
		// When aqgg is set, x is mirrored inside the box, so a line that overhung the right edge
		// now overhangs the left, and that overflow becomes the shift.
		if (DrawingState.aqgg())
		{
			lineX1 = width - lineX1;
			lineX2 = width - lineX2;
			offsetX = overflowX;
		}
		if (DrawingState.aqgf())
		{
			lineY1 = height - lineY1;
			lineY2 = height - lineY2;
			offsetY = overflowY;
		}
		// The rectangle and the line are separate figures in the same path.
		graphicsPath.AddRectangle(new RectangleF(x + offsetX, y + offsetY, width, height));
		graphicsPath.AddLine(x + lineX1 + offsetX, y + lineY1 + offsetY, x + lineX2 + offsetX, y + lineY2 + offsetY);
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		float x = DrawingState.aqfh();
		float y = DrawingState.aqfi();
		float width = DrawingState.aqfd();
		float height = DrawingState.aqff();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		if (DrawingState.aqep == null || DrawingState.aqep.mdr.Count <= 3)
		{
			num = 0.1875f * DrawingState.aqff();
			num2 = -0.08333f * DrawingState.aqfd();
			num3 = 1.125f * DrawingState.aqff();
			num4 = -0.38333f * DrawingState.aqfd();
		}
		else
		{
			num = Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f * DrawingState.aqff();
			num2 = Convert.ToSingle(DrawingState.aqep.mdr[1]) / 100000f * DrawingState.aqfd();
			num3 = Convert.ToSingle(DrawingState.aqep.mdr[2]) / 100000f * DrawingState.aqff();
			num4 = Convert.ToSingle(DrawingState.aqep.mdr[3]) / 100000f * DrawingState.aqfd();
		}
		// These are the same offsets as in the path. The endpoints are not mirrored because only
		// the shift is needed to place the text.
		float minX = (num2 > num4) ? num4 : num2;
		float maxX = (num2 < num4) ? num4 : num2;
		float minY = (num > num3) ? num3 : num;
		float maxY = (num < num3) ? num3 : num;
		float offsetX = 0f;
		float offsetY = 0f;
		float overflowX = 0f;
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
		if (DrawingState.aqgg())
		{
			offsetX = overflowX;
		}
		if (DrawingState.aqgf())
		{
			offsetY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(x + offsetX, y + offsetY, width, height);
		// Unless ajtv is true, the rectangle shrinks by half of ajub on each side; for example, a
		// value of 2 makes it 2 narrower and 2 shorter.
		if (!DrawingState.aqfm().ajtv())
		{
			rectangleF.Inflate((0f - DrawingState.aqfm().ajub()) / 2f, (0f - DrawingState.aqfm().ajub()) / 2f);
		}
		float num18 = BoundsCalculator.GetFontPadding(DrawingState.aqfn());
		// Font padding moves the left edge for the RL_TB kinds and trims the right edge for kind 0
		// or TB_RL. Other kinds get no padding.
		if (DrawingState.aqfp() == ShapeKind3.RL_TB || DrawingState.aqfp() == ShapeKind3.RL_TB_90)
		{
			rectangleF.X += num18;
		}
		else if (DrawingState.aqfp() == 0 || DrawingState.aqfp() == ShapeKind3.TB_RL)
		{
			rectangleF.Width -= num18;
		}
		float shiftX = 0f;
		float shiftY = 0f;
		// hcg supplies a shift only when aqee exists and its aqfb() is 0. The shift is subtracted
		// from the rectangle's position.
		if (DrawingState.aqee != null && DrawingState.aqee.aqfb() == 0)
		{
			ShapeBase.hcg(DrawingState, out shiftX, out shiftY);
		}
		rectangleF.X -= shiftX;
		rectangleF.Y -= shiftY;
		BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, rectangleF, DrawingState.aqfy(), DrawingState.aqft(), DrawingState.aqfn(), DrawingState.aqfo(), DrawingState.aqfp(), DrawingState.aqfq());
	}
}
