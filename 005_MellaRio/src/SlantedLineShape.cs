/*
 * Renders a rectangle with one slanted line and one vertical line attached, plus its text. The
 * line's two end points come from four values in class1065_0.hyperlink.arrayList_0 or from fixed
 * fractions of the shape size. BuildPath and DrawText run the same offset arithmetic so the text
 * rectangle matches the drawn one, and the constructor may set a mirroring canvas transform from
 * int_3.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SlantedLineShape : ShapeBase
{
	internal SlantedLineShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
		// Same mirror choice as QuadLineShape: 4 is horizontal, 2 vertical and 3 both, and any
		// other value sets none.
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
		float startX = 0f;
		float endX = 0f;
		float startY = 0f;
		float endY = 0f;
		if (class1065_0.hyperlink != null)
		{
			// More than three values are needed; they are read as startY, startX, endY and endX,
			// each divided by float_2 and scaled by Width() or Height().
			if (class1065_0.hyperlink.arrayList_0.Count > 3)
			{
				startX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
				endX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
				startY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
				endY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
			}
			else
			{
				startX = -0.08333f * class1065_0.Width();
				endX = -0.38333f * class1065_0.Width();
				startY = 0.1875f * class1065_0.Height();
				endY = 1.125f * class1065_0.Height();
			}
		}
		else
		{
			startX = -0.08333f * class1065_0.Width();
			endX = -0.38333f * class1065_0.Width();
			startY = 0.1875f * class1065_0.Height();
			endY = 1.125f * class1065_0.Height();
		}
		// Bounds of the two end points. With the defaults and a 120 by 80 shape, the line runs
		// from (−10, 15) to (−46, 90), so offsetX is 46, offsetY 0 and overflowY 10.
		float minX = (startX > endX) ? endX : startX;
		float maxX = (startX < endX) ? endX : startX;
		float minY = (startY > endY) ? endY : startY;
		float maxY = (startY < endY) ? endY : startY;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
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
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		// Mirroring replaces the left-side offset with the overflow past the right edge, and
		// flipping does the same vertically.
		if (class1065_0.IsRotated())
		{
			startX = -startX + width;
			endX = -endX + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			startY = -startY + height;
			endY = -endY + height;
			offsetY = overflowY;
		}
		RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
		graphicsPath.AddRectangle(rect);
		// The slanted line joins the two end points after both are shifted along with the
		// rectangle.
		graphicsPath.AddLine(left + startX + offsetX, top + startY + offsetY, left + endX + offsetX, top + endY + offsetY);
		graphicsPath.CloseFigure();
		graphicsPath.StartFigure();
		// Vertical line through startX across the rectangle's height.
		graphicsPath.AddLine(left + startX + offsetX, top + offsetY, left + startX + offsetX, top + height + offsetY);
		return graphicsPath;
	}

	internal override void DrawText()
	{
		float left = class1065_0.Left();
		float top = class1065_0.Top();
		float width = class1065_0.Width();
		float height = class1065_0.Height();
		float startX = 0f;
		float endX = 0f;
		float startY = 0f;
		float endY = 0f;
		// Same inputs and defaults as BuildPath, but position and size come from the Left(),
		// Top(), Width() and Height() of class1065_0.
		if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 3)
		{
			startX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
			endX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
			startY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
			endY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
		}
		else
		{
			startX = -0.08333f * class1065_0.Width();
			endX = -0.38333f * class1065_0.Width();
			startY = 0.1875f * class1065_0.Height();
			endY = 1.125f * class1065_0.Height();
		}
		float minX = (startX > endX) ? endX : startX;
		float maxX = (startX < endX) ? endX : startX;
		float minY = (startY > endY) ? endY : startY;
		float maxY = (startY < endY) ? endY : startY;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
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
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (class1065_0.IsRotated())
		{
			startX = -startX + width;
			endX = -endX + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			startY = -startY + height;
			endY = -endY + height;
			offsetY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
		// Insets each side by half of Outline().method_15() when Outline().method_3() is false.
		if (!class1065_0.Outline().method_3())
		{
			rectangleF.Inflate(-(class1065_0.Outline().method_15() / 2f), -(class1065_0.Outline().method_15() / 2f));
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		// const_0 and const_8 narrow the text area by one em height, while const_7 and const_9
		// shift it right by that amount.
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
		// For a parent whose Kind() is Enum913.const_0, the offset from smethod_0 is taken off the
		// rectangle before the text is drawn.
		if (class1065_0.parent != null && class1065_0.parent.Kind() == Enum913.const_0)
		{
			ShapeBase.smethod_0(class1065_0, out groupX, out groupY);
		}
		rectangleF.X -= groupX;
		rectangleF.Y -= groupY;
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, rectangleF, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
