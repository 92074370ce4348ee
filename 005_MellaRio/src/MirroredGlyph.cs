/*
 * Draws a rectangle with a two-segment polyline and a full-height vertical line beside it. The
 * constructor may first set a flip transform on Drawing2, chosen by CornerRadius. The path builder
 * and Render share one computation: three points from Values2 or from defaults, a shift that moves
 * the rectangle so points left of or above it fit, and optional mirroring when aqio() or aqin() is
 * true. The path builder returns that geometry for a given rectangle. Render adjusts the layout's
 * own box and hands it to ShapeRenderer2.omr.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredGlyph : ShapeBase
{
	/// <summary>
	/// CornerRadius values other than 2, 3 and 4 leave Drawing2 without a transform here.
	/// </summary>
	internal MirroredGlyph(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
		switch (Layout2.CornerRadius)
		{
		case 3:
		{
			// Scaling by (-1, -1) and translating by the aqip() size maps (x, y) to (W - x, H -
			// y), flipping both axes inside that box.
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, Layout2.aqip().Width, Layout2.aqip().Height);
			Drawing2.__n6b86b273ff34fce19d6b804e(matrix3);
			break;
		}
		case 2:
		{
			// Negating y and adding the height flips top to bottom only.
			Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, Layout2.aqip().Height);
			Drawing2.__n6b86b273ff34fce19d6b804e(matrix2);
			break;
		}
		case 4:
		{
			// Negating x and adding the width flips left to right only.
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Layout2.aqip().Width, 0f);
			Drawing2.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		}
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
		checked
		{
			GraphicsPath val = new GraphicsPath();
			float x = A_0.X;
			float y = A_0.Y;
			float width = A_0.Width;
			float height = A_0.Height;
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			float num5 = 0f;
			float num6 = 0f;
			// Values2 is read at indices 0 to 5 only when it holds at least six entries.
			if (Layout2.Segments != null && Layout2.Segments.Values2.Count > 5)
			{
				// Entries are in hundred-thousandths of Width2 or Height2: 50000 with a Width2 of
				// 200 gives 100. Indices 5/4 give the first point, 3/2 the middle one, and 1/0 the
				// third.
				num = Convert.ToSingle(Layout2.Segments.Values2[5]) / 100000f * Layout2.Width2();
				num2 = Convert.ToSingle(Layout2.Segments.Values2[4]) / 100000f * Layout2.Height2();
				num3 = Convert.ToSingle(Layout2.Segments.Values2[1]) / 100000f * Layout2.Width2();
				num4 = Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f * Layout2.Height2();
				num5 = Convert.ToSingle(Layout2.Segments.Values2[3]) / 100000f * Layout2.Width2();
				num6 = Convert.ToSingle(Layout2.Segments.Values2[2]) / 100000f * Layout2.Height2();
			}
			else
			{
				// With a width of 100 and a height of 40, the defaults give the points (-46.667,
				// 45), (-16.667, 7.5) and (-8.333, 7.5).
				num = -0.46667f * Layout2.Width2();
				num2 = 1.125f * Layout2.Height2();
				num3 = -0.08333f * Layout2.Width2();
				num4 = 0.1875f * Layout2.Height2();
				num5 = -0.16667f * Layout2.Width2();
				num6 = 0.1875f * Layout2.Height2();
			}
			// These four values are the minimum and maximum x and y over the three points.
			float num8 = (num5 > ((num > num3) ? num3 : num)) ? ((num > num3) ? num3 : num) : num5;
			float num10 = (num5 < ((num < num3) ? num3 : num)) ? ((num < num3) ? num3 : num) : num5;
			float num11 = (num6 > ((num2 > num4) ? num4 : num2)) ? ((num2 > num4) ? num4 : num2) : num6;
			float num12 = (num6 < ((num2 < num4) ? num4 : num2)) ? ((num2 < num4) ? num4 : num2) : num6;
			float num13 = 0f;
			float num14 = 0f;
			float num15 = 0f;
			float num16 = 0f;
			// The shift moves the rectangle right or down by how far points fall before its left
			// or top edge. In the default example, minX = -46.667 gives a shift of 46.667, and
			// maxY = 45 gives num16 = 5.
			if (num8 < 0f)
			{
				num13 = 0f - num8;
			}
			if (num11 < 0f)
			{
				num15 = 0f - num11;
			}
			if (num10 > width)
			{
				num14 = num10 - width;
			}
			if (num12 > height)
			{
				num16 = num12 - height;
			}
			// The bounds were taken before mirroring. After mirroring, points overhang the other
			// side, so the shift becomes the right-side overflow. In the default example, x
			// becomes 146.667 and the shift becomes 0.
			if (Layout2.aqio())
			{
				num = width - num;
				num3 = width - num3;
				num5 = width - num5;
				num13 = num14;
			}
			if (Layout2.aqin())
			{
				num2 = height - num2;
				num4 = height - num4;
				num6 = height - num6;
				num15 = num16;
			}
			val.AddRectangle(new RectangleF(x + num13, y + num15, width, height));
			// StartFigure keeps the rectangle, the segments and the vertical line as separate open
			// figures, so none are joined.
			val.AddLine(x + num + num13, y + num2 + num15, x + num5 + num13, y + num6 + num15);
			val.StartFigure();
			val.AddLine(x + num5 + num13, y + num6 + num15, x + num3 + num13, y + num4 + num15);
			val.StartFigure();
			// The vertical line uses only the third point's x and spans the full rectangle height.
			val.AddLine(x + num3 + num13, y + num15, x + num3 + num13, y + height + num15);
			return val;
		}
	}

	internal override void Render()
	{
		checked
		{
			float x = Layout2.X2();
			float y = Layout2.Y2();
			float width = Layout2.Width2();
			float height = Layout2.Height2();
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			float num5 = 0f;
			float num6 = 0f;
			// As in the path builder, a Values2 list with fewer than six entries takes the defaults.
			if (Layout2.Segments != null && Layout2.Segments.Values2.Count > 5)
			{
				num = Convert.ToSingle(Layout2.Segments.Values2[5]) / 100000f * Layout2.Width2();
				num2 = Convert.ToSingle(Layout2.Segments.Values2[4]) / 100000f * Layout2.Height2();
				num3 = Convert.ToSingle(Layout2.Segments.Values2[1]) / 100000f * Layout2.Width2();
				num4 = Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f * Layout2.Height2();
				num5 = Convert.ToSingle(Layout2.Segments.Values2[3]) / 100000f * Layout2.Width2();
				num6 = Convert.ToSingle(Layout2.Segments.Values2[2]) / 100000f * Layout2.Height2();
			}
			else
			{
				num = -0.46667f * Layout2.Width2();
				num2 = 1.125f * Layout2.Height2();
				num3 = -0.08333f * Layout2.Width2();
				num4 = 0.1875f * Layout2.Height2();
				num5 = -0.16667f * Layout2.Width2();
				num6 = 0.1875f * Layout2.Height2();
			}
			float num8 = (num5 > ((num > num3) ? num3 : num)) ? ((num > num3) ? num3 : num) : num5;
			float num10 = (num5 < ((num < num3) ? num3 : num)) ? ((num < num3) ? num3 : num) : num5;
			float num17 = (num6 > ((num2 > num4) ? num4 : num2)) ? ((num2 > num4) ? num4 : num2) : num6;
			float num18 = (num6 < ((num2 < num4) ? num4 : num2)) ? ((num2 < num4) ? num4 : num2) : num6;
			float num11 = 0f;
			float num12 = 0f;
			float num13 = 0f;
			float num14 = 0f;
			if (num8 < 0f)
			{
				num11 = 0f - num8;
			}
			if (num17 < 0f)
			{
				num13 = 0f - num17;
			}
			if (num10 > width)
			{
				num12 = num10 - width;
			}
			if (num18 > height)
			{
				num14 = num18 - height;
			}
			if (Layout2.aqio())
			{
				num = width - num;
				num3 = width - num3;
				num5 = width - num5;
				num11 = num12;
			}
			if (Layout2.aqin())
			{
				num2 = height - num2;
				num4 = height - num4;
				num6 = height - num6;
				num13 = num14;
			}
			RectangleF rectangleF = new RectangleF(x + num11, y + num13, width, height);
			// A negative Inflate shrinks each side by half of ajwj(), which narrows the width by
			// the whole value.
			if (!Layout2.StrokeStyle().ajwd())
			{
				rectangleF.Inflate((0f - Layout2.StrokeStyle().ajwj()) / 2f, (0f - Layout2.StrokeStyle().ajwj()) / 2f);
			}
			float num21 = ShapeRenderer2.omr(Layout2.aqhv());
			// Kinds 7 and 9 move the left edge right by num21; kinds 0 and 8 trim the right edge
			// instead.
			if (Layout2.aqhx() == (ShapeKind2)7 || Layout2.aqhx() == (ShapeKind2)9)
			{
				rectangleF.X += num21;
			}
			else if (Layout2.aqhx() == (ShapeKind2)0 || Layout2.aqhx() == (ShapeKind2)8)
			{
				rectangleF.Width -= num21;
			}
			float num19 = 0f;
			float num20 = 0f;
			if (Layout2.aqgm != null && Layout2.aqgm.aqhj() == spr3267.flg)
			{
				// heo supplies offsets that are subtracted from the position only for this aqgm
				// kind; otherwise both stay 0.
				ShapeBase.heo(Layout2, out num19, out num20);
			}
			rectangleF.X -= num19;
			rectangleF.Y -= num20;
			ShapeRenderer2.omr(Drawing2, Layout2, rectangleF, Layout2.aqig(), Layout2.aqib(), Layout2.aqhv(), Layout2.aqhw(), Layout2.aqhx(), Layout2.aqhy());
		}
	}
}
