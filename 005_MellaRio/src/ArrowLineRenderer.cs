/*
 * Builds and labels a shape made of a box plus one straight segment, whose two endpoints come from
 * four adjust values or from fixed fractions of the shape's size. The constructor may set a
 * mirroring transform on the canvas, chosen by flipMode. CreateArrowLinePath and
 * DrawArrowLineCaption run the same geometry: they measure how far the endpoints fall outside the
 * box, shift everything by that overflow, and mirror the endpoints when the shape is rotated or
 * flipped. The path method returns the box and the segment. The caption method narrows the same
 * shifted box and hands it to GraphicsHelper.DrawTextBody.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class ArrowLineRenderer : ShapeBase
{
	internal ArrowLineRenderer(IGraphicsCanvas graphicsCanvas, float scaleX, float scaleY, DrawingShape drawingShape)
		: base(graphicsCanvas, scaleX, scaleY, drawingShape)
	{
		// flipMode 0, 1 and any unlisted value leave the canvas transform untouched. Values 2, 3
		// and 4 set a mirror about the layout bounds during construction, before any drawing
		// method on this object runs.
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
			// Maps (x, y) to (x, Height - y), a vertical mirror; with Height 100, y = 30 lands at
			// 70.
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix);
			return;
		}
		case 3:
		{
			// Mirrors both axes: (x, y) becomes (Width - x, Height - y).
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, shape.LayoutBounds().Width, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix);
			return;
		}
		case 4:
			break;
		}
		// Only case 4 reaches here: a horizontal mirror from (x, y) to (Width - x, y).
		Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, shape.LayoutBounds().Width, 0f);
		canvas.SetTransform(matrix2);
	}

	internal override GraphicsPath CreateArrowLinePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = bounds.X;
		float num2 = bounds.Y;
		float num3 = bounds.Width;
		float num4 = bounds.Height;
		// num5 and num7 are the y values and num6 and num8 the x values of the segment's start and
		// end, in the same units as the shape's Height and Width.
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		if (shape.hyperlink != null)
		{
			// A list of at least four values is read at indexes 0 through 3; even indexes are y values (scaled
			// by height) and odd indexes are x values (scaled by width).
			if (shape.hyperlink.adjustValues.Count > 3)
			{
				num5 = Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale * shape.Height();
				num6 = Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale * shape.Width();
				num7 = Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale * shape.Height();
				num8 = Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale * shape.Width();
			}
			else
			{
				// Defaults used when fewer than four values exist. With Width 120 and Height 100,
				// the start is about (-10, 18.75) and the end about (-46, 112.5).
				num5 = 0.1875f * shape.Height();
				num6 = -0.08333f * shape.Width();
				num7 = 1.125f * shape.Height();
				num8 = -0.38333f * shape.Width();
			}
		}
		else
		{
			num5 = 0.1875f * shape.Height();
			num6 = -0.08333f * shape.Width();
			num7 = 1.125f * shape.Height();
			num8 = -0.38333f * shape.Width();
		}
		float num9 = num6;
		float num10 = num8;
		float num11 = num5;
		float num12 = num7;
		// Range of the two endpoints: num13 and num14 are the min and max x, num15 and num16 the
		// min and max y.
		float num13 = ((num9 <= num10) ? num9 : num10);
		float num14 = ((num9 >= num10) ? num9 : num10);
		float num15 = ((num11 <= num12) ? num11 : num12);
		float num16 = ((num11 >= num12) ? num11 : num12);
		float num17 = 0f;
		float num18 = 0f;
		float num19 = 0f;
		float num20 = 0f;
		// num17 and num19 shift everything right and down so that a negative endpoint sits on the
		// box edge. num18 and num20 record how far endpoints pass the right and bottom edges of
		// bounds. With the defaults, min x -46 gives a shift of 46 and max y 112.5 gives a bottom
		// overflow of 12.5.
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
		// Mirroring x about the width moves the overflow to the other side, so the right overflow
		// replaces the shift. With the defaults, the x values become 130 and 166 and the shift
		// becomes 0.
		if (shape.IsRotated())
		{
			num9 = 0f - num9 + num3;
			num10 = 0f - num10 + num3;
			num17 = num18;
		}
		if (shape.IsFlipped())
		{
			num11 = 0f - num11 + num4;
			num12 = 0f - num12 + num4;
			num19 = num20;
		}
		// With the defaults and no mirroring, the box starts at (X + 46, Y) and the segment runs
		// from (X + 36, Y + 18.75) to (X, Y + 112.5). Offsets scale by the shape's Width and
		// Height, while overflow is measured against the width and height of bounds.
		RectangleF rect = new RectangleF(num + num17, num2 + num19, num3, num4);
		graphicsPath.AddRectangle(rect);
		graphicsPath.AddLine(num + num9 + num17, num2 + num11 + num19, num + num10 + num17, num2 + num12 + num19);
		return graphicsPath;
	}

	internal override void DrawArrowLineCaption()
	{
		// Starts from the shape's own Left, Top, Width and Height rather than a passed rectangle,
		// then repeats the path geometry so the text box lands on the same shifted box.
		float num = shape.Left();
		float num2 = shape.Top();
		float num3 = shape.Width();
		float num4 = shape.Height();
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 3)
		{
			num5 = Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale * shape.Height();
			num6 = Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale * shape.Width();
			num7 = Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale * shape.Height();
			num8 = Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale * shape.Width();
		}
		else
		{
			num5 = 0.1875f * shape.Height();
			num6 = -0.08333f * shape.Width();
			num7 = 1.125f * shape.Height();
			num8 = -0.38333f * shape.Width();
		}
		float num9 = num6;
		float num10 = num8;
		float num11 = num5;
		float num12 = num7;
		float num13 = ((num9 <= num10) ? num9 : num10);
		float num14 = ((num9 >= num10) ? num9 : num10);
		float num15 = ((num11 <= num12) ? num11 : num12);
		float num16 = ((num11 >= num12) ? num11 : num12);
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
			num9 = 0f - num9 + num3;
			num10 = 0f - num10 + num3;
			num17 = num18;
		}
		if (shape.IsFlipped())
		{
			num11 = 0f - num11 + num4;
			num12 = 0f - num12 + num4;
			num19 = num20;
		}
		RectangleF rectF = new RectangleF(num + num17, num2 + num19, num3, num4);
		// With an outline present, every edge moves in by half the line weight, so the text sits
		// inside the stroke.
		if (!shape.Outline().IsNone())
		{
			rectF.Inflate((0f - shape.Outline().Weight()) / 2f, (0f - shape.Outline().Weight()) / 2f);
		}
		// The condition below reduces to FillMode General or Right, which trims one em height off
		// the right. Left or Distributed shift the box right by one em, and any other mode leaves
		// it alone.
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
		// Only when the parent's Kind() equals its default value is the group offset subtracted,
		// placing the box relative to the group.
		if (shape.parent != null && shape.parent.Kind() == default)
		{
			ShapeBase.GetGroupOffset(shape, out offsetX, out offsetY);
		}
		rectF.X -= offsetX;
		rectF.Y -= offsetY;
		GraphicsHelper.DrawTextBody(canvas, shape, rectF, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
	}
}
