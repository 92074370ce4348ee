/*
 * Builds and labels a shape made of a box and a bent line of two segments through three points.
 * The points come from six adjust values or from fixed fractions of the shape's size. The
 * constructor may set a mirroring transform on the canvas, chosen by flipMode.
 * CreateDoubleLinePath and DrawDoubleLineCaption share one geometry pass: they measure how far the
 * three points fall outside the box, shift by that overflow, and mirror the points when the shape
 * is rotated or flipped. The path method returns the box plus both segments. The caption method
 * narrows the same shifted box and passes it to GraphicsHelper.DrawTextBody.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class DoubleLineRenderer : ShapeBase
{
	internal DoubleLineRenderer(IGraphicsCanvas graphicsCanvas, float scaleX, float scaleY, DrawingShape drawingShape)
		: base(graphicsCanvas, scaleX, scaleY, drawingShape)
	{
		// Values 0, 1 and anything unlisted keep the current transform. Value 2 flips y, 3 flips
		// both axes and 4 flips x, each about the size of the layout bounds.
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
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix);
			return;
		}
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, shape.LayoutBounds().Width, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix);
			return;
		}
		case 4:
			break;
		}
		// Case 4 breaks out of the switch to here: (x, y) becomes (Width - x, y), so x = 20 in a
		// box 120 wide lands at 100.
		Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, shape.LayoutBounds().Width, 0f);
		canvas.SetTransform(matrix2);
	}

	internal override GraphicsPath CreateDoubleLinePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = bounds.X;
		float num2 = bounds.Y;
		float num3 = bounds.Width;
		float num4 = bounds.Height;
		// Three points: A is (num5, num6), B is (num7, num8) and C is (num9, num10). x values
		// scale by Width and y values by Height.
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		if (shape.hyperlink != null)
		{
			// Six values are needed. Index pairs (5, 4), (1, 0) and (3, 2) give A, B and C, with
			// odd indexes as x and even indexes as y.
			if (shape.hyperlink.adjustValues.Count > 5)
			{
				num5 = Convert.ToSingle(shape.hyperlink.adjustValues[5]) / adjustScale * shape.Width();
				num6 = Convert.ToSingle(shape.hyperlink.adjustValues[4]) / adjustScale * shape.Height();
				num7 = Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale * shape.Width();
				num8 = Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale * shape.Height();
				num9 = Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale * shape.Width();
				num10 = Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale * shape.Height();
			}
			else
			{
				// Defaults: with Width 120 and Height 100, A is about (-56, 112.5), B about (-10,
				// 18.75) and C about (-20, 18.75).
				num5 = -0.46667f * shape.Width();
				num6 = 1.125f * shape.Height();
				num7 = -0.08333f * shape.Width();
				num8 = 0.1875f * shape.Height();
				num9 = -0.16667f * shape.Width();
				num10 = 0.1875f * shape.Height();
			}
		}
		else
		{
			num5 = -0.46667f * shape.Width();
			num6 = 1.125f * shape.Height();
			num7 = -0.08333f * shape.Width();
			num8 = 0.1875f * shape.Height();
			num9 = -0.16667f * shape.Width();
			num10 = 0.1875f * shape.Height();
		}
		// This line takes the min of the three x values. The next line takes their max, choosing
		// num9 when it is at least the larger of the other two. The two y lines follow the same
		// pattern.
		float num11 = ((num9 > ((num5 > num7) ? num7 : num5)) ? ((num5 > num7) ? num7 : num5) : num9);
		float num12 = ((!(num9 >= ((num5 < num7) ? num7 : num5))) ? ((num5 < num7) ? num7 : num5) : num9);
		float num13 = ((num10 > ((num6 > num8) ? num8 : num6)) ? ((num6 > num8) ? num8 : num6) : num10);
		float num14 = ((!(num10 >= ((num6 < num8) ? num8 : num6))) ? ((num6 < num8) ? num8 : num6) : num10);
		float num15 = 0f;
		float num16 = 0f;
		float num17 = 0f;
		float num18 = 0f;
		// Negative minimums become rightward and downward shifts, and maximums past bounds become
		// right and bottom overflow. The defaults give a shift of 56 in x, none in y, and a bottom
		// overflow of 12.5.
		if (num11 < 0f)
		{
			num15 = 0f - num11;
		}
		if (num12 > num3)
		{
			num16 = num12 - num3;
		}
		if (num14 > num4)
		{
			num18 = num14 - num4;
		}
		if (num13 < 0f)
		{
			num17 = 0f - num13;
		}
		// Every x is mirrored about the width, and the right overflow replaces the left shift
		// because mirroring swaps those sides.
		if (shape.IsRotated())
		{
			num5 = 0f - num5 + num3;
			num7 = 0f - num7 + num3;
			num9 = 0f - num9 + num3;
			num15 = num16;
		}
		if (shape.IsFlipped())
		{
			num6 = 0f - num6 + num4;
			num8 = 0f - num8 + num4;
			num10 = 0f - num10 + num4;
			num17 = num18;
		}
		RectangleF rect = new RectangleF(num + num15, num2 + num17, num3, num4);
		graphicsPath.AddRectangle(rect);
		// With the defaults, the first segment runs from A at (X, Y + 112.5) to C at (X + 36, Y +
		// 18.75).
		graphicsPath.AddLine(num + num5 + num15, num2 + num6 + num17, num + num9 + num15, num2 + num10 + num17);
		// Starts a new figure so the segment from C to B is its own open figure rather than a
		// continuation of the first. With the defaults it ends at (X + 46, Y + 18.75).
		graphicsPath.StartFigure();
		graphicsPath.AddLine(num + num9 + num15, num2 + num10 + num17, num + num7 + num15, num2 + num8 + num17);
		return graphicsPath;
	}

	internal override void DrawDoubleLineCaption()
	{
		// Repeats the path geometry from the shape's Left, Top, Width and Height. One combined
		// test replaces the nested hyperlink check, and a hyperlink with fewer than six values
		// still lands on the defaults.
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
		if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 5)
		{
			num5 = Convert.ToSingle(shape.hyperlink.adjustValues[5]) / adjustScale * shape.Width();
			num6 = Convert.ToSingle(shape.hyperlink.adjustValues[4]) / adjustScale * shape.Height();
			num7 = Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale * shape.Width();
			num8 = Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale * shape.Height();
			num9 = Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale * shape.Width();
			num10 = Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale * shape.Height();
		}
		else
		{
			num5 = -0.46667f * shape.Width();
			num6 = 1.125f * shape.Height();
			num7 = -0.08333f * shape.Width();
			num8 = 0.1875f * shape.Height();
			num9 = -0.16667f * shape.Width();
			num10 = 0.1875f * shape.Height();
		}
		float num11 = ((num9 > ((num5 > num7) ? num7 : num5)) ? ((num5 > num7) ? num7 : num5) : num9);
		float num12 = ((!(num9 >= ((num5 < num7) ? num7 : num5))) ? ((num5 < num7) ? num7 : num5) : num9);
		float num13 = ((num10 > ((num6 > num8) ? num8 : num6)) ? ((num6 > num8) ? num8 : num6) : num10);
		float num14 = ((!(num10 >= ((num6 < num8) ? num8 : num6))) ? ((num6 < num8) ? num8 : num6) : num10);
		float num15 = 0f;
		float num16 = 0f;
		float num17 = 0f;
		float num18 = 0f;
		if (num11 < 0f)
		{
			num15 = 0f - num11;
		}
		if (num12 > num3)
		{
			num16 = num12 - num3;
		}
		if (num14 > num4)
		{
			num18 = num14 - num4;
		}
		if (num13 < 0f)
		{
			num17 = 0f - num13;
		}
		if (shape.IsRotated())
		{
			num5 = 0f - num5 + num3;
			num7 = 0f - num7 + num3;
			num9 = 0f - num9 + num3;
			num15 = num16;
		}
		if (shape.IsFlipped())
		{
			num6 = 0f - num6 + num4;
			num8 = 0f - num8 + num4;
			num10 = 0f - num10 + num4;
			num17 = num18;
		}
		RectangleF rectF = new RectangleF(num + num15, num2 + num17, num3, num4);
		// Pulls each edge in by half the outline weight; a weight of 2 moves each edge 1 unit
		// inward.
		if (!shape.Outline().IsNone())
		{
			rectF.Inflate((0f - shape.Outline().Weight()) / 2f, (0f - shape.Outline().Weight()) / 2f);
		}
		// General and Right trim one em height off the right side. Left and Distributed shift the
		// box right by one em.
		float num19 = GraphicsHelper.GetFontEmHeight(shape.Font());
		if (shape.FillMode() != TextAlignment2.Left && shape.FillMode() != TextAlignment2.Distributed && (shape.FillMode() == TextAlignment2.General || shape.FillMode() == TextAlignment2.Right))
		{
			rectF.Width -= num19;
		}
		else if (shape.FillMode() == TextAlignment2.Left || shape.FillMode() == TextAlignment2.Distributed)
		{
			rectF.X += num19;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// Only a parent whose Kind() equals its default value triggers the group offset, which is
		// then subtracted from the box position.
		if (shape.parent != null && shape.parent.Kind() == default)
		{
			ShapeBase.GetGroupOffset(shape, out offsetX, out offsetY);
		}
		rectF.X -= offsetX;
		rectF.Y -= offsetY;
		GraphicsHelper.DrawTextBody(canvas, shape, rectF, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
	}
}
