/*
 * Draws a shape of two joined line segments and a vertical line over an optional filled rectangle,
 * then lays out its caption. The constructor may mirror the canvas. DrawBody works out three
 * points, from six stored values or from fixed fractions of the size, offsets them so they stay
 * inside the drawn area, and ends by calling DrawCaption, which recomputes the same offsets so the
 * text fits the filled rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#nullable disable

internal class ThreeLineGlyphRenderer : ShapeBase
{
	internal ThreeLineGlyphRenderer(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
		// Values 2, 3 and 4 of int_3 mirror vertically, in both directions, or horizontally within
		// the layout bounds. Any other value installs no transform.
		switch (class1065_0.int_3)
		{
		case 2:
			interface83_0.SetTransform(new Matrix(1f, 0f, 0f, -1f, 0f, class1065_0.LayoutBounds().Height));
			break;
		case 3:
			interface83_0.SetTransform(new Matrix(-1f, 0f, 0f, -1f, class1065_0.LayoutBounds().Width, class1065_0.LayoutBounds().Height));
			break;
		case 4:
			interface83_0.SetTransform(new Matrix(-1f, 0f, 0f, 1f, class1065_0.LayoutBounds().Width, 0f));
			break;
		}
	}

	internal override void DrawBody()
	{
		GraphicsPath fillPath = new GraphicsPath();
		float left = class1065_0.Left();
		float top = class1065_0.Top();
		float width = class1065_0.Width();
		float height = class1065_0.Height();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		if (class1065_0.hyperlink != null)
		{
			// The stored values are used only when there are at least six entries. Otherwise the
			// defaults below apply, just as they do when the hyperlink is null.
			if (class1065_0.hyperlink.arrayList_0.Count > 5)
			{
				// The pairs are read out of order: indices 5 and 4 give point 1, indices 1 and 0
				// give point 2, and indices 3 and 2 give point 3. In each pair x comes before y in
				// the list.
				x1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[5]) / float_2 * class1065_0.Width();
				y1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[4]) / float_2 * class1065_0.Height();
				x2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
				y2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
				x3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
				y3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
			}
			else
			{
				// With width 120 and height 160 the points are (≈-56, 180), (≈-10, 30) and (≈-20,
				// 30). The minimum x then gives offsetX ≈ 56, and the maximum y gives overflowY =
				// 20.
				x1 = -0.46667f * class1065_0.Width();
				y1 = 1.125f * class1065_0.Height();
				x2 = -0.08333f * class1065_0.Width();
				y2 = 0.1875f * class1065_0.Height();
				x3 = -0.16667f * class1065_0.Width();
				y3 = 0.1875f * class1065_0.Height();
			}
		}
		else
		{
			x1 = -0.46667f * class1065_0.Width();
			y1 = 1.125f * class1065_0.Height();
			x2 = -0.08333f * class1065_0.Width();
			y2 = 0.1875f * class1065_0.Height();
			x3 = -0.16667f * class1065_0.Width();
			y3 = 0.1875f * class1065_0.Height();
		}
		float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
		float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
		float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
		float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// Negative minima become forward shifts, and far-edge excess is kept in overflowX and
		// overflowY for the mirrored cases.
		if (minX < 0f)
		{
			offsetX = 0f - minX;
		}
		if (minY < 0f)
		{
			offsetY = 0f - minY;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		// After x is mirrored to width - x, the right-hand excess sits on the left, so overflowX
		// replaces offsetX. Flipping y swaps in overflowY the same way.
		if (class1065_0.IsRotated())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			offsetY = overflowY;
		}
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush fillType = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), boundsPath);
		Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		// The fill happens only when method_1 on the text body is false. The brush and pen are
		// created regardless.
		if (!class1065_0.TextBody().method_1())
		{
			fillPath.AddRectangle(bounds);
			interface83_0.FillPath(fillType, fillPath);
		}
		// The segments run from point 1 to point 3 and then to point 2. The vertical line is drawn
		// at x2 from top to top + height, and y2 has no effect on it.
		interface83_0.DrawLineFloats(pen, left + x1 + offsetX, top + y1 + offsetY, left + x3 + offsetX, top + y3 + offsetY, -1, -1);
		interface83_0.DrawLineFloats(pen, left + x3 + offsetX, top + y3 + offsetY, left + x2 + offsetX, top + y2 + offsetY, -1, -1);
		interface83_0.DrawLineFloats(pen, left + x2 + offsetX, top + offsetY, left + x2 + offsetX, top + height + offsetY, -1, -1);
		DrawCaption();
	}

	internal override void DrawCaption()
	{
		float left = class1065_0.Left();
		float top = class1065_0.Top();
		float width = class1065_0.Width();
		float height = class1065_0.Height();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 5)
		{
			x1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[5]) / float_2 * class1065_0.Width();
			y1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[4]) / float_2 * class1065_0.Height();
			x2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
			y2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
			x3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
			y3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
		}
		else
		{
			x1 = -0.46667f * class1065_0.Width();
			y1 = 1.125f * class1065_0.Height();
			x2 = -0.08333f * class1065_0.Width();
			y2 = 0.1875f * class1065_0.Height();
			x3 = -0.16667f * class1065_0.Width();
			y3 = 0.1875f * class1065_0.Height();
		}
		float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
		float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
		float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
		float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = 0f - minX;
		}
		if (minY < 0f)
		{
			offsetY = 0f - minY;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (class1065_0.IsRotated())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			offsetY = overflowY;
		}
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		// A false method_3 shrinks every side by half of method_15 before the text is placed.
		if (!class1065_0.Outline().method_3())
		{
			bounds.Inflate(0f - class1065_0.Outline().method_15() / 2f, 0f - class1065_0.Outline().method_15() / 2f);
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		// const_7 and const_9 move the rectangle right by one em height. const_0 and const_8
		// narrow it by one em and leave its position alone.
		if (class1065_0.FillMode() == TextAlignment2.const_7 || class1065_0.FillMode() == TextAlignment2.const_9)
		{
			bounds.X += emHeight;
		}
		else if (class1065_0.FillMode() == TextAlignment2.const_0 || class1065_0.FillMode() == TextAlignment2.const_8)
		{
			bounds.Width -= emHeight;
		}
		float shiftX = 0f;
		float shiftY = 0f;
		// The position shifts from smethod_0 apply only under a parent whose Kind is const_0.
		if (class1065_0.parent != null && class1065_0.parent.Kind() == Enum473.const_0)
		{
			ShapeBase.smethod_0(class1065_0, out shiftX, out shiftY);
		}
		bounds.X -= shiftX;
		bounds.Y -= shiftY;
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, bounds, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
