/*
 * Renders a rectangle with a two-segment line running from a tail point through a bend to a head
 * point, a vertical line through the head, and the shape's text. The three points come from six
 * values in class1065_0.hyperlink.arrayList_0, or from fixed fractions of the shape size when
 * fewer are stored. BuildPath and DrawText share the same placement arithmetic so the text box
 * sits on the drawn rectangle, and the constructor may mirror the canvas first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TripleLineShape : ShapeBase
{
	internal TripleLineShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
		// int_3 of 4 mirrors horizontally about the LayoutBounds width, 2 mirrors vertically about
		// its height and 3 does both; other values set nothing.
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
		float tailX = 0f;
		float tailY = 0f;
		float headX = 0f;
		float headY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		if (class1065_0.hyperlink != null)
		{
			// More than five values are needed. Pairs are stored y first, with the head at indices
			// 0 and 1, the bend at 2 and 3, and the tail at 4 and 5.
			if (class1065_0.hyperlink.arrayList_0.Count > 5)
			{
				tailX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[5]) / float_2 * class1065_0.Width();
				tailY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[4]) / float_2 * class1065_0.Height();
				headX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
				headY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
				bendX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
				bendY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
			}
			else
			{
				// With a 120 by 80 shape these defaults give a tail at (−56, 90), a head at (−10,
				// 15) and a bend at (−20, 15).
				tailX = -0.46667f * class1065_0.Width();
				tailY = 1.125f * class1065_0.Height();
				headX = -0.08333f * class1065_0.Width();
				headY = 0.1875f * class1065_0.Height();
				bendX = -0.16667f * class1065_0.Width();
				bendY = 0.1875f * class1065_0.Height();
			}
		}
		else
		{
			tailX = -0.46667f * class1065_0.Width();
			tailY = 1.125f * class1065_0.Height();
			headX = -0.08333f * class1065_0.Width();
			headY = 0.1875f * class1065_0.Height();
			bendX = -0.16667f * class1065_0.Width();
			bendY = 0.1875f * class1065_0.Height();
		}
		// Smallest and largest of the three coordinates on each axis. For the defaults above, minX
		// −56 gives offsetX 56, minY 15 gives no vertical offset, and maxY 90 gives overflowY 10.
		float minX = (bendX > ((tailX > headX) ? headX : tailX)) ? ((tailX > headX) ? headX : tailX) : bendX;
		float maxX = (bendX < ((tailX < headX) ? headX : tailX)) ? ((tailX < headX) ? headX : tailX) : bendX;
		float minY = (bendY > ((tailY > headY) ? headY : tailY)) ? ((tailY > headY) ? headY : tailY) : bendY;
		float maxY = (bendY < ((tailY < headY) ? headY : tailY)) ? ((tailY < headY) ? headY : tailY) : bendY;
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
		// Rotated and flipped cases reflect the points within the width or height and use the
		// overflow past the far edge as the offset.
		if (class1065_0.IsRotated())
		{
			tailX = -tailX + width;
			headX = -headX + width;
			bendX = -bendX + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			tailY = -tailY + height;
			headY = -headY + height;
			bendY = -bendY + height;
			offsetY = overflowY;
		}
		// Everything shifts by the same offsets, so the rectangle and the lines keep their
		// relative positions.
		RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
		graphicsPath.AddRectangle(rect);
		// Tail to bend, then bend to head, each as its own figure.
		graphicsPath.AddLine(left + tailX + offsetX, top + tailY + offsetY, left + bendX + offsetX, top + bendY + offsetY);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left + bendX + offsetX, top + bendY + offsetY, left + headX + offsetX, top + headY + offsetY);
		graphicsPath.StartFigure();
		// Vertical line at headX spanning the rectangle's height, from top + offsetY downward.
		graphicsPath.AddLine(left + headX + offsetX, top + offsetY, left + headX + offsetX, top + height + offsetY);
		return graphicsPath;
	}

	internal override void DrawText()
	{
		float left = class1065_0.Left();
		float top = class1065_0.Top();
		float width = class1065_0.Width();
		float height = class1065_0.Height();
		float tailX = 0f;
		float tailY = 0f;
		float headX = 0f;
		float headY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		// Single combined test; a missing list or five or fewer values gives the defaults, as in
		// BuildPath.
		if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 5)
		{
			tailX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[5]) / float_2 * class1065_0.Width();
			tailY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[4]) / float_2 * class1065_0.Height();
			headX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
			headY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
			bendX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
			bendY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
		}
		else
		{
			tailX = -0.46667f * class1065_0.Width();
			tailY = 1.125f * class1065_0.Height();
			headX = -0.08333f * class1065_0.Width();
			headY = 0.1875f * class1065_0.Height();
			bendX = -0.16667f * class1065_0.Width();
			bendY = 0.1875f * class1065_0.Height();
		}
		float minX = (bendX > ((tailX > headX) ? headX : tailX)) ? ((tailX > headX) ? headX : tailX) : bendX;
		float maxX = (bendX < ((tailX < headX) ? headX : tailX)) ? ((tailX < headX) ? headX : tailX) : bendX;
		float minY = (bendY > ((tailY > headY) ? headY : tailY)) ? ((tailY > headY) ? headY : tailY) : bendY;
		float maxY = (bendY < ((tailY < headY) ? headY : tailY)) ? ((tailY < headY) ? headY : tailY) : bendY;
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
			tailX = -tailX + width;
			headX = -headX + width;
			bendX = -bendX + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			tailY = -tailY + height;
			headY = -headY + height;
			bendY = -bendY + height;
			offsetY = overflowY;
		}
		// The rectangle starts from the Left() and Top() of class1065_0 instead of from a bounds
		// argument.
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
		// For a parent whose Kind() is Enum913.const_0, the offset from smethod_0 is subtracted
		// before the text is drawn.
		if (class1065_0.parent != null && class1065_0.parent.Kind() == Enum913.const_0)
		{
			ShapeBase.smethod_0(class1065_0, out groupX, out groupY);
		}
		rectangleF.X -= groupX;
		rectangleF.Y -= groupY;
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, rectangleF, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
