/*
 * Draws a shape made of a box and an open line of three segments through four points, then draws
 * its caption. The points come from eight adjust values or from fixed fractions of the shape's
 * size. The constructor may set a mirroring transform on the canvas, chosen by flipMode.
 * DrawWavePath paints straight onto the canvas instead of returning a path. It computes the
 * overflow shift and mirroring, fills the shifted box when the text body is not empty, strokes the
 * three segments with the outline pen, and ends by calling DrawWaveCaption. DrawWaveCaption
 * repeats the same geometry to place the text box on the shifted rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class WaveShapeRenderer : ShapeBase
{
	internal WaveShapeRenderer(IGraphicsCanvas graphicsCanvas, float scaleX, float scaleY, DrawingShape drawingShape)
		: base(graphicsCanvas, scaleX, scaleY, drawingShape)
	{
		// Only flipMode 2, 3 and 4 change the canvas; 0, 1 and any other value return with no
		// transform set.
		switch (shape.flipMode)
		{
		default:
			return;
		case 0:
			return;
		case 1:
			return;
		case 2:
		{
			// Vertical mirror about the layout height: y = 25 with Height 100 maps to 75.
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix);
			return;
		}
		case 3:
		{
			// Both axes mirrored: a point (20, 25) in a 120 by 100 layout maps to (100, 75).
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, shape.LayoutBounds().Width, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix);
			return;
		}
		case 4:
			break;
		}
		// Only case 4 reaches here, which mirrors x alone.
		Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, shape.LayoutBounds().Width, 0f);
		canvas.SetTransform(matrix2);
	}

	internal override void DrawWavePath()
	{
		// matr is the path that gets filled. graphicsPath below holds the same rectangle and is
		// passed only to brush creation.
		GraphicsPath matr = new GraphicsPath();
		float num = shape.Left();
		float num2 = shape.Top();
		float num3 = shape.Width();
		float num4 = shape.Height();
		// Four points: P1 (num5, num6), P2 (num7, num8), P3 (num9, num10) and P4 (num11, num12). x
		// scales by Width and y by Height. Each point's x comes from an odd index and its y from
		// the even index before it.
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		if (shape.hyperlink != null)
		{
			// The list is read at indexes 0 through 7 only when it holds at least eight values.
			if (shape.hyperlink.adjustValues.Count > 7)
			{
				num5 = Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale * shape.Width();
				num6 = Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale * shape.Height();
				num7 = Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale * shape.Width();
				num8 = Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale * shape.Height();
				num9 = Convert.ToSingle(shape.hyperlink.adjustValues[5]) / adjustScale * shape.Width();
				num10 = Convert.ToSingle(shape.hyperlink.adjustValues[4]) / adjustScale * shape.Height();
				num11 = Convert.ToSingle(shape.hyperlink.adjustValues[7]) / adjustScale * shape.Width();
				num12 = Convert.ToSingle(shape.hyperlink.adjustValues[6]) / adjustScale * shape.Height();
			}
			else
			{
				// Defaults: with Width 120 and Height 100, P1 is about (-10, 18.75), P2 about
				// (-20, 18.75), P3 about (-20, 100) and P4 about (-10, 112.96).
				num5 = -0.08333f * shape.Width();
				num6 = 0.1875f * shape.Height();
				num7 = -0.16667f * shape.Width();
				num8 = 0.1875f * shape.Height();
				num9 = -0.16667f * shape.Width();
				num10 = 1f * shape.Height();
				num11 = -0.08333f * shape.Width();
				num12 = 1.12963f * shape.Height();
			}
		}
		else
		{
			num5 = -0.08333f * shape.Width();
			num6 = 0.1875f * shape.Height();
			num7 = -0.16667f * shape.Width();
			num8 = 0.1875f * shape.Height();
			num9 = -0.16667f * shape.Width();
			num10 = 1f * shape.Height();
			num11 = -0.08333f * shape.Width();
			num12 = 1.12963f * shape.Height();
		}
		// Min x over P1 to P3, folded with P4 on the next line. The max x, min y and max y lines
		// follow the same two-step pattern over all four points.
		float num13 = ((num9 > ((num5 > num7) ? num7 : num5)) ? ((num5 > num7) ? num7 : num5) : num9);
		num13 = ((num11 > num13) ? num13 : num11);
		float num14 = ((num9 < ((num5 < num7) ? num7 : num5)) ? ((num5 < num7) ? num7 : num5) : num9);
		num14 = ((num11 < num14) ? num14 : num11);
		float num15 = ((num10 > ((num6 > num8) ? num8 : num6)) ? ((num6 > num8) ? num8 : num6) : num10);
		num15 = ((num12 > num15) ? num15 : num12);
		float num16 = ((num10 < ((num6 < num8) ? num8 : num6)) ? ((num6 < num8) ? num8 : num6) : num10);
		num16 = ((num12 < num16) ? num16 : num12);
		float num17 = 0f;
		float num18 = 0f;
		float num19 = 0f;
		float num20 = 0f;
		// With the defaults, min x is -20, giving a shift of 20. Min y is 18.75, so there is no
		// vertical shift. Max y 112.96 exceeds 100, giving a bottom overflow of about 12.96.
		if (num13 < 0f)
		{
			num17 = 0f - num13;
		}
		if (num14 > num3)
		{
			num18 = num14 - num3;
		}
		if (num16 > num4)
		{
			num20 = num16 - num4;
		}
		if (num15 < 0f)
		{
			num19 = 0f - num15;
		}
		// After mirroring, the overflow is on the opposite side, so the right-hand overflow
		// replaces the left shift. IsRotated drives the horizontal mirror and IsFlipped the
		// vertical one.
		if (shape.IsRotated())
		{
			num5 = 0f - num5 + num3;
			num7 = 0f - num7 + num3;
			num9 = 0f - num9 + num3;
			num11 = 0f - num11 + num3;
			num17 = num18;
		}
		if (shape.IsFlipped())
		{
			num6 = 0f - num6 + num4;
			num8 = 0f - num8 + num4;
			num10 = 0f - num10 + num4;
			num12 = 0f - num12 + num4;
			num19 = num20;
		}
		// The shifted box keeps the shape's size; with the defaults and no mirroring it starts at
		// (Left + 20, Top).
		RectangleF rectF = new RectangleF(num + num17, num2 + num19, num3, num4);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectF);
		// Brush and pen are built before the fill test, so both exist even when the text body is
		// empty and nothing is filled.
		Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), graphicsPath);
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		if (!shape.TextBody().IsEmpty())
		{
			matr.AddRectangle(rectF);
			canvas.FillPath(brush, matr);
		}
		// Three connected segments run P1 to P2, P2 to P3 and P3 to P4. With the defaults they
		// trace (Left + 10, Top + 18.75), (Left, Top + 18.75), (Left, Top + 100) and (Left + 10,
		// Top + about 112.96).
		canvas.DrawLineFloats(pen, num + num5 + num17, num2 + num6 + num19, num + num7 + num17, num2 + num8 + num19, -1, -1);
		canvas.DrawLineFloats(pen, num + num7 + num17, num2 + num8 + num19, num + num9 + num17, num2 + num10 + num19, -1, -1);
		canvas.DrawLineFloats(pen, num + num9 + num17, num2 + num10 + num19, num + num11 + num17, num2 + num12 + num19, -1, -1);
		// The caption is drawn last, after the fill and the lines, so the text is painted over
		// them.
		DrawWaveCaption();
	}

	internal override void DrawWaveCaption()
	{
		// Geometry matches DrawWavePath step for step, so the text box sits on the same shifted
		// rectangle that was filled.
		float num = shape.Left();
		float num2 = shape.Top();
		float num3 = shape.Width();
		float num4 = shape.Height();
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		// Here a hyperlink with fewer than eight values falls back to the defaults, the same
		// result as the nested check in DrawWavePath.
		if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 7)
		{
			num5 = Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale * shape.Width();
			num6 = Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale * shape.Height();
			num7 = Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale * shape.Width();
			num8 = Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale * shape.Height();
			num9 = Convert.ToSingle(shape.hyperlink.adjustValues[5]) / adjustScale * shape.Width();
			num10 = Convert.ToSingle(shape.hyperlink.adjustValues[4]) / adjustScale * shape.Height();
			num11 = Convert.ToSingle(shape.hyperlink.adjustValues[7]) / adjustScale * shape.Width();
			num12 = Convert.ToSingle(shape.hyperlink.adjustValues[6]) / adjustScale * shape.Height();
		}
		else
		{
			num5 = -0.08333f * shape.Width();
			num6 = 0.1875f * shape.Height();
			num7 = -0.16667f * shape.Width();
			num8 = 0.1875f * shape.Height();
			num9 = -0.16667f * shape.Width();
			num10 = 1f * shape.Height();
			num11 = -0.08333f * shape.Width();
			num12 = 1.12963f * shape.Height();
		}
		float num13 = ((num9 > ((num5 > num7) ? num7 : num5)) ? ((num5 > num7) ? num7 : num5) : num9);
		num13 = ((num11 > num13) ? num13 : num11);
		float num14 = ((num9 < ((num5 < num7) ? num7 : num5)) ? ((num5 < num7) ? num7 : num5) : num9);
		num14 = ((num11 < num14) ? num14 : num11);
		float num15 = ((num10 > ((num6 > num8) ? num8 : num6)) ? ((num6 > num8) ? num8 : num6) : num10);
		num15 = ((num12 > num15) ? num15 : num12);
		float num16 = ((num10 < ((num6 < num8) ? num8 : num6)) ? ((num6 < num8) ? num8 : num6) : num10);
		num16 = ((num12 < num16) ? num16 : num12);
		float num17 = 0f;
		float num18 = 0f;
		float num19 = 0f;
		float num20 = 0f;
		if (num13 < 0f)
		{
			num17 = 0f - num13;
		}
		if (num14 > num3)
		{
			num18 = num14 - num3;
		}
		if (num16 > num4)
		{
			num20 = num16 - num4;
		}
		if (num15 < 0f)
		{
			num19 = 0f - num15;
		}
		if (shape.IsRotated())
		{
			num5 = 0f - num5 + num3;
			num7 = 0f - num7 + num3;
			num9 = 0f - num9 + num3;
			num11 = 0f - num11 + num3;
			num17 = num18;
		}
		if (shape.IsFlipped())
		{
			num6 = 0f - num6 + num4;
			num8 = 0f - num8 + num4;
			num10 = 0f - num10 + num4;
			num12 = 0f - num12 + num4;
			num19 = num20;
		}
		RectangleF rectF = new RectangleF(num + num17, num2 + num19, num3, num4);
		// The box shrinks by half the outline weight on every side; with weight 3, each edge moves
		// in 1.5.
		if (!shape.Outline().IsNone())
		{
			rectF.Inflate((0f - shape.Outline().Weight()) / 2f, (0f - shape.Outline().Weight()) / 2f);
		}
		// The alignment test reduces to General or Right, which narrows the box by one em height.
		// Left and Distributed shift the box right by one em, and other modes leave it unchanged.
		float num21 = GraphicsHelper.GetFontEmHeight(shape.Font());
		if (shape.FillMode() != TextAlignment2.Left && shape.FillMode() != TextAlignment2.Distributed && (shape.FillMode() == TextAlignment2.General || shape.FillMode() == TextAlignment2.Right))
		{
			rectF.Width -= num21;
		}
		else if (shape.FillMode() == TextAlignment2.Left || shape.FillMode() == TextAlignment2.Distributed)
		{
			rectF.X += num21;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// The group offset applies only when the parent exists and its Kind() is the default
		// value; it is then subtracted from both coordinates.
		if (shape.parent != null && shape.parent.Kind() == default)
		{
			ShapeBase.GetGroupOffset(shape, out offsetX, out offsetY);
		}
		rectF.X -= offsetX;
		rectF.Y -= offsetY;
		GraphicsHelper.DrawTextBody(canvas, shape, rectF, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
	}
}
