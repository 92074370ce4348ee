/*
 * Renders a rectangle with a three-segment line and a vertical line attached, plus the shape's
 * text. The four points come from eight values in class1065_0.hyperlink.arrayList_0, scaled to the
 * shape size, or from fixed fractions of that size when fewer are stored. BuildPath and DrawText
 * repeat the same point and offset arithmetic so the text lands on the drawn rectangle, and a
 * change in one needs the same change in the other. The constructor may set a mirroring transform
 * on the canvas first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class QuadLineShape : ShapeBase
{
	internal QuadLineShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
		// int_3 chooses a mirror: 4 flips across the vertical centre line, 2 across the horizontal
		// one and 3 both; other values set no transform. Matrix(-1,0,0,1,W,0) maps x to W − x, so
		// with W = 200 a point at x = 30 lands at 170.
		switch (class1065_0.int_3)
		{
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, class1065_0.LayoutBounds().Width, 0f);
			interface83_0.SetTransform(matrix);
			break;
		}
		case 2:
		{
			Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, class1065_0.LayoutBounds().Height);
			interface83_0.SetTransform(matrix2);
			break;
		}
		case 3:
		{
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, class1065_0.LayoutBounds().Width, class1065_0.LayoutBounds().Height);
			interface83_0.SetTransform(matrix3);
			break;
		}
		}
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float left = bounds.X;
		float top = bounds.Y;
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
		// Values are stored y first for each point: index 0 is y1, index 1 is x1, and so on up to
		// indices 6 and 7 for point 4. Each is divided by float_2 and multiplied by Width() or
		// Height(), while the rectangle size comes from bounds.
		if (class1065_0.hyperlink != null)
		{
			if (class1065_0.hyperlink.arrayList_0.Count > 7)
			{
				x1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
				y1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
				x2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
				y2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
				x3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[5]) / float_2 * class1065_0.Width();
				y3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[4]) / float_2 * class1065_0.Height();
				x4 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[7]) / float_2 * class1065_0.Width();
				y4 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[6]) / float_2 * class1065_0.Height();
			}
			else
			{
				// These defaults are used when fewer than eight values are stored; negative x
				// places the points left of the rectangle, and y4 lies below it.
				x1 = -0.08333f * class1065_0.Width();
				y1 = 0.1875f * class1065_0.Height();
				x2 = -0.16667f * class1065_0.Width();
				y2 = 0.1875f * class1065_0.Height();
				x3 = -0.16667f * class1065_0.Width();
				y3 = 1f * class1065_0.Height();
				x4 = -0.08918f * class1065_0.Width();
				y4 = 1.12963f * class1065_0.Height();
			}
		}
		else
		{
			x1 = -0.08333f * class1065_0.Width();
			y1 = 0.1875f * class1065_0.Height();
			x2 = -0.16667f * class1065_0.Width();
			y2 = 0.1875f * class1065_0.Height();
			x3 = -0.16667f * class1065_0.Width();
			y3 = 1f * class1065_0.Height();
			x4 = -0.08918f * class1065_0.Width();
			y4 = 1.12963f * class1065_0.Height();
		}
		float minX = (x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3;
		minX = ((x4 > minX) ? minX : x4);
		float maxX = (x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3;
		maxX = ((x4 < maxX) ? maxX : x4);
		float minY = (y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3;
		minY = ((y4 > minY) ? minY : y4);
		float maxY = (y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3;
		maxY = ((y4 < maxY) ? maxY : y4);
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// A negative minimum shifts everything right or down so the outermost point lands on the
		// origin, and overflow records how far points pass the right or bottom edge. With the
		// defaults and a 120 by 80 shape, x runs from −20 to −10, so offsetX is 20; y runs from 15
		// to about 90.4, so offsetY is 0 and overflowY is about 10.4.
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		// IsRotated reflects each x within the width (x becomes width − x) and uses the right-side
		// overflow as the offset; IsFlipped does the same for y with the height.
		if (class1065_0.IsRotated())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			offsetY = overflowY;
		}
		// The rectangle and every point move by the same offsets, which keeps their relative
		// layout.
		RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
		graphicsPath.AddRectangle(rect);
		graphicsPath.AddLine(left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
		// StartFigure between segments keeps each one as its own open figure.
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
		graphicsPath.StartFigure();
		// Vertical line at x1 spanning the full rectangle height.
		graphicsPath.AddLine(left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
		return graphicsPath;
	}

	internal override void DrawText()
	{
		// Position and size come from class1065_0 here instead of from a bounds argument.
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
		float x4 = 0f;
		float y4 = 0f;
		// One combined test replaces BuildPath's nested checks; both fall back to the defaults
		// when the list is missing or has fewer than eight items.
		if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 7)
		{
			x1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
			y1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
			x2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
			y2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
			x3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[5]) / float_2 * class1065_0.Width();
			y3 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[4]) / float_2 * class1065_0.Height();
			x4 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[7]) / float_2 * class1065_0.Width();
			y4 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[6]) / float_2 * class1065_0.Height();
		}
		else
		{
			x1 = -0.08333f * class1065_0.Width();
			y1 = 0.1875f * class1065_0.Height();
			x2 = -0.16667f * class1065_0.Width();
			y2 = 0.1875f * class1065_0.Height();
			x3 = -0.16667f * class1065_0.Width();
			y3 = 1f * class1065_0.Height();
			x4 = -0.08918f * class1065_0.Width();
			y4 = 1.12963f * class1065_0.Height();
		}
		float minX = (x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3;
		minX = ((x4 > minX) ? minX : x4);
		float maxX = (x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3;
		maxX = ((x4 < maxX) ? maxX : x4);
		float minY = (y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3;
		minY = ((y4 > minY) ? minY : y4);
		float maxY = (y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3;
		maxY = ((y4 < maxY) ? maxY : y4);
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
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
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			offsetY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
		// When Outline().method_3() is false, every side moves in by half of
		// Outline().method_15(); a value of 4 shrinks the width and height by 4 each.
		if (!class1065_0.Outline().method_3())
		{
			rectangleF.Inflate(-(class1065_0.Outline().method_15() / 2f), -(class1065_0.Outline().method_15() / 2f));
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		// FillMode const_0 and const_8 cut one em height off the width, while const_7 and const_9
		// move the rectangle right by that amount without narrowing it.
		switch (class1065_0.FillMode())
		{
		case TextAlignment2.const_0:
		case TextAlignment2.const_8:
			rectangleF.Width -= emHeight;
			break;
		case TextAlignment2.const_7:
		case TextAlignment2.const_9:
			rectangleF.X += emHeight;
			break;
		}
		float groupX = 0f;
		float groupY = 0f;
		// Inside a parent whose Kind() is Enum913.const_0, smethod_0 supplies an offset that is
		// subtracted from the text rectangle; otherwise the offset stays 0.
		if (class1065_0.parent != null && class1065_0.parent.Kind() == Enum913.const_0)
		{
			ShapeBase.smethod_0(class1065_0, out groupX, out groupY);
		}
		rectangleF.X -= groupX;
		rectangleF.Y -= groupY;
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, rectangleF, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
