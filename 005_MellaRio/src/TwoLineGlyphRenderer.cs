/*
 * Draws a single slanted line plus a vertical line over an optional filled rectangle, then lays
 * out the caption. The constructor may set a mirroring transform. DrawBody derives two points,
 * shifts them so they stay visible, draws, and calls DrawCaption, which repeats the point and
 * offset arithmetic so the text rectangle matches the fill.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#nullable disable

internal class TwoLineGlyphRenderer : ShapeBase
{
	internal TwoLineGlyphRenderer(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
		// int_3 values 2, 3 and 4 mirror vertically, both ways, or horizontally inside the layout
		// bounds. Other values keep the current transform.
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
		float x2 = 0f;
		float y1 = 0f;
		float y2 = 0f;
		if (class1065_0.hyperlink != null)
		{
			// At least four entries are needed. Indices 1 and 3 give x1 and x2, and indices 0 and
			// 2 give y1 and y2, each divided by float_2 and scaled by the size.
			if (class1065_0.hyperlink.arrayList_0.Count > 3)
			{
				x1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
				x2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
				y1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
				y2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
			}
			else
			{
				// With width 120 and height 160 these give x1 ≈ -10, x2 ≈ -46, y1 = 30 and y2 =
				// 180. That makes offsetX ≈ 46 and overflowY = 20.
				x1 = -0.08333f * class1065_0.Width();
				x2 = -0.38333f * class1065_0.Width();
				y1 = 0.1875f * class1065_0.Height();
				y2 = 1.125f * class1065_0.Height();
			}
		}
		else
		{
			x1 = -0.08333f * class1065_0.Width();
			x2 = -0.38333f * class1065_0.Width();
			y1 = 0.1875f * class1065_0.Height();
			y2 = 1.125f * class1065_0.Height();
		}
		float minX = ((x1 > x2) ? x2 : x1);
		float maxX = ((x1 < x2) ? x2 : x1);
		float minY = ((y1 > y2) ? y2 : y1);
		float maxY = ((y1 < y2) ? y2 : y1);
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// Points before the box give forward shifts. Points beyond its far edges are kept in
		// overflowX and overflowY for the mirrored branches.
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
		// Mirroring x to width - x moves right-hand overflow to the left, so overflowX takes over
		// as the shift. For example, x = 130 with width 120 becomes -10 and is shifted back to 0.
		if (class1065_0.IsRotated())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			offsetY = overflowY;
		}
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush fillType = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), boundsPath);
		Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		// The rectangle is filled only if method_1 returns false, although the brush is always
		// built.
		if (!class1065_0.TextBody().method_1())
		{
			fillPath.AddRectangle(bounds);
			interface83_0.FillPath(fillType, fillPath);
		}
		// One segment joins the two points. The second line spans the full height at x1.
		interface83_0.DrawLineFloats(pen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY, -1, -1);
		interface83_0.DrawLineFloats(pen, left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY, -1, -1);
		DrawCaption();
	}

	internal override void DrawCaption()
	{
		float left = class1065_0.Left();
		float top = class1065_0.Top();
		float width = class1065_0.Width();
		float height = class1065_0.Height();
		float x1 = 0f;
		float x2 = 0f;
		float y1 = 0f;
		float y2 = 0f;
		if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 3)
		{
			x1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 * class1065_0.Width();
			x2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[3]) / float_2 * class1065_0.Width();
			y1 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2 * class1065_0.Height();
			y2 = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2 * class1065_0.Height();
		}
		else
		{
			x1 = -0.08333f * class1065_0.Width();
			x2 = -0.38333f * class1065_0.Width();
			y1 = 0.1875f * class1065_0.Height();
			y2 = 1.125f * class1065_0.Height();
		}
		float minX = ((x1 > x2) ? x2 : x1);
		float maxX = ((x1 < x2) ? x2 : x1);
		float minY = ((y1 > y2) ? y2 : y1);
		float maxY = ((y1 < y2) ? y2 : y1);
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
			offsetX = overflowX;
		}
		if (class1065_0.IsFlipped())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			offsetY = overflowY;
		}
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		// When method_3 is false, the rectangle loses half of method_15 from each side.
		if (!class1065_0.Outline().method_3())
		{
			bounds.Inflate(0f - class1065_0.Outline().method_15() / 2f, 0f - class1065_0.Outline().method_15() / 2f);
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		// const_7 and const_9 move the text rectangle right by one em height. const_0 and const_8
		// shrink its width by one em instead.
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
		// Shifts from smethod_0 are subtracted only under a parent whose Kind is const_0.
		// Otherwise they stay zero.
		if (class1065_0.parent != null && class1065_0.parent.Kind() == Enum473.const_0)
		{
			ShapeBase.smethod_0(class1065_0, out shiftX, out shiftY);
		}
		bounds.X -= shiftX;
		bounds.Y -= shiftY;
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, bounds, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
