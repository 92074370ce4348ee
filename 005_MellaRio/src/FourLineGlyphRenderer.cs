/*
 * Draws a shape made of four connected line segments beside a vertical line, over an optional
 * filled rectangle, and then places its caption inside that rectangle. The constructor may set a
 * mirroring transform on the canvas before any drawing. DrawBody finds four points, shifts
 * everything so that points lying outside the box still land on screen, draws, and calls
 * DrawCaption last. DrawCaption repeats the same point and offset arithmetic, so the text
 * rectangle matches the filled one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#nullable disable

internal class FourLineGlyphRenderer : ShapeBase
{
	internal FourLineGlyphRenderer(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
		// For int_3 values 2, 3 and 4 the canvas is mirrored inside the layout bounds. Value 2
		// maps y to Height - y, 3 maps both x and y, and 4 maps only x to Width - x. Any other
		// value leaves the transform unchanged.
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
		float x4 = 0f;
		float y4 = 0f;
		// Coordinates come from arrayList_0 only when the hyperlink exists and holds at least
		// eight entries. A null hyperlink and a shorter list both fall back to the same fixed
		// fractions.
		if (class1065_0.hyperlink != null)
		{
			if (class1065_0.hyperlink.arrayList_0.Count > 7)
			{
				// Each pair is stored y first: index 0 gives y1 and index 1 gives x1, index 2
				// gives y2, and so on. Every value is divided by float_2 and scaled by the width
				// or height.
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
				// With width 120 and height 160 the points are x ≈ -10, -20, -20, -10 and y = 30,
				// 30, 160, ≈180.7. The shape therefore reaches left of its box and below it.
				x1 = -0.08333f * class1065_0.Width();
				y1 = 0.1875f * class1065_0.Height();
				x2 = -0.16667f * class1065_0.Width();
				y2 = 0.1875f * class1065_0.Height();
				x3 = -0.16667f * class1065_0.Width();
				y3 = 1f * class1065_0.Height();
				x4 = -0.08333f * class1065_0.Width();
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
			x4 = -0.08333f * class1065_0.Width();
			y4 = 1.12963f * class1065_0.Height();
		}
		float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
		minX = ((x4 > minX) ? minX : x4);
		float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
		maxX = ((x4 < maxX) ? maxX : x4);
		float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
		minY = ((y4 > minY) ? minY : y4);
		float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
		maxY = ((y4 < maxY) ? maxY : y4);
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// offsetX and offsetY move the drawing right and down by as much as the points extend
		// before the box. overflowX and overflowY hold how far the points run past the far edges.
		// In the default example offsetX = 20 and overflowY ≈ 20.7.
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
		// Mirroring x to width - x turns right-side overflow into left-side overflow, so overflowX
		// becomes the shift. For example, maxX = 130 with width 120 mirrors to -10, and a shift of
		// 10 brings it back to 0. The flipped branch does the same for y.
		if (class1065_0.IsRotated())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			x4 = 0f - x4 + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			y4 = 0f - y4 + height;
			offsetY = overflowY;
		}
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush fillType = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), boundsPath);
		Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		// The brush is built either way, but the rectangle is filled only when method_1 on the
		// text body returns false.
		if (!class1065_0.TextBody().method_1())
		{
			fillPath.AddRectangle(bounds);
			interface83_0.FillPath(fillType, fillPath);
		}
		// The first three segments join points 1→2→3→4. The last line spans the full box height at
		// x1 and ignores y1.
		interface83_0.DrawLineFloats(pen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY, -1, -1);
		interface83_0.DrawLineFloats(pen, left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY, -1, -1);
		interface83_0.DrawLineFloats(pen, left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY, -1, -1);
		interface83_0.DrawLineFloats(pen, left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY, -1, -1);
		DrawCaption();
	}

	/// <summary>
	/// Nothing is kept from DrawBody, so this method rebuilds the same offset rectangle before
	/// narrowing it for the text.
	/// </summary>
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
		float x4 = 0f;
		float y4 = 0f;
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
			x4 = -0.08333f * class1065_0.Width();
			y4 = 1.12963f * class1065_0.Height();
		}
		float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
		minX = ((x4 > minX) ? minX : x4);
		float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
		maxX = ((x4 < maxX) ? maxX : x4);
		float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
		minY = ((y4 > minY) ? minY : y4);
		float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
		maxY = ((y4 < maxY) ? maxY : y4);
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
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
		if (class1065_0.IsRotated())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			x4 = 0f - x4 + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			y4 = 0f - y4 + height;
			offsetY = overflowY;
		}
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		// When method_3 is false, the rectangle shrinks by half of method_15 on each side. A value
		// of 4 takes 2 off every edge.
		if (!class1065_0.Outline().method_3())
		{
			bounds.Inflate(0f - class1065_0.Outline().method_15() / 2f, 0f - class1065_0.Outline().method_15() / 2f);
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		// For const_7 and const_9 the rectangle moves right by one em height and keeps its width.
		// For const_0 and const_8 it keeps its X position and loses one em of width instead.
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
		// smethod_0 supplies shifts only when the parent's Kind is const_0. In every other case
		// both shifts stay zero and the subtraction changes nothing.
		if (class1065_0.parent != null && class1065_0.parent.Kind() == Enum473.const_0)
		{
			ShapeBase.smethod_0(class1065_0, out shiftX, out shiftY);
		}
		bounds.X -= shiftX;
		bounds.Y -= shiftY;
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, bounds, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
